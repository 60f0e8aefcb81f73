/*
 * Items control that tracks its item containers in item order and keeps one selected item, exposed
 * both as SelectedIndex and as SelectedItem. Clicks arrive through ChangeSelection, which sets
 * SelectedIndex. The index setter looks up the container and sets SelectedItem, whose setter
 * deselects the previous item, selects the new one and raises ItemSelected. Both properties share
 * a change callback that writes the new value back through the setter, and the selection work
 * happens on that re-entered call. Preparing a container also reapplies the selection once the
 * container for the selected index exists.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq;
using System.Collections.Generic;

namespace System.Windows.Controls
{
    /// <summary>
    /// Wrapper around items control to support design time functionality.
    /// </summary>
    public class SelectionItemsControl : ItemsControl
    {

        public static readonly DependencyProperty SelectedItemProperty = RegisterDependencyProperty( typeof( SelectionItemsControl ), "SelectedItem", typeof( ItemControl ) );
        public static readonly DependencyProperty SelectedIndexProperty = RegisterDependencyProperty( typeof( SelectionItemsControl ), "SelectedIndex", typeof( int ) );

        public event EventHandler<ItemControlEventArgs> ItemSelected;

		/// <summary>
		/// Containers in the same order as Items, so an index into this list matches SelectedIndex.
		/// </summary>
		ObservableCollection<ItemControl> _ItemControls = new ObservableCollection<ItemControl>();
				
        public SelectionItemsControl()
            : base()
        {
            IsEnabledChanged += OnIsEnabledChanged;

            // Moves the index off the int default of 0. This change resolves to a null
            // SelectedItem, so the first container is not selected when it is prepared.
            SelectedIndex = -1;
        }

		#region Dependency Property convenience methods

		protected static DependencyProperty RegisterDependencyProperty( System.Type controlType, string name, System.Type propertyType )
		{
			return DependencyProperty.Register( name, propertyType, controlType, new PropertyMetadata( OnHandleDependencyPropertyChanged ) );
		}

		protected static void OnHandleDependencyPropertyChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
		{
			if( obj is SelectionItemsControl )
			{
				(obj as SelectionItemsControl).OnDependencyPropertyChanged( e );
			}
		}

		protected virtual void OnDependencyPropertyChanged( DependencyPropertyChangedEventArgs e )
		{
            if (e.Property == SelectedItemProperty)
            {
                // The old item is deselected here as well, so a SetValue that bypasses the setter
                // does not leave it selected.
                if (e.OldValue != null)
                {
                    ((ItemControl)e.OldValue).IsSelected = false;
                }
                SelectedItem = e.NewValue as ItemControl;
            }
            else if (e.Property == SelectedIndexProperty)
            {
                SelectedIndex = (int)e.NewValue;
            }
        }

		#endregion

		public ItemControl SelectedItem
        {
            get 
            {
                return GetValue( SelectedItemProperty ) as ItemControl;       
            }
            // Assigning SelectedItem directly leaves SelectedIndex unchanged. Assigning the item
            // that is already selected stores nothing new, but it still selects the item and
            // raises ItemSelected again. Assigning null only deselects and raises nothing.
            set
            {
				ItemControl item = this.SelectedItem;
				if( item != null && item != value )
					item.IsSelected = false;

				SetValue( SelectedItemProperty, value );
                
                // A change re-enters this setter from the change callback, which selects the item once.
                if( value != null && item == value )
                {
                    value.IsSelected = true;

                    if( ItemSelected != null )
                    {
                        ItemSelected( this, new ItemControlEventArgs( value ) );
                    }
                }
            }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue( SelectedIndexProperty ); }
            set
            {
                // Values outside -1 to Count - 1 are ignored; with five containers, 5 is ignored.
                // On a change, SetValue re-enters this setter from the callback. There the stored
                // index already equals value, so the container is looked up; the outer call then
                // sees different values and stops. Example: going from 1 to 3 selects
                // _ItemControls[3] exactly once.
                if( value >= -1 && value < _ItemControls.Count )
                {
                    int index = SelectedIndex;
                    SetValue( SelectedIndexProperty, value );
                    if( index == value )
                        SelectedItem = value < 0 ? null : _ItemControls[value];
                }
            }
        }

        /// <summary>
        /// Same lookup as in ContentControlBase: a missing part throws only in design mode,
        /// otherwise the call returns null.
        /// </summary>
        protected T VerifyTemplateChild<T>( string name ) where T : class
        {
            T child = GetTemplateChild( name ) as T;
            if( child == null && DesignerProperties.GetIsInDesignMode( this ) )
            {
                throw new InvalidOperationException( string.Format(
                    "Template for {0} missing required element, Name={1}, Type={2}",
                    GetType().Name,
                    name,
                    typeof( T ) ) );
            }
            return child;
        }      

        protected bool GoToState( bool useTransitions, string stateName )
        {
            return VisualStateManager.GoToState( this, stateName, useTransitions );
        }
		
		internal void ChangeSelection( Control control, bool selected )
		{
			ItemControl item = control as ItemControl;
			if( item != null )
			{
                // A control that is not in the list gives IndexOf -1, which clears the selection,
                // the same as passing selected false.
                this.SelectedIndex = selected ? _ItemControls.IndexOf( item ) : -1;
			}
		}
       
        protected override void ClearContainerForItemOverride( DependencyObject element, object item )
        {
            ItemControl button = element as ItemControl;
            if( button != null )
            {                
                if( _ItemControls.Contains( button ) )
                {
                    // Removing the container and detaching it means later clicks on it no longer
                    // reach this control.
                    _ItemControls.Remove( button );
                }
                button.ParentItemsControl = null;                
			}
            base.ClearContainerForItemOverride( element, item );
        }

        protected override void OnItemsChanged( NotifyCollectionChangedEventArgs e )
        {
            // Items that are ItemControl instances get their parent link immediately, before any
            // container is prepared for them.
            if( e.NewItems != null )
            {
                foreach( object item in e.NewItems )
                {
                    if( item is ItemControl )
                    {
                        ItemControl itemControl = (item as ItemControl);
                        itemControl.ParentItemsControl = this;
                    }
                }
            }
            base.OnItemsChanged( e );
        }

        protected override void PrepareContainerForItemOverride( DependencyObject element, object item )
        {
            // Prepare it using the base implementation
            base.PrepareContainerForItemOverride( element, item );

            ItemControl button = element as ItemControl;
            if( button != null )
            {
                if( !( _ItemControls.Contains( button ) ) )
                {
                    // Inserts at the item's position, capped at the list length when earlier
                    // containers are not prepared yet. For example, item index 4 with two tracked
                    // containers inserts at 2.
                    _ItemControls.Insert( Math.Min( Items.IndexOf( item ), _ItemControls.Count ), button );
                }
                button.ParentItemsControl = this;
                
                // Check if the current item is the selected item, in which case select it
                if( SelectedIndex == Items.IndexOf( item ) )
                {
                    // Restores the selection when the container for the selected index is
                    // generated after the index was set.
                    SelectedItem = button;
                }
            }
        }

		protected virtual void OnIsEnabledChanged( object sender, DependencyPropertyChangedEventArgs e )
		{}
	}
}
