namespace JallaRel.DbTools.Utils {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class TmsRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        static TmsRes() {
            resourceCulture = JallaRel.DbTools.ServiceManager.CultureInfo;
        }
        
        public TmsRes() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager(typeof(TmsRes));
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string WindowsClassicTheme {
            get {
                return ResourceManager.GetString("WindowsClassicTheme", resourceCulture);
            }
        }
    }
}
