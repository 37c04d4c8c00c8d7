using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelveTec.BugPadFormsUI;
using Xunit;

namespace WelveTec.Tests
{
	/// <summary>
	/// A new user's compact database, made and opened by the login dialog's own steps, with the
	/// main window created behind the library's evaluation notice.
	/// </summary>
	internal sealed class MainWindowSession : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "bugpad-" + Guid.NewGuid().ToString("N"));
		public BugPadMainForm Window;

		public MainWindowSession()
		{
			Directory.CreateDirectory(Folder);
			// The offline copy goes to |DataDirectory|.
			AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
			Login("Bugs.sdf", true);
			// A rule set read by an earlier session is forgotten, as a new process would.
			Call(Preferences.Instance, "CancelRuleChanges");
			MessageBoxes.Dismiss(delegate { Window = new BugPadMainForm(); });
		}

		public void Dispose()
		{
			Window.Dispose();
			Directory.Delete(Folder, true);
		}

		/// <summary>
		/// Logs in to a file in the session folder, creating it first if asked.
		/// </summary>
		public string Login(string name, bool create)
		{
			string file = Path.Combine(Folder, name);
			LogIn(file, create);
			return file;
		}

		/// <summary>
		/// Logs in to a compact file through the login dialog's own steps, creating it first if asked.
		/// </summary>
		public static void LogIn(string file, bool create)
		{
			using (LoginForm login = new LoginForm())
			{
				if (create)
					Assert.True((bool)Call(login, "CreateNewDatabase", true, false, file, "", "", ""));
				Assert.True((bool)Call(login, "AttemptDataConnection", true, false, file, "", "", ""));
			}
		}

		/// <summary>
		/// Calls a non-public method; of overloads, the one taking as many arguments.
		/// </summary>
		public static object Call(object target, string method, params object[] arguments)
		{
			foreach (MethodInfo info in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (info.Name == method && info.GetParameters().Length == arguments.Length)
					return info.Invoke(target, arguments);
			}
			throw new MissingMethodException(method);
		}

		public static T Field<T>(object target, string name)
		{
			return (T)Get(target, name);
		}

		public static object Get(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		/// <summary>
		/// Saves a folder and one work item in it: a Bug, Open and High, with one history note.
		/// </summary>
		public static BugPadDataSchema.WorkItemRow AddBug(string folderName, string description)
		{
			LocalDataProvider provider = LocalDataProvider.Instance;
			BugPadDataSchema folders = provider.GetFolders();
			Guid folderID = Guid.NewGuid();
			DataRow folder = folders.Folder.NewRow();
			folder["FolderID"] = folderID;
			folder["FolderName"] = folderName;
			folder["LastModified"] = DateTime.Now;
			folders.Folder.Rows.Add(folder);
			provider.SaveFolder(folders);

			BugPadDataSchema data = new BugPadDataSchema();
			BugPadDataSchema.WorkItemRow item = data.WorkItem.NewWorkItemRow();
			item.WorkItemID = Guid.NewGuid();
			item.WorkItemNo = provider.GetNextID().ToString();
			item.FolderID = folderID;
			item.Description = description;
			item.TypeID = LookupManager.GetLookupKey("Bug", "WorkItemType");
			item.StatusID = LookupManager.GetLookupKey("Open", "WorkItemStatus");
			item.SeverityID = LookupManager.GetLookupKey("High", "WorkItemSeverity");
			item.Estimate = 5;
			item.Priority = 0;
			item.Version = "1.0";
			item.CreatedDate = DateTime.Now;
			item.LastModified = provider.GetServerDateTime();
			data.WorkItem.AddWorkItemRow(item);
			data.WorkItemHistory.Rows.Add(Guid.NewGuid(), item.WorkItemID, DateTime.Now, @"{\rtf1 First note\par}");
			provider.SaveWorkItem(data);
			return item;
		}
	}

	/// <summary>
	/// Answers every message box shown while an action runs, as a user would, and closes every print
	/// preview, keeping the text it shows.
	/// </summary>
	internal static class MessageBoxes
	{
		/// <summary>
		/// Presses OK on every message box; returns how many were shown.
		/// </summary>
		public static int Dismiss(MethodInvoker action)
		{
			return Answer(DialogResult.OK, action, new ArrayList());
		}

		/// <summary>
		/// Answers every message box with the answer; returns how many were shown. The text of each
		/// print preview shown goes into previews, or the title of a list's preview.
		/// </summary>
		public static int Answer(DialogResult answer, MethodInvoker action, IList previews)
		{
			ArrayList answered = new ArrayList();
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				timer.Tick += delegate
				{
					foreach (Form form in new ArrayList(Application.OpenForms))
					{
						if (form.GetType().Name == "MessageBoxForm")
						{
							if (!answered.Contains(form))
								answered.Add(form);
							form.DialogResult = answer;
						}
						else if (form is PrintPreviewDialog)
						{
							System.Drawing.Printing.PrintDocument document = ((PrintPreviewDialog)form).Document;
							previews.Add(document is ListViewPrinter ? ((ListViewPrinter)document).TitleText : ((RichTextBoxPrinter)document).RichTextBox.Text);
							form.Close();
						}
					}
				};
				timer.Start();
				action();
			}
			return answered.Count;
		}
	}

	/// <summary>
	/// The main window's File and Help jobs on a compact file.
	/// </summary>
	[Collection("LocalDataProvider")]
	public class MainWindowFileTests : IDisposable
	{
		private readonly MainWindowSession _session = new MainWindowSession();

		public void Dispose()
		{
			_session.Dispose();
		}

		[Fact]
		public void ExportListWritesTheShownFolderAndSaveAsRtfItsItems()
		{
			MainWindowSession.AddBug("Project A", "Crash on start, then \"hang\"");
			BugPadMainForm window = new BugPadMainForm();
			window.Show();
			string csv = Path.Combine(_session.Folder, "list.csv");

			MainWindowSession.Call(window, "ExportListToCsv", csv);

			Assert.Equal(new[] { "Work Item, Description, Type, Status, Assigned To", "1, \"Crash on start, then \"\"hang\"\"\", Bug, Open, " }, File.ReadAllLines(csv));
			// Save Work Item As writes what the item prints.
			using (RichTextBoxPrinter printer = new RichTextBoxPrinter())
			{
				ListView list = MainWindowSession.Field<ListView>(window, "bugListView");
				new WorkItemManager((BugPadDataSchema.WorkItemRow)list.Items[0].Tag).PrintWorkItem(printer);
				string text = printer.RichTextBox.Text;
				Assert.Contains("Folder: Project A", text);
				Assert.Contains("Type:\tBug\tStatus:\tOpen", text);
				Assert.Contains("Severity:\tHigh\tPriority:\t0", text);
				Assert.Contains("First note", text);
			}
			window.Close();
		}

		[Fact]
		public void SynchFileFromAMasterTurnsANewUsersEmptyFileIntoItsOfflineStore()
		{
			MainWindowSession.AddBug("Project A", "Crash on start");
			string synchFile = Path.Combine(_session.Folder, "master.xml");
			LocalDataProvider.Instance.CreateSynchFile(DateTime.MinValue, synchFile);
			_session.Login("Second.sdf", true);
			Preferences.Instance.LastImportSynchFileName = synchFile;

			// File > Update from Synch File, opening the file offered.
			using (Timer open = new Timer())
			{
				open.Tick += delegate
				{
					foreach (Form form in new ArrayList(Application.OpenForms))
						foreach (Button button in form.Controls.OfType<Button>().Where(b => b.Text == "Open").ToArray())
							button.PerformClick();
				};
				open.Start();
				Assert.Equal(1, MessageBoxes.Dismiss(MainWindowSession.Field<MenuItem>(_session.Window, "fileUpdateFromSynchFile").PerformClick));
			}

			Assert.Equal("Working Offline", MainWindowSession.Field<StatusBarPanel>(_session.Window, "connectionPanel").Text);
			Assert.True(MainWindowSession.Field<MenuItem>(_session.Window, "fileWorkOffline").Checked);
			Assert.False(MainWindowSession.Field<MenuItem>(_session.Window, "fileSynchOfflineData").Enabled);
			Assert.Empty(Directory.GetFiles(_session.Folder, "*-Offline.sdf"));
			_session.Login("Second.sdf", false);
			Assert.True(LocalDataProvider.Instance.Offline);
			Guid folderID = (Guid)LocalDataProvider.Instance.GetFolders().Folder.Rows[0]["FolderID"];
			Assert.Equal("Crash on start", LocalDataProvider.Instance.GetWorkItemsForFolder(folderID).WorkItem[0].Description);
		}

		[Fact]
		public void ConflictsAreListedByNumberAndDescriptionAndDeletionsByTheirIds()
		{
			Guid item = MainWindowSession.AddBug("Project A", "Crash on start").WorkItemID;
			Guid deleted = Guid.NewGuid();
			using (ConflictsForm form = new ConflictsForm())
			{
				form.ShowConflicts(new ArrayList(new object[] { item, deleted }));
				Assert.True(form.Visible);
				Assert.Equal(new object[] { "1 - Crash on start", deleted }, MainWindowSession.Field<ListBox>(form, "conflictsListBox").Items.Cast<object>());
			}
		}

		[Fact]
		public void MovingTheOfflineStoreWhileOnlineStaysOnline()
		{
			LocalDataProvider.Instance.GoOffline(true);
			LocalDataProvider.Instance.GoOnline();
			string moved = Path.Combine(_session.Folder, "Moved.sdf");

			LocalDataProvider.Instance.MoveLocalDatabase(moved);

			Assert.True(File.Exists(moved));
			Assert.False(LocalDataProvider.Instance.Offline);
			Assert.NotEqual(0, LocalDataProvider.Instance.GetNextID());
		}

		[Fact]
		public void LayoutIsRememberedOnExit()
		{
			BugPadMainForm window = new BugPadMainForm();
			window.Show();
			window.SetBounds(40, 50, 900, 600);
			MainWindowSession.Field<Control>(window, "foldersTreeView").Width = 260;
			window.Close();

			window = new BugPadMainForm();
			window.Show();
			Assert.Equal(new System.Drawing.Point(40, 50), window.Location);
			Assert.Equal(260, MainWindowSession.Field<Control>(window, "foldersTreeView").Width);
			window.Close();
		}

		[Fact]
		public void CheckForUpdatesRecordsTheRunningVersionUnlessANewerOneIsKnown()
		{
			string running = typeof(AboutScreen).Assembly.GetName().Version.ToString();
			Preferences.Instance.LatestVersion = "";

			Assert.Equal(1, MessageBoxes.Dismiss(AboutScreen.CheckForLatestVersion));
			Preferences.Instance.LoadSystemPreferences();
			Assert.Equal(running, Preferences.Instance.LatestVersion);

			Preferences.Instance.LatestVersion = "99.0";
			MessageBoxes.Dismiss(AboutScreen.CheckForLatestVersion);
			Assert.Equal("99.0", Preferences.Instance.LatestVersion);
		}
	}
}
