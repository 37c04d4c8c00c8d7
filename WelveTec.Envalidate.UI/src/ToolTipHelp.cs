/*
 * Indexes the tooltip text table: ConditionUI casts a member to int to read UIData.ToolTips, so
 * the member order must match that table's entries.
 */
namespace WelveTec.Envalidate.UI
{
    /// <summary>
    /// Maps to Tooltip data member.
    /// </summary>
    public enum ToolTipHelp 
    {
            Literal,
            DataValue,
            PropertyValue,
            FunctionValue,
            FunctionParamter,
            ComparisonOperator,
            ComparisonValue,
            ArithmeticOperator,
            ArithmeticValue,
            /// <summary>
            /// Used for the tooltip on the operator box between two conditions.
            /// </summary>
            BinaryLogicOperator,
            AggregateFunction,
            AggregateFunctionCollection,
            AggregateFunctionField,
            AggregateFunctionCondition,
            ConditionIterator,
            ConditionIteratorCollection,
            ConditionIteratorEntity,
            ConditionIteratorCondition,
            NestedRule,
            GlobalReference

    }
}
