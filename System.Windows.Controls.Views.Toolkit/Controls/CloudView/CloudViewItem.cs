/*
 * An item that can slide and fade into place and that moves itself to the front or back of its
 * parent CloudPanel's children by setting ZIndex. The owner calls SetAnimationOrigin to give the
 * starting offset and opacity, then StartAnimation to play the reveal storyboard. Z-order follows
 * selection, and hovering temporarily raises an item that is not selected.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public class CloudViewItem : ItemControl
    {
        /// <summary>
        /// Assigned by the owner; while it is null, BringToFront and SendToBack change nothing.
        /// </summary>
        private CloudPanel _ParentPanel;

        private Storyboard revealStory;
        private DoubleAnimation moveX;
        private DoubleAnimation moveY;
        private DoubleAnimation fadeAnim;
        private TranslateTransform translate;

        public CloudViewItem()
        {
            DefaultStyleKey = typeof(CloudViewItem);
            HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            MinWidth = MinHeight = 96;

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

        internal CloudPanel ParentPanel
        {
            get { return _ParentPanel; }

            set { _ParentPanel = value; }
        }

        /// <summary>
        /// Overwrites From and To on all three animations: with (-40, 20, 0.5) the item starts 40
        /// left and 20 down at half opacity and ends at its laid-out position, fully opaque.
        /// </summary>
        internal void SetAnimationOrigin(double x, double y, double opacity)
        {
            moveX.From = x;
            moveX.To = 0.0;

            moveY.From = y;
            moveY.To = 0.0;

            fadeAnim.From = opacity;
            fadeAnim.To = 1.0;
        }

        internal void StartAnimation()
        {
            revealStory.Begin();
        }

        protected override void OnIsSelectedChanged(bool selected)
        {
            if (selected)
            {
                BringToFront();
            }
            else
            {
                SendToBack();
            }
        }

        /// <summary>
        /// Uses the highest index among the parent's children, e.g. 4 when the parent holds 5
        /// children; the previous ZIndex is kept in _ZIndexCached.
        /// </summary>
        public override void BringToFront()
        {
            if (ParentPanel != null)
            {
                _ZIndexCached = ZIndex;
                ZIndex = ParentPanel.Children.Count - 1;
            }
        }

        public override void SendToBack()
        {
            if (ParentPanel != null)
            {
                _ZIndexCached = ZIndex;
                ZIndex = 0;
            }
        }

        /// <summary>
        /// Selected items are skipped here and in OnMouseLeave, so hovering never changes their
        /// z-order.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            if (!IsSelected)
            {
                BringToFront();
            }

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (!IsSelected)
            {
                SendToBack();
            }

            base.OnMouseLeave(e);
        }
    }
}
