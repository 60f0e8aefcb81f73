namespace System.Windows.Controls
{
	/// <summary>
	/// Repesents a behavior for cloud view.
	/// </summary>
	public interface ICloudArranger
	{
        /// <summary>
        /// Gets the title of the view.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the achronicmal axis label.
        /// </summary>
        string MinAxisLabel { get; }

        /// <summary>
        /// Gets the chronological axis label.
        /// </summary>
        string MaxAxisLabel { get; }

		/// <summary>
		/// Gets or sets the field of the object to use for the vertical axis.
		/// </summary>
		string VerticalAxisField { get; set; }
		
		/// <summary>
		/// Gets or sets the field of the object to use for the horizontal axis.
		/// </summary>
		string HorizontalAxisField { get; set; }
		
		/// <summary>
		/// Gets or sets the value indicating if the vertcal axis should
		/// be calucalted as absolute values.
		/// </summary>
		bool VerticalUseAbsoluteMinimum { get; set; }
		
		/// <summary>
		/// Allows the arranger to store and compute postion values.
		/// </summary>
		/// <param name="items">
		/// The items in the cloud view that need positional values.
		/// </param>
		/// <param name="viewportSize">
		/// The size of control view area.
		/// </param>
		void ArrangeChildren(System.Windows.Controls.CloudViewItems items, Size viewportSize);
	}
}
