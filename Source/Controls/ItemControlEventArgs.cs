/*
 * Event data carrying a single ItemControl, fixed at construction in a read-only field.
 */
namespace System.Windows.Controls {
	public class ItemControlEventArgs : EventArgs {
		#region Fields (1) 

		public readonly ItemControl Control = null;

		#endregion Fields 

		#region Constructors (1) 

		public ItemControlEventArgs(ItemControl control) {
			this.Control = control;
		}

		#endregion Constructors 
	}
}
