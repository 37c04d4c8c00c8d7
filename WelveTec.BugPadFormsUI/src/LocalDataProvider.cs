/*
 * Reads and writes the tracker's tables through one shared provider object. That object talks
 * either to a SQL Server catalog or to a SQL Server Compact file, and every factory method picks
 * the ADO.NET classes on each call from the _offline and _localDataFile flags. Initialize builds
 * the single instance; each Get and Save method opens its own connection, and saves run inside one
 * transaction. Going offline creates or reuses a compact file recorded in the preferences and
 * copies master rows into it. Going online pushes offline changes back and returns conflicting
 * work item ids. Synchronisation flips _offline temporarily and restores it in finally blocks
 * through SetOffline.
 */
#region Imports

using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.IO.Compression;

using WelveTec.Utilities;
using WelveTec.Envalidate;

#endregion

namespace WelveTec.BugPadFormsUI
{
	/// <summary>
	/// Provides access to the data tier, both online (via Sql Server 2000) and offline (via a SqlCe 
	/// database).
	/// </summary>
	public class LocalDataProvider : IDisposable
	{
		#region Constructor, ConnectionString, LocalDataFile and ActiveConnectionString

		/// <summary>
		/// Main mode switch shared by the whole class: when true, every factory method below
		/// creates SqlCe objects and ActiveConnectionString prefers _offlineConnectionString.
		/// Synchronisation code sets it and restores it many times during one call, so its value on
		/// entry to a method is not necessarily its value on exit.
		/// </summary>
		private bool _offline;
		/// <summary>
		/// Schema loaded from the embedded XSD. Only GetWorkItemsForSearchFolder reads it, to give
		/// SqlQueryBuilder the table definitions; Dispose(bool) releases it and sets it to null.
		/// </summary>
		private DataSet _schema;
		/// <summary>
		/// Together with _databaseName this forms the key "dataSource.databaseName" under which the
		/// offline file's connection string is stored in Preferences.Instance.LocalDataStores. In
		/// local-file mode it is also the compact file path. UpdateMasterDatabase overwrites both
		/// fields with the master values kept in the preferences.
		/// </summary>
		private string _dataSource;
		private string _databaseName;
		/// <summary>
		/// Master catalog string, built once in the constructor and rebuilt with integrated login
		/// in UpdateMasterDatabase before changes are pushed; the session's own string is put back
		/// afterwards when the session logged in to that master.
		/// </summary>
		private string _connectionString = "";
		/// <summary>
		/// Compact offline file string. It is empty until GetSynchConnectionString, Initialize or
		/// MoveLocalDatabase sets it, and while it is empty ActiveConnectionString ignores it even
		/// when _offline is true.
		/// </summary>
		private string _offlineConnectionString = "";

		// Private constructor to force Instance property to implement Singleton pattern.
        private LocalDataProvider( bool localDataFile, bool integratedLogin, string dataSource, string database, 
            string userName, string password )
		{
			// In local-file mode ActiveConnectionString uses dataSource as the compact file path,
			// so the catalog string built next is used only when this flag is false and the
			// provider is online.
			_localDataFile = localDataFile;
			// Passing false for userInstance gives a "Data Source=...;Initial Catalog=...;" string
			// followed by either SSPI or a user ID and password.
			_connectionString = BuildConnectionString( false, integratedLogin, dataSource, database, userName, password );

			_dataSource = dataSource;
			_databaseName = database;

			// Read the database schema.
			_schema = new DataSet();
			// The XSD is an embedded resource of this assembly, looked up by its full manifest
			// name. If that name does not match, GetManifestResourceStream returns null instead of
			// a stream and the schema cannot be read.
			_schema.ReadXmlSchema( Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"WelveTec.BugPadFormsUI.BugPadDataSchema.xsd" ) );
		}

		// Builds an ADO.Net connection string from the parameters.
		private string BuildConnectionString( bool userInstance, bool integratedLogin, string dataSource, 
            string database, string userName, string password )
		{
			// Values are concatenated as given. Example: dataSource "srv", database "Bugs" and
			// integrated login give "Data Source=srv;Initial Catalog=Bugs;Integrated
			// Security=SSPI;Persist Security Info=False".
			string connection = "Data Source=" + dataSource + ";";
            if ( userInstance )
            {
                connection += "AttachDbFilename=" + database + ";";
                connection += "User Instance=True;";
                connection += "Integrated Security=SSPI;";
            }
            else
            {
                connection = connection + "Initial Catalog=" + database + ";";
                // With integrated login the user name and password arguments are ignored.
                // DatabaseExists and UpdateMasterDatabase rely on this by passing empty strings
                // for them.
                if ( integratedLogin )
                {
                    connection += "Integrated Security=SSPI;";
                }
                else
                {
                    connection = connection + "User ID=" + userName + ";";
                    connection = connection + "Password=" + password + ";";
                }
            }

			// Persist Security Info=False keeps the password out of the ConnectionString property
			// once a connection has been opened with it.
			connection +="Persist Security Info=False";

			return connection;
		}

		private bool _localDataFile;
		/// <summary>
		/// Gets a value indicating whether the local database type is SQL Server.
		/// </summary>
		public bool LocalDataFile
		{
			// True means the whole database is a compact file at _dataSource. GetConnection and
			// the other factories then use SqlCe types even while online, and CreateDatabase
			// creates a file instead of a catalog.
			get { return _localDataFile; }
		}

		// Returns the active connection string.
		private string ActiveConnectionString
		{
			get
			{
				// Priority order: the offline file string when offline and known, then the local
				// file path, then the master string. Example: offline with an empty
				// _offlineConnectionString and _localDataFile true falls through to a DataSource
				// string naming _dataSource.
				if ( _offline && !string.IsNullOrEmpty( _offlineConnectionString ) )
				{
					return _offlineConnectionString;
				}
				else if ( _localDataFile )
				{
					// The compact provider's keyword is written "DataSource" here, and the path is
					// wrapped in double quotes so spaces in it are kept.
					return string.Format( "DataSource=\"{0}\";", _dataSource );
				}
				else
				{
					return _connectionString;
				}
			}
		}

		#endregion

		#region Implement Singleton Pattern

		/// <summary>
		/// Single shared instance. Initialize replaces it, so a reference taken earlier keeps
		/// pointing at the previous provider.
		/// </summary>
		private static LocalDataProvider _instance;

		/// <summary>
		/// Initializes the LocalDataProvider instance.
		/// </summary>
        public static void Initialize( bool localDataFile, bool integratedLogin, string dataSource, string database, 
            string userName, string password, bool databaseExists )
		{
            // Every call creates a new provider; the Instance property returns whatever was
            // assigned here last.
            _instance = new LocalDataProvider( localDataFile, integratedLogin, dataSource, database, userName, password );

            // Passing databaseExists as false skips the probe, for callers that are about to
            // create the database with CreateDatabase and InitialiseDatabase.
            if ( databaseExists )
            {
                // Ensure that the database is online by checking the NextID is present.
                object nextID = _instance.ExecuteScalar( "SELECT NextID FROM NextID" );
                // A null or DBNull NextID marks a database whose NextID table was emptied by
                // MarkAsOfflineDatabase. The provider then switches to offline mode and opens
                // dataSource directly as the compact file. It clears the local-file flag so that
                // only the offline branch of ActiveConnectionString applies.
                if ( nextID == null || DBNull.Value.Equals( nextID ) )
                {
                    _instance.OpenAsOfflineStore();
                }
            }
		}

		/// <summary>
		/// Opens the compact file at _dataSource itself as the offline store.
		/// </summary>
		private void OpenAsOfflineStore()
		{
			_offline = true;
			_localDataFile = false;
			_offlineConnectionString = string.Format( "DataSource=\"{0}\";", _dataSource );
		}

		#endregion

        /// <summary>
        /// Provider choice for every operation: SqlCe whenever offline or in local-file mode,
        /// SqlClient otherwise. The connection is returned closed; callers open it and dispose it
        /// with using.
        /// </summary>
        private IDbConnection GetConnection()
        {
            IDbConnection conn;
            if ( _offline || _localDataFile )
                conn = new SqlCeConnection( ActiveConnectionString );
            else
                conn = new SqlConnection( ActiveConnectionString );
            return conn;
        }

        /// <summary>
        /// The connection must come from GetConnection under the same mode flags, because the as
        /// cast yields null when the connection type does not match the command type being created.
        /// </summary>
        private IDbCommand CreateCommand( string sql, IDbConnection connection )
        {
            IDbCommand command;
            if ( _offline || _localDataFile )
                command = new SqlCeCommand( sql, connection as SqlCeConnection );
            else
                command = new SqlCommand( sql, connection as SqlConnection );
            return command;
        }

        /// <summary>
        /// Overload used inside transactions. Commands run on a connection with a pending local
        /// transaction must carry that transaction, so every statement in a Save method is created
        /// through this overload.
        /// </summary>
        private IDbCommand CreateCommand( string sql, IDbConnection connection, IDbTransaction transaction )
        {
            IDbCommand command;
            if ( _offline || _localDataFile )
                command = new SqlCeCommand( sql, connection as SqlCeConnection, transaction as SqlCeTransaction );
            else
                command = new SqlCommand( sql, connection as SqlConnection, transaction as SqlTransaction );
            return command;
        }

        /// <summary>
        /// The adapter wraps the given command as its SelectCommand; FillSchema, Fill and the
        /// command builder all work from that SELECT.
        /// </summary>
        private DbDataAdapter CreateAdapter( IDbCommand command )
        {
            DbDataAdapter adapter;
            if ( _offline || _localDataFile )
                adapter = new SqlCeDataAdapter( command as SqlCeCommand );
            else
                adapter = new SqlDataAdapter( command as SqlCommand );
            return adapter;
        }

        /// <summary>
        /// The parameter type is inferred from the value, so a Guid becomes a uniqueidentifier, a
        /// bool a bit and a DateTime a datetime.
        /// </summary>
        private IDbDataParameter CreateParameter( string name, object value )
        {
            IDbDataParameter parameter;
            if ( _offline || _localDataFile )
                parameter = new SqlCeParameter( name, value );
            else
                parameter = new SqlParameter( name, value );
            return parameter;
        }

        private IDbDataParameter CreateParameter( string name, SqlDbType dataType, int size )
        {
            IDbDataParameter parameter;
            if ( _offline || _localDataFile )
                parameter = new SqlCeParameter( name, dataType, size );
            else
                parameter = new SqlParameter( name, dataType, size );
            return parameter;
        }

        /// <summary>
        /// The builders returned here are stored in locals that are not read again. Creating one
        /// binds it to the adapter, so Update can generate INSERT, UPDATE and DELETE commands from
        /// the adapter's SELECT. That SELECT must cover a single table with a primary key.
        /// </summary>
        private DbCommandBuilder CreateCommandBuilder( IDbDataAdapter adapter )
        {
            DbCommandBuilder builder;
            if ( _offline || _localDataFile )
                builder = new SqlCeCommandBuilder( adapter as SqlCeDataAdapter );
            else
                builder = new SqlCommandBuilder( adapter as SqlDataAdapter );
            return builder;
        }

        #region Member Operations

        #region Generate Datasets

		/// <summary>
		/// Null until Initialize has run.
		/// </summary>
		public static LocalDataProvider Instance
		{
			get { return _instance; }
		}

		public string ConnectionString
		{
			get { return _connectionString; }
		}

