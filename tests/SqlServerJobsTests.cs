/*
 * Runs server-mode scenarios against the SQL Server at SqlServerTests.Server: logins by role,
 * status bar and Options tabs, offline copies, going online, concurrent saves and synchronisation.
 * Each test makes its own database through SqlServerTests.NewDatabase, which also reinitialises
 * the singleton LocalDataProvider that every step here goes through. Membership of the
 * "LocalDataProvider" collection keeps these tests serial with the others that use that singleton.
 * The constructor sends |DataDirectory| to a new temporary folder for each test, and Dispose
 * removes that folder with everything in it.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;
using WelveTec.BugPadFormsUI;
using Xunit;

namespace WelveTec.Tests
{
	/// <summary>
	/// Server-mode jobs against the stand-in SQL Server: the settings file's administrator bugs/bugs, who creates
	/// each database, and editor/editor, who holds only WorkItemEditors.
	/// </summary>
	[Collection("LocalDataProvider")]
	public class SqlServerJobsTests : IDisposable
	{
		/// <summary>
		/// The GUID in "N" format gives each test instance its own folder name without dashes.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "srvjobs-" + Guid.NewGuid().ToString("N"));

		public SqlServerJobsTests()
		{
			// The offline copies go to |DataDirectory|.
			Directory.CreateDirectory(_folder);
			// Setting it on the AppDomain makes any connection string that uses |DataDirectory|
			// resolve to this folder.
			AppDomain.CurrentDomain.SetData("DataDirectory", _folder);
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// Logs in by SQL login through the login dialog's own step, with Work Offline ticked if asked.
		/// </summary>
		private static void Login(string database, string user, bool offline)
		{
			using (LoginForm login = new LoginForm())
			{
				MainWindowSession.Field<CheckBox>(login, "chkWorkOffline").Checked = offline;
				// The password passed is the user name again, so "editor" logs in with "editor";
				// the dialog's step must report success.
				Assert.True((bool)MainWindowSession.Call(login, "AttemptDataConnection", false, false, SqlServerTests.Server, database, user, user));
			}
		}

		private static bool Permitted(PermissionType permission)
		{
			// CheckPermission is a non-public static method, so it is called through reflection.
			return (bool)typeof(UserInfo).GetMethod("CheckPermission", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { permission });
		}

		private static BugPadMainForm MainWindow()
		{
			BugPadMainForm window = null;
			// The window is built inside the delegate given to MessageBoxes.Dismiss and handed out
			// through the captured local.
			MessageBoxes.Dismiss(delegate { window = new BugPadMainForm(); });
			return window;
		}

		private static string Status(BugPadMainForm window)
		{
			return MainWindowSession.Field<StatusBarPanel>(window, "loginPanel").Text;
		}

		[Fact]
		public void WorkItemEditorMayEditButIsRefusedADelete()
		{
			// A fresh database, with the login dialog's step used for the editor login.
			Login(SqlServerTests.NewDatabase(false), "editor", false);

			Assert.True(Permitted(PermissionType.WorkItemEdit));
			Assert.False(Permitted(PermissionType.WorkItemDelete));
		}

		[Fact]
		public void StatusBarShowsTheRoleAndOptionsShowOnlyTheUserTabToANonAdministrator()
		{
			string name = SqlServerTests.NewDatabase(false);
			Login(name, "bugs", false);
			using (BugPadMainForm window = MainWindow())
				Assert.Equal("bugs - Administrator", Status(window));

			// A second login to the same database replaces the administrator's session before the
			// next window is built.
			Login(name, "editor", false);
			using (BugPadMainForm window = MainWindow())
			using (PreferencesForm form = new PreferencesForm())
			{
				// The administrator's status text has the " - Administrator" suffix and the
				// editor's has none.
				Assert.Equal("editor", Status(window));
				Assert.Equal("userTabPage", ((TabPage)Assert.Single(MainWindowSession.Field<TabControl>(form, "tabControl").TabPages)).Name);
			}
		}

		[Fact]
		public void WorkOfflineAtLoginOpensTheOfflineCopy()
		{
			string name = SqlServerTests.NewDatabase(false);
			// The item exists only on the master until GoOffline(true) makes the offline copy from
			// it.
			SqlServerTests.NewWorkItem(Guid.Empty, "on the master");
			LocalDataProvider.Instance.GoOffline(true);

			Login(name, "bugs", true);

			Assert.True(LocalDataProvider.Instance.Offline);
			Assert.Equal("on the master", LocalDataProvider.Instance.GetWorkItemsForFolder(Guid.Empty).WorkItem[0].Description);
		}

		[Fact]
		public void GoingOnlineListsAWorkItemChangedInBothStores()
		{
			string name = SqlServerTests.NewDatabase(false);
			BugPadDataSchema.WorkItemRow item = SqlServerTests.NewWorkItem(Guid.Empty, "first").WorkItem[0];
			LocalDataProvider provider = LocalDataProvider.Instance;
			provider.GoOffline(true);
			BugPadDataSchema offline = provider.GetWorkItemsForFolder(Guid.Empty);
			offline.WorkItem[0].Description = "changed offline";
			// The offline edit gets a new LastModified so that it differs from the master row.
			offline.WorkItem[0].LastModified = DateTime.Now;
			provider.SaveWorkItem(offline);
			// Another user changes it on the master meanwhile.
			using (SqlConnection master = new SqlConnection("Data Source=(local);Initial Catalog=" + name + ";User ID=bugs;Password=bugs"))
			{
				master.Open();
				SqlCommand change = new SqlCommand("UPDATE WorkItem SET Description = @Description, LastModified = @LastModified WHERE WorkItemID = @WorkItemID", master);
				change.Parameters.AddWithValue("@Description", "changed on the master");
				// The master edit is stamped a second later than the offline one.
				change.Parameters.AddWithValue("@LastModified", DateTime.Now.AddSeconds(1));
				change.Parameters.AddWithValue("@WorkItemID", item.WorkItemID);
				// Exactly one row changed confirms the item's ID exists on the master.
				Assert.Equal(1, change.ExecuteNonQuery());
			}

			IList conflicts = provider.GoOnline();

			// GoOnline returns the IDs of conflicting work items; the single entry must be this
			// item, and the master's text is the one kept afterwards.
			Assert.Equal(item.WorkItemID, Assert.Single(conflicts));
			Assert.Equal("changed on the master", provider.GetWorkItemsForFolder(Guid.Empty).WorkItem[0].Description);
		}

		[Fact]
		public void GoingOnlineAndSynchronisingKeepTheSessionsOwnLogin()
		{
			Login(SqlServerTests.NewDatabase(false), "bugs", false);
			// A round trip offline and back online before checking that the administrator's
			// permissions are still there.
			LocalDataProvider.Instance.GoOffline(true);
			LocalDataProvider.Instance.GoOnline();
			Assert.True(Permitted(PermissionType.WorkItemEdit));

			using (BugPadMainForm window = MainWindow())
				Assert.Equal(1, MessageBoxes.Dismiss(MainWindowSession.Field<MenuItem>(window, "fileSynchOfflineData").PerformClick));
			Assert.True(Permitted(PermissionType.WorkItemEdit));
		}

		[Fact]
		public void SavingOverAnotherUsersChangeIsRefused()
		{
			SqlServerTests.NewDatabase(false);
			SqlServerTests.NewWorkItem(Guid.Empty, "first");
			BugPadDataSchema mine = LocalDataProvider.Instance.GetWorkItemsForFolder(Guid.Empty);
			// Both copies are loaded from the same saved state before either of them changes.
			BugPadDataSchema theirs = LocalDataProvider.Instance.GetWorkItemsForFolder(Guid.Empty);
			theirs.WorkItem[0].Description = "theirs";
			LocalDataProvider.Instance.SaveWorkItem(theirs);

			mine.WorkItem[0].Description = "mine";
			// mine still carries the values from before theirs was saved, so its update finds no
			// matching row, and ADO.NET reports that as DBConcurrencyException.
			Assert.Throws<DBConcurrencyException>(() => LocalDataProvider.Instance.SaveWorkItem(mine));
			Assert.Equal("theirs", LocalDataProvider.Instance.GetWorkItemsForFolder(Guid.Empty).WorkItem[0].Description);
		}

		[Fact]
		public void SynchFileFromTheMasterFillsAnEmptyServerDatabaseAsItsOfflineStore()
		{
			SqlServerTests.NewDatabase(false);
			SqlServerTests.NewWorkItem(Guid.Empty, "from the master");
			string synchFile = Path.Combine(_folder, "master.xml");
			// The synch file is GZip-compressed XML, so it is read back below through a
			// decompressing stream.
			LocalDataProvider.Instance.CreateSynchFile(DateTime.MinValue, synchFile);
			// A second, empty database; NewDatabase leaves the provider pointed at it.
			SqlServerTests.NewDatabase(false);
			DataSet data = new DataSet();
			using (GZipStream stream = new GZipStream(File.OpenRead(synchFile), CompressionMode.Decompress))
				data.ReadXml(stream);

			// The steps of Update from Synch File for a master's file on an empty database.
			Assert.True(LocalDataProvider.Instance.IsDatabaseEmpty());
			LocalDataProvider.Instance.MarkAsOfflineDatabase();
			LocalDataProvider.Instance.GoOffline(false);
			// UpdateSynchDatabase is non-public, so it is called through reflection with the
			// DataSet read from the file.
			MainWindowSession.Call(LocalDataProvider.Instance, "UpdateSynchDatabase", data);

			Assert.True(LocalDataProvider.Instance.Offline);
			Assert.Equal("from the master", LocalDataProvider.Instance.GetWorkItemsForFolder(Guid.Empty).WorkItem[0].Description);
		}

		[Fact]
		public void ClosingAndAnsweringYesRefreshesTheOfflineCopy()
		{
			string name = SqlServerTests.NewDatabase(false);
			// The offline copy is made once and the provider goes back online before logging in.
			LocalDataProvider.Instance.GoOffline(true);
			LocalDataProvider.Instance.GoOnline();
			Login(name, "bugs", false);
			SqlServerTests.NewWorkItem(Guid.Empty, "made before closing");
			// The policy is saved here and restored in finally, so later tests see the original
			// value even if closing throws.
			int policy = Preferences.Instance.AutoSynchPolicy;
			Preferences.Instance.AutoSynchPolicy = AutoSynchPolicy.Prompt;
			try
			{
				BugPadMainForm window = MainWindow();
				window.Show();
				// The prompt shown on close is answered Yes.
				MessageBoxes.Answer(DialogResult.Yes, window.Close, new ArrayList());
			}
			finally
			{
				Preferences.Instance.AutoSynchPolicy = policy;
			}

			// Switching to the offline copy shows whether closing refreshed it with the item made
			// just before.
			LocalDataProvider.Instance.GoOffline(false);
			Assert.Equal("made before closing", LocalDataProvider.Instance.GetWorkItemsForFolder(Guid.Empty).WorkItem[0].Description);
		}
	}
}
