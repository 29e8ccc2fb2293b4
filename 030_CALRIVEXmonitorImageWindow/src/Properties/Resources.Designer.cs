namespace CALRIVEX.monitor.ImageWindow.Properties {
    /// <summary>
    ///   指定された文字列等を検索するための、型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ASM970.monitor.ImageWindow.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型付けされたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string FisheyeControl {
            get {
                return ResourceManager.GetString("FisheyeControl", resourceCulture);
            }
        }
        
        public static string FisheyeControlErrorMessage {
            get {
                return ResourceManager.GetString("FisheyeControlErrorMessage", resourceCulture);
            }
        }
        
        public static string FisheyeStyle_Fisheye {
            get {
                return ResourceManager.GetString("FisheyeStyle_Fisheye", resourceCulture);
            }
        }
        
        public static string FisheyeStyle_SPTZ_QPTZ {
            get {
                return ResourceManager.GetString("FisheyeStyle_SPTZ_QPTZ", resourceCulture);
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
        
        public static string msg2020 {
            get {
                return ResourceManager.GetString("msg2020", resourceCulture);
            }
        }
        
        public static string msg2021 {
            get {
                return ResourceManager.GetString("msg2021", resourceCulture);
            }
        }
        
        public static string msg2022 {
            get {
                return ResourceManager.GetString("msg2022", resourceCulture);
            }
        }
        
        public static string msg2023 {
            get {
                return ResourceManager.GetString("msg2023", resourceCulture);
            }
        }
        
        public static string msg2024 {
            get {
                return ResourceManager.GetString("msg2024", resourceCulture);
            }
        }
        
        public static string msg2025 {
            get {
                return ResourceManager.GetString("msg2025", resourceCulture);
            }
        }
        
        public static string msg2026 {
            get {
                return ResourceManager.GetString("msg2026", resourceCulture);
            }
        }
        
        public static string msg2027 {
            get {
                return ResourceManager.GetString("msg2027", resourceCulture);
            }
        }
        
        public static string msg2028 {
            get {
                return ResourceManager.GetString("msg2028", resourceCulture);
            }
        }
        
        public static string msg2029 {
            get {
                return ResourceManager.GetString("msg2029", resourceCulture);
            }
        }
        
        public static string msg2030 {
            get {
                return ResourceManager.GetString("msg2030", resourceCulture);
            }
        }
        
        public static string msg2031 {
            get {
                return ResourceManager.GetString("msg2031", resourceCulture);
            }
        }
        
        public static string msg2032 {
            get {
                return ResourceManager.GetString("msg2032", resourceCulture);
            }
        }
        
        public static string msg2033 {
            get {
                return ResourceManager.GetString("msg2033", resourceCulture);
            }
        }
        
        public static string msg2034 {
            get {
                return ResourceManager.GetString("msg2034", resourceCulture);
            }
        }
        
        public static string msg2035 {
            get {
                return ResourceManager.GetString("msg2035", resourceCulture);
            }
        }
        
        public static string msg2036 {
            get {
                return ResourceManager.GetString("msg2036", resourceCulture);
            }
        }
        
        public static string msg2037 {
            get {
                return ResourceManager.GetString("msg2037", resourceCulture);
            }
        }
        
        public static string msg2038 {
            get {
                return ResourceManager.GetString("msg2038", resourceCulture);
            }
        }
        
        public static string msg2039 {
            get {
                return ResourceManager.GetString("msg2039", resourceCulture);
            }
        }
        
        public static string msg2040 {
            get {
                return ResourceManager.GetString("msg2040", resourceCulture);
            }
        }
        
        public static string msg2041 {
            get {
                return ResourceManager.GetString("msg2041", resourceCulture);
            }
        }
        
        public static string msg2042 {
            get {
                return ResourceManager.GetString("msg2042", resourceCulture);
            }
        }
        
        public static string msg2043 {
            get {
                return ResourceManager.GetString("msg2043", resourceCulture);
            }
        }
        
        public static string msg2044 {
            get {
                return ResourceManager.GetString("msg2044", resourceCulture);
            }
        }
        
        public static string msg2045 {
            get {
                return ResourceManager.GetString("msg2045", resourceCulture);
            }
        }
        
        public static string msg2046 {
            get {
                return ResourceManager.GetString("msg2046", resourceCulture);
            }
        }
        
        public static string msg2047 {
            get {
                return ResourceManager.GetString("msg2047", resourceCulture);
            }
        }
        
        public static string msg2048 {
            get {
                return ResourceManager.GetString("msg2048", resourceCulture);
            }
        }
        
        public static string msg2049 {
            get {
                return ResourceManager.GetString("msg2049", resourceCulture);
            }
        }
        
        public static string msg2050 {
            get {
                return ResourceManager.GetString("msg2050", resourceCulture);
            }
        }
        
        public static string msg2051 {
            get {
                return ResourceManager.GetString("msg2051", resourceCulture);
            }
        }
        
        public static string msg2052 {
            get {
                return ResourceManager.GetString("msg2052", resourceCulture);
            }
        }
        
        public static string msg2053 {
            get {
                return ResourceManager.GetString("msg2053", resourceCulture);
            }
        }
        
        public static string msg2054 {
            get {
                return ResourceManager.GetString("msg2054", resourceCulture);
            }
        }
        
        public static string msg2055 {
            get {
                return ResourceManager.GetString("msg2055", resourceCulture);
            }
        }
        
        public static string msg2056 {
            get {
                return ResourceManager.GetString("msg2056", resourceCulture);
            }
        }
        
        public static string msg2057 {
            get {
                return ResourceManager.GetString("msg2057", resourceCulture);
            }
        }
        
        public static string msg2058 {
            get {
                return ResourceManager.GetString("msg2058", resourceCulture);
            }
        }
        
        public static string msg2059 {
            get {
                return ResourceManager.GetString("msg2059", resourceCulture);
            }
        }
        
        public static string msg2060 {
            get {
                return ResourceManager.GetString("msg2060", resourceCulture);
            }
        }
        
        public static string msg2061 {
            get {
                return ResourceManager.GetString("msg2061", resourceCulture);
            }
        }
        
        public static string msg2062 {
            get {
                return ResourceManager.GetString("msg2062", resourceCulture);
            }
        }
        
        public static string msg2063 {
            get {
                return ResourceManager.GetString("msg2063", resourceCulture);
            }
        }
        
        public static string msg2064 {
            get {
                return ResourceManager.GetString("msg2064", resourceCulture);
            }
        }
        
        public static string msg2065 {
            get {
                return ResourceManager.GetString("msg2065", resourceCulture);
            }
        }
        
        public static string msg2066 {
            get {
                return ResourceManager.GetString("msg2066", resourceCulture);
            }
        }
        
        public static string msg2067 {
            get {
                return ResourceManager.GetString("msg2067", resourceCulture);
            }
        }
        
        public static string msg2068 {
            get {
                return ResourceManager.GetString("msg2068", resourceCulture);
            }
        }
        
        public static string msg2069 {
            get {
                return ResourceManager.GetString("msg2069", resourceCulture);
            }
        }
        
        public static string msg2070 {
            get {
                return ResourceManager.GetString("msg2070", resourceCulture);
            }
        }
        
        public static string msg2071 {
            get {
                return ResourceManager.GetString("msg2071", resourceCulture);
            }
        }
        
        public static string msg2072 {
            get {
                return ResourceManager.GetString("msg2072", resourceCulture);
            }
        }
        
        public static string msg2073 {
            get {
                return ResourceManager.GetString("msg2073", resourceCulture);
            }
        }
        
        public static string msg2074 {
            get {
                return ResourceManager.GetString("msg2074", resourceCulture);
            }
        }
        
        public static string msg2075 {
            get {
                return ResourceManager.GetString("msg2075", resourceCulture);
            }
        }
        
        public static string msg2076 {
            get {
                return ResourceManager.GetString("msg2076", resourceCulture);
            }
        }
        
        public static string msg2077 {
            get {
                return ResourceManager.GetString("msg2077", resourceCulture);
            }
        }
        
        public static string msg2078 {
            get {
                return ResourceManager.GetString("msg2078", resourceCulture);
            }
        }
        
        public static string msg2079 {
            get {
                return ResourceManager.GetString("msg2079", resourceCulture);
            }
        }
        
        public static string msg2080 {
            get {
                return ResourceManager.GetString("msg2080", resourceCulture);
            }
        }
        
        public static string msg2081 {
            get {
                return ResourceManager.GetString("msg2081", resourceCulture);
            }
        }
        
        public static string msg2082 {
            get {
                return ResourceManager.GetString("msg2082", resourceCulture);
            }
        }
        
        public static string msg2083 {
            get {
                return ResourceManager.GetString("msg2083", resourceCulture);
            }
        }
        
        public static string msg2084 {
            get {
                return ResourceManager.GetString("msg2084", resourceCulture);
            }
        }
        
        public static string msg2085 {
            get {
                return ResourceManager.GetString("msg2085", resourceCulture);
            }
        }
        
        public static string msg2086 {
            get {
                return ResourceManager.GetString("msg2086", resourceCulture);
            }
        }
        
        public static string msg2087 {
            get {
                return ResourceManager.GetString("msg2087", resourceCulture);
            }
        }
        
        public static string msg2088 {
            get {
                return ResourceManager.GetString("msg2088", resourceCulture);
            }
        }
        
        public static string msg2089 {
            get {
                return ResourceManager.GetString("msg2089", resourceCulture);
            }
        }
        
        public static string msg2090 {
            get {
                return ResourceManager.GetString("msg2090", resourceCulture);
            }
        }
        
        public static string msg2091 {
            get {
                return ResourceManager.GetString("msg2091", resourceCulture);
            }
        }
        
        public static string msg2092 {
            get {
                return ResourceManager.GetString("msg2092", resourceCulture);
            }
        }
        
        public static string msg2093 {
            get {
                return ResourceManager.GetString("msg2093", resourceCulture);
            }
        }
        
        public static string msg2094 {
            get {
                return ResourceManager.GetString("msg2094", resourceCulture);
            }
        }
        
        public static string msg2095 {
            get {
                return ResourceManager.GetString("msg2095", resourceCulture);
            }
        }
        
        public static string msg2096 {
            get {
                return ResourceManager.GetString("msg2096", resourceCulture);
            }
        }
        
        public static string msg2097 {
            get {
                return ResourceManager.GetString("msg2097", resourceCulture);
            }
        }
        
        public static string msg2098 {
            get {
                return ResourceManager.GetString("msg2098", resourceCulture);
            }
        }
        
        public static string msg2099 {
            get {
                return ResourceManager.GetString("msg2099", resourceCulture);
            }
        }
        
        public static string msg2100 {
            get {
                return ResourceManager.GetString("msg2100", resourceCulture);
            }
        }
        
        public static string msg2101 {
            get {
                return ResourceManager.GetString("msg2101", resourceCulture);
            }
        }
        
        public static string msg2102 {
            get {
                return ResourceManager.GetString("msg2102", resourceCulture);
            }
        }
        
        public static string msg2103 {
            get {
                return ResourceManager.GetString("msg2103", resourceCulture);
            }
        }
        
        public static string msg2104 {
            get {
                return ResourceManager.GetString("msg2104", resourceCulture);
            }
        }
        
        public static string msg2105 {
            get {
                return ResourceManager.GetString("msg2105", resourceCulture);
            }
        }
        
        public static string msg2106 {
            get {
                return ResourceManager.GetString("msg2106", resourceCulture);
            }
        }
        
        public static string msg2107 {
            get {
                return ResourceManager.GetString("msg2107", resourceCulture);
            }
        }
        
        public static string msg2108 {
            get {
                return ResourceManager.GetString("msg2108", resourceCulture);
            }
        }
        
        public static string msg2109 {
            get {
                return ResourceManager.GetString("msg2109", resourceCulture);
            }
        }
        
        public static string msg2110 {
            get {
                return ResourceManager.GetString("msg2110", resourceCulture);
            }
        }
        
        public static string msg2111 {
            get {
                return ResourceManager.GetString("msg2111", resourceCulture);
            }
        }
        
        public static string msg2112 {
            get {
                return ResourceManager.GetString("msg2112", resourceCulture);
            }
        }
        
        public static string msg2113 {
            get {
                return ResourceManager.GetString("msg2113", resourceCulture);
            }
        }
        
        public static string msg2114 {
            get {
                return ResourceManager.GetString("msg2114", resourceCulture);
            }
        }
        
        public static string msg2115 {
            get {
                return ResourceManager.GetString("msg2115", resourceCulture);
            }
        }
        
        public static string msg2116 {
            get {
                return ResourceManager.GetString("msg2116", resourceCulture);
            }
        }
        
        public static string msg2117 {
            get {
                return ResourceManager.GetString("msg2117", resourceCulture);
            }
        }
        
        public static string msg2118 {
            get {
                return ResourceManager.GetString("msg2118", resourceCulture);
            }
        }
        
        public static string msg2119 {
            get {
                return ResourceManager.GetString("msg2119", resourceCulture);
            }
        }
        
        public static string STR_ADD_REGISTRATION {
            get {
                return ResourceManager.GetString("STR_ADD_REGISTRATION", resourceCulture);
            }
        }
        
        public static string STR_CANCEL_BUTTON {
            get {
                return ResourceManager.GetString("STR_CANCEL_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_CLOSE_BUTTON {
            get {
                return ResourceManager.GetString("STR_CLOSE_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_FACE_DETECTING {
            get {
                return ResourceManager.GetString("STR_FACE_DETECTING", resourceCulture);
            }
        }
        
        public static string STR_FACEDETECT_TITLE {
            get {
                return ResourceManager.GetString("STR_FACEDETECT_TITLE", resourceCulture);
            }
        }
        
        public static string STR_FACEIMAGELIST_TITLE {
            get {
                return ResourceManager.GetString("STR_FACEIMAGELIST_TITLE", resourceCulture);
            }
        }
        
        public static string STR_KNOWWHO_FILTER1 {
            get {
                return ResourceManager.GetString("STR_KNOWWHO_FILTER1", resourceCulture);
            }
        }
        
        public static string STR_KNOWWHO_FILTER2 {
            get {
                return ResourceManager.GetString("STR_KNOWWHO_FILTER2", resourceCulture);
            }
        }
        
        public static string STR_KNOWWHO_QUICK {
            get {
                return ResourceManager.GetString("STR_KNOWWHO_QUICK", resourceCulture);
            }
        }
        
        public static string STR_NEW_REGISTRATION {
            get {
                return ResourceManager.GetString("STR_NEW_REGISTRATION", resourceCulture);
            }
        }
        
        public static string STR_SELECT_FACIALIMAGE {
            get {
                return ResourceManager.GetString("STR_SELECT_FACIALIMAGE", resourceCulture);
            }
        }
        
        public static string STR_SET_SEARCHCONDITION1 {
            get {
                return ResourceManager.GetString("STR_SET_SEARCHCONDITION1", resourceCulture);
            }
        }
        
        public static string STR_SET_SEARCHCONDITION2 {
            get {
                return ResourceManager.GetString("STR_SET_SEARCHCONDITION2", resourceCulture);
            }
        }
    }
}
