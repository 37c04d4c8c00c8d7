// Part of the SQL Server Compact stand-in (System.Data.SqlServerCe): the canonical stored forms of
// Guid and DateTime values, and the T-SQL functions and operators SQLite lacks, registered with
// Mono.Data.Sqlite: GETDATE, STDEV and VAR, and the +, - and ^ operators that SqlCeTranslator
// rewrites into calls because T-SQL gives them string and date meanings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// Stored forms of values and the functions registered with SQLite.
	/// </summary>
	internal static class SqlCeFunctions
	{
		/// <summary>
		/// Every DateTime is stored as this fixed-width text, so that stored values, parameters and
		/// literals compare equal and sort in time order.
		/// </summary>
		internal const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

		private static readonly Regex _canonicalDate = new Regex( @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d\d\d$" );

		internal static void Register()
		{
			SqliteFunction.RegisterFunction( typeof( GetDateFunction ) );
			SqliteFunction.RegisterFunction( typeof( VarianceFunction ) );
			SqliteFunction.RegisterFunction( typeof( StandardDeviationFunction ) );
			SqliteFunction.RegisterFunction( typeof( AddFunction ) );
			SqliteFunction.RegisterFunction( typeof( SubtractFunction ) );
			SqliteFunction.RegisterFunction( typeof( XorFunction ) );
		}

		/// <summary>
		/// A parameter value in its stored form: Guids as lower-case text, DateTimes as canonical text.
		/// </summary>
		internal static object ToStored( object value )
		{
			if ( value == null )
			{
				return DBNull.Value;
			}
			if ( value is Guid )
			{
				return ( (Guid) value ).ToString( "D" );
			}
			if ( value is DateTime )
			{
				return ( (DateTime) value ).ToString( DateFormat, CultureInfo.InvariantCulture );
			}
			return value;
		}

		/// <summary>
		/// An expression column's value typed as SQL Server types it: a 64-bit integer that fits is an
		/// Int32 (COUNT), canonical date text is a DateTime (GETDATE, MAX of a date).
		/// </summary>
		internal static object FromExpression( object value )
		{
			if ( value is long && (long) value >= int.MinValue && (long) value <= int.MaxValue )
			{
				return (int) (long) value;
			}
			DateTime date;
			if ( AsDate( value, out date ) )
			{
				return date;
			}
			return value;
		}

		private static bool AsDate( object value, out DateTime date )
		{
			date = DateTime.MinValue;
			string text = value as string;
			return text != null && _canonicalDate.IsMatch( text ) &&
				DateTime.TryParseExact( text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date );
		}

		private static bool AsNumber( object value, out double number )
		{
			number = 0;
			if ( value is long || value is double )
			{
				number = Convert.ToDouble( value );
				return true;
			}
			return value is string && double.TryParse( (string) value, NumberStyles.Float, CultureInfo.InvariantCulture, out number );
		}

		private static bool AsSpan( object value, out TimeSpan span )
		{
			span = TimeSpan.Zero;
			return value is string && ( (string) value ).Contains( ":" ) &&
				TimeSpan.TryParse( (string) value, CultureInfo.InvariantCulture, out span );
		}

		/// <summary>
		/// T-SQL + and -: numbers add, a date moves by a number of days or by a time span, and
		/// anything else with text concatenates (+) or gives NULL (-). Date minus date gives days.
		/// </summary>
		private static object Arithmetic( object left, object right, int sign )
		{
			if ( left is DBNull || right is DBNull )
			{
				return DBNull.Value;
			}
			if ( ( left is long || left is double ) && ( right is long || right is double ) )
			{
				if ( left is long && right is long )
				{
					return (long) left + sign * (long) right;
				}
				return Convert.ToDouble( left ) + sign * Convert.ToDouble( right );
			}
			DateTime date, other;
			double number;
			TimeSpan span;
			if ( AsDate( left, out date ) )
			{
				if ( sign < 0 && AsDate( right, out other ) )
				{
					return ( date - other ).TotalDays;
				}
				if ( AsSpan( right, out span ) )
				{
					return ToStored( sign > 0 ? date + span : date - span );
				}
				if ( AsNumber( right, out number ) )
				{
					return ToStored( date.AddDays( sign * number ) );
				}
			}
			else if ( sign > 0 && AsDate( right, out date ) && AsNumber( left, out number ) )
			{
				return ToStored( date.AddDays( number ) );
			}
			else if ( left is string && right is string )
			{
				return sign > 0 ? (object) ( (string) left + (string) right ) : DBNull.Value;
			}
			else
			{
				double leftNumber;
				if ( AsNumber( left, out leftNumber ) && AsNumber( right, out number ) )
				{
					return leftNumber + sign * number;
				}
			}
			return sign > 0 ? (object) ( Convert.ToString( left, CultureInfo.InvariantCulture ) + Convert.ToString( right, CultureInfo.InvariantCulture ) ) : DBNull.Value;
		}

		[SqliteFunction( Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar )]
		private class GetDateFunction : SqliteFunction
		{
			public override object Invoke( object[] args )
			{
				return ToStored( DateTime.Now );
			}
		}

		[SqliteFunction( Name = "SQLCE_ADD", Arguments = 2, FuncType = FunctionType.Scalar )]
		private class AddFunction : SqliteFunction
		{
			public override object Invoke( object[] args )
			{
				return Arithmetic( args[ 0 ], args[ 1 ], 1 );
			}
		}

		[SqliteFunction( Name = "SQLCE_SUBTRACT", Arguments = 2, FuncType = FunctionType.Scalar )]
		private class SubtractFunction : SqliteFunction
		{
			public override object Invoke( object[] args )
			{
				return Arithmetic( args[ 0 ], args[ 1 ], -1 );
			}
		}

		/// <summary>
		/// T-SQL ^ is the bitwise exclusive or of two integers; other operands give NULL.
		/// </summary>
		[SqliteFunction( Name = "SQLCE_XOR", Arguments = 2, FuncType = FunctionType.Scalar )]
		private class XorFunction : SqliteFunction
		{
			public override object Invoke( object[] args )
			{
				double left, right;
				if ( AsNumber( args[ 0 ], out left ) && AsNumber( args[ 1 ], out right ) && left == Math.Floor( left ) && right == Math.Floor( right ) )
				{
					return (long) left ^ (long) right;
				}
				return DBNull.Value;
			}
		}

		/// <summary>
		/// T-SQL VAR: the sample variance of the numeric values, NULL for fewer than two.
		/// </summary>
		[SqliteFunction( Name = "VAR", Arguments = 1, FuncType = FunctionType.Aggregate )]
		private class VarianceFunction : SqliteFunction
		{
			public override void Step( object[] args, int stepNumber, ref object contextData )
			{
				List<double> values = contextData as List<double> ?? new List<double>();
				contextData = values;
				double value;
				if ( AsNumber( args[ 0 ], out value ) )
				{
					values.Add( value );
				}
			}

			public override object Final( object contextData )
			{
				List<double> values = contextData as List<double>;
				if ( values == null || values.Count < 2 )
				{
					return DBNull.Value;
				}
				double mean = 0, sum = 0;
				values.ForEach( v => mean += v / values.Count );
				values.ForEach( v => sum += ( v - mean ) * ( v - mean ) );
				return Result( sum / ( values.Count - 1 ) );
			}

			protected virtual double Result( double variance )
			{
				return variance;
			}
		}

		/// <summary>
		/// T-SQL STDEV: the sample standard deviation.
		/// </summary>
		[SqliteFunction( Name = "STDEV", Arguments = 1, FuncType = FunctionType.Aggregate )]
		private class StandardDeviationFunction : VarianceFunction
		{
			protected override double Result( double variance )
			{
				return Math.Sqrt( variance );
			}
		}
	}
}
