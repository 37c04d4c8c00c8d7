using System;
using System.Collections;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// The surroundings a rule is evaluated in.
	/// </summary>
	public interface IContext
	{
		/// <summary>
		/// Gets the entities by name: objects, DataRows, or Types (whose static members are read).
		/// </summary>
		IDictionary Entities { get; }

		/// <summary>
		/// Gets the global definitions (GlobalDefinition) by key.
		/// </summary>
		IDictionary Globals { get; }

		/// <summary>
		/// Gets the rule set that nested rules are looked up in; may be null.
		/// </summary>
		RuleSet RuleSet { get; }

		/// <summary>
		/// Gets the items currently iterated by enclosing aggregates, innermost first (index = ContextItem depth).
		/// </summary>
		IList CurrentItems { get; }
	}

	/// <summary>
	/// The default evaluation context.
	/// </summary>
	[Serializable]
	public class Context : IContext
	{
		private IDictionary _entities;
		private IDictionary _globals;
		private RuleSet _ruleSet;
		private IList _currentItems = new ArrayList();

		/// <summary>
		/// Creates a context with no entities.
		/// </summary>
		public Context() : this(null, null, null)
		{
		}

		/// <summary>
		/// Creates a context for a rule set with the given globals and a copy of the given entities.
		/// </summary>
		public Context(RuleSet ruleSet, IDictionary globals, IDictionary entities)
		{
			_ruleSet = ruleSet;
			_globals = globals == null ? new Hashtable() : globals;
			_entities = entities == null ? new Hashtable() : new Hashtable(entities);
		}

		/// <summary>
		/// Gets the entities by name.
		/// </summary>
		public IDictionary Entities
		{
			get { return _entities; }
		}

		/// <summary>
		/// Gets the global definitions by key.
		/// </summary>
		public IDictionary Globals
		{
			get { return _globals; }
		}

		/// <summary>
		/// Gets the rule set that nested rules are looked up in.
		/// </summary>
		public RuleSet RuleSet
		{
			get { return _ruleSet; }
		}

		/// <summary>
		/// Gets the items iterated by enclosing aggregates, innermost first.
		/// </summary>
		public IList CurrentItems
		{
			get { return _currentItems; }
		}
	}
}
