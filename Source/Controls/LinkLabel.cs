/*
 * A templated hyperlink-style text control. It shows Text in the template's TextBlock and
 * hit-tests the mouse against that block's bounds to move between the Normal, MouseOver, Pressed,
 * Focused and Unfocused visual states. A left-button release inside the bounds calls OnClick.
 * OnClick navigates to NavigateUri and then raises Click. Navigation resolves a relative URI
 * against the application's host source, accepts only a short list of schemes, and opens the link
 * through a hidden anchor element in the host HTML page. Values live in dependency properties;
 * setters push them to the TextBlock once it exists, and OnApplyTemplate copies the current values
 * across when the template arrives.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Browser;
using System.Windows.Controls;
using System.ComponentModel;

namespace System.Windows.Controls
{
    /// <summary>
    /// The template is expected to hold a TextBlock named "Text"; while the text field is null, the
    /// control keeps only its property values and skips every mouse hit test.
    /// </summary>
    [TemplatePart(Name = "Text", Type = typeof(TextBlock))]
    public class LinkLabel : ControlBase
    {
        public static readonly DependencyProperty NavigateUriProperty = RegisterDependencyProperty(typeof(LinkLabel), "NavigateUri", typeof(Uri));
        public static readonly DependencyProperty TargetNameProperty = RegisterDependencyProperty(typeof(LinkLabel), "TargetName", typeof(string));
        public static readonly DependencyProperty TextAlignmentProperty = RegisterDependencyProperty(typeof(LinkLabel), "TextAlignment", typeof(TextAlignment));
        public static readonly DependencyProperty TextWrappingProperty = RegisterDependencyProperty(typeof(LinkLabel), "TextWrapping", typeof(TextWrapping));
        public static readonly DependencyProperty TextProperty = RegisterDependencyProperty(typeof(LinkLabel), "Text", typeof(string));
        private TextBlock text;
        /// <summary>
        /// Static, so a single hidden anchor is created lazily and then reused by every LinkLabel
        /// on the page.
        /// </summary>
        private static HtmlElement ghostAnchor = null;

        public event EventHandler Click;

        public LinkLabel()
        {
            // The defaults give left-aligned, single-line text until XAML or code overrides them.
            DefaultStyleKey = typeof(LinkLabel);
            TextAlignment = TextAlignment.Left;
            TextWrapping = TextWrapping.NoWrap;

            Loaded += new RoutedEventHandler(OnLoaded);
        }

        /// <summary>
        /// Reapplies Text once the control is loaded, mapping null or empty to an empty string.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (text != null)
                text.Text = string.IsNullOrEmpty(Text) ? string.Empty : Text;
        }

        /// <summary>
        /// Changes that arrive through the property system, from XAML, bindings or styles, are
        /// routed back through the matching CLR setter so the new value also reaches the TextBlock;
        /// properties not listed go to the base class.
        /// </summary>
        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == NavigateUriProperty)
                NavigateUri = e.NewValue as Uri;
            else if (e.Property == TargetNameProperty)
                TargetName = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            else if (e.Property == TextAlignmentProperty)
                TextAlignment = (TextAlignment)e.NewValue;
            else if (e.Property == TextWrappingProperty)
                TextWrapping = (TextWrapping)e.NewValue;
            else if (e.Property == TextProperty)
                Text = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            else
                base.OnDependencyPropertyChanged(e);
        }

        public string Text
        {
            get
            {
                object value = GetValue(TextProperty);
                // A missing value reads as an empty string, never null.
                return value != null ? value.ToString() : string.Empty;
            }
            set
            {
                SetValue(TextProperty, value);

                // Before the template is applied there is no TextBlock to update; OnApplyTemplate
                // copies the stored value over later.
                if (text != null)
                    text.Text = Text;
            }
        }

        public Uri NavigateUri
        {
            get
            {
                return (Uri)GetValue(NavigateUriProperty);
            }
            set
            {
                SetValue(NavigateUriProperty, value);
            }
        }

        public string TargetName
        {
            get
            {
                object value = GetValue(TargetNameProperty);
                return value == null ? string.Empty : value.ToString();
            }
            set
            {
                SetValue(TargetNameProperty, value);
            }
        }

        public TextAlignment TextAlignment
        {
            get
            {
                return (TextAlignment)GetValue(TextAlignmentProperty);
            }
            set
            {
                SetValue(TextAlignmentProperty, value);

                if (text != null)
                    text.TextAlignment = value;
            }
        }

        public TextWrapping TextWrapping
        {
            get
            {
                return (TextWrapping)GetValue(TextWrappingProperty);
            }
            set
            {
                SetValue(TextWrappingProperty, value);

                if (text != null)
                    text.TextWrapping = value;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // After this lookup, text may be null; every later use checks for that.
            text = VerifyTemplateChild<TextBlock>("Text");

            if (text != null)
            {
                text.Text = Text;
                text.TextAlignment = TextAlignment;
                text.TextWrapping = TextWrapping;
            }
        }

        #region Events
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // If the text block is valid
            if (IsEnabled && text != null)
            {
                // Get the position and the bounds of the text so we can create our own mouseover.
                Point position = e.GetPosition(text);
                // The hit test compares the pointer position, taken relative to the TextBlock,
                // with a rectangle built from the TextBlock's Canvas offsets and its Width and
                // Height; when these are unset, GetBounds falls back to the actual size.
                Rect bounds = LayoutHelper.GetBounds(text);

                // If the mouse is over the button
                if (bounds.Contains(position))
                    GoToState(true, "MouseOver");
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // If the button is enabled
            if (IsEnabled)
                GoToState(true, "Normal");
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // If the button is enabled and the visual button is not NULL
            if (IsEnabled && text != null)
            {
                // Recomputed on every move so the state follows the pointer in and out of the text
                // while it stays over the control.
                Point position = e.GetPosition(text);
                Rect bounds = LayoutHelper.GetBounds(text);

                // If the bounds contains the position
                GoToState(true, bounds.Contains(position) ? "MouseOver" : "Normal");
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // If the button is enabled and the visual button is not NULL
            if (IsEnabled && text != null)
            {
                // Capture the mouse
                CaptureMouse();

                Point position = e.GetPosition(text);
                Rect bounds = LayoutHelper.GetBounds(text);

                // If the mouse is within the control
                if (bounds.Contains(position))
                {
                    // Then we've been pressed
                    GoToState(true, "Pressed");
                }
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            // If the button is enabled and the visual button is not null
            if (IsEnabled && text != null)
            {
                // Get the mouse position
                Point position = e.GetPosition(text);

                // Capture is released before the bounds test, so it ends whether or not the
                // release counts as a click.
                ReleaseMouseCapture();

                Rect bounds = LayoutHelper.GetBounds(text);

                // If the position is within our bounds
                if (bounds.Contains(position))
                {
                    // Display the 'MouseOver' state
                    GoToState(true, "MouseOver");
                    // A click is raised only when the button is released inside the text bounds;
                    // the MouseOver state is set first, so it is already showing if OnClick
                    // throws.
                    OnClick();
                }
                else
                {
                    // Display the 'Normal' release state
                    GoToState(true, "Normal");
                }
            }
        }
        #endregion

        #region Click
        private bool IsSafeScheme(string scheme)
        {
            // Scheme matching ignores case; any scheme not in this list makes Navigate throw
            // before anything is opened.
            if (scheme.Equals("http", StringComparison.OrdinalIgnoreCase) ||
                scheme.Equals("https", StringComparison.OrdinalIgnoreCase) ||
                scheme.Equals("file", StringComparison.OrdinalIgnoreCase) ||
                scheme.Equals("mailto", StringComparison.OrdinalIgnoreCase) ||
                scheme.Equals("mms", StringComparison.OrdinalIgnoreCase))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Requires a non-null NavigateUri, which OnClick checks. A relative URI such as
        /// "help.html" is resolved against Application.Current.Host.Source, so it lands beside the
        /// application package; without a current application it throws.
        /// </summary>
        private Uri GetAbsoluteUri()
        {
            Uri uri = NavigateUri;

            if (uri.IsAbsoluteUri)
                return uri;

            if (Application.Current == null)
                throw new NotSupportedException(SystemResources.ERR_LINK_NOAPPLICATION);

            return new Uri(Application.Current.Host.Source, uri);
        }

        private void Navigate()
        {
            Uri uri = GetAbsoluteUri();
            // An empty or missing TargetName opens the link in the current frame.
            string targetName = string.IsNullOrEmpty(TargetName) ? "_self" : TargetName;

            if (!uri.IsAbsoluteUri || !IsSafeScheme(uri.Scheme))
                throw new InvalidOperationException(string.Format(SystemResources.ERR_INVALID_LINK_URI, uri.ToString()));

            try
            {
                // Holding Control forces a new window, overriding TargetName.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    LinkLabel.OpenUrl(uri, "_blank");
                else
                    LinkLabel.OpenUrl(uri, targetName);
            }
            catch (InvalidOperationException ex)
            {
                // The original failure is kept as the inner exception, and the message names the
                // URI.
                throw new InvalidOperationException(string.Format(SystemResources.ERR_LINK_FAILED, uri.ToString()), ex);
            }
        }

        protected virtual void OnClick()
        {
            // Navigation is skipped at design time. Because Navigate runs before Click is raised,
            // a navigation exception stops Click handlers from running.
            if (NavigateUri != null && !DesignerProperties.GetIsInDesignMode(this))
                Navigate();

            if (null != Click)
                Click(this, EventArgs.Empty);
        }
        #endregion

        #region Focus Rectangle
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Focus states are applied only while the control is enabled, the same condition the
            // mouse states use.
            if (IsEnabled)
                GoToState(true, "Focused");
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            if (IsEnabled)
                GoToState(true, "Unfocused");
        }
        #endregion

        #region Tools
        private static HtmlElement VerifyGhostAnchor()
        {
            if (ghostAnchor == null)
            {
                // The anchor is hidden and appended to the page body on first use; the static
                // field then keeps it for all later calls.
                ghostAnchor = HtmlPage.Document.CreateElement("a");
                ghostAnchor.SetAttribute("target", "_blank");
                ghostAnchor.SetStyleAttribute("display", "none");
                HtmlPage.Document.Body.AppendChild(ghostAnchor);
            }

            return ghostAnchor;
        }

        public static void OpenUrl(Uri uri, string targetName)
        {
            HtmlElement anchor = VerifyGhostAnchor();

            if (anchor != null)
            {
                // The shared anchor's href and target are overwritten on every call, so each click
                // carries only the current link's values.
                anchor.SetAttribute("href", uri.ToString());
                anchor.SetAttribute("target", targetName);
                // Invoking the DOM click follows the link just as a user click would, honouring
                // the target frame name.
                anchor.Invoke("click", new object[0]);
            }
            else
            {
                // Without an anchor, the fallback navigates the window directly and ignores
                // targetName.
                HtmlPage.Window.Navigate(uri);
            }
        }

        #endregion
    }
}
