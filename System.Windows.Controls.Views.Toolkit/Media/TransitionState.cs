/*
 * Holds the eight values AnimatedPanel animates between: translation, scale, rotation, skew and
 * opacity. Each As* factory sets the components it names and gives the rest their identity values:
 * zero offset, angle and skew, and scale 1.
 */
using System.Windows;

namespace System.Windows.Media
{
    public class TransitionState
    {
        /// <summary>
        /// Leaves every component at 0, including ScaleX, ScaleY and Opacity, so an unset instance
        /// means zero size and full transparency.
        /// </summary>
        public TransitionState()
            : base()
        {
        }

        public TransitionState(double x, double y, double scaleX, double scaleY, double angle, double skewX, double skewY, double opacity)
        {
            X = x; Y = y; ScaleX = scaleX; ScaleY = scaleY; Angle = angle;
            SkewX = skewX; SkewY = skewY; Opacity = opacity;
        }

        public double SkewX { get; set; }
        public double SkewY { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        public double Angle { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Opacity { get; set; }

        public static TransitionState AsRotation(double angle, double opacity)
        {
            return new TransitionState(0.0, 0.0, 1.0, 1.0, angle, 0.0, 0.0, opacity);
        }

        public static TransitionState AsScale(double scaleX, double scaleY, double opacity)
        {
            return new TransitionState(0.0, 0.0, scaleX, scaleY, 0.0, 0.0, 0.0, opacity);
        }

        public static TransitionState AsTranslate(double x, double y, double opacity)
        {
            return new TransitionState(x, y, 1.0, 1.0, 0.0, 0.0, 0.0, opacity);
        }

        public static TransitionState AsSkew(double skewX, double skewY, double opacity)
        {
            return new TransitionState(0.0, 0.0, 1.0, 1.0, 0.0, skewX, skewY, opacity);
        }

        /// <summary>
        /// Same as AsScale(1, 1, opacity); only transparency differs from the identity.
        /// </summary>
        public static TransitionState AsOpacity(double opacity)
        {
            return new TransitionState(0.0, 0.0, 1.0, 1.0, 0.0, 0.0, 0.0, opacity);
        }
    }
}
