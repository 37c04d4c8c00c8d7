// Stands in for System.Data.SqlServerCe.SqlCeDataReader of SQL Server Compact: reads SQLite results,
// giving expression columns the types SQL Server gives them (counts as Int32, canonical date text
// as DateTime). Table columns come back as their declared types, and KeyInfo schema tables name
// the base tables and keys that FillSchema and the command builder need.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// A forward-only reader over the results of a SqlCeCommand.
	/// </summary>
	public sealed class SqlCeDataReader : DbDataReader
	{
		private SqliteDataReader _inner;

		// Per column of the current result: true for an expression (no declared type)
		private bool[] _expression;

		internal SqlCeDataReader( SqliteDataReader inner )
		{
			_inner = inner;
			FindExpressions();
		}

		/// <summary>
		/// Gets the nesting depth (always 0).
		/// </summary>
		public override int Depth
		{
			get { return _inner.Depth; }
		}

		/// <summary>
		/// Gets the number of columns.
		/// </summary>
		public override int FieldCount
		{
			get { return _inner.FieldCount; }
		}

		/// <summary>
		/// Gets whether the current result has rows.
		/// </summary>
		public override bool HasRows
		{
			get { return _inner.HasRows; }
		}

		/// <summary>
		/// Gets whether the reader is closed.
		/// </summary>
		public override bool IsClosed
		{
			get { return _inner.IsClosed; }
		}

		/// <summary>
		/// Gets the number of rows the statements changed.
		/// </summary>
		public override int RecordsAffected
		{
			get { return _inner.RecordsAffected; }
		}

		/// <summary>
		/// Gets a column's value.
		/// </summary>
		public override object this[ int ordinal ]
		{
			get { return GetValue( ordinal ); }
		}

		/// <summary>
		/// Gets a named column's value.
		/// </summary>
		public override object this[ string name ]
		{
			get { return GetValue( GetOrdinal( name ) ); }
		}

		/// <summary>
		/// Closes the reader.
		/// </summary>
		public override void Close()
		{
			_inner.Close();
		}

		/// <summary>
		/// Moves to the next row.
		/// </summary>
		public override bool Read()
		{
			return SqlCeConnection.Run( () => _inner.Read() );
		}

		/// <summary>
		/// Moves to the next result.
		/// </summary>
		public override bool NextResult()
		{
			bool next = SqlCeConnection.Run( () => _inner.NextResult() );
			FindExpressions();
			return next;
		}

		/// <summary>
		/// Gets the schema of the columns, with key information when asked for.
		/// </summary>
		public override DataTable GetSchemaTable()
		{
			return SqlCeConnection.Run( () => _inner.GetSchemaTable() );
		}

		/// <summary>
		/// Gets a column's value; an expression column's value as SQL Server types it.
		/// </summary>
		public override object GetValue( int ordinal )
		{
			object value = _inner.GetValue( ordinal );
			return IsExpression( ordinal ) ? SqlCeFunctions.FromExpression( value ) : value;
		}

		/// <summary>
		/// Copies the current row's values into an array; returns how many were copied.
		/// </summary>
		public override int GetValues( object[] values )
		{
			int count = Math.Min( values.Length, FieldCount );
			for ( int i = 0; i < count; i++ )
			{
				values[ i ] = GetValue( i );
			}
			return count;
		}

		/// <summary>
		/// Gets a column's type; an integer expression column is Int32.
		/// </summary>
		public override Type GetFieldType( int ordinal )
		{
			Type type = _inner.GetFieldType( ordinal );
			return IsExpression( ordinal ) && type == typeof( long ) ? typeof( int ) : type;
		}

		/// <summary>
		/// Gets a column's declared type name, empty for an expression.
		/// </summary>
		public override string GetDataTypeName( int ordinal )
		{
			return _inner.GetDataTypeName( ordinal );
		}

		/// <summary>
		/// Gets a column's name.
		/// </summary>
		public override string GetName( int ordinal )
		{
			return _inner.GetName( ordinal );
		}

		/// <summary>
		/// Gets the ordinal of a named column.
		/// </summary>
		public override int GetOrdinal( string name )
		{
			return _inner.GetOrdinal( name );
		}

		/// <summary>
		/// Gets whether a column is NULL.
		/// </summary>
		public override bool IsDBNull( int ordinal )
		{
			return _inner.IsDBNull( ordinal );
		}

		/// <summary>
		/// Gets a column's value as a Boolean.
		/// </summary>
		public override bool GetBoolean( int ordinal )
		{
			return Convert.ToBoolean( GetValue( ordinal ) );
		}

		/// <summary>
		/// Gets a column's value as a Byte.
		/// </summary>
		public override byte GetByte( int ordinal )
		{
			return Convert.ToByte( GetValue( ordinal ) );
		}

		/// <summary>
		/// Copies bytes of a binary column into a buffer.
		/// </summary>
		public override long GetBytes( int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length )
		{
			return _inner.GetBytes( ordinal, dataOffset, buffer, bufferOffset, length );
		}

		/// <summary>
		/// Gets a column's value as a Char.
		/// </summary>
		public override char GetChar( int ordinal )
		{
			return _inner.GetChar( ordinal );
		}

		/// <summary>
		/// Copies characters of a text column into a buffer.
		/// </summary>
		public override long GetChars( int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length )
		{
			return _inner.GetChars( ordinal, dataOffset, buffer, bufferOffset, length );
		}

		/// <summary>
		/// Gets a column's value as a DateTime.
		/// </summary>
		public override DateTime GetDateTime( int ordinal )
		{
			return (DateTime) GetValue( ordinal );
		}

		/// <summary>
		/// Gets a column's value as a Decimal.
		/// </summary>
		public override decimal GetDecimal( int ordinal )
		{
			return Convert.ToDecimal( GetValue( ordinal ) );
		}

		/// <summary>
		/// Gets a column's value as a Double.
		/// </summary>
		public override double GetDouble( int ordinal )
		{
			return Convert.ToDouble( GetValue( ordinal ) );
		}

		/// <summary>
		/// Gets a column's value as a Single.
		/// </summary>
		public override float GetFloat( int ordinal )
		{
			return Convert.ToSingle( GetValue( ordinal ) );
		}

		/// <summary>
		/// Gets a column's value as a Guid.
		/// </summary>
		public override Guid GetGuid( int ordinal )
		{
			return _inner.GetGuid( ordinal );
		}

		/// <summary>
		/// Gets a column's value as an Int16.
		/// </summary>
		public override short GetInt16( int ordinal )
		{
			return Convert.ToInt16( GetValue( ordinal ) );
		}

		/// <summary>
		/// Gets a column's value as an Int32.
		/// </summary>
		public override int GetInt32( int ordinal )
		{
			return Convert.ToInt32( GetValue( ordinal ) );
		}

		/// <summary>
		/// Gets a column's value as an Int64.
		/// </summary>
		public override long GetInt64( int ordinal )
		{
			return Convert.ToInt64( GetValue( ordinal ) );
		}

		/// <summary>
		/// Gets a column's value as a String.
		/// </summary>
		public override string GetString( int ordinal )
		{
			return _inner.GetString( ordinal );
		}

		/// <summary>
		/// Enumerates the rows as data records.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			return new DbEnumerator( this );
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				_inner.Dispose();
			}
			base.Dispose( disposing );
		}

		private void FindExpressions()
		{
			_expression = new bool[ _inner.FieldCount ];
			for ( int i = 0; i < _expression.Length; i++ )
			{
				_expression[ i ] = _inner.GetDataTypeName( i ).Length == 0;
			}
		}

		private bool IsExpression( int ordinal )
		{
			return _expression[ ordinal ];
		}
	}
}
