using System;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// Shared base of the value nodes: structural equivalence and an object return type.
	/// </summary>
	[Serializable]
	public abstract class ValueBase : IValue
	{
		/// <summary>
		/// Evaluates the value in the given context.
		/// </summary>
		public abstract object Evaluate(IContext context);

		/// <summary>
		/// True when the other object is of the same type with equivalent content.
		/// </summary>
		public virtual bool IsEquivalent(object other)
		{
			return ModelHelper.AreEquivalent(this, other);
		}

		/// <summary>
		/// Gets the type the value returns.
		/// </summary>
		public virtual MemberProvider GetReturnType(IContext context)
		{
			return new MemberProvider(typeof(object));
		}
	}

	/// <summary>
	/// Shared base of the condition nodes: structural equivalence.
	/// </summary>
	[Serializable]
	public abstract class ConditionBase : ICondition
	{
		/// <summary>
		/// Evaluates the condition in the given context.
		/// </summary>
		public abstract bool Evaluate(IContext context);

		/// <summary>
		/// True when the other object is of the same type with equivalent content.
		/// </summary>
		public virtual bool IsEquivalent(object other)
		{
			return ModelHelper.AreEquivalent(this, other);
		}
	}
}
