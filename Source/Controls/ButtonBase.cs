using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// This control class defines a model for any classes that want to support a user
    /// clicking on the control to trigger some action.
    /// </summary>
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
    public abstract class ButtonBase : ContentControlBase
    {
        #region fields

        /// <summary>
        /// This protected field tracks the state of the mouse cursor and assists with visual state transitions
        /// for the template of this control.
        /// </summary>
        protected MouseState mouseState = MouseState.Normal;
        
        /// <summary>
        /// This event is triggered whenever the button is clicked.
        /// </summary>
        public event EventHandler Click = null;

        #endregion

        /// <summary>
        /// This constructs a new ButtonBase instance.
        /// </summary>
        public ButtonBase()
            : base()
        { }

        /// <summary>
        /// provides access to the current state of the mouse based on vth use of the control.
        /// </summary>
        public MouseState MouseState
        {
            get { return mouseState; }
            protected set { mouseState = value; }
        }

        /// <summary>
        /// handles mouse enter logic to update the mouse state of this control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (IsEnabled)
            {
                mouseState = MouseState.MouseOver;
                GoToState(true, "MouseOver");
            }
        }

        /// <summary>
        /// handles mouse leave logic to update the mouse state of this control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsEnabled)
            {
                mouseState = MouseState.Normal;
                GoToState(true, "Normal");
            }
        }

        /// <summary>
        /// handles mouse down logic to update the mouse state of this control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {      
            base.OnMouseLeftButtonDown(e);          
            if (IsEnabled)
            {
                mouseState = MouseState.Pressed;
                GoToState(true, "Pressed");
                // Capturing the mouse makes the button-up event arrive even when the button is
                // released outside the control. The bounds check there then decides between a
                // click and a cancel.
                CaptureMouse();
            }
            if (!IsFocused)
                Focus();
        }

        /// <summary>
        /// handles mouse up logic to update the mouse state of this control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsEnabled)
            {
                ReleaseMouseCapture();
                Point pos = e.GetPosition(this);
                // A release outside the control's bounds cancels the click and returns the control
                // to Normal.
                if (pos.X >= 0 && pos.X <= ActualWidth && pos.Y >= 0 && pos.Y <= ActualHeight)
                {
                    mouseState = MouseState.MouseOver;
                    GoToState(true, "MouseOver");
                    OnClick();
                }
                else
                {
                    mouseState = MouseState.Normal;
                    GoToState(true, "Normal");
                }
            }
        }

        /// <summary>
        /// Handles click event processing and event triggering for this control.
        /// </summary>
        protected virtual void OnClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles changing the visual state for focus and transitions accordingly.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {            
            base.OnGotFocus(e);
            if (IsEnabled)
                GoToState(true, "Focused");
        }

        /// <summary>
        /// Handles loss of focus for the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (IsEnabled)
                GoToState(true, "Unfocused");
        }

        /// <summary>
        /// Handles disabling of this control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnIsEnabledChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsEnabledChanged(e);
            // mouseState is not changed here. Only the visual state switches.
            GoToState(true, IsEnabled ? "Normal" : "Disabled");
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (IsEnabled && e.Key == Key.Space)
            {
                // mouseState becomes Pressed only when the pointer is already over the control.
                // This lets OnKeyUp return to MouseOver rather than Normal.
                if (mouseState != MouseState.Normal)
                    mouseState = MouseState.Pressed;
                GoToState(true, "Pressed");
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (IsEnabled && e.Key == Key.Space)
            {
                if (mouseState != MouseState.Normal)
                {
                    mouseState = MouseState.MouseOver;
                    GoToState(true, "MouseOver");
                }
                else
                {
                    mouseState = MouseState.Normal;
                    GoToState(true, "Normal");
                }
                // A Space release always clicks, wherever the pointer is. Repeated KeyDown events
                // while Space is held only set the Pressed state again.
                OnClick();
            }
        }
    }
}
