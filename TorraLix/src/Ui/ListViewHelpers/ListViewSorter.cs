/*
 * Sorts ListView rows when a column header is clicked, comparing the clicked column's cell text as
 * text, number or date. Sort is the click handler: it installs a ListViewSorter on the control,
 * sets which column to compare, and toggles the sort order. It reads the column type from the
 * header's Tag and then asks the ListView to re-sort, and the ListView calls Compare for each pair
 * of rows. Columns whose Tag is null are never sorted.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using TorraLix.ErrorLogger;

/// <summary>
///  Based on
///  http://www.codeproject.com/csharp/ListViewSorter.asp
/// </summary>
namespace TorraLix.Ui.ListViewHelpers
{
    // Implements the ListView sorter
    public sealed class ListViewSorter : IComparer
    {
        /// <summary>
        /// Starts as SortOrder.None, and in that state Compare reports every pair as equal.
        /// </summary>
        private SortOrder sortOrder;

        private EnColumnType columnType;

        /// <summary>
        /// Stays -1 until Sort sets it from the clicked column.
        /// </summary>
        private int column = -1;

        private CaseInsensitiveComparer comparer =
            new CaseInsensitiveComparer();

        public ListViewSorter()
        {
        }

        public int Column
        {
            get { return this.column; }
            set { this.column = value; }
        }

        public SortOrder SortOrder
        {
            get { return this.sortOrder; }
            set { this.sortOrder = value; }
        }

        public EnColumnType ColumnType
        {
            get { return this.columnType; }
            set { this.columnType = value; }
        }

        // Perform the comparison
        int IComparer.Compare(Object x, Object y)
        {
            // Any exception, such as a column index past an item's SubItems, is logged and the
            // pair counts as equal. This way one bad row does not abort the whole sort.
            try
            {
                // If no sort order is applied then return equality
                if ((this.sortOrder != SortOrder.None) && (this.columnType != EnColumnType.None))
                {
                    ListViewItem item1 = (ListViewItem)x;
                    ListViewItem item2 = (ListViewItem)y;
                    int compareResult = 0;

                    switch (this.columnType)
                    {
                        case EnColumnType.Text:
                            // Case-insensitive, so "apple" and "Apple" compare equal and their
                            // relative order is left to the ListView.
                            compareResult = comparer.Compare(
                                item1.SubItems[this.column].Text,
                                item2.SubItems[this.column].Text);
                            break;
                        // A cell that does not parse, such as an empty one, sorts as the smallest
                        // value.
                        case EnColumnType.Number:
                            double number1, number2;
                            // Parsing follows the current culture's number format. The parsed
                            // values are compared as doubles, so "9" sorts before "10", unlike in
                            // a Text column.
                            compareResult = comparer.Compare(
                                System.Double.TryParse(item1.SubItems[this.column].Text, out number1) ? number1 : System.Double.MinValue,
                                System.Double.TryParse(item2.SubItems[this.column].Text, out number2) ? number2 : System.Double.MinValue);
                            break;
                        case EnColumnType.DateTime:
                            System.DateTime date1, date2;
                            compareResult = comparer.Compare(
                                System.DateTime.TryParse(item1.SubItems[this.column].Text, out date1) ? date1 : System.DateTime.MinValue,
                                System.DateTime.TryParse(item2.SubItems[this.column].Text, out date2) ? date2 : System.DateTime.MinValue);
                            break;
                    }

                    switch (this.sortOrder)
                    {
                        case SortOrder.Ascending:
                            return compareResult;
                        case SortOrder.Descending:
                            // Negating reverses the order, and an equal pair stays 0.
                            return -compareResult;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Add("#", ex);
            }

            // Return '0' to indicate that they are equal
            return 0;
        }

        public static void Sort(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            try
            {
                // Retrieve the clicked column index and the ListView control.
                ListView listView = sender as ListView;

                if (listView != null)
                {
                    if (listView.ListViewItemSorter == null)
                    {
                        // A sorter is installed on the first click only. If a different IComparer
                        // is already set, it stays, the cast below yields null, and the click does
                        // nothing.
                        listView.ListViewItemSorter = new TorraLix.Ui.ListViewHelpers.ListViewSorter();
                    }

                    // Return if ListViewItemSorter is not ListViewSorter.
                    ListViewSorter listViewSorter = listView.ListViewItemSorter as ListViewSorter;

                    // Return if the column is not sortable.
                    if (listViewSorter != null && listView.Columns[e.Column].Tag != null)
                    {
                        // Reset the column index
                        listViewSorter.Column = e.Column;

                        // Toggle the sorting order.
                        switch (listViewSorter.sortOrder)
                        {
                            // The order is kept per sorter, not per column. For example, after
                            // column A is sorted ascending, a first click on column B sorts B
                            // descending.
                            case SortOrder.None:
                            case SortOrder.Descending:
                                listViewSorter.SortOrder = SortOrder.Ascending;
                                break;
                            case SortOrder.Ascending:
                                listViewSorter.SortOrder = SortOrder.Descending;
                                break;
                            default:
                                break;
                        }

                        // Get the column type.
                        listViewSorter.ColumnType = (EnColumnType)System.Enum.Parse(typeof(EnColumnType),
                            listView.Columns[e.Column].Tag.ToString().Trim(), true);

                        // Perform the sort with these new sort options.
                        listView.Sort();
                    }
                }
            }
            catch (Exception ex)
            {
                // Also reached when a column Tag is not an EnColumnType name, because Enum.Parse
                // throws. By then Column and SortOrder have already been changed, and
                // listView.Sort is skipped.
                Log.Add("#", ex);
            }
        }

    }
}
