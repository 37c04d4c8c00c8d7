// Stands in for System.Data.SqlServerCe.SqlCeParameter and SqlCeParameterCollection of SQL Server
// Compact: named parameters whose values SqlCeCommand binds to SQLite in the canonical stored forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// A named parameter of a SqlCeCommand.
	/// </summary>
	public sealed class SqlCeParameter : DbParameter
	{
		/// <summary>
		/// Initializes a new instance without a name or value.
		/// </summary>
		public SqlCeParameter()
		{
		}

		/// <summary>
		/// Initializes a new instance with a name and a value; the type follows the value.
		/// </summary>
		public SqlCeParameter( string name, object value )
		{
			ParameterName = name;
			Value = value;
		}

		/// <summary>
		/// Initializes a new instance with a name, a type and a size.
		/// </summary>
		public SqlCeParameter( string name, SqlDbType dataType, int size )
		{
			ParameterName = name;
			SqlDbType = dataType;
			Size = size;
		}

		/// <summary>
		/// Gets or sets the SQL Server type; the value decides how it is stored.
		/// </summary>
		public SqlDbType SqlDbType { get; set; }

		/// <summary>
		/// Gets or sets the type; the value decides how it is stored.
		/// </summary>
		public override DbType DbType { get; set; }

		/// <summary>
		/// Gets or sets the direction; only input is used.
		/// </summary>
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

		/// <summary>
		/// Gets or sets whether the parameter accepts nulls.
		/// </summary>
		public override bool IsNullable { get; set; }

		/// <summary>
		/// Gets or sets the name, with its @ prefix.
		/// </summary>
		public override string ParameterName { get; set; }

		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		public override int Size { get; set; }

		/// <summary>
		/// Gets or sets the source column an adapter takes the value from.
		/// </summary>
		public override string SourceColumn { get; set; }

		/// <summary>
		/// Gets or sets whether the adapter passes 1 for a null source value and 0 otherwise.
		/// </summary>
		public override bool SourceColumnNullMapping { get; set; }

		/// <summary>
		/// Gets or sets which version of the row the adapter takes the value from.
		/// </summary>
		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public override object Value { get; set; }

		/// <summary>
		/// Resets the type.
		/// </summary>
		public override void ResetDbType()
		{
			DbType = DbType.Object;
		}
	}

	/// <summary>
	/// The parameters of a SqlCeCommand.
	/// </summary>
	public sealed class SqlCeParameterCollection : DbParameterCollection
	{
		private List<SqlCeParameter> _items = new List<SqlCeParameter>();

		internal List<SqlCeParameter> Items
		{
			get { return _items; }
		}

		/// <summary>
		/// Adds a parameter.
		/// </summary>
		public SqlCeParameter Add( SqlCeParameter value )
		{
			_items.Add( value );
			return value;
		}

		/// <summary>
		/// Adds a parameter; returns its index.
		/// </summary>
		public override int Add( object value )
		{
			_items.Add( (SqlCeParameter) value );
			return _items.Count - 1;
		}

		/// <summary>
		/// Adds every parameter of an array.
		/// </summary>
		public override void AddRange( Array values )
		{
			foreach ( object value in values )
			{
				Add( value );
			}
		}

		/// <summary>
		/// Removes every parameter.
		/// </summary>
		public override void Clear()
		{
			_items.Clear();
		}

		/// <summary>
		/// Gets whether the parameter is in the collection.
		/// </summary>
		public override bool Contains( object value )
		{
			return _items.Contains( value as SqlCeParameter );
		}

		/// <summary>
		/// Gets whether a parameter of that name is in the collection.
		/// </summary>
		public override bool Contains( string value )
		{
			return IndexOf( value ) >= 0;
		}

		/// <summary>
		/// Copies the parameters into an array.
		/// </summary>
		public override void CopyTo( Array array, int index )
		{
			( (ICollection) _items ).CopyTo( array, index );
		}

		/// <summary>
		/// Gets the number of parameters.
		/// </summary>
		public override int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Enumerates the parameters.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		/// <summary>
		/// Gets the index of the parameter, or -1.
		/// </summary>
		public override int IndexOf( object value )
		{
			return _items.IndexOf( value as SqlCeParameter );
		}

		/// <summary>
		/// Gets the index of the parameter of that name, or -1.
		/// </summary>
		public override int IndexOf( string parameterName )
		{
			return _items.FindIndex( p => string.Equals( p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase ) );
		}

		/// <summary>
		/// Inserts a parameter at an index.
		/// </summary>
		public override void Insert( int index, object value )
		{
			_items.Insert( index, (SqlCeParameter) value );
		}

		/// <summary>
		/// Removes a parameter.
		/// </summary>
		public override void Remove( object value )
		{
			_items.Remove( value as SqlCeParameter );
		}

		/// <summary>
		/// Removes the parameter at an index.
		/// </summary>
		public override void RemoveAt( int index )
		{
			_items.RemoveAt( index );
		}

		/// <summary>
		/// Removes the parameter of that name.
		/// </summary>
		public override void RemoveAt( string parameterName )
		{
			_items.RemoveAt( IndexOf( parameterName ) );
		}

		/// <summary>
		/// Gets an object to lock the collection with.
		/// </summary>
		public override object SyncRoot
		{
			get { return _items; }
		}

		protected override DbParameter GetParameter( int index )
		{
			return _items[ index ];
		}

		protected override DbParameter GetParameter( string parameterName )
		{
			return _items[ IndexOf( parameterName ) ];
		}

		protected override void SetParameter( int index, DbParameter value )
		{
			_items[ index ] = (SqlCeParameter) value;
		}

		protected override void SetParameter( string parameterName, DbParameter value )
		{
			_items[ IndexOf( parameterName ) ] = (SqlCeParameter) value;
		}
	}
}
