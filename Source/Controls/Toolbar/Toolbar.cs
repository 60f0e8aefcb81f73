/*
 * Hosts ToolbarButton items and gives grouped buttons mutually exclusive pressed states. Each
 * generated button container gets this toolbar as ParentToolbar and is mirrored in Buttons. A
 * button's click comes back through DispatchCommandClick, which unpresses the rest of its group,
 * presses it and raises ButtonClicked.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace System.Windows.Controls {
	public class Toolbar : SelectionItemsControl {
		#region Fields (5) 

		public event EventHandler<ToolbarButtonEventArgs> ButtonClicked;

		public static DependencyProperty CornerRadiusProperty = RegisterDependencyProperty(typeof(Toolbar), "CornerRadius", typeof(CornerRadius));

		private Grid root;
		private Rectangle baseFill;

		private ToolbarButtons _Buttons = new ToolbarButtons();

		#endregion Fields 

		#region Constructors (1) 

		public Toolbar() {
			DefaultStyleKey = typeof(Toolbar);
			Width = 200;
		}

		#endregion Constructors 

		#region Properties (3) 
		protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e) {
			if (e.Property == CornerRadiusProperty) {
				this.CornerRadius = (CornerRadius)e.NewValue;
			}
			else {
				base.OnDependencyPropertyChanged(e);
			}
		}

		public CornerRadius CornerRadius {
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		public ToolbarButtons Buttons { 
			get { return _Buttons; }
		}
		#endregion Properties 

		#region Methods (1) 

		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			root = VerifyTemplateChild<Grid>("Root");
			baseFill = VerifyTemplateChild<Rectangle>("BaseFill");
		}


		#region Layout (1) 

		/// <summary>
		/// Sets MinWidth to the final width before arranging, so later layout passes keep at least
		/// that width. It hides rather than overrides the base Arrange, so only calls through a
		/// Toolbar reference reach it.
		/// </summary>
		public void Arrange(Rect rectFinal) {
			this.MinWidth = rectFinal.Width;
			base.Arrange(rectFinal);
		}

		#endregion Layout 


		#region Operate Toolbar Buttons (3) 

		internal void DispatchCommandClick(ToolbarButton button) {
			if(button != null) {
				// Buttons with no group name only raise the event. If three buttons share one
				// group name, clicking the middle one unpresses the other two and leaves it
				// pressed; clicking an already pressed button keeps it pressed and still raises
				// ButtonClicked.
				if(!String.IsNullOrEmpty(button.GroupName)) {
					foreach (ToolbarButton b in Buttons) {
						if(b != button && (string.Compare(b.GroupName, button.GroupName) == 0)) {
							b.IsPressed = false;
						}
					}
					button.IsPressed = true;
				}
				OnButtonClick(button);
			}
		}
		protected virtual void OnButtonClick(ToolbarButton button) {
			if (null != button && null != ButtonClicked) ButtonClicked(this, new ToolbarButtonEventArgs(button));
		}
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is ToolbarButton;
		}

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			base.PrepareContainerForItemOverride(element, item);
			if(element is ToolbarButton) {
				ToolbarButton tb = (ToolbarButton)element;
				// This back-reference is what the button's mouse-up handler uses to report clicks.
				tb.ParentToolbar = this;
				if(!Buttons.Contains(tb)) Buttons.Add(tb);
			}
		}

		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			base.ClearContainerForItemOverride(element, item);
			if(element is ToolbarButton) {
				ToolbarButton tb = (ToolbarButton)element;
				if(Buttons.Contains(tb)) Buttons.Remove(tb);
			}
		}
		public void SetButtonState(ToolbarButton button, bool state) {
			// Pressing a button that is an item goes through DispatchCommandClick, so group
			// exclusivity applies and ButtonClicked fires; releasing a button, or pressing one not
			// in Items, only sets IsPressed and raises no event.
			if (null != button && state && Items.Contains(button)) {
				DispatchCommandClick(button);
			}
			else if (null != button) {
				button.IsPressed = state;
			}
		}



		#endregion Operate Toolbar Buttons 




		#endregion Methods 
	}
}
