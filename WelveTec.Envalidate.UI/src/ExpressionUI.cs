/*
 * Shows one arithmetic value as a left operand control, and, when the value is a binary operator
 * with a right operand, an operator menu and a right operand control. The right side can be
 * another ExpressionUI, so a longer expression is a chain nested to the right.
 * SetupControlsInternal builds or reuses the child controls from the value, and LayoutControls
 * places them in display order. Edits in the child controls are written back into the shared
 * _expression object before ValueChanged is raised upward. HandleCommand changes the expression
 * tree, then clears highlighting and lays out again from the root, while PreviewCommand highlights
 * the part a command would affect.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using WelveTec.Envalidate;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Utilities;
using WelveTec.Utilities.Undo;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Envalidate.UI.License;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Summary description for ExpressionUI.
	/// </summary>
	[LicenseProvider(typeof(EnvalidateUILicenseProvider))]
	[ToolboxBitmap(typeof(ExpressionUI), "FormulaEvaluator.bmp")]

	public class ExpressionUI : GroupableControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Either a BinaryArithmeticOperatorBase, whose operands are shown by _leftValue and
		/// _rightValue, or any other IValue, shown whole in _leftValue; child edits are written
		/// straight into this object.
		/// </summary>
		IValue _expression;
		IEnvalidateUI _leftValue;
		IEnvalidateUI _rightValue;
		/// <summary>
		/// Exists only while the expression is binary with a non-null right value; it is rebuilt on
		/// every setup.
		/// </summary>
		MenuTextBox _arithmeticOperator;
		/// <summary>
		/// The bracket labels exist only while the left operand control is itself an ExpressionUI,
		/// so they wrap just that nested term.
		/// </summary>
		Label _leftBracket;
		Label _rightBracket;

		/// <summary>
		/// Each command is created once, so GetCommands can add and remove the same instances from
		/// CommandsInternal by reference.
		/// </summary>
		ICommand _groupCommand;
		ICommand _ungroupCommand;
		ICommand _moveLeftCommand;
		ICommand _moveRightCommand;

		public ExpressionUI()
		{
			CheckLicense();

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			_groupCommand = new Command("Group", this);
			_ungroupCommand = new Command("Un-group", this);
			_moveLeftCommand = new Command("Move Left", this);
			_moveRightCommand = new Command("Move Right", this);
		}

		public override IEnvalidateUI LeftValueControl
		{
			get
			{
				return _leftValue;
			}
		}

		public override IEnvalidateUI RightValueControl
		{
			get
			{
				return _rightValue;
			}
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			//
			// ExpressionUI
			//
			this.Name = "ExpressionUI";
			this.Size = new System.Drawing.Size(150, 24);
			this.BackColor = SystemColors.Window;
		}
		#endregion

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

		public override void SetupControlsInternal(object value)
		{
			_expression = (IValue)value;

			IValue li;
			// For a binary operator only the left operand goes to the left control; any other
			// value is shown whole there.
			BinaryArithmeticOperatorBase baoBase = _expression as BinaryArithmeticOperatorBase;
			if (baoBase != null)
			{
				li = baoBase.LeftValue;
			}
			else
			{
				li = _expression;
			}

			// Left
			if (li != null)
			{
				if (_leftValue != null)
				{
					// The handler is detached before setup, so a control that SetupValueControl
					// reuses does not end up with the handler attached twice.
					_leftValue.ValueChanged -= new EventHandler(_leftValue_ValueChanged);
				}

				// The field is updated through the ref argument, and the handler is then attached
				// to whichever control it now holds.
				EnvalidateUIBase.SetupValueControl(li, this, _leftValue, ref _leftValue);
				_leftValue.ValueChanged += new EventHandler(_leftValue_ValueChanged);
				((Control)_leftValue).BringToFront();
			}
			else
			{
				if (_leftValue != null)
				{
					_leftValue.ValueChanged -= new EventHandler(_leftValue_ValueChanged);
				}

				ClearControl(ref _leftValue);
			}

			// Arithmetic Operator
			if (baoBase != null && baoBase.RightValue != null)
			{
				ToolTipControl.SetToolTip((Control)_leftValue, (string)UIData.ToolTips[(int)ToolTipHelp.ArithmeticValue]);

				// The operator menu is always replaced rather than reused. Its selection is set
				// from the runtime type of the expression before the handler is attached, so that
				// initial selection never reaches _arithmeticOperator_SelectedItemChanged.
				ClearControl(ref _arithmeticOperator);
				_arithmeticOperator = new MenuTextBox();
				_arithmeticOperator.AddMenuItems(UIData.ArithmeticOperators);
				this.AddControl(_arithmeticOperator);
				_arithmeticOperator.BringToFront();
				_arithmeticOperator.SetSelectedItem(_expression.GetType());
				_arithmeticOperator.SelectedItemChanged += new EventHandler(_arithmeticOperator_SelectedItemChanged);
				ToolTipControl.SetToolTip(_arithmeticOperator.TextBox, (string)UIData.ToolTips[(int)ToolTipHelp.ArithmeticOperator]);

				if (_rightValue != null)
				{
					_rightValue.ValueChanged -= new EventHandler(_rightValue_ValueChanged);
				}

				EnvalidateUIBase.SetupValueControl(baoBase.RightValue, this, _rightValue, ref _rightValue);
				_rightValue.ValueChanged += new EventHandler(_rightValue_ValueChanged);
				ToolTipControl.SetToolTip((Control)_rightValue, (string)UIData.ToolTips[(int)ToolTipHelp.ArithmeticValue]);
			}
			else 
			{
				// Without a right operand, the operator menu and the right control are both
				// removed, and the handler is detached first.
				ClearControl(ref _arithmeticOperator);

				if (_rightValue != null)
				{
					_rightValue.ValueChanged -= new EventHandler(_rightValue_ValueChanged);
				}

				ClearControl(ref _rightValue);
			}

			// For (a + b) * c the left control is an ExpressionUI for a + b, so brackets are
			// created once and reused on later setups.
			if (_leftValue is ExpressionUI)
			{
				if (_leftBracket == null)
				{
					_leftBracket = new Label();
					_leftBracket.Text = "(";
					_leftBracket.AutoSize = true;
					_leftBracket.BackColor = SystemColors.Window;
					this.AddControl(_leftBracket);
				}
				_leftBracket.BringToFront();

				if (_rightBracket == null)
				{
					_rightBracket = new Label();
					_rightBracket.Text = ")";
					_rightBracket.AutoSize = true;
					_rightBracket.BackColor = SystemColors.Window;
					this.AddControl(_rightBracket);
					_rightBracket.BringToFront();
				}
			}
			else
			{
				ClearControl(ref _leftBracket);
				ClearControl(ref _rightBracket);
			}

			FilterOperators(_arithmeticOperator, _leftValue, _rightValue);
		}

		public override int MinimumWidth
		{
			get
			{
				// Only the left side counts: a left operand minimum of 80 plus a visible bracket 8
				// wide gives 88.
				int min = _leftValue.MinimumWidth;
				if (_leftBracket != null && _leftBracket.Visible)
				{
					min += _leftBracket.Width;
				}

				return min;
			}
		}

		public override void LayoutControls()
		{
			try
			{
				SetMemberToolTips("");
				BeginLayout();
				// The call order sets the visual order "(", left operand, ")", operator, right
				// operand, which keeps the brackets around the left term only.
				LayoutControl(_leftBracket, 0, false, true);
				LayoutControl((Control)_leftValue, 0, false, true);
				LayoutControl(_rightBracket, 0, false, true);
				LayoutControl(_arithmeticOperator, 30, false, true);
				LayoutControl((Control)_rightValue, 0, false, true);
			}
			finally
			{
				// EndLayout runs in finally, so every BeginLayout is paired even when a layout
				// call throws.
				EndLayout();
			}
		}

		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			// The root is fetched before the command changes the tree, and it is the root, not
			// this control, that is re-laid out afterwards.
			IEnvalidateUI root = this.GetRoot();

			if (command.Text == "Add Expression Term")
			{
				HandleAddExpressionCommand();
			}
			else if (command.Text == "Copy" || command.Text == "Cut" || command.Text == "Delete")
			{
				// Copy, Cut and Delete go to the group edit handler before the base class sees
				// them.
				HandleGroupEditCommand(command);
			}
			else if (command.Text == "Paste" && !(this.ActiveControl != LeftValueControl && (RightValueControl is ExpressionUI)))
			{
				// Paste reaches here only when the left operand has focus or the right operand is
				// not a nested ExpressionUI; otherwise it falls through to the base class.
				HandleGroupEditCommand(command);
			}
			else if (base.HandleCommand(command))
			{
				// When the base class handles a command, this method returns at once and skips the
				// highlight reset and relayout below.
				return true;
			}
			else if (command.Text == "Group")
			{
				HandleGroupCommand();
			}
			else if (command.Text == "Un-group")
			{
				HandleUngroupCommand();
			}
			else if (command.Text == "Move Left")
			{
				// Move Left and Move Right map to the up and down handlers.
				HandleMoveUpCommand();
			}
			else if (command.Text == "Move Right")
			{
				HandleMoveDownCommand();
			}
			else
			{
				return false;
			}

			// Highlighting left from the preview is cleared, then the whole tree is laid out
			// again, because a change can reshape nested controls.
			root.Highlighted = false;
			root.LayoutControls();

			OnValueChanged(new EventArgs());

			return true;
		}

		public override bool PreviewCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			if (command.Text == "Group")
			{
				// Group climbs to the outermost ExpressionUI in the chain and highlights from
				// there.
				IEnvalidateUI root = this;
				while (root.ParentUI is ExpressionUI)
				{
					root = root.ParentUI;
				}
				((ExpressionUI)root).HighlightControls();
				return true;
			}
			else if (command.Text == "Un-group")
			{
				// Un-group highlights this control, or the topmost of the parents that each hold
				// the one below as their right operand.
				IEnvalidateUI root = this;
				while (root.ParentUI is ExpressionUI && ((ExpressionUI)root.ParentUI).RightValueControl == root)
				{
					root = root.ParentUI;
				}
				root.Highlighted = true;
				return true;
			}
			else if (command.Text == "Add Comparison" && IsRoot && _leftValue != this.ActiveControl)
			{
				return false;
			}
			else
			{
				// For this control's own commands, the root highlight is cleared and then either
				// the right operand or the left branch is highlighted, depending on which side is
				// active.
				foreach (Command cmd in CommandsInternal)
				{
					if (command.Text == cmd.Text)
					{
						if (ActiveRight)
						{
							GetRoot().Highlighted = false;
							RightValueControl.Highlighted = true;
							return true;
						}
						else
						{
							GetRoot().Highlighted = false;
							HighlightLeftBranch();
							return true;
						}
					}
				}
			}

			return base.PreviewCommand(command);
		}

		private void HandleAddExpressionCommand()
		{
			// Cases in order: no value gives a new comparison; a lone value x becomes x + ""; at
			// the root with focus off the left, a + b becomes a + (b + "") at the end of the right
			// chain; a right side without focus gives a + ("" + b); a focused right side gives a +
			// (b + "").
			if (_expression == null)
			{
				this.Display(NewComparison());
			}
			else if (_rightValue == null)
			{
				IValue com = new Add(_expression, new Literal(""));
				this.Display(com);
			}
			else if (IsRoot && _leftValue != this.ActiveControl)
			{
				ExpressionUI cur = this;
				while (cur.RightValueControl is ExpressionUI)
				{
					cur = (ExpressionUI)(cur.RightValueControl);
				}

				BinaryArithmeticOperatorBase exp = 
					(BinaryArithmeticOperatorBase)cur.Value;
				exp.RightValue = new Add(exp.RightValue, new Literal(""));

				cur.Display(exp);
			}
			else if(_rightValue != null && _rightValue != this.ActiveControl)
			{
				Add add = new Add();
				add.LeftValue = new Literal("");
				BinaryArithmeticOperatorBase ba = (BinaryArithmeticOperatorBase)_expression;
				add.RightValue = ba.RightValue;
				ba.RightValue = add;
				this.Display(_expression);
			}
			else if (_expression is BinaryArithmeticOperatorBase)
			{
				BinaryArithmeticOperatorBase exp = 
					(BinaryArithmeticOperatorBase)_expression;
				exp.RightValue = new Add(exp.RightValue, new Literal(""));
				this.Display(_expression);
			}
			else
			{
				throw new EnvalidateUIException("Command not handled");
			}
		}

		/// <summary>
		/// Enabled states are recomputed on every call. Group is listed only while Selected,
		/// Un-group only while IsGrouped, and the move pair only for a binary expression, always
		/// added and removed together.
		/// </summary>
		public override IList GetCommands()
		{
			_groupCommand.Enabled = this.GroupItems(true, false);
			_ungroupCommand.Enabled = IsGrouped();

			if (CommandsInternal.Contains(_groupCommand) && !Selected)
			{
				CommandsInternal.Remove(_groupCommand);
			}
			else if (!CommandsInternal.Contains(_groupCommand) && Selected)
			{
				CommandsInternal.Add(_groupCommand);
			}

			if (CommandsInternal.Contains(_ungroupCommand) && !IsGrouped())
			{
				CommandsInternal.Remove(_ungroupCommand);
			}
			else if (!CommandsInternal.Contains(_ungroupCommand) && IsGrouped())
			{
				CommandsInternal.Add(_ungroupCommand);
			}

			if(_expression is BinaryArithmeticOperatorBase)
			{
				if (!CommandsInternal.Contains(_moveLeftCommand))
				{
					CommandsInternal.Add(_moveLeftCommand);
					CommandsInternal.Add(_moveRightCommand);
				}
			}
			else
			{
				if (CommandsInternal.Contains(_moveLeftCommand))
				{
					CommandsInternal.Remove(_moveLeftCommand);
					CommandsInternal.Remove(_moveRightCommand);
				}
			}

			return base.GetCommands();
		}

		private bool _inGetDisplayInfo = false;
		public override DisplayInfo.DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			// A call made while a lookup is already running returns null, which stops siblings and
			// parents from asking each other in a cycle.
			if (_inGetDisplayInfo)
			{
				return null;
			}

			_inGetDisplayInfo = true;

			try
			{
				DisplayInfo.DisplayInfoRecord info = null;
				
				// A child's display info is first sought from its sibling operand, then from the
				// parent about this control.
				if (child == _leftValue && _rightValue != null)
				{
					info = _rightValue.GetDisplayInfo(child);
				}
				else if (child == _rightValue && _leftValue != null)
				{
					info = _leftValue.GetDisplayInfo(child);
				}

				if (info == null && ParentUI != null)
				{
					info = ParentUI.GetDisplayInfo(this);
				}

				return info;
			}
			finally
			{
				_inGetDisplayInfo = false;
			}
		}

		private void _arithmeticOperator_SelectedItemChanged(object sender, System.EventArgs e)
		{
			// The selected menu data is the operator type, built through its parameterless
			// constructor; a + b switched to * becomes a * b with the same operand objects.
			BinaryArithmeticOperatorBase op = (BinaryArithmeticOperatorBase)Activator.CreateInstance(_arithmeticOperator.SelectedItem.Data as System.Type);
			BinaryArithmeticOperatorBase oldOp = (BinaryArithmeticOperatorBase)_expression;
			op.LeftValue = oldOp.LeftValue;
			op.RightValue = oldOp.RightValue;

			// With a parent, the parent replaces the old value in its tree; a root control simply
			// displays the new operator.
			if (this.ParentUI != null)
			{
				((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(op, this.Value);
			}
			else
			{
				Display(op);
			}
			OnValueChanged(new EventArgs());
		}

		private void _rightValue_ValueChanged(object sender, System.EventArgs e)
		{
			((BinaryArithmeticOperatorBase)_expression).RightValue = (IValue)_rightValue.Value;

			OnValueChanged(e);
			FilterOperators();
		}

		private void _leftValue_ValueChanged(object sender, System.EventArgs e)
		{
			IValue leftVal = (IValue)_leftValue.Value;

			if (_expression is BinaryArithmeticOperatorBase)
			{
				((BinaryArithmeticOperatorBase)_expression).LeftValue = leftVal;
			}
			else
			{
				// A non-binary expression is shown whole by the left control, so its new value
				// replaces the entire expression.
				_expression = leftVal;
			}

			OnValueChanged(e);
			FilterOperators();
		}

		private void FilterOperators()
		{
			if (_arithmeticOperator != null)
			{
				// The menu is refilled with the full operator list before filtering, so each
				// filter starts from all operators rather than from the last filtered set.
				_arithmeticOperator.MenuItems.Clear();
				_arithmeticOperator.AddMenuItems(UIData.ArithmeticOperators);
				FilterOperators(_arithmeticOperator, _leftValue, _rightValue);
			}
		}

		protected override void HandleUndoAction(IUndoItem item)
		{
			PropertyChangeUndoItem pcItem = item as PropertyChangeUndoItem;

			if (pcItem != null && pcItem.Item is Literal)
			{
				// do not do an undo action since this is just the undo of a paste.
				// when a literal is the last item in the expression it is not pasted
				// undone the expression is changed to an empty literal (the same as
				// a null value condition.
				return;
			}

			base.HandleUndoAction(item);
		}
	}
}
