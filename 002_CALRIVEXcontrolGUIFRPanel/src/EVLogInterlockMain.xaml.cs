/*
 * Wraps the interlocking log panel EvIngerlockCtl. Unlike the fire-alarm and general wrappers, it
 * has no XML setup and raises no video or download events; only log messages come back up through
 * onLogOutput. Callers drive display, date format, language, clearing, search info, log updates
 * and width through one-line methods that forward to the child.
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
    /// EVLogInterlockMain.xaml の相互作用ロジック
    /// </summary>
    public partial class EVLogInterlockMain : UserControl
    {
        public event EventHandler onLogOutput;

        public EVLogInterlockMain()
        {
            InitializeComponent();
        }

        private void EvIngerlockCtl_onLogOutput(object sender, EventArgs e)
        {
            // The message is read from the sender; a non-string sender makes this cast throw.
            string logMes = (string)sender;
            LogOutPut(logMes);
        }
        private void LogOutPut(string logMes)
        {
            if (onLogOutput != null)
            {
                // The text goes out as the sender with a null EventArgs, and is dropped when
                // nobody subscribes.
                onLogOutput(logMes, null);
            }
        }

        public void DisplayWindow(bool isVisible)
        {
            // The wrapper becomes visible even on a hide call; only the child's close animation
            // runs then.
            this.Visibility = Visibility.Visible;
            if (isVisible == true)
            {
                if (EvIngerlockCtl.Visibility != Visibility.Visible)
                {
                    EvIngerlockCtl.Visibility = Visibility.Visible;
                    EvIngerlockCtl.PanelOpenAnimation();
                }
            }
            else
            {
                EvIngerlockCtl.PanelCloseAnimation();
            }
        }

        /// <summary>
        /// Example: DayType 2 and TimeType 1 give "MM/dd/yyyy    hh:mm:ss tt"; a value outside 0–4
        /// or 0–1 leaves DayFormat as it was.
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
            if ((dayStr != null) && (timeStr != null))
            {
                EvIngerlockCtl.DayFormat = dayStr + "    " + timeStr;
            }
        }

        public void setCulture(int langType)
        {
            EvIngerlockCtl.LangType = langType;
        }

        public void ClearDisplay()
        {
            EvIngerlockCtl.ClearDisplay();
        }

        /// <summary>
        /// 検索情報表示
        /// </summary>
        /// <param name="visi">VISIBLE属性</param>
        public void DisplaySearchInfo(Visibility visi)
        {
            EvIngerlockCtl.lblInfoBase.Visibility = visi;
            EvIngerlockCtl.lblInfo.Visibility = visi;
        }

        public void UpdateLog(int iLogKind, int iCount, string strXML)     //FRTCのＤатаBaseから更新でイベント起動
        {
            // The kind, count and XML text reach the child unchanged.
            EvIngerlockCtl.UpdateLog(iLogKind, iCount, strXML);
        }
        public void SetWidth(double wd)
        {
            // The width goes straight to the child with no checks.
            EvIngerlockCtl.SetWidth(wd);
        }
    }
}
