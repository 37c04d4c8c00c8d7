using System;
using System.Collections;

namespace WelveTec.Envalidate.AggregateFunctions
{
	/// <summary>
	/// The total of the values (null when there are none).
	/// </summary>
	[Serializable]
	public class Sum : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public Sum()
		{
		}

		/// <summary>
		/// The total of the values (null when there are none).
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return values.Count == 0 ? null : (object)Total(values);
		}

		/// <summary>
		/// Decimal.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return new MemberProvider(typeof(decimal));
		}
	}

	/// <summary>
	/// The number of elements counted.
	/// </summary>
	[Serializable]
	public class Count : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public Count()
		{
		}

		/// <summary>
		/// The number of elements counted.
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return values.Count;
		}

		/// <summary>
		/// Int32.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return new MemberProvider(typeof(int));
		}
	}

	/// <summary>
	/// The mean of the values (null when there are none).
	/// </summary>
	[Serializable]
	public class Average : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public Average()
		{
		}

		/// <summary>
		/// The mean of the values (null when there are none).
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return values.Count == 0 ? null : (object)(Total(values) / values.Count);
		}

		/// <summary>
		/// Decimal.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return new MemberProvider(typeof(decimal));
		}
	}

	/// <summary>
	/// The first value (null when there is none).
	/// </summary>
	[Serializable]
	public class First : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public First()
		{
		}

		/// <summary>
		/// The first value (null when there is none).
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return values.Count == 0 ? null : values[0];
		}
	}

	/// <summary>
	/// The last value (null when there is none).
	/// </summary>
	[Serializable]
	public class Last : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public Last()
		{
		}

		/// <summary>
		/// The last value (null when there is none).
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return values.Count == 0 ? null : values[values.Count - 1];
		}
	}

	/// <summary>
	/// The greatest value (null when there is none).
	/// </summary>
	[Serializable]
	public class Maximum : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public Maximum()
		{
		}

		/// <summary>
		/// The greatest value (null when there is none).
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return Extreme(values, 1);
		}
	}

	/// <summary>
	/// The least value (null when there is none).
	/// </summary>
	[Serializable]
	public class Minimum : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public Minimum()
		{
		}

		/// <summary>
		/// The least value (null when there is none).
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return Extreme(values, -1);
		}
	}

	/// <summary>
	/// The sample standard deviation, as SQL STDEV (null for fewer than two values).
	/// </summary>
	[Serializable]
	public class StandardDeviation : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public StandardDeviation()
		{
		}

		/// <summary>
		/// The sample standard deviation, as SQL STDEV (null for fewer than two values).
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return values.Count < 2 ? null : (object)(decimal)Math.Sqrt((double)(decimal)SampleVariance(values));
		}

		/// <summary>
		/// Decimal.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return new MemberProvider(typeof(decimal));
		}
	}

	/// <summary>
	/// The sample variance, as SQL VAR (null for fewer than two values).
	/// </summary>
	[Serializable]
	public class Variance : AggregateFunction
	{
		/// <summary>
		/// Creates an empty aggregate.
		/// </summary>
		public Variance()
		{
		}

		/// <summary>
		/// The sample variance, as SQL VAR (null for fewer than two values).
		/// </summary>
		protected override object Aggregate(IList values)
		{
			return SampleVariance(values);
		}

		/// <summary>
		/// Decimal.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return new MemberProvider(typeof(decimal));
		}
	}
}
