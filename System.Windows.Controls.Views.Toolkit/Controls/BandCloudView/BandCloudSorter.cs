/*
 * Orders view items by a named property or field read through reflection from each item's
 * DataContext, in increasing or decreasing order, for use with List.Sort.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Reflection;
using System.Collections.Generic;


namespace System.Windows.Controls
{
    public class BandCloudSorter : ArrangeSorter, IComparer<BandCloudViewItem>
    {
        public BandCloudSorter(string field, SortDirections direction) :
            base(field, direction)
        {
        }

        /// <summary>
        /// Throws when no field is set. Items with a null DataContext, a missing value, or a value
        /// that is not IComparable compare as equal (0). Decreasing order is produced by swapping
        /// the operands of CompareTo.
        /// </summary>
        public int Compare(BandCloudViewItem x, BandCloudViewItem y)
        {
            if (String.IsNullOrEmpty(this.SortField))
            {
                throw new InvalidOperationException(SystemResources.ERR_BANDSORTER_NO_FIELD);
            }

            object t0 = x.DataContext;
            object t1 = y.DataContext;
            if (t0 != null && t1 != null)
            {
                object obj0 = ArrangeSorter.GetSortValue(this.SortField, t0);
                object obj1 = ArrangeSorter.GetSortValue(this.SortField, t1);
                if (obj0 != null && obj0 is IComparable &&
                    obj1 != null && obj1 is IComparable)
                {
                    if (this.SortDirection == SortDirections.Increasing)
                    {
                        return ((IComparable)obj0).CompareTo(obj1);
                    }
                    return ((IComparable)obj1).CompareTo(obj0);
                }
            }
            return 0;
        }
    }
}
