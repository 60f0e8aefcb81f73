using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    /// <summary>
    /// A panel that animates between VisibleState and HiddenState. One shared storyboard drives
    /// opacity, translation, scale, rotation and skew. The Obscure and Reveal methods only choose
    /// which way it runs.
    /// </summary>
    public class AnimatedPanel : Panel
    {
        #region fields

        /// <summary>
        /// These fields contain the animation information that translates and transforms this panel when either
        /// showing or hiding it.
        /// </summary>
        private TransformGroup transGroup;
        private TranslateTransform translate;
        private ScaleTransform scale;
        private RotateTransform rotate;
        private SkewTransform skew;
        private Storyboard story;
        private DoubleAnimation fadeAnim, XAnim, YAnim, scaleXAnim, scaleYAnim, skewXAnim, skewYAnim, rotateAnim;

        private bool obscuring = false;
        #endregion

        #region dependency properties

        /// <summary>
        /// The HiddenState defines how this panel should be arranged when in the hidden state.
        /// </summary>
        public static readonly DependencyProperty HiddenStateProperty =
            RegisterDependencyProperty(typeof(AnimatedPanel), "HiddenState", typeof(TransitionState));

        /// <summary>
        /// The visible state indicates how to arrange this panel when in the visible state.
        /// </summary>
        public static readonly DependencyProperty VisibleStateProperty =
            RegisterDependencyProperty(typeof(AnimatedPanel), "VisibleState", typeof(TransitionState));

        #endregion

        /// <summary>
        /// Constructs a new AnimatedPanel instance.
        /// </summary>
        public AnimatedPanel()
            : base()
        {
            // initialize the transform that animates this panel
            transGroup = new TransformGroup();
            // Children of a TransformGroup apply in the order they are added: translate, then
            // scale, rotate, skew. Reordering these changes the combined result.
            translate = new TranslateTransform();
            transGroup.Children.Add(translate);
            scale = new ScaleTransform();
            transGroup.Children.Add(scale);
            rotate = new RotateTransform();
            transGroup.Children.Add(rotate);
            skew = new SkewTransform();
            transGroup.Children.Add(skew);
            RenderTransform = transGroup;

            // setup the initial story
            story = Animation.CreateStoryboard(TimeSpan.FromSeconds(0.5));
            // The from and to values here are placeholders. ApplyTransitions overwrites every one
            // of them before each Begin.
            fadeAnim = Animation.CreateAnimation(story, this, "Opacity", 1, 1);
            story.Children.Add(fadeAnim);
            XAnim = Animation.CreateAnimation(story, translate, "X", 0, 0);
            story.Children.Add(XAnim);
            YAnim = Animation.CreateAnimation(story, translate, "Y", 0, 0);
            story.Children.Add(YAnim);
            scaleXAnim = Animation.CreateAnimation(story, scale, "ScaleX", 1, 1);
            story.Children.Add(scaleXAnim);
            scaleYAnim = Animation.CreateAnimation(story, scale, "ScaleY", 1, 1);
            story.Children.Add(scaleYAnim);
            skewXAnim = Animation.CreateAnimation(story, skew, "AngleX", 0, 0);
            story.Children.Add(skewXAnim);
            skewYAnim = Animation.CreateAnimation(story, skew, "AngleY", 0, 0);
            story.Children.Add(skewYAnim);
            rotateAnim = Animation.CreateAnimation(story, rotate, "Angle", 0, 0);
            story.Children.Add(rotateAnim);
            ((Timeline)story).Completed += new EventHandler(OnAnimated);
            Resources.Add(story);
    
            // set up some basic states
            HiddenState = TransitionState.AsScale(0, 0, 0);
            // These are the defaults until a caller or XAML assigns other states. ApplyTransitions
            // reads both, so both must be non-null before Obscure or Reveal runs.
            VisibleState = TransitionState.AsScale(1, 1, 1);
        }
        private void OnAnimated(object sender, EventArgs e)
        {
            // After a hide, no rearrange is requested. Only a finished reveal triggers a fresh
            // arrange.
            if (!obscuring)
            {
                // only invalidate things once the reveal animation has finished
                InvalidateArrange();
            }
        }
        /// <summary>
        /// This helper method is used to register a dependnecy property that will set off recalculations of the
        /// layout as well as notify listeners of the property change.
        /// </summary>
        /// <param name="controlType">The control type to register the dependency property for.</param>
        /// <param name="name">The name of the dependency property being registered.</param>
        /// <param name="propertyType">The type of the value which this property controls.</param>
        /// <returns>The registered dependency property instance.</returns>
        protected static DependencyProperty RegisterDependencyProperty(Type controlType, string name, Type propertyType)
        {
            // No default value is given, so each such property reads null until it is set.
            return DependencyProperty.Register(name, propertyType, controlType,
                new PropertyMetadata(OnHandleDependencyPropertyChanged));
        }

        /// <summary>
        /// This static helper method handles propagating when one of these properties is set to this control.
        /// </summary>
        /// <param name="obj">The object who's property was set to undergo changing.</param>
        /// <param name="e">The event arguments containing details about the property change.</param>
        protected static void OnHandleDependencyPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is AnimatedPanel)
                ((AnimatedPanel)obj).OnDependencyPropertyChanged(e);
        }

        /// <summary>
        /// This method is called when a dependency property on this object is changed.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // This writes the new value back through the CLR setter. The value already equals the
            // stored one, so no further change is raised and there is no loop.
            if (e.Property == HiddenStateProperty)
                HiddenState = (TransitionState)e.NewValue;
            else if (e.Property == VisibleStateProperty)
                VisibleState = (TransitionState)e.NewValue;
        }
 
        /// <summary>
        /// The specified state for a hidden object.
        /// </summary>
        public TransitionState HiddenState
        {
            get { return (TransitionState)GetValue(HiddenStateProperty); }
            set { SetValue(HiddenStateProperty, value); }
        }

        /// <summary>
        /// The specified state for a visible object.
        /// </summary>
        public TransitionState VisibleState
        {
            get { return (TransitionState)GetValue(VisibleStateProperty); }
            set { SetValue(VisibleStateProperty, value); }
        }

        /// <summary>
        /// This helper method is used to re-sync the transform origins when the panel size changes.
        /// </summary>
        protected virtual void SyncTransformOrigins()
        {
            // This must run just before each animation, because it reads ActualWidth and
            // ActualHeight at call time. A 200x100 panel pivots on (100, 50).
            if (null != RenderTransform)
            {
                if (RenderTransform is TransformGroup)
                {
                    TransformGroup gr = (TransformGroup)RenderTransform;
                    foreach (Transform t in gr.Children)
                    {
                        CenterTransform(t);
                    }
                }
                else
                {
                    CenterTransform(RenderTransform);
                }
            }
        }

        /// <summary>
        /// This helper method resets a transform so it's transform centre is the control
        /// centre.
        /// </summary>
        /// <param name="transform"></param>
        private void CenterTransform(Transform transform)
        {
            // TranslateTransform has no center, so it is left untouched.
            if (transform is ScaleTransform)
            {
                ((ScaleTransform)transform).CenterX = ActualWidth / 2;
                ((ScaleTransform)transform).CenterY = ActualHeight / 2;
            }
            else if (transform is RotateTransform)
            {
                ((RotateTransform)transform).CenterX = ActualWidth / 2;
                ((RotateTransform)transform).CenterY = ActualHeight / 2;
            }
            else if (transform is SkewTransform)
            {
                ((SkewTransform)transform).CenterX = ActualWidth / 2;
                ((SkewTransform)transform).CenterY = ActualHeight / 2;
            }
        }

        /// <summary>
        /// This helper method configures the current transitions to move from one state provided
        /// to another state provided.
        /// </summary>
        /// <param name="from">The current state to move from.</param>
        /// <param name="to">The desired state to move to.</param>
        private void ApplyTransitions(TransitionState from, TransitionState to)
        {
            // automatically plumb the from and to transition details
            fadeAnim.From = from.Opacity;
            // Setting From explicitly means that calling Obscure in the middle of a reveal
            // restarts from the full VisibleState. It does not continue from the current position.
            fadeAnim.To = to.Opacity;

            XAnim.From = from.X;
            XAnim.To = to.X;

            YAnim.From = from.Y;
            YAnim.To = to.Y;

            rotateAnim.From = from.Angle;
            rotateAnim.To = to.Angle;

            skewXAnim.From = from.SkewX;
            skewXAnim.To = to.SkewX;

            skewYAnim.From = from.SkewY;
            skewYAnim.To = to.SkewY;

            scaleXAnim.From = from.ScaleX;
            scaleXAnim.To = to.ScaleX;

            scaleYAnim.From = from.ScaleY;
            scaleYAnim.To = to.ScaleY;
        }

        /// <summary>
        /// Animates this panel into the hidden/obscured state.
        /// </summary>
        public void Obscure()
        {
            // ensure the transforms are centered.
            SyncTransformOrigins();

            // setup the hidden state path
            obscuring = true;
            // The flag has to be set before Begin, so that OnAnimated sees the right direction
            // when Completed fires.
            ApplyTransitions(VisibleState, HiddenState);

            // trigger the animated hide.
            story.Begin();
        }

        /// <summary>
        /// Animates this panel into the visible state.
        /// </summary>
        public void Reveal()
        {
            // ensure the transforms are centered.
            SyncTransformOrigins();

            // setup the visible state path
            obscuring = false;
            // Reveal and Obscure share one storyboard, so Begin here cancels any hide still in
            // progress.
            ApplyTransitions(HiddenState, VisibleState);

            // trigger the animated show.
            story.Begin();
        }
    }
}
