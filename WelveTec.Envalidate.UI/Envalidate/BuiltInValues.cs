using System;

namespace WelveTec.Envalidate
{
	/// <summary>
	/// Values every rule can use, registered as a Type entity ("Built-In Values") so its static members are read.
	/// </summary>
	public sealed class BuiltInValues
	{
		private BuiltInValues()
		{
		}

		/// <summary>
		/// Gets the current date.
		/// </summary>
		public static DateTime Today
		{
			get { return DateTime.Today; }
		}

		/// <summary>
		/// Gets the current date and time.
		/// </summary>
		public static DateTime Now
		{
			get { return DateTime.Now; }
		}

		/// <summary>
		/// Gets the name of the signed-in user.
		/// </summary>
		public static string UserName
		{
			get { return Environment.UserName; }
		}
	}
}
