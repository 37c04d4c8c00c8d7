using System;
using System.Drawing;
using System.Reflection;

namespace WelveTec.BugPadFormsUI
{
	public partial class BugPadDetailsForm
	{
		/// <summary>
		/// Loads an icon embedded in this assembly.
		/// </summary>
		/// <param name="manifestResourceName">The full manifest name, e.g. WelveTec.BugPadFormsUI.Icons.ConnectConnected.ico.</param>
		/// <returns>The icon.</returns>
		public static Icon GetIconFromResource(string manifestResourceName)
		{
			using (System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestResourceName))
			{
				return new Icon(stream);
			}
		}
	}
}
