namespace System.Windows.Controls
{
    /// <summary>
    /// Represents a collection of TileView items.
    /// </summary>
    public class TileViewItems : Collections.Generic.List<TileViewItem>
    {
        /// <summary>
        /// Instantiates a new instance of the TileViewItems class.
        /// </summary>
        public TileViewItems() { }
    }
}
