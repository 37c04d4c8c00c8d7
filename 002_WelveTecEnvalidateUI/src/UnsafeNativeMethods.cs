using System;
using System.Runtime.InteropServices;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// The user32 functions the controls call directly.
	/// </summary>
	public sealed class UnsafeNativeMethods
	{
		private UnsafeNativeMethods()
		{
		}

		/// <summary>
		/// Gets a device context for the whole window, frame included.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		/// <summary>
		/// Releases a device context got from GetWindowDC.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		/// <summary>
		/// Sends a list view column message, such as LVM_GETCOLUMNW.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern bool SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref LV_COLUMN lParam);

		/// <summary>
		/// The Win32 LVCOLUMN structure.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct LV_COLUMN
		{
			public int mask;
			public int fmt;
			public int cx;
			public IntPtr pszText;
			public int cchTextMax;
			public int iSubItem;
			public int iImage;
			public int iOrder;
		}
	}
}
