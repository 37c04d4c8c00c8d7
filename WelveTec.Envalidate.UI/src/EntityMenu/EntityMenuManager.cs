/*
 * Builds the cascading context menus an expression editor offers for choosing entities, members,
 * indexers and functions, and turns a chosen menu item into the value that replaces the control's
 * current value. The public GetMenuItems builds the top level from the UI data's entity lists plus
 * any current-item contexts. Each expandable EntityMenuItem fills its sub-items through
 * Item_GettingSubItems, which uses the private GetMenuItems overload, CreateIndexerItems and
 * GetFunctions. Display info records from DisplayInfoHelper can hide items, rename them or
 * override their return types. HandleSelection and HandleExtensionSelection build a PropertyValue,
 * DataValue or FunctionValue and pass it to the parent UI's ReplaceValueOrChild, and
 * HandleSelection also adds the chosen entity to UIData.EntityTypes.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using WelveTec.Envalidate.UI.DisplayInfo;
using WelveTec.Envalidate;
using WelveTec.Utilities;

namespace WelveTec.Envalidate.UI.EntityMenu
{
	/// <summary>
	/// Summary description for EntityMenuManager.
	/// </summary>
	public class EntityMenuManager
	{
		#region Member Declarations

		/// <summary>
		/// Text of the item that selects an entity or member path as a whole.
		/// HandleExtensionSelection ignores it when its path is empty.
		/// </summary>
		private const string EntityMenuItemText = "<Entity>";
		/// <summary>
		/// Used as the EntityName of current-item entries. GetCurrentItemText appends the depth to
		/// it, giving for example "&lt;Current Item&gt;(0)".
		/// </summary>
		private const string CurrentItemText = "<Current Item>";

		// used to hold a reference to the UI data that has been created for this editor
		private EnvalidateUIData _UIData;

		// helper class used when geting display information
		private DisplayInfoHelper _displayInfoHelper;

		// the root control
		private EnvalidateUIBase _control;
		#endregion // Member Declarations

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EntityMenuManager"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="displayInfoHelper">The display info helper.</param>
		/// <param name="control">The control.</param>
		public EntityMenuManager(
			EnvalidateUIData data, DisplayInfoHelper displayInfoHelper, EnvalidateUIBase control)
		{
			// _control is used only to read aggregate collection types when resolving return types
			// and indexer records. The selection handlers work on the control passed to them
			// instead.
			_UIData = data;
			_displayInfoHelper = displayInfoHelper;
			_control = control;
		}
		#endregion // Constructors

		#region Public Properties

		/// <summary>
		/// Gets or sets the UI data.
		/// </summary>
		/// <value>The UI data.</value>
		public EnvalidateUIData UIData
		{
			get { return _UIData; }
			set { _UIData = value; }
		}

		/// <summary>
		/// Gets or sets the display info helper.
		/// </summary>
		/// <value>The display info helper.</value>
		public DisplayInfoHelper DisplayInfoHelper
		{
			get { return _displayInfoHelper; }
			set { _displayInfoHelper = value; }
		}

		#endregion  // Public Properties

		#region Public Methods

		/// <summary>
		/// Gets the menu items.
		/// </summary>
		/// <param name="flags">The flags.</param>
		/// <param name="currentItemTypes">The current item types.</param>
		/// <returns></returns>
		public IList GetMenuItems(EntityItemTypes flags, IList currentItemTypes)
		{
			ArrayList expressionEntityList;
			// Sized for every known entity type, though entries that fail the filter below are
			// left out.
			ArrayList entityItemList = new ArrayList(_UIData.EntityTypeFullList.Count);
			ArrayList currentItemList = new ArrayList();

			// Each entry must be a MemberProvider, or the cast fails. Its index becomes the depth,
			// so entry 0 is shown as "<Current Item>(0)" and carries ContextItem(0).
			if (currentItemTypes != null)
			{
				for (int i=0; i<currentItemTypes.Count; i++)
				{
					MemberProvider memberProvider = (MemberProvider)currentItemTypes[i];
					EntityMenuItem newItem = GetMenuItemsForType(
						memberProvider, flags, GetCurrentItemText(i),
						GetCurrentItemText(i), i);
					currentItemList.Add(newItem);
				}
				currentItemList.Sort(new ItemComparer());
			}

			// DataTable entries are always listed. Type entries are listed only if they have at
			// least one public instance or static property or field. Values of any other kind are
			// skipped.
			foreach (DictionaryEntry entry in _UIData.EntityTypeFullList)
			{
				try
				{
					BindingFlags bindingFlags =
						BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
					Type type = entry.Value as Type;

					if (entry.Value is DataTable ||
						(type != null && (type.GetProperties(bindingFlags).Length > 0 ||
						type.GetFields(bindingFlags).Length > 0)))
					{
						entityItemList.Add(CreateItemFromEntityTypeEntry(entry, flags));
					}
				}
					// Just catch up and ignore the exception. The entity type has not
					// been found and therefore will need to be browsed for this session.
				catch (System.IO.FileNotFoundException)
				{
				}
			}
			// Sorted so that entities without sub-items come first, then by text.
			entityItemList.Sort(new ItemComparer());

			// now that we have the list, return it.
			if (_UIData.EntityTypes.Count > 0)
			{
				// The two extra slots leave room for the separator and the "Other Entities" item
				// added below.
				expressionEntityList = new ArrayList(_UIData.EntityTypes.Count + 2);

				// These are the entities HandleSelection has recorded, so entities already used
				// head the menu.
				foreach (DictionaryEntry entry in _UIData.EntityTypes)
				{
					expressionEntityList.Add(CreateItemFromEntityTypeEntry(entry, flags));
				}

				expressionEntityList.Sort(new ItemComparer());

				// Adds the full list as a submenu only when it is longer. For example, 3 recorded
				// entities against 10 listed ones gives a separator plus "Other Entities" holding
				// all 10.
				if (_UIData.EntityTypes.Count < entityItemList.Count)
				{
					expressionEntityList.Add(new EnvalidateMenuItem("-", ""));
					EnvalidateMenuItem newMenuItem = 
						new EnvalidateMenuItem("Other Entities", "", null, true);
					newMenuItem.SubItems = entityItemList;
					expressionEntityList.Add(newMenuItem);
				}
				// Inserting each at index 0 reverses their sorted order. Sorted "(0)" then "(1)"
				// ends up as "(1)" above "(0)" at the top of the menu.
				foreach (EntityMenuItem menuItem in currentItemList)
				{
					expressionEntityList.Insert(0, menuItem);
				}
				return expressionEntityList;
			}
			else
			{
				foreach (EntityMenuItem menuItem in currentItemList)
				{
					entityItemList.Insert(0, menuItem);
				}
				return entityItemList;
			}
		}

		/// <summary>
		/// Gets the name of the current item text.
		/// </summary>
		/// <param name="depth">The depth.</param>
		/// <returns></returns>
		static public string GetCurrentItemText(int depth)
		{
			// Formats the depth with the current culture, so depth 2 gives "<Current Item>(2)".
			return CurrentItemText + "(" + depth.ToString(System.Globalization.CultureInfo.CurrentCulture) + ")";
		}

		/// <summary>
		/// Gets the menu items for type.
		/// </summary>
		/// <param name="currentItemType">Type of the current item.</param>
		/// <param name="flags">The flags.</param>
		/// <param name="text">The text.</param>
		/// <param name="resultText">The result text.</param>
		/// <param name="depth">The depth.</param>
		/// <returns></returns>
		public EntityMenuItem GetMenuItemsForType(
			MemberProvider currentItemType, EntityItemTypes flags, string text, string resultText, int depth)
		{
			EntityMenuItem item = new EntityMenuItem(null, text,
				resultText, null, true);
			item.Path = "";
			// A depth of zero or more marks a current-item entry. HandleSelection recognises its
			// ContextItem base type and builds a PropertyValue on the ContextItem in Data. Callers
			// pass -1 when they set BaseType, EntityName and Data themselves.
			if (depth >= 0)
			{
				item.EntityName = CurrentItemText;
				item.Data = new ContextItem(depth);
				item.BaseType = new MemberProvider(typeof(ContextItem));
			}
			item.ReturnType = currentItemType;
			item.EntityItemType = flags;
			// Sub-items are built by Item_GettingSubItems when this item raises the event.
			item.GettingSubItems += new EventHandler(Item_GettingSubItems);
			// Splitting happens before AddTypeNameToText, so the appended type name is not split.
			if (UIData.SplitPascalCaseNames)
			{
				item.Text = DisplayInfoHelper.SplitPascalCaseString(item.Text);
			}
			item.AddTypeNameToText(_UIData.DisplayTypeInformation);

			return item;
		}

		/// <summary>
		/// Adds the type item.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="menuHelper">The menu helper.</param>
		public void AddTypeItem(EnvalidateUIBase control, MenuHelper menuHelper)
		{
			ExceptionHelper.ExceptionIfNull(control, "control");
			ExceptionHelper.ExceptionIfNull(menuHelper, "menuHelper");

			// With the type menu switched off, the context menu is left unchanged.
			if (!UIData.DisplayTypeMenu)
			{
				return;
			}

			MemberProvider memberProvider = null;
			// Only IValue values get a type item. For anything else memberProvider stays null and
			// nothing is added.
			IValue value = control.Value as IValue;

			// Get the return type
			if (value != null)
			{
				IList itemList = control.GetAggregateCollectionTypes();
				DisplayInfoRecord record = DisplayInfoHelper.GetDisplayInfoRecord(value, itemList);

				// Takes the record's return type unless the record is missing or names DataTable,
				// DataRow or DataRow[]. In those cases the helper derives the type from the value.
				if (ReturnTypeIsOk(record))
				{
					memberProvider = new MemberProvider(record.ReturnType);
				}
				else
					memberProvider = DisplayInfoHelper.GetReturnType(value, itemList);
			}

			if (memberProvider != null &&
				memberProvider.InnerType != null)
			{
				string typeName = memberProvider.Name;
				EntityMenuItem menuItem =
					GetMenuItemsForType(memberProvider, EntityItemTypes.All,
					typeName, typeName, -1);
				menuItem.BaseType =
					DisplayInfoHelper.GetBaseType(
						(IValue)control.Value, control.GetAggregateCollectionTypes());
				menuItem.EntityName = DisplayInfoHelper.GetBaseEntityName(control.Value);
				menuItem.Data = value;

				MenuItem newMenuItem = menuHelper.MakeMenuItem(menuItem);
				// Appends a separator and then the type item to the control's existing context
				// menu.
				control.ContextMenu.MenuItems.Add("-");
				control.ContextMenu.MenuItems.Add(newMenuItem);
			}
		}

		#endregion // Public Methods

		#region Private Methods

		/// <summary>
		/// The entry key is cast to string and becomes both text and entity name. The value, a Type
		/// or DataTable, becomes both base and return type. Because Data is null, HandleSelection
		/// later builds a DataValue for selections under this entity.
		/// </summary>
		private EntityMenuItem CreateItemFromEntityTypeEntry(DictionaryEntry entry, EntityItemTypes flags)
		{
			EntityMenuItem item = new EntityMenuItem(
				null, (string)entry.Key, "", null, true);
			item.EntityName = (string)entry.Key;
			item.Path = "";
			item.Data = null;
			item.BaseType = new MemberProvider(entry.Value);
			item.ReturnType = new MemberProvider(entry.Value);
			item.EntityItemType = flags;
			item.GettingSubItems += new EventHandler(Item_GettingSubItems);
			if (UIData.SplitPascalCaseNames)
			{
				item.Text = DisplayInfoHelper.SplitPascalCaseString(item.Text);
			}
			item.AddTypeNameToText(_UIData.DisplayTypeInformation);

			return item;
		}

		private void Item_GettingSubItems(object sender, EventArgs e)
		{
			EntityMenuItem item = (EntityMenuItem)sender;
			ArrayList itemList = new ArrayList();

			// Build the expand all operator item
			bool expandAllItem = !((EntityItemTypes.ChildType &
				item.EntityItemType) > 0 ||
								(TypeChecker.TypeIsCollection(
									item.ReturnType.WorkingType) &&
								(EntityItemTypes.CollectionType &
									item.EntityItemType) > 0)) &&
									(item.Parent == null ||
									!item.ReturnType.IsMultiRowTable);

			if (!expandAllItem)
			{
				// The result text is EntityName.Path with stray dots trimmed. Entity "Customer"
				// with an empty path gives "Customer", and with path "Address.City" gives
				// "Customer.Address.City".
				EntityMenuItem expandItem = new EntityMenuItem(item,
					EntityMenuItemText, (item.EntityName + "." + item.Path).Trim('.'),
					null, false);
				expandItem.EntityName = item.EntityName;
				expandItem.Path = item.Path;
				expandItem.Data = item.Data;
				expandItem.BaseType = item.BaseType;
				expandItem.ReturnType = item.ReturnType;
				expandItem.AddTypeNameToText(_UIData.DisplayTypeInformation);
				itemList.Add(expandItem);
				// Separates the expand item from the member items added next.
				itemList.Add(new EnvalidateMenuItem("-", ""));
			}

			IList menuItems = GetMenuItems(item);
			itemList.AddRange(menuItems);

			// Add Methods if we are supposed to
			if ((EntityItemTypes.MethodType & item.EntityItemType) > 0)
			{
				// The separator is added only if member items come before the functions.
				if (menuItems.Count > 0)
				{
					itemList.Add(new EnvalidateMenuItem("-", ""));
				}

				// Add the functions
				EnvalidateMenuItem functions = GetFunctions(item);


				if (functions != null)
				{
					itemList.Add(functions);
				}
			}

			// Drops a trailing separator. An example is an expand item with no members and no
			// functions, which leaves only the expand item.
			if (itemList.Count > 0 &&
				((EnvalidateMenuItem)itemList[itemList.Count-1]).Text == "-")
			{
				itemList.RemoveAt(itemList.Count-1);
			}

			item.SubItems = itemList;
		}

		/// <summary>
		/// Property names become leaf items only under the PropertyType flag, while indexers are
		/// listed whatever the flags. Child names become expandable items under ChildType, or under
		/// CollectionType when the member is non-atomic or a DataTable.
		/// </summary>
		private IList GetMenuItems(EntityMenuItem parent)
		{
			ArrayList list = new ArrayList();

			// Get indexers
			foreach (string name in parent.ReturnType.PropertyNames)
			{
				// Indexers bypass the PropertyType flag check below.
				if (parent.ReturnType.IsIndexer(name))
				{
					list.AddRange(CreateIndexerItems(parent, name));
				}
				else
				{
					if (((int)parent.EntityItemType & (int)EntityItemTypes.PropertyType) > 0)
					{
						// Create a property menu item
						string path = (parent.Path + "." + name).Trim('.');
						// Entity "Order", parent path "Lines" and name "Count" give path
						// "Lines.Count" and result "Order.Lines.Count". At the root, Trim removes
						// the leading dot an empty path leaves.
						EntityMenuItem item = new EntityMenuItem(parent, name,
							(parent.EntityName + "." + path).Trim('.'), null, false);
						item.EntityName = parent.EntityName;
						item.Path = path;
						item.Data = parent.Data;
						item.BaseType = parent.BaseType;
						item.EntityItemType = parent.EntityItemType;

						// Sets the item's return type and possibly its text. A null record means
						// no display info exists for this member.
						DisplayInfoRecord record = GetReturnTypeAndDisplayText(item,
							parent.ReturnType.MemberType(name));

						if (UIData.SplitPascalCaseNames)
						{
							item.Text = DisplayInfoHelper.SplitPascalCaseString(item.Text);
						}
						item.AddTypeNameToText(_UIData.DisplayTypeInformation);

						// An item is hidden only when a record exists and marks it invisible.
						if (record == null || record.Visible)
						{
							list.Add(item);
						}
					}
				}
			}

			// Get child types
			foreach (string name in parent.ReturnType.ChildNames)
			{
				// True when the member's working type is not atomic or its inner type is a
				// DataTable. A collection flag alone is then enough to list it.
				bool rowIsBelow =
					!TypeChecker.TypeIsAtomic(parent.ReturnType.MemberType(name).WorkingType) ||
					parent.ReturnType.MemberType(name).InnerType is System.Data.DataTable;

				if (((int)parent.EntityItemType & (int)EntityItemTypes.ChildType) > 0 ||
					(rowIsBelow &&
					((int)parent.EntityItemType & (int)EntityItemTypes.CollectionType) > 0))
				{
					if (parent.ReturnType.IsIndexer(name))
					{
						list.AddRange(CreateIndexerItems(parent, name));
					}
					else
					{
						// The type is passed as null because GetReturnTypeAndDisplayText sets
						// ReturnType right after.
						EntityMenuItem item = CreateItem(name, null, parent);
						DisplayInfoRecord record = GetReturnTypeAndDisplayText(item,
							parent.ReturnType.MemberType(name));
						if (UIData.SplitPascalCaseNames)
						{
							item.Text = DisplayInfoHelper.SplitPascalCaseString(item.Text);
						}
						if (record == null || record.Visible)
						{
							list.Add(item);
						}
					}
				}
			}
			// Leaf members sort ahead of expandable children, then alphabetically.
			list.Sort(new ItemComparer());
			return list;
		}

		/// <summary>
		/// Looks up the record by entity name, a base type and the item's path. When the item's
		/// Data is an IValue, the base type comes from the helper using the control's aggregate
		/// collection types. Otherwise it comes from item.BaseType. Returns the record so callers
		/// can test its visibility.
		/// </summary>
		private DisplayInfoRecord GetReturnTypeAndDisplayText(EntityMenuItem item, MemberProvider defaultReturnType)
		{
			MemberProvider returnType;

			IValue itemValue = item.Data as IValue;
			
			if (itemValue != null)
			{
				returnType = DisplayInfoHelper.GetReturnType(itemValue, _control.GetAggregateCollectionTypes());
			}
			else
			{
				returnType = item.BaseType;
			}

			DisplayInfoRecord record = DisplayInfoHelper.GetDisplayInfoRecord(
				item.EntityName, returnType, item.Path);

			// Assigned after the lookup so the default always applies first. A usable record type
			// then overrides it.
			item.ReturnType = defaultReturnType;
			
			if (record != null)
			{
				if (ReturnTypeIsOk(record))
				{
					item.ReturnType = new MemberProvider(record.ReturnType);
				}
				// A null or empty display name keeps the member name as text.
				if (record.DisplayName != null && record.DisplayName.Length > 0)
				{
					item.Text = record.DisplayName;
				}
			}

			return record;
		}

		private EntityMenuItem CreateItem(string name, MemberProvider type, EntityMenuItem parent)
		{
			EntityMenuItem item = new EntityMenuItem(
				parent, name, "", null, true);
			item.EntityName = parent.EntityName;
			// Extends the parent path, so parent "Lines" and name "Item" give "Lines.Item".
			item.Path = (parent.Path + "." + name).Trim('.');
			item.Data = parent.Data;
			item.BaseType = parent.BaseType;

			item.EntityItemType = parent.EntityItemType;
			item.ReturnType = type;
			item.GettingSubItems += new EventHandler(Item_GettingSubItems);

			item.AddTypeNameToText(_UIData.DisplayTypeInformation);

			return item;
		}

		/// <summary>
		/// Yields one item for each public instance property on the working type named
		/// propertyName, so several overloads of an indexer yield several items. The text is a
		/// signature such as "Item(Int32)". Data holds the getter MethodInfo, so selecting the item
		/// builds a function call, and the path stays the parent's.
		/// </summary>
		private IList CreateIndexerItems(EntityMenuItem parent, string propertyName)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
			IList properties = parent.ReturnType.WorkingType.GetProperties(flags);
			IList items = new ArrayList();

			foreach (PropertyInfo info in properties)
			{
				if (info.Name == propertyName)
				{
					MethodInfo method = info.GetGetMethod();

					string path = parent.Path;
					EntityMenuItem item = new EntityMenuItem(
						parent, GetSignature(info.Name, method),
						method.Name, null, false);
					item.EntityName = parent.EntityName;
					item.Path = path;
					item.Data = method;
					item.BaseType = parent.BaseType;
					item.EntityItemType = parent.EntityItemType;

					DisplayInfoRecord record = null;

					// The indexed element type comes from a record keyed on the parent's
					// FunctionValue, or else from the grandparent's record for the parent's
					// property. Without a record, the property's declared type is used.
					if (parent != null && parent.Data is FunctionValue
						&& _control != null)
					{
						record = DisplayInfoHelper.GetDisplayInfoRecord(
							(FunctionValue)parent.Data, _control.GetAggregateCollectionTypes());

					}
					else if (parent.Parent != null)
					{
						record = DisplayInfoHelper.GetDisplayInfoRecord(
							parent.Parent.EntityName, parent.Parent.ReturnType,
							parent.PropertyName);
					}

					if (record != null)
					{
						item.ReturnType = new MemberProvider(record.ItemType);
					}
					else
					{
						item.ReturnType = new MemberProvider(info.PropertyType);
					}
					item.AddTypeNameToText(_UIData.DisplayTypeInformation);
					items.Add(item);
				}
			}
			return items;
		}

		/// <summary>
		/// Returns null when there is no working type, functions are switched off, or the record
		/// hides the entry. A single-row DataTable gets a DataRow item in place of a Functions
		/// menu.
		/// </summary>
		private EnvalidateMenuItem GetFunctions(EntityMenuItem item)
		{
			if (item.ReturnType.WorkingType == null || !UIData.DisplayFunctions)
			{
				return null;
			}

			// A DataTable will always have a DataRow subproperty
			if ((item.ReturnType.InnerType as DataTable) != null &&
				!item.ReturnType.IsMultiRowTable)
			{
				DisplayInfoRecord record = DisplayInfoHelper.GetDisplayInfoRecord(
					item.EntityName, item.BaseType, "DataRow");
				if (record != null && !record.Visible)
				{
					return null;
				}
				// The empty result text matters later. HandleSelection strips "DataRow" from paths
				// when an item's or its parent's result text is empty.
				EntityMenuItem dataRowItem =
					GetMenuItemsForType(new MemberProvider(typeof(DataRow)), EntityItemTypes.All,
					"DataRow", "", -1);
				dataRowItem.BaseType = item.BaseType;
				dataRowItem.EntityName = item.EntityName;
				if (item.Path.Length > 0)
				{
					dataRowItem.Path = item.Path + ".DataRow";
				}
				else
				{
					dataRowItem.Path = "DataRow";
				}
				// Linking the parent lets HandleSelection walk from anything under DataRow back to
				// the entity's root item.
				dataRowItem.Parent = item;
				return dataRowItem;
			}

			// Find the Functions property and make sure it is visible in this context
			DisplayInfoRecord functionsRecord = DisplayInfoHelper.GetDisplayInfoRecord(
				item.EntityName, item.BaseType, "Functions");
			if (functionsRecord != null && !functionsRecord.Visible)
			{
				return null;
			}

			// Set up the functions item
			EnvalidateMenuItem menu = new EnvalidateMenuItem("Functions", "", item, true);

			ArrayList list = new ArrayList();
			// GetMethods returns public instance and static methods, inherited ones included.
			MethodInfo[] methodInfos = item.ReturnType.WorkingType.GetMethods();
			for (int i=0; i<methodInfos.Length; i++)
			{
				MethodInfo methodInfo = methodInfos[i];
				// Because && binds tighter than ||, a method qualifies when ChildType is set and
				// its return is non-atomic, when PropertyType is set and its return is atomic, or
				// when CollectionType is set and its return is non-atomic.
				if (((int)item.EntityItemType & (int)EntityItemTypes.ChildType) > 0 &&
					!TypeChecker.TypeIsAtomic(methodInfo.ReturnType) ||
					((int)item.EntityItemType & (int)EntityItemTypes.PropertyType) > 0 &&
					TypeChecker.TypeIsAtomic(methodInfo.ReturnType) ||
					((int)item.EntityItemType & (int)EntityItemTypes.CollectionType) > 0 &&
					!TypeChecker.TypeIsAtomic(methodInfo.ReturnType))
				{
					// Excludes void methods, property getters, and any method whose name matches a
					// parameterless method of object. The last rule also drops an overload such as
					// ToString(string), because object has ToString().
					if (methodInfo.ReturnType != typeof(void)
						&& !methodInfo.Name.StartsWith("get_")
						&& typeof(object).GetMethod(methodInfo.Name, new Type[0]) == null)
					{
						EntityMenuItem functionMenuItem =
							new EntityMenuItem(item,
							GetSignature(methodInfo.Name, methodInfo),
							methodInfo.Name, null, false);
						functionMenuItem.EntityName = item.EntityName;
						functionMenuItem.Path = item.Path;
						functionMenuItem.Data = methodInfo;
						functionMenuItem.BaseType = item.BaseType;
						// The record is built from the method's return type and its display info
						// attributes, inherited ones included.
						DisplayInfoRecord record =
							DisplayInfoHelper.GetDisplayInfoRecord(
							methodInfo.ReturnType,
							methodInfo.GetCustomAttributes(DisplayInfoHelper.UIData.DisplayInfoRecordBuilder.DisplayInfoAttibuteType, true),
							"", "", "");
						if (ReturnTypeIsOk(record))
						{
							functionMenuItem.ReturnType = new MemberProvider(record.ReturnType);
						}
						else
						{
							functionMenuItem.ReturnType = new MemberProvider(methodInfo.ReturnType);
						}
						functionMenuItem.AddTypeNameToText(_UIData.DisplayTypeInformation);
						if (record == null || record.Visible)
						{
							list.Add(functionMenuItem);
						}
					}
				}
			}
			// Functions returning something expandable sort after plain ones, then alphabetically.
			list.Sort(new ItemComparer());

			menu.SubItems = list;
			return menu;
		}

		/// <summary>
		/// A record is usable only if present and its return type is not DataTable, DataRow or
		/// DataRow[]. Otherwise callers fall back to the declared or helper-derived type.
		/// </summary>
		private bool ReturnTypeIsOk(DisplayInfoRecord record)
		{
			if (record == null ||
				record.ReturnType == typeof(DataTable) ||
				record.ReturnType == typeof(DataRow) ||
				record.ReturnType == typeof(DataRow[]))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	
		/// <summary>
		/// Gets the signature.
		/// </summary>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="methodInfo">The method info.</param>
		/// <returns></returns>
		static public string GetSignature(string methodName, MethodBase methodInfo)
		{
			ExceptionHelper.ExceptionIfNull(methodInfo, "methodInfo");

			System.Text.StringBuilder signature =
				new System.Text.StringBuilder();
			bool firstTime = true;
			signature.Append(methodName);
			signature.Append("(");
			// Uses short type names joined by ", ". Substring on strings gives "Substring(Int32,
			// Int32)", and a method without parameters gives "Name()".
			foreach (ParameterInfo param in methodInfo.GetParameters())
			{
				if (!firstTime)
				{
					signature.Append(", ");
				}
				signature.Append(param.ParameterType.Name);
				firstTime = false;
			}
			signature.Append(")");

			return signature.ToString();
		}
		#endregion Private Methods

		#region Handle Selections

		/// <summary>
		/// Handles the selection.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="item">The item.</param>
		public void HandleSelection(EnvalidateUIBase control, EntityMenuItem item)
		{
			ExceptionHelper.ExceptionIfNull(control, "control");
			ExceptionHelper.ExceptionIfNull(item, "item");

			// If it has children that they aren't just indicators
			if (item.HasSubItems)
			{
				// Items with sub-items only open their submenu, so selecting one changes nothing.
				return;
			}

			// Records the entity so the next GetMenuItems lists it at the top. Context items,
			// empty names and names already present are skipped.
			if (item.BaseType != null && item.EntityName.Length > 0 &&
				item.BaseType.WorkingType != typeof(ContextItem) &&
				!UIData.EntityTypes.Contains(item.EntityName))
			{
				UIData.EntityTypes.Add(item.EntityName, item.BaseType.InnerType);
			}

			IValue baseItem = null;

			// The root item's Data decides the kind of value built: a ContextItem, an IValue, or
			// null for plain entities.
			EntityMenuItem navigator = item;
			while (navigator.Parent != null)
			{
				navigator = navigator.Parent;
			}

			if (item.BaseType.WorkingType == typeof(ContextItem))
			{
				PropertyValue property = new PropertyValue();
				property.Path = item.Path;
				property.BaseValue = (ContextItem)navigator.Data;
				baseItem = property;
			}
			else if (navigator.Data is IValue)
			{
				// A method on an IValue root is applied to that root value itself, not to a
				// property path below it.
				if (item.Data is MethodInfo)
				{
					baseItem = (IValue)navigator.Data;
				}
				else
				{
					PropertyValue newPropertyValue = new PropertyValue();
					newPropertyValue.BaseValue = (IValue)navigator.Data;
					newPropertyValue.Path = item.Path;
					baseItem = newPropertyValue;
				}
			}
			else if (item.Data == null || item.Data is MethodInfo)
			{
				// For plain entities, the selection becomes a DataValue addressed by entity name
				// and path.
				DataValue dataValue = new DataValue();
				dataValue.EntityName = item.EntityName;
				dataValue.Path = item.Path;
				// Removes the DataRow step added by GetFunctions. Path "Orders.DataRow" becomes
				// "Orders", and path "DataRow" becomes empty.
				if ((item.ResultText.Length == 0 ||
					(item.Parent != null && item.Parent.ResultText.Length == 0)) &&
					dataValue.Path.EndsWith("DataRow"))
				{
					dataValue.Path = dataValue.Path.Replace(".DataRow", "");
					dataValue.Path = dataValue.Path.Replace("DataRow", "");
				}
				baseItem = dataValue;
			}

			// Methods become function calls on baseItem, and every other selection replaces the
			// value directly.
			if (item.Data is MethodInfo)
			{
				ChangeToFunction(control, item, baseItem);
			}
			else if (baseItem != null)
			{
				// Use the parent editor to perform the property replacement
				((EnvalidateUIBase)control.ParentUI).ReplaceValueOrChild(baseItem, control.Value);
			}
		}

		/// <summary>
		/// Creates a function named by the item's result text on baseItem, which is the method name
		/// and "get_Item"-style for indexers. It then fills every parameter with a default. Atomic
		/// parameter types get a literal holding LiteralUI's default value, and all others get an
		/// empty DataValue.
		/// </summary>
		private void ChangeToFunction(EnvalidateUIBase control, EntityMenuItem item, IValue baseItem)
		{
			FunctionValue function =
				new FunctionValue(item.ResultText, baseItem);
			function.AutoPopulateParameters(
				UIData.CreateContext(), (MethodInfo)item.Data);
			foreach (Parameter parameter in function.Parameters)
			{
				if (TypeChecker.TypeIsAtomic(parameter.Type))
				{
					parameter.Value = new Literal(
						LiteralUI.GetDefaultValue(parameter.Type));
				}
				else
				{
					parameter.Value = new DataValue();
				}
			}
			((EnvalidateUIBase)control.ParentUI).ReplaceValueOrChild(function, control.Value);
		}
		
		/// <summary>
		/// Handles the extension selection.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="item">The item.</param>
		public void HandleExtensionSelection(EnvalidateUIBase control, EntityMenuItem item)
		{
			ExceptionHelper.ExceptionIfNull(control, "control");
			ExceptionHelper.ExceptionIfNull(item, "item");

			// The "<Entity>" item with an empty path would add nothing to the current value, so it
			// is ignored.
			if (item.Path.Length == 0 &&
				item.PropertyName == EntityMenuItemText)
			{
				return;
			}

			IValue baseItem = null;

			// Adds at the end
			PropertyValue newPropertyValue = new PropertyValue();
			// The item's path is appended to the control's current value, which must be an IValue
			// for this cast.
			newPropertyValue.BaseValue = (IValue)control.Value;
			newPropertyValue.Path = item.Path;
			baseItem = newPropertyValue;

			if (item.Data is MethodInfo)
			{
				// Methods are applied to the control's current value itself, not to the
				// PropertyValue built above.
				ChangeToFunction(control, item, (IValue)control.Value);
			}
			else if (baseItem != null)
			{
				// Use the parent editor to perform the property replacement
				((EnvalidateUIBase)control.ParentUI).ReplaceValueOrChild(baseItem, control.Value);
			}
		}
		#endregion	// Handle Selections

		/// <summary>
		/// Orders items without sub-items before items with sub-items, then by text using the
		/// string's CompareTo. A leaf "Name" therefore sorts above a submenu "Address".
		/// </summary>
		private class ItemComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				EnvalidateMenuItem item1 = (EnvalidateMenuItem)x;
				EnvalidateMenuItem item2 = (EnvalidateMenuItem)y;
				if (item1.HasSubItems && !item2.HasSubItems)
				{
					return 1;
				}
				else if (!item1.HasSubItems && item2.HasSubItems)
				{
					return -1;
				}
				else
				{
					return item1.Text.CompareTo(item2.Text);
				}
			}
		}
	}
}
