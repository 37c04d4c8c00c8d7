/*
 * Drives the main window through its private handlers and menu items on one shared compact file:
 * folders and search folders, the work item list with rule-based icons, sorting, columns,
 * printing, deleting and the selection summary. The class fixture logs in once and shows one
 * window for every test in the class, so folders and items made by one test remain for the next,
 * and each test names its folders apart. Private fields and methods are reached by reflection
 * through the statically imported session helpers. Message boxes and modal dialogs are answered by
 * timers while the action runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WelveTec.BugPadFormsUI;
using WelveTec.Envalidate;
using WelveTec.Envalidate.ComparisonOperators;
using Xunit;
using static WelveTec.Tests.MainWindowSession;

namespace WelveTec.Tests
{
	/// <summary>
	/// A new compact file created and logged in to by the login dialog's own steps, with the main
	/// window shown on it.
	/// </summary>
	public sealed class MainWindowFixture : IDisposable
	{
		/// <summary>
		/// Only the path is fixed here; the login in the constructor creates the file.
		/// </summary>
		public readonly string File = Path.Combine(Path.GetTempPath(), "mainjobs-" + Guid.NewGuid().ToString("N") + ".sdf");
		public BugPadMainForm Form;

		public MainWindowFixture()
		{
			MainWindowSession.LogIn(File, true);
			// Any message boxes raised while the window is created and shown are answered OK so
			// construction does not block.
			MessageBoxes.Dismiss(delegate { Form = new BugPadMainForm(); Form.Show(); });
			// Processes pending messages so the shown window has finished loading before the first
			// test reads its controls.
			Application.DoEvents();
		}

		public void Dispose()
		{
			Form.Dispose();
			// The field is named File, so the static File class has to be written out in full.
			System.IO.File.Delete(File);
		}
	}

	[Collection("LocalDataProvider")]
	public class MainWindowTests : IClassFixture<MainWindowFixture>
	{
		private readonly MainWindowFixture _program;
		private readonly BugPadMainForm _form;
		private readonly TreeView _tree;
		private readonly ListView _list;

		/// <summary>
		/// Controls are fetched once; they belong to the fixture's single window.
		/// </summary>
		public MainWindowTests(MainWindowFixture program)
		{
			_program = program;
			_form = program.Form;
			_tree = (TreeView)Get(_form, "foldersTreeView");
			_list = (ListView)Get(_form, "bugListView");
		}

		/// <summary>
		/// File > New Folder (or New Search Folder) under the node, named as a user types it.
		/// </summary>
		private TreeNode NewFolder(TreeNode parent, string name, bool search)
		{
			// The menu command acts on the selected node, so the parent is selected first.
			_tree.SelectedNode = parent;
			((MenuItem)Get(_form, search ? "fileNewSearchFolder" : "fileNewFolder")).PerformClick();
			// A new plain folder is found as the parent's last child, a new search folder as the
			// node left selected.
			TreeNode node = search ? _tree.SelectedNode : parent.Nodes[parent.Nodes.Count - 1];
			// The label edit the command starts is ended with cancel true; the name is then set
			// and the AfterLabelEdit handler called directly, as a finished user edit would reach
			// it.
			node.EndEdit(true);
			node.Text = name;
			Call(_form, "foldersTreeView_AfterLabelEdit", _tree, new NodeLabelEditEventArgs(node, name));
			return node;
		}

		private Guid FolderID(TreeNode node)
		{
			// Node tags hold the folder's DataRow.
			return (Guid)((DataRow)node.Tag)["FolderID"];
		}

		/// <summary>
		/// Saves straight through the provider, bypassing the window; the list shows the item only
		/// once it is reloaded.
		/// </summary>
		private static void AddWorkItem(Guid folderID, string description, int estimate, int elapsed)
		{
			BugPadDataSchema data = LocalDataProvider.Instance.GetWorkItemsForFolder(folderID);
			BugPadDataSchema.WorkItemRow item = data.WorkItem.NewWorkItemRow();
			item.WorkItemID = Guid.NewGuid();
			item.WorkItemNo = LocalDataProvider.Instance.GetNextID().ToString();
			item.FolderID = folderID;
			item.Description = description;
			item.Version = "";
			item.Estimate = estimate;
			item.ElapsedTime = elapsed;
			item.CreatedDate = DateTime.Now;
			item.LastModified = DateTime.Now;
			data.WorkItem.AddWorkItemRow(item);
			LocalDataProvider.Instance.SaveWorkItem(data);
		}

		/// <summary>
		/// A folder with three work items, shown in the list.
		/// </summary>
		private TreeNode FolderWithItems(string name)
		{
			TreeNode node = NewFolder(_tree.Nodes[0], name, false);
			AddWorkItem(FolderID(node), "Crash on start", 5, 2);
			AddWorkItem(FolderID(node), "Slow search", 10, 4);
			AddWorkItem(FolderID(node), "Add export", 8, 0);
			// Clearing the sorter keeps load order, undoing a column sort left by an earlier test.
			_list.ListViewItemSorter = null;
			_tree.SelectedNode = node;
			// Reloads the list for the selected folder.
			Call(_form, "DisplayWorkItemList");
			return node;
		}

		private string[] Column(int index)
		{
			// One column's text from every row, in display order.
			string[] texts = new string[_list.Items.Count];
			for (int i = 0; i < texts.Length; i++)
				texts[i] = _list.Items[i].SubItems[index].Text;
			return texts;
		}

		/// <summary>
		/// Drops a payload on the node as the tree's DragDrop handler receives it, or drags it over
		/// the node with the DragOver handler; returns the event with the effect shown.
		/// </summary>
		private DragEventArgs Drop(object payload, TreeNode target, string handler = "foldersTreeView_DragDrop")
		{
			// DragEventArgs carries screen coordinates, so the node's centre is converted from
			// tree coordinates.
			Rectangle bounds = target.Bounds;
			Point point = _tree.PointToScreen(new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
			// The payload is wrapped in a DataObject as a drag carries it, with no keys held and
			// Move both allowed and chosen.
			DragEventArgs e = new DragEventArgs(new DataObject(payload), 0, point.X, point.Y, DragDropEffects.Move, DragDropEffects.Move);
			Call(_form, handler, _tree, e);
			return e;
		}

		private static DataRow StoredFolder(TreeNode node)
		{
			DataRow row = (DataRow)node.Tag;
			// The row belongs to the Folder or SearchFolder table; the stored copy is reloaded
			// from the matching call and found by the row's first column, its key.
			BugPadDataSchema stored = row.Table.TableName == "Folder" ? LocalDataProvider.Instance.GetFolders() : LocalDataProvider.Instance.GetSearchFolders();
			return stored.Tables[row.Table.TableName].Rows.Find(row[0]);
		}

		[Fact]
		public void LoginCreatesTheFileAndListsItFirstAmongRecentFiles()
		{
			// The fixture's login uses a local data file and starts online.
			Assert.True(LocalDataProvider.Instance.LocalDataFile);
			Assert.False(LocalDataProvider.Instance.Offline);
			LoginForm login = new LoginForm();
			// The file just logged in to is first in the recent files list.
			Assert.Equal(_program.File, ((ComboBox)Get(login, "fileComboBox")).Items[0]);
			// Opening the listed file again is the same connection without creating anything.
			Assert.True((bool)Call(login, "AttemptDataConnection", true, false, _program.File, "", "", ""));
			login.Dispose();
		}

		[Fact]
		public void FoldersAreCreatedRenamedMovedAndDeleted()
		{
			TreeNode parent = NewFolder(_tree.Nodes[0], "Releases", false);
			TreeNode child = NewFolder(parent, "1.0", false);
			TreeNode other = NewFolder(_tree.Nodes[0], "Archive", false);
			Assert.Equal("1.0", StoredFolder(child)["FolderName"]);
			Assert.Equal(FolderID(parent), StoredFolder(child)["ParentID"]);

			// Dropping the folder's own row on another node moves it, in the database and in the
			// tree.
			Drop(child.Tag, other);
			Assert.Equal(FolderID(other), StoredFolder(child)["ParentID"]);
			Assert.Same(other, child.Parent);
			// Dropping on the first root node makes it top-level, stored with a DBNull parent.
			Drop(child.Tag, _tree.Nodes[0]);
			Assert.Equal(DBNull.Value, StoredFolder(child)["ParentID"]);
			// A search folder may be dragged over a search folder that sits in a plain folder.
			TreeNode open = NewFolder(parent, "Open", true);
			// Only the DragOver handler runs, so nothing moves; the effect it sets is what is
			// checked.
			Assert.Equal(DragDropEffects.Move, Drop(NewFolder(_tree.Nodes[1], "Recent", true).Tag, open, "foldersTreeView_DragOver").Effect);

			// Edit > Delete with the tree focused, confirmed.
			_tree.SelectedNode = other;
			// Delete acts on the focused control, so the tree is focused and messages pumped
			// before the call; the confirmation is answered OK.
			_tree.Focus();
			Application.DoEvents();
			Guid id = FolderID(other);
			MessageBoxes.Dismiss(delegate { Call(_form, "Delete"); });
			// A removed TreeNode no longer has a TreeView.
			Assert.Null(other.TreeView);
			Assert.Null(LocalDataProvider.Instance.GetFolders().Folder.Rows.Find(id));
		}

		[Fact]
		public void ListShowsTheFolderItemsWithIconsFromTheRules()
		{
			// One rule: estimate above 6 gives image 3; other items fall back to the default icon
			// colour, set to 5 below.
			WorkItemIcon big = new WorkItemIcon();
			DataValue estimate = new DataValue();
			estimate.EntityName = "WorkItem";
			estimate.Path = "Estimate";
			big.Condition = new GreaterThan(estimate, new Literal(6));
			big.ImageIndex = 3;
			IList icons = Preferences.Instance.WorkItemIcons;
			int color = Preferences.Instance.DefaultIconColor;
			Preferences.Instance.WorkItemIcons = new ArrayList(new object[] { big });
			Preferences.Instance.DefaultIconColor = 5;
			// Preferences are shared with later tests, so the originals are restored whatever
			// happens.
			try
			{
				FolderWithItems("Icons");

				Assert.Equal(new string[] { "Crash on start", "Slow search", "Add export" }, Column(1));
				// Estimates 5, 10 and 8 give images 5, 3 and 3.
				Assert.Equal(new int[] { 5, 3, 3 }, new int[] { _list.Items[0].ImageIndex, _list.Items[1].ImageIndex, _list.Items[2].ImageIndex });
			}
			finally
			{
				Preferences.Instance.WorkItemIcons = icons;
				Preferences.Instance.DefaultIconColor = color;
			}
		}

		[Fact]
		public void ColumnClickSortsAscendingThenDescendingAndNumbersAsNumbers()
		{
			Guid folderID = FolderID(FolderWithItems("Sorting"));
			AddWorkItem(folderID, "Port to Mono", 20, 4);
			// With these columns shown, column 2 is Estimate and column 3 Remaining.
			ViewColumn[] columns = { ViewColumn.WorkItem, ViewColumn.Description, ViewColumn.Estimate, ViewColumn.Remaining };
			Preferences.Instance.ViewColumns.Clear();
			foreach (ViewColumn column in columns)
				Preferences.Instance.ViewColumns.Add(column);
			Call(_form, "DisplayWorkItemList");

			// The first click sorts ascending and numerically: 5, 8, 10, 20, where text order
			// would give 10, 20, 5, 8.
			Call(_form, "bugListView_ColumnClick", _list, new ColumnClickEventArgs(2));
			Assert.Equal(new string[] { "5", "8", "10", "20" }, Column(2));
			// A second click on the same column reverses the order.
			Call(_form, "bugListView_ColumnClick", _list, new ColumnClickEventArgs(2));
			Assert.Equal(new string[] { "20", "10", "8", "5" }, Column(2));
			// A different column starts ascending again. Remaining is estimate minus elapsed:
			// 5-2=3, 10-4=6, 8-0=8, 20-4=16.
			Call(_form, "bugListView_ColumnClick", _list, new ColumnClickEventArgs(3));
			Assert.Equal(new string[] { "3", "6", "8", "16" }, Column(3));

			// Item numbers sort as numbers, and one that is not a number after them.
			BugPadDataSchema data = LocalDataProvider.Instance.GetWorkItemsForFolder(folderID);
			string[] numbers = { "10", "1A", "9", "100" };
			for (int i = 0; i < numbers.Length; i++)
				data.WorkItem[i].WorkItemNo = numbers[i];
			LocalDataProvider.Instance.SaveWorkItem(data);
			Call(_form, "DisplayWorkItemList");
			Call(_form, "bugListView_ColumnClick", _list, new ColumnClickEventArgs(0));
			// 10, 1A, 9 and 100 sort as 9, 10, 100, with 1A last.
			Assert.Equal(new string[] { "9", "10", "100", "1A" }, Column(0));
			// Restores the default columns for the other tests.
			Preferences.Instance.ResetViewColumns();
		}

		[Fact]
		public void ColumnsAreShownHiddenReorderedResetAndRemembered()
		{
			FolderWithItems("Columns");
			// The column toggles sit in the View menu at their ViewColumn value plus 2.
			Menu.MenuItemCollection view = ((MenuItem)Get(_form, "viewMenu")).MenuItems;
			Preferences.Instance.ResetViewColumns();
			Call(_form, "DisplayWorkItemList");

			// Each click toggles a column: Estimate is shown and Type hidden, which puts Estimate
			// fifth, after number, description, status and assigned to.
			Call(_form, "editColumnSelect_Click", view[(int)ViewColumn.Estimate + 2], EventArgs.Empty);
			Call(_form, "editColumnSelect_Click", view[(int)ViewColumn.Type + 2], EventArgs.Empty);
			Assert.Equal("Estimate", _list.Columns[4].Text);
			Assert.Equal(new string[] { "5", "10", "8" }, Column(4));

			// Dragging the last header to the front: the list is rebuilt in the new order once the
			// header has taken it, and the order is recorded.
			_list.Columns[4].DisplayIndex = 0;
			Call(_form, "bugListView_ColumnReordered", _list, new ColumnReorderedEventArgs(4, 0, _list.Columns[4]));
			// Pending messages are processed so the rebuild has happened before the checks.
			Application.DoEvents();
			Assert.Equal("Estimate", _list.Columns[0].Text);
			Assert.Equal(new object[] { ViewColumn.Estimate, ViewColumn.WorkItem, ViewColumn.Description, ViewColumn.Status, ViewColumn.AssignedTo },
				Preferences.Instance.ViewColumns);
			// The order is also written to the per-user config file under local application data.
			Assert.Contains(">Estimate<", System.IO.File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WelveTec", "BugPad.config")));

			((MenuItem)Get(_form, "viewReset")).PerformClick();
			// Reset restores the five default columns, with Type third.
			Assert.Equal("Type", _list.Columns[2].Text);
			Assert.Equal(5, _list.Columns.Count);
		}

		[Fact]
		public void SearchFolderConditionIsAppliedSavedPublishedAndNarrowedWhenNested()
		{
			TreeNode folder = FolderWithItems("Searched");
			DataValue estimate = new DataValue();
			estimate.EntityName = "WorkItem";
			estimate.Path = "Estimate";
			// After checking the new search folder is selected, the condition editor is given
			// estimate > 6.
			ConditionUIOf(NewFolder(folder, "Big", true)).Display(new GreaterThan(estimate, new Literal(6)));
			TreeNode big = _tree.SelectedNode;
			((Button)Get(_form, "applyFilterButton")).PerformClick();
			// Of the parent folder's items, 10 and 8 are above 6 and 5 is not.
			Assert.Equal(new string[] { "Slow search", "Add export" }, Column(1));

			((CheckBox)Get(_form, "allUsersCheckBox")).Checked = true;
			((Button)Get(_form, "saveFilterButton")).PerformClick();
			// Shared with all users, the stored row has no owner, and its criteria text names the
			// field.
			Assert.Equal(DBNull.Value, StoredFolder(big)["Owner"]);
			Assert.Contains("Estimate", (string)StoredFolder(big)["SearchCriteria"]);

			// A private search folder inside it filters its parent's items in memory.
			ConditionUIOf(NewFolder(big, "Bigger", true)).Display(new GreaterThan(estimate, new Literal(9)));
			TreeNode bigger = _tree.SelectedNode;
			((CheckBox)Get(_form, "allUsersCheckBox")).Checked = false;
			((Button)Get(_form, "saveFilterButton")).PerformClick();
			// Unchecked, the owner is the current user; estimate > 9 within the parent's result
			// leaves only 10.
			Assert.Equal(UserInfo.CurrentUser, StoredFolder(bigger)["Owner"]);
			Assert.Equal(new string[] { "Slow search" }, Column(1));

			// Inside a top-level search folder without a condition, the condition searches every folder.
			ConditionUIOf(NewFolder(NewFolder(_tree.Nodes[1], "Everything", true), "Big anywhere", true)).Display(new GreaterThan(estimate, new Literal(9)));
			((Button)Get(_form, "applyFilterButton")).PerformClick();
			Assert.Contains("Slow search", Column(1));
			Assert.DoesNotContain("Add export", Column(1));
		}

		[Fact]
		public void IncompleteSearchConditionIsReportedAndTheProgramGoesOn()
		{
			TreeNode folder = FolderWithItems("Incomplete");
			// <None> = <None>, as a new comparison stands before its sides are chosen.
			ConditionUIOf(NewFolder(folder, "Broken", true)).Display(new WelveTec.Envalidate.ComparisonOperators.Equals(new DataValue(), new DataValue()));
			Assert.Equal(1, MessageBoxes.Dismiss(delegate { ((Button)Get(_form, "applyFilterButton")).PerformClick(); }));
		}

		[Fact]
		public void PrintPreviewsOpenBeforePageSetupAndPageSetupKeepsTheMargins()
		{
			FolderWithItems("Printing");
			// Selected so Print Work Item has an item to print.
			_list.Items[0].Selected = true;
			((BugPadDataSchema.WorkItemRow)_list.Items[0].Tag).Priority = 1;
			ArrayList previews = new ArrayList();
			// No message box for either: the work item preview's text and the list preview's title
			// are collected in that order.
			Assert.Equal(0, MessageBoxes.Answer(DialogResult.OK, ((MenuItem)Get(_form, "filePrintWorkItem")).PerformClick, previews));
			Assert.Equal(0, MessageBoxes.Answer(DialogResult.OK, ((MenuItem)Get(_form, "filePrintList")).PerformClick, previews));
			Assert.Contains("Crash on start", (string)previews[0]);
			// A list preview records its title, here the folder name.
			Assert.Equal("Printing", previews[1]);

			// File > Page Setup, OK without changes, twice.
			PageSetupDialog pageSetup = (PageSetupDialog)Get(_form, "pageSetupDialog");
			// Page Setup is modal, so a timer presses OK while PerformClick waits; doing it twice
			// shows accepting unchanged settings leaves the margins as expected.
			for (int i = 0; i < 2; i++)
				using (Timer timer = new Timer())
				{
					timer.Tick += delegate
					{
						foreach (Form form in new ArrayList(Application.OpenForms))
							if (form.Text == "Page Setup")
								form.DialogResult = DialogResult.OK;
					};
					timer.Start();
					((MenuItem)Get(_form, "filePageSetup")).PerformClick();
				}
			Assert.Equal(new Margins(50, 100, 100, 100), pageSetup.PageSettings.Margins);
		}

		/// <summary>
		/// Returns the window's condition editor after asserting the given node is the selected
		/// one.
		/// </summary>
		private WelveTec.Envalidate.UI.ConditionUI ConditionUIOf(TreeNode selected)
		{
			Assert.Same(selected, _tree.SelectedNode);
			return (WelveTec.Envalidate.UI.ConditionUI)Get(_form, "conditionUI");
		}

		[Fact]
		public void WorkItemsAreDraggedToAnotherFolderAndDeleted()
		{
			TreeNode target = NewFolder(_tree.Nodes[0], "Target", false);
			TreeNode source = FolderWithItems("Source");
			DataRow moved = (DataRow)_list.Items[0].Tag;
			// The drag payload is an array of work item rows; dropping it on the target moves the
			// first item.
			Drop(new DataRow[] { moved }, target);
			Assert.Equal(new string[] { "Slow search", "Add export" }, Column(1));
			Assert.Equal(1, LocalDataProvider.Instance.GetWorkItemsForFolder(FolderID(target)).WorkItem.Count);

			// Delete acts on the focused control, here the list; the confirmation is answered OK.
			_list.Items[0].Selected = true;
			_list.Focus();
			Application.DoEvents();
			MessageBoxes.Dismiss(delegate { Call(_form, "Delete"); });
			Assert.Equal(new string[] { "Add export" }, Column(1));
			Assert.Equal(1, LocalDataProvider.Instance.GetWorkItemsForFolder(FolderID(source)).WorkItem.Count);
		}

		[Fact]
		public void SelectAllSummarisesTheSelectionAndNoSelectionTheFolder()
		{
			// Three items: estimates 5+10+8=23, elapsed 2+4+0=6, remaining 23-6=17, percent 6/23 =
			// 26.09.
			string totals = string.Join(Environment.NewLine, "Estimate: 23", "Elapsed: 6", "Remaining: 17", "Percent Complete: 26.09");
			FolderWithItems("Summary");
			((MenuItem)Get(_form, "editSelectAll")).PerformClick();
			Assert.Equal(3, _list.SelectedItems.Count);
			Assert.StartsWith(totals, ((Label)Get(_form, "summaryLabel")).Text);

			_list.Items[0].Selected = false;
			// Deselecting the first item, estimate 5, leaves 10+8=18.
			Assert.StartsWith("Estimate: 18", ((Label)Get(_form, "summaryLabel")).Text);
			// A details form saving a new item, with nothing selected in the list.
			_list.SelectedItems.Clear();
			Call(_form, "WorkItemSaved");
			// With nothing selected the summary covers the whole folder again.
			Assert.StartsWith(totals, ((Label)Get(_form, "summaryLabel")).Text);
		}
	}
}
