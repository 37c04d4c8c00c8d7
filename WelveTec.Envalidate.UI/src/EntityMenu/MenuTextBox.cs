/*
 * A read-only text box that opens a drop-down menu of EnvalidateMenuItem entries on a left click,
 * on Ctrl+Down, or through a small button that appears on hover. It shows Prefix followed by the
 * chosen entry's ResultText. Before each opening, ShowingMenu lets listeners refill MenuItems, and
 * then the context menu is rebuilt from that list through MenuHelper. A choice made in the menu or
 * through SetSelectedItem updates the text and raises SelectedItemChanged, and each text change
 * resizes the control to fit.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using WelveTec.Utilities;

namespace WelveTec.Envalidate.UI.EntityMenu
{
	/// <summary>
	/// Summary description for MenuTextBox.
	/// </summary>
	public class MenuTextBox : AutoBorderTextBox
	{
		private Button _button = null;
		private ArrayList _menuItems = new ArrayList();
		private MenuHelper _menuHelper = new MenuHelper();
		private EnvalidateMenuItem _selectedItem;
		private string _prefix = "";
		private bool _showButton = true;
		public event EventHandler SelectedItemChanged;
		public event EventHandler ShowingMenu;

		public MenuTextBox()
		{
			TextBox.MouseEnter += 
				new EventHandler(MenuTextBox_MouseEnter);
			TextBox.MouseLeave += 
				new EventHandler(MenuTextBox_MouseLeave);
			TextBox.MouseDown += 
				new MouseEventHandler(MenuTextBox_MouseDown);
			TextBox.TextChanged += 
				new EventHandler(MenuTextBox_TextChanged);
			TextBox.KeyDown += 
				new KeyEventHandler(TextBox_KeyDown);
			TextBox.ReadOnly = true;
			BackColor = SystemColors.Window;
			Name = "MenuTextBox";
			_menuHelper.SelectedItemChanged += 
				new EventHandler(MenuHelper_SelectedItemChanged);
		}

		public IList MenuItems
		{
			get
			{
				if(_menuItems == null)
				{
					_menuItems = new ArrayList();
				}
				return _menuItems;
			}
		}

		public void AddMenuItems(ICollection items)
		{
			_menuItems.AddRange(items);
		}

		public EnvalidateMenuItem SelectedItem
		{
			get {return _selectedItem;}
		}
		
		public void SetSelectedItem(object data)
		{
			ExceptionHelper.ExceptionIfNull(data, "data");

			foreach(EnvalidateMenuItem item in _menuItems)
			{
				// An entry matches only when both its runtime type and Equals agree, so a boxed
				// int does not select an entry whose Data is a long. The first match wins, and
				// with no match the selection, the text and the event are all left untouched.
				if(item.Data.GetType() == data.GetType() &&
					item.Data.Equals(data))
				{
					_selectedItem = item;
					SetText();
					OnSelectedItemChanged(new EventArgs());
					break;
				}
			}
		}

		public void SetText()
		{
			if(_selectedItem == null)
			{
				Text = Prefix;
			}
			else
			{
				Text = Prefix + _selectedItem.ResultText;
			}
		}

		public string Prefix
		{
			get {return _prefix;}
			set {_prefix = value;}
		}

		public bool ShowButton
		{
			get {return _showButton;}
			set {_showButton = value;}
		}

		private void MenuTextBox_MouseEnter(object sender, EventArgs e)
		{
			CheckButton();
			if(ShowButton)
			{
				_button.Visible = true;
			}
		}

		private void MenuTextBox_MouseLeave(object sender, EventArgs e)
		{
			// Both the text box and the button route MouseLeave here. The button stays visible
			// while the cursor is over it, so moving from the text onto the button does not hide
			// it.
			if(!_button.RectangleToScreen(
				_button.ClientRectangle).Contains(
				Control.MousePosition))
			{
				_button.Visible = false;
			}
		}

		/// <summary>
		/// Holds the tick count of the last opening. ShowMenu returns early when it is called again
		/// within the same Environment.TickCount value, so two triggers that land in one tick open
		/// the menu only once.
		/// </summary>
		private int _lastShowTime = 0;

		private void CheckButton()
		{
			if(_button == null)
			{
				_button = new Button();
				_button.Font = new System.Drawing.Font("Marlett", 8.25F, 
					FontStyle.Bold, GraphicsUnit.Point,	(Byte) 2);
				_button.FlatStyle = FlatStyle.Popup;
				_button.Size = new Size(13, Height);
				_button.Text = "u";
				_button.Cursor = Cursors.Arrow;
				_button.Name = "MenuButton";
				_button.TabStop = false;
				_button.Visible = false;
				Controls.Add(_button);
				_button.Anchor = AnchorStyles.Right | AnchorStyles.Top;
				_button.BringToFront();
				_button.Click += 
					new EventHandler(Button_Click);
				_button.MouseLeave += 
					new EventHandler(MenuTextBox_MouseLeave);
			}

			// The button is re-placed on every mouse enter, so it stays flush with the right edge
			// after the width has changed with the text.
			_button.Top = 0;
			_button.Left = Width - _button.Width;
		}

		private void ShowMenu()
		{
			if(_lastShowTime == Environment.TickCount)
			{
				return;
			}
			OnBeforeShowMenu(new EventArgs());
			BuildMenu();
			if(ContextMenu != null)
			{
				if(_button != null)
				{
					// The hover button is hidden first so it does not sit over the text while the
					// menu, placed just below the box, is open.
					_button.Visible = false;
				}
				ContextMenu.Show(TextBox, new Point(0, TextBox.Height));
				_lastShowTime = Environment.TickCount;
			}
		}

		private void OnBeforeShowMenu(EventArgs e)
		{
			if(ShowingMenu != null)
				ShowingMenu(this, e);
		}

		protected void OnSelectedItemChanged(EventArgs e)
		{
			if(SelectedItemChanged != null)
				SelectedItemChanged(this, e);
		}

		private void BuildMenu()
		{
			if(_menuItems != null)
			{
				ContextMenu = _menuHelper.BuildMenu(_menuItems);
			}
		}

		private void Button_Click(object sender, EventArgs e)
		{
			ShowMenu();
		}

		private void MenuTextBox_TextChanged(object sender, EventArgs e)
		{
			// The width is the measured text width, with a floor of 25, so empty text still leaves
			// a clickable area 25 wide.
			using (Graphics graphics = CreateGraphics())
				this.Width = (int) Math.Max(25.0, graphics.MeasureString(
					Text, Font).Width);
		}

		private void MenuHelper_SelectedItemChanged(object sender, EventArgs e)
		{
			_selectedItem = _menuHelper.SelectedItem;
			SetText();
			OnSelectedItemChanged(e);
		}

		private void MenuTextBox_MouseDown(object sender, MouseEventArgs e)
		{
			if((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				ShowMenu();
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// The check needs Control alone, so Ctrl+Shift+Down does not open the menu.
			if(e.KeyCode == Keys.Down && ModifierKeys == Keys.Control)
			{
				ShowMenu();
			}
		}
	}
}
