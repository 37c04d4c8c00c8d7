using System;
using System.Globalization;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A named rule.
	/// </summary>
	public interface IValidationRule
	{
		/// <summary>
		/// Gets the rule name.
		/// </summary>
		string Name { get; }
	}

	/// <summary>
	/// A rule that applies when its active condition holds (or has none) and is broken when its valid
	/// condition is false; its message is evaluated when it is broken.
	/// </summary>
	[Serializable]
	public class ValidationRule : IValidationRule
	{
		private string _name = "";
		private ICondition _activeCondition;
		private ICondition _validCondition;
		// A new rule starts with an empty text message: the message editor cannot create a first term by itself.
		private IValue _message = new Literal("");
		private string _messageText = "";

		/// <summary>
		/// Creates an unnamed rule.
		/// </summary>
		public ValidationRule()
		{
		}

		/// <summary>
		/// Creates a rule with the given name.
		/// </summary>
		public ValidationRule(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Gets or sets the rule name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value == null ? "" : value; }
		}

		/// <summary>
		/// Gets or sets the condition under which the rule applies; null means always.
		/// </summary>
		public ICondition ActiveCondition
		{
			get { return _activeCondition; }
			set { _activeCondition = value; }
		}

		/// <summary>
		/// Gets or sets the condition the data must meet.
		/// </summary>
		public ICondition ValidCondition
		{
			get { return _validCondition; }
			set { _validCondition = value; }
		}

		/// <summary>
		/// Gets or sets the expression giving the message of a broken rule.
		/// </summary>
		public IValue Message
		{
			get { return _message; }
			set { _message = value; }
		}

		/// <summary>
		/// Gets the message text as evaluated when the rule was last found broken.
		/// </summary>
		public string MessageText
		{
			get { return _messageText; }
		}

		/// <summary>
		/// True when the rule holds in the context; when it is broken the message is evaluated into MessageText.
		/// </summary>
		public bool Evaluate(IContext context)
		{
			if ((_activeCondition != null && !_activeCondition.Evaluate(context)) ||
				_validCondition == null || _validCondition.Evaluate(context))
			{
				return true;
			}
			object text = _message == null ? null : _message.Evaluate(context);
			_messageText = ModelHelper.IsNull(text) ? "" : Convert.ToString(text, CultureInfo.CurrentCulture);
			return false;
		}
	}
}
