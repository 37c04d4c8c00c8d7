// Stands in for System.Data.SqlServerCe.SqlCeTransaction of SQL Server Compact, on a SQLite transaction.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	/// <summary>
	/// A local transaction on a compact database; disposing it without Commit rolls it back.
	/// </summary>
	public sealed class SqlCeTransaction : DbTransaction
	{
		private SqlCeConnection _connection;
		private IsolationLevel _isolationLevel;

		internal SqlCeTransaction( SqlCeConnection connection, IsolationLevel isolationLevel )
		{
			_connection = connection;
			_isolationLevel = isolationLevel;
			// Serializable starts with the write lock taken (BEGIN IMMEDIATE), so concurrent writers
			// queue up; every other level starts deferred.
			Inner = SqlCeConnection.Run( () => connection.Inner.BeginTransaction(
				isolationLevel == IsolationLevel.Serializable ? IsolationLevel.Serializable : IsolationLevel.ReadCommitted ) );
		}

		internal SqliteTransaction Inner { get; private set; }

		/// <summary>
		/// Gets the isolation level the transaction was begun with.
		/// </summary>
		public override IsolationLevel IsolationLevel
		{
			get { return _isolationLevel; }
		}

		protected override DbConnection DbConnection
		{
			get { return _connection; }
		}

		/// <summary>
		/// Commits the transaction.
		/// </summary>
		public override void Commit()
		{
			SqlCeConnection.Run( () => { Inner.Commit(); return 0; } );
		}

		/// <summary>
		/// Rolls the transaction back.
		/// </summary>
		public override void Rollback()
		{
			SqlCeConnection.Run( () => { Inner.Rollback(); return 0; } );
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				Inner.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
