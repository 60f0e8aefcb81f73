/*
 * Stacks full-size MultiViewPanel children in one area and shows one of them at a time, with an
 * optional centered progress indicator as an extra child. SelectedIndex and SelectedPanel are kept
 * in step: setting either reveals the chosen panel and obscures the others. Changes made through
 * the dependency properties are routed back through the same setters. Arrangement accepts only
 * these two child types.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace System.Windows.Controls {
  public class MultiView : Panel {

    public static readonly DependencyProperty SelectedPanelProperty =
      RegisterDependencyProperty( typeof( MultiView ), "SelectedPanel", typeof( MultiViewPanel ) );

    public static readonly DependencyProperty SelectedIndexProperty =
      RegisterDependencyProperty( typeof( MultiView ), "SelectedIndex", typeof( int ) );

    /// <summary>
    /// Created on the first ShowProgress call and then kept as a child; while it exists, the
    /// highest selectable index is one lower.
    /// </summary>
    protected ControlProgress progress;

    public MultiView()
      : base() {

    }
    
    /// <summary>
    /// Every property registered this way reports changes to OnHandleDependencyPropertyChanged,
    /// which forwards them to the instance's virtual OnDependencyPropertyChanged.
    /// </summary>
    protected static DependencyProperty RegisterDependencyProperty( Type controlType, string name, Type propertyType ) {
      return DependencyProperty.Register( name, propertyType, controlType, new PropertyMetadata( OnHandleDependencyPropertyChanged ) );
    }

    protected static void OnHandleDependencyPropertyChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e ) {
      if( obj is MultiView ) {
        ((MultiView)obj).OnDependencyPropertyChanged( e );
      }
    }

    protected virtual void OnDependencyPropertyChanged( DependencyPropertyChangedEventArgs e ) {
      if( e.Property == SelectedPanelProperty ) {
        // The previous panel is obscured only when the new one is actually a child; the setter
        // then handles the rest.
        if( e.OldValue != null && Children.Contains( (MultiViewPanel)e.NewValue ) ) {
          ((MultiViewPanel)e.OldValue).Obscure();
        }
        SelectedPanel = (MultiViewPanel)e.NewValue;
      }
      else if( e.Property == SelectedIndexProperty ) {
        SelectedIndex = (int)e.NewValue;
      }
    }

    public int SelectedIndex {
      get {
        return (int)GetValue( SelectedIndexProperty );
      }
      set {
        if (Children.Count > 0) {
          // The index is clamped to the panel range, leaving out the progress child when present:
          // with three panels plus progress, a value of 10 becomes 2 and -1 becomes 0. With no
          // children the call does nothing.
          SetValue( SelectedIndexProperty, System.Math.Min( System.Math.Max( 0, value ), Children.Count - ( progress != null ? 2 : 1 ) ) );
          for ( int i = 0; i < Children.Count; i++ ) {
            // Compares against the clamped value read back, not the requested one.
            if( i == SelectedIndex ) {
              SelectedPanel = Children[ SelectedIndex ] as MultiViewPanel;
            }
            else {
              MultiViewPanel panel = Children[ i ] as MultiViewPanel;
              if (panel != null) {
                panel.Obscure();
              }
            }
          }
        }
      }
    }

    public MultiViewPanel SelectedPanel {
      get {
        return (MultiViewPanel)GetValue( SelectedPanelProperty );
      }
      set {
        // A panel that is not a child is ignored. Both dependency properties are updated so
        // SelectedIndex matches the panel's position, then the new panel is revealed and layout is
        // redone.
        if( Children.Contains( value ) ) {
          if( SelectedPanel != null && SelectedPanel != value ) {
            SelectedPanel.Obscure();
          }
          int index = Children.IndexOf( value );
          SetValue( SelectedPanelProperty, value );
          SetValue( SelectedIndexProperty, index );
          if( SelectedPanel != null ) {
            SelectedPanel.Reveal();
          }
          InvalidateArrange();
        }
      }
    }

    protected override Size ArrangeOverride( Size finalSize ) {
      Rect rect = new Rect( 0, 0, finalSize.Width, finalSize.Height );
      foreach( UIElement child in Children ) {
        if( child is MultiViewPanel ) {
          MultiViewPanel panel = ( MultiViewPanel )child;
          panel.Arrange( rect );
        }
        else if( child is ControlProgress ) {
          ControlProgress progress = (ControlProgress)child;
          // The progress indicator is a 64 by 64 square centered in the area: for 400 by 300 it
          // lands at 168, 118.
          progress.Arrange( new Rect( rect.X + ( rect.Width - 64 ) / 2, rect.Y + ( rect.Height - 64 ) / 2, 64, 64 ) );
        }
        else {
          throw new InvalidOperationException( SystemResources.ERR_MULTIVIEW_CHILD_TYPE );
        }
      }
      return finalSize;
    }

    public bool ProgressActive {
      get {
        return progress != null && progress.Active;
      }
    }

    public void ShowProgress( bool show ) {
      // The indicator is added and templated once, then only shown or hidden on later calls.
      if( progress == null ) {
        progress = new ControlProgress();
        Children.Add( progress );
        progress.ApplyTemplate();
      }
      if( show ) {
        progress.Show();
      }
      else {
        progress.Hide();
      }      
    }
    
  }

  public class MultiViewPanel : AnimatedPanel {

    public MultiViewPanel()
      : base() {

    }

    /// <summary>
    /// Each FrameworkElement child is given this panel's own Width and Height, then measured and
    /// arranged over the whole final size before the base AnimatedPanel arrangement runs.
    /// </summary>
    protected override Size ArrangeOverride( Size finalSize ) {
      //ensure all children stretch
      foreach (UIElement child in Children) {
        if( child is FrameworkElement ) {
          FrameworkElement element = (FrameworkElement)child;
          element.Width = this.Width;
          element.Height = this.Height;
        }
        child.Measure( finalSize );
        child.Arrange( new Rect( 0, 0, finalSize.Width, finalSize.Height ) );
      }
      return base.ArrangeOverride( finalSize );
    }
  }
}
