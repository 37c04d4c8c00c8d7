using System;
using System.Collections;

namespace WelveTec.Utilities.Undo
{
	/// <summary>
	/// Keeps the edits made so far so that they can be undone and redone in turn. Edits made
	/// between BeginBatchEdit and the matching EndBatchEdit become one item; batches may nest.
	/// </summary>
	public class UndoChain
	{
		private int _maxItems;
		private ArrayList _undoItems = new ArrayList();
		private ArrayList _redoItems = new ArrayList();
		private BatchUndoItem _batch;
		private int _batchDepth;
		private bool _inAction;

		/// <summary>
		/// Creates a chain that keeps at most <paramref name="maxItems"/> items; the oldest are
		/// dropped beyond that.
		/// </summary>
		public UndoChain(int maxItems)
		{
			_maxItems = maxItems;
		}

		/// <summary>
		/// Raised after an item has been undone.
		/// </summary>
		public event UndoActionEventHandler Undone;

		/// <summary>
		/// Raised after an item has been redone.
		/// </summary>
		public event UndoActionEventHandler Redone;

		/// <summary>
		/// Adds an edit. Inside a batch it joins the batch; otherwise it goes on the chain and
		/// clears what could be redone. Edits reported while an item is being undone or redone,
		/// or while the handlers of that are running, are the undo itself and are not recorded.
		/// </summary>
		public void AddUndoItem(IUndoItem item)
		{
			if (_inAction)
			{
				return;
			}

			if (_batchDepth > 0)
			{
				_batch.SubItems.Add(item);
			}
			else
			{
				Push(item);
			}
		}

		/// <summary>
		/// Starts a batch, or a nested part of the one already started.
		/// </summary>
		public void BeginBatchEdit()
		{
			if (_batchDepth == 0)
			{
				_batch = new BatchUndoItem();
			}
			_batchDepth++;
		}

		/// <summary>
		/// Ends a batch; the outermost end puts the batch on the chain unless it holds no edits.
		/// </summary>
		public void EndBatchEdit()
		{
			_batchDepth--;
			if (_batchDepth == 0 && _batch.SubItems.Count > 0)
			{
				Push(_batch);
			}
		}

		/// <summary>
		/// Undoes the latest item, if any, and raises Undone.
		/// </summary>
		public void Undo()
		{
			Act(_undoItems, _redoItems, true);
		}

		/// <summary>
		/// Redoes the latest undone item, if any, and raises Redone.
		/// </summary>
		public void Redo()
		{
			Act(_redoItems, _undoItems, false);
		}

		private void Push(IUndoItem item)
		{
			_undoItems.Add(item);
			_redoItems.Clear();
			if (_undoItems.Count > _maxItems)
			{
				_undoItems.RemoveAt(0);
			}
		}

		/// <summary>
		/// Moves the last item of one stack onto the other, undoes or redoes it and raises the
		/// matching event; an empty stack does nothing.
		/// </summary>
		private void Act(ArrayList from, ArrayList to, bool undo)
		{
			if (from.Count == 0)
			{
				return;
			}

			IUndoItem item = (IUndoItem)from[from.Count - 1];
			from.RemoveAt(from.Count - 1);
			to.Add(item);

			_inAction = true;
			try
			{
				UndoActionEventHandler handler;
				if (undo)
				{
					item.Undo();
					handler = Undone;
				}
				else
				{
					item.Redo();
					handler = Redone;
				}

				if (handler != null)
				{
					handler(this, new UndoActionEventArgs(item));
				}
			}
			finally
			{
				_inAction = false;
			}
		}
	}
}
