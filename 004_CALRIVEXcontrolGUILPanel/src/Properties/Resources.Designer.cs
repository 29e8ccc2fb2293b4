namespace CALRIVEX.control.GUI.LPanel.Properties
{
    /// <summary>
    /// ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラス
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("ASM970.control.GUI.LPanel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string msg1200
        {
            get { return ResourceManager.GetString("msg1200", resourceCulture); }
        }

        public static string msg1203
        {
            get { return ResourceManager.GetString("msg1203", resourceCulture); }
        }

        public static string msg1204
        {
            get { return ResourceManager.GetString("msg1204", resourceCulture); }
        }

        public static string msg1213
        {
            get { return ResourceManager.GetString("msg1213", resourceCulture); }
        }

        public static string msg1214
        {
            get { return ResourceManager.GetString("msg1214", resourceCulture); }
        }

        public static string msg1215
        {
            get { return ResourceManager.GetString("msg1215", resourceCulture); }
        }

        public static string msg1216
        {
            get { return ResourceManager.GetString("msg1216", resourceCulture); }
        }

        public static string msg1217
        {
            get { return ResourceManager.GetString("msg1217", resourceCulture); }
        }

        public static string msg1218
        {
            get { return ResourceManager.GetString("msg1218", resourceCulture); }
        }

        public static string msg1219
        {
            get { return ResourceManager.GetString("msg1219", resourceCulture); }
        }

        public static string msg1220
        {
            get { return ResourceManager.GetString("msg1220", resourceCulture); }
        }

        public static string msg1221
        {
            get { return ResourceManager.GetString("msg1221", resourceCulture); }
        }

        public static string msg1222
        {
            get { return ResourceManager.GetString("msg1222", resourceCulture); }
        }

        public static string msg1223
        {
            get { return ResourceManager.GetString("msg1223", resourceCulture); }
        }

        public static string msg1224
        {
            get { return ResourceManager.GetString("msg1224", resourceCulture); }
        }

        public static string msg1225
        {
            get { return ResourceManager.GetString("msg1225", resourceCulture); }
        }

        public static string msg1226
        {
            get { return ResourceManager.GetString("msg1226", resourceCulture); }
        }

        public static string msg1227
        {
            get { return ResourceManager.GetString("msg1227", resourceCulture); }
        }

        public static string msg1228
        {
            get { return ResourceManager.GetString("msg1228", resourceCulture); }
        }

        public static string msg1229
        {
            get { return ResourceManager.GetString("msg1229", resourceCulture); }
        }

        public static string msg1230
        {
            get { return ResourceManager.GetString("msg1230", resourceCulture); }
        }

        public static string msg1411
        {
            get { return ResourceManager.GetString("msg1411", resourceCulture); }
        }

        public static string msg4009
        {
            get { return ResourceManager.GetString("msg4009", resourceCulture); }
        }

        public static string msg4013
        {
            get { return ResourceManager.GetString("msg4013", resourceCulture); }
        }

        public static string msg4014
        {
            get { return ResourceManager.GetString("msg4014", resourceCulture); }
        }

        public static string msg4018
        {
            get { return ResourceManager.GetString("msg4018", resourceCulture); }
        }

        public static string msg4019
        {
            get { return ResourceManager.GetString("msg4019", resourceCulture); }
        }

        public static string msg4020
        {
            get { return ResourceManager.GetString("msg4020", resourceCulture); }
        }

        public static string msg4021
        {
            get { return ResourceManager.GetString("msg4021", resourceCulture); }
        }

        public static string msg4024
        {
            get { return ResourceManager.GetString("msg4024", resourceCulture); }
        }

        public static string msg4028
        {
            get { return ResourceManager.GetString("msg4028", resourceCulture); }
        }

        public static string msg4029
        {
            get { return ResourceManager.GetString("msg4029", resourceCulture); }
        }

        public static string msg4031
        {
            get { return ResourceManager.GetString("msg4031", resourceCulture); }
        }

        public static string msg4032
        {
            get { return ResourceManager.GetString("msg4032", resourceCulture); }
        }

        public static string msg4033
        {
            get { return ResourceManager.GetString("msg4033", resourceCulture); }
        }

        public static string msg4034
        {
            get { return ResourceManager.GetString("msg4034", resourceCulture); }
        }

        public static string msg4038
        {
            get { return ResourceManager.GetString("msg4038", resourceCulture); }
        }

        public static string msg4039
        {
            get { return ResourceManager.GetString("msg4039", resourceCulture); }
        }
    }
}
