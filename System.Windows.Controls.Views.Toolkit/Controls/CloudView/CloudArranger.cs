using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Reflection;

namespace System.Windows.Controls
{
    /// <summary>
    /// Describes a CloudArranger object that describes how items should be positioned in the ItemsPresenter,
    /// and on what axies
    /// </summary>
    public abstract class CloudArranger : ICloudArranger
    {
        /// <summary>
        /// The sorters are cached and reused. Each getter call overwrites the field and direction,
        /// so changes to the axis fields take effect on the next arrange.
        /// </summary>
        private CloudSorter hSort;
        private CloudSorter vSort;
        /// <summary>
        /// Gets the Title of the CloudArranger
        /// </summary>
        public abstract string Title { get; }
        /// <summary>
        /// Gets the Text for the lower left quadrant of the arranger
        /// </summary>
        public abstract string MinAxisLabel { get; }
        /// <summary>
        /// Gets the text for the upper right quadrant of the arranger
        /// </summary>
        public abstract string MaxAxisLabel { get; }
        /// <summary>
        /// Gets or sets the artifact property to use for vertical placement
        /// </summary>
        public string VerticalAxisField { get; set; }
        /// <summary>
        /// Gets or sets the artifact property to use for horizontal placement
        /// </summary>
        public string HorizontalAxisField { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether or not the vertical values should use an absolute minimum
        /// or the actual minimum
        /// </summary>
        /// <remarks>
        /// When doing vertical sorts, the minimum value can get kind of large or small. Trading Relevancy
        /// usually works best where the minimum value is top. Other sorts, like created date are better when
        /// the bottom values are more important.
        /// </remarks>
        public bool VerticalUseAbsoluteMinimum { get; set; }
        /// <summary>
        /// Gets an instance of the sorter to use for the horizontal axis
        /// </summary>
        protected virtual CloudSorter HorizontalSorter
        {
            get
            {
                if (this.hSort == null)
                {
                    // The horizontal direction is forced to Ascending on every access, whatever
                    // was set on the instance earlier.
                    this.hSort = new CloudSorter(this.HorizontalAxisField, SortDirections.Ascending);
                }
                else
                {
                    this.hSort.SortField = this.HorizontalAxisField;
                    this.hSort.SortDirection = SortDirections.Ascending;
                }

                return this.hSort;
            }
        }
        /// <summary>
        /// Gets an instance of the sorter to use for the vertical axis
        /// </summary>
        protected virtual CloudSorter VerticalSorter
        {
            get
            {
                if (this.vSort == null)
                {
                    // The vertical direction is forced to Descending on every access.
                    this.vSort = new CloudSorter(this.VerticalAxisField, SortDirections.Descending);
                }
                else
                {
                    this.vSort.SortField = this.VerticalAxisField;
                    this.vSort.SortDirection = SortDirections.Descending;
                }

                return this.vSort;
            }
        }
        /// <summary>
        /// Arrange the child elements within the CloudViewPresenter in the options provided
        /// </summary>
        /// <param name="items">An instance of CloudViewItems</param>
        /// <param name="viewportSize">The size of the ItemsPanel</param>
        public virtual void ArrangeChildren(CloudViewItems items, Size viewportSize)
        {
            // An empty collection returns early, which guarantees that items[0] and items[Count -
            // 1] exist below.
            if (items.Count <= 0)
            {
                return;
            }

            items.Sort(this.HorizontalSorter);
            // min and max are the first and last values in the order left by the horizontal
            // sorter.
            object min = ArrangeSorter.GetSortValue(this.HorizontalAxisField, items[0].DataContext);
            object max = ArrangeSorter.GetSortValue(this.HorizontalAxisField, items[items.Count - 1].DataContext);

            for (int i = 0; i < items.Count; i++)
            {
                object val = ArrangeSorter.GetSortValue(this.HorizontalAxisField, items[i].DataContext);
                if (this.HorizontalSorter.SortDirection == SortDirections.Ascending)
                {
                    items[i].X = ArrangeSorter.GetProportionalValue(val, max, min) * viewportSize.Width;
                }
                else
                {
                    items[i].X = (1 - ArrangeSorter.GetProportionalValue(val, max, min)) * viewportSize.Width;
                }
            }

            items.Sort(this.VerticalSorter);
            // The items are sorted again for the vertical axis, so min and max come from the first
            // and last items in the vertical order.
            min = ArrangeSorter.GetSortValue(this.VerticalAxisField, items[0].DataContext);
            max = ArrangeSorter.GetSortValue(this.VerticalAxisField, items[items.Count - 1].DataContext);

            // For numeric vertical values, the end of the range is anchored at zero instead of the
            // last item's value. Non-numeric values keep the value taken from the items.
            if (this.VerticalUseAbsoluteMinimum && this.IsNumeric(max))
            {
                max = this.GetZeroVal(max);
            }

            for (int i = 0; i < items.Count; i++)
            {
                object val = ArrangeSorter.GetSortValue(this.VerticalAxisField, items[i].DataContext);
                if (this.VerticalSorter.SortDirection == SortDirections.Ascending)
                {
                    items[i].Y = ArrangeSorter.GetProportionalValue(val, max, min) * viewportSize.Height;
                }
                else
                {
                    items[i].Y = (1 - ArrangeSorter.GetProportionalValue(val, max, min)) * viewportSize.Height;
                }
            }
        }
        /// <summary>
        /// Gets a correct type of zero for the object provided
        /// </summary>
        protected object GetZeroVal(object val)
        {
            // A null value yields a boxed int 0.
            if (val == null)
	        {
                return 0;
	        }

            // Zero is converted to the value's runtime type, for example 0.0 for a double or 0L
            // for a long, so it has the same type as the other sort values.
            return Convert.ChangeType(0, val.GetType(), CultureInfo.CurrentUICulture.NumberFormat);
        }
        /// <summary>
        /// Indicates if a value is integer or float
        /// </summary>
        protected bool IsNumeric(object val)
        {
            if (val == null)
            {
                return false;
            }

            // Only these five types count as numeric; float, decimal, short and DateTime do not.
            if (val is double || val is int || val is long || val is uint || val is ulong)
            {
                return true;
            }

            return false;
        }
    }
}
