/*
 * Describes one search target: connection details, the channels to search, a terminal map, a time
 * range, the device type and model, and optional camera tables. Three constructors build it. The
 * parameterized one copies the collections and tables it is given, the parameterless one sets
 * empty collections, zero types and no tables, and the copy constructor duplicates another
 * instance. Lists, dictionaries and DataTables are copied into new objects, so later changes to
 * the source do not reach this target, while strings, numbers and DateTime values are assigned
 * directly. SearchEndArg and onErrorArg each hold one result string.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CALRIVEX.Lib.ipropsapi
{
    #region クラス名：SearchDevice
    public class SearchDevice
    {
        #region Constructor
        /// <summary>
        /// A null chnl or id becomes an empty collection, whereas the copy constructor keeps them
        /// null, and camera tables that are not passed stay null.
        /// </summary>
        public SearchDevice(string IPA, string PORT, string USERNAME, string PASSWORD, List<int>
            chnl, Dictionary<string, int> id, int DeviceType, int SearchType,
            DateTime StartTime, DateTime EndTime, int UnitID, string Recorder_Time, string DeviceModel, string ResolvedIPA, DataTable ASR500CamID = null, DataTable VISVRCamID = null)
        {
            this.IPA = IPA;                       // IPアドレス
            this.PORT = PORT;                     // ポート番号
            this.USERNAME = USERNAME;             // ユーザネーム
            this.PASSWORD = PASSWORD;             // パスワード
            if (chnl == null)
            {
                this.chnl = new List<int>();
            }
            else
            {
                // Copied, so the caller can change its own list afterward without altering this
                // target's channels.
                this.chnl = new List<int>(chnl);     // 検索を行うチャネル
            }
            
            if (id == null)
            {
                this.id = new Dictionary<string, int>();
            }
            else
            {
                // Copied, so the caller's dictionary and this target's terminal map stay
                // independent.
                this.id = new Dictionary<string, int>(id);  // 端子情報
            }

            this.DeviceType = DeviceType;         // デバイスタイプ
            this.SearchType = SearchType;         // 検索方法(日時 or イベント)
            this.StartTime = StartTime;           // 検索開始日時
            this.EndTime = EndTime;               // 検索終了日時
            this.UnitID = UnitID;                 // UnitIDを指定して検索を行う
            this.Recorder_Time = Recorder_Time;   // 本体時刻に合わせた検索
            this.DeviceModel = DeviceModel;       // 機種名
            this.ResolvedIPA = ResolvedIPA;       // ドメイン名に対するIPアドレス格納

            // DataTable.Copy duplicates both schema and rows, so edits to the caller's table do
            // not appear in CameraIDASR500.
            if (ASR500CamID != null)
            {
                if (this.CameraIDASR500 != null)
                {
                    CameraIDASR500 = null;
                }
                CameraIDASR500 = ASR500CamID.Copy();
            }

            // Same copying as the ASR500 table, so the VIS-VR camera list belongs to this object
            // alone.
            if (VISVRCamID != null)
            {
                if (this.CameraIDVISVR != null)
                {
                    CameraIDVISVR = null;
                }
                CameraIDVISVR = VISVRCamID.Copy();
            }

        }

        /// <summary>
        /// Strings stay null, StartTime and EndTime stay at DateTime.MinValue, and UnitID stays 0
        /// by default.
        /// </summary>
        public SearchDevice()
        {
            chnl = new List<int>();
            id = new Dictionary<string, int>();
            DeviceType = 0;
            SearchType = 0;
            CameraIDASR500 = null;
            CameraIDVISVR = null;
        }

        /// <summary>
        /// src must not be null. Its lists and tables are copied when present and stay null
        /// otherwise, and all other members are assigned directly.
        /// </summary>
        public SearchDevice(SearchDevice src)
        {
            IPA = src.IPA;                       // IPアドレス
            PORT = src.PORT;                     // ポート番号
            USERNAME = src.USERNAME;             // ユーザネーム
            PASSWORD = src.PASSWORD;             // パスワード
            chnl = src.chnl == null ? null : new List<int>(src.chnl);                     // 検索を行うチャネル
            id = src.id == null ? null : new Dictionary<string, int>(src.id);                         // 端子情報
            DeviceType = src.DeviceType;         // デバイスタイプ
            SearchType = src.SearchType;         // 検索方法(日時 or イベント)
            StartTime = src.StartTime;           // 検索開始日時
            EndTime = src.EndTime;               // 検索終了日時
            UnitID = src.UnitID;                 // UnitIDを指定して検索を行う
            Recorder_Time = src.Recorder_Time;   // 本体時刻に合わせた検索
            DeviceModel = src.DeviceModel;       // 機種名
            ResolvedIPA = src.ResolvedIPA;       // ドメイン名に対するIPアドレス格納

            // Copying the table rather than sharing it lets the two SearchDevice objects edit
            // their camera lists independently.
            if (src.CameraIDASR500 != null)
            {
                if (this.CameraIDASR500 != null)
                {
                    CameraIDASR500 = null;
                }
                CameraIDASR500 = src.CameraIDASR500.Copy();
            }

            if (src.CameraIDVISVR != null)
            {
                if (this.CameraIDVISVR != null)
                {
                    CameraIDVISVR = null;
                }
                CameraIDVISVR = src.CameraIDVISVR.Copy();
            }
        }
        #endregion

        #region プロパティ
        public string IPA { get; set; }                       // IPアドレス
        public string PORT { get; set; }                     // ポート番号
        public string USERNAME { get; set; }             // ユーザネーム
        public string PASSWORD { get; set; }             // パスワード
        /// <summary>
        /// chnl and id are public fields rather than properties, so any code can replace them. The
        /// parameterless and parameterized constructors never leave them null, but the copy
        /// constructor can.
        /// </summary>
        public List<int> chnl;                     // 検索を行うチャネル
        public Dictionary<string, int> id;                         // 端子情報
        public int DeviceType { get; set; }         // デバイスタイプ
        public int SearchType { get; set; }         // 検索方法(日時 or イベント)
        public DateTime StartTime { get; set; }           // 検索開始日時
        public DateTime EndTime { get; set; }               // 検索終了日時
        public int UnitID { get; set; }                 // UnitIDを指定して検索を行う
        /// <summary>
        /// Search_BGW.Change_DeviceTime stores the device's raw time-zone text here when the device
        /// type is nonzero and the query succeeds.
        /// </summary>
        public string Recorder_Time { get; set; }   // 本体時刻に合わせた検索
        /// <summary>
        /// Search_BGW.Change_DeviceTime overwrites this with the model reported by the psapi
        /// wrapper.
        /// </summary>
        public string DeviceModel { get; set; }       // 機種名
        public string ResolvedIPA { get; set; }       // ドメイン名に対するIPアドレス格納

        /// <summary>
        /// Both tables are null unless a constructor was given a table to copy.
        /// </summary>
        public DataTable CameraIDASR500 { get; set; }     // 500,600,1000用カメラリスト
        public DataTable CameraIDVISVR { get; set; }      // VIS-VR用カメラリスト
        #endregion
    }
    #endregion

    #region 検索イベント引数
    /// <summary>
    /// Holds one result string and has no logic of its own.
    /// </summary>
    public class SearchEndArg
    {
        public string Result { get; set; }
    }

    /// <summary>
    /// Holds one result string, in the same shape as SearchEndArg.
    /// </summary>
    public class onErrorArg
    {
        public string Result { get; set; }
    }

    #endregion

}
