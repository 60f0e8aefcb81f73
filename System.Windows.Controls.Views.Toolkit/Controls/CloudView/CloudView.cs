/*
 * Displays items as a cloud laid out by a pluggable arranger, which the user picks from a combo
 * box in the template, with a slider for magnification and a timed fade-in of items. Item
 * containers are collected into _Items as they are prepared. The CloudPanel found under the
 * ScrollViewer's ItemsPresenter gets a back-reference through ParentView, and ArrangeCloudItems
 * hands _Items and the available size to the current arranger. Changing the arrangers collection
 * or the selected combo entry rebuilds the list or swaps CurrentArranger, which hides every item
 * until AnimateCloudItems reveals them one by one from a timer marshalled to the UI thread.
 * Template parts may be absent, so most members check for null before use.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Threading;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace System.Windows.Controls {
  [TemplatePart( Name = "AxisSelector", Type = typeof( ComboBox ) )]
  [TemplatePart( Name = "RelevancyLabel", Type = typeof( TextBlock ) )]
  public class CloudView : SelectionItemsControl {    

    ComboBox axisSelector;
    CloudArrangers arrangers;
    /// <summary>
    /// Null until BindArrangers or a combo selection sets it; ArrangeCloudItems does nothing while
    /// it is null.
    /// </summary>
    ICloudArranger _CurrentArranger;
    TextBlock axisLeftLabel, axisRightLabel;
    TextBlock relevancyLabel;
    ScrollViewer viewer;
    CloudPanel cloudPanel;
    Slider magSlider;
    TextBlock magLabel;
    /// <summary>
    /// Runs OnAnimateItemLoop every 50 ms while a reveal is in progress; animIndex is the next
    /// _Items entry to reveal.
    /// </summary>
    Timer animTimer;
    int animIndex;

    public event EventHandler MagnificationChanged;
    public event EventHandler ArrangerChanged;

    public static readonly DependencyProperty ArrangersProperty =
      SelectionItemsControl.RegisterDependencyProperty( typeof( CloudView ), "Arrangers", typeof( CloudArrangers ) );

    public static readonly DependencyProperty UseItemAnimationProperty =
      SelectionItemsControl.RegisterDependencyProperty( typeof( CloudView ), "UseItemAnimation", typeof( bool ) );

    /// <summary>
    /// Every CloudViewItem container currently prepared, in preparation order; a container is added
    /// once and removed when cleared. This is the list handed to the arranger and walked by the
    /// reveal animation.
    /// </summary>
    CloudViewItems _Items = new CloudViewItems();

    public CloudView()
      : base() {
      DefaultStyleKey = typeof( CloudView );      
      Arrangers = CloudArrangers.Default;
      UseItemAnimation = true;
      animTimer = new Timer( OnAnimateItemLoop );
      // Timeouts of -1 keep the timer stopped until AnimateCloudItems starts it.
      animTimer.Change( -1, -1 );
    }

    protected override void OnDependencyPropertyChanged( DependencyPropertyChangedEventArgs e ) {
      if( e.Property == ArrangersProperty ) {
        // The CLR Arrangers property keeps its value in the arrangers field, so a change made
        // through the dependency property is copied in here, which also rebinds the combo box; a
        // null value leaves the current collection in place.
        Arrangers = e.NewValue as CloudArrangers;
      }
      else if( e.Property == UseItemAnimationProperty ) {
        UseItemAnimation = (bool)e.NewValue;
      }
      else {
        base.OnDependencyPropertyChanged( e );
      }
    }

    public bool UseItemAnimation {
      get {
        return (bool)GetValue( UseItemAnimationProperty );
      }
      set {
        SetValue( UseItemAnimationProperty, value );
      }
    }

    public double Magnification {
      get {
        // Before the template supplies the slider, magnification reads as 1 and setting it has no
        // effect.
        return magSlider == null ? 1 : magSlider.Value;
      }
      set {
        if( magSlider != null ) {
          magSlider.Value = value;
        }
      }
    }

    public Size ViewportSize {
      get {
        // Leaves a 48-pixel margin on each axis, never below zero: a 400 by 300 viewer gives 352
        // by 252, and without a viewer the result is Size.Empty.
        return viewer != null ? new Size( Math.Max( 0, viewer.ActualWidth - 48 ), Math.Max( 0, viewer.ActualHeight - 48 ) ) : Size.Empty;
      }
    }

    public CloudArrangers Arrangers {
      get {
        return arrangers;
      }
      set {
        // Moves the change subscription from the old collection to the new one so only the current
        // collection drives the combo box, then refills it.
        if( value != null ) {
          if( arrangers != null ){
            arrangers.CollectionChanged -= OnArrangersChanged;
          }
          arrangers = value;
          arrangers.CollectionChanged += OnArrangersChanged;
          BindArrangers();
        }
      }
    }

    public ICloudArranger CurrentArranger {
      get {
        return _CurrentArranger;
      }
      set {
        _CurrentArranger = value;
        // Setting null only clears the field; labels, opacity and the ArrangerChanged event are
        // touched only for a real arranger.
        if( _CurrentArranger != null ) {
          if( axisLeftLabel != null ) {
            axisLeftLabel.Text = _CurrentArranger.MinAxisLabel;
          }
          if( axisRightLabel != null ) {
            axisRightLabel.Text = _CurrentArranger.MaxAxisLabel;
          }
          if( _Items != null ) {
            // Every item is hidden so the new layout can be revealed afterwards, for example by
            // AnimateCloudItems.
            for( int i = 0; i < _Items.Count; i++ ) {
              _Items[ i ].Opacity = 0;
            }
          }
          if( ArrangerChanged != null ) {
            ArrangerChanged( this, EventArgs.Empty );
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds the combo entries whenever the collection changes, skipping null arrangers; each
    /// entry shows the title and keeps the arranger in Tag. Selecting the first entry raises
    /// SelectionChanged, and OnArrangerSelected then sets CurrentArranger from its Tag.
    /// </summary>
    void OnArrangersChanged( object sender, NotifyCollectionChangedEventArgs e ) {
      if( axisSelector != null ) {
        axisSelector.Items.Clear();
        for( int i = 0; i < arrangers.Count; i++ ) {
          ICloudArranger arranger = arrangers[ i ];
          if( arranger != null ) {
            ComboBoxItem arrangerItem = new ComboBoxItem();
            arrangerItem.Content = arranger.Title;
            arrangerItem.Tag = arranger;
            axisSelector.Items.Add( arrangerItem );
          }
        }
        if( axisSelector.Items.Count > 0 ) {
          axisSelector.SelectedItem = axisSelector.Items[ 0 ] as ComboBoxItem;
        }
      }
    }

    /// <summary>
    /// Fills the combo box like OnArrangersChanged, without skipping nulls, and also sets
    /// CurrentArranger directly from the first entry so the axis labels are filled even if no
    /// selection change is raised. Does nothing until the template has supplied the combo box.
    /// </summary>
    void BindArrangers() {
      if( axisSelector != null ) {
        axisSelector.Items.Clear();
        for( int i = 0; i < arrangers.Count; i++ ) {
          ICloudArranger arranger = arrangers[ i ];

          ComboBoxItem arrangerItem = new ComboBoxItem();
          arrangerItem.Content = arranger.Title;
          arrangerItem.Tag = arranger;
          axisSelector.Items.Add( arrangerItem );
        }
        if( axisSelector.Items.Count > 0 ) {
          axisSelector.SelectedItem = axisSelector.Items[ 0 ] as ComboBoxItem;
          if( axisSelector.SelectedItem != null ) {
            ComboBoxItem cbi = axisSelector.SelectedItem as ComboBoxItem;
            if( cbi != null ) {
              ICloudArranger arranger = cbi.Tag as ICloudArranger;
              if( arranger != null ) {
                CurrentArranger = arranger;
              }
            }
          }
        }
        axisSelector.InvalidateArrange();
      }
    }

    //center the scrollviewer origin in the cloud view panel
    internal void CenterScrollOrigin() {
      // Scrolling to half the scrollable extent puts the middle of the content in view: with 600
      // pixels scrollable horizontally the offset becomes 300.
      if( viewer != null ) {
        viewer.ScrollToHorizontalOffset( viewer.ScrollableWidth / 2 );
        viewer.ScrollToVerticalOffset( viewer.ScrollableHeight / 2 );
      }
    }

    protected override void OnItemsChanged( NotifyCollectionChangedEventArgs e ) {
      base.OnItemsChanged( e );
      // Asks the panel to measure again after the item set changes; before VerifyPanel has found
      // the panel this is skipped.
      if( cloudPanel != null ) {
        cloudPanel.InvalidateMeasure();
      }
    }    

    protected override bool IsItemItsOwnContainerOverride( object item ) {
      return item is CloudViewItem;
    }

    protected override DependencyObject GetContainerForItemOverride() {
      return new CloudViewItem();
    }

    protected override void PrepareContainerForItemOverride( DependencyObject element, object item ) {
      base.PrepareContainerForItemOverride( element, item );
      if( element is CloudViewItem ) {
        CloudViewItem cloudItem = (CloudViewItem)element;
        // The Contains check keeps a reused container from being listed twice.
        if( !_Items.Contains( cloudItem ) ) {
          _Items.Add( cloudItem );
        }
        // With animation on, a new container starts invisible and waits for the reveal; otherwise
        // it is shown at once.
        cloudItem.Opacity = UseItemAnimation ? 0 : 1;
      }
    }

    protected override void ClearContainerForItemOverride( DependencyObject element, object item ) {
      if( element is CloudViewItem ) {
        CloudViewItem cloudItem = (CloudViewItem)element;
        if( _Items.Contains( cloudItem ) ) {
          _Items.Remove( cloudItem );
        }
      }
      base.ClearContainerForItemOverride( element, item );
    }

    public override void OnApplyTemplate() {
      base.OnApplyTemplate();      
      axisSelector = this.VerifyTemplateChild<ComboBox>( "AxisSelector" );
      axisLeftLabel = this.VerifyTemplateChild<TextBlock>( "AxisLeftLabel" );
      axisRightLabel = this.VerifyTemplateChild<TextBlock>( "AxisRightLabel" );
      relevancyLabel = GetTemplateChild( "RelevancyLabel" ) as TextBlock;
      magSlider = this.VerifyTemplateChild<Slider>( "MagSlider" );
      viewer = this.VerifyTemplateChild<ScrollViewer>( "ScrollViewer" );
      magLabel = this.VerifyTemplateChild<TextBlock>( "MagLabel" );
      RepeatButton btn = GetTemplateChild( "TopAxisLabel" ) as RepeatButton;
      if( btn != null ) {
        ToolTipService.SetToolTip( btn, SystemResources.MORE_RELEVANT );
      }
      btn = GetTemplateChild( "BottomAxisLabel" ) as RepeatButton;
      if( btn != null ) {
        ToolTipService.SetToolTip( btn, SystemResources.LESS_RELEVANT );
      }

      // The handler is attached before BindArrangers so that selecting the first entry also flows
      // through OnArrangerSelected.
      if( axisSelector != null ) {
        axisSelector.SelectionChanged += OnArrangerSelected;
        BindArrangers();
      }
      if( magSlider != null ) {
        magSlider.ValueChanged += OnMagnificationChanged;
      }
      if( relevancyLabel != null ) {
        relevancyLabel.Text = SystemResources.RELEVANCY;
      }
    }

    void OnArrangerSelected( object sender, SelectionChangedEventArgs e ) {
      if( axisSelector != null && axisSelector.SelectedItem != null ) {
        ComboBoxItem cbi = axisSelector.SelectedItem as ComboBoxItem;
        if( cbi != null ) {
          CurrentArranger = cbi.Tag as ICloudArranger;
        }
      }
    }

    /// <summary>
    /// Each slider move updates the percentage label, pushes the value to the panel and raises
    /// MagnificationChanged.
    /// </summary>
    void OnMagnificationChanged( object sender, RoutedPropertyChangedEventArgs<double> e ) {
      if( magLabel != null ) {
        // The percentage is truncated, not rounded: a magnification of 1.256 shows as 125%.
        magLabel.Text = string.Format( "{0}%", (int)( Magnification * 100 ) );
      }
      if( cloudPanel != null ) {
        cloudPanel.Magnification = Magnification;
      }
      if( MagnificationChanged != null ) {
        MagnificationChanged( this, EventArgs.Empty );
      }
    }

    /// <summary>
    /// Finds the CloudPanel among the direct visual children of the ItemsPresenter that is the
    /// ScrollViewer content, stores it and gives it a back-reference to this view. It searches only
    /// while no panel is stored, and ArrangeOverride calls it on every arrange, so the panel is
    /// picked up once those children exist.
    /// </summary>
    void VerifyPanel() {
      if( cloudPanel == null && viewer != null ) {        
        if( viewer.Content != null ) {
          ItemsPresenter ip = (ItemsPresenter)viewer.Content;
          int children = VisualTreeHelper.GetChildrenCount( ip );
          for( int i = 0; i < children; i++ ) {
            DependencyObject child = VisualTreeHelper.GetChild( ip, i );
            if( child is CloudPanel ) {
              cloudPanel = (CloudPanel)child;
              cloudPanel.ParentView = this;
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// The arranger gets the viewport shrunk by one tile so a tile placed at the far edge still
    /// fits: a 352 by 252 viewport with 100 by 40 tiles leaves 252 by 212. Nothing happens with no
    /// items or no arranger.
    /// </summary>
    internal void ArrangeCloudItems( Size tileSize ) {
      if( _Items.Count > 0 && CurrentArranger != null ) {
        Size size = ViewportSize;
        Size childSize = new Size( Math.Max( 0, size.Width - tileSize.Width ), Math.Max( 0, size.Height - tileSize.Height ) );
        CurrentArranger.ArrangeChildren( _Items, childSize );
      }
    }

    /// <summary>
    /// Hides every item, then starts the timer at once with a 50 ms period; each tick reveals one
    /// more item, so 20 items take about one second to appear.
    /// </summary>
    internal void AnimateCloudItems() {
      for( int i = 0; i < _Items.Count; i++ ) {
        _Items[ i ].Opacity = 0;
      }
      animIndex = 0;
      //start our artificial timer to iterate throwgh item visibility changes
      animTimer.Change( 0, 50 );
    }

    /// <summary>
    /// Timer callbacks run on a thread-pool thread, so the step is posted to the Dispatcher, which
    /// owns the items; inside a design tool nothing is posted.
    /// </summary>
    void OnAnimateItemLoop( object context ) {
      if( !System.ComponentModel.DesignerProperties.IsInDesignTool ) {
        Dispatcher.BeginInvoke( AdvanceAnimation );
      }
    }

    void AdvanceAnimation() {
      // Starts the next item's animation. Once the index passes the end of _Items, including when
      // items were removed in the meantime, the timer is stopped.
      if( animIndex >= 0 && animIndex < _Items.Count ) {
        _Items[ animIndex ].StartAnimation();
        animIndex++;
      }
      else {
        animTimer.Change( -1, -1 );
      }
    }

    protected override Size ArrangeOverride( Size finalSize ) {
      // The panel is looked up before the base arrange and re-arranged after it, so the cloud
      // layout follows the new size.
      VerifyPanel();
      Size size = base.ArrangeOverride( finalSize );      
      if( cloudPanel != null ) {
        cloudPanel.InvalidateArrange();
      }
      return size;
    }
  }

  /// <summary>
  /// Observable list of arrangers; its CollectionChanged event drives the CloudView combo box.
  /// </summary>
  public class CloudArrangers : ObservableCollection<ICloudArranger> {
    public CloudArrangers()
      : base(){

    }

    /// <summary>
    /// Each read builds a new collection, so views do not share one instance; the alphabetical
    /// arranger comes first and becomes the initial selection.
    /// </summary>
    public static CloudArrangers Default {
      get {
        CloudArrangers arrangers = new CloudArrangers();
        arrangers.Add( new AlphabeticalCloudArranger() );
        arrangers.Add( new DateCloudArranger() );        
        return arrangers;
      }
    }
  }
}
