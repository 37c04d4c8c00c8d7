using System;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// The element currently iterated by an enclosing aggregate; depth 0 is the innermost aggregate.
	/// </summary>
	[Serializable]
	public class ContextItem : ValueBase
	{
		private int _depth;

		/// <summary>
		/// Creates a reference to the innermost aggregate's current element.
		/// </summary>
		public ContextItem()
		{
		}

		/// <summary>
		/// Creates a reference to the current element of the aggregate at the given depth.
		/// </summary>
		public ContextItem(int depth)
		{
			_depth = depth;
		}

		/// <summary>
		/// Gets or sets the depth: 0 the innermost enclosing aggregate, 1 the next outer one, ...
		/// </summary>
		public int Depth
		{
			get { return _depth; }
			set { _depth = value; }
		}

		/// <summary>
		/// Returns the current element of the aggregate at this depth.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			if (_depth < 0 || _depth >= context.CurrentItems.Count)
			{
				throw new EnvalidateBaseException("There is no current item at depth " + _depth + ".");
			}
			return context.CurrentItems[_depth];
		}

		/// <summary>
		/// Gets the item type an aggregate has put in the context while working out its own type.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			MemberProvider type = _depth < context.CurrentItems.Count ? context.CurrentItems[_depth] as MemberProvider : null;
			return type == null ? new MemberProvider(typeof(object)) : type;
		}
	}
}
