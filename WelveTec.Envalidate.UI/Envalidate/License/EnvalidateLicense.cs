using System;
using System.ComponentModel;
using System.IO;

namespace WelveTec.Envalidate.License
{
	/// <summary>
	/// Looks for a licence key (the key saved in the licence context, else a "&lt;assembly&gt;.lic"
	/// file beside the licensed assembly) and checks it. No licence key has been issued for this
	/// build, so none is accepted: the licence returned is then an evaluation licence, which is not valid.
	/// </summary>
	public class EnvalidateLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Creates the provider.
		/// </summary>
		public EnvalidateLicenseProvider()
		{
		}

		/// <summary>
		/// Gets the licence of the type; never null, so the caller can tell the user and go on.
		/// </summary>
		public override System.ComponentModel.License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			string key = FindKey(context, type);
			return new EnvalidateLicense(key, key != null && IsKeyValid(key));
		}

		private static string FindKey(LicenseContext context, Type type)
		{
			string key = context == null ? null : context.GetSavedLicenseKey(type, null);
			if (key == null && type.Assembly.Location.Length > 0)
			{
				string file = Path.Combine(Path.GetDirectoryName(type.Assembly.Location), type.Assembly.GetName().Name + ".lic");
				if (File.Exists(file))
				{
					key = File.ReadAllText(file).Trim();
				}
			}
			return key;
		}

		/// <summary>
		/// No key is valid: none has been issued and none may be made.
		/// </summary>
		private static bool IsKeyValid(string key)
		{
			return false;
		}
	}

	/// <summary>
	/// The licence the provider grants: valid only for an accepted key, otherwise an evaluation licence.
	/// </summary>
	public class EnvalidateLicense : System.ComponentModel.License
	{
		private string _licenseKey;
		private bool _isValid;

		internal EnvalidateLicense(string licenseKey, bool isValid)
		{
			_licenseKey = licenseKey == null ? "" : licenseKey;
			_isValid = isValid;
		}

		/// <summary>
		/// Gets whether the licence key was accepted.
		/// </summary>
		public bool IsValid
		{
			get { return _isValid; }
		}

		/// <summary>
		/// Gets whether the licence has not expired (licences carry no expiry).
		/// </summary>
		public bool IsCurrent
		{
			get { return true; }
		}

		/// <summary>
		/// Gets whether this is an evaluation licence (no accepted key).
		/// </summary>
		public bool IsEvaluationLicense
		{
			get { return !_isValid; }
		}

		/// <summary>
		/// Gets the notice shown for an evaluation licence.
		/// </summary>
		public string EvaluationLicenseText
		{
			get { return IsEvaluationLicense ? "No valid licence key was found. This copy runs as an evaluation version." : ""; }
		}

		/// <summary>
		/// Gets the licence key found ("" when none).
		/// </summary>
		public override string LicenseKey
		{
			get { return _licenseKey; }
		}

		/// <summary>
		/// Releases nothing; the licence holds no resources.
		/// </summary>
		public override void Dispose()
		{
		}
	}
}
