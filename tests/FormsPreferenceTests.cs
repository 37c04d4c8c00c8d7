using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WelveTec.BugPadFormsUI;
using WelveTec.Envalidate;
using WelveTec.Envalidate.ComparisonOperators;
using Xunit;

namespace WelveTec.Tests
{
	/// <summary>
	/// The shared preferences the new forms and types keep, on a database file created as the
	/// login dialog creates one.
	/// </summary>
	[Collection("LocalDataProvider")]
	public class FormsPreferenceTests : IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "bugpad-" + Guid.NewGuid().ToString("N"));

		public FormsPreferenceTests()
		{
			Directory.CreateDirectory(_folder);
			string file = Path.Combine(_folder, "Forms.sdf");
			LocalDataProvider.Initialize(true, false, file, "", "", "", false);
			Call("CreateDatabase", "");
			LocalDataProvider.Initialize(true, false, file, "", "", "", false);
			Call("InitialiseDatabase", false);
			LocalDataProvider.Initialize(true, false, file, "", "", "", true);
			Preferences.Instance.LoadSystemPreferences();
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		private static void Call(string method, object argument)
		{
			typeof(LocalDataProvider).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(LocalDataProvider.Instance, new object[] { argument });
		}

		/// <summary>
		/// Runs CheckForLatestVersion, closing its message as a user would, and returns the
		/// recorded latest version as read back from the database.
		/// </summary>
		private static string CheckForLatestVersion(string recorded)
		{
			Preferences.Instance.LatestVersion = recorded;
			Preferences.Instance.SaveSystemPreferences();
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form form in new ArrayList(Application.OpenForms))
				{
					if (form.Modal)
						form.Close();
				}
			};
			timer.Start();
			AboutScreen.CheckForLatestVersion();
			timer.Dispose();
			Preferences.Instance.LoadSystemPreferences();
			return Preferences.Instance.LatestVersion;
		}

		[Fact]
		public void CheckForLatestVersionRecordsTheRunningVersionOnlyWhenItIsNewer()
		{
			string running = typeof(AboutScreen).Assembly.GetName().Version.ToString();
			Assert.Equal(running, CheckForLatestVersion(""));
			Assert.Equal(running, CheckForLatestVersion("0.9"));
			Assert.Equal("99.0", CheckForLatestVersion("99.0"));
		}

		[Fact]
		public void WorkItemIconsKeepTheirImagesAndConditions()
		{
			WorkItemIcon icon = new WorkItemIcon();
			icon.ImageIndex = 4;
			Equals condition = new Equals();
			condition.LeftValue = new DataValue();
			((DataValue)condition.LeftValue).EntityName = "WorkItem";
			((DataValue)condition.LeftValue).Path = "Priority";
			condition.RightValue = new Literal(1);
			icon.Condition = condition;
			Preferences.Instance.WorkItemIcons = new ArrayList(new object[] { icon });

			IList icons = Preferences.Instance.WorkItemIcons;
			WorkItemIcon read = Assert.IsType<WorkItemIcon>(Assert.Single(icons));
			Assert.Equal(4, read.ImageIndex);
			Equals readCondition = Assert.IsType<Equals>(read.Condition);
			Assert.Equal("Priority", ((DataValue)readCondition.LeftValue).Path);
			Assert.Equal(1, ((Literal)readCondition.RightValue).Value);
		}
	}
}
