/*
 * Round-trips condition trees, rule sets and settings objects shaped like the program's through
 * the utilities' XmlSerializer, always reading the text back with a new default serializer. The
 * copies are checked with IsEquivalent and by evaluating them against MakeData's rows. The
 * condition tree also passes through BinaryFormatter, as a clipboard copy would. A Visitor
 * subclass records each node it reaches, and XML naming an unknown type raises XmlException.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using WelveTec.Envalidate;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.LogicOperators;
using Xunit;
using EqualsOp = WelveTec.Envalidate.ComparisonOperators.Equals;
using XmlSerializer = WelveTec.Utilities.XmlSerializer;

namespace WelveTec.Tests
{
	public class EnvalidateXmlSerializerTests
	{
		/// <summary>
		/// Shaped like the program's own persisted objects: an icon with a condition, and settings with
		/// read-only lists and dictionaries, structs, enums and [XmlIgnore] members.
		/// </summary>
		public class Icon
		{
			public int ImageIndex { get; set; }
			public ICondition Condition { get; set; }
		}

		public class Settings
		{
			/// <summary>
			/// Starts out holding Monday, so the round trip shows how a read-only list is refilled
			/// without doubling its initial content.
			/// </summary>
			private ArrayList _columns = new ArrayList(new object[] { DayOfWeek.Monday });
			/// <summary>
			/// Keys are case-insensitive, so a lookup in other case on a copy works only if the
			/// entries went into this instance.
			/// </summary>
			private HybridDictionary _stores = new HybridDictionary(true);
			public Point Location { get; set; }
			public Size Size { get; set; }
			public DateTime LastExport { get; set; }
			public string Name { get; set; }
			public IList Columns { get { return _columns; } }
			public IDictionary Stores { get { return _stores; } }
			[System.Xml.Serialization.XmlIgnore]
			public string Secret { get; set; }
		}

		private static object RoundTrip(XmlSerializer serializer, object graph)
		{
			string xml = serializer.SerializeToString(graph);
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			// With no resolver, the reader fetches no external entities or DTDs while it reads the
			// serialized text.
			reader.XmlResolver = null;
			// The reader is always a default serializer, whichever configured serializer wrote the
			// text.
			return new XmlSerializer().Deserialize(reader);
		}

		private static DataValue Data(string entity, string path)
		{
			DataValue value = new DataValue();
			value.EntityName = entity;
			value.Path = path;
			return value;
		}

		[Fact]
		public void ConditionTreeWithEveryNodeSurvivesTheRoundTrip()
		{
			Sum sum = new Sum();
			sum.Collection = Data("WorkItem", "WorkItemHistory");
			sum.Field = new PropertyValue(new ContextItem(0), "Hours");
			sum.Condition = new ConditionGroup(new LessThan());
			((LessThan)((ConditionGroup)sum.Condition).Condition).LeftValue = new PropertyValue(new ContextItem(), "Hours");
			((LessThan)((ConditionGroup)sum.Condition).Condition).RightValue = new Literal(10);
			FunctionValue substring = new FunctionValue("Substring", Data("WorkItem", "Title"));
			// Creates one parameter for each argument of String.Substring(int, int), each taking
			// that argument's type.
			substring.AutoPopulateParameters(new Context(), typeof(string).GetMethod("Substring", new Type[] { typeof(int), typeof(int) }));
			substring.Parameters[0].Value = new Literal(0);
			substring.Parameters[1].Value = new Literal(5);
			LogicAny any = new LogicAny();
			any.Collection = Data("WorkItem", "WorkItemHistory");
			any.EntityName = "H";
			any.Condition = new GreaterOrEqual();
			((GreaterOrEqual)any.Condition).LeftValue = Data("H", "Hours");
			((GreaterOrEqual)any.Condition).RightValue = new ExpressionGroup(new Add(new Literal(1.5m), new GlobalReference()));
			((GlobalReference)((Add)((ExpressionGroup)((GreaterOrEqual)any.Condition).RightValue).Value).RightValue).GlobalKey = "Threshold";
			MatchRegex regex = new MatchRegex(Data("WorkItem", "Title"), new Literal("^Crash"));
			LessOrEqual past = new LessOrEqual();
			past.LeftValue = new Add(new Literal(new DateTime(2020, 1, 2, 3, 4, 5)), new Literal(TimeSpan.FromHours(1)));
			past.RightValue = Data("Built-In Values", "Now");
			// Brings Or, And, Not, a nested rule, an aggregate, a function call, groups, a global
			// reference, a regex and date arithmetic together in one tree.
			ICondition tree = new LogicOr(
				new LogicAnd(new EqualsOp(substring, new Literal("Crash")), new LogicNot(new NestedRule())),
				new LogicAnd(new GreaterThan(), new LogicAnd(any, new LogicAnd(regex, past))));
			((GreaterThan)((LogicAnd)((LogicOr)tree).RightValue).LeftValue).LeftValue = sum;
			((GreaterThan)((LogicAnd)((LogicOr)tree).RightValue).LeftValue).RightValue = new Literal(10);
			((NestedRule)((LogicNot)((LogicAnd)((LogicOr)tree).LeftValue).RightValue).Condition).RuleName = "Closed";

			// The copy must be a new graph whose content is equivalent to the original's.
			ICondition copy = (ICondition)RoundTrip(new XmlSerializer(), tree);
			Assert.NotSame(tree, copy);
			Assert.True(copy.IsEquivalent(tree));
			MemoryStream clipboard = new MemoryStream();
			new BinaryFormatter().Serialize(clipboard, tree);
			clipboard.Position = 0;
			Assert.True(((ICondition)new BinaryFormatter().Deserialize(clipboard)).IsEquivalent(tree));
			// Parameter types survive the trip: the second Substring argument is still an int.
			Assert.Equal(typeof(int), ((FunctionValue)((EqualsOp)((LogicAnd)((LogicOr)copy).LeftValue).LeftValue).LeftValue).Parameters[1].Type);

			RuleSet rules = new RuleSet("");
			rules.ValidationRules.Add(new ValidationRule("Closed"));
			((ValidationRule)rules.ValidationRules[0]).ValidCondition = new LogicNot(new LogicOr(null, null));
			Hashtable globals = new Hashtable();
			// Threshold 3 makes the Any limit 1.5 + 3 = 4.5, which the 5-hour history row meets.
			globals["Threshold"] = new GlobalDefinition(new Literal(3));
			Hashtable entities = new Hashtable();
			entities["WorkItem"] = EnvalidateEvaluationTests.MakeData().Tables["WorkItem"].Rows[0];
			entities["Built-In Values"] = typeof(BuiltInValues);
			Context context = new Context(rules, globals, entities);
			Assert.True(((LogicOr)copy).LeftValue.Evaluate(context));
			// For item 10 the summed hours are 1 + 2 + 4 + 5 = 12, which is over 10; the title
			// starts with "Crash"; and the fixed past time plus an hour is before Now.
			Assert.True(((LogicOr)copy).RightValue.Evaluate(context));
			((Literal)regex.RightValue).Value = "^Typo";
			// The copy kept its own literal, so changing the original's pattern makes the two
			// differ.
			Assert.False(copy.IsEquivalent(tree));
		}

		[Fact]
		public void RuleSetSurvivesTheRoundTripAndValidates()
		{
			RuleSet rules = new RuleSet("Data rules");
			ValidationRule rule = new ValidationRule("Estimate given");
			rule.ActiveCondition = new EqualsOp(Data("WorkItem", "Folder.FolderName"), new Literal("Inbox"));
			rule.ValidCondition = new LogicNot(new EqualsOp(Data("WorkItem", "Estimate"), new Literal(null)));
			rule.Message = new Add(new Literal("No estimate for "), Data("WorkItem", "Title"));
			RuleSet child = new RuleSet("Nested");
			ValidationRule nested = new ValidationRule("Uses first rule");
			nested.ValidCondition = new NestedRule();
			((NestedRule)nested.ValidCondition).RuleName = "Estimate given";
			child.ValidationRules.Add(nested);
			rules.ValidationRules.Add(rule);
			rules.RuleSets.Add(child);

			RuleSet copy = RuleSet.FromXmlString(rules.ToXml());
			Assert.Equal("Data rules", copy.Name);
			Assert.Equal("Nested", ((RuleSet)copy.RuleSets[0]).Name);
			Assert.True(((ValidationRule)copy.ValidationRules[0]).ValidCondition.IsEquivalent(rule.ValidCondition));

			System.Data.DataTable items = EnvalidateEvaluationTests.MakeData().Tables["WorkItem"];
			copy.Entities["WorkItem"] = items.Rows[0];
			// Item 10 has an estimate, so both the rule and the nested rule that reuses it pass.
			Assert.Empty(copy.Validate());
			copy.Entities["WorkItem"] = items.Rows[1];
			IList broken = copy.Validate();
			// Item 11 has no estimate, so the rule fails and so does the nested rule that names
			// it, giving two broken rules with the outer one first.
			Assert.Equal(2, broken.Count);
			// MessageText evaluates the Message expression, which appends item 11's title.
			Assert.Equal("No estimate for crash ON START", ((ValidationRule)broken[0]).MessageText);
			// Entity bindings are left out of the XML.
			Assert.DoesNotContain("Entities", copy.ToXml());

			// The visitor (behind BrokenRuleDisplay's search for the data paths of a broken rule) reaches every node once.
			NodeCounter counter = new NodeCounter();
			counter.Execute(copy);
			Assert.Equal(16, counter.Nodes.Count);
			// The three DataValues are the Folder.FolderName, Estimate and Title paths.
			Assert.Equal(3, counter.Nodes.FindAll(delegate(object node) { return node is DataValue; }).Count);
		}

		/// <summary>
		/// Records each visited item, then leaves the rest of the handling to the base class.
		/// </summary>
		private class NodeCounter : Visitor
		{
			public System.Collections.Generic.List<object> Nodes = new System.Collections.Generic.List<object>();

			protected override void OnVisit(VisitEventArgs e)
			{
				Nodes.Add(e.VisitedItem);
				base.OnVisit(e);
			}
		}

		[Fact]
		public void ProgramObjectsRoundTripWithTypesFromLoadedAssemblies()
		{
			Icon icon = new Icon();
			icon.ImageIndex = 3;
			icon.Condition = new EqualsOp(Data("WorkItem", "TypeID"), new Literal(Guid.NewGuid()));
			// The icons are wrapped in an ArrayList, and the second icon's null Condition must
			// come back as null.
			IList icons = (IList)RoundTrip(new XmlSerializer(), new ArrayList(new object[] { icon, new Icon() }));
			Assert.Equal(3, ((Icon)icons[0]).ImageIndex);
			Assert.True(((Icon)icons[0]).Condition.IsEquivalent(icon.Condition));
			Assert.Null(((Icon)icons[1]).Condition);

			Settings settings = new Settings();
			settings.Location = new Point(5, 6);
			settings.Size = new Size(700, 500);
			settings.LastExport = new DateTime(2021, 5, 6, 7, 8, 9);
			settings.Name = " spaced ";
			settings.Secret = "kept out";
			settings.Columns.Add(DayOfWeek.Friday);
			settings.Columns.Add(120);
			settings.Stores.Add("server.db", "Data Source=x.sdf");
			string xml = new XmlSerializer(false, typeof(Settings).Assembly.FullName, "WelveTec.Envalidate").SerializeToString(settings);
			// The Secret member marked XmlIgnore is left out of the written text.
			Assert.DoesNotContain("kept out", xml);
			Settings copy = (Settings)RoundTrip(new XmlSerializer(false, typeof(Settings).Assembly.FullName), settings);
			Assert.Equal(new Point(5, 6), copy.Location);
			Assert.Equal(new Size(700, 500), copy.Size);
			Assert.Equal(settings.LastExport, copy.LastExport);
			Assert.Equal(" spaced ", copy.Name);
			// The copy holds exactly the three serialized entries, so the Monday added by the
			// constructor is not doubled.
			Assert.Equal(new object[] { DayOfWeek.Monday, DayOfWeek.Friday, 120 }, new ArrayList(copy.Columns).ToArray());
			// The upper-case lookup finds the entry, so it went into the object's own
			// case-insensitive dictionary.
			Assert.Equal("Data Source=x.sdf", copy.Stores["SERVER.DB"]);

			// A type name that can't be resolved stops deserialization with XmlException.
			Assert.Throws<XmlException>(() => new XmlSerializer().Deserialize(new XmlTextReader(new StringReader("<X type=\"No.Such.Type\" />"))));
		}
	}
}
