using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using WelveTec.BugPadFormsUI;
using Xunit;

namespace WelveTec.Tests
{
	// Server mode against the stand-in SQL Server that .ci/run starts on (local), with its settings file's SQL
	// login bugs/bugs; integrated logins need NTLM_USER_FILE (also set by .ci/run).
	[Collection("LocalDataProvider")]
	public class SqlServerTests
	{
		private const string Server = "(local)";

		// As LoginForm.CreateNewDatabase does: connect to the server, create the database, run the scripts, reopen.
		private static string NewDatabase(bool integrated)
		{
			string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
			LocalDataProvider.Initialize(false, integrated, Server, "", "bugs", "bugs", false);
			Internal("CreateDatabase", name);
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
				throw e.InnerException;
			}
		}

		private static BugPadDataSchema NewWorkItem(Guid folderID, string description)
		{
			LocalDataProvider provider = LocalDataProvider.Instance;
			BugPadDataSchema data = provider.GetWorkItemsForFolder(folderID);
			DataRow row = data.Tables["WorkItem"].NewRow();
			row["WorkItemID"] = Guid.NewGuid();
			row["WorkItemNo"] = provider.GetNextID().ToString();
			row["FolderID"] = folderID;
			row["Description"] = description;
			row["Version"] = "1";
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
			Assert.Equal(3, LocalDataProvider.Instance.GetLookups().Tables["WorkItemType"].Rows.Count);
		}

		[Fact]
		public void WrongPasswordAndExistingDatabaseAreRefused()
		{
			string name = NewDatabase(false);

			SqlException login = Assert.Throws<SqlException>(() => LocalDataProvider.Initialize(false, false, Server, name, "bugs", "wrong", true));
			Assert.Contains("Login failed", login.Message);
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
			Assert.Contains(UserInfo.Roles.Select("RoleName = 'Administrators'"), r => true);
			Assert.Equal("dbo", UserInfo.Users.Rows[0]["UserName"]);
		}

		[Fact]
		public void WindowsLoginOwnsNoDatabaseItDidNotCreate()
		{
			string name = NewDatabase(false);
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
			Assert.Equal("1", items.Rows[0]["WorkItemNo"]);
		}
	}
}
