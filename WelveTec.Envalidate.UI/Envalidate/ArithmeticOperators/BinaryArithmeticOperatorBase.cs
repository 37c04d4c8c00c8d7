using System;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate.ArithmeticOperators
{
	/// <summary>
	/// Shared base of the arithmetic operators: a value computed from two values. A null or DBNull
	/// operand gives null, as in SQL.
	/// </summary>
	[Serializable]
	public abstract class BinaryArithmeticOperatorBase : ValueBase
	{
		private IValue _leftValue;
		private IValue _rightValue;

		/// <summary>
		/// Creates an operator with no operands.
		/// </summary>
		protected BinaryArithmeticOperatorBase()
		{
		}

		/// <summary>
		/// Creates an operator over the two values.
		/// </summary>
		protected BinaryArithmeticOperatorBase(IValue leftValue, IValue rightValue)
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
		/// Evaluates both operands and computes the result.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			object left = _leftValue.Evaluate(context);
			object right = _rightValue.Evaluate(context);
			if (ModelHelper.IsNull(left) || ModelHelper.IsNull(right))
			{
				return null;
			}
			try
			{
				return Compute(left, right);
			}
			catch (Exception e)
			{
				if (e is DivideByZeroException || e is OverflowException || e is ArgumentException)
				{
					throw new EnvalidateBaseException(GetType().Name + ": " + e.Message, e);
				}
				throw;
			}
		}

		/// <summary>
		/// Numbers give decimal.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return new MemberProvider(typeof(decimal));
		}

		/// <summary>
		/// Computes the result from two non-null operands.
		/// </summary>
		protected abstract object Compute(object left, object right);

		/// <summary>
		/// Converts an operand to decimal.
		/// </summary>
		protected static decimal ToDecimal(object value)
		{
			return ValueComparer.ToDecimal(value);
		}

		/// <summary>
		/// Gets the working types of both operands.
		/// </summary>
		protected void GetOperandTypes(IContext context, out Type left, out Type right)
		{
			left = _leftValue.GetReturnType(context).WorkingType;
			right = _rightValue.GetReturnType(context).WorkingType;
		}
	}
}
