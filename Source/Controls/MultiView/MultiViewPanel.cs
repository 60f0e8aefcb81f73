/*
 * Arranges each child to fill the panel's final size, first copying this panel's Width and Height
 * onto FrameworkElement children, then passes control to AnimatedPanel's own arrangement.
 */
using System.Windows;

namespace System.Windows.Controls
{
    public class MultiViewPanel : AnimatedPanel
    {
        public MultiViewPanel()
        {

        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in Children)
            {
                if (child is FrameworkElement)
                {
                    FrameworkElement fe = (FrameworkElement)child;

                    // When the panel's Width or Height is unset, both are NaN, so the child is
                    // left to size itself automatically.
                    fe.Width = Width;
                    fe.Height = Height;
                }

                child.Measure(finalSize);
                child.Arrange(new Rect(0, 0, finalSize.Width, finalSize.Height));
            }

            return base.ArrangeOverride(finalSize);
        }
    }
}
