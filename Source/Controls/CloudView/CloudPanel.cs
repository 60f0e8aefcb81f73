namespace System.Windows.Controls
{
    /// <summary>
    /// Represents a panel that arranges all children at a specified
    /// TileWidth and TileHeight.
    /// </summary>
    public class CloudPanel : Panel
    {
        // Caches reference to optional CloudView that owns this panel
        private CloudView _ParentView;
        /// <summary>
        /// This transform is the panel's RenderTransform. Magnification writes its scale, so
        /// replacing RenderTransform elsewhere stops zoom from showing.
        /// </summary>
        private Media.ScaleTransform scaleTransform;
        /// <summary>
        /// Set by Magnification and cleared at the end of the next ArrangeOverride, so a zoom
        /// causes one arrange that does not replay item animations.
        /// </summary>
        private bool magNoAnimations = false;

        /// <summary>
        /// Instantiates a new instance of the CloudPanel class.
        /// </summary>
        public CloudPanel()
        {
            // Default values
            TileWidth = TileHeight = 96;
            scaleTransform = new Media.ScaleTransform();
            RenderTransform = scaleTransform;
        }

        /// <summary>
        /// Gets the owning CloudView for this panel.
        /// </summary>
        internal CloudView ParentView
        {
            get { return _ParentView; }
            set
            {
                // The old view is unhooked before the new one is hooked, so reassigning leaves no
                // handler on the previous view.
                if (null != _ParentView)
                    _ParentView.ArrangerChanged -= HandleArrangerChanged;
                _ParentView = value;
                if (null != _ParentView)
                    _ParentView.ArrangerChanged += HandleArrangerChanged;
            }
        }

        /// <summary>
        /// DependencyProperty for Magnification property.
        /// </summary>
        public static readonly DependencyProperty MagnificationProperty =
            DependencyProperty.Register(
                "Magnification",
                typeof(double),
                typeof(CloudPanel),
                new PropertyMetadata(OnMagnificationPropertyChanged));

        /// <summary>
        /// Routing through the setter means values from bindings or styles also update the
        /// transform and recentre the scroll position.
        /// </summary>
        private static void OnMagnificationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is CloudPanel)
                ((CloudPanel)obj).Magnification = (double)e.NewValue;
        }

        public double Magnification
        {
            get { return (double)GetValue(MagnificationProperty); }
            set
            {
                // Set before the invalidations below, so the arrange they queue skips the
                // animation.
                magNoAnimations = true;
                SetValue(MagnificationProperty, value);
                if (null != scaleTransform)
                    scaleTransform.ScaleX = scaleTransform.ScaleY = value;
                InvalidateMeasure();
                InvalidateArrange();
                // Recentres the scroll position after the scaled size changes.
                if (null != ParentView)
                    ParentView.CenterScrollOrigin();
            }
        }

        /// <summary>
        /// DependencyProperty for TileWidth property.
        /// </summary>
        public static readonly DependencyProperty TileWidthProperty =
            DependencyProperty.Register(
                "TileWidth",
                typeof(double),
                typeof(CloudPanel),
                new PropertyMetadata(OnTileWidthPropertyChanged));

        private static void OnTileWidthPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is CloudPanel)
                ((CloudPanel)obj).TileWidth = (double)e.NewValue;
        }

        /// <summary>
        /// DependencyProperty for TileHeight property.
        /// </summary>
        public static readonly DependencyProperty TileHeightProperty =
            DependencyProperty.Register(
                "TileHeight",
                typeof(double),
                typeof(CloudPanel),
                new PropertyMetadata(OnTileHeightPropertyChanged));

        private static void OnTileHeightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is CloudPanel)
                ((CloudPanel)obj).TileHeight = (double)e.NewValue;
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
        /// Provides the behavior for the Measure pass of Silverlight layout. Classes
        /// can override this method to define their own Measure pass behavior.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size newSize = new Size();

            // Without an owning view, the desired size reaches the furthest right and bottom edge
            // of any child.
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement item = Children[i];
                if (item is FrameworkElement)
                {
                    var child = (FrameworkElement)item;
                    var bounds = LayoutHelper.GetBounds(child);
                    if (bounds.Right > newSize.Width)
                        newSize.Width = bounds.Right;
                    if (bounds.Bottom > newSize.Height)
                        newSize.Height = bounds.Bottom;
                }
            }

            // With a view, the viewport times magnification replaces the child extent. For
            // example, 552x352 at 1.5 gives 828x528.
            if (null != ParentView)
            {
                newSize.Width = ParentView.ViewportSize.Width * Magnification;
                newSize.Height = ParentView.ViewportSize.Height * Magnification;
            }

            return newSize;
        }

        private void HandleArrangerChanged(object sender, EventArgs e)
        {
            // Only arrange is invalidated, because the measured size does not depend on the
            // arranger.
            InvalidateArrange();
        }

        /// <summary>
        /// Called to arrange and size the content of a Panel object.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Item positions are computed first so the loop below reads fresh X and Y. The tile
            // size lets the view keep every tile inside the viewport.
            if (null != ParentView)
            {
                var tileSize = new Size(TileWidth, TileHeight);
                ParentView.ArrangeCloudItems(tileSize);
            }

            // Notice: The following algorithm should consistently match
            // that within the MeasureOverride...
            Point origin = new Point(0, 0);
            // Falls back to the view's actual size in a dimension where the panel measured zero.
            Point center = new Point(DesiredSize.Width / 2, DesiredSize.Height / 2);
            if (DesiredSize.Width == 0 && null != ParentView)
				center.X = ParentView.ActualWidth / 2;
			if (DesiredSize.Height == 0 && null != ParentView)
				center.Y = ParentView.ActualHeight / 2;
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement item = Children[i];

                if (item is CloudViewItem)
                {
                    var cloudItem = (CloudViewItem)item;
                    // Reassigned on every arrange, so an item moved between panels points at its
                    // current one.
                    cloudItem.ParentPanel = this;
                    // Passes the offset from the item's position to the panel centre.
                    cloudItem.SetAnimationOrigin(center.X - cloudItem.X, center.Y - cloudItem.Y, 0);
                }

                if (item is FrameworkElement)
                {
                    FrameworkElement element = (FrameworkElement)item;

                    double tileW = TileWidth;
                    double tileH = TileHeight;

					var itemBounds = LayoutHelper.GetBounds(element);
                    var arrangePosition = new Point(origin.X + itemBounds.X, origin.Y + itemBounds.Y);
                    // Every child gets the same tile size whatever its own desired size. Only the
                    // position comes from its bounds.
                    item.Arrange(new Rect(arrangePosition.X, arrangePosition.Y, tileW, tileH));
                }
            }

            // If parent exists, call animation event
            if (null != ParentView && !magNoAnimations)
            {
                ParentView.AnimateCloudItems();
            }
            // Cleared unconditionally, so only one arrange per zoom skips the animation.
            magNoAnimations = false;

            // Return value
            return finalSize;
        }
    }
}
