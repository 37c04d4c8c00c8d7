using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using XmlSerializer = WelveTec.Utilities.XmlSerializer;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// A named set of validation rules and child rule sets, stored as XML.
	/// </summary>
	[Serializable]
	public class RuleSet
	{
		private string _name = "";
		private ArrayList _validationRules = new ArrayList();
		private ArrayList _ruleSets = new ArrayList();
		private Hashtable _entities = new Hashtable();

		/// <summary>
		/// Creates an unnamed, empty rule set.
		/// </summary>
		public RuleSet()
		{
		}

		/// <summary>
		/// Creates an empty rule set with the given name.
		/// </summary>
		public RuleSet(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value == null ? "" : value; }
		}

		/// <summary>
		/// Gets the rules (ValidationRule).
		/// </summary>
		public IList ValidationRules
		{
			get { return _validationRules; }
		}

		/// <summary>
		/// Gets the child rule sets.
		/// </summary>
		public IList RuleSets
		{
			get { return _ruleSets; }
		}

		/// <summary>
		/// Gets the entities the rules are validated against (not stored).
		/// </summary>
		[XmlIgnore]
		public IDictionary Entities
		{
			get { return _entities; }
		}

		/// <summary>
		/// Reads a rule set from the XML written by ToXml.
		/// </summary>
		public static RuleSet FromXmlString(string xml)
		{
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			reader.XmlResolver = null;
			return (RuleSet)new XmlSerializer().Deserialize(reader);
		}

		/// <summary>
		/// Writes the rule set as XML.
		/// </summary>
		public string ToXml()
		{
			return new XmlSerializer().SerializeToString(this);
		}

		/// <summary>
		/// Validates the Entities against every rule, including those of child sets; returns the broken rules.
		/// </summary>
		public IList Validate()
		{
			return Validate(new Context(this, null, _entities));
		}

		/// <summary>
		/// Validates the context against every rule, including those of child sets; returns the broken rules.
		/// </summary>
		internal IList Validate(IContext context)
		{
			ArrayList broken = new ArrayList();
			foreach (ValidationRule rule in _validationRules)
			{
				if (!rule.Evaluate(context))
				{
					broken.Add(rule);
				}
			}
			foreach (RuleSet child in _ruleSets)
			{
				broken.AddRange(child.Validate(context));
			}
			return broken;
		}

		/// <summary>
		/// Finds the rule or rule set with the given name here or in the child sets.
		/// </summary>
		internal object Find(string name)
		{
			foreach (ValidationRule rule in _validationRules)
			{
				if (rule.Name == name)
				{
					return rule;
				}
			}
			foreach (RuleSet child in _ruleSets)
			{
				object found = child.Name == name ? child : child.Find(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
