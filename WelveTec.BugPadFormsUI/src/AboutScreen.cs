/*
 * Shows the program's name and version. CheckForLatestVersion compares the running version with
 * the latest version recorded in the shared preferences, tells the user which is newer, and
 * records the running version when it is the newer one.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace WelveTec.BugPadFormsUI
{
	public class AboutScreen : Form
	{
		private System.Windows.Forms.Label productLabel;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.Button okButton;

		// constructors ........................................................

		public AboutScreen()
		{
			InitializeComponent();
			FormShader.Instance.Register(this);
			versionLabel.Text = "Version " + RunningVersion;
		}

		// public and protected methods ........................................

		/// <summary>
		/// Compares the running version with Preferences.LatestVersion and tells the user which is
		/// newer; when the running version is newer, or none is recorded, it is recorded and saved.
		/// </summary>
		public static void CheckForLatestVersion()
		{
			string latestText = Preferences.Instance.LatestVersion;
			Version latest = latestText.Length == 0 ? null : new Version(latestText);
			string message;
			if (latest != null && latest > RunningVersion)
			{
				message = "Version " + latest + " of Bug Pad is available. You are using version " + RunningVersion + ".";
			}
			else
			{
				message = "You are using the latest version of Bug Pad, version " + RunningVersion + ".";
				if (latest == null || RunningVersion > latest)
				{
					Preferences.Instance.LatestVersion = RunningVersion.ToString();
					Preferences.Instance.SaveSystemPreferences();
				}
			}
			MessageBox.Show(message, "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.productLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// productLabel
			//
			this.productLabel.BackColor = System.Drawing.Color.Transparent;
			this.productLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.productLabel.Location = new System.Drawing.Point(12, 12);
			this.productLabel.Name = "productLabel";
			this.productLabel.Size = new System.Drawing.Size(266, 26);
			this.productLabel.TabIndex = 0;
			this.productLabel.Text = "Bug Pad";
			//
			// versionLabel
			//
			this.versionLabel.BackColor = System.Drawing.Color.Transparent;
			this.versionLabel.Location = new System.Drawing.Point(12, 44);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(266, 16);
			this.versionLabel.TabIndex = 1;
			//
			// okButton
			//
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(190, 72);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			//
			// AboutScreen
			//
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(290, 106);
			this.Controls.Add(this.productLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About Bug Pad";
			this.ResumeLayout(false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The version of this program.
		/// </summary>
		private static Version RunningVersion
		{
			get { return Assembly.GetExecutingAssembly().GetName().Version; }
		}

		#endregion
	}
}
