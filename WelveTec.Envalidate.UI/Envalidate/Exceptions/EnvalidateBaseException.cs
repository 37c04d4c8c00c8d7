using System;
using System.Runtime.Serialization;

namespace WelveTec.Envalidate.Exceptions
{
	/// <summary>
	/// The exception the rule model reports its failures with (unknown entity or member, values that
	/// cannot be combined, ...).
	/// </summary>
	[Serializable]
	public class EnvalidateBaseException : Exception
	{
		/// <summary>
		/// Creates the exception.
		/// </summary>
		public EnvalidateBaseException()
		{
		}

		/// <summary>
		/// Creates the exception with a message.
		/// </summary>
		public EnvalidateBaseException(string message) : base(message)
		{
		}

		/// <summary>
		/// Creates the exception with a message and its cause.
		/// </summary>
		public EnvalidateBaseException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Restores a serialized exception.
		/// </summary>
		protected EnvalidateBaseException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
