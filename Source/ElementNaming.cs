using System.Windows;

namespace System.Windows
{
    ///<summary>
    /// Provides naming assistance for elements, so they can be added to resource dictionaries.
    ///</summary>
    internal class ElementNaming
    {
        /// <summary>
        /// Created on first access of Default and kept for the rest of the run.
        /// </summary>
        static ElementNaming _Instance = null;
        ElementNaming() { }
        ///<summary>
        /// Provides access to the default instance of the ElementNaming object.
        ///</summary>
        public static ElementNaming Default
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ElementNaming();
                return _Instance;
            }
        }
        /// <summary>
        /// Timer names and control names use separate counters. Numbers only increase and are never
        /// reused.
        /// </summary>
        long timerId = 0;
        ///<summary>
        /// Creates automatic timer names.
        ///</summary>
        ///<returns></returns>
        public string GetTimerName()
        {
            return string.Format("Timer{0}", timerId++);
        }
        long controlId = 0;
        ///<summary>
        /// Creates automatic control names for a given prefix.
        ///</summary>
        ///<param name="typePrefix">Prefix of the object type name.</param>
        ///<returns></returns>
        public string GetControlName(string typePrefix)
        {
            // One counter is shared across all prefixes. GetControlName("Storyboard") returns
            // "Storyboard0", and a following GetControlName("Border") returns "Border1".
            return string.Format("{0}{1}", typePrefix, controlId++);
        }

        ///<summary>
        /// Names a dependency object, if it has no name already.
        ///</summary>
        ///<param name="depObject">Dependency object to names.</param>
        ///<returns></returns>
        public string NameObject(DependencyObject depObject)
        {
            object objName = depObject.GetValue(FrameworkElement.NameProperty);
            // An existing non-empty name is kept as it is, so only unnamed objects get a
            // counter-based name.
            if (objName == null || string.IsNullOrEmpty(objName.ToString()))
            {
                // The prefix is the runtime type's short name, for example "Storyboard".
                objName = GetControlName(depObject.GetType().Name);
                depObject.SetValue(FrameworkElement.NameProperty, objName);
            }
            return objName.ToString();
        }
    }
}
