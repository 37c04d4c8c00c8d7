namespace WelveTec.Envalidate.UI
{
	/// <summary>
	/// Indexes into EnvalidateUIData.ToolTips under the names some controls use; the order is
	/// that of <see cref="ToolTipHelp"/>.
	/// </summary>
	internal sealed class ToolTipTypes
	{
		public const int Path = (int)ToolTipHelp.PropertyValue;
		public const int ParameterName = (int)ToolTipHelp.FunctionParamter;

		private ToolTipTypes()
		{
		}
	}

	/// <summary>
	/// Indexes into EnvalidateUIData.ToolTips for texts that prompt a selection.
	/// </summary>
	internal sealed class ToolTipTextIndexes
	{
		public const int SelectGlobalString = (int)ToolTipHelp.GlobalReference;

		private ToolTipTextIndexes()
		{
		}
	}
}
