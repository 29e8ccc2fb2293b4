/*
 * Hosts the alarm, fault and interlock state panels, three event-log panels and a search panel,
 * and stands between them and the owning window. Calls from the owner (data updates, clearing,
 * date format, culture, width) fan out to the children. Child events are re-raised as this
 * control's own events with the panel as sender, and child log strings are funnelled into
 * onLogOutput. Two radio-button groups pick the main tab (tags 1 to 4) and, under tab 4, the
 * event-log kind (tags 5 to 7); iLastSelectionID and iLastSelSubID remember the previous choice so
 * width animations can collapse the old grid and expand the new one. A log search runs only on tab
 * 4 and only one at a time: it sets IsNowSearching and disables the search panel, and
 * FinishLogQuery must be called afterwards to undo both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CALRIVEX.Lib.XML;
using System.Windows.Threading;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// FireBasePanel.xaml の相互作用ロジック
    /// </summary>
    public partial class FireBasePanel : UserControl
    {
        /// <summary>
        /// Server configuration handed to the alarm, fault and both event-log child panels by
        /// SetupDataFromXML; assign it before that call, since the method copies whatever the
        /// property holds at that moment, null included.
        /// </summary>
        public CALRIVEX.Lib.XML.XMLServerInfo XML_INFO { get; set; }
        /// <summary>
        /// Holds 0 until a main tab (1 to 4) is checked; MakeAnimation reads it as the tab to
        /// shrink, and the alarm-log query handler ignores requests unless it is 4.
        /// </summary>
        private int iLastSelectionID = 0;   // 最後のRadioButtonグループ(選択時のアニメーション制御用に一つ前の要素を保持)
        /// <summary>
        /// Event-log sub tab 5, 6 or 7, or 0 before any is checked; it picks which log grid
        /// MakeAnimation's fourth animation resizes, and is stamped into each search request as its
        /// log kind.
        /// </summary>
        private int iLastSelSubID = 0;      // 同上（FireAlm,General,Interlock）
        /// <summary>
        /// Guards against overlapping log searches: set when a query is sent out, cleared only by
        /// FinishLogQuerySub.
        /// </summary>
        public bool IsNowSearching { get; set; }//SCRFS-0090
        /// <summary>
        /// アラーム情報画面へのセットアップ処理
        /// </summary>
        public void SetupDataFromXML()
        {
            // Every child gets the shared XML_INFO before any SetupDataFromXML runs, so each child
            // already holds the object when its own setup executes.
            this.FRAlmState.XML_INFO = XML_INFO;
            this.FRFaultState.XML_INFO = XML_INFO;
            this.FREvLogGeneral.XML_INFO = XML_INFO;
            this.FREvLogFireAlarm.XML_INFO = XML_INFO;
            this.FRAlmState.SetupDataFromXML();
            this.FRFaultState.SetupDataFromXML();
            this.FREvLogGeneral.SetupDataFromXML();
            this.FREvLogFireAlarm.SetupDataFromXML();
        }

        /// <summary>
        /// 指定したユニットのデータを消去する
        /// </summary>
        /// <param name="unitID"></param>
        public void ClearTable(int unitID)
        {
            // Only the alarm, fault and interlock state tables are cleared for the unit; the
            // event-log panels are left as they are.
            this.FRAlmState.ClearTable(unitID);
            this.FRFaultState.ClearTable(unitID);
            this.FRInterlockState.ClearTable(unitID);
        }

        #region イベント
        /// <summary>
        /// FireAlarmでフレーム遷移が必要な場合のイベント
        /// </summary>
        public event FireAlarmControlEventHandler FireAlarmControl;
        /// <summary>
        /// Video処理が必要な場合のイベント(Alarm)
        /// </summary>
        public event VideoControlEventHandler AlarmVideoControl;
        /// <summary>
        /// Video処理が必要な場合のイベント(Fault)
        /// </summary>
        public event VideoControlEventHandler FaultVideoControl;
        /// <summary>
        /// Video処理が必要な場合のイベント(Event logs -> General)
        /// </summary>
        public event VideoControlEventHandler EvLogGeneralVideoControl;
        /// <summary>
        /// Video処理が必要な場合のイベント(Event logs -> Fire Alarm)
        /// </summary>
        public event VideoControlEventHandler EvLogFireAlarmVideoControl;
        /// <summary>
        /// フォルトを実行する場合のイベント
        /// </summary>
        public event FaultControlEventHandler FaultControl;
        /// <summary>
        /// Eventlog情報ダウンロードを実行する場合のイベント
        /// </summary>
        public event FRDownloadControlEventHandler EvLogFRDownloadControl;
        /// <summary>
        /// Eventlog情報ダウンロードをキャンセルする場合のイベント
        /// </summary>
        public event EventHandler EvLogFRDownloadCancel;
        /// <summary>
        /// FRSetレーから記録情報を検索する場合のエラーイベント
        /// </summary>
        public event EventHandler<FRSErrorEventArg> FRSErrorEvent;
        /// <summary>
        /// FRSetレーから記録情報を検索する場合のイベント
        /// </summary>
        public event EventHandler<FRSAlarmlogEventArg> FRSAlarmlogQuery;
        /// <summary>
        /// ログ出力のイベント
        /// </summary>
        public event EventHandler onLogOutput;
        /// <summary>
        /// Helpボタンクリック時のイベント
        /// </summary>
        public event RoutedEventHandler onHelpClick;
        #endregion

        /// <summary> 内部のオブジェクトの幅 </summary>
        private double m_intSelectedWidth = 1270;
        /// <summary> 初期の窓の大きさ </summary>
        private const double val_width = 1270;
        /// <summary> 検索ウィンドウの幅 </summary>
        private const double val_width_frs = 500;
        /// <summary> 検索ウィンドウの高さ </summary>
        private const double val_height_frs = 180;

        /// <summary> 検索ウィンドウが表示されているかどうか </summary>
        private bool fShowFRSearch = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FireBasePanel()
        {
            InitializeComponent();
            // Starts with no search in flight so the first alarm-log query is accepted.
            IsNowSearching = false;
        }
        #region FRAlmState_Events
        /// <summary>
        /// Each child's onLogOutput passes the message itself as sender; the cast to string throws
        /// InvalidCastException if a child sends a non-string object, while a null sender passes
        /// through as null.
        /// </summary>
        private void FRAlmState_onLogOutput(object sender, EventArgs e)
        {
            LogOutPut((string)sender);
        }
        #endregion


        #region FRFaultState_Events
        /// <summary>
        /// Same relay as the alarm handler: the fault child's message arrives as sender and is
        /// forwarded as is.
        /// </summary>
        private void FRFaultState_onLogOutput(object sender, EventArgs e)
        {
            LogOutPut((string)sender);
        }
        #endregion


        #region FRInterlockState_Events
        private void FRInterlockState_onLogOutput(object sender, EventArgs e)
        {
            LogOutPut((string)sender);
        }
        #endregion


        #region FREvLogGeneral_Events
        private void FREvLogGeneral_onLogOutput(object sender, EventArgs e)
        {
            LogOutPut((string)sender);
        }
        #endregion


        #region FREvLogFireAlarm_Events
        private void FREvLogFireAlarm_onLogOutput(object sender, EventArgs e)
        {
            LogOutPut((string)sender);
        }
        #endregion


        #region FREvLogInterlock_Events
        private void FREvLogInterlock_onLogOutput(object sender, EventArgs e)
        {
            LogOutPut((string)sender);
        }
        #endregion


        #region FRSearchPanel_Events
        /// <summary>
        /// The search panel's log messages join the same single onLogOutput stream as the state and
        /// log panels.
        /// </summary>
        private void FRSearchPanel_onLogOutput(object sender, EventArgs e)
        {
            LogOutPut((string)sender);
        }
        #endregion


        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="logMes"></param>
        private void LogOutPut(string logMes)
        {
            // Subscribers receive the text as sender and null EventArgs, so a handler that reads e
            // gets null; with no subscriber the message is dropped.
            if (onLogOutput != null)
            {
                onLogOutput.Invoke(logMes, null);
            }
        }


        /// <summary>
        /// FaultでVideo処理が必要な場合のイベントハンドラ
        /// </summary>
        /// <param name="eventArgs"></param>
        private void FRFaultState_VideoControl(object sender, VideoControlEventArgs e)
        {
            // Re-raised through the protected On method so subscribers see this panel, not the
            // fault child, as sender.
            OnFaultVideoControl(e);
        }


        /// <summary>
        /// Faultでフォルトが必要な場合のイベントハンドラ
        /// </summary>
        /// <param name="eventArgs"></param>
        private void FRFaultState_FaultControl(object sender, FaultControlEventArgs e)
        {
            OnFaultControl(e);
        }


        /// <summary>
        /// FireAlarmでフレーム遷移が必要な場合のイベントハンドラ（現状ではイベントログを要求する場合のみ）
        /// </summary>
        /// <param name="eventArgs"></param>
        private void FRAlmState_FireAlarmControl(object sender, FireAlarmControlEventArgs e)
        {
            // Forwards the alarm child's frame-transition request; the argument object is the one
            // the child created, passed on by reference.
            OnFireAlarmControl(e);
        }

        /// <summary>
        /// FireAlarmでVideo処理が必要な場合のイベントハンドラ
        /// </summary>
        /// <param name="eventArgs"></param>
        private void FRAlmState_AalrmVideoControl(object sender, VideoControlEventArgs e)
        {
            OnAlarmVideoControl(e);
        }


        /// <summary>
        /// EventLog　GeneralでEventlog情報ダウンロードを実行する場合のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        private void FREvLogGeneral_FRDownloadControl(object sender, FRDownloadParamEventArgs e)
        {
            // The General and Fire Alarm log panels both feed EvLogFRDownloadControl, so
            // subscribers cannot tell the source from the sender; only the arguments can carry it.
            OnFRDownloadControl(e);
        }


        /// <summary>
        /// EventLog　GeneralでVideo処理が必要な場合のイベントハンドラ
        /// </summary>
        /// <param name="eventArgs"></param>
        private void FREvLogGeneral_VideoControl(object sender, VideoControlEventArgs e)
        {
            // General and Fire Alarm logs each have their own video event, unlike downloads, which
            // share one event.
            OnEvLogGeneralVideoControl(e);
        }


        /// <summary>
        /// EventLog　FireAlarmでEventlog情報ダウンロードを実行する場合のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        private void FREvLogFireAlarm_FRDownloadControl(object sender, FRDownloadParamEventArgs e)
        {
            OnFRDownloadControl(e);
        }


        /// <summary>
        /// EventLog　FireAlarmでVideo処理が必要な場合のイベントハンドラ
        /// </summary>
        /// <param name="eventArgs"></param>
        private void FREvLogFireAlarm_VideoControl(object sender, VideoControlEventArgs e)
        {
            OnEvLogFireAlarmVideoControl(e);
        }


        /// <summary>
        /// FRSetレーから記録情報を検索する場合のエラーイベントハンドラ
        /// </summary>
        /// <param name="eventArgs"></param>
        private void FRSearchPanel_FRSErrorEvent(object sender, FRSErrorEventArg e)
        {
            // Errors from the search panel share FRSErrorEvent with the busy error raised by
            // FRSearchPanel_FRSAlarmlogQuery, so subscribers see both through one event.
            OnFRSErrorEvent(e);
        }


        /// <summary>
        /// EventLog　GeneralでEventlog情報ダウンロードをキャンセルする場合のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        private void FREvLogGeneral_FRDownloadCancel(object sender, EventArgs e)
        {
            // The child's own EventArgs is discarded and EventArgs.Empty is forwarded instead.
            OnFRDownloadCancel(EventArgs.Empty);
        }


        /// <summary>
        /// EventLog　FireAlarmでEventlog情報ダウンロードをキャンセルする場合のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        private void FREvLogFireAlarm_FRDownloadCancel(object sender, EventArgs e)
        {
            OnFRDownloadCancel(EventArgs.Empty);
        }


        #region OnEvent

        /// <summary>
        /// FireAlarmイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFireAlarmControl(FireAlarmControlEventArgs e)
        {
            // Every On method below follows this pattern: the event is raised only when at least
            // one handler is attached, with this panel as sender, and derived classes can override
            // the method to intercept it.
            if (FireAlarmControl != null)
                FireAlarmControl(this, e);
        }


        /// <summary>
        /// AlarmVideoイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAlarmVideoControl(VideoControlEventArgs e)
        {
            if (AlarmVideoControl != null)
                AlarmVideoControl(this, e);
        }


        /// <summary>
        /// FaultVideoイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFaultVideoControl(VideoControlEventArgs e)
        {
            if (FaultVideoControl != null)
                FaultVideoControl(this, e);
        }


        /// <summary>
        /// フォルトイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFaultControl(FaultControlEventArgs e)
        {
            if (FaultControl != null)
                FaultControl(this, e);
        }

        /// <summary>
        /// EvLogGeneralVideoイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnEvLogGeneralVideoControl(VideoControlEventArgs e)
        {
            if (EvLogGeneralVideoControl != null)
                EvLogGeneralVideoControl(this, e);
        }


        /// <summary>
        /// FRダウンロードイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFRDownloadControl(FRDownloadParamEventArgs e)
        {
            if (EvLogFRDownloadControl != null)
                EvLogFRDownloadControl(this, e);
        }


        /// <summary>
        /// EvLogFireAlarmVideoイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnEvLogFireAlarmVideoControl(VideoControlEventArgs e)
        {
            if (EvLogFireAlarmVideoControl != null)
                EvLogFireAlarmVideoControl(this, e);
        }


        /// <summary>
        /// FRSetレーから記録情報を検索する場合のエラーイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFRSErrorEvent(FRSErrorEventArg e)
        {
            if (FRSErrorEvent != null)
                FRSErrorEvent(this, e);
        }


        /// <summary>
        /// FRSetレーから記録情報を検索する場合のイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFRSAlarmlogQueryEvent(FRSAlarmlogEventArg e)
        {
            // Raised only from FRSearchPanel_FRSAlarmlogQuery after it has stamped the log kind
            // into the arguments; the search panel's own query event is not forwarded directly.
            if (FRSAlarmlogQuery != null)
                FRSAlarmlogQuery(this, e);
        }


        /// <summary>
        /// FRダウンロードキャンセルイベントを発火する
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnFRDownloadCancel(EventArgs e)
        {
            if (EvLogFRDownloadCancel != null)
                EvLogFRDownloadCancel(this, e);
        }

        #endregion

        /// <summary>
        /// フォルト情報を更新する
        /// </summary>
        /// <param name="e">FaultListChangedイベントの引数</param>
        /// <returns>true/false</returns>
        public bool UpdateFault(FaultListChangedEventArgs e)
        {
            // Returns the fault child's result as is; this panel adds no checks of its own.
            return this.FRFaultState.UpdateFault(e);
        }

        /// <summary>
        /// アラーム情報を更新する
        /// </summary>
        /// <param name="e">AlarmListChangedEventArgsイベントの引数</param>
        /// <returns>true/false</returns>
        public bool UpdateAlarm(AlarmListChangedEventArgs e)
        {
            return this.FRAlmState.UpdateAlarm(e);
        }

        /// <summary>
        /// アラーム情報を更新する
        /// </summary>
        /// <param name="e">AlarmFireEXEventArgsイベントの引数</param>
        /// <returns>true/false</returns>
        public bool UpdateAlarm(AlarmFireExEventArgs e)
        {
            // Overload for AlarmFireExEventArgs; both overloads go to the same alarm child.
            return this.FRAlmState.UpdateAlarm(e);
        }

        /// <summary>
        /// インターロック情報を更新する
        /// </summary>
        /// <param name="e">ActiveInterlockingsChangedEventArgsイベントの引数</param>
        /// <returns>true/false</returns>
        public bool UpdateActiveInterlockings(ActiveInterlockingsChangedEventArgs e)
        {
            return this.FRInterlockState.UpdateActiveInterlockings(e);
        }

        /// <summary>
        /// 各画面の表示非表示を行う
        /// </summary>
        public void DisplayWindow(bool isVisible)
        {
            // The panel itself is made visible whatever isVisible is; only the six child panels
            // receive the flag, so hiding has to happen in the children.
            this.Visibility = Visibility.Visible;
            this.FRAlmState.DisplayWindow(isVisible);
            this.FRFaultState.DisplayWindow(isVisible);
            this.FRInterlockState.DisplayWindow(isVisible);
            this.FREvLogGeneral.DisplayWindow(isVisible);
            this.FREvLogFireAlarm.DisplayWindow(isVisible);
            this.FREvLogInterlock.DisplayWindow(isVisible);
        }

        /// <summary>
        /// 各画面に設定された表記方法を反映させる。
        /// </summary>
        public void SetDayFormat(int DayType, int TimeType)
        {
            this.FRAlmState.SetDayFormat(DayType, TimeType);
            this.FRFaultState.SetDayFormat(DayType, TimeType);
            this.FRInterlockState.SetDayFormat(DayType, TimeType);
            this.FREvLogGeneral.SetDayFormat(DayType, TimeType);
            this.FREvLogFireAlarm.SetDayFormat(DayType, TimeType);
            this.FREvLogInterlock.SetDayFormat(DayType, TimeType);
            // The search panel gets DayType directly and turns TimeType into a flag that is true
            // only for 0; any other TimeType value gives false.
            this.FRSearchPanel.TimeFormat = DayType;
            this.FRSearchPanel.isTime24H = (TimeType == 0);
        }

        /// <summary>
        /// タブ表示・ダウンロードの説明文を言語切り替え
        /// </summary>
        /// <param name="langType">0:英語 1:日本語</param>
        public void SetCulture(int langType)
        {
            this.FRAlmState.setCulture(langType);
            this.FRFaultState.setCulture(langType);
            this.FRInterlockState.setCulture(langType);
            this.FREvLogGeneral.setCulture(langType);
            this.FREvLogFireAlarm.setCulture(langType);
            this.FREvLogInterlock.setCulture(langType);
            // The search panel takes the language as a property rather than through a setCulture
            // call like the other six panels.
            this.FRSearchPanel.LangType = langType;
        }


        /// <summary>
        /// 表示項目の設定をInvesに送って取得
        /// </summary>
        public void InitDisplayItems()
        {
            // Delegates wholly to the search panel; this panel keeps no display-item state.
            this.FRSearchPanel.InitDisplayItems();
        }


        /// <summary>
        /// RadioButtonのグループチェック変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonGroupMain_Checked(object sender, RoutedEventArgs e)
        {
            // The sender must be the checked button; anything else, a missing CommandParameter or
            // a parameter whose text is not an integer ends the handler with no change.
            RadioButton objRb = sender as RadioButton;

            if (objRb == null)
                return;

            // CommandParameter serves as the tab number; going through ToString accepts it
            // whatever type it holds.
            object strTag = objRb.CommandParameter;

            if (strTag == null)
                return;

            int iObjID = 0;

            if (!int.TryParse(strTag.ToString(), out iObjID))
                return;

            // Runs before iLastSelectionID is updated at the end, because MakeAnimation uses that
            // field as the tab to collapse; e.g. moving from tab 1 to tab 2 at width 1270 shrinks
            // the alarm grid from 1270 to 0 and grows the fault grid from 0 to 1270.
            MakeAnimation(iObjID, m_intSelectedWidth);

            switch (iObjID)
            {
                case 1:
                    LogOutPut("[FIRE:CALL]RadioButtonGroupMain_Checked in FireBasePanel: Select FireAlarm");
                    btnSearch.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    LogOutPut("[FIRE:CALL]RadioButtonGroupMain_Checked in FireBasePanel: Select Fault");
                    btnSearch.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    LogOutPut("[FIRE:CALL]RadioButtonGroupMain_Checked in FireBasePanel: Select Interlocking");
                    this.btnSearch.Visibility = Visibility.Hidden;
                    break;
                case 4: // ログ
                    LogOutPut("[FIRE:CALL]RadioButtonGroupMain_Checked in FireBasePanel: Select Event Logs");
                    // Only the event-log tab shows the search button.
                    this.btnSearch.Visibility = System.Windows.Visibility.Visible;
                    break;

                default:
                    // An unknown tab number hides the search button and returns, leaving
                    // iLastSelectionID, the search grid and the sub buttons untouched;
                    // MakeAnimation has already returned without animating.
                    this.btnSearch.Visibility = Visibility.Hidden;
                    return;
            }

            // Changing tabs closes an open search grid and resets the search panel's query state,
            // so a half-entered query does not carry over to another tab.
            if (fShowFRSearch)
            {
                DisplaySearchGrid(false);
                this.FRSearchPanel.QueryAlarmlogReset();
            }

            //「ログ表示処理をイベントログで改めて」
            if (iObjID == 4)
            {
                // The three event-log sub buttons are shown only on tab 4; Hidden keeps their
                // layout space, unlike Collapsed.
                this.rbEventlogGeneral.Visibility = Visibility.Visible;
                this.rbEventlogFireAlm.Visibility = Visibility.Visible;
                this.rbEventlogInterlock.Visibility = Visibility.Visible;
            }
            else
            {
                this.rbEventlogGeneral.Visibility = Visibility.Hidden;
                this.rbEventlogFireAlm.Visibility = Visibility.Hidden;
                this.rbEventlogInterlock.Visibility = Visibility.Hidden;
            }

            // Recorded last so the next switch animates away from this tab.
            iLastSelectionID = iObjID;
        }


        /// <summary>
        /// RadioButtonのグループMainのアニメーション処理
        /// </summary>
        /// <param name="iObjID">RadioButtonのタグ番号</param>
        /// <param name="dblW">内員オブジェクトの幅</param>
        private void MakeAnimation(int iObjID, double dblW)
        {
            // Builds one 150 ms width animation for each of four grids: the new tab goes from 0 to
            // dblW, the previous tab from dblW to 0, and every other grid from 0 to 0; if the new
            // tab is also the previous one it runs from dblW to dblW.
            Storyboard storyboard = new Storyboard();
            Duration duration = new Duration(TimeSpan.FromMilliseconds(150));

            PropertyPath prop = new PropertyPath(FrameworkElement.WidthProperty);

            DoubleAnimation animationSts1, animationSts2, animationSts3, animationSts4;

            double dblSts1VW = 0;
            double dblSts2VW = 0;
            double dblSts3VW = 0;
            double dblSts4VW = 0;

            double dblSts1FW = 0;
            double dblSts2FW = 0;
            double dblSts3FW = 0;
            double dblSts4FW = 0;

            switch (iObjID)
            {
                case 1: dblSts1VW = dblW;
                    break;
                case 2: dblSts2VW = dblW;
                    break;
                case 3: dblSts3VW = dblW;
                    break;
                case 4: dblSts4VW = dblW;
                    break;
                default:
                    // Tab numbers outside 1 to 4 produce no storyboard at all.
                    return;
            }

            // On the first selection iLastSelectionID is 0, which matches no case, so every From
            // stays 0 and only the chosen grid grows.
            switch (iLastSelectionID)
            {
                case 1: dblSts1FW = dblW;
                    break;
                case 2: dblSts2FW = dblW;
                    break;
                case 3: dblSts3FW = dblW;
                    break;
                case 4: dblSts4FW = dblW;
                    break;
            }

            animationSts1 = new DoubleAnimation(dblSts1VW, duration);
            // From is set explicitly, so each run starts at a fixed width instead of the grid's
            // current animated value; a quick second click restarts from these numbers.
            animationSts1.From = dblSts1FW;
            Storyboard.SetTargetProperty(animationSts1, prop);
            Storyboard.SetTargetName(animationSts1, "grd_FireAlmSts");
            storyboard.Children.Add(animationSts1);

            animationSts2 = new DoubleAnimation(dblSts2VW, duration);
            animationSts2.From = dblSts2FW;
            Storyboard.SetTargetProperty(animationSts2, prop);
            Storyboard.SetTargetName(animationSts2, "grd_FaultSts");
            storyboard.Children.Add(animationSts2);

            animationSts3 = new DoubleAnimation(dblSts3VW, duration);
            animationSts3.From = dblSts3FW;
            Storyboard.SetTargetProperty(animationSts3, prop);
            Storyboard.SetTargetName(animationSts3, "grd_InterlockSts");
            storyboard.Children.Add(animationSts3);

            //「ログ表示処理をイベントログで改めて」
            animationSts4 = new DoubleAnimation(dblSts4VW, duration);
            animationSts4.From = dblSts4FW;
            Storyboard.SetTargetProperty(animationSts4, prop);

            // The event-log tab has three grids but only one of them is animated here: the one for
            // the current sub tab, falling back to the Fire Alarm log grid while iLastSelSubID is
            // still 0.
            switch (iLastSelSubID)
            {
                case 5:
                    Storyboard.SetTargetName(animationSts4, "grd_Eventlogs_FireAlarm");
                    break;
                case 6:
                    Storyboard.SetTargetName(animationSts4, "grd_Eventlogs_General");
                    break;
                case 7:
                    Storyboard.SetTargetName(animationSts4, "grd_Eventlogs_Interlocking");
                    break;
                default:
                    Storyboard.SetTargetName(animationSts4, "grd_Eventlogs_FireAlarm");
                    break;
            }


            storyboard.Children.Add(animationSts4);

            animationSts1 = null;
            animationSts2 = null;
            animationSts3 = null;
            animationSts4 = null;

            // Target names are resolved in this control's name scope, so the grid names set above
            // must exist there.
            this.BeginStoryboard(storyboard);

            storyboard.Children.Clear();
            storyboard = null;
        }

        /// <summary>
        /// ログ時のRadioButtonグループサブ初期化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioButtonGroupSub_Checked(object sender, RoutedEventArgs e)
        {
            // Same guard steps as the main group handler: a non-button sender, a missing parameter
            // or a non-integer parameter returns quietly.
            RadioButton objRb = sender as RadioButton;

            if (objRb == null)
                return;

            object strTag = objRb.CommandParameter;

            if (strTag == null)
                return;

            int iObjID = 0;

            if (!int.TryParse(strTag.ToString(), out iObjID))
                return;

            // Animates before iLastSelSubID changes, so MakeAnimationSub can still shrink the
            // previously chosen log grid.
            MakeAnimationSub(iObjID, m_intSelectedWidth);

            switch (iObjID)
            {
                // The fire alarm and general logs label the search fields Zone and Address; the
                // interlocking log relabels them Area and Point.
                case 5:        //ログ（火災）
                    LogOutPut("[FIRE:CALL]RadioButtonGroupSub_Checked in FireBasePanel: Select Log:FireAlarm");
                    this.FRSearchPanel.textBlockZone.Text = "Zone";
                    this.FRSearchPanel.textBlockAddr.Text = "Address";
                    break;
                case 6:          //ログ（フリーテキスト）
                    LogOutPut("[FIRE:CALL]RadioButtonGroupSub_Checked in FireBasePanel: Select Log:General");
                    this.FRSearchPanel.textBlockZone.Text = "Zone";
                    this.FRSearchPanel.textBlockAddr.Text = "Address";
                    break;
                case 7:        //ログ（連動）
                    LogOutPut("[FIRE:CALL]RadioButtonGroupSub_Checked in FireBasePanel: Select Log:Interlocking");
                    this.FRSearchPanel.textBlockZone.Text = "Area";
                    this.FRSearchPanel.textBlockAddr.Text = "Point";
                    break;
                default:
                    // Values other than 5 to 7 leave the labels, the search grid and iLastSelSubID
                    // unchanged.
                    return;
            }

            // As with the main tabs, switching log kind closes an open search grid and resets its
            // query.
            if (fShowFRSearch)
            {
                DisplaySearchGrid(false);
                this.FRSearchPanel.QueryAlarmlogReset();
            }

            iLastSelSubID = iObjID;
        }


        /// <summary>
        /// RadioButtonのグループSubのアニメーション処理
        /// </summary>
        /// <param name="iObjID">RadioButtonのタグ番号</param>
        /// <param name="dblW">内員オブジェクトの幅</param>
        private void MakeAnimationSub(int iObjID, double dblW)
        {
            // Same scheme as MakeAnimation for the three log grids: with width 1270 and a switch
            // from 5 to 7, the Fire Alarm grid goes 1270 to 0, the Interlocking grid 0 to 1270,
            // and the General grid 0 to 0.
            Storyboard storyboard = new Storyboard();
            Duration duration = new Duration(TimeSpan.FromMilliseconds(150));

            PropertyPath prop = new PropertyPath(FrameworkElement.WidthProperty);

            DoubleAnimation animationSts1, animationSts2, animationSts3;

            double dblSts1VW = 0;
            double dblSts2VW = 0;
            double dblSts3VW = 0;

            double dblSts1FW = 0;
            double dblSts2FW = 0;
            double dblSts3FW = 0;

            switch (iObjID)
            {
                case 5: dblSts1VW = dblW;
                    break;
                case 6: dblSts2VW = dblW;
                    break;
                case 7: dblSts3VW = dblW;
                    break;
                default:
                    return;
            }

            switch (iLastSelSubID)
            {
                case 5: dblSts1FW = dblW;
                    break;
                case 6: dblSts2FW = dblW;
                    break;
                case 7: dblSts3FW = dblW;
                    break;
            }

            animationSts1 = new DoubleAnimation(dblSts1VW, duration);
            animationSts1.From = dblSts1FW;
            Storyboard.SetTargetProperty(animationSts1, prop);
            Storyboard.SetTargetName(animationSts1, "grd_Eventlogs_FireAlarm");
            storyboard.Children.Add(animationSts1);

            animationSts2 = new DoubleAnimation(dblSts2VW, duration);
            animationSts2.From = dblSts2FW;
            Storyboard.SetTargetProperty(animationSts2, prop);
            Storyboard.SetTargetName(animationSts2, "grd_Eventlogs_General");
            storyboard.Children.Add(animationSts2);

            animationSts3 = new DoubleAnimation(dblSts3VW, duration);
            animationSts3.From = dblSts3FW;
            Storyboard.SetTargetProperty(animationSts3, prop);
            Storyboard.SetTargetName(animationSts3, "grd_Eventlogs_Interlocking");
            storyboard.Children.Add(animationSts3);

            animationSts1 = null;
            animationSts2 = null;
            animationSts3 = null;

            this.BeginStoryboard(storyboard);

            storyboard.Children.Clear();
            storyboard = null;
        }
        #region イベントハンドラ
        private void frbase_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting IsChecked to true raises WPF's Checked event on each button, so the default
            // main and event-log choices are selected as the control loads.
            this.rbGroupMainFireAlm.IsChecked = true;
            this.rbEventlogFireAlm.IsChecked = true;
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips the search grid between shown and hidden, based on fShowFRSearch.
            bool fVisible = (fShowFRSearch == false);

            LogOutPut("[FIRE:CALL]btnSearch_Click in FireBasePanel: Show=" + fVisible.ToString());
            DisplaySearchGrid(fVisible);
        }

        private void DisplaySearchGrid(bool bShow)
        {
            // The start/end selector is hidden before the grid resizes, and is shown again at the
            // end only when opening.
            this.FRSearchPanel.StartEndTimeSelecterVisibleChange(Visibility.Hidden);

            //表示を大きくするとき 表示された時に時刻のリスト表示プロパティ変更でドロップダウンする不具合を回避

            Storyboard storyboard = new Storyboard();
            Duration duration = new Duration(TimeSpan.FromMilliseconds(150));

            // propWidth holds HeightProperty and propHeight holds WidthProperty; each animation
            // below is paired with the other one, so animWidth drives the grid's Width and
            // animHeight its Height.
            PropertyPath propWidth = new PropertyPath(FrameworkElement.HeightProperty);
            PropertyPath propHeight = new PropertyPath(FrameworkElement.WidthProperty);

            DoubleAnimation animWidth, animHeight;

            double dblWidthEnd = 0;
            double dblWidthStart = 0;
            double dblHeightEnd = 0;
            double dblHeightStart = 0;

            // Opening animates width 0 to 500 and height 0 to 180; closing runs 500 to 0 and 180
            // to 0, always from these fixed values rather than from the current size.
            if (bShow)
            {
                dblWidthEnd = val_width_frs;
                dblHeightEnd = val_height_frs;
            }
            else
            {
                dblWidthStart = val_width_frs;
                dblHeightStart = val_height_frs;
            }

            animWidth = new DoubleAnimation(dblWidthEnd, duration);
            animWidth.From = dblWidthStart;
            Storyboard.SetTargetProperty(animWidth, propHeight);
            Storyboard.SetTargetName(animWidth, "gridFRSearch");
            storyboard.Children.Add(animWidth);

            animHeight = new DoubleAnimation(dblHeightEnd, duration);
            animHeight.From = dblHeightStart;
            Storyboard.SetTargetProperty(animHeight, propWidth);
            Storyboard.SetTargetName(animHeight, "gridFRSearch");
            storyboard.Children.Add(animHeight);

            animWidth = null;
            animHeight = null;

            this.BeginStoryboard(storyboard);

            storyboard.Children.Clear();
            storyboard = null;

            // The flag changes at once, while the storyboard is still running; btnSearch_Click,
            // CloseSearchWindow and the tab handlers read it to decide whether to close.
            fShowFRSearch = bShow;

            // While the grid is hidden the search panel is disabled, so its inputs take no focus
            // or clicks.
            this.FRSearchPanel.IsEnabled = bShow;

            if (bShow)
            {
                /// 表示が終わった時、
                /// 開始時刻、終了時刻欄で開始/終了のどちらの欄を表示するかを指示する部分を表示する
                this.FRSearchPanel.StartEndTimeSelecterVisibleChange(Visibility.Visible);
            }
        }


        private void FRSearchPanel_FRSCloseRequest(object sender, EventArgs e)
        {
            // Close requests from the search panel always run the hide animation, even if the grid
            // is already closed.
            DisplaySearchGrid(false);
        }

        /// <summary>
        /// アラームログの検索要求が出た
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FRSearchPanel_FRSAlarmlogQuery(object sender, FRSAlarmlogEventArg e)
        {
            // A second query while one is running is refused: EndReason 1 on the search panel and
            // an error event with errType 1 report it, and nothing is cleared or sent.
            if (IsNowSearching)//SCRFS-0090
            {
                this.FRSearchPanel.EndReason = 1;
                FRSErrorEventArg arg = new FRSErrorEventArg();
                arg.errType = 1;
                OnFRSErrorEvent(arg);
                return;
            }

            //ログ表示中のみ
            if (iLastSelectionID != 4)
            {
                // Dropped silently when the event-log tab is not showing; no error event is raised
                // and IsNowSearching stays as it was.
                return;
            }

            // From here on the search stays locked until FinishLogQuery runs; if the owner never
            // calls it, IsNowSearching stays true and every later query gets the errType 1 error.
            IsNowSearching = true;
            this.FRSearchPanel.SetEnable(false);

            ClearDisplay(iLastSelSubID);
            ShowSearchInfo(Visibility.Visible, iLastSelSubID);


            // The requester's argument object is modified in place, so the owner learns which log
            // kind (5, 6 or 7) to query; with iLastSelSubID still 0, ClearDisplay and
            // ShowSearchInfo do nothing and skind is sent as 0.
            e.skind = iLastSelSubID;
            OnFRSAlarmlogQueryEvent(e);
        }
        /// <summary>
        /// 表示をクリアする
        /// </summary>
        /// <param name="iLogKind">ログ種別</param>
        public void ClearDisplay(int iLogKind)
        {
            // Any kind outside 5 to 7 falls through without clearing anything.
            switch (iLogKind)
            {
                case 5:    //ログ（火災）
                    this.FREvLogFireAlarm.ClearDisplay();
                    break;
                case 6:      //ログ（フリーテキスト）
                    this.FREvLogGeneral.ClearDisplay();
                    break;
                case 7:    //ログ（連動）
                    this.FREvLogInterlock.ClearDisplay();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 指定された種別のロググリッド画の「検索中」メッセージの表示/削除を行う。
        /// </summary>
        /// <param name="iLogKind">ログ種別</param>
        private void ShowSearchInfo(Visibility v, int iLogKind)
        {
            // Unknown kinds are ignored, so nothing is shown or hidden for them.
            switch (iLogKind)
            {
                case 5:    //ログ（火災）
                    this.FREvLogFireAlarm.DisplaySearchInfo(v);
                    break;
                case 6:    //ログ（フリーテキスト）
                    this.FREvLogGeneral.DisplaySearchInfo(v);
                    break;
                case 7:    //ログ（連動）
                    this.FREvLogInterlock.DisplaySearchInfo(v);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// (DispatcherでエスケープしてFinishLogQuerySubを呼ぶ)
        /// </summary>
        /// <param name="iLogKind"></param>
        public void FinishLogQuery(int iLogKind)
        {
            // Callers on a worker thread are marshalled to the UI thread with a synchronous
            // Dispatcher.Invoke at Render priority, so FinishLogQuery returns only after the panel
            // has been re-enabled.
            if (this.Dispatcher.CheckAccess())
            {
                FinishLogQuerySub(iLogKind);
            }
            else
            {
                Action act = 
                    () =>
                    {
                        FinishLogQuerySub(iLogKind);
                    };
                this.Dispatcher.Invoke(DispatcherPriority.Render, act);
                act = null;
            }
        }
        private void FinishLogQuerySub(int iLogKind)
        {
            // Undoes what FRSearchPanel_FRSAlarmlogQuery set: re-enables the search panel, hides
            // the searching message for the given kind and clears IsNowSearching; pass the same
            // kind that was sent as skind.
            this.FRSearchPanel.SetEnable(true);
            ShowSearchInfo(Visibility.Collapsed, iLogKind);
            IsNowSearching = false;
        }

        /// <summary>
        /// ログ書式の表示内容の更新を行う
        /// </summary>
        /// <param name="iLogKind">ログ種別</param>
        /// <param name="iCount">件数</param>
        /// <param name="strXML">全件XML文字列</param>
        public void UpdateLog(int iLogKind, int iCount, string strXML)
        {
            // Only one log child receives the data, chosen by kind, and the kind is passed on to
            // it as well; other kinds are ignored.
            switch (iLogKind)
            {
                case 5:    //ログ（火災）
                    this.FREvLogFireAlarm.UpdateLog(iLogKind, iCount, strXML);
                    break;
                case 6:      //ログ（フリーテキスト）
                    this.FREvLogGeneral.UpdateLog(iLogKind, iCount, strXML);
                    break;
                case 7:    //ログ（連動）
                    this.FREvLogInterlock.UpdateLog(iLogKind, iCount, strXML);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// ログ書式内のDLボタンの有効化を行う。
        /// </summary>
        /// <param name="bEnable">変更したい表示状態</param>
        public void SetGeneralDLBtnEnabled(bool bEnable)
        {
            // Only the general log's download button is affected; the fire alarm log has its own
            // setter below.
            this.FREvLogGeneral.SetDLBtnEnabled(bEnable);
        }
        /// <summary>
        /// ログ書式内のDLキャンセルボタンの有効化を行う。
        /// </summary>
        /// <param name="bEnable">変更したい表示状態</param>
        public void SetGeneralDLCancelBtnEnabled(bool bEnable)
        {
            this.FREvLogGeneral.SetDLCancelBtnEnabled(bEnable);
        }
        /// <summary>
        /// 火災ログ書式内のDLボタンの有効化を行う。
        /// </summary>
        /// <param name="bEnable">変更したい表示状態</param>
        public void SetFireDLBtnEnabled(bool bEnable)
        {
            this.FREvLogFireAlarm.SetDLBtnEnabled(bEnable);
        }
        /// <summary>
        /// 火災ログ書式内のDLキャンセルボタンの有効化を行う。
        /// </summary>
        /// <param name="bEnable">変更したい表示状態</param>
        public void SetFireDLCancelBtnEnabled(bool bEnable)
        {
            this.FREvLogFireAlarm.SetDLCancelBtnEnabled(bEnable);
        }

        /// <summary>
        /// E-Search Proへ向けたボタンの有効化を行う。
        /// </summary>
        /// <param name="bEnable">変更したい表示状態</param>
        public void SetBurnToCDEnabled(bool bEnable)  // ログ側（火災・汎用）
        {
            // One flag drives both the general and fire alarm logs; the interlocking log is not
            // touched.
            this.FREvLogGeneral.SetBurnToCDEnabled(bEnable);
            this.FREvLogFireAlarm.SetBurnToCDEnabled(bEnable);
        }

        #endregion

        /// <summary>
        /// ログ書式のウィンドウ幅を変更する
        /// </summary>
        /// <param name="width">変更する幅</param>
        /// <param name="vis">現在のタブが選択されているか</param>
        public void SetWidth(double width, bool vis)
        {
            // The width is stored even when the tab is not visible, so the next tab switch
            // animates to it.
            m_intSelectedWidth = width;

            if (!vis)
                return;

            // Children get the new width first, then both animations rerun for the current
            // selections; because the previous and current IDs are the same, each selected grid
            // runs from the new width to the new width and so jumps straight to it, while an ID of
            // 0 makes the animation method return early.
            this.FREvLogFireAlarm.SetWidth(m_intSelectedWidth);
            this.FREvLogGeneral.SetWidth(m_intSelectedWidth);
            this.FREvLogInterlock.SetWidth(m_intSelectedWidth);
            this.FRAlmState.SetWidth(m_intSelectedWidth);
            this.FRFaultState.SetWidth(m_intSelectedWidth);
            this.FRInterlockState.SetWidth(m_intSelectedWidth);

            MakeAnimation(iLastSelectionID, m_intSelectedWidth);
            MakeAnimationSub(iLastSelSubID, m_intSelectedWidth);
        }

        /// <summary>
        /// ログ書式のウィンドウ高さを指定する
        /// </summary>
        /// <param name="ht">高さ</param>
        public void SetHeight(double ht)
        {
            // Example: ht 800 with grid1 at 55 gives 700. A result below zero is rejected by WPF's
            // Height validation with an exception.
            this.gridState.Height = ht - grid1.ActualHeight - 45;
        }

        /// <summary>
        /// 検索条件設定ウィンドウを閉じる
        /// </summary>
        public void CloseSearchWindow()
        {
            // Closes only when the grid is open, unlike the close request coming from the search
            // panel.
            if (fShowFRSearch)
            {
                DisplaySearchGrid(false);
            }
        }

        #region Helpボタンイベント
        /// <summary>
        /// Helpボタンクリック時のイベント
        /// </summary>
        /// <param name="sender">イベントオブジェクト</param>
        /// <param name="e">イベント引数</param>
        /// <remarks></remarks>
        private void B_Help_Click(object sender, RoutedEventArgs e)
        {
            if (this.onHelpClick != null)
            {
                // The original sender and RoutedEventArgs are forwarded, so subscribers see the
                // Help button, not this panel, as sender.
                this.onHelpClick(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// These delegates are nested in FireBasePanel, so code outside names them through the
        /// class, e.g. FireBasePanel.VideoControlEventHandler.
        /// </summary>
        public delegate void FRDownloadControlEventHandler(object sender, FRDownloadParamEventArgs e);
        public delegate void FaultControlEventHandler(object sender, FaultControlEventArgs e);
        public delegate void FireAlarmControlEventHandler(object sender, FireAlarmControlEventArgs e);
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);

    }
}
