using System;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A parenthesised condition.
	/// </summary>
	[Serializable]
	public class ConditionGroup : ConditionBase
	{
		private ICondition _condition;

		/// <summary>
		/// Creates an empty group.
		/// </summary>
		public ConditionGroup()
		{
		}

		/// <summary>
		/// Creates a group around the given condition.
		/// </summary>
		public ConditionGroup(ICondition condition)
		{
			_condition = condition;
		}

		/// <summary>
		/// Gets or sets the grouped condition.
		/// </summary>
		public ICondition Condition
		{
			get { return _condition; }
			set { _condition = value; }
		}

		/// <summary>
		/// Evaluates the grouped condition.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			return _condition.Evaluate(context);
		}
	}
}
