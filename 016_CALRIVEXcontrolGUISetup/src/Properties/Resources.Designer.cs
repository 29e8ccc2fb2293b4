namespace CALRIVEX.control.GUI.Setup.Properties {
    /// <summary>
    ///   The strongly typed resources of the setup screens (Properties/Resources.resx).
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
                    resourceMan = new global::System.Resources.ResourceManager("CALRIVEX.control.GUI.Setup.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string msg3122 {
            get {
                return ResourceManager.GetString("msg3122", resourceCulture);
            }
        }
        
        public static string msg3124 {
            get {
                return ResourceManager.GetString("msg3124", resourceCulture);
            }
        }
        
        public static string msg3125 {
            get {
                return ResourceManager.GetString("msg3125", resourceCulture);
            }
        }
        
        public static string msg3126 {
            get {
                return ResourceManager.GetString("msg3126", resourceCulture);
            }
        }
        
        public static string msg3183 {
            get {
                return ResourceManager.GetString("msg3183", resourceCulture);
            }
        }
        
        public static string msg3184 {
            get {
                return ResourceManager.GetString("msg3184", resourceCulture);
            }
        }
        
        public static string msg3185 {
            get {
                return ResourceManager.GetString("msg3185", resourceCulture);
            }
        }
        
        public static string msg3186 {
            get {
                return ResourceManager.GetString("msg3186", resourceCulture);
            }
        }
        
        public static string msg3187 {
            get {
                return ResourceManager.GetString("msg3187", resourceCulture);
            }
        }
        
        public static string msg3188 {
            get {
                return ResourceManager.GetString("msg3188", resourceCulture);
            }
        }
        
        public static string msg3189 {
            get {
                return ResourceManager.GetString("msg3189", resourceCulture);
            }
        }
        
        public static string msg5046 {
            get {
                return ResourceManager.GetString("msg5046", resourceCulture);
            }
        }
        
        public static string msg5047 {
            get {
                return ResourceManager.GetString("msg5047", resourceCulture);
            }
        }
        
        public static string msg5140 {
            get {
                return ResourceManager.GetString("msg5140", resourceCulture);
            }
        }
        
        public static string msg5141 {
            get {
                return ResourceManager.GetString("msg5141", resourceCulture);
            }
        }
        
        public static string msg5200 {
            get {
                return ResourceManager.GetString("msg5200", resourceCulture);
            }
        }
        
        public static string msg5201 {
            get {
                return ResourceManager.GetString("msg5201", resourceCulture);
            }
        }
        
        public static string msg6201 {
            get {
                return ResourceManager.GetString("msg6201", resourceCulture);
            }
        }
        
        public static string msg6202 {
            get {
                return ResourceManager.GetString("msg6202", resourceCulture);
            }
        }
        
        public static string msg6204 {
            get {
                return ResourceManager.GetString("msg6204", resourceCulture);
            }
        }
        
        public static string msg6205 {
            get {
                return ResourceManager.GetString("msg6205", resourceCulture);
            }
        }
        
        public static string msg6206 {
            get {
                return ResourceManager.GetString("msg6206", resourceCulture);
            }
        }
        
        public static string msg6207 {
            get {
                return ResourceManager.GetString("msg6207", resourceCulture);
            }
        }
        
        public static string msg6208 {
            get {
                return ResourceManager.GetString("msg6208", resourceCulture);
            }
        }
        
        public static string msg6209 {
            get {
                return ResourceManager.GetString("msg6209", resourceCulture);
            }
        }
        
        public static string msg6210 {
            get {
                return ResourceManager.GetString("msg6210", resourceCulture);
            }
        }
        
        public static string msg6211 {
            get {
                return ResourceManager.GetString("msg6211", resourceCulture);
            }
        }
        
        public static string msg6212 {
            get {
                return ResourceManager.GetString("msg6212", resourceCulture);
            }
        }
        
        public static string msg6214 {
            get {
                return ResourceManager.GetString("msg6214", resourceCulture);
            }
        }
        
        public static string msg6215 {
            get {
                return ResourceManager.GetString("msg6215", resourceCulture);
            }
        }
        
        public static string msg6216 {
            get {
                return ResourceManager.GetString("msg6216", resourceCulture);
            }
        }
        
        public static string msg6217 {
            get {
                return ResourceManager.GetString("msg6217", resourceCulture);
            }
        }
        
        public static string msg6218 {
            get {
                return ResourceManager.GetString("msg6218", resourceCulture);
            }
        }
        
        public static string msg6219 {
            get {
                return ResourceManager.GetString("msg6219", resourceCulture);
            }
        }
        
        public static string msg6220 {
            get {
                return ResourceManager.GetString("msg6220", resourceCulture);
            }
        }
        
        public static string msg6221 {
            get {
                return ResourceManager.GetString("msg6221", resourceCulture);
            }
        }
        
        public static string msg6223 {
            get {
                return ResourceManager.GetString("msg6223", resourceCulture);
            }
        }
        
        public static string msg6224 {
            get {
                return ResourceManager.GetString("msg6224", resourceCulture);
            }
        }
        
        public static string msg6225 {
            get {
                return ResourceManager.GetString("msg6225", resourceCulture);
            }
        }
        
        public static string msg6226 {
            get {
                return ResourceManager.GetString("msg6226", resourceCulture);
            }
        }
    }
}
