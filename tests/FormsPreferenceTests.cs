/*
 * Checks that a work item icon rule, an image index plus a comparison condition, survives being
 * stored in the shared preferences and read back. The constructor first logs in to a new compact
 * file in its own temporary folder. The collection attribute groups this class with the others
 * that log in, so they do not run side by side.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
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
		/// <summary>
		/// A new GUID per instance gives each test its own folder, since xUnit creates a fresh
		/// instance for every test.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "bugpad-" + Guid.NewGuid().ToString("N"));

		public FormsPreferenceTests()
		{
			Directory.CreateDirectory(_folder);
			string file = Path.Combine(_folder, "Forms.sdf");
			// Each test starts logged in to a newly created, empty file.
			MainWindowSession.LogIn(file, true);
		}

		public void Dispose()
		{
			// Recursive, so the database file inside goes too.
			Directory.Delete(_folder, true);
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
			// The setter is given a new list, and the getter is then read back to check the round
			// trip.
			Preferences.Instance.WorkItemIcons = new ArrayList(new object[] { icon });

			IList icons = Preferences.Instance.WorkItemIcons;
			// Single fails unless exactly one icon comes back; IsType checks its type survived.
			WorkItemIcon read = Assert.IsType<WorkItemIcon>(Assert.Single(icons));
			Assert.Equal(4, read.ImageIndex);
			Equals readCondition = Assert.IsType<Equals>(read.Condition);
			Assert.Equal("Priority", ((DataValue)readCondition.LeftValue).Path);
			Assert.Equal(1, ((Literal)readCondition.RightValue).Value);
		}
	}
}
