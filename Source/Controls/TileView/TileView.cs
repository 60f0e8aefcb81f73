namespace System.Windows.Controls
{
    /// <summary>
    /// Provides a view that displays a collection of items as
    /// a selection of sequential tiles similar to Windows Phone 7
    /// mobile start menu UI.
    /// </summary>
    public class TileView : SelectionItemsControl
    {
        // Amount of padding around the tile panel
        private const double VIEWER_PADDING = 48;

        // Contains the collection of children
        private TileViewItems _Items = new TileViewItems();

        // Custom scrollviewer used to provide scrolling
        private ScrollViewer viewer;

        // Re-arranges tiles to fit within a specified width/height
        private TilePanel tilePanel;

        // Timer used for animating items staggered
        private System.Threading.Timer animTimer;

        // Used to keep track of next item index to start animation on
        private int animIndex = 0;
        
        /// <summary>
        /// Represents a view that displays a collection of items as
        /// a selection of sequential tiles similar to Windows Phone 7
        /// mobile start menu UI.
        /// </summary>
        public TileView()
        {
            DefaultStyleKey = typeof(TileView);

            // Enable animations by default
            UseItemAnimation = true;

            // Start out stopped
            animTimer = new System.Threading.Timer(OnAnimateItemLoop);
            // The timer is created stopped, with both due time and period set to Infinite.
            animTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// TileView's properties share the base change callback. They are routed to their setters
        /// so the new value reaches the panel; everything else goes to the base selection handling.
        /// </summary>
        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == UseItemAnimationProperty)
                UseItemAnimation = (bool)e.NewValue;
            else if (e.Property == TileWidthProperty)
                TileWidth = (double)e.NewValue;
            else if (e.Property == TileHeightProperty)
                TileHeight = (double)e.NewValue;
            else if (e.Property == TileSpacingProperty)
                TileSpacing = (double)e.NewValue;
            else
                base.OnDependencyPropertyChanged(e);
        }

        /// <summary>
        /// DependencyProperty for UseItemAnimation property.
        /// </summary>
        public static readonly DependencyProperty UseItemAnimationProperty =
            RegisterDependencyProperty(typeof(TileView), "UseItemAnimation", typeof(bool));

        /// <summary>
        /// Gets or sets whether TileView should initiate staggered
        /// animation on its items when it is arranging them.
        /// </summary>
        public bool UseItemAnimation
        {
            get { return (bool)GetValue(UseItemAnimationProperty); }
            set { SetValue(UseItemAnimationProperty, value); }
        }

        /// <summary>
        /// DependencyProperty for TileWidth property.
        /// </summary>
        public static readonly DependencyProperty TileWidthProperty =
            RegisterDependencyProperty(typeof(TileView), "TileWidth", typeof(double));

        /// <summary>
        /// Gets or sets the width of the tiles within the panel.
        /// </summary>
        public double TileWidth
        {
            get { return (double)GetValue(TileWidthProperty); }
            set
            {
                // The value is pushed to the panel only once VerifyPanel has found it; before
                // that, VerifyPanel copies the current values across.
                SetValue(TileWidthProperty, value);
                if (tilePanel != null)
                {
                    tilePanel.TileWidth = value;
                    tilePanel.InvalidateMeasure();
                }
            }
        }

        /// <summary>
        /// DependencyProperty for TileHeight property.
        /// </summary>
        public static readonly DependencyProperty TileHeightProperty =
            RegisterDependencyProperty(typeof(TileView), "TileHeight", typeof(double));

        /// <summary>
        /// Gets or sets the height of the tiles within the panel.
        /// </summary>
        public double TileHeight
        {
            get { return (double)GetValue(TileHeightProperty); }
            set
            {
                SetValue(TileHeightProperty, value);
                if (tilePanel != null)
                {
                    tilePanel.TileHeight = value;
                    tilePanel.InvalidateMeasure();
                }
            }
        }

        /// <summary>
        /// DependencyProperty for TileSpacing property.
        /// </summary>
        public static readonly DependencyProperty TileSpacingProperty =
            RegisterDependencyProperty(typeof(TileView), "TileSpacing", typeof(double));

        /// <summary>
        /// Gets or sets the height of the spacing around the tiles within the panel.
        /// </summary>
        public double TileSpacing
        {
            get { return (double)GetValue(TileSpacingProperty); }
            set
            {
                SetValue(TileSpacingProperty, value);
                if (tilePanel != null)
                {
                    tilePanel.TileSpacing = value;
                    tilePanel.InvalidateMeasure();
                }
            }
        }

        /// <summary>
        /// Gets the visible area of the viewport.
        /// </summary>
        public Size ViewportSize
        {
            get
            {
                // 48 is subtracted from each dimension and clamped at 0. For example, a 300x200
                // viewer gives 252x152.
                if (viewer != null)
                    return new Size(Math.Max(0, viewer.ActualWidth - VIEWER_PADDING), Math.Max(0, viewer.ActualHeight - VIEWER_PADDING));

                // If no viewer, explicitly return empty
                return Size.Empty;
            }
        }

        /// <summary>
        /// Returns whether a specified item can be added to the list.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Only accecpt children that are TileViewItems
            return item is TileViewItem;
        }

        /// <summary>
        /// Generates a concrete ItemControl for enclosing a single
        /// data item.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // With animation on, containers start invisible and are revealed later by
            // StartAnimation.
            TileViewItem item = new TileViewItem();

            // Hide the item right off if using animation
            item.Opacity = UseItemAnimation ? 0 : 1;

            // Return value
            return item;
        }

        /// <summary>
        /// Clears a previously prepared container of its item.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            // Remove from internal container as well
            if (element is TileViewItem)
            {
                TileViewItem tile = (TileViewItem)element;
                if (_Items.Contains(tile))
                    _Items.Remove(tile);
            }
        }

        /// <summary>
        /// Prepares the specified element to display the specified item.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Maintain reference to tile, forward style info from parent
            if (element is TileViewItem)
            {
                TileViewItem tile = (TileViewItem)element;
                // Tiles are appended in preparation order, which sets the reveal order.
                if (!_Items.Contains(tile))
                    _Items.Add(tile);

                // Hide the item right off if using animation
                tile.Opacity = UseItemAnimation ? 0 : 1;
            }
        }

        /// <summary>
        /// Animates the reveal of all items in the view, by calling
        /// StartAnimation on each item at 50ms intervals.
        /// </summary>
        internal void AnimateItems()
        {
            // Resets to the first item and ticks immediately, then every 50 ms. The timer callback
            // runs off the UI thread, so each tick is marshalled through the Dispatcher.
            animIndex = 0;
            animTimer.Change(0, 50);
        }

        /// <summary>
        /// Start next animation under UI thread.
        /// </summary>
        private void OnAnimateItemLoop(object context)
        {
            // Call method on UI thread
            Dispatcher.BeginInvoke(AdvanceAnimation);
        }

        /// <summary>
        /// Advance animations one item at a time.
        /// </summary>
        private void AdvanceAnimation()
        {
            // Get next item for animation
            if (animIndex >= 0 && animIndex < _Items.Count)
            {
                // Advance to next item
                _Items[animIndex].StartAnimation();
                // One item starts per tick, and the tick after the last one stops the timer. Ten
                // items start between 0 and 450 ms, and the timer stops at 500 ms.
                animIndex++;
            }
            else
            {
                // Stop timer... all animations complete!
                animTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Handles when the template source changes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Throws if the template has no ScrollViewer named "ScrollViewer", except in design
            // mode. In design mode viewer is null, ViewportSize is Empty and VerifyPanel does
            // nothing.
            viewer = VerifyTemplateChild<ScrollViewer>("ScrollViewer");

            // Notify rest of template as well
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Arranges the content of a TileView.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Make sure panel is linked and updated
            VerifyPanel();

            // Complete the arrange as normal
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Verifies the template panel, and updates properties to
        /// match TileView.
        /// </summary>
        private void VerifyPanel()
        {
            // Retried on each arrange until a panel is found, then never searched again. The
            // viewer's Content must be an ItemsPresenter or the cast throws. Only the presenter's
            // direct visual children are checked.
            if (tilePanel == null && viewer != null && viewer.Content != null)
            {
                // Search for presenter child within available visual children
                ItemsPresenter presenter = (ItemsPresenter)(viewer.Content);
                int children = VisualTreeHelper.GetChildrenCount(presenter);
                for (int i = 0; i < children; i++)
                {
                    // Set internal panel reference
                    DependencyObject item = VisualTreeHelper.GetChild(presenter, i);
                    if (item is TilePanel)
                    {
                        // Set panel values to match source
                        tilePanel = (TilePanel)item;
                        // The link lets the panel's arrange start the reveal animation.
                        tilePanel.ParentView = this;
                        tilePanel.TileWidth = TileWidth;
                        tilePanel.TileHeight = TileHeight;
                        tilePanel.TileSpacing = TileSpacing;
                        break;
                    }
                }
            }
        }
    }
}
