using System.Reflection;
using Xunit;

namespace WelveTec.Tests
{
	public class BuildTests
	{
		[Fact]
		public void BothPartsLoad()
		{
			Assert.Equal("WelveTec.Envalidate.UI", Assembly.Load("WelveTec.Envalidate.UI").GetName().Name);
			Assert.Equal("WelveTec.BugPadFormsUI", Assembly.Load("WelveTec.BugPadFormsUI").GetName().Name);
		}
	}
}
