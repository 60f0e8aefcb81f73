/*
 * Serves as the base for clickable controls: mouse and space-key input updates the shared
 * mouseState field and switches the CommonStates and FocusStates visual groups through GoToState,
 * and a completed press raises Click through the overridable OnClick. A left-button press captures
 * the mouse so that the matching release arrives even when the pointer is off the control. The
 * release then decides by hit test whether the press was a click. Input while disabled leaves the
 * states alone, and a change of IsEnabled switches between Normal and Disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace System.Windows.Controls
{
    [TemplateVisualState(Name="Unfocused", GroupName="FocusStates")]
    [TemplateVisualState(Name="Focused", GroupName="FocusStates")]
    [TemplateVisualState(Name="Normal", GroupName="CommonStates")]
    [TemplateVisualState(Name="MouseOver", GroupName="CommonStates")]
    [TemplateVisualState(Name="Pressed", GroupName="CommonStates")]
    [TemplateVisualState(Name="Disabled", GroupName="CommonStates")]
    public abstract class ButtonBase : ContentControlBase
    {
        public event EventHandler Click;
     
        /// <summary>
        /// Records where the pointer last was relative to the control. Subclasses read and set it
        /// directly. It is kept apart from the visual state, which can differ: a space press on a
        /// control whose state is Normal shows Pressed while this stays Normal.
        /// </summary>
        protected MouseState mouseState;

        // Constructors...

        public ButtonBase() : base()
        {
        }

        // Public Properties...

        public MouseState MouseState
        {
            get { return mouseState; }
            protected set { mouseState = value; }
        }

        // Protected Methods...

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (IsEnabled)
            {
                mouseState = MouseState.MouseOver;
                GoToState(true, "MouseOver");
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if (IsEnabled)
            {
                mouseState = MouseState.Normal;
                GoToState(true, "Normal");
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if (IsEnabled)
            {
                mouseState = MouseState.Pressed;
                GoToState(true, "Pressed");
                // Capture keeps OnMouseLeftButtonUp coming even if the pointer leaves the control
                // before the button is released.
                this.CaptureMouse();
            }

            // Focus is taken on any left press, including while disabled.
            if (!IsFocused)
            {
                this.Focus();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (IsEnabled)
            {
                this.ReleaseMouseCapture();

                Point point = e.GetPosition(this);
                // Bounds are inclusive. With ActualWidth 80, a release at X = 80 still counts as
                // inside and clicks, while X = 80.5 only returns the control to Normal.
                if ((point.X >= 0) && (point.X <= ActualWidth) && (point.Y >= 0) && (point.Y <= ActualHeight))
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

        protected virtual void OnClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if (IsEnabled)
            {
                GoToState(true, "Focused");
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            if (IsEnabled)
            {
                GoToState(true, "Unfocused");
            }
        }

        protected override void OnIsEnabledChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsEnabledChanged(e);

            // Runs whatever the previous state was; mouseState itself is left untouched.
            GoToState(true, IsEnabled ? "Normal" : "Disabled");
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (IsEnabled && (e.Key == Key.Space))
            {
                // The recorded mouse state moves to Pressed only when the pointer is already over
                // or pressing the control; the visual state below shows Pressed either way.
                if (mouseState != MouseState.Normal)
                {
                    mouseState = MouseState.Pressed;
                }
                GoToState(true, "Pressed");
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (IsEnabled && (e.Key == Key.Space))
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

                // Click is raised on every enabled space key-up, whether or not the matching
                // key-down reached this control.
                OnClick();
            }
        }
    }
}
