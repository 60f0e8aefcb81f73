/*
 * Selectable item whose visual state follows its selection, the mouse, focus and IsEnabled. A
 * selected item stays in the Pressed state and ignores hover. A left-button press followed by a
 * release inside ClientRect asks the parent SelectionItemsControl to select it through
 * ChangeSelection, which comes back to IsSelected. When IsSelected is set by a binding or
 * SetValue, it is routed back into its setter, so the state change and OnIsSelectedChanged still
 * run.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows.Controls
{	
	/// <summary>
	/// Represents a control that can be selected, and that can receive focus.
	/// </summary>
    [TemplateVisualState( Name = "Normal", GroupName = "CommonStates" )]
    [TemplateVisualState( Name = "MouseOver", GroupName = "CommonStates" )]
    [TemplateVisualState( Name = "Pressed", GroupName = "CommonStates" )]
    [TemplateVisualState( Name = "Disabled", GroupName = "CommonStates" )]
    [TemplateVisualState( Name = "Focused", GroupName = "FocusStates" )]
    [TemplateVisualState( Name = "Unfocused", GroupName = "FocusStates" )]
	public class ItemControl : ContentControlBase
	{
        public static readonly DependencyProperty IsSelectedProperty = RegisterDependencyProperty( typeof( ItemControl ), "IsSelected", typeof( bool ) );

		/// <summary>
		/// Set by the owning SelectionItemsControl when the item is added or its container is
		/// prepared. Cleared when the container is cleared.
		/// </summary>
		private SelectionItemsControl _ParentItemsControl;

		public ItemControl()
		{
			Loaded += this.OnLoaded;
		}

		protected override void OnDependencyPropertyChanged( DependencyPropertyChangedEventArgs e )
		{
			if( e.Property == IsSelectedProperty )
				this.IsSelected = (bool)e.NewValue;
			else
				base.OnDependencyPropertyChanged( e );
		}

		public bool IsSelected
		{
			get { return (bool) GetValue(IsSelectedProperty); }
			set
			{
				// When the value changes, SetValue re-enters this setter from the change callback.
				// One such assignment therefore runs GoToState and OnIsSelectedChanged twice.
				SetValue( IsSelectedProperty, value );
                GoToState( true, value ? "Pressed" : "Normal" );
                OnIsSelectedChanged( value );
            }
		}

		public SelectionItemsControl ParentItemsControl
		{
			get { return _ParentItemsControl; }
            internal set { _ParentItemsControl = value; }
		}

		protected virtual void OnLoaded( object sender, RoutedEventArgs e )
		{
			// Reapplies Pressed for an item that was already selected when it loaded.
			if( this.IsSelected )
				GoToState( true, this.IsSelected ? "Pressed" : "Normal" );
		}

		protected override void OnMouseEnter( MouseEventArgs e )
		{
			base.OnMouseEnter( e );

            if (IsEnabled && !IsSelected)
            {
				GoToState( true, "MouseOver" );
			}
		}

		protected override void OnMouseLeave( MouseEventArgs e )
		{
			base.OnMouseLeave( e );

			if( IsEnabled && !IsSelected )
			{
				GoToState( true, "Normal" );
			}
		}

		protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e )
		{
			base.OnMouseLeftButtonDown( e );

			if( IsEnabled && !IsSelected )
			{
				// Capturing the mouse makes the release arrive here even if the pointer has left
				// the control.
				CaptureMouse();
				GoToState( true, "Pressed" );
			}
		}

		protected override void OnMouseLeftButtonUp( MouseButtonEventArgs e )
		{
			base.OnMouseLeftButtonUp( e );

			if( IsEnabled && !IsSelected )
			{
				Point currentMousePosition = e.GetPosition( this );
				ReleaseMouseCapture();

				// This code checks whether the release event occurred
				// within the boundaries of this control.
				if( ClientRect.Contains( currentMousePosition ) )
				{
                    // Selection goes through the parent so it can deselect the previous item. An
                    // item with no parent is not selected.
                    if (_ParentItemsControl != null)
                    {
                        _ParentItemsControl.ChangeSelection(this, true);
                    }
				}
                else
                {
                    GoToState(true, "Normal");
                }
			}
		}

		protected override void OnGotFocus( RoutedEventArgs e )
		{
			base.OnGotFocus( e );

			// Focus states are entered only for tab stops.
			if( IsTabStop )
				GoToState( true, "Focused" );
		}

		protected override void OnLostFocus( RoutedEventArgs e )
		{
			base.OnLostFocus( e );

			if( IsTabStop )
				GoToState( true, "Unfocused" );
		}

		protected override void OnIsEnabledChanged( DependencyPropertyChangedEventArgs e )
		{
			base.OnIsEnabledChanged( e );

			// Disabled wins. When the item is re-enabled, it returns to Pressed or Normal
			// depending on its selection.
			GoToState( true, IsEnabled ? ( IsSelected ? "Pressed" : "Normal" ) : "Disabled" );
		}
		
		protected virtual void OnIsSelectedChanged( bool selected )
		{

		}        
	}
}
