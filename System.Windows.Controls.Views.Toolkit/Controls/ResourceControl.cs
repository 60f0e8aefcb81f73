/*
 * Hosts one FrameworkElement built from XAML text inside a Canvas. The text comes from a string,
 * from a manifest resource in an assembly, or from a URI downloaded asynchronously. Every load
 * goes through InitializeFromXaml, which removes the previous element, parses the new one, copies
 * the size of an inner Canvas when present and adds the result as a child. LoadXaml(string) also
 * sizes the control, picks a fit scale and lays the element out. The URI path reads the response
 * in a callback, returns through the Dispatcher, and then either calls LoadXaml or raises
 * LoadFailed. Alignment and AutoScale setters re-run DoLayout, and the Try variants turn
 * exceptions into false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.IO;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Reflection;
using System.Windows.Browser;
using System.Windows.Resources;
using System.Windows.Markup;
using System.Windows.Media;
/*
 * LoadResource: Loads a XAML Silverlight resource found in an XAP file at runtime.
 * 
 * Usage:
 * ResourceControl ctlToLoadResourceInto;
 * ctlToLoadResourceInto.LoadResource(GetType(), "Resources/MyResource.xaml");
 * 
 */

namespace System.Windows.Controls
{
    public class ResourceControl : Canvas
    {
        public event EventHandler DataLoaded;
        public event EventHandler LoadFailed;

        /// <summary>
        /// Records where the current content came from. The LoadResource overloads overwrite its
        /// fields, and LoadResource(ResourcePath) replaces the whole object.
        /// </summary>
        ResourcePath _Path = new ResourcePath();

        /// <summary>
        /// The element currently hosted, or null before any load.
        /// </summary>
        FrameworkElement element = null;
        public ResourceControl() : base()
        {
            this._AlignmentX = AlignmentX.Center;
            this._AlignmentY = AlignmentY.Center;
            this._ElementSize = new Size(0,0);
            this._CachedXaml = string.Empty;
            // A zero size here means the first LoadXaml(string) adopts the content's own size.
            this.Width = this.Height = 0;
        }

        /// <summary>
        /// Creates, once, the rotate-then-scale group used as this control's own render transform.
        /// ElementScale reads and writes its scale part.
        /// </summary>
        private void EnsureTransform()
        {
            if (transGroup == null)
            {
                transGroup = new TransformGroup();
                scale = new ScaleTransform();
                rotate = new RotateTransform();
                transGroup.Children.Add(rotate);
                transGroup.Children.Add(scale);

                RenderTransform = transGroup;
            }
        }

        /// <summary>
        /// A separate scale for the hosted element itself, used only by AutoScale layout. It is
        /// assigned to the current element on every call because each reload replaces the element.
        /// </summary>
        private void EnsureElementScale()
        {
            if (elementScale == null)
                elementScale = new ScaleTransform { };
            if (this.element != null)
                this.element.RenderTransform = elementScale;
        }

        public Size ElementSize
        {
            get { return this._ElementSize; }
            set { this._ElementSize = value; }
        }

        private Size _ElementSize;

        public bool AutoScale
        {
            get { return this._AutoScale; }
            set { _AutoScale = value; this.DoLayout(); }
        }
        private bool _AutoScale;

        public AlignmentY AlignmentY
        {
            get { return this._AlignmentY; }
            set { this._AlignmentY = value; this.DoLayout(); }
        }
        private AlignmentY _AlignmentY;

        public AlignmentX AlignmentX
        {
            get { return this._AlignmentX; }
            set { this._AlignmentX = value; this.DoLayout(); }
        }
        private AlignmentX _AlignmentX;

        private string _CachedXaml;

        public double X
        {
            get { return (double)GetValue(Canvas.LeftProperty); }
            set { SetValue(Canvas.LeftProperty, value); }
        }

        public double Y
        {
            get { return (double)GetValue(Canvas.TopProperty); }
            set { SetValue(Canvas.TopProperty, value); }
        }

        public ResourcePath ResourcePath
        {
            get { return this._Path; }
        }

        TransformGroup transGroup;
        ScaleTransform scale, elementScale;
        RotateTransform rotate;

        private double ElementScale
        {
            get { EnsureTransform(); return scale.ScaleX; }
            set { EnsureTransform(); scale.ScaleX = scale.ScaleY = value; }
        }

