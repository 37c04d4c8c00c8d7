using System;
using System.Collections;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// Keeps the items of a collection for which a condition holds, each item set as the named entity.
	/// </summary>
	public class ConditionFilter
	{
		private ICondition _condition;
		private string _entityName;

		/// <summary>
		/// Creates a filter evaluating the condition with each item as the named entity.
		/// </summary>
		public ConditionFilter(ICondition condition, string entityName)
		{
			_condition = condition;
			_entityName = entityName;
		}

		/// <summary>
		/// Returns the items for which the condition holds, in input order. Any failure of the
		/// evaluation is reported as an EnvalidateBaseException.
		/// </summary>
		public ICollection FilterCollection(ICollection items, IContext context)
		{
			ArrayList result = new ArrayList();
			foreach (object item in items)
			{
				bool holds;
				try
				{
					holds = _condition == null || ModelHelper.EvaluateWith(_condition, context, _entityName, item);
				}
				catch (EnvalidateBaseException)
				{
					throw;
				}
				catch (Exception e)
				{
					throw new EnvalidateBaseException("The condition could not be evaluated: " + e.Message, e);
				}
				if (holds)
				{
					result.Add(item);
				}
			}
			return result;
		}
	}
}
