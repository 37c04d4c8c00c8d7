/*
 * Holds the state for one menu entry in an entity-member menu: the entity name, the property path
 * from the root, the provider for the member's declaring type and return type, the item kind, a
 * parent link and the bare member name. Callers build the tree by passing each child its parent
 * entry. AddTypeNameToText is the only behaviour: for a leaf entry, it appends a caption suffix
 * taken from the return type, which may be a Type or a DataTable.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace WelveTec.Envalidate.UI.EntityMenu
{
    /// <summary>
    /// A <see cref="EnvalidateMenuItem"/> that has built-in support for listing the available members
    /// of a given <see cref="Type"/> or <see cref="DataTable"/> which may be used as the first element
    /// in an <see cref="EntityExpression"/>.
    /// </summary>
	public class EntityMenuItem : EnvalidateMenuItem
	{
        /// <summary>
        /// Starts as an empty string rather than null, so EntityName reads as empty until it is
        /// set.
        /// </summary>
        private string _entityName = "";
        /// <summary>
        /// Starts as an empty string rather than null, so Path reads as empty until it is set.
        /// </summary>
        private string _path = "";
        private MemberProvider _baseType;
        private MemberProvider _returnType;
        /// <summary>
        /// Defaults to EntityItemTypes.All unless a caller assigns another kind.
        /// </summary>
        private EntityItemTypes _entityItemType = EntityItemTypes.All;
        /// <summary>
        /// Stays null for entries made with the parameterless constructor, unless Parent is
        /// assigned later.
        /// </summary>
        private EntityMenuItem _parent;
        /// <summary>
        /// Null after the parameterless constructor; the other constructor copies it from the
        /// display text.
        /// </summary>
        private string _propertyName;

        /// <summary>
        /// Creates a new instance of <see cref="EntityMenuItem"/>.
        /// </summary>
        public EntityMenuItem()
            : base()
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="EntityMenuItem"/>.
        /// </summary>
        /// <param name="parent">The <see cref="EntityMenuItem"/> that is the parent of this item.</param>
        /// <param name="text">The display text of the item.</param>
        /// <param name="resultText">The text that will be returned to the caller</param>
        /// <param name="data">Some custom data that will be stored with this item.</param>
        /// <param name="hasSubItems">True if this item does have children, false if this item has no children.</param>
        public EntityMenuItem(EntityMenuItem parent, string text, string resultText, object data, bool hasSubItems) : base(text, resultText, data, hasSubItems)
        {
            _parent = parent;
            // Copied before AddTypeNameToText can add a suffix to Text, so PropertyName keeps the
            // bare member name, such as "Age" rather than "Age (Int32)".
            _propertyName = text;
        }

        /// <summary>
        /// Gets or sets the name of the entity of which this item is a member.
        /// </summary>
        public string EntityName
        {
            get
            {
                return _entityName; 
            }
            set 
            {
                _entityName = value; 
            }
        }

        /// <summary>
        /// gets or sets the path of this item.
        /// The path of an item is the full property path of the item from the root entity.
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="MemberProvider"/> that describes the <see cref="DataTable"/> or
        /// <see cref="Type"/> that this item represents.
        /// </summary>
        public MemberProvider BaseType
        {
            get {return _baseType; }
            set {_baseType = value; }
        }
        /// <summary>
        /// Gets or sets the <see cref="MemberProvider"/> that describes the return type of
        /// the <see cref="PropertyInfo"/>, <see cref="FieldInfo"/>, or <see cref="MethodInfo"/> that this item represents.
        /// </summary>
        public MemberProvider ReturnType
        {
            get { return _returnType; }
            set { _returnType = value; }
        }
        /// <summary>
        /// Gets or sets the <see cref="EntityItemType"/> of this item.
        /// </summary>
        public EntityItemTypes EntityItemType
        {
            get { return _entityItemType; }
            set { _entityItemType = value; }
        }
        /// <summary>
        /// Gets or sets the <see cref="EntityMenuItem"/> that is the parent of this one.
        /// </summary>
        public EntityMenuItem Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        /// <summary>
        /// Gets or sets the name of the <see cref="PropertyInfo"/>, <see cref="FieldInfo"/>, or <see cref="MethodInfo"/>
        /// that this item represents.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }
        /// <summary>
        /// Adds the name of the return type to this item's display text.
        /// </summary>
        public void AddTypeNameToText(bool displayTypeInfo)
        {
            // Only leaf entries get the suffix; items with sub-items keep their text unchanged. A
            // null ReturnType also leaves the text unchanged.
            if (displayTypeInfo && !HasSubItems)
            {
                if (ReturnType != null)
                {
                    // InnerType is tried as a Type first, and then as a DataTable.
                    Type returnType = ReturnType.InnerType as Type;
                    if (returnType != null)
                    {
                        // For example, an entry "Age" whose return type is Int32 becomes "Age
                        // (Int32)". Each call appends again, so calling twice gives "Age (Int32)
                        // (Int32)".
                        Text = Text + " (" + returnType.Name + ")";
                        return;
                    }

                    DataTable returnTable = ReturnType.InnerType as DataTable;
                    if (returnTable != null)
                    {
                        // IsMultiRowTable chooses the wording. For example, "Orders" over table
                        // "Order" becomes "Orders (Order Row Array)" when it is true and "Orders
                        // (Order Row)" when it is false.
                        if (ReturnType.IsMultiRowTable)
                        {
                            Text = Text + " (" + returnTable.TableName + " Row Array)";
                            return;
                        }
                        else
                        {
                            Text = Text + " (" + returnTable.TableName + " Row)";
                            return;
                        }
                    }
                    // Reached when InnerType is neither a Type nor a DataTable; the text is left
                    // as it was.
                    return;
                }
            }
            return;
        }
    }

}
