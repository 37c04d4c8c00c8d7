namespace WelveTec.Envalidate.UI
{
    using System;

    /// <summary>
    /// Summary description for LiteralTypeMode.
    /// </summary>
    [Serializable()]
    public enum LiteralTypeMode
    {
        /// <summary>
        /// Default lets the literal type be decided elsewhere; the other members force one type.
        /// </summary>
        Default,
        String,
        Numeric,
        DateTime,
        Boolean,
        TimeSpan

    }
}
