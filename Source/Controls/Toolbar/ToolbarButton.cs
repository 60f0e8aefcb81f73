/*
 * A toolbar button that acts either as a plain command or, when given a group name, latches into a
 * pressed state shared exclusively with its group. It keeps its visual state in step with
 * IsPressed, optionally loads a symbol resource into its template, and shows its content presenter
 * only when there is content. Clicks are reported through the owning Toolbar set as ParentToolbar.
 */
namespace System.Windows.Controls {
	public class ToolbarButton : ButtonBase {
		#region Fields (14) 

		private const string STYLE_COMMAND = "ToolbarButtonCommand";
		private const string STYLE_SEPARATOR = "ToolbarButtonSeparator";
		private const string STYLE_CONTROL = "ToolbarButtonControl";

		public static readonly DependencyProperty GroupNameProperty = ContentControlBase.RegisterDependencyProperty(typeof(ToolbarButton), "GroupName", typeof(string));

		public static readonly DependencyProperty IsPressedProperty = ContentControlBase.RegisterDependencyProperty(typeof(ToolbarButton), "IsPressed", typeof(bool));

		public static readonly DependencyProperty ValueProperty = ContentControlBase.RegisterDependencyProperty(typeof(ToolbarButton), "Value", typeof(object));


		private Toolbar _ParentToolbar;


		private ResourceControl symbol;
		private ResourcePath _ResourcePath;
		private ContentPresenter contentPresenter;

		#endregion Fields 

		#region Constructors (1) 

		public ToolbarButton() {
			DefaultStyleKey = typeof(ToolbarButton);
			GroupName = string.Empty;
			IsPressed = false;
		}

		#endregion Constructors 

		#region Methods (4) 

		// Public Methods (1) 

		public override void LoadResource(Type assemblyType, string resourceName) {
			// Only stores the path; the symbol is loaded in OnApplyTemplate, so a path set after
			// the template has been applied takes effect only at the next template application.
			_ResourcePath = new ResourcePath(assemblyType, resourceName);
		}

		// Public Methods (1) 

		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			symbol = VerifyTemplateChild<ResourceControl>("Symbol");
			if (symbol != null && _ResourcePath != null) {
				symbol.LoadResource(_ResourcePath);
			}
			contentPresenter = VerifyTemplateChild<ContentPresenter>("contentPresenter");
			if (contentPresenter != null) {
				contentPresenter.Content = Content;
				// The presenter is collapsed when there is no content, so an empty presenter takes
				// no room.
				contentPresenter.Visibility = (contentPresenter.Content == null) ? Visibility.Collapsed : Visibility.Visible;
			}
			// Applies the visual state matching IsPressed now that the template's states exist.
			GoToState(true, (IsPressed) ? "Pressed" : "Normal");
		}




		#region Properties (3) 

		// Internal Properties (1) 

		internal Toolbar ParentToolbar {
			get { return _ParentToolbar; }
			set { _ParentToolbar = value; }
		}

		#endregion Properties 

		#region Properties (3) 
		protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e) {
			if (e.Property == ToolbarButton.GroupNameProperty) {
				// A null group name is normalised to the empty string, which marks a plain command
				// button.
				this.GroupName = (e.NewValue == null) ? string.Empty : e.NewValue.ToString();
			}
			else if (e.Property == ToolbarButton.IsPressedProperty) {
				this.IsPressed = (bool)e.NewValue;
			}
			else if (e.Property == ToolbarButton.ValueProperty) {
				this.Value = e.NewValue;
			}
			else {
				base.OnDependencyPropertyChanged(e);
			}
		}

		protected override void OnContentChanged(object oldContent, object newContent) {
			base.OnContentChanged(oldContent, newContent);
			if (contentPresenter != null) {
				contentPresenter.Content = newContent;
				contentPresenter.Visibility = (contentPresenter.Content == null) ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		/// <summary>
		/// Gets or sets the name of the group.  Any <see cref="ToolbarButton"/> with the same group
		/// name will be considered in the same namespace for mutually exclusive behavior.
		/// </summary>
		/// <value>The name of the group.</value>
		public string GroupName {
			get {
				object v = GetValue(GroupNameProperty);
				return (v != null) ? v.ToString() : string.Empty;
			}
			set {
				SetValue(GroupNameProperty, value);
			}
		}

		public object Value {
			get { return GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}


		#endregion Properties 



		public bool IsPressed {
			get { return (bool)GetValue(IsPressedProperty); }
			set {
				SetValue(IsPressedProperty, value);
				// Every assignment also moves the visual state, so a pressed button shows Pressed
				// whatever the pointer does.
				GoToState(true, (value) ? "Pressed" : "Normal");
			}
		}






		#endregion Methods 



		#region Events (related) (11) 

		protected override void OnMouseEnter(Input.MouseEventArgs e) {
			// Here and in OnMouseLeave, hover handling is skipped while pressed so a latched
			// button keeps its Pressed look.
			if (!IsPressed) {
				base.OnMouseEnter(e);
			}
		}

		protected override void OnMouseLeave(Input.MouseEventArgs e) {
			if (!IsPressed) {
				base.OnMouseLeave(e);
			}
		}

		protected override void OnMouseLeftButtonUp(Input.MouseButtonEventArgs e) {
			// Command buttons let the base release capture and update states, then report a click
			// only if the pointer is released inside ClientRect.
			if (string.IsNullOrEmpty(GroupName)) {
				// Base implementation does all the work for command buttons (no visual states impacted)
				base.OnMouseLeftButtonUp(e);
				if (ClientRect.Contains(e.GetPosition(this))) ParentToolbar.DispatchCommandClick(this);
			}
			else {
				// Grouped buttons bypass the base handler so their latched state is not reset. The
				// button releases capture itself, and a release inside ClientRect latches it
				// through the toolbar. If it is still not pressed afterwards, the state is chosen
				// from where the pointer ended up.
				if (IsEnabled) {
					ReleaseMouseCapture();
					Point position = e.GetPosition(this);
					if (ClientRect.Contains(position)) ParentToolbar.DispatchCommandClick(this);
					if (!IsPressed) {
						if (ClientRect.Contains(position)) {
							GoToState(true, "MouseOver");
						}
						else {
							GoToState(true, "Normal");
						}
					}
				}
			}
		}




		#endregion Events (related) 
	}
}
