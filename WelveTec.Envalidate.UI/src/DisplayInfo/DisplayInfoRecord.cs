/*
 * Describes how one property of a record is presented. For list properties it also holds the
 * choices as ListDisplayPropertyItem value/caption pairs. The plain properties just store
 * settings. Items creates an empty list on first read. Both LoadItems overloads replace that list
 * with a new one rather than appending to it.
 */
namespace WelveTec.Envalidate.UI.DisplayInfo
{
    // ----------------------------------------------------------------------------------------
    // display support properties
    // ----------------------------------------------------------------------------------------
    
    using System;
    using System.Collections;
    using System.Data;

    public class DisplayInfoRecord
    {
        /// <summary>
        /// These string fields start empty rather than null, but _displayName has no initializer,
        /// so DisplayName reads null until it is assigned.
        /// </summary>
        private string _entityName = "";
        private string _baseName = "";
        private string _propertyName = "";
        /// <summary>
        /// Properties are visible unless a caller hides them.
        /// </summary>
        private bool _visible = true;

        private string _displayName;

        private Type _returnType;
        private Type _itemType;
        private bool _isListDisplayProperty;
        private IList _items;
        
        public DisplayInfoRecord()
        {
        }
        
        /// <summary>
        /// Only the return type is set; ItemType and the list flag keep their defaults.
        /// </summary>
        public DisplayInfoRecord(Type returnType)
        {
            this._returnType = returnType;
        }

        public string EntityName
        {
            get { return _entityName; }
            set { _entityName = value; }
        }

        public string BaseName
        {
            get { return _baseName; }
            set { _baseName = value; }
        }
        
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }      

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public Type ReturnType
        {
            get { return _returnType; }
            set { _returnType = value; }
        }

        public Type ItemType
        {
            get { return _itemType; }
            set { _itemType = value; }
        }
      
        public bool IsListDisplayProperty
        {
            get { return _isListDisplayProperty; }
            set { _isListDisplayProperty = value; }
        }

        /// <summary>
        /// Reading Items never yields null. There is no setter, so the list is replaced only
        /// through LoadItems.
        /// </summary>
        public IList Items
        {
            get 
            {
                if (_items == null)
                {
                    _items = new ArrayList();
                }
                return _items;
            }
        }

        /// <summary>
        /// The source types are tested from most specific to most general. DataView and
        /// DataRowCollection are also ICollection, so they must be matched before the final
        /// reflection branch. A source matching no branch leaves the existing items unchanged.
        /// </summary>
        public void LoadItems(object dataSource, string displayMember, string valueMember)
        {
            if (dataSource is DataTable)
            {
                // Capacity is preset to the row count. For each row, the valueMember column
                // becomes the value and the displayMember column's text becomes the caption.
                this._items = new ArrayList(((DataTable)dataSource).Rows.Count);
                foreach (DataRow item in ((DataTable)dataSource).Rows)
                {
                    ListDisplayPropertyItem listItem = new ListDisplayPropertyItem(item[valueMember], item[displayMember].ToString());
                    this.Items.Add(listItem);
                }
                return;
            }
            if (dataSource is DataView)
            {
                this._items = new ArrayList(((DataView)dataSource).Count);
                // Enumerating the view yields only the rows it currently exposes.
                foreach (DataRowView item in ((DataView)dataSource))
                {
                    ListDisplayPropertyItem listItem = new ListDisplayPropertyItem(item[valueMember], item[displayMember].ToString());
                    this.Items.Add(listItem);
                }
                return;
            }
            if (dataSource is DataRowCollection)
            {
                this._items = new ArrayList(((DataRowCollection)dataSource).Count);
                foreach (DataRow item in (DataRowCollection)dataSource)
                {
                    ListDisplayPropertyItem listItem = new ListDisplayPropertyItem(item[valueMember], item[displayMember].ToString());
                    this.Items.Add(listItem);
                }
                return;
            }
            if (dataSource is ICollection)
            {
                this._items = new ArrayList(((ICollection)dataSource).Count);
                foreach (object o in ((ICollection)dataSource))
                {
                    // Null elements are skipped, so a collection of three with one null gives two
                    // items.
                    if (o != null)
                    {
                        // Both properties are looked up on each element's own runtime type, so
                        // elements of different types work if each has both named properties.
                        System.Reflection.PropertyInfo pInfo = o.GetType().GetProperty(valueMember);
                        object value = pInfo.GetValue(o, null);
                        pInfo = o.GetType().GetProperty(displayMember);
                        string display = Convert.ToString(pInfo.GetValue(o, null));
                        ListDisplayPropertyItem listItem = new ListDisplayPropertyItem(value, display);
                        this.Items.Add(listItem);
                    }
                }
            }
        }

        /// <summary>
        /// The collection must be non-null, since its Count is read first.
        /// </summary>
        public void LoadItems(ICollection collection)
        {
            this._items = new ArrayList(collection.Count);
            foreach (object o in collection)
            {
                if (o != null)
                {
                    // Each element's text serves as both value and caption, so the integer 5
                    // becomes the value "5" with the caption "5", not the original object.
                    string display = o.ToString();
                    ListDisplayPropertyItem listItem = new ListDisplayPropertyItem(display, display);
                    this.Items.Add(listItem);
                }
            }
        }
    }
}
