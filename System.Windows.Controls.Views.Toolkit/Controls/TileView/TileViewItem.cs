/*
 * Plays a 0.25-second reveal for one tile: a TranslateTransform slides it from a start offset back
 * to its arranged position while its opacity rises to 1. The three animations are built once in
 * the constructor with ends of 0. SetAnimationOrigin must fill in the start and end values before
 * StartAnimation runs the storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    public class TileViewItem : ItemControl
    {
        // Animation...

        private Storyboard revealStory;
        private DoubleAnimation moveX;
        private DoubleAnimation moveY;
        private DoubleAnimation fadeAnim;
        private TranslateTransform translate;

        // Constructors...

        public TileViewItem()
        {
            DefaultStyleKey = typeof(TileViewItem);
            HorizontalContentAlignment = HorizontalAlignment.Center;

            translate = new TranslateTransform();
            RenderTransform = translate;

            revealStory = Animation.CreateStoryboard(TimeSpan.FromSeconds(0.25));
            moveX = Animation.CreateAnimation(revealStory, translate, "X", 0.0, 0.0);
            revealStory.Children.Add(moveX);
            moveY = Animation.CreateAnimation(revealStory, translate, "Y", 0.0, 0.0);
            revealStory.Children.Add(moveY);
            fadeAnim = Animation.CreateAnimation(revealStory, this, "Opacity", 0.0, 0.0);
            revealStory.Children.Add(fadeAnim);

            Resources.Add(revealStory);
        }

        internal void SetAnimationOrigin(double x, double y, double opacity)
        {
            // The From values are the offset and opacity the tile starts at; TilePanel passes the
            // vector from the slot to the panel centre, with opacity 0. The end is always the
            // arranged position at full opacity.
            moveX.From = x;
            moveX.To = 0;

            moveY.From = y;
            moveY.To = 0;

            fadeAnim.From = opacity;
            fadeAnim.To = 1;
        }

        internal void StartAnimation()
        {
            revealStory.Begin();
        }
    }
}
