/*
 * Holds a mutable minimum and maximum of doubles and derives their signed and absolute difference.
 */
namespace System.Windows {
  /// <summary>
  /// Represents a range of double values
  /// </summary>
  public class DoubleRange {
    #region Fields (2) 

    private double _Min;
    private double _Max;

    #endregion Fields 

    #region Constructors (2) 

    public DoubleRange() {
      Minimum = Maximum = 0.0;
    }

    public DoubleRange(double min, double max) {
      // The arguments are ordered here: (5, 2) gives Minimum 2, Maximum 5 and Range 3.
      Minimum = Math.Min(min, max);
      Maximum = Math.Max(max, min);
    }

    #endregion Constructors 

    #region Properties (5) 

    /// <summary>
    /// Returns a fresh zero range on each call, so changing one does not affect another.
    /// </summary>
    public static DoubleRange Empty {
      get {
        return new DoubleRange();
      }
    }

    public double Minimum {
      get { return _Min; }
      set { _Min = value; }
    }

    public double Maximum {
      get { return _Max; }
      set { _Max = value; }
    }

    public double Range {
      get {
        return Maximum - Minimum;
      }
    }
    /// <summary>
    /// The setters do not reorder, so Minimum 5 with Maximum 2 gives Range -3 but AbsoluteRange 3.
    /// </summary>
    public double AbsoluteRange {
      get {
        return Math.Abs(Range);
      }
    }

    #endregion Properties 

  }
}
