using System;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A node of a rule tree that evaluates to true or false.
	/// </summary>
	public interface ICondition
	{
		/// <summary>
		/// Evaluates the condition against the entities of the given context.
		/// </summary>
		bool Evaluate(IContext context);

		/// <summary>
		/// Compares content rather than references: true when the other object is of the same type
		/// and holds equivalent children and values.
		/// </summary>
		bool IsEquivalent(object other);
	}

	/// <summary>
	/// A condition that joins two conditions (and, or).
	/// </summary>
	public interface IBinaryCondition : ICondition
	{
		/// <summary>
		/// Gets or sets the left operand.
		/// </summary>
		ICondition LeftValue { get; set; }

		/// <summary>
		/// Gets or sets the right operand.
		/// </summary>
		ICondition RightValue { get; set; }
	}
}
