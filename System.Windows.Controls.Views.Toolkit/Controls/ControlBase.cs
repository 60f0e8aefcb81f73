/*
 * Base control that adds shortcuts for Canvas position and stacking order, two ways of reading its
 * bounds, and a shared route from dependency property changes and IsEnabled changes to virtual
 * hooks. It also provides helpers for visual states and template parts. BringToFront and
 * SendToBack store the previous ZIndex, and RestoreZIndex uses that stored value to undo either
 * one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Browser;

namespace System.Windows.Controls
{
    public class ControlBase : Control
    {
        private int _ZIndexCached;

        #region Public

        public ControlBase() : base()
        {
            // Subscribing here lets subclasses react to enabling and disabling by overriding
            // OnIsEnabledChanged alone.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(this.DispatchOnIsEnabled);
        }

        private void DispatchOnIsEnabled(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnIsEnabledChanged(e);
        }

        public bool IsFocused
        {
            get
            {
                // True only when FocusManager reports this exact control as the focused element.
                return FocusManager.GetFocusedElement() == this;
            }
        }

        public double X
        {
            get
            {
                return (double)this.GetValue(Canvas.LeftProperty);
            }

            set
            {
                // Writes only on a real change, so assigning the current value raises no property
                // change. Canvas.Left affects placement only when the parent is a Canvas.
                double oldValue = (double)this.GetValue(Canvas.LeftProperty);
                if (oldValue != value)
                {
                    this.SetValue(Canvas.LeftProperty, value);
                }
            }
        }

        public double Y
        {
            get
            {
                return (double)this.GetValue(Canvas.TopProperty);
            }

            set
            {
                // Same rule as X, applied to Canvas.Top.
                double oldValue = (double)this.GetValue(Canvas.TopProperty);
                if (oldValue != value)
                {
                    this.SetValue(Canvas.TopProperty, value);
                }
            }
        }

        /// <summary>
        /// Gets the bounds of the control
        /// </summary>
        public Rect Bounds
        {
            // Uses Width and Height as set on the control, which are NaN when not set explicitly,
            // unlike ClientRect.
            get
            {
                return new Rect(
                (double)this.GetValue(Canvas.LeftProperty), 
                (double)this.GetValue(Canvas.TopProperty), 
                  this.Width, 
                  this.Height);
            }
        }

        public Rect ClientRect
        {
            // Local coordinates start at 0,0, and the actual rendered size is used wherever Width
            // or Height is NaN.
            get
            {
                return new Rect(
                  0.0
                , 0.0
                , Double.IsNaN(this.Width) ? this.ActualWidth : this.Width
                , Double.IsNaN(this.Height) ? this.ActualHeight : this.Height);
            }
        }
        #endregion

        #region Protected
        /// <summary>
        /// Creates a dependency property registered for the specified type with the given name and type.
        /// </summary>
        /// <param name="controlType">the dependency object type</param>
        /// <param name="name">the name of the property</param>
        /// <param name="propertyType">the property type</param>
        /// <returns>a dependency property instance</returns>
        protected static DependencyProperty RegisterDependencyProperty(
            Type controlType, string name, Type propertyType)
        {
            // Every property created here shares one static callback that forwards to the
            // instance's OnDependencyPropertyChanged, so an override tells properties apart by
            // e.Property. No default value is supplied in the metadata.
            return DependencyProperty.Register(
                  name
                , propertyType
                , controlType
                , new PropertyMetadata(new PropertyChangedCallback(ControlBase.OnHandleDependencyPropertyChanged)));
        }

        protected static void OnHandleDependencyPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Objects that do not derive from ControlBase are ignored.
            if (obj is ControlBase)
            {
                ((ControlBase)obj).OnDependencyPropertyChanged(e);
            }
        }

        protected virtual void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The control has had IsEnabled property changed.
        /// </summary>
        /// <param name="e">the event arguments from the change notification</param>
        protected virtual void OnIsEnabledChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reorders the arguments for VisualStateManager.GoToState and returns its result, which is
        /// false when the state could not be entered.
        /// </summary>
        protected bool GoToState(bool useTransitions, string stateName)
        {
            return VisualStateManager.GoToState(this, stateName, useTransitions);
        }

        /// <summary>
        /// A missing or wrongly typed part throws only in design mode. At run time the method
        /// returns null, so callers must check the result.
        /// </summary>
        protected T VerifyTemplateChild<T>(string name) where T : class
        {
            T element = (this.GetTemplateChild(name) as T);
            if (element == null && DesignerProperties.GetIsInDesignMode(this))
            {
                throw new InvalidOperationException(
                    String.Format(
                      "Template for {0} missing required element, Name={1}, Type={2}"
                    , this.GetType().Name
				    , name
				    , typeof(T)));
            }
            return element;
        }
        #endregion

        #region Layers
        public int ZIndex
        {
            get
            {
                return (int)this.GetValue(Canvas.ZIndexProperty);
            }

            set
            {
                // Any exception from SetValue is discarded, which leaves the previous ZIndex in
                // place.
                try
                {
                    this.SetValue(Canvas.ZIndexProperty, value);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Bring element to front of stacking
        /// </summary>
        public virtual void BringToFront()
        {
            // The current ZIndex is cached for any non-null parent, but it is changed only when
            // the parent is a Panel. For example, with 5 children the value becomes 4.
            if (this.Parent != null)
            {
                this._ZIndexCached = this.ZIndex;
                if (this.Parent is Panel)
                {
                    this.ZIndex = ((Panel)this.Parent).Children.Count - 1;
                }
            }
        }

        /// <summary>
        /// Send element to back of stacking
        /// </summary>
        public virtual void SendToBack()
        {
            if (this.Parent != null)
            {
                // Caches first, as BringToFront does, so RestoreZIndex can put the old value back.
                this._ZIndexCached = this.ZIndex;
                if (this.Parent is Panel)
                {
                    this.ZIndex = 0;
                }
            }
        }

        /// <summary>
        /// The internal setter lets other code in the assembly choose the value that RestoreZIndex
        /// will apply.
        /// </summary>
        internal int ZIndexCached
        {
            get { return this._ZIndexCached; }
            set { this._ZIndexCached = value; }
        }

        /// <summary>
        /// Before any BringToFront or SendToBack call, the cached value is the int default of 0.
        /// </summary>
        public virtual void RestoreZIndex()
        {
                this.ZIndex = this._ZIndexCached;
        }
        #endregion
    }
}
