using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    /// <summary>
    /// Defines a control that has at least one associated template, that has look/behavior related to standard
    /// object count, and has a content form that is a complex type (e.g., an arbitrary content tree forest).
    /// </summary>
    public class ContentControlBase : ContentControl
    {
        protected int _ZIndexCached = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentControlBase"/> class.
        /// </summary>
        public ContentControlBase()
        {
            // Forwards the event to a virtual method, so subclasses override rather than
            // subscribe.
            IsEnabledChanged += new DependencyPropertyChangedEventHandler(DispatchOnIsEnabled);
        }

        private void DispatchOnIsEnabled(object sender, DependencyPropertyChangedEventArgs e)
        {
            OnIsEnabledChanged(e);
        }

        public bool IsFocused
        {
            // True only when this control itself holds focus, not one of its descendants.
            get { return FocusManager.GetFocusedElement() == this; }
        }

        public double X
        {
            get { return (double)GetValue(Canvas.LeftProperty); }
            set
            {
                // Writing only on a change avoids a property change notification when the value is
                // equal. A NaN value always differs, so it is always written.
                double x = (double)GetValue(Canvas.LeftProperty);
                if (x != value)
                {
                    SetValue(Canvas.LeftProperty, value);
                }
            }
        }

        public double Y
        {
            get { return (double)GetValue(Canvas.TopProperty); }
            set
            {
                double y = (double)GetValue(Canvas.TopProperty);
                if (y != value)
                {
                    SetValue(Canvas.TopProperty, value);
                }
            }
        }

        public Rect Bounds
        {
            // Uses Width and Height as set, which are NaN when sized automatically. ClientRect
            // falls back to the actual size instead.
            get { return new Rect((double)GetValue(Canvas.LeftProperty),(double)GetValue(Canvas.TopProperty),Width, Height); }
        }

        public Rect ClientRect
        {
            get { return new Rect(0, 0, double.IsNaN(Width) ? ActualWidth : Width, double.IsNaN(Height) ? ActualHeight : Height); }
        }

        /// <summary>
        /// Registers a dependency property.
        /// </summary>
        protected static DependencyProperty RegisterDependencyProperty(Type controlType, string name, Type propertyType)
        {
            // Every property registered here routes its changes to the instance's
            // OnDependencyPropertyChanged override.
            return DependencyProperty.Register(name, propertyType, controlType, 
                new PropertyMetadata(new PropertyChangedCallback(OnHandleDependencyPropertyChanged)));
        }

        /// <summary>
        /// Handles the dependency property changed event for a <c>ContentControlBase</c> instance, routing it to
        /// the instance method.
        /// </summary>
        protected static void OnHandleDependencyPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if(obj is ContentControlBase)
            {
                ((ContentControlBase)obj).OnDependencyPropertyChanged(e);                
            }
        }

        /// <summary>Handles the dependency property changed in an instance method.</summary>
        /// <param name="e">The property change parameters.</param>
        protected virtual void OnDependencyPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// Handles when the IsEnabled value changes
        /// </summary>
        /// <param name="e">DependencyPropertyChangedEventArgs</param>
        protected virtual void OnIsEnabledChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Invokes the go to state method.
        /// </summary>
        protected bool GoToState(bool useTransitions, string stateName)
        {
            return VisualStateManager.GoToState(this, stateName, useTransitions);
        }

        /// <summary>
        /// Verifies that a control is present in the template being built.  If the template child is not present then
        /// an exception is thrown.
        /// </summary>
        protected T VerifyTemplateChild<T>(string name) where T : class
        {
            // Outside design mode a missing or wrongly typed part throws. In design mode null is
            // returned, and callers must handle it.
            T child = this.GetTemplateChild(name) as T;
            if (child == null && !System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                throw new InvalidOperationException(string.Format(
                    "Template for {0} missing required element, Name={1}, Type={2}", this.GetType().Name, name, typeof(T)));
            }
            return child;
        }

        /// <summary>
        /// Gets or sets a value that specifies the relative rendering order inside a <see cref="Canvas"/> panel. 
        /// </summary>
        /// <value>A integer values that specifies the relative depth of the control. 
        /// The default value is 0.</value>
        public int ZIndex
        {
            get
            {
                return (int)GetValue(Canvas.ZIndexProperty);
            }
            set
            {
                // Any exception from setting the value is swallowed, leaving the previous ZIndex.
                try
                {
                    SetValue(Canvas.ZIndexProperty, value);
                }
                catch
                {
                }
            }
        }

        /// <summary>Places the control on top of its siblings.</summary>
        public virtual void BringToFront()
        {
            if (Parent != null)
            {
                // Cached before changing, so RestoreZIndex can undo it. A second call overwrites
                // the cache with the raised value.
                _ZIndexCached = ZIndex;

                if (Parent is Panel)
                {
                    // With 5 children this sets ZIndex to 4.
                    ZIndex = (((Panel)Parent).Children.Count - 1);
                }
            }
        }

        /// <summary>Moves the control below its siblings.</summary>
        public virtual void SendToBack()
        {
            if (Parent != null)
            {
                _ZIndexCached = ZIndex;

                // Only a Canvas parent is changed here, unlike BringToFront, which accepts any
                // Panel. The cache is updated in both cases.
                if (Parent is Canvas)
                {
                    ZIndex = 0;
                }
            }
        }

        /// <summary>Retrieves the cached ZIndex.</summary>
        internal int ZIndexCached
        {
            get { return _ZIndexCached; }
            set { _ZIndexCached = value; }
        }

        /// <summary>Restores the ZIndex from the cached value.</summary>
        public virtual void RestoreZIndex()
        {
            ZIndex = _ZIndexCached;
        }

        /// <summary>
        /// Any failure is written to debug output and reported as false instead of thrown.
        /// </summary>
        public bool TryLoadResource(Type assemblyType, string resourceName)
        {
            bool loaded = true;

            try
            {
                LoadResource(assemblyType, resourceName);
            }
            catch(Exception x)
            {
                loaded = false;
                System.Diagnostics.Debug.WriteLine(x.ToString());
            }

            return loaded;
        }

        /// <summary>Loads a named resource.  This function should be limited to loading a single FrameworkElement</summary>
        /// <param name="assemblyType">The type used to identify the local assembly for resource loading.</param>
        /// <param name="resourceName">The name of the resource to load.</param>
        public virtual void LoadResource(Type assemblyType, string resourceName)
        {
            Assembly assembly = assemblyType.Assembly;

            using (var resourceStream = assembly.GetManifestResourceStream(resourceName))
            {
                // The assert only runs in debug builds. Elsewhere a missing resource yields a null
                // stream, and the StreamReader constructor throws.
                System.Diagnostics.Debug.Assert(resourceStream != null, "The resource template " + resourceName + " was not found.");

                using (var read = new System.IO.StreamReader(resourceStream))
                {
                    string text = read.ReadToEnd();
                    // A root that is not a FrameworkElement becomes null content.
                    FrameworkElement element = System.Windows.Markup.XamlReader.Load(text) as FrameworkElement;

                    if (element is Canvas)
                    {
                        Canvas canvas = (Canvas)element;

                        // A Canvas does not size to its children, so the root takes the size of
                        // its first child canvas.
                        if (canvas.Children.Count > 0 && canvas.Children[0] is Canvas)
                        {
                            Canvas shape = (Canvas)canvas.Children[0];
                            canvas.Width = shape.Width;
                            canvas.Height = shape.Height;
                        }
                    }

                    this.Content = element;

                    read.Close();
                    read.Dispose();
                }

                resourceStream.Close();
                resourceStream.Dispose();
            }

            if (assembly != null)
                assembly = null;
        }

    }
}
