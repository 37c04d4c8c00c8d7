using WelveTec.Envalidate.License;

namespace WelveTec.Envalidate.UI.License
{
	/// <summary>
	/// Summary description for EnvalidateUILicenseProvider.
	/// </summary>
	public class EnvalidateUILicenseProvider : EnvalidateLicenseProvider
	{
		/// <summary>
		/// Adds nothing to the base provider; it exists as a separate type for the UI assembly.
		/// </summary>
		public EnvalidateUILicenseProvider()
			{}
	}
}
