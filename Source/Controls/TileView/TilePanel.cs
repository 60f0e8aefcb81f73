namespace System.Windows.Controls
{
    /// <summary>
    /// Represents a panel that arranges all children at a Tile
    /// Width and Tile Height with configured spacing.
    /// </summary>
    public class TilePanel : Panel
    {
        // Caches reference to optional TileView that owns this panel
        private TileView _ParentView;

        /// <summary>
        /// Instantiates a new instance of the TilePanel class.
        /// </summary>
        public TilePanel()
        {
            // Default values
            TileWidth = TileHeight = 96;
            TileSpacing = 8;
        }

        /// <summary>
        /// Gets the owning TileView for this panel.
        /// </summary>
        public TileView ParentView
        {
            get { return _ParentView; }
            internal set { _ParentView = value; }
        }

        /// <summary>
        /// DependencyProperty for TileWidth property.
        /// </summary>
        public static readonly DependencyProperty TileWidthProperty =
            DependencyProperty.Register(
                "TileWidth",
                typeof(double),
                typeof(TilePanel),
                new PropertyMetadata(OnTileWidthPropertyChanged));

        /// <summary>
        /// The callback assigns the stored value back through the setter. SetValue with an
        /// unchanged value raises no callback, so this does not loop.
        /// </summary>
        private static void OnTileWidthPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is TilePanel)
                ((TilePanel)obj).TileWidth = (double)e.NewValue;
        }

        /// <summary>
        /// DependencyProperty for TileHeight property.
        /// </summary>
        public static readonly DependencyProperty TileHeightProperty =
            DependencyProperty.Register(
                "TileHeight",
                typeof(double),
                typeof(TilePanel),
                new PropertyMetadata(OnTileHeightPropertyChanged));

        private static void OnTileHeightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is TilePanel)
                ((TilePanel)obj).TileHeight = (double)e.NewValue;
        }

        /// <summary>
        /// DependencyProperty for TileSpacing property.
        /// </summary>
        public static readonly DependencyProperty TileSpacingProperty =
            DependencyProperty.Register(
                "TileSpacing",
                typeof(double),
                typeof(TilePanel),
                new PropertyMetadata(OnTileSpacingPropertyChanged));

        private static void OnTileSpacingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is TilePanel)
                ((TilePanel)obj).TileSpacing = (double)e.NewValue;
        }

        /// <summary>
        /// Gets or sets the width of the tiles within the panel.
        /// </summary>
        public double TileWidth
        {
            get { return (double)GetValue(TileWidthProperty); }
            set { SetValue(TileWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the tiles within the panel.
        /// </summary>
        public double TileHeight
        {
            get { return (double)GetValue(TileHeightProperty); }
            set { SetValue(TileHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the spacing around the tiles within the panel.
        /// </summary>
        public double TileSpacing
        {
            get { return (double)GetValue(TileSpacingProperty); }
            set { SetValue(TileSpacingProperty, value); }
        }

        /// <summary>
        /// Provides the behavior for the Measure pass of Silverlight layout. Classes
        /// can override this method to define their own Measure pass behavior.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Notice: The following algorithm should consistently match
            // that within the ArrangeOverride...
            Point current = new Point();
            double tileW = TileWidth, tileH = TileHeight, spacing = TileSpacing;
            Size finalSize = new Size();
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement item = Children[i];
                // Children that are not FrameworkElements are neither measured nor counted, and
                // they take no slot.
                if (item is FrameworkElement)
                {
                    // Every child is measured at exactly the tile size; what it asks for is
                    // ignored.
                    item.Measure(new Size(tileW, tileH));

                    // Adjust element size
                    if (current.X + tileW >= finalSize.Width)
                        finalSize.Width = current.X + tileW;
                    if (current.Y + tileH >= finalSize.Height)
                        finalSize.Height = current.Y + tileH;

                    current.X += tileW + spacing;
                    // The wrap test is skipped after the first tile, so the first row always holds
                    // at least two tiles. For example, with width 96, tile 96 and spacing 8, tile
                    // 1 sits at X=104, beyond the width.
                    if (i > 0)
                    {
                        // The test uses >=, so a tile ending exactly at the edge wraps. With width
                        // 304, tile 96 and spacing 8, tiles sit at 0 and 104; the next would end
                        // at 304, so it wraps. An infinite available width never wraps.
                        if (current.X + tileW >= availableSize.Width)
                        {
                            current.X = 0;
                            current.Y += tileH + spacing;
                        }
                    }
                }
            }
            // The result is the tile extent with no trailing spacing, not the available size.
            return finalSize;
        }

        /// <summary>
        /// Called to arrange and size the content of a Panel object.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Notice: The following algorithm should consistently match
            // that within the MeasureOverride...
            Point current = new Point(), center = new Point(DesiredSize.Width / 2, DesiredSize.Height / 2);
            Size layoutSize = new Size();
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement item = Children[i];
                if (item is FrameworkElement)
                {
                    FrameworkElement element = (FrameworkElement)item;
                    
                    double tileW = TileWidth;
                    double tileH = TileHeight;                    
                    double spacing = TileSpacing;

                    // Tiles are placed at the same positions as in measure. Here rows wrap against
                    // finalSize, so a finalSize wider or narrower than measure's available width
                    // changes the rows.
                    item.Arrange(new Rect(current.X, current.Y, tileW, tileH));

                    if (item is TileViewItem)
                    {
                        TileViewItem tile = (TileViewItem)item;
                        // The offset from this tile's top-left to the panel's measured centre.
                        tile.SetAnimationOrigin(center.X - current.X, center.Y - current.Y, 0);
                    }

                    // Adjust element size
                    if (current.X + tileW > layoutSize.Width)
                        layoutSize.Width = current.X + tileW;
                    if (current.Y + tileH > layoutSize.Height)
                        layoutSize.Height = current.Y + tileH;

                    current.X += tileW + spacing;
                    if (i > 0)
                    {
                        if (current.X + tileW >= finalSize.Width)
                        {
                            current.X = 0;
                            current.Y += tileH + spacing;
                        }
                    }
                }
            }

            // If parent exists, call animation event
            if (ParentView != null)
            {
                // Every arrange pass restarts the staggered reveal from the first item.
                ParentView.AnimateItems();
            }

            // Return value
            return layoutSize;
        }
    }
}
