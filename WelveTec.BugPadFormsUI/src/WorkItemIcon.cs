using System;
using WelveTec.Envalidate;

namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// An icon rule: work items that meet <see cref="Condition"/> are shown with the image at
	/// <see cref="ImageIndex"/> in the work item image list. Stored in
	/// <see cref="Preferences.WorkItemIcons"/> through the program's XmlSerializer.
	/// </summary>
	public class WorkItemIcon
	{
		private int _imageIndex;
		private ICondition _condition;

		/// <summary>
		/// Index of the image in the work item image list.
		/// </summary>
		public int ImageIndex
		{
			get { return _imageIndex; }
			set { _imageIndex = value; }
		}

		/// <summary>
		/// Condition a work item must meet to get this icon; null matches nothing.
		/// </summary>
		public ICondition Condition
		{
			get { return _condition; }
			set { _condition = value; }
		}
	}
}
