/*
 * Builds a SQL SELECT statement for one entity table from a tree of filter objects. Each node is
 * dispatched on its runtime type and returns a SQL fragment that its parent wraps. A dotted column
 * path adds LEFT JOINs, found from the relations in the DataSet schema, to a FROM text held in a
 * field shared across the recursion, so the WHERE text must be produced before that FROM text is
 * read. Any-, all- and aggregate nodes become correlated subqueries built from the same relations.
 * Table and column names are then rewritten through the table mappings, and a flag set only while
 * an aggregate is being built adds primary-key pairing to repeated joins.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Data;
using System.Data.Common;

using WelveTec.Envalidate;
using WelveTec.Envalidate.LogicOperators;
using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.AggregateFunctions;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Utilities;

namespace WelveTec.BugPadFormsUI
{
    /// <summary>
    /// Provides an implementation that generates an SQL query that command be performed against the database to select the matching records.
    /// </summary>
    public class SqlQueryBuilder
    {
        /// <summary>
        /// Called by the constructor to initialize the DataSet object that identifies the structure of the database.
        /// </summary>
        private DataSet _schema;

        /// <summary>
        /// Called by the constructor to initialize the object that is used to convert the object names in this query to object names that exist within the database.
        /// </summary>
        private DataTableMappingCollection _tableMappings;

        /// <summary>
        /// Called by the constructor to initialize the object that maps identifiers to the type names of the objects referenced with the query.
        /// </summary>
        private IDictionary _entityTypes;

        /// <summary>
        /// Called by the EvaluateFinal method to hold the FROM clause that is required for the query.
        /// </summary>
        private string _fromClause;

        /// <summary>
        /// Indicates whether the SQL for an aggregate function is currently being generated.
        /// </summary>
        private bool _aggregateFunctionQuery;

        /// <summary>
        /// Called by the GetSql method to hold the value assigned to the MatchDuplicateRows property.
        /// </summary>
        private bool _matchDuplicateRows = true;

        /// <summary>
        /// Initializes a new instance of the SqlQueryBuilder class.
        /// </summary>
        public SqlQueryBuilder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SqlQueryBuilder class.
        /// </summary>
        /// <param name="schema">The DataSet instance that defines the schema (structure) of the database to be queried.</param>
        public SqlQueryBuilder(DataSet schema)
            : this(schema, new DataTableMappingCollection())
        {
        }

        /// <summary>
        /// Initializes a new instance of the SqlQueryBuilder class.
        /// </summary>
        /// <param name="schema">The DataSet instance that defines the schema (structure) of the database to be queried.</param>
        /// <param name="tableMappings">A DataTableMappingCollection that maps names of tables that are refrerenced in queries to names of columns in the database.</param>
        public SqlQueryBuilder(DataSet schema, DataTableMappingCollection tableMappings)
            : this(schema, tableMappings, new Hashtable())
        {
        }

        /// <summary>
        /// Initializes a new instance of the SqlQueryBuilder class.
        /// </summary>
        /// <param name="schema">The DataSet instance that defines the schema (structure) of the database to be queried.</param>
        /// <param name="tableMappings">A DataTableMappingCollection that maps names of tables that are refrerenced in queries to names of columns in the database.</param>
        /// <param name="entityTypes">A IDictionary that maps names of objects that are referenced in the query to their .NET type which represents their type within the application.</param>
        public SqlQueryBuilder(DataSet schema, DataTableMappingCollection tableMappings, IDictionary entityTypes)
        {
            // The three collections are kept by reference, not copied, so changes the caller later
            // makes to its mapping collection or entity-type map affect queries built afterwards.
            _schema = schema;
            _tableMappings = tableMappings;
            _entityTypes = entityTypes;
        }

        /// <summary>
        /// Gets a DataTableMappingCollection that maps names of tables that are refrerenced in queries to names of columns in the database.
        /// </summary>
        public DataTableMappingCollection TableMappings
        {
            // Returns the same collection instance held since construction, so callers can add
            // table and column mappings to it before calling GetSql; ApplyMappings reads it on
            // every query.
            get { return _tableMappings; }
        }

        /// <summary>
        /// Gets or sets the DataSet instance that defines the schema (structure) of the database to be queried.
        /// </summary>
        public DataSet Schema
        {
            get { return _schema; }
            // Replacing the schema changes the relations used for joins, iterator subqueries and
            // aggregates, and the primary keys used for repeated joins, in every query built
            // afterwards.
            set { _schema = value; }
        }

        /// <summary>
        /// Gets a IDictionary class that maps names of objects that are referenced in the query to their .NET type which represents their type within the application.
        /// </summary>
        public IDictionary EntityTypes
        {
            // An entity whose entry is the BuiltInValues type makes matching data values evaluate
            // to literals instead of column references; see GetSql(DataValue).
            get { return _entityTypes; }
        }

        /// <summary>
        /// Gets or sets the bool value that indicates whether to match duplicate rows. The default is true.
        /// </summary>
        public bool MatchDuplicateRows
        {
            get { return _matchDuplicateRows; }
            // Only read while an aggregate subquery is being built; when true, a table joined a
            // second time also gets its primary-key columns paired against another reference to
            // the same table.
            set { _matchDuplicateRows = value; }
        }

        /// <summary>
        /// Gets the SQL query that can execute against a database to select all objects that match the conditions.
        /// </summary>
        /// <param name="entityName">The name of the table that contains the entities in this query.</param>
        /// <param name="condition">An ICondition object that specifies the conditions the records in the query must match; or null to match all of the records.</param>
        /// <returns>The SQL query.</returns>
        public virtual string GetSql(string entityName, ICondition condition)
        {
            // The select list takes every column of the entity table and nothing from joined
            // tables; for entity Bugs this gives "SELECT Bugs.* ".
            string selectClause = "SELECT " + entityName + ".* ";
            // Resets the shared FROM text for this query; converting data values inside the
            // condition appends LEFT JOINs to it, so it must be set before the condition is
            // converted.
            _fromClause = " FROM " + entityName + " ";
            
            string sqlStr = string.Empty;
            // A null condition skips conversion entirely, and an empty condition text also omits
            // the WHERE keyword, so every row of the entity table is selected in both cases.
            if(condition != null)
            {
                sqlStr = GetSql(condition);
            }

            string whereClause = String.Empty;
            if(sqlStr.Length > 0)
            {
                // The whole condition is wrapped once more in parentheses so all of its top-level
                // operators stay inside the WHERE expression.
                whereClause = " WHERE (" + sqlStr + ")";
            }

            // _fromClause is read only now, after the condition was converted, so it includes
            // every join added along the way; a Bugs query filtering on Project.Name gives SELECT
            // Bugs.* FROM Bugs LEFT JOIN Project ON ... WHERE (...).
            string sql = selectClause + _fromClause + whereClause;
            // Mapping runs once on the finished text, so every dotted table.column token produced
            // anywhere, subqueries included, is renamed in a single pass.
            sql = ApplyMappings(sql);
            return sql;
        }

        /// <summary>
        /// Gets the SQL for a value.
        /// </summary>
        /// <param name="value">An object that implements the IValue interface that represents the value to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this value.</returns>
        protected virtual string GetSql(object value)
        {
            // Determine which data value type the value is, and call GetSql appropriately

            if (value == null)
            {
                // Null has no runtime type to dispatch on, so it is rejected rather than rendered;
                // a null top-level condition is handled earlier by the caller, which selects all
                // rows.
                throw new ArgumentNullException("value");
            }

            // Checks run in a fixed order and the first matching type wins, so a node that matches
            // more than one of these types is rendered by the earlier overload. Each typed
            // overload converts its own operands by calling GetSql again.
            LogicAnd andCondition = value as LogicAnd;
            if (andCondition != null)
            {
                return GetSql(andCondition);
            }

            LogicOr orCondition = value as LogicOr;
            if(orCondition != null)
            {
                return GetSql(orCondition);
            }

            ConditionIteratorBase conditionIterator = value as ConditionIteratorBase;
            if (conditionIterator != null)
            {
                return GetSql(conditionIterator);
            }

            LogicNot notCondition = value as LogicNot;
            if(notCondition != null)
            {
                return GetSql(notCondition);
            }

            BinaryArithmeticOperatorBase arithmeticOperator = value as BinaryArithmeticOperatorBase;
            if (arithmeticOperator != null)
            {
                return GetSql(arithmeticOperator);
            }

            AggregateFunction function = value as AggregateFunction;
            if (function != null)
            {
                return GetSql(function);
            }

            // Literals and data values are the leaves of the tree: they yield formatted values or
            // table.column references, possibly adding joins.
            Literal literal = value as Literal;
            if (literal != null)
            {
                return GetSql(literal);
            }

            DataValue dataValue = value as DataValue;
            if (dataValue != null)
            {
                return GetSql(dataValue);
            }

            ComparisonBase comparison = value as ComparisonBase;
            if (comparison != null)
            {
                return GetSql(comparison);
            }

            // Any other node type fails here, naming its runtime type in the message.
            throw new ArgumentException("SQL query cannot be generated for a " + value.GetType().Name + ".");
        }

        /// <summary>
        /// Gets the SQL for a condition.
        /// </summary>
        /// <param name="value">An ICondition object that represents the condition to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this condition.</returns>
        public virtual string GetSql(ICondition condition)
        {
            // Casting to object forces the runtime-type dispatch; without the cast, overload
            // resolution would pick this same method and recurse without end.
            return GetSql((object)condition);
        }

        /// <summary>
        /// Gets the SQL for a value.
        /// </summary>
        /// <param name="value">An IValue object that represents the value to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this value.</returns>
        protected virtual string GetSql(IValue value)
        {
            // Same cast as the ICondition overload, for the same reason: it sends the value
            // through the runtime-type dispatch.
            return GetSql((object)value);
        }

        /// <summary>
        /// Gets the SQL for an and condition.
        /// </summary>
        /// <param name="value">An LogicAnd object that represents the condition to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this condition.</returns>
        protected virtual string GetSql(LogicAnd andCondition)
        {
            // The left operand gets its own parentheses and the pair is wrapped again, so A and B
            // becomes " ((A) AND B) "; the padding spaces keep tokens apart for the space-based
            // split in ApplyMappings.
            return " ((" + GetSql(andCondition.LeftValue) + ") AND " + GetSql(andCondition.RightValue) + ") ";
        }

        /// <summary>
        /// Gets the SQL for an or condition.
        /// </summary>
        /// <param name="value">An LogicOr object that represents the condition to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this condition.</returns>
        protected virtual string GetSql(LogicOr orCondition)
        {
            // Built the same way as AND, so A or B becomes " ((A) OR B) ".
            return " ((" + GetSql(orCondition.LeftValue) + ") OR " + GetSql(orCondition.RightValue) + ") ";
        }

        /// <summary>
        /// Gets the SQL for a not condition.
        /// </summary>
        /// <param name="value">An LogicNot object that represents the condition to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this condition.</returns>
        protected virtual string GetSql(LogicNot notCondition)
        {
            // The operand is parenthesized so that NOT applies to the whole inner expression, even
            // when that is an unparenthesized comparison such as a = b.
            return " NOT (" + GetSql(notCondition.Condition) + ") ";
        }

        /// <summary>
        /// Gets the SQL for a condition iterator.
        /// </summary>
        /// <param name="value">An ConditionIteratorBase object that represents the condition to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this condition.</returns>
        protected virtual string GetSql(ConditionIteratorBase conditionIterator)
        {
            // Convert the data value to its SQL equivalent
            DataValue dataValue = conditionIterator.Collection as DataValue;
            // Only a DataValue collection names the entity and relation path that the subquery
            // needs; any other collection source is rejected.
            if (dataValue == null)
            {
                throw new ArgumentException("SQL cannot be generated for an ConditionIterator without a DataValue collection.");
            }

            // The subquery builds its own FROM text over the collection's table, named below,
            // separate from the outer query's _fromClause.
            StringBuilder fromClause = new StringBuilder(" FROM ");

            // The last path segment is the collection's table, and the segment before it, or the
            // entity itself for a one-segment path, is its parent. For entity Project with path
            // Bugs the pair is Project and Bugs; for path Release.Bugs it is Release and Bugs.
            string[] path = dataValue.Path.Split('.');
            string parentTableName, childTableName;
            childTableName = path[path.Length - 1];
            if (path.Length > 1)
            {
                parentTableName = path[path.Length - 2];
            }
            else
            {
                parentTableName = dataValue.EntityName;
            }

            fromClause.Append(childTableName + " WHERE ");

            // Relations between the parent segment and the collection segment are used in either
            // direction. Each column pair becomes an equality of the child table's column with the
            // parent table's, and the pairs are joined by AND.
            foreach (DataRelation relation in _schema.Relations)
            {
                if ((relation.ChildTable.TableName == parentTableName && relation.ParentTable.TableName == childTableName) || (relation.ParentTable.TableName == parentTableName && relation.ChildTable.TableName == childTableName))
                {
                    for (int i = 0; i < relation.ParentColumns.Length; i++)
                    {
                        if (i > 0)
                        {
                            fromClause.Append(" AND ");
                        }

                        fromClause.Append(relation.ChildTable.TableName);
                        fromClause.Append(".");
                        fromClause.Append(relation.ChildColumns[i].ColumnName);
                        fromClause.Append(" = ");
                        fromClause.Append(relation.ParentTable.TableName);
                        fromClause.Append(".");
                        fromClause.Append(relation.ParentColumns[i].ColumnName);
                    }
                }
            }

            // ALL means no correlated row fails the condition: with condition C this yields SELECT
            // (SELECT COUNT(1) FROM ... WHERE join AND NOT (C) ) = 0. Without a condition it is
            // true only when no related row exists.
            if (conditionIterator is LogicAll)
            {
                // Generate an ALL query
                if (conditionIterator.Condition != null)
                {
                    fromClause.Append(" AND NOT (" + GetSql(conditionIterator.Condition) + ") ");
                }

                return "SELECT (SELECT COUNT(1) " + fromClause.ToString() + ") = 0";
            }
            else if (conditionIterator is LogicAny)
            {
                // Generate an ANY query
                if (conditionIterator.Condition != null)
                {
                    // ANY counts correlated rows that satisfy the condition and tests for more
                    // than zero; without a condition it is true whenever at least one related row
                    // exists.
                    fromClause.Append(" AND (" + GetSql(conditionIterator.Condition) + ") ");
                }

                return "SELECT (SELECT COUNT(1) " + fromClause.ToString() + ") > 0";
            }

            // Iterator subclasses other than LogicAll and LogicAny have no SQL form.
            throw new ArgumentException("Unknown Condition Iterator Type encountered.");
        }

        /// <summary>
        /// Gets the SQL for an arithmetic comparison.
        /// </summary>
        /// <param name="value">An ComparisonBase object that represents the comparison to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this comparison.</returns>
        protected virtual string GetSql(ComparisonBase comparison)
        {
            string compareOp = "";

            // Both operands are converted before the operator is chosen, because the equality case
            // inspects the converted right-hand text.
            string left = GetSql(comparison.LeftValue);
            string right = GetSql(comparison.RightValue);

            if (comparison is Equals)
            {
                // Only the bare NULL produced for a null or DBNull literal matches here. A string
                // literal 'NULL' keeps its quotes and still compares with =, so only a true null
                // turns x = null into x IS NULL.
                if (right.Trim() == "NULL")
                {
                    compareOp = " IS ";
                }
                else
                {
                    compareOp = " = ";
                }
            }
            else if (comparison is GreaterThan)
            {
                compareOp = " > ";
            }
            else if (comparison is GreaterOrEqual)
            {
                compareOp = " >= ";
            }
            else if (comparison is LessThan)
            {
                compareOp = " < ";
            }
            else if (comparison is LessOrEqual)
            {
                compareOp = " <= ";
            }
            else if (comparison is IsLike)
            {
                // The wildcards are translated on the converted right-hand text, so 'Bug*' becomes
                // 'Bug%' and 'A?C' becomes 'A_C'; every occurrence in that text is replaced.
                compareOp = " LIKE ";
                right = right.Replace('*', '%');
                right = right.Replace('?', '_');
            }
            else if (comparison is MatchRegex)
            {
                // Regular-expression matching has no translation here, so such a condition can't
                // be run as SQL.
                throw new ArgumentException("SQL query cannot be generated for a MatchRegex.");
            }

            // The result is "left op right" with no parentheses of its own; grouping comes from
            // the enclosing AND, OR or NOT wrappers.
            return left + compareOp + right;
        }

        /// <summary>
        /// Gets the SQL for an arithmetic operator.
        /// </summary>
        /// <param name="value">An BinaryArithmeticOperatorBase object that represents the operation to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this operation.</returns>
        protected virtual string GetSql(BinaryArithmeticOperatorBase arithmeticOperator)
        {
            string op = "";

            // The operator symbol is chosen from the runtime type, and the operands are then
            // converted recursively.
            if (arithmeticOperator is Add)
            {
                op = "+";
            }
            else if (arithmeticOperator is Subtract)
            {
                op = "-";
            }
            else if (arithmeticOperator is Multiply)
            {
                op = "*";
            }
            else if (arithmeticOperator is Divide)
            {
                op = "/";
            }
            else if (arithmeticOperator is Modulo)
            {
                op = "%";
            }
            else if (arithmeticOperator is Power)
            {
                op = "^";
            }

            // Produces "left op right"; for example, Add of Price on Cars and the literal 10 gives
            // "Cars.Price + 10" when TypeChecker reports the literal's type as numeric.
            return GetSql(arithmeticOperator.LeftValue) + " " + op + " " + GetSql(arithmeticOperator.RightValue);
        }

        /// <summary>
        /// Gets the SQL for an aggregate function.
        /// </summary>
        /// <param name="function">An AggregateFunction object that represents the function to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this function.</returns>
        protected virtual string GetSql(AggregateFunction function)
        {
            string funcStr = "";
            try
            {
                // The flag stays set for the whole conversion so that AddPathToFromClause adds
                // primary-key pairing to repeated tables. The finally block clears it on both
                // return and exception.
                _aggregateFunctionQuery = true;
                PropertyValue pathData = function.Field as PropertyValue;
                DataValue dataValue = function.Collection as DataValue;
                // The collection must be a DataValue so the tables are known. The field must be a
                // PropertyValue whose base is a ContextItem, or the else branch rejects it.
                if (dataValue == null)
                {
                    throw new ArgumentException("SQL cannot be generated for an aggregate function without a DataValue collection.");
                }
                    
                if(pathData != null && pathData.BaseValue is ContextItem)
                {
                    // The outer entity table gets an alias made of its name plus a fixed suffix,
                    // and references to the entity in the subquery's joins are rewritten to that
                    // alias below.
                    string entityAlias = dataValue.EntityName + "_91";
                    // For entity Projects this starts as " FROM Projects AS Projects_91 ". Joins
                    // needed for the collection path and field are appended to this local text,
                    // not to the shared _fromClause.
                    string from = " FROM " + dataValue.EntityName + " AS " + entityAlias + " ";
                    
                    // Convert the path in our data value to its SQL equivalent
                    string path = GetSqlForPath(dataValue.EntityName, dataValue.Path + "." + pathData.Path, ref from);

                    // Same parent/child split as the iterator: the last segment of the collection
                    // path is the child table, and the previous segment, or the entity, is the
                    // parent.
                    string[] dataValuePath = dataValue.Path.Split('.');
                    string parentTableName, childTableName;
                    childTableName = dataValuePath[dataValuePath.Length - 1];
                    if (dataValuePath.Length > 1)
                    {
                        parentTableName = dataValuePath[dataValuePath.Length - 2];
                    }
                    else
                    {
                        parentTableName = dataValue.EntityName;
                    }

                    StringBuilder where = new StringBuilder(" WHERE ");

                    // Unlike the iterator, relations are accepted in both directions. In each case
                    // the parent segment's columns go on the left and the child table's columns on
                    // the right.
                    foreach (DataRelation relation in _schema.Relations)
                    {
                        if (relation.ChildTable.TableName == parentTableName && relation.ParentTable.TableName == childTableName)
                        {
                            for (int i = 0; i < relation.ParentColumns.Length; i++)
                            {
                                if (i > 0)
                                {
                                    where.Append(" AND ");
                                }

                                where.Append(relation.ChildTable.TableName);
                                where.Append(".");
                                where.Append(relation.ChildColumns[i].ColumnName);
                                where.Append(" = ");
                                where.Append(childTableName);
                                where.Append(".");
                                where.Append(relation.ParentColumns[i].ColumnName);
                            }
                        }
                        else if (relation.ChildTable.TableName == childTableName && relation.ParentTable.TableName == parentTableName)
                        {
                            for (int i = 0; i < relation.ParentColumns.Length; i++)
                            {
                                if (i > 0)
                                {
                                    where.Append(" AND ");
                                }

                                where.Append(relation.ParentTable.TableName);
                                where.Append(".");
                                where.Append(relation.ParentColumns[i].ColumnName);
                                where.Append(" = ");
                                where.Append(childTableName);
                                where.Append(".");
                                where.Append(relation.ChildColumns[i].ColumnName);
                            }
                        }
                    }

                    // An optional filter on the collection is ANDed after the relation equalities.
                    if(function.Condition != null)
                    {
                        where.Append(" AND (");
                        where.Append(GetSql(function.Condition));
                        where.Append(") ");
                    }

                    // Maps the aggregate type to its SQL function. First uses "TOP 1 ", so the
                    // select becomes SELECT TOP 1 (Bugs.Hours), while Last has no SQL form and is
                    // rejected.
                    string funcName = "";
                    if (function is Sum)
                    {
                        funcName = "SUM";
                    }
                    else if (function is Count)
                    {
                        funcName = "COUNT";
                    }
                    else if (function is Average)
                    {
                        funcName = "AVG";
                    }
                    else if (function is Maximum)
                    {
                        funcName = "MAX";
                    }
                    else if (function is Minimum)
                    {
                        funcName = "MIN";
                    }
                    else if (function is StandardDeviation)
                    {
                        funcName = "STDEV";
                    }
                    else if (function is Variance)
                    {
                        funcName = "VAR";
                    }
                    else if (function is First)
                    {
                        funcName = "TOP 1 ";
                    }
                    else if (function is Last)
                    {
                        throw new ArgumentException("SQL cannot be generated for the 'Last' aggregate function.");
                    }

                    // Every occurrence of the entity name preceded by a space, standing alone or
                    // before a dot, is rewritten to the alias in the FROM text, so the joins start
                    // at the aliased copy. The WHERE text keeps the entity's own name, which refers
                    // to the outer query's row and so ties the subquery to it.
                    from = from.Replace(" " + dataValue.EntityName + " ", " " + entityAlias + " ");
                    from = from.Replace(" " + dataValue.EntityName + ".", " " + entityAlias + ".");
                    // The replacement above also renamed the table itself, turning "Projects AS
                    // Projects_91" into "Projects_91 AS Projects_91"; this line turns it back so
                    // the alias still refers to the real table.
                    from = from.Replace(" " + entityAlias + " AS ", " " + dataValue.EntityName + " AS ");
                    
                    // Traced for Sum over entity Projects, path Bugs and field Hours: " (SELECT
                    // SUM(Bugs.Hours)  FROM Projects AS Projects_91 LEFT JOIN Bugs ON
                    // Projects_91.ProjectID = Bugs.ProjectID WHERE Projects.ProjectID =
                    // Bugs.ProjectID) ", with the columns taken from the schema relation.
                    funcStr = " (SELECT " + funcName + "(" + path + ") " + from + where.ToString() + ") ";

                    return funcStr;
                }
                else
                {
                    throw new ArgumentException("Unable to generate SQL for Aggregate function.");
                }
            }
            finally
            {
                // Cleared in finally so that an aggregate that throws doesn't leave later joins in
                // the outer query generating primary-key pairing.
                _aggregateFunctionQuery = false;
            }
        }

        /// <summary>
        /// Gets the SQL for a data value.
        /// </summary>
        /// <param name="value">An DataValue object that represents the data value to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this data value.</returns>
        protected virtual string GetSql(DataValue dataValue)
        {
            // Entities that aren't built-ins are converted as column paths, and any joins they
            // need are appended to the shared _fromClause that GetSql(string, ICondition) reads
            // afterwards.
            string entityName = dataValue.EntityName;
            string path = dataValue.Path;

            // An entity registered as BuiltInValues isn't a table: the value is evaluated at once,
            // in a context built only from the entity-type map, and is emitted as a literal, so it
            // needs no join.
            if (_entityTypes.Contains(entityName))
            {
                Type type = (Type)_entityTypes[entityName];
                if (type == typeof(BuiltInValues))
                {
                    // retrieve the builtin
                    object value = dataValue.Evaluate(new Context(null, null, _entityTypes));
                    return GetSqlForLiteral(value);
                }
            }

            // Convert the path in our data value to its SQL equivalent
            return GetSqlForPath(entityName, path, ref _fromClause);
        }

        /// <summary>
        /// Gets the SQL for the specified path.
        /// </summary>
        /// <param name="entityName">The entity at the start of the path.</param>
        /// <param name="path">The partial path to convert to an SQL expression (example: Color.Name).</param>
        /// <param name="fromClause">The From clause that is used to query the database; this can be modified to reference additional tables that are needed to evaluate the path (example: " FROM Cars LEFT JOIN Colors ON Colors.ColorID = Cars.ColorID ").</param>
        /// <returns>An SQL expression that matches this path.</returns>
        private string GetSqlForPath(string entityName, string path, ref string fromClause)
        {
            // Segments before the last are related tables, and the last is the column. With entity
            // Cars, Price gives Cars.Price with no join, Color.Name joins Color and gives
            // Color.Name, and Model.Maker.Name joins Model from Cars, then Maker from Model, and
            // gives Maker.Name.
            string[] entitySet = path.Split('.');

            // Determine if this path refers to a simple column name
            if (entitySet.Length == 1)
            {
                return entityName + "." + path;
            }

            string tableName = entitySet[entitySet.Length - 2];

            // First see if this is just a link to a child entity from a parent
            tableName = AddPathToFromClause(entityName, entitySet[0], ref fromClause);

            // We need to create the left outer joins to all of the appropriate tables first
            for (int index = 0; index < entitySet.Length - 2; index++)//get the name of last table
            {
                // Each hop joins one segment to the next. The returned name, which may be an alias
                // such as Maker1 when Maker is already in the FROM text, qualifies the final
                // column.
                tableName = AddPathToFromClause(entitySet[index], entitySet[index + 1], ref fromClause); //get the all the tables
            }

            // Now return the SQL for the referenced column
            return tableName + "." + entitySet[entitySet.Length - 1];
        }

        /// <summary>
        /// Called by the GetSqlForPath method to add an additional table to the FROM clause, possibly using a left outer join.
        /// </summary>
        /// <param name="fromEntity">The name of the entity containing a child entity to reference int he query.</param>
        /// <param name="toEntity">The name of the entity that is the child of the from entity.</param>
        /// <param name="fromClause">On entry, the from clause to the modified; on exit, a from clause that has been modified to reference the additional entity.</param>
        /// <returns>The SQL expression that references the table to which the query was added.</returns>
        private string AddPathToFromClause(string fromEntity, string toEntity, ref string fromClause)
        {
            string uniqueToEntity = toEntity;
            string joinEntity = toEntity;
            string additionalClause = "";

            // A table already present after FROM or LEFT JOIN is joined again under a numbered
            // alias: the first name in the series toEntity1, toEntity2 and so on whose text
            // appears nowhere in the FROM clause. A table already joined under its own name from
            // the same fromEntity gets no alias, so the same join text is found below and reused.
            if ((fromClause.IndexOf("LEFT JOIN " + toEntity) >= 0 || fromClause.IndexOf("FROM " + toEntity) >= 0) && fromClause.IndexOf("LEFT JOIN " + toEntity + " ON " + fromEntity + ".") < 0)
            {
                uniqueToEntity = toEntity + "1";
                int uniqueValue = 2;

                while (fromClause.IndexOf(uniqueToEntity) >= 0)
                {
                    uniqueToEntity = toEntity + uniqueValue;
                    uniqueValue += 1;
                }

                // The join then reads, for example, "LEFT JOIN Cars AS Cars1 ", and both the ON
                // clause and the returned name use the alias.
                joinEntity = joinEntity + " AS " + uniqueToEntity + " ";

                // This applies only inside an aggregate subquery with MatchDuplicateRows on. For
                // the first repeat of Cars with key column Id it appends " AND Cars.Id = Cars1.Id
                // ". A table missing from the schema, or one without a primary key, adds nothing.
                if (_matchDuplicateRows && _aggregateFunctionQuery)
                {
                    DataTable table = null;

                    // Match Duplicate Rows causes additional clauses to be generated that assist in the front-to-back pairing of the database records
                    // involved in an aggregate function query. SQL generally calls this a 'self-join' since records from the same table are referenced more than
                    // once in the FROM clause.

                    foreach (DataTable tbl in _schema.Tables)
                    {
                        // The loop doesn't stop at a match, so the last schema table with this
                        // name is the one used.
                        if (tbl.TableName == toEntity)
                        {
                            table = tbl;
                        }
                    }

                    string previousToEntity = toEntity;
                    if(uniqueValue > 2)
                    {
                        previousToEntity = toEntity + (uniqueValue - 2).ToString();
                    }

                    if (table != null)
                    {
                        foreach (DataColumn column in table.PrimaryKey)
                        {
                            additionalClause += " AND " + previousToEntity + "." + column.ColumnName + " = " + uniqueToEntity + "." + column.ColumnName + " ";
                        }
                    }
                }
            }

            // The ON condition comes from schema relations in either direction. The fromEntity
            // side keeps its plain table name while the joined side uses uniqueToEntity, and the
            // columns of a multi-column relation are combined with AND.
            StringBuilder clause = new StringBuilder(" LEFT JOIN " + joinEntity + " ON ");

            foreach (DataRelation relation in _schema.Relations)
            {
                if (relation.ChildTable.TableName == fromEntity && relation.ParentTable.TableName == toEntity)
                {
                    for (int i = 0; i < relation.ParentColumns.Length; i++)
                    {
                        if (i > 0)
                        {
                            clause.Append(" AND ");
                        }

                        clause.Append(relation.ChildTable.TableName);
                        clause.Append(".");
                        clause.Append(relation.ChildColumns[i].ColumnName);
                        clause.Append(" = ");
                        clause.Append(uniqueToEntity);
                        clause.Append(".");
                        clause.Append(relation.ParentColumns[i].ColumnName);
                    }
                }
                else if (relation.ChildTable.TableName == toEntity && relation.ParentTable.TableName == fromEntity)
                {
                    for (int i = 0; i < relation.ParentColumns.Length; i++)
                    {
                        if (i > 0)
                        {
                            clause.Append(" AND ");
                        }

                        clause.Append(relation.ParentTable.TableName);
                        clause.Append(".");
                        clause.Append(relation.ParentColumns[i].ColumnName);
                        clause.Append(" = ");
                        clause.Append(uniqueToEntity);
                        clause.Append(".");
                        clause.Append(relation.ChildColumns[i].ColumnName);
                    }
                }
            }

            string joinClause = clause.ToString();

            // The join is appended only if identical text isn't already in the FROM clause; the
            // duplicate-row pairing is appended or skipped together with it.
            if (fromClause.IndexOf(joinClause) < 0)
            {
                fromClause = fromClause + " " + joinClause + additionalClause;
            }

            // Callers use this name, plain or aliased, to qualify the next hop or the final
            // column.
            return uniqueToEntity;
        }

        /// <summary>
        /// Gets the SQL for a literal.
        /// </summary>
        /// <param name="value">An Literal object that represents the literal to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this literal.</returns>
        protected virtual string GetSql(Literal literal)
        {
            object literalValue = literal.Value;

            // Literals and evaluated built-in values share this formatting.
            return GetSqlForLiteral(literalValue);
        }

        /// <summary>
        /// Gets the SQL for the specified value.
        /// </summary>
        /// <param name="value">The value for which to get the SQL expression.</param>
        /// <returns>An SQL expression that matches this value.</returns>
        protected virtual string GetSqlForLiteral(object value)
        {
            string literalValue = "";

            // Format the value into an SQL-friendly format for this value's type

            if (value == null || DBNull.Value.Equals(value))
            {
                // Both null and DBNull render as a bare NULL, which the Equals comparison turns
                // into IS NULL.
                return "NULL";
            }

            // DateTime values are special in that they need to be formatted differently.

            if (value is DateTime)
            {
                // Dates use a fixed invariant pattern down to milliseconds, so the text doesn't
                // depend on the current culture's date format.
                literalValue = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            }
            else
            {
                // The invariant culture keeps the decimal separator as a dot on every machine, so
                // 1.5 stays 1.5 rather than 1,5.
                literalValue = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            // Surround non-numeric values in single quotes.

            if (TypeChecker.TypeIsNumeric(value.GetType()))
            {
                // Types that TypeChecker reports as numeric are emitted without quotes, so 42
                // stays 42.
                return literalValue;
            }

            // Everything else is single-quoted with embedded quotes doubled, so it's becomes
            // 'it''s' and the quote can't end the string early.
            return ("'" + literalValue.Replace("'", "''")) + "'";

        }

        /// <summary>
        /// Gets the SQL for a property value.
        /// </summary>
        /// <param name="value">A PropertyValue object that represents the property value to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this property value.</returns>
        protected virtual string GetSql(PropertyValue propertyValue)
        {
            // This base version always throws for property values; as a virtual method it can be
            // overridden.
            throw new ArgumentException("SQL query cannot be generated for a PropertyValue.");
        }

        /// <summary>
        /// Gets the SQL for a function value.
        /// </summary>
        /// <param name="value">A FunctionValue object that represents the function value to convert to an SQL expression.</param>
        /// <returns>An SQL expression that matches this function value.</returns>
        protected virtual string GetSql(FunctionValue functionValue)
        {
            throw new ArgumentException("SQL query cannot be generated for a FunctionValue.");
        }

        /// <summary>
        /// Called by the GetSql to convert database names and fields using the DataSetTables defined by the TableMappings property.
        /// </summary>
        /// <param name="sql">The SQL expression to check.</param>
        /// <returns>The SQL expression containing the mapped table names.</returns>
        private string ApplyMappings(string sql)
        {
            string newSql = sql;

            // With no mapping collection the SQL is returned unchanged, without the trailing space
            // that the rebuild below adds.
            if (_tableMappings != null)
            {
                // Tokens are separated at single spaces, which is why the builders pad their
                // fragments with spaces; a run of spaces yields empty tokens that are written back
                // unchanged.
                string[] terms = sql.Split(' ');

                for (int i = 0; i < terms.Length; i++)
                {
                    string term = terms[i];

                    // Only tokens containing a dot, and the tables named after FROM or JOIN, are
                    // candidates. The first two segments of a dotted token are taken as table and
                    // column; parentheses or a function name before the table, as in "(Cars.Price"
                    // or "SUM(Cars.Price)", and closing parentheses after the column are kept aside.
                    string[] path = term.Split('.');

                    if (path.Length > 1)
                    {
                        string opening = path[0].Substring(0, path[0].LastIndexOf('(') + 1);
                        string tableName = path[0].Substring(opening.Length);
                        string fieldName = path[1].TrimEnd(')');
                        string closing = path[1].Substring(fieldName.Length);

                        foreach (DataTableMapping mapping in _tableMappings)
                        {
                            // The first mapping whose DataSetTable equals the token's table
                            // renames the table to SourceTable, and a matching column mapping
                            // renames the column. With Cars mapped to tblCars and Price to
                            // price_amt, Cars.Price becomes tblCars.price_amt and Cars.* becomes
                            // tblCars.*.
                            if (mapping.DataSetTable == tableName)
                            {
                                tableName = mapping.SourceTable;

                                foreach (DataColumnMapping colMapping in mapping.ColumnMappings)
                                {
                                    if (colMapping.DataSetColumn == fieldName)
                                    {
                                        fieldName = colMapping.SourceColumn;
                                    }
                                }

                                term = opening + tableName + "." + fieldName + closing;
                                terms[i] = term;

                                break;
                            }
                        }
                    }
                    else if (i > 0 && (terms[i - 1] == "FROM" || terms[i - 1] == "JOIN"))
                    {
                        // A table after FROM or JOIN carries no dot and is renamed by the first
                        // mapping for it, so FROM Cars becomes FROM tblCars.
                        foreach (DataTableMapping mapping in _tableMappings)
                        {
                            if (mapping.DataSetTable == term)
                            {
                                terms[i] = mapping.SourceTable;
                                break;
                            }
                        }
                    }
                }

                // Tokens are joined back with one space after each, so the result always ends with
                // a trailing space.
                StringBuilder builder = new StringBuilder();
                foreach(string t in terms)
                {
                    builder.Append(t);
                    builder.Append(' ');
                }
                newSql = builder.ToString();
            }

            return newSql;
        }
    }
}
