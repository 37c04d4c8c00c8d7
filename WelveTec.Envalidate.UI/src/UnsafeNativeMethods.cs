using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// The user32 functions the controls call directly. Where there is no user32 (Mono on Linux or
	/// macOS) each does the same job through Windows Forms and System.Drawing.
	/// </summary>
	public sealed class UnsafeNativeMethods
	{
		private const int LVM_GETCOLUMNW = 0x105F;

		private static readonly bool _hasUser32 = Environment.OSVersion.Platform != PlatformID.Unix &&
			Environment.OSVersion.Platform != PlatformID.MacOSX;

		// Without user32: the Graphics behind each device context handed out, until released
		private static Hashtable _windowGraphics = new Hashtable();

		private UnsafeNativeMethods()
		{
		}

		/// <summary>
		/// Gets a device context for the whole window, frame included.
		/// </summary>
		public static IntPtr GetWindowDC(IntPtr hWnd)
		{
			if (_hasUser32)
			{
				return NativeGetWindowDC(hWnd);
			}

			Graphics graphics = Graphics.FromHwnd(hWnd);
			IntPtr hDC = graphics.GetHdc();
			_windowGraphics[hDC] = graphics;
			return hDC;
		}

		/// <summary>
		/// Releases a device context got from GetWindowDC.
		/// </summary>
		public static int ReleaseDC(IntPtr hWnd, IntPtr hDC)
		{
			if (_hasUser32)
			{
				return NativeReleaseDC(hWnd, hDC);
			}

			Graphics graphics = (Graphics)_windowGraphics[hDC];
			_windowGraphics.Remove(hDC);
			graphics.ReleaseHdc(hDC);
			graphics.Dispose();
			return 1;
		}

		/// <summary>
		/// Sends a list view column message. Without user32 only LVM_GETCOLUMNW asking for the
		/// display order (iOrder) is answered, from the column's DisplayIndex.
		/// </summary>
		public static bool SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref LV_COLUMN lParam)
		{
			if (_hasUser32)
			{
				return NativeSendMessage(hWnd, msg, wParam, ref lParam);
			}

			ListView listView = Control.FromHandle(hWnd) as ListView;
			if (msg != LVM_GETCOLUMNW || listView == null)
			{
				return false;
			}
			lParam.iOrder = listView.Columns[wParam.ToInt32()].DisplayIndex;
			return true;
		}

		[DllImport("user32.dll", EntryPoint = "GetWindowDC")]
		private static extern IntPtr NativeGetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		private static extern int NativeReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
		private static extern bool NativeSendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref LV_COLUMN lParam);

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
