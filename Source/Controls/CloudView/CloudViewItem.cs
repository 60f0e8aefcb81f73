using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Windows.Input;

namespace System.Windows.Controls
{
    ///<summary>
    /// This control represents a single item inside a CloudView.
    ///</summary>
    public class CloudViewItem : ItemControl
    {
        #region fields
        
        /// <summary>
        /// The parent cloud panel
        /// </summary>
        private CloudPanel _ParentPanel;
        /// <summary>
        /// This storyboard is used to reveal the cloud item as it is added to the panel.
        /// </summary>
        private Storyboard revealStory;
        /// <summary>
        /// These animations are built once with zero endpoints; SetAnimationOrigin must set real
        /// values before StartAnimation is called.
        /// </summary>
        private DoubleAnimation moveX, moveY, fadeAnim;
        private TranslateTransform translate;

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CloudViewItem()
            : base()
        {
            // setup this control's template maker
            DefaultStyleKey = typeof(CloudViewItem);
            HorizontalContentAlignment = HorizontalAlignment.Center;
            MinWidth = MinHeight = 96;

            // setup the reveal storyboard
            translate = new TranslateTransform();
            // Offsets are applied as a render transform, so the reveal slides the item visually
            // without changing its layout slot.
            RenderTransform = translate;
            revealStory = Animation.CreateStoryboard(TimeSpan.FromSeconds(0.25));
            moveX = Animation.CreateAnimation(revealStory, translate, "X", 0, 0);
            revealStory.Children.Add(moveX);
            moveY = Animation.CreateAnimation(revealStory, translate, "Y", 0, 0);
            revealStory.Children.Add(moveY);
            fadeAnim = Animation.CreateAnimation(revealStory, this, "Opacity", 0, 0);
            revealStory.Children.Add(fadeAnim);
            // The single-argument Add gives the storyboard a generated name to use as its resource
            // key.
            Resources.Add(revealStory);
        }
        /// <summary>
        /// Provides access to the parent cloud panel when this item is added, or removed from the
        /// cloud view.
        /// </summary>
        internal CloudPanel ParentPanel
        {
            get { return _ParentPanel; }
            set { _ParentPanel = value; }
        }

        /// <summary>
        /// Helper method to setup the reveal storyboard and animations for the reveal animation.
        /// </summary>
        /// <param name="x">The x position to move from.</param>
        /// <param name="y">The y position to move from.</param>
        internal void SetAnimationOrigin(double x, double y, double opacity)
        {
            // The reveal always ends at offset 0 and full opacity. For example, an origin of (-50,
            // 20, 0) slides the item 50 right and 20 up into place while fading it in from
            // invisible, over 0.25 s.
            moveX.From = x;
            moveX.To = 0;
            moveY.From = y;
            moveY.To = 0;
            fadeAnim.From = opacity;
            fadeAnim.To = 1;
        }

        /// <summary>
        /// Helper method to tell this item to begin its animation.
        /// </summary>
        internal void StartAnimation()
        {
            revealStory.Begin();
        }

        /// <summary>
        /// A selected item stays on top. Deselecting sends it to the bottom rather than restoring
        /// its earlier z-index.
        /// </summary>
        protected override void OnIsSelectedChanged(bool selected)
        {
            if (selected)
                BringToFront();
            else
                SendToBack();
        }

        public override void BringToFront()
        {
            if (ParentPanel != null)
            {
                _ZIndexCached = ZIndex;
                // Count - 1 is the highest index among the panel's children. Without a parent
                // panel the z-index is left untouched.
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

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Hovering raises an unselected item only while the pointer is over it. Selected items
            // keep their z-order on enter and leave.
            if (!IsSelected)
                BringToFront();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (!IsSelected)
                SendToBack();
            base.OnMouseLeave(e);
        }
    }


    /// <summary>
    /// Strongly typed cloud view items collections.
    /// </summary>
    public class CloudViewItems : List<CloudViewItem>
    {
        public CloudViewItems()
            : base()
        { }
    }
}
