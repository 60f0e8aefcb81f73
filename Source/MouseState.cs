namespace System.Windows
{
    /// <summary>
    /// Represents the various states of the mouse pointer.
    /// </summary>
    public enum MouseState
    {
        /// <summary>
        /// Indicates control is currently in a normal state.
        /// </summary>
        Normal,

        /// <summary>
        /// Indicates the mouse pointer is over the control.
        /// </summary>
        MouseOver,

        /// <summary>
        /// Indicates the mouse is currently pressed over the control.
        /// </summary>
        Pressed
    }
}
