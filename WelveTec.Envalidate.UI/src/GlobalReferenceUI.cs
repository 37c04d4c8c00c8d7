/*
 * Shows a GlobalReference as a single menu text box, where the user picks one of the keys in
 * UIData.Globals or clears it. Picking an item, pressing Delete or running the Clear command each
 * write GlobalKey, lay out the root UI and raise ValueChanged. The globals menu is filled lazily,
 * on a left click or just before it shows, and only while it is empty. Later changes to
 * UIData.Globals therefore don't reach an already filled menu.
 */
using System;
using System.Xml.Serialization; 
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms; 
using System.Collections;

using WelveTec.Utilities;
using WelveTec.Envalidate.UI.EntityMenu;

namespace WelveTec.Envalidate.UI
{
	[ToolboxBitmap(typeof(GlobalReferenceUI), "Ticked0.ico")]
	public class GlobalReferenceUI : EnvalidateUIBase
	{
		private WelveTec.Envalidate.UI.EntityMenu.MenuTextBox textBox;
		private GlobalReference _globalReference; 
		private ICommand _removeCommand;
        
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public GlobalReferenceUI()
		{
			InitializeComponent();

			CommandsInternal.Add(new Command("Add Expression Term", this));
			
			this.AddExpressionTermCommands();

			// Kept in a field so GetCommands can switch it on or off each time the commands are
			// requested.
			_removeCommand = new Command("Remove Expression Term", this); 
			CommandsInternal.Add(_removeCommand);

			this.textBox.MouseDown += new MouseEventHandler(textBox_MouseDown); 
			this.textBox.SelectedItemChanged += new EventHandler(textBox_SelectedItemChanged);
			this.textBox.KeyUp += new KeyEventHandler(textBox_KeyUp); 
			this.textBox.ShowingMenu += new EventHandler(textBox_ShowingMenu); 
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
			this.textBox = new WelveTec.Envalidate.UI.EntityMenu.MenuTextBox();
			this.SuspendLayout();
			// 
			// MenuTextBox
			// 
			this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Name = "MenuTextBox";
			this.textBox.Size = new System.Drawing.Size(24, 13);
			this.textBox.TabIndex = 0;
			this.textBox.Text = "";
			this.Controls.Add(this.textBox);
			// 
			// GlobalReferenceUI
			// 
			this.Name = "GlobalReferenceUI";
			this.Size = new System.Drawing.Size(24, 13);
			this.ResumeLayout(false);
		}
		#endregion
		
		public void ClearControls()
		{
		}

		/// <summary>
		/// Make and lay-out controls from a GlobalReference.
		/// </summary>
		/// <param name="value">A GlobalReference.</param>
		public override void SetupControlsInternal(object value)
		{
			this._globalReference = (GlobalReference)value;

			this.SetText(); 
		}



		private void SetText()
		{
			// An empty key shows the "<Global>" placeholder instead of a blank box, which is how a
			// cleared reference appears.
			if (_globalReference.GlobalKey.Length == 0) 
			{
				textBox.Text = "<Global>"; 
			}
			else 
			{
				textBox.Text = _globalReference.GlobalKey;
			}
		}

		public override int MinimumWidth 
		{
			get 
			{
				return textBox.Width; 
			}
		}

		/// <summary>
		/// Lay out the controls in this user interface.
		/// </summary>
		public override void LayoutControls()
		{
			// Setup variables.
			textBox.Left = 0; 
			textBox.Top = 0; 

			// The text box was just placed at the origin, so this control takes exactly the box's
			// width.
			this.Width = textBox.Width; 

			this.SetMemberToolTips((string) UIData.ToolTips[(int)ToolTipHelp.GlobalReference]);
		}

		protected override void SetStartingLocation(ref System.Drawing.Point location)
		{
		}

		#region ICommandHandling Members

		public override bool HandleCommand(ICommand command)
		{
			ExceptionHelper.ExceptionIfNull(command, "command");

			if (base.HandleCommand(command)) return true; 

			// Get the root ui.
			IEnvalidateUI root = GetRoot();

			// Handle this command.
			if (command.Text == "Clear") 
			{
				ClearGlobalValue(); 
			} 
			else return false;
            
			// Layout the ui.
			root.LayoutControls();

			// Raise the value changed event.
			OnValueChanged(new EventArgs());

			return true;
		}

		public override System.Collections.IList GetCommands()
		{
			// Remove Expression Term is enabled only when the direct parent is an ExpressionUI.
			this._removeCommand.Enabled = (this.ParentUI is ExpressionUI);

			return base.GetCommands ();
		}
		#endregion

		#region IDisplayInfo Members

		public override WelveTec.Envalidate.UI.DisplayInfo.DisplayInfoRecord GetDisplayInfo(IEnvalidateUI child)
		{
			return DisplayInfoHelper.GetDisplayInfoRecord(this._globalReference, GetAggregateCollectionTypes()); 
		}
		
		#endregion
		#region Menu Events Code

		private void textBox_MouseDown(object sender, MouseEventArgs e)
		{
			// A right click builds the command menu and attaches it to the text box, while a left
			// click only makes sure the globals menu is filled.
			if (e.Button == MouseButtons.Right) 
			{
				this.MakeCommandMenu(); 
				this.textBox.ContextMenu = this.ContextMenu; 
			}
			else if (e.Button == MouseButtons.Left) 
			{
				this.CheckMenuInit(); 
			}
		}

		private void CheckMenuInit()
		{
			// Builds items only while the menu has none and at least one global exists. Each item
			// uses the global's key as its text and EntityName, and the global's value as its
			// Data.
			if (this.textBox.MenuItems == null || this.textBox.MenuItems.Count == 0)
			{
				if (UIData.Globals.Count > 0)
				{
					System.Collections.IList list = new System.Collections.ArrayList(UIData.Globals.Count);

					foreach (DictionaryEntry entry in UIData.Globals)
					{
						EntityMenuItem item = new EntityMenuItem(null, (string)entry.Key, "", null, false);
						
						item.EntityName = (string) entry.Key; 
						item.Path = "";
						item.Data = entry.Value;
						item.BaseType = null;
						item.ReturnType = null;
						item.AddTypeNameToText(UIData.DisplayTypeInformation); 

						list.Add(item);
					}

					this.textBox.MenuItems.Clear();

					this.textBox.AddMenuItems(list);
				}
			}
		}


		private void textBox_SelectedItemChanged(object sender, System.EventArgs e)
		{
			EntityMenuItem item = this.textBox.SelectedItem as EntityMenuItem; 

			// EntityName holds the global's key, as set in CheckMenuInit, so it becomes GlobalKey
			// directly.
			_globalReference.GlobalKey = item.EntityName; 

			this.SetText(); 
			this.GetRoot().LayoutControls(); 
			this.OnValueChanged(new EventArgs());
		}

		private void textBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Follows the same steps as the Clear command: clear the key, lay out the root, then
			// raise ValueChanged.
			if (e.KeyCode == Keys.Delete) 
			{
				ClearGlobalValue(); 
				this.GetRoot().LayoutControls();
				this.OnValueChanged(new EventArgs());
			}
		}

		private void ClearGlobalValue()
		{
			// An empty key marks the reference as unset, and Display then refreshes this UI from
			// it.
			this._globalReference.GlobalKey = ""; 
			this.Display(this._globalReference); 
		}

		private void textBox_ShowingMenu(object sender, EventArgs e)
		{
			this.CheckMenuInit(); 
		}

		#endregion
	}
}
