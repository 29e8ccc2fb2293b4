/*
 * Keeps the alarm list of the panel. Incoming alarm records become item controls stacked
 * newest-first in AlarmList, and each alarm's last state is tracked in AlarmStateDic. Clicks on
 * the items and on the panel buttons are passed upward as events rather than acted on here. setXML
 * must run before alarms arrive, because the camera LIDs it collects decide whether an item gets a
 * play button and whether removing it raises onDeleteAlarm. A looping SoundPlayer starts when a
 * new alarm is accepted. It stops on a System.Timers timer, when the last item still showing its
 * buttons leaves, or on a clear-all. List work is pushed to the list's Dispatcher with synchronous
 * Invoke, so callers on other threads wait for it and see its result.
 */
using CALRIVEX.control.GUI.PBPanel;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.XML;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

namespace CALRIVEX.control.GUI.RPanel
{
    /// <summary>
    /// AlarmListPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class AlarmListPanel : UserControl, IDisposable
    {
        #region "Event"

        /// <summary>
        /// クリック
        /// </summary>
        public event EventHandler<MyClickArgs> MyClick;

        /// <summary>
        /// アラーム映像の再生ボタンクリック
        /// </summary>
        public event EventHandler<PlayCtlElemEventArg> onAlarmPlayClick;

        /// <summary>
        /// アラーム一覧のアイテムクリック
        /// </summary>
        public event EventHandler<MyClickArgs> onAlarmItemClick;

        /// <summary>
        /// アラーム一覧のアラーム操作クリック
        /// </summary>
        public event EventHandler<RecvArg> onAlarmAction;

        /// <summary>
        /// アラーム一覧から削除
        /// </summary>
        public event EventHandler<AlarmCamIDArgs> onDeleteAlarm;

        /// <summary>
        /// LIVE映像を表示するボタンをクリック
        /// </summary>
        public event EventHandler<MyClickArgs> onLiveClick;

        /// <summary>
        /// ログメッセージ通知
        /// </summary>
        public event EventHandler<RecvArg> onNotifyLogMessage;

        /// <summary>
        /// アラームポップアップ通知
        /// </summary>
        public event EventHandler<AlarmPopupEventArgs> AlarmPopupEvent;

        #endregion

        #region "プロパティ定義"

        /// <summary>
        /// XMLサーバー情報
        /// </summary>
        public XMLServerInfo XML_INFO { get; set; }

        /// <summary>
        /// 選択したアラームID
        /// </summary>
        public int selectedID { get; set; }

        #endregion

        #region "Field"

        private System.Windows.Threading.DispatcherTimer alarmCountCheckTimer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Built once in setupAlarmBuzzer from a wav file or the embedded resource, and disposed in
        /// Dispose. It is only ever started with PlayLooping, so it sounds until Stop is called.
        /// </summary>
        private System.Media.SoundPlayer AlmBuzzer = null;

        /// <summary>
        /// A System.Timers.Timer, so Elapsed runs on a thread-pool thread rather than the UI
        /// thread. Only BuzzerMode 1 sets its Interval and starts it.
        /// </summary>
        private System.Timers.Timer BuzzerTimer = null;

        /// <summary>
        /// Folder that is searched once at startup for a buzzer_alm.wav that replaces the embedded
        /// sound.
        /// </summary>
        private string m_Buzzer_path = null;

        /// <summary>
        /// True while the looping sound runs. opeSoundAlarmBuzzer and opeBuzzerStop check it, so
        /// repeated starts don't restart the sound and repeated stops do nothing.
        /// </summary>
        private bool blnPlaySound = false;

        /// <summary>
        /// Guards blnPlaySound and AlmBuzzer between the UI thread and the timer thread.
        /// </summary>
        private readonly object buzzerLock = new object();

        /// <summary>
        /// アラーム状態管理
        /// </summary>
        private Dictionary<int, int> AlarmStateDic = null;

        /// <summary>
        /// ACK文字列
        /// </summary>
        public const String STR_ACK = "Ack";

        /// <summary>
        /// RESET文字列
        /// </summary>
        public const String STR_RESET = "Reset";

        /// <summary>
        /// SUSPEND文字列
        /// </summary>
        public const String STR_SUSPEND = "Suspend";

        /// <summary>
        /// ALLRESET文字列
        /// </summary>
        public const String STR_ALL_RESET = "AllReset";

        /// <summary>
        /// SELECT文字列
        /// </summary>
        public const String STR_SELECT = "Select";

        /// <summary>
        /// ARMED文字列
        /// </summary>
        public const String STR_ARMED = "Armed";

        /// <summary>
        /// RELEACE文字列
        /// </summary>
        public const String STR_RELEACE = "Release";

        /// <summary>
        /// 最大アラーム数
        /// </summary>
        private const int MAX_ALARM_NUM = 1024;

        /// <summary>
        /// カメラLID格納用
        /// </summary>
        private List<int> iCameraID;

        /// <summary>
        /// 日時表示用フォーマット
        /// </summary>
        private string _dayFormat;

        #endregion

        public AlarmListPanel()
        {
            // Must run first so that AlarmList and the buttons exist. The buzzer and its timer are
            // then built once and live until Dispose.
            InitializeComponent();

            setupAlarmBuzzer();

            // 0 is the "nothing selected" marker used by every selection check, so an alarm whose
            // ID is 0 is never treated as selected.
            this.selectedID = 0;
            // Maps alarm ID to the last state applied to its item: 2 for a new alarm, 3 for
            // acknowledged, 4 for cleared. Entries are removed on reset.
            AlarmStateDic = new Dictionary<int, int>();
        }

        /// <summary>
        /// カメラLIDを取得
        /// </summary>
        public short setXML()
        {
            // Returns 0 after filling iCameraID, or -1 when the first XML query reports ErrorCode
            // -1. Each log message is raised only when onNotifyLogMessage has a subscriber.
            if (onNotifyLogMessage != null)
            {
                onNotifyLogMessage(this, new RecvArg("[CALL][AlarmListPanel] setXML", LogLevel.INFO));
            }

            // XMLよりカメラLIDを取得
            iCameraID = new List<int>();
            // iCameraID has just been replaced, so a failed reload leaves it empty or partial.
            // With GlobalCamNumbering "1", one query for this unit is read. Otherwise every unit
            // from the first query is queried in turn.
            if (XML_INFO.GlobalCamNumbering.Equals("1"))
            {
                ResultDat iRet = new ResultDat();
                iRet = XML_INFO.getStructureList(5, 0, XML_INFO.UnitID);
                if (iRet.ErrorCode == -1)
                {
                    // XML情報取得に失敗した場合
                    if (onNotifyLogMessage != null)
                    {
                        onNotifyLogMessage(this, new RecvArg("[ERROR][AlarmListPanel] The error occurred by acquiring the XML data.", LogLevel.ERROR));
                    }
                    // -1 in ErrorCode is the only failure tested. On it the method stops with
                    // iCameraID empty.
                    return (-1);
                }

                // ビデオ入力情報の取得
                foreach (var nd in from n in XElement.Parse(iRet.XmlData).Descendants("Recorder") select n)
                {
                    // Each Recorder subtree is read with an XmlReader, so a CameraLID attribute on
                    // any element in it, the Recorder included, is picked up. Exceptions are
                    // swallowed per Recorder, so one bad node drops only its own remaining LIDs.
                    try
                    {
                        using (var reader = nd.CreateReader())
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                                {
                                    while (reader.MoveToNextAttribute()) // get all the attr
                                    {
                                        switch (reader.Name)
                                        {
                                            case "CameraLID":
                                                // 数値の場合は、設定する
                                                int iTemp = 0;
                                                // Values that don't parse as int are skipped.
                                                // Duplicates are kept, which CameraCheck tolerates
                                                // because it only looks for any match.
                                                if (int.TryParse(reader.Value, out iTemp))
                                                {
                                                    iCameraID.Add(iTemp);
                                                }
                                                break;
                                            default:
                                                // 処理は実施しない
                                                break;

                                        }
                                    }
                                }
                            }
                            reader.Close();
                        }
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                // Here the unit list is queried first and then each unit's structure. A failure on
                // the first query returns -1 without a log message, while a failure for one unit
                // just skips that unit.
                ResultDat iXmlRet = XML_INFO.getStructureList(0, 0, XML_INFO.UnitID);
                if (iXmlRet.ErrorCode != -1)
                {
                    foreach (var node in from n in XElement.Parse(iXmlRet.XmlData).Descendants("Unit")
                                         select n)
                    {
                        try
                        {
                            // The explicit int conversion throws when the attribute is missing or
                            // not numeric. The catch below then skips the rest of that unit but
                            // keeps LIDs already added from it.
                            int iUnitID = (int)node.Attribute("UnitID");

                            // ユニット情報を取得
                            ResultDat iRet = XML_INFO.getStructureList(5, 0, iUnitID);
                            if (iRet.ErrorCode != -1)
                            {
                                // ビデオ入力情報の取得
                                foreach (var nd in from n in XElement.Parse(iRet.XmlData).Descendants("VideoChnl")
                                                   select n)
                                {
                                    int iLID = (int)nd.Attribute("CameraLID");

                                    iCameraID.Add(iLID);
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                else
                {
                    // XML情報取得に失敗した場合
                    return (-1);
                }
            }

            // 0 is returned even when some units or Recorders were skipped.
            return 0;
        }

        /// <summary>
        /// Alarm Listボタンのクリックイベントハンドラ
        /// </summary>        
        private void btn_AlarmList_Click(object sender, RoutedEventArgs e)
        {
            // Alarm Listボタンクリック処理
            if (this.MyClick != null)
            {
                // The panel doesn't act on the list button itself. It only forwards the routed
                // event args to MyClick subscribers.
                MyClick(this, new MyClickArgs(e));
            }

        }

        /// <summary>
        /// Suspendボタンのクリックイベントハンドラ
        /// </summary>
        private void btnSuspendClick(object sender, System.Windows.RoutedEventArgs e)
        {
            AlarmListPanelItem selectedItem = null;
            // Suspend is forwarded only when a selection exists and that ID is still listed.
            // Otherwise the click does nothing.
            if (this.selectedID != 0)
            {
                foreach (AlarmListPanelItem v in AlarmList.Children)
                {
                    if (v.AlarmID == this.selectedID)
                    {
                        selectedItem = v;
                        break;
                    }
                }

                if (this.onAlarmItemClick != null && selectedItem != null)
                {
                    // The found item is wrapped in myEventArgs, so subscribers receive the control
                    // together with the STR_SUSPEND action text.
                    this.onAlarmItemClick(this, new MyClickArgs(new myEventArgs(selectedItem), STR_SUSPEND));
                }
            }
        }

        /// <summary>
        /// All Resetボタンのクリックイベントハンドラ
        /// </summary>
        private void btnAllResetClick(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.onAlarmItemClick != null)
            {
                // All Reset needs no selection. An empty myEventArgs goes out with STR_ALL_RESET,
                // and the list itself is not touched here.
                this.onAlarmItemClick(this, new MyClickArgs(new myEventArgs(), STR_ALL_RESET));
            }
        }

        /// <summary>
        /// Armedボタンのクリックイベントハンドラ
        /// </summary>
        private void btnArmedClick(object sender, System.Windows.RoutedEventArgs e)
        {
            AlarmListPanelItem selectedItem = null;
            if (this.selectedID != 0)
            {
                foreach (AlarmListPanelItem v in AlarmList.Children)
                {
                    // Armed is forwarded only when the selected item reports isCleared. A selected
                    // item that isn't cleared makes the click a no-op.
                    if (v.AlarmID == this.selectedID && v.isCleared)
                    {
                        selectedItem = v;
                        break;
                    }
                }

                if (this.onAlarmItemClick != null && selectedItem != null)
                {
                    this.onAlarmItemClick(this, new MyClickArgs(new myEventArgs(selectedItem), STR_ARMED));
                }
            }
        }

        /// <summary>
        /// アラーム数で色分けする
        /// </summary>
        private void alarmTitleColorChange()
        {
            // アラーム Listボタン色ありなし
            if (alarmListPanel == null || AlarmList.Children == null)
            {
                // Returns when the root element field, set during InitializeComponent, isn't
                // connected yet.
                return;
            }
            else if (AlarmList.Children.Count != 0)
            {
                // アラーム数が0以上の場合はアラームあり色表示
                try
                {
                    // FindResource throws when the key isn't found in the resource tree, and the
                    // catch leaves the current style in place. For example, 3 listed items choose
                    // buttonStyle_AlarmPanel and 0 items choose buttonStyle.
                    this.btn_AlarmList.Style = (Style)FindResource("buttonStyle_AlarmPanel");
                }//リソースが見つからない場合の対策
                catch (Exception)
                {
                }
            }
            else
            {
                // アラーム数が0の場合はデフォルトの色表示
                try
                {
                    this.btn_AlarmList.Style = (Style)FindResource("buttonStyle");
                } //リソースが見つからない場合の対策
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 日付と時刻形式を選択する
        /// </summary>
        public void SetDayFormat(int DayType, int TimeType)
        {
            // 月日年順指定
            string DayStr = null;
            // DayType 0 to 4 picks the date order and TimeType 0 or 1 picks 24- or 12-hour time.
            // Any other value leaves its part null; _dayFormat then keeps its previous value, yet
            // chkDayFormat still runs.
            switch (DayType)
            {
                // ddmmyy
                case 0:
                    DayStr = "dd/MM/yy";
                    break;
                // ddmmmyy
                case 1:
                    // The culture name is compared as an exact string. For these four Chinese
                    // cultures the month-name variant falls back to a numeric month, so type 1
                    // gives the same pattern as type 0 there.
                    if (Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-CN") ||
                        Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-SG") ||
                        Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-MO") ||
                        Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-TW")
                        )
                    {
                        DayStr = "dd/MM/yy";
                    }
                    else
                    {
                        DayStr = "dd/MMM/yy";
                    }
                    break;
                // mmddyy
                case 2:
                    DayStr = "MM/dd/yy";
                    break;
                // mmmddyy
                case 3:
                    // Same fallback as type 1: for the listed cultures type 3 gives the numeric
                    // pattern of type 2.
                    if (Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-CN") ||
                        Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-SG") ||
                        Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-MO") ||
                        Thread.CurrentThread.CurrentCulture.ToString().Equals("zh-TW")
                        )
                    {
                        DayStr = "MM/dd/yy";
                    }
                    else
                    {
                        DayStr = "MMM/dd/yy";
                    }
                    break;
                // yymmdd
                case 4:
                    DayStr = "yy/MM/dd";
                    break;
            }
            // 時刻表示形式指定
            string TimeStr = null;
            switch (TimeType)
            {
                case 0:
                    TimeStr = "HH:mm:ss";
                    break;
                case 1:
                    // tt adds the AM/PM designator as a third space-separated part. chkDayFormat
                    // leaves that part alone when it swaps separators.
                    TimeStr = "hh:mm:ss tt";
                    break;
            }
            // 年月日、時刻の順で表示する
            if (DayStr != null && TimeStr != null)
            {
                // Example: DayType 1 with TimeType 0 gives "dd/MMM/yy HH:mm:ss" under en-US and
                // "dd/MM/yy HH:mm:ss" under zh-CN.
                _dayFormat = DayStr + " " + TimeStr;
            }
            // 化フォーマットに基づいて全てのアイテムに日付時刻を再入力する
            chkDayFormat();
        }

        /// <summary>
        /// 日付フォーマットをチェックしてアラーム一覧のアイテムの日付を一覧する
        /// </summary>
        private void chkDayFormat()
        {
            // Only items that have date text and a stored format different from _dayFormat are
            // rewritten. Items added with an empty time are skipped. Each rewritten item records
            // _dayFormat, so a second call leaves it alone.
            foreach (AlarmListPanelItem itm in AlarmList.Children)
            {
                // アラーム一覧の日付と日付フォーマットを加工する
                if (!String.IsNullOrEmpty(itm.Dt_Text) && _dayFormat != itm.m_dayFormat)
                {
                    // Text and format are split on spaces. Part 0 is the date, part 1 the time,
                    // and a 12-hour value adds an AM/PM part 2.
                    string[] macFormat = itm.m_dayFormat.Split(new char[] { ' ' });
                    string[] macArray = itm.Dt_Text.Split(new char[] { ' ' });
                    DateTimeFormatInfo currInfo = DateTimeFormatInfo.CurrentInfo;
                    // In .NET custom formats, '/' and ':' stand for the current culture's
                    // separators, while the stored text holds them literally. Swapping them in
                    // both text and format lets ParseExact accept the text; with a null provider
                    // it uses the current culture.
                    if (currInfo.DateSeparator != DateTimeFormatInfo.InvariantInfo.DateSeparator)
                    {
                        macFormat[0] = macFormat[0].Replace(DateTimeFormatInfo.InvariantInfo.DateSeparator, currInfo.DateSeparator);
                        macArray[0] = macArray[0].Replace(DateTimeFormatInfo.InvariantInfo.DateSeparator, currInfo.DateSeparator);
                    }
                    if (currInfo.TimeSeparator != DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                    {
                        macFormat[1] = macFormat[1].Replace(DateTimeFormatInfo.InvariantInfo.TimeSeparator, currInfo.TimeSeparator);
                        macArray[1] = macArray[1].Replace(DateTimeFormatInfo.InvariantInfo.TimeSeparator, currInfo.TimeSeparator);
                    }
                    string idxMac = String.Join(" ", macFormat);
                    string arrayMac = String.Join(" ", macArray);

                    macFormat = null;
                    macArray = null;

                    // Example with a culture whose date separator is '.': text "05/03/24 14:07:09"
                    // with format "dd/MM/yy HH:mm:ss" becomes "05.03.24 14:07:09" with "dd.MM.yy
                    // HH:mm:ss", which parses as day 5, month 3.
                    DateTime dt = DateTime.ParseExact(arrayMac, idxMac, null);
                    // Formatting with the new pattern emits the culture's separators again. With
                    // "MM/dd/yy HH:mm:ss" the example gives "03.05.24 14:07:09".
                    String strArray = dt.ToString(_dayFormat);
                    String[] macArrayAfter = strArray.Split(new char[] { ' ' });
                    // Turning them back into '/' and ':' keeps stored text in the invariant form
                    // that the next call expects. The example item ends up showing "03/05/24
                    // 14:07:09".
                    if (currInfo.DateSeparator != DateTimeFormatInfo.InvariantInfo.DateSeparator)
                    {
                        macArrayAfter[0] = macArrayAfter[0].Replace(currInfo.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
                    }
                    if (currInfo.TimeSeparator != DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                    {
                        macArrayAfter[1] = macArrayAfter[1].Replace(currInfo.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                    }

                    strArray = String.Join(" ", macArrayAfter);

                    itm.Dt_Text = strArray;
                    itm.m_dayFormat = _dayFormat;

                    macArrayAfter = null;
                    strArray = null;
                }
            }
        }

        /// <summary>
        /// 受信したアラーム情報をアラーム一覧に表示する。
        /// </summary>
        /// <param name="Alarm">アラーム情報</param>
        /// <param name="mySetAlarm">アラーム情報</param>
        public void setReceivedAlarm(long RequestID, ClsAlarm Alarm, AlarmSettingData mySetAlarm)
        {
            // Records in AlmDataList are applied in order by nAlarmState; states outside 0 to 4
            // are ignored. The list button colour is refreshed once, after the whole batch.
            string strTmpName = null;
            for (int i = 0; i < Alarm.AlmDataList.Count; i++)
            {
                if (onNotifyLogMessage != null)
                {
                    onNotifyLogMessage(this, new RecvArg("[Alarm]AlarmID:" + Alarm.AlmDataList[i].nAlarmID.ToString() + " AlarmState :" + Alarm.AlmDataList[i].nAlarmState.ToString(), LogLevel.INFO));
                }

                // Alarm.xmlの表示名を使用する
                int iAlarmID = Alarm.AlmDataList[i].nAlarmID;
                // Name, source fields and tooltip come from the alarm's XML entry. strDisplay is
                // trimmed, so a blank display name gives no tooltip.
                string strAlarmName = Alarm.AlmDataList[i].myStructAlmXML.strSrcName;
                int iSrcType = Alarm.AlmDataList[i].myStructAlmXML.nSrcType;
                int iSrcDevType = Alarm.AlmDataList[i].myStructAlmXML.nSrcDevType;
                int iSrcLID = Alarm.AlmDataList[i].myStructAlmXML.nSrcLID;
                string strDisplay = Alarm.AlmDataList[i].myStructAlmXML.strDisplay.Trim();

                switch (Alarm.AlmDataList[i].nAlarmState)
                {
                    //０：状態
                    //２：動作
                    //３：Ack
                    //４：解除
                    case 2:
                        // 新規アラーム
                        // アラーム情報が1024件未満の場合のみ表示する。
                        if (AlarmList.Children.Count < MAX_ALARM_NUM)
                        {
                            // A non-zero RequestID adds the item with an empty time. No popup is
                            // raised, and without a time the item never gets a play button or a
                            // date rewrite. The buzzer is not started on this path.
                            if (RequestID != 0)
                            {           // 同じアラームが有った為、ブザー音を鳴らさない
                                this.AddAlarm(iAlarmID, strAlarmName, string.Empty, iSrcType, iSrcDevType, iSrcLID, strDisplay);
                            }
                            else
                            {
                                // The popup is raised only when AddAlarm returns true, so an ID
                                // already on the list adds nothing and shows no popup.
                                // time.ToString() here uses the current culture's default format.
                                DateTime time = DateTime.Now;
                                //ブザー音を鳴らす                            
                                if (this.AddAlarm(iAlarmID, strAlarmName, time.ToString(), iSrcType, iSrcDevType, iSrcLID, strDisplay))
                                {
                                    if (AlarmPopupEvent != null)
                                    {
                                        AlarmPopupEvent(this, new AlarmPopupEventArgs(Alarm.AlmDataList[i], time));
                                    }
                                    opeSoundAlarmBuzzer(mySetAlarm);
                                }
                            }
                            // At 1024 items the record is dropped with no item, popup or sound.
                        }
                        break;
                    case 3:
                        //Ack
                        this.AlarmAckState(iAlarmID, strAlarmName, iSrcType, iSrcDevType, iSrcLID, RequestID, strDisplay);
                        break;
                    case 1:
                        // リセット
                        this.AlarmReset(iAlarmID);
                        break;
                    case 0:
                        // アラーム状態
                        this.AlarmReset(iAlarmID);
                        break;
                    case 4:
                        // 解除
                        this.AlarmClearState(iAlarmID, strAlarmName, iSrcType, iSrcDevType, iSrcLID, RequestID, strDisplay);
                        break;
                }
                // Sleep(0) only gives up the rest of the time slice between records; it adds no
                // fixed delay.
                System.Threading.Thread.Sleep(0);
            }
            alarmTitleColorChange();
        }

        /// <summary>
        /// アラームのブザー音処理
        /// </summary>
        private void opeSoundAlarmBuzzer(AlarmSettingData mySetAlarm)
        {
            // Mode 0 leaves the sound off. Mode 1 restarts the stop timer with BuzzerTime seconds;
            // BuzzerTime 30 gives an Interval of 30000 ms, so each new alarm extends the sound to
            // a full period. Mode 2 only stops the timer. Other values start the sound without
            // touching the timer.
            if (mySetAlarm.BuzzerMode != 0)
            {
                if (mySetAlarm.BuzzerMode == 1)
                {
                    if (BuzzerTimer.Enabled)
                    {
                        // Turning the timer off first makes the new interval count from this call
                        // instead of continuing the old countdown.
                        BuzzerTimer.Enabled = false;
                    }
                    BuzzerTimer.Interval = (mySetAlarm.BuzzerTime * 1000);
                    BuzzerTimer.Enabled = true;
                }
                else if (mySetAlarm.BuzzerMode == 2)
                {
                    if (BuzzerTimer.Enabled)
                    {
                        // Without the timer, the sound runs until opeBuzzerStop is reached through
                        // handled or removed items, or through a clear-all.
                        BuzzerTimer.Enabled = false;
                    }
                }
                // PlayLooping is called only when the sound is not already on, so a burst of
                // alarms doesn't restart it from the beginning.
                lock (buzzerLock)
                {
                    if (AlmBuzzer != null && !blnPlaySound)
                    {
                        AlmBuzzer.PlayLooping();
                        blnPlaySound = true;
                    }
                }
            }
        }

        /// <summary>
        /// アラーム情報の追加
        /// </summary>
        /// <param name="almID">アラームID</param>
        /// <param name="ch">アラーム名</param>
        /// <param name="time">アラーム発生時刻</param>
        /// <param name="SrcType">アラームソースタイプ</param>
        /// <param name="SrcDevType">アラームソースデバイスタイプ</param>
        /// <param name="SrcLID">アラームソースID</param>
        /// <param name="strDisplay">表示名称</param>
        /// <returns>アラームリスト追加結果</returns>
        public bool AddAlarm(int almID, string ch, string time, int SrcType, int SrcDevType, int SrcLID, string strDisplay)
        {
            // Dispatcher.Invoke is synchronous, so on both paths ret holds opeAddAlarm's result
            // before it is returned. False means the ID was already listed.
            bool ret = false;
            if (this.Dispatcher.CheckAccess())
            {
                ret = opeAddAlarm(almID, ch, time, SrcType, SrcDevType, SrcLID, strDisplay);
            }
            else
            {
                Action myAction = () =>
                    {
                        ret = opeAddAlarm(almID, ch, time, SrcType, SrcDevType, SrcLID, strDisplay);
                    };

                AlarmList.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, myAction);
            }
            return ret;
        }

        /// <summary>
        /// UIスレッド
        /// </summary>
        /// <param name="almID">アラームID</param>
        /// <param name="ch">アラーム名</param>
        /// <param name="time">アラーム発生時刻</param>
        /// <param name="SrcType">アラームソースタイプ</param>
        /// <param name="SrcDevType">アラームソースデバイスタイプ</param>
        /// <param name="SrcLID">アラームソースID</param>
        /// <param name="strDisplay">表示名称</param>
        /// <returns>アラームリスト追加結果</returns>
        private bool opeAddAlarm(int almID, string ch, string time, int SrcType, int SrcDevType, int SrcLID, string strDisplay)
        {
            // Duplicates are refused before any control is built. This also stops AlarmStateDic
            // from being reset to 2 for an ID that is already acknowledged or cleared.
            foreach (AlarmListPanelItem item in AlarmList.Children)
            {
                if (item.AlarmID == almID)
                {
                    return false; // double alarm.
                }
            }

            // _dayFormat is passed so the item records the format its date text was written in;
            // chkDayFormat later compares against it.
            AlarmListPanelItem newctrl = new AlarmListPanelItem(almID, ch, time, _dayFormat);
            if (!String.IsNullOrEmpty(strDisplay))
            {
                newctrl.ToolTip = strDisplay;
            }
            
            newctrl.Width = AlarmList.ActualWidth;
            // Inserting at index 0 keeps the newest alarm on top. ID takes the count after the
            // insert, so with 3 items shown the new one gets 3; IDs are not renumbered when others
            // leave.
            AlarmList.Children.Insert(0, newctrl);
            newctrl.ID = AlarmList.Children.Count - 1;
            newctrl.SrcType = SrcType;
            newctrl.SrcDevType = SrcDevType;
            newctrl.SrcLID = SrcLID;
            // MINE points at the item itself, so the myEventArgs it raises carry the control.
            // newctrl_OnItemClick reads e.MINE.AlarmID from it.
            newctrl.MINE = newctrl;
            // These handlers are detached in AlarmReset and AllDeleteAlarm using new delegate
            // instances. That works because delegates compare equal by target and method.
            newctrl.OnAckClick += new EventHandler<myEventArgs>(newctrl_OnAckClick);//追加
            newctrl.OnItemClick += new EventHandler<myEventArgs>(newctrl_OnItemClick);//追加
            newctrl.OnResetClick += new EventHandler<myEventArgs>(newctrl_OnResetClick);//追加

            AlarmStateDic[almID] = 2;

            // 再生ボタンの表示
            if (!String.IsNullOrEmpty(time)
                && (SrcDevType == 0) && (SrcType != (int)IOFunctionType.VideoLoss))
            {
                // A play button needs a time, SrcDevType 0, a source other than VideoLoss and a
                // LID loaded by setXML. AlarmReset repeats this test to decide whether to raise
                // onDeleteAlarm.
                if (CameraCheck(SrcLID))
                {
                    newctrl.playBtnVisible = System.Windows.Visibility.Visible;
                    newctrl.OnPlayCtlElemEvent += new EventHandler<PlayCtlElemEventArg>(newctrl_OnPlayClick);//追加
                }
            }

            // LIVE映像ボタンの表示
            if (SrcDevType == 0)
            {
                // The Live button depends only on SrcDevType 0 and the source type, not on the
                // time or the camera list.
                opebtnLiveVisiblity(newctrl, SrcType, SrcLID);
            }
            newctrl = null;

            alarmTitleColorChange();
            return true;
        }

        /// <summary>
        /// アラームソースタイプに応じてLIVE映像ボタンを表示する
        /// </summary>
        /// <param name="newctrl">アラームリスト登録データ</param>
        /// <param name="SrcType">アラームソースタイプ</param>
        /// <param name="SrcLID">アラームソースLID</param>
        private void opebtnLiveVisiblity(AlarmListPanelItem newctrl, int SrcType, int SrcLID)
        {
            // SrcType values in the first group always show Live. SrcType 1 shows it only when
            // SrcLID isn't -1. Any other type gets neither the button nor the handler.
            if (newctrl != null)
            {
                switch (SrcType)
                {
                    case 0:
                    case 5:
                    case 7:
                    case 8:
                    case 9:
                    case 50:
                    case 51:
                    case 53:
                    case 54:
                    case 70:
                        // カメラ入力あり
                        newctrl.btnLive.Visibility = System.Windows.Visibility.Visible;
                        newctrl.OnLiveClick += new EventHandler<myEventArgs>(newctrl_OnLiveClick);//追加
                        break;
                    case 1:
                        // カメラLIDで判断する場合
                        if (SrcLID != -1)
                        {
                            newctrl.btnLive.Visibility = System.Windows.Visibility.Visible;
                            newctrl.OnLiveClick += new EventHandler<myEventArgs>(newctrl_OnLiveClick);//追加
                        }
                        break;
                    default:
                        // NA
                        break;

                }
            }
        }

        /// <summary>
        /// Ack アラームリストを追加
        /// </summary>
        /// <param name="almID">アラームID</param>
        /// <param name="ch">アラーム名</param>
        /// <param name="time">アラーム発生時刻</param>
        /// <param name="SrcType">アラームソースタイプ</param>
        /// <param name="SrcDevType">アラームソースデバイスタイプ</param>
        /// <param name="SrcLID">アラームソースID</param>
        /// <param name="strDisplay">表示名称</param>
        public void AddAckAlarm(int almID, string ch, string time, int SrcType, int SrcDevType, int SrcLID, string strDisplay)
        {
            // Marshals to the UI thread like AddAlarm. There is no duplicate check, so callers
            // must make sure the ID is not yet listed, as AlarmAckState does.
            if (this.Dispatcher.CheckAccess())
            {
                opeAddAlarmAck(almID, ch, time, SrcType, SrcDevType, SrcLID, strDisplay);
            }
            else
            {
                Action myAction = () =>
                    {
                        opeAddAlarmAck(almID, ch, time, SrcType, SrcDevType, SrcLID, strDisplay);
                    };

                AlarmList.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, myAction);
            }
        }

        /// <summary>
        /// UIスレッド
        /// </summary>
        /// <param name="almID">アラームID</param>
        /// <param name="ch">アラーム名</param>
        /// <param name="time">アラーム発生時刻</param>
        /// <param name="SrcType">アラームソースタイプ</param>
        /// <param name="SrcDevType">アラームソースデバイスタイプ</param>
        /// <param name="SrcLID">アラームソースID</param>
        /// <param name="strDisplay">表示名称</param>
        private void opeAddAlarmAck(int almID, string ch, string time, int SrcType, int SrcDevType, int SrcLID, string strDisplay)
        {
            // Builds the item the same way opeAddAlarm does, then switches it straight to the
            // acknowledged state and records 3 for the ID.
            AlarmListPanelItem newctrl = new AlarmListPanelItem(almID, ch, time, _dayFormat);
            if (!String.IsNullOrEmpty(strDisplay))
            {
                newctrl.ToolTip = strDisplay;
            }
            newctrl.Width = AlarmList.ActualWidth;
            AlarmList.Children.Insert(0, newctrl);
            newctrl.ID = AlarmList.Children.Count - 1;
            newctrl.SrcType = SrcType;
            newctrl.SrcDevType = SrcDevType;
            newctrl.SrcLID = SrcLID;
            newctrl.MINE = newctrl;
            newctrl.OnAckClick += new EventHandler<myEventArgs>(newctrl_OnAckClick);//追加
            newctrl.OnItemClick += new EventHandler<myEventArgs>(newctrl_OnItemClick);//追加
            newctrl.OnResetClick += new EventHandler<myEventArgs>(newctrl_OnResetClick);//追加

            newctrl.AckState();

            AlarmStateDic[almID] = 3;

            // 再生ボタンの表示
            if (!String.IsNullOrEmpty(time)
                && (SrcDevType == 0) && (SrcType != (int)IOFunctionType.VideoLoss))
            {
                if (CameraCheck(SrcLID))
                {
                    newctrl.playBtnVisible = System.Windows.Visibility.Visible;
                    newctrl.OnPlayCtlElemEvent += new EventHandler<PlayCtlElemEventArg>(newctrl_OnPlayClick);//追加
                }
            }

            // LIVE映像ボタンの表示
            if (SrcDevType == 0)
            {
                opebtnLiveVisiblity(newctrl, SrcType, SrcLID);
            }
            newctrl = null;
            
            alarmTitleColorChange();
        }

        /// <summary>
        /// Clear アラームリストを追加
        /// </summary>
        /// <param name="almID">アラームID</param>
        /// <param name="ch">アラーム名</param>
        /// <param name="time">アラーム発生時刻</param>
        /// <param name="SrcType">アラームソースタイプ</param>
        /// <param name="SrcDevType">アラームソースデバイスタイプ</param>
        /// <param name="SrcLID">アラームソースID</param>
        /// <param name="strDisplay">表示名称</param>
        public void AddAlarmClear(int almID, string ch, string time, int SrcType, int SrcDevType, int SrcLID, string strDisplay)
        {
            // Same synchronous hand-off to the list's thread as AddAlarm, again with no duplicate
            // check.
            if (this.Dispatcher.CheckAccess())
            {
                opeAddAlarmClear(almID, ch, time, SrcType, SrcDevType, SrcLID, strDisplay);
            }
            else
            {
                Action myAction = () =>
                {
                    opeAddAlarmClear(almID, ch, time, SrcType, SrcDevType, SrcLID, strDisplay);
                };

                AlarmList.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, myAction);
            }
        }

        /// <summary>
        /// アラームクリア情報を画面表示する
        /// </summary>
        /// <param name="almID">アラームID</param>
        /// <param name="ch">アラーム名</param>
        /// <param name="time">アラーム発生時刻</param>
        /// <param name="SrcType">アラームソースタイプ</param>
        /// <param name="SrcDevType">アラームソースデバイスタイプ</param>
        /// <param name="SrcLID">アラームソースID</param>
        /// <param name="strDisplay">表示名称</param>
        private void opeAddAlarmClear(int almID, string ch, string time, int SrcType, int SrcDevType, int SrcLID, string strDisplay)
        {
            // A cleared item gets only the item-click handler. No Ack or Reset handler is
            // attached, so those buttons raise nothing at this panel.
            AlarmListPanelItem newctrl = new AlarmListPanelItem(almID, ch, time, _dayFormat);
            if (!String.IsNullOrEmpty(strDisplay))
            {
                newctrl.ToolTip = strDisplay;
            }
            newctrl.Width = AlarmList.ActualWidth;
            AlarmList.Children.Insert(0, newctrl);
            newctrl.ID = AlarmList.Children.Count - 1;
            newctrl.SrcType = SrcType;
            newctrl.SrcDevType = SrcDevType;
            newctrl.SrcLID = SrcLID;
            newctrl.MINE = newctrl;
            newctrl.OnItemClick += new EventHandler<myEventArgs>(newctrl_OnItemClick);

            // The cleared state is applied after insertion, and 4 is recorded for the ID.
            newctrl.ClearState();

            AlarmStateDic[almID] = 4;
            // 再生ボタンの表示
            if (!String.IsNullOrEmpty(time)
                && (SrcDevType == 0) && (SrcType != (int)IOFunctionType.VideoLoss))
            {
                if (CameraCheck(SrcLID))
                {
                    newctrl.playBtnVisible = System.Windows.Visibility.Visible;
                    newctrl.OnPlayCtlElemEvent += new EventHandler<PlayCtlElemEventArg>(newctrl_OnPlayClick);//追加
                }
            }

            // LIVE映像ボタンの表示
            if (SrcDevType == 0)
            {
                opebtnLiveVisiblity(newctrl, SrcType, SrcLID);
            }
            newctrl = null;

            alarmTitleColorChange();
        }

        /// <summary>
        /// Lets the host ask whether a LID was among the cameras loaded by setXML.
        /// </summary>
        public bool opeCamCheck(int SrcLid)
        {
            return CameraCheck(SrcLid);
        }

        /// <summary>
        /// カメラチェック
        /// </summary>
        /// <param name="SrcLID"></param>
        /// <returns></returns>
        private bool CameraCheck(int SrcLID)
        {
            // Linear search of iCameraID. The list is null until setXML has run, so this requires
            // that call first.
            for (int i = 0; i < iCameraID.Count; i++)
            {
                if (iCameraID[i] == SrcLID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// アラーム映像の再生ボタンをクリックイベントハンドラ
        /// </summary>
        private void newctrl_OnPlayClick(object sender, PlayCtlElemEventArg e)
        {
            // Playing an item other than the selected one drops the selection first; playing the
            // selected item keeps it. The item itself is forwarded as sender, not this panel.
            AlarmListPanelItem alarmItem = sender as AlarmListPanelItem;
            if (alarmItem != null )
            {
                if (selectedID != alarmItem.AlarmID)
                {
                    SelectRelease();
                    this.selectedID = 0;
                }
            }
            if (this.onAlarmPlayClick != null)
            {
                this.onAlarmPlayClick(sender, e);
            }

        }

        /// <summary>
        /// LIVE映像を表示するボタンが押下された場合
        /// </summary>
        private void newctrl_OnLiveClick(object sender, myEventArgs e)
        {
            if (this.onLiveClick != null)
            {
                // Forwards the item as sender with null args, so subscribers identify the alarm
                // from the sender.
                this.onLiveClick(sender, null);
            }
        }

        /// <summary>
        /// Ackボタンクリックイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント送信者</param>
        /// <param name="e">自作引数</param>
        private void newctrl_OnAckClick(object sender, myEventArgs e)
        {
            // Any selection is released by resetting every item, not only the selected one. Ack is
            // then forwarded with the item's own args.
            if (this.selectedID != 0)
            {
                foreach (AlarmListPanelItem v in AlarmList.Children)
                {
                    v.chgItemsStatus(true);
                }
                this.selectedID = 0;
            }

            if (this.onAlarmItemClick != null)
            {
                this.onAlarmItemClick(this, new MyClickArgs(e, STR_ACK));
            }

        }
        /// <summary>
        /// アラームリストにAckを表示する。
        /// </summary>
        /// <param name="AlarmID">アラームID</param>
        /// <param name="RequestID">リクエストID</param>
        /// <param name="strDisplay">表示名称</param>
        public void AlarmAckState(int AlarmID, string strAlmName, int nSrcType, int nSrcDevType, int nSrcLID, long RequestID, string strDisplay)
        {
            // iCount counts the items before the match, so it equals Children.Count only when the
            // ID wasn't found. iInCount adds the items with isBtnHidden before the match, plus the
            // match itself.
            int iCount = 0;
            int iInCount = 0;
            foreach (AlarmListPanelItem v in AlarmList.Children)
            {
                if (v.AlarmID == AlarmID)
                {
                    v.AckState();
                    iInCount++;
                    AlarmStateDic[AlarmID] = 3;
                    break;
                }
                iCount++;
                if (v.isBtnHidden) iInCount++;
            }

            // Example: three items, the first two hidden and the third matching, give iInCount 3
            // and stop the sound; if the first weren't hidden it would be 2. An empty list also
            // gives 0 == 0, so the buzzer stops before the new item is added.
            if(iInCount == AlarmList.Children.Count)
            {
                opeBuzzerStop();
            }

            // 同じAlarmIDが見つからなかったため、追加する。
            if (AlarmList.Children.Count < MAX_ALARM_NUM) // アラーム情報が1024以下のみ
            {
                // Added only when the ID is absent and the list is under the 1024 cap. A non-zero
                // RequestID gives no time; otherwise the current time is written with
                // InvariantCulture.
                if (iCount == AlarmList.Children.Count)
                {
                    if (RequestID != 0)
                    {           // 同じアラームが有った為、ブザー音を鳴らさない
                        this.AddAckAlarm(AlarmID, strAlmName, string.Empty, nSrcType, nSrcDevType, nSrcLID, strDisplay);
                    }
                    else
                    {
                        DateTime time = DateTime.Now;
                        String dname = time.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        this.AddAckAlarm(AlarmID, strAlmName, dname, nSrcType, nSrcDevType, nSrcLID, strDisplay);
                    }
                }
            }
        }

        /// <summary>
        /// アラームリストにClearを表示する。
        /// </summary>
        /// <param name="AlarmID">アラームID</param>
        /// <param name="RequestID">リクエストID</param>
        /// <param name="strDisplay">表示名称</param>
        public void AlarmClearState(int AlarmID, string strAlmName, int nSrcType, int nSrcDevType, int nSrcLID, long RequestID, string strDisplay)
        {
            // Same search-or-add pattern as AlarmAckState but with no buzzer handling. A found
            // item is switched to the cleared state and recorded as 4.
            int iCount = 0;
            foreach (AlarmListPanelItem v in AlarmList.Children)
            {
                if (v.AlarmID == AlarmID)
                {
                    v.ClearState();
                    AlarmStateDic[AlarmID] = 4;
                    break;
                }
                iCount++;
            }

            // 同じAlarmIDが見つからなかったため、追加する。
            if (AlarmList.Children.Count < MAX_ALARM_NUM) // アラーム情報が1024以下のみ
            {
                if (iCount == AlarmList.Children.Count)
                {
                    if (RequestID != 0)
                    {           // 同じアラームが有った為、ブザー音を鳴らさない
                        this.AddAlarmClear(AlarmID, strAlmName, string.Empty, nSrcType, nSrcDevType, nSrcLID, strDisplay);
                    }
                    else
                    {
                        DateTime time = DateTime.Now;
                        String dname = time.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        this.AddAlarmClear(AlarmID, strAlmName, dname, nSrcType, nSrcDevType, nSrcLID, strDisplay);
                    }
                }
            }
        }

        /// <summary>
        /// 表示アラームリストを取得する
        /// </summary>
        /// <returns>表示アラーム情報</returns>
        public List<AlarmSt> searchAlarm()
        {
            // Snapshot of the listed alarms from top to bottom, newest first. An entry equal to
            // one already collected, by AlarmSt's Equals, is not added twice.
            List<AlarmSt> alarmList = new List<AlarmSt>();
            foreach (AlarmListPanelItem v in AlarmList.Children)
            {
                AlarmSt alarmItem = new AlarmSt();
                alarmItem.AlarmID = v.AlarmID;
                alarmItem.srcType = v.SrcType;
                alarmItem.srcDevType = v.SrcDevType;
                alarmItem.AlarmSrcID = v.SrcLID;
                if (!alarmList.Contains(alarmItem))
                {
                    alarmList.Add(alarmItem);
                }
            }

            return alarmList;
        }

        /// <summary>
        /// 指定アラーム状態を取得する
        /// </summary>
        /// <param name="AlarmID">アラームID</param>
        /// <returns>アラーム状態</returns>
        public int searchAlarmState(int AlarmID)
        {
            // Returns the last recorded state (2, 3 or 4), or 5 when the ID isn't tracked, for
            // example after a reset or before the alarm arrived.
            int iAlarmSt = 5;
            if (AlarmStateDic.ContainsKey(AlarmID))
            {
                iAlarmSt = AlarmStateDic[AlarmID];
            }
            return iAlarmSt;
        }

        /// <summary>
        /// アラームリストのアイテムをクリックされたイベントハンドラ
        /// </summary>
        private void newctrl_OnItemClick(object sender, myEventArgs e)
        {
            // The current highlight is released first. If the clicked alarm wasn't selected,
            // Select is raised and selectedID is left for selectAlarm to set. Clicking the
            // selected alarm again raises Release and clears selectedID.
            Action myAction = () =>
            {
                SelectRelease();
                if (this.selectedID != e.MINE.AlarmID)
                {
                    if (this.onAlarmItemClick != null)
                    {
                        this.onAlarmItemClick(this, new MyClickArgs(e, STR_SELECT));
                    }
                }
                else
                {
                    if (this.onAlarmItemClick != null)
                    {
                        this.onAlarmItemClick(this, new MyClickArgs(e, STR_RELEACE));
                    }
                    this.selectedID = 0;
                }
            };

            // Invoke runs the action synchronously, and directly when already on the list's
            // thread.
            AlarmList.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, myAction);
        }

        /// <summary>
        /// 画面表示しているアラームリストアイテムの非選択を行う
        /// </summary>
        private void SelectRelease()
        {
            // Stops at the first item reporting IsSelectd, so at most one highlighted item is
            // expected. selectedID is left unchanged here.
            foreach (AlarmListPanelItem v in AlarmList.Children)
            {
                if (v.IsSelectd)
                {
                    v.chgItemsStatus(true);
                    break;
                }
            }
        }

        /// <summary>
        /// 画面表示しているアラームリストアイテムの非選択を行う
        /// </summary>
        public void opeSelectRelease()
        {
            // Public form of SelectRelease that also clears selectedID.
            this.SelectRelease();
            this.selectedID = 0;
        }

        /// <summary>
        /// アラームリストのアイテムのResetボタンクリックイベントハンドラ
        /// </summary>
        private void newctrl_OnResetClick(object sender, myEventArgs e)
        {
            // Any selection is dropped before Reset is forwarded. The item stays listed until
            // AlarmReset is called, either directly or through a state 0 or 1 record.
            if (this.selectedID != 0)
            {
                SelectRelease();
                this.selectedID = 0;
            }

            if (this.onAlarmItemClick != null)
            {
                this.onAlarmItemClick(this, new MyClickArgs(e, STR_RESET));
            }
        }


        /// <summary>
        /// アラームリストにResetを表示する。
        /// </summary>
        /// <param name="AlarmID">アラームID</param>
        public void AlarmReset(int AlarmID)
        {

            // selectedID is cleared first so it never refers to a removed alarm.
            if (this.selectedID == AlarmID)
            {
                this.selectedID = 0;
            }

            // With an empty list nothing is removed, not even the AlarmStateDic entry.
            if (AlarmList.Children.Count > 0)
            {
                AlarmStateDic.Remove(AlarmID);

                // Both branches do the same work; the second runs it on the list's thread through
                // Invoke.
                if (AlarmList.Dispatcher.CheckAccess())
                {
                    foreach (AlarmListPanelItem v in AlarmList.Children)
                    {
                        if (v.AlarmID == AlarmID)
                        {
                            // 再生ボタンの有無をチェックして再生画面が開いていたら強制的に閉じる
                            if ((!String.IsNullOrEmpty(v.Dt_Text)) && (v.SrcDevType == 0) && (v.SrcType != (int)IOFunctionType.VideoLoss))
                            {
                                // onDeleteAlarm is raised only for items that got a play button,
                                // under the same conditions as when they were added. The item is
                                // the sender and its LID the camera ID.
                                if (CameraCheck(v.SrcLID))
                                {
                                    if (this.onDeleteAlarm != null)
                                    {
                                        this.onDeleteAlarm(v, new AlarmCamIDArgs() { AlarmCamID = v.SrcLID });
                                    }
                                }
                            }                            

                            v.OnPlayCtlElemEvent -= new EventHandler<PlayCtlElemEventArg>(newctrl_OnPlayClick);
                            v.OnAckClick -= new EventHandler<myEventArgs>(newctrl_OnAckClick);
                            v.OnItemClick -= new EventHandler<myEventArgs>(newctrl_OnItemClick);
                            v.OnResetClick -= new EventHandler<myEventArgs>(newctrl_OnResetClick);
                            // Every way out of this branch leaves the loop right after Remove, so
                            // Children is never enumerated again after it changes.
                            AlarmList.Children.Remove(v);

                            // The buzzer stops when the list becomes empty, or when every
                            // remaining item has isBtnHidden. One item without it keeps the sound
                            // going.
                            if (AlarmList.Children.Count == 0)
                            {
                                opeBuzzerStop();
                                break;
                            }

                            foreach (AlarmListPanelItem item in AlarmList.Children)
                            {
                                // まだ消されていないアラームリストアイテムが有った場合はブザーを止めない
                                if (!item.isBtnHidden)
                                {
                                    return;
                                }
                            }

                            opeBuzzerStop();

                            break;
                        }
                    }
                }
                else
                {
                    Action myAction = () =>
                    {
                        foreach (AlarmListPanelItem v in AlarmList.Children)
                        {
                            if (v.AlarmID == AlarmID)
                            {
                                // 再生ボタンの有無をチェックして再生画面が開いていたら強制的に閉じる
                                if ((!String.IsNullOrEmpty(v.Dt_Text)) && (v.SrcDevType == 0) && (v.SrcType != (int)IOFunctionType.VideoLoss))
                                {
                                    if (CameraCheck(v.SrcLID))
                                    {
                                        if (this.onDeleteAlarm != null)
                                        {
                                            this.onDeleteAlarm(v, new AlarmCamIDArgs() { AlarmCamID = v.SrcLID });
                                        }
                                    }
                                }

                                // The UI-thread copy detaches the same four handlers before
                                // removal, as in the direct branch.
                                v.OnPlayCtlElemEvent -= new EventHandler<PlayCtlElemEventArg>(newctrl_OnPlayClick);
                                v.OnAckClick -= new EventHandler<myEventArgs>(newctrl_OnAckClick);
                                v.OnItemClick -= new EventHandler<myEventArgs>(newctrl_OnItemClick);
                                v.OnResetClick -= new EventHandler<myEventArgs>(newctrl_OnResetClick);
                                AlarmList.Children.Remove(v);
                                if (AlarmList.Children.Count == 0)
                                {
                                    opeBuzzerStop();
                                    return;
                                }

                                foreach (AlarmListPanelItem item in AlarmList.Children)
                                {
                                    // まだ消されていないアラームリストアイテムが有った場合はブザーを止めない
                                    if (!item.isBtnHidden)
                                    {
                                        return;
                                    }
                                }

                                opeBuzzerStop();
                                break;
                            }
                        }
                    };


                    AlarmList.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, myAction);
                }
            }

            // Refreshes the list button colour for the new item count.
            alarmTitleColorChange();
        }

        /// <summary>
        /// すべてのアラームの削除
        /// </summary>
        public void AllDeleteAlarm()
        {
            // Clears the selection, then detaches each item's handlers, empties the list and stops
            // the buzzer on the list's thread. AlarmStateDic is cleared afterwards, so
            // searchAlarmState returns 5 for every ID.
            selectedID = 0;
            Action myAction = () =>
                {
                    foreach (AlarmListPanelItem v in AlarmList.Children)
                    {
                        v.OnPlayCtlElemEvent -= new EventHandler<PlayCtlElemEventArg>(newctrl_OnPlayClick);
                        v.OnAckClick -= new EventHandler<myEventArgs>(newctrl_OnAckClick);
                        v.OnItemClick -= new EventHandler<myEventArgs>(newctrl_OnItemClick);
                        v.OnResetClick -= new EventHandler<myEventArgs>(newctrl_OnResetClick);
                    }
                    AlarmList.Children.Clear();

                    opeBuzzerStop();
                };

            AlarmList.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, myAction);
            
            AlarmStateDic.Clear();

            alarmTitleColorChange();
        }

        private void setupAlarmBuzzer()
        {
            // Called once from the constructor. The timer's Elapsed is wired here and unwired in
            // Dispose.
            blnPlaySound = false;

            BuzzerTimer = new System.Timers.Timer();
            BuzzerTimer.Elapsed += new System.Timers.ElapsedEventHandler(BuzzerTimer_Elapsed);

            System.IO.Stream soundStream = CALRIVEX.control.GUI.RPanel.Properties.Resources.buzzer_alm;

            // For a ClickOnce deployment the deployment's data directory is used. Otherwise
            // UserAppDataPath is cut where the product version text starts, keeping the parent
            // folder with its trailing separator. Both then get "cache\Sound".
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
            {
                m_Buzzer_path = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.DataDirectory;
                m_Buzzer_path += "\\";
            }
            else
            {
                m_Buzzer_path = System.Windows.Forms.Application.UserAppDataPath;
                m_Buzzer_path = m_Buzzer_path.Remove(m_Buzzer_path.IndexOf(System.Windows.Forms.Application.ProductVersion));
            }

            m_Buzzer_path += "cache\\Sound";

            // A buzzer_alm.wav in that folder replaces the embedded sound. If the folder or the
            // file is missing, the resource stream is used.
            if (!System.IO.Directory.Exists(m_Buzzer_path))
            {
                AlmBuzzer = new System.Media.SoundPlayer(soundStream);
                soundStream = null;
            }
            else
            {
                if (System.IO.File.Exists(m_Buzzer_path + "\\buzzer_alm.wav"))
                {
                    AlmBuzzer = new System.Media.SoundPlayer(m_Buzzer_path + "\\buzzer_alm.wav");
                    soundStream = null;
                }
                else
                {
                    AlmBuzzer = new System.Media.SoundPlayer(soundStream);
                    soundStream = null;
                }
            }
        }

        private void BuzzerTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread each time the interval passes. AutoReset keeps its
            // default of true, so it keeps firing, but opeBuzzerStop does nothing once the flag is
            // false.
            opeBuzzerStop();
        }

        /// <summary>
        /// アラーム音を停止する
        /// </summary>
        public void opeBuzzerStop()
        {
            // Reached from the UI thread and from the timer thread. The flag turns repeated calls
            // into no-ops.
            lock (buzzerLock)
            {
                if (AlmBuzzer != null && blnPlaySound)
                {
                    AlmBuzzer.Stop();
                    blnPlaySound = false;
                }
            }
        }

        /// <summary>
        /// 指定アラームを選択状態にする
        /// </summary>
        public void selectAlarm(int AlarmID, out AlarmListPanelItem selectedItem)
        {
            // Marks the first item with the ID using chgItemsStatus(false), the counterpart of the
            // true call used to release, and stores its ID. If the ID isn't listed, selectedItem
            // stays null and selectedID is unchanged. A previous highlight is not released here.
            selectedItem = null;
            foreach (AlarmListPanelItem v in alarmListPanel.AlarmList.Children)
            {
                if (v.AlarmID == AlarmID)
                {
                    v.chgItemsStatus(false);
                    this.selectedID = AlarmID;
                    selectedItem = v;
                    break;
                }
            }

        }

        /// <summary>
        /// アラーム操作ボタンクリックイベントハンドラ
        /// </summary>
        private void Ack_Action_button_Click(object sender, RoutedEventArgs e)
        {
            // button0 to button9 all land here. Nothing is sent without a selection.
            if (this.selectedID == 0)
            {
                return;
            }

            if (this.onAlarmAction != null)
            {
                // The clicked button's Content text is forwarded as the action string, so the text
                // on the button decides the action.
                this.onAlarmAction(sender, new RecvArg(new EventArgs(), ((Button)sender).Content.ToString()));
            }
        }


        #region "IDisposable メンバ"

        /// <summary>
        /// GC Disposeパターン実装部
        /// </summary>
        /// <param name="disposing">管理対象のアンマネージドかの切り分けフラグ</param>
        protected virtual void Dispose(bool disposing)
        {
            //管理リソースの開放            
            if (disposing)
            {
                // イベントハンドラの登録解除
                BuzzerTimer.Elapsed -= new System.Timers.ElapsedEventHandler(BuzzerTimer_Elapsed);

                //アンマネージドリソースのリリースを行う
                BuzzerTimer.Dispose();
                // After disposal, both BuzzerTimer and AlmBuzzer are null.
                BuzzerTimer = null;

                if (AlmBuzzer != null)
                {
                    AlmBuzzer.Dispose();
                    AlmBuzzer = null;
                }

            }
        }

        /// <summary>
        /// Disposeメソッド
        /// </summary>
        /// <remarks>直接呼び出された場合はここを通る</remarks>
        public void Dispose()
        {
            //Disposeメソッド直接呼び出し
            Dispose(true);
            // Dispose() always passes true.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
