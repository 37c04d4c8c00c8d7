using System;
using System.Xml.Serialization; 
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms; 

using WelveTec.Utilities;
using WelveTec.Envalidate;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// A user interface control for Condition Groups.
	/// </summary>
	[ToolboxBitmap(typeof(WelveTec.Envalidate.UI.ConditionGroupUI), "Ticked0.ico")]
	public class ConditionGroupUI: EnvalidateUIBase
	{
		private ConditionGroup _value; 
		private IEnvalidateUI _conditionUI; 

		private System.Windows.Forms.Label _leftBracket;
		private Label _rightBracket;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ConditionGroupUI()
		{
			InitializeComponent();
			
			CommandsInternal.Add(new Command("Un-group", this));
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// ConditionGroupUI
			// 
			this.Name = "ConditionGroupUI";
			this.Size = new System.Drawing.Size(150, 16);
			components = new System.ComponentModel.Container();
		}
		#endregion

		public void ClearControls()
		{
			// Child controls are removed before the handler is detached and the fields nulled, so
			// the next SetupControlsInternal starts from an empty control.
			Controls.Clear();
			if (_conditionUI != null) _conditionUI.ValueChanged -= new EventHandler(_conditionUI_ValueChanged);
			_conditionUI = null;
			_leftBracket = null;
			_rightBracket = null;
		}

		/// <summary>
		/// Make and lay-out controls from a ConditionGroup.
		/// </summary>
		/// <param name="value">A ConditionGroup.</param>
		public override void SetupControlsInternal(object value) 
		{
			ExceptionHelper.ExceptionIfNull(value, "value");
			this._value = (ConditionGroup)value; 

			if (_value.Condition != null) 
			{
				_conditionUI = SetupConditionControl(_value.Condition, this, _conditionUI);
				// Removing the handler before adding it keeps exactly one subscription when the
				// same child UI is returned again on a repeated setup; a plain += would fire
				// _conditionUI_ValueChanged once per setup.
				_conditionUI.ValueChanged -= new EventHandler(_conditionUI_ValueChanged);
				_conditionUI.ValueChanged += new EventHandler(_conditionUI_ValueChanged);
			}
			else _conditionUI = null; 

			// Brackets are created only once per control, so repeated setups reuse them;
			// ClearControls sets them to null so the next setup rebuilds them.
			if (_leftBracket == null) 
			{
				_leftBracket = new Label();
				_leftBracket.Text = "(";
				_leftBracket.AutoSize = true;
				_leftBracket.BackColor = System.Drawing.SystemColors.Window; 
				Controls.Add(_leftBracket);
				// Only the left bracket is brought to the front, so it draws over the condition
				// control where they overlap.
				_leftBracket.BringToFront();
			}

			if (_rightBracket == null) 
			{
				_rightBracket = new Label();
				_rightBracket.Text = ")";
				_rightBracket.AutoSize = true;
				_rightBracket.BackColor = System.Drawing.SystemColors.Window; 
				Controls.Add(_rightBracket);
			}
		}

		public override int MinimumWidth 
		{
			get 
			{
				// With no condition the group reports zero width; otherwise the left bracket plus
				// the child's minimum plus the right bracket.
				return (_conditionUI != null) ? _leftBracket.Width + _conditionUI.MinimumWidth + _rightBracket.Width : 0; 
			}
		}

		/// <summary>
		/// Lay out the controls in this user interface.
		/// </summary>
		public override void LayoutControls()
		{
			try 
			{
				BeginLayout();

				this.LayoutControl(_leftBracket, 0, false, true);

				this.LayoutControl((System.Windows.Forms.Control)_conditionUI, 0, false, true);

				// The right bracket is the only control laid out with an offset of 35 and the last
				// flag set to false.
				this.LayoutControl(_rightBracket, 35, false, false);
			}
			finally
			{
				EndLayout();
			}
		}

		#region ICommandHandling Members

		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			if (base.HandleCommand(command)) return true; 

			// Get the root ui.
			IEnvalidateUI root = GetRoot();
			// Handle this command.
			if (command.Text == "Un-group") 
			{
				// Replace the "child" ui with this one.
				((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(_value.Condition, _value);

				// Layout the ui.
				root.LayoutControls();

				// Raise the value changed event.
				OnValueChanged(new EventArgs());

				return true;
			}
						
			// This command was not handled.
			return false; 
		}

		#endregion

		#region IEnvalidateUI Members

		public override WelveTec.Envalidate.UI.DisplayInfo.DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			return null; 
		}
		#endregion
		private void _conditionUI_ValueChanged(object sender, System.EventArgs e)
		{
			// Copies the child's edited value back into the group before notifying listeners, so
			// they see the updated condition.
			_value.Condition = (ICondition)_conditionUI.Value; 
			OnValueChanged(e); 
		}
	}
}
