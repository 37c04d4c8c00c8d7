using System;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A reference by name to a rule or a rule set of the context's rule set; true when it holds.
	/// </summary>
	[Serializable]
	public class NestedRule : ConditionBase
	{
		private string _ruleName = "";

		/// <summary>
		/// Creates an empty reference.
		/// </summary>
		public NestedRule()
		{
		}

		/// <summary>
		/// Gets or sets the name of the referenced rule or rule set.
		/// </summary>
		public string RuleName
		{
			get { return _ruleName; }
			set { _ruleName = value == null ? "" : value; }
		}

		/// <summary>
		/// True when the named rule, or every rule of the named rule set, holds.
		/// </summary>
		public override bool Evaluate(IContext context)
		{
			object found = context.RuleSet == null ? null : context.RuleSet.Find(_ruleName);
			ValidationRule rule = found as ValidationRule;
			if (rule != null)
			{
				return rule.Evaluate(context);
			}
			if (found == null)
			{
				throw new EnvalidateBaseException("The rule '" + _ruleName + "' is not known.");
			}
			return ((RuleSet)found).Validate(context).Count == 0;
		}
	}
}
