/*
 * A WPF control that collects an alarm-history search: a start and end date-time and optional zone
 * and address numbers. It then raises FRSAlarmlogQuery, or raises FRSErrorEvent when the end is
 * not after the start. Each date and each time sits in its own picker, and the search combines the
 * date from one picker with the hour and minute from the other. InitDisplayItems fills the zone
 * list with 1–999 and the address list with 1–99. Text typed into those combo boxes is filtered by
 * charCheck on every change, and the Prev/Next buttons are enabled to match the value's bounds.
 * The quick-interval buttons rewind the pickers from now and run the search at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// FRSearchPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class FRSearchPanel : UserControl
    {

        private const int TIMER_RESOLVEHOST_VAL = 5000;
        /// <summary>
        /// These bounds fill the combo lists, cap typed values through charCheck, and decide when
        /// the Prev/Next buttons are disabled.
        /// </summary>
        private const int MIN_ZONE_NUM = 1;
        private const int MAX_ZONE_NUM = 999;
        private const int MIN_ADDR_NUM = 1;
        private const int MAX_ADDR_NUM = 99;

        private const double ani_time = 100.0f;
        private const double val_base = 200.0f;
        private const double val_width = 1050.0f;

        /// <summary>
        /// Raised by OnFRSAlarmlogQuery only after btnAlarmlogSearch_Click has checked that the
        /// range is not empty or reversed.
        /// </summary>
        public event EventHandler<FRSAlarmlogEventArg> FRSAlarmlogQuery;
        public event EventHandler FRSCloseRequest;
        /// <summary>
        /// Raised by OnFRSErrorEvent with errType 4 when the end time is not later than the start
        /// time.
        /// </summary>
        public event EventHandler<FRSErrorEventArg> FRSErrorEvent;
        /// <summary>
        /// LogOutPut raises this with the log message as the sender and null event args.
        /// </summary>
        public event EventHandler onLogOutput;

        /// <summary>
        /// The zone last committed by closing the drop-down with a changed value;
        /// comboBoxZone_KeyDown restores it when Return is pressed on a blank or zero entry.
        /// </summary>
        private string _zoneNumber = string.Empty;			//zone number
        /// <summary>
        /// Holds the zone text as it was just before the latest non-Return key press; charCheck
        /// returns it when a keystroke pushes the value past MAX_ZONE_NUM.
        /// </summary>
        private string _comboBoxText = string.Empty;		//ZONE Number input buffer
        /// <summary>
        /// Zone text saved when the drop-down opens, so the close handler can tell whether a new
        /// item was picked.
        /// </summary>
        private string _comboBoxTextDOpen = string.Empty;	//currently ZONE Number
        /// <summary>
        /// Address counterparts of the three zone fields above, used in the same way by the address
        /// handlers and by charCheck with iType 1.
        /// </summary>
        private string _addrNumber = string.Empty;			//addr number
        private string _comboBoxTextAddr = string.Empty;		//ADDR Number input buffer
        private string _comboBoxTextAddrDOpen = string.Empty;	//currently ADDR Number


        /// <summary>
        /// 検索中真偽値
        /// </summary>
        public bool IsNowSearching {
            get;
            set;
        }

        /// <summary>
        /// Set to 4 by btnAlarmlogSearch_Click when the range is rejected, and copied into the
        /// error event's errType.
        /// </summary>
        public int EndReason {
            get;
            set;
        }

        /// <summary>
        /// Backing value for isTime24H; the setter also pushes the matching time format to both
        /// time pickers.
        /// </summary>
        private bool _isTime24H;

        /// <summary>
        /// Backing value for LangType; it is passed to SetTimeFormat, but the shown format logic
        /// reads the thread culture rather than this value.
        /// </summary>
        private int _LangType;

        private int _TimeFormat;

        public FRSearchPanel()
        {
            // InitializeComponent must run first, because the property setters below write
            // CustomFormat on the picker controls it creates.
            InitializeComponent();

            // CloseUp fires when a picker's calendar closes; the handlers reapply the date format
            // to that picker.
            StartDateAlm.CloseUp += new EventHandler(this.StartDateAlm_CloseUp);
            EndDateAlm.CloseUp += new EventHandler(this.EndDateAlm_CloseUp);

            //２４H
            this.isTime24H = false;
            //言語選択
            this.LangType = 0;
            //時刻表示形式
            this.TimeFormat = 0;

            //設定日付が範囲外の時は表示する値を変更する
            StartDateAlm.MinDate = new DateTime(2005, 1, 1, 0, 0, 0);
            // The upper limit matches LimitDateTime in QueryAlarmlogReset and
            // searchIntervalAlm_Click, which clamp "now" to it so the pickers never get a value
            // past their MaxDate.
            StartDateAlm.MaxDate = new DateTime(2034, 12, 31, 23, 59, 59);
            EndDateAlm.MinDate = new DateTime(2005, 1, 1, 0, 0, 0);
            EndDateAlm.MaxDate = new DateTime(2034, 12, 31, 23, 59, 59);
                        
            
            
        }

        /// <summary>
        /// Resets the query fields, then rebuilds both combo lists. Clearing first means repeated
        /// calls do not duplicate entries. The constructor does not call this, so the lists stay
        /// empty until the host calls it.
        /// </summary>
        public void InitDisplayItems()
        {
            QueryAlarmlogReset();

            //ZONE,ADDRのコンボボックスの値を初期化
            comboBoxZone.Items.Clear();
            for (int i = MIN_ZONE_NUM; i <= MAX_ZONE_NUM; i++)
            {
                ComboBoxItem item;
                item = new ComboBoxItem();
                try
                {
                    // If the SimpleComboBoxItem style is not found, the exception is swallowed and
                    // the item keeps its default style.
                    item.Style = (Style)FindResource("SimpleComboBoxItem");
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                }
                item.Content = i.ToString();
                comboBoxZone.Items.Add(item);
            }
            comboBoxAddr.Items.Clear();
            for (int i = MIN_ADDR_NUM; i <= MAX_ADDR_NUM; i++)
            {
                ComboBoxItem itemAddr;
                itemAddr = new ComboBoxItem();
                try
                {
                    itemAddr.Style = (Style)FindResource("SimpleComboBoxItem");
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                }
                itemAddr.Content = i.ToString();
                comboBoxAddr.Items.Add(itemAddr);
            }

        }

        /// <summary>
        /// The message goes out as the event's sender argument, so subscribers must read it from
        /// there.
        /// </summary>
        private void LogOutPut(string logMes)
        {
            //ログ出力
            if (this.onLogOutput != null)
            {
                this.onLogOutput(logMes, null);
            }
        } 


        
        /// <summary>
        /// A mouse press on the close image is forwarded to FRSCloseRequest with the original
        /// sender and args.
        /// </summary>
        private void imgCloseWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //閉じる処理
            OnFRSCloseRequest(sender, e);
        }

        /// <summary>
        /// Raises FRSCloseRequest only when a handler is attached.
        /// </summary>
        protected virtual void OnFRSCloseRequest(object sender, MouseButtonEventArgs e)
        {
            if (FRSCloseRequest != null)
            {
                FRSCloseRequest(sender, e);
            }
        }

        /// <summary>
        /// 時刻表示１２／２４
        /// </summary>
        public bool isTime24H {
            // true selects a 24-hour "HH:mm" display and false a 12-hour "hh:mm tt" display with
            // an AM/PM marker. Only the two time pickers change.
            set
            {
                _isTime24H = value;
                if (value == true)
                {
                    StartDateTimeAlm.CustomFormat = "HH:mm";
                    EndDateTimeAlm.CustomFormat = "HH:mm";
                }
                else
                {
                    StartDateTimeAlm.CustomFormat = "hh:mm tt";
                    EndDateTimeAlm.CustomFormat = "hh:mm tt";
                }
            }
            get
            {
                return _isTime24H;
            }
        }

        /// <summary>
        /// Setting the language stores it and reapplies the current TimeFormat to the start (2) and
        /// end (3) date pickers.
        /// </summary>
        public int LangType {
            get
            {
                return _LangType;
            }
            set
            {
                _LangType = value;
                SetTimeFormat(2, TimeFormat, _LangType);
                SetTimeFormat(3, TimeFormat, _LangType);
            }
        }

        /// <summary>
        /// Setting the format stores it and reformats both date pickers at once. Values outside 0–4
        /// leave the pickers' format unchanged.
        /// </summary>
        public int TimeFormat {

            get
            {
                return _TimeFormat;
            }
            set
            {
                _TimeFormat = value;
                SetTimeFormat(2, _TimeFormat, LangType);
                SetTimeFormat(3, _TimeFormat, LangType);
            }
        }


        /// <summary>
        /// Reapplies the end-date format after its calendar closes.
        /// </summary>
        private void EndDateAlm_CloseUp(object sender, EventArgs e)
        {
            SetTimeFormat(3, TimeFormat, LangType);
        }

        private void StartDateAlm_CloseUp(object sender, EventArgs e)
        {
            SetTimeFormat(2, TimeFormat, LangType);
        }

        /// <summary>
        /// 日付表示フォーマット変更
        /// </summary>
        /// <param name="target">対象( 2:検索対象開始日 , 3:検索対象終了日 )</param>
        /// <param name="type">表示形式( 0:dd/MM/yyyy , 1:dd/MMM/yyyy , 2:MM/dd/yyyy , 3:MMM/dd/yyyy , 4:yyyy/MM/dd )</param>
        /// <param name="lng">言語形式</param>
        /// <returns></returns>
        private int SetTimeFormat(int target, int type, int lng)
        {
            // Returns 0 on success, -1 for a target other than 2 (start date) or 3 (end date), and
            // -3 for a type outside 0–4. On -1 no picker is touched; on -3 the culture is read but
            // no format is set.
            System.Windows.Forms.DateTimePicker dt;

            switch (target)
            {
                case 2:
                    dt = StartDateAlm;
                    break;

                case 3:
                    dt = EndDateAlm;
                    break;

                default:
                    return -1;
            }


            //カルチャー情報を取得
            string cul = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();

            // The culture name is compared exactly. Under zh-CN, zh-SG, zh-MO or zh-TW, types 1
            // and 3 fall back to numeric months: type 3 under zh-TW gives "MM/dd/yyyy". Any other
            // culture name, including other Chinese ones, keeps the abbreviated month "MMM".
            switch (type)
            {
                case 0:     //dd/MM/yyyy
                    dt.CustomFormat = "dd/MM/yyyy";
                    break;

                case 1:     //dd/MMM/yyyy
                    //中国語の場合、月を数値表現にする。
                    if (cul.Equals("zh-CN")
                        || cul.Equals("zh-SG")
                        || cul.Equals("zh-MO")
                        || cul.Equals("zh-TW"))
                    {
                        dt.CustomFormat = "dd/MM/yyyy";
                    }
                    else
                    {
                        dt.CustomFormat = "dd/MMM/yyyy";
                    }
                    break;

                case 2:     //MM/dd/yyyy
                    dt.CustomFormat = "MM/dd/yyyy";
                    break;

                case 3:     //MMM/dd/yyyy
                    //中国語の場合、月を数値表現にする。
                    if (cul.Equals("zh-CN")
                        || cul.Equals("zh-SG")
                        || cul.Equals("zh-MO")
                        || cul.Equals("zh-TW"))
                    {
                        dt.CustomFormat = "MM/dd/yyyy";
                    }
                    else
                    {
                        dt.CustomFormat = "MMM/dd/yyyy";
                    }
                    break;

                case 4:     //yyyy/MM/dd
                    dt.CustomFormat = "yyyy/MM/dd";
                    break;

                default:
                    return -3;
            }
            return 0;
        }

        /// <summary>
        /// ボタン押下可否
        /// </summary>
        /// <param name="bEnable"></param>
        public void SetEnable(bool bEnable)
        {

            // Controls may only be changed on their own UI thread. Off that thread, the change is
            // marshalled with Dispatcher.Invoke, which blocks the caller until it has run at
            // Render priority.
            if (this.Dispatcher.CheckAccess())
            {
                SetEnableSub(bEnable);
            }
            else
            {
                Action action = () =>
                                           {
                                               SetEnableSub(bEnable);
                                           };
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, action);
            }





        }
        /// <summary>
        /// Toggles the two buttons and the eight quick-interval buttons together. The zone and
        /// address Prev/Next buttons are not affected.
        /// </summary>
        private void SetEnableSub(bool bEnable)
        {
            buttonl10.IsEnabled = bEnable;
            buttonl11.IsEnabled = bEnable;
            Search1H_Alm.IsEnabled = bEnable;
            Search4H_Alm.IsEnabled = bEnable;
            Search8H_Alm.IsEnabled = bEnable;
            Search12H_Alm.IsEnabled = bEnable;
            Search24H_Alm.IsEnabled = bEnable;
            Search2D_Alm.IsEnabled = bEnable;
            Search3D_Alm.IsEnabled = bEnable;
            Search1W_Alm.IsEnabled = bEnable;
        }


        /// <summary>
        /// リセットボタン(ALM)が押された時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAlarmlogReset_Click(object sender, RoutedEventArgs e)
        {
             // The reset button runs the same reset as InitDisplayItems.
             QueryAlarmlogReset();
        }

        /// <summary>
        /// アラーム履歴検索の条件をリセットする処理
        /// </summary>
        /// <returns></returns>
        public int QueryAlarmlogReset()
        {
            //日付欄のリセット
            //データーベースに履歴が保存できる日付に制限する

            DateTime NowDateTime = DateTime.Now;
            // Same ceiling as the pickers' MaxDate. Past it, both dates and times are pinned to
            // the limit instead of the current clock.
            DateTime LimitDateTime = new DateTime(2034, 12, 31, 23, 59, 59);

            if (NowDateTime > LimitDateTime)
            {
                StartDateAlm.Value = LimitDateTime;
                EndDateAlm.Value = LimitDateTime;
            }
            else
            {
                StartDateAlm.Value = NowDateTime;
                EndDateAlm.Value = NowDateTime;
            }
         
            SetTimeFormat(2, TimeFormat, LangType);
            SetTimeFormat(3, TimeFormat, LangType);

            //時刻欄のリセット
            if (NowDateTime > LimitDateTime)
            {
                // Time fields default to the last 60 minutes, ending at now or at the limit.
                StartDateTimeAlm.Value = LimitDateTime - System.TimeSpan.FromMinutes(60f);
                EndDateTimeAlm.Value = LimitDateTime;
            }
            else
            {
                StartDateTimeAlm.Value = System.DateTime.Now - System.TimeSpan.FromMinutes(60f);
                EndDateTimeAlm.Value = System.DateTime.Now;
            }
            // The start date is copied from the start time, so if the hour back crosses midnight,
            // the date moves too. For example, at 00:30 the start becomes 23:30 of the previous
            // day.
            StartDateAlm.Value = StartDateTimeAlm.Value;

            //ゾーンのリセット
            comboBoxZone.Text = "";
            //アドレスのリセット
            comboBoxAddr.Text = "";
            // This always returns 0.
            return 0;
        }


        /// <summary>
        /// Raises FRSErrorEvent with this control as sender, only when a handler is attached.
        /// </summary>
        protected virtual void OnFRSErrorEvent(FRSErrorEventArg e)
        {
            if (FRSErrorEvent != null)
            {
                FRSErrorEvent(this, e);
            }
        }

        /// <summary>
        /// sender event for search alarm history
        /// </summary>
        protected virtual void OnFRSAlarmlogQuery(FRSAlarmlogEventArg e)
        {
            // Raises FRSAlarmlogQuery with this control as sender, only when a handler is
            // attached.
            if (FRSAlarmlogQuery != null)
            {
                FRSAlarmlogQuery(this, e);
            }
        }


        /// <summary>
        /// アラーム履歴の検索ボタンが押された時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAlarmlogSearch_Click(object sender, RoutedEventArgs e)
        {
            // get query time
            DateTime StartDateTime = new DateTime(StartDateAlm.Value.Year, StartDateAlm.Value.Month, StartDateAlm.Value.Day, StartDateTimeAlm.Value.Hour, StartDateTimeAlm.Value.Minute, 0);
            // Each bound is built from the date picker's year, month and day plus the time
            // picker's hour and minute, with seconds forced to 0. A time showing 09:15:42
            // therefore contributes 09:15:00.
            DateTime EndDateTime = new DateTime(EndDateAlm.Value.Year, EndDateAlm.Value.Month, EndDateAlm.Value.Day, EndDateTimeAlm.Value.Hour, EndDateTimeAlm.Value.Minute, 0);

            // Equal values are rejected too, so a start and end in the same minute produce error 4
            // and no query.
            if (EndDateTime.CompareTo(StartDateTime) <= 0)
            {
                EndReason = 4;	//Start time must earlier then end time.

                FRSErrorEventArg eFRSErrorEventArg = new FRSErrorEventArg();
                eFRSErrorEventArg.errType = EndReason;
                OnFRSErrorEvent(eFRSErrorEventArg);
                return;
            }

            // Zone and address are passed as the raw combo text, which may be empty. skind is not
            // set here and stays 0.
            FRSAlarmlogEventArg eFRSAlarmlogEvent = new FRSAlarmlogEventArg();
            eFRSAlarmlogEvent.startTime = StartDateTime;
            eFRSAlarmlogEvent.endTime = EndDateTime;

            //Zone Address
            eFRSAlarmlogEvent.zone = comboBoxZone.Text;
            eFRSAlarmlogEvent.addr = comboBoxAddr.Text;

            //Event send
            OnFRSAlarmlogQuery(eFRSAlarmlogEvent);
        }

        #region Change grid for required toggle
        /// <summary>
        /// Change start-end time selecter visible 
        /// </summary>
        /// <param name="Visible"></param>
        public void StartEndTimeSelecterVisibleChange(Visibility Visible)
        {
            // Shows or hides all four hosted picker areas at once.
            windowsFormsHostl1.Visibility = Visible;
            windowsFormsHostl2.Visibility = Visible;
            windowsFormsHostl3.Visibility = Visible;
            windowsFormsHostl4.Visibility = Visible;
        }
        #endregion
        /// <summary>
        /// Each quick-interval button sets the dates to today (or to the limit), then rewinds the
        /// start time by the span named on the button. It then copies the times back into the dates
        /// and runs the search directly.
        /// </summary>
        private void searchIntervalAlm_Click(object sender, RoutedEventArgs e)
        {

            DateTime NowDateTime = DateTime.Now;
            DateTime LimitDateTime = new DateTime(2034, 12, 31, 23, 59, 59);

            if (NowDateTime > LimitDateTime)
            {
                StartDateAlm.Value = LimitDateTime;
                EndDateAlm.Value = LimitDateTime;
            }
            else
            {
                StartDateAlm.Value = NowDateTime;
                EndDateAlm.Value = NowDateTime;
            }
           
            SetTimeFormat(2, TimeFormat, LangType);
            SetTimeFormat(3, TimeFormat, LangType);

            int intervalMinute = 0;
            try
            {
                // The sender is cast to Button and its Content text is matched. If the cast fails
                // or Content is null, the catch leaves the interval at 0.
                string strBtn = ((Button)sender).Content.ToString();
                if (strBtn != null)
                {
                    // Labels map to minutes, for example "4H" gives 240 and "1W" gives 10080. An
                    // unmatched label gives 0, which makes start equal end, so the search then
                    // raises error 4.
                    if (strBtn.CompareTo("1H") == 0)
                    {
                        intervalMinute = 60;
                    }
                    else if (strBtn.CompareTo("4H") == 0)
                    {
                        intervalMinute = 240;
                    }
                    else if (strBtn.CompareTo("8H") == 0)
                    {
                        intervalMinute = 480;
                    }
                    else if (strBtn.CompareTo("12H") == 0)
                    {
                        intervalMinute = 720;
                    }
                    else if (strBtn.CompareTo("24H") == 0)
                    {
                        intervalMinute = 1440;
                    }
                    else if (strBtn.CompareTo("2D") == 0)
                    {
                        intervalMinute = 2880;
                    }
                    else if (strBtn.CompareTo("3D") == 0)
                    {
                        intervalMinute = 4320;
                    }
                    else if (strBtn.CompareTo("1W") == 0)
                    {
                        intervalMinute = 10080;
                    }
                    else
                    {
                        intervalMinute = 0;
                    }
                }
            }


            catch
            {
                intervalMinute = 0;
            }
            if (NowDateTime > LimitDateTime)
            {
                // Past the limit, the range ends at the limit and starts intervalMinute earlier,
                // so both values stay within the pickers' MaxDate.
                StartDateTimeAlm.Value = LimitDateTime - System.TimeSpan.FromMinutes(intervalMinute);
                EndDateTimeAlm.Value = LimitDateTime;
            }
            else
            {
                StartDateTimeAlm.Value = System.DateTime.Now - System.TimeSpan.FromMinutes(intervalMinute);
                EndDateTimeAlm.Value = System.DateTime.Now;
            }


            // Both dates follow their times, so a span such as "2D" (2880 minutes) moves the start
            // date two days back.
            StartDateAlm.Value = StartDateTimeAlm.Value;
            EndDateAlm.Value = EndDateTimeAlm.Value;
            // The search handler runs at once with the same sender and args, so a click fires
            // FRSAlarmlogQuery or FRSErrorEvent without pressing the search button.
            btnAlarmlogSearch_Click(sender, e);
        }

        /// <summary>
        /// Decrements the typed zone. There is no lower-bound check here; the code relies on Prev
        /// being disabled at MIN_ZONE_NUM. For example, "2" becomes "1", which disables Prev and
        /// re-enables Next.
        /// </summary>
        private void btnZonePrev_Click(object sender, RoutedEventArgs e)
        {
            Int16 iValue;

            if (Int16.TryParse(this.comboBoxZone.Text, out iValue))
            {
                this.comboBoxZone.Text = (iValue - 1).ToString();
                if (Int16.Parse(this.comboBoxZone.Text) == MIN_ZONE_NUM && this.btnZonePrev.IsEnabled)
                {
                    this.btnZonePrev.IsEnabled = false;
                }
                if (Int16.Parse(this.comboBoxZone.Text) != MAX_ZONE_NUM && this.btnZoneNext.IsEnabled != true)
                {
                    this.btnZoneNext.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Increments the typed zone and relies on Next being disabled at MAX_ZONE_NUM. For
        /// example, "998" becomes "999", which disables Next and re-enables Prev. Text that does
        /// not parse leaves everything unchanged.
        /// </summary>
        private void btnZoneNext_Click(object sender, RoutedEventArgs e)
        {
            Int16 iValue;

            if (Int16.TryParse(this.comboBoxZone.Text, out iValue))
            {
                this.comboBoxZone.Text = (iValue + 1).ToString();
                if (Int16.Parse(this.comboBoxZone.Text) == MAX_ZONE_NUM && this.btnZoneNext.IsEnabled)
                {
                    this.btnZoneNext.IsEnabled = false;
                }
                if (Int16.Parse(this.comboBoxZone.Text) != MIN_ZONE_NUM && this.btnZonePrev.IsEnabled != true)
                {
                    this.btnZonePrev.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// On Return, text that is blank, non-numeric or zero is replaced by _zoneNumber. On any
        /// other key, the text is saved before the keystroke is applied, giving charCheck a value
        /// to revert to.
        /// </summary>
        private void comboBoxZone_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Int16 iValue;
                if (!Int16.TryParse(this.comboBoxZone.Text, out iValue))
                {
                    iValue = 0;
                }
                //入力ケアレスミス禁止
                if (iValue == 0)
                {
                    comboBoxZone.Text = _zoneNumber;
                }
            }
            else
            {
                _comboBoxText = comboBoxZone.Text;
            }
        }

        /// <summary>
        /// Works on the template's inner editable TextBox so it can keep the caret in place while
        /// charCheck rewrites the text. Empty or unparseable results disable both zone buttons.
        /// </summary>
        private void comboBoxZone_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = new TextBox();

            tb = this.comboBoxZone.Template.FindName("PART_EditableTextBox", this.comboBoxZone) as TextBox;
            int Caret = tb.CaretIndex;

            if (!string.IsNullOrEmpty(this.comboBoxZone.Text))
            {
                this.comboBoxZone.Text = charCheck(this.comboBoxZone.Text, ref Caret, MAX_ZONE_NUM, 0);
            }
            tb.CaretIndex = Caret;
            Int16 iValue;

            if (Int16.TryParse(this.comboBoxZone.Text, out iValue))
            {
                IsEnableChange(iValue);
            }
            else
            {
                this.btnZoneNext.IsEnabled = false;
                this.btnZonePrev.IsEnabled = false;
            }
        }

        /// <summary>
        /// Keeps digits from left to right while the running value stays at or below maxValue and
        /// within maxValue's digit count. Each non-digit is dropped and the caret moves back one.
        /// For example, "1a2" with max 999 gives "12". The first digit that would overflow aborts
        /// the call and returns the pre-keystroke buffer picked by iType: 0 for zone, 1 for
        /// address. Typing "1000" for zone returns the earlier "100".
        /// </summary>
        private string charCheck(string input, ref int Caret, int maxValue, int iType)
        {
            System.Text.RegularExpressions.Regex sRegex = new System.Text.RegularExpressions.Regex("^[0-9]+$");
            int strLen = maxValue.ToString().Length;


            string retString = string.Empty;
            List<char> lstChar = new List<char>();
            lstChar.AddRange(input.ToCharArray());

            foreach (char c in lstChar)
            {
                if (sRegex.IsMatch(c.ToString()))
                {
                    if (int.Parse(retString + c.ToString()) <= maxValue
                        && retString.Length < strLen)
                    {
                        retString += c.ToString();
                    }
                    else
                    {
                        Caret = Caret - 1;
                        //入力値が指定範囲外
                        if (iType == 0)
                        {
                            return _comboBoxText;
                        }
                        else
                        {
                            return _comboBoxTextAddr;
                        }
                    }
                }
                else
                {
                    Caret = Caret - 1;
                }
            }
            sRegex = null;
            // A result of "0" or "00" becomes empty. Leading zeros before a nonzero digit survive,
            // so "007" is returned unchanged.
            if (string.IsNullOrEmpty(retString)
                || int.Parse(retString) == 0)
            {
                return string.Empty;
            }

            return retString;
        }

        /// <summary>
        /// Disables Prev at the minimum and Next at the maximum. Every other value enables both,
        /// including values outside the range. A property is written only when its state actually
        /// changes.
        /// </summary>
        private void IsEnableChange(Int16 sValue)
        {
            if (sValue == MIN_ZONE_NUM)
            {
                if (this.btnZonePrev.IsEnabled)
                {
                    this.btnZonePrev.IsEnabled = false;
                }
                if (!this.btnZoneNext.IsEnabled)
                {
                    this.btnZoneNext.IsEnabled = true;
                }
            }
            else if (sValue == MAX_ZONE_NUM)
            {
                if (this.btnZoneNext.IsEnabled)
                {
                    this.btnZoneNext.IsEnabled = false;
                }
                if (!this.btnZonePrev.IsEnabled)
                {
                    this.btnZonePrev.IsEnabled = true;
                }
            }
            else
            {
                if (!this.btnZoneNext.IsEnabled)
                {
                    this.btnZoneNext.IsEnabled = true;
                }
                if (!this.btnZonePrev.IsEnabled)
                {
                    this.btnZonePrev.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Records the zone text as the drop-down opens, so the close handler can compare against
        /// it.
        /// </summary>
        private void comboBoxZone_DropDownOpened(object sender, EventArgs e)
        {
            _comboBoxTextDOpen = comboBoxZone.Text;
        }

        /// <summary>
        /// Non-numeric texts compare as 0. If the value after closing differs from the one at
        /// opening and is not empty, it becomes _zoneNumber. For example, opening at "5" and
        /// picking "12" commits "12", while closing without a change commits nothing.
        /// </summary>
        private void comboBoxZone_DropDownClosed(object sender, EventArgs e)
        {
            Int16 TextDOpen;
            Int16 iValue;

            if (!Int16.TryParse(_comboBoxTextDOpen, out TextDOpen))
            {
                TextDOpen = 0;
            }

            if (!Int16.TryParse(comboBoxZone.Text, out iValue))
            {
                iValue = 0;
            }
            if (TextDOpen != iValue && !string.IsNullOrEmpty(comboBoxZone.Text))
            {
                _zoneNumber = comboBoxZone.Text;
            }
        }

        /// <summary>
        /// Address version of the zone key handler. Return on a blank or zero entry restores
        /// _addrNumber; other keys save the text for charCheck's revert.
        /// </summary>
        private void comboBoxAddr_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Int16 iValue;
                if (!Int16.TryParse(this.comboBoxAddr.Text, out iValue))
                {
                    iValue = 0;
                }
                //入力ケアレスミス禁止
                if (iValue == 0)
                {
                    comboBoxAddr.Text = _addrNumber;
                }
            }
            else
            {
                _comboBoxTextAddr = comboBoxAddr.Text;
            }
        }

        /// <summary>
        /// Same caret-preserving filter as the zone box, capped at MAX_ADDR_NUM with the address
        /// revert buffer. Typing a third digit after "99" returns the saved "99".
        /// </summary>
        private void comboBoxAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = new TextBox();

            tb = this.comboBoxAddr.Template.FindName("PART_EditableTextBox", this.comboBoxAddr) as TextBox;
            int Caret = tb.CaretIndex;

            if (!string.IsNullOrEmpty(this.comboBoxAddr.Text))
            {
                this.comboBoxAddr.Text = charCheck(this.comboBoxAddr.Text, ref Caret, MAX_ADDR_NUM, 1);
            }
            tb.CaretIndex = Caret;
            Int16 iValue;

            if (Int16.TryParse(comboBoxAddr.Text, out iValue))
            {
                IsEnableChangeAddr(iValue);
            }
            else
            {
                this.btnAddrNext.IsEnabled = false;
                this.btnAddrPrev.IsEnabled = false;
            }
        }

        /// <summary>
        /// Address version of IsEnableChange, bounded by MIN_ADDR_NUM and MAX_ADDR_NUM.
        /// </summary>
        private void IsEnableChangeAddr(Int16 sValue)
        {
            if (sValue == MIN_ADDR_NUM)
            {
                if (this.btnAddrPrev.IsEnabled)
                {
                    this.btnAddrPrev.IsEnabled = false;
                }
                if (!this.btnAddrNext.IsEnabled)
                {
                    this.btnAddrNext.IsEnabled = true;
                }
            }
            else if (sValue == MAX_ADDR_NUM)
            {
                if (this.btnAddrNext.IsEnabled)
                {
                    this.btnAddrNext.IsEnabled = false;
                }
                if (!this.btnAddrPrev.IsEnabled)
                {
                    this.btnAddrPrev.IsEnabled = true;
                }
            }
            else
            {
                if (!this.btnAddrNext.IsEnabled)
                {
                    this.btnAddrNext.IsEnabled = true;
                }
                if (!this.btnAddrPrev.IsEnabled)
                {
                    this.btnAddrPrev.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Records the address text as the drop-down opens.
        /// </summary>
        private void comboBoxAddr_DropDownOpened(object sender, EventArgs e)
        {
            _comboBoxTextAddrDOpen = comboBoxAddr.Text;
        }

        /// <summary>
        /// Commits the address to _addrNumber only when the drop-down closes on a different,
        /// non-empty value.
        /// </summary>
        private void comboBoxAddr_DropDownClosed(object sender, EventArgs e)
        {
            Int16 TextDOpen;
            Int16 iValue;

            if (!Int16.TryParse(this._comboBoxTextAddrDOpen, out TextDOpen))
            {
                TextDOpen = 0;
            }

            if (!Int16.TryParse(this.comboBoxAddr.Text, out iValue))
            {
                iValue = 0;
            }
            if (TextDOpen != iValue && !string.IsNullOrEmpty(this.comboBoxAddr.Text))
            {
                _addrNumber = comboBoxAddr.Text;
            }
        }

        /// <summary>
        /// Decrements the address and relies on Prev being disabled at MIN_ADDR_NUM.
        /// </summary>
        private void btnAddrPrev_Click(object sender, RoutedEventArgs e)
        {
            Int16 iValue;

            if (Int16.TryParse(this.comboBoxAddr.Text, out iValue))
            {
                this.comboBoxAddr.Text = (iValue - 1).ToString();
                if (Int16.Parse(this.comboBoxAddr.Text) == MIN_ADDR_NUM && this.btnAddrPrev.IsEnabled)
                {
                    this.btnAddrPrev.IsEnabled = false;
                }
                if (Int16.Parse(this.comboBoxAddr.Text) != MAX_ADDR_NUM && this.btnAddrNext.IsEnabled != true)
                {
                    this.btnAddrNext.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Increments the address and relies on Next being disabled at MAX_ADDR_NUM.
        /// </summary>
        private void btnAddrNext_Click(object sender, RoutedEventArgs e)
        {
            Int16 iValue;

            if (Int16.TryParse(this.comboBoxAddr.Text, out iValue))
            {
                this.comboBoxAddr.Text = (iValue + 1).ToString();
                if (Int16.Parse(this.comboBoxAddr.Text) == MAX_ADDR_NUM && this.btnAddrNext.IsEnabled)
                {
                    this.btnAddrNext.IsEnabled = false;
                }
                if (Int16.Parse(this.comboBoxAddr.Text) != MIN_ADDR_NUM && this.btnAddrPrev.IsEnabled != true)
                {
                    this.btnAddrPrev.IsEnabled = true;
                }
            }
        }
    }



    /// <summary>
    /// Payload of FRSAlarmlogQuery. The times are minute-precision, zone and addr are raw combo
    /// text, and skind is not filled in by this control.
    /// </summary>
    public class FRSAlarmlogEventArg : EventArgs
    {
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        public string zone { get; set; }
        public string addr { get; set; }
        public int skind { get; set; }
    }


    /// <summary>
    /// Payload of FRSErrorEvent. The only code this control sets is 4, meaning the end time is not
    /// after the start time.
    /// </summary>
    public class FRSErrorEventArg : EventArgs
    {
        public int errType { get; set; }
    }
}
