using System;
using System.Drawing;
using System.Windows.Forms;
using WelveTec.Utilities;
using WelveTec.Envalidate;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.UI;
using WelveTec.Envalidate.UI.EntityMenu;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Summary description for ConditionIterator.
	/// </summary>
	[ToolboxBitmap(typeof(ConditionIteratorUI), "Ticked0.ico")]
	public class ConditionIteratorUI : EnvalidateUIBase
	{
		/// <summary>
		/// The iterator model this control edits; replaced wholesale when the user picks a
		/// different iterator type.
		/// </summary>
		private ConditionIteratorBase _iterator;
		private MenuTextBox _logicOperator;
		private IEnvalidateUI _collectionUI;
		private AutoBorderTextBox _entityName;
		private IEnvalidateUI _conditionUI;
		private Label _leftBracket;
		private Label _rightBracket;
		private Label _comma1;
		private Label _comma2;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Commands are registered once here; HandleCommand matches them by their exact text, so
		/// the strings must stay in step.
		/// </summary>
		public ConditionIteratorUI()
		{
			InitializeComponent();

			CommandsInternal.Add(new Command("Remove Condition", this));
			CommandsInternal.Add(new Command("Add Not", this));
			CommandsInternal.Add(new Command("Change to Comparison", this));
			CommandsInternal.Add(new Command("Change to Nested Rule", this));
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		#region Designer Stuff
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ConditionIteratorUI
			// 
			this.Name = "ConditionIteratorUI";
			this.Size = new System.Drawing.Size(24, 13);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Clears all the controls except for the logic operator menu.
		/// </summary>
		/// <remarks>
		/// This is done to initialize each larger setup and avoid multiple
		/// creations.
		/// </remarks>
		public void ClearControls()
		{
			// Removing the children first and then unhooking handlers lets SetupControlsInternal
			// rebuild from scratch without duplicate controls or events firing into stale fields.
			// Disposing a child also removes it from Controls.
			while(Controls.Count > 0)
				Controls[0].Dispose();
			if(_logicOperator != null)
			{
				// Only the operator and condition handlers are unhooked; the collection and
				// entity-name handlers stay on the discarded controls.
				_logicOperator.SelectedItemChanged -= 
					new EventHandler(LogicOperator_SelectedItemChanged);
			}
			if(_conditionUI != null)
			{
				_conditionUI.ValueChanged -= 
					new EventHandler(_conditionUI_ValueChanged);
			}
			_logicOperator = null;
			_collectionUI = null;
			_entityName = null;
			_conditionUI = null;
			_leftBracket = null;
			_rightBracket = null;
			_comma1 = null;
			_comma2 = null;
		}

		/// <summary>
		/// Sets up the UI controls to display an existing logic operator.
		/// </summary>
		public override void SetupControlsInternal(object value)
		{
			// Throws on null, so the cast below only fails on a non-iterator value.
			ExceptionHelper.ExceptionIfNull(value, "value");
			_iterator = (ConditionIteratorBase) value;

			ClearControls();

			// Missing parts are filled in on the model itself, so displaying an incomplete
			// iterator also changes it.
			if(_iterator.Collection == null)
			{
				_iterator.Collection = new DataValue();
			}
			if(_iterator.Condition == null)
			{
				_iterator.Condition = NewComparison();
			}

			_logicOperator = new MenuTextBox();
			Controls.Add(_logicOperator);
			_logicOperator.AddMenuItems(UIData.IterativeLogicOperators);
			// Selecting by the iterator's runtime type raises SelectedItemChanged, but the handler
			// is attached only after this, so setup does not replace the iterator.
			_logicOperator.SetSelectedItem(_iterator.GetType());
			_logicOperator.SelectedItemChanged += 
				new EventHandler(LogicOperator_SelectedItemChanged);
			ToolTipControl.SetToolTip(_logicOperator.TextBox, (string) UIData.ToolTips[(int)ToolTipHelp.ConditionIterator]);
			Command.BindCommands(_logicOperator, this);
		
			// Creates the collection editor and stores it in _collectionUI through the ref
			// argument.
			SetupValueControl(_iterator.Collection, this, null, ref _collectionUI);
			_collectionUI.ValueChanged += 
				new EventHandler(_collectionUI_ValueChanged);
			ToolTipControl.SetToolTip((Control) _collectionUI, (string) UIData.ToolTips[(int)ToolTipHelp.ConditionIteratorCollection]);

			_comma1 = new Label();
			_comma1.Text = ",";
			_comma1.AutoSize = true;
			_comma1.BackColor = SystemColors.Window;
			Controls.Add(_comma1);
			_comma1.BringToFront();

			_entityName = new AutoBorderTextBox();
			_entityName.Text = _iterator.EntityName;
			_entityName.TextChanged += 
				new EventHandler(_entityName_TextChanged);
			_entityName.Name = "TextBox";
			ToolTipControl.SetToolTip(_entityName.TextBox, (string) UIData.ToolTips[(int)ToolTipHelp.ConditionIteratorEntity]);
			Command.BindCommands(_entityName, this);
			Controls.Add(_entityName);

			// Always true after the defaulting above, so _comma2 and _conditionUI are always
			// created here.
			if(_iterator.Condition != null)
			{
				_conditionUI = new ConditionUI();
				Controls.Add((Control) _conditionUI);
				_conditionUI.SetupControls(_iterator.Condition);
				_conditionUI.ValueChanged += 
					new EventHandler(_conditionUI_ValueChanged);
				ToolTipControl.SetToolTip((Control) _conditionUI, (string) UIData.ToolTips[(int)ToolTipHelp.ConditionIteratorCondition]);

				_comma2 = new Label();
				_comma2.Text = ",";
				_comma2.AutoSize = true;
				_comma2.BackColor = SystemColors.Window;
				Controls.Add(_comma2);
				_comma2.BringToFront();
			}

			_leftBracket = new Label();
			_leftBracket.Text = "(";
			_leftBracket.AutoSize = true;
			_leftBracket.BackColor = SystemColors.Window;
			Controls.Add(_leftBracket);
			// Bringing separator labels to the front keeps them drawn above neighbouring controls
			// they may overlap.
			_leftBracket.BringToFront();
			_rightBracket = new Label();
			_rightBracket.Text = ")";
			_rightBracket.AutoSize = true;
			_rightBracket.BackColor = SystemColors.Window;
			Controls.Add(_rightBracket);
		}

		/// <summary>
		/// Valid only after SetupControlsInternal; before that _logicOperator is null.
		/// </summary>
		public override int MinimumWidth
		{
			get {return _logicOperator.Width;}
		}

		/// <summary>
		/// Performs the layout for the control.
		/// </summary>
		/// <remarks>
		/// This is to work around the .NET's lack of clear layout whenever a
		/// control's internal structure changes (changing docking, adding to
		/// or removing from the Controls collections).  Starting at the leaf
		/// nodes, each control gets laid out and the parent controls are 
		/// relayed out.  To support scalability, only the parent control of has
		/// to be laid out by the recipient.
		/// </remarks>
		public override void LayoutControls()
		{
			// Order of calls is the on-screen order: operator ( collection , name , condition ).
			// The commas use a 35 offset unlike the other controls.
			try
			{
				BeginLayout();
				LayoutControl(_logicOperator, 0, false, true);
				LayoutControl(_leftBracket, 0, false, true);
				LayoutControl((Control) _collectionUI, 0, false, true);
				LayoutControl(_comma1, 35, false, false);
				LayoutControl(_entityName, 0, false, true);
				LayoutControl(_comma2, 35, false, false);
				LayoutControl((Control) _conditionUI, 0, false, true);
				LayoutControl(_rightBracket, 0, false, true);
			}
			finally
			{
				// EndLayout runs even if a child layout throws, so layout is never left suspended.
				EndLayout();
			}
		}

		/// <summary>
		/// Handles a command and returns true if it handled the command.
		/// </summary>
		/// <remarks>
		/// Passes the handling up to the parent UI and then handles anything
		/// unhandled itself.
		/// </remarks>
		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			if(base.HandleCommand(command))
			{
				return true;
			}
			// Root is fetched before the model change so the whole tree can be laid out after this
			// control is replaced.
			IEnvalidateUI root = GetRoot();
			EnvalidateUIBase iterParent = (EnvalidateUIBase) ParentUI;

			// Each branch swaps this iterator in the parent for something else; the parent must be
			// an EnvalidateUIBase.
			if(command.Text == "Remove Condition")
			{
				iterParent.DeleteChild(Value);
			}
			else if(command.Text == "Change to Comparison")
			{
				iterParent.ReplaceValueOrChild(NewComparison(), Value);
			}
			else if(command.Text == "Change to Nested Rule")
			{
				iterParent.ReplaceValueOrChild(new NestedRule(), Value);
			}
			else
			{
				return false;
			}

			root.LayoutControls();
			OnValueChanged(new EventArgs());
			return true;
		}

		/// <summary>
		/// Gets the DisplayInfoRecord for a specific child.
		/// </summary>
		/// <returns>null; this cannot have display info for any child.</returns>
		public override WelveTec.Envalidate.UI.DisplayInfo.DisplayInfoRecord
			GetDisplayInfo(IEnvalidateUI child)
		{
			return null;
		}

		private void LogicOperator_SelectedItemChanged(
			object sender, EventArgs e)
		{
			// The menu item's Data holds the iterator Type; the new instance takes over
			// collection, condition and entity name so switching the operator keeps the user's
			// edits.
			ConditionIteratorBase newIterator = (ConditionIteratorBase) 
				Activator.CreateInstance(_logicOperator.SelectedItem.Data as Type);
			newIterator.Collection = _iterator.Collection;
			newIterator.Condition = _iterator.Condition;
			newIterator.EntityName = _iterator.EntityName;
			((EnvalidateUIBase) ParentUI).ReplaceValueOrChild(newIterator, Value);
			Display(newIterator);
		}

		private void _entityName_TextChanged(object sender, EventArgs e)
		{
			// Every keystroke writes through to the model and relays out the whole tree because
			// the name box resizes with its text.
			_iterator.EntityName = _entityName.Text;			
			GetRoot().LayoutControls();
			OnValueChanged(new EventArgs());
		}

		private void _conditionUI_ValueChanged(object sender, EventArgs e)
		{
			_iterator.Condition = (ICondition) _conditionUI.Value;
			OnValueChanged(e);
		}

		private void _collectionUI_ValueChanged(object sender, EventArgs e)
		{
			_iterator.Collection = (IValue) _collectionUI.Value;
			OnValueChanged(e);
		}
	}
}