        /// <summary>
        /// Width of the loaded content: the root Canvas's Width when positive, otherwise the Width
        /// of its first child if that child is a Canvas. It is 0 for a non-Canvas root, an empty
        /// root or a non-Canvas first child. An unset (NaN) Width fails the &gt; 0 test and falls
        /// through.
        /// </summary>
        public double ElementWidth
        {
            get
            {
                if (this.element != null && this.element is Canvas)
                {
                    var child = (Canvas)this.element;
                    if (child.Width > 0) return child.Width;
                    if (child.Children.Count == 0) return 0;
                    var grandChild = child.Children[0];
                    if (grandChild is Canvas)
                        return ((Canvas)grandChild).Width;
                }
                return 0;
            }
        }

        public double ElementHeight
        {
            get
            {
                if (this.element != null && this.element is Canvas)
                {
                    var child = (Canvas)this.element;
                    if (child.Height > 0) return child.Height;
                    if (child.Children.Count == 0) return 0;
                    var grandChild = child.Children[0];
                    if (grandChild is Canvas)
                        return ((Canvas)grandChild).Height;
                }
                return 0;
            }
        }

        /// <summary>
        /// When the root is a Canvas whose first child is a FrameworkElement, width comes from that
        /// child and height is the larger of the child's and the root's height. Otherwise it is the
        /// root's own Width and Height, with NaN read as 0. With no element it is the control's own
        /// size.
        /// </summary>
        public Size ActualSize
        {
            get
            {
                if (this.element != null)
                {
                    if (this.element is Canvas)
                    {
                        Canvas canvas = ((Canvas)this.element);
                        if (canvas.Children.Count > 0 && canvas.Children[0] is FrameworkElement)
                        {
                            return new Size(
                                (((FrameworkElement)canvas.Children[0]).Width),
                                Math.Max(((FrameworkElement)canvas.Children[0]).Height, double.IsNaN(element.Height) ? 0 : element.Height)
                                );
                        }
                    }
                    double width = double.IsNaN(element.Width) ? 0 : element.Width,
                        height = double.IsNaN(element.Height) ? 0 : element.Height;
                    return new Size(width, height);
                }
                return new Size(this.Width, this.Height);
            }
        }

        public double ActualWidth
        {
            get
            {
                return this.ActualSize.Width;
            }
        }

        public double ActualHeight
        {
            get
            {
                return this.ActualSize.Height;
            }
        }

        /// <summary>
        /// Looks the name up inside the loaded element when there is one, otherwise in this canvas.
        /// </summary>
        public DependencyObject FindName(string name)
        {
            if (element != null)
                return element.FindName(name) as DependencyObject;
            return base.FindName(name) as DependencyObject;
        }

        /// <summary>
        /// The old element is removed before parsing, so if XamlReader.Load throws, the previously
        /// hosted element is already gone.
        /// </summary>
        private FrameworkElement InitializeFromXaml(string xaml)
        {
            if (element != null &&
                Children.Contains(element))
            {
                Children.Remove(element);
                element = null;
            }

            element = XamlReader.Load(xaml) as FrameworkElement;

            // When the root is a Canvas whose first child is also a Canvas, the inner canvas's
            // size is copied to the root and to this control. This overrides any size set earlier.
            if (element is Canvas)
            {
                Canvas ctl = (Canvas)element;
                if (ctl.Children.Count > 0 &&
                    ctl.Children[0] is Canvas)
                {
                    Canvas grandChild = (Canvas)(ctl.Children[0]);
                    ctl.Width = grandChild.Width;
                    ctl.Height = grandChild.Height;
                    Width = ctl.Width;
                    Height = ctl.Height;
                }
            }

            Children.Add(element);

            return element;
        }

