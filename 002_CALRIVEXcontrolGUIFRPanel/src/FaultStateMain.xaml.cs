/*
 * Wraps the fault-state panel FStCtl. Fault list changes come in through UpdateFault as
 * FaultListChangedEventArgs and go down to the child, which returns a result. Fault and video
 * requests from the child come back up with this control as sender. As in the log wrappers,
 * XML_INFO must be assigned before SetupDataFromXML, and the date-format, language and width
 * setters forward to the child.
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
    /// FaultStateMain.xaml の相互作用ロジック
    /// </summary>
    public partial class FaultStateMain : UserControl
    {
        //XMLファイルから読み出す場所の情報
        public XMLServerInfo XML_INFO { get; set; }
        //XML情報を展開手はやくここで動作させる
        public void SetupDataFromXML()
        {
            // The location is copied before the child's setup runs, so the child reads the current
            // XML_INFO.
            FStCtl.XML_INFO = XML_INFO;
            FStCtl.SetupDataFromXML();
        }

        public event FaultControlEventHandler FaultControl;                             //Release, Replay,...
        public delegate void FaultControlEventHandler(object sender, FaultControlEventArgs e);
        public event VideoControlEventHandler VideoControl;                             //Video呼び出し，Timechart表示などに使用
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);

        public event EventHandler onLogOutput;


        public FaultStateMain()
        {
            InitializeComponent();
        }
        public void ClearTable(int unitID)
        {
            // Only the table for the given unit ID is passed to the child for clearing; this
            // wrapper keeps no per-unit state itself.
            FStCtl.ClearTable(unitID);
        }

        private void FStCtl_onLogOutput(object sender, EventArgs e)
        {
            string logMes = (string)sender;
            // A non-string sender makes this cast throw; null passes through as a null message.
            LogOutPut(logMes);
        }
        private void LogOutPut(string logMes)
        {
            if(onLogOutput != null)
            {
                onLogOutput(logMes, null);
            }
        }

        private void FStCtl_VideoControl(object sender, VideoControlEventArgs e)
        {
            OnVideoControl(e);
        }

        private void FStCtl_FaultControl(object sender, FaultControlEventArgs e)
        {
            // The FaultControlEventArgs instance is raised again unchanged, with this control as
            // sender.
            OnFaultContro(e);
        }

        protected virtual void OnFaultContro(FaultControlEventArgs e)
        {
            if (FaultControl != null)
            {
                // With no subscriber the request is silently dropped.
                FaultControl(this, e);
            }
        }

        protected virtual void OnVideoControl(VideoControlEventArgs e)
        {
            if (VideoControl != null)
            {
                VideoControl(this, e);
            }
        }

        public bool UpdateFault(FaultListChangedEventArgs e)
        {
            // The child's bool result is returned as is; this wrapper adds no meaning to it.
            return FStCtl.UpdateFault(e);
        }

        public void DisplayWindow(bool isVisible)
        {
            // This control stays visible on a hide call; only FStCtl runs its close animation, and
            // the open animation runs only when FStCtl is not already visible.
            this.Visibility = Visibility.Visible;
            if (isVisible == true)
            {
                if (FStCtl.Visibility != Visibility.Visible)
                {
                    FStCtl.Visibility = Visibility.Visible;
                    FStCtl.PanelOpenAnimation();
                }
            }
            else
            {
                FStCtl.PanelCloseAnimation();
            }
        }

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
            // Both types must be in range (DayType 0–4, TimeType 0–1); for example, 1 and 0 give
            // "dd/MMM/yyyy    HH:mm:ss", and otherwise DayFormat is left unchanged.
            if ((dayStr != null) && (timeStr != null))
            {
                FStCtl.DayFormat = dayStr + "    " + timeStr;
            }
        }

        public void setCulture(int langType)
        {
            FStCtl.LangType = langType;
        }

        public void SetWidth(double wd)
        {
            // The width goes to FStCtl as given.
            FStCtl.SetWidth(wd);
        }
    }
}
