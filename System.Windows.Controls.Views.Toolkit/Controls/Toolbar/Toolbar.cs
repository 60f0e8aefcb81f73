/*
 * Hosts a row of ToolbarButton items and turns their clicks into one ButtonClicked event, giving
 * buttons that share a non-empty GroupName radio-style behaviour. Each button container is
 * recorded in Buttons and linked back through ParentToolbar when prepared, and removed from
 * Buttons when cleared. A button's mouse release calls DispatchCommandClick, which updates pressed
 * states and then raises the event. SetButtonState lets code press or release a button under the
 * same group rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace System.Windows.Controls
{
    [TemplatePart(Name = "BaseFill", Type = typeof(Rectangle))]
    [TemplatePart(Name = "Root", Type = typeof(Grid))]
    public class Toolbar : SelectionItemsControl
    {
        public static DependencyProperty CornerRadiusProperty = SelectionItemsControl.RegisterDependencyProperty(typeof(Toolbar), "CornerRadius", typeof(CornerRadius));

        // Events...

        public event EventHandler<ToolbarButtonEventArgs> ButtonClicked;

        // Contained Objects...

        private ToolbarButtons _Buttons = new ToolbarButtons();

        // Template Parts...

        private Grid root;
        private Rectangle baseFill;

        // Constructors...

        public Toolbar()
            : base()
        {
            DefaultStyleKey = typeof(Toolbar);

            // Starts 200 wide unless a style or caller sets another width.
            Width = 200;
        }


        // Protected Methods...

        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == Toolbar.CornerRadiusProperty)
            {
                CornerRadius = (CornerRadius)e.NewValue;
            }
            else
            {
                base.OnDependencyPropertyChanged(e);
            }
        }

        // Public Properties...

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public ToolbarButtons Buttons
        {
            get { return _Buttons; }
        }

        // Public Methods...

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// This method hides rather than overrides the base Arrange, so only calls made through a
        /// Toolbar reference raise MinWidth to the given width before arranging.
        /// </summary>
        public void Arrange(Rect rectFinal)
        {
            MinWidth = rectFinal.Width;

            base.Arrange(rectFinal);
        }

        // Internal Methods...

        internal void DispatchCommandClick(ToolbarButton button)
        {
            if (button != null)
            {
                // Ungrouped buttons keep their pressed state and only raise the event.
                if (!string.IsNullOrEmpty(button.GroupName))
                {
                    foreach (ToolbarButton b in this.Buttons)
                    {
                        // Group names are compared case-sensitively using the current culture, so
                        // a button in group "Align" releases the others in "Align" but not those
                        // in "align".
                        if ((b != button) && (String.Compare(b.GroupName, button.GroupName) == 0))
                        {
                            b.IsPressed = false;
                        }
                    }

                    button.IsPressed = true;
                }

                OnButtonClick(button);
            }
        }

        // Protected Methods...

        protected virtual void OnButtonClick(ToolbarButton button)
        {
            if ((button != null) && (ButtonClicked != null))
            {
                ButtonClicked(this, new ToolbarButtonEventArgs(button));
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ToolbarButton;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            if (element is ToolbarButton)
            {
                ToolbarButton tb = (ToolbarButton)element;

                // This back reference lets the button's mouse-up reach DispatchCommandClick.
                tb.ParentToolbar = this;
                if (!_Buttons.Contains(tb))
                {
                    _Buttons.Add(tb);
                }
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            if (element is ToolbarButton)
            {
                ToolbarButton tb = (ToolbarButton)element;
                if (_Buttons.Contains(tb))
                {
                    _Buttons.Remove(tb);
                }
            }
        }

        // Public Methods...

        public void SetButtonState(ToolbarButton button, bool state)
        {
            // Pressing a button that is among Items goes through the group logic and raises
            // ButtonClicked. Releasing a button, or pressing one not in Items, only sets IsPressed
            // and leaves siblings and listeners untouched.
            if ((button != null) && state && this.Items.Contains(button))
            {
                this.DispatchCommandClick(button);
            }
            else if (button != null)
            {
                button.IsPressed = state;
            }
        }
    }
}
