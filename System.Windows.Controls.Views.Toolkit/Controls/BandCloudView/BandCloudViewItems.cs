/*
 * List of cloud item containers, kept in the order they are revealed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace System.Windows.Controls
{
    public class BandCloudViewItems : List<BandCloudViewItem>
    {
    }
}
