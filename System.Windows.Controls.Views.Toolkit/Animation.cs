/*
 * Builds Silverlight storyboards, single-value and key-frame double animations, and single key
 * frames through static factory methods. A caller typically creates a storyboard first. It then
 * creates animations from that storyboard, so they inherit its duration and target a property of
 * an object, and fills key-frame animations with frames from the three key-frame builders. The
 * factory methods never add an animation to the storyboard; the caller adds each one to its
 * Children.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public class Animation
    {
        #region Animation helpers: Create storyboards and keyframes easily

        /// <summary>
        /// Counter shared by every CreateStoryboard call in the process. It starts at 1 and rises
        /// by one per storyboard, so names run Storyboard1, Storyboard2 and so on.
        /// </summary>
        static int _StoryboardId = 1;

        /// <summary>
        /// A RepeatBehavior count of 1 means the storyboard plays a single pass, with no
        /// auto-reverse.
        /// </summary>
        public static Storyboard CreateStoryboard(TimeSpan duration)
        { return CreateStoryboard(duration, new RepeatBehavior(1), false); }

        public static Storyboard CreateStoryboard(TimeSpan duration, double repeatCount)
        { return CreateStoryboard(duration, new RepeatBehavior(repeatCount), false); }

        public static Storyboard CreateStoryboard(TimeSpan duration, RepeatBehavior repeat)
        { return CreateStoryboard(duration, repeat, false); }

        /// <summary>
        /// Every other overload ends here. The post-increment hands out the current counter value,
        /// so the first storyboard is named Storyboard1 and no two storyboards share a name.
        /// </summary>
        public static Storyboard CreateStoryboard(TimeSpan duration, RepeatBehavior repeat, bool autoReverse)
        {
            Storyboard storyboard = new Storyboard();
            storyboard.Duration = new Duration(duration);
            storyboard.RepeatBehavior = repeat;
            storyboard.AutoReverse = autoReverse;
            storyboard.SetValue(FrameworkElement.NameProperty, string.Format("Storyboard{0}",_StoryboardId ++));
            
            return storyboard;
        }

        /// <summary>
        /// The property name is wrapped in a PropertyPath, and the target is bound by reference
        /// rather than looked up by name.
        /// </summary>
        public static void SetTarget(Timeline timeline, DependencyObject target, string propertyName)
        {
            Storyboard.SetTarget(timeline, target);
            Storyboard.SetTargetProperty(timeline, new PropertyPath(propertyName));
        }

        /// <summary>
        /// Targets by element name instead of by reference, so the name is resolved later rather
        /// than bound at this call.
        /// </summary>
        public static void SetTargetName(Timeline timeline, string targetName, string propertyName)
        {
            Storyboard.SetTargetName(timeline, targetName);
            Storyboard.SetTargetProperty(timeline, new PropertyPath(propertyName));
        }

        /// <summary>
        /// The animation copies the storyboard's duration and starts with no key frames. Frames
        /// built by the Create*KeyFrame methods must be added to its KeyFrames by the caller.
        /// </summary>
        public static DoubleAnimationUsingKeyFrames CreateKeyFrameAnimation(Storyboard storyboard, DependencyObject target, string propertyName)
        {
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            animation.Duration = storyboard.Duration;
            Animation.SetTarget(animation, target, propertyName);

            return animation;
        }

        /// <summary>
        /// Animates from one fixed value to another over the storyboard's duration, without key
        /// frames.
        /// </summary>
        public static DoubleAnimation CreateAnimation(Storyboard storyboard, DependencyObject target, string propertyName, double from, double to)
        {
            DoubleAnimation animation = new DoubleAnimation();
            animation.Duration = storyboard.Duration;
            animation.From = from;
            animation.To = to;
            Animation.SetTarget(animation, target, propertyName);

            return animation;
        }

        /// <summary>
        /// seconds is the key time from the start of the animation. The two control points shape
        /// the curve from the previous frame's value to this value, within the unit square from 0,0
        /// to 1,1.
        /// </summary>
        public static SplineDoubleKeyFrame CreateSplineKeyFrame(
            double  seconds,
            double  value,
            Point   control1,
            Point   control2)
        {
            SplineDoubleKeyFrame newKeyframe = new SplineDoubleKeyFrame();
            newKeyframe.KeySpline = new KeySpline();
            newKeyframe.KeySpline.ControlPoint1 = control1;
            newKeyframe.KeySpline.ControlPoint2 = control2;
            newKeyframe.KeyTime = KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(seconds));
            newKeyframe.Value = value;

            return newKeyframe;
        }

        /// <summary>
        /// Holds the previous value, then jumps to value exactly at the key time, with no
        /// interpolation.
        /// </summary>
        public static DiscreteDoubleKeyFrame CreateDiscreteKeyFrame(
            double seconds,
            double value)
        {
            DiscreteDoubleKeyFrame newKeyframe = new DiscreteDoubleKeyFrame();
            newKeyframe.KeyTime = KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(seconds));
            newKeyframe.Value = value;

            return newKeyframe;
        }

        /// <summary>
        /// Interpolates in a straight line from the previous frame's value and reaches value at the
        /// key time.
        /// </summary>
        public static LinearDoubleKeyFrame CreateLinearKeyFrame(
            double seconds,
            double value)
        {
            LinearDoubleKeyFrame newKeyframe = new LinearDoubleKeyFrame();
            newKeyframe.KeyTime = KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(seconds));
            newKeyframe.Value = value;

            return newKeyframe;
        }
        #endregion
    }
}
