/*
 * Shows an ExpressionGroup as an opening bracket, a control for its inner value, and a closing
 * bracket. SetupControlsInternal builds the inner control and creates the brackets once, and edits
 * in the inner control are written back to the group and re-raised. The only command of its own,
 * Un-group, makes the parent replace the group with its inner value and then lays out again from
 * the root.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using WelveTec.Envalidate;
using WelveTec.Utilities;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Summary description for ExpressionGroupUI.
	/// </summary>
	[ToolboxBitmap(typeof(ConditionGroupUI), "Ticked0.ico")]

	public class ExpressionGroupUI : EnvalidateUIBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		ExpressionGroup _value;
		IEnvalidateUI _expressionUI;
		Label _leftBracket;
		Label _rightBracket;

		public ExpressionGroupUI()
		{
			InitializeComponent();

			// Un-group is added once here and never removed, so every group offers it.
			this.CommandsInternal.Add(new Command("Un-group", this));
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

		private void InitializeComponent()
		{
			// 
			// ExpressionGroupUI
			// 
			this.Name = "ExpressionGroupUI";
			this.Size = new System.Drawing.Size(150, 16);
			components = new System.ComponentModel.Container();
		}

		public void ClearControls()
		{
			// Dropping the bracket references makes the next SetupControlsInternal create fresh
			// labels for the now empty Controls collection.
			this.Controls.Clear();

			if (_expressionUI != null)
			{
				_expressionUI.ValueChanged -= new EventHandler(_expressionUI_ValueChanged);
			}
			_expressionUI = null;
			_leftBracket = null;
			_rightBracket = null;
		}

		public override void SetupControlsInternal(object value)
		{
			ExceptionHelper.ExceptionIfNull(value, "value");
			_value = (ExpressionGroup)value;

			// Expression
			if (_value.Value != null)
			{
				SetupValueControl(_value.Value, this, _expressionUI, ref _expressionUI);
				// Detaching and then reattaching leaves exactly one subscription, whether
				// SetupValueControl returned a new control or the existing one.
				_expressionUI.ValueChanged -= new EventHandler(_expressionUI_ValueChanged);
				_expressionUI.ValueChanged += new EventHandler(_expressionUI_ValueChanged);
			}
			else
			{
				_expressionUI = null;
			}

			// Left and Right Brackets
			if (_leftBracket == null)
			{
				_leftBracket = new Label();
				_leftBracket.Text = "(";
				_leftBracket.AutoSize = true;
				_leftBracket.BackColor = SystemColors.Window;
				this.Controls.Add(_leftBracket);
				_leftBracket.BringToFront();
			}
			if (_rightBracket == null)
			{
				_rightBracket = new Label();
				_rightBracket.Text = ")";
				_rightBracket.AutoSize = true;
				_rightBracket.BackColor = SystemColors.Window;
				this.Controls.Add(_rightBracket);
			}
		}

		public override int MinimumWidth
		{
			get
			{
				if (_expressionUI != null)
				{
					// Both brackets are counted; with no inner control the minimum is 0.
					return _leftBracket.Width + _expressionUI.MinimumWidth + _rightBracket.Width;
				}
				else
				{
					return 0;
				}
			}
		}

		public override void LayoutControls()
		{
			try
			{
				BeginLayout();
				LayoutControl(_leftBracket, 0, false, true);
				LayoutControl((Control)_expressionUI, 0, false, true);
				LayoutControl(_rightBracket, 35, false, false);
			}
			finally
			{
				EndLayout();
			}
		}

		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			// Base commands take priority, and Un-group is handled only when the base declines it.
			if (base.HandleCommand(command))
			{
				return true;
			}
			else 
			{
				IEnvalidateUI root = this.GetRoot();

				if (command.Text == "Un-group")
				{
					((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(_value.Value, _value);
				}
				else
				{
					return false;
				}

				root.LayoutControls();

				OnValueChanged(new EventArgs());

				return true;
			}
		}

		public override DisplayInfo.DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			// Always null, so nothing inside a group receives display info through it.
			return null;
		}

		private void _expressionUI_ValueChanged(object sender, System.EventArgs e)
		{
			// The inner control's edit replaces the group's contents before ValueChanged reaches
			// the parent.
			_value.Value = (IValue)_expressionUI.Value;

			OnValueChanged(e);
		}
	}
}