        /// <summary>
        /// Builds the element, fills a zero Width or Height from the content size, then shrinks
        /// content that is larger than the control. Example: a 100 by 100 control with 200 by 100
        /// content is wider than tall, so scale = 100 / 200 = 0.5 and Top = (100 - 100 × 0.5) / 2 =
        /// 25, which centres it vertically.
        /// </summary>
        public void LoadXaml(string xaml)
        {
            element = InitializeFromXaml(xaml);
            _CachedXaml = xaml;

            if (Width == 0)
                Width = ElementWidth;

            if (Height == 0)
                Height = ElementHeight;

            double scale = 1;

            if (element != null)
            {
                if (ElementWidth > Width ||
                    ElementHeight > Height)
                {
                    if (ElementWidth > ElementHeight)
                    {
                        // Scale to fit in available width
                        scale = Width / (double)ElementWidth;
                        element.SetValue(Canvas.TopProperty, (Height - ElementHeight * scale) / 2);
                    }
                    else
                    {
                        // Scale to fit in available height
                        scale = Height / (double)ElementHeight;
                        element.SetValue(Canvas.LeftProperty, (Width - ElementWidth * scale) / 2);
                    }
                }
            }

            // The fit scale goes onto this control's own transform, not onto the hosted element's.
            // It stays 1 when the content already fits or when the size was just taken from the
            // content.
            ElementScale = scale;

            DoLayout();

            if (DataLoaded != null)
                DataLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only parses and caches the text. Unlike LoadXaml it sets no size or scale, runs no
        /// layout and raises no event. Any exception, including a parse failure, yields false.
        /// </summary>
        public bool TryLoadXaml(string xaml)
        {
            bool isSuccess = false;

            try
            {
                element = InitializeFromXaml(xaml);
                _CachedXaml = xaml;

                isSuccess = true;
            }
            catch (Exception)
            {
            }

            return isSuccess;
        }


        /// <summary>
        /// A true result only means the request was started. The outcome arrives later, through
        /// LoadXaml and DataLoaded or through LoadFailed.
        /// </summary>
        public bool TryLoadXaml(Uri uri)
        {
            bool isSuccess = false;

            try
            {
                HttpWebRequest xamlRequest = (HttpWebRequest)WebRequest.Create(uri);
                xamlRequest.BeginGetResponse(GetXamlResponseCallback, xamlRequest);
                isSuccess = true;
            }
            catch (Exception) { }

            return isSuccess;
        }

        /// <summary>
        /// Runs in the asynchronous response callback, so it only fills _CachedXaml and hands the
        /// element work to OnLoadXamlCallback through the Dispatcher. The cache is cleared first,
        /// so a failure before the text is stored leaves it empty. OnLoadXamlCallback then reports
        /// that as LoadFailed.
        /// </summary>
        private void GetXamlResponseCallback(IAsyncResult asyncResult)
        {
            _CachedXaml = string.Empty;

            try
            {
                // Get the response stream
                HttpWebRequest xamlRequest = (HttpWebRequest)asyncResult.AsyncState;
                HttpWebResponse xamlResponse = (HttpWebResponse)xamlRequest.EndGetResponse(asyncResult);

                // Read the contents into the cached XAML
                using (StreamReader reader = new StreamReader(xamlResponse.GetResponseStream()))
                {
                    _CachedXaml = reader.ReadToEnd();
                }
                if (xamlResponse != null)
                    xamlResponse.Close();

                base.Dispatcher.BeginInvoke(OnLoadXamlCallback);
            }
            catch (Exception) { base.Dispatcher.BeginInvoke(OnLoadXamlCallback); }
        }

        /// <summary>
        /// An empty response body counts as a failure, the same as an exception during the
        /// download.
        /// </summary>
        private void OnLoadXamlCallback()
        {
            if (!string.IsNullOrEmpty(_CachedXaml))
                LoadXaml(_CachedXaml);
            else if (LoadFailed != null)
                LoadFailed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Throws only when the request cannot be started. Later download failures surface as
        /// LoadFailed instead.
        /// </summary>
        public void LoadXaml(Uri uri)
        {
            if (!TryLoadXaml(uri))
                throw new ArgumentException("The XAML at " + uri + " could not be requested.", "uri");
        }

        /// <summary>
        /// Reads the named manifest resource from the assembly that defines assemblyType and hosts
        /// it. Unlike LoadXaml(string), it does not resize or scale the control or run DoLayout,
        /// but it does raise DataLoaded.
        /// </summary>
        public void LoadResource(Type assemblyType, string resourceName)
        {
            if (element != null &&
            Children.Contains(element))
            {
                Children.Remove(element);
                element = null;
            }

            Assembly assembly = assemblyType.Assembly;
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    this._CachedXaml = reader.ReadToEnd();
                    element = InitializeFromXaml(_CachedXaml);
                    reader.Close(); reader.Dispose();
                }

                // Records the type and clears AssemblyName, so LoadResource(ResourcePath) later
                // takes the type-based overload for this path.
                _Path.AssemblyType = assemblyType;
                _Path.AssemblyName = string.Empty;
                _Path.ResourceId = resourceName;
                stream.Close(); stream.Dispose();
            }
            if (DataLoaded != null)
                DataLoaded(this, EventArgs.Empty);

            if (assembly != null) assembly = null;
        }

        /// <summary>
        /// The given object becomes _Path itself, so the overload called next writes its fields
        /// into the caller's instance. A null path is ignored, and no event is raised.
        /// </summary>
        public void LoadResource(ResourcePath path)
        {
            if (path != null)
            {
                this._Path = path;
                if (path.AssemblyType != null)
                    LoadResource(path.AssemblyType, path.ResourceId);
                else
                    LoadResource(path.AssemblyName, path.ResourceId);
            }
        }

