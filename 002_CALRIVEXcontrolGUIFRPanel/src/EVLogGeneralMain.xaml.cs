/*
 * Wraps the general event-log panel EvGeneralCtl in the same way as the fire-alarm wrapper: public
 * setters and log updates go down to the child, and the child's log, video, download and cancel
 * events come back up with this control as sender. The child gets its XML location only when
 * SetupDataFromXML runs, so XML_INFO must be assigned first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using PEW.FSTE.Types;
using PEW.FSTE.IMsgDev;

using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// EVLogGeneralMain.xaml の相互作用ロジック
    /// </summary>
    public partial class EVLogGeneralMain : UserControl
    {
        //XMLファイルから読み出す場所の情報
        public XMLServerInfo XML_INFO { get; set; }
        //XML情報を展開手はやくここで動作させる
        public void SetupDataFromXML()
        {
            EvGeneralCtl.XML_INFO = XML_INFO;
            // The child's setup runs after the location has been copied; swapping these two lines
            // would set the child up from its old XML_INFO.
            EvGeneralCtl.SetupDataFromXML();
        }

        public event VideoControlEventHandler VideoControl;                                 //Video呼び出し，Timechart表示などに使用
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);
        public event FRDownloadControlEventHandler FRDownloadControl;                       //FileListからのログファイルDownLoad
        public delegate void FRDownloadControlEventHandler(object sender, FRDownloadParamEventArgs e);
        public event EventHandler FRDownloadCancel;                                      //ﾀﾞｳﾝﾛｰﾄﾞｷｬﾝｾﾙ

        public event EventHandler onLogOutput;

        public EVLogGeneralMain()
        {
            InitializeComponent();
        }


        private void EvGeneralCtl_onLogOutput(object sender, EventArgs e)
        {
            // The cast assumes the child sends its message as a string sender; any other type
            // throws here.
            string logMes = (string)sender;
            LogOutPut(logMes);
        }
        private void LogOutPut(string logMes)
        {
            if (onLogOutput != null)
            {
                // Subscribers get the message as sender and a null EventArgs, so they must not
                // read e.
                onLogOutput(logMes, null);
            }
        }

        private void SRC_VideoControl(object sender, VideoControlEventArgs e)
        {
            // The same args object is raised again, with the sender replaced by this control.
            OnVideoControl(e);
        }

        private void SRC_FRDownloadControl(object sender, FRDownloadParamEventArgs e)
        {
            OnFRDownloadControl(e);
        }
        private void EvGeneralCtl_FRDownloadCancel(object sender, EventArgs e)
        {
            // The child's EventArgs is not kept; listeners always receive EventArgs.Empty.
            OnFRDownloadCancel(System.EventArgs.Empty);
        }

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
            // This control stays visible on both paths; only the child's animation differs.
            this.Visibility = Visibility.Visible;
            if (isVisible == true)
            {
                // The open animation runs only when the child is not already visible, so repeated
                // open calls do nothing.
                if (EvGeneralCtl.Visibility != Visibility.Visible)
                {
                    EvGeneralCtl.Visibility = Visibility.Visible;
                    EvGeneralCtl.PanelOpenAnimation();
                }
            }
            else
            {
                EvGeneralCtl.PanelCloseAnimation();
            }
        }

        /// <summary>
        /// Maps DayType 0–4 and TimeType 0–1 to .NET custom format strings; for example, DayType 0
        /// and TimeType 0 give "dd/MM/yyyy    HH:mm:ss".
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
            // An out-of-range value on either side leaves the child's DayFormat unchanged rather
            // than setting half a format.
            if ((dayStr != null) && (timeStr != null))
            {
                EvGeneralCtl.DayFormat = dayStr + "    " + timeStr;
            }
        }

        public void setCulture(int langType)
        {
            EvGeneralCtl.LangType = langType;
        }

        public void ClearDisplay()
        {
            EvGeneralCtl.ClearDisplay();
        }

        /// <summary>
        /// 検索情報表示
        /// </summary>
        /// <param name="visi">VISIBLE属性</param>
        public void DisplaySearchInfo(Visibility visi)
        {
            // Both labels get the same visibility, so they always show or hide together.
            EvGeneralCtl.lblInfoBase.Visibility = visi;
            EvGeneralCtl.lblInfo.Visibility = visi;
        }

        public void UpdateLog(int iLogKind, int iCount, string strXML)     //FRTCのＤатаBaseから更新でイベント起動
        {
            // Forwarded unchanged; any parsing of strXML happens in the child.
            EvGeneralCtl.UpdateLog(iLogKind, iCount, strXML);
        }


        /// <summary>
        /// 外部ドライブ接続状態を参照して「DL」ボタンの有効／無効を実施する
        /// 外部ドライブ接続／非接続イベントもココ貝奈る
        /// </summary>
        /// <param name="bEnable"></param>
        public void SetDLBtnEnabled(bool bEnable)
        {
            EvGeneralCtl.SetDLBtnEnabled(bEnable);
        }

        public void SetDLCancelBtnEnabled(bool bEnable)
        {
            EvGeneralCtl.SetDLCancelBtnEnabled(bEnable);
        }

        public void SetBurnToCDEnabled(bool bEnable)
        {
            EvGeneralCtl.SetBurnToCDEnabled(bEnable);
        }

        public void SetWidth(double wd)
        {
            // The width is forwarded as given, with no minimum applied here.
            EvGeneralCtl.SetWidth(wd);
        }
    }
}
