using System;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A member path applied to another value.
	/// </summary>
	[Serializable]
	public class PropertyValue : ValueBase
	{
		private IValue _baseValue;
		private string _path = "";

		/// <summary>
		/// Creates an empty property value.
		/// </summary>
		public PropertyValue()
		{
		}

		/// <summary>
		/// Creates a property value reading the path from the base value.
		/// </summary>
		public PropertyValue(IValue baseValue, string path)
		{
			_baseValue = baseValue;
			Path = path;
		}

		/// <summary>
		/// Gets or sets the value the path starts at.
		/// </summary>
		public IValue BaseValue
		{
			get { return _baseValue; }
			set { _baseValue = value; }
		}

		/// <summary>
		/// Gets or sets the dot-separated member path; "" is the base value itself.
		/// </summary>
		public string Path
		{
			get { return _path; }
			set { _path = value == null ? "" : value; }
		}

		/// <summary>
		/// Evaluates the base value and follows the path.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			return ModelHelper.Walk(_baseValue.Evaluate(context), _path);
		}

		/// <summary>
		/// Walks the path over the base value's type.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			return DataValue.ReturnTypeOfPath(_baseValue.GetReturnType(context), _path);
		}
	}
}
