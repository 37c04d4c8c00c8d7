using System;
using System.Collections;

namespace WelveTec.Utilities.Undo
{
	/// <summary>
	/// Several edits made as one, undone and redone together.
	/// </summary>
	public class BatchUndoItem : IUndoItem
	{
		private IList _subItems = new ArrayList();
		private object _tag;

		/// <summary>
		/// Gets the edits of the batch in the order they were made.
		/// </summary>
		public IList SubItems
		{
			get { return _subItems; }
		}

		/// <summary>
		/// Gets or sets what the edit belongs to.
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Undoes the edits, the last one first.
		/// </summary>
		public void Undo()
		{
			for (int i = _subItems.Count - 1; i >= 0; i--)
			{
				((IUndoItem)_subItems[i]).Undo();
			}
		}

		/// <summary>
		/// Redoes the edits in the order they were made.
		/// </summary>
		public void Redo()
		{
			foreach (IUndoItem item in _subItems)
			{
				item.Redo();
			}
		}
	}
}
