/*
 * Exception type for failures in the rule editor's user interface; it adds no members to
 * EnvalidateBaseException.
 */
using System;
using System.Runtime.Serialization;
using WelveTec.Envalidate.Exceptions;

namespace WelveTec.Envalidate.UI
{
	[Serializable]
	public class EnvalidateUIException : EnvalidateBaseException
	{
		public EnvalidateUIException() {}
		public EnvalidateUIException(string message) : base(message) {}
		public EnvalidateUIException(string message, Exception innerException) : base(message, innerException) {}
		/// <summary>
		/// The serialization constructor goes with [Serializable] so that the exception can be
		/// rebuilt when it is deserialized.
		/// </summary>
		protected EnvalidateUIException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
