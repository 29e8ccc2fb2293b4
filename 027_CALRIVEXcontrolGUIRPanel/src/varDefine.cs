/*
 * Defines shared data and constants for the right panel: alarm and click argument types, the
 * settings and time windows for a download, download result codes with a free-space check, and
 * enums for the open panel part and sequence control codes. DownloadArgs keeps its start and end
 * times as two parallel queues. Callers add pairs with setStartDateTime and setEndDateTime, read
 * the head through StartDateTime and EndDateTime, and drop it with DeleteOne until the count
 * reaches zero. CheckDriveSpace returns the same int codes that DRIVE_STATUS names.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows;
using System.Linq;
using System.IO;

namespace CALRIVEX.control.GUI.RPanel
{
    /// <summary>
    /// Plain holder for an alarm source ID, an alarm ID and two source type codes, with no
    /// behavior.
    /// </summary>
    public class AlarmSt
    {
        public int AlarmSrcID { get; set; }
        public int AlarmID { get; set; }
        public int srcType { get; set; }
        public int srcDevType { get; set; }
    }

    public class MyClickArgs : myEventArgs
    {
        private myEventArgs _ea;
        private string _AlmState;
        public MyClickArgs(System.Windows.RoutedEventArgs ea)
        {
        }

        public MyClickArgs(myEventArgs ea, string AlmState)
        {
            // A new myEventArgs is built around the same MINE item instead of keeping ea, so only
            // MINE carries over, not routing data such as Source or Handled.
            this._ea = new myEventArgs(ea.MINE);
            this._AlmState = AlmState;
        }

        /// <summary>
        /// Gets my ea.
        /// </summary>
        /// <value>My ea.</value>
        public myEventArgs myEa
        {
            get
            {
                return this._ea;
            }
        }
        /// <summary>
        /// Gets the state of my alm.
        /// </summary>
        /// <value>The state of my alm.</value>
        public string myAlmState
        {
            get
            {
                return this._AlmState;
            }
        }
    }
    /// <summary>
    /// Routes a reference to an AlarmListPanelItem; the parameterless form leaves MINE null.
    /// </summary>
    public class myEventArgs : System.Windows.RoutedEventArgs
    {
        private AlarmListPanelItem m_mine;
        public myEventArgs()
        {
            this.m_mine = null;
        }

        public myEventArgs(AlarmListPanelItem mine)
        {
            this.m_mine = mine;
        }

        public AlarmListPanelItem MINE
        {
            get
            {
                return this.m_mine;
            }
            set
            {
                this.m_mine = value;
            }
        }
    }

    public class DownloadArgs : System.EventArgs
    {
        /// <summary>
        /// Start and end times are kept in separate lists used as first-in, first-out queues, and
        /// index 0 is the current window.
        /// </summary>
        private System.Collections.Generic.List<string> m_StartDateTime = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<string> m_EndDateTime = new System.Collections.Generic.List<string>();

        public int CameraChnl { get; set; }
        public int DataType { get; set; }
        public int EventType { get; set; }
        public string SavePath { get; set; }
        public int SynchroStatus { get; set; }

        public string downloadingFileName { get; set; }
        public int[] downloadResultList { get; set; }
        public int downloadCount { get; set; }

        public string DLCamID { get; set; }

        public int CameraID { get; set; }
        public int UnitID { get; set; }

        public string IPA { get; set; }
        public string Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public System.DateTime startTime { get; set; }
        public System.DateTime endTime { get; set; }
        public int DeviceType { get; set; }
        public int StartTimeListNum
        {
            // Count() is the LINQ extension and equals the list's Count; only the start list is
            // counted.
            get { return m_StartDateTime.Count(); }
        }

        public string StartDateTime
        {
            get 
            {
                // Returns null instead of throwing when the queue is empty.
                if (m_StartDateTime.Count < 1)
                    return null;
                // 一個目を取る
                return m_StartDateTime[0];
            }
        }

        public string EndDateTime
        {
            get {
                if (m_EndDateTime.Count < 1)
                    return null;
                // 一個目を取る
                return m_EndDateTime[0];
            }
        }

        public int setStartDateTime(string str)
        {
            // Appends to the tail and returns the new length, so adding a third start time returns
            // 3; nothing checks the format of str or keeps start and end counts equal.
            m_StartDateTime.Add(str);
            return m_StartDateTime.Count();
        }

        public int setEndDateTime(string str)
        {
            m_EndDateTime.Add(str);
            return m_EndDateTime.Count();
        }

        public void ClearTime()
        {
            m_StartDateTime.Clear();
            m_EndDateTime.Clear();
        }

        public int DeleteOne()
        {
            // Removes the head of each non-empty queue and returns how many pairs remain, or -1
            // when the lengths then differ. With 2 starts and 2 ends it returns 1; with 2 starts
            // and 1 end the lists become 1 and 0, so it returns -1; when both lists are empty it
            // returns 0.
            if (m_StartDateTime.Count != 0)
            {
                m_StartDateTime.RemoveAt(0);
            }
            if (m_EndDateTime.Count != 0)
            {
                m_EndDateTime.RemoveAt(0);
            }
            if (m_StartDateTime.Count() != m_EndDateTime.Count())
            {
                return -1;
            }
            return m_StartDateTime.Count();
        }

        /// <summary>
        /// 映像（マルチプレクス）を含めダウンロードするか否かのフラグ。
        /// </summary>
        public int IsDownloadVideoAudio
        {
            get;
            set;
        }

    }

    public class DownloadDefine
    {
        public const int RETRY_MAX = 3;				// ダウンロードのリトライ数のMAX
        public const int DOWNLOAD_START = 0;
        public const int DOWNLOAD_CANCEL = 1;
        public const int DOWNLOAD_END = 2;

        public const int DOWNLOAD_RESULT_OK = 0;            // ダウンロード完了
        public const int DOWNLOAD_RESULT_NG_NODATA = 1;     // ダウンロードデータなし
        public const int DOWNLOAD_RESULT_NG_NETWORK = 2;    // 通信断
        public const int DOWNLOAD_RESULT_NG_FILE = 3;       // データファイル保存(番号順の)に失敗
        public const int DOWNLOAD_RESULT_NG_OHTER = 4;      // 要因不明(将来用)

        /// <summary>
        /// These three codes summarize results across all cameras, unlike the per-download codes
        /// above, and DRIVE_STATUS reuses their values.
        /// </summary>
        public const int DOWNLOAD_RESULT_ALL_OK = 0;        // 全てのカメラでダウンロード成功してた！
        public const int DOWNLOAD_RESULT_SOME_NG = 1;       // 一つでもこけてた
        public const int DOWNLOAD_RESULT_ALL_NG = 2;        // 全部こけた

        // 間違えて、0バイトのテキストファイル様な物を取得してしまった場合に使用する。つまり、2Kより小さいもん強制削除用。
        public const long MinFileSize = 2048;

        // DL先のディレクトリの空き容量の限界値。10MB以下  危険なので、最低100MBにしてくれ。 byte。
        public const long Minimize_Drive_Size = 104857600;
        // この容量しかないよ!と警告をだす。つまり上の設定より大きい値。
        public const long Warning_Drive_Size = 524288000;

        /// <summary>CheckDriveSpace の戻り値: 空き容量の状態</summary>
        public enum DRIVE_STATUS
        {
            /// <summary>
            /// Each member equals the int that CheckDriveSpace returns, so its result can be cast
            /// to DRIVE_STATUS.
            /// </summary>
            OK = DOWNLOAD_RESULT_ALL_OK,
            OVER_CAUTION = DOWNLOAD_RESULT_SOME_NG,   // Warning_Drive_Size 未満
            OVER_ERROR = DOWNLOAD_RESULT_ALL_NG       // Minimize_Drive_Size 未満
        }

        /// <summary>
        /// The private constructor keeps the class from being instantiated, since it holds only
        /// constants and a static method.
        /// </summary>
        private DownloadDefine()
        {
        }

        /// <summary>
        /// このディレクトリの空き容量は大丈夫かチェック。ネットワークドライブだと、容量調べれないと思うが・・・
        /// </summary>
        /// <param name="driveName"></param>
        public static int CheckDriveSpace(string driveName)
        {
            // まず、ドライブ情報を取得。
            try
            {
                DriveInfo di = new DriveInfo(driveName);
                // The lower limit is tested first. With 300 MiB free (between 104857600 and
                // 524288000 bytes) the result is DOWNLOAD_RESULT_SOME_NG, and with 50 MiB it is
                // DOWNLOAD_RESULT_ALL_NG.
                if (di.AvailableFreeSpace < Minimize_Drive_Size)
                {
                    return DOWNLOAD_RESULT_ALL_NG;
                }
                else if (di.AvailableFreeSpace < Warning_Drive_Size)
                {
                    return DOWNLOAD_RESULT_SOME_NG;
                }
                else
                {
                    return DOWNLOAD_RESULT_ALL_OK;
                }
            }
            catch (System.Exception)
            {
                // Any exception while building DriveInfo or reading its free space, such as one
                // from an invalid drive name, is reported the same as enough space.
                return DOWNLOAD_RESULT_ALL_OK;
            }
        }
    }

    /// <summary>右パネルで開いているパーツ</summary>
    public enum R_openmode
    {
        /// <summary>
        /// Members take the default values 0 to 5 in declaration order.
        /// </summary>
        AlarmMenu,
        MonCtrlMenu,
        TourSeqMenu,
        GroupSeqMenu,
        GroupPreMenu,
        DownloadMenu
    }

    /// <summary>
    /// ツアーシーケンスのコントロールコード (ControlCode.code: 1 PAUSE, 2 再生 再開, 4 次カメラ,
    /// 5 前カメラ, 6 STOP)
    /// </summary>
    public enum ControlCodeKind
    {
        /// <summary>
        /// The values are set one by one, and there is no member for 3.
        /// </summary>
        Pause = 1,
        Run = 2,
        NextStep = 4,
        PreviousStep = 5,
        Stop = 6
    }

    /// <summary>グループシーケンスのコントロールコード (ControlCodeKind と同じ値)</summary>
    public enum CONTROL_CODE
    {
        /// <summary>
        /// Each member takes its value from ControlCodeKind, so a cast between the two enums keeps
        /// the meaning; CONTROL_NEXT, for example, is 4.
        /// </summary>
        CONTROL_PAUSE = ControlCodeKind.Pause,
        CONTROL_START = ControlCodeKind.Run,
        CONTROL_NEXT = ControlCodeKind.NextStep,
        CONTROL_PREV = ControlCodeKind.PreviousStep,
        CONTROL_STOP = ControlCodeKind.Stop
    }

    /// <summary>
    /// サーバーのアラームソース種別 (SrcType)。VideoLoss の値はどこにも示されていないため、
    /// 動体検知 0・接点 1 (情報サーバーの例) とライブ表示の種別に重ならない 2 とした。
    /// </summary>
    public enum IOFunctionType
    {
        VideoLoss = 2
    }
}
