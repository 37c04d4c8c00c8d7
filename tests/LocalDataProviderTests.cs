/*
 * Exercises the local data provider on a compact file database made through the login dialog's
 * steps: folders, work items with history and attachments, search criteria run as queries,
 * lookups, system preferences, and the offline copy with its synchronisation back. Before every
 * test the constructor points |DataDirectory| at a unique temporary folder, logs in and sets the
 * current user; Dispose deletes the folder. All tests reach the provider through its static
 * Instance, so the collection attribute keeps them from running alongside the other classes that
 * log in.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using WelveTec.BugPadFormsUI;
using WelveTec.Envalidate;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.LogicOperators;
using Xunit;

namespace WelveTec.Tests
{
	/// <summary>
	/// LocalDataProvider in local-file mode (the login dialog's default), on a database file that
	/// each test creates as the login dialog's "create a new file" path does.
	/// </summary>
	[Collection("LocalDataProvider")]
	public class LocalDataProviderTests : IDisposable
	{
		/// <summary>
		/// A new GUID per test instance keeps each test's files apart.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "bugpad-" + Guid.NewGuid().ToString("N"));
		private readonly string _file;

		public LocalDataProviderTests()
		{
			Directory.CreateDirectory(_folder);
			// The offline copy goes to |DataDirectory|.
			AppDomain.CurrentDomain.SetData("DataDirectory", _folder);
			_file = Path.Combine(_folder, "My Bugs.sdf");
			// LoginForm.CreateNewDatabase for a file, then AttemptDataConnection.
			MainWindowSession.LogIn(_file, true);
			// The user name is static, so each test sets it to a known value.
			UserInfo.CurrentUser = "tester";
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// The singleton the login just connected.
		/// </summary>
		private static LocalDataProvider Provider
		{
			get { return LocalDataProvider.Instance; }
		}

		/// <summary>
		/// Loads the whole folder table and adds one row, so SaveFolder receives the existing rows
		/// unchanged plus a new one. Pass DBNull.Value for a top-level folder or a parent's Guid
		/// for a child; returns the new folder's key.
		/// </summary>
		private static Guid AddFolder(string name, object parentID)
		{
			BugPadDataSchema data = Provider.GetFolders();
			DataRow row = data.Folder.NewRow();
			row["FolderID"] = Guid.NewGuid();
			row["FolderName"] = name;
			row["ParentID"] = parentID;
			row["LastModified"] = DateTime.Now;
			data.Folder.Rows.Add(row);
			Provider.SaveFolder(data);
			return (Guid) row["FolderID"];
		}

		/// <summary>
		/// Adds the row to the caller's dataset without saving, so several items and their history
		/// can go in one SaveWorkItem call.
		/// </summary>
		private static BugPadDataSchema.WorkItemRow AddWorkItem(BugPadDataSchema data, Guid folderID, string description)
		{
			BugPadDataSchema.WorkItemRow item = data.WorkItem.NewWorkItemRow();
			item.WorkItemID = Guid.NewGuid();
			// Numbers come from the provider's counter, 1 then 2 and so on on a new file, stored
			// as text.
			item.WorkItemNo = Provider.GetNextID().ToString();
			item.FolderID = folderID;
			item.Description = description;
			item.Version = "1.0";
			item.CreatedDate = new DateTime(2024, 3, 1, 9, 30, 0);
			// Taken from the provider's clock, the value later compared when offline changes are
			// synchronised.
			item.LastModified = Provider.GetServerDateTime();
			data.WorkItem.AddWorkItemRow(item);
			return item;
		}

		[Fact]
		public void NewFileDatabaseHasTheSeedRowsAndNumbersItems()
		{
			Assert.True(File.Exists(_file));
			Assert.False(Provider.Offline);
			// Only seed rows exist, three work item types among them, and the file still counts as
			// empty.
			Assert.True(Provider.IsDatabaseEmpty());
			Assert.Equal(3, Provider.GetLookups().Tables["WorkItemType"].Rows.Count);
			// Two calls in a row show the counter advances on each call: 1, then 2.
			Assert.Equal(1, Provider.GetNextID());
			Assert.Equal(2, Provider.GetNextID());
		}

		[Fact]
		public void OpeningAMissingFileFailsWithoutCreatingIt()
		{
			string missing = Path.Combine(_folder, "Missing.sdf");

			// A path that does not exist must raise the compact engine's exception and must not
			// leave an empty file behind.
			Assert.Throws<SqlCeException>(() => LocalDataProvider.Initialize(true, false, missing, "", "", "", true));
			Assert.False(File.Exists(missing));
		}

		[Fact]
		public void FoldersAreSavedRenamedAndDeleted()
		{
			Guid root = AddFolder("Root", DBNull.Value);
			Guid child = AddFolder("Child", root);

			BugPadDataSchema data = Provider.GetFolders();
			// Rows.Find searches by primary key, here the FolderID Guid.
			data.Folder.Rows.Find(child)["FolderName"] = "Renamed";
			Provider.SaveFolder(data);
			data = Provider.GetFolders();
			Assert.Equal("Renamed", data.Folder.Rows.Find(child)["FolderName"]);
			// Renaming must leave the parent link intact.
			Assert.Equal(root, data.Folder.Rows.Find(child)["ParentID"]);

			// Delete marks the row as deleted rather than removing it, so SaveFolder sees it as a
			// deletion.
			data.Folder.Rows.Find(child).Delete();
			Provider.SaveFolder(data);
			Assert.Null(Provider.GetFolders().Folder.Rows.Find(child));
		}

		[Fact]
		public void WorkItemIsSavedWithHistoryAndAttachment()
		{
			Guid folder = AddFolder("Bugs", DBNull.Value);
			BugPadDataSchema data = new BugPadDataSchema();
			BugPadDataSchema.WorkItemRow item = AddWorkItem(data, folder, "Crash on save");
			// Positional values follow the history table's column order; the note text is RTF.
			data.WorkItemHistory.Rows.Add(Guid.NewGuid(), item.WorkItemID, DateTime.Now, "{\\rtf1 Opened}");
			Guid attachmentID = Guid.NewGuid();
			data.Attachment.Rows.Add(attachmentID, item.WorkItemID, "log.txt");
			// The attachment row is saved first, and the file's bytes are stored against its ID
			// afterwards.
			Provider.SaveWorkItem(data);
			string source = Path.Combine(_folder, "log.txt"), copy = Path.Combine(_folder, "copy.txt");
			// Bytes 0 and 255 show the content is kept as binary, not text.
			File.WriteAllBytes(source, new byte[] { 0, 1, 2, 255 });
			Provider.SaveAttachment(attachmentID, source);

			// Reloading and editing an existing row goes through the update path, not the insert
			// path used above.
			data = Provider.GetWorkItemsForFolder(folder);
			data.WorkItem[0].Description = "Crash on save as";
			Provider.SaveWorkItem(data);

			Assert.Equal("Crash on save as", Provider.GetWorkItemsForFolder(folder).WorkItem[0].Description);
			Assert.Equal("{\\rtf1 Opened}", Provider.GetWorkItemHistory(item.WorkItemID).WorkItemHistory[0].Value);
			Assert.Equal("log.txt", Provider.GetWorkItemAttachments(item.WorkItemID).Attachment[0].FileName);
			// Writes the stored bytes to the given path.
			Provider.GetAttachment(attachmentID, copy);
			Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(copy));
		}

		[Fact]
		public void SearchFolderIsSavedAndItsCriteriaRun()
		{
			Guid folder = AddFolder("Bugs", DBNull.Value);
			BugPadDataSchema data = new BugPadDataSchema();
			BugPadDataSchema.WorkItemRow crash = AddWorkItem(data, folder, "Crash on save");
			AddWorkItem(data, folder, "Slow start");
			data.WorkItemHistory.Rows.Add(Guid.NewGuid(), crash.WorkItemID, DateTime.Now, "Opened");
			Provider.SaveWorkItem(data);
			BugPadDataSchema searches = Provider.GetSearchFolders();
			// Only the name is read back after saving; the criteria text is a bare document.
			searches.SearchFolder.Rows.Add(Guid.NewGuid(), "Big ones", folder, DBNull.Value, DBNull.Value, "<criteria/>", DBNull.Value, DateTime.Now);
			Provider.SaveSearchFolder(searches);
			Assert.Equal("Big ones", Provider.GetSearchFolders().SearchFolder.Rows[0]["SearchFolderName"]);

			// Text joins with + and compares without regard to case, as on SQL Server.
			ICondition joined = new Equals(new Add(Field("Description"), new Literal(" (v2)")), new Literal("SLOW START (v2)"));
			// A dotted path reaches a related table: each item's folder name.
			ICondition byFolder = new Equals(Field("Folder.FolderName"), new Literal("BUGS"));

			// The first argument limits the search to the folder, and the condition narrows it
			// further.
			Assert.Equal("Slow start", Provider.GetWorkItemsForSearchFolder(folder, joined).WorkItem[0].Description);
			// Guid.Empty drops the folder limit; both items match the folder name despite the
			// different case.
			Assert.Equal(2, Provider.GetWorkItemsForSearchFolder(Guid.Empty, byFolder).WorkItem.Count);

			// Any history, and a count of history above nought, hold for the item with history alone.
			LogicAny anyHistory = new LogicAny();
			// The same DataValue serves as the collection for both conditions.
			anyHistory.Collection = Field("WorkItemHistory");
			Count history = new Count();
			history.Collection = anyHistory.Collection;
			// The counted field is Value of each history row, reached through a ContextItem.
			history.Field = new PropertyValue(new ContextItem(), "Value");
			// Only the crash item has history rows, so each condition must return that item alone.
			foreach (ICondition noted in new ICondition[] { anyHistory, new GreaterThan(history, new Literal(0)) })
				Assert.Equal("Crash on save", ((BugPadDataSchema.WorkItemRow)Assert.Single(Provider.GetWorkItemsForSearchFolder(folder, noted).WorkItem)).Description);
		}

		/// <summary>
		/// Builds a value path rooted at WorkItem, the form the search conditions use.
		/// </summary>
		private static DataValue Field(string path)
		{
			DataValue value = new DataValue();
			value.EntityName = "WorkItem";
			value.Path = path;
			return value;
		}

		[Fact]
		public void LookupsAndPreferencesAreSaved()
		{
			DataSet lookups = Provider.GetLookups();
			// A new assignee row, read back below through its AssignedToName column.
			lookups.Tables["WorkItemAssignedTo"].Rows.Add(Guid.NewGuid(), "Jo", 0, false);
			Provider.SaveLookups(lookups);
			Preferences.Instance.MaxAttachmentSize = 123;
			// Saved to the database and then reloaded explicitly, so the assertion reads the
			// stored value, not the one held in memory.
			Preferences.Instance.SaveSystemPreferences();

			Preferences.Instance.LoadSystemPreferences();
			Assert.Equal("Jo", Provider.GetLookups().Tables["WorkItemAssignedTo"].Rows[0]["AssignedToName"]);
			Assert.Equal(123, Preferences.Instance.MaxAttachmentSize);
		}

		[Fact]
		public void OfflineChangesAreSynchronisedBack()
		{
			Guid folder = AddFolder("Bugs", DBNull.Value);
			BugPadDataSchema data = new BugPadDataSchema();
			AddWorkItem(data, folder, "Crash on save");
			Provider.SaveWorkItem(data);

			// Going offline creates the -Offline file beside the master, checked on the next line.
			Provider.GoOffline(true);
			Assert.True(Provider.Offline);
			Assert.True(File.Exists(Path.Combine(_folder, "My Bugs-Offline.sdf")));
			data = Provider.GetWorkItemsForFolder(folder);
			data.WorkItem[0].Description = "Fixed offline";
			// The offline edit gets a later LastModified than the copy it started from.
			data.WorkItem[0].LastModified = DateTime.Now;
			AddWorkItem(data, folder, "Found offline");
			Provider.SaveWorkItem(data);
			// Returns the IDs of work items it could not apply; empty means every offline change
			// reached the master.
			IList conflicts = Provider.GoOnline();

			Assert.Empty(conflicts);
			Assert.False(Provider.Offline);
			// Sorting by description gives a fixed order to compare, whatever order the provider
			// returns.
			DataView items = new DataView(Provider.GetWorkItemsForFolder(folder).WorkItem, "", "Description", DataViewRowState.CurrentRows);
			Assert.Equal(new[] { "Fixed offline", "Found offline" }, new[] { items[0]["Description"], items[1]["Description"] });
			// An item made offline is numbered "0" until the master gives it the next number.
			Assert.Equal(new[] { "1", "2" }, new[] { items[0]["WorkItemNo"], items[1]["WorkItemNo"] });

			// Changed on the master after the offline copy was taken (a move to another folder
			// changes only LastModified), then deleted offline: a conflict, and the item stays.
			data = Provider.GetWorkItem("1");
			Guid changed = data.WorkItem[0].WorkItemID;
			data.WorkItem[0].LastModified = DateTime.Now.AddMinutes(1);
			Provider.SaveWorkItem(data);
			Provider.GoOffline(false);
			data = Provider.GetWorkItem("1");
			data.WorkItem[0].Delete();
			Provider.SaveWorkItem(data);
			// The one conflict is the changed item's ID, and the master keeps that row.
			Assert.Equal(changed, Assert.Single(Provider.GoOnline()));
			Assert.Equal(1, Provider.GetWorkItem("1").WorkItem.Count);

			// A damaged offline file is made again on going offline.
			File.WriteAllText(Path.Combine(_folder, "My Bugs-Offline.sdf"), "damaged");
			// The file now holds plain text, not a database; going offline must still work and
			// show both items.
			Provider.GoOffline(true);
			Assert.Equal(2, Provider.GetWorkItemsForFolder(folder).WorkItem.Count);
		}

		[Fact]
		public void OfflineStoreIsMovedToACompactedCopy()
		{
			Guid folder = AddFolder("Bugs", DBNull.Value);
			Provider.GoOffline(true);
			string moved = Path.Combine(_folder, "moved here", "Store.sdf");
			Directory.CreateDirectory(Path.GetDirectoryName(moved));

			// Called while offline, so the provider must go on serving data from the new file.
			Provider.MoveLocalDatabase(moved);

			Assert.True(File.Exists(moved));
			// Checked with Contains, so the location may carry more text than the path.
			Assert.Contains(moved, Provider.OfflineDataStoreLocation());
			Assert.NotNull(Provider.GetFolders().Folder.Rows.Find(folder));
		}
	}
}
