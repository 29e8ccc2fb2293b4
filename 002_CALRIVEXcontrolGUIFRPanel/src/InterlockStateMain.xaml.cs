/*
 * Wraps the interlock status control InterStsCtl and passes it interlocking updates, table
 * clearing, width and language settings. It also turns numeric date and time format choices into a
 * .NET format string for that control and plays open and close animations when shown or hidden.
 * The child's log messages are re-raised as this control's own onLogOutput event, with the text as
 * sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using PEW.FSTE.IO.EBLClient;
using PEW.FSTE.Deviation;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// InterlockStateMain.xaml の相互作用ロジック
    /// </summary>
	public partial class InterlockStateMain : UserControl
	{
		public InterlockStateMain()
		{
			this.InitializeComponent();
		}
        #region onLogOutput
        /// <summary>
        /// Log Output Event
        /// </summary>
        public event EventHandler onLogOutput;

        private void InterStsCtl_onLogOutput(object sender, EventArgs e)
        {
            // The log text arrives as the sender object, so it is cast to string and re-raised the
            // same way.
            string logMes = (string)sender;
            this.LogOutPut(logMes);
        }

        // Execute onLogOutput event
        private void LogOutPut(string logMes)
        {
            if (this.onLogOutput != null)
            {
                this.onLogOutput(logMes, null);
            }
        }
        #endregion onLogOutput
        public bool UpdateActiveInterlockings(ActiveInterlockingsChangedEventArgs e)
        {
            // The child's return value is handed back unchanged.
            return this.InterStsCtl.UpdateActiveInterlockings(e);
        }
        /// <summary>
        /// set visibility
        /// </summary>
        /// <param name="isVisible"></param>
        public void DisplayWindow(bool isVisible)
        {
            this.Visibility = Visibility.Visible;
            // The open animation plays only when the child is not already visible, so repeated
            // show calls do not replay it; the close animation runs on every hide.
            if (isVisible)
            {
                if (this.InterStsCtl.Visibility != Visibility.Visible)
                {
                    this.InterStsCtl.Visibility = Visibility.Visible;
                    this.InterStsCtl.PanelOpenAnimation();
                }
            }
            else
            {
                this.InterStsCtl.PanelCloseAnimation();
            }
        }
        public void ClearTable(int unitID)
        {
            this.InterStsCtl.ClearTable(unitID);
        }
        public void SetDayFormat(int DayType, int TimeType)
        {
            string fmtDate = null;
            string fmtTime = null;
            // DayType 0–4 picks a date pattern and TimeType 0–1 a time pattern; e.g. 2 and 1 give
            // "MM/dd/yyyy    hh:mm:ss tt".
            switch (DayType)
            {
                // DD/MM/YYYY
                case 0:
                    fmtDate = "dd/MM/yyyy";
                    break;
                // DD/MMM/YYYY
                case 1:
                    fmtDate = "dd/MMM/yyyy";
                    break;
                // MM/DD/YYYY
                case 2:
                    fmtDate = "MM/dd/yyyy";
                    break;
                // MMM/DD/YYYY
                case 3:
                    fmtDate = "MMM/dd/yyyy";
                    break;
                // YYYY/MM/DD
                case 4:
                    fmtDate = "yyyy/MM/dd";
                    break;
            }

            switch (TimeType)
            {
                // 24H
                case 0:
                    fmtTime = "HH:mm:ss";
                    break;
                // 12H
                case 1:
                    fmtTime = "hh:mm:ss tt";
                    break;
            }

            // If either value is out of range its pattern stays null and the previous DayFormat is
            // kept; date and time are joined by four spaces.
            if (fmtTime != null && fmtDate != null)
            {
                this.InterStsCtl.DayFormat = fmtDate + "    " + fmtTime;
            }
        }
        public void setCulture(int langType)
        {
            // The number is stored on the child as is, with no range check here.
            this.InterStsCtl.LangType = langType;
        }

        public void SetWidth(double wd)
        {
            this.InterStsCtl.SetWidth(wd);
        }
    }
}