		/// <summary>
		/// Opens, executes and closes its own connection for one statement and returns the affected
		/// row count. It does not join any caller's transaction.
		/// </summary>
		private int ExcecuteSql( string sql )
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                IDbCommand cmd = CreateCommand( sql, conn );
                return cmd.ExecuteNonQuery();
            }
		}

		/// <summary>
		/// Returns the first column of the first row, or null when the query returns no rows, on a
		/// connection of its own.
		/// </summary>
		private object ExecuteScalar( string sql )
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                IDbCommand cmd = CreateCommand( sql, conn );
                return cmd.ExecuteScalar();
            }
		}

		/// <summary>
		/// Tests whether the WorkItem table contains any records.
		/// </summary>
		/// <returns>[true] if the WorkItem table does not contain any records, otherwise [false].</returns>
		public bool IsDatabaseEmpty()
		{
			// Obtain the number of records in the WorkItem table.
			int itemCount = (int) ExecuteScalar( "SELECT COUNT(*) FROM WorkItem" );
			// COUNT(*) comes back as an int from both providers, which the cast above relies on.
			return ( itemCount == 0 );
		}

		/// <summary>
		/// Marks the database as being offline.
		/// </summary>
		/// <remarks>
		/// Supplied to allow master databases to be converted to offline databases - the original
		/// application used Sql Server 2000 for local databases. This method clears the NextID
		/// table to ensure that the master database becomes unusable.
		/// </remarks>
		public void MarkAsOfflineDatabase()
		{
			// Emptying NextID makes the probe in Initialize read null for this database, so the
			// database is opened in offline mode from then on. A compact file is the offline store
			// itself at once, as Initialize opens it.
			ExcecuteSql( "DELETE FROM NextID" );
			if ( _localDataFile )
			{
				OpenAsOfflineStore();
			}
		}

		/// <summary>
		/// Returns a dataset containing the folders.
		/// </summary>
		/// <returns>DataSet.</returns>
		public BugPadDataSchema GetFolders()
		{
			return GetDataSet( "SELECT * FROM Folder", "Folder" );
		}

		// Returns a DataSet containing the schema that DataTable [tableName] is related too.
		private BugPadDataSchema GetDataSet( string sql, string tableName )
		{
			// Returns a typed BugPadDataSchema with only tableName filled; the other tables stay
			// empty. Constraints are off so child rows can be loaded without their parents, for
			// example history rows whose WorkItem row is not in this set.
			BugPadDataSchema data = new BugPadDataSchema();

			data.EnforceConstraints = false;

            using ( IDbConnection conn = GetConnection() )
            {
                IDbCommand cmd = CreateCommand( sql, conn );
                DbDataAdapter adapter = CreateAdapter( cmd );

                conn.Open();
                // FillSchema copies the source's key information first. Later Merge calls then
                // match rows by primary key instead of appending duplicates.
                adapter.FillSchema( data, SchemaType.Source, tableName );
                adapter.Fill( data, tableName );
            }

			return data;
		}

		/// <summary>
		/// Returns a dataset containing the search folders.
		/// </summary>
		/// <returns>DataSet.</returns>
		public BugPadDataSchema GetSearchFolders()
		{
			return GetDataSet( "SELECT * FROM SearchFolder", "SearchFolder" );
		}

		/// <summary>
		/// Returns the records of the deleted items.
		/// </summary>
		/// <returns>DataSet.</returns>
		private BugPadDataSchema GetDeletedItems()
		{
			return GetDataSet( "SELECT * FROM DeletedItem", "DeletedItem" );
		}

		/// <summary>
		/// Returns the work items contained in a folder.
		/// </summary>
		/// <param name="folderID">Identifier of the folder whose work items are returned.</param>
		/// <returns>DataSet.</returns>
		public BugPadDataSchema GetWorkItemsForFolder( Guid folderID )
		{
			// Guid.ToString gives the hyphenated "D" format, which both engines convert from a
			// quoted literal in the comparison.
			return GetDataSet( "SELECT * FROM WorkItem WHERE FolderID = '" + folderID.ToString() + "'",
				"WorkItem" );
		}

		/// <summary>
		/// Returns the work items matching the specified search folder criteria.
		/// </summary>
		/// <param name="parentFolderID">Identifier of the folder that the items must be stored in, or [null].</param>
		/// <param name="condition">The query string.</param>
		/// <returns>DataSet.</returns>
		public BugPadDataSchema GetWorkItemsForSearchFolder( Guid parentFolderID, ICondition condition )
		{
            // The builder gets the schema and one named entity type. The SQL it returns for the
            // condition is then extended with a folder filter.
            SqlQueryBuilder builder = new SqlQueryBuilder( _schema );
            builder.EntityTypes.Add( "Built-In Values", typeof( BuiltInValues ) );

			string query = "";
            
            if ( condition != null )
            {
                query = builder.GetSql( "WorkItem", condition );
            }

			// Guid.Empty means no folder restriction. Otherwise the filter is appended: a " WHERE
			// " is added if the generated SQL has none, else the filter is joined with AND.
			// Example: "... FROM WorkItem WHERE Status = 1" gains " AND  WorkItem.FolderID =
			// '...'".
			if ( !Guid.Empty.Equals( parentFolderID ) )
			{
				if ( query.IndexOf( " WHERE " ) < 0 )
				{
					query += " WHERE ";
				}
				else
				{
					query += " AND ";
				}
				query += " WorkItem.FolderID = '" + parentFolderID.ToString() + "' ";
			}

			return GetDataSet( query, "WorkItem" );
		}

		/// <summary>
		/// Returns the history for a work item.
		/// </summary>
		/// <param name="workItemID">Identifier of work item whose history is being returned.</param>
		/// <returns>DataSet.</returns>
		public BugPadDataSchema GetWorkItemHistory( Guid workItemID )
		{
			return GetDataSet( "SELECT * FROM WorkItemHistory WHERE WorkItemID = '" + 
				workItemID.ToString() + "'", "WorkItemHistory" );
		}

		/// <summary>
		/// Returns the attachments for a work item.
		/// </summary>
		/// <param name="workItemID">Identifier of work item being returned.</param>
		/// <returns>DataSet.</returns>
		public BugPadDataSchema GetWorkItemAttachments( Guid workItemID )
		{
			// The public overload leaves out the Data column, so listing attachments does not load
			// file contents.
			return GetWorkItemAttachments( workItemID, false );
		}

		/// <summary>
		/// Returns the attachments for a work item.
		/// </summary>
		/// <param name="workItemID">Identifier of work item being returned.</param>
		/// <param name="includeAttachmentData">If [true], then the data stored in attachment is returned,
		/// otherwise [false].</param>
		/// <returns>DataSet.</returns>
		private BugPadDataSchema GetWorkItemAttachments( Guid workItemID, bool includeAttachmentData )
		{
			string query;
			// Only synchronisation asks for the Data column, so attachment contents travel in sync
			// data sets and sync files.
			if ( includeAttachmentData )
			{
				query = "SELECT * FROM Attachment WHERE WorkItemID = '" + workItemID.ToString() + "'";
			}
			else
			{
				query = 
                    "SELECT AttachmentID, WorkItemID, FileName FROM Attachment WHERE WorkItemID = '" +
                    workItemID.ToString() + "'";
			}
			return GetDataSet( query, "Attachment" );
		}

		/// <summary>
		/// Returns a DataSet representing a work item.
		/// </summary>
		/// <param name="workItemID">Identifier of work item.</param>
		/// <returns>DataSet.</returns>
		public BugPadDataSchema GetWorkItem( Guid workItemID )
		{
			string query =  "SELECT * FROM WorkItem WHERE WorkItemID = '" + workItemID.ToString() + "'";
			return GetDataSet( query, "WorkItem" );
		}

		/// <summary>
		/// Returns a DataSet representing a work item.
		/// </summary>
		/// <param name="workItemNo">Number of work item.</param>
		/// <returns>DataSet.</returns>
		public BugPadDataSchema GetWorkItem( string workItemNo )
		{
			// Work item numbers are strings. Single quotes are doubled so a number containing one
			// still forms a valid SQL literal, and null searches for an empty number.
			string query =  "SELECT * FROM WorkItem WHERE WorkItemNo = '" + ( workItemNo ?? "" ).Replace( "'", "''" ) + "'";
			return GetDataSet( query, "WorkItem" );
		}

		/// <summary>
		/// Returns the FileOperation rows stored for one sync file id by RecordFileOperation.
		/// </summary>
		public BugPadDataSchema GetFileOperation( Guid fileID )
		{
			string query = "SELECT * FROM FileOperation WHERE FileID = '" + fileID.ToString() + "'";
			return GetDataSet( query, "FileOperation" );
		}

        #endregion

		#region Update Database

		/// <summary>
		/// Updates the database with the changes in the [folderData] DataSet, assumes that the folders
		/// are hierarchical and will take care of any dependancy ordering.
		/// </summary>
		/// <param name="folderData">DataSet.</param>
		public void SaveFolder( DataSet folderData )
		{
            // All folder changes, plus the DeletedItem rows for removed folders, commit in one
            // transaction. An exception before Commit leaves the transaction uncommitted when it
            // is disposed.
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                using ( IDbTransaction trans = conn.BeginTransaction() )
                {
                    // Create a data adapter for the Folder table that is enlisted in the
                    // transaction.
                    IDbCommand selectCommand = CreateCommand( "SELECT * FROM Folder", conn, trans );
                    DbDataAdapter adapter = CreateAdapter( selectCommand );
                    DbCommandBuilder commandBuilder = CreateCommandBuilder( adapter );

                    // Detect any folders that have been deleted, we'll need to record their ID in
                    // the DeleteItem table so that the deletion will get propagated correctly.
                    DataView deletedRows = new DataView( folderData.Tables[ "Folder" ] );
                    // A view filtered to Deleted rows still exposes their original values, which
                    // is how the FolderID of a removed row is read here.
                    deletedRows.RowStateFilter = DataViewRowState.Deleted;
                    foreach ( DataRowView row in deletedRows )
                    {
                        // Folder deletions carry no base date, so RecordDeletedItem stores NULL in
                        // LastModifiedBase.
                        RecordDeletedItem( (Guid) row[ "FolderID" ], DateTime.MinValue, conn, trans );
                    }

                    // Build an array of all the rows, we'll be extracting them one by one.
                    ArrayList rows = new ArrayList( folderData.Tables[ "Folder" ].Rows.Count );
                    foreach ( DataRow row in folderData.Tables[ "Folder" ].Rows )
                    {
                        rows.Add( row );
                    }

                    // Iterate the folders to update, save any that are parents (or do not have a
                    // parent).  Otherwise, save them at the end of the iteration in the hope that
                    // their parent will have been saved in the mean time.
                    while ( rows.Count > 0 )
                    {
                        // Rows are taken from the front of a queue, and an Added child whose
                        // parent is still queued goes to the back, so parents are inserted first.
                        // Example: queue [B (parent A), A] defers B, saves A, then saves B on the
                        // next pass.
                        DataRow[] targetRows = new DataRow[] { (DataRow) rows[ 0 ] };
                        rows.RemoveAt( 0 );
                        bool canUpdate = true;
                        // Only Added rows with a ParentID are checked against the rest of the
                        // queue. Modified, deleted and unchanged rows are passed to Update as soon
                        // as they reach the front.
                        if ( targetRows[ 0 ].RowState == DataRowState.Added &&
                             !targetRows[ 0 ].IsNull( "ParentID" ) )
                        {
                            foreach ( DataRow testRow in rows )
                            {
                                if ( (Guid) testRow[ "FolderID" ] == (Guid) targetRows[ 0 ][ "ParentID" ] )
                                {
                                    canUpdate = false;
                                    break;
                                }
                            }
                        }

                        if ( canUpdate )
                        {
                            // Update with a one-row array writes just that row and accepts its
                            // changes, so a later call does not write it again.
                            adapter.Update( targetRows );
                        }
                        else
                        {
                            // A deferred row is retried after every row now ahead of it has been
                            // handled.
                            rows.Add( targetRows[ 0 ] );
                        }
                    }

                    trans.Commit();
                }
            }
        }

		/// <summary>
		/// Updates the database with the changes in the [folderData] DataSet, assumes that the folders
		/// are hierarchical and will take care of any dependancy ordering.
		/// </summary>
		/// <param name="folderData">DataSet.</param>
		public void SaveSearchFolder( DataSet folderData )
		{
            // Same queue ordering as SaveFolder, using SearchFolderID and ParentSearchFolderID,
            // with deletions recorded in DeletedItem inside the same transaction.
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                using ( IDbTransaction trans = conn.BeginTransaction() )
                {
                    // Create a data adapter for the Folder table that is enlisted in the
                    // transaction.
                    IDbCommand selectCommand = CreateCommand( "SELECT * FROM SearchFolder", conn, trans );
                    DbDataAdapter adapter = CreateAdapter( selectCommand );
                    DbCommandBuilder commandBuilder = CreateCommandBuilder( adapter );

                    // Detect any folders that have been deleted, we'll need to record their ID in
                    // the DeleteItem table so that the deletion will get propagated correctly.
                    DataView deletedRows = new DataView( folderData.Tables[ "SearchFolder" ] );
                    deletedRows.RowStateFilter = DataViewRowState.Deleted;
                    foreach ( DataRowView row in deletedRows )
                    {
                        RecordDeletedItem( (Guid) row[ "SearchFolderID" ], DateTime.MinValue, conn, trans );
                    }

                    // Build an array of all the rows, we'll be extracting them one by one.
                    ArrayList rows = new ArrayList( folderData.Tables[ "SearchFolder" ].Rows.Count );
                    foreach ( DataRow row in folderData.Tables[ "SearchFolder" ].Rows )
                    {
                        rows.Add( row );
                    }

                    // Iterate the folders to update, save any that are parents (or do not have a
                    // parent).  Otherwise, save them at the end of the iteration in the hope that
                    // their parent will have been saved in the mean time.
                    while ( rows.Count > 0 )
                    {
                        DataRow[] targetRows = new DataRow[] { (DataRow) rows[ 0 ] };
                        rows.RemoveAt( 0 );
                        bool canUpdate = true;
                        if ( targetRows[ 0 ].RowState == DataRowState.Added && 
                            !targetRows[ 0 ].IsNull( "ParentSearchFolderID" ) )
                        {
                            // The deferred row is re-queued as soon as its parent is found later
                            // in the queue; canUpdate turns false only in that case.
                            bool hasParent = false; 
                            foreach ( DataRow testRow in rows )
                            {
                                if ( (Guid) testRow[ "SearchFolderID" ] == (Guid) targetRows[ 0 ]
                                    [ "ParentSearchFolderID" ] )
                                {
                                    hasParent = true;
                                    canUpdate = false;
                                    break;
                                }
                            }
                            if ( hasParent )
                            {
                                rows.Add( targetRows[ 0 ] );
                            }
                        }

                        if ( canUpdate )
                        {
                            adapter.Update( targetRows );
                        }
                    }

                    trans.Commit();
                }
            }
        }

		/// <summary>
		/// Updates the database with the changes in the [deletedItems] DataSet.
		/// </summary>
		/// <param name="deletedItems">DataSet.</param>
		private void SaveDeletedItems( DataSet deletedItems )
		{
            // Writes the DeletedItem table in one transaction. Rows are inserted only if they are
            // Added, which the Prepare methods arrange before this is called during
            // synchronisation.
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                using ( IDbTransaction trans = conn.BeginTransaction() )
                {
                    // Create a data adapter for the DeletedItem table that is enlisted in the
                    // transaction.
                    IDbCommand selectCommand = CreateCommand( "SELECT * FROM DeletedItem", conn, trans );
                    DbDataAdapter adapter = CreateAdapter( selectCommand );
                    DbCommandBuilder commandBuilder = CreateCommandBuilder( adapter );

                    // Update the deleted items.
                    adapter.Update( deletedItems, "DeletedItem" );

                    trans.Commit();
                }
            }
		}

		/// <summary>
		/// Updates the database with the changes in the [workItemData] DataSet.
		/// </summary>
		/// <param name="workItemData">DataSet.</param>
		public void SaveWorkItem( DataSet workItemData )
		{
            // Writes a work item set in a fixed order inside one transaction: inserted and
            // modified work items first, then history, then attachments, and work item deletions
            // last. Child rows are therefore changed before their parent row is removed.
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                using ( IDbTransaction trans = conn.BeginTransaction() )
                {
                    // Create a data adapter for the WorkItem table that is enlisted in the
                    // transaction.
                    IDbCommand selectCommand = CreateCommand( "SELECT * FROM WorkItem", conn, trans );
                    DbDataAdapter adapter = CreateAdapter( selectCommand );
                    DbCommandBuilder commandBuilder = CreateCommandBuilder( adapter );

                    // Create a data adapter for the WorkItemHistory table that is enlisted in the
                    // transaction.
                    selectCommand = CreateCommand( "SELECT * FROM WorkItemHistory", conn, trans );
                    DbDataAdapter historyAdapter = CreateAdapter( selectCommand );
                    DbCommandBuilder historyCommandBuilder = CreateCommandBuilder( historyAdapter );

                    // Create a data adapter for the Attachment table that is enlisted in the
                    // transaction.
                    if ( workItemData.Tables.Contains( "Attachment" ) && 
                        workItemData.Tables[ "Attachment" ].Columns.Contains( "Data" ) )
                        selectCommand = CreateCommand( "SELECT * FROM Attachment", conn, trans );
                    else
                        selectCommand = CreateCommand( 
                            "SELECT AttachmentID, WorkItemID, FileName FROM Attachment", conn, trans );
                    // The attachment SELECT chosen above matches the caller's columns. When the
                    // caller's table has no Data column, the generated UPDATE commands leave
                    // stored file contents untouched.
                    DbDataAdapter attachmentAdapter = CreateAdapter( selectCommand );
                    DbCommandBuilder attachmentCommandBuilder = CreateCommandBuilder( attachmentAdapter );

                    ArrayList workItems = new ArrayList( workItemData.Tables[ "WorkItem" ].Rows.Count );
                    ArrayList deletedWorkItems = new ArrayList();

                    // Detect any work items that have been deleted, we'll need to record their ID in
                    // the DeleteItem table so that the deletion will get propagated correctly.
                    DataView deletedRows = new DataView( workItemData.Tables[ "WorkItem" ] );
                    deletedRows.RowStateFilter = DataViewRowState.Deleted;
                    foreach ( DataRowView row in deletedRows )
                    {
                        // Deleted rows are held back so they can be written after their history
                        // and attachments are removed.
                        deletedWorkItems.Add( row.Row );
                        // Record the item locally for update to master later.
                        if ( Convert.IsDBNull( row[ "LastModifiedBase" ] ) )
                        {
                            // LastModifiedBase is the LastModified value last received from the
                            // master; DBNull is passed on as DateTime.MinValue, which becomes
                            // NULL.
                            RecordDeletedItem( (Guid) row[ "WorkItemID" ], DateTime.MinValue, conn, trans );
                        }
                        else
                        {
                            // Storing the base date with the deletion lets
                            // PrepareRowsForUpdateMasterDatabase compare it with the master's work
                            // item before applying the delete.
                            RecordDeletedItem( (Guid) row[ "WorkItemID" ], (DateTime) row[ "LastModifiedBase" ],
                                conn, trans );
                        }
                    }

                    // Iterate over the other work item rows (those that have not been deleted) so that
                    // they can be updated.
                    foreach ( DataRow row in workItemData.Tables[ "WorkItem" ].Rows )
                    {
                        if ( row.RowState != DataRowState.Deleted )
                        {
                            workItems.Add( row );
                        }
                    }
                    // ToArray(typeof(DataRow)) produces the typed DataRow[] that the row-array
                    // overload of Update needs.
                    DataRow[] rows = (DataRow[]) workItems.ToArray( typeof( DataRow ) );
                    DataRow[] deleted = (DataRow[]) deletedWorkItems.ToArray( typeof( DataRow ) );

                    // Propagate the changes to the database.
                    adapter.Update( rows );
                    // Change sets without history or attachment tables are allowed; the matching
                    // adapters are then left unused.
                    if ( workItemData.Tables.Contains( "WorkItemHistory" ) )
                    {
                        historyAdapter.Update( workItemData, "WorkItemHistory" );
                    }
                    if ( workItemData.Tables.Contains( "Attachment" ) )
                    {
                        attachmentAdapter.Update( workItemData, "Attachment" );
                    }
                    // Deleted work items are written only after the history and attachment
                    // deletions above have run.
                    adapter.Update( deleted );

                    trans.Commit();
                }
            }
        }

		/// <summary>
		/// Records the GUID of an item that has been deleted.
		/// </summary>
		/// <param name="recordID">Identifier of the item that has been deleted.</param>
		/// <param name="lastModifiedBase">Last modified base date of the item, or DateTime.MinValue.</param>
		/// <param name="connection">Open connection.</param>
		/// <param name="transaction">Transaction the commands are enlisted in.</param>
		private void RecordDeletedItem( Guid recordID, DateTime lastModifiedBase, IDbConnection connection, 
            IDbTransaction transaction )
		{
            // Check that the folder id doesn't exist in the DeletedItem table, to avoid the proposition
            // of recording the folder during the save of its items, and then again when the folder
            // itself is saved.
            string cmdText = "SELECT Count(1) FROM DeletedItem WHERE DeletedID = @DeletedID";
            // Runs on the caller's connection and transaction, so the check, the insert and the
            // caller's save commit or roll back together.
            IDbCommand cmd = CreateCommand( cmdText, connection, transaction );
            cmd.Parameters.Add( CreateParameter( "@DeletedID", recordID ) );
            int existingRecords = (int) cmd.ExecuteScalar();
            // A duplicate id is skipped, and the first recorded deletion keeps its date and base.
            // DeleteRemovedRecords depends on this, since its saves re-record ids that are already
            // listed.
            if ( existingRecords >= 1 )
                return;

            // DateTime.MinValue is the caller's marker for "no base date". It becomes a literal
            // NULL in the statement rather than a parameter.
            if ( lastModifiedBase == DateTime.MinValue )
                cmdText = "INSERT INTO DeletedItem (DeletedID, DeletedDate, LastModifiedBase) VALUES "
                          + "(@DeletedID , @DeletedDate, NULL)";
            else
                cmdText = "INSERT INTO DeletedItem (DeletedID, DeletedDate, LastModifiedBase) VALUES "
                          + "(@DeletedID , @DeletedDate, @LastModifiedBase)";
            
            cmd = CreateCommand( cmdText, connection, transaction );
            cmd.Parameters.Add( CreateParameter( "@DeletedID", recordID ) );
            // The deletion date is read with GETDATE on the same connection and transaction, so it
            // comes from the database engine's clock rather than the client's.
            cmd.Parameters.Add( CreateParameter( "@DeletedDate", GetServerDateTime( connection, transaction ) ) );
            if ( lastModifiedBase != DateTime.MinValue )
                cmd.Parameters.Add( CreateParameter( "@LastModifiedBase", lastModifiedBase ) );
            
            cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Stores one FileOperation row for a sync file; import tells whether the file was read or
		/// written. It uses its own connection, outside any transaction.
		/// </summary>
		public void RecordFileOperation( Guid fileID, Guid operationID, bool import )
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                string cmdText = "INSERT INTO FileOperation (OperationID, FileID, Import, FileDateTime) "
                    + "VALUES (@OperationID, @FileID, @Import, @FileDateTime)";
                IDbCommand cmd = CreateCommand( cmdText, conn );
                cmd.Parameters.Add( CreateParameter( "@OperationID", operationID ) );
                cmd.Parameters.Add( CreateParameter( "@FileID", fileID ) );
                cmd.Parameters.Add( CreateParameter( "@Import", import ) );
                // The database clock supplies FileDateTime here, while CreateSynchFile stamps the
                // file's own row with the local clock.
                cmd.Parameters.Add( CreateParameter( "@FileDateTime", GetServerDateTime( conn, null ) ) );
                cmd.ExecuteNonQuery();
            }
		}

		#endregion

		/// <summary>
		/// Opens a connection only to read the database engine's current time.
		/// </summary>
		public DateTime GetServerDateTime()
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                return GetServerDateTime( conn, null );
            }
		}

        /// <summary>
        /// GETDATE is evaluated by whichever engine the connection points to, and the cast expects
        /// a datetime result.
        /// </summary>
        private DateTime GetServerDateTime( IDbConnection connection, IDbTransaction transaction )
        {
            IDbCommand cmd = CreateCommand( "SELECT GETDATE()", connection, transaction );
            return (DateTime) cmd.ExecuteScalar();
        }

		public void SaveAttachment( Guid attachmentID, string localFileName )
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                using ( IDbTransaction trans = conn.BeginTransaction() )
                {
                    // The helper receives the open connection, the transaction, the table and
                    // column to write, the key column and a key value already wrapped in quotes.
                    SqlBinaryDataManagerLocal.StoreFile( localFileName, 
                        conn, trans,
                        // Data To be inserted
                        "Attachment", "Data", 
                        // WHERE clause to ensure you're inserting into the right record
                        "AttachmentID", "'" + attachmentID.ToString() + "'" );
                    // The transaction commits only if StoreFile returns without throwing.
                    trans.Commit();
                }
            }
		}

		public void GetAttachment( Guid attachmentID, string localFileName )
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                // Reads without a transaction; the key value is passed already wrapped in quotes,
                // as in SaveAttachment.
                SqlBinaryDataManagerLocal.FetchFile( localFileName, 
                    conn, null,
                    // Table and column to be read from
                    "Attachment", "Data", 
                    // WHERE clause to ensure the attachment of the interest is the one read from
                    "AttachmentID", "'" + attachmentID.ToString() + "'" );
            }
		}

		public int GetNextID()
		{
			// Offline databases cannot reserve numbers, so new offline work items get 0.
			// PrepareRowsForUpdateMasterDatabase later replaces a "0" WorkItemNo with a fresh
			// number from the master.
			if ( _offline )
			{
				return 0;
			}

			// Open a connection, set a transaction in a serializable isolation level to avoid 
			// race conditions whilst calculating the next ID to use, and execute the command 
			// to obtain the next free ID.
            using ( IDbConnection conn = GetConnection() )
            {
                // The increment and the read run in one serializable transaction, so two callers
                // cannot receive the same number.
                conn.Open();
                // Create a transaction to ensure that we can be granular in our isolation levels.
                using ( IDbTransaction trans = conn.BeginTransaction( IsolationLevel.Serializable ) )
                {
                    // Create a command to update and return the next id.
                    IDbCommand cmd = CreateCommand( "UPDATE NextID SET NextID = NextID + 1", conn, trans );

                    // Execute the command - this will lock the table until we call commit on the transaction.
                    cmd.ExecuteNonQuery();

                    // Retrieve the next ID and convert it to an integer.
                    cmd = CreateCommand( "SELECT NextID FROM NextID", conn, trans );
                    // A non-int result, such as null from an empty NextID table, yields 0, the
                    // same value used offline.
                    object tmpValue = cmd.ExecuteScalar();
                    int nextID;
                    if ( tmpValue is int )
                        nextID = (int) tmpValue;
                    else
                        nextID = 0;
                    // Committing releases the lock taken by the UPDATE. The value read is the
                    // incremented one: NextID 41 becomes 42, and 42 is returned.
                    trans.Commit();
                    return nextID;
                }
            }
        }

		/// <summary>
		/// Returns the preferences.
		/// </summary>
		/// <returns>DataSet.</returns>
		public DataSet GetPreferences()
		{
			// A plain DataSet is returned here instead of the typed schema; FillSchema adds the
			// Preferences key so Merge and Update can match rows.
			DataSet preferences = new DataSet();

            using ( IDbConnection conn = GetConnection() )
            {
                IDbCommand cmd = CreateCommand( "SELECT * FROM Preferences", conn );
                DbDataAdapter adapter = CreateAdapter( cmd );

                conn.Open();
                adapter.FillSchema( preferences, SchemaType.Source, "Preferences" );
                adapter.Fill( preferences, "Preferences" );
            }

			return preferences;
		}

		/// <summary>
		/// Updates the preferences.
		/// </summary>
		/// <param name="preferences">DataSet.</param>
		public void SavePreferences( DataSet preferences )
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                using ( IDbTransaction trans = conn.BeginTransaction() )
                {
                    // Create a data adapter for the Preferences table that is enlisted in the transaction.
                    IDbCommand selectCommand = CreateCommand( "SELECT * FROM Preferences", conn, trans );
                    DbDataAdapter adapter = CreateAdapter( selectCommand );
                    DbCommandBuilder commandBuilder = CreateCommandBuilder( adapter );

                    // Propagate the changes to the database.
                    adapter.Update( preferences, "Preferences" );

                    trans.Commit();
                }
            }
        }

		/// <summary>
		/// Returns a list of the kinds of work items in the database.
		/// </summary>
		/// <remarks>Returns the "Type", "Status", "Severity" and "AssignedTo" lookup tables.</remarks>
		/// <returns>DataSet.</returns>
		public DataSet GetLookups()
		{
			// Fills four lookup tables into one untyped DataSet, each with its key from
			// FillSchema.
			DataSet lookups = new DataSet();

            using ( IDbConnection conn = GetConnection() )
            {
                // The lookup data must be calculated in the context of a transaction to avoid race
                // conditions when opening multiple connections.
                conn.Open();

                // All four reads share one transaction, so the lookups are read as one unit.
                using ( IDbTransaction trans = conn.BeginTransaction() )
                {
                    IDbCommand cmd = CreateCommand( "SELECT * FROM WorkItemType", conn, trans );
                    DbDataAdapter adapter = CreateAdapter( cmd );
                    adapter.FillSchema( lookups, SchemaType.Source, "WorkItemType" );
                    adapter.Fill( lookups, "WorkItemType" );

                    cmd = CreateCommand( "SELECT * FROM WorkItemStatus", conn, trans );
                    adapter = CreateAdapter( cmd );
                    adapter.FillSchema( lookups, SchemaType.Source, "WorkItemStatus" );
                    adapter.Fill( lookups, "WorkItemStatus" );

                    cmd = CreateCommand( "SELECT * FROM WorkItemSeverity", conn, trans );
                    adapter = CreateAdapter( cmd );
                    adapter.FillSchema( lookups, SchemaType.Source, "WorkItemSeverity" );
                    adapter.Fill( lookups, "WorkItemSeverity" );

                    cmd = CreateCommand( "SELECT * FROM WorkItemAssignedTo", conn, trans );
                    adapter = CreateAdapter( cmd );
                    adapter.FillSchema( lookups, SchemaType.Source, "WorkItemAssignedTo" );
                    adapter.Fill( lookups, "WorkItemAssignedTo" );

                    trans.Commit();
                }
            }
			return lookups;
		}

		/// <summary>
		/// Updates the lookups.
		/// </summary>
		/// <param name="lookupData">DataSet.</param>
		public void SaveLookups( DataSet lookupData )
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                using ( IDbTransaction trans = conn.BeginTransaction() )
                {
                    // Create a data adapter for the WorkItemType table that is enlisted in the transaction.
                    IDbCommand selectCommand = CreateCommand( "SELECT * FROM WorkItemType", conn, trans );
                    DbDataAdapter adapter = CreateAdapter( selectCommand );
                    DbCommandBuilder commandBuilder = CreateCommandBuilder( adapter );

                    // Create a data adapter for the WorkItemStatus table that is enlisted in the transaction.
                    selectCommand = CreateCommand( "SELECT * FROM WorkItemStatus", conn, trans );
                    DbDataAdapter statusAdapter = CreateAdapter( selectCommand );
                    DbCommandBuilder statusCommandBuilder = CreateCommandBuilder( statusAdapter );

                    // Create a data adapter for the WorkItemSeverity table that is enlisted in the transaction.
                    selectCommand = CreateCommand( "SELECT * FROM WorkItemSeverity", conn, trans );
                    DbDataAdapter severityAdapter = CreateAdapter( selectCommand );
                    DbCommandBuilder severityCommandBuilder = CreateCommandBuilder( severityAdapter );

                    // Create a data adapter for the WorkItemAssignedTo table that is enlisted in the transaction.
                    selectCommand = CreateCommand( "SELECT * FROM WorkItemAssignedTo", conn, trans );
                    DbDataAdapter assignedToAdapter = CreateAdapter( selectCommand );
                    DbCommandBuilder assignedToCommandBuilder = CreateCommandBuilder( assignedToAdapter );

                    // Propagate the changes to the database.
                    adapter.Update( lookupData, "WorkItemType" );
                    // The four tables are written in order (type, status, severity, assigned-to)
                    // and commit together or not at all.
                    statusAdapter.Update( lookupData, "WorkItemStatus" );
                    severityAdapter.Update( lookupData, "WorkItemSeverity" );
                    assignedToAdapter.Update( lookupData, "WorkItemAssignedTo" );

                    trans.Commit();
                }
            }
		}

		/// <summary>
		/// Returns the user roles defined in the database and a list of the users.
		/// </summary>
		/// <returns>DataSet.</returns>
		public DataSet GetUsersAndRoles()
		{
			// Runs the server's sp_helpuser and sp_helprole procedures, which exist only on a SQL
			// Server catalog. The User table is derived from UserRole by keeping each distinct
			// UserName in first-seen order.
			DataSet usersAndRoles = new DataSet();

            using ( IDbConnection conn = GetConnection() )
            {
                IDbCommand cmd = CreateCommand( "sp_helpuser", conn );
                cmd.CommandType = CommandType.StoredProcedure;
                DbDataAdapter adapter = CreateAdapter( cmd );

                conn.Open();
                adapter.Fill( usersAndRoles, "UserRole" );

                cmd = CreateCommand( "sp_helprole", conn );
                cmd.CommandType = CommandType.StoredProcedure;
                adapter = CreateAdapter( cmd );
                adapter.Fill( usersAndRoles, "Role" );

                // Calculate a list of the users from the UserRole table.
                DataTable table = new DataTable( "User" );
                table.Columns.Add( "UserName", typeof( string ) );
                usersAndRoles.Tables.Add( table );
                // The Hashtable serves as a set whose values are null. Example: UserRole rows (a,
                // r1), (a, r2), (b, r1) give User rows a and b.
                Hashtable userList = new Hashtable();
                foreach ( DataRow row in usersAndRoles.Tables[ "UserRole" ].Rows )
                {
                    if ( !userList.Contains( row[ "UserName" ] ) )
                    {
                        DataRow newRow = table.NewRow();
                        newRow[ "UserName" ] = row[ "UserName" ];
                        table.Rows.Add( newRow );
                        userList.Add( row[ "UserName" ], null );
                    }
                }
            }

			return usersAndRoles;
		}

		/// <summary>
		/// Returns whether the current user is in the specified role or not.
		/// </summary>
		/// <param name="roleName">Name of the role to test.</param>
		/// <returns>[true] if the current user is a member of the role, otherwise [false].</returns>
		public bool UserIsInRole( string roleName )
		{
            using ( IDbConnection conn = GetConnection() )
            {
                conn.Open();
                string query = "SELECT IS_MEMBER( @RoleName )";
                IDbCommand cmd = CreateCommand(  query, conn );
                cmd.Parameters.Add( CreateParameter( "@RoleName", roleName ) );

                // IS_MEMBER returns 1 for a member, 0 for a non-member and NULL for an unknown
                // role. NULL and any value other than 1 give false.
                object returnValue = cmd.ExecuteScalar();
                if ( returnValue == null || DBNull.Value.Equals( returnValue ) )
                    return false;
                else
                    return ( ( (int) returnValue ) == 1 );
            }
        }

		/// <summary>
		/// Creates the named database.
		/// </summary>
		/// <param name="databaseName">Name of the database to create.</param>
		internal void CreateDatabase( string databaseName )
		{
			// In local-file mode the compact file named by ActiveConnectionString is created and
			// databaseName is not used.
			if ( LocalDataFile )
			{
				// Create the database.
				SqlCeEngine engine = new SqlCeEngine( ActiveConnectionString );
				engine.CreateDatabase();
			}
			else
			{
				// Only letters, digits and underscores are allowed in the database name.
				foreach ( char c in databaseName.ToCharArray() )
				{
					// The name goes into the CREATE DATABASE text directly, because that statement
					// cannot take the name as a parameter. Only ASCII letters, digits and
					// underscores are accepted; any other character throws ArgumentException
					// before a connection is opened.
					if ( !( ( c >= 'a' && c <= 'z' ) || ( c >= 'A' && c <= 'Z' ) ||
						( c >= '0' && c <= '9' ) || c == '_' ) )
					{
						throw new ArgumentException( "Invalid character in database name." );
					}
				}

                using ( IDbConnection conn = GetConnection() )
                {
                    // Open a connection to the master database.
                    conn.Open();

                    // Create the database.
                    IDbCommand command = CreateCommand( "Create Database " + databaseName, conn );
                    // The new database is created on the server of the provider's current
                    // connection string.
                    command.ExecuteNonQuery();
                }
            }
		}

		/// <summary>
		/// Moves the local database store to the specified location.
		/// </summary>
		/// <param name="newLocation">Path of the new database file.</param>
		public void MoveLocalDatabase( string newLocation )
		{
			// Get the offline connection string.
			bool wasOffline = _offline;
			if ( !_offline )
			{
				// When online this finds or creates the offline file and fills
				// _offlineConnectionString; it also switches to the offline file, so the mode is
				// put back at the end.
				GetSynchConnectionString( _dataSource, _databaseName );				
			}

			// Remove the destination database if it exists.
			if ( File.Exists( newLocation ))
			{
				// The destination is deleted first because Compact writes a new file and fails
				// when the target already exists.
				File.Delete( newLocation );
			}
			
			// Compact the database to the specified location.
			SqlCeEngine engine = new SqlCeEngine( _offlineConnectionString );
			// The engine was bound to the current file before this reassignment. Compact then
			// writes a compacted copy to the new path, which becomes the active offline file; the
			// old file is not deleted.
			_offlineConnectionString = string.Format( "DataSource=\"{0}\";", newLocation );
			engine.Compact( _offlineConnectionString );

			// Remove then Add replaces the stored string under the same key, and
			// SaveLocalPreferences persists the new location for later sessions.
			Preferences.Instance.LocalDataStores.Remove( _dataSource + "." + _databaseName );
			Preferences.Instance.LocalDataStores.Add( _dataSource + "." + _databaseName, _offlineConnectionString );
			Preferences.Instance.SaveLocalPreferences();
			SetOffline( wasOffline );
		}

        /// <summary>
        /// Runs embedded SQL scripts on one open connection in order: roles (server only), schema,
        /// permissions (server only), then seed data unless localCopyOnly is set.
        /// GetSynchConnectionString passes true, so a fresh offline file receives the schema and
        /// gets its rows from the master.
        /// </summary>
        internal void InitialiseDatabase( bool localCopyOnly )
		{
			using ( IDbConnection conn = GetConnection() )
			{
				conn.Open();
				if ( !_localDataFile && !_offline )
				{
					ExcecuteScript( "InitRoles.sql", conn );
				}
				ExcecuteScript( "CreateDatabase.sql", conn );
				if ( !_localDataFile && !_offline )
				{
					ExcecuteScript( "GrantPermissions.sql", conn );
				}
				if ( !localCopyOnly )
				{
					ExcecuteScript( "PrepopulateDatabase.sql", conn );
				}
			}
		}

        /// <summary>
        /// Loads a script resource from the Scripts namespace. The compact engine gets a rewritten
        /// script split into single statements; the server gets the text unchanged as one batch.
        /// </summary>
        private void ExcecuteScript( string resource, IDbConnection connection )
		{
			Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(
				"WelveTec.BugPadFormsUI.Scripts." + resource );
			StreamReader reader = new StreamReader( s );
			string sql = reader.ReadToEnd();
			reader.Close();
            if ( _localDataFile || _offline )
            {
                // Server-only syntax is stripped for the compact engine. Order matters:
                // "TEXTIMAGE_ON [PRIMARY]" is removed before "ON [PRIMARY]", otherwise the shorter
                // replacement would leave a stray "TEXTIMAGE_".
                sql = sql.Replace( "[dbo].", "" );
                sql = sql.Replace( "TEXTIMAGE_ON [PRIMARY]", "" );
                sql = sql.Replace( "ON [PRIMARY]", "" );
                sql = sql.Replace( "WITH NOCHECK ", "" );
                sql = sql.Replace( " CLUSTERED", "" );
                    
                // Statements in the scripts are separated by "!", and each piece is run as its own
                // command, one statement per command.
                string[] cmds = sql.Split( '!' );
                foreach (string cmdtext in cmds)
                {
                    // A piece whose trimmed text starts with "--" is skipped as a whole, including
                    // anything after the comment lines in that piece.
                    if ( !cmdtext.Trim().StartsWith( "--" ) )
                    {                        
                        IDbCommand cmd = CreateCommand( cmdtext, connection );
                        cmd.ExecuteNonQuery();         
                    }
                }
            }
            else
            {
            	IDbCommand cmd = CreateCommand( sql, connection );
                cmd.ExecuteNonQuery();
            }
		}

        #endregion Member Operations

		#region Offline Database Operations

        #region Status & Options
		/// <summary>
		/// Returns whether the application is in offline mode.
		/// </summary>
		public bool Offline
		{
			// True while the active database is the compact offline file; synchronisation methods
			// may change it temporarily during their calls.
			get { return _offline; }
		}

        /// <summary>
        /// Takes the current database, offline.
        /// </summary>
        /// <param name="updateSynchDatabase">[true] to update the offline database from the master database.</param>
		public void GoOffline( bool updateSynchDatabase )
		{
			// Already offline: nothing to do. Otherwise GetSynchConnectionString readies the
			// offline file and sets _offline, and the optional refresh pulls master changes into
			// the file first.
			if ( _offline )
			{
				return;
			}
			
			GetSynchConnectionString( _dataSource, _databaseName );

			if ( updateSynchDatabase )
			{
				UpdateSynchDatabase();
			}
		
			// GetSynchConnectionString has already set the flag, and UpdateSynchDatabase restores
			// it from wasOffline; this assignment makes the final state explicit.
			_offline = true;
		}

		/// <summary>
		/// Returns null when already online, otherwise the ids that conflicted while pushing
		/// offline changes.
		/// </summary>
		public IList GoOnline()
		{
			if ( !_offline )
			{
				return null;
			}

			// Order matters: offline changes go to the master first, then the offline file is
			// refreshed from the master, so pushed changes come back with their master values and
			// base dates.
			IList conflictedWorkItemGuids = UpdateMasterDatabase();
			UpdateSynchDatabase();

			// Set the connection string to the appropriate online (master) database.
			_offline = false;

			// Every change of _offline in this class is followed by reloading the system
			// preferences.
			Preferences.Instance.LoadSystemPreferences();

			return conflictedWorkItemGuids;
		}

		public bool OfflineDataStoreExists()
		{
			// Example: data source "srv" and database "Bugs" give the key "srv.Bugs"; the char '.'
			// concatenates the same as the string "." used in MoveLocalDatabase.
			return Preferences.Instance.LocalDataStores.Contains( _dataSource + '.' + _databaseName );
		}

		public string OfflineDataStoreLocation()
		{
			// Offline, returns the offline connection string or, before one is known, the data
			// source path. Online, returns the stored string for this database if there is one. In
			// every other case it returns an empty string. The result may be a connection string
			// rather than a bare path.
			if ( _offline )
			{
				if ( !string.IsNullOrEmpty( _offlineConnectionString ) )
				{
					return _offlineConnectionString;
				}
				else
				{
					return _dataSource;
				}
			}
			else
			{
				if ( OfflineDataStoreExists() )
				{
					return Preferences.Instance.LocalDataStores[ _dataSource + '.' + _databaseName ].ToString();
				}
			}

			return string.Empty;
		}

		public bool CanCreateOfflineStore()
		{
			return Helpers.IsSqlServer2000OrGreaterInstalled();
		}

		#endregion

		#region Synchronisation

		private void GetSynchConnectionString( string dataSource, string databaseName )
		{
			bool databaseCreated = false;

			// Resolves the offline file for the given master, creating it when needed. A stored
			// entry is reused. Without one, a file name under |DataDirectory| is derived, saved to
			// the local preferences and created. Only a newly created file is initialised with the
			// schema.
			if ( Preferences.Instance.LocalDataStores.Contains( dataSource + '.' + databaseName ) )
			{
				_offlineConnectionString = Preferences.Instance.LocalDataStores[
					dataSource + '.' + databaseName ].ToString();

				// Ensure that the database exists.
				SqlCeEngine engine = new SqlCeEngine( _offlineConnectionString );
				string fileName = new SqlCeConnection( _offlineConnectionString ).DataSource;
				// When the file is missing or the engine's Verify check fails, the file is deleted,
				// created again and marked for initialisation.
				if ( !File.Exists( fileName ) || !engine.Verify() )
				{
					File.Delete( fileName );
					engine.CreateDatabase();
					databaseCreated = true;
				}
			}
			else
			{
				if ( _localDataFile )
				{
					// Example: local file "C:\data\Bugs.sdf" gives
					// "|DataDirectory|\Bugs-Offline.sdf". ADO.NET expands |DataDirectory| to the
					// application's data directory.
					string fileName = Path.GetFileNameWithoutExtension( dataSource );
					_offlineConnectionString = string.Format( "DataSource=\"{0}\";",
						@"|DataDirectory|\" + fileName + "-Offline.sdf" );
				}
				else
				{
					// Example: server "srv" and database "Bugs" give
					// "|DataDirectory|\srv-Bugs-Offline.sdf".
					_offlineConnectionString = string.Format( "DataSource=\"{0}\";", 
						@"|DataDirectory|\" + dataSource + '-' + databaseName + "-Offline.sdf" );
				}

				// The entry is saved before the file is created, so the next call takes the Verify
				// branch for this key.
				Preferences.Instance.LocalDataStores.Add( dataSource + '.' + databaseName, 
					_offlineConnectionString );
				Preferences.Instance.SaveLocalPreferences();

				// Create the database.
				SqlCeEngine engine = new SqlCeEngine( _offlineConnectionString );
				engine.CreateDatabase();

				databaseCreated = true;
			}

			// Ensure the global offline flag is set.
			_offline = true;

			// Only initialise the database if it has just been created.
			if ( databaseCreated )
			{
				// _offline was set just above, so InitialiseDatabase runs against the offline file
				// with the compact rewrites. It skips roles, permissions and seed data.
				InitialiseDatabase( true );
			}

			Preferences.Instance.LoadSystemPreferences();
		}

		/// <summary>
		/// Returns whether the database exists or not.
		/// </summary>
		/// <returns>[true] if the database exists otherwise [false].</returns>
		public bool DatabaseExists( string dataSource, string databaseName )
		{
			string cmdText = "SELECT COUNT(1) FROM INFORMATION_SCHEMA.SCHEMATA "
                + "WHERE CATALOG_NAME = @DatabaseName";
			// The check goes straight to the server with integrated login and an empty initial
			// catalog, whatever the provider's mode.
			string cnnText = BuildConnectionString( false, true, dataSource, "", "", "" );

            using ( IDbConnection conn = new SqlConnection( cnnText ) )
            {
                conn.Open();

                IDbCommand cmd = new SqlCommand( cmdText, (SqlConnection) conn );
                cmd.Parameters.Add( new SqlParameter( "@DatabaseName", databaseName ) );

                // COUNT(1) returns an int, so any matching schema row means the catalog exists.
                return ( (int) cmd.ExecuteScalar() > 0 );
            }
		}

		/// <summary>
		/// Creates a dataset containing only those records that have changed since the date 
		/// specified.
		/// </summary>
		/// <param name="fromDate"></param>
		private DataSet CreateSynchDataSet( DateTime fromDate )
		{
			// Builds a change set from the active database. It holds all folders and search
			// folders, the work items chosen by date and their full history and attachments with
			// file data. It also holds all deleted items, preferences and lookups.
			DataSet data = new DataSet();
			data.EnforceConstraints = false;

			// Get all folders, and search folders.
			DataSet folders = GetFolders();
			// Merging typed sets into this untyped DataSet copies their tables, keys and row
			// states, and adds every table of the typed schema, empty ones included.
			data.Merge( folders );
			DataSet searches = GetSearchFolders();
			data.Merge( searches );

			// Get the work items.
			string query;
			// Offline, only work items changed locally are sent. A NULL LastModifiedBase marks an
			// item created offline, and LastModified <> LastModifiedBase marks one edited since it
			// was received. Example: base 10:00 with modified 10:05 is sent; both at 10:00 is not.
			if ( _offline )
			{
				// DateTime.MinValue means no date limit. The date is written as "yyyy-MM-dd
				// HH:mm:ss", so fractions of a second are dropped and ">=" still includes items
				// changed within the same second.
				if ( fromDate > DateTime.MinValue )
				{
					query = 
						"SELECT * FROM WorkItem WHERE LastModified >= '" + 
						fromDate.ToString( "yyyy-MM-dd HH:mm:ss" ) + 
						"' AND (LastModifiedBase IS NULL OR LastModified <> LastModifiedBase)";
				}
				else
				{
					query = "SELECT * FROM WorkItem WHERE LastModifiedBase IS NULL OR LastModified <> LastModifiedBase";
				}
			}
			else
			{
				// Online, every work item modified since fromDate is sent, whatever its base date.
				if ( fromDate > DateTime.MinValue )
				{
					query = "SELECT * FROM WorkItem WHERE LastModified >= '" + 
						fromDate.ToString( "yyyy-MM-dd HH:mm:ss" ) + "'";
				}
				else
				{
					query = "SELECT * FROM WorkItem";
				}
			}
			DataSet workItems = GetDataSet( query, "WorkItem" );
			data.Merge( workItems );

			// Retrieve the work item history for all the work items, and avoid duplicates - work item
			// history records cannot simply be added/updated as unless they have been updated, the
			// "latest" history cannot be implied.
			foreach ( DataRow row in workItems.Tables[ "WorkItem" ].Rows )
			{
				// One query each for history and attachments per work item; Merge adds the rows by
				// key.
				Guid workItemID = (Guid) row[ "WorkItemID" ];
				DataSet workItemHistory = GetWorkItemHistory( workItemID );
				DataSet workItemAttachments = GetWorkItemAttachments( workItemID, true );
				data.Merge( workItemHistory );
				data.Merge( workItemAttachments );
			}

			// Obtain the deleted items, preferences and lookups too.
			DataSet deletedItems = GetDeletedItems();
			// DeletedItem, preferences and lookups are sent in full, without any date filter.
			data.Merge( deletedItems );
			data.Merge( GetPreferences() );
			data.Merge( GetLookups() );

			return data;
		}

		/// <summary>
		/// Writes the records changed since [fromDate] to a compressed synchronisation file.
		/// </summary>
		/// <param name="fromDate">Date from which changes are included.</param>
		/// <param name="synchFileName">Path of the file to write.</param>
		public void CreateSynchFile( DateTime fromDate, string synchFileName )
		{
			// The mode on entry is restored in the finally block whatever happens below.
			bool wasOffline = _offline;
			try
			{
				// Ensure that the preferences are reloaded - this is necessary as the values may have been
				// changed whilst offline, the preferences always correspond to the local preferences used
				// in the offline app. When we want to work with the preferences in the master online
				// database, the preferences must be loaded as soon as the app goes online.
				Preferences.Instance.LoadSystemPreferences();

				// Fill the dataset with changes.
				DataSet data = CreateSynchDataSet( fromDate );
				// The DataSet name becomes the root element of the written XML.
				data.DataSetName = "BugPadData";

				// Record the operation in the file.
				Guid fileID = Guid.NewGuid();
				Guid operationID = Guid.NewGuid();
				// This table comes from the typed schema merged in by CreateSynchDataSet, which is
				// why it exists in an otherwise untyped set.
				DataTable table = data.Tables[ "FileOperation" ];
				DataRow row = table.NewRow();
				row[ "OperationID" ] = operationID;
				row[ "FileID" ] = fileID;
				row[ "Import" ] = false;
				// The file's own row uses the local clock, while RecordFileOperation below stamps
				// the same ids with the database clock.
				row[ "FileDateTime" ] = DateTime.Now;
				// The source type tells a reader whether the file came from an offline copy or
				// from the master.
				if ( _offline )
				{
					row[ "SourceDatabaseType" ] = "Offline";
				}
				else
				{
					row[ "SourceDatabaseType" ] = "Master";
				}
				
				table.Rows.Add( row );

				// FileMode.Create overwrites an existing file. WriteSchema embeds the schema so a
				// reader can rebuild column types and keys.
				using ( FileStream file = new FileStream( synchFileName, FileMode.Create, FileAccess.Write ) )
				{
					using ( GZipStream zip = new GZipStream( file, CompressionMode.Compress ) )
					{
						data.WriteXml( zip, XmlWriteMode.WriteSchema );
						// Closing the GZipStream writes the final compressed block before the file
						// stream is closed.
						zip.Close();
					}
				}

				// Record the file operation in the database.
				RecordFileOperation( fileID, operationID, false );
			}
			finally
			{
				// The file is recorded in the database only after it has been fully written, on
				// whichever database was active.
				SetOffline( wasOffline );
			}
		}

		/// <summary>
		/// Updates the offline database with records from the master online database.
		/// </summary>
		/// <remarks>
		/// Updates the offline database with records from the master database that have been
		/// changed since the last update occurred, this ensures that the synchronization behaves
		/// correctly. The update date to the master database is then regenerated. This method also
		/// takes care of updating the offline database with records that have been changed in the
		/// master online database since the last connection.  Conflict detection must be performed
		/// when propagating the changes made in the master online database.
		/// </remarks>
		public void UpdateSynchDatabase()
		{
			// Pulls master changes into the offline file in three steps: make sure the file
			// exists, switch online to read changes since LastSynchLocal, then switch offline
			// again to apply them.
			bool wasOffline = _offline;
			try
			{
				// Ensure that the offline database is created.
				GetSynchConnectionString( _dataSource, _databaseName );

				// Record the date/time that the offline database updates from the master database, 
				// so that we know the date/time range that the changes will fall into.
				DateTime dateSynch = Preferences.Instance.LastSynchLocal;

				// LastSynchLocal was read while offline, from the offline copy's preferences. The
				// flag is set directly here, and the preferences are reloaded so that
				// CreateSynchDataSet reads the master's rows.
				_offline = false;
				Preferences.Instance.LoadSystemPreferences();
				DataSet data = CreateSynchDataSet( dateSynch );

				// Called again to switch back to the offline file. The entry now exists, so no new
				// file is created.
				GetSynchConnectionString( _dataSource, _databaseName );
				UpdateSynchDatabase( data );
			}
			finally
			{
				SetOffline( wasOffline );
			}
		}

		internal void UpdateSynchDatabase( DataSet data )
		{
			// LastUpdateMaster belongs to the offline copy. It is kept across the wholesale
			// replacement of the Preferences rows below and written back afterwards.
			bool wasOffline = _offline;
			try
			{
				// Remember the last updated date to the master database for reversion at the end of this 
				// method.
				DateTime lastUpdate = Preferences.Instance.LastUpdateMaster;
			
				// Delete the preferences as we are going to overwrite them with the master settings.
				ExcecuteSql( "DELETE FROM Preferences" );

				// Update the preferences from the master database.
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "Preferences" ], "PreferenceID" );
				// The local Preferences rows were deleted just before, so Prepare finds no local
				// rows and every master row becomes Added and is inserted.
				SavePreferences( data );
				Preferences.Instance.LoadSystemPreferences();
				// LastSynchLocal and the master identity are stored with the offline copy before
				// the larger tables are written. LastSynchLocal is set again at the end.
				Preferences.Instance.LastSynchLocal = DateTime.Now;
				Preferences.Instance.LastUpdateMaster = lastUpdate;
				Preferences.Instance.MasterDatabaseName = _databaseName;
				Preferences.Instance.MasterDataSource = _dataSource;
				Preferences.Instance.SaveSystemPreferences();

				// Update the lookup tables from the master database.
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "WorkItemType" ], "TypeID" );
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "WorkItemStatus" ], "StatusID" );
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "WorkItemSeverity" ], "SeverityID" );
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "WorkItemAssignedTo" ], "AssignedToID" );
				SaveLookups( data );

				// Delete the deleted guids as we are going to replace them with a master copy.
				ExcecuteSql( "DELETE FROM DeletedItem" );
				
				// Update the deleted GUIDs from the master database.
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "DeletedItem" ], "DeletedID" );
				// The local DeletedItem table was emptied first and is now replaced by the
				// master's list, which DeleteRemovedRecords then uses to purge records.
				SaveDeletedItems( data );
				
				// Update the folders from the master database.
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "Folder" ], "FolderID" );
				// Folders are saved before search folders and work items, so the parent rows they
				// refer to are present first.
				SaveFolder( data );

				// Update the searches from the master database.
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "SearchFolder" ], "SearchFolderID" );
				SaveSearchFolder( data );

				// Update the work items, work item history and attachments from the master database, note that
				// this will in tern update the last modified dates of the folders which will correspond to the
				// last modified date of the last item added/changed in the folder.  This will allow correct
				// synchronization of changes.
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "WorkItem" ], "WorkItemID" );
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "WorkItemHistory" ], "WorkItemHistoryID" );
				PrepareRowsForUpdateSynchDatabase( data.Tables[ "Attachment" ], "AttachmentID" );
				// One SaveWorkItem call writes the prepared work items, history and attachments
				// inside a single transaction.
				SaveWorkItem( data );

				// Remove any items that only exist locally, and fall into the deleted guids, recall that
				// the last deleted item that can be removed is the last offline synch in the master database
				// otherwise the conflict detection could go wrong.
				DeleteRemovedRecords();

				// Update the last modified dates attribute - to mark the offline copy as updated.
				Preferences.Instance.LastSynchLocal = DateTime.Now;
				// Marks the offline copy as updated once every table has been written.
				Preferences.Instance.SaveSystemPreferences();
			}
			finally
			{
				SetOffline( wasOffline );
			}
		}

		/// <summary>
		/// Deletes any records that are no longer valid.
		/// </summary>
		private void DeleteRemovedRecords()
		{
			// Delete the search folders.
			string query = "SELECT SearchFolder.* FROM SearchFolder " +
				"INNER JOIN DeletedItem ON SearchFolder.SearchFolderID = DeletedItem.DeletedID " +
				"WHERE NOT (EXISTS (SELECT * FROM SearchFolder child " +
				"WHERE child.ParentSearchFolderID = SearchFolder.SearchFolderID))";
			// Deletes every search folder, work item and folder whose id is listed in DeletedItem.
			// Folders are removed bottom-up: each query selects only listed folders without
			// children and is repeated until none remain. Work items are removed between the two
			// folder passes, after the search folders and before the folders.
			DataSet folders = GetDataSet( query, "SearchFolder" );
			// Example: a listed chain A > B > C removes C, then B, then A, one query per level. A
			// listed folder with an unlisted child is not selected.
			while ( folders.Tables[ "SearchFolder" ].Rows.Count > 0 )
			{
				foreach ( DataRow row in folders.Tables[ "SearchFolder" ].Rows )
				{
					row.Delete();
				}
				// SaveSearchFolder also records these ids in DeletedItem, but RecordDeletedItem
				// skips ids that are already listed.
				SaveSearchFolder( folders );
				folders = GetDataSet( query, "SearchFolder" );
			}
			
			// Delete the work items, work item history and attachments.
			query = "SELECT WorkItem.* FROM WorkItem INNER JOIN DeletedItem ON WorkItem.WorkItemID = DeletedItem.DeletedID";
			DataSet workItems = GetDataSet( query, "WorkItem" );
			foreach ( DataRow row in workItems.Tables[ "WorkItem" ].Rows )
			{
				// History and attachments are merged in before the work item row is deleted, so
				// they are deleted in the same save.
				workItems.Merge( GetWorkItemHistory( (Guid) row[ "WorkItemID" ] ) );
				workItems.Merge( GetWorkItemAttachments( (Guid) row[ "WorkItemID" ] ) );
				row.Delete();
			}
			if ( workItems.Tables.Contains( "Attachment" ) )
			{
				foreach ( DataRow row in workItems.Tables[ "Attachment" ].Rows )
				{
					row.Delete();
				}
			}
			if ( workItems.Tables.Contains( "WorkItemHistory" ))
			{
				foreach ( DataRow row in workItems.Tables[ "WorkItemHistory" ].Rows )
				{
					row.Delete();
				}
			}
			// SaveWorkItem records each deleted work item again, which the duplicate check in
			// RecordDeletedItem skips.
			SaveWorkItem( workItems );

			// Delete the folders, note that the deletion of work items previously will result in
			// folders bacoming empty.
			query = "SELECT Folder.* FROM Folder INNER JOIN DeletedItem ON Folder.FolderID = DeletedItem.DeletedID " +
				"WHERE NOT (EXISTS (SELECT * FROM Folder child WHERE child.ParentID = Folder.FolderID))";
			folders = GetDataSet( query, "Folder" );
			while ( folders.Tables[ "Folder" ].Rows.Count > 0 )
			{
				foreach ( DataRow row in folders.Tables[ "Folder" ].Rows )
				{
					row.Delete();
				}
				SaveFolder( folders );
				folders = GetDataSet( query, "Folder" );
			}
		}

		/// <summary>
		/// Prepares the rows for updating by ensuring that the rows are only updated if they are 
		/// more recent than the corresponding local row.
		/// </summary>
		/// <remarks>
		/// This method prepares a row to be updated in the local database by rejecting it if
		/// its corresponding record in the offline database is more recent than the master record. This
		/// will be the case if the offline database has changed its copy, but the master database
		/// has not yet been updated with the corresponding version - which is the normal situation when
		/// an offline user has made a change. This method should not cause the master database to
		/// be reconciled with the offline database.
		/// </remarks>
		/// <param name="table">Table to prepare for updating.</param>
		/// <param name="keyName">Name of key column, used to find the corresponding local row.</param>
		private void PrepareRowsForUpdateSynchDatabase( DataTable table, string keyName )
		{
			// A table missing from the change set is allowed and left as it is.
			if ( table == null )
			{
				return;
			}

            using ( IDbConnection conn = GetConnection() )
            {
                // Open a connection (on either the offline or online database.)
                conn.Open();

                // Iterate the rows, adding them to an array list so that the table can be modified.
                ArrayList rows = new ArrayList( table.Rows.Count );
                // Rows are copied to a list first because the loop removes rows from the table.
                rows.AddRange( table.Rows );
                foreach ( DataRow row in rows )
                {
                    // Remove search folders that are not for the current user - these were picked up in the
                    // query that's used for synchronisation.
                    if ( table.TableName == "SearchFolder" && !row.IsNull( "Owner" ) &&
                        !UserInfo.UsersAreEqual( (string) row[ "Owner" ], UserInfo.CurrentUser ) )
                    {
                        // Search folders owned by another user are dropped; those with a NULL
                        // Owner are kept.
                        table.Rows.Remove( row );
                    }
                    else
                    {
                        // Build the query string.
                        string query = "SELECT * FROM " + table.TableName + " WHERE " + keyName + " = '" + ( (Guid) row[ keyName ] ).ToString() + "'";
                        // Execute the query to see if the row in the local database is newer.
                        DataSet localData = GetDataSet( query, table.TableName );
                        // When the offline file already has the row, its values are overwritten
                        // with the master's. The local DataSet is then merged back with
                        // preserveChanges set, so the row arrives as Modified and Save issues an
                        // UPDATE rather than an INSERT.
                        if ( localData.Tables[ table.TableName ].Rows.Count > 0 )
                        {
                            // We will change over the VALUES in the local row with the remote VALUES, this allows
                            // us to preserve the local indexes which may (do) have special context.
                            DataRow localRow = localData.Tables[ table.TableName ].Rows[ 0 ];
                            // For work items the received LastModified becomes the new base.
                            // Example: master LastModified 10:05 is stored as both LastModified
                            // and LastModifiedBase. A later offline edit changes only
                            // LastModified, which CreateSynchDataSet then picks up.
                            localRow.ItemArray = row.ItemArray;

                            // Set the LastModifiedBase to the LastModified to handle cases where a work item
                            // has been created on the offline copy - we are only interested in changes though.
                            // Remember also that the current remote LastModified will become our LastModified
                            // base so that we know whether conflicts have occurred or not.
                            if ( table.TableName == "WorkItem" )
                                localRow[ "LastModifiedBase" ] = row[ "LastModified" ];

                            // Remove the original row, as the dataset is about to be replaced by its corresponding
                            // DataSet - which effectively amounts to the same thing.
                            table.Rows.Remove( row );

                            // Merge the local and the remote DataSets, overwritting all the local values with the
                            // remote ones.
                            table.DataSet.Merge( localData, true );
                        }
                        else
                        {
                            // Create a new row corresponding to the row to be saved in the database.
                            DataRow newRow = table.NewRow();
                            // Copying the values into a NewRow makes the row Added. Rows from the
                            // change set are Unchanged after Fill, and Update would skip them.
                            newRow.ItemArray = row.ItemArray;
                            if ( table.TableName == "WorkItem" )
                                newRow[ "LastModifiedBase" ] = newRow[ "LastModified" ];

                            // Replace the older row with the newer one - this is to ensure that the
                            // existig modified rows are updated with the DataSetChanges method, and
                            // not resubmitted.
                            table.Rows.Remove( row );
                            table.Rows.Add( newRow );
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Updates the master database with the changes in the offline database since it was last synchronised.
		/// </summary>
		public IList UpdateMasterDatabase()
		{
			// Reads the offline changes since LastUpdateMaster from the offline file, then
			// switches to the master and applies them. LastUpdateMaster is moved to now and saved
			// before the read begins.
			bool wasOffline = _offline;
			// A session that logged in to this master carries on with its own login afterwards.
			string sessionConnectionString = _connectionString;
			string sessionMaster = _dataSource + '.' + _databaseName;
			try
			{
				// Ensure that we are in online mode to retrieve the records from the offline database.
				if ( _offline )
				{
					// While offline, the master's data source and catalog come from the
					// preferences stored at the last sync. Online, the offline file is opened
					// first, so the read below comes from it.
					_dataSource = Preferences.Instance.MasterDataSource;
					_databaseName = Preferences.Instance.MasterDatabaseName;
				}
				else
				{
					GetSynchConnectionString( _dataSource, _databaseName );
				}
				DateTime lastUpdate = Preferences.Instance.LastUpdateMaster;
				Preferences.Instance.LastUpdateMaster = DateTime.Now;
				Preferences.Instance.SaveSystemPreferences();
				DataSet data = CreateSynchDataSet( lastUpdate );

				// Set the connection string to the appropriate online (master) database.
				_offline = false;
				// The changes are pushed with integrated login, in place of any user ID and
				// password given to Initialize.
				_connectionString = BuildConnectionString( false, true, _dataSource, _databaseName, "", "" );
				Preferences.Instance.LoadSystemPreferences();
				return UpdateMasterDatabase( data );
			}
			finally
			{
				if ( sessionMaster == _dataSource + '.' + _databaseName )
				{
					_connectionString = sessionConnectionString;
				}
				SetOffline( wasOffline );
			}
		}

		/// <summary>
		/// Applies an offline change set to the master in order: deleted items, folders, search
		/// folders, then work items with history and attachments, and finally purges listed
		/// records. Returns the ids of work items or deletions that were rejected as conflicts.
		/// </summary>
		public IList UpdateMasterDatabase( DataSet data )
		{
			bool wasOffline = _offline;
			try
			{
				// Variable to store changed work item guids.
				ArrayList conflictedWorkItemGuids = new ArrayList();

				// Change the connection string to either the online or offline database /after/
				// determining how to modify the records - as the records in the online database must
				// be checked for conflicts before being merged.
				_offline = false;
				Preferences.Instance.LoadSystemPreferences();

				// Update the database, ensure that the updates occur in the correct order.
				PrepareRowsForUpdateMasterDatabase( data.Tables[ "DeletedItem" ], "DeletedID", 
					conflictedWorkItemGuids );
				SaveDeletedItems( data );
				PrepareRowsForUpdateMasterDatabase( data.Tables[ "Folder" ], "FolderID", conflictedWorkItemGuids );
				SaveFolder( data );
				PrepareRowsForUpdateMasterDatabase( data.Tables[ "SearchFolder" ], "SearchFolderID", 
					conflictedWorkItemGuids );
				SaveSearchFolder( data );
				PrepareRowsForUpdateMasterDatabase( data.Tables[ "WorkItem" ], "WorkItemID", conflictedWorkItemGuids );
				PrepareRowsForUpdateMasterDatabase( data.Tables[ "WorkItemHistory" ], "WorkItemHistoryID", 
					conflictedWorkItemGuids );
				PrepareRowsForUpdateMasterDatabase( data.Tables[ "Attachment" ], "AttachmentID", 
					conflictedWorkItemGuids );
				SaveWorkItem( data );

                // Remove any items that only exist locally, and fall into the deleted guids, recall that
				// the last deleted item that can be removed is the last remote synch in the offline database
				// otherwise the conflict detection could go wrong.
				DeleteRemovedRecords();

				return conflictedWorkItemGuids;
			}
			finally
			{
				SetOffline( wasOffline );
			}
		}

		/// <summary>
		/// Prepares the rows for updating by ensuring that the rows are only updated if they are 
		/// more recent than the corresponding local row.
		/// </summary>
		/// <remarks>
		/// This method prepares a row to be updated in the database by comparing its corresponding
		/// row in the destination database, rejecting or conflicting the row if necessary.
		/// </remarks>
		/// <param name="table">Table to prepare for updating.</param>
		/// <param name="keyName">Name of key column, used to find the corresponding local row.</param>
		/// <param name="conflictedWorkItemGuids">List receiving the identifiers of conflicting work items.</param>
		private void PrepareRowsForUpdateMasterDatabase( DataTable table, string keyName, 
            IList conflictedWorkItemGuids )
		{
			// Rewrites each row of the change set against the master. Known deletions and existing
			// non-editable rows are dropped, and new rows become Added. Existing work items are
			// merged in or flagged as conflicts.
			if ( table == null )
			{
				return;
			}

            using ( IDbConnection conn = GetConnection() )
            {
                // Open a connection (on either the offline or online database.)
                conn.Open();

                // Iterate the rows, adding them to an array list so that the table can be modified.
                ArrayList rows = new ArrayList( table.Rows.Count );
                rows.AddRange( table.Rows );

                foreach ( DataRow row in rows )
                {
                    if ( table.TableName == "DeletedItem" )
                    {
                        // Determine whether the item already exists in the DeletedItem table in the
                        // master database, if so, remove it and ignore it.
                        string query = "SELECT * FROM " + table.TableName + " WHERE " + keyName
                                       + " = '" + ( (Guid) row[ keyName ] ).ToString() + "'";
                        DataSet localData = GetDataSet( query, table.TableName );
                        // A deletion the master already knows is dropped without any further
                        // check.
                        if ( localData.Tables[ table.TableName ].Rows.Count > 0 )
                        {
                            table.Rows.Remove( row );
                        }
                        else
                        {
                            // Only delete the work item if the master copy has not been changed by the offline
                            // copy - which must be the case if the work item does not exist, or if the work
                            // item's last modified date matches the offline item's last modified base date.  Any
                            // other outcome results in the deleted item being flagged as a conflict.
                            bool rejectRecord = false;
                            // With a base date, the deletion conflicts when the master still has
                            // the work item and that row's LastModified differs from the
                            // stored base. Example: deletion base 10:00 against master LastModified
                            // 10:30 reports the id and drops the deletion.
                            if ( !row.IsNull( "LastModifiedBase" ) )
                            {
                                query = "SELECT * FROM WorkItem WHERE WorkItemID = '" 
                                    + ( (Guid) row[ "DeletedID" ] ).ToString() + "'";
                                DataSet remoteWorkItem = GetDataSet( query, "WorkItem" );
                                if ( remoteWorkItem.Tables[ "WorkItem" ].Rows.Count > 0 &&
                                    (DateTime) remoteWorkItem.Tables[ "WorkItem" ].Rows[ 0 ][ "LastModified" ] !=
                                    (DateTime) row[ "LastModifiedBase" ] )
                                {
                                    conflictedWorkItemGuids.Add( row[ "DeletedID" ] );
                                    table.Rows.Remove( row );
                                    rejectRecord = true;
                                }
                            }

                            // Reject the delete record if the corresponding work item has "conflicted".
                            if ( !rejectRecord )
                            {
                                // Only delete the search folder if it is a private folder, don't perform
                                // the normal checks for shared folders as people should be able to
                                // delete the shared folders from the master copy and have them
                                // synchronize too.
                                query = "SELECT COUNT(1) FROM WorkItem WHERE WorkItemID = '"
                                      + ( (Guid) row[ "DeletedID" ] ).ToString() + "'";
                                string searchFolderQuery = "SELECT COUNT(1) FROM SearchFolder WHERE Owner IS NOT NULL " +
                                                "AND SearchFolderID = '" + ((Guid) row[ "DeletedID" ]).ToString() 
                                                + "'";
                                // Both counts run on the master. A deletion survives only when its
                                // id names a master work item or a search folder with an Owner.
                                // Any other id, including one already gone from the master, is
                                // reported in the conflict list and dropped.
                                if (( (int) ExecuteScalar( query ) ) == 0 
                                 && ( (int) ExecuteScalar( searchFolderQuery ) ) == 0)
                                {
                                    conflictedWorkItemGuids.Add( row[ "DeletedID" ] );
                                    table.Rows.Remove( row );
                                    rejectRecord = true;
                                }
                            }
                            
                            // Update the delete row if we have not rejected it.
                            if ( !rejectRecord )
                            {
                                // Create a new row corresponding to the row to be saved in the database.
                                DataRow newRow = table.NewRow();
                                // A surviving deletion is re-added as a new row, so
                                // SaveDeletedItems inserts it into the master.
                                newRow.ItemArray = row.ItemArray;

                                // Replace the older row with the newer one - this is to ensure that the
                                // existig modified rows are updated with the DataSetChanges method, and
                                // not resubmitted.
                                table.Rows.Remove( row );
                                table.Rows.Add( newRow );
                            }
                        }
                    }
                    else if ( table.TableName == "WorkItem" )
                    {
                        // Generate new work item numbers for any offline work items, only offline work items
                        // have zero ids as they are automatically generated when a new work item is created in
                        // online mode.
                        string query = "SELECT * FROM " + table.TableName + " WHERE " + keyName + " = '"
                                       + ( (Guid) row[ keyName ] ).ToString() + "'";
                        // Recalculate the last modified date too as its basically new in this context.
                        if ( row[ "WorkItemNo" ].ToString() == "0" )
                        {
                            // A WorkItemNo of "0" marks an item created offline, where GetNextID
                            // returns 0. The item takes the next master number and a fresh
                            // LastModified.
                            row[ "WorkItemNo" ] = GetNextID().ToString();
                            row[ "LastModified" ] = DateTime.Now;
                        }

                        // Execute the query to see if the row in the local database is newer.
                        DataSet localData = GetDataSet( query, table.TableName );
                        if ( localData.Tables[ table.TableName ].Rows.Count > 0 )
                        {
                            DataRow localRow = localData.Tables[ table.TableName ].Rows[ 0 ];

                            // If the local row has been changed more recently than the remote row,
                            // then we need to compare the fields of the tables to determine whether
                            // the change is a conflict or not - we do this to determine whether the
                            // change should be flagged as a conflict or not.
                            bool isConflict = false;
                            // The master row counts as changed when its LastModified differs from
                            // the base the offline copy received. In that case the offline row is
                            // removed from the table whether or not a conflict is found. Example:
                            // base 10:00 against master 10:20 with a different title reports a
                            // conflict and the master keeps its row.
                            if ( (DateTime) localRow[ "LastModified" ] != (DateTime) row[ "LastModifiedBase" ] )
                            {
                                // Columns are compared by index with Equals, so two DBNull values
                                // count as equal. The first difference reports the id and stops
                                // the scan.
                                for ( int i = 0; i < localRow.Table.Columns.Count; i++ )
                                {
                                    // Skip the last-modified dates as these are not important, as long as we
                                    // use the master one.
                                    if ( !localRow.Table.Columns[ i ].ColumnName.StartsWith( "LastModified" ) )
                                    {
                                        // Check for nulls first.
                                        if ( localRow[ i ] == null && row[ i ] != null || localRow[ i ] != null 
                                            && !localRow[ i ].Equals( row[ i ] ) )
                                        {
                                            conflictedWorkItemGuids.Add( row[ "WorkItemID" ] );
                                            isConflict = true;
                                            break;
                                        }
                                    }
                                }

                                // As there has been a change to the local row, and as our master copy is more
                                // recent, then reject the remote row.
                                table.Rows.Remove( row );
                            }

                            // Only change the local row if the remote row does not conflict.
                            if ( !isConflict )
                            {
                                // We will change over the VALUES in the local row with the remote VALUES, this allows us
                                // to preserve the local indexes which may (do) have special context.
                                localRow.ItemArray = row.ItemArray;
                                // With no conflict the offline values replace the master's and the
                                // base is set to the new LastModified. The row is removed only if
                                // the conflict check has not already detached it.
                                localRow[ "LastModifiedBase" ] = localRow[ "LastModified" ];

                                // Remove the original row, as the dataset is about to be replaced by its corresponding
                                // DataSet - which effectively amounts to the same thing.
                                if ( row.RowState != DataRowState.Detached )
                                    table.Rows.Remove( row );
                                // Merge the local and the remote DataSets, overwritting all the local values with the
                                // remote ones.
                                table.DataSet.Merge( localData, true );
                            }
                        }
                        else
                        {
                            // Create a new row corresponding to the row to be saved in the database.
                            DataRow newRow = table.NewRow();
                            newRow.ItemArray = row.ItemArray;
                            // Work items new to the master become Added rows whose base equals
                            // their LastModified.
                            newRow[ "LastModifiedBase" ] = newRow[ "LastModified" ];

                            // Replace the older row with the newer one - this is to ensure that the
                            // existig modified rows are updated with the DataSetChanges method, and
                            // not resubmitted.
                            table.Rows.Remove( row );
                            table.Rows.Add( newRow );
                        }
                    }
                    else
                    {
                        // For these records, only udpate the row if it's not an existing record, as these
                        // aren't modifiable records.
                        string query = "SELECT * FROM " + table.TableName 
                                       + " WHERE " + keyName + " = '" + row[ keyName ].ToString().Replace( "'", "''" ) + "'";
                        DataSet localData = GetDataSet( query, table.TableName );
                        // Folders, search folders, history and attachments are insert-only. Rows
                        // already on the master are dropped, except private search folders, which
                        // stay Unchanged so that SaveSearchFolder skips them.
                        if ( localData.Tables[ table.TableName ].Rows.Count > 0 )
                        {
                            // Delete folders unless they are private ones, folders may be temperarily 
                            // negative in an update as we can expect to generate them ordered incorrectly
                            // slightly.
                            if ( table.TableName != "SearchFolder" || row.IsNull( "Owner" ) )
                            {
                                table.Rows.Remove( row );
                            }
                        }
                        else
                        {
                            // Create a new row corresponding to the row to be saved in the database.
                            DataRow newRow = table.NewRow();
                            // New rows are re-added as Added, so the following Save inserts them
                            // into the master.
                            newRow.ItemArray = row.ItemArray;

                            // Replace the older row with the newer one - this is to ensure that the
                            // existig modified rows are updated with the DataSetChanges method, and
                            // not resubmitted.
                            table.Rows.Remove( row );
                            table.Rows.Add( newRow );
                        }
                    }
                }
            }
        }

		/// <summary>
		/// If [isOffline] does not equal the current offline status, then the current offline 
		/// status is changed to [isOffline]
		/// </summary>
		/// <param name="isOffline">[true] to work offline, otherwise [false].</param>
		private void SetOffline( bool isOffline )
		{
			// Preferences are reloaded only when the mode actually changes; restoring an unchanged
			// mode does nothing.
			if ( _offline != isOffline )
			{
				_offline = isOffline;
				Preferences.Instance.LoadSystemPreferences();
			}
		}
		#endregion

		#endregion

        #region IDisposable Members

        /// <summary>
        /// Destructor
        /// </summary>
        ~LocalDataProvider()
        {
            // Only release unmanaged resources.
            Dispose(false);
        }

        /// <summary>
        /// Dispose all managed resources
        /// </summary>
        public void Dispose()
        {
            // dispose all managed resources
            Dispose( true );
            // Finalization is suppressed after an explicit Dispose, since the managed resources
            // have already been released.
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="disposing">[true] when called from Dispose, [false] from the finalizer.</param>
        protected virtual void Dispose( bool disposing )
        {
            try
            {
                if ( disposing )
                {
                    // Only _schema is released, and only on the Dispose path. Connections are
                    // opened and disposed within each call, so the provider holds none between
                    // calls.
                    if ( _schema != null )
                        _schema.Dispose();
                }
            }
            finally
            {
                // Clearing the field in finally lets a second Dispose call skip the DataSet.
                _schema = null;
            }
        }


        #endregion
    }
}
