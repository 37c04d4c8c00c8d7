using System;
using System.Text.RegularExpressions;

using WelveTec.Envalidate;
using WelveTec.Envalidate.ComparisonOperators;

namespace WelveTec.BugPadFormsUI
{
	[Serializable]
	public class IsLike : ComparisonBase
	{
		//
		// Summary:
		//    Constructs the IsLike comparison operator operator
		public IsLike()
		{
		}

		//
		// Summary:
		//   Creates a new IsLike comparison operator with the passed-in
		//   left and right operand values.
		//
		// Inputs:
		//    leftValue:    The left operand value.
		//    rightValue:   The right operand value.
		public IsLike(IValue leftValue, IValue rightValue)
		{
			this.LeftValue = leftValue;
			this.RightValue = rightValue;
		}

		//
		// Summary:
		//   Evaluates the operator against the passed-in context.
		//
		// Inputs:
		//	  context:      The context in which to evaluate this operators.
		//
		// Outputs:
		//    Returns true if the left operand's value matches the wildcard
		//    pattern given by the right operand's value in the given context.
		//
		public override bool Evaluate(IContext context)
		{
			// Both operands are evaluated before any null check, so each side's evaluation always
			// runs even when the result is decided by a null.
			object leftValue = this.LeftValue.Evaluate(context);
			object rightValue = this.RightValue.Evaluate(context);

			// Compare the values and return the result
			if(leftValue == null && rightValue == null)
			{
				return true;
			}

			if(System.DBNull.Value.Equals(leftValue) &&
				System.DBNull.Value.Equals(rightValue))
			{
				return true;
			}

			if(leftValue == null || rightValue == null ||
				System.DBNull.Value.Equals(leftValue) || System.DBNull.Value.Equals(rightValue))
			{
				return false;
			}

			// Convert to strings and perform a regex match
			string leftString = leftValue.ToString();
			string rightString = rightValue.ToString();

			// The wildcards match word characters only. "*" matches zero or more and "?" matches
			// exactly one, so "BUG-1*" matches "BUG-12" but not "BUG-1 2". The rest of the pattern
			// is escaped first, so regex metacharacters in it, such as "C++", match themselves.
			rightString = Regex.Escape(rightString);
			rightString = rightString.Replace("\\*","(\\w){0,}");
			rightString = rightString.Replace("\\?","(\\w){1}");
			// Anchoring with "^" and "\z" makes the pattern match the whole left string rather
			// than a substring. "\z" is used so that a trailing newline is not accepted.
			rightString = "^" + rightString + @"\z";

			Match match = Regex.Match(leftString,rightString);

			return match.Success;
		}
	}
}
