namespace System.Windows
{
    /// <summary>
    /// Defines the available sorting directions
    /// </summary>
    public enum SortDirections
    {
        /// <summary>
        /// Specifies ascending sorting
        /// </summary>
        Ascending,
        /// <summary>
        /// Specifies descending sorting
        /// </summary>
        Descending
    }
}
