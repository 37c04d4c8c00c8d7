using System;
using System.Collections;

namespace WelveTec.Utilities
{
	/// <summary>
	/// Classifies CLR types for the rule editors.
	/// </summary>
	public sealed class TypeChecker
	{
		private TypeChecker()
		{
		}

		/// <summary>
		/// True for the integral and floating-point types and decimal.
		/// </summary>
		public static bool TypeIsNumeric(Type type)
		{
			if (type == null || type.IsEnum)
			{
				return false;
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// True for single-value types: primitives, string, decimal, DateTime, TimeSpan, Guid, enums
		/// and nullable forms of these.
		/// </summary>
		public static bool TypeIsAtomic(Type type)
		{
			if (type == null)
			{
				return false;
			}
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) ||
				type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
		}

		/// <summary>
		/// True for arrays and other enumerable types except string.
		/// </summary>
		public static bool TypeIsCollection(Type type)
		{
			return type != null && type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type);
		}
	}
}
