/*
 * Contract for turning a display-info attribute into a DisplayInfoRecord, exposing which attribute
 * type each builder accepts.
 */
namespace WelveTec.Envalidate.UI.DisplayInfo
{
    using System;

    /// <summary>
    /// Summary description for IDisplayInfoRecordBuilder.
    /// </summary>
    public interface IDisplayInfoRecordBuilder
    {
        DisplayInfoRecord GetDisplayInfoRecord (Attribute displayInfoAttribute);
        Type DisplayInfoAttibuteType { get; }
    }
}
