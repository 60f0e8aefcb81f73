/*
 * Carries the toolbar button whose click Toolbar reports through its ButtonClicked event.
 */
namespace System.Windows.Controls {
  public class ToolbarButtonEventArgs : EventArgs {
    #region Fields (1) 
    public readonly ToolbarButton Button = null;
    #endregion Fields 

    #region Constructors (1) 

    public ToolbarButtonEventArgs(ToolbarButton button) {
      Button = button;
    }

    #endregion Constructors 
  }
}