        public bool TryLoadResource(ResourcePath path)
        {
            bool isSuccess = false;
            try
            {
                LoadResource(path);
                isSuccess = true;
            }
            catch (Exception)
            {
            }
            return isSuccess;
        }

        /// <summary>
        /// If assemblyName has no "Version=" part, a fixed version, neutral culture and null public
        /// key token are appended to make a full name for Assembly.Load. A name that already
        /// contains a version is used as given.
        /// </summary>
        public void LoadResource(string assemblyName, string resourceName)
        {
            if (!assemblyName.Contains("Version="))
                assemblyName += ",Version=1.0.0.0,Culture=neutral,PublicKeyToken=null";

            if (element != null &&
            Children.Contains(element))
            {
                Children.Remove(element);
                element = null;
            }

            Assembly assembly = Assembly.Load(assemblyName);
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    this._CachedXaml = reader.ReadToEnd();
                    this.element = InitializeFromXaml(_CachedXaml);
                }

                // Clears AssemblyType, so LoadResource(ResourcePath) takes the name-based
                // overload. The stored name is the completed one.
                this._Path.AssemblyName = assemblyName;
                this._Path.AssemblyType = null;
                this._Path.ResourceId = resourceName;
                stream.Close();
            }
            if (DataLoaded != null)
                DataLoaded(this, EventArgs.Empty);
            if (assembly != null) assembly = null;
        }

        /// <summary>
        /// Any exception yields false, whether from loading the assembly, a missing resource or bad
        /// XAML. On success the path is rewritten with the name as passed in, before the version
        /// part was added.
        /// </summary>
        public bool TryLoadResource(string assemblyName, string resourceName)
        {
            bool isSuccess = false;
            try
            {
                LoadResource(assemblyName, resourceName);
                this._Path.AssemblyName = assemblyName;
                this._Path.ResourceId = resourceName;
                isSuccess = true;
            }
            catch (Exception) { }
            return isSuccess;
        }

        public bool TryLoadResource(Type assemblyType, string resourceName)
        {
            bool isSuccess = false;

            try
            {
                LoadResource(assemblyType, resourceName);
                this._Path.AssemblyType = assemblyType;
                this._Path.ResourceId = resourceName;
                isSuccess = true;
            }
            catch (Exception) { }

            return isSuccess;
        }

        /// <summary>
        /// Picks one of three placements. If ElementSize has a positive width or the element has a
        /// positive Width, the size on each axis is the ElementSize value where positive, otherwise
        /// the element's own. Without AutoScale the element is aligned in the control's rectangle.
        /// With AutoScale it is stretched per axis, e.g. a 200 by 100 control and a 100 by 100 size
        /// give ScaleX 2 and ScaleY 1. Otherwise, oversized content is centred on the other axis
        /// using ElementScale, and content that fits is aligned by ActualSize.
        /// </summary>
        private void DoLayout()
        {
            if (this.element != null)
            {
                Rect canvas = new Rect(0, 0, Width, Height);

                if (this._ElementSize.Width > 0 || this.element.Width > 0)
                {
                    var ElementSize = new Size((this._ElementSize.Width > 0 ? this._ElementSize.Width : this.element.Width),
                        (this._ElementSize.Height > 0 ? this._ElementSize.Height : this.element.Height));

                    // render at the specified element size
                    if (!this.AutoScale)
                    {
                        element.AlignVisualBounds(ElementSize, canvas, this._AlignmentX, this._AlignmentY);
                    }
                    else
                    {
                        // attempt to scale to fit the available view space
                        EnsureElementScale();
                        if (elementScale != null)
                        {
                            var scaleX = Width / ElementSize.Width;
                            var scaleY = Height / ElementSize.Height;
                            this.elementScale.ScaleX = scaleX;
                            this.elementScale.ScaleY = scaleY;
                            element.SetVisualLocation(0, 0);
                        }
                    }
                }
                else
                {
                    if (ElementWidth > Width || ElementHeight > Height &&
                    Width > 0 && Height > 0)
                    {
                        if (ElementWidth > Width)
                        {
                            element.SetValue(Canvas.TopProperty, (Height - ElementHeight * ElementScale) / 2);
                            element.SetValue(Canvas.LeftProperty, (double)(0));
                        }
                        else
                        {
                            element.SetValue(Canvas.LeftProperty, (Width - ElementWidth * ElementScale) / 2);
                            element.SetValue(Canvas.TopProperty, (double)(0));
                        }
                    }
                    else
                        element.AlignVisualBounds(ActualSize, canvas, this._AlignmentX, this._AlignmentY);
                }

            }
        }
    }
}
