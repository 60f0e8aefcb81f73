/*
 * Acts either as a plain toolbar command or, once given a GroupName, as one of a set of mutually
 * exclusive toggles whose IsPressed value and visual state move together. Its template supplies an
 * optional symbol, loaded from a resource path recorded earlier, and a content presenter that is
 * collapsed whenever there is no content. On a left-button release inside its bounds it asks its
 * parent Toolbar to dispatch the click, so ParentToolbar must already have been set by the
 * toolbar's container preparation. While the button is pressed, hover changes are ignored so that
 * the pressed look stays.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    public class ToolbarButton : ButtonBase
    {
        public static readonly DependencyProperty GroupNameProperty = ContentControlBase.RegisterDependencyProperty(typeof(ToolbarButton), "GroupName", typeof(string));
        public static readonly DependencyProperty IsPressedProperty = ContentControlBase.RegisterDependencyProperty(typeof(ToolbarButton), "IsPressed", typeof(Boolean));
        public static readonly DependencyProperty ValueProperty = ContentControlBase.RegisterDependencyProperty(typeof(ToolbarButton), "Value", typeof(object));

        private const string STYLE_COMMAND = "ToolbarButtonCommand";
        private const string STYLE_SEPARATOR = "ToolbarButtonSeparator";
        private const string STYLE_CONTROL = "ToolbarButtonControl";

        // Properties...

        private Toolbar _ParentToolbar;

        // Template Parts...

        private ResourceControl symbol;
        private ResourcePath _ResourcePath;
        private ContentPresenter contentPresenter;

        // Constructors...

        public ToolbarButton()
            : base()
        {
            DefaultStyleKey = typeof(ToolbarButton);

            // An empty name means ungrouped, which selects the plain-command path in
            // OnMouseLeftButtonUp.
            GroupName = string.Empty;
            IsPressed = false;
        }

        // Public Methods...

        public override void LoadResource(Type assemblyType, string resourceName)
        {
            // Only records the path; the symbol loads it in OnApplyTemplate. A call made after the
            // template has been applied takes effect only when the template is applied again.
            _ResourcePath = new ResourcePath(assemblyType, resourceName);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            symbol = this.VerifyTemplateChild<ResourceControl>("Symbol");
            if ((symbol != null) && (_ResourcePath != null))
            {
                symbol.LoadResource(_ResourcePath);
            }

            contentPresenter = this.VerifyTemplateChild<ContentPresenter>("contentPresenter");
            if (contentPresenter != null)
            {
                contentPresenter.Content = Content;
                // Collapses the presenter when Content is null, so an empty presenter takes no
                // space.
                contentPresenter.Visibility = contentPresenter.Content == null ? Visibility.Collapsed : Visibility.Visible;
            }

            // Re-applies the visual state that matches IsPressed to the newly applied template.
            GoToState(true, IsPressed ? "Pressed" : "Normal");
        }

        // Internal Properties...

        internal Toolbar ParentToolbar
        {
            get { return _ParentToolbar; }
            set { _ParentToolbar = value; }
        }

        // Protected Methods...

        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Changes arriving through the property system are routed to the setters, so an
            // IsPressed value set by a style or binding also switches the visual state.
            if (e.Property == GroupNameProperty)
            {
                // A null name is stored as an empty string.
                GroupName = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            }
            else if (e.Property == IsPressedProperty)
            {
                IsPressed = (bool)e.NewValue;
            }
            else if (e.Property == ValueProperty)
            {
                Value = e.NewValue;
            }
            else
            {
                base.OnDependencyPropertyChanged(e);
            }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            if (contentPresenter != null)
            {
                contentPresenter.Content = newContent;
                contentPresenter.Visibility = contentPresenter.Content == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        // Public Properties...

        public string GroupName
        {
            get
            {
                object o = GetValue(GroupNameProperty);
                return o == null ? string.Empty : o.ToString();
            }
            set { SetValue(GroupNameProperty, value); }
        }
             
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool IsPressed
        {
            get { return (Boolean)GetValue(IsPressedProperty); }
            set {
                SetValue(IsPressedProperty, value); 
                // Setting IsPressed always switches between Pressed and Normal, overriding any
                // hover state.
                GoToState(true, value ? "Pressed" : "Normal");
            }
        }

        // Protected Methods...

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Skipping the base handler while pressed keeps the MouseOver and Normal states from
            // replacing Pressed.
            if (!IsPressed)
            {
                base.OnMouseEnter(e);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (!IsPressed)
            {
                base.OnMouseLeave(e);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // An ungrouped button lets the base class release capture, update its state and raise
            // Click. It then dispatches a toolbar click when ClientRect contains the release
            // point.
            if (string.IsNullOrEmpty(GroupName))
            {
                base.OnMouseLeftButtonUp(e);

                if (ClientRect.Contains(e.GetPosition(this)))
                {
                    this.ParentToolbar.DispatchCommandClick(this);
                }
            }
            else
            {
                // A grouped button skips the base handler, so Click is not raised and mouseState
                // is not updated here. A release inside the bounds dispatches the click, which
                // presses this button.
                if (IsEnabled)
                {
                    this.ReleaseMouseCapture();

                    Point point = e.GetPosition(this);
                    if (ClientRect.Contains(point))
                    {
                        this.ParentToolbar.DispatchCommandClick(this);
                    }

                    // After a dispatch inside the bounds, the button is pressed and keeps the
                    // Pressed state; an unpressed button released outside returns to Normal.
                    if (!IsPressed)
                    {
                        if (ClientRect.Contains(point))
                        {
                            GoToState(true, "MouseOver");
                        }
                        else
                        {
                            GoToState(true, "Normal");
                        }
                    }
                }
            }
        }
    }
}
