using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// Represents a control that displays a hyperlink. The control raises a Click event.
    /// </summary>
    [TemplatePart(Name = "Text", Type = typeof(TextBlock))]
    public class LinkLabel : ControlBase
    {
        /// <summary>
        /// Identifies the NavigateUri dependency property.
        /// </summary>
        public static readonly DependencyProperty NavigateUriProperty = RegisterDependencyProperty(typeof(LinkLabel), "NavigateUri", typeof(Uri));

        /// <summary>
        /// Identifies the TargetName dependency property.
        /// </summary>
        public static readonly DependencyProperty TargetNameProperty = RegisterDependencyProperty(typeof(LinkLabel), "TargetName", typeof(string));

        /// <summary>
        /// Identifies the TextAlignment dependency property.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty = RegisterDependencyProperty(typeof(LinkLabel), "TextAlignment", typeof(TextAlignment));

        /// <summary>
        /// Identifies the TextWrapping dependency property.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty = RegisterDependencyProperty(typeof(LinkLabel), "TextWrapping", typeof(TextWrapping));

        /// <summary>
        /// Identifies the Text dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty = RegisterDependencyProperty(typeof(LinkLabel), "Text", typeof(string));

        /// <summary>
        /// One hidden anchor is shared by every LinkLabel. It is created on the first navigation
        /// and then stays in the page body.
        /// </summary>
        private static HtmlElement ghostAnchor = null;

        /// <summary>
        /// Occurs when the Click is raised for a hyperlink.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Initializes a new instance of the LinkLabel class.
        /// </summary>
        public LinkLabel()
        {
            DefaultStyleKey = typeof(LinkLabel);
            // These run through the setters before any template exists, so at this point only the
            // property values are stored.
            TextAlignment = TextAlignment.Left;
            TextWrapping = TextWrapping.NoWrap;
            Loaded += new RoutedEventHandler( OnLoaded );
        }

        /// <summary>
        /// Pushes Text to the TextBlock again after load, showing null as empty.
        /// </summary>
        private void OnLoaded( object sender, RoutedEventArgs e )
        {
            if( text != null )
            {
                text.Text = string.IsNullOrEmpty( Text ) ? string.Empty : Text;
            }
        }

        /// <summary>
        /// Event notification for control development.
        /// </summary>
        /// <param name="e">The DependencyProperty changed event.</param>
        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Values arriving through the property system, such as XAML or bindings, pass through
            // the public setters so they reach the template TextBlock. The setters' SetValue sees
            // an equal value and does not recurse. A null Text or TargetName is stored again as
            // empty, which causes one more callback before it settles.
            if (e.Property == LinkLabel.NavigateUriProperty)
            {
                NavigateUri = e.NewValue as Uri;
            }
            else if (e.Property == LinkLabel.TargetNameProperty)
            {
                TargetName = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            }
            else if (e.Property == LinkLabel.TextAlignmentProperty)
            {
                TextAlignment = (TextAlignment)e.NewValue;
            }
            else if (e.Property == LinkLabel.TextWrappingProperty)
            {
                TextWrapping = (TextWrapping)e.NewValue;
            }
            else if (e.Property == LinkLabel.TextProperty)
            {
                Text = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            }
            else
            {
                base.OnDependencyPropertyChanged(e);
            }
        }

        /// <summary>
        /// Gets or sets the text for a LinkLabel.
        /// </summary>
        public string Text
        {
            get 
            { 
                // Never returns null; an unset or null value reads as empty.
                object value = GetValue( TextProperty );

                return value == null ? string.Empty : value.ToString(); 
            }

            set
            {
                SetValue(TextProperty, value);

                // Until the template is applied, text is null, and OnApplyTemplate copies the
                // value over later.
                if( text != null )
                {
                    text.Text = Text;
                }
            }
        }

        /// <summary>
        /// Gets or sets the navigate URI.
        /// </summary>
        public Uri NavigateUri
        {
            get { return (Uri)GetValue(NavigateUriProperty); }

            set { SetValue(NavigateUriProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name of the target.
        /// </summary>
        public string TargetName
        {
            get 
            {
                // Null reads as empty, which Navigate treats as "_self".
                object val = GetValue( TargetNameProperty );

                return val == null ? string.Empty : val.ToString();
            }

            set { SetValue(TargetNameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text alignment.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }

            set 
            {
                SetValue(TextAlignmentProperty, value);

                if( text != null )
                {
                    text.TextAlignment = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text wrapping.
        /// </summary>
        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }

            set 
            {
                SetValue(TextWrappingProperty, value);

                if( text != null )
                {
                    text.TextWrapping = value;
                }
            }
        }

        private TextBlock text;

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The TextBlock named "Text" receives every text setting. Without it, the mouse
            // handlers below do nothing because they all require it.
            text = VerifyTemplateChild<TextBlock>( "Text" );

            if( text != null )
            {
                text.Text = Text;
                text.TextAlignment = TextAlignment;
                text.TextWrapping = TextWrapping;
            }
        }

        /// <summary>
        /// Invoked when an unhandled MouseEnter attached event is raised from this element. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The MouseEventArgs that contains the event data.</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if( IsEnabled && text != null )
            {
                // The hover state is set only when the pointer is within the text's bounds, not
                // anywhere over the control.
                Point mousePoint = e.GetPosition( text );

                Rect textBounds = LayoutHelper.GetBounds( text );

                if( textBounds.Contains( mousePoint ) )
                {
                    GoToState( true, "MouseOver" );
                }
            }
        }

        /// <summary>
        /// Invoked when an unhandled MouseLeave attached event is raised from this element. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The MouseEventArgs that contains the event data.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            if( IsEnabled )
            {
                GoToState( true, "Normal" );
            }
        }

        /// <summary>
        /// Invoked when an unhandled MouseMove attached event is raised from this element. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The MouseEventArgs that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if( IsEnabled && text != null )
            {
                Point mousePoint = e.GetPosition( text );

                Rect textBounds = LayoutHelper.GetBounds( text );

                // Keeps the hover state in step as the pointer crosses the edge of the text inside
                // the control.
                GoToState( true, textBounds.Contains( mousePoint ) ? "MouseOver" : "Normal" );
            }
        }

        /// <summary>
        /// Invoked when an unhandled MouseLeftButtonDown routed event is raised on this element. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The MouseButtonEventArgs that contains the event data.</param>
        protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if( IsEnabled && text != null )
            {
                // Capture happens even for a press outside the text, so the matching button-up
                // always arrives here.
                CaptureMouse();

                Point mousePoint = e.GetPosition(text);

                Rect textBounds = LayoutHelper.GetBounds(text);

                if( textBounds.Contains( mousePoint ) )
                {
                    GoToState( true, "Pressed" );
                }
            }
        }

        /// <summary>
        /// Invoked before the MouseLeftButtonUp event is handled. Implement this method in a derived class to handle this event in instances where the derived class always marks event data as handled in strategies such as System.Windows.Controls.Primitives.ButtonBase handling Click.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if( IsEnabled && text != null )
            {
                // The position is read before capture is released. A release outside the text
                // bounds cancels the click.
                Point mousePoint = e.GetPosition( text );

                ReleaseMouseCapture();

                Rect textBounds = LayoutHelper.GetBounds(text);

                if( textBounds.Contains( mousePoint ) )
                {
                    GoToState( true, "MouseOver" );

                    // Navigation runs inside OnClick, and an exception from it propagates out of
                    // this handler.
                    OnClick();
                }
                else
                {
                    GoToState( true, "Normal" );
                }
            }
        }

        /// <summary>
        /// Only these schemes are allowed, compared without regard to case. Any other scheme makes
        /// Navigate throw.
        /// </summary>
        private bool IsSafeScheme(string scheme)
        {
            if (!scheme.Equals("http", StringComparison.OrdinalIgnoreCase) &&
                !scheme.Equals("https", StringComparison.OrdinalIgnoreCase) &&
                !scheme.Equals("file", StringComparison.OrdinalIgnoreCase) &&
                !scheme.Equals("mailto", StringComparison.OrdinalIgnoreCase) &&
                !scheme.Equals("mms", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        private Uri GetAbsoluteUri()
        {
            Uri uri = NavigateUri;
            // A relative NavigateUri is resolved against Host.Source. For example, "page.html"
            // against ".../ClientBin/App.xap" gives ".../ClientBin/page.html".
            if (uri.IsAbsoluteUri)
            {
                return uri;
            }
            else
            {
                // Without a running application, a relative link cannot be resolved.
                if (Application.Current == null)
                {
                    throw new NotSupportedException(SystemResources.ERR_LINK_NOAPPLICATION);
                }
                return new Uri(Application.Current.Host.Source, uri);
            }
        }

        private void Navigate()
        {
            Uri navUri = GetAbsoluteUri();
            // An empty TargetName opens the link in the current frame.
            string target = string.IsNullOrEmpty(TargetName) ? "_self" : TargetName;

            // The check comes after resolution, so a relative link must also end up with an
            // allowed scheme.
            if (!navUri.IsAbsoluteUri || !IsSafeScheme(navUri.Scheme))
            {
                throw new InvalidOperationException(String.Format(SystemResources.ERR_INVALID_LINK_URI, navUri.ToString()));
            }

            try
            {
                // Holding Ctrl always opens a new window, overriding TargetName.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    LinkLabel.OpenUrl(navUri, "_blank");
                }
                else
                {
                    LinkLabel.OpenUrl(navUri, target);
                }
            }
            catch (InvalidOperationException ex)
            {
                // Failures from OpenUrl are rethrown with the link in the message, and the
                // original is kept as the inner exception.
                throw new InvalidOperationException(String.Format(SystemResources.ERR_LINK_FAILED, navUri.ToString()), ex);
            }
        }

        /// <summary>
        /// Raises the Click event for a hyperlink.
        /// </summary>
        protected virtual void OnClick()
        {
            // Design mode and a null NavigateUri skip navigation but still raise Click. If
            // Navigate throws, Click is not raised.
            if ((NavigateUri != null) && !DesignerProperties.GetIsInDesignMode(this))
            {
                this.Navigate();
            }

            if (this.Click != null)
            {
                // Call other event handlers
                this.Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invoked whenever an unhandled GotFocus event reaches this element in its route.
        /// </summary>
        /// <param name="e">The event data for the GotFocus event.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus( e );

            if( IsEnabled )
            {
                GoToState( true, "Focused" );
            }
        }

        /// <summary>
        /// Invoked whenever an unhandled LostFocus event reaches this element in its route.
        /// </summary>
        /// <param name="e">The event data for the LostFocus event.</param>
        protected override void OnLostFocus( RoutedEventArgs e )
        {
            base.OnLostFocus( e );

            if( IsEnabled )
            {
                GoToState( true, "Unfocused" );
            }
        }

        /// <summary>
        /// Open an Uri in the specified target frame.
        /// </summary>
        /// <param name="uri">The Uri to navigate the frame to.</param>
        /// <param name="targetName">The frame to navigate.</param>
        public static void OpenUrl( Uri uri, string targetName )
        {
            // Clicking the anchor honours targetName. The fallback navigates the current window
            // and ignores targetName.
            HtmlElement anchor = VerifyGhostAnchor();

            if( anchor != null )
            {
                // href and target are overwritten on every call, so the shared anchor carries
                // nothing from one link to the next.
                anchor.SetAttribute("href", uri.ToString() );
                anchor.SetAttribute("target", targetName );
                anchor.Invoke("click");
            }
            else
            {
                HtmlPage.Window.Navigate( uri );
            }
        }

        private static HtmlElement VerifyGhostAnchor()
        {
            if( ghostAnchor == null )
            {
                ghostAnchor = HtmlPage.Document.CreateElement("a");
                // OpenUrl always replaces this initial target before it clicks the anchor.
                ghostAnchor.SetAttribute("target", "_blank");
                // Hidden so that adding the anchor to the body leaves the visible page unchanged.
                ghostAnchor.SetStyleAttribute("display", "none");
                HtmlPage.Document.Body.AppendChild(ghostAnchor);
            }

            return ghostAnchor;
        }
    }
}
