using System;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A reference to a named global expression of the context.
	/// </summary>
	[Serializable]
	public class GlobalReference : ValueBase
	{
		private string _globalKey = "";

		/// <summary>
		/// Creates an empty reference.
		/// </summary>
		public GlobalReference()
		{
		}

		/// <summary>
		/// Gets or sets the key of the global definition.
		/// </summary>
		public string GlobalKey
		{
			get { return _globalKey; }
			set { _globalKey = value == null ? "" : value; }
		}

		/// <summary>
		/// Evaluates the referenced global expression.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			return GetDefinition(context).Value.Evaluate(context);
		}

		/// <summary>
		/// Gets the return type of the referenced global expression (object while the key is not defined).
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			GlobalDefinition definition = context.Globals[_globalKey] as GlobalDefinition;
			return definition == null || definition.Value == null ? base.GetReturnType(context) : definition.Value.GetReturnType(context);
		}

		private GlobalDefinition GetDefinition(IContext context)
		{
			GlobalDefinition definition = context.Globals[_globalKey] as GlobalDefinition;
			if (definition == null || definition.Value == null)
			{
				throw new EnvalidateBaseException("The global '" + _globalKey + "' is not defined.");
			}
			return definition;
		}
	}

	/// <summary>
	/// A named expression that global references evaluate.
	/// </summary>
	[Serializable]
	public class GlobalDefinition
	{
		private IValue _value;

		/// <summary>
		/// Creates an empty definition.
		/// </summary>
		public GlobalDefinition()
		{
		}

		/// <summary>
		/// Creates a definition of the given expression.
		/// </summary>
		public GlobalDefinition(IValue value)
		{
			_value = value;
		}

		/// <summary>
		/// Gets or sets the expression.
		/// </summary>
		public IValue Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
