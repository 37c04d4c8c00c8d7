/*
 * The main window of the tracker: a tree of folders and search folders on the left, a condition
 * editor above the work-item list, and a summary panel below it. Selecting a tree node sets
 * _currentFolderRow and rebuilds the list. A plain folder loads its own items from
 * LocalDataProvider. A search folder runs the topmost stored condition against the store, then
 * narrows that result in memory with each nested condition below it. _foldersDataSet,
 * _workItemDataSet and _activeWorkItems are the shared state that every display, save,
 * drag-and-drop and delete path reads, so DisplayFolders and DisplayWorkItemList must be rerun
 * after anything changes the store. Column choice, order and widths live in Preferences;
 * RecordViewColumns captures them before the list is rebuilt. Menu handlers also drive printing,
 * CSV and RTF export, and offline synchronisation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Security.Principal;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using WelveTec.Envalidate;
using WelveTec.Envalidate.UI;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Envalidate.UI.DisplayInfo;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Utilities;
using WelveTec.Envalidate.Exceptions;
using System.Globalization;
using System.Xml;


namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// The last constructed instance is published through the static MainForm property, and its
	/// public and internal members are the entry points other code uses to reach the tree, the list
	/// and the open detail forms.
	/// </summary>
	public class BugPadMainForm : System.Windows.Forms.Form
	{
		#region Fields

		/// <summary>
		/// Holds both the Folder and SearchFolder tables merged into one set, together with the
		/// FolderFolder relation; tree node Tags point at rows of this set, so whenever it is
		/// replaced the tree is rebuilt at the same time.
		/// </summary>
		private BugPadDataSchema _foldersDataSet;
		/// <summary>
		/// Work items loaded for the selected plain folder or topmost search folder; null while a
		/// root node is selected; CreateNewWorkItem creates an empty one with constraints off when
		/// it is null.
		/// </summary>
		private BugPadDataSchema _workItemDataSet;
		/// <summary>
		/// Designer node 0 ("Folders"); it has no Tag, and a null Tag is how the handlers recognise
		/// a root node.
		/// </summary>
		private System.Windows.Forms.TreeNode _rootFoldersNode;
		/// <summary>
		/// Designer node 1 ("Search Folders"); also untagged, and the parent for top-level search
		/// folders.
		/// </summary>
		private System.Windows.Forms.TreeNode _rootSearchNode;
		/// <summary>
		/// The Folder or SearchFolder row tagged on the selected node, told apart by
		/// IsSearchFolderRow; null when a root node is selected.
		/// </summary>
		private System.Data.DataRow _currentFolderRow;
		/// <summary>
		/// Column indexes of the current sort, in click order; a Ctrl- or Shift-click appends, and
		/// a plain click replaces the list with one entry.
		/// </summary>
		private System.Collections.IList _sortColumns;
		/// <summary>
		/// An empty DataSet built only from the embedded XSD; it gives the condition editor the
		/// WorkItem table's columns without touching a database.
		/// </summary>
		private System.Data.DataSet _schema;
		/// <summary>
		/// Set at the end of the constructor and returned by MainForm; null until then.
		/// </summary>
		private static BugPadMainForm _mainForm;
		private System.Windows.Forms.StatusBarPanel statusPanel;
		private System.Windows.Forms.StatusBarPanel connectionPanel;
		private System.Windows.Forms.StatusBarPanel loginPanel;
		private System.Windows.Forms.StatusBarPanel workItemsPanel;
		private System.Windows.Forms.Splitter Splitter1;
		private System.Windows.Forms.StatusBar StatusBar;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem fileExit;
		private System.Windows.Forms.MenuItem fileNewFolder;
		private System.Windows.Forms.MenuItem fileNewSearchFolder;
		private System.Windows.Forms.MenuItem fileNewWorkItem;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem editDelete;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem editPreferences;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TreeView foldersTreeView;
		private System.Windows.Forms.MenuItem helpAbout;
		private System.Windows.Forms.Panel conditionPanel;
		private System.Windows.Forms.ImageList folderImageList;
		private System.Windows.Forms.Panel summaryPanel;
		private System.Windows.Forms.Label summaryLabel;
		private System.Windows.Forms.ImageList workItemImageList;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem helpBugPadHelp;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem filePrintWorkItem;
		private System.Windows.Forms.MenuItem filePrintList;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem fileExport;
		private System.Windows.Forms.MenuItem editSelectAll;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem editDescription;
		private System.Windows.Forms.MenuItem editType;
		private System.Windows.Forms.MenuItem editStatus;
		private System.Windows.Forms.MenuItem editAssignedTo;
		private System.Windows.Forms.MenuItem editCreated;
		private System.Windows.Forms.MenuItem editUpdated;
		private System.Windows.Forms.MenuItem editSeverity;
		private System.Windows.Forms.MenuItem editDue;
		private System.Windows.Forms.MenuItem editPriority;
		private System.Windows.Forms.MenuItem editVersion;
		private System.Windows.Forms.MenuItem editEstimate;
		private System.Windows.Forms.MenuItem editComplete;
		private System.Windows.Forms.MenuItem editElapsed;
		private System.Windows.Forms.MenuItem editRemaining;
		private System.Windows.Forms.MenuItem editFolder;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;
		private System.Windows.Forms.MenuItem viewMenu;
		private System.Windows.Forms.PageSetupDialog pageSetupDialog;
		private System.Windows.Forms.MenuItem fileSaveAs;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem viewReset;
		private WelveTec.Envalidate.UI.ConditionUI conditionUI;
		private System.Windows.Forms.CheckBox allUsersCheckBox;
		private System.Windows.Forms.Button applyFilterButton;
		private System.Windows.Forms.Button saveFilterButton;
		private System.Windows.Forms.Splitter Splitter2;
		private System.Windows.Forms.Splitter Splitter3;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.MenuItem fileSynchOfflineData;
		private System.Windows.Forms.MenuItem fileCreateSynchFile;
		private System.Windows.Forms.MenuItem fileUpdateFromSynchFile;
		private System.Windows.Forms.MenuItem fileWorkOffline;
		private System.Windows.Forms.ImageList connectionImageList;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.MenuItem editRename;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.ListView bugListView;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem viewRefresh;
		private System.Windows.Forms.MenuItem editWorkItemID;
		private System.Windows.Forms.MenuItem fileMoveOfflineData;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.Label detailedSummaryLabel;
		private System.Windows.Forms.Label detailedSummary2Label;
		private System.Windows.Forms.MenuItem helpUpdates;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem filePageSetup;
		/// <summary>
		/// The rows currently listed: filled from _workItemDataSet, then possibly narrowed by
		/// ApplyConditionInMemory; CreateNewWorkItem also adds its unsaved row here so the row
		/// counts in the folder summary at once.
		/// </summary>
		private System.Collections.ArrayList _activeWorkItems = new System.Collections.ArrayList();
		/// <summary>
		/// Toggled only when the same single column is clicked again; any other plain click starts
		/// a fresh ascending sort with this set to true.
		/// </summary>
		private bool _sortAscending = true;
		/// <summary>
		/// Detail forms opened from this window, used so that a second open of the same work item
		/// brings the existing form forward.
		/// </summary>
		private System.Collections.IList _openDetailForms = new System.Collections.ArrayList();

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public BugPadMainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Tree and list handlers are attached before the tree is filled, so any selection made
            // during DisplayFolders already runs foldersTreeView_AfterSelect.
            RegisterEvents();
			// The designer adds "Folders" and then "Search Folders", so indexes 0 and 1 are fixed;
			// DisplayFolders clears and refills only the children of these two nodes.
			_rootFoldersNode = foldersTreeView.Nodes[0];
			_rootSearchNode = foldersTreeView.Nodes[1];

            // Nothing is selected yet, so the following DisplayWorkItemList only builds the
            // columns from Preferences and leaves the list empty; the first folder is selected
            // later in the Load handler.
            DisplayFolders();
			DisplayWorkItemList();
			FormShader.Instance.Register(this);

			// Builds _schema and registers the entity types and display rules; the condition
			// editor can be used only after this has run.
			SetupConditionUI();
            DisplayUserNameAndRole();

			_mainForm = this;

            // Restoring the saved layout and selecting the first folder are deferred to Load, when
            // the form is about to be shown.
            this.Load += new EventHandler(BugPadMainForm_Load);

            // Synchronising needs the master database, so the command is disabled offline;
            // ToggleOnlineStatus refreshes this flag whenever the mode changes.
            fileSynchOfflineData.Enabled = ! LocalDataProvider.Instance.Offline;
		}

        /// <summary>
        /// Wires tree and list events in code; menu and button Click handlers are wired inside
        /// InitializeComponent instead.
        /// </summary>
        private void RegisterEvents()
        {
            Closing += new CancelEventHandler(BugPadMainForm_Closing);
            foldersTreeView.AfterSelect += new TreeViewEventHandler(foldersTreeView_AfterSelect);
            foldersTreeView.AfterLabelEdit += new NodeLabelEditEventHandler(foldersTreeView_AfterLabelEdit);
            foldersTreeView.DragDrop += new DragEventHandler(foldersTreeView_DragDrop);
            foldersTreeView.GiveFeedback += new GiveFeedbackEventHandler(foldersTreeView_GiveFeedback);
            foldersTreeView.DragOver += new DragEventHandler(foldersTreeView_DragOver);
            foldersTreeView.ItemDrag += new ItemDragEventHandler(foldersTreeView_ItemDrag);
            bugListView.SelectedIndexChanged += new EventHandler(bugListView_SelectedIndexChanged);
            bugListView.DoubleClick += new EventHandler(bugListView_DoubleClick);
            bugListView.ItemDrag += new ItemDragEventHandler(bugListView_ItemDrag);
            bugListView.ColumnClick += new ColumnClickEventHandler(bugListView_ColumnClick);
            bugListView.ColumnReordered += new ColumnReorderedEventHandler(bugListView_ColumnReordered);
            bugListView.KeyDown += new KeyEventHandler(bugListView_KeyDown);
        }

        /// <summary>
        /// Builds the login panel text as the user name plus visible roles, e.g. roles Developers
        /// and Testers give "user - Developers, Testers". With a local data file only the name is
        /// shown; an administrator gets just " - Administrator" and the role loop is skipped.
        /// </summary>
        private void DisplayUserNameAndRole()
        {
            loginPanel.Text = UserInfo.CurrentUser;

            // For a local data file the role lookup is skipped altogether and the Options command
            // is explicitly enabled.
            if (LocalDataProvider.Instance.LocalDataFile)
            {
                editPreferences.Enabled = true;
                return;
            }

            if (UserInfo.UserIsInRole(UserInfo.AdministratorsRole))
            {
                loginPanel.Text += " - Administrator";
                return;
            }

            string roleName;
            foreach (DataRow row in UserInfo.Roles.Rows)
            {
                roleName = (string)row["RoleName"];
                if (UserInfo.UserIsInRole(roleName) && (! RoleIsHidden(roleName)))
                {
                    // The text still equals the bare user name only before the first role has been
                    // appended, which is how the first separator " - " is chosen over ", ".
                    if (loginPanel.Text == UserInfo.CurrentUser)
                        loginPanel.Text += " - " + roleName;
                    else
                        loginPanel.Text += ", " + roleName;
                }
            }
        }

        /// <summary>
        /// Returns true for any name starting with "db_" and for a fixed list of names, keeping
        /// them off the status bar. Comparisons are ordinal and case-sensitive, so "Public" would
        /// not be hidden while "public" is.
        /// </summary>
        private static bool RoleIsHidden(string roleName)
        {
            if (roleName.StartsWith("db_"))
                return true;
            if ("FolderEditors" == roleName)
                return true;
            if ("FolderRemovers" == roleName)
                return true;
            if ("PublicSearchFolderEditors" == roleName)
                return true;
            if ("PublicSearchFolderRemovers" == roleName)
                return true;
            if ("ReadOnlyUsers" == roleName)
                return true;
            if ("WorkItemEditors" == roleName)
                return true;
            if ("WorkItemRemovers" == roleName)
                return true;
            if ("public" == roleName)
                return true;
            
            return false;
        }

        private void BugPadMainForm_Load(object sender, EventArgs e)
        {
            // A saved width of zero means no layout has been stored yet, so the saved location,
            // size, panel heights and tree width are applied only when a previous run recorded
            // them.
            if (Preferences.Instance.MainScreenSize.Width > 0)
            {
                Location = Preferences.Instance.MainScreenLocation;
                Size = Preferences.Instance.MainScreenSize;
                summaryPanel.Height = Preferences.Instance.SummaryHeight;
                topPanel.Height = Preferences.Instance.ConditionHeight;
                foldersTreeView.Width = Preferences.Instance.TreeViewWidth;
            }
            else
            {
                // Places the window a third of the way into the free space of the primary working
                // area; e.g. a working width of 1280 and a form width of 874 give Left = (1280 -
                // 874) / 3 = 135.
                this.Left = (int)((Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 3.0);
                this.Top = (int)((Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 3.0);
            }

            printPreviewDialog.Width = this.Width;
            printPreviewDialog.Height = this.Height;

            // Selecting the first top-level folder fires AfterSelect, which loads the condition
            // area and that folder's work items; with no folders nothing is selected and the list
            // stays empty.
            if (foldersTreeView.Nodes[0].Nodes.Count > 0)
                foldersTreeView.SelectedNode = foldersTreeView.Nodes[0].Nodes[0];

            // The menu check mirrors the provider's actual mode rather than any saved preference.
            fileWorkOffline.Checked = LocalDataProvider.Instance.Offline;
            SetConnectionIcon();
        }

        /// <summary>
        /// Sets the connection icon, the Work Offline check and the Synchronize command from the
        /// provider's mode.
        /// </summary>
        private void ShowConnectionMode()
        {
            SetConnectionIcon();
            fileWorkOffline.Checked = LocalDataProvider.Instance.Offline;
            fileSynchOfflineData.Enabled = ! LocalDataProvider.Instance.Offline;
        }

        /// <summary>
        /// Both icons are fetched from embedded resources by full manifest name, so renaming an
        /// icon file or the default namespace breaks the lookup.
        /// </summary>
        private void SetConnectionIcon()
        {
            if (! LocalDataProvider.Instance.Offline)
            {
                connectionPanel.Icon = BugPadDetailsForm.GetIconFromResource("WelveTec.BugPadFormsUI.Icons.ConnectConnected.ico");
                connectionPanel.Text = "Connected";
            }
            else
            {
                connectionPanel.Icon = BugPadDetailsForm.GetIconFromResource("WelveTec.BugPadFormsUI.Icons.ConnectDisconnect.ico");
                connectionPanel.Text = "Working Offline";
            }
        }

		/// <summary>
		/// Loads the embedded XSD, registers WorkItem and "Built-In Values" as entities the editor
		/// can build conditions over, applies the hiding and list rules, adds a Like operator,
		/// removes regex matching, and hides three editor commands by their menu text.
		/// </summary>
		private void SetupConditionUI()
		{
			_schema = new DataSet();
			Assembly thisExe;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			string name = "WelveTec.BugPadFormsUI.BugPadDataSchema.xsd";

			// The resource name must match the embedded file's default namespace and file name
			// exactly for the stream to be found.
			_schema.ReadXmlSchema(thisExe.GetManifestResourceStream(name));
            conditionUI.UIData.EntityTypes.Add("WorkItem", _schema.Tables["WorkItem"]);
            conditionUI.UIData.EntityTypes.Add("Built-In Values", typeof(WelveTec.Envalidate.BuiltInValues));
			
			LoadDisplayInfoRecords(conditionUI);

			// Need to add "Like" functionality.
			EnvalidateMenuItem likeMenuItem = new EnvalidateMenuItem("Like", "Like", typeof(IsLike));
            // The operator is identified by the IsLike type, which the condition filter uses when
            // it evaluates the rule.
            conditionUI.UIData.ComparisonOperators.Add(likeMenuItem);

            Type RegexType = typeof(WelveTec.Envalidate.ComparisonOperators.MatchRegex);
            // Operators are removed by their implementing type, not by display text.
            conditionUI.UIData.ComparisonOperators.RemoveData(RegexType);

            // Hidden commands are matched by their exact menu text, so these strings must follow
            // the editor's wording.
            conditionUI.UIData.HiddenCommands.Add("Change to All/Any");
            conditionUI.UIData.HiddenCommands.Add("Change to Nested Rule");
            conditionUI.UIData.HiddenCommands.Add("Change to Global");
        }

        /// <summary>
        /// Shared with any IEnvalidateUI editor so all of them show the same properties. Each
        /// DisplayInfoRecord is keyed by property name plus base entity name: invisible records
        /// hide a property, and list records show lookup names in place of raw IDs.
        /// </summary>
        public static void LoadDisplayInfoRecords(IEnvalidateUI conditionUIControl)
        {
            // Don't display the Work Item Objects.
            HideProperty("WorkItemID", conditionUIControl, "WorkItem");
            HideProperty("WorkItemType", conditionUIControl, "WorkItem");
            HideProperty("WorkItemStatus", conditionUIControl, "WorkItem");
            HideProperty("WorkItemSeverity", conditionUIControl, "WorkItem");
            HideProperty("WorkItemAssignedTo", conditionUIControl, "WorkItem");
            HideProperty("FolderID", conditionUIControl, "WorkItem");
            HideProperty("Attachment", conditionUIControl, "WorkItem");
            HideProperty("DataRow", conditionUIControl, "WorkItem");
            HideProperty("WorkItemHistory", conditionUIControl, "WorkItem");

            // Don't show foldr related properties.
            HideProperty("WorkItem", conditionUIControl, "Folder");
            HideProperty("SearchFolder", conditionUIControl, "Folder");
            HideProperty("FolderID-Folder", conditionUIControl, "Folder");
            HideProperty("Folder", conditionUIControl, "Folder");
            HideProperty("DataRow", conditionUIControl, "Folder");
            HideProperty("FolderID", conditionUIControl, "Folder");
            HideProperty("ParentID", conditionUIControl, "Folder");

            // Role and user collections on UserInfo are hidden from condition building.
            HideProperty("Roles", conditionUIControl, "UserInfo");
            HideProperty("Users", conditionUIControl, "UserInfo");

            // Each ID column is shown under a friendly name with a drop-down of lookup names; e.g.
            // TypeID appears as "Type", lists TypeName values and stores the chosen TypeID in the
            // condition.
            CreateListProperty("TypeID", "Type", LookupManager.GetLookupTable("WorkItemType"), "TypeName", "TypeID", conditionUIControl);
            CreateListProperty("StatusID", "Status", LookupManager.GetLookupTable("WorkItemStatus"), "StatusName", "StatusID", conditionUIControl);
            CreateListProperty("SeverityID", "Severity", LookupManager.GetLookupTable("WorkItemSeverity"), "SeverityName", "SeverityID", conditionUIControl);
            CreateListProperty("AssignedToID", "AssignedTo", LookupManager.GetLookupTable("WorkItemAssignedTo"), "AssignedToName", "AssignedToID", conditionUIControl);
        }

        /// <summary>
        /// Adds one invisible record for the property on the given base entity; hiding the same
        /// name on another base needs its own call.
        /// </summary>
        private static void HideProperty(string propertyName, IEnvalidateUI conditionUIControl, string baseName)
        {
            DisplayInfoRecord displayInfo = new DisplayInfoRecord();
            displayInfo.PropertyName = propertyName;
            displayInfo.BaseName = baseName;
            displayInfo.Visible = false;
            conditionUIControl.UIData.DisplayInfoRecords.Add(displayInfo);
        }

        /// <summary>
        /// List properties are always attached to the WorkItem base; LoadItems binds displayMember
        /// text to valueMember values from the lookup table.
        /// </summary>
        private static void CreateListProperty(string propertyName, string displayName, object dataSource, string displayMember, string valueMember, IEnvalidateUI conditionUIControl)
        {
            DisplayInfoRecord displayInfo = new DisplayInfoRecord();
            displayInfo.PropertyName = propertyName;
            displayInfo.DisplayName = displayName;
            displayInfo.IsListDisplayProperty = true;
            displayInfo.BaseName = "WorkItem";
            displayInfo.LoadItems(dataSource, displayMember, valueMember);
            conditionUIControl.UIData.DisplayInfoRecords.Add(displayInfo);
        }
		#endregion
  
		#region Designer Generated Code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BugPadMainForm));
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Folders", 0, 1);
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Search Folders", 2, 2);
			this.workItemImageList = new System.Windows.Forms.ImageList(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.Splitter2 = new System.Windows.Forms.Splitter();
			this.topPanel = new System.Windows.Forms.Panel();
			this.applyFilterButton = new System.Windows.Forms.Button();
			this.saveFilterButton = new System.Windows.Forms.Button();
			this.allUsersCheckBox = new System.Windows.Forms.CheckBox();
			this.conditionUI = new WelveTec.Envalidate.UI.ConditionUI();
			this.statusPanel = new System.Windows.Forms.StatusBarPanel();
			this.connectionPanel = new System.Windows.Forms.StatusBarPanel();
			this.loginPanel = new System.Windows.Forms.StatusBarPanel();
			this.workItemsPanel = new System.Windows.Forms.StatusBarPanel();
			this.summaryPanel = new System.Windows.Forms.Panel();
			this.detailedSummary2Label = new System.Windows.Forms.Label();
			this.detailedSummaryLabel = new System.Windows.Forms.Label();
			this.summaryLabel = new System.Windows.Forms.Label();
			this.Splitter1 = new System.Windows.Forms.Splitter();
			this.foldersTreeView = new System.Windows.Forms.TreeView();
			this.folderImageList = new System.Windows.Forms.ImageList(this.components);
			this.StatusBar = new System.Windows.Forms.StatusBar();
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.fileNewWorkItem = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.fileNewFolder = new System.Windows.Forms.MenuItem();
			this.fileNewSearchFolder = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.fileSaveAs = new System.Windows.Forms.MenuItem();
			this.fileExport = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.filePageSetup = new System.Windows.Forms.MenuItem();
			this.filePrintWorkItem = new System.Windows.Forms.MenuItem();
			this.filePrintList = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.fileSynchOfflineData = new System.Windows.Forms.MenuItem();
			this.fileMoveOfflineData = new System.Windows.Forms.MenuItem();
			this.fileWorkOffline = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.fileCreateSynchFile = new System.Windows.Forms.MenuItem();
			this.fileUpdateFromSynchFile = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.fileExit = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.editRename = new System.Windows.Forms.MenuItem();
			this.editDelete = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.editSelectAll = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.editPreferences = new System.Windows.Forms.MenuItem();
			this.viewMenu = new System.Windows.Forms.MenuItem();
			this.viewRefresh = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.editWorkItemID = new System.Windows.Forms.MenuItem();
			this.editDescription = new System.Windows.Forms.MenuItem();
			this.editType = new System.Windows.Forms.MenuItem();
			this.editStatus = new System.Windows.Forms.MenuItem();
			this.editSeverity = new System.Windows.Forms.MenuItem();
			this.editAssignedTo = new System.Windows.Forms.MenuItem();
			this.editPriority = new System.Windows.Forms.MenuItem();
			this.editVersion = new System.Windows.Forms.MenuItem();
			this.editCreated = new System.Windows.Forms.MenuItem();
			this.editUpdated = new System.Windows.Forms.MenuItem();
			this.editDue = new System.Windows.Forms.MenuItem();
			this.editEstimate = new System.Windows.Forms.MenuItem();
			this.editComplete = new System.Windows.Forms.MenuItem();
			this.editElapsed = new System.Windows.Forms.MenuItem();
			this.editRemaining = new System.Windows.Forms.MenuItem();
			this.editFolder = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.viewReset = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.helpBugPadHelp = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.helpUpdates = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.helpAbout = new System.Windows.Forms.MenuItem();
			this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
			this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
			this.Splitter3 = new System.Windows.Forms.Splitter();
			this.conditionPanel = new System.Windows.Forms.Panel();
			this.bugListView = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.connectionImageList = new System.Windows.Forms.ImageList(this.components);
			this.topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.connectionPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.loginPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.workItemsPanel)).BeginInit();
			this.summaryPanel.SuspendLayout();
			this.conditionPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// workItemImageList
			// 
			this.workItemImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("workItemImageList.ImageStream")));
			this.workItemImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.workItemImageList.Images.SetKeyName(0, "GreenSphere.ico");
			this.workItemImageList.Images.SetKeyName(1, "RedSphere.ico");
			this.workItemImageList.Images.SetKeyName(2, "BlueSphere.ico");
			this.workItemImageList.Images.SetKeyName(3, "YellowSphere.ico");
			this.workItemImageList.Images.SetKeyName(4, "PurpleSphere.ico");
			this.workItemImageList.Images.SetKeyName(5, "OrangeSphere.ico");
			this.workItemImageList.Images.SetKeyName(6, "AquaSphere.ico");
			// 
			// toolTip
			// 
			this.toolTip.AutomaticDelay = 2000;
			this.toolTip.AutoPopDelay = 30000;
			this.toolTip.InitialDelay = 2000;
			this.toolTip.ReshowDelay = 500;
			// 
			// Splitter2
			// 
			this.Splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.Splitter2.Location = new System.Drawing.Point(0, 152);
			this.Splitter2.Name = "Splitter2";
			this.Splitter2.Size = new System.Drawing.Size(706, 8);
			this.Splitter2.TabIndex = 25;
			this.Splitter2.TabStop = false;
			// 
			// topPanel
			// 
			this.topPanel.Controls.Add(this.applyFilterButton);
			this.topPanel.Controls.Add(this.saveFilterButton);
			this.topPanel.Controls.Add(this.allUsersCheckBox);
			this.topPanel.Controls.Add(this.conditionUI);
			this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.topPanel.Location = new System.Drawing.Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new System.Drawing.Size(706, 152);
			this.topPanel.TabIndex = 1;
			// 
			// applyFilterButton
			// 
			this.applyFilterButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.applyFilterButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.applyFilterButton.Location = new System.Drawing.Point(618, 120);
			this.applyFilterButton.Name = "applyFilterButton";
			this.applyFilterButton.Size = new System.Drawing.Size(80, 22);
			this.applyFilterButton.TabIndex = 3;
			this.applyFilterButton.Text = "Apply";
			this.applyFilterButton.Click += new System.EventHandler(this.applyFilterButton_Click);
			// 
			// saveFilterButton
			// 
			this.saveFilterButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.saveFilterButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.saveFilterButton.Location = new System.Drawing.Point(514, 120);
			this.saveFilterButton.Name = "saveFilterButton";
			this.saveFilterButton.Size = new System.Drawing.Size(80, 22);
			this.saveFilterButton.TabIndex = 2;
			this.saveFilterButton.Text = "Save...";
			this.saveFilterButton.Click += new System.EventHandler(this.saveFilterButton_Click);
			// 
			// allUsersCheckBox
			// 
			this.allUsersCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.allUsersCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.allUsersCheckBox.Location = new System.Drawing.Point(8, 128);
			this.allUsersCheckBox.Name = "allUsersCheckBox";
			this.allUsersCheckBox.Size = new System.Drawing.Size(240, 16);
			this.allUsersCheckBox.TabIndex = 1;
			this.allUsersCheckBox.Text = "This search folder is published for all users";
			this.allUsersCheckBox.UseVisualStyleBackColor = false;
			// 
			// conditionUI
			// 
			this.conditionUI.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.conditionUI.AutoScroll = true;
			this.conditionUI.BackColor = System.Drawing.SystemColors.Window;
			this.conditionUI.DisplayFunctions = false;
			this.conditionUI.DisplayToolTips = true;
			this.conditionUI.DisplayTypeInformation = false;
			this.conditionUI.DisplayTypeMenu = false;
			this.conditionUI.Location = new System.Drawing.Point(7, 4);
			this.conditionUI.Name = "conditionUI";
			this.conditionUI.Size = new System.Drawing.Size(692, 108);
			this.conditionUI.SplitPascalCaseNames = true;
			this.conditionUI.TabIndex = 0;
			this.conditionUI.ToolTipControl = this.toolTip;
			// 
			// statusPanel
			// 
			this.statusPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusPanel.Name = "statusPanel";
			this.statusPanel.Width = 559;
			// 
			// connectionPanel
			// 
			this.connectionPanel.Icon = ((System.Drawing.Icon)(resources.GetObject("connectionPanel.Icon")));
			this.connectionPanel.Name = "connectionPanel";
			this.connectionPanel.Text = "Connected";
			// 
			// loginPanel
			// 
			this.loginPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.loginPanel.Name = "loginPanel";
			this.loginPanel.Text = "Sam - Developer";
			this.loginPanel.Width = 105;
			// 
			// workItemsPanel
			// 
			this.workItemsPanel.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.workItemsPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.workItemsPanel.Name = "workItemsPanel";
			this.workItemsPanel.Text = "102 Work Items";
			this.workItemsPanel.Width = 93;
			// 
			// summaryPanel
			// 
			this.summaryPanel.Controls.Add(this.detailedSummary2Label);
			this.summaryPanel.Controls.Add(this.detailedSummaryLabel);
			this.summaryPanel.Controls.Add(this.summaryLabel);
			this.summaryPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.summaryPanel.Location = new System.Drawing.Point(168, 454);
			this.summaryPanel.Name = "summaryPanel";
			this.summaryPanel.Size = new System.Drawing.Size(706, 64);
			this.summaryPanel.TabIndex = 12;
			// 
			// detailedSummary2Label
			// 
			this.detailedSummary2Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.detailedSummary2Label.BackColor = System.Drawing.Color.Transparent;
			this.detailedSummary2Label.Location = new System.Drawing.Point(241, 13);
			this.detailedSummary2Label.Name = "detailedSummary2Label";
			this.detailedSummary2Label.Size = new System.Drawing.Size(331, 54);
			this.detailedSummary2Label.TabIndex = 2;
			// 
			// detailedSummaryLabel
			// 
			this.detailedSummaryLabel.BackColor = System.Drawing.Color.Transparent;
			this.detailedSummaryLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detailedSummaryLabel.Location = new System.Drawing.Point(0, 0);
			this.detailedSummaryLabel.Name = "detailedSummaryLabel";
			this.detailedSummaryLabel.Size = new System.Drawing.Size(572, 64);
			this.detailedSummaryLabel.TabIndex = 1;
			// 
			// summaryLabel
			// 
			this.summaryLabel.BackColor = System.Drawing.Color.Transparent;
			this.summaryLabel.Dock = System.Windows.Forms.DockStyle.Right;
			this.summaryLabel.Location = new System.Drawing.Point(572, 0);
			this.summaryLabel.Name = "summaryLabel";
			this.summaryLabel.Size = new System.Drawing.Size(134, 64);
			this.summaryLabel.TabIndex = 0;
			// 
			// Splitter1
			// 
			this.Splitter1.Location = new System.Drawing.Point(160, 0);
			this.Splitter1.Name = "Splitter1";
			this.Splitter1.Size = new System.Drawing.Size(8, 518);
			this.Splitter1.TabIndex = 9;
			this.Splitter1.TabStop = false;
			// 
			// foldersTreeView
			// 
			this.foldersTreeView.AllowDrop = true;
			this.foldersTreeView.Dock = System.Windows.Forms.DockStyle.Left;
			this.foldersTreeView.HideSelection = false;
			this.foldersTreeView.ImageIndex = 0;
			this.foldersTreeView.ImageList = this.folderImageList;
			this.foldersTreeView.LabelEdit = true;
			this.foldersTreeView.Location = new System.Drawing.Point(0, 0);
			this.foldersTreeView.Name = "foldersTreeView";
			treeNode1.ImageIndex = 0;
			treeNode1.Name = "";
			treeNode1.SelectedImageIndex = 1;
			treeNode1.Text = "Folders";
			treeNode2.ImageIndex = 2;
			treeNode2.Name = "";
			treeNode2.SelectedImageIndex = 2;
			treeNode2.Text = "Search Folders";
			this.foldersTreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
			this.foldersTreeView.SelectedImageIndex = 1;
			this.foldersTreeView.Size = new System.Drawing.Size(160, 518);
			this.foldersTreeView.TabIndex = 0;
			// 
			// folderImageList
			// 
			this.folderImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("folderImageList.ImageStream")));
			this.folderImageList.TransparentColor = System.Drawing.Color.Magenta;
			this.folderImageList.Images.SetKeyName(0, "VSFolder_closed.bmp");
			this.folderImageList.Images.SetKeyName(1, "VSFolder_open.bmp");
			this.folderImageList.Images.SetKeyName(2, "SearchFolder.bmp");
			// 
			// StatusBar
			// 
			this.StatusBar.Location = new System.Drawing.Point(0, 518);
			this.StatusBar.Name = "StatusBar";
			this.StatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.connectionPanel,
            this.loginPanel,
            this.statusPanel,
            this.workItemsPanel});
			this.StatusBar.ShowPanels = true;
			this.StatusBar.Size = new System.Drawing.Size(874, 22);
			this.StatusBar.TabIndex = 15;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem8,
            this.viewMenu,
            this.menuItem9});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.fileNewWorkItem,
            this.menuItem7,
            this.fileNewFolder,
            this.fileNewSearchFolder,
            this.menuItem6,
            this.fileSaveAs,
            this.fileExport,
            this.menuItem10,
            this.filePageSetup,
            this.filePrintWorkItem,
            this.filePrintList,
            this.menuItem13,
            this.fileSynchOfflineData,
            this.fileMoveOfflineData,
            this.fileWorkOffline,
            this.menuItem11,
            this.fileCreateSynchFile,
            this.fileUpdateFromSynchFile,
            this.menuItem2,
            this.fileExit});
			this.menuItem1.Text = "&File";
			// 
			// fileNewWorkItem
			// 
			this.fileNewWorkItem.Index = 0;
			this.fileNewWorkItem.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.fileNewWorkItem.Text = "&New Work Item";
			this.fileNewWorkItem.Click += new System.EventHandler(this.fileNewWorkItem_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 1;
			this.menuItem7.Text = "-";
			// 
			// fileNewFolder
			// 
			this.fileNewFolder.Index = 2;
			this.fileNewFolder.Text = "New &Folder";
			this.fileNewFolder.Click += new System.EventHandler(this.fileNewFolder_Click);
			// 
			// fileNewSearchFolder
			// 
			this.fileNewSearchFolder.Index = 3;
			this.fileNewSearchFolder.Text = "New &Search Folder";
			this.fileNewSearchFolder.Click += new System.EventHandler(this.fileNewSearchFolder_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 4;
			this.menuItem6.Text = "-";
			// 
			// fileSaveAs
			// 
			this.fileSaveAs.Index = 5;
			this.fileSaveAs.Text = "Save Work Item &As...";
			this.fileSaveAs.Click += new System.EventHandler(this.fileSaveAs_Click);
			// 
			// fileExport
			// 
			this.fileExport.Index = 6;
			this.fileExport.Text = "&Export List...";
			this.fileExport.Click += new System.EventHandler(this.fileExport_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 7;
			this.menuItem10.Text = "-";
			// 
			// filePageSetup
			// 
			this.filePageSetup.Index = 8;
			this.filePageSetup.Text = "Page Set&up...";
			this.filePageSetup.Click += new System.EventHandler(this.filePageSetup_Click);
			// 
			// filePrintWorkItem
			// 
			this.filePrintWorkItem.Index = 9;
			this.filePrintWorkItem.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.filePrintWorkItem.Text = "&Print Work Item(s)...";
			this.filePrintWorkItem.Click += new System.EventHandler(this.filePrintWorkItem_Click);
			// 
			// filePrintList
			// 
			this.filePrintList.Index = 10;
			this.filePrintList.Text = "Print &List...";
			this.filePrintList.Click += new System.EventHandler(this.filePrintList_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 11;
			this.menuItem13.Text = "-";
			// 
			// fileSynchOfflineData
			// 
			this.fileSynchOfflineData.Index = 12;
			this.fileSynchOfflineData.Text = "S&ynchronize Offline Data";
			this.fileSynchOfflineData.Click += new System.EventHandler(this.fileSynchOfflineData_Click);
			// 
			// fileMoveOfflineData
			// 
			this.fileMoveOfflineData.Index = 13;
			this.fileMoveOfflineData.Text = "&Move Offline Data Store...";
			this.fileMoveOfflineData.Click += new System.EventHandler(this.fileMoveOfflineData_Click);
			// 
			// fileWorkOffline
			// 
			this.fileWorkOffline.Index = 14;
			this.fileWorkOffline.Text = "&Work Offline";
			this.fileWorkOffline.Click += new System.EventHandler(this.fileWorkOffline_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 15;
			this.menuItem11.Text = "-";
			// 
			// fileCreateSynchFile
			// 
			this.fileCreateSynchFile.Index = 16;
			this.fileCreateSynchFile.Text = "&Create Synch File...";
			this.fileCreateSynchFile.Click += new System.EventHandler(this.fileCreateSynchFile_Click);
			// 
			// fileUpdateFromSynchFile
			// 
			this.fileUpdateFromSynchFile.Index = 17;
			this.fileUpdateFromSynchFile.Text = "&Update from Synch File...";
			this.fileUpdateFromSynchFile.Click += new System.EventHandler(this.fileUpdateFromSynchFile_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 18;
			this.menuItem2.Text = "-";
			// 
			// fileExit
			// 
			this.fileExit.Index = 19;
			this.fileExit.Text = "E&xit";
			this.fileExit.Click += new System.EventHandler(this.fileExit_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 1;
			this.menuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.editRename,
            this.editDelete,
            this.menuItem5,
            this.editSelectAll,
            this.menuItem4,
            this.editPreferences});
			this.menuItem8.Text = "&Edit";
			// 
			// editRename
			// 
			this.editRename.Index = 0;
			this.editRename.Shortcut = System.Windows.Forms.Shortcut.F2;
			this.editRename.Text = "&Rename";
			this.editRename.Click += new System.EventHandler(this.editRename_Click);
			// 
			// editDelete
			// 
			this.editDelete.Index = 1;
			this.editDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.editDelete.Text = "&Delete";
			this.editDelete.Click += new System.EventHandler(this.editDelete_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "-";
			// 
			// editSelectAll
			// 
			this.editSelectAll.Index = 3;
			this.editSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.editSelectAll.Text = "Select &All";
			this.editSelectAll.Click += new System.EventHandler(this.editSelectAll_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 4;
			this.menuItem4.Text = "-";
			// 
			// editPreferences
			// 
			this.editPreferences.Index = 5;
			this.editPreferences.Text = "&Options";
			this.editPreferences.Click += new System.EventHandler(this.editPreferences_Click);
			// 
			// viewMenu
			// 
			this.viewMenu.Index = 2;
			this.viewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.viewRefresh,
            this.menuItem14,
            this.editWorkItemID,
            this.editDescription,
            this.editType,
            this.editStatus,
            this.editSeverity,
            this.editAssignedTo,
            this.editPriority,
            this.editVersion,
            this.editCreated,
            this.editUpdated,
            this.editDue,
            this.editEstimate,
            this.editComplete,
            this.editElapsed,
            this.editRemaining,
            this.editFolder,
            this.menuItem12,
            this.viewReset});
			this.viewMenu.Text = "&View";
			// 
			// viewRefresh
			// 
			this.viewRefresh.Index = 0;
			this.viewRefresh.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.viewRefresh.Text = "&Refresh";
			this.viewRefresh.Click += new System.EventHandler(this.viewRefresh_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 1;
			this.menuItem14.Text = "-";
			// 
			// editWorkItemID
			// 
			this.editWorkItemID.Checked = true;
			this.editWorkItemID.Index = 2;
			this.editWorkItemID.Text = "&Work Item";
			this.editWorkItemID.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editDescription
			// 
			this.editDescription.Checked = true;
			this.editDescription.Index = 3;
			this.editDescription.Text = "&Description";
			this.editDescription.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editType
			// 
			this.editType.Checked = true;
			this.editType.Index = 4;
			this.editType.Text = "&Type";
			this.editType.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editStatus
			// 
			this.editStatus.Checked = true;
			this.editStatus.Index = 5;
			this.editStatus.Text = "&Status";
			this.editStatus.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editSeverity
			// 
			this.editSeverity.Checked = true;
			this.editSeverity.Index = 6;
			this.editSeverity.Text = "Se&verity";
			this.editSeverity.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editAssignedTo
			// 
			this.editAssignedTo.Checked = true;
			this.editAssignedTo.Index = 7;
			this.editAssignedTo.Text = "&Assigned To";
			this.editAssignedTo.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editPriority
			// 
			this.editPriority.Checked = true;
			this.editPriority.Index = 8;
			this.editPriority.Text = "&Priority";
			this.editPriority.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editVersion
			// 
			this.editVersion.Checked = true;
			this.editVersion.Index = 9;
			this.editVersion.Text = "&Version";
			this.editVersion.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editCreated
			// 
			this.editCreated.Checked = true;
			this.editCreated.Index = 10;
			this.editCreated.Text = "&Created";
			this.editCreated.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editUpdated
			// 
			this.editUpdated.Checked = true;
			this.editUpdated.Index = 11;
			this.editUpdated.Text = "&Updated";
			this.editUpdated.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editDue
			// 
			this.editDue.Checked = true;
			this.editDue.Index = 12;
			this.editDue.Text = "Due Da&te";
			this.editDue.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editEstimate
			// 
			this.editEstimate.Checked = true;
			this.editEstimate.Index = 13;
			this.editEstimate.Text = "&Estimate";
			this.editEstimate.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editComplete
			// 
			this.editComplete.Checked = true;
			this.editComplete.Index = 14;
			this.editComplete.Text = "Percen&t Complete";
			this.editComplete.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editElapsed
			// 
			this.editElapsed.Checked = true;
			this.editElapsed.Index = 15;
			this.editElapsed.Text = "E&lapsed";
			this.editElapsed.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editRemaining
			// 
			this.editRemaining.Checked = true;
			this.editRemaining.Index = 16;
			this.editRemaining.Text = "Re&maining";
			this.editRemaining.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// editFolder
			// 
			this.editFolder.Checked = true;
			this.editFolder.Index = 17;
			this.editFolder.Text = "&Folder";
			this.editFolder.Click += new System.EventHandler(this.editColumnSelect_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 18;
			this.menuItem12.Text = "-";
			// 
			// viewReset
			// 
			this.viewReset.Checked = true;
			this.viewReset.Index = 19;
			this.viewReset.Text = "Reset C&olumns";
			this.viewReset.Click += new System.EventHandler(this.viewReset_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 3;
			this.menuItem9.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.helpBugPadHelp,
            this.menuItem3,
            this.helpUpdates,
            this.menuItem16,
            this.helpAbout});
			this.menuItem9.Text = "&Help";
			// 
			// helpBugPadHelp
			// 
			this.helpBugPadHelp.Index = 0;
			this.helpBugPadHelp.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.helpBugPadHelp.Text = "Bug Pad &Help";
			this.helpBugPadHelp.Click += new System.EventHandler(this.helpBugPadHelp_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// helpUpdates
			// 
			this.helpUpdates.Index = 2;
			this.helpUpdates.Text = "&Check for Updates...";
			this.helpUpdates.Click += new System.EventHandler(this.helpUpdates_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 3;
			this.menuItem16.Text = "-";
			// 
			// helpAbout
			// 
			this.helpAbout.Index = 4;
			this.helpAbout.Text = "&About";
			this.helpAbout.Click += new System.EventHandler(this.helpAbout_Click);
			// 
			// printPreviewDialog
			// 
			this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.printPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
			this.printPreviewDialog.Enabled = true;
			this.printPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog.Icon")));
			this.printPreviewDialog.Name = "printPreviewDialog";
			this.printPreviewDialog.Visible = false;
			// 
			// Splitter3
			// 
			this.Splitter3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.Splitter3.Location = new System.Drawing.Point(168, 446);
			this.Splitter3.Name = "Splitter3";
			this.Splitter3.Size = new System.Drawing.Size(706, 8);
			this.Splitter3.TabIndex = 23;
			this.Splitter3.TabStop = false;
			// 
			// conditionPanel
			// 
			this.conditionPanel.Controls.Add(this.bugListView);
			this.conditionPanel.Controls.Add(this.Splitter2);
			this.conditionPanel.Controls.Add(this.topPanel);
			this.conditionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.conditionPanel.Location = new System.Drawing.Point(168, 0);
			this.conditionPanel.Name = "conditionPanel";
			this.conditionPanel.Size = new System.Drawing.Size(706, 446);
			this.conditionPanel.TabIndex = 14;
			// 
			// bugListView
			// 
			this.bugListView.AllowColumnReorder = true;
			this.bugListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader1,
            this.columnHeader4,
            this.columnHeader3,
            this.columnHeader5});
			this.bugListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.bugListView.FullRowSelect = true;
			this.bugListView.HideSelection = false;
			this.bugListView.Location = new System.Drawing.Point(0, 160);
			this.bugListView.Name = "bugListView";
			this.bugListView.Size = new System.Drawing.Size(706, 286);
			this.bugListView.SmallImageList = this.workItemImageList;
			this.bugListView.TabIndex = 26;
			this.bugListView.UseCompatibleStateImageBehavior = false;
			this.bugListView.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Work Item";
			this.columnHeader2.Width = 80;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Description";
			this.columnHeader1.Width = 160;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Type";
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Status";
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Assigned To";
			this.columnHeader5.Width = 80;
			// 
			// connectionImageList
			// 
			this.connectionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("connectionImageList.ImageStream")));
			this.connectionImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.connectionImageList.Images.SetKeyName(0, "");
			this.connectionImageList.Images.SetKeyName(1, "");
			this.connectionImageList.Images.SetKeyName(2, "");
			// 
			// BugPadMainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(874, 540);
			this.Controls.Add(this.conditionPanel);
			this.Controls.Add(this.Splitter3);
			this.Controls.Add(this.summaryPanel);
			this.Controls.Add(this.Splitter1);
			this.Controls.Add(this.foldersTreeView);
			this.Controls.Add(this.StatusBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "BugPadMainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Bug Pad";
			this.topPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.connectionPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.loginPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.workItemsPanel)).EndInit();
			this.summaryPanel.ResumeLayout(false);
			this.conditionPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Disposes the designer's component container (image lists, tooltip, menu); the child
        /// controls are disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Folders Tree

		/// <summary>
		/// Reads the list of folders from the local cache and creates the appropriate <seealso cref="System.Windows.Forms.TreeNode"/>s.
		/// </summary>
		private void DisplayFolders()
		{
			// Both tables are refetched and merged so a single DataSet carries Folder,
			// SearchFolder and the FolderFolder relation that DisplayFolder walks.
			_foldersDataSet = LocalDataProvider.Instance.GetFolders();
			_foldersDataSet.Merge(LocalDataProvider.Instance.GetSearchFolders());

			// The selected folder's ID is captured before the nodes and their row tags are
			// discarded; it stays Guid.Empty when nothing or a root node is selected.
			Guid folderID = Guid.Empty;

			if (foldersTreeView.SelectedNode != null)
			{
				BugPadDataSchema.FolderRow folderRow = foldersTreeView.SelectedNode.Tag as BugPadDataSchema.FolderRow;
				if (folderRow != null)
					folderID = folderRow.FolderID;
				else
				{
					BugPadDataSchema.SearchFolderRow searchFolderRow = foldersTreeView.SelectedNode.Tag as BugPadDataSchema.SearchFolderRow;
					if (searchFolderRow != null)
						folderID = searchFolderRow.SearchFolderID;
				}
			}

			// Recursively add folders.
			_rootFoldersNode.Nodes.Clear();
			_rootSearchNode.Nodes.Clear();

			// Only folders without a parent start a branch; DisplayFolder recurses into child
			// folders and into search folders attached to each folder.
			foreach (BugPadDataSchema.FolderRow row in _foldersDataSet.Folder)
			{
				if (row.IsParentIDNull())
					DisplayFolder(row, _rootFoldersNode);
			}
			_rootFoldersNode.ExpandAll();

			foreach (BugPadDataSchema.SearchFolderRow row in _foldersDataSet.SearchFolder)
			{
				// Search folders with neither kind of parent go under the Search Folders root;
				// those under a folder are added by DisplayFolder and those under a search folder
				// by DisplaySearchFolder.
				if (row.IsParentFolderIDNull() && row.IsParentSearchFolderIDNull())
					DisplaySearchFolder(row, _rootSearchNode);
			}
			_rootSearchNode.ExpandAll();

			// The selection is restored by ID because the rows are new objects; the Folders branch
			// is tried first and also covers search folders nested inside folders. If the ID is
			// not found nowhere, no node is selected.
			if (! SelectFolder(folderID, _rootFoldersNode))
				SelectFolder(folderID, _rootSearchNode);
		}

		/// <summary>
		/// Depth-first search over both row types by ID; the first match becomes SelectedNode,
		/// which fires AfterSelect and reloads the list. Returns whether a match was found.
		/// </summary>
		private bool SelectFolder(Guid folderID, TreeNode searchNode)
		{
			foreach (TreeNode node in searchNode.Nodes)
			{
				BugPadDataSchema.FolderRow folderRow = node.Tag as BugPadDataSchema.FolderRow;
				if (folderRow != null)
				{
					if (folderRow.FolderID.Equals(folderID))
					{
						foldersTreeView.SelectedNode = node;
						return true;
					}
				}

				BugPadDataSchema.SearchFolderRow searchRow = node.Tag as BugPadDataSchema.SearchFolderRow;
				if (searchRow != null)
				{
					if (searchRow.SearchFolderID.Equals(folderID))
					{
						foldersTreeView.SelectedNode = node;
						return true;
					}
				}

				// The folder ID wasn't found, so check if the sub-folders contain it.
				if (SelectFolder(folderID, node))
					return true;
			}
			return false;
		}
        
		/// <summary>
		/// Recursively creates a <seealso cref="System.Windows.Forms.TreeNode"/> with the values from <paramref name="row"/> and adds it to <paramref name="parent"/>.
		/// </summary>
		/// <param name="row"></param>
		/// <param name="parent"></param>
		/// <returns>The <seealso cref="System.Windows.Forms.TreeNode"/> that was created and added to <paramref name="parent"/>.</returns>
		private TreeNode DisplayFolder(BugPadDataSchema.FolderRow row, TreeNode parent)
		{
			TreeNode curNode = new TreeNode(row.FolderName);
			// Images 0 and 1 are the closed and open folder bitmaps in folderImageList.
			curNode.ImageIndex = (int)BugPadImage.FolderClosed;
			curNode.SelectedImageIndex = (int)BugPadImage.FolderOpen;
			curNode.Tag = row;
			parent.Nodes.Add(curNode);
			// Child folders come from the FolderFolder relation and are added recursively, before
			// any search folders of this folder, so sub-folders always list first.
			DataRow [] childRows = row.GetChildRows(GetFoldersRelation());
			foreach(DataRow childRow in childRows)
			{
				BugPadDataSchema.FolderRow folderRow = (BugPadDataSchema.FolderRow) childRow;
				DisplayFolder(folderRow, curNode);
			}

			// Search folders attached to this folder are shown whatever their Owner; only search
			// folders nested inside other search folders are filtered by owner.
			foreach (BugPadDataSchema.SearchFolderRow searchFolderRow in _foldersDataSet.SearchFolder)
			{
				if (! searchFolderRow.IsParentFolderIDNull() && searchFolderRow.ParentFolderID == row.FolderID)
					DisplaySearchFolder(searchFolderRow, curNode);
			}

			// The node is returned so CreateNewFolder can scroll to it and start renaming.
			return curNode;
		}

		private TreeNode DisplaySearchFolder(BugPadDataSchema.SearchFolderRow row, TreeNode parent)
		{
			TreeNode curNode = new TreeNode(row.SearchFolderName);
			// Image 2 is the search folder bitmap, used for both the normal and selected state.
			curNode.ImageIndex = (int)BugPadImage.SearchFolder;
			curNode.SelectedImageIndex = (int)BugPadImage.SearchFolder;
			curNode.Tag = row;
			parent.Nodes.Add(curNode);

			// Display children folders.
			foreach (BugPadDataSchema.SearchFolderRow searchFolderRow in _foldersDataSet.SearchFolder)
			{
				if (! searchFolderRow.IsParentSearchFolderIDNull() && searchFolderRow.ParentSearchFolderID == row.SearchFolderID)
				{
					// A nested search folder is shown when it is public (null Owner) or owned by
					// the current user per UserInfo.UsersAreEqual; its own children are visited
					// only if it is shown.
					if (searchFolderRow.IsOwnerNull() || UserInfo.UsersAreEqual(searchFolderRow.Owner, UserInfo.CurrentUser))
						DisplaySearchFolder(searchFolderRow, curNode);
				}
			}

			return curNode;
		}

		/// <summary>
		/// Gets the <seealso cref="DataRelation"/> that defines the relationship between folders and sub-folders.
		/// </summary>
		/// <returns></returns>
		public DataRelation GetFoldersRelation()
		{
            // The relation name comes from the dataset schema; DisplayFolder and
            // CurrentFolderIsEmpty both depend on it.
            return _foldersDataSet.Relations["FolderFolder"];
		}

		/// <summary>
		/// When a different folder is selected, repopulates the list view.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void foldersTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Root nodes carry no Tag, so _currentFolderRow becomes null and the condition area
			// below keeps whatever it last showed; only the list is rebuilt.
			if (e.Node != null && e.Node.Tag != null)
				_currentFolderRow = (DataRow) e.Node.Tag;
			else
				_currentFolderRow = null;

			if (_currentFolderRow != null)
			{
				// Only the SearchFolder table has a SearchCriteria column, so this tells a search
				// folder from a plain folder.
				if (_currentFolderRow.Table.Columns.Contains("SearchCriteria"))
				{
					conditionUI.Display(GetSearchFolderCriteria());
                    // A null Owner means the search folder is published to all users.
                    allUsersCheckBox.Checked = _currentFolderRow.IsNull("Owner");
					if (UserInfo.UserIsInRole("PublicSearchFolderEditors"))
					{
                        if (_currentFolderRow.IsNull("Owner"))
                        {
                            // A public folder may be made private only if every child search
                            // folder is private to the current user; e.g. one public child, or one
                            // owned by another user, disables the checkbox.
                            allUsersCheckBox.Enabled = CurrentSearchFolderIsEmpty(true);
                        }
						else
						{
							// A private folder may be published unless its parent is a private
							// search folder; a plain folder or root as parent leaves the checkbox
							// enabled.
							allUsersCheckBox.Enabled = true;
							if (e.Node.Parent != null && e.Node.Parent.Tag != null)
							{
								DataRow parentRow = (DataRow) e.Node.Parent.Tag;
								if (parentRow.Table.Columns.Contains("SearchCriteria"))
								{
									allUsersCheckBox.Enabled = parentRow.IsNull("Owner");
								}
							}
						}
					}
					else
                        allUsersCheckBox.Enabled = false;
				}
				else
				{
					// Plain folders store no condition, so the editor is cleared; a condition
					// typed here is saved by SaveFilter as a new search folder under this folder.
					conditionUI.Display(null);
					allUsersCheckBox.Checked = false;
					allUsersCheckBox.Enabled = UserInfo.UserIsInRole("PublicSearchFolderEditors");
				}
			}

			// Must run before the rebuild, because InitialiseListView recreates the columns from
			// Preferences and would lose any column drag or resize made since the last record.
			RecordViewColumns();
			DisplayWorkItemList();
		}

        /// <summary>
		/// Displays summary information on the selected folder.
		/// </summary>
		private void DisplayFolderSummary()
		{
            // Display cumulative estimates/etc.
            int estimate = 0;
            // Totals Estimate and ElapsedTime over every listed row, skipping nulls; the casts
            // require both columns to hold Int32 values. The detail labels are cleared because no
            // single item is selected.
            int elapsedTime = 0;
            if (_activeWorkItems != null)
            {
                foreach (DataRow row in _activeWorkItems)
                {
                    if (! row.IsNull("Estimate"))
                        estimate += (int) row["Estimate"];
                    if (! row.IsNull("ElapsedTime"))
                        elapsedTime += (int) row["ElapsedTime"];
                }
            }

            SetSummaryText(estimate, elapsedTime);

            detailedSummaryLabel.Text = string.Empty;
            detailedSummary2Label.Text = string.Empty;
		}

		private void foldersTreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// A null Label means the edit ended without a change; root nodes have no Tag and
			// cannot be renamed.
			if (e.Node.Tag != null && e.Label != null)
			{
				DataRow row = (DataRow)e.Node.Tag;
				
                if (IsSearchFolderRow(row))
                {
                    // Renaming any search folder, public or private, needs PublicSearchFolderEdit;
                    // failing the check cancels the edit so the node text reverts.
                    if (! UserInfo.CheckPermissionWithMessage(PermissionType.PublicSearchFolderEdit, this))
                    {
                        e.CancelEdit = true;
                        return;
                    }
                    // The new name goes into the row and is saved at once; the node already shows
                    // the label, so no tree rebuild is needed.
                    row["SearchFolderName"] = e.Label;
                    SaveSearchFolders();
                }
                else
                {
                    if (!UserInfo.CheckPermissionWithMessage(PermissionType.FolderEdit, this))
                    {
                        e.CancelEdit = true;
                        return;
                    }
                    row["FolderName"] = e.Label;
                    SaveFolders();
                }
			}
		}

        /// <summary>
        /// Column and layout settings are recorded first, so they are saved even if the user then
        /// cancels the close. The synchronisation offer applies only when online, using the master
        /// rather than a local data file, and an offline store exists.
        /// </summary>
        private void BugPadMainForm_Closing(object sender, CancelEventArgs e)
        {
            RecordViewColumns();
            if ((! LocalDataProvider.Instance.Offline) && (! LocalDataProvider.Instance.LocalDataFile) && LocalDataProvider.Instance.OfflineDataStoreExists())
            {
                DialogResult result = DialogResult.No;
                // With Prompt, Cancel aborts closing and Yes synchronises; Always synchronises
                // without asking; any other policy leaves result at No, so nothing happens.
                if (Preferences.Instance.AutoSynchPolicy == AutoSynchPolicy.Prompt)
                {
                    result = MessageBox.Show(this, "Do you want to synchronize the offline data store now?", "Bug Pad", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
                    if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                if (result == DialogResult.Yes || Preferences.Instance.AutoSynchPolicy == AutoSynchPolicy.Always)
                {
                    try
                    {
                        statusPanel.Text = "Synchronizing off-line data...";
                        // Refreshes the offline store from the master; the status text is cleared
                        // even if this throws, and the exception then leaves the Closing handler.
                        LocalDataProvider.Instance.UpdateSynchDatabase();
                    }
                    finally
                    {
                        statusPanel.Text = "";
                    }
                }
            }
        }

		#endregion

		#region Main menu items

		private void fileNewFolder_Click(object sender, EventArgs e)
		{
			CreateNewFolder();
		}

		/// <summary>
		/// Prompts the user for a new title, creates a new record, saves it in the data store, and calls <seealso cref="DisplayWorkItemList()"/>.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void fileNewWorkItem_Click(object sender, EventArgs e)
		{
			CreateNewWorkItem();
		}

		/// <summary>
		/// Prompts the user for a new title, creates a new record, saves it in the data store, and displays the new title in the UI.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void fileNewSearchFolder_Click(object sender, EventArgs e)
		{
			CreateNewSearchFolder();
		}

		private void fileExit_Click(object sender, EventArgs e)
		{
			Application.Exit();
		}

		private void helpAbout_Click(object sender, EventArgs e)
		{
			AboutScreen aboutScreen = new AboutScreen();
			aboutScreen.ShowDialog(this);
		}

        private void helpUpdates_Click(object sender, EventArgs e)
        {
			AboutScreen.CheckForLatestVersion();
        }

		private void helpBugPadHelp_Click(object sender, EventArgs e)
		{
			// The help file is looked up beside the executable; if it is missing the command does
			// nothing, otherwise Process.Start opens it with its shell association.
			string helpFile = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "bugpadhelp.chm";
			if(File.Exists(helpFile))
				if(Environment.OSVersion.Platform == PlatformID.Unix)
					// Mono cannot open a document by its association; xdg-open hands it to the desktop's viewer.
					Process.Start("xdg-open", "\"" + helpFile + "\"");
				else
					Process.Start(helpFile);
		}

		private void filePageSetup_Click(object sender, EventArgs e)
		{
			// On first use the dialog has no page settings, so defaults are created and the
			// printer settings are taken from the same object.
			if (pageSetupDialog.PageSettings == null)
			{
				pageSetupDialog.PageSettings = new PageSettings();
				pageSetupDialog.PageSettings.Margins.Left = 50; // Display-unit-agnostic way to specify margins.
				pageSetupDialog.PrinterSettings = pageSetupDialog.PageSettings.PrinterSettings;
			}

			// Kept so the margins can be put back if the dialog is cancelled.
			Margins margins = pageSetupDialog.PageSettings.Margins;

			// In metric regions Windows' dialog takes the margins in tenths of a millimetre, so they
			// are converted from display units (hundredths of an inch) before showing it; e.g. a 50
			// display-unit margin becomes 127. Mono's dialog converts display units itself.
			if (RegionInfo.CurrentRegion.IsMetric && Type.GetType("Mono.Runtime") == null)
				pageSetupDialog.PageSettings.Margins = PrinterUnitConvert.Convert(pageSetupDialog.PageSettings.Margins, PrinterUnit.Display, PrinterUnit.TenthsOfAMillimeter);			

			DialogResult result = pageSetupDialog.ShowDialog(this);
			// Any result other than OK puts back the Margins object captured before the
			// conversion.
			if (result != DialogResult.OK)
				pageSetupDialog.PageSettings.Margins = margins;
		}

		private void filePrintWorkItem_Click(object sender, EventArgs e)
		{
			PrintSelectedItems();
		}

		private void filePrintList_Click(object sender, EventArgs e)
		{
			PrintList();
		}

		/// <summary>
		/// Select all items in the list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void editSelectAll_Click(object sender, EventArgs e)
		{
			// Each item's selection raises SelectedIndexChanged, so the summary is recomputed once
			// per item.
			foreach (ListViewItem item in bugListView.Items)
				item.Selected = true;
		}

		/// <summary>
		/// Saves the selected work items as rtf.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void fileSaveAs_Click(object sender, EventArgs e)
		{
			SaveAsRtf();
		}

		/// <summary>
		/// Deletes selected work items or folders.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void editDelete_Click(object sender, EventArgs e)
		{
			Delete();
		}

		private void editRename_Click(object sender, EventArgs e)
		{
            // Only tree nodes can be renamed; with the list focused the command does nothing. The
            // edit is completed in foldersTreeView_AfterLabelEdit.
            if (foldersTreeView.Focused && foldersTreeView.SelectedNode != null && ! foldersTreeView.SelectedNode.IsEditing)
                foldersTreeView.SelectedNode.BeginEdit();
		}

		private void viewReset_Click(object sender, EventArgs e)
		{
			// The list is rebuilt straight from the reset preferences, without RecordViewColumns
			// first, so the old on-screen layout does not overwrite the reset.
			Preferences.Instance.ResetViewColumns();
			DisplayWorkItemList();
		}

        private void fileSynchOfflineData_Click(object sender, EventArgs e)
        {
            // Try updating master data store with local data store values.  Works even if no changes have been made to the local database.
            IList conflicts;
            try
            {
                Cursor = Cursors.WaitCursor;
                statusPanel.Text = "Synchronizing off-line data...";
                // Local changes are pushed to the master first and conflicts collected; only then
                // is the offline copy refreshed from the master. If either step throws, the cursor
                // and status are restored and no completion message appears.
                conflicts = LocalDataProvider.Instance.UpdateMasterDatabase();
                LocalDataProvider.Instance.UpdateSynchDatabase();
                DisplayFolders();
                DisplayWorkItemList();
            }
            finally
            {
                statusPanel.Text = "";
                Cursor = Cursors.Default;
            }

            SynchronizationCompleteMessage(conflicts);
        }

        private void fileCreateSynchFile_Click(object sender, EventArgs e)
        {
            SynchFileForm synchFileForm = new SynchFileForm();
            // An empty file name from the dialog is treated the same as cancelling.
            if (synchFileForm.ShowDialog(this) == DialogResult.OK && synchFileForm.FileName.Length > 0)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    statusPanel.Text = "Creating Synch file...";
                    // Writes changes from the chosen start date into the named file.
                    LocalDataProvider.Instance.CreateSynchFile(synchFileForm.FromDate, synchFileForm.FileName);
                    // The server's clock, not the local one, stamps the export, and it is stored
                    // with the file name in local preferences.
                    Preferences.Instance.LastSynchFileExport = LocalDataProvider.Instance.GetServerDateTime();
                    Preferences.Instance.LastExportSynchFileName = synchFileForm.FileName;
                    Preferences.Instance.SaveLocalPreferences();
                }
                finally
                {
                    statusPanel.Text = "";
                    Cursor = Cursors.Default;
                }
                MessageBox.Show(this, "Synchronization File Created.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
            }
        }

        private void fileUpdateFromSynchFile_Click(object sender, EventArgs e)
        {
            UpdateFromSynchFile();
        }

        private void fileWorkOffline_Click(object sender, EventArgs e)
        {
            ToggleOnlineStatus();
        }

        private void fileMoveOfflineData_Click(object sender, EventArgs e)
        {
            SynchFileForm synchFileForm = new SynchFileForm();
            // The store location is reduced to a bare path by stripping "DataSource=", quotes and
            // semicolons; e.g. DataSource="store.sdf"; becomes store.sdf.
            synchFileForm.MoveOfflineDatabase(LocalDataProvider.Instance.OfflineDataStoreLocation().Replace("DataSource=", "").Replace("\"", "").Replace(";", ""));
            if (synchFileForm.ShowDialog(this) == DialogResult.OK && synchFileForm.FileName.Length > 0)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    statusPanel.Text = "Moving data file...";
                    LocalDataProvider.Instance.MoveLocalDatabase(synchFileForm.FileName);
                }
                finally
                {
                    statusPanel.Text = "";
                    Cursor = Cursors.Default;
                }
                MessageBox.Show(this, "Local Data Store Moved.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
            }
        }

        private void editPreferences_Click(object sender, EventArgs e)
        {
            PreferencesForm preferences = new PreferencesForm();
            // Shown modally without an owner window.
            preferences.ShowDialog();
        }

        private void fileExport_Click(object sender, EventArgs e)
        {
            ExportListToCsv();
        }

        private void viewRefresh_Click(object sender, EventArgs e)
        {
            DisplayWorkItemList();
        }
		#endregion

		#region Local Data Provider Operations

		/// <summary>
		/// Mark as offline or online, if there are no local changes.
		/// </summary>
		private void ToggleOnlineStatus()
		{
            // The check is flipped first and the branch follows the new state; after either branch
            // it is reset from the provider's real mode, so a failed switch leaves the menu
            // matching reality.
            fileWorkOffline.Checked = ! fileWorkOffline.Checked;
			if (fileWorkOffline.Checked)
			{
			    // Go offline.
                try
                {
                    Cursor = Cursors.WaitCursor;
                    statusPanel.Text = "Synchronizing off-line data...";
                    // Exceptions from going offline are not caught here; they leave this method
                    // once the cursor is restored.
                    LocalDataProvider.Instance.GoOffline(true);
                }
                finally
                {
                    statusPanel.Text = "";
                    Cursor = Cursors.Default;
                }
			}
			else
			{
                // Go online.
                IList conflicts = null;
                try
                {
                    Cursor = Cursors.WaitCursor;
                    statusPanel.Text = "Synchronizing off-line data...";
                    // A SqlException while reaching the master is reported and the mode stays
                    // offline; other exceptions propagate.
                    conflicts = LocalDataProvider.Instance.GoOnline();
                }
                catch (System.Data.SqlClient.SqlException sqlException)
                {
                    MessageBox.Show(this, "Bug Pad could not connect to the Master database. The error was:" + Environment.NewLine + Environment.NewLine + sqlException.Message, "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
                }
                finally
                {
                    statusPanel.Text = "";
                    Cursor = Cursors.Default;
                }
                if (conflicts != null && conflicts.Count > 0)
                {
                    MessageBox.Show(this, "Conflicts occurred during synchronization.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
                    DisplayConflicts(conflicts);
                }
			}
            // Icon, menu check and the Synchronize command are resynchronised with the provider
            // whatever happened above.
            ShowConnectionMode();

			// Folders and items are reloaded because the active store may have changed.
			DisplayFolders();
			DisplayWorkItemList();
		}

        /// <summary>
        /// Reads a gzip-compressed XML synch file into a DataSet, checks its FileOperation record,
        /// converts an empty online database into an offline store when the file came from a
        /// master, warns if this file was seen before, applies it, and records the import.
        /// </summary>
        private void UpdateFromSynchFile()
        {
            // Prompt user for file name, read it into memory.
            IList conflicts = null;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.CheckFileExists = true;
            openFileDialog.Filter = "All Files (*.*)|*.*";

            if (Preferences.Instance.LastImportSynchFileName != null && Preferences.Instance.LastImportSynchFileName.Length > 0)
                openFileDialog.FileName = Preferences.Instance.LastImportSynchFileName;

            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                DataSet synchFileSet, lastSynchSet;
                Guid operationIDToCheck;
                try
                {
                    Cursor = Cursors.WaitCursor;
                    statusPanel.Text = "Synchronizing...";
                    synchFileSet = new DataSet();
                    // The file is opened for reading and decompressed while the XML is parsed.
                    using (FileStream streamWithFile = new FileStream(openFileDialog.FileName, FileMode.Open))
                    {
                        GZipStream decompressionStream = new GZipStream(streamWithFile, CompressionMode.Decompress);
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        // DTDs are rejected and no resolver is set, so the file cannot pull in
                        // external content while it is read.
                        readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                        readerSettings.XmlResolver = null;
                        using (XmlReader xmlReader = XmlReader.Create(decompressionStream, readerSettings))
                            synchFileSet.ReadXml(xmlReader);
                    }
                    // The first FileOperation row supplies the file's ID; a file without that
                    // table or row throws here and the exception propagates after the cursor is
                    // restored.
                    operationIDToCheck = new Guid(synchFileSet.Tables["FileOperation"].Rows[0]["FileID"].ToString());
                    // Looks up any earlier import or export of this same file ID in the current
                    // database.
                    lastSynchSet = LocalDataProvider.Instance.GetFileOperation(operationIDToCheck);
                }
                finally
                {
                    statusPanel.Text = "";
                    Cursor = Cursors.Default;
                }
                    
                // If this is a master database, create a synch file, create offline database from master database, and apply this synch file as though user was offline.
                bool createOfflineDatabaseFromSynchFile = (synchFileSet.Tables["FileOperation"].Rows[0]["SourceDatabaseType"].ToString() == "Master");
                if (createOfflineDatabaseFromSynchFile && (! LocalDataProvider.Instance.Offline))
                {
                    // Only an empty database may be marked as an offline store; it then goes
                    // offline without synchronising, and the file is applied below as an offline
                    // update.
                    if (LocalDataProvider.Instance.IsDatabaseEmpty())
                    {
                        LocalDataProvider.Instance.MarkAsOfflineDatabase();
                        LocalDataProvider.Instance.GoOffline(false);
                        ShowConnectionMode();
                    }
                    else
                    {
                        MessageBox.Show("The current database is not an offline data store and already contains work items, so it cannot be converted to an offline data store." + Environment.NewLine + Environment.NewLine + "The synch file must be imported into a offline data store, so it cannot be imported into this database.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
                        return;
                    }
                }

                // A matching earlier record means the file was already imported or exported here;
                // the Import flag picks the wording of the warning.
                if (lastSynchSet.Tables["FileOperation"].Rows.Count > 0)
                {
                    DataRow lastSynchRow = lastSynchSet.Tables["FileOperation"].Rows[0];
                    string message = "This file was ";
                    if ((bool)lastSynchRow["Import"])
                        message += "imported to this database ";
                    else
                        message += "exported from this database ";

                    // The date uses the short date pattern "d"; the prompt defaults to Cancel.
                    message += "on " + ((DateTime) lastSynchRow["FileDateTime"]).ToString("d") + ". Applying it to this database again may cause information to be lost." + Environment.NewLine + Environment.NewLine + "Are you sure you want to import this file?";
                    DialogResult result = MessageBox.Show(this, message, "Bug Pad", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, Helpers.GetRightToLeftOptions(this));
                    if (result == DialogResult.Cancel)
                    {
                        synchFileSet.Dispose();
                        return;
                    }
                }

                try
                {
                    Cursor = Cursors.WaitCursor;
                    statusPanel.Text = "Synchronizing off-line data...";
                    // Offline, the file updates the local store; online, it updates the master,
                    // which is the only path that returns conflicts.
                    if (LocalDataProvider.Instance.Offline)
                        LocalDataProvider.Instance.UpdateSynchDatabase(synchFileSet);
                    else
                        conflicts = LocalDataProvider.Instance.UpdateMasterDatabase(synchFileSet);

                    // Recorded under the file's own ID and flagged with true, so importing the
                    // same file again raises the warning above.
                    LocalDataProvider.Instance.RecordFileOperation(operationIDToCheck, Guid.NewGuid(), true);
                    Preferences.Instance.LastImportSynchFileName = openFileDialog.FileName;
                    Preferences.Instance.SaveLocalPreferences();
                    // Only the folder tree is redisplayed; the work-item list keeps its old
                    // content until the next selection or refresh.
                    DisplayFolders();
                }
                finally
                {
                    statusPanel.Text = "";
                    Cursor = Cursors.Default;
                }

                SynchronizationCompleteMessage(conflicts);
            }
        }

        private void DisplayConflicts(IList conflicts)
        {
            ConflictsForm conflictsForm = new ConflictsForm();
            conflictsForm.ShowConflicts(conflicts);
        }

        private void SynchronizationCompleteMessage(IList conflicts)
        {
            string message = "Synchronization Complete.";
            MessageBoxIcon icon = MessageBoxIcon.Information;
            // A null list, as returned by the offline path, is treated the same as no conflicts.
            if (conflicts != null && conflicts.Count > 0)
            {
                message = "Synchronization completed with conflicts.";
                icon = MessageBoxIcon.Warning;
            }
            MessageBox.Show(this, message, "Bug Pad", MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
            if (conflicts != null && conflicts.Count > 0)
                DisplayConflicts(conflicts);
        }

        public void PrintList()
        {
            // Printing needs a selected folder or search folder; root nodes leave CurrentFolderRow
            // null.
            if (CurrentFolderRow != null)
            {
                PreparePrintPreviewDialog();
                using (ListViewPrinter listViewPrinter = new ListViewPrinter(bugListView))
                {
                    // The title comes from FolderName for plain folders and SearchFolderName for
                    // search folders.
                    if (CurrentFolderRow.Table.Columns.Contains("FolderName"))
                        listViewPrinter.TitleText = (string) CurrentFolderRow["FolderName"];
                    else if (IsSearchFolderRow(CurrentFolderRow))
                        listViewPrinter.TitleText = (string) CurrentFolderRow["SearchFolderName"];

                    // Page and printer settings come from the Page Setup dialog, or are the
                    // defaults before it has been used.
                    listViewPrinter.DefaultPageSettings = pageSetupDialog.PageSettings ?? new PageSettings();
                    listViewPrinter.PrinterSettings = pageSetupDialog.PrinterSettings ?? new PrinterSettings();
                    // The printer renders bugListView as currently shown, so the columns and order
                    // on screen are what gets printed.
                    printPreviewDialog.Document = listViewPrinter;
                    printPreviewDialog.ShowDialog(this);
                }
            }
            else
            {
                MessageBox.Show(this, "Select a folder or search folder to print.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
            }
        }

        /// <summary>
        /// Replaces the printPreviewDialog field with a new dialog before every preview, with the
        /// designer's settings but a 600 by 450 client size; the previous dialog is disposed.
        /// </summary>
        private void PreparePrintPreviewDialog()
        {
            Controls.Remove(printPreviewDialog);
            printPreviewDialog.Dispose();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BugPadMainForm));
            this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.ClientSize = new System.Drawing.Size(600, 450);
            this.printPreviewDialog.Enabled = true;
            this.printPreviewDialog.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog.Icon")));
            this.printPreviewDialog.Name = "printPreviewDialog";
            this.printPreviewDialog.Visible = false;
        }

        public void PrintSelectedItems()
        {
            // With no selection the user is told what to do and nothing is printed.
            if (bugListView.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "Select one or more work items in the list to print.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
                return;
            }

            using (RichTextBoxPrinter printer = new RichTextBoxPrinter())
            {
                PreparePrintPreviewDialog();
                WorkItemManager printWorkItemManager;
                // Each selected item is appended to one shared RichTextBoxPrinter through its own
                // WorkItemManager, which is disposed right after, so all items preview as one
                // document.
                foreach (ListViewItem item in bugListView.SelectedItems)
                {
                    printWorkItemManager = new WorkItemManager((BugPadDataSchema.WorkItemRow) item.Tag);
                    printWorkItemManager.PrintWorkItem(printer);
                    printWorkItemManager.Dispose();
                }

                printer.DefaultPageSettings = pageSetupDialog.PageSettings ?? new PageSettings();
                printer.PrinterSettings = pageSetupDialog.PrinterSettings ?? new PrinterSettings();
                printPreviewDialog.Document = printer;
                printPreviewDialog.ShowDialog(this);
            }
        }

		#endregion

		#region Properties

		/// <summary>
		/// The <seealso cref="BugPadMainForm"/> displayed.  Used so other child forms can talk to this one.
		/// </summary>
		public static BugPadMainForm MainForm
		{
			// Null until a BugPadMainForm constructor has finished.
			get{ return _mainForm; }
		}

		public BugPadDataSchema WorkItemDataSet
		{
			// Null while no folder node is selected.
			get{ return _workItemDataSet; }
		}

        public BugPadDataSchema FoldersDataSet
        {
            get { return _foldersDataSet; }
        }

		public DataSet Schema
		{
			get{ return _schema; }
		}

		#endregion

		#region User Interface code

		private ICondition CurrentCondition()
		{
            // The editor's current, possibly unsaved condition; null when the editor is empty.
            return (ICondition) conditionUI.Value;
		}

		private ICondition GetSearchFolderCriteria()
		{
			// A DBNull and an empty string both mean the search folder has no condition.
			if(_currentFolderRow.IsNull("SearchCriteria"))
				return null;
			
			string serializedCondition = (string) _currentFolderRow["SearchCriteria"];
			return BugPadMainForm.Deserialise(serializedCondition);
		}

		private static ICondition Deserialise(string conditionString)
		{
			// An empty string yields null, meaning no condition.
			if(conditionString.Length == 0)
				return null;

			XmlSerializer serializer = EnvalidateUIData.GetSerializer();
			System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new StringReader(conditionString));
			// The resolver is cleared so references inside the serialized XML are not fetched.
			reader.XmlResolver = null;
			return (ICondition) serializer.Deserialize(reader);
		}

		/// <summary>
		/// Walks up from the selected search folder to the topmost search folder, one with no
		/// ParentSearchFolderID, and returns that folder's stored condition; it returns null when
		/// the selection is not a search folder.
		/// </summary>
		private ICondition GetBaseSearchFolderCriteria()
		{
			//search up the tree to find the first criteria.
			TreeNode curNode = foldersTreeView.SelectedNode;
			DataRow curRow = (DataRow) curNode.Tag;
			if(! IsSearchFolderRow(curRow))
				return null;
			while(IsSearchFolderRow(curRow) && ! DBNull.Value.Equals(curRow["ParentSearchFolderID"]))
			{
				curNode = curNode.Parent;
				curRow = (DataRow) curNode.Tag;
			}
			string serializedCondition = (string) curRow["SearchCriteria"];
			return Deserialise(serializedCondition);
		}

        /// <summary>
        /// Applies the condition in the rulebuilder to the items in the list.
        /// </summary>
        private void ApplyConditionInMemory(WelveTec.Envalidate.ICondition condition)
        {
            // The condition is evaluated against each row as the "WorkItem" entity.
            ConditionFilter filter = new ConditionFilter(condition, "WorkItem");
            // Folder rows are copied into the work-item set before filtering, so folder data is
            // reachable from work-item rows during evaluation.
            _workItemDataSet.Folder.Merge(_foldersDataSet.Folder);

            IContext context = new Context();
            context.Entities.Add("Built-In Values", typeof(BuiltInValues));
            ICollection filteredList = null;
            try
            {
                // If the condition cannot be evaluated, the error is shown and _activeWorkItems is
                // left unfiltered.
                filteredList = filter.FilterCollection(_activeWorkItems, context);
            }
            catch (EnvalidateBaseException envalidateException)
            {
                HandleInvalidCriteria(envalidateException);
                return;
            }
            
            // The list is replaced in place because other methods hold no separate copy of it.
            _activeWorkItems.Clear();
            _activeWorkItems.AddRange(filteredList);
        }

		internal DataRow CurrentFolderRow
		{
			get {return _currentFolderRow; }
		}

		private BugPadDataSchema.WorkItemRow CurrentItemRow
		{
			get
			{
				// The first entry of SelectedItems, which follows list order rather than the order
				// of clicking.
				if(bugListView.SelectedItems.Count > 0)
					return (BugPadDataSchema.WorkItemRow) bugListView.SelectedItems[0].Tag;
				return null;
			}
		}

		public ImageList WorkItemImages
		{
			get{ return workItemImageList; }
		}
		#endregion
		
		#region Folders Tree

		private void CreateNewFolder()
		{
			// A node must be selected; the new folder gets a ParentID only when a plain folder is
			// selected, otherwise it is created top-level.
			if (foldersTreeView.SelectedNode != null)
			{
				BugPadDataSchema.FolderRow row = _foldersDataSet.Folder.NewFolderRow();
				// New folder IDs are generated on the client.
				row.FolderID = System.Guid.NewGuid();
				if (foldersTreeView.SelectedNode.Tag != null && ! IsSearchFolderRow(_currentFolderRow))
				{
					Guid selectedFolderID = (Guid) ((DataRow) foldersTreeView.SelectedNode.Tag)["FolderID"];
					row.ParentID = selectedFolderID;
				}

				row.FolderName = "New Folder";
				row.LastModified = DateTime.Now;
				_foldersDataSet.Folder.Rows.Add(row);
				// Saved at once so the folder exists in the store before renaming; the rename
				// saves again through AfterLabelEdit.
				SaveFolders();

				// The node is added under the selected plain folder, or under the Folders root for a
				// top-level folder, and label editing starts straight away.
				TreeNode newNode = DisplayFolder(row, row.IsParentIDNull() ? _rootFoldersNode : foldersTreeView.SelectedNode);
                newNode.EnsureVisible();
                newNode.BeginEdit();
			}
		}

		private void CreateNewSearchFolder()
		{
			// The new search folder is placed from _currentFolderRow: under a search folder
			// through ParentSearchFolderID, under a plain folder through ParentFolderID, and
			// top-level when a root or nothing is selected.
			BugPadDataSchema.SearchFolderRow row = _foldersDataSet.SearchFolder.NewSearchFolderRow();
			row.SearchFolderID = System.Guid.NewGuid();
			row.SearchFolderName = "New Folder";
			row.LastModified = DateTime.Now;
			
			if (_currentFolderRow != null)
			{
				if (IsSearchFolderRow(_currentFolderRow))
					row.ParentSearchFolderID = (Guid) _currentFolderRow["SearchFolderID"];
				else
					row.ParentFolderID = (Guid) _currentFolderRow["FolderID"];
			}
			
			_foldersDataSet.SearchFolder.Rows.Add(row);
			SaveSearchFolders();

			TreeNode parent = foldersTreeView.SelectedNode;
			// With nothing or the Folders root selected, the node goes under the Search Folders
			// root.
			if (parent == null || parent == _rootFoldersNode)
				parent = _rootSearchNode;

			TreeNode newNode = DisplaySearchFolder(row, parent);
            newNode.EnsureVisible();

            // Selecting the node fires AfterSelect, which loads the new folder's empty criteria
            // and rebuilds the list.
            foldersTreeView.SelectedNode = newNode;

            // Lets the selection change be processed before label editing starts.
            Application.DoEvents();
            newNode.BeginEdit();
		}
        #endregion

        #region Work item collection

        /// <summary>
        /// Prepares an unsaved work item in a structural copy of the current set and opens it in a
        /// details form; saving is left to that form.
        /// </summary>
        private void CreateNewWorkItem()
        {
            BugPadDataSchema.FolderRow folderRow = null;
            if(foldersTreeView.SelectedNode != null)
                folderRow = foldersTreeView.SelectedNode.Tag as BugPadDataSchema.FolderRow;

            BugPadDetailsForm detailsForm = new BugPadDetailsForm();
            // When no folder is loaded, an empty set with constraints off is created and the
            // active list cleared.
            if(_workItemDataSet == null)
            {
                _workItemDataSet = new BugPadDataSchema();
                _workItemDataSet.EnforceConstraints = false;
                _activeWorkItems.Clear();
            }
            // DataSet.Clone copies the schema without data, so the new row lives in its own table,
            // apart from the listed rows.
            detailsForm.WorkItemManager = new WorkItemManager((BugPadDataSchema) _workItemDataSet.Clone());
            BugPadDataSchema.WorkItemRow workItemRow = detailsForm.WorkItemManager.WorkItemTable.NewWorkItemRow();
            workItemRow.WorkItemID = System.Guid.NewGuid();
            // Only a plain folder gives the item a folder; otherwise FolderID is Guid.Empty.
            if (folderRow != null && folderRow.Table.Columns.Contains("FolderID"))
                workItemRow.FolderID = folderRow.FolderID;
            else
                workItemRow.FolderID = Guid.Empty;
            // The work item number comes from the provider's next ID.
            workItemRow.WorkItemNo = LocalDataProvider.Instance.GetNextID().ToString();
            workItemRow.Description = string.Empty;
            workItemRow.Version = string.Empty;
            workItemRow.Priority = 0;
            workItemRow.Estimate = 0;
            workItemRow.ElapsedTime = 0;
            workItemRow.PercentComplete = 0;
            workItemRow.CreatedDate = DateTime.Now;
            workItemRow.LastModified = DateTime.Now;

            detailsForm.WorkItemManager.WorkItemTable.Rows.Add(workItemRow);
            // Added at once so the folder summary includes it; PopulateListItem maps such rows
            // back to _workItemDataSet by ID when the list is rebuilt.
            _activeWorkItems.Add(workItemRow);
            ShowDetailsForm(detailsForm);
        }

		private void SaveFolders()
		{
            // GetChanges covers the whole set, so pending search-folder edits are passed to
            // SaveFolder as well; AcceptChanges is then applied to the Folder table only.
            DataSet changes = _foldersDataSet.GetChanges();
            if (changes != null)
            {
                LocalDataProvider.Instance.SaveFolder(changes);
                // After AcceptChanges, deleted rows are gone from the table, which is why Delete
                // calls both save methods in turn.
                _foldersDataSet.Folder.AcceptChanges();
            }
		}

		private void SaveSearchFolders()
		{
            DataSet changes = _foldersDataSet.GetChanges();
            if (changes != null)
            {
                LocalDataProvider.Instance.SaveSearchFolder(changes);
                // Only the SearchFolder table is accepted; folder changes stay pending for
                // SaveFolders.
                _foldersDataSet.SearchFolder.AcceptChanges();
            }
		}

		private void saveFilterButton_Click(object sender, EventArgs e)
		{
			// The list is rebuilt afterwards so it reflects the saved condition.
			SaveFilter();
			DisplayWorkItemList();
		}

		/// <summary>
		/// For a selected search folder, stores the editor's condition as serialized XML (DBNull
		/// when empty) and sets Owner from the checkbox: checked makes it public with a null Owner,
		/// unchecked gives it to the current user.
		/// </summary>
		private void SaveFilter()
		{
			bool saved = false;
			if (_currentFolderRow != null && IsSearchFolderRow(_currentFolderRow))
			{
                ICondition condition = (ICondition) conditionUI.Value;
				if (condition != null)
				{
					WelveTec.Utilities.XmlSerializer serializer = EnvalidateUIData.GetSerializer();
					string conditionString = serializer.SerializeToString(condition);
					_currentFolderRow["SearchCriteria"] = conditionString;
				}
				else
					_currentFolderRow["SearchCriteria"] = System.DBNull.Value;

				if (allUsersCheckBox.Checked)
                    _currentFolderRow["Owner"] = System.DBNull.Value;
				else
					_currentFolderRow["Owner"] = UserInfo.CurrentUser;

				SaveSearchFolders();
				saved = true;
			}

			if(! saved)
			{
                // Otherwise the condition is captured, a new search folder is created under the
                // current folder or root (selecting it clears the editor), the condition is shown
                // again, and the recursive call saves it into the new folder; the recursion goes
                // only one level.
                ICondition condition = (ICondition) conditionUI.Value;
				CreateNewSearchFolder();
                conditionUI.Display(condition);
				SaveFilter();
			}
		}


		private void DisplayWorkItemList()
		{
			// Columns are rebuilt from Preferences before any item is added, so the column count
			// matches each item's sub-items.
			InitialiseListView();
			bugListView.Items.Clear();
			try
			{
				// SQL and argument errors are shown in the summary label and the list stays empty;
				// the count and summary are not refreshed in that case.
				PopulateWorkItems();
			}
			catch(System.Data.Common.DbException exc)
			{
				summaryLabel.Text = exc.Message;
				return;
			}
			catch(System.ArgumentException argExc)
			{
				summaryLabel.Text = argExc.Message;
				return;
			}

			if(_activeWorkItems != null)
			{
				ListViewItem item;
				// PopulateListItem adds each new item to the list itself.
				foreach(DataRow row in _activeWorkItems)
				{
					item = new ListViewItem();
					PopulateListItem((BugPadDataSchema.WorkItemRow) row, item);
				}
                DisplayWorkItemCount();
			}
			else
                workItemsPanel.Text = "    ";

			DisplayFolderSummary();
		}

        private void DisplayWorkItemCount()
        {
            // E.g. 12 rows give "  12 Work Items.      "; the padding widens the auto-sized panel.
            workItemsPanel.Text = "  " + _activeWorkItems.Count + " Work Items.      ";
        }
		
		private void PopulateWorkItems()
		{
			PopulateWorkItems(foldersTreeView.SelectedNode);
		}

		/// <summary>
		/// Recursive method to execute all conditions up the hierarchy.
		/// </summary>
		/// <param name="node"></param>
		private void PopulateWorkItems(TreeNode node)
		{
			// Walks from the selected node toward the root. E.g. folder A holds search folder S1
			// (condition c1), which holds S2 (condition c2): selecting S2 recurses to S1, which
			// queries the store with c1 limited to A, then S2 narrows that result with c2 in
			// memory. If S2 has no condition it shows S1's result; if S1 has none, A's items are
			// loaded and only c2 applies.
			if(node == null)
				return;

			DataRow row = (DataRow) node.Tag;

			//If Node is a folder, take all of the items and call filter on the result
			//If is a search folder, we need to try to go down and find the nearest foldery thing, then go up the hierarchy executing the 
			//filter on the result as we come back up, but only if this folder (the one we're in) has a condition. If there's a condition, execute
			//the search if this one is the first one in the heirarchy and apply the cond in memory as we come back out of the recursion
			if (row != null)
			{
				if (IsSearchFolderRow(row))
				{
					// A search folder without a condition adds no filter, so the result is
					// whatever its parent yields.
					if(GetConditionToApply(row) == null)
					{
						//just drop down as you cant apply a condition here.
						PopulateWorkItems(node.Parent);
						return;
					}
					
					// The topmost search folder with a condition queries the store directly.
					if(row.IsNull("ParentSearchFolderID"))
					{
						//Then we're at the top of the search folders, so we can apply the cond and get the records from the DB
						ICondition condition = GetConditionToApply(row);
						PopulateWorkItems(condition);
						return;
					}

					//If we're here, then we can apply a condition, but there's still search folders above
					PopulateWorkItems(node.Parent);
					ICondition cond = GetConditionToApply(row);
					// When no folder or condition above gave a set (the walk reached the root),
					// this condition is the first one and queries the store itself.
					if(_workItemDataSet == null)
						PopulateWorkItems(cond);
					else
						ApplyConditionInMemory(cond);
					return;
				}

				//Its a folder.
				_workItemDataSet = LocalDataProvider.Instance.GetWorkItemsForFolder((Guid) row["FolderID"]);
				_activeWorkItems.Clear();
				_activeWorkItems.AddRange(_workItemDataSet.WorkItem.Rows);
			}
			else
			{
				// A root node has no folder, so the list is emptied.
				_workItemDataSet = null;
				_activeWorkItems.Clear();
			}
		}

		private ICondition GetConditionToApply(DataRow folderRow)
		{
			// The selected folder uses the editor's live condition, so Apply shows unsaved edits;
			// all other folders use their stored criteria.
			if(folderRow == _currentFolderRow)
				return CurrentCondition();
			if(folderRow.IsNull("SearchCriteria"))
				return null;
			string serializedCondition = (string) folderRow["SearchCriteria"];
			return BugPadMainForm.Deserialise(serializedCondition);
		}

		/// <summary>
		/// Populates the list with the items which correspond to <paramref name="condition"/>.
		/// </summary>
		/// <param name="condition"></param>
		private void PopulateWorkItems(ICondition condition)
		{
			try
			{
				// The query is limited to the nearest plain folder above the selected node, or
				// Guid.Empty when the search folders sit under the root.
				_workItemDataSet = LocalDataProvider.Instance.GetWorkItemsForSearchFolder(GetParentFolderID(), condition);
			}
			catch (System.Data.Common.DbException sqlException)
			{
                // On a SQL error the message is shown and the previous _workItemDataSet and active
                // list are kept.
                HandleInvalidCriteria(sqlException);
                return;
			}
			_activeWorkItems.Clear();
			_activeWorkItems.AddRange(_workItemDataSet.WorkItem.Rows);
		}

        private void HandleInvalidCriteria(Exception ex)
        {
            MessageBox.Show(this, "There is an error in the search criteria.\n\n" + ex.Message, "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
        }

		/// <summary>
		/// Climbs from the selected node past search folder rows to the first plain folder and
		/// returns its ID; reaching an untagged root node returns Guid.Empty.
		/// </summary>
		private Guid GetParentFolderID()
		{
			TreeNode tempNode = foldersTreeView.SelectedNode;
			DataRow folderRow = tempNode.Tag as DataRow;
			while (folderRow != null)
			{
				if (IsSearchFolderRow(folderRow))
				{
                    // Find the first search folder above this node, then use it's folder instead.
					tempNode = tempNode.Parent;
					folderRow = tempNode.Tag as DataRow;
				}
				else
				{
					return (Guid)folderRow["FolderID"];
				}
			}
            return Guid.Empty;
		}


		/// <summary>
		/// Recreates the columns owned by the list from the view column preferences.
		/// </summary>
		private void InitialiseListView()
		{
            // Columns are rebuilt in Preferences order; header text is the enum name split at
            // capitals, e.g. DueDate becomes "Due Date", which RecordViewColumns parses back by
            // removing the spaces.
            bugListView.Columns.Clear();

			int index = 0;
            foreach (ViewColumn viewColumn in Preferences.Instance.ViewColumns)
			{
				ColumnHeader header = new ColumnHeader();
                header.Text = Helpers.SplitPascalCaseString(viewColumn.ToString());
                // Widths are matched by position; a column without a stored width keeps the
                // default.
                if (Preferences.Instance.ColumnWidths.Count > index)
                    header.Width = (int)Preferences.Instance.ColumnWidths[index];
				header.TextAlign = HorizontalAlignment.Left;
                bugListView.Columns.Add(header);
                index++;
			}

			// View menu items from index 2 correspond to ViewColumn values by index minus 2, e.g.
			// editWorkItemID at index 2 is value 0 and editFolder at index 17 is value 15, so menu
			// order must follow the enum order.
			foreach (MenuItem menuItem in viewMenu.MenuItems)
			{
				if(menuItem.Index > 1)
				{
					ViewColumn viewColumn = (ViewColumn) (menuItem.Index - 2);
					menuItem.Checked = Preferences.Instance.ViewColumns.Contains(viewColumn);
				}
			}
		}

		/// <summary>
		/// Saves all of the column settings and ordering to the data store.
		/// </summary>
		private void RecordViewColumns()
		{
            // Window geometry is saved only when not minimized, since the minimized location and
            // size are not the ones to restore.
            if (WindowState != FormWindowState.Minimized)
            {
                Preferences.Instance.MainScreenLocation = Location;
                Preferences.Instance.MainScreenSize = Size;
                Preferences.Instance.SummaryHeight = summaryPanel.Height;
                Preferences.Instance.ConditionHeight = topPanel.Height;
                Preferences.Instance.TreeViewWidth = foldersTreeView.Width;
            }
			Preferences.Instance.ViewColumns.Clear();
			Preferences.Instance.ColumnWidths.Clear();
			// Columns are saved in display order: for each position i the header whose native
			// display index equals i is found. E.g. columns created as DueDate, WorkItem and then
			// dragged so WorkItem is first save as [WorkItem, DueDate] with their widths.
			for (int i = 0; i < bugListView.Columns.Count; i++)
			{
				// Need to do this in order, since there is not currently a 
				// way to map columns to the view menu - this is a work-around.
				// Search for the column that IS index "i"
				foreach (ColumnHeader header in bugListView.Columns)
				{
					if (GetColumnIndex(header) == i)
					{
						// Header text must be a ViewColumn name once spaces are removed, otherwise
						// Enum.Parse throws.
						ViewColumn viewColumn = (ViewColumn)Enum.Parse(typeof(ViewColumn), header.Text.Replace(" ", ""));
						Preferences.Instance.ViewColumns.Add(viewColumn);
						Preferences.Instance.ColumnWidths.Add(header.Width);
						break;
					}
				}
			}
			// Persists the recorded column list and widths to local preferences.
			Preferences.Instance.SaveLocalPreferences();
		}

        /// <summary>
        /// Asks the native list control for the column's display position (see the existing
        /// comments for the message used); returns -1 on failure, and such a column matches no
        /// position in RecordViewColumns so it is not saved.
        /// </summary>
        private int GetColumnIndex(ColumnHeader columnHeader)
        {
            UnsafeNativeMethods.LV_COLUMN lvcol;
            
            lvcol = new UnsafeNativeMethods.LV_COLUMN();
            lvcol.mask = 0x20; // LVCF_ORDER
            bool success = UnsafeNativeMethods.SendMessage(bugListView.Handle, 0x105F, new IntPtr(columnHeader.Index), ref lvcol); // LVM_GETCOLUMNW
            if (success)
                return lvcol.iOrder;
            return -1;
        }

        /// <summary>
		/// Manages list items which represent work items.
		/// </summary>
		/// <param name="workItemRow"></param>
		/// <param name="item"></param>
		public void PopulateListItem(BugPadDataSchema.WorkItemRow workItemRow, ListViewItem item)
		{
			// Rows detached from their table are skipped, so no list item is created for them.
			if (workItemRow.RowState == DataRowState.Detached)
				return;

            // Sub-items are cleared so an item already in the list can be rebuilt in place.
            item.SubItems.Clear();

            // The first preference column supplies the item's own text, and the rest become
            // sub-items in the same order.
            if (Preferences.Instance.ViewColumns.Count > 0)
                item.Text = GetColumnText(workItemRow, (ViewColumn)Preferences.Instance.ViewColumns[0]);
			
			// The text above comes from the row passed in, such as one edited in a details form;
			// the Tag and icon use the row with the same ID in _workItemDataSet.
			if (workItemRow.Table != _workItemDataSet.WorkItem)
				workItemRow = _workItemDataSet.WorkItem.FindByWorkItemID(workItemRow.WorkItemID);

			item.Tag = workItemRow;
			item.ImageIndex = GetListItemIconIndex(workItemRow);

            for(int i = 1; i < Preferences.Instance.ViewColumns.Count; i++)
                item.SubItems.Add(GetColumnText(workItemRow, (ViewColumn)Preferences.Instance.ViewColumns[i]));
			
			// Items already in the list are not added twice, so calling this again refreshes an
			// existing item.
			if(! bugListView.Items.Contains(item))
				bugListView.Items.Add(item);
		}

        /// <summary>
        /// Returns display text for one column, or an empty string when the value is null. Lookup
        /// IDs resolve through LookupManager and dates use the short date pattern.
        /// </summary>
        private string GetColumnText(BugPadDataSchema.WorkItemRow workItemRow, ViewColumn column)
        {
            string value = string.Empty;
            switch (column)
            {
                case ViewColumn.WorkItem:
                    value = workItemRow.WorkItemNo; break;
                case ViewColumn.AssignedTo:
                    if (!workItemRow.IsAssignedToIDNull())
                        value = LookupManager.GetLookupValue(workItemRow.AssignedToID, "WorkItemAssignedTo");
                    break;
                case ViewColumn.Description:
                    value = workItemRow.Description; break;
                case ViewColumn.Priority:
                    if (!workItemRow.IsPriorityNull())
                        value = workItemRow.Priority.ToString(); break;
                case ViewColumn.Type:
                    if (!workItemRow.IsTypeIDNull())
                        value = LookupManager.GetLookupValue(workItemRow.TypeID, "WorkItemType"); break;
                case ViewColumn.Status:
                    if (!workItemRow.IsStatusIDNull())
                        value = LookupManager.GetLookupValue(workItemRow.StatusID, "WorkItemStatus"); break;
                case ViewColumn.Severity:
                    if (!workItemRow.IsSeverityIDNull())
                        value = LookupManager.GetLookupValue(workItemRow.SeverityID, "WorkItemSeverity"); break;
                case ViewColumn.Version:
                    value = workItemRow.Version; break;
                case ViewColumn.Created:
                    value = workItemRow.CreatedDate.ToString("d"); break;
                case ViewColumn.Updated:
                    value = workItemRow.LastModified.ToString("d"); break;
                case ViewColumn.DueDate:
                    if (!workItemRow.IsDueDateNull())
                        value = workItemRow.DueDate.ToString("d");
                    break;
                case ViewColumn.Estimate:
                    if (!workItemRow.IsEstimateNull())
                        value = workItemRow.Estimate.ToString(); break;
                case ViewColumn.Elapsed:
                    if (!workItemRow.IsElapsedTimeNull())
                        value = workItemRow.ElapsedTime.ToString(); break;
                case ViewColumn.Complete:
                    // Shown rounded to a whole number and left blank when it rounds to zero; e.g.
                    // 0.4 gives "", 66.6 gives "67%".
                    if (!workItemRow.IsPercentCompleteNull() && Math.Round(workItemRow.PercentComplete, 0) > 0)
                        value = Math.Round(workItemRow.PercentComplete, 0).ToString() + "%";
                    break;
                case ViewColumn.Remaining:
                    if (!workItemRow.IsEstimateNull() && !workItemRow.IsElapsedTimeNull())
                    {
                        // May be negative; e.g. Estimate 120 and ElapsedTime 150 give "-30".
                        int remainingMinutes = workItemRow.Estimate - workItemRow.ElapsedTime;
                        value = remainingMinutes.ToString();
                    }
                    break;
                case ViewColumn.Folder:
                // Linear scan of the folder table; items with Guid.Empty or an unknown folder ID
                // show an empty cell.
                foreach (BugPadDataSchema.FolderRow folderRow in _foldersDataSet.Folder)
				{
                    if (folderRow.FolderID.Equals(workItemRow.FolderID))
                        value = folderRow.FolderName;
				}
                    break;
            }
            return value;
        }

		internal int GetListItemIconIndex(BugPadDataSchema.WorkItemRow workItemRow)
		{
			// A stored ImageIndex of 50 or less is used as is; a null or larger value falls back
			// to the icon rules in Preferences, checked in order, with the first matching rule's
			// image used.
			if(workItemRow.IsNull("ImageIndex") || workItemRow.ImageIndex > 50)
			{
				IList workItemIcons = Preferences.Instance.WorkItemIcons;
				foreach(WorkItemIcon workItemIcon in workItemIcons)
				{
					IContext context = new Context();
					context.Entities.Add("WorkItem", workItemRow);
					context.Entities.Add("Built-In Values", typeof(BuiltInValues));
					// New rows, still in the Added state, never match a rule and get the default
					// icon colour.
					if(workItemRow.RowState != DataRowState.Added && workItemIcon.Condition != null && workItemIcon.Condition.Evaluate(context))
						return workItemIcon.ImageIndex;
				}
                // Used when no rule matches.
                return Preferences.Instance.DefaultIconColor;
			}

			return workItemRow.ImageIndex;
		}

		private void bugListView_ColumnReordered(object sender, ColumnReorderedEventArgs e)
		{
			// Rebuilds the list after a column has been dragged to a new position, once the list has
			// taken the new order (Mono reorders after this event, so clearing the columns now fails).
			BeginInvoke((MethodInvoker) delegate { RecordViewColumns(); DisplayWorkItemList(); });
		}

		private void bugListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Ctrl- or Shift-click appends a column to a multi-column sort and keeps the current
			// direction. E.g. clicking Status sorts ascending, clicking Status again descending,
			// then Ctrl-clicking Type sorts by Status and then Type.
			if(((Control.ModifierKeys & Keys.Control) == Keys.Control) || ((Control.ModifierKeys & Keys.Shift) == Keys.Shift))
			{
				if(_sortColumns == null)
					_sortColumns = new ArrayList();
				_sortColumns.Add(e.Column);
			}
			else
			{
				// Only re-clicking the same single sort column flips the direction; any other
				// plain click starts ascending.
				if(_sortColumns != null && _sortColumns.Count == 1 && (int) _sortColumns[0] == e.Column)
				{
					_sortAscending = ! _sortAscending;
				}
				else
				{
					_sortAscending = true;
				}
				_sortColumns = new ArrayList();
				_sortColumns.Add(e.Column);
			}
			// A new comparer is installed on every click so it picks up the current column list
			// and direction.
			bugListView.ListViewItemSorter = new ListViewItemComparer(_sortColumns, _sortAscending);
			bugListView.Sort();
		}

		private Guid GetSelectedWorkItemID()
		{
			if(bugListView.SelectedItems.Count > 0)
				return ((BugPadDataSchema.WorkItemRow)bugListView.SelectedItems[0].Tag).WorkItemID;
			// Guid.Empty signals that no item is selected.
			return Guid.Empty;
		}

		public ListViewItem GetItemByWorkItemID(Guid workItemID)
		{
			foreach(ListViewItem listItem in bugListView.Items)
			{
				if(workItemID.Equals(((BugPadDataSchema.WorkItemRow) listItem.Tag).WorkItemID))
					return listItem;
			}
			// Null when the work item is not in the current list.
			return null;
		}

		public string GetFolderNameByFolderID(Guid folderID)
		{
			foreach(BugPadDataSchema.FolderRow folderRow in _foldersDataSet.Folder)
			{
				if(folderID.Equals(folderRow.FolderID))
					return folderRow.FolderName;
			}
			// An empty string when the ID is not a loaded plain folder.
			return "";
		}

		private void applyFilterButton_Click(object sender, EventArgs e)
		{
			// Rebuilding reads the editor's condition for the selected search folder through
			// GetConditionToApply, so an edited condition takes effect without saving.
			DisplayWorkItemList();
		}

		private void bugListView_SelectedIndexChanged(object sender, EventArgs e)
		{
            // Selected items get their own totals and details; with nothing selected the whole
            // folder's totals return.
            if (bugListView.SelectedItems.Count > 0)
                DisplayWorkItemSummary();
            else
                DisplayFolderSummary();
		}
        
        /// <summary>
		/// Displays summary information on the selected list item.
		/// </summary>
		private void DisplayWorkItemSummary()
		{
			// Totals are summed over all selected items, while the detail lines describe only the
			// first selected item.
			int estimate = 0;
			int elapsedTime = 0;

            foreach (ListViewItem item in bugListView.SelectedItems)
			{
                BugPadDataSchema.WorkItemRow workItemRow = (BugPadDataSchema.WorkItemRow) item.Tag;
                if (!workItemRow.IsEstimateNull())
                    estimate += workItemRow.Estimate;
                if (!workItemRow.IsElapsedTimeNull())
                    elapsedTime += workItemRow.ElapsedTime;
			}

            SetSummaryText(estimate, elapsedTime);

            BugPadDataSchema.WorkItemRow row = CurrentItemRow;
            detailedSummaryLabel.Text = string.Empty;
            detailedSummary2Label.Text = string.Empty;
            
            if (row != null)
			{
                // The first label carries Description, Type, Assigned To and Priority; the second
                // carries Status, Severity and Due Date.
                detailedSummaryLabel.Text = row.Description + Environment.NewLine;
                detailedSummaryLabel.Text += "Type: ";
                if (! row.IsTypeIDNull())
                    detailedSummaryLabel.Text += LookupManager.GetLookupValue(row.TypeID, "WorkItemType");
                detailedSummaryLabel.Text += Environment.NewLine;

                detailedSummary2Label.Text += "Status: ";
                if (!row.IsStatusIDNull())
                    detailedSummary2Label.Text += LookupManager.GetLookupValue(row.StatusID, "WorkItemStatus");
                detailedSummary2Label.Text += Environment.NewLine;

                detailedSummaryLabel.Text += "Assigned To: ";
                if (!row.IsAssignedToIDNull())
                    detailedSummaryLabel.Text += LookupManager.GetLookupValue(row.AssignedToID, "WorkItemAssignedTo");
                detailedSummaryLabel.Text += Environment.NewLine;

                detailedSummary2Label.Text += "Severity: ";
                if (!row.IsSeverityIDNull())
                    detailedSummary2Label.Text += LookupManager.GetLookupValue(row.SeverityID, "WorkItemSeverity");
                detailedSummary2Label.Text += Environment.NewLine;

                detailedSummaryLabel.Text += "Priority: " + (row.IsPriorityNull() ? string.Empty : row.Priority.ToString());
                detailedSummary2Label.Text += "Due Date: " + (row.IsDueDateNull() ? string.Empty : row.DueDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern));
			}
		}
        
        private void SetSummaryText(int estimate, int elapsedTime)
        {
            // E.g. estimate 200 and elapsed 50 give remaining 150 and 25 percent; an estimate of 0
            // leaves 0 percent so there is no division by zero. Elapsed above the estimate gives a
            // negative remaining time and more than 100 percent.
            int remainingTime = estimate - elapsedTime;
            decimal percentComplete = 0;
            if (estimate != 0)
                percentComplete = (Convert.ToDecimal(elapsedTime) / Convert.ToDecimal(estimate)) * 100;

            summaryLabel.Text = "Estimate: " + estimate.ToString() + Environment.NewLine +
                "Elapsed: " + elapsedTime.ToString() + Environment.NewLine +
                "Remaining: " + remainingTime.ToString() + Environment.NewLine +
                "Percent Complete: " + Math.Round(percentComplete, 2).ToString() + Environment.NewLine;
        }

		private void editColumnSelect_Click(object sender, EventArgs e)
		{
			// The on-screen layout is recorded first so the preference lists match the current
			// columns before one is added or removed.
			RecordViewColumns();
			MenuItem senderItem = (MenuItem)sender;
			senderItem.Checked = ! senderItem.Checked;
			// Same menu-index-to-enum mapping as InitialiseListView.
			ViewColumn viewColumn = (ViewColumn) (senderItem.Index - 2);
			if(senderItem.Checked)
			{
				// A newly shown column is appended at the right end with width 60.
				Preferences.Instance.ViewColumns.Add(viewColumn);
				Preferences.Instance.ColumnWidths.Add(60);
			}
			else
			{
				// The position is read before removal so the width at the same position can be
				// dropped, keeping the two preference lists aligned.
				int viewIndex = Preferences.Instance.ViewColumns.IndexOf(viewColumn);
				Preferences.Instance.ViewColumns.Remove(viewColumn);
				Preferences.Instance.ColumnWidths.RemoveAt(viewIndex);
			}
			// Rebuilds the columns and then records again to persist the change.
			DisplayWorkItemList();
			RecordViewColumns();
		}
		#endregion

		#region Drag and Drop

		private void bugListView_ItemDrag(object sender, ItemDragEventArgs e)
		{
            // Only users with WorkItemEdit may start dragging work items.
            if (!UserInfo.CheckPermission(PermissionType.WorkItemEdit))
				return;

            ListViewItem itemUnderCursor = e.Item as ListViewItem;
            // Dragging an unselected item when nothing is selected selects it, so the drag carries
            // that item.
            if (bugListView.SelectedItems.Count == 0 && itemUnderCursor != null)
                itemUnderCursor.Selected = true;

            if (bugListView.SelectedItems.Count > 0)
            {
                DataRow[] rows = new DataRow[bugListView.SelectedItems.Count];
                int i = 0;
                foreach (ListViewItem item in bugListView.SelectedItems)
                {
                    rows[i] = (DataRow)item.Tag;
                    i++;
                }
                // The payload is a DataRow array, which FolderDrag does not recognise, so the drop
                // target treats it as a work item move.
                bugListView.DoDragDrop(rows, DragDropEffects.Move);
            }
		}

		private void foldersTreeView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeNode selectedItem = e.Item as TreeNode;
			// Root nodes carry no row and cannot be dragged.
			if (selectedItem == null)
				return;
			DataRow row = selectedItem.Tag as DataRow;
			if (row == null)
				return;

            // The payload is the single folder or search folder row itself.
            foldersTreeView.DoDragDrop(row, DragDropEffects.Move);
		}

		private void foldersTreeView_DragOver(object sender, DragEventArgs e)
		{
            // Drag coordinates are in screen space and must be converted before hit-testing the
            // tree.
            Point pPoint = foldersTreeView.PointToClient(new Point(e.X, e.Y));
            TreeNode nodeOver = this.foldersTreeView.GetNodeAt(pPoint.X, pPoint.Y);

			if (FolderDrag(e))
			{
				e.Effect = DragDropEffects.None;
				
				// Folder moves are refused while offline or over empty space.
				if (nodeOver == null || LocalDataProvider.Instance.Offline)
					return;

				DataRow newRow = GetFolderData(e);
				DataRow parentRow = nodeOver.Tag as DataRow;
				if(parentRow == null)
				{
					if(IsSearchFolderRow(newRow))
					{
						// Root nodes are told apart by their text: search folders may drop only on
						// "Search Folders", plain folders only on "Folders".
						if(nodeOver.Text == "Search Folders")
							e.Effect = DragDropEffects.Move;
					}
					else
					{
						if(nodeOver.Text == "Folders")
							e.Effect = DragDropEffects.Move;
					}
				}
				else
				{
                    if (IsSearchFolderRow(newRow))
                    {
                        // Moving a public search folder needs PublicSearchFolderEdit.
                        if (!UserInfo.CheckPermission(PermissionType.PublicSearchFolderEdit) && newRow.IsNull("Owner"))
                            return;

                        if (! IsSearchFolderRow(parentRow))
					    {
                            // A search folder may move under any plain folder.
                            e.Effect = DragDropEffects.Move;
					    }
					    else
					    {
						    //Search up the tree to make sure were not dragging into ourselves
						    TreeNode tempNode = nodeOver;
						    // Walks up from the target and refuses the drop if the dragged search
						    // folder is the target or one of its ancestors, which would make it
						    // its own descendant; plain folders above the search folders are passed.
						    while(tempNode != null)
						    {
							    DataRow tempParentRow = tempNode.Tag as DataRow;
							    if(tempParentRow != null && IsSearchFolderRow(tempParentRow) && (Guid) tempParentRow["SearchFolderID"] == (Guid) newRow["SearchFolderID"])
								    return; //If we think that dropping into it fails, don't display as movable.
							    tempNode = tempNode.Parent;
						    }
						    
                            // A public target accepts any search folder; a private target accepts
                            // only private ones.
                            if (parentRow.IsNull("Owner") || (!newRow.IsNull("Owner")))
						    {
							    e.Effect = DragDropEffects.Move;
						    }
					    }
                    }
                    else
                    {
                        // Moving a plain folder needs FolderEdit, and it may only go under another
                        // plain folder.
                        if(! UserInfo.CheckPermission(PermissionType.FolderEdit))
                            return;

                        if(! IsSearchFolderRow(parentRow))
					    {
                            // Search up the tree to make sure we're not dragging into ourselves.
						    TreeNode tempNode = nodeOver;
						    // Refuses a target that is the dragged folder itself or one of its
						    // descendants.
						    while(tempNode != null)
						    {
							    DataRow tempParentRow = tempNode.Tag as DataRow;
							    if(tempParentRow != null && (Guid) tempParentRow["FolderID"] == (Guid) newRow["FolderID"])
								    return; //If we think that dropping into it fails, don't display as movable.
							    tempNode = tempNode.Parent;
						    }
                            e.Effect = DragDropEffects.Move;
                        }
                    }
				}
			}
			else
			{
				// A work item drop needs WorkItemEdit and a tagged plain folder other than the one
				// already selected.
				if(! UserInfo.CheckPermission(PermissionType.WorkItemEdit) || nodeOver == null || nodeOver == foldersTreeView.SelectedNode || nodeOver.Tag == null || IsSearchFolderRow((DataRow) nodeOver.Tag))
				{
					e.Effect = DragDropEffects.None;
					return;
				}
				
				e.Effect = DragDropEffects.Move;
			}			

		}

		/// <summary>
		/// Any single DataRow payload counts as a folder drag.
		/// </summary>
		private bool FolderDrag(DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(DataRow)))
				return true;
			if(e.Data.GetDataPresent(typeof(BugPadDataSchema.FolderRow)))
				return true;
			if(e.Data.GetDataPresent(typeof(BugPadDataSchema.SearchFolderRow)))
				return true;
			return false;
		}

		private DataRow GetFolderData(DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(DataRow)))
				return (DataRow) e.Data.GetData(typeof(DataRow));
			if(e.Data.GetDataPresent(typeof(BugPadDataSchema.FolderRow)))
				return (DataRow) e.Data.GetData(typeof(BugPadDataSchema.FolderRow));
			if(e.Data.GetDataPresent(typeof(BugPadDataSchema.SearchFolderRow)))
				return (DataRow) e.Data.GetData(typeof(BugPadDataSchema.SearchFolderRow));
			return null;
		}

        /// <summary>
        /// Only the SearchFolder table has a SearchFolderID column; the row must not be null.
        /// </summary>
        private bool IsSearchFolderRow(DataRow row)
        {
            return row.Table.Columns.Contains("SearchFolderID");
        }

		private void foldersTreeView_DragDrop(object sender, DragEventArgs e)
		{
            Point pPoint = foldersTreeView.PointToClient(new Point(e.X, e.Y));
            TreeNode targetNode = this.foldersTreeView.GetNodeAt(pPoint.X, pPoint.Y);

			// Dropping on empty space does nothing.
			if (targetNode == null)
				return;

			if (FolderDrag(e))
			{
				DataRow theFolder = GetFolderData(e);
				DataRow parentRow = targetNode.Tag as DataRow;
				if (IsSearchFolderRow(theFolder))
				{
					// Both parent columns are cleared first, then only the one matching the
					// target's kind is set; dropping on a root leaves the folder top-level.
					theFolder["ParentSearchFolderID"] = System.DBNull.Value;
					theFolder["ParentFolderID"] = System.DBNull.Value;
					if (parentRow != null)
					{
						if(IsSearchFolderRow(parentRow))
							theFolder["ParentSearchFolderID"] = parentRow["SearchFolderID"];
						else
							theFolder["ParentFolderID"] = parentRow["FolderID"];
					}

					SaveSearchFolders();
				}
				else
				{
					// A plain folder dropped on the Folders root becomes top-level.
					if (parentRow == null)
						theFolder["ParentID"] = System.DBNull.Value;
					else
						theFolder["ParentID"] = parentRow["FolderID"];
					SaveFolders();
				}
				
				// Move node in the tree.
                TreeNode nodeToMove = FindNode(theFolder);
				nodeToMove.Remove();
				targetNode.Nodes.Add(nodeToMove);
				targetNode.ExpandAll();
			}
			else
			{
                // Drops on the selected folder, root nodes or search folders are ignored.
                if (targetNode != foldersTreeView.SelectedNode && targetNode.Tag != null)
                {
                    if (IsSearchFolderRow((DataRow)targetNode.Tag))
                        return;

                    if (! UserInfo.CheckPermissionWithMessage(PermissionType.WorkItemEdit, this))
                        return;

                    // The array comes from bugListView_ItemDrag; each row is moved to the target
                    // folder and stamped with the server time.
                    DataRow[] rows = e.Data.GetData(typeof(DataRow[])) as DataRow[];
                    foreach (DataRow row in rows)
                    {
                        DataRow parentRow = targetNode.Tag as DataRow;
                        if (row != null)
                        {
                            row["FolderID"] = parentRow["FolderID"];
                            row["LastModified"] = LocalDataProvider.Instance.GetServerDateTime();
                        }
                    }
                    // Changes from the whole work item set are saved together, then the list is
                    // rebuilt so moved items disappear from the current folder.
                    LocalDataProvider.Instance.SaveWorkItem(_workItemDataSet.GetChanges());
                    DisplayWorkItemList();
                }
			}
		}

		private void foldersTreeView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			e.UseDefaultCursors = true;
		}

		/// <summary>
		/// Searches both root branches and returns the first node whose Tag is the same row object,
		/// or null.
		/// </summary>
		private TreeNode FindNode(DataRow tag)
		{
			TreeNode foundNode = null;
			foreach (TreeNode node in foldersTreeView.Nodes)
			{
				foundNode = FindNode(tag, node);
				if (foundNode != null)
					break;
			}
			return foundNode;
		}

		private TreeNode FindNode(DataRow tag, TreeNode node)
		{
			// Tags are compared by reference, not by ID.
			if (node.Tag == tag)
				return node;

			foreach (TreeNode childNode in node.Nodes)
			{
				TreeNode foundNode = FindNode(tag, childNode);
				if (foundNode != null)
					return foundNode;
			}
			return null;
		}
		#endregion

		#region Work item editing

        /// <summary>
        /// Displays a <seealso cref="BugPadDetailsForm"/> form for the selected work item.  Repopulates the list view.
        /// </summary>
		private void bugListView_DoubleClick(object sender, EventArgs e)
		{
            EditCurrentWorkItem();
		}

        private void bugListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                EditCurrentWorkItem();
        }

        private void EditCurrentWorkItem()
        {
            // Enter and double-click both open the first selected item; with no selection nothing
            // happens.
            if (bugListView.SelectedItems.Count == 0)
				return;
            ListViewItem item = bugListView.SelectedItems[0];
            BugPadDataSchema.WorkItemRow row = (BugPadDataSchema.WorkItemRow)item.Tag;
            ShowDetailsForm(row);
        }

        internal void ShowDetailsForm(BugPadDataSchema.WorkItemRow workItemRow)
        {
            // First, check if there's already a form open for this item.
            foreach (BugPadDetailsForm bugPadDetailsForm in _openDetailForms)
            {
                if (bugPadDetailsForm.Visible && bugPadDetailsForm.WorkItemManager.WorkItemRow.WorkItemID == workItemRow.WorkItemID)
                {
                    bugPadDetailsForm.BringToFront();
                    return;
                }
            }
            
            BugPadDetailsForm detailsForm = new BugPadDetailsForm();
            detailsForm.WorkItemManager = new WorkItemManager(workItemRow);
            ShowDetailsForm(detailsForm);
        }

		internal void ShowDetailsForm(BugPadDetailsForm detailsForm)
		{
            // The form is tracked before it is shown modelessly so later opens can find it.
            _openDetailForms.Add(detailsForm);
            detailsForm.Show();
		}

        internal void DetailsFormClosed(Form form)
        {
            // Removes the form so it is no longer matched or held in _openDetailForms.
            _openDetailForms.Remove(form);
        }

		internal void WorkItemSaved()
		{
			// In a search folder an edited item may now match or fail the criteria, so the whole
			// list is rebuilt; in a plain folder only the summary and count are refreshed here.
			if(_currentFolderRow != null && IsSearchFolderRow(_currentFolderRow))
				DisplayWorkItemList();
			else
			{
                // A row whose deletion was saved has left the set and can no longer be read.
                for (int i = _activeWorkItems.Count - 1; i >= 0; i--)
                    if (((DataRow)_activeWorkItems[i]).RowState == DataRowState.Detached)
                        _activeWorkItems.RemoveAt(i);
                // The selection's summary, or the folder's when nothing is selected.
                bugListView_SelectedIndexChanged(bugListView, EventArgs.Empty);
                DisplayWorkItemCount();
            }
		}
        #endregion

        #region Export Data

        /// <summary>
        /// The extension is added and an existing file is overwritten only after confirmation.
        /// </summary>
        private void ExportListToCsv()
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.CheckPathExists = true;
            fileDialog.OverwritePrompt = true;
            fileDialog.Filter = "CSV Files (*.csv)|*.csv";
            fileDialog.AddExtension = true;
            if (fileDialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    ExportListToCsv(fileDialog.FileName);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Writes the header texts joined by ", " and then each item's cells the same way, in the
        /// column collection order, as UTF-8. E.g. columns Work Item and Status give the header
        /// line "Work Item, Status". A cell holding a comma, quote or line break is put in quotes
        /// with its quotes doubled, so "Crash, then hang" stays one cell.
        /// </summary>
        private void ExportListToCsv(string fileName)
        {
            using(StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                int columnCount = 0;
                foreach (ColumnHeader header in bugListView.Columns)
                {
                    sw.Write(header.Text);
                    columnCount++;
                    if (columnCount < bugListView.Columns.Count)
                        sw.Write(", ");
                }
                sw.WriteLine();

                foreach (ListViewItem item in bugListView.Items)
                {
                    for (int i = 0; i < item.SubItems.Count; i++)
                    {
                        string text = item.SubItems[i].Text;
                        sw.Write(text.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"");
                        if (i < item.SubItems.Count - 1)
                            sw.Write(", ");
                    }
                    sw.WriteLine();
                }
                sw.Flush();
            }
        }

        /// <summary>
        /// Builds the same rich text used for printing from the selected items and writes its Rtf
        /// string to the chosen file; with no selection an empty document is written.
        /// </summary>
        private void SaveAsRtf()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.OverwritePrompt = true;
            dialog.Filter = "Rtf Files (*.rtf)|*.rtf";
            dialog.AddExtension = true;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                using (RichTextBoxPrinter printer = new RichTextBoxPrinter())
                {
                    try
                    {
                        Cursor = Cursors.WaitCursor;
                        WorkItemManager printWorkItemManager;
                        foreach (ListViewItem item in bugListView.SelectedItems)
                        {
                            printWorkItemManager = new WorkItemManager((BugPadDataSchema.WorkItemRow)item.Tag);
                            printWorkItemManager.PrintWorkItem(printer);
                            printWorkItemManager.Dispose();
                        }
                        using (StreamWriter sw = new StreamWriter(dialog.FileName, false))
                        {
                            sw.Write(printer.RichTextBox.Rtf);
                            sw.Flush();
                        }
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }
                }
            }
        }
        #endregion

        #region Work item collection

        /// <summary>
        /// Delete work item(s) or folder(s) belonging to the focused control.
        /// </summary>
        private void Delete()
		{
			// Deletes from whichever control has focus; if neither has focus nothing happens.
			if(bugListView.Focused)
			{
				if(bugListView.SelectedItems.Count > 0)
				{
                    if (!UserInfo.CheckPermissionWithMessage(PermissionType.WorkItemDelete, this))
						return;
					string pluralSuffix = "";
					// Adds "s" to the prompt when more than one item is selected.
					if(bugListView.SelectedItems.Count > 1)
						pluralSuffix = "s";

					if(MessageBox.Show(this, "Are you sure you want to permanently delete the selected work item" + pluralSuffix + "?", "Bug Pad", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this)) == DialogResult.OK)
					{
						foreach (ListViewItem item in bugListView.SelectedItems)
						{
							// Each item is deleted and saved through its own WorkItemManager,
							// which is then disposed.
							WorkItemManager workItemManager = new WorkItemManager((BugPadDataSchema.WorkItemRow)item.Tag);
							workItemManager.DeleteWorkItem();
                            workItemManager.SaveWorkItem();
                            workItemManager.Dispose();
						}
					}
					// The list is rebuilt even when the user cancels.
					DisplayWorkItemList();
				}
			}
			else if (foldersTreeView.Focused && _currentFolderRow != null)
			{
				// Deleting a public search folder needs PublicSearchFolderDelete; plain folders
				// and private search folders need FolderDelete.
				if (IsSearchFolderRow(_currentFolderRow) && System.DBNull.Value.Equals(_currentFolderRow["Owner"]))
				{
                    if (!UserInfo.CheckPermissionWithMessage(PermissionType.PublicSearchFolderDelete, this))
						return;
				}
                else if (! UserInfo.CheckPermissionWithMessage(PermissionType.FolderDelete, this))
					return;

				if (! IsSearchFolderRow(_currentFolderRow))
				{
					// A plain folder must have no sub-folders, attached search folders or work
					// items.
					if (! CurrentFolderIsEmpty())
					{
						//Cant delete folders which aren't empty.
						MessageBox.Show(this, "This folder cannot be deleted because it is not empty.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
						return;
					}
				}
				else
				{
					// A search folder may be deleted only when no other search folder is nested
					// inside it.
					if (! CurrentSearchFolderIsEmpty(false))
					{
						MessageBox.Show(this, "This search folder cannot be deleted because contains other search folders.", "Bug Pad", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this));
						return;
					}
				}

				if(MessageBox.Show(this, "Are you sure you want to permanently delete the selected folder?", "Bug Pad", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, Helpers.GetRightToLeftOptions(this)) == DialogResult.OK)
				{
					// Delete marks the row; both save methods run because the row may belong to
					// either table, and the node is removed without a full reload.
					_currentFolderRow.Delete();
					SaveFolders();
					SaveSearchFolders();
					foldersTreeView.SelectedNode.Remove();
				}
			}
		}

		/// <summary>
		/// Checks child folders through the relation, search folders attached to this folder, and
		/// the loaded work items, which belong to this folder because selecting it loaded them; no
		/// folder selected counts as empty.
		/// </summary>
		private bool CurrentFolderIsEmpty()
		{
			if(_currentFolderRow == null)
				return true;

			// Need to check both child folders and search folders that are inside this folder.
			DataRow [] childFolderRows = _currentFolderRow.GetChildRows(GetFoldersRelation());
			if(childFolderRows.Length > 0)
				return false;
			foreach(BugPadDataSchema.SearchFolderRow searchFolder in _foldersDataSet.SearchFolder)
			{
				if(! searchFolder.IsParentFolderIDNull() && searchFolder.ParentFolderID == (Guid) _currentFolderRow["FolderID"])
					return false;
			}
			if(_workItemDataSet.WorkItem.Count > 0)
				return false;
			return true;
		}

		/// <summary>
		/// With publicChildrenOnly false, any nested search folder makes the result false. With
		/// true, only children that are public or owned by another user count; e.g. a single child
		/// private to the current user still returns true.
		/// </summary>
		private bool CurrentSearchFolderIsEmpty(bool publicChildrenOnly)
		{
			if(_currentFolderRow == null)
				return true;

			// Need to check search folders that are inside this folder.
			foreach(BugPadDataSchema.SearchFolderRow searchFolder in _foldersDataSet.SearchFolder)
			{
				if(! searchFolder.IsParentSearchFolderIDNull() && searchFolder.ParentSearchFolderID == (Guid) _currentFolderRow["SearchFolderID"])
                {
					if (publicChildrenOnly)
					{
						if(searchFolder.IsOwnerNull() || searchFolder.Owner != UserInfo.CurrentUser)
							return false;
					}
					else
						return false;
				}
			}
			return true;
		}
		#endregion
    }
}
