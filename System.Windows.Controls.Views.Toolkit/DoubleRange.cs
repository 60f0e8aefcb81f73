/*
 * Holds a pair of double bounds and reports their span.
 */
using System;
using System.Linq;

namespace System.Windows {
  public class DoubleRange {

    double _Min;
    double _Max;

    public DoubleRange() {
      Minimum = Maximum = 0;
    }

    /// <summary>
    /// Bounds are put in order: (5, 2) gives Minimum 2, Maximum 5 and Range 3.
    /// </summary>
    public DoubleRange( double min, double max ) {
      Minimum = System.Math.Min( min, max );
      Maximum = System.Math.Max( max, min );
    }

    public static DoubleRange Empty {
      get {
        return new DoubleRange();
      }
    }

    /// <summary>
    /// The setters do not reorder, so Minimum can be set above Maximum, and Range then turns
    /// negative.
    /// </summary>
    public double Minimum {
      get {
        return _Min;
      }
      set {
        _Min = value;
      }
    }

    public double Maximum {
      get {
        return _Max;
      }
      set {
        _Max = value;
      }
    }

    public double Range {
      get {
        return Maximum - Minimum;
      }
    }

    /// <summary>
    /// Magnitude of the span whichever bound is larger: Minimum 5 with Maximum 2 gives Range -3 and
    /// AbsoluteRange 3.
    /// </summary>
    public double AbsoluteRange {
      get {
        return Math.Abs( Range );
      }
    }
  }
}
