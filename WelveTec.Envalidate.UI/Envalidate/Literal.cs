using System;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A constant value. Equals and GetHashCode stay by reference (the editor keys per-literal state by instance).
	/// </summary>
	[Serializable]
	public class Literal : ValueBase
	{
		private object _value;

		/// <summary>
		/// Creates an empty literal.
		/// </summary>
		public Literal()
		{
		}

		/// <summary>
		/// Creates a literal holding the given value.
		/// </summary>
		public Literal(object value)
		{
			_value = value;
		}

		/// <summary>
		/// Gets or sets the constant value.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Returns the constant value.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			return _value;
		}

		/// <summary>
		/// Gets the type of the constant value.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return new MemberProvider(_value == null ? typeof(object) : _value.GetType());
		}
	}
}
