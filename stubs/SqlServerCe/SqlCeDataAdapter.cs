// Stands in for System.Data.SqlServerCe.SqlCeDataAdapter of SQL Server Compact: fills data sets from
// a SqlCeCommand and raises RowUpdating/RowUpdated, through which SqlCeCommandBuilder supplies the
// INSERT, UPDATE and DELETE commands.
using System;
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// Fills and updates data sets from a compact database.
	/// </summary>
	public sealed class SqlCeDataAdapter : DbDataAdapter
	{
		/// <summary>
		/// Initializes a new instance with no commands.
		/// </summary>
		public SqlCeDataAdapter()
		{
		}

		/// <summary>
		/// Initializes a new instance with its select command.
		/// </summary>
		public SqlCeDataAdapter( SqlCeCommand selectCommand )
		{
			SelectCommand = selectCommand;
		}

		/// <summary>
		/// Raised before each row's command runs during Update.
		/// </summary>
		public event EventHandler<RowUpdatingEventArgs> RowUpdating;

		/// <summary>
		/// Raised after each row's command has run during Update.
		/// </summary>
		public event EventHandler<RowUpdatedEventArgs> RowUpdated;

		protected override void OnRowUpdating( RowUpdatingEventArgs value )
		{
			if ( RowUpdating != null )
			{
				RowUpdating( this, value );
			}
		}

		protected override void OnRowUpdated( RowUpdatedEventArgs value )
		{
			if ( RowUpdated != null )
			{
				RowUpdated( this, value );
			}
		}
	}
}
