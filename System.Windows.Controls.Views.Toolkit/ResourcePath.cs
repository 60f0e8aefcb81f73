/*
 * Identifies a resource by its ID plus an assembly, given either as a Type or as an assembly name;
 * the class only stores these values.
 */
using System;

namespace System.Windows
{
    public class ResourcePath
    {
        #region AssemblyType
        private Type _AssemblyType;
        public Type AssemblyType
        {
            get { return _AssemblyType; }
            set { _AssemblyType = value; }
        }
        #endregion

        #region AssemblyName
        private string _AssemblyName;
        public string AssemblyName
        {
            get { return _AssemblyName; }
            set { _AssemblyName = value; }
        }
        #endregion

        #region ResourceId
        private string _ResourceId;
        public string ResourceId
        {
            get { return _ResourceId; }
            set { _ResourceId = value; }
        }
        #endregion

        /// <summary>
        /// Each constructor sets only one of the two assembly identifiers, so AssemblyName stays
        /// null here and AssemblyType stays null in the string overload.
        /// </summary>
        public ResourcePath(Type assemblyType, string resourceId)
        {
            this.AssemblyType = assemblyType;
            this.ResourceId = resourceId;
        }

        public ResourcePath(string assemblyName, string resourceId)
        {
            this.AssemblyName = assemblyName;
            this.ResourceId = resourceId;
        }

        public ResourcePath()
        {
        }
    }
}
