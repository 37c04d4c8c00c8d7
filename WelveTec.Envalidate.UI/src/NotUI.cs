/*
 * Shows a LogicNot as "Not ( condition )" and offers a "Remove Not" command. SetupControlsInternal
 * keeps the LogicNot and makes a ConditionUI for its condition on the first call, reusing it on
 * later calls. It also makes the three labels once, and LayoutControls then places everything in
 * display order. Edits in the child ConditionUI are copied back into LogicNot.Condition through
 * the child's ValueChanged event and raised again from this control. Removing the Not asks the
 * parent UI to put the inner condition in its place, then lays out the whole tree from the root.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Envalidate.UI.DisplayInfo;
using WelveTec.Utilities;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// This class is responsible for setting up a single Not operator.
	/// </summary>
	[ToolboxBitmap(typeof(NotUI), "Ticked0.ico")]
	public class NotUI : EnvalidateUIBase
	{
		/// <summary>
		/// This is an internal variable that is used to reference the Not object this control is wrapping.
		/// </summary>
		private LogicNot _value;

		/// <summary>
		/// This is an internal variable that references the condition that the Not operator operates on.
		/// </summary>
		private IEnvalidateUI _conditionUI;

		/// <summary>
		/// This is an internal variable that references the Not label on the user interface.
		/// </summary>
		private Label _notLabel;

		/// <summary>
		/// This is an internal variable that references the left bracket label on the user interface.
		/// </summary>
		private Label _leftBracket;

		/// <summary>
		/// This is an internal variable that refernece the right bracket label on the user interface.
		/// </summary>
		private Label _rightBracket;

		/// <summary>
		/// This is required by the designer.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// A default constructor.
		/// </summary>
		public NotUI()
		{
			InitializeComponent();
			// HandleCommand matches on this same text, so the two strings must stay identical.
			CommandsInternal.Add(new Command("Remove Not", this));
		}

		/// <summary>
		/// This method initializes the control.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// NotUI
			// 
			this.Name = "NotUI";
			this.Size = new System.Drawing.Size(150, 16);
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

		/// <summary>
		/// This method clears all controls on the user interface.
		/// </summary>
		public void ClearControls() 
		{
			// Nulling the fields below makes the next SetupControlsInternal build a fresh child
			// editor and fresh labels.
			Controls.Clear();
			
			if (_conditionUI != null) 
			{
				// A new delegate to the same method and target compares equal, so this removes the
				// handler added earlier.
				_conditionUI.ValueChanged -= new EventHandler(_conditionUI_ValueChanged);
			}
			
			_conditionUI = null;
			_notLabel = null;
			_leftBracket = null;
			_rightBracket = null;
		}

		/// <summary>
		/// This method sets up all controls on the user interface.
		/// </summary>
		/// <param name="value">The Not operator to display.</param>
		public override void SetupControlsInternal(object value) 
		{
			ExceptionHelper.ExceptionIfNull(value, "value");
			// A value that is not a LogicNot throws InvalidCastException here.
			_value = (LogicNot) value;
			
			if (_value.Condition != null) 
			{
				if (_conditionUI == null) 
				{
					_conditionUI = new ConditionUI();
					Controls.Add((Control) _conditionUI);
					_conditionUI.SetupControls(_value.Condition);
				} 
				else if ((_value == null && _conditionUI.Value != null) || !_value.Equals(_conditionUI.Value)) 
				{
					_conditionUI.SetupControls(_value.Condition);
				}

				// Removing before adding leaves exactly one subscription, however many times setup
				// runs.
				_conditionUI.ValueChanged -= new EventHandler(_conditionUI_ValueChanged);
				_conditionUI.ValueChanged+=new EventHandler(_conditionUI_ValueChanged);
			} 
			else 
			{
				if (_conditionUI != null) 
				{
					_conditionUI.ValueChanged -= new EventHandler(_conditionUI_ValueChanged);
					((Control) _conditionUI).Dispose();
				}
				_conditionUI = null;
			}

			// The labels are created once and kept across repeated setup calls until ClearControls
			// resets them.
			if (_notLabel == null) 
			{
				_notLabel = new Label();
				_notLabel.Text = "Not";
				_notLabel.AutoSize = true;
				_notLabel.BackColor = SystemColors.Window;
				Controls.Add(_notLabel);
				_notLabel.BringToFront();
			}

			if (_leftBracket == null) 
			{
				_leftBracket = new Label();
				_leftBracket.Text = "(";
				_leftBracket.AutoSize = true;
				_leftBracket.BackColor = SystemColors.Window;
				Controls.Add(_leftBracket);
				_leftBracket.BringToFront();
			}

			if (_rightBracket == null) 
			{
				_rightBracket = new Label();
				_rightBracket.Text = ")";
				_rightBracket.AutoSize = true;
				_rightBracket.BackColor = SystemColors.Window;
				Controls.Add(_rightBracket);
			}
		}

		/// <summary>
		/// This property returns the minimum width of the user interface.
		/// </summary>
		public override int MinimumWidth { get { return _notLabel.Width; } }

		/// <summary>
		/// This method lays out all controls on the user interface.
		/// </summary>
		public override void LayoutControls() 
		{
			try 
			{
				BeginLayout();
				// The order of these calls gives the on-screen order: Not, left bracket,
				// condition, right bracket.
				LayoutControl(_notLabel, 0, false, true);
				LayoutControl(_leftBracket, 0, false, true);
				LayoutControl((Control) _conditionUI, 0, false, true);
				LayoutControl(_rightBracket, 35, false, false);
			} 
			finally 
			{
				EndLayout();
			}
		}

		/// <summary>
		/// This method handles the remove Not command.
		/// </summary>
		/// <param name="command">The command to handle.</param>
		/// <returns>True if the command was handled, otherwise false.</returns>
		public override bool HandleCommand(ICommand command) 
		{
			ExceptionHelper.ExceptionIfNull(command, "command");
			IEnvalidateUI uiRoot;

			// The base class gets the command first, and only if it declines is "Remove Not"
			// checked.
			if (base.HandleCommand(command)) { return true; }

			// The root is taken before the parent swaps this Not for its condition, and it is laid
			// out again afterwards so the whole tree shows the removal.
			uiRoot = GetRoot();
		
			//Remove Not.
			if (command.Text == "Remove Not") 
			{
				((EnvalidateUIBase) ParentUI).ReplaceValueOrChild(_value.Condition, _value);
			} 
			else 
			{
				// Unknown commands return without any layout or change event.
				return false;
			}

			uiRoot.LayoutControls();
			// The change event is raised only after the replacement and relayout have run.
			OnValueChanged(new EventArgs());
			return true;
		}

		/// <summary>
		/// This control provides no display information for its children, so this method returns null.
		/// </summary>
		/// <param name="child">The child asking for display information.</param>
		/// <returns>Always null.</returns>
		public override DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			// Returns null for every child.
			return null;
		}

		/// <summary>
		/// This method is a delegate that handles the ValueChanged event from the child UI object.  This event
		///		is raised whenever the child control's value changes.
		/// </summary>
		/// <param name="sender">The child control whose value changed.</param>
		/// <param name="e">Event arguments.</param>
		private void _conditionUI_ValueChanged(object sender, System.EventArgs e)
		{
			// Keeps the LogicNot in step with the child editor; a child value that is not an
			// ICondition throws InvalidCastException here.
			_value.Condition = (ICondition) _conditionUI.Value;
			OnValueChanged(e);
		}
	}
}
