using System;

namespace WelveTec.Utilities.Undo
{
	/// <summary>
	/// Handles the undoing or redoing of an item.
	/// </summary>
	public delegate void UndoActionEventHandler(object sender, UndoActionEventArgs e);

	/// <summary>
	/// Tells which item was undone or redone.
	/// </summary>
	public class UndoActionEventArgs : EventArgs
	{
		private IUndoItem _undoItem;

		/// <summary>
		/// Creates the arguments for <paramref name="undoItem"/>.
		/// </summary>
		public UndoActionEventArgs(IUndoItem undoItem)
		{
			_undoItem = undoItem;
		}

		/// <summary>
		/// Gets the item that was undone or redone.
		/// </summary>
		public IUndoItem UndoItem
		{
			get { return _undoItem; }
		}
	}
}
