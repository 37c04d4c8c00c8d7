/*
 * Builds a small in-memory DataSet of folders, work items and their history, binds rows, objects
 * and the built-in values type into a Context, and checks what the condition objects compute from
 * them. DataValue paths walk columns, parent and child relations, object members and static
 * members. Comparison, logic and arithmetic operators combine those values. Aggregates, All and
 * Any, and ConditionFilter iterate over child rows or a list, binding each element in turn. Each
 * test calls MakeData afresh, so a change one test makes to a row never reaches another.
 */
using System;
using System.Collections;
using System.Data;
using WelveTec.Envalidate;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.Exceptions;
using WelveTec.Envalidate.LogicOperators;
using Xunit;
using EqualsOp = WelveTec.Envalidate.ComparisonOperators.Equals;

namespace WelveTec.Tests
{
	/// <summary>
	/// Tests that need no editor UI; EnvalidateXmlSerializerTests also evaluates against the rows
	/// that MakeData builds.
	/// </summary>
	public class EnvalidateEvaluationTests
	{
		/// <summary>
		/// Folder (self-related through ParentID) 1-n WorkItem 1-n WorkItemHistory, as in the program's schema.
		/// </summary>
		internal static DataSet MakeData()
		{
			DataSet data = new DataSet();
			DataTable folder = data.Tables.Add("Folder");
			folder.Columns.Add("FolderID", typeof(int));
			folder.Columns.Add("ParentID", typeof(int));
			folder.Columns.Add("FolderName", typeof(string));
			DataTable item = data.Tables.Add("WorkItem");
			item.Columns.Add("WorkItemID", typeof(int));
			item.Columns.Add("FolderID", typeof(int));
			item.Columns.Add("Title", typeof(string));
			item.Columns.Add("Estimate", typeof(decimal));
			DataTable history = data.Tables.Add("WorkItemHistory");
			history.Columns.Add("WorkItemID", typeof(int));
			history.Columns.Add("Hours", typeof(int));
			// FolderFolder makes Folder both the parent and the child table of one relation, so a
			// path can climb Folder.Folder and the child side is named FolderID-Folder.
			data.Relations.Add("FolderFolder", folder.Columns["FolderID"], folder.Columns["ParentID"]);
			data.Relations.Add("FolderWorkItem", folder.Columns["FolderID"], item.Columns["FolderID"]);
			data.Relations.Add("WorkItemWorkItemHistory", item.Columns["WorkItemID"], history.Columns["WorkItemID"]);
			// Root has no parent, so Inbox (ID 2) is the only folder that has one, and it is the
			// folder of the first two work items below.
			folder.Rows.Add(1, DBNull.Value, "Root");
			folder.Rows.Add(2, 1, "Inbox");
			// Item 10 has an estimate and all the history, item 11 repeats its title in other case
			// with no estimate, and item 12 has no folder, which gives the null-path cases.
			item.Rows.Add(10, 2, "Crash on start", 2.5m);
			item.Rows.Add(11, 2, "crash ON START", DBNull.Value);
			item.Rows.Add(12, DBNull.Value, "Typo", 1m);
			// Every history row belongs to item 10, so items 11 and 12 have no children; the hours
			// 1, 2, 4 and 5 give a sum of 12 and a mean of 3 that the aggregate tests rely on.
			foreach (int hours in new int[] { 1, 2, 4, 5 })
			{
				history.Rows.Add(10, hours);
			}
			return data;
		}

		/// <summary>
		/// Builds an unevaluated reference to a dot-separated path that starts at the entity
		/// registered under the given name.
		/// </summary>
		private static DataValue Data(string entity, string path)
		{
			DataValue value = new DataValue();
			value.EntityName = entity;
			value.Path = path;
			return value;
		}

		/// <summary>
		/// Registers a row or object as WorkItem, and the BuiltInValues type itself, whose static
		/// members such as Today and Now are then read by paths.
		/// </summary>
		private static Context ContextFor(object workItem)
		{
			Context context = new Context();
			context.Entities.Add("WorkItem", workItem);
			context.Entities.Add("Built-In Values", typeof(BuiltInValues));
			return context;
		}

		/// <summary>
		/// Has one field and one property, so the path test covers both member kinds.
		/// </summary>
		public class Person
		{
			public string Name = "Ann";
			public int Age { get { return 41; } }
		}

