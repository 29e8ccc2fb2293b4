/*
 * Hosts the result grid control SRC and forwards show, hide, add, clear, date-format and language
 * calls to it. Failures reported by SRC.Add are passed on through onMessageFromSearchResult as the
 * failed items' text, and SRC's close request is relayed through onCloseWindow. The file also
 * defines the delegate and argument class for that message event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace CALRIVEX.control.GUI.ORPanel
{
    /// <summary>
    /// 操作ログ検索結果画面メインUI
    /// </summary>
    public partial class OperationlogResultMain : UserControl, IDisposable
    {
        public event MessageHandler onMessageFromSearchResult;
        public event EventHandler onCloseWindow;
        public OperationlogResultMain()
        {
            InitializeComponent();
        }


        #region Methods
        /// <summary>
        /// Always makes this host visible. Opening animates only when SRC is hidden, so repeated
        /// show calls do not replay it. Hiding runs the close animation, which hides SRC when it
        /// completes.
        /// </summary>
        public void VisibleChangeResultWindow(bool isVisible)
        {
            this.Visibility = Visibility.Visible;
            if (isVisible)		// パネルを表示するとき
            {
                if (SRC.Visibility != Visibility.Visible)
                {
                    SRC.Visibility = Visibility.Visible;
                    SRC.PanelOpenAnimation();
                }
            }
            else 	// パネルを非表示にするとき
            {
                SRC.PanelCloseAnimation();
            }
        }

        /// <summary>
        /// Raises onMessageFromSearchResult with a null sender when SRC.Add reports a failure. The
        /// message is empty when the whole XML failed to parse.
        /// </summary>
        public void AddItemOfResultData(string result_str)    // 検索結果を項目毎にして追加する
        {
            // ログ表示追加

            string errMessage = null;
            if (!this.SRC.Add(result_str, ref errMessage))
            {
                if (this.onMessageFromSearchResult != null)
                {
                    this.onMessageFromSearchResult(null, new OpeMessageNotificationArgs(errMessage));
                }
            }
            result_str = null;
        }

        public void Clear()
        {// リストビューの全項目をクリア
            this.SRC.Clear();
        }

        public void InfoVisibleChange(Visibility visible)
        {
            this.SRC.lblInfoBase.Visibility = visible;
            this.SRC.lblInfo.Visibility = visible;
        }

        /// <summary>
        /// DayType must be 0–4 and TimeType 0–1; otherwise nothing changes. For example, DayType 4
        /// with TimeType 1 gives "yyyy/MM/dd    hh:mm:ss tt".
        /// </summary>
        public void SetDayFormat(int DayType, int TimeType)
        {
            String formType = null;
            String formTime = null;

            switch (DayType)
            {
                case 0:
                    formType = "dd/MM/yyyy";
                    break;
                case 1:
                    formType = "dd/MMM/yyyy";
                    break;
                case 2:
                    formType = "MM/dd/yyyy";
                    break;
                case 3:
                    formType = "MMM/dd/yyyy";
                    break;
                case 4:
                    formType = "yyyy/MM/dd";
                    break;
            }

            switch (TimeType)
            {
                case 0:
                    formTime = "HH:mm:ss";
                    break;
                case 1:
                    formTime = "hh:mm:ss tt";
                    break;
            }

            if ((formTime != null) && (formType != null))
            {
                // The four-space gap is where SRC's DayFormat setter puts "*" before the hour for
                // summer-time rows.
                this.SRC.DayFormat = formType + "    " + formTime;
            }
        }
        #endregion

        /// <summary>
        /// Must be called before results or a date format are applied, because SRC uses LangType to
        /// build the culture.
        /// </summary>
        public void setCulture(int langType)
        {
            this.SRC.LangType = langType;
        }

        /// <summary>
        /// Passes the inner control as sender rather than this host.
        /// </summary>
        private void SRC_onCloseWindow(object sender, EventArgs e)
        {
            if (this.onCloseWindow != null)
            {
                this.onCloseWindow(sender, e);
            }
        }

        #region Dispose
        protected virtual void Dispose(bool disposing)
        {
            // The null check and the nulled field make a second Dispose call do nothing.
            if (disposing && this.SRC != null)
            {
                this.SRC.Dispose();
                this.SRC = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
    #region Event declaration
    public delegate void MessageHandler(object sender, OpeMessageNotificationArgs mna);
    #endregion

    #region EventArgs defines
    /// <summary>
    /// Carries the error text that SRC.Add collected for the items it could not add.
    /// </summary>
    public class OpeMessageNotificationArgs
    {
        private String _msg;
        public String Message
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
            }
        }
        public OpeMessageNotificationArgs(String message)
        {
            this._msg = message;
        }
    }
    #endregion
}
