using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace System.Windows.Controls
{
    /// <summary>
    /// Presents a collection of items with a single selection point.
    /// </summary>
    public class SelectionItemsControl : ItemsControl
    {
        #region Protected Fields

        /// <summary>
        /// The <c>DependencyProperty</c> for the <c>SelectedItem</c> property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = RegisterDependencyProperty(typeof(SelectionItemsControl), 
            "SelectedItem", typeof(ItemControl));

        /// <summary>
        /// The <c>DependencyProperty</c> for the <c>SelectedIndex</c> property.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = RegisterDependencyProperty(typeof(SelectionItemsControl),
            "SelectedIndex", typeof(int));

        /// <summary>
        /// Invoked when an item is selected.
        /// Passed the item selected.
        /// </summary>
        public event EventHandler<ItemControlEventArgs> ItemSelected;
        /// <summary>
        /// Prepared containers, kept at their Items index where possible, so SelectedIndex can be
        /// mapped to a container.
        /// </summary>
        private ObservableCollection<ItemControl> _ItemControls = new ObservableCollection<ItemControl>();

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionItemsControl"/> class
        /// </summary>
        public SelectionItemsControl()
        {
            IsEnabledChanged += new DependencyPropertyChangedEventHandler(OnIsEnabledChanged);

            // An int property's default is 0, so -1 is assigned explicitly to start with no
            // selection. It passes the range check even with no items.
            SelectedIndex = -1;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the selected <see cref="ItemControl"/>.
        /// </summary>
        public ItemControl SelectedItem
        {
            // The cast yields null when nothing is selected or the stored value is not an
            // ItemControl.
            get { return GetValue(SelectedItemProperty) as ItemControl; }
            set
            {
                // The previous item is read before SetValue, so it can be deselected even if the
                // change callback does not fire.
                ItemControl previousItem = SelectedItem;
                if (previousItem != null && previousItem != value)
                    previousItem.IsSelected = false;

                // When the value changes, the change callback calls back into this setter with
                // previousItem equal to value. That inner call selects the item and raises
                // ItemSelected. Assigning the already selected item skips the callback but still
                // passes the check below, so ItemSelected is raised again. Null never raises it.
                SetValue(SelectedItemProperty, value);
                // A change re-enters this setter from the change callback, which selects the item once.
                if (value != null && previousItem == value)
                {
                    value.IsSelected = true;
                    if (ItemSelected != null)
                            ItemSelected(this, new ItemControlEventArgs(value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected item.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set
            {
                // Values outside -1..Count-1 are ignored, and -1 means no selection. Until
                // containers are prepared Count is 0, so only -1 is accepted.
                if (value >= -1 && value < _ItemControls.Count)
                {
                    int previousIndex = SelectedIndex;
                    SetValue(SelectedIndexProperty, value);
                    // Same pattern as SelectedItem: the item is looked up in the re-entrant call
                    // from the change callback, when the stored value already equals value.
                    if (previousIndex == value)
                        SelectedItem = value < 0 ? null : _ItemControls[value];
                }
            }
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Registers a dependency property.
        /// </summary>
        protected static DependencyProperty RegisterDependencyProperty(Type controlType, string name, Type propertyType)
        {
            // Every property registered here shares one change callback, so subclasses must
            // dispatch on e.Property in OnDependencyPropertyChanged.
            return DependencyProperty.Register(name, propertyType, controlType, 
                new PropertyMetadata(new PropertyChangedCallback(OnHandleDependencyPropertyChanged)));
        }

        protected static void OnHandleDependencyPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if(obj is SelectionItemsControl)
            {
                ((SelectionItemsControl)obj).OnDependencyPropertyChanged(e);
            }
        }

        /// <summary>
        /// The callback assigns the already stored value back through the CLR setter. This way the
        /// setter's selection logic also runs when the value arrives through SetValue, a binding or
        /// XAML. Subclasses handle their own properties first and pass the rest here.
        /// </summary>
        protected virtual void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if(e.Property == SelectedItemProperty)
            {
                // The previous item is deselected here as well, because a direct SetValue bypasses
                // the setter's own deselection.
                if(e.OldValue != null) ((ItemControl)e.OldValue).IsSelected = false;
                SelectedItem = e.NewValue as ItemControl;
            }
            else if(e.Property == SelectedIndexProperty) SelectedIndex = (int)e.NewValue;
        }

        /// <summary>
        /// Verifies that a control is present in the template being built.  If the template child is not present then
        /// an exception is thrown.
        /// </summary>
        protected T VerifyTemplateChild<T>(string name) where T: class
        {
            T child = this.GetTemplateChild(name) as T;
            // In design mode a missing part returns null instead of throwing, so callers must
            // tolerate null.
            if (child == null && !System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                throw new InvalidOperationException(string.Format(
                    "Template for {0} missing required element, Name={1}, Type={2}",this.GetType().Name, name, typeof(T)));
            }
            return child;
        }

        /// <summary>
        /// Invokes the go to state method.
        /// </summary>
        protected bool GoToState(bool useTransitions, string stateName)
        {
            // The arguments are in a different order from VisualStateManager.GoToState.
            return VisualStateManager.GoToState(this, stateName, useTransitions);
        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Adds or removes the specified control from the selection.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="selected">True if selecting; false if removing from selection.</param>
        internal void ChangeSelection(Control control, bool selected)
        {
            ItemControl newControl = control as ItemControl;
            if (newControl != null)
            {
                // A control that is not tracked gives IndexOf -1 and clears the selection.
                // Deselecting any control clears the selection, whichever item was selected.
                SelectedIndex = selected ? _ItemControls.IndexOf(newControl) : -1;
            }
        }

        #endregion
        #region ItemsControl Overrides

        /// <summary>
        /// Undoes the effects of preparing the container for an item.
        /// </summary>
        /// <param name="element">The container element.</param>
        /// <param name="item">The item the container displayed.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            ItemControl itemControl = element as ItemControl;
            if (itemControl != null)
            {
                if (_ItemControls.Contains(itemControl))
                    _ItemControls.Remove(itemControl);
                itemControl.ParentItemsControl = null;
            }

            base.ClearContainerForItemOverride(element, item);
        }

        /// <summary>
        /// Handles changes to the items, attaching newly added item controls to this control.
        /// </summary>
        /// <param name="e">The collection changed event parameters.</param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // NewItems is null for removals and resets.
            if(e.NewItems != null)
            {
                foreach (object newItem in e.NewItems)
                {
                    // Items that are their own container get a parent here; generated containers
                    // get one in PrepareContainerForItemOverride.
                    if(newItem is ItemControl)
                    {
                        ItemControl itemControl = (ItemControl)newItem;
                        itemControl.ParentItemsControl = this;
                    }
                }
            }

            base.OnItemsChanged(e);
        }

        /// <summary>
        /// Prepares the container for an item and selects it when its index matches the selected index.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            ItemControl itemControl = element as ItemControl;
            if (itemControl != null)
            {
                if (!_ItemControls.Contains(itemControl))
                    _ItemControls.Insert(Math.Min(Items.IndexOf(item), _ItemControls.Count), itemControl);
                itemControl.ParentItemsControl = this;

                // A SelectedIndex set before its container existed is applied once that container
                // is prepared.
                if (SelectedIndex == Items.IndexOf(item))
                {
                    SelectedItem = itemControl;
                }
            }
        }

        #endregion

        /// <summary>
        /// Hook for subclasses; the base does nothing when IsEnabled changes.
        /// </summary>
        protected virtual void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
