/*
 * Lays out a parent BandCloudView's items in horizontal rows called bands. Items are first sorted
 * by the view's vertical field, and each item is mapped to a band by how far its value lies from
 * the first sorted value across the whole range. Each non-empty band is then sorted by the
 * horizontal field, and its items are placed left to right in fixed-size tiles. Measure and
 * arrange both rebuild the bands from the parent's ViewItems. Nothing is laid out until ParentView
 * has been assigned, and assigning it forces a new measure.
 */
using System;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Reflection;

namespace System.Windows.Controls
{
    public class BandCloudPanel : Panel
    {
        public static readonly DependencyProperty TileWidthProperty =
        DependencyProperty.Register
        (
          "TileWidth"
        , typeof(double)
        , typeof(BandCloudPanel)
        , new PropertyMetadata(new PropertyChangedCallback(BandCloudPanel.OnTileWidthPropertyChanged)));

        public static readonly DependencyProperty TileHeightProperty =
        DependencyProperty.Register
        (
          "TileHeight"
        , typeof(double)
        , typeof(BandCloudPanel)
        , new PropertyMetadata(new PropertyChangedCallback(BandCloudPanel.OnTileHeightPropertyChanged)));

        public static readonly DependencyProperty TileSpacingProperty =
        DependencyProperty.Register
        (
          "TileSpacing"
        , typeof(double)
        , typeof(BandCloudPanel)
        , new PropertyMetadata(new PropertyChangedCallback(BandCloudPanel.OnTileSpacingPropertyChanged)));

        private BandCloudView _ParentView;
        private BandCloudSorter _VerticalSorter;
        private BandCloudSorter _HorizontalSorter;

        public BandCloudPanel() : base() 
        {
            // The chained assignment gives both TileWidth and TileHeight the starting value 96.
            this.TileWidth    =
            this.TileHeight   = 96.0;
            this.TileSpacing  = 8.0;
        }

        /// <summary>
        /// The getter throws when no view is attached. For that reason the layout overrides test
        /// the _ParentView field instead, so a detached panel measures to an empty size rather than
        /// failing.
        /// </summary>
        public BandCloudView ParentView
        {
            get
            {
                if (this._ParentView == null)
                {
                    throw new InvalidOperationException(SystemResources.ERR_BAND_CLOUD_PARENT);
                }
                return this._ParentView;
            }
            // Only a non-null value invalidates measure, so clearing the view leaves the current
            // layout in place.
            internal set 
            {
                this._ParentView = value;
                if (this._ParentView != null)
                {
                    this.InvalidateMeasure();
                }
            }
        }

