/*
 * Edits one Literal value inside the expression editor, choosing an edit control from a
 * display-info record: a text box, date/time picker, numeric up/down, TimeSpanUI, or menu text box
 * for lists and booleans. SetupControlsInternal restores the literal's input-type mode from a
 * static map shared by all instances, resolves the record, builds the control, converts the
 * literal's value to fit, then copies it into the control. LayoutControls rechecks the record in
 * Default mode on every pass and sizes this control to the edit control. User edits flow back
 * through EditControl_ValueChanged, which writes the literal, relayouts and records an undo item.
 * The Input Type context menu forces a mode and redisplays.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using WelveTec.Utilities.Undo;
using WelveTec.Utilities;
using WelveTec.Envalidate;
using WelveTec.Envalidate.UI;
using WelveTec.Envalidate.UI.DisplayInfo;

namespace WelveTec.Envalidate.UI
{
	#region LiteralUI
	/// <summary>
	/// Summary description for Literal UI.
	/// </summary>
	[ToolboxBitmap(typeof(LiteralUI), "Ticked0.ico")]
	public class LiteralUI : EnvalidateUIBase
	{
		#region constants
		/// <summary>
		/// Pixels added to the measured text width of the text box before the minimum is applied.
		/// </summary>
		private const int TEXTBOX_BUFFER = 4;
		/// <summary>
		/// Horizontal margin subtracted from BaseWidth to get the wrapped text box width; it is
		/// also used to test whether single-line text still fits.
		/// </summary>
		internal const int X_MARGIN = 35;
		private const int MIN_WIDTH_TEXTBOX = 45;
		private const int MIN_WIDTH_DATETIMEPICKER = 145;
		private const int MIN_WIDTH_DEFAULT = 45;
		private const int MIN_WIDTH_NUMERICUPDOWN = 40;
		#endregion

		#region LiteralTypeMode
		/// <summary>
		/// Default follows whatever the parent prescribes; every other value forces one type. Each
		/// mode maps to a return type in GetPrescribedDisplayInfoRecord and GetDisplayInfo, and to
		/// a caption in TypeCommands.
		/// </summary>
		private enum LiteralTypeMode
		{
			Default,
			String,
			Numeric,
			DateTime,
			Boolean,
			TimeSpan
		}
		#endregion

		#region fields
		private Literal _literal;
		
		/// <summary>
		/// Replaced in SetupControlsInternal by the mode remembered for the literal, if one is
		/// stored.
		/// </summary>
		private LiteralTypeMode _typeMode = LiteralTypeMode.Default;
		
		private ICommand _removeCommand;

		/// <summary>
		/// True while SetEditValue writes into the control, so the change events that the write
		/// raises are ignored by EditControl_ValueChanged and record no undo item.
		/// </summary>
		private bool _inSetEditValue;

		/// <summary>
		/// Re-entrancy guard for GetDisplayInfo: a nested call made while one is running returns
		/// null instead of asking the parent again.
		/// </summary>
		private bool _inGetDisplayInfo;
		/// <summary>
		/// Set by a user edit and cleared by SetEditValue. While set, CheckInputControlType keeps
		/// the current control instead of rebuilding it.
		/// </summary>
		private bool _dirty;

		private IList _typeCommands;

		/// <summary>
		/// Width threshold read by LayoutTextBox when deciding whether to keep a right-anchored
		/// box's width; 0 means no threshold.
		/// </summary>
		private int _newLineWidth;
		/// <summary>
		/// One-row height of the edit control, captured when a new control is created;
		/// LayoutTextBox derives multi-line heights from it.
		/// </summary>
		private int _baseEditControlHeight;
		#endregion

		#region properties
		/// <summary>
		/// Built once and cached. The captions must match the strings HandleCommand and
		/// SetCheckedLiteralTypeMenu compare against. The list starts with capacity 4 and grows to
		/// hold all seven entries; "-" sits between Default and the forced types.
		/// </summary>
		private IList TypeCommands
		{
			get
			{
				if (_typeCommands == null)
				{
					_typeCommands = new ArrayList(4);
					_typeCommands.Add(new Command("Default", this));
					_typeCommands.Add(new Command("-", this));
					_typeCommands.Add(new Command("String", this));
					_typeCommands.Add(new Command("Numeric", this));
					_typeCommands.Add(new Command("Date/Time", this));
					_typeCommands.Add(new Command("TimeSpan", this));
					_typeCommands.Add(new Command("Boolean", this));
				}
				return _typeCommands;
			}
		}

		/// <summary>
		/// The control currently shown; CreateEditControl may replace it, so a reference taken
		/// earlier can point to a disposed control.
		/// </summary>
		public Control EditControl
		{
			get
			{
				return _editControl;
			}
		}

		internal int NewLineWidth
		{
			get
			{
				return _newLineWidth;
			}
			set
			{
				_newLineWidth = value;
			}
		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region constructors and destructors

		/// <summary>
		/// Registers the expression-term commands in order. The remove command is kept in a field
		/// so GetCommands can enable it per parent.
		/// </summary>
		public LiteralUI()
		{
			InitializeComponent();

			this.CommandsInternal.Add(new Command("Add Expression Term", this));
			this.AddExpressionTermCommands();
			_removeCommand = new Command("Remove Expression Term", this);
			this.CommandsInternal.Add(_removeCommand);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.SuspendLayout();
			// 
			// LiteralUI
			// 
			this.Name = "LiteralUI";
			this.Size = new System.Drawing.Size(120, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Has no body; SetupControlsInternal and CheckInputControlType call it before rebuilding,
		/// and the old control is instead removed at the end of CreateEditControl.
		/// </summary>
		public void ClearControls()
		{
		}

		#region min, max size
		/// <summary>
		/// Computes the same widths LayoutControls applies, without changing any control. Example:
		/// picker text measuring 100 gives max(145, 124) = 145.
		/// </summary>
		public override int MinimumWidth
		{
			get
			{
				if (this._editControl is AutoBorderTextBox)
				{
					return this.GetTextBoxWidth();
				}
				else if (_editControl is DateTimePicker)
				{
        			// The using block disposes the Graphics even though the return happens inside
        			// it.
        			using (Graphics g = _editControl.CreateGraphics())
        				return (int)Math.Max(MIN_WIDTH_DATETIMEPICKER, (g.MeasureString(((DateTimePicker)_editControl).Text, _editControl.Font).Width + 24));
				}
				else if (_editControl is NumericUpDown)
				{
					using (Graphics g = _editControl.CreateGraphics())
						return (int)Math.Max(MIN_WIDTH_NUMERICUPDOWN, (g.MeasureString(((NumericUpDown)_editControl).Text, _editControl.Font).Width + 18));
				}
				else if (_editControl is TimeSpanUI)
				{
					// don't care about text size, because it is fixed width
					return _editControl.Width;
				}
				else
				{
					return MIN_WIDTH_DEFAULT;
				}
			}
		}

		/// <summary>
		/// Mirrors the width decision in LayoutTextBox. Example with BaseWidth 200: text measuring
		/// 80 gives 84; 84 + 35 + 2 = 121 ≤ 200 on one line, so 86 is returned. Longer or
		/// multi-line text gives max(200 − 35 + 2, 45) = 167.
		/// </summary>
		private int GetTextBoxWidth()
		{
			AutoBorderTextBox autoBorderTextBox = (AutoBorderTextBox)this._editControl;
			Graphics graphics = _editControl.CreateGraphics();
			int width = (int)Math.Max(MIN_WIDTH_TEXTBOX, (graphics.MeasureString(autoBorderTextBox.Text, _editControl.Font).Width + TEXTBOX_BUFFER));
			graphics.Dispose();
			string val = autoBorderTextBox.Text;
			// Splits only on the first character of Environment.NewLine; each resulting piece
			// counts as one line.
			string[] split = val.Split(new char[] { Environment.NewLine.ToCharArray()[0] });
			int lines = split.Length;
			if (width + X_MARGIN + 2 <= base.BaseWidth && lines <= 1)
			{
				// add small buffer
				return width + 2;
			}
			else
			{
				// Wrapped width fills the available base width, but never drops below the text box
				// minimum.
				return Math.Max(BaseWidth - LiteralUI.X_MARGIN + 2, MIN_WIDTH_TEXTBOX);
			}
		}
		#endregion
		#region EntityUIBase overrides

		#region SetupControls
		/// <summary>
		/// The value must be a Literal; the cast throws otherwise. The mode is restored first
		/// because GetPrescribedDisplayInfoRecord reads it. The control is built before
		/// SetEditValue, which writes into it, and SetLiteralValue converts the value before
		/// SetEditValue reads it.
		/// </summary>
		public override void SetupControlsInternal(object value)
		{
			//This overides the default one to allow for type to be a Literal

			_literal = (Literal) value;
			ClearControls();
			// The map is static and keyed by the Literal object, so a forced mode survives this UI
			// being recreated for the same literal.
			if (literalTypeModesMap.Contains(_literal))
			{
				_typeMode = (LiteralTypeMode)literalTypeModesMap[_literal];
			}
			else
			{
				// First time this literal is seen: the current mode is stored, which is Default
				// for a new instance.
				literalTypeModesMap[_literal] = _typeMode;
			}

			_displayInfo = GetPrescribedDisplayInfoRecord();
			CreateEditControl();
			SetLiteralValue();
			SetEditValue();
		}
		#endregion

		#region LayoutControls
		/// <summary>
		/// CheckInputControlType runs first because it may replace _editControl; everything after
		/// it measures the control that remains.
		/// </summary>
		public override void LayoutControls()
		{
			//every loop check that the type is still valid for the given display info

			CheckInputControlType();
			// Each property is assigned only when it differs, so an unchanged layout sets nothing.
			if (_editControl.Left != 0) _editControl.Left = 0;
			if (_editControl.Top != 0) _editControl.Top = 0;

			if (_editControl is AutoBorderTextBox)
			{
				LayoutTextBox();
			}
			else if (_editControl is DateTimePicker)
			{
				// Adds 24 pixels to the measured picker text, with 145 as the floor.
				using (Graphics g = _editControl.CreateGraphics())
					_editControl.Width = (int)Math.Max(MIN_WIDTH_DATETIMEPICKER, (g.MeasureString(((DateTimePicker)_editControl).Text, _editControl.Font).Width + 24));
			}
			else if (_editControl is NumericUpDown)
			{
				// 18 is the measured width of the up/down arrows
				using (Graphics g = _editControl.CreateGraphics())
					_editControl.Width = (int)Math.Max(MIN_WIDTH_NUMERICUPDOWN, (g.MeasureString(((NumericUpDown)_editControl).Text, _editControl.Font).Width + 18));
			}
			else if (_editControl is TimeSpanUI)
			{
				// don't care about text size, because it is fixed width
			}
			else
			{
				// Any other control, such as a menu text box, gets the fixed default width.
				_editControl.Width = MIN_WIDTH_DEFAULT;
			}

			if (this.Width != _editControl.Width)
			{
				this.Width = _editControl.Width;
			}
			if (this.Height != _editControl.Height)
			{
				this.Height = _editControl.Height;
			}

			// Tooltip text comes from the shared UIData table, indexed by the Literal tooltip
			// entry.
			this.SetMemberToolTips((string)UIData.ToolTips[(int)ToolTipHelp.Literal]);
		}

		/// <summary>
		/// Single-line text that fits is sized to its text at the base height. Otherwise the box
		/// becomes multi-line and word-wrapped at a fixed width, and its height is estimated from
		/// the row count. Example: fixedWidth 165, lines measuring 400 and 50 give 2 + 400/165 +
		/// 50/165 = 2 + 2 + 0 = 4 rows; with a base height of 20, the height is 4 × 18 + 2 = 74.
		/// </summary>
		private void LayoutTextBox()
		{
			AutoBorderTextBox autoBorderTextBox = (AutoBorderTextBox)this._editControl;
			Graphics graphics = _editControl.CreateGraphics();
			int width = (int)Math.Max(MIN_WIDTH_TEXTBOX, (graphics.MeasureString(autoBorderTextBox.Text, _editControl.Font).Width + TEXTBOX_BUFFER));
			string text = autoBorderTextBox.Text;
			string[] split = text.Split(new char[] { Environment.NewLine.ToCharArray()[0] });
			int lines = split.Length;
			if (width + X_MARGIN + 2 <= base.BaseWidth && lines <= 1)
			{
				// add small buffer
				if (!(width <= _editControl.Width &&
					(this.Anchor & AnchorStyles.Right) == AnchorStyles.Right &&
					(_newLineWidth == 0 || width >= _newLineWidth)))
				{
					_editControl.Width = width + 2;
				}
				// Restores the one-row height when text returns to a single fitting line.
				if (autoBorderTextBox.Height != _baseEditControlHeight)
				{
					autoBorderTextBox.Height = _baseEditControlHeight;
				}
			}
			else
			{
				// Multiline and WordWrap are switched on here; this method never switches them
				// back off.
				if (autoBorderTextBox.TextBox.Multiline == false)
				{
					autoBorderTextBox.TextBox.Multiline = true;
				}
				if (autoBorderTextBox.TextBox.WordWrap == false)
				{
					autoBorderTextBox.TextBox.WordWrap = true;
				}
				int fixedWidth = Math.Max(BaseWidth - LiteralUI.X_MARGIN + 2, MIN_WIDTH_TEXTBOX);
				foreach (string line in split)
				{
					int lineWidth = (int)graphics.MeasureString(line, _editControl.Font).Width;
					// Integer division adds one extra row for each full fixedWidth a line's
					// measured width covers.
					lines = lines + (lineWidth / fixedWidth);
				}
				if (autoBorderTextBox.Width != fixedWidth)
				{
					autoBorderTextBox.Width = fixedWidth;
				}
				// Each row contributes the base height less 2, and 2 is added once for the whole
				// box.
				int newHeight = lines * (_baseEditControlHeight - 2) + 2;
				if (autoBorderTextBox.Height != newHeight)
				{
					autoBorderTextBox.Height = newHeight;
				}
			}
			graphics.Dispose();
		}
		#endregion

		#region SetStartingLocation
		protected override void SetStartingLocation(ref Point location)
		{
		}
		#endregion

		#region HandleCommand
		/// <summary>
		/// The base class handles its commands first. Input-type commands are matched by caption
		/// text; any other caption, including "-", returns false. A matched mode is stored in the
		/// map before the redisplay, and the root is laid out again after it.
		/// </summary>
		public override bool HandleCommand(ICommand command)
		{
			#region parameter check
			ExceptionHelper.ExceptionIfNull(command, "command");
			#endregion

			if(base.HandleCommand(command))return true;

			// The root is fetched before any change so the full tree can be laid out again once
			// this node is redisplayed.
			IEnvalidateUI root = GetRoot();

			// this is a special case where we want to recreate our UI objects to accommodate
			// the change in type.
			if (command.Text == "Default")
			{
				// the default is whatever makes sense given the display info. we are given.
				_typeMode = LiteralTypeMode.Default;
			}
			else if (command.Text == "String")
			{
				_typeMode = LiteralTypeMode.String;
			}
			else if (command.Text == "Numeric")
			{
				_typeMode = LiteralTypeMode.Numeric;
			}
			else if (command.Text == "Date/Time")
			{
				_typeMode = LiteralTypeMode.DateTime;
			}
			else if (command.Text == "Boolean")
			{
				_typeMode = LiteralTypeMode.Boolean;
			}
			else if (command.Text == "TimeSpan")
			{
				_typeMode = LiteralTypeMode.TimeSpan;
			}
			else
			{
				return false;
			}

			//remember that this literal is the way it is
			literalTypeModesMap[_literal] = _typeMode;
			
			// we also use this command to refresh the display of this node
			this.Display(_literal);
			root.LayoutControls();
			OnValueChanged(new EventArgs());

			return true;  //commandHandled
		}
		#endregion

		#region GetCommands, GetDisplayInfo
		/// <summary>
		/// Remove is enabled only when the parent UI is an ExpressionUI.
		/// </summary>
		public override IList GetCommands()
		{
			_removeCommand.Enabled = this.ParentUI is ExpressionUI;
			return base.GetCommands();
		}

		/// <summary>
		/// Runs on each right mouse-down, so the check marks on the Input Type submenu always
		/// reflect the current mode. The submenu is appended after the base menu, with a separator
		/// before it.
		/// </summary>
		protected internal override void MakeCommandMenu()
		{
			base.MakeCommandMenu();
			MenuItem inputTypeMenuItem = new MenuItem("Input Type");
			foreach (ICommand command in this.TypeCommands)
			{
				this.SetCheckedLiteralTypeMenu(command);
				this.MakeCommandMenuItem(command, inputTypeMenuItem);
			}
			this.ContextMenu.MenuItems.Add("-");
			this.ContextMenu.MenuItems.Add(inputTypeMenuItem);
		}

		/// <summary>
		/// Checks only the command whose caption matches the current mode and unchecks all others,
		/// including the "-" entry.
		/// </summary>
		private void SetCheckedLiteralTypeMenu(ICommand command)
		{
			if (_typeMode == LiteralTypeMode.Default)
			{
				command.Checked = (command.Text == "Default");
			}
			else if (_typeMode == LiteralTypeMode.String)
			{
				command.Checked = (command.Text == "String");
			}
			else if (_typeMode == LiteralTypeMode.Numeric)
			{
				command.Checked = (command.Text == "Numeric");
			}
			else if (_typeMode == LiteralTypeMode.DateTime)
			{
				command.Checked = (command.Text == "Date/Time");
			}
			else if (_typeMode == LiteralTypeMode.Boolean)
			{
				command.Checked = (command.Text == "Boolean");
			}
			else if (_typeMode == LiteralTypeMode.TimeSpan)
			{
				command.Checked = (command.Text == "TimeSpan");
			}
		}

		/// <summary>
		/// The child argument is not used. Default mode defers to the parent; a forced mode returns
		/// a new record for its type. The finally block clears the guard on every return path, and
		/// the last return is reached only for a mode value outside the enum's cases.
		/// </summary>
		public override DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			if (_inGetDisplayInfo)
			{
				return null;
			}
			_inGetDisplayInfo = true;
			try
			{
				if (_typeMode == LiteralTypeMode.Default)
				{
					return this.ParentUI.GetDisplayInfo(this);
				}
				else if (_typeMode == LiteralTypeMode.String)
				{
					return new DisplayInfoRecord(typeof(string));
				}
				else if (_typeMode == LiteralTypeMode.Numeric)
				{
					return new DisplayInfoRecord(typeof(decimal));
				}
				else if (_typeMode == LiteralTypeMode.DateTime)
				{
					return new DisplayInfoRecord(typeof(DateTime));
				}
				else if (_typeMode == LiteralTypeMode.TimeSpan)
				{
					return new DisplayInfoRecord(typeof(TimeSpan));
				}
				else if (_typeMode == LiteralTypeMode.Boolean)
				{
					return new DisplayInfoRecord(typeof(bool));
				}
			}
			finally
			{
				_inGetDisplayInfo = false;
			}
			return null;
		}
		#endregion

		#region EditControl_MouseDown, EditControl_ValueChanged

		/// <summary>
		/// On a right click, the menu is rebuilt and attached to the edit control, so the edit
		/// control shows this node's menu.
		/// </summary>
		private void EditControl_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				this.MakeCommandMenu();
				_editControl.Focus();
				_editControl.ContextMenu = this.ContextMenu;
			}
		}

		/// <summary>
		/// The original value is captured before GetEditValue overwrites it, so the undo item holds
		/// both the old and new value. Events raised while SetEditValue is running return
		/// immediately.
		/// </summary>
		private void EditControl_ValueChanged(object sender, EventArgs e)
		{
			if (this._inSetEditValue)
			{
				return;
			}

			_dirty = true;

			object originalValue = _literal.Value;
			GetEditValue();

			this.CheckNeedToResize();

			((EnvalidateUIBase)this.GetRoot()).EnsureInputPointVisible(_editControl, Keys.None);

			IUndoItem undoItem = new PropertyChangeUndoItem(_literal, originalValue, _literal.Value, "Value");
			undoItem.Tag = GetUndoItemTag();
			UndoChain.AddUndoItem(undoItem);

			OnValueChanged(e);
		}

		/// <summary>
		/// Lays out this node, and lays out the whole root only when this node's size actually
		/// changed, such as when text wraps onto a new row.
		/// </summary>
		private void CheckNeedToResize()
		{
			int height = this.Height;
			int width = this.Width;
			this.LayoutControls();
			if (this.Width != width || this.Height != height)
			{
				this.GetRoot().LayoutControls();
			}
		}

		/// <summary>
		/// Reacts only to property undo items for this control's literal: it refreshes the control
		/// from the literal's current value, focuses it, and resizes if needed.
		/// </summary>
		protected override void HandleUndoAction(IUndoItem item)
		{
			if (item is PropertyChangeUndoItem && 
				((PropertyChangeUndoItem)item).Item == _literal)
			{
				this.SetEditValue();
				_editControl.Focus();
				this.CheckNeedToResize();
			}
		}
		#endregion

		#region HandleKeyDown
		/// <summary>
		/// After the base handling, arrow keys scroll the root so the edit control stays in view.
		/// </summary>
		protected override void HandleKeyDown(Keys keyCode, Keys modifierKeys)
		{
			base.HandleKeyDown(keyCode, modifierKeys);

			if (keyCode == Keys.Down || keyCode == Keys.Up || 
				keyCode == Keys.Left || keyCode == Keys.Right)
			{
				if (_editControl != null)
				{
					((EnvalidateUIBase)this.GetRoot()).EnsureInputPointVisible(_editControl, keyCode);
				}
			}
		}
		#endregion
		#endregion

		#region logic

		#region CheckInputControlType, GetPrescribedDisplayInfoRecord, GetDefaultDisplayInfoRecord, IsExistingTypeCorrect
		/// <summary>
		/// Runs only in Default mode. When the prescribed record no longer matches, an unsaved user
		/// edit locks the mode to the type of the current record, or to string when there is none,
		/// so the control is kept. Otherwise the control is rebuilt and refilled. Once the mode is
		/// locked, later calls return at the mode check.
		/// </summary>
		private void CheckInputControlType()
		{
			//if we're not forcing a type then don't do anything (changing the UI completely
			//could be annoying in this case)
			if (_typeMode != LiteralTypeMode.Default)
			{
				return;
			}

			DisplayInfoRecord prescribed = GetPrescribedDisplayInfoRecord();

			if (IsExistingTypeCorrect(prescribed) == false)
			{
				if (_dirty == true)
				{
					//if the reason we're not the correct type is that we're recently made changes we should just
					//set our _typeMode to the type of the value that we have 
					_typeMode = GetTypeMode(_displayInfo == null ? typeof(string) : _displayInfo.ReturnType);
				}
				else
				{
					this.ClearControls();
					_displayInfo = prescribed;
					this.CreateEditControl();
					this.SetLiteralValue();
					this.SetEditValue();
				}
			}

		}

		/// <summary>
		/// A forced mode always yields a fixed record; Default asks GetDefaultDisplayInfoRecord.
		/// </summary>
		private DisplayInfoRecord GetPrescribedDisplayInfoRecord()
		{
			if (_typeMode == LiteralTypeMode.Boolean)
			{
				return new DisplayInfoRecord(typeof(bool));
			}
			else if (_typeMode == LiteralTypeMode.Numeric)
			{
				return new DisplayInfoRecord(typeof(decimal));
			}
			else if (_typeMode == LiteralTypeMode.String)
			{
				return new DisplayInfoRecord(typeof(string));
			}
			else if (_typeMode == LiteralTypeMode.DateTime)
			{
				return new DisplayInfoRecord(typeof(DateTime));
			}
			else if (_typeMode == LiteralTypeMode.TimeSpan)
			{
				return new DisplayInfoRecord(typeof(TimeSpan));
			}
			else
			{
                return GetDefaultDisplayInfoRecord();
			}
		}

		/// <summary>
		/// The parent's record is preferred. If the parent returns null, the record uses the type
		/// of the literal's value, or string when the value is missing. With no parent at all, null
		/// is returned.
		/// </summary>
		private DisplayInfoRecord GetDefaultDisplayInfoRecord()
		{
			//Intermediate states: some nodes may not have existed at the point at which
			//this function was called, so hook things up before laying things out.
			if (this.ParentUI == null)
			{
				return null;
			}

			DisplayInfoRecord prescribed = this.ParentUI.GetDisplayInfo(this);
			if (prescribed == null)
			{
				if (_literal != null && _literal.Value != null)
				{
					prescribed = new DisplayInfoRecord(_literal.Value.GetType());
				}
				else
				{
					prescribed = new DisplayInfoRecord(typeof(string));
				}
			}
			return prescribed;
		}

		/// <summary>
		/// A missing current record is reported as wrong, so a control gets built. A missing
		/// prescription is reported as correct. Two list records match only when their Items
		/// compare equal with ==. Other records match on the same return type or when both are
		/// numeric; for example, int against decimal counts as a match, so a NumericUpDown is kept.
		/// </summary>
		private bool IsExistingTypeCorrect(DisplayInfoRecord prescribedDisplayInfo)
		{
			if (_displayInfo == null)
			{
				return false;
			}
			if (prescribedDisplayInfo == null)
			{
				return true;
			}

			// check ListDisplayProperty special case
			if (_displayInfo.IsListDisplayProperty != prescribedDisplayInfo.IsListDisplayProperty)
			{
				return false;
			}
			if (_displayInfo.IsListDisplayProperty == true && prescribedDisplayInfo.IsListDisplayProperty)
			{
				if (_displayInfo.Items == prescribedDisplayInfo.Items)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			if (_displayInfo.ReturnType == prescribedDisplayInfo.ReturnType ||
				(TypeChecker.TypeIsNumeric(_displayInfo.ReturnType) == true &&
				TypeChecker.TypeIsNumeric(prescribedDisplayInfo.ReturnType) == true))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region GetDefaultValue
		/// <summary>
		/// Every numeric type yields decimal 0 rather than a value of that exact type. Unrecognised
		/// types yield an empty string.
		/// </summary>
		public static object GetDefaultValue(Type type)
		{
			if (type == typeof(string))
			{
				return "";
			}
			else if (type == typeof(DateTime))
			{
				return DateTime.Today;
			}
			else if (type == typeof(TimeSpan))
			{
				return new TimeSpan();
			}
			else if (TypeChecker.TypeIsNumeric(type))
			{
				return new decimal(0);
			}
			else if (type == typeof(bool))
			{
				return false;
			}
			else
			{
				return "";
			}
		}
			#endregion

		/// <summary>
		/// Shared by every LiteralUI instance and keyed by Literal. Entries are added or
		/// overwritten in this class but never removed.
		/// </summary>
		private static IDictionary literalTypeModesMap = new Hashtable();

		#region CreateEditControl, SetLiteralValue
		private Control _editControl;
		/// <summary>
		/// The record the current control was built from; it can be null when there is no parent,
		/// which selects the text box.
		/// </summary>
		private DisplayInfoRecord _displayInfo;

		private void SetLiteralValue()
		{
			// A missing value gets the default for the display type. An existing value is
			// converted so it fits the control about to show it; with no display info it is kept
			// for the text box.
			if (_literal.Value == null)
			{
				_literal.Value = GetDefaultValue( _displayInfo == null ? null : _displayInfo.ReturnType );
				if (_literal.Value == null)
				{
					// Guarantees a non-null value whatever GetDefaultValue returned.
					_literal.Value = "";
				}
			}
			else if (_displayInfo != null)
			{
				_literal.Value = this.GetValueInPrescribedType();
			}
		}

		/// <summary>
		/// Creates an appropriate edit control based on the contents that the current literal holds.
		/// </summary>
		private void CreateEditControl()
		{
			// The previous control is kept in oldControl so it can be swapped out at the end. A
			// text box, picker, numeric box or TimeSpanUI is reused when one of the same kind
			// already exists. The menu text boxes for lists and booleans are always created new.
			Control oldControl = _editControl;

			if (_displayInfo != null && _displayInfo.IsListDisplayProperty)
			{
				this._editControl = new EntityMenu.MenuTextBox();
				EntityMenu.MenuTextBox menuTextBox = (EntityMenu.MenuTextBox)this._editControl;

				_editControl.Name = "MenuTextBox";
				// The menu text box's Tag carries the return type of the record.
				_editControl.Tag = _displayInfo.ReturnType;

				// add MenuItems to the MenuTextBox
				foreach(ListDisplayPropertyItem lpi in _displayInfo.Items)
				{
					string caption = lpi.Text;
					if (UIData.SplitPascalCaseNames)
					{
						caption = DisplayInfoHelper.SplitPascalCaseString(caption);
					}
					// Each item carries the list entry's value, which GetEditValue later reads
					// back through SelectedItem.Data.
					menuTextBox.MenuItems.Add(new EntityMenu.EnvalidateMenuItem(caption, caption, lpi.Value, false));
				}

				this.Controls.Add(_editControl);
				_editControl.MouseDown += new MouseEventHandler(EditControl_MouseDown);
				menuTextBox.SelectedItemChanged += new EventHandler(this.EditControl_ValueChanged);

			}
			else if (!(_displayInfo != null && _displayInfo.ReturnType != typeof(string) && TypeChecker.TypeIsAtomic(_displayInfo.ReturnType) == true))
			{
				if (_editControl != null && _editControl.GetType() == typeof(AutoBorderTextBox))
				{
					//Does nothing.
				}
				else
				{
					this._editControl = new AutoBorderTextBox();
					_editControl.Name = "TextBox";
					this.Controls.Add(_editControl);
					_editControl.MouseDown += new MouseEventHandler(EditControl_MouseDown);
					_editControl.TextChanged += new EventHandler(EditControl_ValueChanged);
				}

			}
			else if (_displayInfo.ReturnType == typeof(DateTime))
			{
				if (this._editControl is DateTimePicker)
				{
					//Does nothing.
				}
				else
				{
					//prepare a datetimepicker here:
					this._editControl = new DateTimePicker();
					_editControl.Name = "DateTimePicker";
					this.Controls.Add(_editControl);
					DateTimePicker dtp = ((DateTimePicker)this._editControl);
					// The check box stands for "no date": GetEditValue stores DateTime.MinValue
					// when it is unchecked, and SetEditValue unchecks it for that value.
					dtp.ShowCheckBox = true;
					_editControl.MouseDown += new MouseEventHandler(EditControl_MouseDown);
					_editControl.TextChanged += new EventHandler(this.EditControl_ValueChanged);
					dtp.Format = DateTimePickerFormat.Custom;
					string format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
					// The culture's short date followed by a 24-hour time; in en-US this gives
					// "M/d/yyyy HH:mm".
					dtp.CustomFormat = format + " HH:mm";
				}
			}
			else if (TypeChecker.TypeIsNumeric(_displayInfo.ReturnType))
			{
				if (this._editControl is NumericUpDown)
				{
					//Does nothing.
				}
				else
				{
					this._editControl = new NumericUpDown();
					_editControl.Name = "NumericUpDown";
					this.Controls.Add(_editControl);
					NumericUpDown nud = (NumericUpDown)this._editControl;
					nud.BorderStyle = BorderStyle.None;
					// The range is the whole of decimal, so any converted value fits. Only decimal,
					// double and float show 2 decimal places; integer types show none.
					nud.Minimum = decimal.MinValue;
					nud.Maximum = decimal.MaxValue;
					if (_displayInfo.ReturnType == typeof(decimal) ||
						_displayInfo.ReturnType == typeof(double) ||
						_displayInfo.ReturnType == typeof(float))
					{
						nud.DecimalPlaces = 2;
					}
					_editControl.MouseDown += new MouseEventHandler(EditControl_MouseDown);
					_editControl.TextChanged += new EventHandler(EditControl_ValueChanged);
				}
			}
			else if (_displayInfo.ReturnType == typeof(bool))
			{
				this._editControl = new EntityMenu.MenuTextBox();
				EntityMenu.MenuTextBox menuTextBox = (EntityMenu.MenuTextBox)this._editControl;
				_editControl.Name = "MenuTextBox";
				_editControl.Tag = typeof(bool);
				// The two items carry the bool values true and false, which GetEditValue stores
				// directly.
				menuTextBox.MenuItems.Add(new EntityMenu.EnvalidateMenuItem("True", "True", true, false));
				menuTextBox.MenuItems.Add(new EntityMenu.EnvalidateMenuItem("False", "False", false, false));
				this.Controls.Add(_editControl);
				_editControl.MouseDown += new MouseEventHandler(EditControl_MouseDown);
				menuTextBox.SelectedItemChanged += new EventHandler(this.EditControl_ValueChanged);
			}
			else if (_displayInfo.ReturnType == typeof(TimeSpan))
			{
				if (this._editControl is TimeSpanUI)
				{
					//Does nothing.
				}
				else
				{
					this._editControl = new TimeSpanUI();

					_editControl.Name = "TimeSpanUI";
					this.Controls.Add(_editControl);
					_editControl.MouseDown += new MouseEventHandler(EditControl_MouseDown);
					((TimeSpanUI)_editControl).ValueChanged += new EventHandler(EditControl_ValueChanged);
				}
			}
			// Taken only for a new control, while it is still single-line. LayoutTextBox uses it
			// as the one-row height.
			if (_editControl != oldControl) _baseEditControlHeight = _editControl.Height;

			// The old control is removed and disposed only after its replacement has been added,
			// and mouse events are hooked only for a new control so handlers are not attached
			// twice.
			if (_editControl != oldControl)
			{
				HookupEditControlMouseEvents();
				if (this.Controls.Contains(oldControl))
				{
					this.Controls.Remove(oldControl);
					oldControl.Dispose();
				}
			}
		}
		
		/// <summary>
		/// Walks up the parent chain to the nearest GroupableControl and lets it hook the edit
		/// control's mouse events. Nothing is hooked if there is none.
		/// </summary>
		private void HookupEditControlMouseEvents()
		{
			IEnvalidateUI parent = this.ParentUI;
			while (parent != null)
			{
				GroupableControl gc = parent as GroupableControl;
				if (gc != null)
				{
					// says hook up all related events of the control, all mouse stuff for now
					gc.HookupAllMouseEvents(_editControl);
					break;
				}
				else
				{
					parent = parent.ParentUI;
				}
			}
		}

		/// <summary>
		/// Writes the control's current content into the literal according to the control's type; a
		/// menu text box stores the selected item's data.
		/// </summary>
		private void GetEditValue()
		{
			if (_editControl is EntityMenu.MenuTextBox)
			{
				_literal.Value = ((EntityMenu.MenuTextBox)_editControl).SelectedItem.Data;
			}
			else if (_editControl is AutoBorderTextBox)
			{
				_literal.Value = _editControl.Text;
			}
			else if (_editControl is DateTimePicker)
			{
				if (((DateTimePicker)_editControl).Checked)
					_literal.Value = ((DateTimePicker)_editControl).Value;
				else
					_literal.Value = DateTime.MinValue;
			}
			else if (_editControl is NumericUpDown)
			{
				// Empty numeric text stores a boxed int 0, not a decimal.
				if (((NumericUpDown)_editControl).Text.Length > 0)
					_literal.Value = ((NumericUpDown)_editControl).Value;
				else
					_literal.Value = 0;
				// Mono's NumericUpDown has not yet parsed typed text into Value when the text
				// changes, so a typed number in range is read from the text itself.
				decimal typed;
				// A typed value is parsed with the current culture. It replaces Value only when it
				// lies within the control's range.
				if (decimal.TryParse(_editControl.Text, out typed) && typed >= ((NumericUpDown)_editControl).Minimum && typed <= ((NumericUpDown)_editControl).Maximum)
					_literal.Value = typed;
			}
			else if (_editControl is TimeSpanUI)
			{
				_literal.Value = ((TimeSpanUI)_editControl).Value;
			}
		}

		/// <summary>
		/// The guard flag is cleared in finally, so a failed write does not leave change events
		/// muted. Afterwards the control matches the literal, so _dirty is cleared.
		/// </summary>
		private void SetEditValue()
		{
			_inSetEditValue = true;
			try
			{
				if (_editControl is EntityMenu.MenuTextBox)
				{
					((EntityMenu.MenuTextBox)_editControl).SetSelectedItem(_literal.Value);
				}
				else if (_editControl is AutoBorderTextBox)
				{
					AutoBorderTextBox tb = (AutoBorderTextBox)_editControl;

					if (_literal == null || _literal.Value == null)
					{
						tb.Text = string.Empty;
					}
					else
					{
						tb.Text = _literal.Value.ToString();
					}
				}
				else if (_editControl is DateTimePicker)
				{
					DateTimePicker dtp = (DateTimePicker)_editControl;
					// For DateTime.MinValue the picker is only unchecked; its displayed date is
					// left unchanged.
					if (DateTime.MinValue.Equals(_literal.Value))
					{
						dtp.Checked = false;
					}
					else
					{
						// The cast needs a DateTime; SetLiteralValue has already converted the
						// value before this runs during setup.
						dtp.Value = (DateTime)_literal.Value;
					}
				}
				else if (_editControl is NumericUpDown)
				{
					((NumericUpDown)_editControl).Value = Convert.ToDecimal(_literal.Value, CultureInfo.CurrentCulture);
				}
				else if (_editControl is TimeSpanUI)
				{
					TimeSpanUI timeSpanUI = (TimeSpanUI)_editControl;
					// Any value that is not a TimeSpan shows as zero.
					if (_literal.Value is TimeSpan)
					{
						timeSpanUI.Value = (TimeSpan)_literal.Value;
					}
					else
					{
						timeSpanUI.Value = (TimeSpan)GetDefaultValue(typeof(TimeSpan));
					}
				}
			}
			finally
			{
				_inSetEditValue = false;
			}

			_dirty = false;
		}

		/// <summary>
		/// Converts the current value to the prescribed type. Empty strings, DateTime values going
		/// to numeric or bool, and format, cast or overflow failures all fall back to
		/// GetDefaultValue.
		/// </summary>
		private object GetValueInPrescribedType()
		{
			try
			{
				// List values are passed through unchanged, whatever their type.
				if (_displayInfo.IsListDisplayProperty)
				{
					return _literal.Value;
				}
				if (_displayInfo.ReturnType == typeof(string))
				{
					return _literal.Value.ToString();
				}
				if (TypeChecker.TypeIsNumeric(_displayInfo.ReturnType))
				{
					if ((_literal.Value is string && ((string)_literal.Value).Length == 0) || _literal.Value is DateTime)
					{
						return GetDefaultValue(_displayInfo.ReturnType);
					}
					// Every numeric type is stored as a decimal, parsed in the current culture.
					// Example: "12.5" in a culture using '.' gives 12.5m, while "abc" throws
					// FormatException and falls back to 0m.
					return Convert.ToDecimal(_literal.Value, CultureInfo.CurrentCulture);
				}
				if (_displayInfo.ReturnType == typeof(DateTime))
				{
					if (_literal.Value is DateTime)
					{
						return _literal.Value;
					}
					// Only non-empty strings are parsed; any other type, such as a decimal,
					// becomes DateTime.Today.
					if (!(_literal.Value is string) || ((string)_literal.Value).Length == 0)
					{
						return GetDefaultValue(_displayInfo.ReturnType);
					}
					return Convert.ToDateTime(_literal.Value, CultureInfo.CurrentCulture);
				}
				if (_displayInfo.ReturnType == typeof(bool))
				{
					if ((_literal.Value is string && ((string)_literal.Value).Length == 0) || _literal.Value is DateTime)
					{
						return GetDefaultValue(_displayInfo.ReturnType);
					}
					// Converts the value to bool in the current culture: strings "True" or "False"
					// in any case, and numbers by zero versus non-zero.
					return Convert.ToBoolean(_literal.Value, CultureInfo.CurrentCulture);
				}
				if (_displayInfo.ReturnType == typeof(TimeSpan))
				{
					if (_literal.Value is TimeSpan)
					{
						return _literal.Value;
					}
					// Anything that is not already a TimeSpan becomes a zero TimeSpan.
					return GetDefaultValue(typeof(TimeSpan));
				}


				return GetDefaultValue(_displayInfo.ReturnType);
			}
			catch (FormatException)
			{
				return GetDefaultValue(_displayInfo.ReturnType);
			}
			catch (InvalidCastException)
			{
				return GetDefaultValue(_displayInfo.ReturnType);
			}
			catch (OverflowException)
			{
				return GetDefaultValue(_displayInfo.ReturnType);
			}
		}

		/// <summary>
		/// Any type not matched here, numeric or otherwise, maps to Numeric. Only
		/// CheckInputControlType calls this, to lock the mode after a user edit.
		/// </summary>
		private LiteralTypeMode GetTypeMode(Type type)
		{
			if (type == typeof(string))
			{
				return LiteralTypeMode.String;
			}
			else if (type == typeof(DateTime))
			{
				return LiteralTypeMode.DateTime;
			}
			else if (type == typeof(bool))
			{
				return LiteralTypeMode.Boolean;
			}
			else if (type == typeof(TimeSpan))
			{
				return LiteralTypeMode.TimeSpan;
			}
			else
			{
				return LiteralTypeMode.Numeric;
			}
		}
		#endregion

		#endregion
	}
	#endregion
}
