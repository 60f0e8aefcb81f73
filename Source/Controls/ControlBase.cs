using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Theming;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace System.Windows.Controls
{
    /// <summary>
    /// Represents the base class for Controls
    /// </summary>
    public class ControlBase : Control
    {
        /// <summary>
        /// Initializes a new instance of the ControlBase class.
        /// </summary>
        public ControlBase()
            : base()
        {
            // Subscribing here lets derived classes override OnIsEnabledChanged instead of
            // attaching their own handler to the event.
            IsEnabledChanged += DispatchOnIsEnabled;
        }

        /// <summary>
        /// Trampoline function that calls the virtual version
        /// </summary>
        private void DispatchOnIsEnabled(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnIsEnabledChanged(e);
        }

        /// <summary>
        /// Gets whether the control has input focus
        /// </summary>
        public bool IsFocused { get { return FocusManager.GetFocusedElement() == this; } }

        /// <summary>
        /// Registers a dependency property whose changes are routed to OnDependencyPropertyChanged.
        /// </summary>
        /// <param name="controlType"></param>
        /// <param name="name"></param>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        protected static DependencyProperty RegisterDependencyProperty(Type controlType, string name, Type propertyType)
        {
            // The metadata has no default value, so the property takes the default for its type.
            DependencyProperty depProperty =
                DependencyProperty.Register(name, propertyType, controlType, new PropertyMetadata(OnHandleDependencyPropertyChanged));
            return depProperty;
        }

        /// <summary>
        /// Handles dependency property changes for the control
        /// </summary>
        protected static void OnHandleDependencyPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by every property registered through
            // RegisterDependencyProperty. An owner that is not a ControlBase is ignored, so only
            // ControlBase instances receive OnDependencyPropertyChanged.
            if (obj is ControlBase)
            {
                ((ControlBase)obj).OnDependencyPropertyChanged(e);
            }
        }

        /// <summary>
        /// Called when a registered dependency property changes
        /// </summary>
        protected virtual void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handles IsEnabled property changed notification
        /// </summary>
        protected virtual void OnIsEnabledChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Switch state of control.
        /// </summary>
        /// <param name="useTransitions">Whether to use transitions or not.</param>
        /// <param name="stateName">Desired state name.</param>
        protected bool GoToState(bool useTransitions, string stateName)
        {
            return VisualStateManager.GoToState(this, stateName, useTransitions);
        }

        /// <summary>
        /// Used to validate template parts
        /// </summary>
        protected T VerifyTemplateChild<T>(string name) where T : class
        {
            T child = GetTemplateChild(name) as T;
            // A missing part only throws in design mode. At run time the caller gets null and must
            // handle it.
            if (null == child && DesignerProperties.GetIsInDesignMode(this))
            {
                throw new InvalidOperationException(string.Format("Template for {0} missing required element, Name={1}, Type={2}", GetType().Name, name, typeof(T)));
            }
            return child;
        }

        /// <summary>
        /// Gets or sets the X position of the control within a Canvas.  Setting this value has no effect if the control
        /// is not in a canvas.
        /// </summary>
        public double X
        {
            get { return (double)GetValue(Canvas.LeftProperty); }
            set
            {
                double left = (double)GetValue( Canvas.LeftProperty );
                // This skips SetValue when the value is unchanged. NaN never equals itself, so
                // assigning NaN always writes.
                if( left != value )
                {
                    SetValue( Canvas.LeftProperty, value );
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y position of the control within a Canvas.  Setting this value has no effect if the control
        /// is not in a canvas.
        /// </summary>
        public double Y
        {
            get { return (double)GetValue(Canvas.TopProperty); }
            set
            {
                double left = (double)GetValue(Canvas.TopProperty);
                if (left != value)
                {
                    SetValue(Canvas.TopProperty, value);
                }
            }
        }

        /// <summary>
        /// Unlike ClientRect, this uses Width and Height as set rather than the measured
        /// ActualWidth and ActualHeight.
        /// </summary>
        public Rect Bounds
        {
            get { return new Rect((double)GetValue(Canvas.LeftProperty), (double)GetValue(Canvas.TopProperty), Width, Height); }
        }

        public Rect ClientRect
        {
            // An unset Width or Height is NaN ("Auto"), so the actual rendered size is used
            // instead. The origin is always (0,0).
            get { return new Rect(0,0,double.IsNaN(Width)?ActualWidth:Width,double.IsNaN(Height)?ActualHeight:Height); }
        }

        int _ZIndexCached = 0;
        public int ZIndex
        {
            get { return (int)GetValue( Canvas.ZIndexProperty ); }
            set 
            { 
                try
                {
                    SetValue( Canvas.ZIndexProperty, value ); 
                }
                catch
                {
                    // If we are still in the process of attaching to the canvas, we
                    // can get an exception.
                }
            }
        }


        public virtual void BringToFront()
        {
            if (null != Parent)
            {
                // The cache is taken before the change, so RestoreZIndex returns to the previous
                // value. A second call overwrites the cache, so only the most recent change can be
                // undone.
                _ZIndexCached = ZIndex;
                if (Parent is Panel)
                {
                    // Front means one less than the sibling count. With 5 children in the panel,
                    // ZIndex becomes 4.
                    ZIndex = ((Panel)Parent).Children.Count - 1;
                }
            }
        }

        public virtual void SendToBack()
        {
            if (null != Parent)
            {
                // Same caching rule as BringToFront. It is updated even when the parent is not a
                // Panel and ZIndex does not change.
                _ZIndexCached = ZIndex;
                if (Parent is Panel)
                {
                    ZIndex = 0;
                }
            }
        }

        internal int ZIndexCached
        {
            get { return _ZIndexCached; }
            set { _ZIndexCached = value; }
        }

        public virtual void RestoreZIndex()
        {
            // Before any BringToFront or SendToBack, the cache is 0.
            ZIndex = _ZIndexCached;
        }
    }
}
