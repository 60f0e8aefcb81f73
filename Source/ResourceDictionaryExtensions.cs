using System;
using System.Collections.Generic;
using System.Windows;

namespace System.Windows
{
    ///<summary>
    /// Provides additional capabilities to the ResourceDictionary class.
    ///</summary>
    public static class ResourceDictionaryExtensions
    {
        ///<summary>
        /// Adds an object to this resource dictionary.
        ///</summary>
        ///<param name="dictionary">Resource dictionary instance to add objects to.</param>
        ///<param name="val">Object to add to the resources collection.</param>
        public static void Add(this ResourceDictionary dictionary, object val)
        {
            //In silverlight element names with the same value will overwrite each other - a naive dictionary add operation could fail
            if (val != null && val is DependencyObject)
            {
                // The key is the element's Name, generated when missing. Null or
                // non-DependencyObject values are silently ignored. Two objects that already share
                // a Name collide like any duplicate key.
                string name = ElementNaming.Default.NameObject((DependencyObject)val);
                dictionary.Add(name, val);
            }
        }

        ///<summary>
        /// Removes an object from a ResourceDictionary, by extracting it's Name property.
        ///</summary>
        ///<param name="dictionary">The dictionary to remove the object from.</param>
        ///<param name="val">The object to remove from the dictionary.</param>
        public static void Remove(this ResourceDictionary dictionary, object val)
        {
            // The lookup uses the object's current Name. If the name changed after adding, nothing
            // is removed. Null, non-DependencyObject or absent entries are ignored.
            DependencyObject obj;
            object name;
            //In silverlight element names with the same value will overwrite each other - a naive dictionary remove operation could fail
            if (val != null && val is DependencyObject)
            {
                obj = (DependencyObject)val;
                name = obj.GetValue(FrameworkElement.NameProperty);
                if (name != null && dictionary.Contains(name))
                    dictionary.Remove(name.ToString());
            }
        }
    }
}
