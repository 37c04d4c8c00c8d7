using System;
using System.Text.RegularExpressions;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate.ComparisonOperators
{
	/// <summary>
	/// True when both values are equal, or both are null/DBNull.
	/// </summary>
	[Serializable]
	public class Equals : ComparisonBase
	{
		/// <summary>
		/// Creates an empty comparison.
		/// </summary>
		public Equals()
		{
		}

		/// <summary>
		/// Creates a comparison of the two values.
		/// </summary>
		public Equals(IValue leftValue, IValue rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// True when the values are equal.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			return ValueComparer.AreEqual(LeftValue.Evaluate(context), RightValue.Evaluate(context));
		}
	}

	/// <summary>
	/// True when the left value is greater than the right value; false when either is null.
	/// </summary>
	[Serializable]
	public class GreaterThan : ComparisonBase
	{
		/// <summary>
		/// Creates an empty comparison.
		/// </summary>
		public GreaterThan()
		{
		}

		/// <summary>
		/// Creates a comparison of the two values.
		/// </summary>
		public GreaterThan(IValue leftValue, IValue rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// True when the left value is greater than the right value.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			object left, right;
			return EvaluateOperands(context, out left, out right) && Compare(left, right) > 0;
		}
	}

	/// <summary>
	/// True when the left value is greater than or equal to the right value; false when either is null.
	/// </summary>
	[Serializable]
	public class GreaterOrEqual : ComparisonBase
	{
		/// <summary>
		/// Creates an empty comparison.
		/// </summary>
		public GreaterOrEqual()
		{
		}

		/// <summary>
		/// Creates a comparison of the two values.
		/// </summary>
		public GreaterOrEqual(IValue leftValue, IValue rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// True when the left value is greater than or equal to the right value.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			object left, right;
			return EvaluateOperands(context, out left, out right) && Compare(left, right) >= 0;
		}
	}

	/// <summary>
	/// True when the left value is less than the right value; false when either is null.
	/// </summary>
	[Serializable]
	public class LessThan : ComparisonBase
	{
		/// <summary>
		/// Creates an empty comparison.
		/// </summary>
		public LessThan()
		{
		}

		/// <summary>
		/// Creates a comparison of the two values.
		/// </summary>
		public LessThan(IValue leftValue, IValue rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// True when the left value is less than the right value.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			object left, right;
			return EvaluateOperands(context, out left, out right) && Compare(left, right) < 0;
		}
	}

	/// <summary>
	/// True when the left value is less than or equal to the right value; false when either is null.
	/// </summary>
	[Serializable]
	public class LessOrEqual : ComparisonBase
	{
		/// <summary>
		/// Creates an empty comparison.
		/// </summary>
		public LessOrEqual()
		{
		}

		/// <summary>
		/// Creates a comparison of the two values.
		/// </summary>
		public LessOrEqual(IValue leftValue, IValue rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// True when the left value is less than or equal to the right value.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			object left, right;
			return EvaluateOperands(context, out left, out right) && Compare(left, right) <= 0;
		}
	}

	/// <summary>
	/// True when the left value's text matches the regular expression given by the right value; false when either is null.
	/// </summary>
	[Serializable]
	public class MatchRegex : ComparisonBase
	{
		/// <summary>
		/// Creates an empty comparison.
		/// </summary>
		public MatchRegex()
		{
		}

		/// <summary>
		/// Creates a comparison of the two values.
		/// </summary>
		public MatchRegex(IValue leftValue, IValue rightValue) : base(leftValue, rightValue)
		{
		}

		/// <summary>
		/// True when the pattern matches the text.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			object left, right;
			if (!EvaluateOperands(context, out left, out right))
			{
				return false;
			}
			try
			{
				return Regex.IsMatch(left.ToString(), right.ToString());
			}
			catch (ArgumentException e)
			{
				throw new EnvalidateBaseException("'" + right + "' is not a valid regular expression.", e);
			}
		}
	}
}
