/*
 * Drives the preferences dialog as a user would, by setting its private controls and invoking its
 * private click and label-edit handlers through MainWindowSession's reflection helpers. After that
 * it checks what ended up in Preferences.Instance and in LocalDataProvider's lookup tables. xUnit
 * builds a new instance per test, so each test gets a fresh MainWindowSession and a shown
 * PreferencesForm, and Dispose releases both afterwards. The tests that read stored rules first
 * call Preferences' non-public CancelRuleChanges, so they see what OK stored rather than the
 * editor's working copy. Membership of the "LocalDataProvider" collection makes these tests run
 * one at a time with the other server tests.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using WelveTec.BugPadFormsUI;
using WelveTec.Envalidate;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Envalidate.UI;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Envalidate.UI.Functions;
using Xunit;

namespace WelveTec.Tests
{
	/// <summary>
	/// Edit > Options on a compact file: what OK stores and what Cancel undoes.
	/// </summary>
	[Collection("LocalDataProvider")]
	public class OptionsTests : IDisposable
	{
		/// <summary>
		/// Created before the form, and disposed after it in Dispose.
		/// </summary>
		private readonly MainWindowSession _session = new MainWindowSession();
		private readonly PreferencesForm _form = new PreferencesForm();

		public OptionsTests()
		{
			// Showing the form creates its window handles, which focus, selected text and tab
			// switching in the tests rely on.
			_form.Show();
		}

		public void Dispose()
		{
			_form.Dispose();
			_session.Dispose();
		}

		private T Get<T>(string name)
		{
			// Reads a private field of the form by name, so a renamed designer field breaks the
			// tests here rather than at compile time.
			return MainWindowSession.Field<T>(_form, name);
		}

		/// <summary>
		/// Shows the control's tab, as the user does before clicking there.
		/// </summary>
		private T OnTab<T>(string name) where T : Control
		{
			T control = Get<T>(name);
			// The cast assumes the control sits directly on a tab page; a control nested in a
			// panel would make it throw InvalidCastException.
			Get<TabControl>("tabControl").SelectedTab = (TabPage)control.Parent;
			return control;
		}

		private void Click(string button)
		{
			// Handlers follow the designer's name + "_Click" pattern, so "okButton" runs
			// okButton_Click with a null sender and EventArgs.Empty.
			MainWindowSession.Call(_form, button + "_Click", null, EventArgs.Empty);
		}

		private static DataValue Field(string path)
		{
			// Used on both sides of the IsEquivalent checks, so stored and expected conditions
			// name the same WorkItem path.
			DataValue value = new DataValue();
			value.EntityName = "WorkItem";
			value.Path = path;
			return value;
		}

		/// <summary>
		/// Adds a value to the Type list and renames it as the label edit does; returns its row.
		/// </summary>
		private int AddType(string name)
		{
			Click("addListItemButton");
			ListView list = Get<ListView>("listItemsListView");
			// The new row is the last one, so its index is Count - 1; with the three seeded types
			// Bug, Feature and Task, Chore lands at index 3.
			MainWindowSession.Call(_form, "listItemsListView_AfterLabelEdit", null, new LabelEditEventArgs(list.Items.Count - 1, name));
			return list.Items.Count - 1;
		}

		[Fact]
		public void OkStoresEveryTab()
		{
			Get<RadioButton>("promptAutoSynchRadioButton").Checked = true;
			Get<CheckBox>("domainNameCheckBox").Checked = true;
			Get<NumericUpDown>("attachmentSizeNumericUpDown").Value = 500;
			Get<ComboBox>("imageComboBox").SelectedIndex = 2;
			// The Blue rule moves to the top and gets a condition.
			OnTab<ListView>("iconListView").Items[2].Selected = true;
			Click("iconUpButton");
			Click("iconUpButton");
			Get<ConditionUI>("iconCondition").Display(new Equals(Field("Priority"), new Literal(1)));
			// Type list: Bug, Feature, Task becomes Feature, Bug, Chore.
			ListView list = OnTab<ListView>("listItemsListView");
			// After this the list is Bug, Feature, Task, Chore; moving row 0 down gives Feature,
			// Bug, Task, Chore, and removing row 2 takes out Task.
			AddType("Chore");
			list.Items[0].Selected = true;
			Click("itemDownButton");
			list.Items[2].Selected = true;
			Click("removeListItemButton");
			// Only switches to the rules tab; the returned button is not used.
			OnTab<Button>("addDataRuleButton");
			Click("addDataRuleButton");
			Get<TextBox>("dataRuleNameTextBox").Text = "Estimate required";
			Get<ConditionUI>("validCondition").Display(new GreaterThan(Field("Estimate"), new Literal(0)));
			Get<ExpressionUI>("messageExpression").Display(new Literal("Bugs need an estimate"));

			Click("okButton");

			Preferences preferences = Preferences.Instance;
			// Reloading after OK means an assertion passes only if OK wrote the value to storage.
			MainWindowSession.Call(preferences, "CancelRuleChanges");
			preferences.LoadSystemPreferences();
			Assert.Equal(SynchPolicy.Prompt, preferences.AutoSynchPolicy);
			Assert.True(preferences.IncludeDomainInUserNames);
			Assert.Equal(500, preferences.MaxAttachmentSize);
			// Matches imageComboBox's SelectedIndex of 2 set above.
			Assert.Equal(2, preferences.DefaultIconColor);
			WorkItemIcon first = (WorkItemIcon)preferences.WorkItemIcons[0];
			Assert.Equal(2, first.ImageIndex);
			// The editor keeps numbers as decimals.
			Assert.True(first.Condition.IsEquivalent(new Equals(Field("Priority"), new Literal(1m))));
			ValidationRule rule = (ValidationRule)preferences.DataRules.ValidationRules[0];
			Assert.Equal("Estimate required", rule.Name);
			Assert.True(rule.ValidCondition.IsEquivalent(new GreaterThan(Field("Estimate"), new Literal(0m))));
			Assert.True(rule.Message.IsEquivalent(new Literal("Bugs need an estimate")));
			// Read from the provider rather than the form, so the order and deletions must have
			// reached the stored lookups.
			DataTable types = LocalDataProvider.Instance.GetLookups().Tables["WorkItemType"];
			// Task is still in the table with Deleted set, so removing a type marks it instead of
			// dropping the row; the elements compare by object equality, so the columns must hold
			// boxed ints and bools.
			Assert.Equal(new object[] { 0, 1, true, false }, new[] { types.Select("TypeName = 'Feature'")[0]["ItemIndex"], types.Select("TypeName = 'Bug'")[0]["ItemIndex"],
				types.Select("TypeName = 'Task'")[0]["Deleted"], types.Select("TypeName = 'Chore'")[0]["Deleted"] });
		}

		[Fact]
		public void NumberTypedIntoAConditionIsStored()
		{
			OnTab<Button>("addDataRuleButton");
			Click("addDataRuleButton");
			ConditionUI condition = Get<ConditionUI>("validCondition");
			condition.Display(new LessOrEqual(Field("Priority"), new Literal(0)));
			// 5 typed over the literal's 0.
			TextBox box = Find<TextBox>(Find<NumericUpDown>(condition));
			// Focus, select all and then replacing SelectedText stand in for the keystrokes that
			// overwrite the 0 with 5.
			box.Focus();
			box.SelectAll();
			box.SelectedText = "5";

			Click("okButton");

			// The check below expects 5m because the editor stores typed numbers as decimals.
			MainWindowSession.Call(Preferences.Instance, "CancelRuleChanges");
			ValidationRule rule = (ValidationRule)Preferences.Instance.DataRules.ValidationRules[0];
			Assert.True(rule.ValidCondition.IsEquivalent(new LessOrEqual(Field("Priority"), new Literal(5m))));
		}

		/// <summary>
		/// Depth-first search of the child controls in Controls order, testing each child before
		/// its descendants; the parent itself is never tested, and null comes back when nothing
		/// matches.
		/// </summary>
		internal static T Find<T>(Control parent) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				T found = control as T ?? Find<T>(control);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void RuleEditorMenusOpenOnCallsAndCurrentItems()
		{
			OnTab<Button>("addDataRuleButton");
			Click("addDataRuleButton");
			ConditionUI condition = Get<ConditionUI>("validCondition");
			// A right click on a call with an argument of unknown type, then on one on a current
			// item outside any aggregate.
			FunctionValue part = new FunctionValue("Substring", Field("Description"));
			part.Parameters.Add(new Parameter { Value = new Literal(1m) });
			condition.Display(new Equals(part, new Literal("x")));
			MainWindowSession.Call(Find<FunctionValueUI>(condition), "MakeCommandMenu");
			condition.Display(new Equals(new FunctionValue("Trim", new ContextItem(0)), new Literal("x")));
			MainWindowSession.Call(Find<FunctionValueUI>(condition), "MakeCommandMenu");

			// Sum of the history with <Current Item>(0) > Value picked as its field; the current item
			// does not become an entity of later menus.
			Sum sum = new Sum();
			sum.Collection = Field("WorkItemHistory");
			// An empty path leaves the property editor with no field picked, so the menu has to
			// offer one.
			sum.Field = new PropertyValue(new ContextItem(0), "");
			condition.Display(new GreaterThan(sum, new Literal(0)));
			MenuTextBox path = Find<MenuTextBox>(Find<PropertyValueUI>(condition));
			// ContextMenu is read only after both non-public steps have run.
			MainWindowSession.Call(path, "OnBeforeShowMenu", EventArgs.Empty);
			MainWindowSession.Call(path, "BuildMenu");
			// The first top-level entry is taken as the current item; each of its subitems whose
			// text starts with "Value" is clicked.
			MenuItem current = path.ContextMenu.MenuItems[0];
			current.PerformClick();
			foreach (MenuItem item in current.MenuItems)
				if (item.Text.StartsWith("Value"))
					item.PerformClick();
			Assert.Equal("Value", ((PropertyValue)Find<PropertyValueUI>(condition).Value).Path);
			// Picking a field under the current item must not add "<Current Item>" to the entity
			// list that later menus are built from.
			Assert.False(condition.UIData.EntityTypes.Contains("<Current Item>"));
		}

		[Fact]
		public void RuleEditorAddsTermsAtTheEndAndCopiesOnlyTheSelectedLine()
		{
			OnTab<Button>("addDataRuleButton");
			Click("addDataRuleButton");
			// Add Expression Term from "a" of "a" + ("b" + "c"), with the focus elsewhere.
			ExpressionUI message = Get<ExpressionUI>("messageExpression");
			// "a" is the outer Add's left value, while "c" is the innermost right value.
			message.Display(new Add(new Literal("a"), new Add(new Literal("b"), new Literal("c"))));
			Control a = (Control)message.LeftValueControl;
			MainWindowSession.Call(a, "MakeCommandMenu");
			foreach (MenuItem item in a.ContextMenu.MenuItems)
				if (item.Text == "Add Expression Term")
					item.PerformClick();
			// The empty term is appended after "c" at the end of the chain, not next to "a" where
			// the menu was opened.
			Assert.True(((IValue)message.Value).IsEquivalent(new Add(new Literal("a"), new Add(new Literal("b"), new Add(new Literal("c"), new Literal(""))))));

			// Delete in a literal's box with an empty clipboard deletes its selected text.
			ConditionUI condition = Get<ConditionUI>("validCondition");
			condition.Display(new Equals(Field("Description"), new Literal("abc")));
			AutoBorderTextBox box = Find<AutoBorderTextBox>(Find<LiteralUI>(condition));
			box.TextBox.SelectAll();
			// EditDelete works on the active control, and clearing the clipboard first sets up the
			// empty-clipboard case.
			condition.ActiveControl = box;
			Clipboard.Clear();
			Assert.True(condition.EditDelete());
			Assert.Equal("", box.TextBox.Text);

			// Copy of the selected first line of "Priority = 1 and (Priority = 2 or Priority = 3)"; Undo
			// then has nothing to take back, and a paste into "Estimate = 9 and Estimate = 8" adds the line.
			Func<ICondition> rule = () => new LogicAnd(new Equals(Field("Priority"), new Literal(1m)),
				new LogicOr(new Equals(Field("Priority"), new Literal(2m)), new Equals(Field("Priority"), new Literal(3m))));
			condition.Display(rule());
			// Selected is a non-public instance property of GroupableControl, so it is set through
			// reflection.
			typeof(GroupableControl).GetProperty("Selected", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(condition, true);
			Assert.True(condition.Copy());
			condition.UndoChain.Undo();
			// rule() builds a new tree on each call, so the comparison is between equivalent
			// trees, not the same object.
			Assert.True(((ICondition)condition.Value).IsEquivalent(rule()));
			ConditionUI active = Get<ConditionUI>("activeCondition");
			active.Display(new LogicAnd(new Equals(Field("Estimate"), new Literal(9m)), new Equals(Field("Estimate"), new Literal(8m))));
			// Trace: into And(Estimate = 9, Estimate = 8) only Priority = 1 is pasted, and it
			// lands as And(Priority = 1, Estimate = 8) in place of the second term.
			active.Paste();
			Assert.True(((ICondition)active.Value).IsEquivalent(new LogicAnd(new Equals(Field("Estimate"), new Literal(9m)),
				new LogicAnd(new Equals(Field("Priority"), new Literal(1m)), new Equals(Field("Estimate"), new Literal(8m))))));
		}

		[Fact]
		public void OfflineOnlyTheUserTabIsLeft()
		{
			LocalDataProvider.Instance.GoOffline(true);
			// A new form is built because _form was created while online, and the tab set is
			// decided when a form is made.
			using (PreferencesForm form = new PreferencesForm())
			{
				TabControl.TabPageCollection pages = MainWindowSession.Field<TabControl>(form, "tabControl").TabPages;
				Assert.Equal("userTabPage", ((TabPage)Assert.Single(pages)).Name);
			}
		}

		[Fact]
		public void CancelUndoesListAndRuleEdits()
		{
			OnTab<ListView>("listItemsListView");
			AddType("Chore");
			// The rules tab is not selected first, since only the stored result after Cancel is
			// checked.
			Click("addDataRuleButton");

			Click("cancelButton");

			Assert.Empty(Preferences.Instance.DataRules.ValidationRules);
			// Chore is absent from both the cached lookup table and the provider's lookups, and
			// the provider still holds exactly the three seeded types.
			Assert.Empty(LookupManager.GetLookupTable("WorkItemType").Select("TypeName = 'Chore'"));
			Assert.Equal(3, LocalDataProvider.Instance.GetLookups().Tables["WorkItemType"].Rows.Count);
		}
	}
}
