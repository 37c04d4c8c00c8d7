using System;
using System.Windows.Forms;

namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// Starts the program: the login dialog first, then the main window once a connection is made.
	/// </summary>
	public sealed class Program
	{
		private Program()
		{
		}

		[STAThread]
		public static void Main()
		{
			if (new LoginForm().Login())
			{
				Application.Run(new BugPadMainForm());
			}
		}
	}
}
