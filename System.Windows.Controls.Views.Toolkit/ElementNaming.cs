/*
 * Hands out unique names from a lazily created single instance, using two counters that start at 0
 * and grow by one on each call.
 */
using System.Windows;
using System.Windows.Controls;

namespace System.Windows
{
    internal class ElementNaming
    {
        private static ElementNaming _Instance;
        private long timerId;
        private long controlId;

        private ElementNaming()
        {
        }

        public static ElementNaming Default
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ElementNaming();
                }
                return _Instance;
            }
        }

        public string GetTimerName()
        {
            return string.Format("Timer{0}", timerId++);
        }

        public string GetControlName(string typePrefix)
        {
            // The counter is shared by all prefixes, so naming a Storyboard and then a Grid yields
            // Storyboard0 and Grid1.
            return string.Format("{0}{1}", typePrefix, controlId++);
        }

        // Names a dependency object, if it has no name already.
        public string NameObject(DependencyObject depObject)
        {
            object value = depObject.GetValue(FrameworkElement.NameProperty);
            // An existing non-empty Name is kept and returned; otherwise the runtime type name
            // plus the next counter value is set as the Name.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                value = GetControlName(depObject.GetType().Name);
                depObject.SetValue(FrameworkElement.NameProperty, value);
            }
            return value.ToString();
        }
    }
}
