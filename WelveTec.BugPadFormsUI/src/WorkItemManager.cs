/*
 * Wraps one work item in its own typed DataSet, loads that item's history and attachment rows into
 * it, and keeps a separate snapshot of the work item table for comparison. Both constructors merge
 * the source data first and then call CheckData, which fills the snapshot and related tables once;
 * the WorkItemRow property retries CheckData if no row was found yet. SaveWorkItem stamps the
 * modification time, sends only pending changes to LocalDataProvider, pushes the work item table
 * into the main form's data set, accepts changes in both sets and rebuilds the snapshot.
 * DeleteWorkItem only marks rows as deleted, so SaveWorkItem must follow for the deletion to reach
 * the datastore. PrintWorkItem builds a labelled summary plus history RTF in a RichTextBoxPrinter
 * through AppendFormattedText.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;



namespace WelveTec.BugPadFormsUI {
    /// <summary>
    /// Globs the <see cref="BugPadDataSchema"/> objects and provides easy access to the provided DataSet.
    /// </summary>
    public class WorkItemManager: IDisposable {

        #region Fields

        /// <summary>
        /// Contains a copy of the original <see cref="BugPadDataSchema"/> data before any changes were made.
        /// </summary>
        private BugPadDataSchema _originalState;

        /// <summary>
        /// Contains a copy of the working set of <see cref="BugPadDataSchema"/> data.
        /// </summary>
        private BugPadDataSchema _workingSet = new BugPadDataSchema();

        /// <summary>
        /// Contains a <see cref="BugPadDataSchema.WorkItemRow"/> object that represents the work item being managed by the current instance of the <see cref="WorkItemManager"/> class.
        /// </summary>
        private BugPadDataSchema.WorkItemRow _workItemRow;

        /// <summary>
        /// Indicates whether the current instance of the <see cref="WorkItemManager"/> class has been initialised with data.
        /// </summary>
        private bool _initialised;

        #endregion
        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="WorkItemManager"/> class, along with the working set of data.
        /// </summary>
        private WorkItemManager() {
            // Constraints are turned off so that merging a lone work item row, whose related rows
            // are absent from this set, does not raise constraint exceptions.
            _workingSet = new BugPadDataSchema();
            _workingSet.EnforceConstraints = false;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="WorkItemManager"/> class, taking a <see cref="BugPadDataSchema"/> object as a source.
        /// </summary>
        /// <param name="workingSet">A <see cref="BugPadDataSchema"/> object that represents the initial working set of work item data.</param>
        public WorkItemManager(BugPadDataSchema workingSet) {
            // The supplied set is used directly rather than copied, so edits made through this
            // manager show in the caller's set, and Dispose will dispose it. If the set is null or
            // has no WorkItem rows, CheckData returns at once and Initialised stays false.
            _workingSet = workingSet;
            this.CheckData();
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="WorkItemManager"/> class, taking a <see cref="BugPadDataSchema.WorkItemRow"/> object as a source.
        /// </summary>
        /// <param name="workItemRow">A <see cref="BugPadDataSchema.WorkItemRow"/> object that represents the initial working set of work item data.</param>
        public WorkItemManager(BugPadDataSchema.WorkItemRow workItemRow) : this() {
            // Merge copies the row's values and row state into the new working set, so later edits
            // here do not touch the caller's row.
            _workingSet.Merge(new DataRow[] { workItemRow });
            this.CheckData();
        }

        /// <summary>
        /// Checks the initialised work set of data and loads all related data before any manipulation of the data is done.
        /// </summary>
        private void CheckData() {
            //Check the data sets is properly initialised before initialising all dependent data.
            if (this._initialised || this._workingSet == null || !this._workingSet.Tables.Contains("WorkItem") || this._workingSet.WorkItem.Rows.Count == 0)
                return;

            //Set up working set
            this._workItemRow = this._workingSet.WorkItem[0];

            //Set up original state
            this._originalState = new BugPadDataSchema();
            // The snapshot is taken before history and attachments are merged in, so it only ever
            // holds the work item table; constraints are off for the same reason as in the working
            // set.
            this._originalState.EnforceConstraints = false;
            // Merging a table copies each row with its current values and row state, so
            // OriginalRow can be compared field by field with WorkItemRow.
            this._originalState.Merge(this._workingSet.WorkItem);

            //Fill History
            DataSet history = LocalDataProvider.Instance.GetWorkItemHistory(this._workItemRow.WorkItemID);
            // Both loads are keyed on the first row's WorkItemID; only that row's related records
            // are fetched, even if the set holds more work items.
            this._workingSet.Merge(history);

            //Fill Attachments
            DataSet attachments = LocalDataProvider.Instance.GetWorkItemAttachments(this._workItemRow.WorkItemID);
            // Attachments are merged into the same working set, so GetChanges in SaveWorkItem
            // picks up attachment edits and deletions together with the work item.
            this._workingSet.Merge(attachments);

            // Reached only after both loads return; from then on CheckData returns immediately, so
            // related data is loaded at most once per instance.
            this._initialised = true;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets a value indicating whether the current instance of the <see cref="WorkItemManager"/> class has been initialised with data.
        /// </summary>
        public bool Initialised {
            // False when the source set had no work item rows or after Dispose has run.
            get { return this._initialised; }
        }

        /// <summary>
        /// Gets a <see cref="BugPadDataSchema.WorkItemRow"/> object that represents the work item being managed by the current instance of the <see cref="WorkItemManager"/> class.
        /// </summary>
        public BugPadDataSchema.WorkItemRow WorkItemRow {
            get {
                // Lazily retries initialisation, which covers a working set that was empty at
                // construction and was filled afterwards.
                if (this._workItemRow == null)
                    this.CheckData();
                return this._workItemRow;
            }
        }


        /// <summary>
        /// Gets a <see cref="BugPadDataSchema.WorkItemRow"/> object that represents the original state of the work item being managed by the current instance of the <see cref="WorkItemManager"/> class.
        /// </summary>
        public BugPadDataSchema.WorkItemRow OriginalRow {
            // _originalState is assigned only in CheckData and SaveWorkItem, so this must not be
            // read before one of them has run.
            get { return this._originalState.WorkItem[0]; }
        }

        /// <summary>
        /// Gets the complete table of work item data.
        /// </summary>
        public BugPadDataSchema.WorkItemDataTable WorkItemTable {
            // Returns the live table, not a copy; SaveWorkItem merges this same table into the
            // main form's data set.
            get { return this._workingSet.WorkItem; }
        }

        /// <summary>
        /// Gets the complete history table of work item data.
        /// </summary>
        public BugPadDataSchema.WorkItemHistoryDataTable History {
            // Rows here come from LocalDataProvider.GetWorkItemHistory; each Value column is
            // expected to hold RTF text, as PrintWorkItem inserts it as RTF.
            get { return this._workingSet.WorkItemHistory; }
        }

        /// <summary>
        /// Gets the complete attachment table of work item data.
        /// </summary>
        public BugPadDataSchema.AttachmentDataTable Attachments {
            get { return this._workingSet.Attachment; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Saves all changes to the work item to the datastore.
        /// </summary>
        public void SaveWorkItem() {
            //Get the changes
            DataSet changes = this._workingSet.GetChanges();
            // GetChanges returns null when nothing is pending; the provider call is then skipped,
            // but the merge, accept and snapshot steps below still run.
            if (changes != null) {
                //Update the last modification date if the row isn't to be deleted.
                if (this._workItemRow.RowState != DataRowState.Deleted) {
                    // Setting LastModified is itself a change, so GetChanges is called again below
                    // to include the new timestamp; the first call only detected whether anything
                    // was pending.
                    this._workItemRow.LastModified = LocalDataProvider.Instance.GetServerDateTime();
                    // LastModifiedBase is written only while online, so offline edits leave it at
                    // its previous value while LastModified moves on.
                    if (!LocalDataProvider.Instance.Offline)
                        this._workItemRow["LastModifiedBase"] = this._workItemRow.LastModified;
                }
                
                //Get the changes again
                changes = this._workingSet.GetChanges();
                
                //Save the work item
                LocalDataProvider.Instance.SaveWorkItem(changes);
            }

            //Merge the changes
            BugPadMainForm.MainForm.WorkItemDataSet.Merge(this.WorkItemTable);
 
            //Accept the changes
            this._workingSet.AcceptChanges();
            // The merge above runs while rows still carry their Deleted or Modified states, so
            // matching rows in the main form take those states; accepting both sets then removes
            // deleted rows and marks the rest Unchanged, leaving the next GetChanges empty.
            BugPadMainForm.MainForm.WorkItemDataSet.AcceptChanges();

            //Create a new copy of the original state
            this._originalState = new BugPadDataSchema();
            // The snapshot is rebuilt from the accepted table, so OriginalRow now reflects the
            // values just saved.
            this._originalState.EnforceConstraints = false;
            this._originalState.Merge(this._workingSet.WorkItem);
        }

        /// <summary>
        /// Deletes a work item from the datastore.
        /// </summary>
        public void DeleteWorkItem() {
            //Delete the work item
            DataRow row = this._workingSet.WorkItem[0];
            // Delete only marks the row; nothing is removed from the datastore until SaveWorkItem
            // sends the changes. Index 0 is the same row held in _workItemRow.
            row.Delete();

            //Delete the history
            foreach (DataRow historyRow in this.History.Select()) {
                // History rows are marked as well so the same GetChanges call in SaveWorkItem
                // carries the whole deletion.
                historyRow.Delete();
            }

            //Delete attachments
            foreach (DataRow attachmentRow in this.Attachments.Select()) {
                // Attachments follow the same rule as history: marked here, persisted by
                // SaveWorkItem.
                attachmentRow.Delete();
            }
        }

        /// <summary>
        /// Prints a work item that is being managed by the current instance of the <see cref="WorkItemManager"/> class.
        /// </summary>
        /// <param name="printer">A <see cref="RichTextBoxPrinter"/> object to be used to print the work item.</param>
        public void PrintWorkItem(RichTextBoxPrinter printer) {
            //Create the fonts
            Font bold = new Font("Arial", 12, FontStyle.Bold);
            // Each field is a bold label followed by a regular value, appended at the end of the
            // box; when the box already holds more than ten characters a newline is written first
            // so consecutive work items printed into one box stay separate.
            Font regular = new Font("Arial", 12);

            //Print the work item details
            if (printer.RichTextBox.Text.Length > 10)
                WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Work Item No:\t", bold, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, this.WorkItemRow.WorkItemNo, regular, Color.Black, false);
            // A tab between two fields puts them side by side on one line; the tab stops are set
            // after all text is added.
            WorkItemManager.AppendFormattedText(printer, "\t", regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Assigned To:\t", bold, Color.Black, false);
            // IDs are turned into display text through LookupManager; a null ID leaves the label
            // with no value.
            if (!this.WorkItemRow.IsAssignedToIDNull())
                WorkItemManager.AppendFormattedText(printer, LookupManager.GetLookupValue(this.WorkItemRow.AssignedToID, "WorkItemAssignedTo"), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            // The folder name is found by scanning the main form's Folder table; with no match
            // neither label nor name is printed, but the newline below is still written.
            foreach (BugPadDataSchema.FolderRow folderRow in BugPadMainForm.MainForm.FoldersDataSet.Folder) {
                if (folderRow.FolderID.Equals(this.WorkItemRow.FolderID)) {
                    WorkItemManager.AppendFormattedText(printer, "Folder: ", bold, Color.Black, false);
                    WorkItemManager.AppendFormattedText(printer, folderRow.FolderName, regular, Color.Black, false);
                    break;
                }
            }
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Type:\t", bold, Color.Black, false);
            if (!this.WorkItemRow.IsTypeIDNull())
                WorkItemManager.AppendFormattedText(printer, LookupManager.GetLookupValue(this.WorkItemRow.TypeID, "WorkItemType"), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "\t", regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Status:\t", bold, Color.Black, false);
            if (!this.WorkItemRow.IsStatusIDNull())
                WorkItemManager.AppendFormattedText(printer, LookupManager.GetLookupValue(this.WorkItemRow.StatusID, "WorkItemStatus"), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Severity:\t", bold, Color.Black, false);
            if (!this.WorkItemRow.IsSeverityIDNull())
                WorkItemManager.AppendFormattedText(printer, LookupManager.GetLookupValue(this.WorkItemRow.SeverityID, "WorkItemSeverity"), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "\t", regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Priority:\t", bold, Color.Black, false);
            // Priority has no null check and is always printed.
            WorkItemManager.AppendFormattedText(printer, this.WorkItemRow.Priority.ToString(), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Estimate:\t", bold, Color.Black, false);
            if (!this.WorkItemRow.IsEstimateNull())
                WorkItemManager.AppendFormattedText(printer, Convert.ToDecimal(this.WorkItemRow.Estimate).ToString("#,##0"), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "\t", regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Elapsed Time:\t", bold, Color.Black, false);
            if (!this.WorkItemRow.IsElapsedTimeNull())
                WorkItemManager.AppendFormattedText(printer, Convert.ToDecimal(this.WorkItemRow.ElapsedTime).ToString("#,##0"), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Percent Complete:\t", bold, Color.Black, false);
            // "##0" prints a whole percentage, e.g. 75 gives "75%"; a null value prints "0%".
            if (!this.WorkItemRow.IsPercentCompleteNull())
                WorkItemManager.AppendFormattedText(printer, this.WorkItemRow.PercentComplete.ToString("##0") + "%", regular, Color.Black, false);
            else
                WorkItemManager.AppendFormattedText(printer, "0%", regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "\t", regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Remaining:\t", bold, Color.Black, false);
            // Remaining is shown only when both values exist, e.g. estimate 40 and elapsed 12.4
            // give 27.6, printed as "28"; overruns give a negative figure.
            if (!this.WorkItemRow.IsEstimateNull() && !this.WorkItemRow.IsElapsedTimeNull())
                WorkItemManager.AppendFormattedText(printer, Convert.ToDecimal(this.WorkItemRow.Estimate - this.WorkItemRow.ElapsedTime).ToString("#,##0"), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Due Date:\t", bold, Color.Black, false);
            if (!this.WorkItemRow.IsDueDateNull())
                WorkItemManager.AppendFormattedText(printer, this.WorkItemRow.DueDate.ToString("d"), regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "\t", regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Version:\t", bold, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, this.WorkItemRow.Version, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "Description: ", bold, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, this.WorkItemRow.Description, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, "History: ", bold, Color.Black, false);
            WorkItemManager.AppendFormattedText(printer, Environment.NewLine, regular, Color.Black, false);

            //Sort the history
            this.History.DefaultView.Sort = "RecordDateTime DESC";
            // The sort is set on the table's DefaultView, so it stays in effect for anything else
            // bound to that view; history is printed newest first.
            foreach (DataRowView historyRow in this.History.DefaultView) {
                printer.RichTextBox.SelectionStart = printer.RichTextBox.Text.Length;
                // Each entry is inserted as RTF at the end of the text; the Value column must hold
                // a string, as the cast fails on DBNull.
                printer.RichTextBox.SelectedRtf = (string)historyRow["Value"];
            }

            //Set up the tabbing
            printer.RichTextBox.SelectAll();
            // Tab stops are in pixels and are applied after everything is in the box so they cover
            // all lines, including the inserted history RTF.
            printer.RichTextBox.SelectionTabs = new int[] { 200, 360, 510, 660 };
            bold.Dispose();
            regular.Dispose();
        }

        /// <summary>
        /// Appends text to the end of the text being displayed in a <see cref="RichTextBoxPrinter"/> object and applies the specified formatting.
        /// </summary>
        /// <param name="printer">A <see cref="RichTextBoxPrinter"/> object to be used to print the text.</param>
        /// <param name="text">The text to be formatted and displayed.</param>
        /// <param name="font">A <see cref="Font"/> object that represents the font to be used to format the text being displayed.</param>
        /// <param name="color">A <see cref="Color"/> object that represents the colour to be used to format the text being displayed.</param>
        /// <param name="start">A value indicating whether the text should be inserted at the front of the text box.</param>
        private static void AppendFormattedText(RichTextBoxPrinter printer, string text, Font font, Color color, bool start) {
            //Position the caret according to the "start" parameter
            if (start) {
                // With start true the text goes at the very beginning; every caller in this class
                // passes false.
                printer.RichTextBox.SelectionStart = 0;
                printer.RichTextBox.SelectionLength = 0;
            } else
                printer.RichTextBox.SelectionStart = printer.RichTextBox.Text.Length;

            //Add the specified font formatting
            printer.RichTextBox.SelectionFont = font;
            // Font and colour set on the empty selection at the caret apply to the text assigned
            // to SelectedText next.
            printer.RichTextBox.SelectionColor = color;

            //Add the text
            printer.RichTextBox.SelectedText = text;
        }

        #endregion
        #region Destructor / Finaliser

        /// <summary>
        /// <see cref="WorkItemManager"/> Destructor
        /// </summary>
        ~WorkItemManager() {
            // The finaliser passes false so other managed objects are not touched from the
            // finaliser thread; only the fields are cleared.
            this.Dispose(false);
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Disposes of the <see cref="WorkItemManager"/> object.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            // The finaliser is suppressed because Dispose(true) has already released everything.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes all of the managed members contained by the <see cref="WorkItemManager"/> object and deinitialises the object.
        /// </summary>
        /// <param name="disposing">Should be true if both managed and unmanaged resources are to be diposed (i.e. called from Dispose()); false if Finalize() is calling Dispose.</param>
        protected virtual void Dispose(bool disposing) {
            // The finally block clears the fields even if disposing a data set throws.
            try {
                if (disposing) {
                    //Get rid of references
                    if (this._originalState != null)
                        this._originalState.Dispose();
                    // This disposes a caller-supplied working set too, since the constructor did
                    // not copy it.
                    if (this._workingSet != null)
                        this._workingSet.Dispose();
                }
            }// End try 

            finally {
                //Get rid of references
                this._originalState = null;
                // After this, properties that read _workingSet throw NullReferenceException, so
                // the instance must not be used after Dispose.
                this._workingSet = null;

                //Deinitialise
                this._initialised = false;
            }// End finally

        } // End Dispose()

        #endregion
    }

}
