using System;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A node of a rule tree that produces a value (literal, data path, arithmetic, aggregate, ...).
	/// </summary>
	public interface IValue
	{
		/// <summary>
		/// Evaluates the value against the entities of the given context; the result may be null or DBNull.
		/// </summary>
		object Evaluate(IContext context);

		/// <summary>
		/// Compares content rather than references.
		/// </summary>
		bool IsEquivalent(object other);

		/// <summary>
		/// Gets the type the value returns, worked out from a context whose entities may be Types or
		/// DataTables instead of real data.
		/// </summary>
		MemberProvider GetReturnType(IContext context);
	}
}
