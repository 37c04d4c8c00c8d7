/*
 * Edits one comparison as a left value control, an operator drop-down and a right value control.
 * SetupControlsInternal builds these from the comparison, and later edits write back into that
 * same object and raise ValueChanged. Picking a different operator builds a new comparison of the
 * chosen type with the same operands and swaps it in through the parent. Commands either remove
 * this node or replace it with another kind, then lay out the whole tree again from the root.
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
	[System.Drawing.ToolboxBitmap(typeof(ComparisonUI), "Ticked0.ico")]
	public class ComparisonUI : EnvalidateUIBase
	{
		private WelveTec.Envalidate.ComparisonOperators.ComparisonBase _comparison;
		private IEnvalidateUI _leftValue;
		private MenuTextBox _comparisonOperator;
		private IEnvalidateUI _rightValue;

		private System.ComponentModel.Container components = null;

		public ComparisonUI()
		{
			InitializeComponent();

			CommandsInternal.Add(new Command(
									"Remove Comparison", this));
			CommandsInternal.Add(new Command(
									"Add Not", this));
			CommandsInternal.Add(new Command(
									"Change to Nested Rule", this));
			CommandsInternal.Add(new Command(
									"Change to All/Any", this));
		}

		private void InitializeComponent()
		{
			//
			// ComparisonUI
			//
			this.Name = "ComparisonUI";
			this.Size = new System.Drawing.Size(150, 16);
			this.BackColor = System.Drawing.SystemColors.Window;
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

		public override void SetupControlsInternal(object value)
		{
			ExceptionHelper.ExceptionIfNull(value, "value");
			
			_comparison = (WelveTec.Envalidate.ComparisonOperators.ComparisonBase)value;

			// The old handler is detached before the value control is reused or replaced, so one
			// edit never fires the handler twice.
			if (_comparison.LeftValue != null)
			{
				if (_leftValue != null)
					_leftValue.ValueChanged -=new EventHandler(_leftValue_ValueChanged);
				
				SetupValueControl(_comparison.LeftValue, this, _leftValue, ref _leftValue);
				_leftValue.ValueChanged +=new EventHandler(_leftValue_ValueChanged);
			}
			else
			{
				if (_leftValue != null)
					_leftValue.ValueChanged -=new EventHandler(_leftValue_ValueChanged);				
				
				ClearControl(ref _leftValue);
			}
			
			// The operator box is rebuilt on every setup, so its menu and selection always match
			// the current comparison's type.
			ClearControl(ref _comparisonOperator);
			_comparisonOperator = new MenuTextBox();
			Controls.Add(_comparisonOperator);
			_comparisonOperator.BringToFront();
			_comparisonOperator.AddMenuItems(UIData.ComparisonOperators);
			_comparisonOperator.SetSelectedItem(_comparison.GetType());
			_comparisonOperator.SelectedItemChanged += new EventHandler(_comparisonOperator_SelectedItemChanged);
			ToolTipControl.SetToolTip(_comparisonOperator.TextBox, (string)UIData.ToolTips[(int)ToolTipHelp.ComparisonOperator]);
			Command.BindCommands(_comparisonOperator, this);

			if (_comparison.RightValue != null)
			{
				// The left control gets its tooltip only when a right value exists.
				ToolTipControl.SetToolTip((Control)_leftValue, 
					(string)UIData.ToolTips[(int)ToolTipHelp.ComparisonValue]);
				
				if (_rightValue != null)
					_rightValue.ValueChanged -=new EventHandler(_rightValue_ValueChanged);

				SetupValueControl(_comparison.RightValue, this, _rightValue, ref _rightValue);
				_rightValue.ValueChanged +=new EventHandler(_rightValue_ValueChanged);
				ToolTipControl.SetToolTip((Control)_rightValue, 
					(string)UIData.ToolTips[(int)ToolTipHelp.ComparisonValue]);
			}
			else
			{
				if (_rightValue != null)
					_rightValue.ValueChanged -=new EventHandler(_rightValue_ValueChanged);				
				
				ClearControl(ref _rightValue);
			}
			// The menu is narrowed to the operators that suit the current left and right value
			// controls.
			FilterOperators(_comparisonOperator, _leftValue, _rightValue);
		}
		
		#region IEnvalidateUI Members

		/// <summary>
		/// Only the left value control's width counts.
		/// </summary>
		public override int MinimumWidth
		{
			get
			{	
				return _leftValue.MinimumWidth;
			}
		}


		public override void LayoutControls()
		{
			try
			{
				SetMemberToolTips(String.Empty);
				BeginLayout();
				LayoutControl((Control)_leftValue, 0, false, true);
				Graphics graphics = _comparisonOperator.CreateGraphics();
				// The 14 extra pixels leave room for the drop-down arrows. Text measuring 20 px
				// gives 34, which the 40 px floor below raises to 40.
				int operatorWidth = Convert.ToInt32(graphics.MeasureString(_comparisonOperator.Text, _comparisonOperator.Font).Width) + 14; //include extra space for arrows
				graphics.Dispose();
				LayoutControl(_comparisonOperator, Math.Max(40, operatorWidth), false, true);	
				LayoutControl((Control)_rightValue, 0, false, true);
			}
			finally
			{
				// EndLayout runs even when a layout step throws, so begin and end calls stay
				// paired.
				EndLayout();
			}
		}
		
		public override bool HandleCommand( ICommand command )
		{
			ExceptionHelper.ExceptionIfNull(command, "command");
			
			// Base commands, such as those shared by all nodes, get the first chance to handle the
			// command.
			if(base.HandleCommand(command))return true;

			// The root is read before this node is removed or replaced, so the tree can still be
			// laid out afterwards.
			IEnvalidateUI root = GetRoot();
			
			if(command.Text == "Remove Comparison")
				((EnvalidateUIBase)ParentUI).DeleteChild(this.Value);
			else if(command.Text == "Change to Nested Rule")
				((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(new NestedRule(), this.Value);
			else if(command.Text == "Change to All/Any")
			{
				// The existing comparison becomes the inner condition of a new All node and is not
				// discarded.
				LogicOperators.ConditionIteratorBase op = new LogicOperators.LogicAll();
				op.Condition = _comparison;
				((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(op, this.Value);
			}
			else 
				return false;

			root.LayoutControls();
			OnValueChanged(new System.EventArgs());
			return true;		
		}

		public override UI.DisplayInfo.DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			WelveTec.Envalidate.UI.DisplayInfo.DisplayInfoRecord rv = null;
			// Only one value control is asked. The right one is asked unless it is the caller, and
			// the left one only in that case. The parent is the fallback when that gives no
			// record.
			if (child != _rightValue && _rightValue != null)
			{	
				rv = _rightValue.GetDisplayInfo(child);
			}
			else if(child != _leftValue && _leftValue != null)
			{
				rv = _leftValue.GetDisplayInfo(child);
			}
			
			if(rv == null && ParentUI != null)
				rv = ParentUI.GetDisplayInfo(this);

			return rv;
		}
		#endregion
		
		public IEnvalidateUI LeftValueControl
		{
			get{return _leftValue;}
		}

		public IEnvalidateUI RightValueControl
		{
			get{return _rightValue;}
		}

		private void _comparisonOperator_SelectedItemChanged(object sender, EventArgs e)
		{
			WelveTec.Envalidate.ComparisonOperators.ComparisonBase newOperator;
			// The selected menu item holds a Type, and an instance of that type is created through
			// its parameterless constructor.
			newOperator = (WelveTec.Envalidate.ComparisonOperators.ComparisonBase)Activator.CreateInstance(_comparisonOperator.SelectedItem.Data as Type);
			newOperator.LeftValue = _comparison.LeftValue;
			newOperator.RightValue = _comparison.RightValue;
			((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(newOperator, this.Value);
		}

		private void _rightValue_ValueChanged(object sender, EventArgs e)
		{
			// The edited value is written back into the comparison before listeners are told of
			// the change.
			_comparison.RightValue = (WelveTec.Envalidate.IValue)_rightValue.Value;
			OnValueChanged(e);
			FilterOperators();
		}

		private void _leftValue_ValueChanged(object sender, EventArgs e)
		{			
			_comparison.LeftValue = (WelveTec.Envalidate.IValue)_leftValue.Value;
			OnValueChanged(e);
			FilterOperators();
		}

		/// <summary>
		/// Filtering removes menu entries, so the full operator list is restored before it is
		/// narrowed again.
		/// </summary>
		private void FilterOperators()
		{
			if (_comparisonOperator != null)
			{
				_comparisonOperator.MenuItems.Clear();
				_comparisonOperator.AddMenuItems(UIData.ComparisonOperators);
				FilterOperators(_comparisonOperator, _leftValue, _rightValue);
			}
		}
	}
}
