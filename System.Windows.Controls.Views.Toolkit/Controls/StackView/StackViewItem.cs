/*
 * Item row that grows vertically from its center and fades in once, the first time it is arranged.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace System.Windows.Controls {
  public class StackViewItem : ItemControl {

    Storyboard revealStory;
    DoubleAnimation scaleY, fadeAnim;
    ScaleTransform scale;
    /// <summary>
    /// Cleared after the reveal plays so later arranges do not replay it; StackView sets it when
    /// preparing the row.
    /// </summary>
    internal bool enableAnimation = true;

    public StackViewItem() {
      DefaultStyleKey = typeof( StackViewItem );
      
      scale = new ScaleTransform();
      RenderTransform = scale;
      // One half-second storyboard drives both the vertical scale and the opacity.
      revealStory = Animation.CreateStoryboard( TimeSpan.FromSeconds( .5 ) );      

      //scale and fade in the stack item row
      scaleY = Animation.CreateAnimation( revealStory, scale, "ScaleY", 0, 0 );        
      revealStory.Children.Add( scaleY );      

      fadeAnim = Animation.CreateAnimation( revealStory, this, "Opacity", 0, 0 );      
      revealStory.Children.Add( fadeAnim ); 

      Resources.Add( revealStory );
    }
    protected override Size ArrangeOverride( Size finalSize ) {
      // After arranging, center the scale transform
      // so that the scale operation takes place from the center
      Size size = base.ArrangeOverride( finalSize );
      // Centering on the arranged size makes the row grow from its middle rather than from its top
      // edge.
      scale.CenterX = ActualWidth/2;
      scale.CenterY = ActualHeight/2;
      if (enableAnimation) {
        // From and To are set here, just before the first Begin.
        scaleY.From = 0;
        scaleY.To = 1.0;
        fadeAnim.From = 0;
        fadeAnim.To = 1;
        revealStory.Begin();
        enableAnimation = false;
      }
      return size;
    }
  }
}
