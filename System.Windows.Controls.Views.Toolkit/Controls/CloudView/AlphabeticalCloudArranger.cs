using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Reflection;

namespace System.Windows.Controls
{
    /// <summary>
    /// An arrange for the CloudView that allows user to look at files by their Name and Relevancy
    /// </summary>
    public class AlphabeticalCloudArranger : CloudArranger
    {
        /// <summary>
        /// Initializes a new instance of the AlphabeticalCloudArranger class.
        /// </summary>
        public AlphabeticalCloudArranger()
        {
            this.VerticalAxisField = "Relevancy";
            this.HorizontalAxisField = "Title";
            this.VerticalUseAbsoluteMinimum = true;
        }
        /// <summary>
        /// Gets the Title of the CloudArranger
        /// </summary>
        public override string Title
        {
            get { return SystemResources.ALPHA_CLOUD_ARRANGER; }
        }
        /// <summary>
        /// Gets the Text for the lower left quadrant of the arranger
        /// </summary>
        public override string MinAxisLabel
        {
            get { return SystemResources.ALPHA_CLOUD_MIN; }
        }
        /// <summary>
        /// Gets the text for the upper right quadrant of the arranger
        /// </summary>
        public override string MaxAxisLabel
        {
            get { return SystemResources.ALPHA_CLOUD_MAX; }
        }
        /// <summary>
        /// Arrange the child elements within the CloudViewPresenter in the options provided
        /// </summary>
        /// <param name="items">An instance of CloudViewItems</param>
        /// <param name="viewportSize">The size of the ItemsPanel</param>
        public override void ArrangeChildren(CloudViewItems items, Size viewportSize)
        {
            // An empty list returns here because the code below reads items[0] and
            // items[items.Count - 1], which would throw on an empty list.
            if (items.Count <= 0)
            {
                return;
            }

            items.Sort(this.HorizontalSorter);
            // Dividing by Count + 1 leaves an equal margin at both edges. For example, width 400
            // with 3 items gives an increment of 100 and X values of 100, 200 and 300.
            double horizontalIncrement = viewportSize.Width / (items.Count + 1);
            double x = horizontalIncrement;
            for (int i = 0; i < items.Count; ++i)
            {
                items[i].X = x;
                x += horizontalIncrement;
            }

            // The list is re-sorted by the vertical field, and each item keeps the X it was given
            // above. The bounds are taken from the first and last items, so this sort must come
            // before them.
            items.Sort(this.VerticalSorter);
            object min = ArrangeSorter.GetSortValue(this.VerticalAxisField, items[0].DataContext);
            object max = ArrangeSorter.GetSortValue(this.VerticalAxisField, items[items.Count - 1].DataContext);

            if (this.VerticalUseAbsoluteMinimum && this.IsNumeric(max))
            {
                max = this.GetZeroVal(max);
            }

            for (int i = 0; i < items.Count; i++)
            {
                object val = ArrangeSorter.GetSortValue(this.VerticalAxisField, items[i].DataContext);
                // A descending sort inverts the proportion, so the items are placed from the
                // opposite edge of the viewport.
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
    }
}
