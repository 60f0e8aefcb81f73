/*
 * Serves as the item container of a band cloud view, with a 250 ms reveal storyboard that moves
 * the item's TranslateTransform from an offset back to 0,0 and fades its opacity up to 1.
 * SetAnimationOrigin sets the starting offset and opacity. StartAnimation, called in sequence by
 * the view, runs the storyboard.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace System.Windows.Controls
{
    public class BandCloudViewItem : ItemControl
    {
        #region Animation Fields

        private Storyboard revealStory;
        private DoubleAnimation moveX, moveY;
        private DoubleAnimation fadeAnim;
        private TranslateTransform translate;

        #endregion

        public BandCloudViewItem()
        {
            DefaultStyleKey = typeof(BandCloudViewItem);
            translate = new TranslateTransform();
            // The reveal moves this transform, not the layout position, so arrangement is
            // unaffected.
            RenderTransform = translate;

            const double duration = 250;

            revealStory = Animation.CreateStoryboard(TimeSpan.FromMilliseconds(duration));

            // The values given here are placeholders; SetAnimationOrigin supplies the real start
            // values.
            moveX = Animation.CreateAnimation(revealStory, translate, "X", 0, 0);
            revealStory.Children.Add(moveX);

            moveY = Animation.CreateAnimation(revealStory, translate, "Y", 0, 0);
            revealStory.Children.Add(moveY);

            fadeAnim = Animation.CreateAnimation(revealStory, this, "Opacity", 0, 0);
            revealStory.Children.Add(fadeAnim);

            Resources.Add(revealStory);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Call this before StartAnimation. Otherwise the storyboard runs with the values set in
        /// the constructor.
        /// </summary>
        internal void SetAnimationOrigin(double x, double y, double opacity)
        {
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

    /// <summary>
    /// A plain list of containers, used by the view to track them in order.
    /// </summary>
    public class BandCloudViewItems : List<BandCloudViewItem>
    {
        public BandCloudViewItems()
            :base()
        {
        }
    }
}
