/*
 * Sorts ListView rows for one column in either direction by plain string comparison. Columns above
 * zero compare subitem text; column 0 compares the rows' check state instead.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace SQLDecryptor
{
    public class ListViewItemComparer : IComparer
    {
        private int col;
        private SortOrder sort;

        public ListViewItemComparer(int column, SortOrder so)
        {
            col = column;
            sort = so;
        }//ListViewItemComparer

        public int Compare(object x, object y)
        {
            // Indexing SubItems[col] requires every row to have at least col + 1 subitems.
            if (col > 0)
            {
                // Descending order is produced by swapping the arguments rather than negating the
                // result.
                if (sort == SortOrder.Ascending)
                    return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
                else
                    return String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text);
            }
            else
            {
                // bool.ToString gives "False" and "True", so an ascending sort places unchecked
                // rows before checked ones.
                if (sort == SortOrder.Ascending)
                    return String.Compare(((ListViewItem)x).Checked.ToString(), ((ListViewItem)y).Checked.ToString());
                else
                    return String.Compare(((ListViewItem)y).Checked.ToString(), ((ListViewItem)x).Checked.ToString());
            }
        }//Compare
    }//ListViewItemComparer
}//SQLDecryptor
