using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using WelveTec.Utilities;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Envalidate.UI.DisplayInfo;

namespace WelveTec.Envalidate.UI.Functions
{
	/// <summary>
	/// Shows a FunctionValue as its base value, ".MethodName(", one ParameterUI per parameter
	/// separated by commas, and ")".
	/// </summary>
	[ToolboxBitmap(typeof(FunctionValueUI), "Ticked0.ico")]
	public class FunctionValueUI : EnvalidateUIBase
	{
		// Private fields
		private FunctionValue _functionValue;
		private IEnvalidateUI _baseValueUI;
		private Label _methodLabel;
		// Every child in display order, for layout
		private ArrayList _parts = new ArrayList();

		// (Value)
		private ICommand _removeFunctionCommand;

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Registers the remove command; GetCommands renames it after the method.
		/// </summary>
		public FunctionValueUI()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			_removeFunctionCommand = new Command(Command.RemoveFunction, this);
			CommandsInternal.Add(_removeFunctionCommand);
		}

		private void InitializeComponent()
		{	// Create UI controls
			this.Name = "FunctionValueUI";
			this.Size = new System.Drawing.Size(150, 24);
		}

		protected override void Dispose(bool disposing)
		{	// Clean up any resources being used
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Public Methods
		public void ClearControls()
		{	// Clears all controls and event handlers
			this.Controls.Clear();
			_parts.Clear();
			_baseValueUI = null;
			_methodLabel = null;
		}

		/// <summary>
		/// Rebuilds every child from the given FunctionValue. A ContextItem base has no editor of
		/// its own and is shown as a text prefix, as in PropertyValueUI.
		/// </summary>
		public override void SetupControlsInternal(object value)
		{	// Create controls and event handlers
			ExceptionHelper.ExceptionIfNull(value, "value");

			_functionValue = (FunctionValue)value;

			ClearControls();

			string prefix = ".";
			if (_functionValue.BaseValue is ContextItem)
			{
				prefix = EntityMenuManager.GetCurrentItemText(((ContextItem)_functionValue.BaseValue).Depth) + ".";
			}
			else if (_functionValue.BaseValue != null)
			{
				_parts.Add(SetupValueControl(_functionValue.BaseValue, this, null, ref _baseValueUI));
			}

			_methodLabel = AddLabel(prefix + _functionValue.MethodName + "(");
			Command.BindCommands(_methodLabel, this);

			for (int i = 0; i < _functionValue.Parameters.Count; i++)
			{
				if (i > 0)
				{
					AddLabel(",");
				}
				IEnvalidateUI parameterUI = null;
				// Edits in a parameter reach the parent through OnValueChanged, which bubbles.
				_parts.Add(SetupValueControl(_functionValue.Parameters[i], this, null, ref parameterUI));
			}

			AddLabel(")");
		}

		public override int MinimumWidth
		{
			get
			{
				if (_baseValueUI == null)
				{
					return _methodLabel.Width;
				}
				return _baseValueUI.MinimumWidth;
			}
		}

		public override void LayoutControls()
		{
			try
			{
				BeginLayout();

				foreach (Control part in _parts)
				{
					LayoutControl(part, 0, false, true);
				}
			}
			finally
			{
				EndLayout();
			}

			SetMemberToolTips((string)UIData.ToolTips[(int)ToolTipHelp.FunctionValue]);
		}
		#endregion

		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			if (base.HandleCommand(command))
			{
				return true;
			}

			if (command.Text == _removeFunctionCommand.Text)
			{
				// Removing the call leaves its base value; on a context item there is none, so a
				// default DataValue takes its place.
				if (_functionValue.BaseValue is ContextItem || _functionValue.BaseValue == null)
				{
					((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(new DataValue(), _functionValue);
				}
				else
				{
					((EnvalidateUIBase)ParentUI).ReplaceValueOrChild(_functionValue.BaseValue, _functionValue);
				}
			}
			else
			{
				return false;
			}

			GetRoot().LayoutControls();
			OnValueChanged(new EventArgs());
			return true;
		}

		public override IList GetCommands()
		{
			// Recreated on each call so the caption names the method, e.g. "Remove ToString".
			CommandsInternal.Remove(_removeFunctionCommand);
			_removeFunctionCommand = new Command(Command.RemoveFunction.Replace("<Function>", _functionValue.MethodName), this);
			CommandsInternal.Add(_removeFunctionCommand);

			return base.GetCommands();
		}

		internal protected override void MakeCommandMenu()
		{
			base.MakeCommandMenu();
			EntityMenuManager.AddTypeItem(this, MenuHelper);
		}

		protected override void MenuSelectedItemChanged()
		{	// Extend the call with a member of its result
			EntityMenuManager.HandleExtensionSelection(this, (EntityMenuItem)MenuHelper.SelectedItem);
		}

		public override DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			return DisplayInfoHelper.GetDisplayInfoRecord(_functionValue, GetAggregateCollectionTypes());
		}

		private Label AddLabel(string text)
		{
			Label label = new Label();
			label.Text = text;
			label.AutoSize = true;
			label.BackColor = SystemColors.Window;
			this.Controls.Add(label);
			_parts.Add(label);
			return label;
		}
	}
}
