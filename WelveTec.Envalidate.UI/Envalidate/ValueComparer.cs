using System;
using System.Globalization;
using WelveTec.Envalidate.Exceptions;
using WelveTec.Utilities;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// Compares and converts evaluated values: numbers of any CLR type compare numerically, strings
	/// without regard to case (as SQL Server does), anything else by its own ordering or as text.
	/// </summary>
	internal sealed class ValueComparer
	{
		private ValueComparer()
		{
		}

		/// <summary>
		/// True for numeric values and enums.
		/// </summary>
		internal static bool IsNumber(object value)
		{
			return value != null && (TypeChecker.TypeIsNumeric(value.GetType()) || value is Enum);
		}

		/// <summary>
		/// Converts a value to decimal, reporting failures as EnvalidateBaseException.
		/// </summary>
		internal static decimal ToDecimal(object value)
		{
			try
			{
				return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				if (e is FormatException || e is InvalidCastException || e is OverflowException)
				{
					throw new EnvalidateBaseException("'" + value + "' is not a number.", e);
				}
				throw;
			}
		}

		/// <summary>
		/// True when both values are null/DBNull or compare as equal.
		/// </summary>
		internal static bool AreEqual(object left, object right)
		{
			if (ModelHelper.IsNull(left) || ModelHelper.IsNull(right))
			{
				return ModelHelper.IsNull(left) && ModelHelper.IsNull(right);
			}
			return Compare(left, right) == 0;
		}

		/// <summary>
		/// Orders two non-null values.
		/// </summary>
		internal static int Compare(object left, object right)
		{
			if (IsNumber(left) && IsNumber(right))
			{
				if (left is double || left is float || right is double || right is float)
				{
					return Convert.ToDouble(left, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(right, CultureInfo.InvariantCulture));
				}
				return ToDecimal(left).CompareTo(ToDecimal(right));
			}
			if (left is string && right is string)
			{
				return string.Compare((string)left, (string)right, true, CultureInfo.CurrentCulture);
			}
			if (left.GetType() == right.GetType() && left is IComparable)
			{
				return ((IComparable)left).CompareTo(right);
			}
			// Mixed types: bring the right value to the left value's type where it converts
			// (a text "5" against a number, a date text against a date), else compare as text.
			if (left is IConvertible && right is IConvertible && !(left is string))
			{
				try
				{
					object converted = Convert.ChangeType(right, left.GetType(), CultureInfo.InvariantCulture);
					return ((IComparable)left).CompareTo(converted);
				}
				catch (Exception e)
				{
					if (!(e is FormatException || e is InvalidCastException || e is OverflowException))
					{
						throw;
					}
				}
			}
			return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), true, CultureInfo.CurrentCulture);
		}
	}
}
