/*
 * Lays out cloud items for a parent CloudView. Each child is placed at the position
 * LayoutHelper.GetBounds reports, with a fixed tile size, and the whole panel is scaled by a
 * ScaleTransform driven by Magnification. At the start of every arrange pass the view computes
 * item positions. At the end the view re-runs its item animations, except on the pass that follows
 * a magnification change. The panel re-arranges when the view raises ArrangerChanged, and the
 * view's viewport size times the magnification sets the panel's desired size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class CloudPanel : Panel
    {
        public CloudPanel()
            : base()
        {
            // Default tile size is 96 by 96. Each child is arranged into a rectangle of exactly
            // this size.
            this.TileWidth = this.TileHeight = 96;

            // Magnification works through this render transform, so it scales the drawn panel, not
            // the tile sizes passed to layout.
            this.scaleTransform = new ScaleTransform();
            this.RenderTransform = this.scaleTransform;
        }

        CloudView _ParentView;
        ScaleTransform scaleTransform;
        /// <summary>
        /// Set by the Magnification setter and cleared at the end of the next ArrangeOverride, so
        /// that one arrange pass skips re-animating the items.
        /// </summary>
        bool magNoAnimations;

        /// <summary>
        /// Moves the ArrangerChanged subscription from the old view to the new one, so the panel
        /// only re-arranges for its current view. Assigning null just detaches it.
        /// </summary>
        internal CloudView ParentView
        {
            get { return _ParentView; }
            set
            {
                if (_ParentView != null)
                    _ParentView.ArrangerChanged -= this.HandleArrangerChanged;
                _ParentView = value;
                if (_ParentView != null)
                    _ParentView.ArrangerChanged += this.HandleArrangerChanged;
            }

        }

        public double Magnification
        {
            get { return (double)GetValue(MagnificationProperty); }
            // Runs for direct assignment and also, through OnMagnificationPropertyChanged, when
            // the dependency property changes in some other way. In that case the nested SetValue
            // stores an equal value and does not fire the callback again. After scaling, layout is
            // invalidated and the view re-centres its scroll origin.
            set
            {
                this.magNoAnimations = true;

                SetValue(MagnificationProperty, value);
                if (this.scaleTransform != null)
                    this.scaleTransform.ScaleX = this.scaleTransform.ScaleY = value;
                this.InvalidateMeasure();
                this.InvalidateArrange();
                if (this.ParentView != null)
                    this.ParentView.CenterScrollOrigin();
            }
        }

        public static readonly DependencyProperty TileWidthProperty =
            DependencyProperty.Register(
                "TileWidth", typeof(double), typeof(CloudPanel),
                new PropertyMetadata(
                    new PropertyChangedCallback(OnTileWidthPropertyChanged)));

        public static readonly DependencyProperty TileHeightProperty =
            DependencyProperty.Register(
                "TileHeight", typeof(double), typeof(CloudPanel),
                new PropertyMetadata(
                    new PropertyChangedCallback(OnTileHeightPropertyChanged)));

        public static readonly DependencyProperty MagnificationProperty =
            DependencyProperty.Register(
                "Magnification", typeof(double), typeof(CloudPanel),
                new PropertyMetadata(
                    new PropertyChangedCallback(OnMagnificationPropertyChanged)));

        private static void OnTileWidthPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is CloudPanel)
                ((CloudPanel)obj).TileWidth = (double)e.NewValue;
        }

        private static void OnTileHeightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is CloudPanel)
                ((CloudPanel)obj).TileHeight = (double)e.NewValue;
        }

        /// <summary>
        /// Forwards the change to the CLR setter, so the transform, layout and scroll origin update
        /// however the value was set.
        /// </summary>
        private static void OnMagnificationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is CloudPanel)
                ((CloudPanel)obj).Magnification = (double)e.NewValue;
        }

        public double TileWidth
        {
            get { return (double)GetValue(TileWidthProperty); }
            set { SetValue(TileWidthProperty, value); }
        }

        public double TileHeight
        {
            get { return (double)GetValue(TileHeightProperty); }
            set { SetValue(TileHeightProperty, value); }
        }

        /// <summary>
        /// Desired size starts as the furthest right and bottom edges among the children's bounds.
        /// With a parent view that value is replaced by the viewport size times Magnification, so
        /// the children's extent only counts when there is no view. Example: an 800 by 600 viewport
        /// at 1.5 gives 1200 by 900.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size baseSize = new Size();

            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];
                if (child is FrameworkElement)
                {
                    FrameworkElement element = (FrameworkElement)child;

                    // Calculate the overall width and height of all children
                    Rect bounds = LayoutHelper.GetBounds(element);
                    if (bounds.Right > baseSize.Width) baseSize.Width = bounds.Right;
                    if (bounds.Bottom > baseSize.Height) baseSize.Height = bounds.Bottom;
                }
            }

            // Calculate the layout to cover the entire viewport
            if (this.ParentView != null)
            {
                Size size = this.ParentView.ViewportSize;
                baseSize.Width = size.Width * this.Magnification;
                baseSize.Height = this.ParentView.ViewportSize.Height * this.Magnification;
            }

            return baseSize;
        }

        private void HandleArrangerChanged(object sender, EventArgs e)
        {
            this.InvalidateArrange();
        }

        /// <summary>
        /// The steps run in a fixed order. The view first assigns item positions for the current
        /// tile size, then each child is placed from those bounds, and then animations are
        /// reapplied.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Calculate a layout of the items
            if (this.ParentView != null)
            {
                this.ParentView.ArrangeCloudItems(new Size(this.TileWidth, this.TileHeight));
            }

            Point offset = new Point(0, 0);
            // Centre of the desired size. On an axis whose desired size is zero, it falls back to
            // half the parent view's actual width or height.
            Point arrangeTo = new Point(base.DesiredSize.Width / 2, base.DesiredSize.Height / 2);
            if (base.DesiredSize.Width == 0 && this.ParentView != null)
                arrangeTo.X = this.ParentView.ActualWidth / 2;
            if (base.DesiredSize.Height == 0 && this.ParentView != null)
                arrangeTo.Y = this.ParentView.ActualHeight / 2;

            // Arrange each of the children as appropriate
            for (int i = 0; i < Children.Count; i++)
            {
                UIElement child = Children[i];

                if (child is CloudViewItem)
                {
                    CloudViewItem item = (CloudViewItem)child;
                    item.ParentPanel = this;
                    // Each item gets the offset from its own X,Y to the centre point, with zero
                    // delay. With the 1200 by 900 example the centre is 600,450, so an item at
                    // 100,50 receives 500,400.
                    item.SetAnimationOrigin(arrangeTo.X - item.X, arrangeTo.Y - item.Y, 0 /*delay*/);
                }

                if (child is FrameworkElement)
                {
                    FrameworkElement element = (FrameworkElement)child;
                    // Arrange item in the correct position
                    Rect bounds = LayoutHelper.GetBounds(element);
                    // Only the position of the bounds is used; width and height come from
                    // TileWidth and TileHeight. The offset stays 0,0 throughout.
                    child.Arrange(new Rect(offset.X + bounds.X, offset.Y + bounds.Y, this.TileWidth, this.TileHeight));
                }
            }

            // Reapply animations (if any)
            // If the magnification was just changed, do not reanimate.
            if (this.ParentView != null && !this.magNoAnimations)
                this.ParentView.AnimateCloudItems();
            // Cleared on every pass, so only the first arrange after a magnification change skips
            // the animation.
            this.magNoAnimations = false;

            return finalSize;
        }
    }
}
