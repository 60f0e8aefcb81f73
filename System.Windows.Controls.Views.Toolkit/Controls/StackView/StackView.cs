/*
 * Items control whose containers are StackViewItem rows; its UseItemAnimation flag decides whether
 * each new row scales and fades in. ItemControlEventArgs carries one ItemControl to event
 * handlers.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Effects;

namespace System.Windows.Controls {
  public class ItemControlEventArgs : EventArgs {
    public readonly ItemControl Control;
    public ItemControlEventArgs( ItemControl control ) {
      Control = control;
    }
  }

  //most of this class just handles keeping the correct
  //animation state of the items as they change
  public class StackView : SelectionItemsControl {
    
    public static readonly DependencyProperty UseItemAnimationProperty =
      SelectionItemsControl.RegisterDependencyProperty( typeof( StackView ), "UseItemAnimation", typeof( bool ) );

    public StackView()
      : base() {
      DefaultStyleKey = typeof( StackView );
      UseItemAnimation = true;
    }

    /// <summary>
    /// UseItemAnimation is handled here; every other property goes to the base class.
    /// </summary>
    protected override void OnDependencyPropertyChanged( DependencyPropertyChangedEventArgs e ) {
      if( e.Property == UseItemAnimationProperty ) {
        UseItemAnimation = (bool)e.NewValue;        
      }
      else {
        base.OnDependencyPropertyChanged( e );
      }
    }

    public bool UseItemAnimation {
      get {
        return (bool)GetValue( UseItemAnimationProperty );
      }
      set {
        SetValue( UseItemAnimationProperty, value );
      }
    }

    protected override DependencyObject GetContainerForItemOverride() {
      return new StackViewItem();
    }

    protected override bool IsItemItsOwnContainerOverride( object item ) {
      return item is StackViewItem;
    }

    protected override void PrepareContainerForItemOverride( DependencyObject element, object item ) {
      base.PrepareContainerForItemOverride( element, item );
      if (element is StackViewItem) {
        StackViewItem stackItem = (StackViewItem)element;
        // The row receives the flag once, when it is prepared. With animation on it starts
        // invisible and its first arrange plays the reveal; otherwise it is fully visible at once.
        // Changing UseItemAnimation later affects only rows prepared afterwards.
        stackItem.enableAnimation = UseItemAnimation;
        stackItem.Opacity = UseItemAnimation ? 0 : 1;
      }
    }
  }
}
