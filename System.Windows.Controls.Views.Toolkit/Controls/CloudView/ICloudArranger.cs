using System.Windows.Controls;

namespace System.Windows.Controls
{
    /// <summary>
    /// Describes a CloudArranger object that describes how items should be positioned in the ItemsPresenter,
    /// and on what axies
    /// </summary>
    public interface ICloudArranger
    {
        /// <summary>
        /// Gets the Title of the CloudArranger
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Gets the Text for the lower left quadrant of the arranger
        /// </summary>
        string MinAxisLabel { get; }
        /// <summary>
        /// Gets the text for the upper right quadrant of the arranger
        /// </summary>
        string MaxAxisLabel { get; }
        /// <summary>
        /// Gets or sets the artifact property to use for vertical placement
        /// </summary>
        string VerticalAxisField { get; set; }
        /// <summary>
        /// Gets or sets the artifact property to use for horizontal placement
        /// </summary>
        string HorizontalAxisField { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether or not the vertical values should use the absolute minimum
        /// instead of the true minimum
        /// </summary>
        /// <remarks>
        /// When doing vertical sorts, the minimum value can get kind of large or small. Trading Relevancy
        /// usually works best where the minimum value is top. Other sorts, like created date are better when
        /// the bottom values are more important.
        /// </remarks>
        bool VerticalUseAbsoluteMinimum { get; set; }
        /// <summary>
        /// Arrange the child elements within the CloudViewPresenter in the options provided
        /// </summary>
        /// <param name="items">An instance of CloudViewItems</param>
        /// <param name="viewportSize">The size of the ItemsPanel</param>
        void ArrangeChildren(CloudViewItems items, Size viewportSize);
    }
}
