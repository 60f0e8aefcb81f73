/*
 * Lays out a scrollable cloud of BandCloudViewItem containers and holds the sort fields, sort
 * directions, band count and axis labels that drive it. It passes itself to the BandCloudPanel in
 * its template through ParentView. Every dependency property shares one change callback, which
 * writes the new value back through the CLR setter so the setter's side effects run: sort changes
 * invalidate measure, label changes refresh the axis tooltips, and Bands is clamped. Prepared
 * containers are kept in _Items in preparation order. AnimateItems reveals them one per 50 ms
 * timer tick, and each tick is passed to the UI thread. The panel is looked up on each arrange
 * until it is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.ComponentModel;
using System.Threading;

namespace System.Windows.Controls
{
    public class BandCloudView : SelectionItemsControl
    {
        /// <summary>
        /// Template ScrollViewer. It stays null until OnApplyTemplate and then serves both
        /// ViewportSize and the panel lookup.
        /// </summary>
        private ScrollViewer viewer;
        /// <summary>
        /// Optional template parts. When a part is absent, that axis label simply gets no tooltip.
        /// </summary>
        private RepeatButton topAxisLabel;
        private RepeatButton bottomAxisLabel;
        /// <summary>
        /// Cached once VerifyPanel finds it, so the visual-tree search stops after the first
        /// success.
        /// </summary>
        private BandCloudPanel bandPanel;

        /// <summary>
        /// Registered through the base helper, so a change from a binding, a style or a direct
        /// SetValue arrives in OnDependencyPropertyChanged below.
        /// </summary>
        public static readonly DependencyProperty UseItemAnimationProperty = RegisterDependencyProperty( typeof( BandCloudView ), "UseItemAnimation", typeof( bool ) );
        public static readonly DependencyProperty HorizontalSortFieldProperty = RegisterDependencyProperty( typeof( BandCloudView ), "HorizontalSortField", typeof( string ) );
        public static readonly DependencyProperty HorizontalSortDirectionProperty = RegisterDependencyProperty( typeof( BandCloudView ), "HorizontalSortDirection", typeof( SortDirections ) );
        public static readonly DependencyProperty VerticalSortFieldProperty = RegisterDependencyProperty( typeof( BandCloudView ), "VerticalSortField", typeof( string ) );
        public static readonly DependencyProperty VerticalSortDirectionProperty = RegisterDependencyProperty( typeof( BandCloudView ), "VerticalSortDirection", typeof( SortDirections ) );
        public static readonly DependencyProperty BandsProperty = RegisterDependencyProperty( typeof( BandCloudView ), "Bands", typeof( int ) );
        public static readonly DependencyProperty SortBindingsProperty = RegisterDependencyProperty( typeof( BandCloudView ), "SortBindings", typeof( SortBindings ) );
        
        public static readonly DependencyProperty VerticalAxisTopLabelProperty = RegisterDependencyProperty( typeof( BandCloudView ), "VerticalAxisTopLabel", typeof( string ) );
        public static readonly DependencyProperty VerticalAxisBottomLabelProperty = RegisterDependencyProperty( typeof( BandCloudView ), "VerticalAxisBottomLabel", typeof( string ) );

        /// <summary>
        /// Containers in the order they were prepared, which is the order AnimateItems reveals
        /// them. Entries are removed when their container is cleared.
        /// </summary>
        private BandCloudViewItems _Items = new BandCloudViewItems();
        /// <summary>
        /// Thread-pool timer that drives the staggered reveal. It only ticks between a call to
        /// AnimateItems and the tick that passes the last item.
        /// </summary>
        private Timer animTimer;
        /// <summary>
        /// Position in _Items of the next item to reveal.
        /// </summary>
        private int animIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="BandCloudView"/> class.
        /// </summary>
        public BandCloudView()
            : base()
        {
            DefaultStyleKey = typeof( BandCloudView );

            this.UseItemAnimation = true;
            this.Bands = 10;
            this.HorizontalSortDirection = SortDirections.Descending;
            this.VerticalSortDirection = SortDirections.Descending;
            this.SortBindings = new SortBindings();
            this.VerticalAxisTopLabel = SystemResources.MORE_RELEVANT;
            this.VerticalAxisBottomLabel = SystemResources.LESS_RELEVANT;

            // System.Threading.Timer runs its callback on a thread-pool thread. Change(-1, -1)
            // keeps the timer stopped until AnimateItems starts it.
            this.animTimer = new Timer( OnAnimateItemLoop );
            this.animTimer.Change(-1, -1);
        }
       
        /// <summary>
        /// Runs for every property registered in this class and its bases. Writing the value back
        /// through the setter re-runs the setter's side effects, and if the setter alters the
        /// value, the store changes again and this runs once more. Example: a style sets Bands to 3
        /// and arrives here, the setter stores 5, the callback fires again with 5, and storing 5 a
        /// second time changes nothing. Null strings become String.Empty the same way. Other
        /// properties go to the base, which handles SelectedItem and SelectedIndex.
        /// </summary>
        protected override void OnDependencyPropertyChanged( DependencyPropertyChangedEventArgs e )
        {
            if( e.Property == UseItemAnimationProperty )
				this.UseItemAnimation = (bool)e.NewValue;
            else if( e.Property == HorizontalSortFieldProperty )
                this.HorizontalSortField = e.NewValue != null ? e.NewValue.ToString() : String.Empty;
            else if( e.Property == VerticalSortFieldProperty )
                this.VerticalSortField = e.NewValue != null ? e.NewValue.ToString() : String.Empty;
            else if( e.Property == HorizontalSortDirectionProperty )
                this.HorizontalSortDirection = (SortDirections)e.NewValue;
            else if( e.Property == VerticalSortDirectionProperty )
                this.VerticalSortDirection = (SortDirections)e.NewValue;
            else if( e.Property == VerticalAxisTopLabelProperty )
                this.VerticalAxisTopLabel = (e.NewValue != null ? e.NewValue.ToString() : String.Empty);
            else if( e.Property == VerticalAxisBottomLabelProperty )
                this.VerticalAxisBottomLabel = (e.NewValue != null ? e.NewValue.ToString() : String.Empty);
            else if( e.Property == BandsProperty )
                this.Bands = (int)e.NewValue;
            else if( e.Property == SortBindingsProperty )
                this.SortBindings = (SortBindings)e.NewValue;
            else
                base.OnDependencyPropertyChanged( e );
        }

        /// <summary>
        /// Gets or sets the UseItemAnimation.
        /// </summary>
        public bool UseItemAnimation
        {
            get { return (bool)GetValue( UseItemAnimationProperty ); }
            set { SetValue( UseItemAnimationProperty, value ); }
        }

        public int Bands
        {
            get { return (int)GetValue( BandsProperty ); }
            // Values below 5 are stored as 5, so 0, -2 and 3 all give 5 bands. Larger values pass
            // through unchanged.
            set { SetValue( BandsProperty, Math.Max( 5, value ) ); }
        }

        public SortBindings SortBindings
        {
            get { return (SortBindings)GetValue( SortBindingsProperty ); }
            set { SetValue( SortBindingsProperty, value ); }
        }

        #region Sorting

        /// <summary>
        /// Gets or sets the HorizontalSortField.
        /// </summary>
        public string HorizontalSortField
        {
            get 
            { 
                // Returns String.Empty instead of null when nothing is set. The other string
                // getters below follow the same rule.
                object value = GetValue( HorizontalSortFieldProperty );
                if( value != null )
                {
                    return value.ToString();
                }
                return String.Empty;
            }
            set 
            {
                SetValue( HorizontalSortFieldProperty, value );
                // Makes layout run again so the items are measured and placed with the new
                // setting. The other sort setters do the same.
                InvalidateMeasure();
            }
        }

        public SortDirections HorizontalSortDirection
        {
            get { return (SortDirections)GetValue( HorizontalSortDirectionProperty ); }
            set
            {
                SetValue( HorizontalSortDirectionProperty, value );
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Gets or sets the VerticalSortField.
        /// </summary>
        public string VerticalSortField
        {
            get {
                object value = GetValue( VerticalSortFieldProperty );
                if( value != null )
                {
                    return value.ToString();
                }
                return string.Empty;
            }
            set
            {
                SetValue( VerticalSortFieldProperty, value );
                InvalidateMeasure();
            }
        }

        public SortDirections VerticalSortDirection
        {
            get { return (SortDirections)GetValue( VerticalSortDirectionProperty ); }
            set
            {
                SetValue( VerticalSortDirectionProperty, value );
                InvalidateMeasure();
            }
        }

        #endregion

        #region Axis labels

        public string VerticalAxisTopLabel
        {
            get { object value = GetValue( VerticalAxisTopLabelProperty );
            if (value == null)
                return String.Empty;
            else
                return value.ToString();
            }
            set
            {
                SetValue( VerticalAxisTopLabelProperty, value );
                // Keeps the label button's tooltip in step with the text. Before the template is
                // applied this does nothing, and OnApplyTemplate catches up.
                UpdateVerticalAxisTips();
            }
        }

        public string VerticalAxisBottomLabel
        {
            get { object value = GetValue( VerticalAxisBottomLabelProperty );
            if (value == null)
                return String.Empty;
            else
                return value.ToString();
            }
            set
            {
                SetValue( VerticalAxisBottomLabelProperty, value );
                UpdateVerticalAxisTips();
            }
        }      

        #endregion

        #region Public Properties

        /// <summary>
        /// Usable area of the ScrollViewer: its actual size less 48 on each axis, with no value
        /// below 0. For example, 300 x 200 becomes 252 x 152, and a viewer 30 wide gives width 0.
        /// Returns Size.Empty before the template is applied.
        /// </summary>
        public Size ViewportSize
        {
            get
            {
                if( viewer != null )
                {
                    return new Size( Math.Max( 0, viewer.ActualWidth - 48), Math.Max( 0, viewer.ActualHeight - 48) );
                }
                return Size.Empty;
            }
        }

        #endregion Public Properties

        #region Items

        protected override bool IsItemItsOwnContainerOverride( object item )
        {
            // Items that already are BandCloudViewItem are shown as their own containers instead
            // of being wrapped.
            return item is BandCloudViewItem;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // With animation on, new containers start invisible so nothing shows before their
            // reveal storyboard fades them in.
            return new BandCloudViewItem() { Opacity = UseItemAnimation ? 0 : 1};
        }

        protected override void ClearContainerForItemOverride( DependencyObject element, object item )
        {
            // The base drops the container from the selection list first. This step then removes
            // it from _Items, so the animation never starts a cleared container.
            base.ClearContainerForItemOverride( element, item );
            if( element is BandCloudViewItem )
            {
                BandCloudViewItem cloudItem = (BandCloudViewItem)element;
                if( this._Items.Contains( cloudItem ) )
                    this._Items.Remove( cloudItem );
            }
        }

        protected override void PrepareContainerForItemOverride( DependencyObject element, object item )
        {
            base.PrepareContainerForItemOverride( element, item );
            if( element is BandCloudViewItem )
            {
                BandCloudViewItem cloudItem = (BandCloudViewItem)element;
                // Contains prevents a reused container from being added twice.
                if( !( this._Items.Contains( cloudItem ) ) )
                    this._Items.Add( cloudItem );

                // Opacity is reset on every preparation because a reused container may still be
                // fully visible from an earlier reveal.
                cloudItem.Opacity = UseItemAnimation ? 0 : 1;
            }
        }

        #endregion Items

        #region Animation

        internal BandCloudViewItems ViewItems { get { return _Items; } }
       
        /// <summary>
        /// Restarts the reveal from the first item: the first tick comes at once, then one every 50
        /// ms. With 4 items the reveals start at about 0, 50, 100 and 150 ms, and the fifth tick
        /// stops the timer. Each item moves from whatever its SetAnimationOrigin values were last
        /// set to.
        /// </summary>
        internal void AnimateItems()
        {
            animIndex = 0;
            animTimer.Change( 0, 50 );
        }

        private void OnAnimateItemLoop( object context )
        {
            // Ticks arrive on a thread-pool thread, so the work is posted to the Dispatcher before
            // any element is touched. In a design tool, a tick posts nothing.
            if( !DesignerProperties.IsInDesignTool )
            {
                Dispatcher.BeginInvoke( new Action( AdvanceAnimation ) );
            }     
        }

        private void AdvanceAnimation()
        {            
            // The bounds check also covers items removed since the run began. Once the index
            // passes the end, the timer is stopped.
            if( animIndex >= 0 && animIndex < _Items.Count )
            {
                _Items[animIndex].StartAnimation();
                animIndex++;
            }
            else
            {
                animTimer.Change( -1, -1 );
            }
        }

        #endregion Animation

        #region Template Parts
       
        public override void OnApplyTemplate()
        {
            // The ScrollViewer is required: VerifyTemplateChild throws when it is missing in
            // design mode and returns null at run time. The label buttons are optional.
            viewer = VerifyTemplateChild<ScrollViewer>( "ScrollViewer" );
            topAxisLabel = GetTemplateChild( "TopAxisLabel" ) as RepeatButton;
            bottomAxisLabel = GetTemplateChild( "BottomAxisLabel" ) as RepeatButton;
        
            // Applies label text that was set before the template existed.
            UpdateVerticalAxisTips();

            base.OnApplyTemplate();
        }

        private void UpdateVerticalAxisTips()
        {
            if( topAxisLabel != null )
            {
                ToolTipService.SetToolTip( topAxisLabel, VerticalAxisTopLabel );
            }
            if( bottomAxisLabel != null )
            {
                ToolTipService.SetToolTip( bottomAxisLabel, VerticalAxisBottomLabel );
            }
        }

        #endregion Template Parts

        protected override Size ArrangeOverride( Size finalSize )
        {
            // Looks for the panel on every arrange until it is found, because the template and its
            // items panel may not exist on earlier passes.
            VerifyPanel();
            return base.ArrangeOverride( finalSize );
        }

        private void VerifyPanel()
        {
            if( bandPanel == null && viewer != null && viewer.Content != null )
            {
                // The cast requires the ScrollViewer's direct content to be the ItemsPresenter.
                // Any other content throws InvalidCastException.
                ItemsPresenter presenter = (ItemsPresenter)viewer.Content;
                int children = VisualTreeHelper.GetChildrenCount( presenter );
                for( int i = 0; i < children; i++ )
                {
                    DependencyObject child = VisualTreeHelper.GetChild( presenter, i );
                    if( child is BandCloudPanel )
                    {
                        bandPanel = (BandCloudPanel)child;
                        // Gives the panel its link back to this view. Only the first
                        // BandCloudPanel child found is used.
                        bandPanel.ParentView = this;
                        break;
                    }
                }
            }
        }
    }

}
