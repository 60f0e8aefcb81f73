/*
 * Places cloud items with X spread evenly in Title order and Y scaled by Relevancy, with the
 * vertical axis measured from zero by default when the values are numeric. It keeps the base class
 * sorters and axis settings but replaces ArrangeChildren to space the items horizontally by rank
 * rather than by value.
 */
using System.Windows.Reflection;

namespace System.Windows.Controls
{
    public class AlphabeticalCloudArranger : CloudArranger
    {
        public AlphabeticalCloudArranger()
        {
            VerticalAxisField = "Relevancy";
            HorizontalAxisField = "Title";
            VerticalUseAbsoluteMinimum = true;
        }
        public override string Title
        {
            get { return SystemResources.ALPHA_CLOUD_ARRANGER; }
        }

        public override string MinAxisLabel
        {
            get { return SystemResources.ALPHA_CLOUD_MIN; }
        }

        public override string MaxAxisLabel
        {
            get { return SystemResources.ALPHA_CLOUD_MAX; }
        }

        // No need to do absolute vals, since it is not really meaningful. Instead, locations are assigned by proportional spacing.
        public override void ArrangeChildren(CloudViewItems items, Size viewportSize)
        {
            if (items.Count > 0)
            {
                items.Sort(HorizontalSorter);
                // Divides the width into count + 1 equal gaps so that no item sits on an edge. For
                // example, 4 items in a 500-wide viewport get X values of 100, 200, 300 and 400.
                double val = (viewportSize.Width / (items.Count + 1));
                double itemLoc = val;
                for (int i = 0; i < items.Count; i ++ )
                {
                    items[i].X = itemLoc;
                    itemLoc += val;
                }

                // The base VerticalSorter sorts descending, so items[0] holds the largest value,
                // stored in maxX, and the last item holds the smallest.
                items.Sort(VerticalSorter);
                object maxX = ArrangeSorter.GetSortValue(VerticalAxisField, items[0].DataContext);
                object minX = ArrangeSorter.GetSortValue(VerticalAxisField, items[items.Count - 1].DataContext);
                if (VerticalUseAbsoluteMinimum && IsNumeric(minX))
                    minX = GetZeroVal(minX);

                for (int i = 0; i < items.Count; i++)
                {
                    object propVal = ArrangeSorter.GetSortValue(VerticalAxisField, items[i].DataContext);
                    // With the descending sorter this takes the else branch, so the largest value
                    // gets Y 0. For example, values up to 10 with a zero minimum, value 5 and
                    // height 400 give (1 - 0.5) * 400 = 200.
                    if (VerticalSorter.SortDirection == SortDirections.Ascending)
                        items[i].Y = (ArrangeSorter.GetProportionalValue(propVal, minX, maxX)) 
                            * viewportSize.Height;
                    else
                        items[i].Y = (1 - ArrangeSorter.GetProportionalValue(propVal, minX, maxX))
                            * viewportSize.Height;
                }
            }
        }

    }
}
