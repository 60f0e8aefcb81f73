using System.Windows;
using System.Windows.Controls;
using System.Windows.Reflection;

namespace System.Windows.Controls
{
    /// <summary>
    /// An arrange for the CloudView that allows user to look at files by their Created Date and Relevancy
    /// </summary>
    public class DateCloudArranger : CloudArranger
    {
        /// <summary>
        /// Initializes a new instance of the DateCloudArranger class.
        /// </summary>
        public DateCloudArranger()
        {
            this.VerticalAxisField = "Relevancy";
            // The vertical field is Relevancy and the horizontal field is Date.
            this.HorizontalAxisField = "Date";
            this.VerticalUseAbsoluteMinimum = true;
        }
        /// <summary>
        /// Gets the Title of the CloudArranger
        /// </summary>
        public override string Title
        {
            get { return SystemResources.CREATED_CLOUD_ARRANGER; }
        }
        /// <summary>
        /// Gets the Text for the lower left quadrant of the arranger
        /// </summary>
        public override string MinAxisLabel
        {
            get { return SystemResources.CREATED_CLOUD_MIN; }
        }
        /// <summary>
        /// Gets the text for the upper right quadrant of the arranger
        /// </summary>
        public override string MaxAxisLabel
        {
            get { return SystemResources.CREATED_CLOUD_MAX; }
        }
        /// <summary>
        /// Gets an instance of the CloudSorter for the horizontal axis, which defaults to descending
        /// </summary>
        protected override CloudSorter HorizontalSorter
        {
            get 
            {
                // Descending is set on every read of the sorter the base returns. A direction set
                // on it elsewhere is overwritten the next time this property is used.
                CloudSorter val = base.HorizontalSorter;
                val.SortDirection = SortDirections.Descending;
                return val;
            }
        }
    }
}
