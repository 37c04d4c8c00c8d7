/*
 * Asks for the file a synchronization file is written to and the date from which changes go into
 * it (unchecked date = all changes). After MoveOfflineDatabase it asks instead for the new
 * location of the offline data store, showing the current one. The caller does the work with
 * FileName and FromDate once the dialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelveTec.BugPadFormsUI
{
	public class SynchFileForm : Form
	{
		private System.Windows.Forms.Label fileLabel;
		private System.Windows.Forms.TextBox fileTextBox;
		private System.Windows.Forms.Button browseButton;
		private System.Windows.Forms.Label fromDateLabel;
		private System.Windows.Forms.DateTimePicker fromDatePicker;
		private System.Windows.Forms.Label currentLocationLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		/// <summary>
		/// True once MoveOfflineDatabase has switched the dialog to choosing a data store file.
		/// </summary>
		private bool _moveOfflineDatabase;

		// constructors ........................................................

		public SynchFileForm()
		{
			InitializeComponent();
			FormShader.Instance.Register(this);

			// Defaults from the last export: its file, and changes made since it.
			fileTextBox.Text = Preferences.Instance.LastExportSynchFileName;
			fromDatePicker.Checked = Preferences.Instance.LastSynchFileExport > fromDatePicker.MinDate;
			if (fromDatePicker.Checked)
				fromDatePicker.Value = Preferences.Instance.LastSynchFileExport;

			browseButton.Click += new EventHandler(browseButton_Click);
		}

		// public and protected methods ........................................

		/// <summary>
		/// Switches the dialog to choosing a new file for the offline data store.
		/// </summary>
		/// <param name="currentLocation">The file that holds the offline data store now.</param>
		public void MoveOfflineDatabase(string currentLocation)
		{
			_moveOfflineDatabase = true;
			Text = "Move Offline Data Store";
			fileLabel.Text = "New location:";
			fileTextBox.Text = "";
			currentLocationLabel.Text = "Current location: " + currentLocation;
			currentLocationLabel.Visible = true;
			fromDateLabel.Visible = false;
			fromDatePicker.Visible = false;
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.fileLabel = new System.Windows.Forms.Label();
			this.fileTextBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.fromDateLabel = new System.Windows.Forms.Label();
			this.fromDatePicker = new System.Windows.Forms.DateTimePicker();
			this.currentLocationLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// fileLabel
			//
			this.fileLabel.BackColor = System.Drawing.Color.Transparent;
			this.fileLabel.Location = new System.Drawing.Point(12, 15);
			this.fileLabel.Name = "fileLabel";
			this.fileLabel.Size = new System.Drawing.Size(90, 16);
			this.fileLabel.TabIndex = 0;
			this.fileLabel.Text = "Synch file:";
			//
			// fileTextBox
			//
			this.fileTextBox.Location = new System.Drawing.Point(104, 12);
			this.fileTextBox.Name = "fileTextBox";
			this.fileTextBox.Size = new System.Drawing.Size(240, 20);
			this.fileTextBox.TabIndex = 1;
			//
			// browseButton
			//
			this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseButton.Location = new System.Drawing.Point(350, 11);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(28, 22);
			this.browseButton.TabIndex = 2;
			this.browseButton.Text = "...";
			//
			// fromDateLabel
			//
			this.fromDateLabel.BackColor = System.Drawing.Color.Transparent;
			this.fromDateLabel.Location = new System.Drawing.Point(12, 47);
			this.fromDateLabel.Name = "fromDateLabel";
			this.fromDateLabel.Size = new System.Drawing.Size(90, 16);
			this.fromDateLabel.TabIndex = 3;
			this.fromDateLabel.Text = "Changes since:";
			//
			// fromDatePicker
			//
			this.fromDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.fromDatePicker.Location = new System.Drawing.Point(104, 44);
			this.fromDatePicker.Name = "fromDatePicker";
			this.fromDatePicker.ShowCheckBox = true;
			this.fromDatePicker.Size = new System.Drawing.Size(240, 20);
			this.fromDatePicker.TabIndex = 4;
			//
			// currentLocationLabel
			//
			this.currentLocationLabel.BackColor = System.Drawing.Color.Transparent;
			this.currentLocationLabel.Location = new System.Drawing.Point(12, 47);
			this.currentLocationLabel.Name = "currentLocationLabel";
			this.currentLocationLabel.Size = new System.Drawing.Size(366, 30);
			this.currentLocationLabel.TabIndex = 5;
			this.currentLocationLabel.Visible = false;
			//
			// okButton
			//
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(192, 86);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 24);
			this.okButton.TabIndex = 6;
			this.okButton.Text = "OK";
			//
			// cancelButton
			//
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(290, 86);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 24);
			this.cancelButton.TabIndex = 7;
			this.cancelButton.Text = "Cancel";
			//
			// SynchFileForm
			//
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(390, 122);
			this.Controls.Add(this.fileLabel);
			this.Controls.Add(this.fileTextBox);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.fromDateLabel);
			this.Controls.Add(this.fromDatePicker);
			this.Controls.Add(this.currentLocationLabel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SynchFileForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Create Synch File";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The chosen file; empty if none was given.
		/// </summary>
		public string FileName
		{
			get { return fileTextBox.Text; }
		}

		/// <summary>
		/// The date from which changes go into the synch file; DateTime.MinValue for all changes.
		/// </summary>
		public DateTime FromDate
		{
			get { return fromDatePicker.Checked ? fromDatePicker.Value : DateTime.MinValue; }
		}

		#endregion

		#region Event handlers

		private void browseButton_Click(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.FileName = fileTextBox.Text;
			dialog.OverwritePrompt = true;
			dialog.AddExtension = true;
			if (_moveOfflineDatabase)
				dialog.Filter = "Offline Data Store (*.sdf)|*.sdf";
			else
				dialog.Filter = "Synch Files (*.xml)|*.xml";
			if (dialog.ShowDialog(this) == DialogResult.OK)
				fileTextBox.Text = dialog.FileName;
		}

		#endregion
	}
}
