// Stands in for System.Data.SqlServerCe.SqlCeException of SQL Server Compact: every SQLite error of
// this assembly surfaces as this exception.
using System;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// The exception thrown when the compact database engine reports an error.
	/// </summary>
	[Serializable]
	public class SqlCeException : DbException
	{
		/// <summary>
		/// Initializes a new instance with the engine's message and the error it wraps.
		/// </summary>
		public SqlCeException( string message, Exception innerException ) : base( message, innerException )
		{
		}
	}
}
