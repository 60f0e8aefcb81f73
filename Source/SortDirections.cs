namespace System.Windows
{
    /// <summary>
    /// Represenats the possible directions a sort operation can occur.
    /// </summary>
    public enum SortDirections
    {
        /// <summary>
        /// Indicates sort should be ascending order.
        /// </summary>
        Ascending,

        /// <summary>
        /// Indicates sort should be descending ordering.
        /// </summary>
        Descending
    }
}
