/*
 * Static helpers for building storyboards and double animations. Every CreateStoryboard overload
 * funnels into the four-argument version, which sets duration, repeat and auto-reverse and gives
 * the storyboard a unique name from a shared counter. CreateAnimation and CreateKeyFrameAnimation
 * copy the storyboard's duration and bind their target and property through SetTarget, but they do
 * not add the animation to the storyboard's children; the caller must do that. The key-frame
 * factories place a value at an offset given in seconds, for the caller to add to a key-frame
 * animation.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public class Animation
    {
        /// <summary>
        /// Shared by all storyboards created here and post-incremented on each creation, so the
        /// first gets the name Storyboard1, the next Storyboard2, and so on.
        /// </summary>
        static int _StoryboardId = 1;     // Ensures different cycling anis don't share same name

        public static Storyboard CreateStoryboard(TimeSpan duration)
        {
            // A RepeatBehavior of 1.0 means a single iteration with no auto-reverse.
            return CreateStoryboard(duration, new RepeatBehavior(1.0), false);
        }

        public static Storyboard CreateStoryboard(TimeSpan duration, double repeatCount)
        {
            return CreateStoryboard(duration, new RepeatBehavior(repeatCount), false);
        }

        public static Storyboard CreateStoryboard(TimeSpan duration, RepeatBehavior repeat)
        {
            return CreateStoryboard(duration, repeat, false);
        }
    
        public static Storyboard CreateStoryboard(TimeSpan duration, RepeatBehavior repeat, bool autoReverse)
        {
            // Create the storyboard to return
            Storyboard storyboard = new Storyboard();

            // Set the storyboard's duration
            storyboard.Duration = new Duration(duration);
            storyboard.RepeatBehavior = repeat;
            storyboard.AutoReverse = autoReverse;

            // The name is read before the counter increments, so a counter value of 3 yields
            // "Storyboard3" and leaves the counter at 4.
            storyboard.SetValue(FrameworkElement.NameProperty, string.Format("Storyboard{0}", _StoryboardId++));

            return storyboard;
        }

        /// <summary>
        /// Attaches the timeline to the specified target and dependency property
        /// </summary>
        /// <param name="timeline">Timeline to set the target and target property on</param>
        /// <param name="target">Object to set as the target of the timeline</param>
        /// <param name="propertyName">Name of the property to target</param>
        public static void SetTarget(Timeline timeline, DependencyObject target, string propertyName)
        {
            Storyboard.SetTarget(timeline, target);

            // The property string becomes a PropertyPath, which is resolved against the target
            // only when the storyboard begins, so a bad path is not reported here.
            Storyboard.SetTargetProperty(timeline, new PropertyPath(propertyName));
        }

        public static void SetTargetName(Timeline timeline, string targetName, string propertyName)
        {
            // The target is looked up by name rather than by reference, so the named element must
            // be findable when the storyboard begins.
            Storyboard.SetTargetName(timeline, targetName);
            Storyboard.SetTargetProperty(timeline, new PropertyPath(propertyName));
        }

        public static DoubleAnimationUsingKeyFrames CreateKeyFrameAnimation(Storyboard storyboard, DependencyObject target, string propertyName)
        {
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            // The animation takes the storyboard's duration, so one animation pass spans one
            // storyboard iteration; any key frames added later should fall within that span.
            animation.Duration = storyboard.Duration;
            SetTarget(animation, target, propertyName);

            return animation;
        }

        public static DoubleAnimation CreateAnimation(Storyboard storyboard, DependencyObject target, string propertyName, double from, double to)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.Duration = storyboard.Duration;
            animation.From = from;
            animation.To = to;
            SetTarget(animation, target, propertyName);

            return animation;
        }

        /// <summary>
        /// The spline's two control points shape the easing between the previous frame's value and
        /// this one; the key time is an offset from the animation's start, so seconds = 0.5 places
        /// the frame at 500 ms.
        /// </summary>
        public static SplineDoubleKeyFrame CreateSplineKeyFrame(double seconds, double value, Point control1, Point control2)
        {
            SplineDoubleKeyFrame keyframe = new SplineDoubleKeyFrame();

            keyframe.KeySpline = new KeySpline();
            keyframe.KeySpline.ControlPoint1 = control1;
            keyframe.KeySpline.ControlPoint2 = control2;

            keyframe.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(seconds));
            keyframe.Value = value;

            return keyframe;
        }

        public static DiscreteDoubleKeyFrame CreateDiscreteKeyFrame(double seconds, double value)
        {
            // A discrete frame jumps straight to its value at the key time, with no interpolation
            // from the previous frame.
            DiscreteDoubleKeyFrame keyframe = new DiscreteDoubleKeyFrame();

            keyframe.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(seconds));
            keyframe.Value = value;

            return keyframe;
        }

        public static LinearDoubleKeyFrame CreateLinearKeyFrame(double seconds, double value)
        {
            // A linear frame interpolates evenly from the previous frame's value to this one over
            // the interval that ends at the key time.
            LinearDoubleKeyFrame keyframe = new LinearDoubleKeyFrame();

            keyframe.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(seconds));
            keyframe.Value = value;

            return keyframe;
        }
    }
}
