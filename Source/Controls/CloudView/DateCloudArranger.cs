namespace System.Windows.Controls
{
    /// <summary>
    /// A CloudArranger that allows all items to exist on a datetime horizontal axis and a generic relevancy scale.
    /// </summary>
    public class DateCloudArranger : CloudArranger
    {
        public DateCloudArranger()
        {
            VerticalAxisField = "Relevancy";
            HorizontalAxisField = "Date";
            VerticalUseAbsoluteMinimum = true;
        }

        public override string Title
        {
            get { return SystemResources.CREATED_CLOUD_ARRANGER; }
        }

        public override string MinAxisLabel
        {
            get { return SystemResources.CREATED_CLOUD_MIN; }
        }

        public override string MaxAxisLabel
        {
            get { return SystemResources.CREATED_CLOUD_MAX; }
        }

        protected override CloudSorter HorizontalSorter
        {
            get
            {
                // Only the direction is overridden: dates sort descending, and the rest of the
                // base sorter's settings are kept. Every read of this property sets it again.
                CloudSorter lSorter = base.HorizontalSorter;
                lSorter.SortDirection = SortDirections.Descending;
                return lSorter;
            }
        }
    }
}
