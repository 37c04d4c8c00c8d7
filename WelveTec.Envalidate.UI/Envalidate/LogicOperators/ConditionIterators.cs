using System;
using System.Collections;

namespace WelveTec.Envalidate.LogicOperators
{
	/// <summary>
	/// Shared base of the conditions that test a condition on every element of a collection, each
	/// element set as the named entity.
	/// </summary>
	[Serializable]
	public abstract class ConditionIteratorBase : ConditionBase
	{
		private IValue _collection;
		private ICondition _condition;
		private string _entityName = "";

		/// <summary>
		/// Gets or sets the collection iterated.
		/// </summary>
		public IValue Collection
		{
			get { return _collection; }
			set { _collection = value; }
		}

		/// <summary>
		/// Gets or sets the condition tested on each element.
		/// </summary>
		public ICondition Condition
		{
			get { return _condition; }
			set { _condition = value; }
		}

		/// <summary>
		/// Gets or sets the entity name each element is known by inside the condition.
		/// </summary>
		public string EntityName
		{
			get { return _entityName; }
			set { _entityName = value == null ? "" : value; }
		}

		/// <summary>
		/// Gets the elements of the evaluated collection.
		/// </summary>
		protected IEnumerable GetItems(IContext context)
		{
			return ModelHelper.AsEnumerable(_collection.Evaluate(context));
		}

		/// <summary>
		/// Tests the condition on one element; without a condition the answer is the given default.
		/// </summary>
		protected bool Test(object item, IContext context, bool withoutCondition)
		{
			return _condition == null ? withoutCondition : ModelHelper.EvaluateWith(_condition, context, _entityName, item);
		}
	}

	/// <summary>
	/// True when no element fails the condition (without a condition: when there is no element, as in SQL).
	/// </summary>
	[Serializable]
	public class LogicAll : ConditionIteratorBase
	{
		/// <summary>
		/// Creates an empty All.
		/// </summary>
		public LogicAll()
		{
		}

		/// <summary>
		/// True when every element meets the condition.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			foreach (object item in GetItems(context))
			{
				if (!Test(item, context, false))
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// True when at least one element meets the condition (without a condition: when there is any element).
	/// </summary>
	[Serializable]
	public class LogicAny : ConditionIteratorBase
	{
		/// <summary>
		/// Creates an empty Any.
		/// </summary>
		public LogicAny()
		{
		}

		/// <summary>
		/// True when some element meets the condition.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			foreach (object item in GetItems(context))
			{
				if (Test(item, context, true))
				{
					return true;
				}
			}
			return false;
		}
	}
}
