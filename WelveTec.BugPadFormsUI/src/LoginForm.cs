/*
 * Runs a modal login dialog in a loop until a connection succeeds or the user cancels. Login fills
 * the controls from saved preferences and shows the form. On OK it sends control to FileLogin or
 * SqlServerLogin, which may first call CreateNewDatabase and then AttemptDataConnection to set up
 * LocalDataProvider, load shared data and set the current user. Failures put a message in
 * messageLabel or a message box and return false, so the same form is shown again. The radio
 * buttons and the Options button call SetVisibleMode and ToggleAdvancedOptions, which keep the
 * form height, panel visibility and button text in step.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Security.Principal;
using WelveTec.Utilities;
using System.IO;

namespace WelveTec.BugPadFormsUI
{
	public class LoginForm : Form
	{
		/// <summary>
		/// ToggleAdvancedOptions only switches between these two heights and tests for MinHeight to
		/// choose a direction, so any other height counts as expanded.
		/// </summary>
		private const int MinHeight = 258;
		private const int MaxHeight = 370;

		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label messageLabel;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel databaseLoginPanel;
		private System.Windows.Forms.CheckBox chkWorkOffline;
		private System.Windows.Forms.Label Label2;
		private System.Windows.Forms.Label Label1;
		private System.Windows.Forms.Panel advancedPanel;
		private System.Windows.Forms.RadioButton createNewDatabaseOption;
		private System.Windows.Forms.RadioButton loginOption;
		private System.Windows.Forms.Label Label5;
		private System.Windows.Forms.TextBox databaseTextBox;
		private System.Windows.Forms.Label Label3;
		private System.Windows.Forms.TextBox dataSourceTextBox;
		private System.Windows.Forms.GroupBox GroupBox1;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.TextBox userNameTextBox;
		private System.Windows.Forms.CheckBox useWindowsSecurityCheckBox;
		private System.Windows.Forms.Panel compactFilePanel;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button browseCompactFileButton;
		private System.Windows.Forms.RadioButton fileOption;
		private System.Windows.Forms.RadioButton sqlServerOption;
		private System.Windows.Forms.Button advancedButton;
		private System.Windows.Forms.ComboBox fileComboBox;

		// constructors ........................................................

		public LoginForm()
		{
			InitializeComponent();

			// Standardise dialog size on load rather than remembering the size
			// used when the user exited.
			Height = MinHeight;
			// Hidden so that the panel matches the collapsed height; ToggleAdvancedOptions expects
			// height and panel visibility to change together.
			advancedPanel.Visible = false;

			// Applies the designer default, where fileOption is checked, so the file panel shows
			// until Login applies the saved connection type.
			SetVisibleMode();
			FormShader.Instance.Register(this);
			EnableDetailControls();

			// Additional constructor code
			advancedButton.Click += new EventHandler(advancedButton_Click);
			useWindowsSecurityCheckBox.CheckedChanged += new EventHandler(useWindowsSecurityCheckBox_CheckedChanged);
			// Click fires only for user clicks, not when Checked is set in code, which is why
			// EnableDetailControls is also called once above to match loginOption's designer
			// default.
			createNewDatabaseOption.Click += new EventHandler(ActionTypeCheckedChanged);
			loginOption.Click += new EventHandler(ActionTypeCheckedChanged);

			// Populate combo with recent files, if any.
			int maxFiles = Math.Min(5, Preferences.Instance.RecentLocalFiles.Count);
			// RecentLocalFiles keeps the newest entry at index 0 because AttemptDataConnection
			// inserts there; with 8 entries only items 0 to 4 are listed.
			for ( int i=0; i<maxFiles; ++i )
				fileComboBox.Items.Add(Preferences.Instance.RecentLocalFiles[i]);
		}

		// public and protected methods ........................................

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.messageLabel = new System.Windows.Forms.Label();
			this.databaseLoginPanel = new System.Windows.Forms.Panel();
			this.chkWorkOffline = new System.Windows.Forms.CheckBox();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.advancedPanel = new System.Windows.Forms.Panel();
			this.createNewDatabaseOption = new System.Windows.Forms.RadioButton();
			this.loginOption = new System.Windows.Forms.RadioButton();
			this.Label5 = new System.Windows.Forms.Label();
			this.databaseTextBox = new System.Windows.Forms.TextBox();
			this.Label3 = new System.Windows.Forms.Label();
			this.dataSourceTextBox = new System.Windows.Forms.TextBox();
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.userNameTextBox = new System.Windows.Forms.TextBox();
			this.useWindowsSecurityCheckBox = new System.Windows.Forms.CheckBox();
			this.compactFilePanel = new System.Windows.Forms.Panel();
			this.fileComboBox = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.browseCompactFileButton = new System.Windows.Forms.Button();
			this.fileOption = new System.Windows.Forms.RadioButton();
			this.sqlServerOption = new System.Windows.Forms.RadioButton();
			this.advancedButton = new System.Windows.Forms.Button();
			this.databaseLoginPanel.SuspendLayout();
			this.advancedPanel.SuspendLayout();
			this.compactFilePanel.SuspendLayout();
			this.SuspendLayout();
			//
			// cancelButton
			//
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(144, 307);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(104, 24);
			this.cancelButton.TabIndex = 12;
			this.cancelButton.Text = "Cancel";
			//
			// okButton
			//
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(32, 307);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(104, 24);
			this.okButton.TabIndex = 11;
			this.okButton.Text = "OK";
			//
			// messageLabel
			//
			this.messageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.messageLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(7)))), ((int)(((byte)(30)))));
			this.messageLabel.Location = new System.Drawing.Point(8, 6);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(376, 26);
			this.messageLabel.TabIndex = 18;
			//
			// databaseLoginPanel
			//
			this.databaseLoginPanel.Controls.Add(this.chkWorkOffline);
			this.databaseLoginPanel.Controls.Add(this.Label2);
			this.databaseLoginPanel.Controls.Add(this.Label1);
			this.databaseLoginPanel.Controls.Add(this.advancedPanel);
			this.databaseLoginPanel.Controls.Add(this.passwordTextBox);
			this.databaseLoginPanel.Controls.Add(this.userNameTextBox);
			this.databaseLoginPanel.Controls.Add(this.useWindowsSecurityCheckBox);
			this.databaseLoginPanel.Location = new System.Drawing.Point(11, 70);
			this.databaseLoginPanel.Name = "databaseLoginPanel";
			this.databaseLoginPanel.Size = new System.Drawing.Size(366, 269);
			this.databaseLoginPanel.TabIndex = 21;
			//
			// chkWorkOffline
			//
			this.chkWorkOffline.BackColor = System.Drawing.Color.Transparent;
			this.chkWorkOffline.Location = new System.Drawing.Point(21, 94);
			this.chkWorkOffline.Name = "chkWorkOffline";
			this.chkWorkOffline.Size = new System.Drawing.Size(176, 16);
			this.chkWorkOffline.TabIndex = 27;
			this.chkWorkOffline.Text = "Work Offline";
			this.chkWorkOffline.UseVisualStyleBackColor = false;
			//
			// Label2
			//
			this.Label2.Location = new System.Drawing.Point(37, 62);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(64, 16);
			this.Label2.TabIndex = 25;
			this.Label2.Text = "Password";
			this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// Label1
			//
			this.Label1.Location = new System.Drawing.Point(37, 38);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(64, 16);
			this.Label1.TabIndex = 23;
			this.Label1.Text = "Name";
			this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// advancedPanel
			//
			this.advancedPanel.Controls.Add(this.createNewDatabaseOption);
			this.advancedPanel.Controls.Add(this.loginOption);
			this.advancedPanel.Controls.Add(this.Label5);
			this.advancedPanel.Controls.Add(this.databaseTextBox);
			this.advancedPanel.Controls.Add(this.Label3);
			this.advancedPanel.Controls.Add(this.dataSourceTextBox);
			this.advancedPanel.Controls.Add(this.GroupBox1);
			this.advancedPanel.Location = new System.Drawing.Point(-3, 116);
			this.advancedPanel.Name = "advancedPanel";
			this.advancedPanel.Size = new System.Drawing.Size(368, 116);
			this.advancedPanel.TabIndex = 22;
			this.advancedPanel.Visible = false;
			//
			// createNewDatabaseOption
			//
			this.createNewDatabaseOption.BackColor = System.Drawing.Color.Transparent;
			this.createNewDatabaseOption.Location = new System.Drawing.Point(16, 36);
			this.createNewDatabaseOption.Name = "createNewDatabaseOption";
			this.createNewDatabaseOption.Size = new System.Drawing.Size(248, 16);
			this.createNewDatabaseOption.TabIndex = 22;
			this.createNewDatabaseOption.Text = "Create a new database with these details";
			this.createNewDatabaseOption.UseVisualStyleBackColor = false;
			//
			// loginOption
			//
			this.loginOption.BackColor = System.Drawing.Color.Transparent;
			this.loginOption.Checked = true;
			this.loginOption.Location = new System.Drawing.Point(16, 16);
			this.loginOption.Name = "loginOption";
			this.loginOption.Size = new System.Drawing.Size(248, 16);
			this.loginOption.TabIndex = 21;
			this.loginOption.TabStop = true;
			this.loginOption.Text = "Login to an exiting Bug Pad database";
			this.loginOption.UseVisualStyleBackColor = false;
			//
			// Label5
			//
			this.Label5.Location = new System.Drawing.Point(8, 86);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(96, 16);
			this.Label5.TabIndex = 5;
			this.Label5.Text = "Database";
			this.Label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// databaseTextBox
			//
			this.databaseTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.databaseTextBox.Location = new System.Drawing.Point(112, 85);
			this.databaseTextBox.Name = "databaseTextBox";
			this.databaseTextBox.Size = new System.Drawing.Size(224, 20);
			this.databaseTextBox.TabIndex = 6;
			//
			// Label3
			//
			this.Label3.Location = new System.Drawing.Point(8, 62);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(96, 16);
			this.Label3.TabIndex = 3;
			this.Label3.Text = "Server";
			this.Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			// dataSourceTextBox
			//
			this.dataSourceTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dataSourceTextBox.Location = new System.Drawing.Point(112, 62);
			this.dataSourceTextBox.Name = "dataSourceTextBox";
			this.dataSourceTextBox.Size = new System.Drawing.Size(224, 20);
			this.dataSourceTextBox.TabIndex = 4;
			//
			// GroupBox1
			//
			this.GroupBox1.Location = new System.Drawing.Point(6, 0);
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(352, 8);
			this.GroupBox1.TabIndex = 0;
			this.GroupBox1.TabStop = false;
			//
			// passwordTextBox
			//
			this.passwordTextBox.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
			this.passwordTextBox.Location = new System.Drawing.Point(109, 62);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = 'l';
			this.passwordTextBox.Size = new System.Drawing.Size(224, 20);
			this.passwordTextBox.TabIndex = 21;
			//
			// userNameTextBox
			//
			this.userNameTextBox.Location = new System.Drawing.Point(109, 38);
			this.userNameTextBox.Name = "userNameTextBox";
			this.userNameTextBox.Size = new System.Drawing.Size(224, 20);
			this.userNameTextBox.TabIndex = 20;
			//
			// useWindowsSecurityCheckBox
			//
			this.useWindowsSecurityCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.useWindowsSecurityCheckBox.Location = new System.Drawing.Point(21, 10);
			this.useWindowsSecurityCheckBox.Name = "useWindowsSecurityCheckBox";
			this.useWindowsSecurityCheckBox.Size = new System.Drawing.Size(232, 16);
			this.useWindowsSecurityCheckBox.TabIndex = 26;
			this.useWindowsSecurityCheckBox.Text = "Login Using Windows Integrated Security";
			this.useWindowsSecurityCheckBox.UseVisualStyleBackColor = false;
			//
			// compactFilePanel
			//
			this.compactFilePanel.Controls.Add(this.fileComboBox);
			this.compactFilePanel.Controls.Add(this.label8);
			this.compactFilePanel.Controls.Add(this.browseCompactFileButton);
			this.compactFilePanel.Location = new System.Drawing.Point(11, 86);
			this.compactFilePanel.Name = "compactFilePanel";
			this.compactFilePanel.Size = new System.Drawing.Size(361, 64);
			this.compactFilePanel.TabIndex = 28;
			//
			// fileComboBox
			//
			this.fileComboBox.FormattingEnabled = true;
			this.fileComboBox.Location = new System.Drawing.Point(19, 36);
			this.fileComboBox.MaxDropDownItems = 5;
			this.fileComboBox.Name = "fileComboBox";
			this.fileComboBox.Size = new System.Drawing.Size(312, 21);
			this.fileComboBox.TabIndex = 30;
			//
			// label8
			//
			this.label8.Location = new System.Drawing.Point(16, 4);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(279, 30);
			this.label8.TabIndex = 29;
			this.label8.Text = "Select a Bug Pad database file to connect to, or specify the location to create a new one.";
			//
			// browseCompactFileButton
			//
			this.browseCompactFileButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseCompactFileButton.Location = new System.Drawing.Point(333, 37);
			this.browseCompactFileButton.Name = "browseCompactFileButton";
			this.browseCompactFileButton.Size = new System.Drawing.Size(24, 20);
			this.browseCompactFileButton.TabIndex = 28;
			this.browseCompactFileButton.Text = "...";
			this.browseCompactFileButton.Click += new System.EventHandler(this.browseCompactFileButton_Click);
			//
			// fileOption
			//
			this.fileOption.AutoSize = true;
			this.fileOption.BackColor = System.Drawing.Color.Transparent;
			this.fileOption.Checked = true;
			this.fileOption.Location = new System.Drawing.Point(30, 34);
			this.fileOption.Name = "fileOption";
			this.fileOption.Size = new System.Drawing.Size(239, 17);
			this.fileOption.TabIndex = 30;
			this.fileOption.TabStop = true;
			this.fileOption.Text = "Open a file containing the Bug Pad Database";
			this.fileOption.UseVisualStyleBackColor = false;
			this.fileOption.CheckedChanged += new System.EventHandler(this.fileOption_CheckedChanged);
			//
			// sqlServerOption
			//
			this.sqlServerOption.AutoSize = true;
			this.sqlServerOption.BackColor = System.Drawing.Color.Transparent;
			this.sqlServerOption.Location = new System.Drawing.Point(30, 54);
			this.sqlServerOption.Name = "sqlServerOption";
			this.sqlServerOption.Size = new System.Drawing.Size(250, 17);
			this.sqlServerOption.TabIndex = 31;
			this.sqlServerOption.Text = "Connect to a Bug Pad database on SQL Server";
			this.sqlServerOption.UseVisualStyleBackColor = false;
			this.sqlServerOption.CheckedChanged += new System.EventHandler(this.sqlServerOption_CheckedChanged);
			//
			// advancedButton
			//
			this.advancedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.advancedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.advancedButton.Location = new System.Drawing.Point(256, 307);
			this.advancedButton.Name = "advancedButton";
			this.advancedButton.Size = new System.Drawing.Size(104, 24);
			this.advancedButton.TabIndex = 35;
			this.advancedButton.Text = "Options >>";
			//
			// LoginForm
			//
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(378, 341);
			this.Controls.Add(this.advancedButton);
			this.Controls.Add(this.sqlServerOption);
			this.Controls.Add(this.fileOption);
			this.Controls.Add(this.compactFilePanel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.databaseLoginPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Bug Pad Login";
			this.databaseLoginPanel.ResumeLayout(false);
			this.databaseLoginPanel.PerformLayout();
			this.advancedPanel.ResumeLayout(false);
			this.advancedPanel.PerformLayout();
			this.compactFilePanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// Returns true only after a successful login, having saved the settings; returns false as
		/// soon as the dialog is closed without OK, and then saves nothing.
		/// </summary>
		public bool Login()
		{
			bool success = false;

			// select the connection type used last time
			if ( Preferences.Instance.LocalDataFile )
				fileOption.Checked = true;
			else
			{
				// Setting Checked raises sqlServerOption_CheckedChanged, so SetVisibleMode swaps
				// in the server panel before the form is shown.
				sqlServerOption.Checked = true;
				advancedButton.Visible = true;
			}

			// The CheckedChanged handler runs only if this value changes, so the name and password
			// boxes stay in their designer state, which is enabled, when false is restored.
			useWindowsSecurityCheckBox.Checked = Preferences.Instance.WindowsIntegratedLogin;
			databaseTextBox.Text = Preferences.Instance.DatabaseName;
			dataSourceTextBox.Text = Preferences.Instance.DataSource;

			// If no previous connection settings then guess if SQL Express is avail
			// or SQL 2000.
			if ( Preferences.Instance.DatabaseName.Length == 0 &&
				 Preferences.Instance.DataSource.Length == 0 )
			{
				if ( Helpers.IsSqlExpressInstalled() )
				{
					dataSourceTextBox.Text = @".\SQLExpress";
				}
				else if ( Helpers.IsSqlServer2000OrGreaterInstalled() )
				{
					dataSourceTextBox.Text = @"(local)";
				}
			// Runs whenever both saved values are empty, whether or not a server was detected.
			databaseTextBox.Text = @"BugPad";
			}

			// loop until login is complete
			while ( ! success )
			{
				// Cleared on every pass, so after a failed attempt the password must be typed
				// again; it is never saved to preferences.
				passwordTextBox.Text = "";

				// display the login dialog
				DialogResult result = ShowDialog();

				if (result == DialogResult.OK)
				{
					if ( fileOption.Checked )
					{
						success = FileLogin();
					}
					else
					{
						// success is always false here because the loop runs only while it is
						// false; SqlServerLogin returns it unchanged if it never tries to connect.
						success = SqlServerLogin(success);
					}
				}
				else
				{
					return false;
				}
			}

			// if we're here, login was successfull so save settings for next login
			Preferences.Instance.LocalDataFile = fileOption.Checked;
			Preferences.Instance.WindowsIntegratedLogin = useWindowsSecurityCheckBox.Checked;
			Preferences.Instance.DatabaseName = databaseTextBox.Text;
			Preferences.Instance.DataSource = dataSourceTextBox.Text;
			return true;
		}

		/// <summary>
		/// An empty path clears the current user and returns false. For a missing file the user may
		/// decline, which returns false and shows the dialog again, or accept, which creates the
		/// file before connecting.
		/// </summary>
		private bool FileLogin()
		{
			bool createNewDb = true;
			if ( fileComboBox.Text == string.Empty )
			{
				UserInfo.CurrentUser = null;
				messageLabel.Text = "You must specify a database file to login.";
				return false;
			}

			if ( File.Exists(fileComboBox.Text) == false )
			{
				DialogResult createFile = MessageBox.Show(String.Format("File {0}  does not exist. Do you want to create it?",fileComboBox.Text ),
									"Bug Pad",
									MessageBoxButtons.YesNo,
									MessageBoxIcon.Question,
									MessageBoxDefaultButton.Button1,
									Helpers.GetRightToLeftOptions(this));

				if ( createFile == DialogResult.No )
				{
					return false;  // retry login
				}

				// If creation fails, CreateNewDatabase has already written the message to
				// messageLabel and returned false, so no connection is tried.
				createNewDb = CreateNewDatabase( true, false, fileComboBox.Text, "", "", "");
			}

			try
			{
				if ( createNewDb )
				{
					// attempt login
					return AttemptDataConnection(true, false, fileComboBox.Text, "", "", "");
				}
				return false;
			}
			catch ( SqlException ex )
			{
				// Only SqlException reaches this handler; AttemptDataConnection handles
				// DataException and SqlCeException itself.
				DisplayError(ex, "Login Failed: ");
				return false;  // retry login
			}
		}

		private bool SqlServerLogin(bool success)
		{
			bool createNewDb = true;
			// createNewDb is set to false before the try, so an exception during creation skips
			// the login attempt; with loginOption checked it stays true and the code goes straight
			// to connecting.
			if ( createNewDatabaseOption.Checked == true )
			{
				createNewDb = false;
				try
				{
					createNewDb = CreateNewDatabase(
								false,
								useWindowsSecurityCheckBox.Checked,
								dataSourceTextBox.Text,
								databaseTextBox.Text,
								userNameTextBox.Text,
								passwordTextBox.Text);
				}
				catch ( SqlException ex )
				{
					DisplayError(ex, "Failed to create database: ");
				}
				catch ( ArgumentException ex )
				{
					DisplayError(ex, "Failed to create database: ");
				}
			}

			if ( createNewDb == true )
			{
				try
				{
					// attempt login
					success = AttemptDataConnection(
						false,
						useWindowsSecurityCheckBox.Checked,
						dataSourceTextBox.Text,
						databaseTextBox.Text,
						userNameTextBox.Text,
						passwordTextBox.Text);
				}
				catch ( SqlException ex )
				{
					DisplayError(ex, "Login Failed: ");
				}
			}
			return success;
		}

		private bool AttemptDataConnection( bool localDataFile,
										    bool integratedLogin,
											string dataSource,
											string database,
											string userName,
											string password)
		{
			// if we're using a local data file update the Recent files combo entry
			if ( localDataFile )
			{
				// Moves the path to the front without duplicating it: with [b, a] and dataSource
				// a, Remove leaves [b] and Insert gives [a, b]. This is saved before the
				// connection is tried.
				if ( Preferences.Instance.RecentLocalFiles.Contains(dataSource) )
					Preferences.Instance.RecentLocalFiles.Remove(dataSource);

				Preferences.Instance.RecentLocalFiles.Insert(0, dataSource);

				Preferences.Instance.SaveLocalPreferences();
			}

			// attempt login
			LocalDataProvider.Initialize(
									localDataFile,
									integratedLogin,
									dataSource,
									database,
									userName,
									password,
									true);

			// If going offline but using real sql server then make sure an offline
			// datastore exists and switch to it.
			if ( localDataFile == false && chkWorkOffline.Checked == true )
			{
				// This branch runs only for a server connection with Work Offline checked; without
				// an offline store it returns false and the dialog is shown again.
				if ( LocalDataProvider.Instance.OfflineDataStoreExists() )
				{
					LocalDataProvider.Instance.GoOffline(false);   // Don't sync last!
				}
				else
				{
					MessageBox.Show(this, @"There is no offline data store available for the specified database.",
						"Login Failed",
						MessageBoxButtons.OK,
						MessageBoxIcon.Error,
						MessageBoxDefaultButton.Button1,
						Helpers.GetRightToLeftOptions(this));
					return false;
				}
			}

			// These loads run after the provider has been set up and, when offline, switched, so
			// they use whichever store is active.
			try
			{
				// load common things
				LookupManager.LoadLookups();
				UserInfo.LoadUserData();
				Preferences.Instance.LoadSystemPreferences();

				// set the current user
				if ( localDataFile || integratedLogin )
					UserInfo.CurrentUser = WindowsIdentity.GetCurrent().Name;
				else
					UserInfo.CurrentUser = userName;
			}
			catch ( DataException de )
			{
				// Clears CurrentUser so no partial login remains; the message shows in the red
				// label when the dialog reappears. A SqlException is not caught here and passes to
				// the caller.
				UserInfo.CurrentUser = null;
				messageLabel.Text = de.Message;
				return false;
			}
			catch ( SqlCeException ce )
			{
				UserInfo.CurrentUser = null;
				messageLabel.Text = ce.Message;
				return false;
			}
			
			// login was successful!
			return true;
		}

		/// <summary>
		/// The provider is set up three times: with an empty database name so CreateDatabase can
		/// run against the server or file, then with the new name so InitialiseDatabase can build
		/// the tables, then with the final flag set to true. DataException and SqlCeException
		/// become a label message and a false result; other exceptions pass to the callers, which
		/// catch SqlException and, for servers, ArgumentException.
		/// </summary>
		private bool CreateNewDatabase ( bool localFileDatabase,
										 bool integratedLogin,
			                             string dataSource,
										 string database,
										 string userName,
										 string password)
		{
			// Attempt to create the new db
			try
			{
				// set up and connect to new database
				LocalDataProvider.Initialize(localFileDatabase, integratedLogin,
										dataSource, "", userName, password, false);
				LocalDataProvider.Instance.CreateDatabase(database);

				// load up the tables
				LocalDataProvider.Initialize(localFileDatabase, integratedLogin,
					dataSource, database, userName, password, false);
				LocalDataProvider.Instance.InitialiseDatabase(false);

				// force closing of connection
				LocalDataProvider.Initialize(localFileDatabase, integratedLogin,
					dataSource, database, userName, password, true);
			}
			catch ( DataException de )
			{
				messageLabel.Text = de.Message;
				return false;
			}
			catch ( SqlCeException ce )
			{
				messageLabel.Text = ce.Message;
				return false;
			}

			// login was successful
			return true;
		}

		/// <summary>
		/// Joins the messages of the whole InnerException chain; for prefix "Login Failed: ", outer
		/// message A and inner message B, the text is "Login Failed: A : B".
		/// </summary>
		private void DisplayError(Exception ex, string prefix)
		{
			// Concatenate error messages together so you can diagnose
			// the real cause of a connection failure.
			Exception innerEx = ex;
			string errMsg = prefix + innerEx.Message;
			while ( (innerEx=innerEx.InnerException) != null )
				errMsg += " : " + innerEx.Message;

			MessageBox.Show(this, errMsg,
				"Login Failed",
				MessageBoxButtons.OK,
				MessageBoxIcon.Error,
				MessageBoxDefaultButton.Button1,
				Helpers.GetRightToLeftOptions(this));
		}

		#region Event Handlers

		private void ActionTypeCheckedChanged(object sender, EventArgs e)
		{
			EnableDetailControls();
		}

		private void useWindowsSecurityCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Integrated security needs no typed credentials, so both boxes are disabled while it
			// is checked.
			userNameTextBox.Enabled = ! useWindowsSecurityCheckBox.Checked;
			passwordTextBox.Enabled = ! useWindowsSecurityCheckBox.Checked;
		}

		private void advancedButton_Click(object sender, EventArgs e)
		{
			ToggleAdvancedOptions();
		}
		
		private void useDatabaseCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			SetVisibleMode();
		}

		private void browseCompactFileButton_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();

			dlg.AddExtension = true;
			dlg.ValidateNames = true;
			// With CheckFileExists and CheckPathExists false, the user can name a file that does
			// not exist yet, and FileLogin then offers to create it.
			dlg.CheckFileExists = false;
			dlg.CheckPathExists = false;
			dlg.Multiselect = false;
			dlg.Filter = @"Bug Pad Database Files (*.sdf)|*.sdf|All Files (*.*)|*.*";

			if ( dlg.ShowDialog(this) == DialogResult.OK )
			{
				fileComboBox.Text = dlg.FileName;
			}
		}

		private void fileOption_CheckedChanged(object sender, System.EventArgs e)
		{
			SetVisibleMode();
		}

		private void sqlServerOption_CheckedChanged(object sender, System.EventArgs e)
		{
			SetVisibleMode();
		}

		#endregion Event Handlers

		#region Helper Methods
		
		/// <summary>
		/// Sets the OK button text to Login or Create to match the chosen advanced action.
		/// </summary>
		private void EnableDetailControls()
		{
			if ( loginOption.Checked )
				okButton.Text = "Login";
			else if ( createNewDatabaseOption.Checked )
				okButton.Text = "Create";	

			//enable the form as appropriate
			dataSourceTextBox.Enabled = loginOption.Checked || createNewDatabaseOption.Checked;
		}

		/// <summary>
		/// Height, panel visibility and the arrow on the button always change together, so the
		/// button text shows the way the next click will go.
		/// </summary>
		void ToggleAdvancedOptions()
		{
			if ( Height == MinHeight )
			{
				Height = MaxHeight;
				advancedPanel.Visible = true;
				advancedButton.Text = "Options <<";
			}
			else
			{
				Height = MinHeight;
				advancedPanel.Visible = false;
				advancedButton.Text = "Options >>";
			}
		}

		/// <summary>
		/// The server option shows the login panel and the Options button. The file option hides
		/// both and collapses the advanced options if they are open, so the form never stays at
		/// MaxHeight for the file panel.
		/// </summary>
		void SetVisibleMode()
		{
			databaseLoginPanel.Visible = sqlServerOption.Checked;
			compactFilePanel.Visible = ! sqlServerOption.Checked;
			advancedButton.Visible = databaseLoginPanel.Visible;

			if ( ! databaseLoginPanel.Visible && Height > MinHeight )
				ToggleAdvancedOptions();
		}

		#endregion Helper Methods
	}
}
