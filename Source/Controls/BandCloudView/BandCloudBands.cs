using System.Collections.Generic;
using System.Windows;

namespace System.Windows.Controls
{
    /// <summary>
    /// A collection of bands
    /// </summary>
    class BandCloudBands : List<BandCloudBand>
    {
    }
}
