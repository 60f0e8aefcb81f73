namespace System.Windows.Media {
  /// <summary>
  /// A class for describing transition states.
  /// </summary>
  public class TransitionState {
    /// <summary>
    /// Skew along x axis
    /// </summary>
    private double _SkewX = 0;

    /// <summary>
    /// Skew along Y axis
    /// </summary>
    private double _SkewY = 0;

    /// <summary>
    /// Scale along x axis.
    /// </summary>
    private double _ScaleX = 0;

    /// <summary>
    /// Scale along Y axis.
    /// </summary>
    private double _ScaleY = 0;

    /// <summary>
    /// RotateAngle
    /// </summary>
    private double _Angle = 0;

    /// <summary>
    /// Translate along X Axis
    /// </summary>
    private double _X = 0;

    /// <summary>
    /// Translate along Y Axis
    /// </summary>
    private double _Y = 0;

    /// <summary>
    /// Element's opacity
    /// </summary>
    private double _Opacity = 0;

    /// <summary>
    /// Creates a new <code>TransitionState</code>. This
    /// constructor may be used to instantiate any of the
    /// transition effects.
    /// </summary>
    /// <param name="x">
    /// Value translated along the x-axis to which a visual object 
    /// will transition.
    /// </param>
    /// <param name="y">
    /// Value translated along the y-axis to which a visual object 
    /// will transition.
    /// </param>
    /// <param name="scaleX">
    /// Scale along the x-axis to which a visual object 
    /// will transition.
    /// </param>
    /// <param name="scaleY">
    /// Scale along the y-axis to which a visual object 
    /// will transition.
    /// </param>
    /// <param name="angle">
    /// Angle of rotation to which a visual object 
    /// will transition.
    /// </param>
    /// <param name="skewX">
    /// Skew along the x-axis to which a visual object 
    /// will transition.
    /// </param>
    /// <param name="skewY">
    /// Skew along the y-axis to which a visual object 
    /// will transition.
    /// </param>
    /// <param name="opacity">
    /// Opacity to which a visual object will transition.
    /// </param>
    public TransitionState(double x, double y, double scaleX, double scaleY, double angle, double skewX, double skewY, double opacity) {
      // All eight arguments are stored as given, with no clamping of opacity, scale or angle. The
      // factories below pass positional arguments in the order x, y, scaleX, scaleY, angle, skewX,
      // skewY, opacity. Reordering these parameters would silently swap their values.
      X = x;
      Y = y;
      ScaleX = scaleX;
      ScaleY = scaleY;
      Angle = angle;
      SkewX = skewX;
      SkewY = skewY;
      Opacity = opacity;
    }

    /// <summary>
    /// Creates a new <code>TransitionState</code>
    /// </summary>
    public TransitionState() { }

    /// <summary>
    /// Skew along x axis
    /// </summary>
    public double SkewX {
      // The setters store values unchecked, so a state returned by any factory can still be
      // changed afterwards.
      get { return _SkewX; }
      set { _SkewX = value; }
    }

    /// <summary>
    /// Skew along Y axis
    /// </summary>
    public double SkewY {
      get { return _SkewY; }
      set { _SkewY = value; }
    }
    /// <summary>
    /// Scale along x axis.
    /// </summary>
    public double ScaleX {
      get { return _ScaleX; }
      set { _ScaleX = value; }
    }

    /// <summary>
    /// Scale along Y axis.
    /// </summary>
    public double ScaleY {
      get { return _ScaleY; }
      set { _ScaleY = value; }
    }

    /// <summary>
    /// RotateAngle
    /// </summary>
    public double Angle {
      get { return _Angle; }
      set { _Angle = value; }
    }

    /// <summary>
    /// Translate along X Axis
    /// </summary>
    public double X {
      get { return _X; }
      set { _X = value; }
    }

    /// <summary>
    /// Translate along Y Axis
    /// </summary>
    public double Y {
      get { return _Y; }
      set { _Y = value; }
    }

    /// <summary>
    /// Element's opacity
    /// </summary>
    public double Opacity {
      get { return _Opacity; }
      set { _Opacity = value; }
    }

    /// <summary>
    /// Creates a new <code>TransitionState</code>
    /// for a rotation transition.
    /// </summary>
    /// <param name="angle">
    /// Angle of rotation to which a visual object 
    /// will transition at the end of the effect.
    /// </param>
    /// <param name="opacity">
    /// Opacity to which a visual object will transition
    /// at the end of the effect.
    /// </param>
    /// <returns>a rotation state</returns>
    public static TransitionState AsRotation(double angle, double opacity) {
      // Translation and skew stay 0 and both scales stay 1, so only the angle and opacity differ
      // from the neutral state. The parameterless constructor differs here: it leaves every value
      // at 0, scales included.
      return new TransitionState(0, 0, 1, 1, angle, 0, 0, opacity);
    }

    /// <summary>
    /// Creates a new <code>TransitionState</code>
    /// for a scale transition.
    /// </summary>
    /// <param name="scaleX">
    /// Scale along the x-axis to which a visual object 
    /// will transition at the end of the effect.
    /// </param>
    /// <param name="scaleY">
    /// Scale along the y-axis to which a visual object 
    /// will transition at the end of the effect.
    /// </param>
    /// <param name="opacity">
    /// Opacity to which a visual object will transition
    /// at the end of the effect.
    /// </param>
    /// <returns>a scale state</returns>
    public static TransitionState AsScale(double scaleX, double scaleY, double opacity) {
      // Scale is the only geometry passed through. Rotation, skew and translation are all 0. A
      // scale of 0 given here is kept as is.
      return new TransitionState(0, 0, scaleX, scaleY, 0, 0, 0, opacity);
    }

    /// <summary>
    /// Creates a new <code>TransitionState</code>
    /// for a translate transition.
    /// </summary>
    /// <param name="x">
    /// Value translated along the x-axis to which a visual object 
    /// will transition at the end of the effect.
    /// </param>
    /// <param name="y">
    /// Value translated along the y-axis to which a visual object 
    /// will transition at the end of the effect.
    /// </param>
    /// <param name="opacity">
    /// Opacity to which a visual object will transition
    /// at the end of the effect.
    /// </param>
    /// <returns>a translate state</returns>
    public static TransitionState AsTranslate(double x, double y, double opacity) {
      // Scale 1 and zero angle and skew leave only the offsets and opacity. x and y have no
      // bounds.
      return new TransitionState(x, y, 1, 1, 0, 0, 0, opacity);
    }

    /// <summary>
    /// Creates a new <code>TransitionState</code>
    /// for a skew transition.
    /// </summary>
    /// <param name="skewX">
    /// Skew along the x-axis to which a visual object 
    /// will transition at the end of the effect.
    /// </param>
    /// <param name="skewY">
    /// Skew along the y-axis to which a visual object 
    /// will transition at the end of the effect.
    /// </param>
    /// <param name="opacity">
    /// Opacity to which a visual object will transition
    /// at the end of the effect.
    /// </param>
    /// <returns>a skew state</returns>
    public static TransitionState AsSkew(double skewX, double skewY, double opacity) {
      // Translation and angle are 0 and scale is 1, so only the two skew values and opacity vary.
      return new TransitionState(0, 0, 1, 1, 0, skewX, skewY, opacity);
    }

    /// <summary>
    /// Returns a transition state for the given opacity
    /// </summary>
    /// <param name="opacity">The final element&apos;s opacity</param>
    /// <returns>an opacity state</returns>
    public static TransitionState AsOpacity(double opacity) {
      // This yields translation, angle and skew 0 with scale 1, the same values as AsTranslate(0,
      // 0, opacity). It is not the parameterless constructor, whose scales are 0.
      return new TransitionState(0, 0, 1, 1, 0, 0, 0, opacity);
    }

  }
}
