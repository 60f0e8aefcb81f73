/*
 * Lays its children out as a left-to-right grid of fixed-size tiles that wraps to a new row when
 * the next tile would reach the available width. The tile size and gap are kept in three
 * dependency properties. Measuring and arranging walk the children with the same wrapping rule, so
 * the measured size and the arranged positions agree when both passes get the same width. During
 * arrange, each TileViewItem is told to start its reveal from the panel's centre. Once the owning
 * TileView has set ParentView, it is asked to play those reveals in turn.
 */
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    public class TilePanel : Panel
    {
        // Dependency Properties...

        public static readonly DependencyProperty TileWidthProperty = DependencyProperty.Register("TileWidth", typeof(double), typeof(TilePanel), new PropertyMetadata(TilePanel.OnTileWidthPropertyChanged));
        public static readonly DependencyProperty TileHeightProperty = DependencyProperty.Register("TileHeight", typeof(double), typeof(TilePanel), new PropertyMetadata(TilePanel.OnTileHeightPropertyChanged));
        public static readonly DependencyProperty TileSpacingProperty = DependencyProperty.Register("TileSpacing", typeof(double), typeof(TilePanel), new PropertyMetadata(TilePanel.OnTileSpacingPropertyChanged));

        // Contract back to Parent...

        private TileView _ParentView;

        // Constructors...

        public TilePanel()
            : base()
        {
            // These defaults give 96 by 96 tiles with a gap of 8 until TileView copies its own
            // values in.
            TileWidth = TileHeight = 96;
            TileSpacing = 8;
        }

        // Public Properties...

        public TileView ParentView
        {
            // Set by TileView when it finds this panel in its template; until then, arrange
            // triggers no reveal.
            get { return _ParentView; }
            internal set { _ParentView = value; }
        }

        // Private Methods...

        private static void OnTileWidthPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is TilePanel)
            {
                ((TilePanel)obj).TileWidth = (double)e.NewValue;
            }
        }

        private static void OnTileHeightPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is TilePanel)
            {
                ((TilePanel)obj).TileHeight = (double)e.NewValue;
            }
        }

        private static void OnTileSpacingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is TilePanel)
            {
                ((TilePanel)obj).TileSpacing = (double)e.NewValue;
            }
        }

        // Public Properties...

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

        public double TileSpacing
        {
            get { return (double)GetValue(TileSpacingProperty); }
            set { SetValue(TileSpacingProperty, value); }
        }

        // Protected Methods...

        protected override Size MeasureOverride(Size availableSize)
        {
            // current is the top-left of the next tile slot; finalSize grows to cover the far edge
            // of every slot used.
            Point current = new Point();

            double width = TileWidth;
            double height = TileHeight;
            double spacing = TileSpacing;

            Size finalSize = new Size();

            for (int i = 0; i < this.Children.Count; i++)
            {
                UIElement child = this.Children[i];
                if (child is FrameworkElement)
                {
                    // Every FrameworkElement child is measured at exactly one tile, whatever its
                    // content asks for; other children are skipped and take no slot.
                    child.Measure(new Size(width, height));

                    if (current.X + width >= finalSize.Width)
                    {
                        finalSize.Width = current.X + width;
                    }
                    if (current.Y + height >= finalSize.Height)
                    {
                        finalSize.Height = current.Y + height;
                    }

                    current.X += width + spacing;
                    // The wrap test is skipped for the first child, so one tile always fits on the
                    // first row. With width 96, spacing 8 and 300 available: child 0 sits at 0 and
                    // current.X becomes 104. Child 1 sits at 104 and current.X becomes 208. Since
                    // 208 + 96 >= 300, the next slot wraps to (0, 104), where child 2 sits, giving
                    // a size of 200 by 200.
                    if ((i > 0) && (current.X + width >= availableSize.Width))
                    {
                        current.X = 0;
                        current.Y += height + spacing;
                    }
                }
            }

            // With no children this is 0 by 0. The available height is never consulted, so rows
            // keep going past it.
            return finalSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Point current = new Point();

            // The centre of the measured size, which is the point every reveal animation starts
            // from.
            Point middle = new Point(DesiredSize.Width / 2.0, DesiredSize.Height / 2.0);

            Size size = new Size();

            for (int i = 0; i < this.Children.Count; i++)
            {
                UIElement child = this.Children[i];
                if (child is FrameworkElement)
                {
                    double width = TileWidth;
                    double height = TileHeight;
                    double spacing = TileSpacing;

                    // Each tile gets a slot of exactly TileWidth by TileHeight. The wrap test
                    // below uses the arranged width rather than the measured one.
                    child.Arrange(new Rect(current.X, current.Y, width, height));

                    if (child is TileViewItem)
                    {
                        TileViewItem tvi = (TileViewItem)child;

                        // The offset from the slot to the centre becomes the start of the item's
                        // translation, so the tile begins over the panel centre at opacity 0 and
                        // slides to its slot. For a 200 by 200 panel, the tile at (104, 0) starts
                        // offset by (-4, 100).
                        tvi.SetAnimationOrigin(middle.X - current.X, middle.Y - current.Y, 0);
                    }

                    if (current.X + width > size.Width)
                    {
                        size.Width = current.X + width;
                    }
                    if (current.Y + height > size.Height)
                    {
                        size.Height = current.Y + height;
                    }

                    current.X += width + spacing;
                    if ((i > 0) && (current.X + width >= finalSize.Width))
                    {
                        current.X = 0;
                        current.Y += height + spacing;
                    }
                }
            }

            if (ParentView != null)
            {
                // Runs after every arrange, so each layout pass restarts the staggered reveal from
                // the first item.
                ParentView.AnimateItems();
            }

            return size;
        }
    }
}
