using System;

namespace WelveTec.Utilities
{
	/// <summary>
	/// Argument checks.
	/// </summary>
	public sealed class ExceptionHelper
	{
		private ExceptionHelper()
		{
		}

		/// <summary>
		/// Throws an ArgumentNullException naming the parameter when the value is null.
		/// </summary>
		public static void ExceptionIfNull(object value, string parameterName)
		{
			if (value == null)
			{
				throw new ArgumentNullException(parameterName);
			}
		}
	}
}
