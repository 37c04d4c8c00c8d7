using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using WelveTec.Utilities;
using WelveTec.Envalidate;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.UI.DisplayInfo;
using WelveTec.Envalidate.UI.EntityMenu;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Summary description for DataSourceValueUI.
	/// </summary>
	[ToolboxBitmap(typeof(DataValueUI), "Ticked0.ico")]
	public class DataValueUI : EnvalidateUIBase
	{
		private MenuTextBox textBox;
		private DataValue _dataValue;
		private ICommand _removeCommand;

		/// <summary> 
		///		Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// textBox is created in InitializeComponent, so command binding and event hookups must
		/// come after it.
		/// </summary>
		public DataValueUI()
		{
			InitializeComponent();

			CommandsInternal.Add(new Command("Add Expression Term", this));
			AddExpressionTermCommands();
			// Kept in a field so GetCommands can enable it only when inside an expression.
			_removeCommand = new Command("Remove Expression Term", this);
			CommandsInternal.Add(_removeCommand);
			Command.BindCommands(textBox, this);

			textBox.SelectedItemChanged += 
				new EventHandler(textBox_SelectedItemChanged);
			textBox.KeyUp +=
				new KeyEventHandler(textBox_KeyUp);
			textBox.ShowingMenu +=
				new EventHandler(textBox_BeforeShowMenu);
		}

		private void InitializeComponent()
		{
			this.textBox = new WelveTec.Envalidate.UI.EntityMenu.MenuTextBox();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Name = "MenuTextBox";
			this.textBox.TabIndex = 0;
			this.Controls.Add(this.textBox);
			// 
			// DataValueUI
			// 
			this.Name = "DataValueUI";
			this.Size = new System.Drawing.Size(24, 15);
			this.BackColor = SystemColors.Window;
			this.ResumeLayout(false);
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
		/// Clears the controls so that the UI can be recreated.
		/// </summary>
		public void ClearControls()
		{
			// Only resets the tooltip; the text box is reused across setups, not recreated.
			ToolTipControl.SetToolTip(this, "");
		}
		
		/// <summary>
		/// Initializes the UI.
		/// </summary>
		public override void SetupControlsInternal(object value)
		{
			_dataValue = (DataValue) value;
			SetText();									
		}

		private void SetText()
		{
			// An empty entity name shows the <None> placeholder. Otherwise the trailing or leading
			// dot is trimmed, e.g. "Order" with an empty path shows "Order" instead of "Order.".
			if(_dataValue.EntityName.Length == 0)
			{
				textBox.Text = "<None>";
			}
			else
			{
				textBox.Text =
					(_dataValue.EntityName + "." +
					DisplayInfoHelper.GetDisplayPath(_dataValue)).Trim('.');
			}
		}

		public override int MinimumWidth
		{
			get {return textBox.Width;}
		}

		/// <summary>
		/// Layout the controls.
		/// </summary>
		public override void LayoutControls()
		{
			// This control is sized to exactly wrap its single text box.
			textBox.Left = 0;
			textBox.Top = 0;
			this.Width = textBox.Width;
			this.Height = textBox.Height; 

			SetMemberToolTips((string) UIData.ToolTips[(int)ToolTipHelp.DataValue]);
		}
		
		/// <summary>
		/// Left empty so the base class does not reposition this control.
		/// </summary>
		protected override void SetStartingLocation(ref Point location)
		{
			//do nothing
		}
		
		/// <summary>
		/// Handles a command and returns true if it handled the command.  Passes
		/// the handling up to the main UI object first and then handles anything
		/// unhandled itself.
		/// </summary>
		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			if(base.HandleCommand(command))
			{
				return true;
			}
			IEnvalidateUI root = GetRoot();

			if(command.Text == "Clear")
			{
				ClearEntityValue();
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
		/// Gets the commands that are specific to this UI object.
		/// </summary>
		public override IList GetCommands()
		{
			// Removing an expression term only makes sense when the parent is an ExpressionUI.
			_removeCommand.Enabled = ParentUI is ExpressionUI;

			return base.GetCommands ();
		}

		/// <summary>
		/// Builds the MenuTextBox menu.
		/// </summary>
		/// <remarks>
		/// The menu is made from the expressible data sources and the available
		/// expressible properties, fields, and methods from that DataSource.
		/// </remarks>
		protected internal override void MakeCommandMenu()
		{
			base.MakeCommandMenu();
			EntityMenuManager.AddTypeItem(this, MenuHelper);
		}

		/// <summary>
		/// Handles a selection made in the MenuTextBox menu.
		/// </summary>
		protected override void MenuSelectedItemChanged()
		{
			EntityMenuItem selectedItem = (EntityMenuItem) MenuHelper.SelectedItem;
			EntityMenuManager.HandleExtensionSelection(this, selectedItem);
		}

		/// <summary>
		/// Gets the display information for the UI that is to be dispalyed to the user.
		/// </summary>
		public override DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			return DisplayInfoHelper.GetDisplayInfoRecord(_dataValue);
		}
		#region menu stuff

		/// <summary>
		/// Determines whether the menu needs to be set up and if so, sets it up.
		/// </summary>
		private void CheckMenuInit()
		{
			// When this value is the collection of its parent aggregate function, the menu is
			// limited to collections and methods; otherwise all items are offered, filtered by the
			// aggregate collection types.
			if(ParentUI is AggregateFunctionUI && 
				((AggregateFunction) ((AggregateFunctionUI) ParentUI).Value).Collection == Value)
			{
				// The menu is cleared and rebuilt on every show because the choices depend on the
				// current parent.
				textBox.MenuItems.Clear();
				textBox.AddMenuItems(
					EntityMenuManager.GetMenuItems(EntityItemTypes.Collections |
					EntityItemTypes.Methods, null));
			}
			else
			{
				IList types = GetAggregateCollectionTypes();

				textBox.MenuItems.Clear();
				textBox.AddMenuItems(
					EntityMenuManager.GetMenuItems(EntityItemTypes.All, types));
			}
			// Cleared so MenuTextBox builds a fresh context menu from the new items.
			textBox.ContextMenu = null;
		}

		/// <summary>
		/// Handler for when the user selects a menu item.
		/// </summary>
		private void textBox_SelectedItemChanged(object sender, EventArgs e)
		{
			EntityMenuItem selectedItem = 
				textBox.SelectedItem as EntityMenuItem;
			EntityMenuManager.HandleSelection(this, selectedItem);
		}

		/// <summary>
		/// Handler for when the user presses a key.
		/// </summary>
		private void textBox_KeyUp(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				ClearEntityValue();
				GetRoot().LayoutControls();
				OnValueChanged(new EventArgs());
			}
		}
		#endregion

		private void ClearEntityValue()
		{
			// Path and entity name are emptied together, which SetText shows as <None>.
			_dataValue.Path = "";
			_dataValue.EntityName = "";
			Display(_dataValue);
		}

		private void textBox_BeforeShowMenu(object sender, EventArgs e)
		{
			CheckMenuInit();
		}
	}
}
