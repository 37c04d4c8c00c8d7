/*
 * Edits a PropertyValue, which is a base value followed by a dotted member path. When the base is
 * not null and not a ContextItem, a child editor is built for it. The path is shown in a
 * MenuTextBox, prefixed by the current-item text for a ContextItem or by "." after a child editor.
 * The text box's menu is rebuilt each time it opens, and its selections go to EntityMenuManager.
 * The Delete key and the "Remove <Path>" command both swap this value in the parent, replacing it
 * with its base value or, for a ContextItem base, with a new DataValue.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using WelveTec.Utilities;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.UI;
using WelveTec.Envalidate.UI.EntityMenu;
using WelveTec.Envalidate.UI.DisplayInfo;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Summary description for PropertyValueUI.
	/// </summary>
	[ToolboxBitmap(typeof(PropertyValueUI), "Ticked0.ico")]
	public class PropertyValueUI : EnvalidateUIBase
	{
		// Private fields
		private PropertyValue _propertyValue;
		/// <summary>
		/// Null when the base is null or a ContextItem; in that case only the path text is shown.
		/// </summary>
		private IEnvalidateUI _baseValueUI;
		private MenuTextBox _pathText;

		// (Value)
		private ICommand _removePropertyValueCommand;
		
		// -------------------------------------------------------------------------
		// Standard Control Code
		// -------------------------------------------------------------------------

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		public PropertyValueUI()
		{ // Constructor
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// (Value)
			_removePropertyValueCommand = new Command("Remove <Path>", this);
			// Registered once here; GetCommands swaps it for one whose text names the current
			// path.
			CommandsInternal.Add(_removePropertyValueCommand);
		}

		private void InitializeComponent()
		{	// Create UI controls
			this.Name = "PropertyValueUI";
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
		#region ****************Public Methods**********************
		public void ClearControls()
		{	// Clears all controls and event handlers
			this.Controls.Clear();
			// Both references are rebuilt by SetupControlsInternal, which must run before
			// LayoutControls uses _pathText.
			_baseValueUI = null;
			_pathText = null;
		}


		public override void SetupControlsInternal(Object value)
		{	// Create controls and event handlers 
			ExceptionHelper.ExceptionIfNull(value, "value");

			_propertyValue = (PropertyValue) value;

			ClearControls();

			// A ContextItem base gets no editor; it appears as prefix text instead.
			if (!(_propertyValue.BaseValue == null || _propertyValue.BaseValue is ContextItem))
			{
				SetupValueControl(_propertyValue.BaseValue, this, null, ref _baseValueUI);
			}

			_pathText = new MenuTextBox();
			// Runs after the child editor is set up, because the "." prefix depends on
			// _baseValueUI.
			SetText();
			this.Controls.Add(_pathText);

			Command.BindCommands(_pathText, this);
			_pathText.SelectedItemChanged += new EventHandler(Path_SelectedItemChanged);
			_pathText.KeyUp += new KeyEventHandler(Path_KeyUp);
			_pathText.ShowingMenu += new EventHandler(Path_BeforeShowMenu);
		}

		private void SetText()
		{	// Set text on path label
			if (_propertyValue.BaseValue is ContextItem)
			{	// First member on aggregate function property
				// With path "Name" the text is the current-item text, then ".Name". With an empty
				// path it is the item text alone.
				_pathText.Prefix = EntityMenuManager.GetCurrentItemText(((ContextItem)_propertyValue.BaseValue).Depth);
				if (_propertyValue.Path.Length > 0)
				{
					_pathText.Prefix += ".";
				}
			}
			else if (_baseValueUI != null)
			{
				if (_propertyValue.Path.Length > 0)
				{
					// The dot is added only when a path follows it.
					_pathText.Prefix = ".";
				}
			}
			
			if (_propertyValue.Path.Length == 0)
			{	
				_pathText.Text = _pathText.Prefix;
			}
			else
			{	// (Path)
				// The shown path comes from the helper, using the aggregate collection types, and
				// not from the raw Path string.
				_pathText.Text = _pathText.Prefix + DisplayInfoHelper.GetDisplayPath(_propertyValue, GetAggregateCollectionTypes());
			}
		}

		
		private void Path_BeforeShowMenu(object sender, EventArgs e)
		{
			// Rebuilding the menu just before it opens keeps it in step with the current value and
			// path.
			CheckMenuInit();
		}

		private void Path_KeyUp(object sender, KeyEventArgs e)
		{	// Handle delete keypress
			if (e.KeyCode == Keys.Delete)
			{
				ClearPath();
			}
		}

		private void ClearPath()
		{	// Clear path

			// A ContextItem base with an empty path is replaced by a fresh DataValue. A
			// ContextItem base with a path only has its path emptied and is redisplayed. Any other
			// base replaces this value, which drops the whole path.
			if (_propertyValue.BaseValue is ContextItem)
			{
				if (_propertyValue.Path.Length == 0)
				{	// Use default value
					((EnvalidateUIBase) ParentUI).ReplaceValueOrChild(new DataValue(), _propertyValue);
				}
				else				 
				{
					_propertyValue.Path = "";
					Display(Value);
				}
			}
			else				 
			{
				((EnvalidateUIBase) ParentUI).ReplaceValueOrChild(_propertyValue.BaseValue, _propertyValue);
			}
		}

		private void Path_SelectedItemChanged(object sender, EventArgs e)
		{
			EntityMenuItem item = _pathText.SelectedItem as EntityMenuItem;
			EntityMenuManager.HandleSelection(this, item);
		}

		public override int MinimumWidth
		{
			get
			{
				if (_baseValueUI == null)
				{
					// With no child editor the path text sets the width; otherwise the child's
					// minimum does.
					return GetTextWidth();
				}
				return _baseValueUI.MinimumWidth;
			}
		}

		private int GetTextWidth()
		{
			using (Graphics graphics = _pathText.CreateGraphics())
				return (int) Math.Max(45, graphics.MeasureString(_pathText.Text, _pathText.Font).Width);
		}

		public override void LayoutControls()
		{
			try
			{
				// EndLayout sits in a finally, so it runs even if laying out a control throws. The
				// base editor is placed before the path box.
				BeginLayout();

				LayoutControl((Control) _baseValueUI, 0, false, true);

				_pathText.Width = GetTextWidth();
				LayoutControl(_pathText, 0, false, true);

			}
			finally
			{
				EndLayout();
			}

			SetMemberToolTips((string)UIData.ToolTips[(int)ToolTipHelp.PropertyValue]);
		}


		#endregion

		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			// First try to handle this command myself
			if (base.HandleCommand(command))
			{
				return true;
			}

			// Do any derived class handling of this command
			if (command.Text == _removePropertyValueCommand.Text)
			{	// As in Bool[Not.Single.Like.'']
				// Unlike Delete, this replaces a ContextItem-based value with a DataValue even
				// when it has a path.
				if (_propertyValue.BaseValue is ContextItem)
				{
					((EnvalidateUIBase) ParentUI).ReplaceValueOrChild(new DataValue(), _propertyValue);
				}
				else
				{
					((EnvalidateUIBase) ParentUI).ReplaceValueOrChild(_propertyValue.BaseValue, _propertyValue);
				}
			}
			else
			{
				return false;
			}

			// Replacing this value changes the tree, so layout is redone from the root.
			GetRoot().LayoutControls();
			OnValueChanged(new EventArgs());
			return true;
		}

		public override IList GetCommands()
		{
			// Drops the old command. A new one is added only when this is not the aggregate's
			// field editor, so that editor offers no remove command. A path text of
			// "Customer.Name" gives "Remove Customer.Name".
			if (CommandsInternal.Contains(_removePropertyValueCommand))
			{
				CommandsInternal.Remove(_removePropertyValueCommand);
			}

			AggregateFunctionUI aggregateParent = ParentUI as AggregateFunctionUI;
			if (aggregateParent == null || aggregateParent.FieldUI != this)
			{				
				_removePropertyValueCommand = new Command("Remove <Path>", this);
				_removePropertyValueCommand.Text = "Remove <Path>".Replace("<Path>", _pathText.Text);
				CommandsInternal.Add(_removePropertyValueCommand);	
			}

			return base.GetCommands();
		}

		internal protected override void MakeCommandMenu()
		{
			base.MakeCommandMenu();
			EntityMenuManager.AddTypeItem(this, MenuHelper);
		}

		protected override void MenuSelectedItemChanged()
		{	// Change to type using menu
			EntityMenuItem item = (EntityMenuItem) MenuHelper.SelectedItem;			
			// Selections from the command menu go to HandleExtensionSelection; the path box's own
			// menu uses HandleSelection.
			EntityMenuManager.HandleExtensionSelection(this, item);			
		}

		public override DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			return DisplayInfoHelper.GetDisplayInfoRecord(_propertyValue, GetAggregateCollectionTypes());
		}

		#region GetMenuItems Methods
		private void CheckMenuInit()
		{
			// Clearing first keeps items from piling up each time the menu opens.
			_pathText.MenuItems.Clear();

			AggregateFunctionUI aggregateParent = ParentUI as AggregateFunctionUI;

			if (aggregateParent != null && ((AggregateFunction) aggregateParent.Value).Collection == Value)
			{	// Select aggregate function for collection
				_pathText.AddMenuItems(EntityMenuManager.GetMenuItems(EntityItemTypes.Collections | EntityItemTypes.Methods, null));
			}
			else
			{
				MemberProvider type = null;

				type = DisplayInfoHelper.GetReturnType((IValue) Value, GetAggregateCollectionTypes());
				// When there is no known return type, or this is the aggregate's field, the full
				// list scoped by the aggregate collection types is offered. Otherwise the members
				// of the return type are offered.
				if (type == null || (aggregateParent != null && ((AggregateFunction) aggregateParent.Value).Field == Value))
				{
					IList collections = GetAggregateCollectionTypes();
					_pathText.AddMenuItems(EntityMenuManager.GetMenuItems(EntityItemTypes.All, collections));
				}
				else
				{
					EntityMenuItem item = EntityMenuManager.GetMenuItemsForType(
						type, EntityItemTypes.All, type.Name, type.Name, -1);
					// Base type, entity name and this property value are attached to the item
					// before its sub-items are added to the menu.
					item.BaseType = DisplayInfoHelper.GetBaseType(_propertyValue, GetAggregateCollectionTypes());
					item.EntityName = DisplayInfoHelper.GetBaseEntityName(_propertyValue);
					item.Data = _propertyValue;
					
					_pathText.AddMenuItems(item.SubItems);
				}
			}

			_pathText.ContextMenu = null;
		}
		#endregion
	}
}
