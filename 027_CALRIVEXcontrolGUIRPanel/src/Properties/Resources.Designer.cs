namespace CALRIVEX.control.GUI.RPanel.Properties {
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    ///   015 の検索結果パネルも読むため public。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CALRIVEX.control.GUI.RPanel.Properties.Resources", typeof(Resources).Assembly);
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
        
        /// <summary>
        ///   アラームのブザー音 (wav) の System.IO.UnmanagedMemoryStream を検索します。
        /// </summary>
        public static global::System.IO.UnmanagedMemoryStream buzzer_alm {
            get {
                return ResourceManager.GetStream("buzzer_alm", resourceCulture);
            }
        }
        
        public static string DownloadCautionAudioNotFulltime {
            get {
                return ResourceManager.GetString("DownloadCautionAudioNotFulltime", resourceCulture);
            }
        }
        
        public static string DownloadCautionAudioNotFulltimeCancel {
            get {
                return ResourceManager.GetString("DownloadCautionAudioNotFulltimeCancel", resourceCulture);
            }
        }
        
        public static string DownloadCautionAudioNotFulltimeOk {
            get {
                return ResourceManager.GetString("DownloadCautionAudioNotFulltimeOk", resourceCulture);
            }
        }
        
        public static string msg4060 {
            get {
                return ResourceManager.GetString("msg4060", resourceCulture);
            }
        }
        
        public static string msg4061 {
            get {
                return ResourceManager.GetString("msg4061", resourceCulture);
            }
        }
        
        public static string msg4067 {
            get {
                return ResourceManager.GetString("msg4067", resourceCulture);
            }
        }
        
        public static string msg4068 {
            get {
                return ResourceManager.GetString("msg4068", resourceCulture);
            }
        }
        
        public static string msg4071 {
            get {
                return ResourceManager.GetString("msg4071", resourceCulture);
            }
        }
        
        public static string msg4072 {
            get {
                return ResourceManager.GetString("msg4072", resourceCulture);
            }
        }
        
        public static string msg4075 {
            get {
                return ResourceManager.GetString("msg4075", resourceCulture);
            }
        }
        
        public static string msg4076 {
            get {
                return ResourceManager.GetString("msg4076", resourceCulture);
            }
        }
        
        public static string msg4095 {
            get {
                return ResourceManager.GetString("msg4095", resourceCulture);
            }
        }
        
        public static string msg4111 {
            get {
                return ResourceManager.GetString("msg4111", resourceCulture);
            }
        }
        
        public static string msg4112 {
            get {
                return ResourceManager.GetString("msg4112", resourceCulture);
            }
        }
        
        public static string msg4121 {
            get {
                return ResourceManager.GetString("msg4121", resourceCulture);
            }
        }
        
        public static string msg4122 {
            get {
                return ResourceManager.GetString("msg4122", resourceCulture);
            }
        }
        
        public static string msg4126 {
            get {
                return ResourceManager.GetString("msg4126", resourceCulture);
            }
        }
        
        public static string msg4127 {
            get {
                return ResourceManager.GetString("msg4127", resourceCulture);
            }
        }
        
        public static string msg4131 {
            get {
                return ResourceManager.GetString("msg4131", resourceCulture);
            }
        }
        
        public static string msg4132 {
            get {
                return ResourceManager.GetString("msg4132", resourceCulture);
            }
        }
        
        public static string msg4136 {
            get {
                return ResourceManager.GetString("msg4136", resourceCulture);
            }
        }
        
        public static string msg4137 {
            get {
                return ResourceManager.GetString("msg4137", resourceCulture);
            }
        }
        
        public static string msg4140 {
            get {
                return ResourceManager.GetString("msg4140", resourceCulture);
            }
        }
        
        public static string msg4141 {
            get {
                return ResourceManager.GetString("msg4141", resourceCulture);
            }
        }
        
        public static string msg4142 {
            get {
                return ResourceManager.GetString("msg4142", resourceCulture);
            }
        }
        
        public static string msg4143 {
            get {
                return ResourceManager.GetString("msg4143", resourceCulture);
            }
        }
        
        public static string msg4144 {
            get {
                return ResourceManager.GetString("msg4144", resourceCulture);
            }
        }
        
        public static string msg4170 {
            get {
                return ResourceManager.GetString("msg4170", resourceCulture);
            }
        }
        
        public static string msg4171 {
            get {
                return ResourceManager.GetString("msg4171", resourceCulture);
            }
        }
        
        public static string msg4172 {
            get {
                return ResourceManager.GetString("msg4172", resourceCulture);
            }
        }
        
        public static string msg4173 {
            get {
                return ResourceManager.GetString("msg4173", resourceCulture);
            }
        }
        
        public static string msg4174 {
            get {
                return ResourceManager.GetString("msg4174", resourceCulture);
            }
        }
        
        public static string msg4175 {
            get {
                return ResourceManager.GetString("msg4175", resourceCulture);
            }
        }
        
        public static string msg5019 {
            get {
                return ResourceManager.GetString("msg5019", resourceCulture);
            }
        }
        
        public static string msg5023 {
            get {
                return ResourceManager.GetString("msg5023", resourceCulture);
            }
        }
        
        public static string msg5024 {
            get {
                return ResourceManager.GetString("msg5024", resourceCulture);
            }
        }
        
        public static string msg5027 {
            get {
                return ResourceManager.GetString("msg5027", resourceCulture);
            }
        }
        
        public static string msg5028 {
            get {
                return ResourceManager.GetString("msg5028", resourceCulture);
            }
        }
        
        public static string msg5029 {
            get {
                return ResourceManager.GetString("msg5029", resourceCulture);
            }
        }
        
        public static string msg5030 {
            get {
                return ResourceManager.GetString("msg5030", resourceCulture);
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
        
        public static string msg5048 {
            get {
                return ResourceManager.GetString("msg5048", resourceCulture);
            }
        }
        
        public static string msg5049 {
            get {
                return ResourceManager.GetString("msg5049", resourceCulture);
            }
        }
        
        public static string msg5054 {
            get {
                return ResourceManager.GetString("msg5054", resourceCulture);
            }
        }
        
        public static string msg5055 {
            get {
                return ResourceManager.GetString("msg5055", resourceCulture);
            }
        }
        
        public static string msg5056 {
            get {
                return ResourceManager.GetString("msg5056", resourceCulture);
            }
        }
        
        public static string msg5057 {
            get {
                return ResourceManager.GetString("msg5057", resourceCulture);
            }
        }
        
        public static string msg5080 {
            get {
                return ResourceManager.GetString("msg5080", resourceCulture);
            }
        }
        
        public static string msg5081 {
            get {
                return ResourceManager.GetString("msg5081", resourceCulture);
            }
        }
        
        public static string msg5135 {
            get {
                return ResourceManager.GetString("msg5135", resourceCulture);
            }
        }
        
        public static string msg5136 {
            get {
                return ResourceManager.GetString("msg5136", resourceCulture);
            }
        }
        
        public static string msg5199 {
            get {
                return ResourceManager.GetString("msg5199", resourceCulture);
            }
        }
    }
}
