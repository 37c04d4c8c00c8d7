// Stand-in for Microsoft SQL Server: the TDS 7.4 wire format (packets, tokens and data types) that
// System.Data.SqlClient speaks to a server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>
	/// A result column as it is described to the client.
	/// </summary>
	internal class Column
	{
		public string Name;
		/// <summary>One of int, bigint, bit, float, datetime, guid, nvarchar, varbinary.</summary>
		public string Type;
		/// <summary>Characters of an nvarchar or bytes of a varbinary; 0 for (max).</summary>
		public int Size;
		public bool Nullable = true;
		public string BaseTable;
		public string BaseColumn;
		public bool Key;
	}

	/// <summary>
	/// Reads and writes TDS messages, each split into packets with an 8-byte header.
	/// </summary>
	internal class TdsStream
	{
		private readonly NetworkStream _stream;
		public int PacketSize = 4096;

		public TdsStream( NetworkStream stream )
		{
			_stream = stream;
		}

		/// <summary>
		/// Reads one whole message; returns null when the client has gone.
		/// </summary>
		public byte[] Read( out byte type, out byte status )
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[ 8 ];
			type = 0;
			status = 0;
			bool first = true;
			do
			{
				if ( !Fill( header ) )
					return null;
				if ( first )
					status = header[ 1 ];
				first = false;
				type = header[ 0 ];
				byte[] body = new byte[ ( header[ 2 ] << 8 | header[ 3 ] ) - 8 ];
				if ( !Fill( body ) )
					return null;
				message.Write( body, 0, body.Length );
			}
			while ( ( header[ 1 ] & 1 ) == 0 );
			return message.ToArray();
		}

		private bool Fill( byte[] buffer )
		{
			int done = 0;
			while ( done < buffer.Length )
			{
				int n = _stream.Read( buffer, done, buffer.Length - done );
				if ( n <= 0 )
					return false;
				done += n;
			}
			return true;
		}

		/// <summary>
		/// Sends a message of the given type in as many packets as it needs.
		/// </summary>
		public void Write( byte type, byte[] data )
		{
			int chunk = PacketSize - 8;
			int offset = 0;
			byte id = 1;
			do
			{
				int n = Math.Min( chunk, data.Length - offset );
				bool last = offset + n >= data.Length;
				byte[] packet = new byte[ n + 8 ];
				packet[ 0 ] = type;
				packet[ 1 ] = (byte) ( last ? 1 : 0 );
				packet[ 2 ] = (byte) ( ( n + 8 ) >> 8 );
				packet[ 3 ] = (byte) ( n + 8 );
				// Header bytes 4 and 5, the SPID, stay zero here, whereas SQL Server puts the
				// session's process id there.
				packet[ 6 ] = id++;
				Buffer.BlockCopy( data, offset, packet, 8, n );
				_stream.Write( packet, 0, packet.Length );
				offset += n;
			}
			while ( offset < data.Length );
		}
	}

	/// <summary>
	/// Builds the tokens of a server reply.
	/// </summary>
	internal class TokenWriter : BinaryWriter
	{
		/// <summary>SQL_Latin1_General_CP1_CI_AS.</summary>
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		/// <summary>Day 0 of TDS dates.</summary>
		public static readonly DateTime BaseDate = new DateTime( 1900, 1, 1 );

		public TokenWriter() : base( new MemoryStream(), Encoding.Unicode )
		{
		}

		public byte[] ToArray()
		{
			Flush();
			return ( (MemoryStream) BaseStream ).ToArray();
		}

		public void BVarChar( string text )
		{
			Write( (byte) text.Length );
			Write( Encoding.Unicode.GetBytes( text ) );
		}

		public void UsVarChar( string text )
		{
			Write( (ushort) text.Length );
			Write( Encoding.Unicode.GetBytes( text ) );
		}

		/// <summary>Writes a token whose body starts with its USHORT length.</summary>
		private void Token( byte token, Action<TokenWriter> body )
		{
			TokenWriter inner = new TokenWriter();
			body( inner );
			byte[] bytes = inner.ToArray();
			Write( token );
			Write( (ushort) bytes.Length );
			Write( bytes );
		}

		public void EnvChange( byte type, string newValue, string oldValue )
		{
			Token( 0xE3, w => { w.Write( type ); w.BVarChar( newValue ); w.BVarChar( oldValue ); } );
		}

		public void EnvChange( byte type, byte[] newValue, byte[] oldValue )
		{
			Token( 0xE3, w =>
			{
				w.Write( type );
				w.Write( (byte) newValue.Length );
				w.Write( newValue );
				w.Write( (byte) oldValue.Length );
				w.Write( oldValue );
			} );
		}

		public void Message( bool error, int number, byte severity, string text, string server )
		{
			Token( (byte) ( error ? 0xAA : 0xAB ), w =>
			{
				w.Write( number );
				// State and line number are always 1 and the procedure name is empty, whereas SQL
				// Server reports the real state, procedure and line.
				w.Write( (byte) 1 );
				w.Write( severity );
				w.UsVarChar( text );
				w.BVarChar( server );
				w.BVarChar( "" );
				w.Write( 1 );
			} );
		}

		public void LoginAck( string program )
		{
			Token( 0xAD, w =>
			{
				w.Write( (byte) 1 );
				w.Write( new byte[] { 0x74, 0x00, 0x00, 0x04 } );
				w.BVarChar( program );
				w.Write( new byte[] { 11, 0, 0, 0 } );
			} );
		}

		/// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF); command is the statement's token (0xC1 SELECT).</summary>
		public void Done( byte token, ushort status, long? count, ushort command = 0xC1 )
		{
			Write( token );
			Write( (ushort) ( status | ( count.HasValue ? 0x10 : 0 ) ) );
			Write( command );
			Write( count ?? 0 );
		}

		public void ColumnMetadata( IList<Column> columns )
		{
			Write( (byte) 0x81 );
			Write( (ushort) columns.Count );
			foreach ( Column c in columns )
			{
				Write( 0 );
				Write( (ushort) ( ( c.Nullable ? 1 : 0 ) | 0x08 ) );
				switch ( c.Type )
				{
					case "int": Write( new byte[] { 0x26, 4 } ); break;
					case "bigint": Write( new byte[] { 0x26, 8 } ); break;
					case "bit": Write( new byte[] { 0x68, 1 } ); break;
					case "float": Write( new byte[] { 0x6D, 8 } ); break;
					case "datetime": Write( new byte[] { 0x6F, 8 } ); break;
					case "guid": Write( new byte[] { 0x24, 16 } ); break;
					case "nvarchar":
						Write( (byte) 0xE7 );
						Write( (ushort) ( c.Size == 0 ? 0xFFFF : c.Size * 2 ) );
						// Every nvarchar column gets this one fixed collation, whereas SQL Server
						// sends the collation of the column itself.
						Write( Collation );
						break;
					default:
						Write( (byte) 0xA5 );
						Write( (ushort) ( c.Size == 0 ? 0xFFFF : c.Size ) );
						break;
				}
				BVarChar( c.Name );
			}
		}

		/// <summary>
		/// Browse-mode key information: TABNAME with the base tables, COLINFO with each column's table and KEY flag.
		/// </summary>
		public void BrowseInfo( IList<Column> columns )
		{
			List<string> tables = new List<string>();
			foreach ( Column c in columns )
				if ( !string.IsNullOrEmpty( c.BaseTable ) && !tables.Contains( c.BaseTable ) )
					tables.Add( c.BaseTable );
			Token( 0xA4, w =>
			{
				foreach ( string table in tables )
				{
					w.Write( (byte) 1 );
					w.UsVarChar( table );
				}
			} );
			Token( 0xA5, w =>
			{
				for ( int i = 0; i < columns.Count; i++ )
				{
					Column c = columns[ i ];
					bool expression = string.IsNullOrEmpty( c.BaseTable );
					bool renamed = !expression && c.BaseColumn != c.Name;
					w.Write( (byte) ( i + 1 ) );
					w.Write( (byte) ( expression ? 0 : tables.IndexOf( c.BaseTable ) + 1 ) );
					w.Write( (byte) ( ( expression ? 0x04 : 0 ) | ( c.Key ? 0x08 : 0 ) | ( renamed ? 0x20 : 0 ) ) );
					if ( renamed )
						w.BVarChar( c.BaseColumn );
				}
			} );
		}

		public void Row( IList<Column> columns, object[] values )
		{
			Write( (byte) 0xD1 );
			for ( int i = 0; i < columns.Count; i++ )
				Value( columns[ i ], values[ i ] );
		}

		private void Value( Column c, object value )
		{
			bool isNull = value == null || value is DBNull;
			switch ( c.Type )
			{
				case "nvarchar":
				case "varbinary":
					byte[] bytes = isNull ? null : c.Type == "nvarchar" ? Encoding.Unicode.GetBytes( Convert.ToString( value ) )
						: value as byte[] ?? Encoding.UTF8.GetBytes( Convert.ToString( value ) );
					if ( c.Size != 0 )
					{
						Write( (ushort) ( isNull ? 0xFFFF : bytes.Length ) );
						if ( !isNull )
							Write( bytes );
					}
					else if ( isNull )
						Write( ulong.MaxValue );
					else
					{
						Write( (ulong) bytes.Length );
						if ( bytes.Length > 0 )
						{
							Write( bytes.Length );
							Write( bytes );
						}
						Write( 0 );
					}
					return;
			}
			if ( isNull )
			{
				Write( (byte) 0 );
				return;
			}
			// SqlClient reads a NOT NULL int, bit, float or datetime as the fixed-length type, without a length byte.
			if ( c.Nullable || c.Type == "guid" )
				Write( (byte) ( c.Type == "int" ? 4 : c.Type == "bit" ? 1 : c.Type == "guid" ? 16 : 8 ) );
			switch ( c.Type )
			{
				case "int": Write( Convert.ToInt32( value ) ); break;
				case "bigint": Write( Convert.ToInt64( value ) ); break;
				case "bit": Write( Convert.ToBoolean( value ) ); break;
				case "float": Write( Convert.ToDouble( value ) ); break;
				case "guid":
					Write( ( value is Guid ? (Guid) value : new Guid( value.ToString() ) ).ToByteArray() );
					break;
				case "datetime":
					DateTime date = value is DateTime ? (DateTime) value : DateTime.Parse( value.ToString() );
					long ticks = (long) Math.Round( date.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond );
					int days = ( date.Date - BaseDate ).Days;
					if ( ticks >= 300L * 86400 )
					{
						ticks = 0;
						days++;
					}
					Write( days );
					Write( (uint) ticks );
					break;
			}
		}
	}

	/// <summary>
	/// Reads the fields of a client message.
	/// </summary>
	internal class TokenReader : BinaryReader
	{
		public readonly byte[] Data;

		public TokenReader( byte[] data ) : base( new MemoryStream( data ), Encoding.Unicode )
		{
			Data = data;
		}

		public bool AtEnd
		{
			get { return BaseStream.Position >= BaseStream.Length; }
		}

		public string Chars( int count )
		{
			return Encoding.Unicode.GetString( ReadBytes( count * 2 ) );
		}

		/// <summary>Skips ALL_HEADERS, which start with their total length.</summary>
		public void SkipHeaders()
		{
			int length = ReadInt32();
			BaseStream.Position += length - 4;
		}

		/// <summary>
		/// Reads an RPC parameter's TYPE_INFO and value.
		/// </summary>
		public object Parameter()
		{
			byte type = ReadByte();
			switch ( type )
			{
				case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24:
					ReadByte();
					int length = ReadByte();
					if ( length == 0 )
						return DBNull.Value;
					byte[] data = ReadBytes( length );
					switch ( type )
					{
						case 0x26: return length == 8 ? BitConverter.ToInt64( data, 0 ) : length == 4 ? BitConverter.ToInt32( data, 0 )
							: length == 2 ? BitConverter.ToInt16( data, 0 ) : (object) data[ 0 ];
						case 0x68: return data[ 0 ] != 0;
						case 0x6D: return length == 8 ? BitConverter.ToDouble( data, 0 ) : BitConverter.ToSingle( data, 0 );
						case 0x24: return new Guid( data );
						default:
							DateTime date = TokenWriter.BaseDate.AddDays( BitConverter.ToInt32( data, 0 ) );
							return date.AddMilliseconds( Math.Round( BitConverter.ToUInt32( data, 4 ) * 10 / 3.0 ) );
					}
				case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
					bool text = type != 0xA5 && type != 0xAD;
					Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.GetEncoding( 1252 );
					ushort max = ReadUInt16();
					if ( text )
						ReadBytes( 5 );
					byte[] bytes;
					if ( max == 0xFFFF )
						bytes = Plp();
					else
					{
						ushort n = ReadUInt16();
						bytes = n == 0xFFFF ? null : ReadBytes( n );
					}
					if ( bytes == null )
						return DBNull.Value;
					return text ? (object) encoding.GetString( bytes ) : bytes;
				case 0x63: case 0x23: case 0x22:
					ReadInt32();
					if ( type != 0x22 )
						ReadBytes( 5 );
					int size = ReadInt32();
					if ( size < 0 )
						return DBNull.Value;
					byte[] blob = ReadBytes( size );
					return type == 0x22 ? (object) blob : ( type == 0x63 ? Encoding.Unicode : Encoding.GetEncoding( 1252 ) ).GetString( blob );
				default:
					// Types not listed above, such as decimal, numeric, date, time and datetime2,
					// throw here, although SQL Server accepts them as RPC parameters.
					throw new NotSupportedException( "Parameter type 0x" + type.ToString( "X2" ) + " is not supported." );
			}
		}

		private byte[] Plp()
		{
			ulong total = ReadUInt64();
			if ( total == ulong.MaxValue )
				return null;
			MemoryStream data = new MemoryStream();
			for ( int n = ReadInt32(); n != 0; n = ReadInt32() )
				data.Write( ReadBytes( n ), 0, n );
			return data.ToArray();
		}
	}
}
