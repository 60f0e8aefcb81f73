/*
 * Provides a selectable content control that drives its visual states from hover, mouse press,
 * focus, enabled state and selection. A left press captures the mouse and shows Pressed. A release
 * inside the control's client area asks the parent SelectionItemsControl to select it; a release
 * outside returns it to Normal. While selected, the item ignores hover and clicks and keeps the
 * Pressed look.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    /// <summary>
    /// Represents a selectable item in a <see cref="SelectionItemsControl"/>.
    /// </summary>
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    public class ItemControl : ContentControlBase
    {
        #region Public Fields

        /// <summary>
        /// The <c>DependencyProperty</c> for the <c>IsSelected</c> property.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = RegisterDependencyProperty(typeof(ItemControl), "IsSelected", typeof(bool));

        /// <summary>
        /// Set by the parent when the container is prepared or added, and cleared when it is
        /// cleared. While it is null a click does not select.
        /// </summary>
        private SelectionItemsControl _ParentItemsControl = null;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemControl"/> class
        /// </summary>
        public ItemControl()
        {
            // Loaded re-applies Pressed, because a selection made before the template loaded may
            // not have shown.
            Loaded += new RoutedEventHandler(OnLoaded);
        }

        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The replay runs the setter, so a binding change also updates the visual state and
            // calls OnIsSelectedChanged.
            if (e.Property == IsSelectedProperty) IsSelected = (bool)e.NewValue;
            else base.OnDependencyPropertyChanged(e);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the <c>ItemControl</c> is selected
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set 
            { 
                SetValue(IsSelectedProperty, value);
                // Selection is shown with the Pressed state, and deselection returns to Normal.
                GoToState(true, value ? "Pressed" : "Normal");
                OnIsSelectedChanged(value);
            }
        }

        public SelectionItemsControl ParentItemsControl
        {
            get { return _ParentItemsControl; }
            internal set { _ParentItemsControl = value; }
        }

        #endregion

        /// <summary>
        /// Called when the ItemControl is loaded.
        /// </summary>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (IsSelected)
            {
                GoToState(true, "Pressed");
            }
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // A selected item keeps its Pressed look, so hover does not change it.
            if (IsEnabled && !IsSelected) GoToState(true, "MouseOver");
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if (IsEnabled && !IsSelected) GoToState(true, "Normal");
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if (IsEnabled && !IsSelected)
            {
                // Capture makes sure the button-up reaches this control even when the pointer is
                // released outside it.
                CaptureMouse();
                GoToState(true, "Pressed");
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if(IsEnabled && !IsSelected)
            {
                Point point = e.GetPosition(this);
                ReleaseMouseCapture();
                // The hit test uses the explicit size, or the actual size when that is NaN. For
                // example, on a 100x30 item a release at (120, 10) falls outside and resets to
                // Normal.
                if (ClientRect.Contains(point))
                {
                    // The parent looks up this item's index, sets SelectedIndex, and that leads
                    // back to IsSelected being set true here.
                    if (ParentItemsControl != null) ParentItemsControl.ChangeSelection(this, true); 
                }
                else
                {
                    GoToState(true, "Normal");
                }
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Only controls that can take tab focus switch focus states.
            if (IsTabStop) GoToState(true, "Focused");
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            if (IsTabStop) GoToState(true, "Unfocused");
        }

        protected override void OnIsEnabledChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsEnabledChanged(e);

            // Enabled gives Pressed or Normal depending on selection. Disabled gives Disabled.
            GoToState(true, IsEnabled ? (IsSelected ? "Pressed" : "Normal") : "Disabled");
        }

        /// <summary>
        /// A hook for subclasses. It runs on every IsSelected set, including one with an unchanged
        /// value.
        /// </summary>
        protected virtual void OnIsSelectedChanged(bool selected)
        {
        }
    }
}
