/*
 * Holds the TileViewItem containers a TileView has prepared, in the order its reveal animation
 * visits them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    public class TileViewItems : List<TileViewItem>
    {
    }
}
