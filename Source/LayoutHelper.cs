using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows
{
    /// <summary>
    /// Helper functions for setting bounds and locations
    /// </summary>
    public class LayoutHelper
    {
        /// <summary>
        /// Sets the location of a UIElement
        /// </summary>
        /// <param name="visual">UIElement whose location is being set</param>
        /// <param name="x">X co-ordinate</param>
        /// <param name="y">Y co-ordinate</param>
        public static void SetVisualLocation(UIElement visual, double x, double y)
        {
            // A NaN coordinate becomes 0, so the element sits at the canvas origin and no NaN is
            // stored in Left or Top.
            visual.SetValue(Canvas.LeftProperty, double.IsNaN(x) ? 0.0 : x);
            visual.SetValue(Canvas.TopProperty, double.IsNaN(y) ? 0.0 : y);
        }

        /// <summary>
        /// Sets the bounds of a UIElement
        /// </summary>
        /// <param name="visual">UIElement whose bounds are being set</param>
        /// <param name="rect">Rectangle representing new bounds of UIElement</param>
        public static void SetVisualBounds(UIElement visual, Rect rect)
        {
            visual.SetValue(Canvas.LeftProperty, double.IsNaN(rect.X) ? 0.0 : rect.X);
            visual.SetValue(Canvas.TopProperty, double.IsNaN(rect.Y) ? 0.0 : rect.Y);
            // NaN and negative sizes become 0, e.g. a width of -5 is stored as 0. NaN therefore
            // collapses the element instead of leaving it auto-sized.
            visual.SetValue(FrameworkElement.WidthProperty, double.IsNaN(rect.Width) ? 0.0 : Math.Max(0.0, rect.Width));
            visual.SetValue(FrameworkElement.HeightProperty, double.IsNaN(rect.Height) ? 0.0 : Math.Max(0.0, rect.Height));
        }

        /// <summary>
        /// Sets the bounds of a UIElement
        /// </summary>
        /// <param name="visual">UIElement whose bounds are being set</param>
        /// <param name="x">X co-ordinate</param>
        /// <param name="y">Y co-ordinate</param>
        /// <param name="width">Width of element</param>
        /// <param name="height">Height of element</param>
        public static void SetVisualBounds(UIElement visual, double x, double y, double width, double height)
        {
            visual.SetValue(Canvas.LeftProperty, double.IsNaN(x) ? 0.0 : x);
            visual.SetValue(Canvas.TopProperty, double.IsNaN(y) ? 0.0 : y);
            visual.SetValue(FrameworkElement.WidthProperty, double.IsNaN(width) ? 0.0 : Math.Max(0.0, width));
            visual.SetValue(FrameworkElement.HeightProperty, double.IsNaN(height) ? 0.0 : Math.Max(0.0, height));
        }

        /// <summary>
        /// Get the bounds of a UIElement
        /// </summary>
        /// <param name="visual">UIElement whose bounds are being obtained</param>
        /// <returns>Rectangle representing bounds of UIElement</returns>
        public static Rect GetBounds(UIElement visual)
        {
            // Canvas Left and Top default to NaN, so an element never placed returns NaN for X and
            // Y.
            Rect rect = new Rect();

            rect.X = (double)visual.GetValue(Canvas.LeftProperty);
            rect.Y = (double)visual.GetValue(Canvas.TopProperty);
            rect.Width = (double)visual.GetValue(FrameworkElement.WidthProperty);
            rect.Height = (double)visual.GetValue(FrameworkElement.HeightProperty);

            if (visual is FrameworkElement)
            {
                FrameworkElement element = (FrameworkElement)visual;

                // An unset Width falls back to the rendered size, which stays 0 until the element
                // has gone through layout.
                if (double.IsNaN(rect.Width))
                    rect.Width = element.ActualWidth;

                if(double.IsNaN(rect.Height))
                    rect.Height = element.ActualHeight;
            }

            return rect;
        }

        /// <summary>
        /// Places an element of the given size inside rect by alignment. With rect X=10, Width=100
        /// and size width 40, Center gives 10 + (100-40)/2 = 40. A size larger than rect gives a
        /// position before rect's edge. Any other alignment value leaves that axis at 0.
        /// </summary>
        public static void AlignVisualBounds(UIElement visual, Size size, Rect rect, AlignmentX alignX, AlignmentY alignY)
        {
            Point position = new Point(0, 0);

            switch (alignX)
            {
                case AlignmentX.Left:
                    position.X = rect.X;
                    break;
                case AlignmentX.Right:
                    // Right edge alignment: 110 - 40 = 70 for the example above.
                    position.X = rect.Right - size.Width;
                    break;
                case AlignmentX.Center:
                    position.X = rect.X + (rect.Width - size.Width) / 2;
                    break;
            }

            switch (alignY)
            {
                case AlignmentY.Top:
                    position.Y = rect.Y;
                    break;
                case AlignmentY.Bottom:
                    position.Y = rect.Bottom - size.Height;
                    break;
                case AlignmentY.Center:
                    position.Y = rect.Y + (rect.Height - size.Height) / 2;
                    break;
            }

            SetVisualBounds(visual, position.X, position.Y, size.Width, size.Height);
        }
    }
}
