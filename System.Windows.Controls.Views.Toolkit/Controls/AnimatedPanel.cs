/*
 * Animates a panel between two TransitionState snapshots, one hidden and one visible, using a
 * single storyboard. Its eight animations target the panel's opacity and the translate, scale,
 * rotate and skew transforms it installs as its RenderTransform. Obscure and Reveal each re-center
 * those transforms on the current size, write one state into the animations' From values and the
 * other into their To values, record the direction in obscuring, and start the storyboard. On
 * completion OnAnimated reads that flag and requests a new arrange pass only after a Reveal.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace System.Windows.Controls
{
    public class AnimatedPanel : Panel
    {
        #region HiddenState
        /// <summary>
        /// Set to AsScale(0, 0, 0) by the constructor, so by default an obscured panel shrinks to
        /// nothing while becoming transparent.
        /// </summary>
        public static readonly DependencyProperty HiddenStateProperty = RegisterDependencyProperty(
            typeof(AnimatedPanel),
            "HiddenState",
            typeof(TransitionState));
        #endregion

        #region VisibleState
        public static readonly DependencyProperty VisibleStateProperty = RegisterDependencyProperty(
            typeof(AnimatedPanel),
            "VisibleState",
            typeof(TransitionState));
        #endregion

        /// <summary>
        /// Built once in the constructor; the animations are bound to these exact instances, so
        /// they only affect rendering while transGroup remains the RenderTransform.
        /// </summary>
        TransformGroup transGroup;
        TranslateTransform translate;
        ScaleTransform scale;
        RotateTransform rotate;
        SkewTransform skew;

        /// <summary>
        /// One storyboard shared by Obscure and Reveal; beginning it again restarts all eight
        /// animations with whatever From and To values ApplyTransitions wrote last.
        /// </summary>
        Storyboard story;
        DoubleAnimation fadeAnim;
        DoubleAnimation XAnim;
        DoubleAnimation YAnim;
        DoubleAnimation scaleXAnim;
        DoubleAnimation scaleYAnim;
        DoubleAnimation skewXAnim;
        DoubleAnimation skewYAnim;
        DoubleAnimation rotateAnim;

        #region constructor

        public AnimatedPanel()
        {
            transGroup = new TransformGroup();

            translate = new TranslateTransform();
            // TransformGroup applies its children in the order added, so translation comes first,
            // then scale, rotation and skew.
            transGroup.Children.Add(translate);

            scale = new ScaleTransform();
            transGroup.Children.Add(scale);

            rotate = new RotateTransform();
            transGroup.Children.Add(rotate);

            skew = new SkewTransform();
            transGroup.Children.Add(skew);

            RenderTransform = transGroup;

            story = Animation.CreateStoryboard(TimeSpan.FromSeconds(0.5));

            fadeAnim = Animation.CreateAnimation(story, this, "Opacity", 1.0, 1.0);
            story.Children.Add(fadeAnim);

            XAnim = Animation.CreateAnimation(story, translate, "X", 0.0, 0.0);
            story.Children.Add(XAnim);

            YAnim = Animation.CreateAnimation(story, translate, "Y", 0.0, 0.0);
            story.Children.Add(YAnim);

            scaleXAnim = Animation.CreateAnimation(story, scale, "ScaleX", 1.0, 1.0);
            story.Children.Add(scaleXAnim);

            scaleYAnim = Animation.CreateAnimation(story, scale, "ScaleY", 1.0, 1.0);
            story.Children.Add(scaleYAnim);

            skewXAnim = Animation.CreateAnimation(story, skew, "AngleX", 0.0, 0.0);
            story.Children.Add(skewXAnim);

            skewYAnim = Animation.CreateAnimation(story, skew, "AngleY", 0.0, 0.0);
            story.Children.Add(skewYAnim);

            rotateAnim = Animation.CreateAnimation(story, rotate, "Angle", 0.0, 0.0);
            story.Children.Add(rotateAnim);

            // Fires after both directions; OnAnimated tells them apart only through the obscuring
            // flag.
            story.Completed += OnAnimated;

            // The one-argument Add is ResourceDictionaryExtensions.Add, which gives the storyboard
            // a generated Name if it has none and uses that name as its key.
            Resources.Add(story);

            HiddenState = TransitionState.AsScale(0.0, 0.0, 0.0);
            VisibleState = TransitionState.AsScale(1.0, 1.0, 1.0);
        }

        #endregion

        /// <summary>
        /// After a Reveal it invalidates arrange so the panel lays out again; after an Obscure it
        /// leaves layout alone.
        /// </summary>
        private void OnAnimated(object sender, EventArgs e)
        {
            if (!obscuring)
            {
                InvalidateArrange();
            }
        }

        /// <summary>
        /// Registers a dependency property in the system.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <param name="propertyType">The type of the property.</param>
        /// <param name="controlType">The control that owns the property.</param>
        /// <returns>Newly registered dependency property.</returns>
        protected static DependencyProperty RegisterDependencyProperty(Type controlType, string name, Type propertyType)
        {
            // Every property registered here gets the same static change callback, which forwards
            // the change to OnDependencyPropertyChanged on AnimatedPanel instances and ignores
            // other objects.
            return DependencyProperty.Register(
                name,
                propertyType,
                controlType,
                new PropertyMetadata(new PropertyChangedCallback(OnHandleDependencyPropertyChanged)));
        }

        /// <summary>
        /// Handles notification that a dependency property changed.
        /// </summary>
        /// <param name="obj">The sender of the event.</param>
        /// <param name="e">The DependencyPropertyChanged event.</param>
        protected static void OnHandleDependencyPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is AnimatedPanel)
            {
                ((AnimatedPanel)obj).OnDependencyPropertyChanged(e);
            }
        }

        /// <summary>
        /// Event notification for control development.
        /// </summary>
        /// <param name="e">The DependencyProperty changed event.</param>
        protected virtual void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == HiddenStateProperty)
            {
                HiddenState = (TransitionState)e.NewValue;
            }
            else if (e.Property == VisibleStateProperty)
            {
                VisibleState = (TransitionState)e.NewValue;
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the transition state to use when the element is hidden.
        /// </summary>
        public TransitionState HiddenState
        {
            get { return (TransitionState)GetValue(HiddenStateProperty); }

            set { SetValue(HiddenStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the transition state to use when the element is visible.
        /// </summary>
        public TransitionState VisibleState
        {
            get { return (TransitionState)GetValue(VisibleStateProperty); }

            set { SetValue(VisibleStateProperty, value); }
        }

        #endregion

        #region Animations

        /// <summary>
        /// Sets transform origins of each effect to the middle of the element
        /// </summary>
        protected virtual void SyncTransformOrigins()
        {
            // Only a TransformGroup's direct children are centered, or a single non-group
            // transform itself; a nested group or a TranslateTransform is left unchanged, because
            // CenterTransform matches only scale, rotate and skew.
            if (RenderTransform != null)
            {
                if (RenderTransform is TransformGroup)
                {
                    TransformGroup group = (TransformGroup)RenderTransform;

                    foreach (Transform transform in group.Children)
                    {
                        CenterTransform(transform);
                    }
                }
                else
                {
                    CenterTransform(RenderTransform);
                }

            }
        }

        /// <summary>
        /// Reads ActualWidth and ActualHeight at call time: for a 200 by 100 panel the center
        /// becomes (100, 50), and before the first layout both are 0, which puts the origin at the
        /// top-left corner.
        /// </summary>
        private void CenterTransform(Transform transform)
        {
            if (transform is ScaleTransform)
            {
                ((ScaleTransform)transform).CenterX = ActualWidth / 2.0;
                ((ScaleTransform)transform).CenterY = ActualHeight / 2.0;
            }
            else if (transform is RotateTransform)
            {
                ((RotateTransform)transform).CenterX = ActualWidth / 2.0;
                ((RotateTransform)transform).CenterY = ActualHeight / 2.0;
            }
            else if (transform is SkewTransform)
            {
                ((SkewTransform)transform).CenterX = ActualWidth / 2.0;
                ((SkewTransform)transform).CenterY = ActualHeight / 2.0;
            }
        }

        /// <summary>
        /// Copies each of the eight components of from into From and of to into To; both states
        /// must be non-null, or reading the first component throws NullReferenceException.
        /// </summary>
        private void ApplyTransitions(TransitionState from, TransitionState to)
        {
            fadeAnim.From = from.Opacity;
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
        /// Written by Obscure and Reveal just before the storyboard starts and read by OnAnimated
        /// on completion, so if both are called before it finishes, the later call decides.
        /// </summary>
        bool obscuring;

        /// <summary>
        /// Always starts from VisibleState's values, so calling this on a panel that is already
        /// hidden first snaps it back to the visible values and then animates it out again.
        /// </summary>
        public void Obscure()
        {
            SyncTransformOrigins();
            obscuring = true;
            ApplyTransitions(this.VisibleState, this.HiddenState);
            story.Begin();
        }

        public void Reveal()
        {
            SyncTransformOrigins();
            obscuring = false;
            ApplyTransitions(this.HiddenState, this.VisibleState);
            story.Begin();
        }

        #endregion
    }
}
