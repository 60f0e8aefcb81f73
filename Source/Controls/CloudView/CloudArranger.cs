/*
 * Base for cloud layouts that turn two fields of each item's DataContext into X and Y positions
 * inside a viewport. ArrangeChildren sorts the items on each axis, takes the two sorted ends as
 * the range, and scales each item's proportional position in that range by the viewport width or
 * height. The two sorters are cached and reset on every access to the current axis field and a
 * fixed direction, which subclasses can override as DateCloudArranger does. GetZeroVal and
 * IsNumeric let the vertical range start at zero.
 */
using System.Globalization;
using System.Windows.Reflection;
using System.Linq;
namespace System.Windows.Controls
{
    public abstract class CloudArranger : ICloudArranger
    {
        CloudSorter hSort, vSort;

        public abstract string Title { get; }
        public abstract string MinAxisLabel { get; }
        public abstract string MaxAxisLabel { get; }
        string _VerticalAxisField;
        string _HorizontalAxisField;
        bool _VerticalUseAbsoluteMinimum;

        public string VerticalAxisField
        {
            get { return _VerticalAxisField; }
            set { _VerticalAxisField = value; }
        }

        public string HorizontalAxisField
        {
            get { return _HorizontalAxisField; }
            set { _HorizontalAxisField = value; }
        }

        /// <summary>
        /// When true and the vertical minimum is numeric, ArrangeChildren measures from zero
        /// instead of from the smallest value.
        /// </summary>
        public bool VerticalUseAbsoluteMinimum
        {
            get { return _VerticalUseAbsoluteMinimum; }
            set { _VerticalUseAbsoluteMinimum = value; }
        }

        protected virtual CloudSorter HorizontalSorter
        {
            get
            {
                // Field and direction are rewritten on each access, so a changed
                // HorizontalAxisField applies on the next arrange.
                if (hSort == null)
                {
                    hSort = new CloudSorter(HorizontalAxisField, SortDirections.Ascending);
                }
                else
                {
                    hSort.SortField = (HorizontalAxisField);
                    hSort.SortDirection = SortDirections.Ascending;
                }
                return hSort;
            }
        }

        protected virtual CloudSorter VerticalSorter
        {
            get
            {
                if (vSort == null)
                {
                    vSort = new CloudSorter(VerticalAxisField, SortDirections.Descending);
                }
                else
                {
                    vSort.SortField = (VerticalAxisField);
                    vSort.SortDirection = SortDirections.Descending;
                }
                return vSort;
            }
        }

        /// <summary>
        /// Bases our locations on the relative values of our properties and places them within the viewportsize.
        /// We sort them in order to make the transitions smooth. The max value (typically relevance will be negative to support the active zone coming in from the left)
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="viewportSize">Size of the viewport.</param>
        public virtual void ArrangeChildren(CloudViewItems items, Size viewportSize)
        {
            if (items.Count > 0)
            {
                items.Sort(HorizontalSorter);
                // The first sorted item goes in maxX and the last in minX. GetProportionalValue
                // measures from the lesser of the two, so their order does not change the result
                // for the types it handles.
                object maxX = ArrangeSorter.GetSortValue(HorizontalAxisField, items[0].DataContext);
                object minX = ArrangeSorter.GetSortValue(HorizontalAxisField, items[items.Count - 1].DataContext);
                for (int i = 0; i < items.Count; i ++ )
                {
                    object propVal = ArrangeSorter.GetSortValue(HorizontalAxisField, items[i].DataContext);
                    // Ascending gives X = proportion * width; for example, 2.5 in a 0 to 10 range
                    // in an 800-wide viewport lands at 200. The descending DateCloudArranger flips
                    // this, so its largest value sits at X 0.
                    if (HorizontalSorter.SortDirection == SortDirections.Ascending)
                        items[i].X = (ArrangeSorter.GetProportionalValue(propVal, minX, maxX))
                            * viewportSize.Width;
                    else
                        items[i].X = (1 - ArrangeSorter.GetProportionalValue(propVal, minX, maxX))
                            * viewportSize.Width;
                }
                
                items.Sort(VerticalSorter);
                maxX = ArrangeSorter.GetSortValue(VerticalAxisField, items[0].DataContext);
                minX = ArrangeSorter.GetSortValue(VerticalAxisField, items[items.Count - 1].DataContext);
                // The zero replaces the minimum only for the types that IsNumeric accepts.
                if (VerticalUseAbsoluteMinimum && IsNumeric(minX))
                    minX = GetZeroVal(minX);
                for (int i = 0; i < items.Count; i++)
                {
                    object propVal = ArrangeSorter.GetSortValue(VerticalAxisField, items[i].DataContext);
                    if (VerticalSorter.SortDirection == SortDirections.Ascending)
                        items[i].Y = (ArrangeSorter.GetProportionalValue(propVal, minX, maxX)) 
                            * viewportSize.Height;
                    else
                        items[i].Y = (1 - ArrangeSorter.GetProportionalValue(propVal, minX, maxX))
                            * viewportSize.Height;
                }
            }
        }

        protected object GetZeroVal(object val)
        {
            if (val == null)
                return 0;
            // The zero must have the value's own type, because GetProportionalValue only scales
            // when the value, minimum and maximum share a type.
            return Convert.ChangeType(0, val.GetType(), CultureInfo.CurrentUICulture.NumberFormat);
        }

        protected bool IsNumeric(object val)
        {
            if (val == null)
                return false;
            // These are exactly the numeric types GetProportionalValue handles; float, decimal and
            // other types return false.
            if (val is double || val is int || val is long || val is uint || val is ulong)
                return true;
            return false;
        }
    }
}