		[Fact]
		public void PathsFollowColumnsRelationsObjectsAndStaticMembers()
		{
			DataSet data = MakeData();
			DataTable folder = data.Tables["Folder"];
			// Rows[0] is item 10, which is in Inbox and has four history rows.
			Context context = ContextFor(data.Tables["WorkItem"].Rows[0]);
			context.Entities.Add("Person", new Person());

			Assert.Equal("Inbox", Data("WorkItem", "Folder.FolderName").Evaluate(context));
			// The second Folder step follows ParentID from Inbox up to Root.
			Assert.Equal("Root", Data("WorkItem", "Folder.Folder.FolderName").Evaluate(context));
			// A child relation yields a DataRow array rather than a single row.
			Assert.Equal(4, ((DataRow[])Data("WorkItem", "WorkItemHistory").Evaluate(context)).Length);
			Assert.Equal(41, Data("Person", "Age").Evaluate(context));
			// PropertyValue reads a further member of what its inner expression yields: "Ann" has
			// Length 3.
			Assert.Equal(3, new PropertyValue(Data("Person", "Name"), "Length").Evaluate(context));
			Assert.Equal(DateTime.Today, Data("Built-In Values", "Today").Evaluate(context));
			context.Entities["Folder"] = folder.Rows[0];
			// Root's only child folder is Inbox, so the child side of the self relation yields one
			// row.
			Assert.Single((DataRow[])Data("Folder", "FolderID-Folder").Evaluate(context));

			// A missing parent row ends the path in null; DBNull columns stay DBNull.
			context.Entities["WorkItem"] = data.Tables["WorkItem"].Rows[2];
			Assert.Null(Data("WorkItem", "Folder.FolderName").Evaluate(context));
			Assert.Equal(DBNull.Value, Data("WorkItem", "FolderID").Evaluate(context));
			// An unknown member is reported as the library's own exception instead of giving null.
			Assert.Throws<EnvalidateBaseException>(() => Data("WorkItem", "NoSuchColumn").Evaluate(context));

			// The member names the editors offer are the ones evaluation understands.
			MemberProvider folderType = new MemberProvider(folder);
			// Only the three relation members are listed here, with the child side of the self
			// relation under its column-prefixed name.
			Assert.Equal(new string[] { "Folder", "FolderID-Folder", "WorkItem" }, new ArrayList(folderType.ChildNames).ToArray());
			Assert.True(folderType.MemberType("WorkItem").IsMultiRowTable);
			// A context that holds a DataTable instead of a row lets GetReturnType infer the
			// path's column type without reading any data.
			Context types = new Context(null, null, new Hashtable());
			types.Entities.Add("WorkItem", data.Tables["WorkItem"]);
			Assert.Equal(typeof(string), Data("WorkItem", "Folder.FolderName").GetReturnType(types).WorkingType);
		}

		[Fact]
		public void ComparisonsTolerateNullsAndMixedTypes()
		{
			DataSet data = MakeData();
			// Rows[1] is item 11: its title is "crash ON START", its Estimate is DBNull, and it
			// has no history.
			Context context = ContextFor(data.Tables["WorkItem"].Rows[1]);
			// The int column value 11 equals the decimal 11, so values are compared across numeric
			// types.
			Assert.True(new EqualsOp(Data("WorkItem", "WorkItemID"), new Literal(11m)).Evaluate(context));
			// Matching the title that differs only in case shows that Equals compares strings
			// without regard to case.
			Assert.True(new EqualsOp(Data("WorkItem", "Title"), new Literal("Crash on start")).Evaluate(context));
			// DBNull in the column counts as equal to a null literal, but not to zero.
			Assert.True(new EqualsOp(Data("WorkItem", "Estimate"), new Literal(null)).Evaluate(context));
			Assert.False(new EqualsOp(Data("WorkItem", "Estimate"), new Literal(0)).Evaluate(context));

			GreaterThan greater = new GreaterThan();
			greater.LeftValue = Data("WorkItem", "WorkItemID");
			greater.RightValue = new Literal(10.5);
			// 11 > 10.5 holds across int and double.
			Assert.True(greater.Evaluate(context));
			greater.LeftValue = Data("WorkItem", "Estimate");
			// A DBNull left side makes the comparison false instead of throwing.
			Assert.False(greater.Evaluate(context));
			LessOrEqual lessOrEqual = new LessOrEqual();
			lessOrEqual.LeftValue = new Literal(DateTime.Today);
			lessOrEqual.RightValue = Data("Built-In Values", "Now");
			// Today is midnight of the current date, so it can't be later than Now.
			Assert.True(lessOrEqual.Evaluate(context));
			MatchRegex regex = new MatchRegex();
			regex.LeftValue = Data("WorkItem", "Title");
			regex.RightValue = new Literal("^crash");
			Assert.True(regex.Evaluate(context));
			regex.RightValue = new Literal("(");
			// An invalid pattern surfaces as EnvalidateBaseException when the regex is evaluated.
			Assert.Throws<EnvalidateBaseException>(() => regex.Evaluate(context));
			// Like takes the pattern's text as it stands, but for its * and ? wildcards.
			data.Tables["WorkItem"].Rows[1]["Title"] = "Port to C++";
			// The context holds the row itself, so the next evaluation sees the title just written
			// into it.
			Assert.True(new WelveTec.BugPadFormsUI.IsLike(Data("WorkItem", "Title"), new Literal("Port to C++")).Evaluate(context));
		}

