/*
 * Hosts one element built from XAML text as the child of this Canvas, loading that XAML from a
 * string, from a manifest resource in an assembly, or asynchronously from a URI. Every loader goes
 * through InitializeFromXaml, which removes the previous element and adds the new one. LoadXaml,
 * which the URI path also ends in, then sizes and scales the control and runs DoLayout; the
 * resource loaders instead record in ResourcePath where the XAML came from. The alignment and
 * AutoScale setters rerun DoLayout against the current element. DataLoaded marks a finished load,
 * while LoadFailed is raised only by the URI path.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Net;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public class ResourceControl : Canvas
    {
        /// <summary>
        /// Raised at the end of LoadXaml and of each LoadResource overload, after the new element
        /// is in Children; TryLoadXaml(string) does not raise it.
        /// </summary>
        public event EventHandler DataLoaded;
        /// <summary>
        /// Raised on the dispatcher only from the URI path, when the download failed or returned
        /// empty text.
        /// </summary>
        public event EventHandler LoadFailed;
        /// <summary>
        /// Origin of the last resource load; LoadResource(ResourcePath) replaces it with the
        /// caller's instance, so later loads write into that same object.
        /// </summary>
        private ResourcePath _Path = new ResourcePath();
        /// <summary>
        /// Root of the loaded XAML; at most one is held in Children, and each loader removes the
        /// previous one first.
        /// </summary>
        private FrameworkElement element = null;
        private AlignmentX _AlignmentX = AlignmentX.Center;
        private AlignmentY _AlignmentY = AlignmentY.Center;
        private Size _ElementSize = new Size(0, 0);
        /// <summary>
        /// Last XAML text read or loaded; on the URI path it also carries the downloaded text from
        /// the background callback to OnLoadXamlCallback.
        /// </summary>
        private string _CachedXaml = string.Empty;
        /// <summary>
        /// Rotate and scale for the control itself, created lazily by EnsureTransform; elementScale
        /// instead goes on the loaded element when AutoScale is on.
        /// </summary>
        private TransformGroup transGroup;
        private ScaleTransform scale;
        private RotateTransform rotate;
        private ScaleTransform elementScale;
        private bool _AutoScale = false;

        /// <summary>
        /// Initializes a new instance of the ResourceControl class.
        /// </summary>
        public ResourceControl()
        {
            // A zero size rather than an unset NaN size lets LoadXaml detect an unsized control
            // through Width == 0 and adopt the element's size.
            this.Width = this.Height = 0.0;
        }

        private void EnsureTransform()
        {
            if( null == transGroup )
            {
                transGroup = new TransformGroup();
                scale = new ScaleTransform();
                rotate = new RotateTransform();
                // Rotation is added before scale, so the group rotates first and then scales.
                transGroup.Children.Add( rotate );
                transGroup.Children.Add( scale );
                this.RenderTransform = transGroup;
            }
        }

        private void EnsureElementScale()
        {
            if( null == elementScale )
            {
                elementScale = new ScaleTransform();
            }
            // Reassigned on every call because each load replaces element; the same ScaleTransform
            // instance moves to the new element.
            if( null != element )
                element.RenderTransform = elementScale;
        }

        /// <summary>
        /// Gets or sets the size of the element within the ResourceControl
        /// </summary>
        public Size ElementSize
        {
            get { return _ElementSize; }
            // Only stores the value; the new size takes effect the next time DoLayout runs, for
            // example after an alignment or AutoScale change or after LoadXaml.
            set { _ElementSize = value; }
        }

        /// <summary>
        /// Gets or sets the AutoScale property
        /// </summary>
        public bool AutoScale
        {
            get { return _AutoScale; }
            set
            {
                // Relayouts at once; with no element loaded DoLayout does nothing.
                _AutoScale = value;
                this.DoLayout();
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the template element
        /// </summary>
        public AlignmentY AlignmentY
        {
            get { return _AlignmentY; }
            set 
            {
                // Each alignment change reruns DoLayout against the current element.
                _AlignmentY = value;
                this.DoLayout();
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of the template element
        /// </summary>
        public AlignmentX AlignmentX
        {
            get { return _AlignmentX; }
            set 
            {
                _AlignmentX = value;
                this.DoLayout();
            }
        }

        /// <summary>
        /// Gets or sets the X property
        /// </summary>
        public double X
        {
            // Canvas.Left attached value, which is only honoured when the parent is a Canvas.
            get { return (double)this.GetValue( Canvas.LeftProperty);  }
            set { this.SetValue( Canvas.LeftProperty, value );  }
        }

        /// <summary>
        /// Gets or sets the Y property
        /// </summary>
        public double Y
        {
            get { return (double)this.GetValue(Canvas.TopProperty); }
            set { this.SetValue(Canvas.TopProperty, value); }
        }

        public ResourcePath ResourcePath
        {
            get { return _Path; }
        }

        /// <summary>
        /// Uniform scale of the control's own RenderTransform; the getter reads only ScaleX because
        /// the setter keeps both axes equal.
        /// </summary>
        private double ElementScale
        {
            get
            {
                EnsureTransform();
                return scale.ScaleX;
            }
            set
            {
                EnsureTransform();
                scale.ScaleX = scale.ScaleY = value;
            }
        }


        /// <summary>
        /// Gets the width of the loaded element
        /// </summary>
        public double ElementWidth
        {
            get
            {
                // Uses the element's Width when it is a Canvas with a positive Width (an unset NaN
                // Width fails the > 0 test), otherwise the first child's Width when that child is
                // a Canvas; any other element yields 0.
                if( null != element )
                {
                    if( element is Canvas )
                    {
                        Canvas canvas = (Canvas)element;
                        if( canvas.Width > 0 )
                            return canvas.Width;
                        else if( canvas.Children.Count > 0 && canvas.Children[0] is Canvas )
                        {
                            return ((Canvas)canvas.Children[0]).Width;
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the height of the loaded element
        /// </summary>
        public double ElementHeight
        {
            get
            {
                if( null != element )
                {
                    if( element is Canvas )
                    {
                        Canvas canvas = (Canvas)element;
                        if( canvas.Height > 0 )
                            return canvas.Height;
                        else if( canvas.Children.Count > 0 && canvas.Children[0] is Canvas )
                        {
                            return ((Canvas)canvas.Children[0]).Height;
                        }
                    }
                }
                return 0;
            }
        }

        public Size ActualSize
        {
            get
            {
                // For a Canvas wrapper, takes the first child's width and the larger of the
                // child's and wrapper's heights, e.g. a 120x40 child in a wrapper of Height 60
                // gives 120x60. Unset NaN wrapper sizes count as 0; with no element, the control's
                // own Width and Height are returned.
                if( null != element )
                {
                    if( element is Canvas && 
                        ((Canvas)element).Children.Count > 0 && 
                        ((Canvas)element).Children[0] is FrameworkElement )
                    {
                        FrameworkElement content = (FrameworkElement)((Canvas)element).Children[0];
                        return new Size(content.Width, Math.Max(content.Height, double.IsNaN(element.Height) ? 0 : element.Height));
                    }
                    else
                    {
                        return new Size( double.IsNaN(element.Width) ? 0 : element.Width,
                                         double.IsNaN(element.Height) ? 0 : element.Height );
                    }
                }
                return new Size( Width, Height );
            }
        }

        /// <summary>
        /// Hides the inherited ActualWidth only for callers typed as ResourceControl; a base-class
        /// reference still gets the framework's layout value.
        /// </summary>
        public double ActualWidth
        {
            get { return ActualSize.Width; }
        }

        public double ActualHeight
        {
            get { return ActualSize.Height; }
        }

        /// <summary>
        /// Searches the loaded element's names first, so named parts of the loaded XAML can be
        /// found; because this hides the inherited member, calls through a base-type reference
        /// reach base.FindName instead.
        /// </summary>
        public new DependencyObject FindName(string name)
        {
            if (element != null)
            {
                return element.FindName(name) as DependencyObject;
            }
            return base.FindName(name) as DependencyObject;
        }

        FrameworkElement InitializeFromXaml(string xaml)
        {
            // The old element is detached and element nulled before parsing, so a failed parse
            // leaves the control with no element.
            if (null != element && Children.Contains(element))
            {
                Children.Remove(element);
                element = null;
            }
            // XamlReader.Load throws on malformed XAML, which is what the Try overloads catch; a
            // root that is not a FrameworkElement leaves element null.
            element = XamlReader.Load(xaml) as FrameworkElement;

            // When loading a Canvas wrapper with a child canvas inside 
            // size ourselves to the child element
            if (element is Canvas)
            {
                Canvas canvas = (Canvas)element;
                if (canvas.Children.Count > 0 && canvas.Children[0] is Canvas)
                {
                    // A Canvas wrapper around an artwork Canvas takes the artwork's size, and so
                    // does this control, e.g. 200x100 artwork makes both 200x100.
                    Canvas artwork = (Canvas)canvas.Children[0];
                    canvas.Width = artwork.Width;
                    canvas.Height = artwork.Height;
                    base.Width = canvas.Width;
                    base.Height = canvas.Height;

                }
            }
            Children.Add(element);

            return element;
        }

        public void LoadXaml(string xaml)
        {
            element = InitializeFromXaml(xaml);
            _CachedXaml = xaml;

            // If the control and element size have not been set, initialize them,
            // Then calculate scale if needed.
            if( Width == 0 ) Width = ElementWidth;
            // Only a zero size is replaced, so a size set before loading is kept and drives the
            // scaling below.
            if( Height == 0 ) Height = ElementHeight;

            double scale = 1;
            // Example: control 100x100, element 200x100. The width is larger, so scale = 100/200 =
            // 0.5 and the element's Top becomes (100 - 100*0.5)/2 = 25, centring it vertically; a
            // taller element scales by height and is centred horizontally instead.
            if( null != element && (ElementWidth > Width || ElementHeight > Height) )
            {
                if (ElementWidth > ElementHeight)
                {
                    scale = Width / ElementWidth;
                    element.SetValue(Canvas.TopProperty, (Height - (ElementHeight*scale)) / 2);
                }
                else
                {
                    scale = Height / ElementHeight;
                    element.SetValue(Canvas.LeftProperty, (Width - (ElementWidth*scale)) / 2);
                }
            }
            // The scale goes on the control's own transform, not on the element; an element that
            // fits resets it to 1.
            ElementScale = scale;
            DoLayout();

            // Raised after layout, so handlers see the final size and scale.
            if( null != DataLoaded ) DataLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike LoadXaml, this only replaces the element and caches the text, with no sizing,
        /// scaling, layout or DataLoaded; it returns false when parsing throws.
        /// </summary>
        public bool TryLoadXaml(string xaml)
        {
            bool loaded = false;
            try
            {
                element = InitializeFromXaml(xaml);
                _CachedXaml = xaml;
                loaded = true;
            }
            catch(Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return loaded;
        }

        /// <summary>
        /// True only means the request was started; the outcome arrives later through DataLoaded or
        /// LoadFailed.
        /// </summary>
        public bool TryLoadXaml(Uri uri)
        {
            bool loaded = false;
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
                webRequest.BeginGetResponse(new AsyncCallback(GetXamlResponseCallback), webRequest);
                loaded = true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return loaded;
        }

        /// <summary>
        /// Runs on whichever thread completes the request, so both the success path and the failure
        /// path hand off to the dispatcher before any element is touched.
        /// </summary>
        void GetXamlResponseCallback(IAsyncResult asyncResult)
        {
            // Cleared first, so any failure below leaves it empty and OnLoadXamlCallback reports
            // LoadFailed.
            _CachedXaml = string.Empty;
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)asyncResult.AsyncState;
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.EndGetResponse(asyncResult);
                using (StreamReader sr = new StreamReader(webResponse.GetResponseStream()))
                {
                    _CachedXaml = sr.ReadToEnd();
                }
                if (null != webResponse) webResponse.Close();
                this.Dispatcher.BeginInvoke(new Action(OnLoadXamlCallback));
            }
            catch (Exception ex )
            {
                Debug.WriteLine( ex );
                this.Dispatcher.BeginInvoke(new Action(OnLoadXamlCallback));
            }
        }

        void OnLoadXamlCallback()
        {
            // An empty response also counts as a failure.
            if (!string.IsNullOrEmpty(_CachedXaml))
            {
                LoadXaml(_CachedXaml);
            }
            else if (null != LoadFailed) LoadFailed(this, EventArgs.Empty);
        }


        /// <summary>
        /// Throws ArgumentException when the request cannot be started, and rethrows after logging;
        /// download errors still surface only through LoadFailed.
        /// </summary>
        public void LoadXaml(Uri uri)
        {
            try
            {
                if (!TryLoadXaml(uri))
                    throw new ArgumentException("The XAML at " + uri + " could not be requested.", "uri");
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads a resource from the specified assembly
        /// </summary>
        /// <param name="assemblyType"></param>
        /// <param name="resourceName"></param>
        public void LoadResource(Type assemblyType, string resourceName)
        {
            if (null != element && Children.Contains(element))
            {
                Children.Remove(element);
                element = null;
            }

            // The resource is read from the assembly that defines assemblyType.
            Assembly a = assemblyType.Assembly;
            using (Stream res = a.GetManifestResourceStream(resourceName))
            {
                Debug.Assert(null != res, "The resource template " + resourceName + " was not found.");

                using (StreamReader xr = new StreamReader(res))
                {
                    _CachedXaml = xr.ReadToEnd();
                    element = InitializeFromXaml(_CachedXaml);
                    xr.Close();
                }
                // Records a type-based origin and clears the name, so LoadResource(ResourcePath)
                // takes the type branch on a reload.
                _Path.AssemblyType = assemblyType;
                _Path.AssemblyName = string.Empty;
                _Path.ResourceId = resourceName;
                res.Close();
            }
            // Unlike LoadXaml, no scaling or DoLayout runs here.
            if (null != DataLoaded) DataLoaded(this, EventArgs.Empty);

            if( null != a )
                a = null;
        }

        /// <summary>
        /// A null path is ignored, and AssemblyType wins over AssemblyName when both are set.
        /// </summary>
        public void LoadResource(ResourcePath path)
        {
            if (null != path)
            {
                _Path = path;
                if (null != path.AssemblyType)
                    LoadResource(path.AssemblyType, path.ResourceId);
                else
                    LoadResource(path.AssemblyName, path.ResourceId);
            }
        }

        /// <summary>
        /// Any exception from the load, such as an unresolved assembly or malformed XAML, is logged
        /// and becomes a false result.
        /// </summary>
        public bool TryLoadResource(ResourcePath path)
        {
            bool loaded = false;
            try
            {
                LoadResource(path);
                loaded = true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return loaded;
        }


        /// <summary>
        /// Loads a resource from the specified assembly
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <param name="resourceName"></param>
        public void LoadResource(string assemblyName, string resourceName)
        {
            // A bare name gets a version, culture and public-key-token suffix so that
            // Assembly.Load receives a full display name; a name already containing "Version=" is
            // used as is.
            if (assemblyName.Contains("Version=") == false) assemblyName += ",Version=1.0.0.0,Culture=neutral,PublicKeyToken=null";

            if (null != element && Children.Contains(element))
            {
                Children.Remove(element);
                element = null;
            }

            // Assembly.Load throws when the name cannot be resolved, so that failure ends the load
            // here.
            Assembly a = Assembly.Load(assemblyName);
            Debug.Assert(null != a, "The resource assembly " + assemblyName + " was not found.");

            using (Stream res = a.GetManifestResourceStream(resourceName))
            {
                Debug.Assert(null != res, "The resource template " + resourceName + " was not found.");

                using (StreamReader xr = new StreamReader(res))
                {
                    _CachedXaml = xr.ReadToEnd();
                    element = InitializeFromXaml(_CachedXaml);
                }
                // Records a name-based origin and clears the type, so LoadResource(ResourcePath)
                // reloads by name.
                _Path.AssemblyName = assemblyName;
                _Path.AssemblyType = null;
                _Path.ResourceId = resourceName;
                res.Close();
            }
            if (null != DataLoaded) DataLoaded(this, EventArgs.Empty);
            if( null != a )
                a = null;
        }

        public bool TryLoadResource(string assemblyName, string resourceName)
        {
            bool loaded = false;
            try 
            {
                LoadResource(assemblyName, resourceName);
                // Rewrites the path after a successful load; AssemblyName becomes the name as
                // passed, without the suffix that LoadResource appended to its local copy.
                _Path.AssemblyName = assemblyName;
                _Path.ResourceId = resourceName;
                loaded = true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return loaded;
        }
        public bool TryLoadResource(Type assemblyType, string resourceName)
        {
            bool loaded = false;
            try 
            {
                LoadResource(assemblyType, resourceName);
                // Same rewrite for the type-based origin after a successful load.
                _Path.AssemblyType = assemblyType;
                _Path.ResourceId = resourceName;
                loaded = true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return loaded;
        }


        /// <summary>
        /// Recalculates overall layout after a Width / Height change, element size change
        /// also needed after loading new element
        /// </summary>
        void DoLayout()
        {
            // Without a loaded element, the setters that call this have no effect.
            if (null != element)
            {
                Rect destRect = new Rect(0, 0, Width, Height);
                // Sized branch, taken when ElementSize has a positive width or the element has an
                // explicit positive Width; an unset NaN Width fails this test.
                if (_ElementSize.Width > 0 || element.Width > 0)
                {
                    // Each dimension falls back on its own, so an ElementSize of 0x80 on a
                    // 150-wide element gives a 150x80 source.
                    Size sourceSize = new Size(_ElementSize.Width > 0 ? _ElementSize.Width : element.Width,
                                                 _ElementSize.Height > 0 ? _ElementSize.Height : element.Height);
                    // Without AutoScale, the element keeps its size and LayoutHelper positions it
                    // in the control's rectangle by the two alignments.
                    if (!AutoScale)
                    {
                        LayoutHelper.AlignVisualBounds(element, sourceSize, destRect, this._AlignmentX, this._AlignmentY);
                    }
                    else
                    {
                        EnsureElementScale();
                        if (null != elementScale)
                        {
                            // Non-uniform stretch to fill the control, e.g. a 150x100 source in a
                            // 300x50 control gives ScaleX 2 and ScaleY 0.5, with the element
                            // pinned at the origin.
                            double xScale = Width / sourceSize.Width;
                            double yScale = Height / sourceSize.Height;
                            elementScale.ScaleX = xScale;
                            elementScale.ScaleY = yScale;
                            LayoutHelper.SetVisualLocation(element, 0, 0);
                        }
                    }
                }
                else
                {
                    // Unsized branch: an element wider than the control, or taller when the
                    // control has a nonzero size, is centred on the other axis using the control's
                    // ElementScale.
                    if (ElementWidth > Width || (ElementHeight > Height && Width > 0 && Height > 0))
                    {
                        if (ElementWidth > Width)
                        {
                            // Example: Height 100, ElementHeight 100 and ElementScale 0.5 give Top
                            // = (100 - 50) / 2 = 25.
                            element.SetValue(Canvas.TopProperty, (Height - (ElementHeight * ElementScale)) / 2);
                            element.SetValue(Canvas.LeftProperty, (double)0);
                        }
                        else
                        {
                            element.SetValue(Canvas.LeftProperty, (Width - (ElementWidth * ElementScale)) / 2);
                            element.SetValue(Canvas.TopProperty, (double)0);
                        }
                    }
                    else
                    {
                        // When the element fits, its ActualSize is aligned inside the control by
                        // the alignment properties.
                        LayoutHelper.AlignVisualBounds(element, ActualSize, destRect, this._AlignmentX, this._AlignmentY);
                    }
                }
            }
        }
    }
}
