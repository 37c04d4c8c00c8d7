using WelveTec.Envalidate;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Utilities.Undo;
using Xunit;

namespace WelveTec.Tests
{
	public class UndoChainTests
	{
		private readonly ICondition _a = new GreaterThan();
		private readonly ICondition _b = new LessThan();
		private readonly ICondition _c = new Equals();

		/// <summary>
		/// Records a change the way GroupableControl.ReplaceLeftValue/ReplaceRightValue do: the
		/// old value is filled in after construction, then the property is set and recorded.
		/// </summary>
		private static void Replace(UndoChain chain, LogicAnd node, string property, ICondition value)
		{
			PropertyChangeUndoItem item = new PropertyChangeUndoItem(node, null, value, property);
			if (property == "LeftValue")
			{
				item.OldValue = node.LeftValue;
				node.LeftValue = value;
			}
			else
			{
				item.OldValue = node.RightValue;
				node.RightValue = value;
			}
			chain.AddUndoItem(item);
		}

		[Fact]
		public void NestedBatchIsUndoneAndRedoneAsOneStep()
		{
			LogicAnd node = new LogicAnd(_a, _b);
			UndoChain chain = new UndoChain(100);
			IUndoItem undone = null;
			// The editor redisplays in its Undone handler; whatever that reports is not recorded.
			chain.Undone += (sender, e) =>
			{
				undone = e.UndoItem;
				chain.AddUndoItem(new PropertyChangeUndoItem(node, null, _c, "LeftValue"));
			};

			// A swap inside a move command, as HandleMoveDownCommand -> HandleMoveUpCommand.
			chain.BeginBatchEdit();
			chain.BeginBatchEdit();
			Replace(chain, node, "LeftValue", _b);
			Replace(chain, node, "RightValue", _a);
			chain.EndBatchEdit();
			chain.EndBatchEdit();
			// A dry run (GetCommands) makes an empty batch, which must not become an undo step.
			chain.BeginBatchEdit();
			chain.EndBatchEdit();

			chain.Undo();
			Assert.Equal(new object[] { _a, _b }, new object[] { node.LeftValue, node.RightValue });
			Assert.Equal(2, ((BatchUndoItem)undone).SubItems.Count);

			chain.Redo();
			Assert.Equal(new object[] { _b, _a }, new object[] { node.LeftValue, node.RightValue });

			chain.Undo();
			chain.Undo();
			Assert.Equal(new object[] { _a, _b }, new object[] { node.LeftValue, node.RightValue });
		}

		[Fact]
		public void NewEditClearsRedoAndOldestIsDroppedPastCapacity()
		{
			ICondition d = new Equals();
			ICondition e = new Equals();
			LogicAnd node = new LogicAnd(_a, null);
			UndoChain chain = new UndoChain(2);
			Replace(chain, node, "LeftValue", _b);
			Replace(chain, node, "LeftValue", _c);
			Replace(chain, node, "LeftValue", d);

			chain.Undo();
			Replace(chain, node, "LeftValue", e);
			chain.Redo();
			Assert.Same(e, node.LeftValue);

			chain.Undo();
			chain.Undo();
			chain.Undo();
			Assert.Same(_b, node.LeftValue);
		}

		[Fact]
		public void ItemWithoutOwnerOrPropertyChangesNothing()
		{
			// EnvalidateUIBase.CreateUndoItemForRootDelete records one with no owner when no rule
			// member held the removed value; an owner without the named property is the same.
			LogicAnd node = new LogicAnd(_a, _b);
			UndoChain chain = new UndoChain(100);
			chain.AddUndoItem(new PropertyChangeUndoItem(null, node, null, null));
			chain.AddUndoItem(new PropertyChangeUndoItem(node, node, null, "ActiveCondition"));

			chain.Undo();
			chain.Undo();
			chain.Redo();
			Assert.Same(_a, node.LeftValue);
		}
	}
}
