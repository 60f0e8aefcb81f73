/*
 * Holds a single process-wide theme reached through the lazily created Current instance. LoadTheme
 * applies implicit styles from a XAML resource dictionary to the application's root visual, then
 * parses the same resource into a ResourceDictionary and raises ThemeChanged when that parse
 * succeeds.
 */
using System.Windows.Controls.Theming;
using System.IO;
using System.Windows.Resources;

namespace System.Windows
{
    public class Theme
    {
        static Theme _Current = null;
        ResourceDictionary _Dictionary = null;
        public event EventHandler ThemeChanged = null;
        /// <summary>
        /// Private, so Current is the only way to get an instance.
        /// </summary>
        Theme()
        {
        }
        public static Theme Current
        {
            get
            {
                if( null == _Current ) _Current = new Theme();
                return _Current;
            }
        }
        public void LoadTheme( Uri resourceUri )
        {
            // A null URI selects the toolkit's generic.xaml theme.
            Uri source = resourceUri ?? new Uri( "System.Windows.Controls.Views.Toolkit;component/Themes/generic.xaml", UriKind.RelativeOrAbsolute );
            // With no root visual yet, styling is skipped, but the dictionary is still loaded and
            // ThemeChanged can still fire.
            if( null != Application.Current.RootVisual )
            {
                FrameworkElement element = Application.Current.RootVisual as FrameworkElement;
                if( null != element )
                {
                    ImplicitStyleManager.SetResourceDictionaryUri( element, source );
                    ImplicitStyleManager.SetApplyMode( element, ImplicitStylesApplyMode.OneTime );
                    ImplicitStyleManager.Apply( element );
                }
            }
            StreamResourceInfo info = Application.GetResourceStream( source );
            using( StreamReader reader = new StreamReader( info.Stream ) )
            {
                string xaml = reader.ReadToEnd();
                _Dictionary = Markup.XamlReader.Load( xaml ) as ResourceDictionary;

                // ThemeChanged fires only when the resource parses to a ResourceDictionary.
                if( null != _Dictionary )
                {
                    if( null != ThemeChanged )
                        ThemeChanged( this, EventArgs.Empty );
                }
            }
        }
    }
}
