/*
 * Wraps one ServerInfo client to fetch system configuration as XML and parse it into typed
 * objects, keeps a local cache folder for map images, latest recorder data and icon files, and
 * offers static lookups in a camera ID table. The four-argument constructor sets the server
 * address and port, stores the controller and user IDs used by later calls, reads UnitID and two
 * setup flags, then loads fire alarm units and their zone addresses. Most queries go through
 * getStructureList, which picks the server call by list kind and reduces the error code to 0 or
 * -1. The parameterless constructor only sets the cache path and empty lists, so queries made
 * through it run without the address, port and IDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using CALRIVEX.control.Lib.ASC970ServerInfo;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.WriteLog;

namespace CALRIVEX.Lib.XML
{
    /// <summary>
    /// 構成リスト種別(getInfoListの別名)
    /// </summary>
    public enum StructureList
    {
        /// <summary>
        /// Holds the getInfoList value, so casting it to int gives a kind that getStructureList
        /// accepts.
        /// </summary>
        Area = getInfoList.AREA,
    }

    /// <summary>
    /// カメラ情報取得用の構成リスト種別(映像チャンネルはレコーダ一覧の中にある)
    /// </summary>
    public enum CTRL_CAMERA_INFO_XML
    {
        UNIT = getInfoList.UNIT,
        CAMERA = getInfoList.CAMERA,
        VIDEOCHNL = getInfoList.RECORDER,
    }

    /// <summary>
    /// サーバ情報サービス(ServerInfo)からシステム構成(ユニット、エリア、地図、カメラ、レコーダ、アラーム、火災受信機)を取得するクラス
    /// </summary>
    /// <remarks>
    /// サーバ情報(種別0)は &lt;ServerInfo UnitID GlobalCamNumbering iPROSetup/&gt;、
    /// 火災受信機一覧は &lt;FireAlarmUnit FireAlarmUnitID IPA Port OriginID LicenseKey Version&gt;&lt;ZoneAddress Zone Addr Name&gt;&lt;Camera LID/&gt;、
    /// 機器ヘルス状態は &lt;Camera|Recorder LogicalID HlsStatus/&gt;、
    /// iPRO対応機能は &lt;PrivacyMask IPA Chnl AspectX AspectY&gt;&lt;Mask TopX TopY BottomX BottomY Color/&gt;、
    /// モニタ一覧(種別3)は &lt;MonitorDev DevId AreaID Title Model DevType CCNumber&gt;&lt;Monitor LogicalID Chnl Title/&gt;
    /// (CCNumberはそのモニタを表示するコントローラの番号)、
    /// モニタ機器情報は &lt;MonDevInfo Model DivScreen DivPattern&gt;&lt;MonCamInfo SWType DevId LogicalID AreaID CamLogicalID VideoState MonDev MonState AlmState/&gt;
    /// (SWTypeは4、AlmStateはALMかNone) の形で受け取る。
    /// </remarks>
    public class XMLServerInfo
    {
        /// <summary>
        /// The single client shared by every query; its address and port are set only in the
        /// four-argument constructor.
        /// </summary>
        private ServerInfo _server = new ServerInfo();
        /// <summary>
        /// Passed to the server info, health check and latest recorder calls; both stay 0 when the
        /// parameterless constructor is used.
        /// </summary>
        private int _controllerid;
        private int _userid;

        /// <summary>
        /// コンストラクタ(サーバに接続しない。キャッシュフォルダのみ)
        /// </summary>
        public XMLServerInfo()
        {
            // Every cache path is built under this folder by getCacheFile, which appends "cache".
            CacheFilePath = new LogWriteClass(LogFileName.STR_CONTROL_LOG_FILE_NAME).getToolLogDir();
            // Created here so the other constructor can append to them, and so they are empty
            // rather than null when no server is queried.
            fireAlarmUnitInfoList = new List<FireAlarmUnitInfo>();
            zoneAddrInfoList = new List<ZoneAddressInfo>();
        }

        /// <summary>
        /// コンストラクタ(サーバ情報と火災受信機一覧を取得する)
        /// </summary>
        /// <param name="ipaddr">サーバのIPアドレス</param>
        /// <param name="portno">サーバ情報サービスのポート番号</param>
        public XMLServerInfo(string ipaddr, UInt32 portno, int controllerid, int userid) : this()
        {
            // The address and port must be set before the first request below.
            _server.SetIpAddress(ipaddr);
            _server.setPortNo(portno);
            _controllerid = controllerid;
            _userid = userid;

            // Kind 0 is the server information; on failure UnitID stays 0 and both flags stay
            // null, and the fire alarm query below still runs, with unit 0.
            ResultData res = _server.getServerInfomation(controllerid, userid, 0);
            if (res.ErrorCode == 0)
            {
                XElement info = XElement.Parse(res.XmlData);
                // A missing UnitID attribute makes the explicit int cast throw, which aborts the
                // constructor.
                UnitID = (short)(int)info.Attribute("UnitID");
                GlobalCamNumbering = (string)info.Attribute("GlobalCamNumbering");
                iPROSetup = (string)info.Attribute("iPROSetup");
            }

            // Takes getStructureList's generic branch, passing UnitID as the unit.
            ResultDat fire = getStructureList((int)getInfoList.FIREALARMUNIT, 0, UnitID);
            if (fire.ErrorCode == 0)
            {
                // Each FireAlarmUnit yields one FireAlarmUnitInfo, and its ZoneAddress children
                // yield records tagged with the same ID, so the two flat lists join on
                // FireAlarmUnitID.
                foreach (XElement fu in XElement.Parse(fire.XmlData).Descendants("FireAlarmUnit"))
                {
                    int id = (int)fu.Attribute("FireAlarmUnitID");
                    fireAlarmUnitInfoList.Add(new FireAlarmUnitInfo { fireAlarmUnitID = id, IPA = (string)fu.Attribute("IPA"), port = (int)fu.Attribute("Port"),
                        originID = (int)fu.Attribute("OriginID"), LicenseKey = (string)fu.Attribute("LicenseKey"), Version = (string)fu.Attribute("Version") });
                    foreach (XElement za in fu.Elements("ZoneAddress"))
                    {
                        // LIDs stay strings in document order; a zone with no Camera children gets
                        // an empty list.
                        zoneAddrInfoList.Add(new ZoneAddressInfo { fireAlarmUnitID = id, zone = (int)za.Attribute("Zone"), addr = (int)za.Attribute("Addr"),
                            zaName = (string)za.Attribute("Name"), camLIDList = za.Elements("Camera").Select(c => (string)c.Attribute("LID")).ToList() });
                    }
                }
            }
        }

        /// <summary> 接続先ユニットID </summary>
        public short UnitID { get; private set; }

        /// <summary> カメラ番号体系("1":ユニットID+ローカルID、それ以外:グローバルID) </summary>
        public string GlobalCamNumbering { get; private set; }

        /// <summary> グローバルカメラ番号か </summary>
        public bool isGlobal
        {
            // Only the exact string "1" means unit plus local numbering; "0", any other value, or
            // null after a failed server query all give true.
            get { return GlobalCamNumbering != "1"; }
        }

        /// <summary> 専用ブラウザー起動可否("0"で起動可) </summary>
        public string iPROSetup { get; private set; }

        /// <summary> キャッシュフォルダの親フォルダ(末尾区切り付き) </summary>
        public string CacheFilePath { get; private set; }

        /// <summary> 火災受信機一覧 </summary>
        public List<FireAlarmUnitInfo> fireAlarmUnitInfoList { get; private set; }

        /// <summary> 火災表示名一覧 </summary>
        public List<ZoneAddressInfo> zoneAddrInfoList { get; private set; }

        /// <summary>
        /// 構成リスト取得(種別はgetInfoList)。失敗時はErrorCode=-1
        /// </summary>
        /// <param name="kind">リスト種別</param>
        /// <param name="sub">シーケンス種別(SEQUENCEのみ)</param>
        /// <param name="unit">ユニットID</param>
        public ResultDat getStructureList(int kind, int sub, int unit)
        {
            ResultData res;
            // Health status and latest recorder status need the controller and user IDs, so they
            // use their own calls; every other kind uses the generic list call.
            if (kind == (int)getInfoList.DEVICEHEALTH)
            {
                res = _server.getHealthCheckStatus(_controllerid, _userid, unit);
            }
            else if (kind == (int)getInfoList.RECLATESTINFO)
            {
                // 最新レコーダ情報はcache\<ユニットID>_latestrecorder.xmlに保存する
                res = _server.getLatestRecorderStatus(_controllerid, _userid, unit);
                if (res.ErrorCode == 0)
                {
                    // Written only on success, replacing any earlier file for that unit; for
                    // example unit 3 goes to <CacheFilePath>\cache\3_latestrecorder.xml.
                    File.WriteAllText(getCacheFile(unit + "_latestrecorder.xml"), res.XmlData, Encoding.UTF8);
                }
            }
            else
            {
                // For SEQUENCE the second argument is sub instead of unit; for example kind
                // SEQUENCE, sub 5, unit 2 sends 5.
                res = _server.getStructureList(kind, kind == (int)getInfoList.SEQUENCE ? sub : unit);
            }
            // Any nonzero server code becomes -1, so callers cannot see the original code; XmlData
            // is passed through even on failure.
            return new ResultDat { ErrorCode = res.ErrorCode == 0 ? 0 : -1, XmlData = res.XmlData };
        }

        /// <summary>
        /// モニタ機器情報(MonDevInfo)取得。失敗時はnull
        /// </summary>
        /// <param name="monid">エリアID×10000+モニタID</param>
        public string GetMonDevInfo(int monid)
        {
            // Bypasses getStructureList, so the error code is not checked here; by the summary's
            // formula, area 2 and monitor 15 give monid 20015.
            return _server.getStructureList((int)getInfoList.MONDEVINFO, monid).XmlData;
        }

        /// <summary>
        /// カメラを録画しているレコーダの情報取得。無い場合はnull
        /// </summary>
        public RecorderInfo getRecorderInfo(int unitid, int camlid)
        {
            // Requests the whole recorder list on every call; nothing is cached.
            ResultDat res = getStructureList((int)getInfoList.RECORDER, 0, unitid);
            if (res.ErrorCode != 0)
            {
                return null;
            }
            // CameraLID is compared as text with camlid.ToString(), so for camlid 7 the value "7"
            // matches but "007" does not; if several channels match, the first in document order
            // wins.
            XElement chnl = XElement.Parse(res.XmlData).Descendants("VideoChnl").FirstOrDefault(n => (string)n.Attribute("CameraLID") == camlid.ToString());
            if (chnl == null)
            {
                return null;
            }
            // Address, port and credentials come from the parent recorder element, and only the
            // channel number comes from VideoChnl itself.
            return new RecorderInfo { IPAddr = (string)chnl.Parent.Attribute("IPA"), PortNo = (int)chnl.Parent.Attribute("Port"), UserName = (string)chnl.Parent.Attribute("Username"),
                PassWD = (string)chnl.Parent.Attribute("Password"), ChNo = (int)chnl.Attribute("Chnl") };
        }

        /// <summary>
        /// カメラのヘルス状態取得(0:正常、1:オフライン、-1:不明)
        /// </summary>
        public int getHlsStsCamFromXML(short unitid, int lid, out int status)
        {
            return getHlsSts("Camera", unitid, lid, out status);
        }

        /// <summary>
        /// レコーダのヘルス状態取得(0:正常、1:オフライン、-1:不明)
        /// </summary>
        public int getHlsStsRecFromXML(short unitid, int lid, out int status)
        {
            return getHlsSts("Recorder", unitid, lid, out status);
        }

        /// <summary>
        /// Returns 0 with status taken from HlsStatus when the device is found, and -1 with status
        /// left at -1 when the request fails or no element matches.
        /// </summary>
        private int getHlsSts(string device, int unitid, int lid, out int status)
        {
            status = -1;
            ResultDat res = getStructureList((int)getInfoList.DEVICEHEALTH, 0, unitid);
            if (res.ErrorCode != 0)
            {
                return -1;
            }
            // device is the element name, "Camera" or "Recorder"; an element without LogicalID
            // makes the int cast throw.
            XElement dev = XElement.Parse(res.XmlData).Descendants(device).FirstOrDefault(n => (int)n.Attribute("LogicalID") == lid);
            if (dev == null)
            {
                return -1;
            }
            status = (int)dev.Attribute("HlsStatus");
            return 0;
        }

        /// <summary>
        /// プライバシーマスク設定一覧(iPRO対応機能リストから)
        /// </summary>
        public List<ClsPrivacyMask> getPrivacyMask
        {
            // Makes a server request on every read, using the UnitID read by the constructor.
            get
            {
                List<ClsPrivacyMask> list = new List<ClsPrivacyMask>();
                ResultDat res = getStructureList((int)getInfoList.IPROSUPPORTFUNC, 0, UnitID);
                if (res.ErrorCode != 0)
                {
                    // On failure the result is an empty list, never null.
                    return list;
                }
                foreach (XElement pm in XElement.Parse(res.XmlData).Descendants("PrivacyMask"))
                {
                    // Each PrivacyMask becomes one entry whose Mask children give the top and
                    // bottom corners and the colour of each masked rectangle.
                    list.Add(new ClsPrivacyMask
                    {
                        IPAddress = (string)pm.Attribute("IPA"),
                        Channel = (int)pm.Attribute("Chnl"),
                        AspectRate = new Position { PosX = (int)pm.Attribute("AspectX"), PosY = (int)pm.Attribute("AspectY") },
                        MaskingDataList = pm.Elements("Mask").Select(m => new MaskingData
                        {
                            MaskTop = new Position { PosX = (int)m.Attribute("TopX"), PosY = (int)m.Attribute("TopY") },
                            MaskBottom = new Position { PosX = (int)m.Attribute("BottomX"), PosY = (int)m.Attribute("BottomY") },
                            Color = (int)m.Attribute("Color"),
                        }).ToList(),
                    });
                }
                return list;
            }
        }

        /// <summary>
        /// 地図画像取得(cache\&lt;ユニットID&gt;_map&lt;地図ID&gt;に保存して読み込む)
        /// </summary>
        public ResMap getMapImage(int unitid, int mapid)
        {
            // The file name has no extension; for example unit 1, map 12 gives "1_map12" in the
            // cache folder.
            string file = getCacheFile(unitid + "_map" + mapid);
            ResultMap map = getMapData(mapid, file);
            ResMap res = new ResMap { ErrorCode = map.ErrorCode, MapData = map.MapData, MapDataSize = map.MapDataSize, MapDataFormat = (ImgDataFormat)map.MapDataFormat };
            if (map.ErrorCode == 0)
            {
                // OnLoad makes EndInit read the whole stream, so the image no longer needs the
                // stream afterwards; the cache file is read a second time here, after getMapData
                // read it.
                res.biMap.BeginInit();
                res.biMap.CacheOption = BitmapCacheOption.OnLoad;
                res.biMap.StreamSource = new MemoryStream(File.ReadAllBytes(file));
                res.biMap.EndInit();
            }
            return res;
        }

        internal ResultMap getMapData(int mapid, string file)
        {
            ResultMap map = new ResultMap();
            // The server call writes the image to the file; any nonzero result becomes -1 and
            // MapData stays unset.
            map.ErrorCode = _server.getMapImage(mapid, file) == 0 ? 0 : -1;
            if (map.ErrorCode == 0)
            {
                byte[] data = File.ReadAllBytes(file);
                // The Bitmap is built over the bytes already read into memory, not over the cache
                // file itself.
                map.MapData = new Bitmap(new MemoryStream(data));
                map.MapDataSize = data.Length;
            }
            return map;
        }

        private string getCacheFile(string name)
        {
            string dir = Path.Combine(CacheFilePath, "cache");
            // Does nothing if the folder exists; every cache path passes through here, so the
            // folder is in place before any write.
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>
        /// カラーユーザー設定のアイコンファイル(cache\icon\&lt;番号&gt;.png)が存在するか
        /// </summary>
        public bool getIconFileExit(int iconno)
        {
            // Checks the absolute path under the cache folder, not the standard relative one.
            return File.Exists(getIconFilePath(iconno, true));
        }

        /// <summary>
        /// アイコンファイルのパス(カラーユーザー設定は絶対パス、標準はアプリケーションのImagesフォルダの相対パス)
        /// </summary>
        public string getIconFilePath(int iconno, bool user)
        {
            return getIconPath(iconno.ToString(), user);
        }

        /// <summary>
        /// カラーユーザー設定のマップアイコンファイルが存在するか
        /// </summary>
        public bool getMapIconFileExit
        {
            get { return File.Exists(getMapIconFilePath(true)); }
        }

        /// <summary>
        /// マップアイコンファイルのパス
        /// </summary>
        public string getMapIconFilePath(bool user)
        {
            return getIconPath("map", user);
        }

        private string getIconPath(string name, bool user)
        {
            // For example icon 5 gives <CacheFilePath>\cache\icon\5.png when user is true and
            // "Images/icon_5.png" otherwise; getCacheFile creates the cache folder but not its
            // icon subfolder.
            return user ? Path.Combine(getCacheFile("icon"), name + ".png") : "Images/icon_" + name + ".png";
        }

        /// <summary>
        /// レコーダのチャンネル番号からASR-500のカメラIDを取得(カメラIDテーブルの列:IPA、Chnl、CameraID、CameraLID)。無い場合は空文字
        /// </summary>
        public static string getASR500CameraID(short chnl, string ipa, DataTable camidtable)
        {
            // Finds the row whose IPA and Chnl match and returns its CameraID text.
            return findCamID(camidtable, ipa, "Chnl", chnl.ToString(), "CameraID");
        }

        /// <summary>
        /// レコーダのチャンネル番号からVIS-VRのカメラIDを取得。無い場合は空文字
        /// </summary>
        public static string getVISVRCameraID(short chnl, string ipa, DataTable camidtable)
        {
            // Uses the same table layout, so it returns exactly what the lookup above returns.
            return getASR500CameraID(chnl, ipa, camidtable);
        }

        /// <summary>
        /// ASR-500のカメラIDからASC-970のカメラ論理IDを取得。無い場合は空文字
        /// </summary>
        public static string getASC970CameraLID(string ipa, string cameraid, DataTable camidtable)
        {
            // Finds the row whose IPA and CameraID match and returns its CameraLID text.
            return findCamID(camidtable, ipa, "CameraID", cameraid, "CameraLID");
        }

        /// <summary>
        /// VIS-VRのカメラIDからASC-970のカメラ論理IDを取得。無い場合は空文字
        /// </summary>
        public static string getASC970CameraLIDFromVISVR(string ipa, string cameraid, DataTable camidtable)
        {
            return getASC970CameraLID(ipa, cameraid, camidtable);
        }

        /// <summary>
        /// ASR-500のカメラIDからチャンネル番号を取得。無い場合は-1
        /// </summary>
        public static int getASC970Channel(string ipa, string cameraid, DataTable camidtable)
        {
            int chnl;
            // A missing row gives an empty string, which fails to parse, so the result is -1; any
            // non-numeric Chnl text also gives -1.
            return int.TryParse(findCamID(camidtable, ipa, "CameraID", cameraid, "Chnl"), out chnl) ? chnl : -1;
        }

        /// <summary>
        /// VIS-VRのカメラIDからチャンネル番号を取得。無い場合は-1
        /// </summary>
        public static int getASC970ChannelFromVISVR(string ipa, string cameraid, DataTable camidtable)
        {
            return getASC970Channel(ipa, cameraid, camidtable);
        }

        /// <summary>
        /// Scans rows in order and returns the first one whose IPA and key column text both match;
        /// a null table or no match gives an empty string, and a missing column makes the row
        /// indexer throw.
        /// </summary>
        private static string findCamID(DataTable camidtable, string ipa, string keycolumn, string key, string column)
        {
            if (camidtable != null)
            {
                foreach (DataRow row in camidtable.Rows)
                {
                    if (row["IPA"].ToString() == ipa && row[keycolumn].ToString() == key)
                    {
                        return row[column].ToString();
                    }
                }
            }
            return string.Empty;
        }
    }
}
