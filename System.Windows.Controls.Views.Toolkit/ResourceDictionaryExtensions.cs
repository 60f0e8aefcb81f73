/*
 * Lets a DependencyObject be added to or removed from a ResourceDictionary keyed by its Name,
 * generating a Name through ElementNaming when an unnamed object is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace System.Windows
{
    public static class ResourceDictionaryExtensions
    {
        public static void Add(this ResourceDictionary dictionary, object val)
        {
            // Null values and objects that are not DependencyObject are silently ignored, here and
            // in Remove.
            if (val != null && val is DependencyObject)
            {
                var key = ElementNaming.Default.NameObject(val as DependencyObject);
                dictionary.Add(key, val);
            }
        }

        public static void Remove(this ResourceDictionary dictionary, object val)
        {
            if (val != null && val is DependencyObject)
            {
                DependencyObject d = (DependencyObject)val;
                var key = d.GetValue(FrameworkElement.NameProperty);
                if (key != null && dictionary.Contains(key))
                {
                    dictionary.Remove(key.ToString());
                }
            }
        }

    }
}
