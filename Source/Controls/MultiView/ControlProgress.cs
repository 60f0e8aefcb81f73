namespace System.Windows.Controls
{
    /// <summary>
    /// Represents a progress indicator that shows/hides with
    /// a spinning throbber animation.
    /// </summary>
    [TemplateVisualState(Name = "Running", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "NotRunning", GroupName = "CommonStates")]
    public class ControlProgress : ControlBase
    {
        /// <summary>
        /// Represents the default height/width of ControlProgress.
        /// </summary>
        private const double DEF_SIZE = 64;

        /// <summary>
        /// Contains current animation status.
        /// </summary>
        private bool _Active = false;

        /// <summary>
        ///  Instantiates a new instance of the ControlProgress class.
        /// </summary>
        public ControlProgress()
            : base()
        {
            DefaultStyleKey = typeof(ControlProgress);

            // Control should disable background hit-testing
            IsHitTestVisible = false;

            // Set default size
            Width = Height = DEF_SIZE;
        }

        /// <summary>
        /// Gets whether the progress animation is active.
        /// </summary>
        public bool Active
        {
            // This reflects the outcome of the last visual state change, not Visibility.
            get { return _Active; }
        }

        /// <summary>
        /// Called when the element and its logical children are built.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call comes first so the template is in place before the starting state is
            // set.
            base.OnApplyTemplate();

            // Make sure to start in stopped state
            GoToState(true, "NotRunning");
        }

        /// <summary>
        /// Shows the progress indicator and begins animating.
        /// </summary>
        public void Show()
        {
            // Make sure visible
            if (Visibility == Visibility.Collapsed)
                Visibility = Visibility.Visible;

            // Center on parent
            if (Parent != null && Parent is FrameworkElement)
            {
                FrameworkElement parent = (FrameworkElement)Parent;
                LayoutHelper.SetVisualLocation(this,
                    (parent.ActualWidth - DEF_SIZE) / 2,
                    (parent.ActualHeight - DEF_SIZE) / 2);
                // The size is reset to DEF_SIZE because the centering offsets assume a 64x64 box.
                Width = DEF_SIZE; Height = DEF_SIZE;
                // The arranged rect matches the visual location. For a 200x100 parent it is (68,
                // 18, 64, 64). A parent smaller than 64 gives negative offsets.
                Arrange(new Rect((parent.ActualWidth - DEF_SIZE) / 2, (parent.ActualHeight - DEF_SIZE) / 2, DEF_SIZE, DEF_SIZE));
            }

            // Set to active/animating state
            _Active = GoToState(true, "Running");
        }

        /// <summary>
        /// Hides the progress indicator and ends animating.
        /// </summary>
        public void Hide()
        {
            // Active ends up true only when the transition to NotRunning is not made. Hide never
            // collapses the control, so it stays visible.
            _Active = !GoToState(true, "NotRunning");
        }
    }
}
