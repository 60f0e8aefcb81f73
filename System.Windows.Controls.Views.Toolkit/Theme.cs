/*
 * Keeps a single shared Theme, created on first access to Current, that loads a theme
 * ResourceDictionary from a resource URI. LoadTheme first loads the XAML into the root visual's
 * resources when the root is a FrameworkElement. It then parses the same resource again into its
 * own dictionary and raises ThemeChanged when that parse yields a ResourceDictionary.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Automation.Peers;
using System.Windows.Markup;
using System.Windows.Resources;

namespace System.Windows
{
    public class Theme
    {
        /// <summary>
        /// Created lazily by Current. The private constructor makes Current the only way to get an
        /// instance.
        /// </summary>
        private static Theme _Current;
        ResourceDictionary _Dictionary;
        public event EventHandler ThemeChanged;

        private Theme()
        {
        }

        public static Theme Current
        {
            get
            {
                if (_Current == null)
                {
                    _Current = new Theme();
                }
                return _Current;
            }
        }

        public void LoadTheme(Uri resourceUri)
        {
            // A null URI selects the toolkit's generic theme resource.
            Uri nextUri = resourceUri ?? new Uri("System.Windows.Controls.Views.Toolkit;component/Themes/generic.xaml", UriKind.Relative);

            if (Application.Current.RootVisual != null &&
                Application.Current.RootVisual is FrameworkElement)
                Application.LoadComponent(((FrameworkElement)Application.Current.RootVisual).Resources, nextUri);

            // The resource is read a second time, separately from the LoadComponent call, so the
            // dictionary is built even when no root visual is set yet.
            StreamResourceInfo info = Application.GetResourceStream(nextUri);

            using (StreamReader stream = new StreamReader(info.Stream))
            {
                string themeXaml = stream.ReadToEnd();

                this._Dictionary = XamlReader.Load(themeXaml) as ResourceDictionary;
                // If the XAML root is not a ResourceDictionary, _Dictionary becomes null and
                // ThemeChanged is not raised.
                if (_Dictionary != null)
                {
                    if (ThemeChanged != null)
                        ThemeChanged(this, EventArgs.Empty);
                }
            }
        }

    }
}
