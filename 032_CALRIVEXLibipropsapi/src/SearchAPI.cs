/*
 * Bundles the device-library handles, the search target, the result text, cancel and running flags
 * and a worker thread for a background search, and passes completion or failure to subscribers
 * through two events. Callers set the handles and TargetInfo through the properties before use.
 * Change_DeviceTime then asks the psapi wrapper for the model, device type and time-zone text,
 * records the model and time-zone text on TargetInfo, and shifts a time onto the device's clock.
 * eventcall and ERcall raise the two events synchronously on whatever thread calls them.
 * DeleteInstance drops most references, so PsApi and TargetInfo must be set again before
 * Change_DeviceTime can run.
 */
using System;
using CALRIVEX.Lib.psapiwrapper;
using CALRIVEX.control.Lib.RT416Control;
using System.Threading;
using System.Windows.Forms;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.VIApi;

namespace CALRIVEX.Lib.ipropsapi
{
    public delegate void onSearchTHEnd_DLG(object arg);       //検索終了通知用デリゲート
    /*Delegate定義は子ウィンドウでInvokeを呼ぶとエラーが発生するので
    ファイルの外に記述 */

    public delegate void onSearchErrorEnd_DLG(object arg);       //検索エラー終了通知用デリゲート
    /*Delegate定義は子ウィンドウでInvokeを呼ぶとエラーが発生するので
    ファイルの外に記述 */

    #region クラス名：Search_BGW
    public class Search_BGW
    {
        #region 検索結果をUIに通知するデリゲート
        public event onSearchTHEnd_DLG onSearchThreadEnd;

        /// <summary>
        /// Runs every handler of onSearchThreadEnd on the calling thread before returning.
        /// </summary>
        public void eventcall(object arg)
        {
            onSearchThreadEnd(arg);
        }
        #endregion

        #region 検索失敗をUIに通知するデリゲート
        public event onSearchErrorEnd_DLG onSearchErrorEnd;

        /// <summary>
        /// Runs every handler of onSearchErrorEnd on the calling thread before returning.
        /// </summary>
        public void ERcall(object arg)
        {
            onSearchErrorEnd(arg);
        }
        #endregion

        #region メンバ変数
        PsapiDLL _obj_psapi;        //dllオブジェクト(psapi)
        RT416Control _obj_416;      //dllオブジェクト(Controlライブラリ)
        UserEvAPI _obj_500;         //クラスオブジェクト(500,600,1000用)
        LibVIAPILight _obj_VISVR;   //クラスオブジェクト(VIS-VR用)

        SearchDevice _targetInfo = new SearchDevice();  //検索対象情報
        string _serchResult;        //検索結果
        bool _cancelFlag;           //キャンセルフラグ
        Thread _SThread;            //動作スレッド
        bool _SearchFlg;            //スレッド動作中フラグ
        #endregion

        #region プロパティ
        public PsapiDLL PsApi
        {
            get { return _obj_psapi; }
            set { _obj_psapi = value; }
        }

        public RT416Control Rt416Control
        {
            get { return _obj_416; }
            set { _obj_416 = value; }
        }

        public UserEvAPI ASR500Control
        {
            get { return _obj_500; }
            set { _obj_500 = value; }
        }

        public LibVIAPILight VISVRControl
        {
            get { return _obj_VISVR; }
            set { _obj_VISVR = value; }
        }

        public SearchDevice TargetInfo
        {
            get { return _targetInfo; }
            set { _targetInfo = value; }
        }

        public string SearchResult
        {
            get { return _serchResult; }
            set { _serchResult = value; }
        }

        public bool CancelFlag
        {
            get { return _cancelFlag; }
            set { _cancelFlag = value; }
        }

        public Thread SearchThread
        {
            get { return _SThread; }
            set { _SThread = value; }
        }

        public bool SearchFlg
        {
            get { return _SearchFlg; }
            set { _SearchFlg = value; }
        }

        public bool ConnctingFlg { get; set; }
        #endregion

        /// <summary>
        /// Nulls the psapi, Control and 500 handles, the target, the result and the thread
        /// reference; the flags and the VIS-VR handle keep their values.
        /// </summary>
        public void DeleteInstance()
        {
            _obj_psapi = null;
            _obj_416 = null;
            _obj_500 = null;
            _targetInfo = null;
            _serchResult = null;
            _SThread = null;
        }

        #region デバイスのタイムゾーンを参照して時刻を補正する
        /// <summary>
        /// Needs PsApi and TargetInfo to be non-null, and overwrites TargetInfo.DeviceModel on
        /// every call.
        /// </summary>
        public DateTime Change_DeviceTime(DateTime src_time)
        {
            // タイムゾーンを取得し、
            // Recorder_Timeに格納。
            // 検索結果を返却する(世界標準時)
            string work = null;
            // Stays equal to src_time, unconverted, when the device type is 0 or the time-zone
            // query returns nonzero.
            DateTime time = src_time;       // 作業用
            string model = null;            // 機種名作業用

            // 機種名チェック
            _obj_psapi.GetDevModel(ref model);
            _targetInfo.DeviceModel = model;

            // デバイスタイプ格納
            int type = -1;
            _obj_psapi.GetDeviceType(ref type);
            if (type != 0)
            {
                // タイムゾーン取得
                int ret = _obj_psapi.GetDevTimezone(ref work);
                if (ret == 0)
                {
                    _targetInfo.Recorder_Time = work;
                    // The UTC result depends on src_time.Kind and on this machine's local zone; a
                    // Utc value passes through unchanged.
                    time = src_time.ToUniversalTime();

                    string[] month;
                    // The time-zone text is read as CRLF-separated lines. The first field of the
                    // first line is an offset in minutes, and each later line holds the start and
                    // end date of a period that gets one extra hour.
                    month = System.Text.RegularExpressions.Regex.Split(work, "\r\n");
                    string[] dateline = month[0].Split(',');
                    int offset = Int32.Parse(dateline[0]);
                    for (int i = 1; i < month.Length; i++)
                    {
                        dateline = month[i].Split(',');
                        if (dateline[0] != "" && dateline[1] != "")
                        {
                            // Compares the original src_time, not the UTC value, against inclusive
                            // bounds, and the first matching line decides the result.
                            if (DateTime.Parse(dateline[0]) <= src_time && src_time <= DateTime.Parse(dateline[1]))
                            {
                                // With an offset of 540 and a UTC time of 01:00, a time inside a
                                // listed period becomes 11:00 and returns at once, while one
                                // outside all periods falls through to become 10:00.
                                time = time + TimeSpan.FromHours(1) + TimeSpan.FromMinutes(offset);
                                return time;
                            }
                        }
                    }
                    time = time + TimeSpan.FromMinutes(offset);
                    month = null;
                    dateline = null;
                }
            }

            return time;
        }
        #endregion
    }
    #endregion
}
