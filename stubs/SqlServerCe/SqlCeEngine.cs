// Stands in for System.Data.SqlServerCe.SqlCeEngine of SQL Server Compact: creates, verifies and
// compacts the database file (a SQLite file) named by a compact connection string.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// File-level operations on a compact database.
	/// </summary>
	public sealed class SqlCeEngine
	{
		private string _connectionString;

		/// <summary>
		/// Initializes a new instance for the database the connection string names.
		/// </summary>
		public SqlCeEngine( string connectionString )
		{
			_connectionString = connectionString;
		}

		/// <summary>
		/// Creates the empty database file; fails if the file already exists.
		/// </summary>
		public void CreateDatabase()
		{
			string path = SqlCeConnection.FilePath( _connectionString );
			if ( File.Exists( path ) )
			{
				throw new SqlCeException( "The database file already exists: " + path, null );
			}
			SqlCeConnection.Run( () => Execute( SqlCeConnection.InnerConnectionString( _connectionString, false ), "PRAGMA user_version = 1" ) );
		}

		/// <summary>
		/// Returns whether the database file exists and passes SQLite's integrity check.
		/// </summary>
		public bool Verify()
		{
			if ( !File.Exists( SqlCeConnection.FilePath( _connectionString ) ) )
			{
				return false;
			}
			try
			{
				return "ok".Equals( Execute( SqlCeConnection.InnerConnectionString( _connectionString, true ), "PRAGMA integrity_check" ) );
			}
			catch ( SqliteException )
			{
				return false;
			}
		}

		/// <summary>
		/// Writes a compacted copy of the database to the file the destination connection string
		/// names, which must not exist yet; the source file is kept.
		/// </summary>
		public void Compact( string destinationConnectionString )
		{
			string destination = SqlCeConnection.FilePath( destinationConnectionString );
			if ( File.Exists( destination ) )
			{
				throw new SqlCeException( "The destination database file already exists: " + destination, null );
			}
			SqlCeConnection.Run( () => Execute( SqlCeConnection.InnerConnectionString( _connectionString, true ),
				"VACUUM INTO '" + destination.Replace( "'", "''" ) + "'" ) );
		}

		private static object Execute( string innerConnectionString, string sql )
		{
			using ( SqliteConnection connection = new SqliteConnection( innerConnectionString ) )
			{
				connection.Open();
				using ( SqliteCommand command = connection.CreateCommand() )
				{
					command.CommandText = sql;
					return command.ExecuteScalar();
				}
			}
		}
	}
}
