using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    /// <summary>
    /// A control that creates a spinning "busy" screen
    /// </summary>
    [TemplateVisualState(Name = "Running", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "NotRunning", GroupName = "CommonStates")]
    public class ControlProgress : ControlBase
    {
        #region Private Members
        private const double DEF_SIZE = 64;
        private bool _Active;
        #endregion

        /// <summary>
        /// Gets a Value indicating if the progress control is currently active
        /// </summary>
        public bool Active
        {
            get { return _Active; }
        }

        /// <summary>
        /// Initializes a new instance of the ControlProgress control
        /// </summary>
        public ControlProgress()
        {
            DefaultStyleKey = typeof(ControlProgress);
            // Hit testing is off so the overlay never takes mouse input from the content under it.
            IsHitTestVisible = false;
            // Show centres the control using DEF_SIZE, so this default size must match it.
            base.Width = base.Height = DEF_SIZE;
        }

        /// <summary>
        /// Responsible for "wiring up" parts of the template to the code behind
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // After a template is applied the control starts in NotRunning, and Active stays false
            // until Show is called.
            GoToState(true, "NotRunning");
        }

        /// <summary>
        /// Show the progress meter.
        /// </summary>
        /// <remarks>
        /// This method also puts the progress meter in the middle of the visual tree UI element
        /// if the parent is a framework element
        /// </remarks>
        public void Show()
        {
            if (base.Visibility == Windows.Visibility.Collapsed)
            {
                base.Visibility = Windows.Visibility.Visible;
            }

            if (this.Parent != null && this.Parent is FrameworkElement)
            {
                FrameworkElement p = (FrameworkElement)this.Parent;
                // For example, a 200 by 100 parent places the control at (68, 18).
                LayoutHelper.SetVisualLocation(this, (p.ActualWidth - DEF_SIZE) / 2, (p.ActualHeight - DEF_SIZE) / 2);
                this.Width = DEF_SIZE;
                this.Height = DEF_SIZE;
                base.Arrange(new Rect(
                    (p.ActualWidth - DEF_SIZE) / 2,
                    (p.ActualHeight - DEF_SIZE) / 2,
                    DEF_SIZE,
                    DEF_SIZE
                ));
            }

            // Active reports whether the Running transition succeeded. If the template lacks that
            // state, Active stays false.
            _Active = GoToState(true, "Running");
        }

        /// <summary>
        /// Hide the progress meter
        /// </summary>
        public void Hide()
        {
            // Active is cleared only when the move to NotRunning succeeds. If that transition
            // fails, Active keeps its previous value.
            _Active = !GoToState(true, "NotRunning");
        }
    }
}
