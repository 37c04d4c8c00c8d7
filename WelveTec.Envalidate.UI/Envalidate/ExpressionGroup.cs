using System;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A parenthesised expression.
	/// </summary>
	[Serializable]
	public class ExpressionGroup : ValueBase
	{
		private IValue _value;

		/// <summary>
		/// Creates an empty group.
		/// </summary>
		public ExpressionGroup()
		{
		}

		/// <summary>
		/// Creates a group around the given expression.
		/// </summary>
		public ExpressionGroup(IValue value)
		{
			_value = value;
		}

		/// <summary>
		/// Gets or sets the grouped expression.
		/// </summary>
		public IValue Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Evaluates the grouped expression.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			return _value.Evaluate(context);
		}

		/// <summary>
		/// Gets the grouped expression's return type.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return _value.GetReturnType(context);
		}
	}
}