		[Fact]
		public void LogicAndArithmeticCompute()
		{
			// Item 10 is in Inbox, so both isTen and isInbox hold.
			Context context = ContextFor(MakeData().Tables["WorkItem"].Rows[0]);
			ICondition isTen = new EqualsOp(Data("WorkItem", "WorkItemID"), new Literal(10));
			ICondition isInbox = new EqualsOp(Data("WorkItem", "Folder.FolderName"), new Literal("Inbox"));
			Assert.True(new LogicAnd(isTen, isInbox).Evaluate(context));
			Assert.False(new LogicAnd(isTen, new LogicNot(isInbox)).Evaluate(context));
			Assert.True(new LogicOr(new LogicNot(isTen), isInbox).Evaluate(context));

			// The int ID 10 and the decimal estimate 2.5 add to the decimal 12.5.
			Assert.Equal(12.5m, new Add(Data("WorkItem", "WorkItemID"), Data("WorkItem", "Estimate")).Evaluate(context));
			// When one side is a string, Add concatenates, turning the ID 10 into "10".
			Assert.Equal("#10 Crash on start", new Add(new Add(new Literal("#"), Data("WorkItem", "WorkItemID")), new Add(new Literal(" "), Data("WorkItem", "Title"))).Evaluate(context));
			// Adding a TimeSpan moves the DateTime forward by two days, and Subtract on the two
			// dates gives that span back.
			Assert.Equal(new DateTime(2020, 1, 3), new Add(new Literal(new DateTime(2020, 1, 1)), new Literal(TimeSpan.FromDays(2))).Evaluate(context));
			Subtract subtract = new Subtract();
			subtract.LeftValue = new Literal(new DateTime(2020, 1, 3));
			subtract.RightValue = new Literal(new DateTime(2020, 1, 1));
			Assert.Equal(TimeSpan.FromDays(2), subtract.Evaluate(context));
			// Results come back as decimals even for int operands: 2^3 = 8, 7 mod 3 = 1, and 5 / 2
			// = 2.5 rather than the 2 of integer division.
			Assert.Equal(8m, Binary(new Power(), 2, 3).Evaluate(context));
			Assert.Equal(1m, Binary(new Modulo(), 7, 3).Evaluate(context));
			Assert.Equal(2.5m, Binary(new Divide(), 5, 2).Evaluate(context));
			// A DBNull operand makes the result null.
			Assert.Null(new Add(new Literal(1), new Literal(DBNull.Value)).Evaluate(context));
			// Division by zero is wrapped in EnvalidateBaseException.
			Assert.Throws<EnvalidateBaseException>(() => Binary(new Divide(), 1, 0).Evaluate(context));
		}

		/// <summary>
		/// Sets both operands of op to literals and returns the same instance, so a call can be
		/// evaluated inline.
		/// </summary>
		private static BinaryArithmeticOperatorBase Binary(BinaryArithmeticOperatorBase op, object left, object right)
		{
			op.LeftValue = new Literal(left);
			op.RightValue = new Literal(right);
			return op;
		}

		/// <summary>
		/// Points the function at the current work item's history rows; Field reads Hours from the
		/// iterated row through ContextItem, and Condition, when given, filters the rows.
		/// </summary>
		private static object Aggregate(AggregateFunction function, IContext context, ICondition condition)
		{
			function.Collection = Data("WorkItem", "WorkItemHistory");
			function.Field = new PropertyValue(new ContextItem(), "Hours");
			function.Condition = condition;
			return function.Evaluate(context);
		}

