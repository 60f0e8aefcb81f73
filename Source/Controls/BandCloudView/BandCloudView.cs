/*
 * Presents a selectable set of item containers laid out by a BandCloudPanel inside a template
 * ScrollViewer, and exposes the horizontal and vertical sort fields, directions and band count
 * that layout reads. Changing a sort field or direction invalidates measure, so the panel lays out
 * again. Every prepared container is kept in order in _Items and, when UseItemAnimation is on,
 * starts hidden. AnimateItems then uses a thread-pool timer that marshals to the UI thread every
 * 50 ms and starts one item's reveal storyboard per tick. During arrange the view finds its
 * BandCloudPanel among the ItemsPresenter's children and gives the panel a reference back to
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;

namespace System.Windows.Controls
{
    public class BandCloudView : SelectionItemsControl
    {
        #region Public Fields

        /// <summary>
        /// Every property below is registered through the base helper, so any change, including one
        /// from a binding or style, reaches OnDependencyPropertyChanged, which replays it through
        /// the CLR setter so that the setter's side effects run.
        /// </summary>
        public static readonly DependencyProperty UseItemAnimationProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "UseItemAnimation", typeof(bool));

        public static readonly DependencyProperty HorizontalSortFieldProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "HorizontalSortField", typeof(string));

        public static readonly DependencyProperty HorizontalSortDirectionProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "HorizontalSortDirection", typeof(SortDirections));

        public static readonly DependencyProperty VerticalSortFieldProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "VerticalSortField", typeof(string));

        public static readonly DependencyProperty VerticalSortDirectionProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "VerticalSortDirection", typeof(SortDirections));

        /// <summary>
        /// Kept at 5 or more by the Bands setter.
        /// </summary>
        public static readonly DependencyProperty BandsProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "Bands", typeof(int));

        public static readonly DependencyProperty SortBindingsProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "SortBindings", typeof(SortBindings));

        public static readonly DependencyProperty VerticalAxisTopLabelProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "VerticalAxisTopLabel", typeof(string));

        public static readonly DependencyProperty VerticalAxisBottomLabelProperty = RegisterDependencyProperty(typeof(BandCloudView),
            "VerticalAxisBottomLabel", typeof(string));

        #endregion
        #region Private Fields

        private ScrollViewer viewer;
        /// <summary>
        /// Optional template parts: either may be null, and tooltip updates skip a missing one.
        /// </summary>
        private RepeatButton topAxisLabel, bottomAxisLabel;
        /// <summary>
        /// Containers in the order they were prepared, and the sequence the reveal animation walks.
        /// </summary>
        private BandCloudViewItems _Items = new BandCloudViewItems();
        private BandCloudPanel bandPanel;
        /// <summary>
        /// A System.Threading timer: its callback runs on a pool thread, not the UI thread.
        /// </summary>
        private Timer animTimer;
        /// <summary>
        /// Index in _Items of the next container to reveal.
        /// </summary>
        private int animIndex = 0;

        #endregion

        #region Constructor

        public BandCloudView()
        {
            DefaultStyleKey = typeof(BandCloudView);

            UseItemAnimation = true;

            Bands = 10;

            HorizontalSortDirection = SortDirections.Descending;
            VerticalSortDirection = SortDirections.Descending;
            // Each instance gets its own SortBindings object rather than a shared default.
            this.SortBindings = new SortBindings();

            VerticalAxisTopLabel = SystemResources.MORE_RELEVANT;
            VerticalAxisBottomLabel = SystemResources.LESS_RELEVANT;

            // Created stopped. Change(-1, -1) keeps it idle until AnimateItems starts it.
            animTimer = new Timer(new TimerCallback(OnAnimateItemLoop));
            animTimer.Change(-1, -1);
        }

        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Re-setting the same value does not raise another change, so this replay ends after
            // one pass. For Bands, a bound 3 is stored, replayed as 5, and the 5 replays once more
            // with no change.
            if (e.Property == UseItemAnimationProperty) UseItemAnimation = (bool)e.NewValue;
            else if (e.Property == HorizontalSortFieldProperty) HorizontalSortField = e.NewValue != null ? e.NewValue.ToString() : string.Empty;
            else if (e.Property == VerticalSortFieldProperty) VerticalSortField = e.NewValue != null ? e.NewValue.ToString() : string.Empty;
            else if (e.Property == HorizontalSortDirectionProperty) HorizontalSortDirection = (SortDirections)e.NewValue;
            else if (e.Property == VerticalSortDirectionProperty) VerticalSortDirection = (SortDirections)e.NewValue;
            else if (e.Property == VerticalAxisTopLabelProperty) VerticalAxisTopLabel = e.NewValue != null ? e.NewValue.ToString() : string.Empty;
            else if (e.Property == VerticalAxisBottomLabelProperty) VerticalAxisBottomLabel = e.NewValue != null ? e.NewValue.ToString() : string.Empty;
            else if (e.Property == BandsProperty) Bands = (int)e.NewValue;
            else if (e.Property == SortBindingsProperty) SortBindings = (SortBindings)e.NewValue;
            else base.OnDependencyPropertyChanged(e);
        }

        #endregion
        #region Public Properties

        public bool UseItemAnimation
        {
            get { return (bool)GetValue(UseItemAnimationProperty); }
            set { SetValue(UseItemAnimationProperty, value); }
        }

        public int Bands
        {
            get { return (int)GetValue(BandsProperty); }
            // Clamped before storing, so 3 becomes 5 and 12 stays 12.
            set { SetValue(BandsProperty, Math.Max(5, value)); }
        }

        public SortBindings SortBindings
        {
            get { return (SortBindings)GetValue(SortBindingsProperty); }
            set { SetValue(SortBindingsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the binding path of the object to be used to calculate distribution.
        /// </summary>
        public string HorizontalSortField
        {
            // A null stored value reads back as an empty string.
            get { return GetValue(HorizontalSortFieldProperty) == null ? string.Empty: GetValue(HorizontalSortFieldProperty).ToString(); }
            // Measure is invalidated so the panel lays out again with the new field.
            set { SetValue(HorizontalSortFieldProperty, value); InvalidateMeasure();}
        }

        /// <summary>
        /// Gets or sets the direction to be used to calculate distribution.
        /// </summary>
        public SortDirections HorizontalSortDirection
        {
            get { return (SortDirections)GetValue(HorizontalSortDirectionProperty); }
            set { SetValue(HorizontalSortDirectionProperty, value); InvalidateMeasure(); }
        }

        /// <summary>
        /// Gets or sets the binding path of the object to be used to calculate distribution.
        /// </summary>
        public string VerticalSortField
        {
            get { return GetValue(VerticalSortFieldProperty) == null ? string.Empty : GetValue(VerticalSortFieldProperty).ToString(); }
            set { SetValue(VerticalSortFieldProperty, value); InvalidateMeasure(); }
        }

        /// <summary>
        /// Gets or sets the direction to be used to calculate distribution.
        /// </summary>
        public SortDirections VerticalSortDirection
        {
            get { return (SortDirections)GetValue(VerticalSortDirectionProperty); }
            set { SetValue(VerticalSortDirectionProperty, value); InvalidateMeasure(); }
        }

        /// <summary>
        /// Gets or sets the tooltip label for the top of the vertical axis.
        /// </summary>
        public string VerticalAxisTopLabel
        {
            get
            {
                object value = GetValue(VerticalAxisTopLabelProperty);
                return value != null ? value.ToString() : string.Empty;
            }
            // Before the template is applied the label parts are null and this does nothing.
            // OnApplyTemplate applies the tips later.
            set { SetValue(VerticalAxisTopLabelProperty, value); UpdateVerticalAxisTips(); }
        }

        /// <summary>
        /// Gets or sets the tooltip label for the bottom of the vertical axis.
        /// </summary>
        public string VerticalAxisBottomLabel
        {
            get
            {
                object value = GetValue(VerticalAxisBottomLabelProperty);
                return value != null ? value.ToString() : string.Empty;
            }
            set { SetValue(VerticalAxisBottomLabelProperty, value); UpdateVerticalAxisTips(); }
        }


        public Size ViewportSize
        {
            // Takes 48 from each dimension of the scroll viewer, never going below 0. For example,
            // 400x300 gives 352x252. Before the template is applied the result is Size.Empty.
            get { return viewer != null ? new Size(Math.Max(0, viewer.ActualWidth - 48), Math.Max(0, viewer.ActualHeight - 48)) : Size.Empty; }
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether the specified item is, or is eligible to be, its own container.
        /// </summary>
        /// <param name="item">The content to check.</param>
        /// <returns>Protected. true if the item is, or is eligible to be, its own container; otherwise, false.</returns>
        /// <seealso cref="GetContainerForItemOverride"/>
        /// <seealso cref="PrepareContainerForItemOverride"/>
        /// <seealso cref="ClearContainerForItemOverride"/>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // A BandCloudViewItem placed directly in Items is used as is. Any other item gets a
            // container from GetContainerForItemOverride.
            return (item is BandCloudViewItem);
        }

        /// <summary>
        /// Gets the container object that is used to display the specified item.
        /// </summary>
        /// <returns>The container object that is used to display the specified item or null.</returns>
        /// <seealso cref="IsItemItsOwnContainerOverride"/>
        /// <seealso cref="PrepareContainerForItemOverride"/>
        /// <seealso cref="ClearContainerForItemOverride"/>
        protected override DependencyObject GetContainerForItemOverride()
        {
            BandCloudViewItem item = new BandCloudViewItem();
            // When animating, new containers start invisible so that the reveal storyboard can
            // fade them in.
            item.Opacity = UseItemAnimation ? 0 : 1;
            return item;
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            if (element is BandCloudViewItem)
            {
                BandCloudViewItem i = (BandCloudViewItem)element;

                // The container is dropped from the animation list, so a later AnimateItems skips
                // it.
                if (_Items.Contains(i)) _Items.Remove(i);
            }
        }

        /// <summary>
        /// Prepares the container for an item, tracking it and hiding it when items are animated in.
        /// </summary>
        /// <param name="element">The container that is used to display the specified item.</param>
        /// <param name="item">The item to display.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The base adds the container to its own selection list and may select it.
            base.PrepareContainerForItemOverride(element, item);

            if (element is BandCloudViewItem)
            {
                BandCloudViewItem itemContainer = (BandCloudViewItem)element;

                // The guard keeps a container that is prepared again from being listed twice.
                if (!_Items.Contains(itemContainer)) _Items.Add(itemContainer);

                // Opacity is reset on every prepare, so a reused container is hidden again before
                // its next reveal.
                itemContainer.Opacity = UseItemAnimation ? 0 : 1;
            }
        }

        internal BandCloudViewItems ViewItems
        {
            get { return _Items; }
        }

        internal void AnimateItems()
        {
            // Restarts from the first container. The first tick fires at once and the rest follow
            // every 50 ms. With 20 items the last starts about 950 ms in, and the 21st tick stops
            // the timer.
            animIndex = 0;
            animTimer.Change(0, 50);
        }

        private void OnAnimateItemLoop(object context)
        {
            // UI objects may only be touched on the dispatcher thread, so the work is queued
            // there.
            Dispatcher.BeginInvoke(new Action(AdvanceAnimation));
        }

        private void AdvanceAnimation()
        {
            // The range check also copes with the list shrinking between ticks. Any index outside
            // the list stops the timer.
            if (animIndex >= 0 && animIndex < _Items.Count)
            {
                _Items[animIndex].StartAnimation();
                animIndex++;
            }
            else
            {
                animTimer.Change(-1, -1);
            }
        }

        public override void OnApplyTemplate()
        {
            // The scroll viewer is required and throws when missing outside design mode. The axis
            // labels are optional.
            viewer = this.VerifyTemplateChild<ScrollViewer>("ScrollViewer");
            topAxisLabel = GetTemplateChild("TopAxisLabel") as RepeatButton;
            bottomAxisLabel = GetTemplateChild("BottomAxisLabel") as RepeatButton;

            UpdateVerticalAxisTips();

            base.OnApplyTemplate();
        }

        private void UpdateVerticalAxisTips()
        {
            if (topAxisLabel != null) ToolTipService.SetToolTip(topAxisLabel, VerticalAxisTopLabel);
            if (bottomAxisLabel != null) ToolTipService.SetToolTip(bottomAxisLabel, VerticalAxisBottomLabel);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Runs on every arrange, but once the panel is found VerifyPanel returns at its first
            // check.
            VerifyPanel();

            return base.ArrangeOverride(finalSize);
        }


        private void VerifyPanel()
        {
            // The scroll viewer's content is expected to be the ItemsPresenter, and only its
            // direct children are searched. The first BandCloudPanel found is used.
            if (bandPanel == null && viewer != null && viewer.Content != null)
            {
                // Search to find the panel.
                ItemsPresenter presenter = (ItemsPresenter)viewer.Content;
                int count = VisualTreeHelper.GetChildrenCount(presenter);

                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(presenter, i);
                    if (child is BandCloudPanel)
                    {
                        bandPanel = (BandCloudPanel)child;
                        // Gives the panel its owning view, the source of ViewItems and
                        // ViewportSize.
                        bandPanel.ParentView = this;
                        break;
                    }
                }
            }
        }
    }
}
