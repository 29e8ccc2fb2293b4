/*
 * Shows one recorder in the left-panel tree and, from a menu item, opens its web page in Internet
 * Explorer. SetupItem fills the public fields and the label from a DataRow, picks a device
 * picture, colours the label by status, and assigns iPROSetup, which decides whether the browser
 * menu is enabled. MenuItem_Click reads a cached XML file for the unit, lets
 * checkLatestRecorderIPA swap in a main or backup address, resolves the host and builds the URL.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml.Linq;
using CALRIVEX.Lib.XML;
using System.Windows.Resources;
using CALRIVEX.control.GUI.LPanel.Properties;

namespace CALRIVEX.control.GUI.LPanel
{
	/// <summary>
	/// RecorderItem.xaml の相互作用ロジック
	/// RecorderItem.xaml Interaction Logic
	/// </summary>
	public partial class RecorderItem : UserControl
	{
		public string Title;
		public string Model;
		public string IPA;
        /// <summary>
        /// Port番号
        /// </summary>
		public int Port;
        /// <summary>
        /// レコーダユーザ名(Recorder User Name)
        /// </summary>
		public string Username;
        /// <summary>
        /// レコーダパスワード(Recourde Password)
        /// </summary>
		public string Password;
		public int SWType;
		private string _iPROSetup;
		
		#region プロパティ
		public string RecName
		{
			get
			{
				return RecorderName.Text;
			}
			set
			{
				RecorderName.Text = value;
			}
		}

		/// <summary>
		/// [プロパティ] ユニットID(ユニット論理ID）(Unit ID(Unit Logical ID))
		/// </summary>
		public short UnitID
		{
			get;set;
		}

        /// <summary>
		/// [プロパティ] レコーダ論理ID(Recorder Logical ID)
		/// </summary>
		public int DvrID
		{
			get;
			set;
		}

		/// <summary>
		/// [プロパティ] 専用ブラウザー起動用画像取得場所表示文字列
		/// </summary>
		public string iPROSetup
		{
			get
			{
				return _iPROSetup;
			}
			set
			{
				// Enables the browser menu only when the value is "0" and Model is not one of the
				// two listed; an empty value or any other string disables it. The setter reads
				// Model, so Model must be assigned first, as SetupItem does.
				if (string.IsNullOrEmpty(value))
				{
                    //設定ファイル中のiPROSetup保持フィールドが無い場合は、専用ブラウザは起動できない(If iPROSetup field does not have the file, you couldn't start the dedicated brouser)
					opeWindow.IsEnabled = false;//ブラウザ起動メニューをDisableに。(Disable the brouser start menu)
				}
				else if (value.Equals("0"))
				{
					if (Model != null && (Model.Equals("WV-ASR500") || Model.Equals("VideoInsight IP Server")))
					{
						opeWindow.IsEnabled = false;
					}
					else
					{
						opeWindow.IsEnabled = true;
					}
				}
				else
				{
					//iPROSetup保持フィールドが"0"以外の場合も、専用ブラウザは起動できない (If iPROSetup field does not have "0", you couldn't start the dedicated brouser)
					opeWindow.IsEnabled = false;//ブラウザ起動メニューをDisableに(Disable the brouser start menu)
				}
				_iPROSetup = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor
		/// </summary>
		public RecorderItem()
		{
            this.InitializeComponent();
        }

        /// <summary>
        /// Click the Title Panel
        /// </summary>
		public event RoutedEventHandler onItemClicked;	 
		private void btnTitlePanel_Click(object sender, RoutedEventArgs e)
		{
			if (onItemClicked != null)
			{
				onItemClicked(this, e);
			}
		}

		//左パネルにある専用ブラウザ起動メニュー(Dedicated brouser menu)
		private const int TIMER_RESOLVEHOST_VAL = 5000;
		private CALRIVEX.Lib.ResolveHost.ClsResolveHostName libResolveHost = new CALRIVEX.Lib.ResolveHost.ClsResolveHostName();
		private void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			CALRIVEX.Lib.XML.XMLServerInfo xmlInfo;
			try
			{
				xmlInfo = new XMLServerInfo();
				// The cache file name is the unit id plus a fixed suffix; for example, UnitID 3
				// reads "3_latestrecorder.xml" under the cache folder. A missing or unreadable
				// file yields null, and the stored IPA and Port are used.
				string xmlString =
					readLatestRecorderFile(xmlInfo.CacheFilePath + "cache\\", UnitID + "_latestrecorder.xml");
				string latestIPA = IPA;
				string latestPort = Port.ToString();
				if (!string.IsNullOrEmpty(xmlString))
				{
					checkLatestRecorderIPA(xmlString, ref latestIPA, ref latestPort);
				}

				string resolveHost = "";
				if (libResolveHost != null)
				{
					// ResolveHostName gets the 5000 limit from TIMER_RESOLVEHOST_VAL. When it
					// returns false, the address itself is used as the host, and when
					// libResolveHost is null, resolveHost stays empty and no browser is opened.
					if (!libResolveHost.ResolveHostName(latestIPA, TIMER_RESOLVEHOST_VAL, ref resolveHost))
					{
						//接続先切り分け不要のため、latestIPAをそのまま使用
						resolveHost = latestIPA;
					}
				}

				if (!Model.Contains("RT4"))
				{
					if (!string.IsNullOrEmpty(resolveHost))
					{
						string url = "http://" + resolveHost + ":" + latestPort;
						if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
						{
							Process.Start("iexplore.exe", url);
						}
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(resolveHost))
					{
						string url = "http://" + resolveHost;
						if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
						{
							Process.Start("iexplore.exe", url);
						}
					}
				}

				xmlInfo = null;
			}
			catch (System.Exception ex)
			{
				// Any exception from reading, parsing or launching is traced in full, and its
				// message is shown in a box.
				xmlInfo = null;
				Trace.WriteLine(ex.ToString());
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// 左パネルにあるレコーダの表示色を変更する更新メソッド
		/// </summary>
		/// <param name="iHlsSts">0：停止、1:オペレーションモード中</param>
		public void UpdateDispHlsStatus(int iHlsSts)
		{
			try
			{
				// Status 0 shows white text and every other value orange; the reference check
				// skips reassigning a brush that is already in place. Any exception here is
				// swallowed.
				if (iHlsSts == 0)
				{
					if (RecorderName.Foreground != Brushes.White)
					{
						RecorderName.Foreground = Brushes.White;
					}
				}
				else
				{
					if (RecorderName.Foreground != Brushes.Orange)
					{
						RecorderName.Foreground = Brushes.Orange;
					}
				}

			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// 左パネルのレコードにデータを設定する
		/// </summary>
		/// <param name="dtrow">レコーダに関する設定値</param>
		/// <param name="tType">モード判定（0:カメラタイトル用, 1：レコーダタイトル用）(mode(0:camera title, 1:Recorder title))</param>
		/// <param name="strIPROSetup">専用ブラウザ起動メニューの有効判定用</param>
		/// <param name="hs_dvrImgPath">録画装置画像パスハッシュテーブル(Recording device image path hash table)</param>
		public void SetupItem(DataRow dtrow, int tType, string strIPROSetup, Hashtable hs_dvrImgPath)
		{
			// The casts unbox the columns directly, so UnitID must hold a short and LogicalID,
			// Port and SWType an int; any other stored type throws InvalidCastException.
			short unitId = (short)dtrow["UnitID"];
			int logicalId = (int)dtrow["LogicalID"];
			string Model = dtrow["Model"].ToString();
			this.UnitID = unitId;
			this.DvrID = logicalId;
			// With tType 0 the label joins unit id, unit name, logical id and title with
			// underscores and drops empty parts. For example, unit 2, name "East", id 5 and title
			// "Gate" give "2_East_5_Gate", and with neither name nor title the result is "2_5".
			if (tType == 0)	//①show only by Camera Title
			{

                // カメラタイトルとしてユニット論理ID、論理IDの表示(Shows Unit Log ID and Logic ID by Camera Title)
				string title = dtrow["Title"].ToString().Trim();
				string unitName = dtrow["UnitName"].ToString().Trim();
				if (!string.IsNullOrEmpty(title))
				{
					this.Title = title;
					if (!string.IsNullOrEmpty(unitName))
					{
						RecName = unitId.ToString() + "_" + unitName + "_" + logicalId.ToString() + "_" + title;
					}
					else
					{
						RecName = unitId.ToString() + "_" + logicalId.ToString() + "_" + title; ;
					}
				}
				else if (!string.IsNullOrEmpty(unitName))
				{
					RecName = unitId.ToString() + "_" + unitName + "_" + logicalId.ToString();
				}
				else
				{
					RecName = unitId.ToString() + "_" + logicalId.ToString();
				}
			}
            //②show Recorder Title
			else
			{
				// Recorder mode shows only the logical id and title, so id 5 with "Gate" gives
				// "5_Gate"; Title stays unset when the column is empty.
				string title = dtrow["Title"].ToString().Trim();
				if (!string.IsNullOrEmpty(title))
				{
					RecName = logicalId.ToString() + "_" + title;
					this.Title = title;
				}
				else
				{
					RecName = logicalId.ToString();
				}
			}
			this.Model = dtrow["Model"].ToString();
			this.IPA = dtrow["IPA"].ToString();
			this.Port = (int)dtrow["Port"];
			this.Username = dtrow["Username"].ToString();
			this.Password = dtrow["Password"].ToString();
			this.SWType = (int)dtrow["SWType"];
			this.iPROSetup = strIPROSetup;

			// The first key found as a substring of Model supplies the picture. Hashtable
			// enumeration does not follow insertion order, so a model containing two keys may
			// match either one. With no match, imgarea keeps its XAML state.
			foreach (string key in hs_dvrImgPath.Keys)
			{
				if (this.Model.Contains(key))
				{
					string DvrImgName = (string)hs_dvrImgPath[key];

					//重要：.pngは重いので5レコーダだけ使うこと。(Important: *.png file is heavy, so please use only 5 recorder)
					this.BeginInit();
					imgarea.Source = new BitmapImage(new Uri(DvrImgName, UriKind.RelativeOrAbsolute));
					this.EndInit();
					imgarea.Visibility = Visibility.Visible;

					break;
				}
			}

			// 録画装置状態表示(Show Recorder State)
			UpdateDispHlsStatus(int.Parse(dtrow["HlsStatus"].ToString()));
		}

		private string readLatestRecorderFile(string path, string fname)
		{
			string strReadValue = null;
			try
			{
				// Returns the whole file as UTF-8 text, or null when the file is absent or reading
				// throws, so callers treat a missing file and a failed read alike.
				if (File.Exists(path + fname))
				{
					using (StreamReader sr = new StreamReader(path + fname, Encoding.GetEncoding("utf-8")))
					{
						strReadValue = sr.ReadToEnd();
						sr.Close();
					}
				}
				else
				{
					strReadValue = null;
				}
			}
			catch (System.Exception)
			{
				strReadValue = null;
			}
			return strReadValue;
		}

		private string checkLatestRecorderIPA(string argXmlString,ref string argLatestIPA,ref string argLatestPort)
		{
			try
			{
				//RedundantStatus
				//MainIPA
				//MainPort
				//BackupIPA
				//BackupPort
				var nodes = XElement.Parse(argXmlString).Descendants("MainRecorder").Select(n => n);
				// Walks the MainRecorder elements and stops at the first one whose MainIPA equals
				// this recorder's IPA; the ref values change only then. If the whole string fails
				// to parse, they are left untouched. The return value is always an empty string.
				foreach (XElement niIpAddress in nodes)
				{
					try
					{
						// A missing or non-numeric RedundantStatus throws here, and the inner
						// catch skips that element.
						int latestRedundantStatus = (int)niIpAddress.Attribute("RedundantStatus");
						string niMainIPA = (string)niIpAddress.Attribute("MainIPA");
						string niMainPort = (string)niIpAddress.Attribute("MainPort");
						string niBackupIPA = (string)niIpAddress.Attribute("BackupIPA");
						if (string.IsNullOrEmpty(niBackupIPA)) 
						{
							niBackupIPA = "0.0.0.0";
						}
						string niBackupPort = (string)niIpAddress.Attribute("BackupPort");
						if (string.IsNullOrEmpty(niBackupPort))
						{
							niBackupPort = "80";
						}
						if (!string.IsNullOrEmpty(this.IPA))
						{
							if (this.IPA.CompareTo(niMainIPA) == 0)
							{
								// Status 0 selects the main address and port; any other value
								// selects the backup, which falls back to the defaults set above
								// when its attributes are missing or empty.
								if (latestRedundantStatus == 0)
								{
									argLatestIPA = niMainIPA;
									argLatestPort = niMainPort;
								}
								else
								{
									argLatestIPA = niBackupIPA;
									argLatestPort = niBackupPort;
								}
								break;
							}
						}
					}
					catch
					{
					}
				}
				
				return "";
			}
			catch (System.Exception)
			{
				return "";
			}
		}

    }
}
