/*
 * Defines a separator control whose only code points its default style key at its own type, so its
 * look comes wholly from the matching style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    public class ToolbarSeperator : ControlBase
    {
        public ToolbarSeperator() : base()
        {
            DefaultStyleKey = typeof(ToolbarSeperator);
        }
    }
}
