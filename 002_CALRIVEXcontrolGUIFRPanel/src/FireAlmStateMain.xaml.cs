/*
 * A WPF user control that wraps a child panel named SRC. It forwards configuration, alarm updates,
 * visibility, culture and width calls down to SRC, and relays SRC's video, fire alarm and log
 * events up to its own subscribers. SetupDataFromXML hands XML_INFO to SRC before asking it to
 * load, so XML_INFO must be assigned first. The log event is re-raised with the message string as
 * its sender, so handlers read the text by casting sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml.Serialization;

using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.FRPanel
{
    public partial class FireAlmStateMain : UserControl
    {
        #region Data
        public XMLServerInfo XML_INFO
        { get; set; }
        #endregion

        #region about Event

        /// <summary>
        /// 消防报警事件触发
        /// </summary>
        public event FireAlarmControlEventHandler FireAlarmControl;
        public delegate void FireAlarmControlEventHandler(object sender, FireAlarmControlEventArgs e);

        /// <summary>
        /// 视频联动事件触发
        /// </summary>
        public event VideoControlEventHandler VideoControl;
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);

        /// <summary>
        /// 写日志并输出路径
        /// </summary>
        public event EventHandler onLogOutput;
        #endregion

        #region FireAlmStateCtrl Delegate

        public void SetupDataFromXML()
        {
            // SRC's XML_INFO is set to the current reference. Reassigning XML_INFO here afterwards
            // does not change SRC's property until this method is called again.
            this.SRC.XML_INFO = this.XML_INFO;
            this.SRC.SetupDataFromXML();
        }

        public void ClearTable(int unitID)
        {
            this.SRC.ClearTable(unitID);
        }

        public FireAlmStateMain()
        {
            InitializeComponent();
        }

        private void SRC_VideoControl(object sender, VideoControlEventArgs e)
        {
            this.OnVideoControl(e);
        }


        private void SRC_FireAlarmControl(object sender, FireAlarmControlEventArgs e)
        {
            this.OnFireAlarmControl(e);
        }

        private void SRC_onLogOutput(object sender, EventArgs e)
        {
            // The child passes the log text as sender, so it is cast back to string. A non-string
            // sender would throw InvalidCastException.
            this.LogOutPut((string)sender);
        }

        /// <summary>
        /// Invokes onLogOutput event
        /// </summary>
        /// <param name="logMes"></param>
        private void LogOutPut(String logMes)
        {
            if (this.onLogOutput != null)
            {
                // The message goes out as sender with null event data, keeping the same convention
                // the child uses.
                this.onLogOutput.Invoke(logMes, null);
            }
        }

        protected virtual void OnFireAlarmControl(FireAlarmControlEventArgs e)
        {
            if (FireAlarmControl != null)
            {
                // The event is raised with this control as sender, so subscribers see the main
                // control rather than the inner panel.
                FireAlarmControl(this, e);
            }
        }
        protected virtual void OnVideoControl(VideoControlEventArgs e)
        {
            if (VideoControl != null)
            {
                VideoControl(this, e);
            }
        }

        //更新当前显示报警列表
        public bool UpdateAlarm(AlarmListChangedEventArgs e)
        {
            return this.SRC.UpdateAlarm(e);
        }

        public bool UpdateAlarm(AlarmFireExEventArgs e)
        {
            return this.SRC.UpdateAlarm(e);
        }

        //打开或关闭消防面板
        public void DisplayWindow(bool isVisible)
        {
            // The host control is made visible whether opening or closing; only SRC is toggled.
            this.Visibility = Visibility.Visible;
            if(isVisible)
            {
                // Opening is skipped when SRC is already visible, so the open animation does not
                // replay.
                if (this.SRC.Visibility != Visibility.Visible)
                {
                    this.SRC.Visibility = Visibility.Visible;
                    this.SRC.PanelOpenAnimation();
                }
            }
            else
            {
                // The close animation runs whatever SRC's current visibility is.
                this.SRC.PanelCloseAnimation();
            }
        }

        public void SetDayFormat(int DayType, int TimeType)
        {
            String strFormatDay = null, strFormatTime = null;
            // For example, DayType 4 with TimeType 0 gives "yyyy/MM/dd    HH:mm:ss".
            switch (DayType)
            { 
                case 0:
                    strFormatDay = "dd/MM/yyyy";
                    break;
                case 1:
                    strFormatDay = "dd/MMM/yyyy";
                    break;
                case 2:
                    strFormatDay = "MM/dd/yyyy";
                    break;
                case 3:
                    strFormatDay = "MMM/dd/yyyy";
                    break;
                case 4:
                    strFormatDay = "yyyy/MM/dd";
                    break;
            }

            switch (TimeType)
            {
                case 0:
                    strFormatTime = "HH:mm:ss";//24小时
                    break;
                case 1:
                    strFormatTime = "hh:mm:ss tt";//12小时
                    break;
            }

            // If either type is outside its cases, its format stays null and SRC.DayFormat keeps
            // its previous value.
            if (null != strFormatDay && null != strFormatTime)
            {
                this.SRC.DayFormat = strFormatDay + "    " + strFormatTime;
            }
        }

        public void setCulture(int langType)
        {
            // The language type number is passed through unchecked.
            this.SRC.LangType= langType;
        }
        #endregion
        public void SetWidth(double wd)
        {
            this.SRC.SetWidth(wd);
        }
    }
}
