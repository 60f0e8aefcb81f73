/*
 * Provides a named list type for a Toolbar's button containers, and the event data that carries
 * the clicked button to ButtonClicked handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    public class ToolbarButtons : List<ToolbarButton>
    {
    }

    public class ToolbarButtonEventArgs : EventArgs
    {
        public readonly ToolbarButton Button;

        public ToolbarButtonEventArgs(ToolbarButton button)
        {
            this.Button = button;
        }
    }


}
