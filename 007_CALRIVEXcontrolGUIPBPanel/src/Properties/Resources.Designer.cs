namespace CALRIVEX.control.GUI.PBPanel.Properties {
	/// <summary>
	///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
	/// </summary>
	// このクラスは StronglyTypedResourceBuilder クラスが ResGen
	// または Visual Studio のようなツールを使用して自動生成されました。
	// メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
	// ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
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
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CALRIVEX.control.GUI.PBPanel.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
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
		
        public static string msg1244 {
            get {
                return ResourceManager.GetString("msg1244", resourceCulture);
            }
        }
        
        public static string msg1251 {
            get {
                return ResourceManager.GetString("msg1251", resourceCulture);
            }
        }
        
        public static string msg1252 {
            get {
                return ResourceManager.GetString("msg1252", resourceCulture);
            }
        }
        
        public static string msg1253 {
            get {
                return ResourceManager.GetString("msg1253", resourceCulture);
            }
        }
        
        public static string msg1254 {
            get {
                return ResourceManager.GetString("msg1254", resourceCulture);
            }
        }
        
        public static string msg1255 {
            get {
                return ResourceManager.GetString("msg1255", resourceCulture);
            }
        }
        
        public static string msg1256 {
            get {
                return ResourceManager.GetString("msg1256", resourceCulture);
            }
        }
        
        public static string msg1257 {
            get {
                return ResourceManager.GetString("msg1257", resourceCulture);
            }
        }
        
        public static string msg1258 {
            get {
                return ResourceManager.GetString("msg1258", resourceCulture);
            }
        }
        
        public static string msg1259 {
            get {
                return ResourceManager.GetString("msg1259", resourceCulture);
            }
        }
        
        public static string msg1260 {
            get {
                return ResourceManager.GetString("msg1260", resourceCulture);
            }
        }
        
        public static string msg1261 {
            get {
                return ResourceManager.GetString("msg1261", resourceCulture);
            }
        }
        
        public static string msg1302 {
            get {
                return ResourceManager.GetString("msg1302", resourceCulture);
            }
        }
        
        public static string msg1303 {
            get {
                return ResourceManager.GetString("msg1303", resourceCulture);
            }
        }
        
        public static string msg1304 {
            get {
                return ResourceManager.GetString("msg1304", resourceCulture);
            }
        }
        
        public static string msg1305 {
            get {
                return ResourceManager.GetString("msg1305", resourceCulture);
            }
        }
        
        public static string msg1310 {
            get {
                return ResourceManager.GetString("msg1310", resourceCulture);
            }
        }
        
        public static string msg1311 {
            get {
                return ResourceManager.GetString("msg1311", resourceCulture);
            }
        }
        
        public static string msg1312 {
            get {
                return ResourceManager.GetString("msg1312", resourceCulture);
            }
        }
        
        public static string msg1313 {
            get {
                return ResourceManager.GetString("msg1313", resourceCulture);
            }
        }
        
        public static string msg1314 {
            get {
                return ResourceManager.GetString("msg1314", resourceCulture);
            }
        }
        
        public static string msg1315 {
            get {
                return ResourceManager.GetString("msg1315", resourceCulture);
            }
        }
        
        public static string msg1316 {
            get {
                return ResourceManager.GetString("msg1316", resourceCulture);
            }
        }
        
        public static string msg1317 {
            get {
                return ResourceManager.GetString("msg1317", resourceCulture);
            }
        }
        
        public static string msg1318 {
            get {
                return ResourceManager.GetString("msg1318", resourceCulture);
            }
        }
        
        public static string msg1319 {
            get {
                return ResourceManager.GetString("msg1319", resourceCulture);
            }
        }
        
        public static string msg1320 {
            get {
                return ResourceManager.GetString("msg1320", resourceCulture);
            }
        }
        
        public static string msg1321 {
            get {
                return ResourceManager.GetString("msg1321", resourceCulture);
            }
        }
        
        public static string msg1322 {
            get {
                return ResourceManager.GetString("msg1322", resourceCulture);
            }
        }
        
        public static string msg1323 {
            get {
                return ResourceManager.GetString("msg1323", resourceCulture);
            }
        }
        
        public static string msg1324 {
            get {
                return ResourceManager.GetString("msg1324", resourceCulture);
            }
        }
        
        public static string msg1325 {
            get {
                return ResourceManager.GetString("msg1325", resourceCulture);
            }
        }
        
        public static string msg1326 {
            get {
                return ResourceManager.GetString("msg1326", resourceCulture);
            }
        }
        
        public static string msg1327 {
            get {
                return ResourceManager.GetString("msg1327", resourceCulture);
            }
        }
        
        public static string msg1328 {
            get {
                return ResourceManager.GetString("msg1328", resourceCulture);
            }
        }
        
        public static string msg1329 {
            get {
                return ResourceManager.GetString("msg1329", resourceCulture);
            }
        }
        
        public static string msg1421 {
            get {
                return ResourceManager.GetString("msg1421", resourceCulture);
            }
        }
        
        public static string msg1422 {
            get {
                return ResourceManager.GetString("msg1422", resourceCulture);
            }
        }
        
        public static string msg1423 {
            get {
                return ResourceManager.GetString("msg1423", resourceCulture);
            }
        }
        
        public static string msg1424 {
            get {
                return ResourceManager.GetString("msg1424", resourceCulture);
            }
        }
        
        public static string msg1425 {
            get {
                return ResourceManager.GetString("msg1425", resourceCulture);
            }
        }
        
        public static string msg1452 {
            get {
                return ResourceManager.GetString("msg1452", resourceCulture);
            }
        }
    }
}
