/*
 * Declares a plain typed list of CloudViewItem and a comparer that orders items by a named field,
 * read from each item's DataContext through ArrangeSorter.GetSortValue.
 */
using System;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Reflection;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    public class CloudViewItems : System.Collections.Generic.List<CloudViewItem>
    {
        public CloudViewItems()
            : base()
        {
        }
    }

    public class CloudSorter : ArrangeSorter, IComparer<CloudViewItem>
    {
        public CloudSorter(string sortField, SortDirections direction)
            : base(sortField, direction)
        {
        }

        /// <summary>
        /// Returns 0 when either DataContext is null or either sort value is null or not
        /// IComparable, so such items compare equal to anything. Descending swaps the operands:
        /// values 3 and 5 give 3.CompareTo(5) &lt; 0 when ascending and 5.CompareTo(3) &gt; 0 when
        /// descending.
        /// </summary>
        public int Compare(CloudViewItem x, CloudViewItem y)
        {
            if (string.IsNullOrEmpty(this.SortField)) throw new InvalidOperationException(SystemResources.ERR_CLOUDSORTER_NO_FIELD);

            var xData = x.DataContext;
            var yData = y.DataContext;

            if (xData != null && yData != null)
            {
                var xVal = ArrangeSorter.GetSortValue(this.SortField, xData);
                var yVal = ArrangeSorter.GetSortValue(this.SortField, yData);

                if (xVal != null && xVal is IComparable && yVal != null && yVal is IComparable)
                {
                    return this.SortDirection == SortDirections.Ascending ? ((IComparable)xVal).CompareTo(yVal) : ((IComparable)yVal).CompareTo(xVal);
                }
            }

            return 0;
        }
    }
}
