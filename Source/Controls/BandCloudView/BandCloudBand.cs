using System.Windows;

namespace System.Windows.Controls
{
    /// <summary>
    /// A band is a set of items within a common area vertically, sorted horizontally.
    /// </summary>
    class BandCloudBand
    {
        double m_Y;

        /// <summary>
        /// Gets or sets the vertical position of the band.
        /// </summary>
        public double Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        BandCloudViewItems m_Items;

        /// <summary>
        /// Gets or sets the items which have been assigned to this band.
        /// </summary>
        public BandCloudViewItems Items
        {
            get { return m_Items; }
            set { m_Items = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandCloudBand"/> class.
        /// </summary>
        public BandCloudBand()
        {
            this.Y = 0;
            // Starts with an empty item list so items can be added straight away. The setter still
            // accepts null, so this only holds until Items is reassigned.
            this.Items = new BandCloudViewItems();
        }
    }
}
