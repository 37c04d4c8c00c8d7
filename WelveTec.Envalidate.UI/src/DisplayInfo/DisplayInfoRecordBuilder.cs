using System;

namespace WelveTec.Envalidate.UI.DisplayInfo
{
	/// <summary>
	/// Builds display records from <see cref="DisplayInfoAttribute"/>s; the builder every
	/// EnvalidateUIData starts with.
	/// </summary>
	public class DisplayInfoRecordBuilder : IDisplayInfoRecordBuilder
	{
		/// <summary>
		/// Copies the settings of a DisplayInfoAttribute into a new record; any other attribute
		/// gives null.
		/// </summary>
		public DisplayInfoRecord GetDisplayInfoRecord(Attribute displayInfoAttribute)
		{
			DisplayInfoAttribute attribute = displayInfoAttribute as DisplayInfoAttribute;
			if (attribute == null)
			{
				return null;
			}

			DisplayInfoRecord record = new DisplayInfoRecord(attribute.ReturnType);
			record.DisplayName = attribute.DisplayName;
			record.ItemType = attribute.ItemType;
			record.Visible = attribute.Visible;
			record.IsListDisplayProperty = attribute.IsListDisplayProperty;
			return record;
		}

		/// <summary>
		/// Gets the attribute type this builder reads: DisplayInfoAttribute.
		/// </summary>
		public Type DisplayInfoAttibuteType
		{
			get { return typeof(DisplayInfoAttribute); }
		}
	}
}
