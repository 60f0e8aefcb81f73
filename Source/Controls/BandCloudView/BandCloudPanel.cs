/*
 * Lays out a parent BandCloudView's items as fixed-size tiles in horizontal rows. CalculateBands
 * sorts the view's items by the vertical sort field and splits them into ParentView.Bands buckets,
 * according to where each item's numeric value falls in the overall range. MeasureOverride and
 * ArrangeOverride each rebuild these bands from scratch. Arrange then sorts each band by the
 * horizontal field, places its tiles left to right, and stacks only the non-empty bands top to
 * bottom. It also gives each item an animation origin relative to the centre of the panel. Nothing
 * is laid out until ParentView is assigned, and tile size and spacing come from three dependency
 * properties.
 */
using System.Windows.Reflection;

namespace System.Windows.Controls
{
    public class BandCloudPanel : Panel
    {
        #region Fields (6)

        public static readonly DependencyProperty TileHeightProperty =
            DependencyProperty.Register("TileHeight", typeof(double), typeof(BandCloudPanel),
                new PropertyMetadata(OnTileHeightPropertyChanged));

        public static readonly DependencyProperty TileSpacingProperty =
            DependencyProperty.Register("TileSpacing", typeof(double), typeof(BandCloudPanel),
                new PropertyMetadata(OnTileSpacingPropertyChanged));

        public static readonly DependencyProperty TileWidthProperty =
            DependencyProperty.Register("TileWidth", typeof(double), typeof(BandCloudPanel),
                new PropertyMetadata(OnTileWidthPropertyChanged));

        /// <summary>
        /// Backing field that the layout overrides read directly, so they can skip layout while it
        /// is unset instead of calling the throwing ParentView getter.
        /// </summary>
        private BandCloudView _ParentView;

        /// <summary>
        /// Created lazily by HorizontalSorter and VerticalSorter and reused across layout passes.
        /// </summary>
        private BandCloudSorter _HorizontalSorter;

        private BandCloudSorter _VerticalSorter;

        #endregion Fields

        #region Constructors (1)

        public BandCloudPanel()
        {
            // Defaults give 96 by 96 tiles with 8 of spacing, so one tile step is 104 in each
            // direction.
            TileWidth = TileHeight = 96.0d;
            TileSpacing = 8.0d;
        }

        #endregion Constructors

        /// <summary>
        /// Gets or sets the parent view whose items will be placed by this panel.
        /// </summary>
        public BandCloudView ParentView
        {
            get
            {
                // Throws rather than returning null, so code that needs the view fails early.
                if (_ParentView == null)
                    throw new InvalidOperationException(SystemResources.ERR_BAND_CLOUD_PARENT);
                return _ParentView;
            }
            internal set
            {
                _ParentView = value;
                // Only a non-null view requests a new measure pass; clearing it does not request
                // one.
                if(_ParentView != null)
                    InvalidateMeasure();
            }
        }

        #region Properties (5)

