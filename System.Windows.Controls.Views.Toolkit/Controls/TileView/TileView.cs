/*
 * Shows its items as tiles inside a ScrollViewer whose items panel is a TilePanel, and can reveal
 * the tiles one after another with a slide-and-fade animation. Each container it prepares is
 * recorded in an ordered list and, when animation is on, starts out invisible. The TilePanel is
 * found and linked during arrange, after which it calls AnimateItems following each layout. A
 * thread-pool timer then ticks every 50 ms, and each tick is posted to the UI dispatcher to start
 * the next item's storyboard until the list runs out. Tile size and spacing set on the view are
 * copied into the panel and invalidate its measure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;

namespace System.Windows.Controls
{
    public class TileView : SelectionItemsControl
    {
        // Dependency Properties...

        public static readonly DependencyProperty UseItemAnimationProperty = SelectionItemsControl.RegisterDependencyProperty(typeof(TileView), "UseItemAnimation", typeof(bool));
        public static readonly DependencyProperty TileWidthProperty = SelectionItemsControl.RegisterDependencyProperty(typeof(TileView), "TileWidth", typeof(double));
        public static readonly DependencyProperty TileHeightProperty = SelectionItemsControl.RegisterDependencyProperty(typeof(TileView), "TileHeight", typeof(double));
        public static readonly DependencyProperty TileSpacingProperty = SelectionItemsControl.RegisterDependencyProperty(typeof(TileView), "TileSpacing", typeof(double));

        // Template Parts...

        private ScrollViewer viewer;
        private TilePanel tilePanel;

        // Animation...

        private System.Threading.Timer animTimer;
        /// <summary>
        /// Position in _Items of the next item to reveal; AnimateItems resets it to 0.
        /// </summary>
        private int animIndex;

        // Contained Objects...

        private TileViewItems _Items = new TileViewItems();

        // Constructors...

        public TileView()
        {
            DefaultStyleKey = typeof(TileView);

            UseItemAnimation = true;

            // Animation Stuff...

            animTimer = new Timer(new TimerCallback(OnAnimateItemLoop));
            // A due time and period of -1 (Timeout.Infinite) leave the timer stopped until
            // AnimateItems starts it.
            animTimer.Change(-1, -1);
        }

        // Protected Methods...

        protected override void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Property changes are routed through the CLR setters, so tile values set by styles or
            // bindings also reach the panel.
            if (e.Property == TileView.UseItemAnimationProperty)
            {
                UseItemAnimation = (bool)e.NewValue;
            }
            else if (e.Property == TileView.TileWidthProperty)
            {
                TileWidth = (double)e.NewValue;
            }
            else if (e.Property == TileView.TileHeightProperty)
            {
                TileHeight = (double)e.NewValue;
            }
            else if (e.Property == TileView.TileSpacingProperty)
            {
                TileSpacing = (double)e.NewValue;
            }
            else
            {
                base.OnDependencyPropertyChanged(e);
            }
        }

        // Public Properties...

        public bool UseItemAnimation
        {
            get { return (bool)GetValue(UseItemAnimationProperty); }
            set { SetValue(UseItemAnimationProperty, value); }
        }

        public double TileWidth
        {
            get { return (double)GetValue(TileWidthProperty); }
            set
            {
                SetValue(TileWidthProperty, value);

                if (tilePanel != null)
                {
                    tilePanel.TileWidth = value;
                    tilePanel.InvalidateMeasure();
                }
            }
        }

        public double TileHeight
        {
            get { return (double)GetValue(TileHeightProperty); }
            set
            {
                SetValue(TileHeightProperty, value);

                if (tilePanel != null)
                {
                    tilePanel.TileHeight = value;
                    tilePanel.InvalidateMeasure();
                }
            }
        }

        public double TileSpacing
        {
            get { return (double)GetValue(TileSpacingProperty); }
            set
            {
                SetValue(TileSpacingProperty, value);

                if (tilePanel != null)
                {
                    tilePanel.TileSpacing = value;
                    tilePanel.InvalidateMeasure();
                }
            }
        }

        public Size ViewportSize
        {
            get
            {
                // Subtracts 48 from each dimension of the scroll viewer, clamped at 0, and is
                // Size.Empty before the template supplies the viewer. For a 300 by 40 viewer this
                // gives 252 by 0.
                return viewer != null ? new Size(Math.Max(0, viewer.ActualWidth - 48), Math.Max(0, viewer.ActualHeight - 48)) : Size.Empty;
            }
        }

        // Protected Methods...

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TileViewItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            TileViewItem item = new TileViewItem();

            // With animation on, a new tile is transparent, so it stays hidden until its reveal
            // storyboard fades it in.
            item.Opacity = UseItemAnimation ? 0 : 1;

            return item;
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            if (element is TileViewItem)
            {
                TileViewItem tvi = (TileViewItem)element;
                // Dropping a cleared container keeps _Items, and so the reveal order, in step with
                // the live containers.
                if (_Items.Contains(tvi))
                {
                    _Items.Remove(tvi);
                }
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            if (element is TileViewItem)
            {
                TileViewItem tvi = (TileViewItem)element;
                // Containers are added once, in the order they are first prepared, which is the
                // order in which they are revealed.
                if (!_Items.Contains(tvi))
                {
                    _Items.Add(tvi);
                }

                // Opacity is reset on every preparation, so a reused container hides again when
                // animation is on.
                tvi.Opacity = UseItemAnimation ? 0 : 1;
            }
        }

        // Internal Methods...

        internal void AnimateItems()
        {
            animIndex = 0;
            // Fires at once and then every 50 ms. With three items, the reveals start about 0, 50
            // and 100 ms apart, and the fourth tick stops the timer.
            animTimer.Change(0, 50);
        }

        // Private Methods...

        private void OnAnimateItemLoop(object context)
        {
            // The callback runs on a thread-pool thread, so the work on the items is posted to the
            // UI dispatcher. Inside a design tool nothing is posted and no reveal starts.
            if (!DesignerProperties.IsInDesignTool)
            {
                Dispatcher.BeginInvoke(new Action(AdvanceAnimation));
            }
        }

        private void AdvanceAnimation()
        {
            // Ticks can queue up on the dispatcher, so the index is bounds-checked each time; once
            // it is past the end, the timer is stopped.
            if ((animIndex >= 0) && (animIndex < _Items.Count))
            {
                _Items[animIndex].StartAnimation();
                animIndex++;
            }
            else
            {
                animTimer.Change(-1, -1);
            }
        }

        // Public Methods...

        public override void OnApplyTemplate()
        {
            viewer = this.VerifyTemplateChild<ScrollViewer>("ScrollViewer");

            base.OnApplyTemplate();
        }

        // Protected Methods...

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The panel lives inside the template's ItemsPresenter and exists only once layout has
            // generated it, so the search is repeated on each arrange until it succeeds.
            VerifyPanel();

            return base.ArrangeOverride(finalSize);
        }

        // Private Methods...

        private void VerifyPanel()
        {
            if ((tilePanel == null) && (viewer != null) && (viewer.Content != null))
            {
                // The cast requires the viewer's content to be an ItemsPresenter; any other
                // content throws.
                ItemsPresenter itemsPresenter = (ItemsPresenter)viewer.Content;
                int count = VisualTreeHelper.GetChildrenCount(itemsPresenter);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(itemsPresenter, i);
                    if (child is TilePanel)
                    {
                        tilePanel = (TilePanel)child;

                        // Linking the panel lets its arrange call back into AnimateItems. Copying
                        // the tile values applies any settings that until now were stored only on
                        // the view.
                        tilePanel.ParentView = this;

                        tilePanel.TileWidth = TileWidth;
                        tilePanel.TileHeight = TileHeight;
                        tilePanel.TileSpacing = TileSpacing;

                        break;
                    }
                }
            }
        }
    }
}
