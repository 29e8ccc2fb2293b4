namespace PersonRegist.Properties {
    /// <summary>
    ///   指定された型の、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PersonRegist.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   すべての検索リソースの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        
        public static System.Drawing.Bitmap alert {
            get {
                object obj = ResourceManager.GetObject("alert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_ff {
            get {
                object obj = ResourceManager.GetObject("asm970_ff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_ff2 {
            get {
                object obj = ResourceManager.GetObject("asm970_ff2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_nextimage {
            get {
                object obj = ResourceManager.GetObject("asm970_nextimage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_pause {
            get {
                object obj = ResourceManager.GetObject("asm970_pause", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_play2 {
            get {
                object obj = ResourceManager.GetObject("asm970_play2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_previmage {
            get {
                object obj = ResourceManager.GetObject("asm970_previmage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_rew {
            get {
                object obj = ResourceManager.GetObject("asm970_rew", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_rew2 {
            get {
                object obj = ResourceManager.GetObject("asm970_rew2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap asm970_stop {
            get {
                object obj = ResourceManager.GetObject("asm970_stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap boxcam_00_03 {
            get {
                object obj = ResourceManager.GetObject("boxcam_00_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap boxcam_01_03 {
            get {
                object obj = ResourceManager.GetObject("boxcam_01_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap btn_n {
            get {
                object obj = ResourceManager.GetObject("btn_n", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap calender {
            get {
                object obj = ResourceManager.GetObject("calender", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap camera {
            get {
                object obj = ResourceManager.GetObject("camera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Column {
            get {
                object obj = ResourceManager.GetObject("Column", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string DISPLAY_NUM_OVER_MSG {
            get {
                return ResourceManager.GetString("DISPLAY_NUM_OVER_MSG", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap face2 {
            get {
                object obj = ResourceManager.GetObject("face2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap fd_on {
            get {
                object obj = ResourceManager.GetObject("fd_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap gender_man {
            get {
                object obj = ResourceManager.GetObject("gender_man", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap gender_woman {
            get {
                object obj = ResourceManager.GetObject("gender_woman", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap h_001s {
            get {
                object obj = ResourceManager.GetObject("h_001s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hdr_record {
            get {
                object obj = ResourceManager.GetObject("hdr_record", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hdr_search {
            get {
                object obj = ResourceManager.GetObject("hdr_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hdr_vmd {
            get {
                object obj = ResourceManager.GetObject("hdr_vmd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap home {
            get {
                object obj = ResourceManager.GetObject("home", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap icon_Column {
            get {
                object obj = ResourceManager.GetObject("icon_Column", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string IDS_CUSTOM_EVENT_RTMATCHING {
            get {
                return ResourceManager.GetString("IDS_CUSTOM_EVENT_RTMATCHING", resourceCulture);
            }
        }
        
        public static string IDS_STATUS_EVENTS_ERROR_CREATE_CUSTOM {
            get {
                return ResourceManager.GetString("IDS_STATUS_EVENTS_ERROR_CREATE_CUSTOM", resourceCulture);
            }
        }
        
        public static string IDS_STATUS_STARTED {
            get {
                return ResourceManager.GetString("IDS_STATUS_STARTED", resourceCulture);
            }
        }
        
        public static string IDS_STATUS_STARTING {
            get {
                return ResourceManager.GetString("IDS_STATUS_STARTING", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap kame {
            get {
                object obj = ResourceManager.GetObject("kame", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap no_photo_02 {
            get {
                object obj = ResourceManager.GetObject("no_photo_02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap onoff_switch_off {
            get {
                object obj = ResourceManager.GetObject("onoff_switch_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap onoff_switch_on {
            get {
                object obj = ResourceManager.GetObject("onoff_switch_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap pbｃ_date {
            get {
                object obj = ResourceManager.GetObject("pbｃ_date", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap pbc_gotodate {
            get {
                object obj = ResourceManager.GetObject("pbc_gotodate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap pbc_gotolast {
            get {
                object obj = ResourceManager.GetObject("pbc_gotolast", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap pbｃ_time {
            get {
                object obj = ResourceManager.GetObject("pbｃ_time", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap pf_001s {
            get {
                object obj = ResourceManager.GetObject("pf_001s", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string ResouceDictionary {
            get {
                return ResourceManager.GetString("ResouceDictionary", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap StackedColumn {
            get {
                object obj = ResourceManager.GetObject("StackedColumn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap StackedColumn100 {
            get {
                object obj = ResourceManager.GetObject("StackedColumn100", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string STR_01_001 {
            get {
                return ResourceManager.GetString("STR_01_001", resourceCulture);
            }
        }
        
        public static string STR_01_002 {
            get {
                return ResourceManager.GetString("STR_01_002", resourceCulture);
            }
        }
        
        public static string STR_01_003 {
            get {
                return ResourceManager.GetString("STR_01_003", resourceCulture);
            }
        }
        
        public static string STR_01_004 {
            get {
                return ResourceManager.GetString("STR_01_004", resourceCulture);
            }
        }
        
        public static string STR_01_005 {
            get {
                return ResourceManager.GetString("STR_01_005", resourceCulture);
            }
        }
        
        public static string STR_01_006 {
            get {
                return ResourceManager.GetString("STR_01_006", resourceCulture);
            }
        }
        
        public static string STR_01_007 {
            get {
                return ResourceManager.GetString("STR_01_007", resourceCulture);
            }
        }
        
        public static string STR_01_008 {
            get {
                return ResourceManager.GetString("STR_01_008", resourceCulture);
            }
        }
        
        public static string STR_01_009 {
            get {
                return ResourceManager.GetString("STR_01_009", resourceCulture);
            }
        }
        
        public static string STR_01_010 {
            get {
                return ResourceManager.GetString("STR_01_010", resourceCulture);
            }
        }
        
        public static string STR_01_011 {
            get {
                return ResourceManager.GetString("STR_01_011", resourceCulture);
            }
        }
        
        public static string STR_01_012 {
            get {
                return ResourceManager.GetString("STR_01_012", resourceCulture);
            }
        }
        
        public static string STR_01_013 {
            get {
                return ResourceManager.GetString("STR_01_013", resourceCulture);
            }
        }
        
        public static string STR_01_014 {
            get {
                return ResourceManager.GetString("STR_01_014", resourceCulture);
            }
        }
        
        public static string STR_01_015 {
            get {
                return ResourceManager.GetString("STR_01_015", resourceCulture);
            }
        }
        
        public static string STR_01_016 {
            get {
                return ResourceManager.GetString("STR_01_016", resourceCulture);
            }
        }
        
        public static string STR_01_017 {
            get {
                return ResourceManager.GetString("STR_01_017", resourceCulture);
            }
        }
        
        public static string STR_01_018 {
            get {
                return ResourceManager.GetString("STR_01_018", resourceCulture);
            }
        }
        
        public static string STR_01_019 {
            get {
                return ResourceManager.GetString("STR_01_019", resourceCulture);
            }
        }
        
        public static string STR_01_020 {
            get {
                return ResourceManager.GetString("STR_01_020", resourceCulture);
            }
        }
        
        public static string STR_01_021 {
            get {
                return ResourceManager.GetString("STR_01_021", resourceCulture);
            }
        }
        
        public static string STR_01_022 {
            get {
                return ResourceManager.GetString("STR_01_022", resourceCulture);
            }
        }
        
        public static string STR_01_023 {
            get {
                return ResourceManager.GetString("STR_01_023", resourceCulture);
            }
        }
        
        public static string STR_01_024 {
            get {
                return ResourceManager.GetString("STR_01_024", resourceCulture);
            }
        }
        
        public static string STR_01_025 {
            get {
                return ResourceManager.GetString("STR_01_025", resourceCulture);
            }
        }
        
        public static string STR_01_026 {
            get {
                return ResourceManager.GetString("STR_01_026", resourceCulture);
            }
        }
        
        public static string STR_01_027 {
            get {
                return ResourceManager.GetString("STR_01_027", resourceCulture);
            }
        }
        
        public static string STR_01_028 {
            get {
                return ResourceManager.GetString("STR_01_028", resourceCulture);
            }
        }
        
        public static string STR_01_029 {
            get {
                return ResourceManager.GetString("STR_01_029", resourceCulture);
            }
        }
        
        public static string STR_01_030 {
            get {
                return ResourceManager.GetString("STR_01_030", resourceCulture);
            }
        }
        
        public static string STR_01_031 {
            get {
                return ResourceManager.GetString("STR_01_031", resourceCulture);
            }
        }
        
        public static string STR_01_032 {
            get {
                return ResourceManager.GetString("STR_01_032", resourceCulture);
            }
        }
        
        public static string STR_01_033 {
            get {
                return ResourceManager.GetString("STR_01_033", resourceCulture);
            }
        }
        
        public static string STR_01_034 {
            get {
                return ResourceManager.GetString("STR_01_034", resourceCulture);
            }
        }
        
        public static string STR_01_035 {
            get {
                return ResourceManager.GetString("STR_01_035", resourceCulture);
            }
        }
        
        public static string STR_01_036 {
            get {
                return ResourceManager.GetString("STR_01_036", resourceCulture);
            }
        }
        
        public static string STR_01_037 {
            get {
                return ResourceManager.GetString("STR_01_037", resourceCulture);
            }
        }
        
        public static string STR_01_038 {
            get {
                return ResourceManager.GetString("STR_01_038", resourceCulture);
            }
        }
        
        public static string STR_01_039 {
            get {
                return ResourceManager.GetString("STR_01_039", resourceCulture);
            }
        }
        
        public static string STR_01_040 {
            get {
                return ResourceManager.GetString("STR_01_040", resourceCulture);
            }
        }
        
        public static string STR_01_041 {
            get {
                return ResourceManager.GetString("STR_01_041", resourceCulture);
            }
        }
        
        public static string STR_01_042 {
            get {
                return ResourceManager.GetString("STR_01_042", resourceCulture);
            }
        }
        
        public static string STR_01_043 {
            get {
                return ResourceManager.GetString("STR_01_043", resourceCulture);
            }
        }
        
        public static string STR_01_044 {
            get {
                return ResourceManager.GetString("STR_01_044", resourceCulture);
            }
        }
        
        public static string STR_01_045 {
            get {
                return ResourceManager.GetString("STR_01_045", resourceCulture);
            }
        }
        
        public static string STR_01_046 {
            get {
                return ResourceManager.GetString("STR_01_046", resourceCulture);
            }
        }
        
        public static string STR_01_047 {
            get {
                return ResourceManager.GetString("STR_01_047", resourceCulture);
            }
        }
        
        public static string STR_01_048 {
            get {
                return ResourceManager.GetString("STR_01_048", resourceCulture);
            }
        }
        
        public static string STR_01_049 {
            get {
                return ResourceManager.GetString("STR_01_049", resourceCulture);
            }
        }
        
        public static string STR_01_050 {
            get {
                return ResourceManager.GetString("STR_01_050", resourceCulture);
            }
        }
        
        public static string STR_01_051 {
            get {
                return ResourceManager.GetString("STR_01_051", resourceCulture);
            }
        }
        
        public static string STR_01_052 {
            get {
                return ResourceManager.GetString("STR_01_052", resourceCulture);
            }
        }
        
        public static string STR_01_053 {
            get {
                return ResourceManager.GetString("STR_01_053", resourceCulture);
            }
        }
        
        public static string STR_01_054 {
            get {
                return ResourceManager.GetString("STR_01_054", resourceCulture);
            }
        }
        
        public static string STR_01_055 {
            get {
                return ResourceManager.GetString("STR_01_055", resourceCulture);
            }
        }
        
        public static string STR_01_056 {
            get {
                return ResourceManager.GetString("STR_01_056", resourceCulture);
            }
        }
        
        public static string STR_01_057 {
            get {
                return ResourceManager.GetString("STR_01_057", resourceCulture);
            }
        }
        
        public static string STR_01_058 {
            get {
                return ResourceManager.GetString("STR_01_058", resourceCulture);
            }
        }
        
        public static string STR_01_059 {
            get {
                return ResourceManager.GetString("STR_01_059", resourceCulture);
            }
        }
        
        public static string STR_01_060 {
            get {
                return ResourceManager.GetString("STR_01_060", resourceCulture);
            }
        }
        
        public static string STR_01_061 {
            get {
                return ResourceManager.GetString("STR_01_061", resourceCulture);
            }
        }
        
        public static string STR_01_062 {
            get {
                return ResourceManager.GetString("STR_01_062", resourceCulture);
            }
        }
        
        public static string STR_01_063 {
            get {
                return ResourceManager.GetString("STR_01_063", resourceCulture);
            }
        }
        
        public static string STR_01_064 {
            get {
                return ResourceManager.GetString("STR_01_064", resourceCulture);
            }
        }
        
        public static string STR_01_065 {
            get {
                return ResourceManager.GetString("STR_01_065", resourceCulture);
            }
        }
        
        public static string STR_01_066 {
            get {
                return ResourceManager.GetString("STR_01_066", resourceCulture);
            }
        }
        
        public static string STR_01_071 {
            get {
                return ResourceManager.GetString("STR_01_071", resourceCulture);
            }
        }
        
        public static string STR_01_072 {
            get {
                return ResourceManager.GetString("STR_01_072", resourceCulture);
            }
        }
        
        public static string STR_01_073 {
            get {
                return ResourceManager.GetString("STR_01_073", resourceCulture);
            }
        }
        
        public static string STR_01_074 {
            get {
                return ResourceManager.GetString("STR_01_074", resourceCulture);
            }
        }
        
        public static string STR_01_075 {
            get {
                return ResourceManager.GetString("STR_01_075", resourceCulture);
            }
        }
        
        public static string STR_01_077 {
            get {
                return ResourceManager.GetString("STR_01_077", resourceCulture);
            }
        }
        
        public static string STR_01_082 {
            get {
                return ResourceManager.GetString("STR_01_082", resourceCulture);
            }
        }
        
        public static string STR_01_083 {
            get {
                return ResourceManager.GetString("STR_01_083", resourceCulture);
            }
        }
        
        public static string STR_01_084 {
            get {
                return ResourceManager.GetString("STR_01_084", resourceCulture);
            }
        }
        
        public static string STR_01_085 {
            get {
                return ResourceManager.GetString("STR_01_085", resourceCulture);
            }
        }
        
        public static string STR_01_086 {
            get {
                return ResourceManager.GetString("STR_01_086", resourceCulture);
            }
        }
        
        public static string STR_01_087 {
            get {
                return ResourceManager.GetString("STR_01_087", resourceCulture);
            }
        }
        
        public static string STR_01_088 {
            get {
                return ResourceManager.GetString("STR_01_088", resourceCulture);
            }
        }
        
        public static string STR_01_089 {
            get {
                return ResourceManager.GetString("STR_01_089", resourceCulture);
            }
        }
        
        public static string STR_02_001 {
            get {
                return ResourceManager.GetString("STR_02_001", resourceCulture);
            }
        }
        
        public static string STR_02_002 {
            get {
                return ResourceManager.GetString("STR_02_002", resourceCulture);
            }
        }
        
        public static string STR_02_003 {
            get {
                return ResourceManager.GetString("STR_02_003", resourceCulture);
            }
        }
        
        public static string STR_02_004 {
            get {
                return ResourceManager.GetString("STR_02_004", resourceCulture);
            }
        }
        
        public static string STR_02_005 {
            get {
                return ResourceManager.GetString("STR_02_005", resourceCulture);
            }
        }
        
        public static string STR_02_006 {
            get {
                return ResourceManager.GetString("STR_02_006", resourceCulture);
            }
        }
        
        public static string STR_02_007 {
            get {
                return ResourceManager.GetString("STR_02_007", resourceCulture);
            }
        }
        
        public static string STR_02_008 {
            get {
                return ResourceManager.GetString("STR_02_008", resourceCulture);
            }
        }
        
        public static string STR_02_009 {
            get {
                return ResourceManager.GetString("STR_02_009", resourceCulture);
            }
        }
        
        public static string STR_02_010 {
            get {
                return ResourceManager.GetString("STR_02_010", resourceCulture);
            }
        }
        
        public static string STR_02_011 {
            get {
                return ResourceManager.GetString("STR_02_011", resourceCulture);
            }
        }
        
        public static string STR_03_001 {
            get {
                return ResourceManager.GetString("STR_03_001", resourceCulture);
            }
        }
        
        public static string STR_03_002 {
            get {
                return ResourceManager.GetString("STR_03_002", resourceCulture);
            }
        }
        
        public static string STR_03_003 {
            get {
                return ResourceManager.GetString("STR_03_003", resourceCulture);
            }
        }
        
        public static string STR_03_004 {
            get {
                return ResourceManager.GetString("STR_03_004", resourceCulture);
            }
        }
        
        public static string STR_03_005 {
            get {
                return ResourceManager.GetString("STR_03_005", resourceCulture);
            }
        }
        
        public static string STR_03_006 {
            get {
                return ResourceManager.GetString("STR_03_006", resourceCulture);
            }
        }
        
        public static string STR_03_007 {
            get {
                return ResourceManager.GetString("STR_03_007", resourceCulture);
            }
        }
        
        public static string STR_03_008 {
            get {
                return ResourceManager.GetString("STR_03_008", resourceCulture);
            }
        }
        
        public static string STR_03_009 {
            get {
                return ResourceManager.GetString("STR_03_009", resourceCulture);
            }
        }
        
        public static string STR_03_010 {
            get {
                return ResourceManager.GetString("STR_03_010", resourceCulture);
            }
        }
        
        public static string STR_03_011 {
            get {
                return ResourceManager.GetString("STR_03_011", resourceCulture);
            }
        }
        
        public static string STR_03_012 {
            get {
                return ResourceManager.GetString("STR_03_012", resourceCulture);
            }
        }
        
        public static string STR_03_013 {
            get {
                return ResourceManager.GetString("STR_03_013", resourceCulture);
            }
        }
        
        public static string STR_03_014 {
            get {
                return ResourceManager.GetString("STR_03_014", resourceCulture);
            }
        }
        
        public static string STR_03_015 {
            get {
                return ResourceManager.GetString("STR_03_015", resourceCulture);
            }
        }
        
        public static string STR_03_016 {
            get {
                return ResourceManager.GetString("STR_03_016", resourceCulture);
            }
        }
        
        public static string STR_03_017 {
            get {
                return ResourceManager.GetString("STR_03_017", resourceCulture);
            }
        }
        
        public static string STR_03_018 {
            get {
                return ResourceManager.GetString("STR_03_018", resourceCulture);
            }
        }
        
        public static string STR_03_019 {
            get {
                return ResourceManager.GetString("STR_03_019", resourceCulture);
            }
        }
        
        public static string STR_03_020 {
            get {
                return ResourceManager.GetString("STR_03_020", resourceCulture);
            }
        }
        
        public static string STR_03_021 {
            get {
                return ResourceManager.GetString("STR_03_021", resourceCulture);
            }
        }
        
        public static string STR_03_022 {
            get {
                return ResourceManager.GetString("STR_03_022", resourceCulture);
            }
        }
        
        public static string STR_03_023 {
            get {
                return ResourceManager.GetString("STR_03_023", resourceCulture);
            }
        }
        
        public static string STR_03_024 {
            get {
                return ResourceManager.GetString("STR_03_024", resourceCulture);
            }
        }
        
        public static string STR_03_025 {
            get {
                return ResourceManager.GetString("STR_03_025", resourceCulture);
            }
        }
        
        public static string STR_03_026 {
            get {
                return ResourceManager.GetString("STR_03_026", resourceCulture);
            }
        }
        
        public static string STR_03_027 {
            get {
                return ResourceManager.GetString("STR_03_027", resourceCulture);
            }
        }
        
        public static string STR_03_028 {
            get {
                return ResourceManager.GetString("STR_03_028", resourceCulture);
            }
        }
        
        public static string STR_03_029 {
            get {
                return ResourceManager.GetString("STR_03_029", resourceCulture);
            }
        }
        
        public static string STR_03_030 {
            get {
                return ResourceManager.GetString("STR_03_030", resourceCulture);
            }
        }
        
        public static string STR_03_031 {
            get {
                return ResourceManager.GetString("STR_03_031", resourceCulture);
            }
        }
        
        public static string STR_03_035 {
            get {
                return ResourceManager.GetString("STR_03_035", resourceCulture);
            }
        }
        
        public static string STR_03_036 {
            get {
                return ResourceManager.GetString("STR_03_036", resourceCulture);
            }
        }
        
        public static string STR_03_037 {
            get {
                return ResourceManager.GetString("STR_03_037", resourceCulture);
            }
        }
        
        public static string STR_03_038 {
            get {
                return ResourceManager.GetString("STR_03_038", resourceCulture);
            }
        }
        
        public static string STR_03_039 {
            get {
                return ResourceManager.GetString("STR_03_039", resourceCulture);
            }
        }
        
        public static string STR_03_040 {
            get {
                return ResourceManager.GetString("STR_03_040", resourceCulture);
            }
        }
        
        public static string STR_04_001 {
            get {
                return ResourceManager.GetString("STR_04_001", resourceCulture);
            }
        }
        
        public static string STR_04_002 {
            get {
                return ResourceManager.GetString("STR_04_002", resourceCulture);
            }
        }
        
        public static string STR_04_003 {
            get {
                return ResourceManager.GetString("STR_04_003", resourceCulture);
            }
        }
        
        public static string STR_04_004 {
            get {
                return ResourceManager.GetString("STR_04_004", resourceCulture);
            }
        }
        
        public static string STR_04_005 {
            get {
                return ResourceManager.GetString("STR_04_005", resourceCulture);
            }
        }
        
        public static string STR_04_006 {
            get {
                return ResourceManager.GetString("STR_04_006", resourceCulture);
            }
        }
        
        public static string STR_04_007 {
            get {
                return ResourceManager.GetString("STR_04_007", resourceCulture);
            }
        }
        
        public static string STR_04_008 {
            get {
                return ResourceManager.GetString("STR_04_008", resourceCulture);
            }
        }
        
        public static string STR_04_009 {
            get {
                return ResourceManager.GetString("STR_04_009", resourceCulture);
            }
        }
        
        public static string STR_04_010 {
            get {
                return ResourceManager.GetString("STR_04_010", resourceCulture);
            }
        }
        
        public static string STR_04_011 {
            get {
                return ResourceManager.GetString("STR_04_011", resourceCulture);
            }
        }
        
        public static string STR_04_012 {
            get {
                return ResourceManager.GetString("STR_04_012", resourceCulture);
            }
        }
        
        public static string STR_04_013 {
            get {
                return ResourceManager.GetString("STR_04_013", resourceCulture);
            }
        }
        
        public static string STR_04_014 {
            get {
                return ResourceManager.GetString("STR_04_014", resourceCulture);
            }
        }
        
        public static string STR_04_015 {
            get {
                return ResourceManager.GetString("STR_04_015", resourceCulture);
            }
        }
        
        public static string STR_04_016 {
            get {
                return ResourceManager.GetString("STR_04_016", resourceCulture);
            }
        }
        
        public static string STR_04_017 {
            get {
                return ResourceManager.GetString("STR_04_017", resourceCulture);
            }
        }
        
        public static string STR_04_018 {
            get {
                return ResourceManager.GetString("STR_04_018", resourceCulture);
            }
        }
        
        public static string STR_04_019 {
            get {
                return ResourceManager.GetString("STR_04_019", resourceCulture);
            }
        }
        
        public static string STR_04_020 {
            get {
                return ResourceManager.GetString("STR_04_020", resourceCulture);
            }
        }
        
        public static string STR_04_021 {
            get {
                return ResourceManager.GetString("STR_04_021", resourceCulture);
            }
        }
        
        public static string STR_04_022 {
            get {
                return ResourceManager.GetString("STR_04_022", resourceCulture);
            }
        }
        
        public static string STR_04_023 {
            get {
                return ResourceManager.GetString("STR_04_023", resourceCulture);
            }
        }
        
        public static string STR_04_024 {
            get {
                return ResourceManager.GetString("STR_04_024", resourceCulture);
            }
        }
        
        public static string STR_04_025 {
            get {
                return ResourceManager.GetString("STR_04_025", resourceCulture);
            }
        }
        
        public static string STR_04_026 {
            get {
                return ResourceManager.GetString("STR_04_026", resourceCulture);
            }
        }
        
        public static string STR_04_027 {
            get {
                return ResourceManager.GetString("STR_04_027", resourceCulture);
            }
        }
        
        public static string STR_04_028 {
            get {
                return ResourceManager.GetString("STR_04_028", resourceCulture);
            }
        }
        
        public static string STR_04_029 {
            get {
                return ResourceManager.GetString("STR_04_029", resourceCulture);
            }
        }
        
        public static string STR_04_030 {
            get {
                return ResourceManager.GetString("STR_04_030", resourceCulture);
            }
        }
        
        public static string STR_05_001 {
            get {
                return ResourceManager.GetString("STR_05_001", resourceCulture);
            }
        }
        
        public static string STR_05_002 {
            get {
                return ResourceManager.GetString("STR_05_002", resourceCulture);
            }
        }
        
        public static string STR_05_003 {
            get {
                return ResourceManager.GetString("STR_05_003", resourceCulture);
            }
        }
        
        public static string STR_05_004 {
            get {
                return ResourceManager.GetString("STR_05_004", resourceCulture);
            }
        }
        
        public static string STR_05_005 {
            get {
                return ResourceManager.GetString("STR_05_005", resourceCulture);
            }
        }
        
        public static string STR_05_006 {
            get {
                return ResourceManager.GetString("STR_05_006", resourceCulture);
            }
        }
        
        public static string STR_05_007 {
            get {
                return ResourceManager.GetString("STR_05_007", resourceCulture);
            }
        }
        
        public static string STR_05_008 {
            get {
                return ResourceManager.GetString("STR_05_008", resourceCulture);
            }
        }
        
        public static string STR_05_009 {
            get {
                return ResourceManager.GetString("STR_05_009", resourceCulture);
            }
        }
        
        public static string STR_05_010 {
            get {
                return ResourceManager.GetString("STR_05_010", resourceCulture);
            }
        }
        
        public static string STR_05_011 {
            get {
                return ResourceManager.GetString("STR_05_011", resourceCulture);
            }
        }
        
        public static string STR_05_012 {
            get {
                return ResourceManager.GetString("STR_05_012", resourceCulture);
            }
        }
        
        public static string STR_05_013 {
            get {
                return ResourceManager.GetString("STR_05_013", resourceCulture);
            }
        }
        
        public static string STR_05_014 {
            get {
                return ResourceManager.GetString("STR_05_014", resourceCulture);
            }
        }
        
        public static string STR_05_015 {
            get {
                return ResourceManager.GetString("STR_05_015", resourceCulture);
            }
        }
        
        public static string STR_05_016 {
            get {
                return ResourceManager.GetString("STR_05_016", resourceCulture);
            }
        }
        
        public static string STR_05_017 {
            get {
                return ResourceManager.GetString("STR_05_017", resourceCulture);
            }
        }
        
        public static string STR_05_018 {
            get {
                return ResourceManager.GetString("STR_05_018", resourceCulture);
            }
        }
        
        public static string STR_05_019 {
            get {
                return ResourceManager.GetString("STR_05_019", resourceCulture);
            }
        }
        
        public static string STR_05_020 {
            get {
                return ResourceManager.GetString("STR_05_020", resourceCulture);
            }
        }
        
        public static string STR_05_021 {
            get {
                return ResourceManager.GetString("STR_05_021", resourceCulture);
            }
        }
        
        public static string STR_05_022 {
            get {
                return ResourceManager.GetString("STR_05_022", resourceCulture);
            }
        }
        
        public static string STR_05_023 {
            get {
                return ResourceManager.GetString("STR_05_023", resourceCulture);
            }
        }
        
        public static string STR_05_024 {
            get {
                return ResourceManager.GetString("STR_05_024", resourceCulture);
            }
        }
        
        public static string STR_05_025 {
            get {
                return ResourceManager.GetString("STR_05_025", resourceCulture);
            }
        }
        
        public static string STR_05_026 {
            get {
                return ResourceManager.GetString("STR_05_026", resourceCulture);
            }
        }
        
        public static string STR_05_027 {
            get {
                return ResourceManager.GetString("STR_05_027", resourceCulture);
            }
        }
        
        public static string STR_05_028 {
            get {
                return ResourceManager.GetString("STR_05_028", resourceCulture);
            }
        }
        
        public static string STR_05_029 {
            get {
                return ResourceManager.GetString("STR_05_029", resourceCulture);
            }
        }
        
        public static string STR_05_030 {
            get {
                return ResourceManager.GetString("STR_05_030", resourceCulture);
            }
        }
        
        public static string STR_05_031 {
            get {
                return ResourceManager.GetString("STR_05_031", resourceCulture);
            }
        }
        
        public static string STR_05_032 {
            get {
                return ResourceManager.GetString("STR_05_032", resourceCulture);
            }
        }
        
        public static string STR_05_033 {
            get {
                return ResourceManager.GetString("STR_05_033", resourceCulture);
            }
        }
        
        public static string STR_05_034 {
            get {
                return ResourceManager.GetString("STR_05_034", resourceCulture);
            }
        }
        
        public static string STR_05_035 {
            get {
                return ResourceManager.GetString("STR_05_035", resourceCulture);
            }
        }
        
        public static string STR_05_036 {
            get {
                return ResourceManager.GetString("STR_05_036", resourceCulture);
            }
        }
        
        public static string STR_05_037 {
            get {
                return ResourceManager.GetString("STR_05_037", resourceCulture);
            }
        }
        
        public static string STR_05_038 {
            get {
                return ResourceManager.GetString("STR_05_038", resourceCulture);
            }
        }
        
        public static string STR_05_039 {
            get {
                return ResourceManager.GetString("STR_05_039", resourceCulture);
            }
        }
        
        public static string STR_05_040 {
            get {
                return ResourceManager.GetString("STR_05_040", resourceCulture);
            }
        }
        
        public static string STR_05_041 {
            get {
                return ResourceManager.GetString("STR_05_041", resourceCulture);
            }
        }
        
        public static string STR_05_042 {
            get {
                return ResourceManager.GetString("STR_05_042", resourceCulture);
            }
        }
        
        public static string STR_05_043 {
            get {
                return ResourceManager.GetString("STR_05_043", resourceCulture);
            }
        }
        
        public static string STR_05_044 {
            get {
                return ResourceManager.GetString("STR_05_044", resourceCulture);
            }
        }
        
        public static string STR_05_045 {
            get {
                return ResourceManager.GetString("STR_05_045", resourceCulture);
            }
        }
        
        public static string STR_05_046 {
            get {
                return ResourceManager.GetString("STR_05_046", resourceCulture);
            }
        }
        
        public static string STR_05_047 {
            get {
                return ResourceManager.GetString("STR_05_047", resourceCulture);
            }
        }
        
        public static string STR_05_048 {
            get {
                return ResourceManager.GetString("STR_05_048", resourceCulture);
            }
        }
        
        public static string STR_05_049 {
            get {
                return ResourceManager.GetString("STR_05_049", resourceCulture);
            }
        }
        
        public static string STR_05_050 {
            get {
                return ResourceManager.GetString("STR_05_050", resourceCulture);
            }
        }
        
        public static string STR_05_051 {
            get {
                return ResourceManager.GetString("STR_05_051", resourceCulture);
            }
        }
        
        public static string STR_05_052 {
            get {
                return ResourceManager.GetString("STR_05_052", resourceCulture);
            }
        }
        
        public static string STR_05_053 {
            get {
                return ResourceManager.GetString("STR_05_053", resourceCulture);
            }
        }
        
        public static string STR_05_054 {
            get {
                return ResourceManager.GetString("STR_05_054", resourceCulture);
            }
        }
        
        public static string STR_05_055 {
            get {
                return ResourceManager.GetString("STR_05_055", resourceCulture);
            }
        }
        
        public static string STR_05_056 {
            get {
                return ResourceManager.GetString("STR_05_056", resourceCulture);
            }
        }
        
        public static string STR_05_057 {
            get {
                return ResourceManager.GetString("STR_05_057", resourceCulture);
            }
        }
        
        public static string STR_05_058 {
            get {
                return ResourceManager.GetString("STR_05_058", resourceCulture);
            }
        }
        
        public static string STR_05_059 {
            get {
                return ResourceManager.GetString("STR_05_059", resourceCulture);
            }
        }
        
        public static string STR_05_060 {
            get {
                return ResourceManager.GetString("STR_05_060", resourceCulture);
            }
        }
        
        public static string STR_05_061 {
            get {
                return ResourceManager.GetString("STR_05_061", resourceCulture);
            }
        }
        
        public static string STR_05_062 {
            get {
                return ResourceManager.GetString("STR_05_062", resourceCulture);
            }
        }
        
        public static string STR_05_063 {
            get {
                return ResourceManager.GetString("STR_05_063", resourceCulture);
            }
        }
        
        public static string STR_05_064 {
            get {
                return ResourceManager.GetString("STR_05_064", resourceCulture);
            }
        }
        
        public static string STR_05_065 {
            get {
                return ResourceManager.GetString("STR_05_065", resourceCulture);
            }
        }
        
        public static string STR_05_066 {
            get {
                return ResourceManager.GetString("STR_05_066", resourceCulture);
            }
        }
        
        public static string STR_05_067 {
            get {
                return ResourceManager.GetString("STR_05_067", resourceCulture);
            }
        }
        
        public static string STR_05_068 {
            get {
                return ResourceManager.GetString("STR_05_068", resourceCulture);
            }
        }
        
        public static string STR_05_069 {
            get {
                return ResourceManager.GetString("STR_05_069", resourceCulture);
            }
        }
        
        public static string STR_05_070 {
            get {
                return ResourceManager.GetString("STR_05_070", resourceCulture);
            }
        }
        
        public static string STR_05_071 {
            get {
                return ResourceManager.GetString("STR_05_071", resourceCulture);
            }
        }
        
        public static string STR_05_072 {
            get {
                return ResourceManager.GetString("STR_05_072", resourceCulture);
            }
        }
        
        public static string STR_06_001 {
            get {
                return ResourceManager.GetString("STR_06_001", resourceCulture);
            }
        }
        
        public static string STR_06_002 {
            get {
                return ResourceManager.GetString("STR_06_002", resourceCulture);
            }
        }
        
        public static string STR_06_003 {
            get {
                return ResourceManager.GetString("STR_06_003", resourceCulture);
            }
        }
        
        public static string STR_06_004 {
            get {
                return ResourceManager.GetString("STR_06_004", resourceCulture);
            }
        }
        
        public static string STR_06_005 {
            get {
                return ResourceManager.GetString("STR_06_005", resourceCulture);
            }
        }
        
        public static string STR_06_006 {
            get {
                return ResourceManager.GetString("STR_06_006", resourceCulture);
            }
        }
        
        public static string STR_06_007 {
            get {
                return ResourceManager.GetString("STR_06_007", resourceCulture);
            }
        }
        
        public static string STR_06_008 {
            get {
                return ResourceManager.GetString("STR_06_008", resourceCulture);
            }
        }
        
        public static string STR_06_009 {
            get {
                return ResourceManager.GetString("STR_06_009", resourceCulture);
            }
        }
        
        public static string STR_06_010 {
            get {
                return ResourceManager.GetString("STR_06_010", resourceCulture);
            }
        }
        
        public static string STR_06_011 {
            get {
                return ResourceManager.GetString("STR_06_011", resourceCulture);
            }
        }
        
        public static string STR_06_013 {
            get {
                return ResourceManager.GetString("STR_06_013", resourceCulture);
            }
        }
        
        public static string STR_07_001 {
            get {
                return ResourceManager.GetString("STR_07_001", resourceCulture);
            }
        }
        
        public static string STR_07_002 {
            get {
                return ResourceManager.GetString("STR_07_002", resourceCulture);
            }
        }
        
        public static string STR_07_003 {
            get {
                return ResourceManager.GetString("STR_07_003", resourceCulture);
            }
        }
        
        public static string STR_07_004 {
            get {
                return ResourceManager.GetString("STR_07_004", resourceCulture);
            }
        }
        
        public static string STR_07_005 {
            get {
                return ResourceManager.GetString("STR_07_005", resourceCulture);
            }
        }
        
        public static string STR_07_006 {
            get {
                return ResourceManager.GetString("STR_07_006", resourceCulture);
            }
        }
        
        public static string STR_07_007 {
            get {
                return ResourceManager.GetString("STR_07_007", resourceCulture);
            }
        }
        
        public static string STR_07_008 {
            get {
                return ResourceManager.GetString("STR_07_008", resourceCulture);
            }
        }
        
        public static string STR_07_009 {
            get {
                return ResourceManager.GetString("STR_07_009", resourceCulture);
            }
        }
        
        public static string STR_07_010 {
            get {
                return ResourceManager.GetString("STR_07_010", resourceCulture);
            }
        }
        
        public static string STR_07_011 {
            get {
                return ResourceManager.GetString("STR_07_011", resourceCulture);
            }
        }
        
        public static string STR_07_012 {
            get {
                return ResourceManager.GetString("STR_07_012", resourceCulture);
            }
        }
        
        public static string STR_07_013 {
            get {
                return ResourceManager.GetString("STR_07_013", resourceCulture);
            }
        }
        
        public static string STR_07_014 {
            get {
                return ResourceManager.GetString("STR_07_014", resourceCulture);
            }
        }
        
        public static string STR_07_015 {
            get {
                return ResourceManager.GetString("STR_07_015", resourceCulture);
            }
        }
        
        public static string STR_07_016 {
            get {
                return ResourceManager.GetString("STR_07_016", resourceCulture);
            }
        }
        
        public static string STR_07_017 {
            get {
                return ResourceManager.GetString("STR_07_017", resourceCulture);
            }
        }
        
        public static string STR_07_018 {
            get {
                return ResourceManager.GetString("STR_07_018", resourceCulture);
            }
        }
        
        public static string STR_07_019 {
            get {
                return ResourceManager.GetString("STR_07_019", resourceCulture);
            }
        }
        
        public static string STR_07_020 {
            get {
                return ResourceManager.GetString("STR_07_020", resourceCulture);
            }
        }
        
        public static string STR_07_021 {
            get {
                return ResourceManager.GetString("STR_07_021", resourceCulture);
            }
        }
        
        public static string STR_07_022 {
            get {
                return ResourceManager.GetString("STR_07_022", resourceCulture);
            }
        }
        
        public static string STR_07_023 {
            get {
                return ResourceManager.GetString("STR_07_023", resourceCulture);
            }
        }
        
        public static string STR_07_024 {
            get {
                return ResourceManager.GetString("STR_07_024", resourceCulture);
            }
        }
        
        public static string STR_07_025 {
            get {
                return ResourceManager.GetString("STR_07_025", resourceCulture);
            }
        }
        
        public static string STR_07_026 {
            get {
                return ResourceManager.GetString("STR_07_026", resourceCulture);
            }
        }
        
        public static string STR_07_027 {
            get {
                return ResourceManager.GetString("STR_07_027", resourceCulture);
            }
        }
        
        public static string STR_07_028 {
            get {
                return ResourceManager.GetString("STR_07_028", resourceCulture);
            }
        }
        
        public static string STR_07_029 {
            get {
                return ResourceManager.GetString("STR_07_029", resourceCulture);
            }
        }
        
        public static string STR_07_030 {
            get {
                return ResourceManager.GetString("STR_07_030", resourceCulture);
            }
        }
        
        public static string STR_07_031 {
            get {
                return ResourceManager.GetString("STR_07_031", resourceCulture);
            }
        }
        
        public static string STR_07_032 {
            get {
                return ResourceManager.GetString("STR_07_032", resourceCulture);
            }
        }
        
        public static string STR_07_033 {
            get {
                return ResourceManager.GetString("STR_07_033", resourceCulture);
            }
        }
        
        public static string STR_07_034 {
            get {
                return ResourceManager.GetString("STR_07_034", resourceCulture);
            }
        }
        
        public static string STR_07_035 {
            get {
                return ResourceManager.GetString("STR_07_035", resourceCulture);
            }
        }
        
        public static string STR_07_036 {
            get {
                return ResourceManager.GetString("STR_07_036", resourceCulture);
            }
        }
        
        public static string STR_07_037 {
            get {
                return ResourceManager.GetString("STR_07_037", resourceCulture);
            }
        }
        
        public static string STR_07_038 {
            get {
                return ResourceManager.GetString("STR_07_038", resourceCulture);
            }
        }
        
        public static string STR_07_039 {
            get {
                return ResourceManager.GetString("STR_07_039", resourceCulture);
            }
        }
        
        public static string STR_07_040 {
            get {
                return ResourceManager.GetString("STR_07_040", resourceCulture);
            }
        }
        
        public static string STR_ADD_REGISTRATION {
            get {
                return ResourceManager.GetString("STR_ADD_REGISTRATION", resourceCulture);
            }
        }
        
        public static string STR_ALL_TAB_NAME {
            get {
                return ResourceManager.GetString("STR_ALL_TAB_NAME", resourceCulture);
            }
        }
        
        public static string STR_APPLY_BUTTON {
            get {
                return ResourceManager.GetString("STR_APPLY_BUTTON", resourceCulture);
            }
        }
        
        public static string STR_APPLYCHECK_CHENGECOUNT {
            get {
                return ResourceManager.GetString("STR_APPLYCHECK_CHENGECOUNT", resourceCulture);
            }
        }
        
        public static string STR_APPLYCHECK_DELETECOUNT {
            get {
                return ResourceManager.GetString("STR_APPLYCHECK_DELETECOUNT", resourceCulture);
            }
        }
        
        public static string STR_APPLYCHECK_MESSAGE1 {
            get {
                return ResourceManager.GetString("STR_APPLYCHECK_MESSAGE1", resourceCulture);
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
        
        public static string STR_EVALUATION_GUIDE1 {
            get {
                return ResourceManager.GetString("STR_EVALUATION_GUIDE1", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_GUIDE2 {
            get {
                return ResourceManager.GetString("STR_EVALUATION_GUIDE2", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_GUIDE3 {
            get {
                return ResourceManager.GetString("STR_EVALUATION_GUIDE3", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_GUIDE4 {
            get {
                return ResourceManager.GetString("STR_EVALUATION_GUIDE4", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_GUIDE5 {
            get {
                return ResourceManager.GetString("STR_EVALUATION_GUIDE5", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_MESSAGE1 {
            get {
                return ResourceManager.GetString("STR_EVALUATION_MESSAGE1", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_MESSAGE2 {
            get {
                return ResourceManager.GetString("STR_EVALUATION_MESSAGE2", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_MESSAGE3 {
            get {
                return ResourceManager.GetString("STR_EVALUATION_MESSAGE3", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_TITLE {
            get {
                return ResourceManager.GetString("STR_EVALUATION_TITLE", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_TTIP_LEYE {
            get {
                return ResourceManager.GetString("STR_EVALUATION_TTIP_LEYE", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_TTIP_REYE {
            get {
                return ResourceManager.GetString("STR_EVALUATION_TTIP_REYE", resourceCulture);
            }
        }
        
        public static string STR_EVALUATION_TTIP_ULIP {
            get {
                return ResourceManager.GetString("STR_EVALUATION_TTIP_ULIP", resourceCulture);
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
        
        public static string STR_FMWINDOW_TITLE {
            get {
                return ResourceManager.GetString("STR_FMWINDOW_TITLE", resourceCulture);
            }
        }
        
        public static string STR_NEW_REGISTRATION {
            get {
                return ResourceManager.GetString("STR_NEW_REGISTRATION", resourceCulture);
            }
        }
        
        public static string STR_NO_APPLYCHECK_MESSAGE1 {
            get {
                return ResourceManager.GetString("STR_NO_APPLYCHECK_MESSAGE1", resourceCulture);
            }
        }
        
        public static string STR_ON_OFF {
            get {
                return ResourceManager.GetString("STR_ON_OFF", resourceCulture);
            }
        }
        
        public static string STR_REGISTER_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_REGISTER_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_REGISTRATION_RASTER_DISPLAY {
            get {
                return ResourceManager.GetString("STR_REGISTRATION_RASTER_DISPLAY", resourceCulture);
            }
        }
        
        public static string STR_REGULAR_INDICATION {
            get {
                return ResourceManager.GetString("STR_REGULAR_INDICATION", resourceCulture);
            }
        }
        
        public static string STR_SEARCH_LONGTIME {
            get {
                return ResourceManager.GetString("STR_SEARCH_LONGTIME", resourceCulture);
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
        
        public static System.Drawing.Bitmap watch {
            get {
                object obj = ResourceManager.GetObject("watch", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
