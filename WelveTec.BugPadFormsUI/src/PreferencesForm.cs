/*
 * Loads the saved options from Preferences.Instance into the dialog's controls and lets the user
 * edit them. Offline or non-administrator users are left with only the User tab. The Data Rules
 * and Icons tabs edit the rule set and icon list held in the form's fields, and the current*
 * fields track which rule or icon the condition editors write into. Lookup list edits go straight
 * into LookupManager tables as they happen. OK stores everything through SavePreferences, and
 * Cancel undoes the edits through LookupManager.DiscardChanges and
 * Preferences.Instance.CancelRuleChanges.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using WelveTec.Envalidate;

namespace WelveTec.BugPadFormsUI
{
	public class PreferencesForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Rule set whose ValidationRules list the Data Rules tab adds to, removes from and edits;
		/// it is handed back to Preferences on OK.
		/// </summary>
		private RuleSet _dataRules;
		/// <summary>
		/// Ordered WorkItemIcon list. Its order is the row order of iconListView, and the up and
		/// down buttons reorder it by row index.
		/// </summary>
		private IList _workItemIcons;
		/// <summary>
		/// Icon whose Condition the icon editor writes into; null while no row is selected, so
		/// editor changes are then ignored.
		/// </summary>
		private WorkItemIcon _currentWorkItemIcon;
		/// <summary>
		/// Rule that the name box and the three rule editors write into; null disables those
		/// controls.
		/// </summary>
		private ValidationRule _currentRule;

		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;

		private System.Windows.Forms.TabPage listsTabPage;
		private System.Windows.Forms.TabPage rulesTabPage;
		private System.Windows.Forms.Button removeListItemButton;
		private System.Windows.Forms.Button addListItemButton;
		private System.Windows.Forms.ComboBox listComboBox;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ListView listItemsListView;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private WelveTec.Envalidate.UI.ExpressionUI messageExpression;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.CheckBox domainNameCheckBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown attachmentSizeNumericUpDown;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ImageList workItemImageList;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button iconDownButton;
		private System.Windows.Forms.Button iconUpButton;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView dataRulesListView;
		private System.Windows.Forms.ListView iconListView;
		private System.Windows.Forms.Button addDataRuleButton;
		private System.Windows.Forms.Button removeDataRuleButton;
		private WelveTec.Envalidate.UI.ConditionUI activeCondition;
		private WelveTec.Envalidate.UI.ConditionUI iconCondition;
		private WelveTec.Envalidate.UI.ConditionUI validCondition;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox dataRuleNameTextBox;
		private System.Windows.Forms.Button itemDownButton;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox imageComboBox;
		private System.Windows.Forms.GroupBox groupBox1;
		private CheckBox editableIdCheckBox;
		private TabPage userTabPage;
		private RadioButton autoSynchRadioButton;
		private RadioButton promptAutoSynchRadioButton;
		private RadioButton noAutoSynchRadioButton;
		private System.Windows.Forms.Button itemUpButton;

		public PreferencesForm()
		{
			InitializeComponent();

			// remove tabs if not an administrator
			if (LocalDataProvider.Instance.Offline || !UserInfo.UserIsInRole(UserInfo.AdministratorsRole))
			{
				// Only the page named userTabPage is kept, so these users can set only the
				// synchronization policy.
				foreach (TabPage page in new ArrayList(tabControl.TabPages))
				{
					if (page.Name != "userTabPage")
						tabControl.TabPages.Remove(page);
				}
			}

			// only allow the user to select the images that are loaded
			string[] imageItems = new string[BugPadMainForm.MainForm.WorkItemImages.Images.Count];
			// One placeholder string per loaded image ("Item 0", "Item 1", ...). The owner-draw
			// handler paints the image at the item's index instead of this text, so the item count
			// must match the image count.
			for (int listIndex = 0; listIndex < BugPadMainForm.MainForm.WorkItemImages.Images.Count; listIndex++)
			{
				imageItems[listIndex] = "Item " + listIndex.ToString();
			}
			imageComboBox.Items.AddRange(imageItems);
			imageComboBox.DrawMode = DrawMode.OwnerDrawFixed;
			// Each row is one pixel taller than the images, so 16-pixel images give 17-pixel rows.
			// The drop-down shows every image without scrolling.
			imageComboBox.ItemHeight = BugPadMainForm.MainForm.WorkItemImages.ImageSize.Height + 1;
			imageComboBox.MaxDropDownItems = BugPadMainForm.MainForm.WorkItemImages.Images.Count + 1;
			imageComboBox.DrawItem += new DrawItemEventHandler(imageComboBox_DrawItem);
			imageComboBox.MeasureItem += new MeasureItemEventHandler(imageComboBox_MeasureItem);

			// load preferences from registry
			imageComboBox.SelectedIndex = Preferences.Instance.DefaultIconColor;
			// Hooked here rather than in InitializeComponent; it commits renamed list values to
			// LookupManager.
			listItemsListView.AfterLabelEdit += new LabelEditEventHandler(listItemsListView_AfterLabelEdit);
			// The control accepts 0 to 10,000,000 (designer Maximum, default Minimum), so a stored
			// size outside that range throws here.
			attachmentSizeNumericUpDown.Value = Preferences.Instance.MaxAttachmentSize;
			domainNameCheckBox.Checked = Preferences.Instance.IncludeDomainInUserNames;
			editableIdCheckBox.Checked = Preferences.Instance.WorkItemNoEditable;
			// At most one button matches the stored policy. If none matches, none is checked, and
			// SavePreferences then leaves the policy unchanged.
			this.noAutoSynchRadioButton.Checked		= Preferences.Instance.AutoSynchPolicy == SynchPolicy.NoAutoSynch;
			this.promptAutoSynchRadioButton.Checked	= Preferences.Instance.AutoSynchPolicy == SynchPolicy.Prompt;
			this.autoSynchRadioButton.Checked		= Preferences.Instance.AutoSynchPolicy == SynchPolicy.AutoSynch;

			// Setup conditions
			_dataRules	     = Preferences.Instance.DataRules;
			// The condition editors below must be set up before DisplayDataRules and
			// DisplayWorkItemIcons call Display on them.
			_workItemIcons   = Preferences.Instance.WorkItemIcons;

			// "WorkItem" lets every editor refer to fields of the schema's WorkItem table.
			iconCondition.UIData.EntityTypes.Add("WorkItem", BugPadMainForm.MainForm.Schema.Tables["WorkItem"]);
			activeCondition.UIData.EntityTypes.Add("WorkItem", BugPadMainForm.MainForm.Schema.Tables["WorkItem"]);
			validCondition.UIData.EntityTypes.Add("WorkItem", BugPadMainForm.MainForm.Schema.Tables["WorkItem"]);
			messageExpression.UIData.EntityTypes.Add("WorkItem", BugPadMainForm.MainForm.Schema.Tables["WorkItem"]);

			// Only the rule editors get "OriginalWorkItem", mapped to the same table, so icon
			// conditions cannot refer to it.
			activeCondition.UIData.EntityTypes.Add("OriginalWorkItem", BugPadMainForm.MainForm.Schema.Tables["WorkItem"]);
			validCondition.UIData.EntityTypes.Add("OriginalWorkItem", BugPadMainForm.MainForm.Schema.Tables["WorkItem"]);
			messageExpression.UIData.EntityTypes.Add("OriginalWorkItem", BugPadMainForm.MainForm.Schema.Tables["WorkItem"]);			

			iconCondition.UIData.EntityTypes.Add("UserInfo", typeof(UserInfo));
			activeCondition.UIData.EntityTypes.Add("UserInfo", typeof(UserInfo));
			validCondition.UIData.EntityTypes.Add("UserInfo", typeof(UserInfo));
			messageExpression.UIData.EntityTypes.Add("UserInfo", typeof(UserInfo));

			// The Like operator is added to the three condition editors but not to the message
			// expression, which takes no comparisons.
			iconCondition.UIData.ComparisonOperators.Add(new WelveTec.Envalidate.UI.EntityMenu.EnvalidateMenuItem("Like", "Like", typeof(IsLike)));
			activeCondition.UIData.ComparisonOperators.Add(new WelveTec.Envalidate.UI.EntityMenu.EnvalidateMenuItem("Like", "Like", typeof(IsLike)));
			validCondition.UIData.ComparisonOperators.Add(new WelveTec.Envalidate.UI.EntityMenu.EnvalidateMenuItem("Like", "Like", typeof(IsLike)));

			iconCondition.UIData.EntityTypes.Add("Built-In Values", typeof(BuiltInValues));
			activeCondition.UIData.EntityTypes.Add("Built-In Values", typeof(BuiltInValues));
			validCondition.UIData.EntityTypes.Add("Built-In Values", typeof(BuiltInValues));

			BugPadMainForm.LoadDisplayInfoRecords(iconCondition);
			BugPadMainForm.LoadDisplayInfoRecords(activeCondition);
			BugPadMainForm.LoadDisplayInfoRecords(validCondition);
			BugPadMainForm.LoadDisplayInfoRecords(messageExpression);

			// _currentRule is still null here, so the rule editors start empty and disabled.
			DisplayDataRules();
			// Reorders the seven designer rows to follow the saved icon order.
			DisplayWorkItemIcons();

			// pre-load the first list
			if (listComboBox.Items.Count > 0)
				listComboBox.SelectedIndex = 0;
		}

		#region InitializeComponent

		/// <summary>
		/// The designer rows give each icon a fixed image index from 0 to 6, and
		/// DisplayWorkItemIcons matches WorkItemIcon objects to rows by that index. The
		/// listComboBox names are prefixed with "WorkItem" to form lookup table names.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Green", 0);
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("Red", 1);
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("Blue", 2);
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("Yellow", 3);
			System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem("Purple", 4);
			System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem("Orange", 5);
			System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem("Aqua", 6);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
			this.iconCondition = new WelveTec.Envalidate.UI.ConditionUI();
			this.attachmentSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.domainNameCheckBox = new System.Windows.Forms.CheckBox();
			this.activeCondition = new WelveTec.Envalidate.UI.ConditionUI();
			this.messageExpression = new WelveTec.Envalidate.UI.ExpressionUI();
			this.validCondition = new WelveTec.Envalidate.UI.ConditionUI();
			this.iconDownButton = new System.Windows.Forms.Button();
			this.iconUpButton = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.iconListView = new System.Windows.Forms.ListView();
			this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.workItemImageList = ((System.Windows.Forms.ImageList)(new System.Windows.Forms.ImageList(this.components)));
			this.itemDownButton = new System.Windows.Forms.Button();
			this.itemUpButton = new System.Windows.Forms.Button();
			this.listItemsListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.addListItemButton = new System.Windows.Forms.Button();
			this.removeListItemButton = new System.Windows.Forms.Button();
			this.listComboBox = new System.Windows.Forms.ComboBox();
			this.dataRuleNameTextBox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.addDataRuleButton = new System.Windows.Forms.Button();
			this.removeDataRuleButton = new System.Windows.Forms.Button();
			this.dataRulesListView = new System.Windows.Forms.ListView();
			this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.listsTabPage = new System.Windows.Forms.TabPage();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.editableIdCheckBox = new System.Windows.Forms.CheckBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.imageComboBox = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.rulesTabPage = new System.Windows.Forms.TabPage();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.userTabPage = new System.Windows.Forms.TabPage();
			this.autoSynchRadioButton = new System.Windows.Forms.RadioButton();
			this.promptAutoSynchRadioButton = new System.Windows.Forms.RadioButton();
			this.noAutoSynchRadioButton = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.attachmentSizeNumericUpDown)).BeginInit();
			this.listsTabPage.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.rulesTabPage.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.userTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// iconCondition
			// 
			this.iconCondition.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.iconCondition.AutoScroll = true;
			this.iconCondition.BackColor = System.Drawing.SystemColors.Window;
			this.iconCondition.DisplayFunctions = true;
			this.iconCondition.DisplayToolTips = true;
			this.iconCondition.DisplayTypeInformation = true;
			this.iconCondition.DisplayTypeMenu = true;
			this.iconCondition.Location = new System.Drawing.Point(208, 80);
			this.iconCondition.Name = "iconCondition";
			this.iconCondition.SplitPascalCaseNames = true;
			this.iconCondition.Size = new System.Drawing.Size(240, 152);
			this.iconCondition.TabIndex = 27;
			this.iconCondition.ValueChanged += new System.EventHandler(this.iconCondition_ValueChanged);
			// 
			// attachmentSizeNumericUpDown
			// 
			this.attachmentSizeNumericUpDown.Location = new System.Drawing.Point(200, 52);
			this.attachmentSizeNumericUpDown.Maximum = new System.Decimal(new int[] {
																						 10000000,
																						 0,
																						 0,
																						 0});
			this.attachmentSizeNumericUpDown.Name = "attachmentSizeNumericUpDown";
			this.attachmentSizeNumericUpDown.Size = new System.Drawing.Size(72, 20);
			this.attachmentSizeNumericUpDown.TabIndex = 3;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 54);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(176, 16);
			this.label4.TabIndex = 2;
			this.label4.Text = "Maximum Attachment Size in KB:";
			// 
			// domainNameCheckBox
			// 
			this.domainNameCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.domainNameCheckBox.Location = new System.Drawing.Point(24, 24);
			this.domainNameCheckBox.Name = "domainNameCheckBox";
			this.domainNameCheckBox.Size = new System.Drawing.Size(256, 16);
			this.domainNameCheckBox.TabIndex = 0;
			this.domainNameCheckBox.Text = "User Names include Windows Domain";
			// 
			// activeCondition
			// 
			this.activeCondition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.activeCondition.AutoScroll = true;
			this.activeCondition.BackColor = System.Drawing.SystemColors.Window;
			this.activeCondition.DisplayFunctions = true;
			this.activeCondition.DisplayToolTips = true;
			this.activeCondition.DisplayTypeInformation = true;
			this.activeCondition.DisplayTypeMenu = true;
			this.activeCondition.Location = new System.Drawing.Point(224, 40);
			this.activeCondition.Name = "activeCondition";
			this.activeCondition.SplitPascalCaseNames = true;
			this.activeCondition.Size = new System.Drawing.Size(232, 80);
			this.activeCondition.TabIndex = 18;
			this.activeCondition.ValueChanged += new System.EventHandler(this.activeCondition_ValueChanged);
			// 
			// messageExpression
			// 
			this.messageExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.messageExpression.AutoScroll = true;
			this.messageExpression.BackColor = System.Drawing.SystemColors.Window;
			this.messageExpression.DisplayFunctions = true;
			this.messageExpression.DisplayToolTips = true;
			this.messageExpression.DisplayTypeInformation = true;
			this.messageExpression.DisplayTypeMenu = true;
			this.messageExpression.Location = new System.Drawing.Point(224, 227);
			this.messageExpression.Name = "messageExpression";
			this.messageExpression.SplitPascalCaseNames = true;
			this.messageExpression.Size = new System.Drawing.Size(232, 48);
			this.messageExpression.TabIndex = 27;
			this.messageExpression.ValueChanged += new System.EventHandler(this.messageExpression_ValueChanged);
			// 
			// validCondition
			// 
			this.validCondition.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.validCondition.AutoScroll = true;
			this.validCondition.BackColor = System.Drawing.SystemColors.Window;
			this.validCondition.DisplayFunctions = true;
			this.validCondition.DisplayToolTips = true;
			this.validCondition.DisplayTypeInformation = true;
			this.validCondition.DisplayTypeMenu = true;
			this.validCondition.Location = new System.Drawing.Point(224, 128);
			this.validCondition.Name = "validCondition";
			this.validCondition.SplitPascalCaseNames = true;
			this.validCondition.Size = new System.Drawing.Size(232, 90);
			this.validCondition.TabIndex = 22;
			this.validCondition.ValueChanged += new System.EventHandler(this.validCondition_ValueChanged);
			// 
			// iconDownButton
			// 
			this.iconDownButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.iconDownButton.Font = new System.Drawing.Font("Webdings", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
			this.iconDownButton.Location = new System.Drawing.Point(152, 104);
			this.iconDownButton.Name = "iconDownButton";
			this.iconDownButton.Size = new System.Drawing.Size(17, 26);
			this.iconDownButton.TabIndex = 30;
			this.iconDownButton.Text = "6";
			this.iconDownButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.iconDownButton.Click += new System.EventHandler(this.iconDownButton_Click);
			// 
			// iconUpButton
			// 
			this.iconUpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.iconUpButton.Font = new System.Drawing.Font("Webdings", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
			this.iconUpButton.Location = new System.Drawing.Point(152, 72);
			this.iconUpButton.Name = "iconUpButton";
			this.iconUpButton.Size = new System.Drawing.Size(17, 26);
			this.iconUpButton.TabIndex = 29;
			this.iconUpButton.Text = "5";
			this.iconUpButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.iconUpButton.Click += new System.EventHandler(this.iconUpButton_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(208, 64);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 28);
			this.label5.TabIndex = 28;
			this.label5.Text = "Condition";
			// 
			// iconListView
			// 
			this.iconListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.iconListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeader3});
			this.iconListView.FullRowSelect = true;
			this.iconListView.HideSelection = false;
			this.iconListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																						 listViewItem1,
																						 listViewItem2,
																						 listViewItem3,
																						 listViewItem4,
																						 listViewItem5,
																						 listViewItem6,
																						 listViewItem7});
			this.iconListView.Location = new System.Drawing.Point(8, 64);
			this.iconListView.MultiSelect = false;
			this.iconListView.Name = "iconListView";
			this.iconListView.Size = new System.Drawing.Size(136, 200);
			this.iconListView.SmallImageList = this.workItemImageList;
			this.iconListView.TabIndex = 20;
			this.iconListView.UseCompatibleStateImageBehavior = false;
			this.iconListView.View = System.Windows.Forms.View.Details;
			this.iconListView.SelectedIndexChanged += new System.EventHandler(this.iconListView_SelectedIndexChanged);
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Icon Rules";
			this.columnHeader3.Width = 132;
			// 
			// workItemImageList
			// 
			this.workItemImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("workItemImageList.ImageStream")));
			this.workItemImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.workItemImageList.Images.SetKeyName(0, "");
			this.workItemImageList.Images.SetKeyName(1, "");
			this.workItemImageList.Images.SetKeyName(2, "");
			this.workItemImageList.Images.SetKeyName(3, "");
			this.workItemImageList.Images.SetKeyName(4, "");
			this.workItemImageList.Images.SetKeyName(5, "");
			this.workItemImageList.Images.SetKeyName(6, "");
			// 
			// itemDownButton
			// 
			this.itemDownButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.itemDownButton.Font = new System.Drawing.Font("Webdings", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
			this.itemDownButton.Location = new System.Drawing.Point(212, 72);
			this.itemDownButton.Name = "itemDownButton";
			this.itemDownButton.Size = new System.Drawing.Size(17, 24);
			this.itemDownButton.TabIndex = 6;
			this.itemDownButton.Text = "6";
			this.itemDownButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.itemDownButton.Click += new System.EventHandler(this.itemDownButton_Click);
			// 
			// itemUpButton
			// 
			this.itemUpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.itemUpButton.Font = new System.Drawing.Font("Webdings", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
			this.itemUpButton.Location = new System.Drawing.Point(212, 40);
			this.itemUpButton.Name = "itemUpButton";
			this.itemUpButton.Size = new System.Drawing.Size(17, 24);
			this.itemUpButton.TabIndex = 5;
			this.itemUpButton.Text = "5";
			this.itemUpButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.itemUpButton.Click += new System.EventHandler(this.itemUpButton_Click);
			// 
			// listItemsListView
			// 
			this.listItemsListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.listItemsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.columnHeader1});
			this.listItemsListView.FullRowSelect = true;
			this.listItemsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listItemsListView.HideSelection = false;
			this.listItemsListView.LabelEdit = true;
			this.listItemsListView.Location = new System.Drawing.Point(8, 40);
			this.listItemsListView.MultiSelect = false;
			this.listItemsListView.Name = "listItemsListView";
			this.listItemsListView.Size = new System.Drawing.Size(200, 211);
			this.listItemsListView.TabIndex = 4;
			this.listItemsListView.UseCompatibleStateImageBehavior = false;
			this.listItemsListView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "ListItem";
			this.columnHeader1.Width = 196;
			// 
			// addListItemButton
			// 
			this.addListItemButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.addListItemButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addListItemButton.Location = new System.Drawing.Point(56, 259);
			this.addListItemButton.Name = "addListItemButton";
			this.addListItemButton.Size = new System.Drawing.Size(72, 24);
			this.addListItemButton.TabIndex = 3;
			this.addListItemButton.Text = "&Add";
			this.addListItemButton.Click += new System.EventHandler(this.addListItemButton_Click);
			// 
			// removeListItemButton
			// 
			this.removeListItemButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.removeListItemButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.removeListItemButton.Location = new System.Drawing.Point(136, 259);
			this.removeListItemButton.Name = "removeListItemButton";
			this.removeListItemButton.Size = new System.Drawing.Size(72, 24);
			this.removeListItemButton.TabIndex = 2;
			this.removeListItemButton.Text = "&Remove";
			this.removeListItemButton.Click += new System.EventHandler(this.removeListItemButton_Click);
			// 
			// listComboBox
			// 
			this.listComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.listComboBox.Items.AddRange(new object[] {
															  "Type",
															  "Status",
															  "Severity",
															  "AssignedTo"});
			this.listComboBox.Location = new System.Drawing.Point(8, 8);
			this.listComboBox.Name = "listComboBox";
			this.listComboBox.Size = new System.Drawing.Size(200, 21);
			this.listComboBox.TabIndex = 0;
			this.listComboBox.SelectedIndexChanged += new System.EventHandler(this.listComboBox_SelectedIndexChanged);
			// 
			// dataRuleNameTextBox
			// 
			this.dataRuleNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dataRuleNameTextBox.Location = new System.Drawing.Point(224, 12);
			this.dataRuleNameTextBox.Name = "dataRuleNameTextBox";
			this.dataRuleNameTextBox.Size = new System.Drawing.Size(232, 20);
			this.dataRuleNameTextBox.TabIndex = 29;
			this.dataRuleNameTextBox.TextChanged += new System.EventHandler(this.dataRuleNameTextBox_TextChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(162, 14);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(64, 12);
			this.label6.TabIndex = 28;
			this.label6.Text = "Rule Name";
			// 
			// addDataRuleButton
			// 
			this.addDataRuleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.addDataRuleButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addDataRuleButton.Location = new System.Drawing.Point(8, 257);
			this.addDataRuleButton.Name = "addDataRuleButton";
			this.addDataRuleButton.Size = new System.Drawing.Size(64, 24);
			this.addDataRuleButton.TabIndex = 21;
			this.addDataRuleButton.Text = "&Add";
			this.addDataRuleButton.Click += new System.EventHandler(this.addDataRuleButton_Click);
			// 
			// removeDataRuleButton
			// 
			this.removeDataRuleButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.removeDataRuleButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.removeDataRuleButton.Location = new System.Drawing.Point(80, 257);
			this.removeDataRuleButton.Name = "removeDataRuleButton";
			this.removeDataRuleButton.Size = new System.Drawing.Size(64, 24);
			this.removeDataRuleButton.TabIndex = 20;
			this.removeDataRuleButton.Text = "&Remove";
			this.removeDataRuleButton.Click += new System.EventHandler(this.removeDataRuleButton_Click);
			// 
			// dataRulesListView
			// 
			this.dataRulesListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.dataRulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.columnHeader2});
			this.dataRulesListView.FullRowSelect = true;
			this.dataRulesListView.HideSelection = false;
			this.dataRulesListView.Location = new System.Drawing.Point(8, 8);
			this.dataRulesListView.MultiSelect = false;
			this.dataRulesListView.Name = "dataRulesListView";
			this.dataRulesListView.Size = new System.Drawing.Size(136, 239);
			this.dataRulesListView.TabIndex = 19;
			this.dataRulesListView.UseCompatibleStateImageBehavior = false;
			this.dataRulesListView.View = System.Windows.Forms.View.Details;
			this.dataRulesListView.SelectedIndexChanged += new System.EventHandler(this.dataRulesListView_SelectedIndexChanged);
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Validation Rules";
			this.columnHeader2.Width = 132;
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.label1.Location = new System.Drawing.Point(168, 227);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 23);
			this.label1.TabIndex = 24;
			this.label1.Text = "Message";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(172, 128);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 28);
			this.label2.TabIndex = 25;
			this.label2.Text = "Valid Condition";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(172, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 28);
			this.label3.TabIndex = 26;
			this.label3.Text = "Active Condition";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(364, 325);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(96, 24);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.okButton.Location = new System.Drawing.Point(252, 325);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(96, 24);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// listsTabPage
			// 
			this.listsTabPage.Controls.Add(this.itemDownButton);
			this.listsTabPage.Controls.Add(this.itemUpButton);
			this.listsTabPage.Controls.Add(this.listItemsListView);
			this.listsTabPage.Controls.Add(this.addListItemButton);
			this.listsTabPage.Controls.Add(this.removeListItemButton);
			this.listsTabPage.Controls.Add(this.listComboBox);
			this.listsTabPage.Location = new System.Drawing.Point(4, 22);
			this.listsTabPage.Name = "listsTabPage";
			this.listsTabPage.Size = new System.Drawing.Size(464, 289);
			this.listsTabPage.TabIndex = 0;
			this.listsTabPage.Text = "Lists";
			this.listsTabPage.UseVisualStyleBackColor = true;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.editableIdCheckBox);
			this.tabPage1.Controls.Add(this.attachmentSizeNumericUpDown);
			this.tabPage1.Controls.Add(this.label4);
			this.tabPage1.Controls.Add(this.domainNameCheckBox);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(464, 289);
			this.tabPage1.TabIndex = 2;
			this.tabPage1.Text = "General";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// editableIdCheckBox
			// 
			this.editableIdCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.editableIdCheckBox.Location = new System.Drawing.Point(24, 88);
			this.editableIdCheckBox.Name = "editableIdCheckBox";
			this.editableIdCheckBox.Size = new System.Drawing.Size(256, 16);
			this.editableIdCheckBox.TabIndex = 4;
			this.editableIdCheckBox.Text = "Allow Editing of Work Item Numbers";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.groupBox1);
			this.tabPage2.Controls.Add(this.imageComboBox);
			this.tabPage2.Controls.Add(this.label7);
			this.tabPage2.Controls.Add(this.iconDownButton);
			this.tabPage2.Controls.Add(this.iconUpButton);
			this.tabPage2.Controls.Add(this.iconCondition);
			this.tabPage2.Controls.Add(this.label5);
			this.tabPage2.Controls.Add(this.iconListView);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(464, 289);
			this.tabPage2.TabIndex = 3;
			this.tabPage2.Text = "Icons";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(8, 40);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(440, 8);
			this.groupBox1.TabIndex = 33;
			this.groupBox1.TabStop = false;
			// 
			// imageComboBox
			// 
			this.imageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.imageComboBox.Location = new System.Drawing.Point(88, 12);
			this.imageComboBox.Name = "imageComboBox";
			this.imageComboBox.Size = new System.Drawing.Size(60, 21);
			this.imageComboBox.TabIndex = 32;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 16);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(80, 16);
			this.label7.TabIndex = 31;
			this.label7.Text = "Default Color";
			// 
			// rulesTabPage
			// 
			this.rulesTabPage.Controls.Add(this.dataRuleNameTextBox);
			this.rulesTabPage.Controls.Add(this.label6);
			this.rulesTabPage.Controls.Add(this.messageExpression);
			this.rulesTabPage.Controls.Add(this.validCondition);
			this.rulesTabPage.Controls.Add(this.addDataRuleButton);
			this.rulesTabPage.Controls.Add(this.removeDataRuleButton);
			this.rulesTabPage.Controls.Add(this.dataRulesListView);
			this.rulesTabPage.Controls.Add(this.activeCondition);
			this.rulesTabPage.Controls.Add(this.label1);
			this.rulesTabPage.Controls.Add(this.label2);
			this.rulesTabPage.Controls.Add(this.label3);
			this.rulesTabPage.Location = new System.Drawing.Point(4, 22);
			this.rulesTabPage.Name = "rulesTabPage";
			this.rulesTabPage.Size = new System.Drawing.Size(464, 289);
			this.rulesTabPage.TabIndex = 1;
			this.rulesTabPage.Text = "Data Rules";
			this.rulesTabPage.UseVisualStyleBackColor = true;
			// 
			// tabControl
			// 
			this.tabControl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right);
			this.tabControl.Controls.Add(this.userTabPage);
			this.tabControl.Controls.Add(this.tabPage1);
			this.tabControl.Controls.Add(this.tabPage2);
			this.tabControl.Controls.Add(this.listsTabPage);
			this.tabControl.Controls.Add(this.rulesTabPage);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(472, 315);
			this.tabControl.TabIndex = 0;
			// 
			// userTabPage
			// 
			this.userTabPage.Controls.Add(this.autoSynchRadioButton);
			this.userTabPage.Controls.Add(this.promptAutoSynchRadioButton);
			this.userTabPage.Controls.Add(this.noAutoSynchRadioButton);
			this.userTabPage.Location = new System.Drawing.Point(4, 22);
			this.userTabPage.Name = "userTabPage";
			this.userTabPage.Size = new System.Drawing.Size(464, 289);
			this.userTabPage.TabIndex = 4;
			this.userTabPage.Text = "User";
			this.userTabPage.UseVisualStyleBackColor = true;
			// 
			// autoSynchRadioButton
			// 
			this.autoSynchRadioButton.AutoSize = true;
			this.autoSynchRadioButton.Location = new System.Drawing.Point(33, 85);
			this.autoSynchRadioButton.Name = "autoSynchRadioButton";
			this.autoSynchRadioButton.Size = new System.Drawing.Size(310, 17);
			this.autoSynchRadioButton.TabIndex = 10;
			this.autoSynchRadioButton.TabStop = true;
			this.autoSynchRadioButton.Text = "Automatically synchronize the offline data store when closing";
			this.autoSynchRadioButton.UseVisualStyleBackColor = true;
			// 
			// promptAutoSynchRadioButton
			// 
			this.promptAutoSynchRadioButton.AutoSize = true;
			this.promptAutoSynchRadioButton.Location = new System.Drawing.Point(33, 62);
			this.promptAutoSynchRadioButton.Name = "promptAutoSynchRadioButton";
			this.promptAutoSynchRadioButton.Size = new System.Drawing.Size(249, 17);
			this.promptAutoSynchRadioButton.TabIndex = 9;
			this.promptAutoSynchRadioButton.TabStop = true;
			this.promptAutoSynchRadioButton.Text = "Prompt to synchronize offline data when closing";
			this.promptAutoSynchRadioButton.UseVisualStyleBackColor = true;
			// 
			// noAutoSynchRadioButton
			// 
			this.noAutoSynchRadioButton.AutoSize = true;
			this.noAutoSynchRadioButton.Location = new System.Drawing.Point(33, 39);
			this.noAutoSynchRadioButton.Name = "noAutoSynchRadioButton";
			this.noAutoSynchRadioButton.Size = new System.Drawing.Size(235, 17);
			this.noAutoSynchRadioButton.TabIndex = 8;
			this.noAutoSynchRadioButton.TabStop = true;
			this.noAutoSynchRadioButton.Text = "Do not automatically synchronize offline data";
			this.noAutoSynchRadioButton.UseVisualStyleBackColor = true;
			// 
			// PreferencesForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(472, 358);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.tabControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PreferencesForm";
			this.ShowInTaskbar = false;
			this.Text = "Options";
			((System.ComponentModel.ISupportInitialize)(this.attachmentSizeNumericUpDown)).EndInit();
			this.listsTabPage.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.rulesTabPage.ResumeLayout(false);
			this.rulesTabPage.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.userTabPage.ResumeLayout(false);
			this.userTabPage.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Main Preferences Info

		/// <summary>
		/// okButton has DialogResult OK, so the form closes after this handler returns.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			SavePreferences();
		}

		/// <summary>
		/// Lookups are saved first. The general options, rule set, icon list and policy are then
		/// copied into Preferences, and all of them are written out together at the end. If no
		/// radio button is checked, the stored policy is kept.
		/// </summary>
		private void SavePreferences()
		{
			// save lookups to database
			LookupManager.SaveLookups();

			// save general options
			Preferences.Instance.MaxAttachmentSize = Convert.ToInt32(attachmentSizeNumericUpDown.Value);
			Preferences.Instance.IncludeDomainInUserNames = domainNameCheckBox.Checked;
			Preferences.Instance.WorkItemNoEditable = editableIdCheckBox.Checked;
			Preferences.Instance.DefaultIconColor = imageComboBox.SelectedIndex;

			// save data rules
			if(_dataRules != null)
			{
				// The rule set's Entities collection is emptied before the set goes back to
				// Preferences; a null set is stored as is.
				_dataRules.Entities.Clear();
			}
			Preferences.Instance.DataRules = _dataRules;

			// save icons
			Preferences.Instance.WorkItemIcons = _workItemIcons;

			// save user options
			if (this.noAutoSynchRadioButton.Checked)
				Preferences.Instance.AutoSynchPolicy = SynchPolicy.NoAutoSynch;
			else if (autoSynchRadioButton.Checked)
				Preferences.Instance.AutoSynchPolicy = SynchPolicy.AutoSynch;
			else if (promptAutoSynchRadioButton.Checked)
				Preferences.Instance.AutoSynchPolicy = SynchPolicy.Prompt;

			// save to the registry
			Preferences.Instance.SaveSystemPreferences();
		}

		/// <summary>
		/// Lookup edits were written into LookupManager tables while the dialog was open, and rule
		/// edits changed the objects taken from Preferences, so both have to be undone explicitly
		/// here.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// discard lookup changes
			LookupManager.DiscardChanges();

			// discard rule changes
			Preferences.Instance.CancelRuleChanges();		
		}
		#endregion

		#region DataRules
		/// <summary>
		/// Each row's Tag holds its ValidationRule. Rows are rebuilt without restoring the
		/// selection, so _currentRule is left for the caller to set or clear.
		/// </summary>
		private void DisplayDataRules()
		{
			// refresh Data Rules
			dataRulesListView.Items.Clear();
			foreach (ValidationRule rule in _dataRules.ValidationRules)
			{
				ListViewItem item = new ListViewItem(rule.Name);
				item.Tag = rule;
				dataRulesListView.Items.Add(item);				
			}
			UpdateConditionControls();
		}
	
		/// <summary>
		/// Selecting a row makes its rule current; clearing the selection empties and disables the
		/// editors.
		/// </summary>
		private void dataRulesListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (dataRulesListView.SelectedItems.Count>0)
				_currentRule = (ValidationRule)dataRulesListView.SelectedItems[0].Tag;
			else
				_currentRule = null;

			UpdateConditionControls();
		}

		/// <summary>
		/// Setting the name box fires TextChanged. With a current rule, that handler writes the
		/// same name back to the rule and to the selected row.
		/// </summary>
		private void UpdateConditionControls()
		{
			// fill Rule Condition controls
			if (_currentRule!=null)
			{
				dataRuleNameTextBox.Text = _currentRule.Name;			
				activeCondition.Display(_currentRule.ActiveCondition);
				validCondition.Display(_currentRule.ValidCondition);
				messageExpression.Display(_currentRule.Message);
			}
			else
			{
				dataRuleNameTextBox.Text = String.Empty;			
				activeCondition.Display(null);
				validCondition.Display(null);
				messageExpression.Display(null);
			}
			
			dataRuleNameTextBox.Enabled = (_currentRule!=null);
			activeCondition.Enabled = (_currentRule!=null);
			validCondition.Enabled = (_currentRule!=null);
			messageExpression.Enabled = (_currentRule!=null);
		}

		/// <summary>
		/// The new rule goes at the end, so selecting the last row selects it. With three rules, it
		/// lands at index 3, and the selection change makes it current.
		/// </summary>
		private void addDataRuleButton_Click(object sender, System.EventArgs e)
		{
			ValidationRule rule = new ValidationRule("New Rule");

			_dataRules.ValidationRules.Add(rule);

			DisplayDataRules();
			dataRulesListView.Items[dataRulesListView.Items.Count-1].Selected=true;
		}

		/// <summary>
		/// _currentRule is cleared before the rebuild, so the editors end up empty and disabled.
		/// </summary>
		private void removeDataRuleButton_Click(object sender, System.EventArgs e)
		{
			if (_currentRule!=null)
			{
				_dataRules.ValidationRules.Remove(_currentRule);
				_currentRule = null;
				DisplayDataRules();
			}
		}

		/// <summary>
		/// The three editor handlers write their value straight into the current rule; with no rule
		/// selected, the edit is dropped.
		/// </summary>
		private void activeCondition_ValueChanged(object sender, System.EventArgs e)
		{
			if (_currentRule!=null)
			{
				_currentRule.ActiveCondition = (ICondition)activeCondition.Value;
			}
		}

		private void validCondition_ValueChanged(object sender, System.EventArgs e)
		{
			if (_currentRule!=null)
			{
				_currentRule.ValidCondition = (ICondition)validCondition.Value;
			}	
		}

		private void messageExpression_ValueChanged(object sender, System.EventArgs e)
		{
			if (_currentRule!=null)
			{
				_currentRule.Message = (IValue)messageExpression.Value;			
			}
		}

		/// <summary>
		/// Renaming also relabels the selected row, which must be the current rule's row.
		/// </summary>
		private void dataRuleNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			if (_currentRule!=null)
			{
				_currentRule.Name = dataRuleNameTextBox.Text;
				dataRulesListView.SelectedItems[0].Text = dataRuleNameTextBox.Text;
			}			
		}

		#endregion

		#region Icons

		/// <summary>
		/// The existing rows are reused and matched to icons by ImageIndex, in icon-list order. If
		/// the icons use images [2, 0, 1], the rows become Blue, Green, Red. A row whose image no
		/// icon uses drops out, and an icon with no row is not shown. Once every icon has matched,
		/// row i holds icon i, which the up and down buttons rely on.
		/// </summary>
		private void DisplayWorkItemIcons()
		{
			ArrayList oldIcons = new ArrayList(iconListView.Items.Count);
			ArrayList newIcons = new ArrayList(iconListView.Items.Count);
			oldIcons.AddRange(iconListView.Items);
			iconListView.Items.Clear();
			
			//Make sure the ordering of the List view is the same as the displayed list
			foreach (WorkItemIcon icon in _workItemIcons)
			{
				foreach(ListViewItem item in oldIcons)
				{
					if (item.ImageIndex == icon.ImageIndex)
					{
						item.Tag = icon;
						newIcons.Add(item);
						break;
					}
				}
			}
			
			iconListView.Items.AddRange( (ListViewItem[]) newIcons.ToArray(typeof(ListViewItem)));
		}

		/// <summary>
		/// The icon is found by the row's image index rather than its position.
		/// </summary>
		private void iconListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (iconListView.SelectedItems.Count == 0)
			{
				_currentWorkItemIcon = null;
				iconCondition.Display(null);
				return;
			}

			WorkItemIcon icon = GetWorkItemIcon(iconListView.SelectedItems[0].ImageIndex);
			_currentWorkItemIcon = icon;
			iconCondition.Display(icon.Condition);
		}

		/// <summary>
		/// Moves the icon one place toward the top of the list. If it was at row 2, it becomes icon
		/// 1, the rows are rebuilt, and row 1 is reselected, which fires SelectedIndexChanged
		/// again.
		/// </summary>
		private void iconUpButton_Click(object sender, System.EventArgs e)
		{
			if (iconListView.SelectedItems.Count == 0)
				return;

			if (iconListView.SelectedItems[0].Index != 0)
			{
				int selectedIndex = iconListView.SelectedItems[0].Index;
				WorkItemIcon tempIcon = (WorkItemIcon) _workItemIcons[selectedIndex];
				_workItemIcons.RemoveAt(selectedIndex);
				_workItemIcons.Insert(selectedIndex-1, tempIcon);
				DisplayWorkItemIcons();
				iconListView.Items[selectedIndex-1].Selected = true;
			}
		}

		/// <summary>
		/// The mirror of iconUpButton_Click. The last row cannot move down, and row 2 becomes row
		/// 3.
		/// </summary>
		private void iconDownButton_Click(object sender, System.EventArgs e)
		{
			if (iconListView.SelectedItems.Count == 0)
				return;

			if (iconListView.SelectedItems[0].Index != iconListView.Items.Count-1)
			{
				int selectedIndex = iconListView.SelectedItems[0].Index;
				WorkItemIcon tempIcon = (WorkItemIcon) _workItemIcons[selectedIndex];
				_workItemIcons.RemoveAt(selectedIndex);
				_workItemIcons.Insert(selectedIndex+1, tempIcon);
				DisplayWorkItemIcons();
				iconListView.Items[selectedIndex+1].Selected = true;
			}
		}

		private void iconCondition_ValueChanged(object sender, System.EventArgs e)
		{
			if (_currentWorkItemIcon!=null)
			{
				_currentWorkItemIcon.Condition = (ICondition)iconCondition.Value;
			}
		}

		/// <summary>
		/// Returns the first icon using this image, or null if none does.
		/// </summary>
		private WorkItemIcon GetWorkItemIcon(int ImageIndex)
		{
			foreach (WorkItemIcon icon in _workItemIcons)
			{
				if (icon.ImageIndex == ImageIndex)
				{
					return icon;
				}
			}
			return null;
		}	
		#endregion

		#region List Values
		/// <summary>
		/// With no selection, the list is cleared instead of loaded.
		/// </summary>
		private void listComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listComboBox.SelectedIndex<0)
			{
				listItemsListView.Items.Clear();
				return;
			}

			//return only non-deleted items
			string listName = listComboBox.Text;
			PopulateList(listName);
		}

		/// <summary>
		/// Reads table "WorkItem" + name (for example "WorkItemStatus") in ItemIndex order. Column
		/// 0 holds the value's Guid, which goes into Tag; column 1 holds the text. Rows marked
		/// Deleted are skipped, so row positions count only the visible values.
		/// </summary>
		public void PopulateList(string lookupName)
		{
			listItemsListView.Items.Clear();

			DataTable lookupTable = LookupManager.GetLookupTable("WorkItem" + lookupName);

			// sort by index
			lookupTable.DefaultView.Sort = "ItemIndex";

			//Make list view
			foreach (DataRowView row in lookupTable.DefaultView)
			{
				if ((bool)row["Deleted"] == false)
				{
					ListViewItem item = new ListViewItem((string)row[1]);
					item.Tag = row[0];
					listItemsListView.Items.Add(item);
				}
			}
		}

		/// <summary>
		/// Adds a row with a new Guid, the text "New Item" and Deleted false; ItemIndex is not set
		/// here. The list is focused and the row selected before BeginEdit, so the user can type
		/// the real name at once, and AfterLabelEdit commits it.
		/// </summary>
		private void addListItemButton_Click(object sender, System.EventArgs e)
		{
			if (listComboBox.SelectedIndex<0)
				return;

			string listName = listComboBox.Text;
			DataTable lookupTable = LookupManager.GetLookupTable("WorkItem" + listName);

			//Add new to database
			string listText = "New Item";
			Guid lookupId = Guid.NewGuid();
			
			//Make List Selections
			ListViewItem listSelection = new ListViewItem(listText);
			listSelection.Tag = lookupId;

			//Make new row
			DataRow row = lookupTable.NewRow();
			row[0] = lookupId;
			row[1] = listText;
			row["Deleted"] = false;
			lookupTable.Rows.Add(row);
			listItemsListView.Focus();
			listItemsListView.Items.Add(listSelection);
			listSelection.Selected = true;
			listSelection.BeginEdit();
		}

		/// <summary>
		/// The row is only flagged Deleted, so it stays in the table and is hidden by PopulateList.
		/// Rows.Find looks it up by the table's primary key, the Guid kept in Tag.
		/// </summary>
		private void removeListItemButton_Click(object sender, System.EventArgs e)
		{
			if (listComboBox.SelectedIndex < 0 || listItemsListView.SelectedItems.Count == 0)
				return;

			string listName = listComboBox.Text;
			DataTable lookupTable = LookupManager.GetLookupTable("WorkItem" + listName);

			//find data row and mark it as deleted
			Guid lookupValueGuid = (Guid)listItemsListView.SelectedItems[0].Tag;
			lookupTable.Rows.Find(lookupValueGuid)["Deleted"] = true;			
			listItemsListView.SelectedItems[0].Remove();
		}

		/// <summary>
		/// Commits the edited label of the row at e.Item to the value with that row's Guid.
		/// </summary>
		private void listItemsListView_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			if (listComboBox.SelectedIndex < 0)
				return;

			//update database
			Guid lookupValueGuid = (Guid)listItemsListView.Items[e.Item].Tag;
			string lookupName = listComboBox.Text;

			LookupManager.SetLookupValue(lookupValueGuid, "WorkItem" + lookupName, e.Label);
		}

		/// <summary>
		/// The selected item is removed first, and the neighbour above it stays at selectedIndex -
		/// 1. Its ItemIndex is swapped with the moved item's, using visible positions. From row 3,
		/// the moved item gets 2 and the neighbour gets 3.
		/// </summary>
		private void itemUpButton_Click(object sender, System.EventArgs e)
		{
			if (listItemsListView.SelectedItems.Count == 0)
				return;
			int selectedIndex = listItemsListView.SelectedItems[0].Index;
			
			if (selectedIndex == 0)
				return;

			// swap list view items
			ListViewItem lv = listItemsListView.SelectedItems[0];
			listItemsListView.Items.RemoveAt(selectedIndex);

			// swap indexes in the lookup manager
			Guid lvGuid = (Guid)lv.Tag;
			Guid movedValueGuid = (Guid)listItemsListView.Items[selectedIndex - 1].Tag;
			string lookupName = "WorkItem" + listComboBox.Text;

			LookupManager.SetLookupIndex(lvGuid, lookupName, selectedIndex - 1);
			LookupManager.SetLookupIndex(movedValueGuid, lookupName, selectedIndex);

			// put the new item up one in list view
			listItemsListView.Items.Insert(selectedIndex - 1, lv);
		}

		/// <summary>
		/// The neighbour is read at selectedIndex + 1 before anything is removed. From row 1, the
		/// moved item gets ItemIndex 2 and the neighbour gets 1; the item is then removed and
		/// reinserted at row 2.
		/// </summary>
		private void itemDownButton_Click(object sender, System.EventArgs e)
		{
			if (listItemsListView.SelectedItems.Count == 0)
				return;
			int selectedIndex = listItemsListView.SelectedItems[0].Index;

			if (selectedIndex == listItemsListView.Items.Count - 1)
				return;

			// swap list view items
			ListViewItem lv = listItemsListView.SelectedItems[0];

			// swap indexes in the lookup manager
			Guid lvGuid = (Guid)lv.Tag;
			Guid movedValueGuid = (Guid)listItemsListView.Items[selectedIndex + 1].Tag;
			string lookupName = "WorkItem" + listComboBox.Text;

			LookupManager.SetLookupIndex(lvGuid, lookupName, selectedIndex + 1);
			LookupManager.SetLookupIndex(movedValueGuid, lookupName, selectedIndex);
			
			// remove the item -- after above ops since selected index will be -1 otherwise
			listItemsListView.Items.RemoveAt(selectedIndex);

			// put the new item down one in list view
			listItemsListView.Items.Insert(selectedIndex + 1, lv);		
		}
		#endregion

		#region DrawImageItem
		/// <summary>
		/// Paints the loaded image whose index matches the item, over the standard background and
		/// focus rectangle.
		/// </summary>
		private void imageComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			e.DrawFocusRectangle();
			e.Graphics.DrawImage(BugPadMainForm.MainForm.WorkItemImages.Images[e.Index], e.Bounds.Left, e.Bounds.Top);
		}

		/// <summary>
		/// Sizes each item to one image plus the same one-pixel gap used for ItemHeight.
		/// </summary>
		private void imageComboBox_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			e.ItemHeight = BugPadMainForm.MainForm.WorkItemImages.ImageSize.Height + 1;
			e.ItemWidth = BugPadMainForm.MainForm.WorkItemImages.ImageSize.Width;
		}
		#endregion
	}
}
