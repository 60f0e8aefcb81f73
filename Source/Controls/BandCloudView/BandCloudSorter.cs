/*
 * Orders BandCloudViewItems by a named property or field of each item's DataContext, read through
 * ArrangeSorter.GetSortValue, for use in Sort calls. SortField and SortDirection are inherited and
 * can be changed between sorts, which is how BandCloudPanel reuses one instance.
 */
using System.Collections.Generic;
using System.Windows.Reflection;
namespace System.Windows.Controls
{
    public class BandCloudSorter : ArrangeSorter, IComparer<BandCloudViewItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BandCloudSorter"/> class.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="direction">The direction.</param>
        public BandCloudSorter(string field, SortDirections direction) : base(field, direction) { }

        #region IComparer<BandCloudViewItem> Members

        public int Compare(BandCloudViewItem x, BandCloudViewItem y)
        {
            // An unset field is an error rather than a sort that leaves the order unchanged.
            if (string.IsNullOrEmpty(SortField))
                throw new InvalidOperationException(SystemResources.ERR_BANDSORTER_NO_FIELD);
            object xctx = x.DataContext;
            object yctx = y.DataContext;
            if (xctx != null && yctx != null)
            {
                object xv = ArrangeSorter.GetSortValue(SortField, xctx);
                object yv = ArrangeSorter.GetSortValue(SortField, yctx);
                // A null context, a missing member or a value that is not IComparable makes the
                // two items compare as equal. Descending order just swaps the operands.
                if (xv != null && xv is IComparable && yv != null && yv is IComparable)
                {
                    if (SortDirection == SortDirections.Ascending)
                        return ((IComparable)xv).CompareTo(yv);
                    else
                        return ((IComparable)yv).CompareTo(xv);
                }
            }
            return 0; // could not identify a difference
        }

        #endregion
    }
}
