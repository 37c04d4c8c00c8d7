namespace WelveTec.Envalidate.UI.EntityMenu
{
    using System;

    /// <summary>
    /// Summary description for EntityItemTypes.
    /// </summary>
    [Serializable()]
    [Flags()]
    public enum EntityItemTypes
    {
        EntityValues = 1,
        Objects = 2,
        Collections = 4,
        Methods = 8,
        /// <summary>
        /// Flags values are powers of two, so they can be combined; All is the union of the four.
        /// </summary>
        All = EntityValues | Objects | Collections | Methods,
        /// <summary>
        /// The kind of a single menu item, as EntityMenuManager tests it: a value, a child object, a
        /// collection or a method.
        /// </summary>
        PropertyType = EntityValues,
        ChildType = Objects,
        CollectionType = Collections,
        MethodType = Methods
    }
}
