namespace System.Windows {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class SystemResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal SystemResources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("System.Windows.SystemResources", typeof(SystemResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string ALPHA_CLOUD_ARRANGER {
            get {
                return ResourceManager.GetString("ALPHA_CLOUD_ARRANGER", resourceCulture);
            }
        }
        public static string ALPHA_CLOUD_MAX {
            get {
                return ResourceManager.GetString("ALPHA_CLOUD_MAX", resourceCulture);
            }
        }
        public static string ALPHA_CLOUD_MIN {
            get {
                return ResourceManager.GetString("ALPHA_CLOUD_MIN", resourceCulture);
            }
        }
        public static string CREATED_CLOUD_ARRANGER {
            get {
                return ResourceManager.GetString("CREATED_CLOUD_ARRANGER", resourceCulture);
            }
        }
        public static string CREATED_CLOUD_MAX {
            get {
                return ResourceManager.GetString("CREATED_CLOUD_MAX", resourceCulture);
            }
        }
        public static string CREATED_CLOUD_MIN {
            get {
                return ResourceManager.GetString("CREATED_CLOUD_MIN", resourceCulture);
            }
        }
        public static string ERR_BAND_CLOUD_PARENT {
            get {
                return ResourceManager.GetString("ERR_BAND_CLOUD_PARENT", resourceCulture);
            }
        }
        public static string ERR_BANDSORTER_NO_FIELD {
            get {
                return ResourceManager.GetString("ERR_BANDSORTER_NO_FIELD", resourceCulture);
            }
        }
        public static string ERR_CLOUDSORTER_NO_FIELD {
            get {
                return ResourceManager.GetString("ERR_CLOUDSORTER_NO_FIELD", resourceCulture);
            }
        }
        public static string ERR_INVALID_LINK_URI {
            get {
                return ResourceManager.GetString("ERR_INVALID_LINK_URI", resourceCulture);
            }
        }
        public static string ERR_LINK_FAILED {
            get {
                return ResourceManager.GetString("ERR_LINK_FAILED", resourceCulture);
            }
        }
        public static string ERR_LINK_NOAPPLICATION {
            get {
                return ResourceManager.GetString("ERR_LINK_NOAPPLICATION", resourceCulture);
            }
        }
        public static string ERR_MULTIVIEW_CHILD_TYPE {
            get {
                return ResourceManager.GetString("ERR_MULTIVIEW_CHILD_TYPE", resourceCulture);
            }
        }
        public static string FMT_CACHE_URL {
            get {
                return ResourceManager.GetString("FMT_CACHE_URL", resourceCulture);
            }
        }
        public static string FMT_SEARCH_PAGE_COUNT {
            get {
                return ResourceManager.GetString("FMT_SEARCH_PAGE_COUNT", resourceCulture);
            }
        }
        public static string FMT_SEARCH_RESULT_COUNT {
            get {
                return ResourceManager.GetString("FMT_SEARCH_RESULT_COUNT", resourceCulture);
            }
        }
        public static string LESS_RELEVANT {
            get {
                return ResourceManager.GetString("LESS_RELEVANT", resourceCulture);
            }
        }
        public static string MODIFIED_CLOUD_ARRANGER {
            get {
                return ResourceManager.GetString("MODIFIED_CLOUD_ARRANGER", resourceCulture);
            }
        }
        public static string MODIFIED_CLOUD_MAX {
            get {
                return ResourceManager.GetString("MODIFIED_CLOUD_MAX", resourceCulture);
            }
        }
        public static string MODIFIED_CLOUD_MIN {
            get {
                return ResourceManager.GetString("MODIFIED_CLOUD_MIN", resourceCulture);
            }
        }
        public static string MORE_RELEVANT {
            get {
                return ResourceManager.GetString("MORE_RELEVANT", resourceCulture);
            }
        }
        public static string NO_RESULTS {
            get {
                return ResourceManager.GetString("NO_RESULTS", resourceCulture);
            }
        }
        public static string RELEVANCY {
            get {
                return ResourceManager.GetString("RELEVANCY", resourceCulture);
            }
        }
        public static string SEARCH_IMAGES {
            get {
                return ResourceManager.GetString("SEARCH_IMAGES", resourceCulture);
            }
        }
        public static string SEARCH_NEWS {
            get {
                return ResourceManager.GetString("SEARCH_NEWS", resourceCulture);
            }
        }
        public static string SEARCH_RESULTS {
            get {
                return ResourceManager.GetString("SEARCH_RESULTS", resourceCulture);
            }
        }
        public static string SEARCH_VIDEO {
            get {
                return ResourceManager.GetString("SEARCH_VIDEO", resourceCulture);
            }
        }
        public static string SEARCH_WEB {
            get {
                return ResourceManager.GetString("SEARCH_WEB", resourceCulture);
            }
        }
        public static string VIEW_BAND {
            get {
                return ResourceManager.GetString("VIEW_BAND", resourceCulture);
            }
        }
        public static string VIEW_CLOUD {
            get {
                return ResourceManager.GetString("VIEW_CLOUD", resourceCulture);
            }
        }
        public static string VIEW_STACK {
            get {
                return ResourceManager.GetString("VIEW_STACK", resourceCulture);
            }
        }
        public static string VIEW_TILE {
            get {
                return ResourceManager.GetString("VIEW_TILE", resourceCulture);
            }
        }
    }
}
