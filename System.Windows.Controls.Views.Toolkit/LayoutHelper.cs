/*
 * Static helpers that place elements on a Canvas through the Left and Top attached properties and
 * size them through Width and Height, turning NaN into 0 and negative sizes into 0. GetBounds
 * reads the same values back, and AlignVisualBounds computes a position inside a rectangle before
 * setting the bounds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows {
  public class LayoutHelper {

    public static void SetVisualLocation( UIElement visual, double x, double y ) {
      visual.SetValue( Canvas.LeftProperty, double.IsNaN( x ) ? 0 : x );
      visual.SetValue( Canvas.TopProperty, double.IsNaN( y ) ? 0 : y );
    }

    public static void SetVisualBounds( UIElement visual, Rect rect ) {
      visual.SetValue( Canvas.LeftProperty, double.IsNaN( rect.X ) ? 0 : rect.X );
      visual.SetValue( Canvas.TopProperty, double.IsNaN( rect.Y ) ? 0 : rect.Y );
      // Negative width or height is clamped to 0, so a rectangle with width -5 yields width 0.
      visual.SetValue( FrameworkElement.WidthProperty, double.IsNaN( rect.Width ) ? 0 : System.Math.Max( 0, rect.Width ) );
      visual.SetValue( FrameworkElement.HeightProperty, double.IsNaN( rect.Height ) ? 0 : System.Math.Max( 0, rect.Height ) );
    }

    public static void SetVisualBounds( UIElement visual, double x, double y, double width, double height ) {
      visual.SetValue( Canvas.LeftProperty, double.IsNaN( x ) ? 0 : x );
      visual.SetValue( Canvas.TopProperty, double.IsNaN( y ) ? 0 : y );
      visual.SetValue( FrameworkElement.WidthProperty, double.IsNaN( width ) ? 0 : System.Math.Max( 0, width ) );
      visual.SetValue( FrameworkElement.HeightProperty, double.IsNaN( height ) ? 0 : System.Math.Max( 0, height ) );
    }

    /// <summary>
    /// A Width or Height still NaN, meaning unset, is replaced by the laid-out actual size for
    /// framework elements; Left and Top are returned as stored.
    /// </summary>
    public static Rect GetBounds( UIElement visual ) {
      Rect rect = new Rect();
      rect.X = (double)visual.GetValue( Canvas.LeftProperty );
      rect.Y = (double)visual.GetValue( Canvas.TopProperty );
      rect.Width = (double)visual.GetValue( FrameworkElement.WidthProperty );
      rect.Height = (double)visual.GetValue( FrameworkElement.HeightProperty );
      if( visual is FrameworkElement ) {
        FrameworkElement element = (FrameworkElement)visual;
        if( double.IsNaN( rect.Width ) ) {
          rect.Width = element.ActualWidth;
        }
        if( double.IsNaN( rect.Height ) ) {
          rect.Height = element.ActualHeight;
        }
      }
      return rect;
    }

    /// <summary>
    /// Places an element of the given size at the requested edge or center of rect: size 40 by 20
    /// centered in (10, 10, 100, 50) gives 40, 25. An alignment value matching no case leaves that
    /// coordinate at 0.
    /// </summary>
    public static void AlignVisualBounds( UIElement visual, Size size, Rect rect, AlignmentX alignX, AlignmentY alignY ) {
      Point pt = new Point( 0, 0 );
      switch( alignX ) {
        case AlignmentX.Left: pt.X = rect.X; break;
        case AlignmentX.Right: pt.X = rect.Right - size.Width; break;
        case AlignmentX.Center: pt.X = rect.X + ( rect.Width - size.Width ) / 2.0; break;
      }
      switch( alignY ) {
        case AlignmentY.Top: pt.Y = rect.Y; break;
        case AlignmentY.Bottom: pt.Y = rect.Bottom - size.Height; break;
        case AlignmentY.Center: pt.Y = rect.Y + ( rect.Height - size.Height ) / 2.0; break;
      }
      SetVisualBounds( visual, pt.X, pt.Y, size.Width, size.Height );
    }
    
  }
}
