/*
 * List item that plays a reveal storyboard the first time it is arranged, scaling up vertically
 * from its centre while fading in. The storyboard and its two animations are built once in the
 * constructor with From and To set to 0, and ArrangeOverride fills in 0 to 1 before starting it.
 * enableAnimation limits the reveal to one play per item unless other code resets it.
 */
using System.Windows.Controls.Theming;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Automation.Peers;

namespace System.Windows.Controls
{
    /// <summary>
    /// Represents an item in a StackView.
    /// </summary>
    public class StackViewItem : ItemControl
    {
        DoubleAnimation scaleY;
        DoubleAnimation fadeAnim;
        ScaleTransform scale;
        Storyboard revealStory;
        /// <summary>
        /// Cleared after the first reveal; being internal, other code in the assembly can reset or
        /// suppress it.
        /// </summary>
        internal bool enableAnimation=true;

        /// <summary>
        /// Initializes a new instance of the StackViewItem class
        /// </summary>
        public StackViewItem()
        {
            this.DefaultStyleKey = typeof(StackViewItem);
            scale = new System.Windows.Media.ScaleTransform();
            this.RenderTransform = scale;

            revealStory = System.Windows.Animation.CreateStoryboard(TimeSpan.FromSeconds(0.5));
            // Both targets start from 0 to 0, so nothing visible changes until ArrangeOverride
            // sets the real range.
            scaleY = System.Windows.Animation.CreateAnimation(revealStory, scale, "ScaleY", 0.0, 0.0);
            revealStory.Children.Add(scaleY);

            fadeAnim = System.Windows.Animation.CreateAnimation(revealStory, this, "Opacity", 0.0, 0.0);
            revealStory.Children.Add(fadeAnim);
            this.Resources.Add(revealStory);
        }

        /// <summary>
        /// Arranges the item and plays the reveal animation on the first arrange
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Size size = base.ArrangeOverride(finalSize);
            // The centre is recomputed on every arrange, so the vertical scale grows from the
            // middle at the current size.
            scale.CenterX = this.ActualWidth / 2;
            scale.CenterY = this.ActualHeight / 2;            
            if (enableAnimation)
            {
                scaleY.From = 0;
                scaleY.To = 1;
                fadeAnim.From = 0;
                fadeAnim.To = 1;
                revealStory.Begin();
                enableAnimation = false;
            }
            return size;
        }
    }
}
