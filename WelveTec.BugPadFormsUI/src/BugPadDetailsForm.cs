/*
 * The modeless window for one work item, opened by the main window for a listed item or a new
 * one. The item lives in the WorkItemManager the main window hands over; Load copies its row into
 * the controls, and Save copies the controls back, checks the user's permission and the data
 * rules, adds any new note as a history row, saves through the manager and then tells the main
 * window, which refreshes its list item. Attachments are stored as soon as they are added, which
 * saves the item first because the file goes into the attachment row. Delete and Print work on
 * the whole item through the manager. The window's size and the height of the note box are kept
 * in Preferences, and the main window is told when the window closes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WelveTec.Envalidate;
using WelveTec.Envalidate.UI;
using WelveTec.Utilities;

namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// Shows and edits one work item with its notes and attachments.
	/// </summary>
	public partial class BugPadDetailsForm : Form
	{
		#region Fields

		/// <summary>
		/// The work item shown; set by the main window before the form is shown.
		/// </summary>
		private WorkItemManager _workItemManager;

		/// <summary>
		/// Holds the designer's components; Dispose releases it together with the work item's
		/// manager.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created with the form as its host; the constructor links each column name to its
		/// control, and SaveWorkItem passes it each validation result.
		/// </summary>
		private WelveTec.Envalidate.UI.BrokenRuleDisplay brokenRuleDisplay;
		private System.Windows.Forms.Panel detailsPanel;
		private System.Windows.Forms.Label numberLabel;
		private System.Windows.Forms.TextBox numberTextBox;
		private System.Windows.Forms.Label folderLabel;
		private System.Windows.Forms.ComboBox folderComboBox;
		private System.Windows.Forms.Label iconLabel;
		private System.Windows.Forms.ComboBox iconComboBox;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.TextBox descriptionTextBox;
		private System.Windows.Forms.Label typeLabel;
		private System.Windows.Forms.ComboBox typeComboBox;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.ComboBox statusComboBox;
		private System.Windows.Forms.Label severityLabel;
		private System.Windows.Forms.ComboBox severityComboBox;
		private System.Windows.Forms.Label assignedToLabel;
		private System.Windows.Forms.ComboBox assignedToComboBox;
		private System.Windows.Forms.Label priorityLabel;
		private System.Windows.Forms.NumericUpDown priorityNumericUpDown;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.TextBox versionTextBox;
		private System.Windows.Forms.Label estimateLabel;
		private System.Windows.Forms.NumericUpDown estimateNumericUpDown;
		private System.Windows.Forms.Label elapsedLabel;
		private System.Windows.Forms.NumericUpDown elapsedNumericUpDown;
		private System.Windows.Forms.Label completeLabel;
		private System.Windows.Forms.NumericUpDown completeNumericUpDown;
		private System.Windows.Forms.Label dueDateLabel;
		private System.Windows.Forms.DateTimePicker dueDateTimePicker;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage historyTabPage;
		private System.Windows.Forms.RichTextBox historyRichTextBox;
		/// <summary>
		/// Docked at the bottom above notePanel, it lets the user resize the note box, whose height
		/// is remembered when the form closes.
		/// </summary>
		private System.Windows.Forms.Splitter notesSplitter;
		private System.Windows.Forms.Panel notePanel;
		private System.Windows.Forms.Label noteLabel;
		/// <summary>
		/// Its RTF becomes a new history row when the work item is saved, and it is cleared after a
		/// successful save.
		/// </summary>
		private System.Windows.Forms.RichTextBox noteRichTextBox;
		private System.Windows.Forms.TabPage attachmentsTabPage;
		/// <summary>
		/// Each item's Tag holds its attachment row, and a double-click runs the same handler as
		/// the Save As button.
		/// </summary>
		private System.Windows.Forms.ListView attachmentsListView;
		private System.Windows.Forms.ColumnHeader fileNameColumnHeader;
		private System.Windows.Forms.Panel attachmentButtonPanel;
		private System.Windows.Forms.Button addAttachmentButton;
		private System.Windows.Forms.Button saveAttachmentButton;
		private System.Windows.Forms.Panel buttonPanel;
		/// <summary>
		/// Filled by SaveWorkItem with the name and message of each broken rule, and emptied on
		/// every save attempt.
		/// </summary>
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button printButton;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button saveButton;
		private System.Windows.Forms.Button closeButton;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the form; the work item is shown once <see cref="WorkItemManager"/> is set and
		/// the form is loaded.
		/// </summary>
		public BugPadDetailsForm()
		{
			InitializeComponent();
			FormShader.Instance.Register(this);

			// Broken rules are found by the column a rule's DataValue reads, so each column is
			// linked to the control that edits it.
			brokenRuleDisplay.PropertyLinks["WorkItemNo"] = numberTextBox;
			brokenRuleDisplay.PropertyLinks["FolderID"] = folderComboBox;
			brokenRuleDisplay.PropertyLinks["ImageIndex"] = iconComboBox;
			brokenRuleDisplay.PropertyLinks["Description"] = descriptionTextBox;
			brokenRuleDisplay.PropertyLinks["TypeID"] = typeComboBox;
			brokenRuleDisplay.PropertyLinks["StatusID"] = statusComboBox;
			brokenRuleDisplay.PropertyLinks["SeverityID"] = severityComboBox;
			brokenRuleDisplay.PropertyLinks["AssignedToID"] = assignedToComboBox;
			brokenRuleDisplay.PropertyLinks["Priority"] = priorityNumericUpDown;
			brokenRuleDisplay.PropertyLinks["Version"] = versionTextBox;
			brokenRuleDisplay.PropertyLinks["Estimate"] = estimateNumericUpDown;
			brokenRuleDisplay.PropertyLinks["ElapsedTime"] = elapsedNumericUpDown;
			brokenRuleDisplay.PropertyLinks["PercentComplete"] = completeNumericUpDown;
			// The picker's check box decides whether any due date is stored: unchecked means the
			// column is set to null.
			brokenRuleDisplay.PropertyLinks["DueDate"] = dueDateTimePicker;
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// The icon combo lists "Automatic" first and then one entry per image of the main window's
		/// work item images, drawn by iconComboBox_DrawItem.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.brokenRuleDisplay = new WelveTec.Envalidate.UI.BrokenRuleDisplay(this);
			this.detailsPanel = new System.Windows.Forms.Panel();
			this.numberLabel = new System.Windows.Forms.Label();
			this.numberTextBox = new System.Windows.Forms.TextBox();
			this.folderLabel = new System.Windows.Forms.Label();
			this.folderComboBox = new System.Windows.Forms.ComboBox();
			this.iconLabel = new System.Windows.Forms.Label();
			this.iconComboBox = new System.Windows.Forms.ComboBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.descriptionTextBox = new System.Windows.Forms.TextBox();
			this.typeLabel = new System.Windows.Forms.Label();
			this.typeComboBox = new System.Windows.Forms.ComboBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.statusComboBox = new System.Windows.Forms.ComboBox();
			this.severityLabel = new System.Windows.Forms.Label();
			this.severityComboBox = new System.Windows.Forms.ComboBox();
			this.assignedToLabel = new System.Windows.Forms.Label();
			this.assignedToComboBox = new System.Windows.Forms.ComboBox();
			this.priorityLabel = new System.Windows.Forms.Label();
			this.priorityNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.versionLabel = new System.Windows.Forms.Label();
			this.versionTextBox = new System.Windows.Forms.TextBox();
			this.estimateLabel = new System.Windows.Forms.Label();
			this.estimateNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.elapsedLabel = new System.Windows.Forms.Label();
			this.elapsedNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.completeLabel = new System.Windows.Forms.Label();
			this.completeNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.dueDateLabel = new System.Windows.Forms.Label();
			this.dueDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.historyTabPage = new System.Windows.Forms.TabPage();
			this.historyRichTextBox = new System.Windows.Forms.RichTextBox();
			this.notesSplitter = new System.Windows.Forms.Splitter();
			this.notePanel = new System.Windows.Forms.Panel();
			this.noteLabel = new System.Windows.Forms.Label();
			this.noteRichTextBox = new System.Windows.Forms.RichTextBox();
			this.attachmentsTabPage = new System.Windows.Forms.TabPage();
			this.attachmentsListView = new System.Windows.Forms.ListView();
			this.fileNameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.attachmentButtonPanel = new System.Windows.Forms.Panel();
			this.addAttachmentButton = new System.Windows.Forms.Button();
			this.saveAttachmentButton = new System.Windows.Forms.Button();
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.messageLabel = new System.Windows.Forms.Label();
			this.printButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.saveButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.priorityNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.estimateNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.elapsedNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.completeNumericUpDown)).BeginInit();
			this.detailsPanel.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.historyTabPage.SuspendLayout();
			this.notePanel.SuspendLayout();
			this.attachmentsTabPage.SuspendLayout();
			this.attachmentButtonPanel.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// brokenRuleDisplay
			//
			this.brokenRuleDisplay.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			//
			// detailsPanel
			//
			this.detailsPanel.Controls.Add(this.numberLabel);
			this.detailsPanel.Controls.Add(this.numberTextBox);
			this.detailsPanel.Controls.Add(this.folderLabel);
			this.detailsPanel.Controls.Add(this.folderComboBox);
			this.detailsPanel.Controls.Add(this.iconLabel);
			this.detailsPanel.Controls.Add(this.iconComboBox);
			this.detailsPanel.Controls.Add(this.descriptionLabel);
			this.detailsPanel.Controls.Add(this.descriptionTextBox);
			this.detailsPanel.Controls.Add(this.typeLabel);
			this.detailsPanel.Controls.Add(this.typeComboBox);
			this.detailsPanel.Controls.Add(this.statusLabel);
			this.detailsPanel.Controls.Add(this.statusComboBox);
			this.detailsPanel.Controls.Add(this.severityLabel);
			this.detailsPanel.Controls.Add(this.severityComboBox);
			this.detailsPanel.Controls.Add(this.assignedToLabel);
			this.detailsPanel.Controls.Add(this.assignedToComboBox);
			this.detailsPanel.Controls.Add(this.priorityLabel);
			this.detailsPanel.Controls.Add(this.priorityNumericUpDown);
			this.detailsPanel.Controls.Add(this.versionLabel);
			this.detailsPanel.Controls.Add(this.versionTextBox);
			this.detailsPanel.Controls.Add(this.estimateLabel);
			this.detailsPanel.Controls.Add(this.estimateNumericUpDown);
			this.detailsPanel.Controls.Add(this.elapsedLabel);
			this.detailsPanel.Controls.Add(this.elapsedNumericUpDown);
			this.detailsPanel.Controls.Add(this.completeLabel);
			this.detailsPanel.Controls.Add(this.completeNumericUpDown);
			this.detailsPanel.Controls.Add(this.dueDateLabel);
			this.detailsPanel.Controls.Add(this.dueDateTimePicker);
			this.detailsPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.detailsPanel.Location = new System.Drawing.Point(0, 0);
			this.detailsPanel.Name = "detailsPanel";
			this.detailsPanel.Size = new System.Drawing.Size(584, 212);
			this.detailsPanel.TabIndex = 0;
			//
			// numberLabel
			//
			this.numberLabel.Location = new System.Drawing.Point(8, 15);
			this.numberLabel.Name = "numberLabel";
			this.numberLabel.Size = new System.Drawing.Size(84, 16);
			this.numberLabel.Text = "Work Item No";
			//
			// numberTextBox
			//
			this.numberTextBox.Location = new System.Drawing.Point(96, 12);
			this.numberTextBox.Name = "numberTextBox";
			this.numberTextBox.Size = new System.Drawing.Size(90, 20);
			this.numberTextBox.TabIndex = 1;
			//
			// folderLabel
			//
			this.folderLabel.Location = new System.Drawing.Point(200, 15);
			this.folderLabel.Name = "folderLabel";
			this.folderLabel.Size = new System.Drawing.Size(44, 16);
			this.folderLabel.Text = "Folder";
			//
			// folderComboBox
			//
			this.folderComboBox.DisplayMember = "FolderName";
			this.folderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.folderComboBox.Location = new System.Drawing.Point(248, 12);
			this.folderComboBox.Name = "folderComboBox";
			this.folderComboBox.Size = new System.Drawing.Size(180, 21);
			this.folderComboBox.TabIndex = 2;
			//
			// iconLabel
			//
			this.iconLabel.Location = new System.Drawing.Point(442, 15);
			this.iconLabel.Name = "iconLabel";
			this.iconLabel.Size = new System.Drawing.Size(32, 16);
			this.iconLabel.Text = "Icon";
			//
			// iconComboBox
			//
			this.iconComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.iconComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.iconComboBox.Location = new System.Drawing.Point(478, 12);
			this.iconComboBox.Name = "iconComboBox";
			this.iconComboBox.Size = new System.Drawing.Size(90, 21);
			this.iconComboBox.TabIndex = 3;
			this.iconComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.iconComboBox_DrawItem);
			//
			// descriptionLabel
			//
			this.descriptionLabel.Location = new System.Drawing.Point(8, 43);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(84, 16);
			this.descriptionLabel.Text = "Description";
			//
			// descriptionTextBox
			//
			this.descriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.descriptionTextBox.Location = new System.Drawing.Point(96, 40);
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.Size = new System.Drawing.Size(472, 20);
			this.descriptionTextBox.TabIndex = 4;
			//
			// typeLabel
			//
			this.typeLabel.Location = new System.Drawing.Point(8, 71);
			this.typeLabel.Name = "typeLabel";
			this.typeLabel.Size = new System.Drawing.Size(84, 16);
			this.typeLabel.Text = "Type";
			//
			// typeComboBox
			//
			this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.typeComboBox.Location = new System.Drawing.Point(96, 68);
			this.typeComboBox.Name = "typeComboBox";
			this.typeComboBox.Size = new System.Drawing.Size(180, 21);
			this.typeComboBox.TabIndex = 5;
			//
			// statusLabel
			//
			this.statusLabel.Location = new System.Drawing.Point(300, 71);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(84, 16);
			this.statusLabel.Text = "Status";
			//
			// statusComboBox
			//
			this.statusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.statusComboBox.Location = new System.Drawing.Point(388, 68);
			this.statusComboBox.Name = "statusComboBox";
			this.statusComboBox.Size = new System.Drawing.Size(180, 21);
			this.statusComboBox.TabIndex = 6;
			//
			// severityLabel
			//
			this.severityLabel.Location = new System.Drawing.Point(8, 99);
			this.severityLabel.Name = "severityLabel";
			this.severityLabel.Size = new System.Drawing.Size(84, 16);
			this.severityLabel.Text = "Severity";
			//
			// severityComboBox
			//
			this.severityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.severityComboBox.Location = new System.Drawing.Point(96, 96);
			this.severityComboBox.Name = "severityComboBox";
			this.severityComboBox.Size = new System.Drawing.Size(180, 21);
			this.severityComboBox.TabIndex = 7;
			//
			// assignedToLabel
			//
			this.assignedToLabel.Location = new System.Drawing.Point(300, 99);
			this.assignedToLabel.Name = "assignedToLabel";
			this.assignedToLabel.Size = new System.Drawing.Size(84, 16);
			this.assignedToLabel.Text = "Assigned To";
			//
			// assignedToComboBox
			//
			this.assignedToComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.assignedToComboBox.Location = new System.Drawing.Point(388, 96);
			this.assignedToComboBox.Name = "assignedToComboBox";
			this.assignedToComboBox.Size = new System.Drawing.Size(180, 21);
			this.assignedToComboBox.TabIndex = 8;
			//
			// priorityLabel
			//
			this.priorityLabel.Location = new System.Drawing.Point(8, 127);
			this.priorityLabel.Name = "priorityLabel";
			this.priorityLabel.Size = new System.Drawing.Size(84, 16);
			this.priorityLabel.Text = "Priority";
			//
			// priorityNumericUpDown
			//
			this.priorityNumericUpDown.Location = new System.Drawing.Point(96, 124);
			this.priorityNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
			this.priorityNumericUpDown.Name = "priorityNumericUpDown";
			this.priorityNumericUpDown.Size = new System.Drawing.Size(80, 20);
			this.priorityNumericUpDown.TabIndex = 9;
			//
			// versionLabel
			//
			this.versionLabel.Location = new System.Drawing.Point(300, 127);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(84, 16);
			this.versionLabel.Text = "Version";
			//
			// versionTextBox
			//
			this.versionTextBox.Location = new System.Drawing.Point(388, 124);
			this.versionTextBox.Name = "versionTextBox";
			this.versionTextBox.Size = new System.Drawing.Size(180, 20);
			this.versionTextBox.TabIndex = 10;
			//
			// estimateLabel
			//
			this.estimateLabel.Location = new System.Drawing.Point(8, 155);
			this.estimateLabel.Name = "estimateLabel";
			this.estimateLabel.Size = new System.Drawing.Size(84, 16);
			this.estimateLabel.Text = "Estimate";
			//
			// estimateNumericUpDown
			//
			this.estimateNumericUpDown.Location = new System.Drawing.Point(96, 152);
			this.estimateNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
			this.estimateNumericUpDown.Name = "estimateNumericUpDown";
			this.estimateNumericUpDown.Size = new System.Drawing.Size(80, 20);
			this.estimateNumericUpDown.TabIndex = 11;
			//
			// elapsedLabel
			//
			this.elapsedLabel.Location = new System.Drawing.Point(300, 155);
			this.elapsedLabel.Name = "elapsedLabel";
			this.elapsedLabel.Size = new System.Drawing.Size(84, 16);
			this.elapsedLabel.Text = "Elapsed Time";
			//
			// elapsedNumericUpDown
			//
			this.elapsedNumericUpDown.Location = new System.Drawing.Point(388, 152);
			this.elapsedNumericUpDown.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
			this.elapsedNumericUpDown.Name = "elapsedNumericUpDown";
			this.elapsedNumericUpDown.Size = new System.Drawing.Size(80, 20);
			this.elapsedNumericUpDown.TabIndex = 12;
			//
			// completeLabel
			//
			this.completeLabel.Location = new System.Drawing.Point(8, 183);
			this.completeLabel.Name = "completeLabel";
			this.completeLabel.Size = new System.Drawing.Size(84, 16);
			this.completeLabel.Text = "% Complete";
			//
			// completeNumericUpDown
			//
			this.completeNumericUpDown.Location = new System.Drawing.Point(96, 180);
			this.completeNumericUpDown.Name = "completeNumericUpDown";
			this.completeNumericUpDown.Size = new System.Drawing.Size(80, 20);
			this.completeNumericUpDown.TabIndex = 13;
			//
			// dueDateLabel
			//
			this.dueDateLabel.Location = new System.Drawing.Point(300, 183);
			this.dueDateLabel.Name = "dueDateLabel";
			this.dueDateLabel.Size = new System.Drawing.Size(84, 16);
			this.dueDateLabel.Text = "Due Date";
			//
			// dueDateTimePicker
			//
			this.dueDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dueDateTimePicker.Location = new System.Drawing.Point(388, 180);
			this.dueDateTimePicker.Name = "dueDateTimePicker";
			this.dueDateTimePicker.ShowCheckBox = true;
			this.dueDateTimePicker.Size = new System.Drawing.Size(180, 20);
			this.dueDateTimePicker.TabIndex = 14;
			//
			// tabControl
			//
			this.tabControl.Controls.Add(this.historyTabPage);
			this.tabControl.Controls.Add(this.attachmentsTabPage);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 212);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(584, 270);
			this.tabControl.TabIndex = 15;
			//
			// historyTabPage
			//
			this.historyTabPage.Controls.Add(this.historyRichTextBox);
			this.historyTabPage.Controls.Add(this.notesSplitter);
			this.historyTabPage.Controls.Add(this.notePanel);
			this.historyTabPage.Location = new System.Drawing.Point(4, 22);
			this.historyTabPage.Name = "historyTabPage";
			this.historyTabPage.Size = new System.Drawing.Size(576, 244);
			this.historyTabPage.Text = "History";
			//
			// historyRichTextBox
			//
			this.historyRichTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.historyRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.historyRichTextBox.Name = "historyRichTextBox";
			this.historyRichTextBox.ReadOnly = true;
			this.historyRichTextBox.TabIndex = 0;
			//
			// notesSplitter
			//
			this.notesSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.notesSplitter.Name = "notesSplitter";
			this.notesSplitter.Size = new System.Drawing.Size(576, 4);
			//
			// notePanel
			//
			this.notePanel.Controls.Add(this.noteRichTextBox);
			this.notePanel.Controls.Add(this.noteLabel);
			this.notePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.notePanel.Name = "notePanel";
			this.notePanel.Size = new System.Drawing.Size(576, 90);
			this.notePanel.TabIndex = 1;
			//
			// noteLabel
			//
			this.noteLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.noteLabel.Name = "noteLabel";
			this.noteLabel.Size = new System.Drawing.Size(576, 16);
			this.noteLabel.Text = "New note (added when the work item is saved)";
			//
			// noteRichTextBox
			//
			this.noteRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.noteRichTextBox.Name = "noteRichTextBox";
			this.noteRichTextBox.TabIndex = 0;
			//
			// attachmentsTabPage
			//
			this.attachmentsTabPage.Controls.Add(this.attachmentsListView);
			this.attachmentsTabPage.Controls.Add(this.attachmentButtonPanel);
			this.attachmentsTabPage.Location = new System.Drawing.Point(4, 22);
			this.attachmentsTabPage.Name = "attachmentsTabPage";
			this.attachmentsTabPage.Size = new System.Drawing.Size(576, 244);
			this.attachmentsTabPage.Text = "Attachments";
			//
			// attachmentsListView
			//
			this.attachmentsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.fileNameColumnHeader });
			this.attachmentsListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.attachmentsListView.FullRowSelect = true;
			this.attachmentsListView.MultiSelect = false;
			this.attachmentsListView.Name = "attachmentsListView";
			this.attachmentsListView.TabIndex = 0;
			this.attachmentsListView.View = System.Windows.Forms.View.Details;
			this.attachmentsListView.DoubleClick += new System.EventHandler(this.saveAttachmentButton_Click);
			//
			// fileNameColumnHeader
			//
			this.fileNameColumnHeader.Text = "File";
			this.fileNameColumnHeader.Width = 400;
			//
			// attachmentButtonPanel
			//
			this.attachmentButtonPanel.Controls.Add(this.addAttachmentButton);
			this.attachmentButtonPanel.Controls.Add(this.saveAttachmentButton);
			this.attachmentButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.attachmentButtonPanel.Name = "attachmentButtonPanel";
			this.attachmentButtonPanel.Size = new System.Drawing.Size(576, 36);
			this.attachmentButtonPanel.TabIndex = 1;
			//
			// addAttachmentButton
			//
			this.addAttachmentButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addAttachmentButton.Location = new System.Drawing.Point(6, 6);
			this.addAttachmentButton.Name = "addAttachmentButton";
			this.addAttachmentButton.Size = new System.Drawing.Size(90, 24);
			this.addAttachmentButton.TabIndex = 0;
			this.addAttachmentButton.Text = "Add...";
			this.addAttachmentButton.Click += new System.EventHandler(this.addAttachmentButton_Click);
			//
			// saveAttachmentButton
			//
			this.saveAttachmentButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.saveAttachmentButton.Location = new System.Drawing.Point(102, 6);
			this.saveAttachmentButton.Name = "saveAttachmentButton";
			this.saveAttachmentButton.Size = new System.Drawing.Size(90, 24);
			this.saveAttachmentButton.TabIndex = 1;
			this.saveAttachmentButton.Text = "Save As...";
			this.saveAttachmentButton.Click += new System.EventHandler(this.saveAttachmentButton_Click);
			//
			// buttonPanel
			//
			this.buttonPanel.Controls.Add(this.messageLabel);
			this.buttonPanel.Controls.Add(this.printButton);
			this.buttonPanel.Controls.Add(this.deleteButton);
			this.buttonPanel.Controls.Add(this.saveButton);
			this.buttonPanel.Controls.Add(this.closeButton);
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonPanel.Location = new System.Drawing.Point(0, 482);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(584, 64);
			this.buttonPanel.TabIndex = 16;
			//
			// messageLabel
			//
			this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.messageLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(7)))), ((int)(((byte)(30)))));
			this.messageLabel.Location = new System.Drawing.Point(8, 4);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(568, 26);
			//
			// printButton
			//
			this.printButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.printButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.printButton.Location = new System.Drawing.Point(8, 34);
			this.printButton.Name = "printButton";
			this.printButton.Size = new System.Drawing.Size(90, 24);
			this.printButton.TabIndex = 2;
			this.printButton.Text = "Print...";
			this.printButton.Click += new System.EventHandler(this.printButton_Click);
			//
			// deleteButton
			//
			this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.deleteButton.Location = new System.Drawing.Point(104, 34);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(90, 24);
			this.deleteButton.TabIndex = 3;
			this.deleteButton.Text = "Delete";
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			//
			// saveButton
			//
			this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.saveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.saveButton.Location = new System.Drawing.Point(390, 34);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(90, 24);
			this.saveButton.TabIndex = 0;
			this.saveButton.Text = "Save";
			this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
			//
			// closeButton
			//
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.closeButton.Location = new System.Drawing.Point(486, 34);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(90, 24);
			this.closeButton.TabIndex = 1;
			this.closeButton.Text = "Close";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			//
			// BugPadDetailsForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(584, 546);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.detailsPanel);
			this.Controls.Add(this.buttonPanel);
			this.MinimumSize = new System.Drawing.Size(600, 460);
			this.Name = "BugPadDetailsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Work Item";
			this.Load += new System.EventHandler(this.BugPadDetailsForm_Load);
			this.Closed += new System.EventHandler(this.BugPadDetailsForm_Closed);
			((System.ComponentModel.ISupportInitialize)(this.priorityNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.estimateNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.elapsedNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.completeNumericUpDown)).EndInit();
			this.detailsPanel.ResumeLayout(false);
			this.detailsPanel.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.historyTabPage.ResumeLayout(false);
			this.notePanel.ResumeLayout(false);
			this.attachmentsTabPage.ResumeLayout(false);
			this.attachmentButtonPanel.ResumeLayout(false);
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used, the work item's manager included.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed objects are released only on an explicit Dispose; a finalizer call reaches
			// just the base class.
			if (disposing)
			{
				if (components != null)
					components.Dispose();
				// Disposing the form also disposes the manager it was given, so the manager
				// belongs to this form from then on.
				if (_workItemManager != null)
					_workItemManager.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Properties

		/// <summary>
		/// Gets or sets the manager of the work item shown; it must be set before the form is shown.
		/// </summary>
		public WorkItemManager WorkItemManager
		{
			get { return _workItemManager; }
			set { _workItemManager = value; }
		}

		#endregion

		#region Display

		/// <summary>
		/// Restores the remembered size and note height, fills the folder and icon lists and shows
		/// the work item.
		/// </summary>
		private void BugPadDetailsForm_Load(object sender, EventArgs e)
		{
			// A size or height never recorded is empty or 0, and the designer's is kept.
			if (!Preferences.Instance.DetailScreenSize.IsEmpty)
				Size = Preferences.Instance.DetailScreenSize;
			// A non-positive height is treated as never recorded, and the designer's 90 pixels
			// stay.
			if (Preferences.Instance.NotesHeight > 0)
				notePanel.Height = Preferences.Instance.NotesHeight;
			// The number can be typed only when the preference allows it; otherwise it is shown
			// read-only.
			numberTextBox.ReadOnly = !Preferences.Instance.WorkItemNoEditable;
			ActiveControl = descriptionTextBox;

			// The blank entry stands for no folder (Guid.Empty).
			folderComboBox.Items.Add(string.Empty);
			// The entries after the blank one are FolderRow objects shown through DisplayMember
			// "FolderName", so RecordWorkItem can cast the selection back to read its FolderID.
			foreach (BugPadDataSchema.FolderRow folderRow in BugPadMainForm.MainForm.FoldersDataSet.Folder)
				folderComboBox.Items.Add(folderRow);

			// One pixel taller than the images, so a 16-pixel image gets a 17-pixel entry.
			iconComboBox.ItemHeight = BugPadMainForm.MainForm.WorkItemImages.ImageSize.Height + 1;
			// Entry 0 is "Automatic" and entry n + 1 shows image n: with three images the list has
			// four entries, and entry 2 draws image 1.
			iconComboBox.Items.Add("Automatic");
			for (int imageIndex = 0; imageIndex < BugPadMainForm.MainForm.WorkItemImages.Images.Count; imageIndex++)
				iconComboBox.Items.Add("Item " + imageIndex.ToString());

			DisplayWorkItem();
		}

		/// <summary>
		/// Copies the work item row into the controls and lists its notes and attachments.
		/// </summary>
		private void DisplayWorkItem()
		{
			BugPadDataSchema.WorkItemRow row = _workItemManager.WorkItemRow;
			// The caption shows the number as loaded; it is refreshed by the DisplayWorkItem call
			// after each save.
			Text = "Work Item " + row.WorkItemNo;
			numberTextBox.Text = row.WorkItemNo;
			descriptionTextBox.Text = row.Description;
			// A null lookup column becomes Guid.Empty, which selects the blank entry.
			DisplayLookup(typeComboBox, LookupManager.Type, row.IsTypeIDNull() ? Guid.Empty : row.TypeID);
			DisplayLookup(statusComboBox, LookupManager.Status, row.IsStatusIDNull() ? Guid.Empty : row.StatusID);
			DisplayLookup(severityComboBox, LookupManager.Severity, row.IsSeverityIDNull() ? Guid.Empty : row.SeverityID);
			DisplayLookup(assignedToComboBox, LookupManager.AssignedTo, row.IsAssignedToIDNull() ? Guid.Empty : row.AssignedToID);
			priorityNumericUpDown.Value = row.IsPriorityNull() ? 0 : row.Priority;
			versionTextBox.Text = row.Version;
			estimateNumericUpDown.Value = row.IsEstimateNull() ? 0 : row.Estimate;
			elapsedNumericUpDown.Value = row.IsElapsedTimeNull() ? 0 : row.ElapsedTime;
			// Math.Round rounds halves to even, so 42.5 shows as 42 and 43.5 as 44; the value has
			// to lie within the box's range, which is 0 to 100 here because no Maximum is set.
			completeNumericUpDown.Value = row.IsPercentCompleteNull() ? 0 : (decimal)Math.Round(row.PercentComplete);
			// The check box is set before the value, and a null date leaves the picker's current
			// date in place, unchecked.
			dueDateTimePicker.Checked = !row.IsDueDateNull();
			if (!row.IsDueDateNull())
				dueDateTimePicker.Value = row.DueDate;

			// The blank entry is the default; the loop replaces it only when a folder's ID
			// matches, so Guid.Empty or an unknown folder leaves the item with no folder.
			folderComboBox.SelectedIndex = 0;
			foreach (object item in folderComboBox.Items)
			{
				// The type test skips the blank string entry at index 0.
				if (item is BugPadDataSchema.FolderRow && ((BugPadDataSchema.FolderRow)item).FolderID.Equals(row.FolderID))
					folderComboBox.SelectedItem = item;
			}

			// As in the main window's list, no stored index or one above 50 means the icon rules
			// choose the icon.
			if (row.IsImageIndexNull() || row.ImageIndex > 50 || row.ImageIndex + 1 >= iconComboBox.Items.Count)
				iconComboBox.SelectedIndex = 0;
			else
				iconComboBox.SelectedIndex = row.ImageIndex + 1;

			// Both lists are rebuilt from the manager's tables, so a note or attachment added by a
			// save appears here.
			DisplayHistory();
			DisplayAttachments();
		}

		/// <summary>
		/// Lists a lookup's values in ItemIndex order after a blank entry that stands for no value.
		/// Deleted values are left out unless the work item still uses one.
		/// </summary>
		private void DisplayLookup(ComboBox comboBox, string lookupName, Guid selectedID)
		{
			// Cleared first because DisplayWorkItem runs again after every save; otherwise entries
			// would be listed twice.
			comboBox.Items.Clear();
			comboBox.Items.Add(string.Empty);
			// Columns are read by position: column 0 holds the key compared with selectedID, and
			// column 1 holds the text shown.
			foreach (DataRow lookupRow in LookupManager.GetLookupTable(lookupName).Select(string.Empty, "ItemIndex"))
			{
				// A deleted value such as an old status stays listed only while this item still
				// uses it, so the current choice can still be displayed.
				if (!(bool)lookupRow["Deleted"] || selectedID.Equals(lookupRow[0]))
					comboBox.Items.Add(lookupRow[1]);
			}
			// Selection is by text, so the lookup's display value must match the entry added
			// above.
			comboBox.SelectedItem = selectedID == Guid.Empty ? string.Empty : LookupManager.GetLookupValue(selectedID, lookupName);
		}

		/// <summary>
		/// Shows every note, newest first, each under its date and time in bold.
		/// </summary>
		private void DisplayHistory()
		{
			// Cleared because this also runs after each save.
			historyRichTextBox.Clear();
			foreach (BugPadDataSchema.WorkItemHistoryRow historyRow in _workItemManager.History.Select(string.Empty, "RecordDateTime DESC"))
			{
				// The caret moves to the end before each insert, so every new header and note is
				// appended after the previous one.
				historyRichTextBox.SelectionStart = historyRichTextBox.TextLength;
				historyRichTextBox.SelectionFont = new Font(historyRichTextBox.Font, FontStyle.Bold);
				// "g" gives the short date with short time, followed by a line break before the
				// note.
				historyRichTextBox.SelectedText = historyRow.RecordDateTime.ToString("g") + Environment.NewLine;
				historyRichTextBox.SelectionStart = historyRichTextBox.TextLength;
				// The stored note is RTF, so it goes in with its own formatting rather than as
				// plain text.
				historyRichTextBox.SelectedRtf = historyRow.Value;
				// Mono leaves the box's last line unended after RTF goes in at the end, so text added
				// next would be drawn over it; reading the RTF back in lays the lines out afresh.
				historyRichTextBox.Rtf = historyRichTextBox.Rtf;
			}
		}

		/// <summary>
		/// Lists the attachments by file name; each item's Tag is its attachment row.
		/// </summary>
		private void DisplayAttachments()
		{
			// Only the file name is shown; the file's content is read through LocalDataProvider
			// when Save As is used.
			attachmentsListView.Items.Clear();
			foreach (BugPadDataSchema.AttachmentRow attachmentRow in _workItemManager.Attachments.Select())
			{
				ListViewItem item = new ListViewItem(attachmentRow.FileName);
				item.Tag = attachmentRow;
				attachmentsListView.Items.Add(item);
			}
		}

		/// <summary>
		/// Draws "Automatic" as text and every other entry as the main window's work item image.
		/// </summary>
		private void iconComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			// The background and focus rectangle are drawn for every index, including -1, the
			// value used when no entry is selected.
			e.DrawBackground();
			if (e.Index == 0)
				e.Graphics.DrawString((string)iconComboBox.Items[0], e.Font, SystemBrushes.ControlText, e.Bounds.Left, e.Bounds.Top);
			else if (e.Index > 0)
				e.Graphics.DrawImage(BugPadMainForm.MainForm.WorkItemImages.Images[e.Index - 1], e.Bounds.Left, e.Bounds.Top);
			e.DrawFocusRectangle();
		}

		#endregion

		#region Saving

		/// <summary>
		/// Copies the controls into the work item row.
		/// </summary>
		private void RecordWorkItem()
		{
			// The controls are written directly into the manager's row, so GetBrokenRules and
			// PrintWorkItem see the values on screen even before they are saved.
			BugPadDataSchema.WorkItemRow row = _workItemManager.WorkItemRow;
			row.WorkItemNo = numberTextBox.Text;
			row.Description = descriptionTextBox.Text;

			// A blank choice becomes a null column rather than Guid.Empty.
			Guid lookupID = GetLookupID(typeComboBox, LookupManager.Type);
			if (lookupID == Guid.Empty) row.SetTypeIDNull(); else row.TypeID = lookupID;
			lookupID = GetLookupID(statusComboBox, LookupManager.Status);
			if (lookupID == Guid.Empty) row.SetStatusIDNull(); else row.StatusID = lookupID;
			lookupID = GetLookupID(severityComboBox, LookupManager.Severity);
			if (lookupID == Guid.Empty) row.SetSeverityIDNull(); else row.SeverityID = lookupID;
			lookupID = GetLookupID(assignedToComboBox, LookupManager.AssignedTo);
			if (lookupID == Guid.Empty) row.SetAssignedToIDNull(); else row.AssignedToID = lookupID;

			// The int cast truncates, so a typed 3.7 is stored as 3.
			row.Priority = (int)GetNumber(priorityNumericUpDown);
			row.Version = versionTextBox.Text;
			row.Estimate = (int)GetNumber(estimateNumericUpDown);
			row.ElapsedTime = (int)GetNumber(elapsedNumericUpDown);
			row.PercentComplete = (double)GetNumber(completeNumericUpDown);
			if (dueDateTimePicker.Checked)
				row.DueDate = dueDateTimePicker.Value.Date;
			else
				row.SetDueDateNull();

			BugPadDataSchema.FolderRow folderRow = folderComboBox.SelectedItem as BugPadDataSchema.FolderRow;
			// No folder is stored as Guid.Empty, which matches no folder row when the item is
			// displayed again.
			row.FolderID = folderRow == null ? Guid.Empty : folderRow.FolderID;
			// This reverses the display mapping: entry 0 means null, so the icon rules choose, and
			// entry n + 1 means index n.
			if (iconComboBox.SelectedIndex > 0)
				row.ImageIndex = iconComboBox.SelectedIndex - 1;
			else
				row.SetImageIndexNull();
		}

		/// <summary>
		/// Returns the number shown, taking in typed text that Mono's NumericUpDown has not yet
		/// parsed into Value; text that is no number in range leaves Value as it is.
		/// </summary>
		private static decimal GetNumber(NumericUpDown numericUpDown)
		{
			decimal value;
			// For example, with a Maximum of 1000000 the text "2000000" or "abc" fails the test
			// and the previous Value is returned.
			if (decimal.TryParse(numericUpDown.Text, out value) && value >= numericUpDown.Minimum && value <= numericUpDown.Maximum)
				numericUpDown.Value = value;
			return numericUpDown.Value;
		}

		/// <summary>
		/// Returns the key of the value chosen in a lookup combo, or Guid.Empty for the blank entry.
		/// </summary>
		private static Guid GetLookupID(ComboBox comboBox, string lookupName)
		{
			// The blank entry is string.Empty, and nothing selected gives null; both mean no
			// value.
			string value = comboBox.SelectedItem as string;
			if (value == null || value.Length == 0)
				return Guid.Empty;
			return LookupManager.GetLookupKey(value, lookupName);
		}

		/// <summary>
		/// Returns the data rules the work item breaks. The rules see the entities the Options dialog
		/// offers their editors; the dialog clears them again before it stores the rules.
		/// </summary>
		private IList GetBrokenRules()
		{
			// The shared rule set gets its entities again on every check, so each validation sees
			// the current row and the row as first loaded.
			RuleSet dataRules = Preferences.Instance.DataRules;
			dataRules.Entities["WorkItem"] = _workItemManager.WorkItemRow;
			dataRules.Entities["OriginalWorkItem"] = _workItemManager.OriginalRow;
			dataRules.Entities["UserInfo"] = typeof(UserInfo);
			dataRules.Entities["Built-In Values"] = typeof(BuiltInValues);
			return dataRules.Validate();
		}

		/// <summary>
		/// Saves the work item with any new note, after the permission and data rule checks, and
		/// refreshes its item in the main window's list. Returns false when nothing was saved.
		/// </summary>
		private bool SaveWorkItem()
		{
			// Checked before RecordWorkItem, so if permission is refused the edits stay only in
			// the controls.
			if (!UserInfo.CheckPermissionWithMessage(PermissionType.WorkItemEdit, this))
				return false;

			RecordWorkItem();
			IList brokenRules = GetBrokenRules();
			// This is called before the count test, so the display also receives an empty list
			// when validation passes.
			brokenRuleDisplay.DisplayBrokenRules(brokenRules);
			messageLabel.Text = string.Empty;
			if (brokenRules.Count > 0)
			{
				foreach (ValidationRule rule in brokenRules)
					messageLabel.Text += rule.Name + ": " + rule.MessageText + "  ";
				return false;
			}

			BugPadDataSchema.WorkItemRow row = _workItemManager.WorkItemRow;
			// An empty note box adds no history row.
			if (noteRichTextBox.TextLength > 0)
			{
				BugPadDataSchema.WorkItemHistoryRow historyRow = _workItemManager.History.NewWorkItemHistoryRow();
				historyRow.WorkItemHistoryID = Guid.NewGuid();
				historyRow.WorkItemID = row.WorkItemID;
				// The note is stamped with the data provider's server time rather than the local
				// clock.
				historyRow.RecordDateTime = LocalDataProvider.Instance.GetServerDateTime();
				historyRow.Value = noteRichTextBox.Rtf;
				_workItemManager.History.Rows.Add(historyRow);
			}

			_workItemManager.SaveWorkItem();
			noteRichTextBox.Clear();

			// PopulateListItem refreshes the listed item, or adds a new one when the item is not
			// listed yet.
			BugPadMainForm.MainForm.PopulateListItem(row, BugPadMainForm.MainForm.GetItemByWorkItemID(row.WorkItemID) ?? new ListViewItem());
			BugPadMainForm.MainForm.WorkItemSaved();
			// Redisplaying after the save shows the new note in the history and refreshes the
			// lookups and attachments.
			DisplayWorkItem();
			return true;
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
			// The result is not used; a refusal or broken rules have already been shown to the
			// user.
			SaveWorkItem();
		}

		#endregion

		#region Attachments

		private void addAttachmentButton_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					AddAttachment(dialog.FileName);
			}
		}

		/// <summary>
		/// Adds a file no larger than the maximum attachment size. The work item is saved first,
		/// since the file is stored into its attachment row.
		/// </summary>
		private void AddAttachment(string fileName)
		{
			FileInfo file = new FileInfo(fileName);
			// The limit is in KB and is multiplied as a long; a limit of 500 allows at most 512000
			// bytes.
			if (file.Length > Preferences.Instance.MaxAttachmentSize * 1024L)
			{
				MessageBox.Show(this, "The file is larger than the maximum attachment size of " + Preferences.Instance.MaxAttachmentSize.ToString() + " KB.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
				return;
			}

			BugPadDataSchema.AttachmentRow attachmentRow = _workItemManager.Attachments.NewAttachmentRow();
			attachmentRow.AttachmentID = Guid.NewGuid();
			attachmentRow.WorkItemID = _workItemManager.WorkItemRow.WorkItemID;
			attachmentRow.FileName = file.Name;
			// The row is added before the save so that it is saved with the work item.
			_workItemManager.Attachments.Rows.Add(attachmentRow);
			if (!SaveWorkItem())
			{
				// If the save is refused, the new row is taken out again so that no attachment
				// without stored content is left behind.
				_workItemManager.Attachments.Rows.Remove(attachmentRow);
				return;
			}
			// The file's content is stored under the attachment's ID only after its row has been
			// saved.
			LocalDataProvider.Instance.SaveAttachment(attachmentRow.AttachmentID, file.FullName);
		}

		/// <summary>
		/// Writes the selected attachment to a file the user chooses.
		/// </summary>
		private void saveAttachmentButton_Click(object sender, EventArgs e)
		{
			// This also guards the double-click path when no item is selected.
			if (attachmentsListView.SelectedItems.Count == 0)
				return;

			BugPadDataSchema.AttachmentRow attachmentRow = (BugPadDataSchema.AttachmentRow)attachmentsListView.SelectedItems[0].Tag;
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.FileName = attachmentRow.FileName;
				// If the chosen file already exists, the dialog asks before it is overwritten.
				dialog.OverwritePrompt = true;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					LocalDataProvider.Instance.GetAttachment(attachmentRow.AttachmentID, dialog.FileName);
			}
		}

		#endregion

		#region Delete, print and close

		/// <summary>
		/// Deletes the work item with its notes and attachments after the user confirms, removes
		/// it from the main window's list and closes the form. An item never saved is only closed.
		/// </summary>
		private void deleteButton_Click(object sender, EventArgs e)
		{
			// The permission check comes before the confirmation prompt, so a user without
			// permission is never asked.
			if (!UserInfo.CheckPermissionWithMessage(PermissionType.WorkItemDelete, this))
				return;
			if (MessageBox.Show(this, "Are you sure you want to permanently delete this work item?", "Bug Pad", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this)) != DialogResult.OK)
				return;

			// A row still in the Added state has never been saved, so closing the form is enough
			// to drop it.
			if (_workItemManager.WorkItemRow.RowState != DataRowState.Added)
			{
				// The list item is found while its row is still readable; saving the deletion
				// removes the row from the main window's set.
				ListViewItem item = BugPadMainForm.MainForm.GetItemByWorkItemID(_workItemManager.WorkItemRow.WorkItemID);
				if (item != null)
					item.Remove();
				_workItemManager.DeleteWorkItem();
				// DeleteWorkItem only marks the item; this save carries the deletion through.
				_workItemManager.SaveWorkItem();
				BugPadMainForm.MainForm.WorkItemSaved();
			}
			Close();
		}

		/// <summary>
		/// Shows the work item, as edited on screen, in a print preview.
		/// </summary>
		private void printButton_Click(object sender, EventArgs e)
		{
			// On-screen edits are written into the row without the rule checks, so the preview
			// matches the form.
			RecordWorkItem();
			using (RichTextBoxPrinter printer = new RichTextBoxPrinter())
			using (PrintPreviewDialog dialog = new PrintPreviewDialog())
			{
				_workItemManager.PrintWorkItem(printer);
				// Opens the preview at a fixed client size of 600 by 450.
				dialog.ClientSize = new Size(600, 450);
				dialog.Document = printer;
				dialog.ShowDialog(this);
			}
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Remembers the size and note height and tells the main window the form has gone.
		/// </summary>
		private void BugPadDetailsForm_Closed(object sender, EventArgs e)
		{
			// The size is stored only in the Normal state, so a maximized or minimized size is
			// never remembered.
			if (WindowState == FormWindowState.Normal)
				Preferences.Instance.DetailScreenSize = Size;
			Preferences.Instance.NotesHeight = notePanel.Height;
			// This runs last, after the preferences have been stored.
			BugPadMainForm.MainForm.DetailsFormClosed(this);
		}

		#endregion
	}
}
