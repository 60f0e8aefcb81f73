/*
 * Holds one row of a band cloud layout, meaning its vertical offset and the view items assigned to
 * it, plus a plain list type for collecting rows.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace System.Windows.Controls
{
    class BandCloudBand
    {
        public BandCloudBand()
        {
            this.Y = 0;
            this.Items = new BandCloudViewItems();
        }

        public double Y
        {
            get;
            set;
        }

        public BandCloudViewItems Items
        {
            get;
            set;
        }
    }

    class BandCloudBands : System.Collections.Generic.List<BandCloudBand>
    {
        public BandCloudBands()
        {
        }
    }
}
