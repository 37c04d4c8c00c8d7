/*
 * Builds a Windows Forms ContextMenu from a list of EnvalidateMenuItem objects and reports which
 * leaf entry the user picked. Every MenuItem it creates is recorded in a hashtable against the
 * EnvalidateMenuItem it shows, and that map is the only link from a click back to the data. An
 * entry with sub items first gets a single placeholder child, so it shows as a submenu. Its real
 * children are made by BuildChildMenu only when it pops up or is clicked. Clicking a leaf stores
 * the mapped entry in SelectedItem and raises SelectedItemChanged.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using WelveTec.Utilities;

namespace WelveTec.Envalidate.UI.EntityMenu
{
	/// <summary>
	/// This class helps build and use context menus to select an EnvalidateMenuItem from a context menu.
	/// </summary>
	public class MenuHelper
	{
		/// <summary>
		/// This is an internal variable used to mark a dummy menu item.
		/// </summary>
		private const string DummyMenuText = "_+dummy+_";

		/// <summary>
		/// This is an internal variable mapping each menu item to the EnvalidateMenuItem it's associated with.
		/// </summary>
		private IDictionary _menuItemMap;

		/// <summary>
		/// This is an internal variable that stores the currently selected item.  This variable
		///		is set by the MenuItem_Click method. 
		/// </summary>
		private EnvalidateMenuItem _selectedItem;

		/// <summary>
		/// This event is raised when SelectedItem changes.
		/// </summary>
		public event EventHandler SelectedItemChanged;

		/// <summary>
		/// A default constructor.
		/// </summary>
		public MenuHelper() {}

		/// <summary>
		/// This property returns the currently selected item.  The variable it returns is stored and set
		///		by the MenuItem_Click method.
		/// </summary>
		public EnvalidateMenuItem SelectedItem
		{
			get { return _selectedItem; }
		}

		/// <summary>
		/// This method raises the SelectedItemChanged event.
		/// </summary>
		/// <param name="e">EventArgs that contain the event data.</param>
		protected void OnSelectedItemChanged(EventArgs e) 
		{
			if (SelectedItemChanged != null) { SelectedItemChanged(this, e); }
		}

		/// <summary>
		/// This method is called whenever a simple menu items (one without child menu items) is clicked on
		///		a context menu.  This method stores the selected EnvalidateMenuItem in the SelectedItem property
		///		and raises the SelectedItemChanged event.  If the selected item has children, this method will
		///		call BuildChildMenu.
		/// </summary>
		/// <param name="sender">The menu item that was clicked on.</param>
		/// <param name="e">Event arguments.</param>
		private void MenuItem_Click(object sender, EventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			// An item that has children is treated as a submenu header and expanded rather than
			// selected, so only leaves reach the selection code below.
			if (menuItem != null && menuItem.MenuItems.Count > 0)
			{
				BuildChildMenu(menuItem);
				return;
			}

			// The Hashtable indexer returns null for a MenuItem not in the current map, so such a
			// click sets SelectedItem to null and still raises the event.
			_selectedItem = (EnvalidateMenuItem) MenuItemMap[sender];
			OnSelectedItemChanged(e);
		}

		/// <summary>
		/// This method builds a hierarchical context menu from the specified IList.  The returned
		///		context menu has specified EnvalidateMenuItems for context menu items.  Sub ContextMenus
		///		are created by clicking on the parent context menu.
		/// </summary>
		/// <param name="menuItems">The menu items to create a hierarchical context menu for.</param>
		/// <returns>A context menu.</returns>
		public ContextMenu BuildMenu(IList menuItems)
		{
			ExceptionHelper.ExceptionIfNull(menuItems, "menuItems");

			ContextMenu contextMenu = new ContextMenu();
			// The map is replaced on each call, so only items of the most recently built menu
			// resolve in MenuItem_Click.
			_menuItemMap = new Hashtable();

			// Each element is cast to EnvalidateMenuItem by foreach, so any other element type
			// throws InvalidCastException.
			foreach (EnvalidateMenuItem entity in menuItems)
			{
				contextMenu.MenuItems.Add(MakeMenuItem(entity));
			}

			return contextMenu;
		}

		/// <summary>
		/// This method creates a context menu from a specified EnvalidateMenuItem.  If the specified EnvalidateMenu
		///		has sub items, the returned ContextMenuItem will have a dummy context menu sub item that will be replaced
		///		by the proper sub items if the context menu item is hovered over.
		/// </summary>
		/// <param name="item">The environment object to make a menu item for.</param>
		/// <returns>A filled in menu item.</returns>
		public MenuItem MakeMenuItem(EnvalidateMenuItem item)
		{
			ExceptionHelper.ExceptionIfNull(item, "item");

			MenuItem menuItem = new MenuItem(item.Text);
			MenuItemMap.Add(menuItem, item);
			menuItem.Click+=new EventHandler(MenuItem_Click);

			if (item.HasSubItems) 
			{
				//If we have children, add a dummy to call MenuItem_Popup
				//The dummy is there just so the plus sign will appear.
				menuItem.MenuItems.Add(DummyMenuText);
				// Popup fires when the submenu is about to open, which is when BuildChildMenu
				// swaps the placeholder for real children.
				menuItem.Popup+=new EventHandler(MenuItem_Popup);
			}

			return menuItem;
		}

		/// <summary>
		/// This property returns an association between MenuItems in a context menu and EnvalidateMenuItems.
		/// </summary> 
		private IDictionary MenuItemMap
		{
			get 
			{ 
				// Lazy creation lets MakeMenuItem be called before BuildMenu has ever run.
				if (_menuItemMap == null) { _menuItemMap = new Hashtable(); }
				return _menuItemMap;
			}
		} 

		/// <summary>
		/// This method is executed whenever a context menu that contains children is hovered over.  This method
		///		is responsible for building the context menu sub items when they are visible.
		/// </summary>
		/// <param name="sender">The context menu item that is being hovered over.</param>
		/// <param name="e">Event arguments.</param>
		private void MenuItem_Popup(object sender, EventArgs e)
		{
			MenuItem menuItem = (MenuItem) sender;
			BuildChildMenu(menuItem);
		}

		/// <summary>
		/// This method is used to build a context menu dynamically as its popup event is raised.  It 
		///		expects a menu item that has a dummy menu item as its first sub menu item.
		/// </summary>
		/// <param name="menuItem">The parent menu item to build a context menu for.</param>
		private void BuildChildMenu(MenuItem menuItem)
		{
			// The placeholder test reads MenuItems[0], so the item needs at least one child; both
			// callers only reach here for items that MakeMenuItem gave a placeholder, or that have
			// already been expanded.
			EnvalidateMenuItem parentEntity = (EnvalidateMenuItem) MenuItemMap[menuItem];

			//This is a child context menu, check for dummy child context menu item.
			if (menuItem.MenuItems[0].Text == DummyMenuText) 
			{
				// After clearing, the first child is no longer the placeholder, so later popups of
				// the same item skip rebuilding and its children are built at most once.
				menuItem.MenuItems.Clear();

				if (parentEntity != null && parentEntity.SubItems != null) 
				{
					foreach (EnvalidateMenuItem childEntity in parentEntity.SubItems) 
					{
						// This goes back through MakeMenuItem, so each child gets its own map
						// entry and, if it has sub items, its own placeholder; the tree is built
						// one level per expansion.
						menuItem.MenuItems.Add(MakeMenuItem(childEntity));
					}
				}

				//If no properties were added, then "delete" the plus sign so the user knows it's not worth popping it up.
				if ((parentEntity == null || parentEntity.HasSubItems) && menuItem.MenuItems.Count == 0) 
				{
					// This disabled entry has no map entry and no Click handler, so it can never
					// set SelectedItem, and its text differs from the placeholder, so it is never
					// rebuilt.
					menuItem.MenuItems.Add("  (Empty)  ");
					menuItem.MenuItems[0].Enabled = false;
				}
			}
		}
	}
}
