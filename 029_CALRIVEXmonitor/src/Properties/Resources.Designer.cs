namespace CALRIVEX.monitor.Properties {
    /// <summary>
    ///   The strongly typed resources of the monitor (Properties/Resources.resx).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ASM970.monitor.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string msg0000 {
            get {
                return ResourceManager.GetString("msg0000", resourceCulture);
            }
        }
        
        public static string msg2001 {
            get {
                return ResourceManager.GetString("msg2001", resourceCulture);
            }
        }
        
        public static string msg2002 {
            get {
                return ResourceManager.GetString("msg2002", resourceCulture);
            }
        }
        
        public static string msg2015 {
            get {
                return ResourceManager.GetString("msg2015", resourceCulture);
            }
        }
        
        public static string msg2016 {
            get {
                return ResourceManager.GetString("msg2016", resourceCulture);
            }
        }
        
        public static string msg2017 {
            get {
                return ResourceManager.GetString("msg2017", resourceCulture);
            }
        }
        
        public static string msg2018 {
            get {
                return ResourceManager.GetString("msg2018", resourceCulture);
            }
        }
        
        public static string msg2019 {
            get {
                return ResourceManager.GetString("msg2019", resourceCulture);
            }
        }
        
        public static string msg5156 {
            get {
                return ResourceManager.GetString("msg5156", resourceCulture);
            }
        }
    }
}
