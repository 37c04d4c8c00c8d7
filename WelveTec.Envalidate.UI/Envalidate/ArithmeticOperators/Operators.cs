using System;
using System.Globalization;

namespace WelveTec.Envalidate.ArithmeticOperators
{
	/// <summary>
	/// Addition of numbers, joining of text (when either side is text), a date plus a time span or a
	/// number of days, or two time spans.
	/// </summary>
	[Serializable]
	public class Add : BinaryArithmeticOperatorBase
	{
		/// <summary>
		/// Creates an empty addition.
		/// </summary>
		public Add()
		{
		}

		/// <summary>
		/// Creates the addition of the two values.
		/// </summary>
		public Add(IValue leftValue, IValue rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// Adds the operands.
		/// </summary>
		protected override object Compute(object left, object right)
		{
			if (left is string || right is string)
			{
				return Convert.ToString(left, CultureInfo.CurrentCulture) + Convert.ToString(right, CultureInfo.CurrentCulture);
			}
			if (left is TimeSpan && right is DateTime)
			{
				return Compute(right, left);
			}
			if (left is DateTime)
			{
				return right is TimeSpan ? ((DateTime)left).Add((TimeSpan)right) : ((DateTime)left).AddDays((double)ToDecimal(right));
			}
			if (left is TimeSpan && right is TimeSpan)
			{
				return ((TimeSpan)left).Add((TimeSpan)right);
			}
			return ToDecimal(left) + ToDecimal(right);
		}

		/// <summary>
		/// Text, DateTime, TimeSpan or decimal according to the operand types.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			Type left, right;
			GetOperandTypes(context, out left, out right);
			if (left == typeof(string) || right == typeof(string))
			{
				return new MemberProvider(typeof(string));
			}
			if (left == typeof(DateTime) || right == typeof(DateTime))
			{
				return new MemberProvider(typeof(DateTime));
			}
			return left == typeof(TimeSpan) && right == typeof(TimeSpan) ? new MemberProvider(typeof(TimeSpan)) : base.GetReturnType(context);
		}
	}

	/// <summary>
	/// Subtraction of numbers, of a time span or a number of days from a date, or of two dates (a time span).
	/// </summary>
	[Serializable]
	public class Subtract : BinaryArithmeticOperatorBase
	{
		/// <summary>
		/// Creates an empty subtraction.
		/// </summary>
		public Subtract()
		{
		}

		/// <summary>
		/// Subtracts the right operand from the left.
		/// </summary>
		protected override object Compute(object left, object right)
		{
			if (left is DateTime)
			{
				if (right is DateTime)
				{
					return (DateTime)left - (DateTime)right;
				}
				return right is TimeSpan ? ((DateTime)left).Subtract((TimeSpan)right) : ((DateTime)left).AddDays(-(double)ToDecimal(right));
			}
			if (left is TimeSpan && right is TimeSpan)
			{
				return ((TimeSpan)left).Subtract((TimeSpan)right);
			}
			return ToDecimal(left) - ToDecimal(right);
		}

		/// <summary>
		/// TimeSpan for two dates or two time spans, DateTime for a date less something, else decimal.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			Type left, right;
			GetOperandTypes(context, out left, out right);
			if (left == typeof(DateTime))
			{
				return new MemberProvider(right == typeof(DateTime) ? typeof(TimeSpan) : typeof(DateTime));
			}
			return left == typeof(TimeSpan) ? new MemberProvider(typeof(TimeSpan)) : base.GetReturnType(context);
		}
	}

	/// <summary>
	/// Multiplication of numbers.
	/// </summary>
	[Serializable]
	public class Multiply : BinaryArithmeticOperatorBase
	{
		/// <summary>
		/// Creates an empty multiplication.
		/// </summary>
		public Multiply()
		{
		}

		/// <summary>
		/// Multiplies the operands.
		/// </summary>
		protected override object Compute(object left, object right)
		{
			return ToDecimal(left) * ToDecimal(right);
		}
	}

	/// <summary>
	/// Division of numbers.
	/// </summary>
	[Serializable]
	public class Divide : BinaryArithmeticOperatorBase
	{
		/// <summary>
		/// Creates an empty division.
		/// </summary>
		public Divide()
		{
		}

		/// <summary>
		/// Divides the left operand by the right.
		/// </summary>
		protected override object Compute(object left, object right)
		{
			return ToDecimal(left) / ToDecimal(right);
		}
	}

	/// <summary>
	/// The remainder of a division of numbers.
	/// </summary>
	[Serializable]
	public class Modulo : BinaryArithmeticOperatorBase
	{
		/// <summary>
		/// Creates an empty remainder.
		/// </summary>
		public Modulo()
		{
		}

		/// <summary>
		/// The remainder of the left operand divided by the right.
		/// </summary>
		protected override object Compute(object left, object right)
		{
			return ToDecimal(left) % ToDecimal(right);
		}
	}

	/// <summary>
	/// The left number raised to the power of the right number.
	/// </summary>
	[Serializable]
	public class Power : BinaryArithmeticOperatorBase
	{
		/// <summary>
		/// Creates an empty power.
		/// </summary>
		public Power()
		{
		}

		/// <summary>
		/// Raises the left operand to the power of the right.
		/// </summary>
		protected override object Compute(object left, object right)
		{
			return Convert.ToDecimal(Math.Pow((double)ToDecimal(left), (double)ToDecimal(right)));
		}
	}
}
