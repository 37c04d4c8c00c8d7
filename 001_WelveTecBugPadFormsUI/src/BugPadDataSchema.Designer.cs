#pragma warning disable 1591

namespace WelveTec.BugPadFormsUI {
    
    
    public partial class BugPadDataSchema : global::System.Data.DataSet {
        public partial class FolderRow : global::System.Data.DataRow {
            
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
        }
    }
}

#pragma warning restore 1591
