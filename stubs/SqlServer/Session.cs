// Stand-in for Microsoft SQL Server: one client connection. It signs the client in (SQL login, or Windows integrated
// security by NTLM), then answers SQL batches, RPCs (sp_executesql, sp_helpuser, sp_helprole) and transaction requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
	internal class Session
	{
		private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
		private static readonly string ServerName = Environment.MachineName;

		private readonly TcpClient _client;
		private readonly TdsStream _tds;
		private readonly Settings _settings;
		private string _login;
		private string _database;
		private int _packetSize;
		private Catalog _catalog;
		private bool _fmtOnly;
		private bool _browse;
		private long _transaction;
		private long _lastDone = -1;
		private bool _awaitingAuthenticate;

		public Session( TcpClient client, Settings settings )
		{
			_client = client;
			_settings = settings;
			_tds = new TdsStream( client.GetStream() );
		}

		public void Run()
		{
			try
			{
				byte type, status;
				for ( byte[] message = _tds.Read( out type, out status ); message != null; message = _tds.Read( out type, out status ) )
				{
					// RESETCONNECTION: a pooled connection is reused, so a transaction left open is rolled back.
					if ( ( status & 0x08 ) != 0 && _catalog != null )
						EndTransaction( false );
					// SqlClient turns FMTONLY and NO_BROWSETABLE off in the batch that turns them on.
					_fmtOnly = _browse = false;
					TokenWriter reply = new TokenWriter();
					_lastDone = -1;
					switch ( type )
					{
						case 0x12: PreLogin( reply ); break;
						case 0x10: Login( new TokenReader( message ), reply ); break;
						case 0x11: Authenticate( message, reply ); break;
						case 0x01: Batch( new TokenReader( message ), reply ); break;
						case 0x03: Rpc( new TokenReader( message ), reply ); break;
						case 0x0E: TransactionRequest( new TokenReader( message ), reply ); break;
						case 0x06: reply.Done( 0xFD, 0x20, null ); break;
					}
					_tds.Write( 0x04, reply.ToArray() );
					if ( _packetSize > 0 )
						_tds.PacketSize = _packetSize;
					if ( _login == null && type != 0x12 && !_awaitingAuthenticate )
						break;
				}
			}
			catch ( Exception e )
			{
				if ( !( e is IOException ) )
					Console.Error.WriteLine( e );
			}
			finally
			{
				if ( _catalog != null )
					_catalog.Dispose();
				_client.Close();
			}
		}

		#region Sign-in

		/// <summary>PRELOGIN: version 11.0, no encryption, no MARS.</summary>
		private void PreLogin( TokenWriter reply )
		{
			byte[][] options = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[ 4 ], new byte[] { 0 } };
			int offset = options.Length * 5 + 1;
			for ( int i = 0; i < options.Length; i++ )
			{
				reply.Write( new byte[] { (byte) i, (byte) ( offset >> 8 ), (byte) offset, 0, (byte) options[ i ].Length } );
				offset += options[ i ].Length;
			}
			reply.Write( (byte) 0xFF );
			foreach ( byte[] option in options )
				reply.Write( option );
		}

		/// <summary>
		/// LOGIN7: checks a SQL login against the settings, or starts the NTLM exchange of an integrated login.
		/// </summary>
		private void Login( TokenReader login, TokenWriter reply )
		{
			byte[] data = login.Data;
			_packetSize = BitConverter.ToInt32( data, 8 );
			Func<int, string> field = at => Encoding.Unicode.GetString( data, BitConverter.ToUInt16( data, at ), BitConverter.ToUInt16( data, at + 2 ) * 2 );
			_database = field( 68 );
			if ( ( data[ 25 ] & 0x80 ) != 0 )
			{
				int length = BitConverter.ToUInt16( data, 80 );
				byte[] token = new byte[ length == 0xFFFF ? BitConverter.ToInt32( data, 90 ) : length ];
				Buffer.BlockCopy( data, BitConverter.ToUInt16( data, 78 ), token, 0, token.Length );
				Challenge( token, reply );
				return;
			}
			string user = field( 40 );
			byte[] password = new byte[ BitConverter.ToUInt16( data, 46 ) * 2 ];
			Buffer.BlockCopy( data, BitConverter.ToUInt16( data, 44 ), password, 0, password.Length );
			for ( int i = 0; i < password.Length; i++ )
			{
				int b = password[ i ] ^ 0xA5;
				password[ i ] = (byte) ( ( b << 4 | b >> 4 ) & 0xFF );
			}
			string expected;
			if ( _settings.Logins.TryGetValue( user, out expected ) && expected == Encoding.Unicode.GetString( password ) )
				Accept( user, reply );
			else
				Refuse( user, reply );
		}

		private void Refuse( string user, TokenWriter reply )
		{
			reply.Message( true, 18456, 14, "Login failed for user '" + user + "'.", ServerName );
			reply.Done( 0xFD, 0x02, null );
		}

		/// <summary>Completes a sign-in: opens the login's database (master when none is named).</summary>
		private void Accept( string login, TokenWriter reply )
		{
			if ( _database.Length == 0 )
				_database = "master";
			_catalog = Catalog.Open( _settings.Data, _database );
			if ( _catalog == null )
			{
				reply.Message( true, 4060, 11, "Cannot open database \"" + _database + "\" requested by the login. The login failed.", ServerName );
				Refuse( login, reply );
				return;
			}
			_login = login;
			reply.EnvChange( 1, _database, "master" );
			reply.EnvChange( 7, TokenWriter.Collation, new byte[ 0 ] );
			reply.LoginAck( "Microsoft SQL Server" );
			reply.EnvChange( 4, _packetSize.ToString(), "4096" );
			reply.Done( 0xFD, 0, null );
		}

		/// <summary>
		/// Answers the client's NTLM NEGOTIATE (bare or inside SPNEGO) with a CHALLENGE in an SSPI token.
		/// </summary>
		private void Challenge( byte[] token, TokenWriter reply )
		{
			int at = Ntlm( token );
			uint clientFlags = at < 0 ? 0 : BitConverter.ToUInt32( token, at + 12 );
			byte[] name = Encoding.Unicode.GetBytes( "STANDIN" );
			TokenWriter info = new TokenWriter();
			foreach ( ushort id in new ushort[] { 2, 1 } )
			{
				info.Write( id );
				info.Write( (ushort) name.Length );
				info.Write( name );
			}
			info.Write( (ushort) 7 );
			info.Write( (ushort) 8 );
			info.Write( DateTime.UtcNow.ToFileTimeUtc() );
			info.Write( 0 );
			byte[] targetInfo = info.ToArray();

			TokenWriter ntlm = new TokenWriter();
			ntlm.Write( Encoding.ASCII.GetBytes( "NTLMSSP\0" ) );
			ntlm.Write( 2 );
			ntlm.Write( (ushort) name.Length );
			ntlm.Write( (ushort) name.Length );
			ntlm.Write( 56 );
			// Unicode, target requested, NTLM, always sign, domain target, extended session security, target info,
			// version; and the client's own 56/128-bit, key exchange, sign and seal choices.
			ntlm.Write( 0x02898205u | ( clientFlags & 0xE0000030u ) );
			byte[] challenge = new byte[ 8 ];
			new Random().NextBytes( challenge );
			ntlm.Write( challenge );
			ntlm.Write( 0L );
			ntlm.Write( (ushort) targetInfo.Length );
			ntlm.Write( (ushort) targetInfo.Length );
			ntlm.Write( 56 + name.Length );
			ntlm.Write( new byte[] { 6, 1, 0, 0, 0, 0, 0, 15 } );
			ntlm.Write( name );
			ntlm.Write( targetInfo );
			byte[] answer = ntlm.ToArray();
			if ( at != 0 )
			{
				// SPNEGO negTokenResp: accept-incomplete, mech NTLM, the challenge as responseToken.
				byte[] mech = { 0xA0, 3, 0x0A, 1, 1, 0xA1, 12, 6, 10, 0x2B, 6, 1, 4, 1, 0x82, 0x37, 2, 2, 10 };
				byte[] body = Concat( mech, Der( 0xA2, Der( 0x04, answer ) ) );
				answer = Der( 0xA1, Der( 0x30, body ) );
			}
			reply.Write( (byte) 0xED );
			reply.Write( (ushort) answer.Length );
			reply.Write( answer );
			_awaitingAuthenticate = true;
		}

		/// <summary>
		/// Takes the user from the client's NTLM AUTHENTICATE message and signs it in; the response is not checked.
		/// </summary>
		private void Authenticate( byte[] token, TokenWriter reply )
		{
			_awaitingAuthenticate = false;
			int at = Ntlm( token );
			if ( at < 0 || token[ at + 8 ] != 3 )
			{
				Refuse( "", reply );
				return;
			}
			Encoding encoding = ( token[ at + 60 ] & 1 ) != 0 ? Encoding.Unicode : Encoding.ASCII;
			Func<int, string> field = f => encoding.GetString( token, at + BitConverter.ToInt32( token, at + f + 4 ), BitConverter.ToUInt16( token, at + f ) );
			string domain = field( 28 );
			Accept( domain.Length > 0 ? domain + "\\" + field( 36 ) : field( 36 ), reply );
		}

		/// <summary>The offset of the NTLM message inside a token, or -1.</summary>
		private static int Ntlm( byte[] token )
		{
			byte[] signature = Encoding.ASCII.GetBytes( "NTLMSSP\0" );
			for ( int i = 0; i + signature.Length <= token.Length; i++ )
			{
				int j = 0;
				while ( j < signature.Length && token[ i + j ] == signature[ j ] )
					j++;
				if ( j == signature.Length )
					return i;
			}
			return -1;
		}

		private static byte[] Der( byte tag, byte[] content )
		{
			int n = content.Length;
			byte[] length = n < 0x80 ? new[] { (byte) n } : n < 0x100 ? new byte[] { 0x81, (byte) n } : new byte[] { 0x82, (byte) ( n >> 8 ), (byte) n };
			return Concat( new[] { tag }, Concat( length, content ) );
		}

		private static byte[] Concat( byte[] a, byte[] b )
		{
			byte[] c = new byte[ a.Length + b.Length ];
			a.CopyTo( c, 0 );
			b.CopyTo( c, a.Length );
			return c;
		}

		#endregion

		#region Requests

		private void Batch( TokenReader request, TokenWriter reply )
		{
			request.SkipHeaders();
			string text = request.Chars( (int) ( request.BaseStream.Length - request.BaseStream.Position ) / 2 );
			Statements( text, null, reply, 0xFD );
			if ( _lastDone < 0 )
				reply.Done( 0xFD, 0, null );
			else
				Final( reply );
		}

		/// <summary>Clears DONE_MORE on the last DONE written.</summary>
		private void Final( TokenWriter reply )
		{
			reply.Flush();
			( (MemoryStream) reply.BaseStream ).GetBuffer()[ _lastDone ] &= 0xFE;
		}

		private void Rpc( TokenReader request, TokenWriter reply )
		{
			request.SkipHeaders();
			while ( !request.AtEnd )
			{
				ushort length = request.ReadUInt16();
				string name = length == 0xFFFF ? ( request.ReadUInt16() == 10 ? "sp_executesql" : "" ) : request.Chars( length );
				request.ReadUInt16();
				List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
				while ( !request.AtEnd && request.Data[ request.BaseStream.Position ] < 0x80 )
				{
					string parameter = request.Chars( request.ReadByte() );
					request.ReadByte();
					parameters.Add( new KeyValuePair<string, object>( parameter, request.Parameter() ) );
				}
				if ( !request.AtEnd )
					request.ReadByte();

				bool ok = true;
				name = Regex.Replace( name, @"^(\[?dbo\]?\.)", "", Options ).Trim( '[', ']' );
				if ( name.Equals( "sp_executesql", StringComparison.OrdinalIgnoreCase ) )
				{
					Dictionary<string, object> values = new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase );
					// Index 0 holds the statement and index 1 its parameter declarations. The
					// declared types are not applied, so values keep the types they arrived with,
					// whereas SQL Server converts each one to its declared type.
					for ( int i = 2; i < parameters.Count; i++ )
						values[ parameters[ i ].Key ] = parameters[ i ].Value;
					ok = Statements( (string) parameters[ 0 ].Value, values, reply, 0xFF );
				}
				else if ( !Procedure( name, reply, 0xFF ) )
				{
					// Only sp_executesql, sp_helpuser and sp_helprole are known. Every other
					// stored procedure, including SQL Server's system procedures, fails with 2812
					// here.
					reply.Message( true, 2812, 16, "Could not find stored procedure '" + name + "'.", ServerName );
					ok = false;
				}
				reply.Write( (byte) 0x79 );
				reply.Write( ok ? 0 : -6 );
				reply.Done( 0xFE, (ushort) ( ( ok ? 0 : 2 ) | ( request.AtEnd ? 0 : 1 ) ), null );
			}
		}

		/// <summary>TM_BEGIN_XACT, TM_COMMIT_XACT and TM_ROLLBACK_XACT; a transaction holds the catalog's SQLite transaction.</summary>
		private void TransactionRequest( TokenReader request, TokenWriter reply )
		{
			request.SkipHeaders();
			ushort type = request.ReadUInt16();
			if ( type == 5 )
			{
				byte isolation = request.ReadByte();
				_catalog.Begin( isolation == 4 );
				_transaction++;
				reply.EnvChange( 8, BitConverter.GetBytes( _transaction ), new byte[ 0 ] );
			}
			else if ( type == 7 || type == 8 )
				EndTransaction( type == 7, reply );
			// Other transaction-manager requests, such as a save point, change nothing and get
			// only this DONE, unlike SQL Server, which acts on them.
			reply.Done( 0xFD, 0, null );
		}

		private void EndTransaction( bool commit, TokenWriter reply = null )
		{
			if ( !_catalog.InTransaction )
				return;
			_catalog.End( commit );
			if ( reply != null )
				reply.EnvChange( (byte) ( commit ? 9 : 10 ), new byte[ 0 ], BitConverter.GetBytes( _transaction ) );
		}

		#endregion

		#region Statements

		/// <summary>
		/// Splits a batch into statements at semicolons, at the SET FMTONLY/NO_BROWSETABLE that SqlClient wraps around a
		/// schema query, and before statement keywords that start a line; comments are dropped.
		/// </summary>
		public static List<string> Split( string text )
		{
			List<string> statements = new List<string>();
			StringBuilder current = new StringBuilder();
			Regex lineStart = new Regex( @"\G(CREATE|GRANT|DENY|REVOKE|EXEC|EXECUTE|ALTER|DROP|INSERT|sp_addrole|sp_addrolemember)\b", Options );
			Regex wrapper = new Regex( @"\GSET\s+(FMTONLY|NO_BROWSETABLE)\b", Options );
			bool atLineStart = true;
			for ( int i = 0; i < text.Length; )
			{
				char c = text[ i ];
				if ( ( c == '-' && i + 1 < text.Length && text[ i + 1 ] == '-' ) )
				{
					while ( i < text.Length && text[ i ] != '\n' )
						i++;
					continue;
				}
				if ( c == '/' && i + 1 < text.Length && text[ i + 1 ] == '*' )
				{
					int end = text.IndexOf( "*/", i + 2 );
					i = end < 0 ? text.Length : end + 2;
					current.Append( ' ' );
					continue;
				}
				if ( c == '\'' || c == '[' || c == '"' )
				{
					char close = c == '[' ? ']' : c;
					int start = i++;
					while ( i < text.Length && ( text[ i ] != close || ( i + 1 < text.Length && text[ i + 1 ] == close && close != ']' && ++i > 0 ) ) )
						i++;
					i = Math.Min( i + 1, text.Length );
					current.Append( text, start, i - start );
					atLineStart = false;
					continue;
				}
				bool wordStart = i == 0 || !( char.IsLetterOrDigit( text[ i - 1 ] ) || text[ i - 1 ] == '_' || text[ i - 1 ] == '@' );
				if ( c == ';' || ( wordStart && ( wrapper.IsMatch( text, i ) || ( atLineStart && lineStart.IsMatch( text, i ) ) ) ) )
				{
					if ( current.ToString().Trim().Length > 0 )
						statements.Add( current.ToString().Trim() );
					current.Clear();
					if ( c == ';' )
					{
						i++;
						continue;
					}
				}
				if ( c == '\n' )
					atLineStart = true;
				else if ( !char.IsWhiteSpace( c ) )
					atLineStart = false;
				current.Append( c );
				i++;
			}
			if ( current.ToString().Trim().Length > 0 )
				statements.Add( current.ToString().Trim() );
			return statements;
		}

		/// <summary>
		/// Runs the statements of a batch or of sp_executesql; an error ends the batch. Returns false after an error.
		/// </summary>
		private bool Statements( string text, IDictionary<string, object> parameters, TokenWriter reply, byte done )
		{
			foreach ( string statement in Split( text ) )
			{
				try
				{
					Statement( statement, parameters, reply, done );
				}
				catch ( Exception e )
				{
					// An exception that is not a SqlError is reported as number 50000, and every
					// error here has severity 16, whereas SQL Server gives each error its own
					// number and severity.
					reply.Message( true, e is SqlError ? ( (SqlError) e ).Number : 50000, 16, e.Message, ServerName );
					_lastDone = reply.BaseStream.Position + 1;
					reply.Done( done, 0x03, null );
					// SQL Server goes on with the batch after many statement-level errors, such as
					// constraint violations, but here the first error skips all remaining
					// statements.
					return false;
				}
			}
			return true;
		}

		private class SqlError : Exception
		{
			public readonly int Number;

			public SqlError( int number, string message ) : base( message )
			{
				Number = number;
			}
		}

		private object Value( Match match, IDictionary<string, object> parameters )
		{
			if ( match.Groups[ 1 ].Success )
			{
				object value;
				if ( parameters == null || !parameters.TryGetValue( match.Groups[ 1 ].Value, out value ) )
					throw new SqlError( 137, "Must declare the scalar variable \"" + match.Groups[ 1 ].Value + "\"." );
				return value;
			}
			return match.Groups[ 2 ].Success ? match.Groups[ 2 ].Value.Replace( "''", "'" ) : null;
		}

		private void Statement( string sql, IDictionary<string, object> parameters, TokenWriter reply, byte done )
		{
			const string literal = @"(?:(@\w+)|N?'((?:[^']|'')*)')";
			Match m;
			if ( ( m = Regex.Match( sql, @"^SET\s+(\w+)\s+(ON|OFF)$", Options ) ).Success )
			{
				bool on = m.Groups[ 2 ].Value.ToUpperInvariant() == "ON";
				if ( m.Groups[ 1 ].Value.ToUpperInvariant() == "FMTONLY" )
					_fmtOnly = on;
				else if ( m.Groups[ 1 ].Value.ToUpperInvariant() == "NO_BROWSETABLE" )
					_browse = on;
				return;
			}
			// Every other SET option is accepted and has no effect, unlike SQL Server, which
			// applies it; SET NOCOUNT ON, for instance, does not stop the row counts sent here.
			if ( Regex.IsMatch( sql, @"^SET\s", Options ) )
				return;
			// Only a bare database name matches here, while SQL Server also accepts file,
			// collation and other clauses on CREATE DATABASE.
			if ( ( m = Regex.Match( sql, @"^CREATE\s+DATABASE\s+\[?(\w+)\]?$", Options ) ).Success )
			{
				string name = m.Groups[ 1 ].Value;
				if ( System.IO.File.Exists( Catalog.PathOf( _settings.Data, name ) ) )
					throw new SqlError( 1801, "Database '" + name + "' already exists. Choose a different database name." );
				Catalog.Create( _settings.Data, name, _login );
				Done( reply, done, null );
				return;
			}
			if ( ( m = Regex.Match( sql, @"^(?:CREATE\s+ROLE\s+\[?([^\]\s]+)\]?(?:\s+AUTHORIZATION\s+\S+)?|(?:EXEC(?:UTE)?\s+)?sp_addrole\s+(?:@rolename\s*=\s*)?N?'([^']+)'.*)$", Options ) ).Success )
			{
				string role = m.Groups[ 1 ].Success ? m.Groups[ 1 ].Value : m.Groups[ 2 ].Value;
				if ( _catalog.HasRole( role ) )
					throw new SqlError( 15023, "User, group, or role '" + role + "' already exists in the current database." );
				_catalog.AddRole( role );
				Done( reply, done, null );
				return;
			}
			if ( ( m = Regex.Match( sql, @"^(?:(?:EXEC(?:UTE)?\s+)?sp_addrolemember\s+(?:@rolename\s*=\s*)?N?'([^']+)'\s*,\s*(?:@membername\s*=\s*)?N?'([^']+)'|ALTER\s+ROLE\s+\[?([^\]\s]+)\]?\s+ADD\s+MEMBER\s+\[?([^\]]+?)\]?)$", Options ) ).Success )
			{
				_catalog.AddMember( m.Groups[ 1 ].Success ? m.Groups[ 1 ].Value : m.Groups[ 3 ].Value, m.Groups[ 2 ].Success ? m.Groups[ 2 ].Value : m.Groups[ 4 ].Value );
				Done( reply, done, null );
				return;
			}
			// GRANT, DENY and REVOKE succeed with no effect because no permission is stored or
			// checked, whereas SQL Server records and enforces them.
			if ( Regex.IsMatch( sql, @"^(GRANT|DENY|REVOKE)\s", Options ) )
			{
				Done( reply, done, null );
				return;
			}
			if ( ( m = Regex.Match( sql, @"^(?:EXEC(?:UTE)?\s+)?(sp_helpuser|sp_helprole)$", Options ) ).Success )
			{
				Procedure( m.Groups[ 1 ].Value, reply, done );
				return;
			}
			Result result;
			if ( ( m = Regex.Match( sql, @"^SELECT\s+IS_MEMBER\s*\(\s*" + literal + @"\s*\)$", Options ) ).Success )
			{
				object role = Value( m, parameters );
				result = Scalar( "int", role is string ? (object) _catalog.IsMember( _login, (string) role, _settings.RolesOf( _login ) ) : null );
			}
			else if ( ( m = Regex.Match( sql, @"^SELECT\s+COUNT\s*\(\s*(?:\*|1)\s*\)\s+FROM\s+INFORMATION_SCHEMA\.SCHEMATA(?:\s+WHERE\s+CATALOG_NAME\s*=\s*" + literal + ")?$", Options ) ).Success )
			{
				object name = m.Groups[ 1 ].Success || m.Groups[ 2 ].Success ? Value( m, parameters ) : null;
				result = Scalar( "int", Catalog.Names( _settings.Data ).FindAll( n => name == null || string.Equals( n, name as string, StringComparison.OrdinalIgnoreCase ) ).Count );
			}
			else
				result = _catalog.Execute( ServerSyntax( sql ), parameters, _fmtOnly );
			Send( result, reply, done );
		}

		/// <summary>
		/// Drops what only SQL Server's storage needs (filegroups, CLUSTERED, WITH NOCHECK), as the program does before
		/// it runs a script on SQL Server Compact; the rest of the translation is the Compact stand-in's.
		/// </summary>
		private static string ServerSyntax( string sql )
		{
			return Regex.Replace( sql, @"\bTEXTIMAGE_ON\s+\[PRIMARY\]|\bON\s+\[PRIMARY\]|\bWITH\s+NOCHECK\b|\b(NON)?CLUSTERED\b", "", Options );
		}

		private static Result Scalar( string type, object value )
		{
			Result result = new Result();
			result.Columns.Add( new Column { Name = "", Type = type } );
			result.Rows.Add( new[] { value ?? DBNull.Value } );
			return result;
		}

		private bool Procedure( string name, TokenWriter reply, byte done )
		{
			if ( name.Equals( "sp_helpuser", StringComparison.OrdinalIgnoreCase ) )
				Send( _catalog.HelpUser( _settings ), reply, done );
			else if ( name.Equals( "sp_helprole", StringComparison.OrdinalIgnoreCase ) )
				Send( _catalog.HelpRole(), reply, done );
			else
				return false;
			return true;
		}

		private void Send( Result result, TokenWriter reply, byte done )
		{
			if ( result.Columns.Count == 0 )
			{
				// Sent as an UPDATE (0xC5): the client counts the affected rows of any statement but a SELECT.
				Done( reply, done, result.Affected < 0 ? (long?) null : result.Affected, 0xC5 );
				return;
			}
			reply.ColumnMetadata( result.Columns );
			if ( _browse )
				reply.BrowseInfo( result.Columns );
			if ( !_fmtOnly )
				foreach ( object[] row in result.Rows )
					reply.Row( result.Columns, row );
			Done( reply, done, _fmtOnly ? 0 : result.Rows.Count );
		}

		private void Done( TokenWriter reply, byte done, long? count, ushort command = 0xC1 )
		{
			_lastDone = reply.BaseStream.Position + 1;
			reply.Done( done, 1, count, command );
		}

		#endregion
	}
}
