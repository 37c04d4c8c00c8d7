// Stand-in for Microsoft SQL Server: one catalog (database), kept in a SQLite file through the SQL Server Compact
// stand-in (stubs/SqlServerCe, and so through its T-SQL translation), with the users, roles and role members that
// SQL Server keeps per database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using System.Data.SqlServerCe;

namespace SqlServerStandIn
{
	/// <summary>
	/// The columns, rows and affected-row count of one statement.
	/// </summary>
	internal class Result
	{
		public List<Column> Columns = new List<Column>();
		public List<object[]> Rows = new List<object[]>();
		public int Affected;
	}

	/// <summary>
	/// A catalog opened by one session.
	/// </summary>
	internal class Catalog : IDisposable
	{
		private static readonly string[] FixedRoles = { "public", "db_owner", "db_accessadmin", "db_securityadmin",
			"db_ddladmin", "db_backupoperator", "db_datareader", "db_datawriter", "db_denydatareader", "db_denydatawriter" };

		private readonly DbConnection _connection;
		private DbTransaction _transaction;

		/// <summary>The catalog's name as the client gave it.</summary>
		public readonly string Name;

		private Catalog( string name, string path )
		{
			Name = name;
			_connection = new SqlCeConnection( ConnectionString( path ) );
			_connection.Open();
		}

		private static string ConnectionString( string path )
		{
			return "DataSource=\"" + path + "\"";
		}

		public static string PathOf( string folder, string name )
		{
			return Path.Combine( folder, name.ToLowerInvariant() + ".db" );
		}

		/// <summary>Opens an existing catalog, or returns null.</summary>
		public static Catalog Open( string folder, string name )
		{
			string path = PathOf( folder, name );
			return File.Exists( path ) ? new Catalog( name, path ) : null;
		}

		/// <summary>
		/// Creates the catalog's file with the fixed roles; the creating login becomes its dbo.
		/// </summary>
		public static void Create( string folder, string name, string owner )
		{
			new SqlCeEngine( ConnectionString( PathOf( folder, name ) ) ).CreateDatabase();
			using ( Catalog catalog = Open( folder, name ) )
			{
				catalog.Execute( "CREATE TABLE sysusers (UserName nvarchar(128), LoginName nvarchar(128))", null );
				catalog.Execute( "CREATE TABLE sysroles (RoleName nvarchar(128))", null );
				catalog.Execute( "CREATE TABLE sysmembers (RoleName nvarchar(128), MemberName nvarchar(128))", null );
				catalog.Execute( "INSERT INTO sysusers VALUES ('dbo', @Owner)", Parameters( "@Owner", owner ) );
				foreach ( string role in FixedRoles )
					catalog.AddRole( role );
				catalog.AddMember( "db_owner", "dbo" );
			}
		}

		/// <summary>The names of all catalogs in the data folder.</summary>
		public static List<string> Names( string folder )
		{
			List<string> names = new List<string>();
			foreach ( string file in Directory.GetFiles( folder, "*.db" ) )
				names.Add( Path.GetFileNameWithoutExtension( file ) );
			return names;
		}

