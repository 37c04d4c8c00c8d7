using System;

namespace WelveTec.BugPadFormsUI
{
    /// <summary>
    /// Columns in the work item view.
    /// </summary>
    public enum ViewColumn
    {
        /// <summary>
        /// WorkItem column.
        /// </summary>
        WorkItem,
        /// <summary>
        /// Description column.
        /// </summary>
        Description,
        /// <summary>
        /// Type column.
        /// </summary>
        Type,
        /// <summary>
        /// Status column.
        /// </summary>
        Status,
        /// <summary>
        /// Severity column.
        /// </summary>
        Severity,
        /// <summary>
        /// AssignedTo column.
        /// </summary>
        AssignedTo,
        /// <summary>
        /// Priority column.
        /// </summary>
        Priority,
        /// <summary>
        /// Version column.
        /// </summary>
        Version,
        /// <summary>
        /// Created column.
        /// </summary>
        Created,
        /// <summary>
        /// Updated column.
        /// </summary>
        Updated,
        /// <summary>
        /// DueDate column.
        /// </summary>
        DueDate,
        /// <summary>
        /// Estimate column.
        /// </summary>
        Estimate,
        /// <summary>
        /// Complete column.
        /// </summary>
        Complete,
        /// <summary>
        /// Elapsed column.
        /// </summary>
        Elapsed,
        /// <summary>
        /// Remaining column.
        /// </summary>
        Remaining,
        /// <summary>
        /// Folder column.
        /// </summary>
        Folder
    }
}
