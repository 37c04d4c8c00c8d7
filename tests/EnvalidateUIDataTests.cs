using WelveTec.Envalidate.ArithmeticOperators;
using WelveTec.Envalidate.ComparisonOperators;
using WelveTec.Envalidate.UI;
using Xunit;

namespace WelveTec.Tests
{
	public class EnvalidateUIDataTests
	{
		[Fact]
		public void IsOperatorValidFollowsTheValidOperandTypes()
		{
			EnvalidateUIData data = EnvalidateUIData.CreateDefaultUIData();

			Assert.True(data.IsOperatorValid(typeof(MatchRegex), typeof(string), typeof(string)));
			Assert.False(data.IsOperatorValid(typeof(MatchRegex), typeof(int), typeof(string)));
			Assert.False(data.IsOperatorValid(typeof(Multiply), typeof(string), typeof(decimal)));
			// Operators without entries (such as BugPad's IsLike) and unknown operand types pass.
			Assert.True(data.IsOperatorValid(typeof(Equals), typeof(int), typeof(string)));
			Assert.True(data.IsOperatorValid(typeof(Multiply), typeof(object), typeof(decimal)));
		}
	}
}
