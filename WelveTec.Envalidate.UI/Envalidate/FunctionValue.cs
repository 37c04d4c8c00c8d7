using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A method call on a base value (a static call when the base value is a Type).
	/// </summary>
	[Serializable]
	public class FunctionValue : ValueBase
	{
		private const BindingFlags MethodFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		private string _methodName = "";
		private IValue _baseValue;
		private ParameterCollection _parameters = new ParameterCollection();

		/// <summary>
		/// Creates an empty function value.
		/// </summary>
		public FunctionValue()
		{
		}

		/// <summary>
		/// Creates a call of the named method on the base value.
		/// </summary>
		public FunctionValue(string methodName, IValue baseValue)
		{
			MethodName = methodName;
			_baseValue = baseValue;
		}

		/// <summary>
		/// Gets or sets the name of the method (get_Item for an indexer).
		/// </summary>
		public string MethodName
		{
			get { return _methodName; }
			set { _methodName = value == null ? "" : value; }
		}

		/// <summary>
		/// Gets or sets the value the method is called on.
		/// </summary>
		public IValue BaseValue
		{
			get { return _baseValue; }
			set { _baseValue = value; }
		}

		/// <summary>
		/// Gets the arguments of the call.
		/// </summary>
		public ParameterCollection Parameters
		{
			get { return _parameters; }
		}

		/// <summary>
		/// Replaces the parameters by one per parameter of the method, with name and type but no value.
		/// </summary>
		public void AutoPopulateParameters(IContext context, MethodInfo method)
		{
			_parameters.Clear();
			foreach (ParameterInfo info in method.GetParameters())
			{
				Parameter parameter = new Parameter();
				parameter.Name = info.Name;
				parameter.Type = info.ParameterType;
				_parameters.Add(parameter);
			}
		}

		/// <summary>
		/// Calls the method on the evaluated base value with the evaluated arguments; a null base gives null.
		/// </summary>
		public override object Evaluate(IContext context)
		{
			object target = _baseValue.Evaluate(context);
			if (ModelHelper.IsNull(target))
			{
				return null;
			}
			Type type = target as Type;
			if (type == null)
			{
				type = target.GetType();
			}
			object[] arguments = new object[_parameters.Count];
			for (int i = 0; i < arguments.Length; i++)
			{
				arguments[i] = _parameters[i].Value == null ? null : _parameters[i].Value.Evaluate(context);
				if (arguments[i] is DBNull)
				{
					arguments[i] = null;
				}
			}
			MethodInfo method = FindMethod(type, arguments);
			ParameterInfo[] infos = method.GetParameters();
			for (int i = 0; i < arguments.Length; i++)
			{
				Type wanted = infos[i].ParameterType;
				if (arguments[i] != null && !wanted.IsInstanceOfType(arguments[i]) && arguments[i] is IConvertible)
				{
					arguments[i] = Convert.ChangeType(arguments[i], wanted, CultureInfo.InvariantCulture);
				}
			}
			return ModelHelper.Invoke(method, method.IsStatic ? null : target, arguments);
		}

		/// <summary>
		/// Gets the return type of the method on the base value's type.
		/// </summary>
		public override MemberProvider GetReturnType(IContext context)
		{
			Type type = _baseValue.GetReturnType(context).WorkingType;
			return new MemberProvider(FindMethod(type, null).ReturnType);
		}

		/// <summary>
		/// Finds the overload by the declared parameter types, else by the argument types, else by name and count.
		/// </summary>
		private MethodInfo FindMethod(Type type, object[] arguments)
		{
			Type[] types = new Type[_parameters.Count];
			bool typesKnown = true;
			for (int i = 0; i < types.Length; i++)
			{
				types[i] = _parameters[i].Type;
				if (types[i] == null && arguments != null && arguments[i] != null)
				{
					types[i] = arguments[i].GetType();
				}
				typesKnown &= types[i] != null;
			}
			MethodInfo method = typesKnown ? type.GetMethod(_methodName, MethodFlags, null, types, null) : null;
			if (method == null)
			{
				foreach (MethodInfo candidate in type.GetMethods(MethodFlags))
				{
					if (candidate.Name == _methodName && candidate.GetParameters().Length == types.Length)
					{
						method = candidate;
						break;
					}
				}
			}
			if (method == null)
			{
				throw new EnvalidateBaseException("'" + _methodName + "' is not a method of " + type.Name + ".");
			}
			return method;
		}
	}

	/// <summary>
	/// An argument of a function value.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		private string _name = "";
		private Type _type;
		private IValue _value;

		/// <summary>
		/// Creates an empty parameter.
		/// </summary>
		public Parameter()
		{
		}

		/// <summary>
		/// Gets or sets the parameter name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value == null ? "" : value; }
		}

		/// <summary>
		/// Gets or sets the declared parameter type; null stands for object.
		/// </summary>
		public Type Type
		{
			get { return _type; }
			set { _type = value; }
		}

		/// <summary>
		/// Gets or sets the argument value.
		/// </summary>
		public IValue Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}

	/// <summary>
	/// The parameters of a function value.
	/// </summary>
	[Serializable]
	public class ParameterCollection : CollectionBase
	{
		/// <summary>
		/// Gets or sets the parameter at the index.
		/// </summary>
		public Parameter this[int index]
		{
			get { return (Parameter)List[index]; }
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds a parameter.
		/// </summary>
		public int Add(Parameter parameter)
		{
			return List.Add(parameter);
		}
	}
}
