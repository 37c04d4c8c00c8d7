/*
 * Edits a nested rule, a reference to another rule by name, through a single menu text box. The
 * box shows the referenced name, or a placeholder when none is set. Its menu lists every rule and
 * rule set in UIData.RuleSet and is filled only when first opened or clicked. Choosing an entry
 * stores its text as the rule name and lays out the tree again. Commands remove the node or swap
 * it for a comparison or an All/Any wrapper.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WelveTec.Envalidate;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Utilities;

namespace WelveTec.Envalidate.UI
{
	[ToolboxBitmap(typeof(NestedRuleUI), "Ticked0.ico")]
	public class NestedRuleUI : EnvalidateUIBase
	{
		private NestedRule _nestedRule;
		private MenuTextBox _textBox;

		private System.ComponentModel.Container components = null;

		public NestedRuleUI()
		{
			InitializeComponent();
			
			CommandsInternal.Add(new Command("Remove Nested Rule", this));
			CommandsInternal.Add(new Command("Add Not", this));
			CommandsInternal.Add(new Command("Change to Comparison", this));
			CommandsInternal.Add(new Command("Change to All/Any", this));
		}

		private void InitializeComponent()
		{
			// 
			// NestedRuleUI
			// 
			this.Name = "NestedRuleUI";
			this.Size = new System.Drawing.Size(150, 16);

		}
		#region Component Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		public void ClearControls()
		{
			// Disposing a child also removes it from Controls.
			while (Controls.Count > 0)
				Controls[0].Dispose();
			_textBox = null;
		}

		/// <summary>
		/// Every setup discards the old text box and builds a new one, whose menu starts empty.
		/// </summary>
		public override void SetupControlsInternal(object value)
		{
			_nestedRule = (NestedRule)value;
			ClearControls();

			_textBox = new MenuTextBox();
			Controls.Add(_textBox);
			_textBox.SelectedItemChanged +=new System.EventHandler(textBox_SelectedItemChanged);
			_textBox.MouseDown +=new MouseEventHandler(textBox_MouseDown);
			_textBox.KeyUp +=new KeyEventHandler(textBox_KeyUp);
			_textBox.ShowingMenu +=new EventHandler(textBox_ShowingMenu);			
			Command.BindCommands(_textBox, this);
			
			SetText();
		}

		private void SetMenuItems()
		{
			RuleSet root = UIData.RuleSet;

			PopulateMenuTextBox(root);
		}

		/// <summary>
		/// Walks the sets depth first. A set's own rules come first, then each child set is
		/// followed at once by its contents, all in one flat menu.
		/// </summary>
		private void PopulateMenuTextBox(RuleSet root)
		{
			foreach (IValidationRule rule in root.ValidationRules)
			{
				EnvalidateMenuItem newItem = new EnvalidateMenuItem(rule.Name, rule.Name, rule);
				_textBox.MenuItems.Add(newItem);
			}

			foreach (RuleSet childRoot in root.RuleSets)
			{
				EnvalidateMenuItem newItem = new EnvalidateMenuItem(childRoot.Name, childRoot.Name, childRoot);
				_textBox.MenuItems.Add(newItem);
				PopulateMenuTextBox(childRoot);
			}
		}

		private void SetText()
		{
			// An empty name means no rule is referenced yet, so a placeholder is shown.
			if (_nestedRule.RuleName.Length == 0)
			{
				_textBox.Text = "<Nested Rule>";
			}
			else
			{
				_textBox.Text = _nestedRule.RuleName;
			}
		}

		#region IEnvalidateUI Members

		public override int MinimumWidth
		{
			get
			{	
				return _textBox.Width;
			}
		}

		public override void LayoutControls()
		{
			if (_textBox != null)
			{
				_textBox.Left = 0;
			}

			// The control is exactly as wide as the text box, which sits at its left edge.
			Width = _textBox.Right;
			SetMemberToolTips((string)UIData.ToolTips[(int)ToolTipHelp.NestedRule]);
		}

		/// <summary>
		/// Empty on purpose: this node keeps whatever location it has and does not move.
		/// </summary>
		protected override void SetStartingLocation(ref System.Drawing.Point location)
		{
		}

		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");
			
			if(base.HandleCommand(command))return true;
			IEnvalidateUI root = GetRoot();

			// The parent is read before any change, since removing or replacing this node detaches
			// it.
			EnvalidateUIBase parent = (EnvalidateUIBase)ParentUI;
			
			if(command.Text == "Remove Nested Rule")
				parent.DeleteChild(this.Value);
			else if (command.Text == "Change to Comparison"){
				parent.ReplaceValueOrChild(
					NewComparison(),
					this.Value);}
			else if (command.Text == "Change to All/Any"){

				// The nested rule is kept as the inner condition of a new All node.
				LogicOperators.ConditionIteratorBase op = new LogicOperators.LogicAll();
				op.Condition = _nestedRule;
				parent.ReplaceValueOrChild(op, this.Value);}
			else 
				return false;
			
			root.LayoutControls();
			OnValueChanged(new System.EventArgs());
			return true;
		}

		public override UI.DisplayInfo.DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			return ParentUI.GetDisplayInfo(this);
		}
		#endregion

		private void textBox_MouseDown(object sender, MouseEventArgs e)
		{	
			// A right click rebuilds the command menu and attaches it to the text box. A left
			// click makes sure the rule menu is filled.
			if(e.Button == MouseButtons.Right)
			{
				MakeCommandMenu();
				_textBox.ContextMenu = ContextMenu;
			}
			else if (e.Button == MouseButtons.Left)
			{
				CheckMenuInit();
			}
		}

		private void CheckMenuInit()
		{
			// The menu is built only when it is missing or empty, so repeated clicks do not add
			// duplicate entries.
			if (!(_textBox.MenuItems != null &&  _textBox.MenuItems.Count  > 0))
			{
				SetMenuItems();							
			}
		}

		private void textBox_SelectedItemChanged(object sender, EventArgs e)
		{
			EnvalidateMenuItem selected = _textBox.SelectedItem;
			_nestedRule.RuleName = selected.ResultText;
			SetText();
			// A new name can change the text width, so the whole tree is laid out again from the
			// root.
			GetRoot().LayoutControls();
		}

		private void textBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
				ClearNestedRuleValue();
		}

		private void ClearNestedRuleValue()
		{
			// Delete resets the name to empty, and redisplaying brings back the placeholder text.
			_nestedRule.RuleName = "";
			Display(_nestedRule);			
		}

		private void textBox_ShowingMenu(object sender, EventArgs e)
		{
			CheckMenuInit();
		}
	}
}