		private static Dictionary<string, object> Parameters( string name, object value )
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase );
			parameters[ name ] = value;
			return parameters;
		}

		public bool InTransaction
		{
			get { return _transaction != null; }
		}

		public void Begin( bool serializable )
		{
			_transaction = _connection.BeginTransaction( serializable ? IsolationLevel.Serializable : IsolationLevel.ReadCommitted );
		}

		public void End( bool commit )
		{
			if ( _transaction == null )
				return;
			if ( commit )
				_transaction.Commit();
			else
				_transaction.Rollback();
			_transaction = null;
		}

		/// <summary>
		/// Runs one statement. With schemaOnly a statement that returns rows is run for its columns only and
		/// any other statement is not run.
		/// </summary>
		public Result Execute( string sql, IDictionary<string, object> parameters, bool schemaOnly = false )
		{
			Result result = new Result();
			using ( DbCommand command = _connection.CreateCommand() )
			{
				command.CommandText = sql;
				command.Transaction = _transaction;
				if ( parameters != null )
				{
					foreach ( KeyValuePair<string, object> parameter in parameters )
					{
						if ( !Regex.IsMatch( sql, Regex.Escape( parameter.Key ) + @"\b", RegexOptions.IgnoreCase ) )
							continue;
						command.Parameters.Add( new SqlCeParameter( parameter.Key, parameter.Value ) );
					}
				}
				if ( schemaOnly && !Regex.IsMatch( sql, @"^\s*SELECT\b", RegexOptions.IgnoreCase ) )
					return result;
				using ( DbDataReader reader = command.ExecuteReader( CommandBehavior.KeyInfo ) )
				{
					if ( reader.FieldCount == 0 )
					{
						result.Affected = reader.RecordsAffected;
						return result;
					}
					DataTable schema = reader.GetSchemaTable();
					int visible = 0;
					foreach ( DataRow row in schema.Rows )
						if ( !( row[ "IsHidden" ] is bool ) || !(bool) row[ "IsHidden" ] )
							visible++;
					while ( reader.Read() )
					{
						object[] values = new object[ visible ];
						for ( int i = 0; i < visible; i++ )
							values[ i ] = reader.GetValue( i );
						result.Rows.Add( values );
					}
					for ( int i = 0; i < visible; i++ )
					{
						DataRow row = schema.Rows[ i ];
						Column column = new Column();
						column.Name = reader.GetName( i );
						column.BaseTable = row[ "BaseTableName" ] as string;
						column.BaseColumn = row[ "BaseColumnName" ] as string;
						column.Key = row[ "IsKey" ] is bool && (bool) row[ "IsKey" ];
						column.Nullable = !( row[ "AllowDBNull" ] is bool ) || (bool) row[ "AllowDBNull" ];
						SetType( column, reader.GetDataTypeName( i ), reader.GetFieldType( i ), result.Rows, i );
						result.Columns.Add( column );
					}
				}
			}
			return result;
		}

		/// <summary>
		/// The TDS type of a column: from its declared type, else from its values (an integer expression is int
		/// while its values fit).
		/// </summary>
		public static void SetType( Column column, string declared, Type type, List<object[]> rows, int ordinal )
		{
			Match match = Regex.Match( declared ?? "", @"([a-zA-Z]+)\W*(\d*)" );
			string name = match.Groups[ 1 ].Value.ToLowerInvariant();
			int size = match.Groups[ 2 ].Value.Length > 0 ? int.Parse( match.Groups[ 2 ].Value ) : 0;
			switch ( name )
			{
				case "uniqueidentifier": column.Type = "guid"; return;
				case "int": case "integer": case "smallint": case "tinyint": column.Type = "int"; return;
				case "bigint": column.Type = "bigint"; return;
				case "bit": column.Type = "bit"; return;
				case "datetime": case "date": case "smalldatetime": column.Type = "datetime"; return;
				case "float": case "real": case "double": case "decimal": case "numeric": case "money": column.Type = "float"; return;
				case "nvarchar": case "varchar": case "nchar": case "char":
					column.Type = "nvarchar";
					column.Size = size <= 4000 ? size : 0;
					return;
				case "ntext": case "text": column.Type = "nvarchar"; return;
				case "image": case "varbinary": case "binary": case "blob": column.Type = "varbinary"; return;
			}
			foreach ( object[] row in rows )
				if ( !( row[ ordinal ] is DBNull ) )
				{
					type = row[ ordinal ].GetType();
					if ( type == typeof( long ) && ( (long) row[ ordinal ] > int.MaxValue || (long) row[ ordinal ] < int.MinValue ) )
					{
						column.Type = "bigint";
						return;
					}
				}
			column.Type = type == typeof( double ) ? "float" : type == typeof( string ) ? "nvarchar" : type == typeof( byte[] ) ? "varbinary"
				: type == typeof( DateTime ) ? "datetime" : type == typeof( Guid ) ? "guid" : type == typeof( bool ) ? "bit" : "int";
		}

		#region Users and roles

		public void AddRole( string role )
		{
			Execute( "INSERT INTO sysroles VALUES (@Role)", Parameters( "@Role", role ) );
		}

		public void AddMember( string role, string member )
		{
			Dictionary<string, object> parameters = Parameters( "@Role", role );
			parameters[ "@Member" ] = member;
			Execute( "INSERT INTO sysmembers VALUES (@Role, @Member)", parameters );
		}

		/// <summary>The catalog user a login works as: dbo for the catalog's owner, else a user of the login's name.</summary>
		public string UserOf( string login )
		{
			Result result = Execute( "SELECT UserName FROM sysusers WHERE LoginName = @Login", Parameters( "@Login", login ) );
			return result.Rows.Count > 0 ? (string) result.Rows[ 0 ][ 0 ] : login;
		}

		/// <summary>
		/// True when the catalog has the role (names compare without regard to case).
		/// </summary>
		public bool HasRole( string role )
		{
			return Roles().Exists( r => string.Equals( r, role, StringComparison.OrdinalIgnoreCase ) );
		}

		/// <summary>
		/// IS_MEMBER: 1 when the login's user is in the role directly or through other roles (or the settings
		/// make the login a member), 0 when not, null when there is no such role.
		/// </summary>
		public int? IsMember( string login, string role, IEnumerable<string> settingsRoles )
		{
			if ( !HasRole( role ) )
				return null;
			HashSet<string> held = new HashSet<string>( settingsRoles, StringComparer.OrdinalIgnoreCase ) { UserOf( login ), "public" };
			List<object[]> members = Execute( "SELECT RoleName, MemberName FROM sysmembers", null ).Rows;
			for ( bool added = true; added; )
			{
				added = false;
				foreach ( object[] member in members )
					if ( held.Contains( (string) member[ 1 ] ) && held.Add( (string) member[ 0 ] ) )
						added = true;
			}
			return held.Contains( role ) ? 1 : 0;
		}

		public List<string> Roles()
		{
			List<string> roles = new List<string>();
			foreach ( object[] row in Execute( "SELECT RoleName FROM sysroles", null ).Rows )
				roles.Add( (string) row[ 0 ] );
			return roles;
		}

		/// <summary>
		/// sp_helpuser: a row per user and role; the users are dbo and the logins of the settings.
		/// </summary>
		public Result HelpUser( Settings settings )
		{
			Result result = new Result();
			foreach ( string name in new[] { "UserName", "RoleName", "LoginName", "DefDBName", "DefSchemaName" } )
				result.Columns.Add( new Column { Name = name, Type = "nvarchar", Size = 128 } );
			result.Columns.Add( new Column { Name = "UserID", Type = "int" } );
			result.Columns.Add( new Column { Name = "SID", Type = "varbinary", Size = 85 } );
			List<string[]> users = new List<string[]>();
			foreach ( object[] row in Execute( "SELECT UserName, LoginName FROM sysusers", null ).Rows )
				users.Add( new[] { (string) row[ 0 ], (string) row[ 1 ] } );
			foreach ( string login in settings.Logins.Keys )
				if ( UserOf( login ) == login )
					users.Add( new[] { login, login } );
			List<object[]> members = Execute( "SELECT RoleName, MemberName FROM sysmembers", null ).Rows;
			for ( int i = 0; i < users.Count; i++ )
			{
				List<string> roles = new List<string>();
				foreach ( object[] member in members )
					if ( string.Equals( (string) member[ 1 ], users[ i ][ 0 ], StringComparison.OrdinalIgnoreCase ) )
						roles.Add( (string) member[ 0 ] );
				roles.AddRange( settings.RolesOf( users[ i ][ 1 ] ) );
				if ( roles.Count == 0 )
					roles.Add( "public" );
				foreach ( string role in roles )
					result.Rows.Add( new object[] { users[ i ][ 0 ], role, users[ i ][ 1 ], Name, "dbo", i + 1, DBNull.Value } );
			}
			return result;
		}

		/// <summary>sp_helprole: the catalog's roles.</summary>
		public Result HelpRole()
		{
			Result result = new Result();
			result.Columns.Add( new Column { Name = "RoleName", Type = "nvarchar", Size = 128 } );
			result.Columns.Add( new Column { Name = "RoleId", Type = "int" } );
			result.Columns.Add( new Column { Name = "IsAppRole", Type = "int" } );
			List<string> roles = Roles();
			for ( int i = 0; i < roles.Count; i++ )
				result.Rows.Add( new object[] { roles[ i ], i == 0 ? 0 : 16383 + i, 0 } );
			return result;
		}

		#endregion

		public void Dispose()
		{
			End( false );
			_connection.Dispose();
		}
	}
}
