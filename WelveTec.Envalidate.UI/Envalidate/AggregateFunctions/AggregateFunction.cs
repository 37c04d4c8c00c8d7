using System;
using System.Collections;

namespace WelveTec.Envalidate.AggregateFunctions
{
	/// <summary>
	/// Shared base of the aggregate functions: Field is evaluated for every element of Collection
	/// that meets Condition, the element being the current item (ContextItem depth 0); null and DBNull
	/// field values are left out, as in SQL.
	/// </summary>
	[Serializable]
	public abstract class AggregateFunction : ValueBase
	{
		private IValue _collection;
		private IValue _field;
		private ICondition _condition;

		/// <summary>
		/// Gets or sets the collection aggregated.
		/// </summary>
		public IValue Collection
		{
			get { return _collection; }
			set { _collection = value; }
		}

		/// <summary>
		/// Gets or sets the value taken from each element; null means the element itself.
		/// </summary>
		public IValue Field
		{
			get { return _field; }
			set { _field = value; }
		}

		/// <summary>
		/// Gets or sets the filter on the elements; null means every element.
		/// </summary>
		public ICondition Condition
		{
			get { return _condition; }
			set { _condition = value; }
		}

		/// <summary>
		/// Collects the field values of the elements that meet the condition and aggregates them.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			ArrayList values = new ArrayList();
			foreach (object item in ModelHelper.AsEnumerable(_collection.Evaluate(context)))
			{
				context.CurrentItems.Insert(0, item);
				try
				{
					if (_condition != null && !_condition.Evaluate(context))
					{
						continue;
					}
					object value = _field == null ? item : _field.Evaluate(context);
					if (!ModelHelper.IsNull(value))
					{
						values.Add(value);
					}
				}
				finally
				{
					context.CurrentItems.RemoveAt(0);
				}
			}
			return Aggregate(values);
		}

		/// <summary>
		/// Computes the result from the non-null field values.
		/// </summary>
		protected abstract object Aggregate(IList values);

		/// <summary>
		/// The type of the field value of one element, unless the function gives another.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return GetFieldType(context);
		}

		/// <summary>
		/// Gets the type of the field value of one element.
		/// </summary>
		protected MemberProvider GetFieldType(IContext context)
		{
			MemberProvider itemType = ModelHelper.GetItemType(_collection.GetReturnType(context));
			if (_field == null)
			{
				return itemType;
			}
			context.CurrentItems.Insert(0, itemType);
			try
			{
				return _field.GetReturnType(context);
			}
			finally
			{
				context.CurrentItems.RemoveAt(0);
			}
		}

		/// <summary>
		/// Sums the values as decimals.
		/// </summary>
		protected static decimal Total(IList values)
		{
			decimal total = 0;
			foreach (object value in values)
			{
				total += ValueComparer.ToDecimal(value);
			}
			return total;
		}

		/// <summary>
		/// The sample variance (as SQL VAR); null for fewer than two values.
		/// </summary>
		protected static object SampleVariance(IList values)
		{
			if (values.Count < 2)
			{
				return null;
			}
			decimal mean = Total(values) / values.Count;
			decimal squares = 0;
			foreach (object value in values)
			{
				decimal difference = ValueComparer.ToDecimal(value) - mean;
				squares += difference * difference;
			}
			return squares / (values.Count - 1);
		}

		/// <summary>
		/// The greatest (sign 1) or least (sign -1) value; null when there is none.
		/// </summary>
		protected static object Extreme(IList values, int sign)
		{
			object result = null;
			foreach (object value in values)
			{
				if (result == null || ValueComparer.Compare(value, result) * sign > 0)
				{
					result = value;
				}
			}
			return result;
		}
	}
}
