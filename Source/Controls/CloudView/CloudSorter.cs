using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Reflection;
using System.Windows;

namespace System.Windows.Controls
{
    /// <summary>
    /// This ArrangeSorter derived class is intended for sorting CloudViewItem objects by reflecting over
    /// a property value of their data context.
    /// </summary>
    public class CloudSorter : ArrangeSorter, IComparer<CloudViewItem>
    {
        public CloudSorter(string sortField, SortDirections direction)
            : base(sortField, direction)
        { }

        #region IComparer<CloudViewItem> Members

        /// <summary>
        /// Throws when no sort field is set. Otherwise a null data context, or a sort value that is
        /// null or not IComparable, yields 0, so such items compare equal to everything.
        /// </summary>
        public int Compare(CloudViewItem x, CloudViewItem y)
        {
            if (string.IsNullOrEmpty(SortField))
                throw new InvalidOperationException(SystemResources.ERR_CLOUDSORTER_NO_FIELD);

            object dataX = x.DataContext, dataY = y.DataContext;
            if (dataX != null && dataY != null)
            {
                object valX = GetSortValue(SortField, dataX), valY = GetSortValue(SortField, dataY);
                if (valX != null && valX is IComparable && valY != null && valY is IComparable)
                {
                    // Descending order swaps the operands instead of negating the result, which
                    // avoids overflow if CompareTo returns int.MinValue.
                    if (SortDirection == SortDirections.Ascending)
                        return ((IComparable)valX).CompareTo(valY);
                    else
                        return ((IComparable)valY).CompareTo(valX);
                }
            }
            //if none of those cases apply, just say x is equal to y
            return 0;
        }

        #endregion
    }
}
