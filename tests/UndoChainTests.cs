using WelveTec.Utilities.Undo;
using Xunit;

namespace WelveTec.Tests
{
	public class UndoChainTests
	{
		public class Node
		{
			public object LeftValue { get; set; }
			public object RightValue { get; set; }
		}

		/// <summary>
		/// Records a change the way GroupableControl.ReplaceLeftValue/ReplaceRightValue do: the
		/// old value is filled in after construction, then the property is set and recorded.
		/// </summary>
		private static void Replace(UndoChain chain, Node node, string property, object value)
		{
			PropertyChangeUndoItem item = new PropertyChangeUndoItem(node, null, value, property);
			item.OldValue = typeof(Node).GetProperty(property).GetValue(node, null);
			typeof(Node).GetProperty(property).SetValue(node, value, null);
			chain.AddUndoItem(item);
		}

		[Fact]
		public void NestedBatchIsUndoneAndRedoneAsOneStep()
		{
			Node node = new Node { LeftValue = "A", RightValue = "B" };
			UndoChain chain = new UndoChain(100);
			IUndoItem undone = null;
			// The editor redisplays in its Undone handler; whatever that reports is not recorded.
			chain.Undone += (sender, e) =>
			{
				undone = e.UndoItem;
				chain.AddUndoItem(new PropertyChangeUndoItem(node, null, "X", "LeftValue"));
			};

			// A swap inside a move command, as HandleMoveDownCommand -> HandleMoveUpCommand.
			chain.BeginBatchEdit();
			chain.BeginBatchEdit();
			Replace(chain, node, "LeftValue", "B");
			Replace(chain, node, "RightValue", "A");
			chain.EndBatchEdit();
			chain.EndBatchEdit();
			// A dry run (GetCommands) makes an empty batch, which must not become an undo step.
			chain.BeginBatchEdit();
			chain.EndBatchEdit();

			chain.Undo();
			Assert.Equal(new object[] { "A", "B" }, new object[] { node.LeftValue, node.RightValue });
			Assert.Equal(2, ((BatchUndoItem)undone).SubItems.Count);

			chain.Redo();
			Assert.Equal(new object[] { "B", "A" }, new object[] { node.LeftValue, node.RightValue });

			chain.Undo();
			chain.Undo();
			Assert.Equal(new object[] { "A", "B" }, new object[] { node.LeftValue, node.RightValue });
		}

		[Fact]
		public void NewEditClearsRedoAndOldestIsDroppedPastCapacity()
		{
			Node node = new Node { LeftValue = "A" };
			UndoChain chain = new UndoChain(2);
			Replace(chain, node, "LeftValue", "B");
			Replace(chain, node, "LeftValue", "C");
			Replace(chain, node, "LeftValue", "D");

			chain.Undo();
			Replace(chain, node, "LeftValue", "E");
			chain.Redo();
			Assert.Equal("E", node.LeftValue);

			chain.Undo();
			chain.Undo();
			chain.Undo();
			Assert.Equal("B", node.LeftValue);
		}

		[Fact]
		public void ItemWithoutOwnerOrPropertyChangesNothing()
		{
			// EnvalidateUIBase.CreateUndoItemForRootDelete records such items.
			Node node = new Node { LeftValue = "A" };
			UndoChain chain = new UndoChain(100);
			chain.AddUndoItem(new PropertyChangeUndoItem(null, "A", "B", null));
			chain.AddUndoItem(new PropertyChangeUndoItem(node, "Z", "B", "ActiveCondition"));

			chain.Undo();
			chain.Undo();
			chain.Redo();
			Assert.Equal("A", node.LeftValue);
		}
	}
}
