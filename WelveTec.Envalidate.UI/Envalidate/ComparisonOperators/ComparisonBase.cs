using System;

namespace WelveTec.Envalidate.ComparisonOperators
{
	/// <summary>
	/// Shared base of the comparison operators: a condition over two values.
	/// </summary>
	[Serializable]
	public abstract class ComparisonBase : ConditionBase
	{
		private IValue _leftValue;
		private IValue _rightValue;

		/// <summary>
		/// Creates a comparison with no operands.
		/// </summary>
		protected ComparisonBase()
		{
		}

		/// <summary>
		/// Creates a comparison of the two values.
		/// </summary>
		protected ComparisonBase(IValue leftValue, IValue rightValue)
		{
			_leftValue = leftValue;
			_rightValue = rightValue;
		}

		/// <summary>
		/// Gets or sets the left operand.
		/// </summary>
		public IValue LeftValue
		{
			get { return _leftValue; }
			set { _leftValue = value; }
		}

		/// <summary>
		/// Gets or sets the right operand.
		/// </summary>
		public IValue RightValue
		{
			get { return _rightValue; }
			set { _rightValue = value; }
		}

		/// <summary>
		/// Evaluates both operands; false when either is null or DBNull (SQL NULL semantics).
		/// </summary>
		protected bool EvaluateOperands(IContext context, out object left, out object right)
		{
			left = _leftValue.Evaluate(context);
			right = _rightValue.Evaluate(context);
			return !ModelHelper.IsNull(left) && !ModelHelper.IsNull(right);
		}

		/// <summary>
		/// Orders the two non-null operands: numbers numerically whatever their CLR types, text without regard to case.
		/// </summary>
		protected static int Compare(object left, object right)
		{
			return ValueComparer.Compare(left, right);
		}
	}
}
