// Stands in for System.Data.SqlServerCe.SqlCeCommand of SQL Server Compact: the T-SQL text is
// translated by SqlCeTranslator and run by SQLite, with Guid and DateTime parameters bound in the
// canonical text forms the translator also gives literals.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// A SQL statement (or several, separated by semicolons) run against a compact database.
	/// </summary>
	public sealed class SqlCeCommand : DbCommand
	{
		private SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

		/// <summary>
		/// Initializes a new instance without text or connection.
		/// </summary>
		public SqlCeCommand() : this( null, null, null )
		{
		}

		/// <summary>
		/// Initializes a new instance with its text and connection.
		/// </summary>
		public SqlCeCommand( string commandText, SqlCeConnection connection ) : this( commandText, connection, null )
		{
		}

		/// <summary>
		/// Initializes a new instance with its text, connection and transaction.
		/// </summary>
		public SqlCeCommand( string commandText, SqlCeConnection connection, SqlCeTransaction transaction )
		{
			CommandText = commandText;
			Connection = connection;
			Transaction = transaction;
			CommandType = CommandType.Text;
			UpdatedRowSource = UpdateRowSource.Both;
		}

		/// <summary>
		/// Gets or sets the T-SQL text.
		/// </summary>
		public override string CommandText { get; set; }

		/// <summary>
		/// Gets or sets the timeout in seconds (unused: SQLite waits for locks on its own).
		/// </summary>
		public override int CommandTimeout { get; set; }

		/// <summary>
		/// Gets or sets the command type; only Text is supported.
		/// </summary>
		public override CommandType CommandType { get; set; }

		/// <summary>
		/// Gets or sets whether the command shows in designers.
		/// </summary>
		public override bool DesignTimeVisible { get; set; }

		/// <summary>
		/// Gets or sets how an adapter applies returned values to the updated row.
		/// </summary>
		public override UpdateRowSource UpdatedRowSource { get; set; }

		/// <summary>
		/// Gets or sets the connection.
		/// </summary>
		public new SqlCeConnection Connection { get; set; }

		/// <summary>
		/// Gets or sets the transaction the command runs in.
		/// </summary>
		public new SqlCeTransaction Transaction { get; set; }

		/// <summary>
		/// Gets the parameters.
		/// </summary>
		public new SqlCeParameterCollection Parameters
		{
			get { return _parameters; }
		}

		protected override DbConnection DbConnection
		{
			get { return Connection; }
			set { Connection = (SqlCeConnection) value; }
		}

		protected override DbTransaction DbTransaction
		{
			get { return Transaction; }
			set { Transaction = (SqlCeTransaction) value; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return _parameters; }
		}

		/// <summary>
		/// Does nothing: SQLite cannot cancel a running statement from here.
		/// </summary>
		public override void Cancel()
		{
		}

		/// <summary>
		/// Does nothing: statements are prepared when they run.
		/// </summary>
		public override void Prepare()
		{
		}

		/// <summary>
		/// Creates a parameter.
		/// </summary>
		public new SqlCeParameter CreateParameter()
		{
			return new SqlCeParameter();
		}

		protected override DbParameter CreateDbParameter()
		{
			return CreateParameter();
		}

		/// <summary>
		/// Runs the statements and returns the number of rows they changed.
		/// </summary>
		public override int ExecuteNonQuery()
		{
			SqliteCommand inner = CreateInner();
			return SqlCeConnection.Run( () => inner.ExecuteNonQuery() );
		}

		/// <summary>
		/// Returns the first column of the first row, or null when there is no row.
		/// </summary>
		public override object ExecuteScalar()
		{
			using ( DbDataReader reader = ExecuteReader() )
			{
				return reader.Read() ? reader.GetValue( 0 ) : null;
			}
		}

		protected override DbDataReader ExecuteDbDataReader( CommandBehavior behavior )
		{
			SqliteCommand inner = CreateInner();
			return new SqlCeDataReader( SqlCeConnection.Run( () => inner.ExecuteReader( behavior ) ) );
		}

		/// <summary>
		/// The SQLite command for the translated text on the inner connection and transaction, with
		/// each parameter's value in its stored form.
		/// </summary>
		private SqliteCommand CreateInner()
		{
			if ( Connection == null || Connection.State != ConnectionState.Open )
			{
				throw new InvalidOperationException( "The command needs an open connection." );
			}
			SqliteCommand inner = Connection.Inner.CreateCommand();
			string text = SqlCeTranslator.Translate( CommandText ?? "", BitColumns( inner ) );
			// Script pieces can be blank, which Mono.Data.Sqlite rejects: they run as a query without rows.
			inner.CommandText = text.Length == 0 ? "SELECT NULL WHERE 0" : text;
			if ( Transaction != null )
			{
				inner.Transaction = Transaction.Inner;
			}
			foreach ( SqlCeParameter parameter in _parameters.Items )
			{
				inner.Parameters.Add( new SqliteParameter( parameter.ParameterName, SqlCeFunctions.ToStored( parameter.Value ) ) );
			}
			return inner;
		}

		/// <summary>
		/// The names of the database's bit columns, looked up only when the text holds a 'True' or
		/// 'False' literal that may be compared with one.
		/// </summary>
		private HashSet<string> BitColumns( SqliteCommand inner )
		{
			HashSet<string> names = new HashSet<string>( StringComparer.OrdinalIgnoreCase );
			if ( Regex.IsMatch( CommandText ?? "", "'(True|False)'" ) )
			{
				inner.CommandText = "SELECT p.name FROM sqlite_master m, pragma_table_info( m.name ) p WHERE m.type = 'table' AND p.type LIKE '%bit%'";
				using ( SqliteDataReader reader = SqlCeConnection.Run( () => inner.ExecuteReader() ) )
				{
					while ( reader.Read() )
					{
						names.Add( reader.GetString( 0 ) );
					}
				}
			}
			return names;
		}
	}
}
