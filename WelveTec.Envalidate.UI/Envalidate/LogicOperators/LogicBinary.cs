using System;

namespace WelveTec.Envalidate.LogicOperators
{
	/// <summary>
	/// Shared base of the two-sided logic operators. A missing side is left out of the evaluation.
	/// </summary>
	[Serializable]
	public abstract class BinaryLogicOperatorBase : ConditionBase, IBinaryCondition
	{
		private ICondition _leftValue;
		private ICondition _rightValue;

		/// <summary>
		/// Creates an operator with no operands.
		/// </summary>
		protected BinaryLogicOperatorBase()
		{
		}

		/// <summary>
		/// Creates an operator over the two conditions.
		/// </summary>
		protected BinaryLogicOperatorBase(ICondition leftValue, ICondition rightValue)
		{
			_leftValue = leftValue;
			_rightValue = rightValue;
		}

		/// <summary>
		/// Gets or sets the left operand.
		/// </summary>
		public ICondition LeftValue
		{
			get { return _leftValue; }
			set { _leftValue = value; }
		}

		/// <summary>
		/// Gets or sets the right operand.
		/// </summary>
		public ICondition RightValue
		{
			get { return _rightValue; }
			set { _rightValue = value; }
		}
	}

	/// <summary>
	/// True when both conditions hold.
	/// </summary>
	[Serializable]
	public class LogicAnd : BinaryLogicOperatorBase
	{
		/// <summary>
		/// Creates an And with no operands.
		/// </summary>
		public LogicAnd()
		{
		}

		/// <summary>
		/// Creates an And of the two conditions.
		/// </summary>
		public LogicAnd(ICondition leftValue, ICondition rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// True when both sides hold (the right side is not evaluated when the left fails).
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			return (LeftValue == null || LeftValue.Evaluate(context)) && (RightValue == null || RightValue.Evaluate(context));
		}
	}

	/// <summary>
	/// True when either condition holds.
	/// </summary>
	[Serializable]
	public class LogicOr : BinaryLogicOperatorBase
	{
		/// <summary>
		/// Creates an Or with no operands.
		/// </summary>
		public LogicOr()
		{
		}

		/// <summary>
		/// Creates an Or of the two conditions.
		/// </summary>
		public LogicOr(ICondition leftValue, ICondition rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// True when either present side holds.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			if (LeftValue == null || RightValue == null)
			{
				ICondition single = LeftValue == null ? RightValue : LeftValue;
				return single == null || single.Evaluate(context);
			}
			return LeftValue.Evaluate(context) || RightValue.Evaluate(context);
		}
	}
}
