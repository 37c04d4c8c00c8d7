/*
 * Drives the work item details form through the main window on a new compact file, as a user
 * would, and checks what is stored by reading it back through LocalDataProvider.
 * DetailsFormFixture creates a temporary folder, logs in to a new Bugs.sdf in it and shows the
 * main window once for the whole class. The tests therefore share one window and one database:
 * each creates its own work items and finds them again by number. Private controls and methods are
 * reached by name through Get and Call. Tests that change Preferences or lookup rows restore them
 * in a finally block.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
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
	/// The program on a new compact file, created and opened as the login dialog does it, with the
	/// main window shown on its first folder.
	/// </summary>
	public sealed class DetailsFormFixture : IDisposable
	{
		/// <summary>
		/// The "N" format gives 32 hex digits with no hyphens, so each fixture gets its own folder,
		/// and Dispose can delete it whole with the database inside.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "details-" + Guid.NewGuid().ToString("N"));
		public BugPadMainForm MainForm;

		public DetailsFormFixture()
		{
			Directory.CreateDirectory(Folder);
			MainWindowSession.LogIn(Path.Combine(Folder, "Bugs.sdf"), true);
			MessageBoxes.Dismiss(delegate { MainForm = new BugPadMainForm(); MainForm.Show(); });
		}

		public void Dispose()
		{
			MainForm.Dispose();
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// Joining the LocalDataProvider collection keeps these tests from running alongside other
	/// classes in that collection, which share the same provider instance and Preferences.
	/// </summary>
	[Collection("LocalDataProvider")]
	public class DetailsFormTests : IClassFixture<DetailsFormFixture>
	{
		private readonly DetailsFormFixture _program;

		public DetailsFormTests(DetailsFormFixture program)
		{
			_program = program;
		}

		/// <summary>
		/// Runs an action while every message box is answered OK and every print preview closed, as
		/// a user would; returns the previews' text.
		/// </summary>
		private static IList Answer(MethodInvoker action)
		{
			ArrayList previews = new ArrayList();
			MessageBoxes.Answer(DialogResult.OK, action, previews);
			return previews;
		}

		/// <summary>
		/// File > New Work Item; returns the details form it opens.
		/// </summary>
		private BugPadDetailsForm NewWorkItem()
		{
			((MenuItem)Get(_program.MainForm, "fileNewWorkItem")).PerformClick();
			IList open = (IList)Get(_program.MainForm, "_openDetailForms");
			// Takes the newest details form as the last entry of _openDetailForms, so this relies
			// on the menu click appending the form it opens to that list.
			return (BugPadDetailsForm)open[open.Count - 1];
		}

		/// <summary>
		/// Selects the listed work item with the number and opens it as Enter does.
		/// </summary>
		private BugPadDetailsForm Open(string number)
		{
			ListView list = (ListView)Get(_program.MainForm, "bugListView");
			list.SelectedItems.Clear();
			// Each item is selected only if its first column equals the number, so at most the
			// matching item is selected when EditCurrentWorkItem runs.
			foreach (ListViewItem item in list.Items)
				item.Selected = item.Text == number;
			Call(_program.MainForm, "EditCurrentWorkItem");
			IList open = (IList)Get(_program.MainForm, "_openDetailForms");
			return (BugPadDetailsForm)open[open.Count - 1];
		}

		private static string Save(BugPadDetailsForm form, string description)
		{
			((TextBox)Get(form, "descriptionTextBox")).Text = description;
			((Button)Get(form, "saveButton")).PerformClick();
			// Reads the number from the form after the save, which for a new work item is the
			// number it was given.
			return ((TextBox)Get(form, "numberTextBox")).Text;
		}

		private static BugPadDataSchema.WorkItemDataTable Stored(string number)
		{
			// When no work item has the number, the returned WorkItem table is empty; the tests
			// use a Count of 0 to show nothing was stored.
			return LocalDataProvider.Instance.GetWorkItem(number).WorkItem;
		}

		[Fact]
		public void NewWorkItemIsSavedAndListedWithTheNextNumber()
		{
			BugPadDetailsForm first = NewWorkItem();
			string number = Save(first, "Crash on start");
			first.Close();
			BugPadDetailsForm second = NewWorkItem();

			Assert.Equal("Crash on start", Stored(number)[0].Description);
			Assert.NotNull(_program.MainForm.GetItemByWorkItemID(Stored(number)[0].WorkItemID));
			// The next new work item is expected to show the saved number plus one: after 7 comes
			// 8.
			Assert.Equal((int.Parse(number) + 1).ToString(), ((TextBox)Get(second, "numberTextBox")).Text);
			second.Close();
		}

		[Fact]
		public void ExistingWorkItemIsChangedAndSaved()
		{
			BugPadDetailsForm form = NewWorkItem();
			string number = Save(form, "Typo in title");
			form.Close();

			form = Open(number);
			// Typed text, which Mono's NumericUpDown has not parsed into Value yet.
			((NumericUpDown)Get(form, "estimateNumericUpDown")).Text = "5";
			Save(form, "Typo in the title bar");
			form.Close();

			Assert.Equal("Typo in the title bar", Stored(number)[0].Description);
			Assert.Equal(5, Stored(number)[0].Estimate);
			Assert.Equal("Typo in the title bar", _program.MainForm.GetItemByWorkItemID(Stored(number)[0].WorkItemID).SubItems[1].Text);
		}

		[Fact]
		public void BrokenDataRuleBlocksTheSaveAndShowsItsMessage()
		{
			ValidationRule rule = new ValidationRule("Estimate");
			DataValue estimate = new DataValue();
			estimate.EntityName = "WorkItem";
			estimate.Path = "Estimate";
			// The rule holds only when Estimate is greater than 0, so a new work item saved
			// without an estimate breaks it.
			rule.ValidCondition = new GreaterThan(estimate, new Literal(0));
			rule.Message = new Literal("Give an estimate");
			RuleSet rules = new RuleSet("");
			rules.ValidationRules.Add(rule);
			Preferences.Instance.DataRules = rules;
			try
			{
				BugPadDetailsForm form = NewWorkItem();
				string number = Save(form, "No estimate");

				Assert.Equal(0, Stored(number).Count);
				Assert.Contains("Give an estimate", ((Label)Get(form, "messageLabel")).Text);
				Assert.Contains("Give an estimate", ((ErrorProvider)Get(form, "brokenRuleDisplay")).GetError((Control)Get(form, "estimateNumericUpDown")));
				form.Close();
			}
			finally
			{
				// Restores an empty rule set so the rule does not block saves in other tests that
				// share Preferences.
				Preferences.Instance.DataRules = new RuleSet("");
			}
		}

		[Fact]
		public void NoteAndAttachmentAreReadBackAfterReopening()
		{
			string file = Path.Combine(_program.Folder, "trace.txt");
			File.WriteAllText(file, "stack trace");
			BugPadDetailsForm form = NewWorkItem();
			((RichTextBox)Get(form, "noteRichTextBox")).Text = "Seen on every start";
			((TextBox)Get(form, "descriptionTextBox")).Text = "Crash with trace";
			// Adds the file by path, with no file dialog. The note is then changed again, and both
			// texts are expected in the history after reopening.
			Call(form, "AddAttachment", file);
			((RichTextBox)Get(form, "noteRichTextBox")).Text = "Seen again";
			string number = Save(form, "Crash with trace");
			form.Close();

			form = Open(number);
			ListView attachments = (ListView)Get(form, "attachmentsListView");
			string copy = Path.Combine(_program.Folder, "copy.txt");
			// The attachment row travels in the list item's Tag. GetAttachment writes its stored
			// contents to the copy path, which is compared with the original file below.
			LocalDataProvider.Instance.GetAttachment(((BugPadDataSchema.AttachmentRow)attachments.Items[0].Tag).AttachmentID, copy);
			form.Close();

			Assert.Contains("Seen on every start", ((RichTextBox)Get(form, "historyRichTextBox")).Lines);
			Assert.Contains("Seen again", ((RichTextBox)Get(form, "historyRichTextBox")).Lines);
			Assert.Equal("trace.txt", attachments.Items[0].Text);
			Assert.Equal("stack trace", File.ReadAllText(copy));
		}

		[Fact]
		public void FileOverTheAttachmentSizeIsRefused()
		{
			string file = Path.Combine(_program.Folder, "big.txt");
			File.WriteAllText(file, "more than nothing");
			// With a limit of 0, any non-empty file is over the size.
			Preferences.Instance.MaxAttachmentSize = 0;
			try
			{
				BugPadDetailsForm form = NewWorkItem();
				Answer(delegate { Call(form, "AddAttachment", file); });

				Assert.Equal(0, ((ListView)Get(form, "attachmentsListView")).Items.Count);
				// Refusing the attachment must not save the new work item either.
				Assert.Equal(0, Stored(((TextBox)Get(form, "numberTextBox")).Text).Count);
				form.Close();
			}
			finally
			{
				Preferences.Instance.MaxAttachmentSize = 10000;
			}
		}

		[Fact]
		public void DeletedLookupValueIsOfferedOnlyToItemsThatUseIt()
		{
			BugPadDetailsForm form = NewWorkItem();
			((ComboBox)Get(form, "typeComboBox")).SelectedItem = "Task";
			string number = Save(form, "Write the manual");
			form.Close();
			DataRow task = LookupManager.GetLookupTable(LookupManager.Type).Rows.Find(LookupManager.GetLookupKey("Task", LookupManager.Type));
			// Task stays flagged as deleted only while the checks below run; the finally block
			// clears the flag again.
			task["Deleted"] = true;
			try
			{
				BugPadDetailsForm other = NewWorkItem();
				BugPadDetailsForm user = Open(number);

				Assert.DoesNotContain("Task", ((ComboBox)Get(other, "typeComboBox")).Items.Cast<object>());
				// A work item that already uses the deleted value still shows it as selected.
				Assert.Equal("Task", ((ComboBox)Get(user, "typeComboBox")).SelectedItem);
				other.Close();
				user.Close();
			}
			finally
			{
				task["Deleted"] = false;
			}
		}

		[Fact]
		public void WorkItemIsPrintedToPreviewAndDeleted()
		{
			BugPadDetailsForm form = NewWorkItem();
			string number = Save(form, "Printer jams");
			Guid id = Stored(number)[0].WorkItemID;

			IList previews = Answer(((Button)Get(form, "printButton")).PerformClick);
			// A note row added but not saved yet goes with the deletion too.
			WorkItemManager manager = (WorkItemManager)Get(form, "_workItemManager");
			// Values follow the History table's column order: row id, work item id, time and an
			// RTF note.
			manager.History.Rows.Add(Guid.NewGuid(), id, DateTime.Now, "{\\rtf1 Unsaved}");
			Answer(((Button)Get(form, "deleteButton")).PerformClick);

			Assert.Contains("Printer jams", (string)previews[0]);
			Assert.Equal(0, Stored(number).Count);
			Assert.Null(_program.MainForm.GetItemByWorkItemID(id));
			Assert.False(form.Visible);
		}
	}
}
