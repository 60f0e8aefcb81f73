/*
 * A plain list of ToolbarButton, used for a toolbar's generated buttons.
 */
using System.Collections.Generic;

namespace System.Windows.Controls {
	public class ToolbarButtons : List<ToolbarButton> {

	}
}