        static void OnTileWidthPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is BandCloudPanel)
            {
                ((BandCloudPanel)obj).TileWidth = (double)e.NewValue;
            }
        }

        static void OnTileHeightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is BandCloudPanel)
            {
                ((BandCloudPanel)obj).TileHeight = (double)e.NewValue;
            }
        }

        static void OnTileSpacingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is BandCloudPanel)
            {
                ((BandCloudPanel)obj).TileSpacing = (double)e.NewValue;
            }
        }

        public double TileWidth
        {
            get { return (double)this.GetValue(TileWidthProperty); }
            set { this.SetValue(TileWidthProperty, value); }
        }

        public double TileHeight
        {
            get { return (double)this.GetValue(TileHeightProperty); }
            set { this.SetValue(TileHeightProperty, value); }
        }

        public double TileSpacing
        {
            get { return (double)this.GetValue(TileSpacingProperty); }
            set { this.SetValue(TileSpacingProperty, value); }
        }

        /// <summary>
        /// The sorter is created once and then refreshed from the parent's current sort field and
        /// direction on every read, so a changed sort setting takes effect on the next layout pass.
        /// Reading it requires ParentView to be set.
        /// </summary>
        private BandCloudSorter VerticalSorter
        {
            get
            {
                if (this._VerticalSorter == null)
                {
                    this._VerticalSorter = new BandCloudSorter(
                        this.ParentView.VerticalSortField
                      , this.ParentView.VerticalSortDirection);
                }

                this._VerticalSorter.SortField = this.ParentView.VerticalSortField;
                this._VerticalSorter.SortDirection = this.ParentView.VerticalSortDirection;
                return this._VerticalSorter;
            }
        }

        /// <summary>
        /// Mirrors VerticalSorter and is used to order the items within each band.
        /// </summary>
        private BandCloudSorter HorizontalSorter
        {
            get
            {
                if (this._HorizontalSorter == null)
                {
                    this._HorizontalSorter = new BandCloudSorter(
                        this.ParentView.HorizontalSortField
                      , this.ParentView.HorizontalSortDirection);
                }

                this._HorizontalSorter.SortField = this.ParentView.HorizontalSortField;
                this._HorizontalSorter.SortDirection = this.ParentView.HorizontalSortDirection;
                return this._HorizontalSorter;
            }
        }

        /// <summary>
        /// Builds ParentView.Bands empty bands, then distributes the items among them by their
        /// vertical sort value. The bands hold references to the same item objects as the input
        /// list.
        /// </summary>
        BandCloudBands CalculateBands(BandCloudViewItems items)
        {
            BandCloudBands bands = new BandCloudBands();
            DoubleRange yRange = DoubleRange.Empty;

            // Sorts the list that was passed in, in place, so the parent's ViewItems is reordered.
            // After the sort, the first and last items give the two ends of the value range.
            items.Sort(this.VerticalSorter);
            if (items.Count > 0)
            {
                // Field values that are not doubles read as 0.0, so a non-double field puts every
                // item at the same value.
                yRange.Minimum = ArrangeSorter.GetDoubleSortValue(
                    this.ParentView.VerticalSortField, items[0].DataContext);
                yRange.Maximum = ArrangeSorter.GetDoubleSortValue(
                    this.ParentView.VerticalSortField, items[items.Count - 1].DataContext);
            }

            for (int i = 0; i < this.ParentView.Bands; i++)
            {
                BandCloudBand band = new BandCloudBand();
                band.Y = i * this.TileHeight;
                bands.Add(band);
            }
            for (int j = 0; j < items.Count; j++)
            {
                /* Process Y */
                BandCloudViewItem item = items[j];
                double yprop = ArrangeSorter.GetDoubleSortValue(
                    this.ParentView.VerticalSortField, item.DataContext);
                // The index is the item's distance from the first sorted value as a fraction of
                // the range, scaled to the last band index and rounded. For example, with values
                // from 10 to 50, an AbsoluteRange of 40 and 5 bands, a value of 30 gives 20/40*4 =
                // 2. When the range is not positive, every item goes to band 0.
                int bandIndex = yRange.AbsoluteRange > 0 ? (int)Math.Round(Math.Abs(yprop - yRange.Minimum) / yRange.AbsoluteRange * (bands.Count - 1)) : 0;
                if (bandIndex >= 0 && bandIndex < bands.Count)
                {
                    bands[bandIndex].Items.Add(item);
                }
                else if (bandIndex >= bands.Count)
                {
                    bands[bands.Count - 1].Items.Add(item);
                }
            }
            return bands;
        }

        /// <summary>
        /// The width is the widest band's item count times (TileWidth + TileSpacing). The height
        /// adds one tile-plus-spacing row for each non-empty band only. For example, with bands of
        /// 3, 0 and 5 items, 96 tiles and 8 spacing, the size is 520 by 208. The children
        /// themselves are not measured here.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size size = new Size();

            if (this._ParentView != null)
            {
                BandCloudViewItems items = this.ParentView.ViewItems;
                BandCloudBands bands = this.CalculateBands(items);
                for (int i = 0; i < bands.Count; i++)
                {
                    BandCloudBand band = bands[i];
                    double bandWidth = band.Items.Count * (this.TileWidth + this.TileSpacing);

                    if (bandWidth > size.Width)
                    {
                        size.Width = bandWidth;
                    }
                    if (band.Items.Count > 0)
                    {
                        size.Height += (this.TileHeight + this.TileSpacing);
                    }
                }
            }
            return size;
        }

        /// <summary>
        /// Recomputes the bands the same way as measure, so rows match the measured size. Empty
        /// bands are skipped and take up no vertical space, and each later row moves down by one
        /// tile plus spacing.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Size size = new Size();

            if (this._ParentView != null)
            {
                BandCloudViewItems items = this.ParentView.ViewItems;
                BandCloudBands bands = this.CalculateBands(items);

                double bandY = 0.0;
                for (int i = 0; i < bands.Count; i++)
                {
                    BandCloudBand band = bands[i];

                    if (band.Items.Count > 0)
                    {
                        // Sorting within a band fixes each item's column. The item at position j
                        // starts at j * (TileWidth + TileSpacing).
                        band.Items.Sort(this.HorizontalSorter);
                        for (int j = 0; j < band.Items.Count; j++)
                        {
                            BandCloudViewItem item = band.Items[j];
                            double itemX = j * (this.TileWidth + this.TileSpacing);
                            // The center comes from DesiredSize, which is the result of the last
                            // measure, not from finalSize.
                            Point center = new Point(
                                this.DesiredSize.Width / 2.0
                              , this.DesiredSize.Height / 2.0);
                            item.Arrange(new Rect(itemX, bandY, this.TileWidth, this.TileHeight));
                            // The animation origin is the panel center expressed relative to the
                            // item's top-left corner.
                            item.SetAnimationOrigin(center.X - itemX, center.Y - bandY, 0);
                            // The returned size grows to the rightmost item edge as reported by
                            // each item's Bounds, not to finalSize.
                            if (item.Bounds.Right > size.Width)
                            {
                                size.Width = item.Bounds.Right;
                            }
                        }
                        bandY += (this.TileHeight + this.TileSpacing);
                        size.Height += (this.TileHeight + this.TileSpacing);
                    }
                }
                // Animation is started only after every item has been arranged and given its
                // origin.
                if (this.ParentView.UseItemAnimation)
                {
                    this.ParentView.AnimateItems();
                }
            }
            return size;
        }
    }
}
