using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace WelveTec.BugPadFormsUI
{
    /// <summary>
    /// Provides comparison operations for sorting in the work item view.
    /// </summary>
    class ListViewItemComparer : IComparer
    {
        /// <summary>
        /// Column indexes in priority order, the first deciding and the rest breaking ties.
        /// </summary>
        IList _sortColumns;
        bool _sortAscending = true;
        bool _workItemNumeric = true;
        /// <summary>
        /// Initializes a new ListViewItemComparer.
        /// </summary>
        /// <param name="sortColumns">The sort columns.</param>
        /// <param name="sortAscending">The sort direction.</param>
        public ListViewItemComparer(IList sortColumns, bool sortAscending)
        {
            _sortColumns = sortColumns;
            _sortAscending = sortAscending;
        }
        /// <summary>
        /// Performs a comparison between two items.
        /// </summary>
        /// <param name="x">The first item to compare.</param>
        /// <param name="y">The second item to compare.</param>
        /// <returns>The result of the comparison.</returns>
        public int Compare(object x, object y)
        {
            int result = 0;
            // Whether item numbers compare as numbers is decided afresh for each pair of rows.
            _workItemNumeric = true;
            // Later sort columns act only as tie-breakers, so evaluation stops at the first column
            // that tells the rows apart.
            for (int sortIndex = 0; result == 0 && sortIndex < _sortColumns.Count; sortIndex++)
            {
                // Each entry must be a boxed int that indexes both the row's subitems and
                // Preferences.Instance.ViewColumns.
                int sortColumn = (int)_sortColumns[sortIndex];
                if (sortColumn >= ((ListViewItem)x).SubItems.Count || sortColumn >= ((ListViewItem)y).SubItems.Count)
                {
                    // A row lacking the column sorts before a row that has it, as an empty value
                    // would; rows that both lack it are left to the later sort columns.
                    result = (sortColumn < ((ListViewItem)x).SubItems.Count).CompareTo(sortColumn < ((ListViewItem)y).SubItems.Count);
                    continue;
                }
                string xval = ((ListViewItem)x).SubItems[sortColumn].Text;
                string yval = ((ListViewItem)y).SubItems[sortColumn].Text;

                // compare dates as DateTime
                if (((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.DueDate) ||
                    ((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.Updated) ||
                    ((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.Created))
                {
                    // Empty or unparseable dates become DateTime.MinValue, so they sort together
                    // below every real date.
                    DateTime xvalue = DateTime.MinValue, yvalue = DateTime.MinValue;
                    if (string.IsNullOrEmpty(xval) == false)
                    {
                        if (DateTime.TryParse(xval, out xvalue) == false)
                        {
                            xvalue = DateTime.MinValue;
                        }
                    }
                    if (string.IsNullOrEmpty(yval) == false)
                    {
                        if (DateTime.TryParse(yval, out yvalue) == false)
                        {
                            yvalue = DateTime.MinValue;
                        }
                    }
                    result = DateTime.Compare(xvalue, yvalue);
                }

                // compare these as decimals
                else if (((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.Estimate) ||
                    ((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.Complete) ||
                    ((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.Priority) ||
                    ((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.Elapsed) ||
                    ((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.Remaining))
                {
                    // Empty or unparseable figures become decimal.MinValue, so they collate
                    // together below every real number, including negatives.
                    decimal xvalue = decimal.MinValue, yvalue = decimal.MinValue;
                    if (string.IsNullOrEmpty(xval) == false)
                    {
                        // Only a trailing percent sign is stripped, so "75%" compares as 75 and
                        // "5%" as 5.
                        if (decimal.TryParse(xval.TrimEnd('%'), out xvalue) == false)
                        {
                            xvalue = decimal.MinValue;
                        }
                    }
                    if (string.IsNullOrEmpty(yval) == false)
                    {
                        if (decimal.TryParse(yval.TrimEnd('%'), out yvalue) == false)
                        {
                            yvalue = decimal.MinValue;
                        }
                    }
                    result = decimal.Compare(xvalue, yvalue);
                }

                // compare WorkItem numerically
                else if (_workItemNumeric &&
                    ((ViewColumn)Preferences.Instance.ViewColumns[sortColumn] == ViewColumn.WorkItem))
                {
                    decimal xvalue = decimal.MinValue, yvalue = decimal.MinValue;
                    // Two numbers compare as numbers and two other texts as text; a number sorts
                    // before a text, so every pair is ordered the same way whatever else is listed.
                    if (decimal.TryParse(xval, out xvalue) == false ||
                        string.IsNullOrEmpty(xval))
                    {
                        result = string.Compare(xval, yval);
                        _workItemNumeric = false;
                    }
                    if (decimal.TryParse(yval, out yvalue) == false ||
                        string.IsNullOrEmpty(yval))
                    {
                        result = _workItemNumeric ? -1 : string.Compare(xval, yval);
                        _workItemNumeric = false;
                    }
                    else if (! _workItemNumeric)
                    {
                        result = 1;
                    }
                    if (_workItemNumeric)
                    {
                        result = decimal.Compare(xvalue, yvalue);
                    }
                }

                // compare these as strings
                else
                {
                    result = string.Compare(xval, yval);
                }
            }
            
            // apply sort order
            if (! _sortAscending)
            {
                // Flipping the sign gives descending order when the flag is false.
                result *= -1;
            }
            
            return result;
        }
    }
}