		[Fact]
		public void AggregatesComputeOverChildRowsWithTheirFilter()
		{
			DataSet data = MakeData();
			Context context = ContextFor(data.Tables["WorkItem"].Rows[0]);
			GreaterThan overOne = new GreaterThan();
			overOne.LeftValue = new PropertyValue(new ContextItem(), "Hours");
			overOne.RightValue = new Literal(1);
			// The over-one filter leaves the hours 2, 4 and 5: sum 11, count 3, and 2 as the
			// first.
			Assert.Equal(11m, Aggregate(new Sum(), context, overOne));
			Assert.Equal(3, Aggregate(new Count(), context, overOne));
			// The unfiltered mean is (1 + 2 + 4 + 5) / 4 = 3.
			Assert.Equal(3m, Aggregate(new Average(), context, null));
			// First and Last return the raw int values, while Sum and Average return decimals.
			Assert.Equal(2, Aggregate(new First(), context, overOne));
			Assert.Equal(5, Aggregate(new Last(), context, null));
			Assert.Equal(5, Aggregate(new Maximum(), context, null));
			Assert.Equal(1, Aggregate(new Minimum(), context, null));
			// Deviations from 3 are -2, -1, 1 and 2; their squares total 10, which divided by n -
			// 1 = 3 gives the sample variance, and its square root rounds to 1.8257.
			Assert.Equal(10m / 3m, Aggregate(new Variance(), context, null));
			Assert.Equal(1.8257m, Math.Round((decimal)Aggregate(new StandardDeviation(), context, null), 4));

			// No child rows: SQL semantics (NULL sum, zero count).
			context.Entities["WorkItem"] = data.Tables["WorkItem"].Rows[1];
			Assert.Null(Aggregate(new Sum(), context, null));
			Assert.Equal(0, Aggregate(new Count(), context, null));

			Context types = new Context(null, null, new Hashtable());
			types.Entities.Add("WorkItem", data.Tables["WorkItem"]);
			First first = new First();
			first.Collection = Data("WorkItem", "WorkItemHistory");
			first.Field = new PropertyValue(new ContextItem(), "Hours");
			// Over the table-typed context, First's type is the type of the Hours column, int.
			Assert.Equal(typeof(int), first.GetReturnType(types).WorkingType);
		}

		[Fact]
		public void AllAndAnyIterateTheCollection()
		{
			DataSet data = MakeData();
			Context context = ContextFor(data.Tables["WorkItem"].Rows[0]);
			LogicAll all = new LogicAll();
			all.Collection = Data("WorkItem", "WorkItemHistory");
			// Each history row is bound under this name while Condition runs, which is why the
			// condition reads Data("History", "Hours").
			all.EntityName = "History";
			GreaterThan overOne = new GreaterThan();
			overOne.LeftValue = Data("History", "Hours");
			overOne.RightValue = new Literal(1);
			all.Condition = overOne;
			LogicAny any = new LogicAny();
			any.Collection = all.Collection;
			any.EntityName = "History";
			any.Condition = overOne;
			// Hour 1 fails the over-one test, so All is false, while the hours 2, 4 and 5 make Any
			// true.
			Assert.False(all.Evaluate(context));
			Assert.True(any.Evaluate(context));
			// The per-row entity is removed once the iteration ends.
			Assert.False(context.Entities.Contains("History"));

			// Without rows All holds and Any fails; without a condition they test for rows, as the SQL does.
			context.Entities["WorkItem"] = data.Tables["WorkItem"].Rows[1];
			Assert.True(all.Evaluate(context));
			Assert.False(any.Evaluate(context));
			context.Entities["WorkItem"] = data.Tables["WorkItem"].Rows[0];
			all.Condition = null;
			any.Condition = null;
			Assert.False(all.Evaluate(context));
			Assert.True(any.Evaluate(context));
		}

		[Fact]
		public void ConditionFilterKeepsMatchingItemsAndReportsFailures()
		{
			DataTable items = MakeData().Tables["WorkItem"];
			// The context has no WorkItem entity; the filter binds each list element under the
			// name given as its second argument.
			Context context = new Context();
			context.Entities.Add("Built-In Values", typeof(BuiltInValues));
			ConditionFilter filter = new ConditionFilter(new EqualsOp(Data("WorkItem", "Folder.FolderName"), new Literal("inbox")), "WorkItem");
			ArrayList rows = new ArrayList(items.Rows);
			// Rows 0 and 1 are in Inbox and match "inbox" despite the case; row 2 has no folder,
			// so its path gives null and the row is dropped.
			Assert.Equal(new object[] { items.Rows[0], items.Rows[1] }, new ArrayList(filter.FilterCollection(rows, context)).ToArray());

			ConditionFilter broken = new ConditionFilter(new EqualsOp(Data("WorkItem", "Folder.Nothing"), new Literal(1)), "WorkItem");
			// A bad path in one element's evaluation stops the filter with an exception instead of
			// skipping that element.
			Assert.Throws<EnvalidateBaseException>(() => broken.FilterCollection(rows, context));
			ConditionFilter badText = new ConditionFilter(new GreaterThan(), "WorkItem");
			// An operator that has no operands is reported the same way.
			Assert.Throws<EnvalidateBaseException>(() => badText.FilterCollection(rows, context));
		}
	}
}
