using System;

namespace WelveTec.Envalidate.LogicOperators
{
	/// <summary>
	/// The negation of a condition.
	/// </summary>
	[Serializable]
	public class LogicNot : ConditionBase
	{
		private ICondition _condition;

		/// <summary>
		/// Creates a Not with no operand.
		/// </summary>
		public LogicNot()
		{
		}

		/// <summary>
		/// Creates the negation of the condition.
		/// </summary>
		public LogicNot(ICondition condition)
		{
			_condition = condition;
		}

		/// <summary>
		/// Gets or sets the negated condition.
		/// </summary>
		public ICondition Condition
		{
			get { return _condition; }
			set { _condition = value; }
		}

		/// <summary>
		/// True when the condition does not hold.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			return !_condition.Evaluate(context);
		}
	}
}
