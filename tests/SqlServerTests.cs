/*
 * Provides the SQL Server shared by the test collection, plus helpers that create databases and
 * work items. StandInServer is the collection fixture for "LocalDataProvider": xUnit builds one
 * instance before the first test of any class in that collection and disposes it after the last
 * one. SqlServerTests exposes NewDatabase and NewWorkItem, which SqlServerJobsTests also uses, and
 * its own tests check database creation, login failures, roles and work item numbering.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using WelveTec.BugPadFormsUI;
using Xunit;

namespace WelveTec.Tests
{
	// Starts the stand-in SQL Server beside the tests on 127.0.0.1:1433 with a fresh data folder unless something
	// listens there already, and stops it at the end. Integrated logins need NTLM credentials: unless NTLM_USER_FILE
	// names a file, one for the current user is written and named in this process, where gss-ntlmssp reads it.
	public class StandInServer : IDisposable
	{
		/// <summary>
		/// Stays null when something already listened on the port; Dispose then leaves it alone.
		/// </summary>
		private readonly Process server;
		/// <summary>
		/// Dispose deletes this folder only when this process started the server.
		/// </summary>
		private readonly string data = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));

		public StandInServer()
		{
			if (Environment.GetEnvironmentVariable("NTLM_USER_FILE") == null)
			{
				string file = Path.Combine(Path.GetTempPath(), "ntlm-user-" + Environment.UserName);
				File.WriteAllText(file, ":" + Environment.UserName + ":standin\n");
				// The variable is set in this process before the server is started, so the child
				// process inherits it.
				Environment.SetEnvironmentVariable("NTLM_USER_FILE", file);
			}
			// When the port already accepts connections, neither a server nor a data folder is
			// started.
			if (Accepts())
				return;
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.exe");
			// Paths are quoted so that folders with spaces survive the command line.
			server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" data=\"" + data + "\"") { UseShellExecute = false });
			// Polls up to 100 times, 100 ms apart, so about ten seconds; if the server is still
			// not listening, the constructor returns anyway and the first connection fails
			// instead.
			for (int i = 0; i < 100 && !Accepts(); i++)
				Thread.Sleep(100);
		}

		private static bool Accepts()
		{
			try
			{
				// Opening a TCP connection is the readiness test, and the client is closed at
				// once; a refused connection throws SocketException and yields false.
				using (new TcpClient("127.0.0.1", 1433))
					return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		public void Dispose()
		{
			if (server == null)
				return;
			server.Kill();
			// Waiting for the exit lets the process let go of its files before the folder is
			// deleted.
			server.WaitForExit();
			Directory.Delete(data, true);
		}
	}

	/// <summary>
	/// The empty class exists only to bind the collection name to the fixture.
	/// </summary>
	[CollectionDefinition("LocalDataProvider")]
	public class StandInServerCollection : ICollectionFixture<StandInServer>
	{
	}

	// Server mode against the stand-in SQL Server on (local), with its settings file's SQL login bugs/bugs.
	[Collection("LocalDataProvider")]
	public class SqlServerTests
	{
		internal const string Server = "(local)";

		// As LoginForm.CreateNewDatabase does: connect to the server, create the database, run the scripts, reopen.
		internal static string NewDatabase(bool integrated)
		{
			// "T" plus 12 hex digits gives a 13-character name starting with a letter, new on each
			// call.
			string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
			// An empty database name connects to the server only, which is what CreateDatabase
			// needs.
			LocalDataProvider.Initialize(false, integrated, Server, "", "bugs", "bugs", false);
			Internal("CreateDatabase", name);
			// Every Initialize uses bugs/bugs whatever the integrated flag is, and only the last
			// call passes true as the final flag.
			LocalDataProvider.Initialize(false, integrated, Server, name, "bugs", "bugs", false);
			Internal("InitialiseDatabase", false);
			LocalDataProvider.Initialize(false, integrated, Server, name, "bugs", "bugs", true);
			return name;
		}

		private static void Internal(string method, object argument)
		{
			try
			{
				typeof(LocalDataProvider).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(LocalDataProvider.Instance, new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				// Rethrowing the inner exception lets Assert.Throws<SqlException> see the
				// SqlException instead of TargetInvocationException.
				throw e.InnerException;
			}
		}

		internal static BugPadDataSchema NewWorkItem(Guid folderID, string description)
		{
			LocalDataProvider provider = LocalDataProvider.Instance;
			// The row is added to the folder's loaded DataSet so the save goes through
			// SaveWorkItem like any edit; the DataSet is returned so callers can change it and
			// save again.
			BugPadDataSchema data = provider.GetWorkItemsForFolder(folderID);
			DataRow row = data.Tables["WorkItem"].NewRow();
			row["WorkItemID"] = Guid.NewGuid();
			row["WorkItemNo"] = provider.GetNextID().ToString();
			row["FolderID"] = folderID;
			row["Description"] = description;
			row["Version"] = "1";
			// Creation and last-modified times start out equal.
			row["CreatedDate"] = row["LastModified"] = DateTime.Now;
			data.Tables["WorkItem"].Rows.Add(row);
			provider.SaveWorkItem(data);
			return data;
		}

		[Fact]
		public void NewServerDatabaseOpensOnlineWithTheSeedLookups()
		{
			NewDatabase(false);

			Assert.False(LocalDataProvider.Instance.Offline);
			Assert.True(LocalDataProvider.Instance.IsDatabaseEmpty());
			// A new database comes with three seeded work item types.
			Assert.Equal(3, LocalDataProvider.Instance.GetLookups().Tables["WorkItemType"].Rows.Count);
		}

		[Fact]
		public void WrongPasswordAndExistingDatabaseAreRefused()
		{
			string name = NewDatabase(false);

			SqlException login = Assert.Throws<SqlException>(() => LocalDataProvider.Initialize(false, false, Server, name, "bugs", "wrong", true));
			Assert.Contains("Login failed", login.Message);
			// Reconnects to the server with no database so that CreateDatabase can be tried again
			// on the name already taken.
			LocalDataProvider.Initialize(false, false, Server, "", "bugs", "bugs", false);
			Assert.Throws<SqlException>(() => Internal("CreateDatabase", name));
		}

		[Fact]
		public void CreatorPassesEveryRoleCheckAndSeesTheScriptRoles()
		{
			NewDatabase(false);
			UserInfo.LoadUserData();

			Assert.True(UserInfo.UserIsInRole(UserInfo.WorkItemEditorsRole));
			Assert.False(LocalDataProvider.Instance.UserIsInRole("NoSuchRole"));
			// The predicate is always true, so this only asserts that at least one Administrators
			// row exists.
			Assert.Contains(UserInfo.Roles.Select("RoleName = 'Administrators'"), r => true);
			// The creator appears as the database owner's user, dbo.
			Assert.Equal("dbo", UserInfo.Users.Rows[0]["UserName"]);
		}

		[Fact]
		public void WindowsLoginOwnsNoDatabaseItDidNotCreate()
		{
			string name = NewDatabase(false);
			// An integrated login with empty user and password, on a database that bugs created.
			LocalDataProvider.Initialize(false, true, Server, name, "", "", true);

			Assert.False(LocalDataProvider.Instance.UserIsInRole("db_owner"));
			Assert.False(LocalDataProvider.Instance.UserIsInRole(UserInfo.AdministratorsRole));
		}

		[Fact]
		public void WorkItemsAreNumberedSavedAndSavedAgain()
		{
			NewDatabase(false);
			BugPadDataSchema data = NewWorkItem(Guid.Empty, "first");

			data.Tables["WorkItem"].Rows[0]["Description"] = "changed";
			LocalDataProvider.Instance.SaveWorkItem(data);
			NewWorkItem(Guid.Empty, "second");

			DataTable items = LocalDataProvider.Instance.GetWorkItemsForFolder(Guid.Empty).Tables["WorkItem"];
			// Editing and saving again keeps number 1, and the next item gets 2.
			Assert.Equal(new[] { "1 changed", "2 second" }, new[] { items.Rows[0]["WorkItemNo"] + " " + items.Rows[0]["Description"],
				items.Rows[1]["WorkItemNo"] + " " + items.Rows[1]["Description"] });
		}

		[Fact]
		public void WorkItemMadeOfflineIsNumberedOnTheMasterWhenGoingOnline()
		{
			NewDatabase(false);
			LocalDataProvider provider = LocalDataProvider.Instance;
			provider.GoOffline(true);
			NewWorkItem(Guid.Empty, "offline");

			provider.GoOnline();

			DataTable items = provider.GetWorkItemsForFolder(Guid.Empty).Tables["WorkItem"];
			Assert.False(provider.Offline);
			// The item made offline is numbered 1 once it reaches the master.
			Assert.Equal("1", items.Rows[0]["WorkItemNo"]);
		}
	}
}
