// Stands in for System.Data.SqlServerCe.SqlCeCommandBuilder of SQL Server Compact: generates a
// SqlCeDataAdapter's INSERT, UPDATE and DELETE commands from its single-table select, with
// bracket-quoted names and @p parameters.
using System;
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// Generates the update commands of a SqlCeDataAdapter.
	/// </summary>
	public sealed class SqlCeCommandBuilder : DbCommandBuilder
	{
		/// <summary>
		/// Initializes a new instance bound to an adapter.
		/// </summary>
		public SqlCeCommandBuilder( SqlCeDataAdapter adapter )
		{
			QuotePrefix = "[";
			QuoteSuffix = "]";
			DataAdapter = adapter;
		}

		protected override void ApplyParameterInfo( DbParameter parameter, DataRow row, StatementType statementType, bool whereClause )
		{
		}

		protected override string GetParameterName( int parameterOrdinal )
		{
			return "@p" + parameterOrdinal;
		}

		protected override string GetParameterName( string parameterName )
		{
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder( int parameterOrdinal )
		{
			return "@p" + parameterOrdinal;
		}

		protected override void SetRowUpdatingHandler( DbDataAdapter adapter )
		{
			SqlCeDataAdapter ceAdapter = (SqlCeDataAdapter) adapter;
			if ( ceAdapter == DataAdapter )
			{
				ceAdapter.RowUpdating -= Handler;
			}
			else
			{
				ceAdapter.RowUpdating += Handler;
			}
		}

		private void Handler( object sender, RowUpdatingEventArgs e )
		{
			RowUpdatingHandler( e );
		}
	}
}