        private static void OnTileWidthPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is BandCloudPanel)
                ((BandCloudPanel)obj).TileWidth = (double)e.NewValue;
        }

        private static void OnTileHeightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is BandCloudPanel)
                ((BandCloudPanel)obj).TileHeight = (double)e.NewValue;
        }

        private static void OnTileSpacingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is BandCloudPanel)
                ((BandCloudPanel)obj).TileSpacing = (double)e.NewValue;
        }

        /// <summary>
        /// Gets or sets the width of a tile.
        /// </summary>
        /// <value>The width of the tile.</value>
        public double TileWidth
        {
            get
            {
                return (double)GetValue(TileWidthProperty);
            }
            set
            {
                SetValue(TileWidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the height of a tile.
        /// </summary>
        /// <value>The height of the tile.</value>
        public double TileHeight
        {
            get
            {
                return (double)GetValue(TileHeightProperty);
            }
            set
            {
                SetValue(TileHeightProperty, value);
            }
        }

        public double TileSpacing
        {
            get
            {
                return (double)GetValue(TileSpacingProperty);
            }
            set
            {
                SetValue(TileSpacingProperty, value);
            }
        }

        private BandCloudSorter VerticalSorter
        {
            get
            {
                // Created once from the view's settings, then re-synced on every access, so a
                // changed VerticalSortField or VerticalSortDirection takes effect on the next
                // layout pass without rebuilding the sorter.
                if (_VerticalSorter == null)
                    _VerticalSorter = new BandCloudSorter(ParentView.VerticalSortField, ParentView.VerticalSortDirection);
                _VerticalSorter.SortField = (ParentView.VerticalSortField);
                _VerticalSorter.SortDirection = (ParentView.VerticalSortDirection);
                return _VerticalSorter;
            }
        }

        private BandCloudSorter HorizontalSorter
        {
            get
            {
                // Same create-then-resync pattern as VerticalSorter, here for the order of items
                // within a band.
                if (_HorizontalSorter == null)
                    _HorizontalSorter = new BandCloudSorter(ParentView.HorizontalSortField, ParentView.HorizontalSortDirection);
                _HorizontalSorter.SortField = (ParentView.HorizontalSortField);
                _HorizontalSorter.SortDirection = (ParentView.HorizontalSortDirection);
                return _HorizontalSorter;
            }
        }
        #endregion Properties

        #region Methods (3)


        /// <summary>
        /// Returns one band per ParentView.Bands, each holding the items whose vertical value maps
        /// to it. Sorting first makes the first and last items the two ends of the vertical range.
        /// </summary>
        private BandCloudBands CalculateBands(BandCloudViewItems items)
        {
            BandCloudBands lBands = new BandCloudBands();
            // limit the area of the bands
            Size s = new Size();
            s.Height = (TileHeight + TileSpacing) * ParentView.Bands;
            
            DoubleRange verticalRange = DoubleRange.Empty;

            // get the full range limits
            items.Sort(VerticalSorter);
            // With no items the range stays DoubleRange.Empty and the assignment loop adds
            // nothing, so every band comes back empty.
            if (items.Count > 0)
            {
                // GetDoubleSortValue yields 0 for any field that is not a double, so such a field
                // gives every item 0 and puts all items in band 0.
                verticalRange.Minimum = ArrangeSorter.GetDoubleSortValue(ParentView.VerticalSortField,
                    items[0].DataContext);
                verticalRange.Maximum = ArrangeSorter.GetDoubleSortValue(ParentView.VerticalSortField,
                    items[items.Count - 1].DataContext);
            }

            // add a node to hold each band
            for (int i = 0; i < ParentView.Bands; i++)
            {
                BandCloudBand lBand = new BandCloudBand();
                lBand.Y = i * TileHeight;
                lBands.Add(lBand);
            }

            // sort items into bands
            for (int i = 0; i < items.Count; i++)
            {
                BandCloudViewItem item = items[i];                
                double verticalVal = ArrangeSorter.GetDoubleSortValue(ParentView.VerticalSortField,
                    item.DataContext);
                // Maps the distance from the first sorted value onto 0 to Bands - 1 and rounds it.
                // For example, Minimum 0, a range of 10, value 7 and 5 bands gives 7 / 10 * 4 =
                // 2.8, which rounds to band 3. A zero range puts everything in band 0.
                int bandIndex = verticalRange.AbsoluteRange > 0 ? (int)Math.Round(
                    Math.Abs(verticalVal - verticalRange.Minimum) / verticalRange.AbsoluteRange * (lBands.Count - 1)) : 0;
                // An index past the last band, from a value beyond the range, is clamped into the
                // last band.
                if (bandIndex >= 0 && bandIndex < lBands.Count)
                {
                    lBands[bandIndex].Items.Add(item);
                }
                else if (bandIndex >= lBands.Count)
                {
                    lBands[lBands.Count - 1].Items.Add(item);
                }
            }
            return lBands;
        }


        /// <summary>
        /// Measures the size and extent requirements of this panel's children.
        /// </summary>
        /// <param name="availableSize">The size available to this control.</param>
        /// <returns>The size needed by the children.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // the default desired size is the size of our items as arranged, listed verticaly
            Size s = new Size();
            // Without a view the desired size stays zero.
            if (_ParentView != null)
            {
                BandCloudViewItems items = ParentView.ViewItems;
                // Bands are recalculated in each pass rather than cached, so each pass sees the
                // current items and sort settings.
                BandCloudBands lBands = CalculateBands(items);
                foreach (BandCloudBand band in lBands)
                {
                    // Width is that of the widest band: item count times one tile step. For
                    // example, 3 items with 96-wide tiles and 8 of spacing need 312.
                    double val = band.Items.Count * (TileWidth + TileSpacing);
                    if (val > s.Width)
                        s.Width = val;
                    // Only non-empty bands add height, matching ArrangeOverride, which does not
                    // advance the row for empty bands.
                    if (band.Items.Count > 0)
                        s.Height += TileHeight + TileSpacing;
                }
            }
            return s;
        }

        /// <summary>
        /// Positions child elements and determines a size for a System.Windows.Controls.BandCloudPanel.
        /// </summary>
        /// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Size s = new Size();

            if (_ParentView != null)
            {
                double ypos = 0;
                // Centre of the size computed in MeasureOverride, shared by every item as the
                // point its animation offset is measured from.
                Point origin = new Point(DesiredSize.Width / 2, DesiredSize.Height / 2);
                BandCloudViewItems items = ParentView.ViewItems;
                BandCloudBands lBands = CalculateBands(items);
                foreach (BandCloudBand band in lBands)
                {
                    if (band.Items.Count > 0)
                    {
                        // Within a band, tiles run left to right in horizontal sort order, one
                        // tile step apart. ypos moves down one step per non-empty band, so empty
                        // bands leave no gap.
                        band.Items.Sort(HorizontalSorter);
                        for (int i = 0; i < band.Items.Count; i++)
                        {
                            BandCloudViewItem item = band.Items[i];
                            double xpos = i * (TileWidth + TileSpacing);
                            item.Arrange(new Rect(xpos, ypos, TileWidth, TileHeight));
                            item.SetAnimationOrigin(origin.X - xpos, origin.Y - ypos, 0); // try and make them hit the middle on 0, then go to their new position
                            // The returned width is the furthest right edge of any arranged item,
                            // and the height counts one step per non-empty band.
                            if (item.Bounds.Right > s.Width)
                                s.Width = item.Bounds.Right;
                        }
                        ypos += TileHeight + TileSpacing;
                        s.Height += TileHeight + TileSpacing;
                    }
                }
                // Animations are replayed only after every item has its new rectangle and origin.
                if (ParentView.UseItemAnimation)
                    ParentView.AnimateItems(); // replay the animations
            }
            return s;
        }

        #endregion Methods
    }
}
