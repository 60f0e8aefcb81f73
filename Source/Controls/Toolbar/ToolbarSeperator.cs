/*
 * A template-only control that just selects its own default style key.
 */
namespace System.Windows.Controls {
	public class ToolbarSeperator : ControlBase {

		#region Constructors (1) 

		public ToolbarSeperator() {
			DefaultStyleKey = typeof(ToolbarSeperator);

		}

		#endregion Constructors 
	}
}
