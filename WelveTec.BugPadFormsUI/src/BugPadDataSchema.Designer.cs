#pragma warning disable 1591

namespace WelveTec.BugPadFormsUI {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class BugPadDataSchema : global::System.Data.DataSet {
        private FolderDataTable tableFolder;

        private SearchFolderDataTable tableSearchFolder;

        private WorkItemDataTable tableWorkItem;

        private WorkItemHistoryDataTable tableWorkItemHistory;

        private AttachmentDataTable tableAttachment;

        private WorkItemTypeDataTable tableWorkItemType;

        private WorkItemStatusDataTable tableWorkItemStatus;

        private WorkItemSeverityDataTable tableWorkItemSeverity;

        private WorkItemAssignedToDataTable tableWorkItemAssignedTo;

        private DeletedItemDataTable tableDeletedItem;

        private FileOperationDataTable tableFileOperation;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public BugPadDataSchema() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public FolderDataTable Folder {
            get {
                return this.tableFolder;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public SearchFolderDataTable SearchFolder {
            get {
                return this.tableSearchFolder;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public WorkItemDataTable WorkItem {
            get {
                return this.tableWorkItem;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public WorkItemHistoryDataTable WorkItemHistory {
            get {
                return this.tableWorkItemHistory;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public AttachmentDataTable Attachment {
            get {
                return this.tableAttachment;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public WorkItemTypeDataTable WorkItemType {
            get {
                return this.tableWorkItemType;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public WorkItemStatusDataTable WorkItemStatus {
            get {
                return this.tableWorkItemStatus;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public WorkItemSeverityDataTable WorkItemSeverity {
            get {
                return this.tableWorkItemSeverity;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public WorkItemAssignedToDataTable WorkItemAssignedTo {
            get {
                return this.tableWorkItemAssignedTo;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public DeletedItemDataTable DeletedItem {
            get {
                return this.tableDeletedItem;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public FileOperationDataTable FileOperation {
            get {
                return this.tableFileOperation;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override global::System.Data.DataSet Clone() {
            BugPadDataSchema cln = ((BugPadDataSchema)(base.Clone()));
            cln.InitVars();
            return cln;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal void InitVars() {
            this.tableFolder = ((FolderDataTable)(base.Tables["Folder"]));
            if ((this.tableFolder != null)) {
                this.tableFolder.InitVars();
            }
            this.tableSearchFolder = ((SearchFolderDataTable)(base.Tables["SearchFolder"]));
            if ((this.tableSearchFolder != null)) {
                this.tableSearchFolder.InitVars();
            }
            this.tableWorkItem = ((WorkItemDataTable)(base.Tables["WorkItem"]));
            if ((this.tableWorkItem != null)) {
                this.tableWorkItem.InitVars();
            }
            this.tableWorkItemHistory = ((WorkItemHistoryDataTable)(base.Tables["WorkItemHistory"]));
            if ((this.tableWorkItemHistory != null)) {
                this.tableWorkItemHistory.InitVars();
            }
            this.tableAttachment = ((AttachmentDataTable)(base.Tables["Attachment"]));
            if ((this.tableAttachment != null)) {
                this.tableAttachment.InitVars();
            }
            this.tableWorkItemType = ((WorkItemTypeDataTable)(base.Tables["WorkItemType"]));
            if ((this.tableWorkItemType != null)) {
                this.tableWorkItemType.InitVars();
            }
            this.tableWorkItemStatus = ((WorkItemStatusDataTable)(base.Tables["WorkItemStatus"]));
            if ((this.tableWorkItemStatus != null)) {
                this.tableWorkItemStatus.InitVars();
            }
            this.tableWorkItemSeverity = ((WorkItemSeverityDataTable)(base.Tables["WorkItemSeverity"]));
            if ((this.tableWorkItemSeverity != null)) {
                this.tableWorkItemSeverity.InitVars();
            }
            this.tableWorkItemAssignedTo = ((WorkItemAssignedToDataTable)(base.Tables["WorkItemAssignedTo"]));
            if ((this.tableWorkItemAssignedTo != null)) {
                this.tableWorkItemAssignedTo.InitVars();
            }
            this.tableDeletedItem = ((DeletedItemDataTable)(base.Tables["DeletedItem"]));
            if ((this.tableDeletedItem != null)) {
                this.tableDeletedItem.InitVars();
            }
            this.tableFileOperation = ((FileOperationDataTable)(base.Tables["FileOperation"]));
            if ((this.tableFileOperation != null)) {
                this.tableFileOperation.InitVars();
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitClass() {
            this.DataSetName = "BugPadDataSchema";
            this.EnforceConstraints = true;
            this.tableFolder = new FolderDataTable();
            base.Tables.Add(this.tableFolder);
            this.tableSearchFolder = new SearchFolderDataTable();
            base.Tables.Add(this.tableSearchFolder);
            this.tableWorkItem = new WorkItemDataTable();
            base.Tables.Add(this.tableWorkItem);
            this.tableWorkItemHistory = new WorkItemHistoryDataTable();
            base.Tables.Add(this.tableWorkItemHistory);
            this.tableAttachment = new AttachmentDataTable();
            base.Tables.Add(this.tableAttachment);
            this.tableWorkItemType = new WorkItemTypeDataTable();
            base.Tables.Add(this.tableWorkItemType);
            this.tableWorkItemStatus = new WorkItemStatusDataTable();
            base.Tables.Add(this.tableWorkItemStatus);
            this.tableWorkItemSeverity = new WorkItemSeverityDataTable();
            base.Tables.Add(this.tableWorkItemSeverity);
            this.tableWorkItemAssignedTo = new WorkItemAssignedToDataTable();
            base.Tables.Add(this.tableWorkItemAssignedTo);
            this.tableDeletedItem = new DeletedItemDataTable();
            base.Tables.Add(this.tableDeletedItem);
            this.tableFileOperation = new FileOperationDataTable();
            base.Tables.Add(this.tableFileOperation);
            this.Relations.Add(new global::System.Data.DataRelation("FolderFolder", new global::System.Data.DataColumn[] {
                        this.tableFolder.FolderIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableFolder.ParentIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("FolderSearchFolder", new global::System.Data.DataColumn[] {
                        this.tableFolder.FolderIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableSearchFolder.ParentFolderIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("SearchFolderSearchFolder", new global::System.Data.DataColumn[] {
                        this.tableSearchFolder.SearchFolderIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableSearchFolder.ParentSearchFolderIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("FolderWorkItem", new global::System.Data.DataColumn[] {
                        this.tableFolder.FolderIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWorkItem.FolderIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("WorkItemTypeWorkItem", new global::System.Data.DataColumn[] {
                        this.tableWorkItemType.TypeIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWorkItem.TypeIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("WorkItemStatusWorkItem", new global::System.Data.DataColumn[] {
                        this.tableWorkItemStatus.StatusIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWorkItem.StatusIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("WorkItemSeverityWorkItem", new global::System.Data.DataColumn[] {
                        this.tableWorkItemSeverity.SeverityIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWorkItem.SeverityIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("WorkItemWorkItemAssignedTo", new global::System.Data.DataColumn[] {
                        this.tableWorkItem.AssignedToIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWorkItemAssignedTo.AssignedToIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("WorkItemWorkItemHistory", new global::System.Data.DataColumn[] {
                        this.tableWorkItem.WorkItemIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableWorkItemHistory.WorkItemIDColumn}, false));
            this.Relations.Add(new global::System.Data.DataRelation("WorkItemAttachment", new global::System.Data.DataColumn[] {
                        this.tableWorkItem.WorkItemIDColumn}, new global::System.Data.DataColumn[] {
                        this.tableAttachment.WorkItemIDColumn}, false));
        }

        public delegate void WorkItemStatusRowChangeEventHandler(object sender, WorkItemStatusRowChangeEvent e);

        public delegate void FolderRowChangeEventHandler(object sender, FolderRowChangeEvent e);

        public delegate void WorkItemRowChangeEventHandler(object sender, WorkItemRowChangeEvent e);

        public delegate void SearchFolderRowChangeEventHandler(object sender, SearchFolderRowChangeEvent e);

        public delegate void AttachmentRowChangeEventHandler(object sender, AttachmentRowChangeEvent e);

        public delegate void WorkItemHistoryRowChangeEventHandler(object sender, WorkItemHistoryRowChangeEvent e);

        public delegate void WorkItemSeverityRowChangeEventHandler(object sender, WorkItemSeverityRowChangeEvent e);

        public delegate void WorkItemTypeRowChangeEventHandler(object sender, WorkItemTypeRowChangeEvent e);

        public delegate void WorkItemAssignedToRowChangeEventHandler(object sender, WorkItemAssignedToRowChangeEvent e);

        public delegate void DeletedItemRowChangeEventHandler(object sender, DeletedItemRowChangeEvent e);

        public delegate void FileOperationRowChangeEventHandler(object sender, FileOperationRowChangeEvent e);
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class FolderDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnFolderID;

            private global::System.Data.DataColumn columnFolderName;

            private global::System.Data.DataColumn columnParentID;

            private global::System.Data.DataColumn columnDescription;

            private global::System.Data.DataColumn columnLastModified;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FolderDataTable() {
                this.TableName = "Folder";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FolderIDColumn {
                get {
                    return this.columnFolderID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FolderNameColumn {
                get {
                    return this.columnFolderName;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ParentIDColumn {
                get {
                    return this.columnParentID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DescriptionColumn {
                get {
                    return this.columnDescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LastModifiedColumn {
                get {
                    return this.columnLastModified;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FolderRow this[int index] {
                get {
                    return ((FolderRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddFolderRow(FolderRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnFolderID = base.Columns["FolderID"];
                this.columnFolderName = base.Columns["FolderName"];
                this.columnParentID = base.Columns["ParentID"];
                this.columnDescription = base.Columns["Description"];
                this.columnLastModified = base.Columns["LastModified"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnFolderID = new global::System.Data.DataColumn("FolderID", typeof(global::System.Guid));
                base.Columns.Add(this.columnFolderID);
                this.columnFolderName = new global::System.Data.DataColumn("FolderName", typeof(string));
                base.Columns.Add(this.columnFolderName);
                this.columnParentID = new global::System.Data.DataColumn("ParentID", typeof(global::System.Guid));
                base.Columns.Add(this.columnParentID);
                this.columnDescription = new global::System.Data.DataColumn("Description", typeof(string));
                base.Columns.Add(this.columnDescription);
                this.columnLastModified = new global::System.Data.DataColumn("LastModified", typeof(global::System.DateTime));
                base.Columns.Add(this.columnLastModified);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnFolderID}, true));
                this.columnFolderID.AllowDBNull = false;
                this.columnFolderName.AllowDBNull = false;
                this.columnLastModified.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FolderRow NewFolderRow() {
                return ((FolderRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new FolderRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(FolderRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class SearchFolderDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnSearchFolderID;

            private global::System.Data.DataColumn columnSearchFolderName;

            private global::System.Data.DataColumn columnParentFolderID;

            private global::System.Data.DataColumn columnParentSearchFolderID;

            private global::System.Data.DataColumn columnDescription;

            private global::System.Data.DataColumn columnSearchCriteria;

            private global::System.Data.DataColumn columnOwner;

            private global::System.Data.DataColumn columnLastModified;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SearchFolderDataTable() {
                this.TableName = "SearchFolder";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn SearchFolderIDColumn {
                get {
                    return this.columnSearchFolderID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn SearchFolderNameColumn {
                get {
                    return this.columnSearchFolderName;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ParentFolderIDColumn {
                get {
                    return this.columnParentFolderID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ParentSearchFolderIDColumn {
                get {
                    return this.columnParentSearchFolderID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DescriptionColumn {
                get {
                    return this.columnDescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn SearchCriteriaColumn {
                get {
                    return this.columnSearchCriteria;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OwnerColumn {
                get {
                    return this.columnOwner;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LastModifiedColumn {
                get {
                    return this.columnLastModified;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SearchFolderRow this[int index] {
                get {
                    return ((SearchFolderRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddSearchFolderRow(SearchFolderRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnSearchFolderID = base.Columns["SearchFolderID"];
                this.columnSearchFolderName = base.Columns["SearchFolderName"];
                this.columnParentFolderID = base.Columns["ParentFolderID"];
                this.columnParentSearchFolderID = base.Columns["ParentSearchFolderID"];
                this.columnDescription = base.Columns["Description"];
                this.columnSearchCriteria = base.Columns["SearchCriteria"];
                this.columnOwner = base.Columns["Owner"];
                this.columnLastModified = base.Columns["LastModified"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnSearchFolderID = new global::System.Data.DataColumn("SearchFolderID", typeof(global::System.Guid));
                base.Columns.Add(this.columnSearchFolderID);
                this.columnSearchFolderName = new global::System.Data.DataColumn("SearchFolderName", typeof(string));
                base.Columns.Add(this.columnSearchFolderName);
                this.columnParentFolderID = new global::System.Data.DataColumn("ParentFolderID", typeof(global::System.Guid));
                base.Columns.Add(this.columnParentFolderID);
                this.columnParentSearchFolderID = new global::System.Data.DataColumn("ParentSearchFolderID", typeof(global::System.Guid));
                base.Columns.Add(this.columnParentSearchFolderID);
                this.columnDescription = new global::System.Data.DataColumn("Description", typeof(string));
                base.Columns.Add(this.columnDescription);
                this.columnSearchCriteria = new global::System.Data.DataColumn("SearchCriteria", typeof(string));
                base.Columns.Add(this.columnSearchCriteria);
                this.columnOwner = new global::System.Data.DataColumn("Owner", typeof(string));
                base.Columns.Add(this.columnOwner);
                this.columnLastModified = new global::System.Data.DataColumn("LastModified", typeof(global::System.DateTime));
                base.Columns.Add(this.columnLastModified);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnSearchFolderID}, true));
                this.columnSearchFolderID.AllowDBNull = false;
                this.columnSearchFolderName.AllowDBNull = false;
                this.columnLastModified.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SearchFolderRow NewSearchFolderRow() {
                return ((SearchFolderRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new SearchFolderRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(SearchFolderRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class WorkItemDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnWorkItemID;

            private global::System.Data.DataColumn columnWorkItemNo;

            private global::System.Data.DataColumn columnFolderID;

            private global::System.Data.DataColumn columnTypeID;

            private global::System.Data.DataColumn columnStatusID;

            private global::System.Data.DataColumn columnDescription;

            private global::System.Data.DataColumn columnPriority;

            private global::System.Data.DataColumn columnEstimate;

            private global::System.Data.DataColumn columnElapsedTime;

            private global::System.Data.DataColumn columnPercentComplete;

            private global::System.Data.DataColumn columnDueDate;

            private global::System.Data.DataColumn columnSeverityID;

            private global::System.Data.DataColumn columnAssignedToID;

            private global::System.Data.DataColumn columnImageIndex;

            private global::System.Data.DataColumn columnVersion;

            private global::System.Data.DataColumn columnCreatedDate;

            private global::System.Data.DataColumn columnLastModified;

            private global::System.Data.DataColumn columnLastModifiedBase;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemDataTable() {
                this.TableName = "WorkItem";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn WorkItemIDColumn {
                get {
                    return this.columnWorkItemID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn WorkItemNoColumn {
                get {
                    return this.columnWorkItemNo;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FolderIDColumn {
                get {
                    return this.columnFolderID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TypeIDColumn {
                get {
                    return this.columnTypeID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusIDColumn {
                get {
                    return this.columnStatusID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DescriptionColumn {
                get {
                    return this.columnDescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn PriorityColumn {
                get {
                    return this.columnPriority;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn EstimateColumn {
                get {
                    return this.columnEstimate;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ElapsedTimeColumn {
                get {
                    return this.columnElapsedTime;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn PercentCompleteColumn {
                get {
                    return this.columnPercentComplete;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DueDateColumn {
                get {
                    return this.columnDueDate;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn SeverityIDColumn {
                get {
                    return this.columnSeverityID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AssignedToIDColumn {
                get {
                    return this.columnAssignedToID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ImageIndexColumn {
                get {
                    return this.columnImageIndex;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn VersionColumn {
                get {
                    return this.columnVersion;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn CreatedDateColumn {
                get {
                    return this.columnCreatedDate;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LastModifiedColumn {
                get {
                    return this.columnLastModified;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn LastModifiedBaseColumn {
                get {
                    return this.columnLastModifiedBase;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemRow this[int index] {
                get {
                    return ((WorkItemRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddWorkItemRow(WorkItemRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemRow FindByWorkItemID(System.Guid WorkItemID) {
                return ((WorkItemRow)(this.Rows.Find(new object[] {
                            WorkItemID})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnWorkItemID = base.Columns["WorkItemID"];
                this.columnWorkItemNo = base.Columns["WorkItemNo"];
                this.columnFolderID = base.Columns["FolderID"];
                this.columnTypeID = base.Columns["TypeID"];
                this.columnStatusID = base.Columns["StatusID"];
                this.columnDescription = base.Columns["Description"];
                this.columnPriority = base.Columns["Priority"];
                this.columnEstimate = base.Columns["Estimate"];
                this.columnElapsedTime = base.Columns["ElapsedTime"];
                this.columnPercentComplete = base.Columns["PercentComplete"];
                this.columnDueDate = base.Columns["DueDate"];
                this.columnSeverityID = base.Columns["SeverityID"];
                this.columnAssignedToID = base.Columns["AssignedToID"];
                this.columnImageIndex = base.Columns["ImageIndex"];
                this.columnVersion = base.Columns["Version"];
                this.columnCreatedDate = base.Columns["CreatedDate"];
                this.columnLastModified = base.Columns["LastModified"];
                this.columnLastModifiedBase = base.Columns["LastModifiedBase"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnWorkItemID = new global::System.Data.DataColumn("WorkItemID", typeof(global::System.Guid));
                base.Columns.Add(this.columnWorkItemID);
                this.columnWorkItemNo = new global::System.Data.DataColumn("WorkItemNo", typeof(string));
                base.Columns.Add(this.columnWorkItemNo);
                this.columnFolderID = new global::System.Data.DataColumn("FolderID", typeof(global::System.Guid));
                base.Columns.Add(this.columnFolderID);
                this.columnTypeID = new global::System.Data.DataColumn("TypeID", typeof(global::System.Guid));
                base.Columns.Add(this.columnTypeID);
                this.columnStatusID = new global::System.Data.DataColumn("StatusID", typeof(global::System.Guid));
                base.Columns.Add(this.columnStatusID);
                this.columnDescription = new global::System.Data.DataColumn("Description", typeof(string));
                base.Columns.Add(this.columnDescription);
                this.columnPriority = new global::System.Data.DataColumn("Priority", typeof(int));
                base.Columns.Add(this.columnPriority);
                this.columnEstimate = new global::System.Data.DataColumn("Estimate", typeof(int));
                base.Columns.Add(this.columnEstimate);
                this.columnElapsedTime = new global::System.Data.DataColumn("ElapsedTime", typeof(int));
                base.Columns.Add(this.columnElapsedTime);
                this.columnPercentComplete = new global::System.Data.DataColumn("PercentComplete", typeof(double));
                base.Columns.Add(this.columnPercentComplete);
                this.columnDueDate = new global::System.Data.DataColumn("DueDate", typeof(global::System.DateTime));
                base.Columns.Add(this.columnDueDate);
                this.columnSeverityID = new global::System.Data.DataColumn("SeverityID", typeof(global::System.Guid));
                base.Columns.Add(this.columnSeverityID);
                this.columnAssignedToID = new global::System.Data.DataColumn("AssignedToID", typeof(global::System.Guid));
                base.Columns.Add(this.columnAssignedToID);
                this.columnImageIndex = new global::System.Data.DataColumn("ImageIndex", typeof(int));
                base.Columns.Add(this.columnImageIndex);
                this.columnVersion = new global::System.Data.DataColumn("Version", typeof(string));
                base.Columns.Add(this.columnVersion);
                this.columnCreatedDate = new global::System.Data.DataColumn("CreatedDate", typeof(global::System.DateTime));
                base.Columns.Add(this.columnCreatedDate);
                this.columnLastModified = new global::System.Data.DataColumn("LastModified", typeof(global::System.DateTime));
                base.Columns.Add(this.columnLastModified);
                this.columnLastModifiedBase = new global::System.Data.DataColumn("LastModifiedBase", typeof(global::System.DateTime));
                base.Columns.Add(this.columnLastModifiedBase);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnWorkItemID}, true));
                this.columnWorkItemID.AllowDBNull = false;
                this.columnWorkItemNo.AllowDBNull = false;
                this.columnFolderID.AllowDBNull = false;
                this.columnDescription.AllowDBNull = false;
                this.columnVersion.AllowDBNull = false;
                this.columnCreatedDate.AllowDBNull = false;
                this.columnLastModified.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemRow NewWorkItemRow() {
                return ((WorkItemRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new WorkItemRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(WorkItemRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class WorkItemHistoryDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnWorkItemHistoryID;

            private global::System.Data.DataColumn columnWorkItemID;

            private global::System.Data.DataColumn columnRecordDateTime;

            private global::System.Data.DataColumn columnValue;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemHistoryDataTable() {
                this.TableName = "WorkItemHistory";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn WorkItemHistoryIDColumn {
                get {
                    return this.columnWorkItemHistoryID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn WorkItemIDColumn {
                get {
                    return this.columnWorkItemID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn RecordDateTimeColumn {
                get {
                    return this.columnRecordDateTime;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ValueColumn {
                get {
                    return this.columnValue;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemHistoryRow this[int index] {
                get {
                    return ((WorkItemHistoryRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddWorkItemHistoryRow(WorkItemHistoryRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnWorkItemHistoryID = base.Columns["WorkItemHistoryID"];
                this.columnWorkItemID = base.Columns["WorkItemID"];
                this.columnRecordDateTime = base.Columns["RecordDateTime"];
                this.columnValue = base.Columns["Value"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnWorkItemHistoryID = new global::System.Data.DataColumn("WorkItemHistoryID", typeof(global::System.Guid));
                base.Columns.Add(this.columnWorkItemHistoryID);
                this.columnWorkItemID = new global::System.Data.DataColumn("WorkItemID", typeof(global::System.Guid));
                base.Columns.Add(this.columnWorkItemID);
                this.columnRecordDateTime = new global::System.Data.DataColumn("RecordDateTime", typeof(global::System.DateTime));
                base.Columns.Add(this.columnRecordDateTime);
                this.columnValue = new global::System.Data.DataColumn("Value", typeof(string));
                base.Columns.Add(this.columnValue);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnWorkItemHistoryID}, true));
                this.columnWorkItemHistoryID.AllowDBNull = false;
                this.columnWorkItemID.AllowDBNull = false;
                this.columnRecordDateTime.AllowDBNull = false;
                this.columnValue.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemHistoryRow NewWorkItemHistoryRow() {
                return ((WorkItemHistoryRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new WorkItemHistoryRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(WorkItemHistoryRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class AttachmentDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnAttachmentID;

            private global::System.Data.DataColumn columnWorkItemID;

            private global::System.Data.DataColumn columnFileName;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttachmentDataTable() {
                this.TableName = "Attachment";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AttachmentIDColumn {
                get {
                    return this.columnAttachmentID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn WorkItemIDColumn {
                get {
                    return this.columnWorkItemID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FileNameColumn {
                get {
                    return this.columnFileName;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttachmentRow this[int index] {
                get {
                    return ((AttachmentRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddAttachmentRow(AttachmentRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnAttachmentID = base.Columns["AttachmentID"];
                this.columnWorkItemID = base.Columns["WorkItemID"];
                this.columnFileName = base.Columns["FileName"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnAttachmentID = new global::System.Data.DataColumn("AttachmentID", typeof(global::System.Guid));
                base.Columns.Add(this.columnAttachmentID);
                this.columnWorkItemID = new global::System.Data.DataColumn("WorkItemID", typeof(global::System.Guid));
                base.Columns.Add(this.columnWorkItemID);
                this.columnFileName = new global::System.Data.DataColumn("FileName", typeof(string));
                base.Columns.Add(this.columnFileName);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnAttachmentID}, true));
                this.columnAttachmentID.AllowDBNull = false;
                this.columnWorkItemID.AllowDBNull = false;
                this.columnFileName.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttachmentRow NewAttachmentRow() {
                return ((AttachmentRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new AttachmentRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(AttachmentRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class WorkItemTypeDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnTypeID;

            private global::System.Data.DataColumn columnTypeName;

            private global::System.Data.DataColumn columnItemIndex;

            private global::System.Data.DataColumn columnDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemTypeDataTable() {
                this.TableName = "WorkItemType";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TypeIDColumn {
                get {
                    return this.columnTypeID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn TypeNameColumn {
                get {
                    return this.columnTypeName;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ItemIndexColumn {
                get {
                    return this.columnItemIndex;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DeletedColumn {
                get {
                    return this.columnDeleted;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemTypeRow this[int index] {
                get {
                    return ((WorkItemTypeRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddWorkItemTypeRow(WorkItemTypeRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnTypeID = base.Columns["TypeID"];
                this.columnTypeName = base.Columns["TypeName"];
                this.columnItemIndex = base.Columns["ItemIndex"];
                this.columnDeleted = base.Columns["Deleted"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnTypeID = new global::System.Data.DataColumn("TypeID", typeof(global::System.Guid));
                base.Columns.Add(this.columnTypeID);
                this.columnTypeName = new global::System.Data.DataColumn("TypeName", typeof(string));
                base.Columns.Add(this.columnTypeName);
                this.columnItemIndex = new global::System.Data.DataColumn("ItemIndex", typeof(int));
                base.Columns.Add(this.columnItemIndex);
                this.columnDeleted = new global::System.Data.DataColumn("Deleted", typeof(bool));
                base.Columns.Add(this.columnDeleted);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnTypeID}, true));
                this.columnTypeID.AllowDBNull = false;
                this.columnTypeName.AllowDBNull = false;
                this.columnDeleted.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemTypeRow NewWorkItemTypeRow() {
                return ((WorkItemTypeRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new WorkItemTypeRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(WorkItemTypeRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class WorkItemStatusDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnStatusID;

            private global::System.Data.DataColumn columnStatusName;

            private global::System.Data.DataColumn columnItemIndex;

            private global::System.Data.DataColumn columnDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemStatusDataTable() {
                this.TableName = "WorkItemStatus";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusIDColumn {
                get {
                    return this.columnStatusID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn StatusNameColumn {
                get {
                    return this.columnStatusName;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ItemIndexColumn {
                get {
                    return this.columnItemIndex;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DeletedColumn {
                get {
                    return this.columnDeleted;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemStatusRow this[int index] {
                get {
                    return ((WorkItemStatusRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddWorkItemStatusRow(WorkItemStatusRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnStatusID = base.Columns["StatusID"];
                this.columnStatusName = base.Columns["StatusName"];
                this.columnItemIndex = base.Columns["ItemIndex"];
                this.columnDeleted = base.Columns["Deleted"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnStatusID = new global::System.Data.DataColumn("StatusID", typeof(global::System.Guid));
                base.Columns.Add(this.columnStatusID);
                this.columnStatusName = new global::System.Data.DataColumn("StatusName", typeof(string));
                base.Columns.Add(this.columnStatusName);
                this.columnItemIndex = new global::System.Data.DataColumn("ItemIndex", typeof(int));
                base.Columns.Add(this.columnItemIndex);
                this.columnDeleted = new global::System.Data.DataColumn("Deleted", typeof(bool));
                base.Columns.Add(this.columnDeleted);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnStatusID}, true));
                this.columnStatusID.AllowDBNull = false;
                this.columnStatusName.AllowDBNull = false;
                this.columnDeleted.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemStatusRow NewWorkItemStatusRow() {
                return ((WorkItemStatusRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new WorkItemStatusRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(WorkItemStatusRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class WorkItemSeverityDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnSeverityID;

            private global::System.Data.DataColumn columnSeverityName;

            private global::System.Data.DataColumn columnItemIndex;

            private global::System.Data.DataColumn columnDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemSeverityDataTable() {
                this.TableName = "WorkItemSeverity";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn SeverityIDColumn {
                get {
                    return this.columnSeverityID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn SeverityNameColumn {
                get {
                    return this.columnSeverityName;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ItemIndexColumn {
                get {
                    return this.columnItemIndex;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DeletedColumn {
                get {
                    return this.columnDeleted;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemSeverityRow this[int index] {
                get {
                    return ((WorkItemSeverityRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddWorkItemSeverityRow(WorkItemSeverityRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnSeverityID = base.Columns["SeverityID"];
                this.columnSeverityName = base.Columns["SeverityName"];
                this.columnItemIndex = base.Columns["ItemIndex"];
                this.columnDeleted = base.Columns["Deleted"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnSeverityID = new global::System.Data.DataColumn("SeverityID", typeof(global::System.Guid));
                base.Columns.Add(this.columnSeverityID);
                this.columnSeverityName = new global::System.Data.DataColumn("SeverityName", typeof(string));
                base.Columns.Add(this.columnSeverityName);
                this.columnItemIndex = new global::System.Data.DataColumn("ItemIndex", typeof(int));
                base.Columns.Add(this.columnItemIndex);
                this.columnDeleted = new global::System.Data.DataColumn("Deleted", typeof(bool));
                base.Columns.Add(this.columnDeleted);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnSeverityID}, true));
                this.columnSeverityID.AllowDBNull = false;
                this.columnSeverityName.AllowDBNull = false;
                this.columnDeleted.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemSeverityRow NewWorkItemSeverityRow() {
                return ((WorkItemSeverityRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new WorkItemSeverityRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(WorkItemSeverityRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class WorkItemAssignedToDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnAssignedToID;

            private global::System.Data.DataColumn columnAssignedToName;

            private global::System.Data.DataColumn columnItemIndex;

            private global::System.Data.DataColumn columnDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemAssignedToDataTable() {
                this.TableName = "WorkItemAssignedTo";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AssignedToIDColumn {
                get {
                    return this.columnAssignedToID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn AssignedToNameColumn {
                get {
                    return this.columnAssignedToName;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ItemIndexColumn {
                get {
                    return this.columnItemIndex;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DeletedColumn {
                get {
                    return this.columnDeleted;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemAssignedToRow this[int index] {
                get {
                    return ((WorkItemAssignedToRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddWorkItemAssignedToRow(WorkItemAssignedToRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnAssignedToID = base.Columns["AssignedToID"];
                this.columnAssignedToName = base.Columns["AssignedToName"];
                this.columnItemIndex = base.Columns["ItemIndex"];
                this.columnDeleted = base.Columns["Deleted"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnAssignedToID = new global::System.Data.DataColumn("AssignedToID", typeof(global::System.Guid));
                base.Columns.Add(this.columnAssignedToID);
                this.columnAssignedToName = new global::System.Data.DataColumn("AssignedToName", typeof(string));
                base.Columns.Add(this.columnAssignedToName);
                this.columnItemIndex = new global::System.Data.DataColumn("ItemIndex", typeof(int));
                base.Columns.Add(this.columnItemIndex);
                this.columnDeleted = new global::System.Data.DataColumn("Deleted", typeof(bool));
                base.Columns.Add(this.columnDeleted);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnAssignedToID}, true));
                this.columnAssignedToID.AllowDBNull = false;
                this.columnAssignedToName.AllowDBNull = false;
                this.columnDeleted.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemAssignedToRow NewWorkItemAssignedToRow() {
                return ((WorkItemAssignedToRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new WorkItemAssignedToRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(WorkItemAssignedToRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class DeletedItemDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnDeletedID;

            private global::System.Data.DataColumn columnDeletedDate;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DeletedItemDataTable() {
                this.TableName = "DeletedItem";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DeletedIDColumn {
                get {
                    return this.columnDeletedID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn DeletedDateColumn {
                get {
                    return this.columnDeletedDate;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DeletedItemRow this[int index] {
                get {
                    return ((DeletedItemRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddDeletedItemRow(DeletedItemRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnDeletedID = base.Columns["DeletedID"];
                this.columnDeletedDate = base.Columns["DeletedDate"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnDeletedID = new global::System.Data.DataColumn("DeletedID", typeof(global::System.Guid));
                base.Columns.Add(this.columnDeletedID);
                this.columnDeletedDate = new global::System.Data.DataColumn("DeletedDate", typeof(global::System.DateTime));
                base.Columns.Add(this.columnDeletedDate);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnDeletedID}, true));
                this.columnDeletedID.AllowDBNull = false;
                this.columnDeletedDate.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DeletedItemRow NewDeletedItemRow() {
                return ((DeletedItemRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new DeletedItemRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(DeletedItemRow);
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class FileOperationDataTable : global::System.Data.DataTable, global::System.Collections.IEnumerable {
            
            private global::System.Data.DataColumn columnOperationID;

            private global::System.Data.DataColumn columnFileID;

            private global::System.Data.DataColumn columnImport;

            private global::System.Data.DataColumn columnFileDateTime;

            private global::System.Data.DataColumn columnSourceDatabaseType;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FileOperationDataTable() {
                this.TableName = "FileOperation";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn OperationIDColumn {
                get {
                    return this.columnOperationID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FileIDColumn {
                get {
                    return this.columnFileID;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn ImportColumn {
                get {
                    return this.columnImport;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn FileDateTimeColumn {
                get {
                    return this.columnFileDateTime;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataColumn SourceDatabaseTypeColumn {
                get {
                    return this.columnSourceDatabaseType;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FileOperationRow this[int index] {
                get {
                    return ((FileOperationRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void AddFileOperationRow(FileOperationRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public virtual global::System.Collections.IEnumerator GetEnumerator() {
                return this.Rows.GetEnumerator();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal void InitVars() {
                this.columnOperationID = base.Columns["OperationID"];
                this.columnFileID = base.Columns["FileID"];
                this.columnImport = base.Columns["Import"];
                this.columnFileDateTime = base.Columns["FileDateTime"];
                this.columnSourceDatabaseType = base.Columns["SourceDatabaseType"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            private void InitClass() {
                this.columnOperationID = new global::System.Data.DataColumn("OperationID", typeof(global::System.Guid));
                base.Columns.Add(this.columnOperationID);
                this.columnFileID = new global::System.Data.DataColumn("FileID", typeof(global::System.Guid));
                base.Columns.Add(this.columnFileID);
                this.columnImport = new global::System.Data.DataColumn("Import", typeof(bool));
                base.Columns.Add(this.columnImport);
                this.columnFileDateTime = new global::System.Data.DataColumn("FileDateTime", typeof(global::System.DateTime));
                base.Columns.Add(this.columnFileDateTime);
                this.columnSourceDatabaseType = new global::System.Data.DataColumn("SourceDatabaseType", typeof(string));
                base.Columns.Add(this.columnSourceDatabaseType);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                this.columnOperationID}, true));
                this.columnOperationID.AllowDBNull = false;
                this.columnFileID.AllowDBNull = false;
                this.columnImport.AllowDBNull = false;
                this.columnFileDateTime.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FileOperationRow NewFileOperationRow() {
                return ((FileOperationRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new FileOperationRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            protected override global::System.Type GetRowType() {
                return typeof(FileOperationRow);
            }
        }
        public partial class FolderRow : global::System.Data.DataRow {
            
            private FolderDataTable tableFolder;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FolderRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableFolder = ((FolderDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid FolderID {
                get {
                    return ((global::System.Guid)(this[this.tableFolder.FolderIDColumn]));
                }
                set {
                    this[this.tableFolder.FolderIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string FolderName {
                get {
                    return ((string)(this[this.tableFolder.FolderNameColumn]));
                }
                set {
                    this[this.tableFolder.FolderNameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid ParentID {
                get {
                    try {
                        return ((global::System.Guid)(this[this.tableFolder.ParentIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ParentID\' in table \'Folder\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableFolder.ParentIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Description {
                get {
                    try {
                        return ((string)(this[this.tableFolder.DescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Description\' in table \'Folder\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableFolder.DescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime LastModified {
                get {
                    return ((global::System.DateTime)(this[this.tableFolder.LastModifiedColumn]));
                }
                set {
                    this[this.tableFolder.LastModifiedColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsParentIDNull() {
                return this.IsNull(this.tableFolder.ParentIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetParentIDNull() {
                this[this.tableFolder.ParentIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDescriptionNull() {
                return this.IsNull(this.tableFolder.DescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDescriptionNull() {
                this[this.tableFolder.DescriptionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SearchFolderRow[] GetSearchFolderRows() {
                return ((SearchFolderRow[])(this.GetChildRows(this.Table.ChildRelations["FolderSearchFolder"])));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemRow[] GetWorkItemRows() {
                return ((WorkItemRow[])(this.GetChildRows(this.Table.ChildRelations["FolderWorkItem"])));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FolderRow[] GetFolderRows() {
                return ((FolderRow[])(this.GetChildRows(this.Table.ChildRelations["FolderFolder"])));
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemRow : global::System.Data.DataRow {
            
            private WorkItemDataTable tableWorkItem;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal WorkItemRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableWorkItem = ((WorkItemDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid WorkItemID {
                get {
                    return ((global::System.Guid)(this[this.tableWorkItem.WorkItemIDColumn]));
                }
                set {
                    this[this.tableWorkItem.WorkItemIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string WorkItemNo {
                get {
                    return ((string)(this[this.tableWorkItem.WorkItemNoColumn]));
                }
                set {
                    this[this.tableWorkItem.WorkItemNoColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid FolderID {
                get {
                    return ((global::System.Guid)(this[this.tableWorkItem.FolderIDColumn]));
                }
                set {
                    this[this.tableWorkItem.FolderIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid TypeID {
                get {
                    try {
                        return ((global::System.Guid)(this[this.tableWorkItem.TypeIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'TypeID\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.TypeIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid StatusID {
                get {
                    try {
                        return ((global::System.Guid)(this[this.tableWorkItem.StatusIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'StatusID\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.StatusIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Description {
                get {
                    return ((string)(this[this.tableWorkItem.DescriptionColumn]));
                }
                set {
                    this[this.tableWorkItem.DescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Priority {
                get {
                    try {
                        return ((int)(this[this.tableWorkItem.PriorityColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Priority\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.PriorityColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int Estimate {
                get {
                    try {
                        return ((int)(this[this.tableWorkItem.EstimateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Estimate\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.EstimateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ElapsedTime {
                get {
                    try {
                        return ((int)(this[this.tableWorkItem.ElapsedTimeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ElapsedTime\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.ElapsedTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public double PercentComplete {
                get {
                    try {
                        return ((double)(this[this.tableWorkItem.PercentCompleteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'PercentComplete\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.PercentCompleteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime DueDate {
                get {
                    try {
                        return ((global::System.DateTime)(this[this.tableWorkItem.DueDateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'DueDate\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.DueDateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid SeverityID {
                get {
                    try {
                        return ((global::System.Guid)(this[this.tableWorkItem.SeverityIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'SeverityID\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.SeverityIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid AssignedToID {
                get {
                    try {
                        return ((global::System.Guid)(this[this.tableWorkItem.AssignedToIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'AssignedToID\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.AssignedToIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ImageIndex {
                get {
                    try {
                        return ((int)(this[this.tableWorkItem.ImageIndexColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ImageIndex\' in table \'WorkItem\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItem.ImageIndexColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Version {
                get {
                    return ((string)(this[this.tableWorkItem.VersionColumn]));
                }
                set {
                    this[this.tableWorkItem.VersionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime CreatedDate {
                get {
                    return ((global::System.DateTime)(this[this.tableWorkItem.CreatedDateColumn]));
                }
                set {
                    this[this.tableWorkItem.CreatedDateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime LastModified {
                get {
                    return ((global::System.DateTime)(this[this.tableWorkItem.LastModifiedColumn]));
                }
                set {
                    this[this.tableWorkItem.LastModifiedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemSeverityRow WorkItemSeverityRow {
                get {
                    return ((WorkItemSeverityRow)(this.GetParentRow(this.Table.ParentRelations["WorkItemSeverityWorkItem"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["WorkItemSeverityWorkItem"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemStatusRow WorkItemStatusRow {
                get {
                    return ((WorkItemStatusRow)(this.GetParentRow(this.Table.ParentRelations["WorkItemStatusWorkItem"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["WorkItemStatusWorkItem"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemTypeRow WorkItemTypeRow {
                get {
                    return ((WorkItemTypeRow)(this.GetParentRow(this.Table.ParentRelations["WorkItemTypeWorkItem"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["WorkItemTypeWorkItem"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FolderRow FolderRow {
                get {
                    return ((FolderRow)(this.GetParentRow(this.Table.ParentRelations["FolderWorkItem"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FolderWorkItem"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsTypeIDNull() {
                return this.IsNull(this.tableWorkItem.TypeIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetTypeIDNull() {
                this[this.tableWorkItem.TypeIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsStatusIDNull() {
                return this.IsNull(this.tableWorkItem.StatusIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetStatusIDNull() {
                this[this.tableWorkItem.StatusIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPriorityNull() {
                return this.IsNull(this.tableWorkItem.PriorityColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPriorityNull() {
                this[this.tableWorkItem.PriorityColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsEstimateNull() {
                return this.IsNull(this.tableWorkItem.EstimateColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetEstimateNull() {
                this[this.tableWorkItem.EstimateColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsElapsedTimeNull() {
                return this.IsNull(this.tableWorkItem.ElapsedTimeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetElapsedTimeNull() {
                this[this.tableWorkItem.ElapsedTimeColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsPercentCompleteNull() {
                return this.IsNull(this.tableWorkItem.PercentCompleteColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetPercentCompleteNull() {
                this[this.tableWorkItem.PercentCompleteColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDueDateNull() {
                return this.IsNull(this.tableWorkItem.DueDateColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDueDateNull() {
                this[this.tableWorkItem.DueDateColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSeverityIDNull() {
                return this.IsNull(this.tableWorkItem.SeverityIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSeverityIDNull() {
                this[this.tableWorkItem.SeverityIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsAssignedToIDNull() {
                return this.IsNull(this.tableWorkItem.AssignedToIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetAssignedToIDNull() {
                this[this.tableWorkItem.AssignedToIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsImageIndexNull() {
                return this.IsNull(this.tableWorkItem.ImageIndexColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetImageIndexNull() {
                this[this.tableWorkItem.ImageIndexColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemAssignedToRow[] GetWorkItemAssignedToRows() {
                return ((WorkItemAssignedToRow[])(this.GetChildRows(this.Table.ChildRelations["WorkItemWorkItemAssignedTo"])));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemHistoryRow[] GetWorkItemHistoryRows() {
                return ((WorkItemHistoryRow[])(this.GetChildRows(this.Table.ChildRelations["WorkItemWorkItemHistory"])));
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttachmentRow[] GetAttachmentRows() {
                return ((AttachmentRow[])(this.GetChildRows(this.Table.ChildRelations["WorkItemAttachment"])));
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class SearchFolderRow : global::System.Data.DataRow {
            
            private SearchFolderDataTable tableSearchFolder;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SearchFolderRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSearchFolder = ((SearchFolderDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid SearchFolderID {
                get {
                    return ((global::System.Guid)(this[this.tableSearchFolder.SearchFolderIDColumn]));
                }
                set {
                    this[this.tableSearchFolder.SearchFolderIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string SearchFolderName {
                get {
                    return ((string)(this[this.tableSearchFolder.SearchFolderNameColumn]));
                }
                set {
                    this[this.tableSearchFolder.SearchFolderNameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid ParentFolderID {
                get {
                    try {
                        return ((global::System.Guid)(this[this.tableSearchFolder.ParentFolderIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ParentFolderID\' in table \'SearchFolder\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSearchFolder.ParentFolderIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid ParentSearchFolderID {
                get {
                    try {
                        return ((global::System.Guid)(this[this.tableSearchFolder.ParentSearchFolderIDColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ParentSearchFolderID\' in table \'SearchFolder\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSearchFolder.ParentSearchFolderIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Description {
                get {
                    try {
                        return ((string)(this[this.tableSearchFolder.DescriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Description\' in table \'SearchFolder\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSearchFolder.DescriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string SearchCriteria {
                get {
                    try {
                        return ((string)(this[this.tableSearchFolder.SearchCriteriaColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'SearchCriteria\' in table \'SearchFolder\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSearchFolder.SearchCriteriaColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Owner {
                get {
                    try {
                        return ((string)(this[this.tableSearchFolder.OwnerColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Owner\' in table \'SearchFolder\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSearchFolder.OwnerColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime LastModified {
                get {
                    return ((global::System.DateTime)(this[this.tableSearchFolder.LastModifiedColumn]));
                }
                set {
                    this[this.tableSearchFolder.LastModifiedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FolderRow FolderRow {
                get {
                    return ((FolderRow)(this.GetParentRow(this.Table.ParentRelations["FolderSearchFolder"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FolderSearchFolder"]);
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SearchFolderRow SearchFolderRowParent {
                get {
                    return ((SearchFolderRow)(this.GetParentRow(this.Table.ParentRelations["SearchFolderSearchFolder"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["SearchFolderSearchFolder"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsParentFolderIDNull() {
                return this.IsNull(this.tableSearchFolder.ParentFolderIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetParentFolderIDNull() {
                this[this.tableSearchFolder.ParentFolderIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsParentSearchFolderIDNull() {
                return this.IsNull(this.tableSearchFolder.ParentSearchFolderIDColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetParentSearchFolderIDNull() {
                this[this.tableSearchFolder.ParentSearchFolderIDColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsDescriptionNull() {
                return this.IsNull(this.tableSearchFolder.DescriptionColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetDescriptionNull() {
                this[this.tableSearchFolder.DescriptionColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSearchCriteriaNull() {
                return this.IsNull(this.tableSearchFolder.SearchCriteriaColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSearchCriteriaNull() {
                this[this.tableSearchFolder.SearchCriteriaColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsOwnerNull() {
                return this.IsNull(this.tableSearchFolder.OwnerColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetOwnerNull() {
                this[this.tableSearchFolder.OwnerColumn] = global::System.Convert.DBNull;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SearchFolderRow[] GetSearchFolderRows() {
                return ((SearchFolderRow[])(this.GetChildRows(this.Table.ChildRelations["SearchFolderSearchFolder"])));
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemAssignedToRow : global::System.Data.DataRow {
            
            private WorkItemAssignedToDataTable tableWorkItemAssignedTo;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal WorkItemAssignedToRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableWorkItemAssignedTo = ((WorkItemAssignedToDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid AssignedToID {
                get {
                    return ((global::System.Guid)(this[this.tableWorkItemAssignedTo.AssignedToIDColumn]));
                }
                set {
                    this[this.tableWorkItemAssignedTo.AssignedToIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string AssignedToName {
                get {
                    return ((string)(this[this.tableWorkItemAssignedTo.AssignedToNameColumn]));
                }
                set {
                    this[this.tableWorkItemAssignedTo.AssignedToNameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ItemIndex {
                get {
                    try {
                        return ((int)(this[this.tableWorkItemAssignedTo.ItemIndexColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ItemIndex\' in table \'WorkItemAssignedTo\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItemAssignedTo.ItemIndexColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Deleted {
                get {
                    return ((bool)(this[this.tableWorkItemAssignedTo.DeletedColumn]));
                }
                set {
                    this[this.tableWorkItemAssignedTo.DeletedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemRow WorkItemRow {
                get {
                    return ((WorkItemRow)(this.GetParentRow(this.Table.ParentRelations["WorkItemWorkItemAssignedTo"])));
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["WorkItemWorkItemAssignedTo"]);
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsItemIndexNull() {
                return this.IsNull(this.tableWorkItemAssignedTo.ItemIndexColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetItemIndexNull() {
                this[this.tableWorkItemAssignedTo.ItemIndexColumn] = global::System.Convert.DBNull;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DeletedItemRow : global::System.Data.DataRow {
            
            private DeletedItemDataTable tableDeletedItem;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DeletedItemRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableDeletedItem = ((DeletedItemDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid DeletedID {
                get {
                    return ((global::System.Guid)(this[this.tableDeletedItem.DeletedIDColumn]));
                }
                set {
                    this[this.tableDeletedItem.DeletedIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime DeletedDate {
                get {
                    return ((global::System.DateTime)(this[this.tableDeletedItem.DeletedDateColumn]));
                }
                set {
                    this[this.tableDeletedItem.DeletedDateColumn] = value;
                }
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class FileOperationRow : global::System.Data.DataRow {
            
            private FileOperationDataTable tableFileOperation;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FileOperationRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableFileOperation = ((FileOperationDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid OperationID {
                get {
                    return ((global::System.Guid)(this[this.tableFileOperation.OperationIDColumn]));
                }
                set {
                    this[this.tableFileOperation.OperationIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid FileID {
                get {
                    return ((global::System.Guid)(this[this.tableFileOperation.FileIDColumn]));
                }
                set {
                    this[this.tableFileOperation.FileIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Import {
                get {
                    return ((bool)(this[this.tableFileOperation.ImportColumn]));
                }
                set {
                    this[this.tableFileOperation.ImportColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime FileDateTime {
                get {
                    return ((global::System.DateTime)(this[this.tableFileOperation.FileDateTimeColumn]));
                }
                set {
                    this[this.tableFileOperation.FileDateTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string SourceDatabaseType {
                get {
                    try {
                        return ((string)(this[this.tableFileOperation.SourceDatabaseTypeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'SourceDatabaseType\' in table \'FileOperation\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableFileOperation.SourceDatabaseTypeColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsSourceDatabaseTypeNull() {
                return this.IsNull(this.tableFileOperation.SourceDatabaseTypeColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetSourceDatabaseTypeNull() {
                this[this.tableFileOperation.SourceDatabaseTypeColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemHistoryRow : global::System.Data.DataRow {
            
            private WorkItemHistoryDataTable tableWorkItemHistory;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal WorkItemHistoryRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableWorkItemHistory = ((WorkItemHistoryDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid WorkItemHistoryID {
                get {
                    return ((global::System.Guid)(this[this.tableWorkItemHistory.WorkItemHistoryIDColumn]));
                }
                set {
                    this[this.tableWorkItemHistory.WorkItemHistoryIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid WorkItemID {
                get {
                    return ((global::System.Guid)(this[this.tableWorkItemHistory.WorkItemIDColumn]));
                }
                set {
                    this[this.tableWorkItemHistory.WorkItemIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.DateTime RecordDateTime {
                get {
                    return ((global::System.DateTime)(this[this.tableWorkItemHistory.RecordDateTimeColumn]));
                }
                set {
                    this[this.tableWorkItemHistory.RecordDateTimeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string Value {
                get {
                    return ((string)(this[this.tableWorkItemHistory.ValueColumn]));
                }
                set {
                    this[this.tableWorkItemHistory.ValueColumn] = value;
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class AttachmentRow : global::System.Data.DataRow {
            
            private AttachmentDataTable tableAttachment;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AttachmentRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableAttachment = ((AttachmentDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid AttachmentID {
                get {
                    return ((global::System.Guid)(this[this.tableAttachment.AttachmentIDColumn]));
                }
                set {
                    this[this.tableAttachment.AttachmentIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid WorkItemID {
                get {
                    return ((global::System.Guid)(this[this.tableAttachment.WorkItemIDColumn]));
                }
                set {
                    this[this.tableAttachment.WorkItemIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string FileName {
                get {
                    return ((string)(this[this.tableAttachment.FileNameColumn]));
                }
                set {
                    this[this.tableAttachment.FileNameColumn] = value;
                }
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemTypeRow : global::System.Data.DataRow {
            
            private WorkItemTypeDataTable tableWorkItemType;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal WorkItemTypeRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableWorkItemType = ((WorkItemTypeDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid TypeID {
                get {
                    return ((global::System.Guid)(this[this.tableWorkItemType.TypeIDColumn]));
                }
                set {
                    this[this.tableWorkItemType.TypeIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string TypeName {
                get {
                    return ((string)(this[this.tableWorkItemType.TypeNameColumn]));
                }
                set {
                    this[this.tableWorkItemType.TypeNameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ItemIndex {
                get {
                    try {
                        return ((int)(this[this.tableWorkItemType.ItemIndexColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ItemIndex\' in table \'WorkItemType\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItemType.ItemIndexColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Deleted {
                get {
                    return ((bool)(this[this.tableWorkItemType.DeletedColumn]));
                }
                set {
                    this[this.tableWorkItemType.DeletedColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsItemIndexNull() {
                return this.IsNull(this.tableWorkItemType.ItemIndexColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetItemIndexNull() {
                this[this.tableWorkItemType.ItemIndexColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemStatusRow : global::System.Data.DataRow {
            
            private WorkItemStatusDataTable tableWorkItemStatus;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal WorkItemStatusRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableWorkItemStatus = ((WorkItemStatusDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid StatusID {
                get {
                    return ((global::System.Guid)(this[this.tableWorkItemStatus.StatusIDColumn]));
                }
                set {
                    this[this.tableWorkItemStatus.StatusIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string StatusName {
                get {
                    return ((string)(this[this.tableWorkItemStatus.StatusNameColumn]));
                }
                set {
                    this[this.tableWorkItemStatus.StatusNameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ItemIndex {
                get {
                    try {
                        return ((int)(this[this.tableWorkItemStatus.ItemIndexColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ItemIndex\' in table \'WorkItemStatus\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItemStatus.ItemIndexColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Deleted {
                get {
                    return ((bool)(this[this.tableWorkItemStatus.DeletedColumn]));
                }
                set {
                    this[this.tableWorkItemStatus.DeletedColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsItemIndexNull() {
                return this.IsNull(this.tableWorkItemStatus.ItemIndexColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetItemIndexNull() {
                this[this.tableWorkItemStatus.ItemIndexColumn] = global::System.Convert.DBNull;
            }
        }
        
        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemSeverityRow : global::System.Data.DataRow {
            
            private WorkItemSeverityDataTable tableWorkItemSeverity;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal WorkItemSeverityRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableWorkItemSeverity = ((WorkItemSeverityDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public System.Guid SeverityID {
                get {
                    return ((global::System.Guid)(this[this.tableWorkItemSeverity.SeverityIDColumn]));
                }
                set {
                    this[this.tableWorkItemSeverity.SeverityIDColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public string SeverityName {
                get {
                    return ((string)(this[this.tableWorkItemSeverity.SeverityNameColumn]));
                }
                set {
                    this[this.tableWorkItemSeverity.SeverityNameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public int ItemIndex {
                get {
                    try {
                        return ((int)(this[this.tableWorkItemSeverity.ItemIndexColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ItemIndex\' in table \'WorkItemSeverity\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableWorkItemSeverity.ItemIndexColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool Deleted {
                get {
                    return ((bool)(this[this.tableWorkItemSeverity.DeletedColumn]));
                }
                set {
                    this[this.tableWorkItemSeverity.DeletedColumn] = value;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public bool IsItemIndexNull() {
                return this.IsNull(this.tableWorkItemSeverity.ItemIndexColumn);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public void SetItemIndexNull() {
                this[this.tableWorkItemSeverity.ItemIndexColumn] = global::System.Convert.DBNull;
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class AttachmentRowChangeEvent : global::System.EventArgs {
            
            private AttachmentRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttachmentRowChangeEvent(AttachmentRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public AttachmentRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemHistoryRowChangeEvent : global::System.EventArgs {
            
            private WorkItemHistoryRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemHistoryRowChangeEvent(WorkItemHistoryRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemHistoryRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemSeverityRowChangeEvent : global::System.EventArgs {
            
            private WorkItemSeverityRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemSeverityRowChangeEvent(WorkItemSeverityRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemSeverityRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemTypeRowChangeEvent : global::System.EventArgs {
            
            private WorkItemTypeRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemTypeRowChangeEvent(WorkItemTypeRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemTypeRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public partial class WorkItemStatusRowChangeEvent : global::System.EventArgs {
            
            private WorkItemStatusRow eventRow;

            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemStatusRowChangeEvent(WorkItemStatusRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemStatusRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }


        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class FolderRowChangeEvent : global::System.EventArgs {
            
            private FolderRow eventRow;

            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FolderRowChangeEvent(FolderRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FolderRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemRowChangeEvent : global::System.EventArgs {
            
            private WorkItemRow eventRow;

            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemRowChangeEvent(WorkItemRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class SearchFolderRowChangeEvent : global::System.EventArgs {
            
            private SearchFolderRow eventRow;

            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SearchFolderRowChangeEvent(SearchFolderRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public SearchFolderRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class WorkItemAssignedToRowChangeEvent : global::System.EventArgs {
            
            private WorkItemAssignedToRow eventRow;

            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemAssignedToRowChangeEvent(WorkItemAssignedToRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public WorkItemAssignedToRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class DeletedItemRowChangeEvent : global::System.EventArgs {
            
            private DeletedItemRow eventRow;

            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DeletedItemRowChangeEvent(DeletedItemRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public DeletedItemRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
        
        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "2.0.0.0")]
        public class FileOperationRowChangeEvent : global::System.EventArgs {
            
            private FileOperationRow eventRow;

            private global::System.Data.DataRowAction eventAction;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FileOperationRowChangeEvent(FileOperationRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public FileOperationRow Row {
                get {
                    return this.eventRow;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }
    }
}

#pragma warning restore 1591
