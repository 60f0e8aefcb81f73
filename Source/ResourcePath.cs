namespace System.Windows
{
    /// <summary>
    /// Defines a location opj an assembly.
    /// </summary>
    public class ResourcePath
    {
        /// <summary>
        /// Gets or sets a representative type in the location assembly.
        /// </summary>
        public Type AssemblyType
        {
            // Values are stored as given, with no check for null.
            get { return _AssemblyType; }
            set { _AssemblyType = value; }
        }
        private Type _AssemblyType;

        /// <summary>
        /// Gets or sets the name of the assembly to load.
        /// </summary>
        public string AssemblyName
        {
            get { return _AssemblyName; }
            set { _AssemblyName = value; }
        }
        private string _AssemblyName;

        /// <summary>
        /// Gets or sets the full name of the resource within the assembly.
        /// </summary>
        public string ResourceId
        {
            get { return _ResourceId; }
            set { _ResourceId = value; }
        }
        private string _ResourceId;

        /// <summary>
        /// Instantiates a new instance of the ResourcePaht class.
        /// </summary>
        /// <param name="assemblyType">Represenatitve assembly type to load.</param>
        /// <param name="resourceId">Full name of the resource to load within the assembly.</param>
        public ResourcePath(Type assemblyType, string resourceId)
        {
            // This constructor leaves AssemblyName null. Callers reading a ResourcePath must
            // handle either AssemblyType or AssemblyName being unset.
            AssemblyType = assemblyType;
            ResourceId = resourceId;
        }

        /// <summary>
        /// Instantiates a new instance of the ResourcePaht class.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly to load.</param>
        /// <param name="resourceId">Full name of the resource to load within the assembly.</param>
        public ResourcePath(string assemblyName, string resourceId)
        {
            // AssemblyType stays null here. The parameterless constructor leaves all three
            // properties null until they are set.
            AssemblyName = assemblyName;
            ResourceId = resourceId;
        }

        /// <summary>
        /// Instantiates a new instance of the ResourcePaht class.
        /// </summary>
        public ResourcePath() { }
    }
}
