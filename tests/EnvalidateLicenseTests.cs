/*
 * Checks the UI license provider: LicenseManager.Validate yields an evaluation license that isn't
 * valid, and a key file placed beside the test assembly is read but still not accepted.
 */
using System;
using System.ComponentModel;
using System.IO;
using WelveTec.Envalidate.License;
using Xunit;

namespace WelveTec.Tests
{
	public class EnvalidateLicenseTests
	{
		[LicenseProvider(typeof(WelveTec.Envalidate.UI.License.EnvalidateUILicenseProvider))]
		public class Licensed
		{
		}

		[Fact]
		public void LicenceCheckFindsNoValidLicenceEvenWithAKeyFile()
		{
			EnvalidateLicense license = LicenseManager.Validate(typeof(Licensed), new Licensed()) as EnvalidateLicense;
			Assert.False(license.IsValid);
			Assert.True(license.IsEvaluationLicense);
			Assert.NotEqual("", license.EvaluationLicenseText);

			// The file takes the assembly's name with a .lic extension and sits in the assembly's
			// folder; the finally block deletes it so no later run finds it.
			string file = Path.Combine(Path.GetDirectoryName(typeof(Licensed).Assembly.Location), typeof(Licensed).Assembly.GetName().Name + ".lic");
			File.WriteAllText(file, "ANY-KEY-0000");
			try
			{
				license = (EnvalidateLicense)new WelveTec.Envalidate.UI.License.EnvalidateUILicenseProvider().GetLicense(LicenseManager.CurrentContext, typeof(Licensed), null, true);
				Assert.Equal("ANY-KEY-0000", license.LicenseKey);
				Assert.False(license.IsValid);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
