/*
 * Base content control that adds Canvas position and z-order helpers, bounds rectangles, visual
 * state changes, template part lookup, and loading of XAML from an embedded resource into Content.
 * Every dependency property registered through RegisterDependencyProperty shares one static
 * callback. That callback passes changes to the virtual OnDependencyPropertyChanged, so a subclass
 * handles its own properties in one override and passes the rest to its base. IsEnabledChanged is
 * likewise routed to the virtual OnIsEnabledChanged.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    /// <summary>
    /// Wrapper around content control to support design time functionality.
    /// </summary>
    public class ContentControlBase : ContentControl
    {
        /// <summary>
        /// Z-index saved by BringToFront or SendToBack for RestoreZIndex. It is 0 until one of them
        /// runs.
        /// </summary>
        protected int _ZIndexCached = 0;

        public ContentControlBase()
            : base() { 
            // Passes the event to a virtual method, so subclasses override that method instead of
            // subscribing.
            IsEnabledChanged += delegate( object sender, DependencyPropertyChangedEventArgs e )
            {
                this.DispatchOnIsEnabled( sender, e );
            };
        }

        private void DispatchOnIsEnabled( object sender, DependencyPropertyChangedEventArgs e )
        {
            this.OnIsEnabledChanged( e );
        }

        public bool IsFocused
        {
            // True only when this control itself holds focus, not when one of its children does.
            get { return FocusManager.GetFocusedElement() == this; }
        }

        public double X
        {
            get 
            { 
                return (double)this.GetValue( Canvas.LeftProperty );
            }
            set
            {
                double oldValue = (double)this.GetValue( Canvas.LeftProperty );
                if( oldValue != value )
                {
                    this.SetValue( Canvas.LeftProperty, value );
                }
            }
        }

        public double Y
        {
            get { return (double)this.GetValue( Canvas.TopProperty ); }
            set
            {
                double oldValue = (double)this.GetValue( Canvas.TopProperty );
                if( oldValue != value )
                {
                    this.SetValue( Canvas.TopProperty, value );
                }
            }
        }

        public Rect Bounds
        {
            get
            {
                // Uses Width and Height as set, which are NaN unless set explicitly. ClientRect
                // falls back to the actual size instead.
                return new Rect( (double)this.GetValue( Canvas.LeftProperty ), (double)this.GetValue( Canvas.TopProperty ), Width, Height );
            }
        }

        public Rect ClientRect
        {
            get
            {
                // Local rectangle at the origin. ItemControl uses it to test whether a mouse
                // release happened over the control. For example, Width NaN with ActualWidth 80
                // gives a width of 80.
                return new Rect( 0, 0,
                    Double.IsNaN( this.Width ) ? this.ActualWidth : this.Width,
                    Double.IsNaN( this.Height ) ? this.ActualHeight : this.Height );
            }
        }

        #region Dependency Property convenience methods

        protected static DependencyProperty RegisterDependencyProperty( System.Type controlType, string name, System.Type propertyType )
        {
            // Every property registered here gets OnHandleDependencyPropertyChanged as its change
            // callback.
            return DependencyProperty.Register( name, propertyType, controlType, new PropertyMetadata( OnHandleDependencyPropertyChanged ) );
        }

        protected static void OnHandleDependencyPropertyChanged( DependencyObject obj, DependencyPropertyChangedEventArgs e )
        {
            // Passes the change on only when the owner derives from this class. Any other owner is
            // ignored.
            if( obj is ContentControlBase )
            {
                (obj as ContentControlBase).OnDependencyPropertyChanged( e );
            }
        }

        protected virtual void OnDependencyPropertyChanged( DependencyPropertyChangedEventArgs e )
        {}

        #endregion

        protected virtual void OnIsEnabledChanged( DependencyPropertyChangedEventArgs e )
        {}
 
        protected bool GoToState( bool useTransitions, string stateName )
        {
            return VisualStateManager.GoToState( this, stateName, useTransitions );
        }

        /// <summary>
        /// Searches for a named element in template and returns an instance of 
        /// elements with that name. Also ensures the type is correct according to
        /// the passed template type.
        /// </summary>
        /// <typeparam name="T">Type representing template element (i.e. Button).</typeparam>
        /// <param name="name">The name of the object to find.</param>
        protected T VerifyTemplateChild<T>( string name ) where T : class
        {
            T child = GetTemplateChild( name ) as T;
            // A missing part throws only in design mode. At run time the caller gets null and has
            // to handle it.
            if( child == null && DesignerProperties.GetIsInDesignMode( this ) )
            {
                throw new InvalidOperationException( string.Format(
                    "Template for {0} missing required element, Name={1}, Type={2}",
                    GetType().Name,
                    name,
                    typeof( T ) ) );
            }
            return child;
        }      

        public int ZIndex
        {
            get
            {
                return (int)GetValue(Canvas.ZIndexProperty);
            }
            set
            {
                // Any exception from setting Canvas.ZIndex is swallowed, and the previous value
                // stays.
                try
                {
                    SetValue(Canvas.ZIndexProperty, value);
                }
                catch { }
            }
        }

        public virtual void BringToFront()
        {
            if (Parent != null)
            {
                // The current value is cached even when the parent is not a Panel and nothing else
                // changes.
                _ZIndexCached = ZIndex;
                if (Parent is Panel)
                {
                    // Uses the highest child index as the z value, so 6 siblings give ZIndex 5. A
                    // sibling with a larger explicit z-index still draws above this control.
                    ZIndex = (Parent as Panel).Children.Count - 1;                   
                }                     
            }
        }

        public virtual void SendToBack()
        {                
            if (Parent != null)
            {
                _ZIndexCached = ZIndex;
                // Only a control whose parent is a Canvas is set to 0. Other parents leave the
                // z-index as it is, though the old value is still cached.
                if (Parent is Canvas)
                {                    
                    ZIndex = 0;
                }
            }                
        }

        internal int ZIndexCached {
            get { return _ZIndexCached; }
            set { _ZIndexCached = value; }
        }

        public virtual void RestoreZIndex()
        {         
            // Restores the value saved by the last BringToFront or SendToBack, or 0 if neither has
            // run.
            ZIndex = _ZIndexCached;
        }

        /// <summary>
        /// Returns false on any exception from LoadResource, such as a missing resource or XAML
        /// that fails to parse.
        /// </summary>
        public bool TryLoadResource( System.Type assemblyType, string resourceName )
        {
            bool loadSuccess = true;
            try
            {
                LoadResource( assemblyType, resourceName );
            }
            catch( Exception )
            {
                loadSuccess = false;
            }
            return loadSuccess;
        }

        public virtual void LoadResource( Type assemblyType, string resourceName )
        {
            // resourceName must be the full manifest resource name inside the assembly that
            // defines assemblyType.
            Assembly assembly = assemblyType.Assembly;
            Stream stream = assembly.GetManifestResourceStream( resourceName );
            using( stream )
            {
                using( StreamReader reader = new StreamReader( stream ) )
                {
                    string xml = reader.ReadToEnd();

                    // The text is parsed as XAML. A root that is not a FrameworkElement yields
                    // null, and null becomes the Content.
                    FrameworkElement element = XamlReader.Load( xml ) as FrameworkElement;
                    if( element is Canvas )
                    {
                        Canvas canvas = element as Canvas;
                        // When the root Canvas has another Canvas as its first child, the outer
                        // canvas takes the inner one's Width and Height.
                        if( canvas.Children.Count > 0 && canvas.Children[0] is Canvas )
                        {
                            Canvas innerCanvas = canvas.Children[0] as Canvas;
                            canvas.Width = innerCanvas.Width;
                            canvas.Height = innerCanvas.Height;
                        }
                    }

                    this.Content = element;
                    reader.Close();
                    reader.Dispose();
                }
                stream.Close();
                stream.Dispose();
            }
            // force the resource controls to dispose of their memory
            // (theoretically, this shouldn't be neccessay with garbage collection)
            if( assembly != null )
            {
                assembly = null;
            }
        }
    }
}
