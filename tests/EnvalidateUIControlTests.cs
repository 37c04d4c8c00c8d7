/*
 * Hosts the condition editor's controls on a form and drives them as a user would, calling their
 * non-public handlers, then checks the edited objects and the number of ValueChanged events. xUnit
 * creates a new instance for each test, so each test gets a fresh form and ConditionUI, and
 * Dispose releases them.
 */
using System;
using System.Windows.Forms;
using WelveTec.Envalidate;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Envalidate.UI;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Envalidate.UI.Functions;
using Xunit;
using static WelveTec.Tests.MainWindowSession;
using static WelveTec.Tests.OptionsTests;

namespace WelveTec.Tests
{
	/// <summary>
	/// The condition editor's controls on a form of their own, behind the library's evaluation notice.
	/// </summary>
	[Collection("LocalDataProvider")]
	public class EnvalidateUIControlTests : IDisposable
	{
		/// <summary>
		/// Disposing the form in Dispose also disposes every control added to it.
		/// </summary>
		private readonly Form _form = new Form();
		private ConditionUI _root;
		/// <summary>
		/// Counts ValueChanged events from the root editor; tests reset it after Display so only
		/// the action under test is counted.
		/// </summary>
		private int _changes;

		public EnvalidateUIControlTests()
		{
			MessageBoxes.Dismiss(delegate { _root = new ConditionUI(); });
			_root.ValueChanged += delegate { _changes++; };
			_form.Controls.Add(_root);
		}

		public void Dispose()
		{
			_form.Dispose();
		}

		[Fact]
		public void ClearingOrPickingAValueIsAChange()
		{
			DataValue field = new DataValue();
			field.EntityName = "Version";
			field.Path = "Major";
			_root.UIData.EntityTypes.Add("Version", typeof(Version));
			GlobalDefinition limit = new GlobalDefinition(new Literal(5));
			_root.UIData.Globals.Add("Limit", limit);
			_root.Display(new Equals(field, new GlobalReference()));
			_changes = 0;

			// Delete pressed in the field's box, then Limit picked from the global's menu.
			Call(Field<MenuTextBox>(Find<DataValueUI>(_root), "textBox"), "OnKeyUp", new KeyEventArgs(Keys.Delete));
			Assert.NotEqual(0, _changes);
			_changes = 0;
			GlobalReferenceUI global = Find<GlobalReferenceUI>(_root);
			Call(global, "textBox_ShowingMenu", null, EventArgs.Empty);
			Field<MenuTextBox>(global, "textBox").SetSelectedItem(limit);

			Assert.NotEqual(0, _changes);
		}

		[Fact]
		public void LiteralIsShownWhateverItHolds()
		{
			// An eleven-digit string switched to Numeric.
			Literal number = new Literal("12345678901");
			_root.Display(new Equals(number, new Literal(1)));
			LiteralUI literal = Find<LiteralUI>(_root);
			// The editor holds the displayed literal itself, so later commands change that same
			// object.
			Assert.Same(number, literal.Value);
			literal.HandleCommand(new Command("Numeric", literal));
			// 12345678901 exceeds the int range, so the value is kept as a decimal.
			Assert.Equal(12345678901m, number.Value);

			// A literal set up with no editor around it.
			LiteralUI alone = new LiteralUI();
			alone.Display(new Literal("text"));
			Assert.Equal("text", alone.EditControl.Text);
			alone.EditControl.Text = "more";
			// Editing the text box writes straight into the literal's Value.
			Assert.Equal("more", ((Literal)alone.Value).Value);

			// Negative spans, read back from the spinners as a user's edit does.
			TimeSpanUI span = new TimeSpanUI();
			// One span of minus two hours and one that mixes negative days, hours and minutes
			// check that the sign survives the split across separate spinners.
			foreach (TimeSpan value in new TimeSpan[] { TimeSpan.FromHours(-2), new TimeSpan(-1, -2, -30, 0) })
			{
				span.Value = value;
				Call(span, "UpdateValueFromControls");
				Assert.Equal(value, span.Value);
			}
		}

		[Fact]
		public void EmptyParameterIsLaidOutInItsCall()
		{
			FunctionValue call = new FunctionValue("ToString", null);
			Parameter parameter = new Parameter();
			parameter.Value = new Literal("x");
			call.Parameters.Add(parameter);
			FunctionValueUI function = new FunctionValueUI();
			_form.Controls.Add(function);
			function.Display(call);

			// The call is laid out again with its parameter emptied.
			Find<ParameterUI>(function).Display(null);
			function.LayoutControls();
		}

		[Fact]
		public void UndoingARootDeleteRestoresTheRule()
		{
			LessThan left = new LessThan(new Literal(1), new Literal(2));
			LogicAnd both = new LogicAnd(left, new GreaterThan(new Literal(3), new Literal(2)));
			ValidationRule rule = new ValidationRule("Rule");
			rule.ActiveCondition = both;
			_root.UIData.ValidationRule = rule;
			// Keeps the rule's ActiveCondition in step with whatever the editor holds as its
			// value.
			_root.ValueChanged += delegate { rule.ActiveCondition = (ICondition)_root.Value; };
			_root.Display(both);

			Call(_root, "DeleteChild", left);
			_root.UndoChain.Undo();

			// Undo restores the very same LogicAnd instance, not a copy.
			Assert.Same(both, rule.ActiveCondition);
		}
	}
}
