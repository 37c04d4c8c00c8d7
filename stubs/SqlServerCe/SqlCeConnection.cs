// Stands in for System.Data.SqlServerCe.SqlCeConnection of SQL Server Compact: a connection to a
// compact database file, which here is a SQLite file opened through Mono.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// An open connection to a compact database file named by <c>DataSource="path"</c>.
	/// </summary>
	public sealed class SqlCeConnection : DbConnection
	{
		private string _connectionString;

		static SqlCeConnection()
		{
			SqlCeFunctions.Register();
		}

		/// <summary>
		/// Initializes a new instance without a connection string.
		/// </summary>
		public SqlCeConnection() : this( "" )
		{
		}

		/// <summary>
		/// Initializes a new instance for the given connection string.
		/// </summary>
		public SqlCeConnection( string connectionString )
		{
			_connectionString = connectionString;
		}

		internal SqliteConnection Inner { get; private set; }

		/// <summary>
		/// Gets or sets the connection string; the file is named by DataSource or Data Source.
		/// </summary>
		public override string ConnectionString
		{
			get { return _connectionString; }
			set { _connectionString = value; }
		}

		/// <summary>
		/// Gets the full path of the database file.
		/// </summary>
		public override string Database
		{
			get { return FilePath( _connectionString ); }
		}

		/// <summary>
		/// Gets the full path of the database file.
		/// </summary>
		public override string DataSource
		{
			get { return FilePath( _connectionString ); }
		}

		/// <summary>
		/// Gets the version of the SQLite engine doing the work.
		/// </summary>
		public override string ServerVersion
		{
			get { return SqliteConnection.SQLiteVersion; }
		}

		/// <summary>
		/// Gets whether the connection is open.
		/// </summary>
		public override ConnectionState State
		{
			get { return Inner == null ? ConnectionState.Closed : Inner.State; }
		}

		/// <summary>
		/// Opens the existing database file; a missing file is an error, never created here.
		/// </summary>
		public override void Open()
		{
			SqliteConnection inner = new SqliteConnection( InnerConnectionString( _connectionString, true ) );
			Run( () => { inner.Open(); return 0; } );
			Inner = inner;
		}

		/// <summary>
		/// Closes the connection, rolling back a transaction left open.
		/// </summary>
		public override void Close()
		{
			if ( Inner != null )
			{
				Inner.Dispose();
				Inner = null;
			}
		}

		/// <summary>
		/// Not supported: a compact connection names one file.
		/// </summary>
		public override void ChangeDatabase( string databaseName )
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Begins a transaction (ReadCommitted unless given); Serializable takes the write lock at once,
		/// other levels on first write.
		/// </summary>
		protected override DbTransaction BeginDbTransaction( IsolationLevel isolationLevel )
		{
			return new SqlCeTransaction( this, isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel );
		}

		/// <summary>
		/// Creates a command on this connection.
		/// </summary>
		public new SqlCeCommand CreateCommand()
		{
			return new SqlCeCommand( null, this );
		}

		protected override DbCommand CreateDbCommand()
		{
			return CreateCommand();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				Close();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The full path named by a compact connection string: the DataSource (or Data Source) value,
		/// quotes removed, backslashes turned into slashes and |DataDirectory| expanded to the
		/// AppDomain's DataDirectory or else the application's base directory.
		/// </summary>
		internal static string FilePath( string connectionString )
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			object value;
			if ( !builder.TryGetValue( "DataSource", out value ) && !builder.TryGetValue( "Data Source", out value ) )
			{
				throw new ArgumentException( "The connection string names no DataSource." );
			}
			string path = ( (string) value ).Replace( '\\', '/' );
			const string dataDirectory = "|DataDirectory|";
			if ( path.StartsWith( dataDirectory, StringComparison.OrdinalIgnoreCase ) )
			{
				string directory = AppDomain.CurrentDomain.GetData( "DataDirectory" ) as string;
				path = Path.Combine( string.IsNullOrEmpty( directory ) ? AppDomain.CurrentDomain.BaseDirectory : directory,
					path.Substring( dataDirectory.Length ).TrimStart( '/' ) );
			}
			return Path.GetFullPath( path );
		}

		/// <summary>
		/// The Mono.Data.Sqlite connection string for a compact one: Guids are stored as text, and a
		/// missing file fails unless <paramref name="failIfMissing"/> is false.
		/// </summary>
		internal static string InnerConnectionString( string connectionString, bool failIfMissing )
		{
			return string.Format( "Data Source=\"{0}\";FailIfMissing={1};BinaryGUID=False", SqlitePath( FilePath( connectionString ) ), failIfMissing );
		}

		/// <summary>
		/// The path SQLite is given for a file: the file's own path, or, when it holds a comma (which
		/// Mono.Data.Sqlite reads as a semicolon), a symbolic link to it in the temp folder, named by a
		/// hash of the path; SQLite follows the link and opens, creates and journals the file itself.
		/// </summary>
		private static string SqlitePath( string path )
		{
			if ( path.IndexOf( ',' ) < 0 )
			{
				return path;
			}
			string link;
			using ( SHA1 sha = SHA1.Create() )
			{
				link = Path.Combine( Path.GetTempPath(), "SqlCe-" + BitConverter.ToString( sha.ComputeHash( Encoding.UTF8.GetBytes( path ) ) ).Replace( "-", "" ) + ".sdf" );
			}
			symlink( path, link ); // an existing link already names this path
			return link;
		}

		[DllImport( "libc" )]
		private static extern int symlink( string target, string linkPath );

		/// <summary>
		/// Runs one call into SQLite, turning its errors into SqlCeException.
		/// </summary>
		internal static T Run<T>( Func<T> call )
		{
			try
			{
				return call();
			}
			catch ( SqliteException e )
			{
				throw new SqlCeException( e.Message, e );
			}
		}
	}
}
