/*
 * Defines the event-argument types for alarm, fault, interlocking and connection changes, and the
 * fire-alarm log panel EvLogFireAlarmMain, a thin wrapper around its child control EvFireAlarmCtl.
 * Each public method on the wrapper forwards to the child, so callers set formats, language,
 * width, button states and log data without touching the child. Events from the child come back
 * through private handlers that raise them again with the wrapper as sender. XML_INFO has to be
 * set before SetupDataFromXML, which passes it down.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using PEW.FSTE.Types;
using PEW.FSTE.IMsgDev;
using Deviation = PEW.FSTE.Deviation;

using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// Pairs the alarm collection with a System.ComponentModel ListChangedType and the new and old
    /// indices of the changed entry. UnitID is a public field, not a property, so WPF data binding
    /// cannot bind to it.
    /// </summary>
    public class AlarmListChangedEventArgs : EventArgs
    {
        //火警控制には，接続先ユニット（照合先）のIPAも必要
        #region IAlarmBS
        public Deviation.Collection<IAlarm> Alarms;
        public ListChangedType list_ListChangedType { get; set; }        //List変換タイプ
        public int list_NewIndex { get; set; }                      //List変化：変化後(新規追加）のインデックス
        public int list_OldIndex { get; set; }                      //List変化：変化前(今回削除）のインデックス
        #endregion
        public string FireUnitIPA { get; set; }     //火災遠移先の ユニットIPA

        //表示対象FRTCユニットID：xaml.cs側で付加
        public int UnitID;
    }

    /// <summary>
    /// Holds one alarm record as public fields; nothing here checks the values, so zone and address
    /// arrive exactly as the sender filled them.
    /// </summary>
    public class AlarmFireExEventArgs : EventArgs
    {
        //火災タイムチャート用
        public DateTime dt;
        public bool almsync;
        public int zone;
        public int address;
        public TechnicalNumber technicalNumber;
        public eAlarmState almstate;
        public eAlarmSource almsource;
        public int almalgorithm;

        public int UnitID;
    }

    /// <summary>
    /// Same shape as AlarmListChangedEventArgs but for the fault collection and without a unit IPA;
    /// FaultStateMain.UpdateFault takes this type.
    /// </summary>
    public class FaultListChangedEventArgs : EventArgs
    {
        #region IFaultBS
        public Deviation.Collection<IFault> Faults;
        public ListChangedType list_ListChangedType { get; set; }        //List変換タイプ
        public int list_NewIndex { get; set; }                      //List変化：変化後(新規追加）のインデックス
        public int list_OldIndex { get; set; }                      //List変化：変化前(今回削除）のインデックス
        #endregion
        //表示対象FRTCユニットID：xaml.cs側で付加
        public int UnitID;
    }

    public class ActiveInterlockingsChangedEventArgs : EventArgs
    {
        #region 親子連動状態履歴情報(Interlocking)
        public Deviation.InterlockingActiveCollection ActiveInterlockings;
        public ListChangedType list_ListChangedType { get; set; }        //List変換タイプ
        public int list_NewIndex { get; set; }                      //List変化：変化後(新規追加）のインデックス
        public int list_OldIndex { get; set; }                      //List変化：変化前(今回削除）のインデックス
        #endregion
        //表示対象FRTCユニットID：xaml.cs側で付加
        public int UnitID;
    }

    /// <summary>
    /// Reports the connection state of the unit named by UnitID; until they are set, the properties
    /// are 0 and false.
    /// </summary>
    public class ConnectStateChangedEventArgs : EventArgs
    {
        public int UnitID { get; set; }
        public bool Connected { get; set; }
        public ConnectStateChangedEventArgs() { }
    }
    /// <summary>
    /// EVLogFireAlarmMain.xaml の相互作用ロジック
    /// </summary>
    public partial class EVLogFireAlarmMain : UserControl
    {
        //XMLファイルから読み出す場所の情報
        public XMLServerInfo XML_INFO { get; set; }
        //XML情報を展開手はやくここで動作させる
        public void SetupDataFromXML()
        {
            // The location is handed to the child before the child's own setup runs, so both read
            // the same place; if XML_INFO was never set, null is passed down.
            EvFireAlarmCtl.XML_INFO = XML_INFO;
            EvFireAlarmCtl.SetupDataFromXML();
        }

        public event VideoControlEventHandler VideoControl;                                 //Video呼び出し，Timechart表示などに使用
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);
        public event FRDownloadControlEventHandler FRDownloadControl;                       //FileListからのログファイルDownLoad
        public delegate void FRDownloadControlEventHandler(object sender, FRDownloadParamEventArgs e);
        public event EventHandler FRDownloadCancel;                //ﾀﾞｳﾝﾛｰﾄﾞｷｬﾝｾﾙ
        //ControlからのログをWindowに渡して表示
        public event EventHandler onLogOutput;

        public EVLogFireAlarmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The log text arrives as the sender object. A sender that is not a string makes the cast
        /// throw, and a null sender is passed on as null.
        /// </summary>
        private void EvFireAlarmCtl_onLogOutput(object sender, EventArgs e)
        {
            string logMes = (string)sender;
            LogOutPut(logMes);
        }
        private void LogOutPut(string logMes)
        {
            if (onLogOutput != null)
            {
                // The text goes out as the sender and the EventArgs is null, so subscribers must
                // read sender, not e. With no subscribers the message is dropped.
                onLogOutput(logMes, null);
            }
        }
        /// <summary>
        /// Raised again through OnVideoControl with this control as sender; the same
        /// VideoControlEventArgs instance is passed along unchanged.
        /// </summary>
        private void SRC_VideoControl(object sender, VideoControlEventArgs e)
        {
            OnVideoControl(e);
        }

        private void SRC_FRDownloadControl(object sender, FRDownloadParamEventArgs e)
        {
            OnFRDownloadControl(e);
        }
        private void EvFireAlarmCtl_FRDownloadCancel(object sender, EventArgs e)
        {
            // The child's own args are discarded and EventArgs.Empty is sent instead.
            OnFRDownloadCancel(System.EventArgs.Empty);
        }

        /// <summary>
        /// Virtual, so a derived control can intercept the request; with no listener the call does
        /// nothing.
        /// </summary>
        protected virtual void OnFRDownloadControl(FRDownloadParamEventArgs e)
        {
            if (FRDownloadControl != null)
            {
                FRDownloadControl(this, e);
            }
        }

        protected virtual void OnVideoControl(VideoControlEventArgs e)
        {
            if (VideoControl != null)
            {
                VideoControl(this, e);
            }
        }
        protected virtual void OnFRDownloadCancel(EventArgs e)
        {
            if (FRDownloadCancel != null)
            {
                FRDownloadCancel(this, e);
            }
        }

        public void DisplayWindow(bool isVisible)
        {
            // The wrapper is made visible even when hiding, so a hide call only runs the child's
            // close animation and leaves this control visible.
            this.Visibility = Visibility.Visible;
            if (isVisible == true)
            {
                // Because of this check, a second open call does not replay the open animation on
                // a panel that is already showing.
                if (EvFireAlarmCtl.Visibility != Visibility.Visible)
                {
                    EvFireAlarmCtl.Visibility = Visibility.Visible;
                    EvFireAlarmCtl.PanelOpenAnimation();
                }
            }
            else
            {
                EvFireAlarmCtl.PanelCloseAnimation();
            }
        }

        /// <summary>
        /// Builds a .NET custom date-time format for the child. DayType picks one of five date
        /// layouts (0 to 4), and TimeType picks 24-hour (0) or 12-hour with AM/PM (1). For example,
        /// DayType 4 and TimeType 1 give "yyyy/MM/dd    hh:mm:ss tt", with four spaces between date
        /// and time.
        /// </summary>
        public void SetDayFormat(int DayType, int TimeType)
        {
            string dayStr = null;
            string timeStr = null;
            switch (DayType)
            {
                case 0:
                    dayStr = "dd/MM/yyyy";
                    break;
                case 1:
                    dayStr = "dd/MMM/yyyy";
                    break;
                case 2:
                    dayStr = "MM/dd/yyyy";
                    break;
                case 3:
                    dayStr = "MMM/dd/yyyy";
                    break;
                case 4:
                    dayStr = "yyyy/MM/dd";
                    break;
                default:
                    break;
            }
            switch (TimeType)
            {
                case 0:
                    timeStr = "HH:mm:ss";
                    break;
                case 1:
                    timeStr = "hh:mm:ss tt";
                    break;
                default:
                    break;
            }
            // If either type is out of range, its string stays null and DayFormat keeps its
            // previous value, so a bad value changes nothing.
            if ((dayStr != null) && (timeStr != null))
            {
                EvFireAlarmCtl.DayFormat = dayStr + "    " + timeStr;
            }
        }

        public void setCulture(int langType)
        {
            // The language number is stored as given, with no range check.
            EvFireAlarmCtl.LangType = langType;
        }

        public void ClearDisplay()
        {
            EvFireAlarmCtl.ClearDisplay();
        }

        /// <summary>
        /// 検索情報表示
        /// </summary>
        /// <param name="visi">VISIBLE属性</param>
        public void DisplaySearchInfo(Visibility visi)
        {
            EvFireAlarmCtl.lblInfoBase.Visibility = visi;
            EvFireAlarmCtl.lblInfo.Visibility = visi;
        }

        public void UpdateLog(int iLogKind, int iCount, string strXML)     //FRTCのＤатаBaseから更新でイベント起動
        {
            // The kind, count and XML text go straight to the child; nothing is parsed or checked
            // here.
            EvFireAlarmCtl.UpdateLog(iLogKind, iCount, strXML);
        }

        /// <summary>
        /// 外部ドライブ接続状態を参照して「DL」ボタンの有効／無効を実施する
        /// 外部ドライブ接続／非接続イベントもココ貝奈る
        /// </summary>
        /// <param name="bEnable"></param>
        public void SetDLBtnEnabled(bool bEnable)
        {
            // The flag is forwarded unchanged; the cancel, burn-to-CD and width setters below
            // follow the same one-line pattern.
            EvFireAlarmCtl.SetDLBtnEnabled(bEnable);
        }
        public void SetDLCancelBtnEnabled(bool bEnable)
        {
            EvFireAlarmCtl.SetDLCancelBtnEnabled(bEnable);
        }

        public void SetBurnToCDEnabled(bool bEnable)
        {
            EvFireAlarmCtl.SetBurnToCDEnabled(bEnable);
        }

        public void SetWidth(double wd)
        {
            EvFireAlarmCtl.SetWidth(wd);
        }
    }
}
