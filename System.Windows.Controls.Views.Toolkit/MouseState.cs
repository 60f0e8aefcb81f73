namespace System.Windows
{
    /// <summary>
    /// Defines the available mouse states
    /// </summary>
    public enum MouseState
    {
        /// <summary>
        /// The mouse button is in the up positions
        /// </summary>
        Normal,
        /// <summary>
        /// The mouse is over the object
        /// </summary>
        MouseOver,
        /// <summary>
        /// The mouse button is in the down position
        /// </summary>
        Pressed
    }
}
