/*
 * Shows items as a scrollable cloud whose positions come from a selectable arranger, with
 * magnification and a staggered fade-in. Template parts supply an axis combo box, axis labels, a
 * magnification slider and a ScrollViewer whose items presenter hosts a CloudPanel. The panel is
 * found lazily during arrange and given this view as ParentView. Choosing an arranger in the combo
 * box sets CurrentArranger, which hides the tracked item containers and raises ArrangerChanged.
 * ArrangeCloudItems then hands those containers and the usable viewport size to the arranger, and
 * AnimateCloudItems reveals them one by one on a timer marshalled to the dispatcher.
 */
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace System.Windows.Controls {
	[TemplatePart(Name="AxisSelector", Type=typeof(ComboBox))]
	public class CloudView : SelectionItemsControl {
		#region Fields (13) 

		public static readonly DependencyProperty ArrangersProperty = RegisterDependencyProperty(typeof(CloudView), "Arrangers", typeof(CloudArrangers));

		private ComboBox axisSelector;
		private TextBlock axisLeftLabel;
		private TextBlock axisRightLabel;
		private TextBlock relevancyLabel;
		private ScrollViewer viewer;
		private Slider magSlider;
		private TextBlock magLabel;
		private System.Threading.Timer animTimer;

		public static readonly DependencyProperty UseItemAnimationProperty = RegisterDependencyProperty(typeof(CloudView), "UseItemAnimation", typeof(bool));

		public event EventHandler MagnificationChanged;

		public event EventHandler ArrangerChanged;

		private CloudArrangers arrangers = null;
		private ICloudArranger _CurrentArranger = null;
		private CloudPanel cloudPanel = null;
		/// <summary>
		/// Containers currently realised by the ItemsControl, added in
		/// PrepareContainerForItemOverride and removed in ClearContainerForItemOverride; these, not
		/// Items, are what arrangers position and the animation reveals.
		/// </summary>
		private CloudViewItems _Items = new CloudViewItems();
		/// <summary>
		/// Index of the next container to start animating; AdvanceAnimation moves it forward and
		/// stops the timer once it reaches _Items.Count.
		/// </summary>
		private int animIndex = 0;

		#endregion Fields 

		#region Constructors (1) 

		public CloudView() {
			DefaultStyleKey = typeof(CloudView);
			Arrangers = CloudArrangers.Default;
			UseItemAnimation = true;
			animTimer = new System.Threading.Timer(OnAnimateItemLoop);
			// A due time and period of -1 keep the timer idle until AnimateCloudItems starts it.
			animTimer.Change(-1, -1);
		}

		#endregion Constructors 

		#region Properties (5) 
		/// <summary>
		/// Forwards changes of the two registered properties to their CLR setters; for Arrangers
		/// this rewires the CollectionChanged subscription and rebinds the combo box.
		/// </summary>
		protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e) {
			if (e.Property == ArrangersProperty) {
				Arrangers = e.NewValue as CloudArrangers;
			}
			else if (e.Property == UseItemAnimationProperty) {
				UseItemAnimation = (bool)e.NewValue;
			}
			else {
				base.OnDependencyPropertyChanged(e);
			}
		}

		public bool UseItemAnimation {
			get { return (bool)GetValue(UseItemAnimationProperty); }
			set { SetValue(UseItemAnimationProperty, value); }
		}


		public double Magnification {
			get {
				// Without the slider part there is no stored magnification, so reads give 1.0 and
				// writes are dropped.
				return (magSlider != null) ? magSlider.Value : 1.0;
			}
			set {
				if (magSlider != null) magSlider.Value = value;
			}
		}

		public Size ViewportSize {
			get {
				if (viewer != null) {
					// Keeps a 48-unit margin on each axis, clamped at zero: a 500 by 300 viewer
					// gives 452 by 252.
					return new Size(Math.Max(0, viewer.ActualWidth - 48), Math.Max(0, viewer.ActualHeight - 48));
				}
				return Size.Empty;
			}
		}
		public CloudArrangers Arrangers {
			get { return arrangers; }
			set {
				// Null is ignored, so once a collection is set there always is one; the old
				// collection is unhooked first so its changes no longer trigger rebinding.
				if (value != null) {
					if (arrangers != null) arrangers.CollectionChanged -= OnArrangersChanged;
					arrangers = value;
					arrangers.CollectionChanged += OnArrangersChanged;
					BindArrangers();
				}
			}
		}
		public ICloudArranger CurrentArranger {
			get { return _CurrentArranger; }
			set {
				_CurrentArranger = value;
				// Null is stored but updates no labels and raises no event. For a real arranger
				// every tracked container is made transparent, so items stay hidden until
				// something such as AnimateCloudItems shows them again.
				if (_CurrentArranger != null) {
					if (axisLeftLabel != null) axisLeftLabel.Text = _CurrentArranger.MinAxisLabel;
					if (axisRightLabel != null) axisRightLabel.Text = _CurrentArranger.MaxAxisLabel;
					if (_Items != null) {
						for (int i = 0; i < _Items.Count; i++) {
							_Items[i].Opacity = 0;
						}
					}
					if (null != ArrangerChanged) ArrangerChanged(this, EventArgs.Empty);
				}
			}
		}
		#endregion Properties 

		#region Methods (16) 

		/// <summary>
		/// Rebuilds the combo box when the arranger collection changes, skipping null entries, and
		/// selects the first entry; CurrentArranger follows only through OnArrangerSelected once
		/// OnApplyTemplate has attached that handler.
		/// </summary>
		private void OnArrangersChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			if (axisSelector != null) {
				axisSelector.Items.Clear();
				for(int i=0; i<arrangers.Count; i++) {
					ICloudArranger arranger = arrangers[i];
					if( arranger != null ) {
						ComboBoxItem cbItem = new ComboBoxItem();
						cbItem.Content = arranger.Title;
						cbItem.Tag = arranger;
						axisSelector.Items.Add(cbItem);
					}
				}
				if(axisSelector.Items.Count > 0) axisSelector.SelectedItem = axisSelector.Items[0] as ComboBoxItem;
			}
		}
		/// <summary>
		/// Fills the combo box from Arrangers, tagging each item with its arranger, selects the
		/// first one and sets CurrentArranger from it directly. Does nothing before the template
		/// supplies the combo box, which is why OnApplyTemplate calls it again.
		/// </summary>
		private void BindArrangers() {
			if (axisSelector != null) {
				axisSelector.Items.Clear();
				for(int i=0; i<arrangers.Count; i++) {
					ICloudArranger arranger = arrangers[i];
					ComboBoxItem cbItem = new ComboBoxItem();
					cbItem.Content = arranger.Title;
					cbItem.Tag = arranger;
					axisSelector.Items.Add(cbItem);
				}
				if(axisSelector.Items.Count > 0) {
					axisSelector.SelectedItem = axisSelector.Items[0] as ComboBoxItem;
					if (axisSelector.SelectedItem != null) {
						ComboBoxItem cbItem = axisSelector.SelectedItem as ComboBoxItem;
						if (cbItem != null) {
							ICloudArranger arranger = cbItem.Tag as ICloudArranger;
							if (arranger != null) CurrentArranger = arranger;
						}
					}
				}
				axisSelector.InvalidateArrange();
			}
		}
		internal void CenterScrollOrigin() {
			if (viewer != null) {
				// Scrolls to half of each scrollable extent, e.g. a ScrollableWidth of 400 gives a
				// horizontal offset of 200.
				viewer.ScrollToHorizontalOffset(viewer.ScrollableWidth / 2);
				viewer.ScrollToVerticalOffset(viewer.ScrollableHeight / 2);
			}
		}
		protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			base.OnItemsChanged(e);
			// The panel is only known after VerifyPanel has run in an arrange pass; before that,
			// item changes rely on the base layout alone.
			if(cloudPanel != null) cloudPanel.InvalidateMeasure();
		}
		protected override bool IsItemItsOwnContainerOverride(object item) {
			return item is CloudViewItem;
		}

		protected override DependencyObject GetContainerForItemOverride() {
			return new CloudViewItem();
		}

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
			base.PrepareContainerForItemOverride(element, item);
			if (element is CloudViewItem) {
				CloudViewItem cvi = (CloudViewItem)element;
				if (!_Items.Contains(cvi)) _Items.Add(cvi);
				// With animation on, new containers start invisible and wait for AnimateCloudItems
				// to reveal them.
				cvi.Opacity = (UseItemAnimation) ? 0.0 : 1;
			}
		}

		protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
			if (element is CloudViewItem) {
				CloudViewItem cvi = (CloudViewItem)element;
				if (_Items.Contains(cvi)) _Items.Remove(cvi);
			}
			base.ClearContainerForItemOverride(element, item);
		}


		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			axisSelector = VerifyTemplateChild<ComboBox>("AxisSelector");
			axisLeftLabel = VerifyTemplateChild<TextBlock>("AxisLeftLabel");
			axisRightLabel = VerifyTemplateChild<TextBlock>("AxisRightLabel");
			relevancyLabel = VerifyTemplateChild<TextBlock>("RelevancyLabel");
			magSlider = VerifyTemplateChild<Slider>("MagSlider");
			viewer = VerifyTemplateChild<ScrollViewer>("ScrollViewer");
			magLabel = VerifyTemplateChild<TextBlock>("MagLabel");

			RepeatButton templateButton = GetTemplateChild("TopAxisLabel") as RepeatButton;
			if (templateButton != null) ToolTipService.SetToolTip(templateButton, SystemResources.MORE_RELEVANT);
			templateButton = GetTemplateChild("BottomAxisLabel") as RepeatButton;
			if (templateButton != null) ToolTipService.SetToolTip(templateButton, SystemResources.LESS_RELEVANT);
			if (axisSelector != null) {
				// The handler is hooked before BindArrangers so that selecting the first entry
				// also flows through OnArrangerSelected.
				axisSelector.SelectionChanged += OnArrangerSelected;
				BindArrangers();
			}
			if (magSlider != null) {
				magSlider.ValueChanged += OnMagnificationChanged;
			}
			if (relevancyLabel != null) relevancyLabel.Text = SystemResources.RELEVANCY;
		}
		private void OnArrangerSelected(object sender, SelectionChangedEventArgs e) {
			if (axisSelector != null && axisSelector.SelectedItem != null) {
				ComboBoxItem cbItem = axisSelector.SelectedItem as ComboBoxItem;
				if (cbItem != null) {
					CurrentArranger = cbItem.Tag as ICloudArranger;
				}
			}
		}
		private void OnMagnificationChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
			// The percentage is truncated toward zero: 1.25 shows 125%, 0.999 shows 99%.
			if (null != magLabel) magLabel.Text = String.Format("{0}%", (int)(Magnification * 100));
			if (null != cloudPanel) {
				cloudPanel.Magnification = Magnification;
			}
			if (null != MagnificationChanged) MagnificationChanged(this, EventArgs.Empty);
		}
		private void VerifyPanel() {
			if (cloudPanel == null) {
				if (viewer != null && viewer.Content != null) {
					// Assumes the ScrollViewer's content is an ItemsPresenter; any other content
					// makes this cast throw. Only the first CloudPanel child is taken and cached,
					// so the search runs once.
					ItemsPresenter presenter = (ItemsPresenter)viewer.Content;
					int count = VisualTreeHelper.GetChildrenCount(presenter);
					for (int i = 0; i < count; i++) {
						DependencyObject dep = VisualTreeHelper.GetChild(presenter, i);
						if (dep is CloudPanel) {
							cloudPanel = (CloudPanel)dep;
							cloudPanel.ParentView = this;
							break;
						}
					}
				}
			}
		}


		#region Update World Layout (2) 

		/// <summary>
		/// Takes one tile's size off the viewport to reserve room for a tile: a 452 by 252 viewport
		/// and a 100 by 40 tile give a cloud size of 352 by 212. Without a viewer, ViewportSize is
		/// Size.Empty and the clamping yields zero.
		/// </summary>
		internal void ArrangeCloudItems(Size tileSize) {
			if (_Items.Count > 0 && CurrentArranger != null) {
				Size vps = ViewportSize;
				Size cloudSize = new Size(Math.Max(0, vps.Width - tileSize.Width), Math.Max(0, vps.Height - tileSize.Height));
				CurrentArranger.ArrangeChildren(_Items, cloudSize);
			}
		}


		#endregion Update World Layout 


		#region Item Animation (3) 

		// Internal Methods (1) 

		internal void AnimateCloudItems() {
			// Hides every container, restarts from the first and fires the timer at once and then
			// every 50 ms.
			for (int i = 0; i < _Items.Count; i++) {
				_Items[i].Opacity = 0.0;
			}
			animIndex = 0;
			animTimer.Change(0, 5 * 10);
		}

		// Private Methods (2) 

		private void OnAnimateItemLoop(object context) {
			// The timer calls back on a thread-pool thread, so each tick is marshalled to the UI
			// thread before it touches any container.
			Dispatcher.BeginInvoke(AdvanceAnimation);
		}

		private void AdvanceAnimation() {
			// Starts one container per tick, so ten containers take ten ticks, about half a
			// second, and the eleventh tick stops the timer. The bounds check also covers
			// containers removed while the animation runs.
			if (animIndex >= 0 && animIndex < _Items.Count) {
				_Items[animIndex].StartAnimation();
				animIndex++;
			}
			else {
				animTimer.Change(-1, -1);
			}
		}


		#endregion Item Animation 

		protected override Size ArrangeOverride(Size finalSize) {
			// The panel is located here because the items presenter has produced it by arrange
			// time; invalidating its arrange afterwards lets it re-place items for the new size.
			VerifyPanel();
			Size layoutSize = base.ArrangeOverride(finalSize);
			if (cloudPanel != null) cloudPanel.InvalidateArrange();
			return layoutSize;
		}




		#endregion Methods 
	}
}
