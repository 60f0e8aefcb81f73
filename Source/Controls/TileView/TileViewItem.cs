namespace System.Windows.Controls
{
    /// <summary>
    /// Represents a tile view item that arranges within a tile
    /// view at tile width/height.
    /// </summary>
    public class TileViewItem : ItemControl
    {
        // Contains storyboard for the reveal animation
        private Media.Animation.Storyboard revealStory;

        // Contains animations for the reveal animation
        private Media.Animation.DoubleAnimation moveX, moveY, fadeAnim;

        // Contains the translation transform for the animation
        Media.TranslateTransform translate;

        /// <summary>
        /// Instantiates a new instance of the TileViewItem class.
        /// </summary>
        public TileViewItem()
        {
            DefaultStyleKey = typeof(TileViewItem);

            // Center content horizontally
            HorizontalContentAlignment = HorizontalAlignment.Center;

            // Create transform
            translate = new Media.TranslateTransform();
            // A render transform shifts the drawn item without changing its layout slot.
            RenderTransform = translate;

            // Create reveal animations
            revealStory = Animation.CreateStoryboard(TimeSpan.FromSeconds(0.25));
            // All three animations share one 0.25 s storyboard, so movement and fade run together.
            moveX = Animation.CreateAnimation(revealStory, translate, "X", 0, 0);
            revealStory.Children.Add(moveX);
            moveY = Animation.CreateAnimation(revealStory, translate, "Y", 0, 0);
            revealStory.Children.Add(moveY);
            fadeAnim = Animation.CreateAnimation(revealStory, this, "Opacity", 0, 0);
            revealStory.Children.Add(fadeAnim);
            Resources.Add(revealStory);
        }

        /// <summary>
        /// Sets the location of where the animation should start.
        /// </summary>
        internal void SetAnimationOrigin(double x, double y, double opacity)
        {
            // The item slides from the (x, y) offset back to its laid-out position and fades from
            // opacity to fully opaque. For example, (-40, 0, 0) slides in from 40 pixels left
            // while fading in.
            moveX.From = x;
            moveX.To = 0;
            moveY.From = y;
            moveY.To = 0;
            fadeAnim.From = opacity;
            fadeAnim.To = 1;
        }

        /// <summary>
        /// Starts the reveal animation on the element.
        /// </summary>
        internal void StartAnimation()
        {
            // Call SetAnimationOrigin first; each Begin replays with the values last set there.
            revealStory.Begin();
        }
    }
}
