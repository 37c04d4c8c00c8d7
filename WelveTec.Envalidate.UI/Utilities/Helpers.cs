using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Microsoft.Win32;
using WelveTec.Envalidate.UI.DisplayInfo;

namespace WelveTec.Utilities
{
	/// <summary>
	/// General helpers shared by the editor controls and the program.
	/// </summary>
	public sealed class Helpers
	{
		private Helpers()
		{
		}

		/// <summary>
		/// Makes a deep copy of a serializable object graph, such as a condition tree; null gives
		/// null.
		/// </summary>
		public static object Clone(object value)
		{
			if (value == null)
			{
				return null;
			}

			BinaryFormatter formatter = new BinaryFormatter();
			using (MemoryStream stream = new MemoryStream())
			{
				formatter.Serialize(stream, value);
				stream.Position = 0;
				return formatter.Deserialize(stream);
			}
		}

		/// <summary>
		/// Finds the innermost control at or below <paramref name="control"/> that has the focus,
		/// or null when the focus is elsewhere.
		/// </summary>
		public static Control FindFocusedControl(Control control)
		{
			if (control == null || !control.ContainsFocus)
			{
				return null;
			}

			foreach (Control child in control.Controls)
			{
				if (child.ContainsFocus)
				{
					return FindFocusedControl(child);
				}
			}
			return control;
		}

		/// <summary>
		/// Gets the message box options that make a message box read right to left when the
		/// control does.
		/// </summary>
		public static MessageBoxOptions GetRightToLeftOptions(Control control)
		{
			if (control != null && control.RightToLeft == RightToLeft.Yes)
			{
				return MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
			}
			return 0;
		}

		/// <summary>
		/// Tells whether a SQL Server Express instance (SQLEXPRESS) is registered on this machine.
		/// </summary>
		public static bool IsSqlExpressInstalled()
		{
			foreach (string instance in GetSqlServerInstances())
			{
				if (String.Compare(instance, "SQLEXPRESS", true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tells whether any SQL Server instance is registered; the instance list in the registry
		/// exists from SQL Server 2000 on.
		/// </summary>
		public static bool IsSqlServer2000OrGreaterInstalled()
		{
			return GetSqlServerInstances().Length > 0;
		}

		/// <summary>
		/// Reads the names of the installed SQL Server instances from the registry.
		/// </summary>
		private static string[] GetSqlServerInstances()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
			{
				string[] instances = key == null ? null : key.GetValue("InstalledInstances") as string[];
				return instances == null ? new string[0] : instances;
			}
		}

		/// <summary>
		/// Puts a space before each word of a Pascal cased name, e.g. "DueDate" gives "Due Date".
		/// </summary>
		public static string SplitPascalCaseString(string value)
		{
			return DisplayInfoHelper.SplitPascalCaseString(value);
		}

		/// <summary>
		/// Deletes as the Delete key does: the selection, or else the character after the caret.
		/// </summary>
		public static void TextBoxDelete(TextBox textBox)
		{
			if (textBox.SelectionLength == 0 && textBox.SelectionStart < textBox.TextLength)
			{
				textBox.SelectionLength = 1;
			}
			textBox.SelectedText = "";
		}
	}
}
