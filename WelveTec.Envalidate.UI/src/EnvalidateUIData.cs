using System;
using System.Collections;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Envalidate.UI.DisplayInfo;
using WelveTec.Envalidate.UI.EntityMenu;

namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// The configuration an editor and all its child controls share: the entities and globals
	/// offered, the operators in the menus, tooltips, hidden commands, display records and the
	/// rule being edited.
	/// </summary>
	public class EnvalidateUIData
	{
		private bool _displayTypeInformation;
		private bool _splitPascalCaseNames;
		private bool _displayFunctions;
		private bool _displayTypeMenu;
		private bool _displayToolTips = true;
		private IDictionary _entityTypes = new Hashtable();
		private IDictionary _entityTypeFullList = new Hashtable();
		private IDictionary _globals = new Hashtable();
		private ArrayList _toolTips = new ArrayList();
		private IList _hiddenCommands = new ArrayList();
		private EnvalidateMenuItemCollection _comparisonOperators = new EnvalidateMenuItemCollection();
		private EnvalidateMenuItemCollection _binaryLogicOperators = new EnvalidateMenuItemCollection();
		private EnvalidateMenuItemCollection _arithmeticOperators = new EnvalidateMenuItemCollection();
		private EnvalidateMenuItemCollection _aggregateFunctions = new EnvalidateMenuItemCollection();
		private EnvalidateMenuItemCollection _iterativeLogicOperators = new EnvalidateMenuItemCollection();
		private IList _validOperandTypes = new ArrayList();
		private IList _displayInfoRecords = new ArrayList();
		private IDictionary _displayInfoCache;
		private IDisplayInfoRecordBuilder _displayInfoRecordBuilder = new DisplayInfoRecordBuilder();
		private IValidationRule _validationRule;
		private RuleSet _ruleSet = new RuleSet();

		/// <summary>
		/// Creates data with empty lists; <see cref="CreateDefaultUIData"/> gives the defaults.
		/// </summary>
		public EnvalidateUIData()
		{
		}

		/// <summary>
		/// Creates data holding the standard operators, tooltips and operand rules.
		/// </summary>
		public static EnvalidateUIData CreateDefaultUIData()
		{
			EnvalidateUIData data = new EnvalidateUIData();

			AddItems(data.ComparisonOperators, new object[] {
				"Equals", "=", typeof(ComparisonOperators.Equals),
				"Greater Than", ">", typeof(GreaterThan),
				"Greater Or Equal", ">=", typeof(GreaterOrEqual),
				"Less Than", "<", typeof(LessThan),
				"Less Or Equal", "<=", typeof(LessOrEqual),
				"Matches Regular Expression", "Matches", typeof(MatchRegex)});
			AddItems(data.BinaryLogicOperators, new object[] {
				"And", "And", typeof(LogicAnd),
				"Or", "Or", typeof(LogicOr)});
			AddItems(data.ArithmeticOperators, new object[] {
				"Add", "+", typeof(Add),
				"Subtract", "-", typeof(Subtract),
				"Multiply", "*", typeof(Multiply),
				"Divide", "/", typeof(Divide),
				"Modulo", "%", typeof(Modulo),
				"Power", "^", typeof(Power)});
			AddItems(data.AggregateFunctions, new object[] {
				"Sum", "Sum", typeof(Sum),
				"Count", "Count", typeof(Count),
				"Average", "Average", typeof(Average),
				"First", "First", typeof(First),
				"Last", "Last", typeof(Last),
				"Maximum", "Maximum", typeof(Maximum),
				"Minimum", "Minimum", typeof(Minimum),
				"Standard Deviation", "StdDev", typeof(StandardDeviation),
				"Variance", "Variance", typeof(Variance)});
			AddItems(data.IterativeLogicOperators, new object[] {
				"All", "All", typeof(LogicAll),
				"Any", "Any", typeof(LogicAny)});

			// A regular expression matches text against text; the other arithmetic operators than
			// Add take no text either. Operators not listed take any operands.
			data._validOperandTypes.Add(new ValidOperandType(typeof(MatchRegex), typeof(string), typeof(string)));
			foreach (Type type in new Type[] { typeof(Subtract), typeof(Multiply), typeof(Divide), typeof(Modulo), typeof(Power) })
			{
				data._validOperandTypes.Add(new ValidOperandType(type, typeof(ValueType), typeof(ValueType)));
			}

			// In the order of ToolTipHelp, whose members index this list.
			data._toolTips.AddRange(new string[] {
				"A value: type it, or right-click to change its kind.",
				"Select a data item.",
				"Select a property of the value.",
				"A function called on the value before it.",
				"A parameter of the function.",
				"Select how the two values are compared.",
				"A value to compare.",
				"Select the arithmetic operation.",
				"A value of the calculation.",
				"Select how the two conditions combine.",
				"Select the aggregate function.",
				"The collection to aggregate.",
				"The value of each item to aggregate.",
				"Only the items that meet this condition are aggregated.",
				"Select whether all or any of the items must meet the condition.",
				"The collection whose items are checked.",
				"The name of each item in the condition.",
				"The condition each item is checked against.",
				"Select the rule whose result is used here.",
				"Select a global value."});
			return data;
		}

		private static void AddItems(EnvalidateMenuItemCollection items, object[] entries)
		{
			for (int i = 0; i < entries.Length; i += 3)
			{
				items.Add(new EnvalidateMenuItem((string)entries[i], (string)entries[i + 1], entries[i + 2]));
			}
		}

		/// <summary>
		/// Gets a new serializer for rules and their parts; the model's assembly is its default.
		/// </summary>
		public static WelveTec.Utilities.XmlSerializer GetSerializer()
		{
			return new WelveTec.Utilities.XmlSerializer();
		}

		#region Display Switches

		/// <summary>
		/// Gets or sets whether menu captions show the type of each item.
		/// </summary>
		public bool DisplayTypeInformation
		{
			get { return _displayTypeInformation; }
			set { _displayTypeInformation = value; }
		}

		/// <summary>
		/// Gets or sets whether member names are shown as separate words ("Due Date").
		/// </summary>
		public bool SplitPascalCaseNames
		{
			get { return _splitPascalCaseNames; }
			set { _splitPascalCaseNames = value; }
		}

		/// <summary>
		/// Gets or sets whether the menus offer the methods of a type.
		/// </summary>
		public bool DisplayFunctions
		{
			get { return _displayFunctions; }
			set { _displayFunctions = value; }
		}

		/// <summary>
		/// Gets or sets whether context menus offer the members of a value's type.
		/// </summary>
		public bool DisplayTypeMenu
		{
			get { return _displayTypeMenu; }
			set { _displayTypeMenu = value; }
		}

		/// <summary>
		/// Gets or sets whether the controls show tooltips; when false every tooltip text is empty.
		/// </summary>
		public bool DisplayToolTips
		{
			get { return _displayToolTips; }
			set { _displayToolTips = value; }
		}

		#endregion

		#region Lists

		/// <summary>
		/// Gets the entities in use: name to Type or DataTable.
		/// </summary>
		public IDictionary EntityTypes
		{
			get { return _entityTypes; }
		}

		/// <summary>
		/// Gets the further entities that can be chosen (under "Other Entities"): name to Type or
		/// DataTable.
		/// </summary>
		public IDictionary EntityTypeFullList
		{
			get { return _entityTypeFullList; }
		}

		/// <summary>
		/// Gets the globals: key to GlobalDefinition.
		/// </summary>
		public IDictionary Globals
		{
			get { return _globals; }
		}

		/// <summary>
		/// Gets the tooltip texts, indexed by <see cref="ToolTipHelp"/>.
		/// </summary>
		public IList ToolTips
		{
			get
			{
				if (_displayToolTips)
				{
					return _toolTips;
				}
				return ArrayList.Repeat("", _toolTips.Count);
			}
		}

		/// <summary>
		/// Gets the texts of the commands that context menus leave out.
		/// </summary>
		public IList HiddenCommands
		{
			get { return _hiddenCommands; }
		}

		/// <summary>
		/// Gets the comparison operators; each item's Data is the operator type.
		/// </summary>
		public EnvalidateMenuItemCollection ComparisonOperators
		{
			get { return _comparisonOperators; }
		}

		/// <summary>
		/// Gets the operators that join two conditions; each item's Data is the operator type.
		/// </summary>
		public EnvalidateMenuItemCollection BinaryLogicOperators
		{
			get { return _binaryLogicOperators; }
		}

		/// <summary>
		/// Gets the arithmetic operators; each item's Data is the operator type.
		/// </summary>
		public EnvalidateMenuItemCollection ArithmeticOperators
		{
			get { return _arithmeticOperators; }
		}

		/// <summary>
		/// Gets the aggregate functions; each item's Data is the function type.
		/// </summary>
		public EnvalidateMenuItemCollection AggregateFunctions
		{
			get { return _aggregateFunctions; }
		}

		/// <summary>
		/// Gets the operators that test a condition over a collection; each item's Data is the
		/// operator type.
		/// </summary>
		public EnvalidateMenuItemCollection IterativeLogicOperators
		{
			get { return _iterativeLogicOperators; }
		}

		/// <summary>
		/// Gets the display records that rename, hide or list members.
		/// </summary>
		public IList DisplayInfoRecords
		{
			get { return _displayInfoRecords; }
		}

		/// <summary>
		/// Gets or sets the cache of display records that DisplayInfoHelper builds; null until
		/// first used.
		/// </summary>
		public IDictionary DisplayInfoCache
		{
			get { return _displayInfoCache; }
			set { _displayInfoCache = value; }
		}

		/// <summary>
		/// Gets or sets what turns display attributes into display records.
		/// </summary>
		public IDisplayInfoRecordBuilder DisplayInfoRecordBuilder
		{
			get { return _displayInfoRecordBuilder; }
			set { _displayInfoRecordBuilder = value; }
		}

		#endregion

		#region Rules

		/// <summary>
		/// Gets or sets the rule being edited, if any.
		/// </summary>
		public IValidationRule ValidationRule
		{
			get { return _validationRule; }
			set { _validationRule = value; }
		}

		/// <summary>
		/// Gets or sets the rule set whose rules nested rules refer to.
		/// </summary>
		public RuleSet RuleSet
		{
			get { return _ruleSet; }
			set { _ruleSet = value; }
		}

		/// <summary>
		/// Tells whether an operator takes operands of the given types. An operator with no
		/// ValidOperandType entry takes any; otherwise one entry must admit both types. An unknown
		/// operand type (null or object) is admitted.
		/// </summary>
		public bool IsOperatorValid(Type operatorType, Type leftType, Type rightType)
		{
			bool listed = false;
			foreach (ValidOperandType valid in _validOperandTypes)
			{
				if (valid.OperatorType == operatorType)
				{
					listed = true;
					if (IsOperandValid(valid.LeftType, leftType) && IsOperandValid(valid.RightType, rightType))
					{
						return true;
					}
				}
			}
			return !listed;
		}

		private static bool IsOperandValid(Type validType, Type type)
		{
			return validType == null || type == null || type == typeof(object) || validType.IsAssignableFrom(type);
		}

		/// <summary>
		/// Creates a context over the entity types and globals, for working out the types of
		/// values.
		/// </summary>
		public IContext CreateContext()
		{
			Hashtable entities = new Hashtable(_entityTypeFullList);
			foreach (DictionaryEntry entry in _entityTypes)
			{
				entities[entry.Key] = entry.Value;
			}
			return new Context(_ruleSet, _globals, entities);
		}

		#endregion
	}
}
