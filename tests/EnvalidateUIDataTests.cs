/*
 * Exercises the parts of the editor UI that involve no user input: checking operators by operand
 * type, showing broken rules beside bound controls, loading list items from objects, and building
 * menus from shared items.
 */
using System.Collections;
using System.Data;
using System.Windows.Forms;
using WelveTec.Envalidate;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.UI;
using WelveTec.Envalidate.UI.DisplayInfo;
using WelveTec.Envalidate.UI.EntityMenu;
using Xunit;

namespace WelveTec.Tests
{
	public class EnvalidateUIDataTests
	{
		[Fact]
		public void IsOperatorValidFollowsTheValidOperandTypes()
		{
			EnvalidateUIData data = EnvalidateUIData.CreateDefaultUIData();

			Assert.True(data.IsOperatorValid(typeof(MatchRegex), typeof(string), typeof(string)));
			// A regex needs a string on the left, so an int left side fails.
			Assert.False(data.IsOperatorValid(typeof(MatchRegex), typeof(int), typeof(string)));
			Assert.False(data.IsOperatorValid(typeof(Multiply), typeof(string), typeof(decimal)));
			// Operators without entries (such as BugPad's IsLike) and unknown operand types pass.
			Assert.True(data.IsOperatorValid(typeof(Equals), typeof(int), typeof(string)));
			Assert.True(data.IsOperatorValid(typeof(Multiply), typeof(object), typeof(decimal)));
		}

		[Fact]
		public void BrokenRuleIsShownOnTheControlBoundToItsColumn()
		{
			DataTable items = new DataTable("WorkItem");
			items.Columns.Add("Description");
			// The empty Description breaks the rule, whose valid condition expects "Crash".
			items.Rows.Add("");
			DataValue description = new DataValue();
			description.EntityName = "WorkItem";
			description.Path = "Description";
			ValidationRule rule = new ValidationRule("Described");
			rule.ValidCondition = new Equals(description, new Literal("Crash"));
			rule.Message = new Literal("Say what happens");
			RuleSet rules = new RuleSet();
			rules.ValidationRules.Add(rule);
			rules.Entities["WorkItem"] = items.Rows[0];
			using (Form form = new Form())
			{
				TextBox box = new TextBox();
				box.DataBindings.Add("Text", items, "Description");
				form.Controls.Add(box);
				BrokenRuleDisplay display = new BrokenRuleDisplay(form);
				// Links rule data paths to the controls bound to them, here the TextBox bound to
				// Description.
				display.BuildPropertyLinks(form);

				display.DisplayBrokenRules(rules.Validate());
				// The error text joins the rule's name and its message with ": ".
				Assert.Equal("Described: Say what happens", display.GetError(box));
			}
		}

		[Fact]
		public void ListItemsLoadedFromObjectsTakeANullNameAsEmpty()
		{
			DisplayInfoRecord record = new DisplayInfoRecord();
			// Value is the text member and Key the value member, so the entries give the values 1
			// and 2 with the texts "Open" and null.
			record.LoadItems(new object[] { new DictionaryEntry(1, "Open"), new DictionaryEntry(2, null) }, "Value", "Key");
			Assert.Equal(new object[] { 1, 2 }, new object[] { ((ListDisplayPropertyItem)record.Items[0]).Value, ((ListDisplayPropertyItem)record.Items[1]).Value });
			Assert.Equal("", ((ListDisplayPropertyItem)record.Items[1]).Text);
		}

		[Fact]
		public void SubmenuOfAnEarlierMenuOpensEmpty()
		{
			MenuHelper helper = new MenuHelper();
			EnvalidateMenuItem entity = new EnvalidateMenuItem("WorkItem", "", null, true);
			entity.SubItems = new ArrayList { new EnvalidateMenuItem("Description", "WorkItem.Description") };
			MenuItem earlier = helper.BuildMenu(new ArrayList { entity }).MenuItems[0];
			// A second menu is built from the same item objects before the entity in the first
			// menu is clicked.
			helper.BuildMenu(new ArrayList { entity });

			earlier.PerformClick();
			// The first sub-item of the earlier menu ends up disabled.
			Assert.False(earlier.MenuItems[0].Enabled);
		}
	}
}
