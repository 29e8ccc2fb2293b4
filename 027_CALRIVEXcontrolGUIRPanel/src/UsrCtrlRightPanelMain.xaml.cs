/*
 * Stacks six collapsible child panels (alarm list, monitor control, tour sequence, group sequence,
 * group preset and download) and lets at most one of them be expanded at a time. A header click in
 * a child sets m_OpenMode and calls ChangeOpenMode, which works out the target heights and runs a
 * 150 ms height storyboard. When the storyboard completes, the download panel's grid is shown only
 * if the download panel is the open one. Most other child events are raised again, unchanged,
 * through this control's public events, and the public methods pass settings and data down to the
 * child panels. XML_INFO has to be set before setRecorderInfo_AlarmPanel or any ScreenBuild_*
 * call, because each of those copies it into a child right before that child's setXML runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Data;

using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.control.GUI.PBPanel;
using System.Windows.Threading;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.Common;

namespace CALRIVEX.control.GUI.RPanel
{
	/// <summary>
	/// UsrCtrlRightPanelMain.xaml の相互作用ロジック
	/// </summary>
	public partial class UsrCtrlRightPanelMain : UserControl, IDisposable
	{
        /// <summary>
        /// Height that every collapsed panel is animated to.
        /// </summary>
        private const double FOLDED_SIZE_UC = 34;
        /// <summary>
        /// Subtracted from this control's ActualHeight to get the open panel's height. For an
        /// ActualHeight of 700, the open panel gets 530 and the other five get 34 each, and 530 + 5
        /// × 34 = 700.
        /// </summary>
        private const double MINUS_SIZE_UC = 170;

        /// <summary>
        /// Says which panel ChangeOpenMode expands and which grid s_Completed shows. Setting it
        /// through M_OpenMode does not animate anything by itself; call opeChangeOpenMode
        /// afterwards.
        /// </summary>
        private R_openmode m_OpenMode;

		/// <summary> ゲッターセッター : 開いているパーツのモード</summary>
		public R_openmode M_OpenMode { get { return m_OpenMode; } set { m_OpenMode = value; } }
        /// <summary>
        /// Only reaches the child panels when setRecorderInfo_AlarmPanel or a ScreenBuild_* method
        /// copies it across, so a later reassignment is not seen by the children until one of those
        /// runs again.
        /// </summary>
        public CALRIVEX.Lib.XML.XMLServerInfo XML_INFO { get; set; }
        /// <summary>ダウンロード中かどうか trueで発生中</summary>
        public bool IsNowDownloading { get; set; }
        /// <summary>Downloadが操作可能か判別する 0:true 1:false</summary>
        public string DownloadRight { get; set; }
        /// <summary>ダウンロードのフォルダダイアログが表示されているかどうか</summary>
        public bool FolderSelectDlgState { get { return downloadPanel.IsDialogVisible; } }

        /// <summary>
        /// Raised for log messages from both the alarm list (sender null) and the download panel
        /// (sender this), so a handler can tell the two sources apart by the sender.
        /// </summary>
        public event EventHandler<RecvArg> onNotifyLogMessage;

        /// <summary>
        /// AlmBtnClick and AlarmPopupEvent are raised with this control as sender. AlmPlayBtnClick
        /// and AlmAckClick keep the child's sender. AlmLiveClick always carries null arguments.
        /// </summary>
        public event EventHandler<MyClickArgs> AlmBtnClick;
        public event EventHandler<PlayCtlElemEventArg> AlmPlayBtnClick;
        public event EventHandler<RecvArg> AlmAckClick;
        public event EventHandler<MyClickArgs> AlmLiveClick;

        public event EventHandler<AlarmCamIDArgs> onDeleteAlarm;
        public event EventHandler<AlarmPopupEventArgs> AlarmPopupEvent;

        /// <summary>
        /// Tour sequence and group sequence control buttons raise separate events, and each carries
        /// the child's ControlCode unchanged.
        /// </summary>
        public event EventHandler<ControlCode> onTourSeqCtlClick;
        public event EventHandler<ControlCode> onGroupSeqCtlClick;

        /// <summary>
        /// Shared by the tour sequence, group sequence and group preset button events, so the
        /// sender is the only way to tell which panel raised it.
        /// </summary>
        public event EventHandler onSequenceBtnClick;

        public event EventHandler<MyClickArgs> onLockClick;
        public event EventHandler<MyClickArgs> onUnLockClick;

        public event EventHandler<onSubmitArgs> onSubmitClick;
        public event EventHandler<MyClickArgs> onMultiScreenClick;
        public event EventHandler<onSubmit2Args> onSubmit2Click;
        public event EventHandler<ControlCode> onAudioBtnClick;

        /// <summary>
        /// Raised on every download header click, including clicks where DownloadRight blocks the
        /// panel from opening.
        /// </summary>
        public event EventHandler<MyClickArgs> onMenuDownloadClick;
        public event EventHandler onFtpMassegeNotify;
        public event EventHandler<RecvArg> onDownloadError;
        /// <summary>
        /// The sender of this event is the bool download state, not a control.
        /// </summary>
        public event EventHandler onChangeDownloadStatus;

        public UsrCtrlRightPanelMain()
		{
			// Must run before the subscriptions below, because the named child panels are created
			// by it.
			this.InitializeComponent();

            // The alarm panel starts as the selected panel, but no animation runs here. Heights
            // change on the first size change or ChangeOpenMode call.
            m_OpenMode = R_openmode.AlarmMenu;

            // Every child event is wired once here and never unsubscribed; Dispose only releases
            // two of the children.
            alarmListPanel.MyClick += new EventHandler<MyClickArgs>(alarmListPanel_MyClick);
            alarmListPanel.onAlarmPlayClick += new EventHandler<PlayCtlElemEventArg>(alarmListPanel_onAlarmPlayClick);
            alarmListPanel.onAlarmItemClick += new EventHandler<MyClickArgs>(alarmListPanel_onAlarmItemClick);
            alarmListPanel.onAlarmAction += new EventHandler<RecvArg>(alarmListPanel_onAlarmAction);
            alarmListPanel.onNotifyLogMessage += new EventHandler<RecvArg>(alarmListPanel_onNotifyLogMessage);
            alarmListPanel.onDeleteAlarm += new EventHandler<AlarmCamIDArgs>(alarmListPanel_onDeleteAlarm);
            alarmListPanel.onLiveClick += new EventHandler<MyClickArgs>(alarmListPanel_onLiveClick);
            alarmListPanel.AlarmPopupEvent += new EventHandler<AlarmPopupEventArgs>(alarmListPanel_AlarmPopupEvent);

            monitorCtrlPanel.MyClick += new EventHandler<MyClickArgs>(monitorCtrlPanel_MyClick);
            monitorCtrlPanel.onLockBtnClick += new EventHandler<MyClickArgs>(monitorCtrlPanel_onLockClick);
            monitorCtrlPanel.onUnLockBtnClick += new EventHandler<MyClickArgs>(monitorCtrlPanel_onUnLockClick);

            monitorCtrlPanel.onSubmitBtnClick += new EventHandler<onSubmitArgs>(monitorCtrlPanel_onSubmitClick);
            monitorCtrlPanel.onMultiScreenClick += new EventHandler<MyClickArgs>(monitorCtrlPanel_onMultiScreenClick);
            monitorCtrlPanel.onSubmit2BtnClick += new EventHandler<onSubmit2Args>(monitorCtrlPanel_onSubmit2Click);
            monitorCtrlPanel.onAudioBtnClick += new EventHandler<ControlCode>(monitorCtrlPanel_onAudioBtnClick);

            tourSeqPanel.MyClick += new EventHandler<MyClickArgs>(tourSeqPanel_MyClick);
            tourSeqPanel.SeqCtlBtnClick += new EventHandler<ControlCode>(tourSeqPanel_SeqCtlBtnClick);
            tourSeqPanel.TourSeqBtnClick += new EventHandler(tourSeqPanel_TourSeqBtnClick);


            groupSeqPanel.MyClick += new EventHandler<MyClickArgs>(groupSeqPanel_MyClick);
            groupSeqPanel.SeqCtlBtnClick += new EventHandler<ControlCode>(groupSeqPanel_SeqCtlBtnClick);
            groupSeqPanel.GrouoSeqBtnClick += new EventHandler(groupSeqPanel_GrouoSeqBtnClick);


            groupPresetPanel.MyClick += new EventHandler<MyClickArgs>(groupPresetPanel_MyClick);
            groupPresetPanel.GroupPreBtnClick += new EventHandler(groupPresetPanel_GroupPreBtnClick);
            
            // The download panel's status, error and log events feed IsNowDownloading and the
            // public download events.
            downloadPanel.MyClick += new EventHandler<MyClickArgs>(downloadPanel_MyClick);
            downloadPanel.onFtpMassegeNotify += new EventHandler(downloadPanel_onFtpMassegeNotify);
            downloadPanel.onChangeDownloadStatus += new EventHandler(downloadPanel_onChangeDownloadStatus);
            downloadPanel.onDownLoadError += new EventHandler<RecvArg>(downloadPanel_onDownLoadError);
            downloadPanel.onNotifyLogMessage += new EventHandler<RecvArg>(downloadPanel_onNotifyLogMessage);
        }

        /// <summary>アラームパネルにアラームファイル登録後にリレコ情報を与える</summary>
        public void setRecorderInfo_AlarmPanel()
        {
            // The server info is copied first, so setXML runs against the current XML_INFO.
            alarmListPanel.XML_INFO = XML_INFO;
            alarmListPanel.setXML();
        }
        #region AlarmPanel

        /// <summary>AlarmPanel open</summary>
        private void alarmListPanel_MyClick(object sender, MyClickArgs cla)
        {
            // Each header click follows the same pattern: record the mode, then recompute and
            // animate all six heights.
            m_OpenMode = R_openmode.AlarmMenu;
            ChangeOpenMode();
        }

        /// <summary>アラームの再生ボタンクリック</summary>
        private void alarmListPanel_onAlarmPlayClick(object sender, PlayCtlElemEventArg e)
        {
            if (AlmPlayBtnClick != null)
            {
                AlmPlayBtnClick(sender, e);
            }
        }

        /// <summary>アラームパネルのアイテムがクリックされた</summary>
        private void alarmListPanel_onAlarmItemClick(object sender, MyClickArgs cla)
        {
            if (AlmBtnClick != null)
            {
                AlmBtnClick(this, cla);
            }
        }

        /// <summary>アラーム名が押された</summary>
        private void alarmListPanel_onAlarmAction(object sender, RecvArg cla)
        {
            if (AlmAckClick != null)
            {
                AlmAckClick(sender, cla);
            }
        }

        /// <summary> アラームパネルに受信したアラームをセット</summary>
        public void setReceivedAlarm(long RequestID, ClsAlarm myAlarm, AlarmSettingData mySetData)
        {
            // Scans the incoming alarm entries. Any entry whose nAlarmState is 2 selects the alarm
            // panel. Only the mode changes here, so the panels resize on the next ChangeOpenMode,
            // for example through opeChangeOpenMode or a size change. An empty list leaves the
            // mode as it was.
            for(int i = 0; i < myAlarm.AlmDataList.Count; i++)
            {
                if (myAlarm.AlmDataList[i].nAlarmState == 2)
                {
                    if (m_OpenMode != R_openmode.AlarmMenu)
                    {
                        m_OpenMode = R_openmode.AlarmMenu;
                    }
                }

                // Gives up the rest of the thread's time slice on each entry.
                System.Threading.Thread.Sleep(0);
            }

            // The whole alarm is passed on whether or not any entry changed the mode.
            if (alarmListPanel != null)
            {
                alarmListPanel.setReceivedAlarm(RequestID, myAlarm, mySetData);
            }
        }

        /// <summary>アラームレコードをリセットする</summary>
        public void AllAlarmReset()
        {
            alarmListPanel.AllDeleteAlarm();
        }

        /// <summary>表示項目をリストに格納し、返す</summary>
        public List<AlarmSt> searchAlm()
        {
            List<AlarmSt> itemList = new List<AlarmSt>();
            // The returned list is the one built by the alarm panel; the list created on the line
            // above is replaced.
            itemList = alarmListPanel.searchAlarm();
            return itemList;
        }

        /// <summary> 表示選択しているアラームのIDを取得</summary>
        public int selectedAlmID()
        {
            return alarmListPanel.selectedID;
        }

        /// <summary> 表示選択しているアラームの状態を取得 -1 は存在しない</summary>
        public int seachAlmState(int AlarmID)
        {
            return alarmListPanel.searchAlarmState(AlarmID);
        }

        /// <summary> 指定したIDが表示されるように選択状態にする</summary>
        public void selectAlarm(int AlarmID, out AlarmListPanelItem selectedItem)
        {
            alarmListPanel.selectAlarm(AlarmID, out selectedItem);
        }

        /// <summary> アラームブザーを止める</summary>
        public void stopAlarmBuzzer()
        {
            alarmListPanel.opeBuzzerStop();
        }

        /// <summary> アラームの日付時間の形式を指定する</summary>
        public void setDayTimeFormatAlarm(int DayFormat, int TimeFormat)
        {
            alarmListPanel.SetDayFormat(DayFormat, TimeFormat);
        }

        /// <summary>アラームリストパネル内でログメッセージが発生した時に発生するイベント</summary>
        private void alarmListPanel_onNotifyLogMessage(object sender, RecvArg msg)
        {
            if (onNotifyLogMessage != null)
            {
                onNotifyLogMessage(null, msg);// ここから発生したイベントなので送信元はnull?
            }
        }

        /// <summary>
        /// Returns the alarm panel's check result for the given source ID.
        /// </summary>
        public bool opeAlarmCamCheck(int SrcID)
        {
            return alarmListPanel.opeCamCheck(SrcID);
        }

        /// <summary>該当カメラのアラームを削除する</summary>
        private void alarmListPanel_onDeleteAlarm(object sender, AlarmCamIDArgs AlarmCamID)
        {
            if (onDeleteAlarm != null)
            {
                onDeleteAlarm(sender, AlarmCamID);
            }
        }

        /// <summary> アラームリストパネルで選択されているリストを選択解除</summary>
        public void opeAlarmSelectRelease()
        {
            alarmListPanel.opeSelectRelease();
        }

        /// <summary>ライブ起動ボタンを起動</summary>
        private void alarmListPanel_onLiveClick(object sender, MyClickArgs cla)
        {
            if (AlmLiveClick != null)
            {
                // The child's arguments are dropped, so subscribers receive null for the
                // MyClickArgs.
                AlmLiveClick(sender, null);
            }
        }

        /// <summary>
        /// Sender is replaced with this control before the popup request is raised again.
        /// </summary>
        private void alarmListPanel_AlarmPopupEvent(object sender, AlarmPopupEventArgs args)
        {
            if (AlarmPopupEvent != null)
            {
                AlarmPopupEvent(this, args);
            }
        }
        #endregion

        #region MonitorControl

        /// <summary>MonitorControlPanel open</summary>
        private void monitorCtrlPanel_MyClick(object sender, MyClickArgs cla)
        {
            // Selects the monitor control panel and animates it open.
            m_OpenMode = R_openmode.MonCtrlMenu;
            ChangeOpenMode();
        }

        /// <summary>
        /// Lock, unlock, submit, multi-screen and audio events from the monitor panel are raised
        /// again with the child's sender and arguments.
        /// </summary>
        private void monitorCtrlPanel_onLockClick(object sender, MyClickArgs cla)
        {
            if (onLockClick != null)
            {
                onLockClick(sender, cla);
            }
        }

        private void monitorCtrlPanel_onUnLockClick(object sender, MyClickArgs cla)
        {
            if (onUnLockClick != null)
            {
                onUnLockClick(sender, cla);
            }
        }

        private void monitorCtrlPanel_onSubmitClick(object sender, onSubmitArgs osa)
        {
            if (onSubmitClick != null)
            {
                onSubmitClick(sender, osa);
            }
        }

        private void monitorCtrlPanel_onMultiScreenClick(object sender, MyClickArgs cla)
        {
            if (onMultiScreenClick != null)
            {
                onMultiScreenClick(sender, cla);
            }
        }

        private void monitorCtrlPanel_onSubmit2Click(object sender, onSubmit2Args osa)
        {
            if (onSubmit2Click != null)
            {
                onSubmit2Click(sender, osa);
            }
        }

        private void monitorCtrlPanel_onAudioBtnClick(object sender, ControlCode controlCode)
        {
            if (onAudioBtnClick != null)
            {
                onAudioBtnClick(sender, controlCode);
            }
        }

        #endregion

        #region  TourSequencePanel
        /// <summary>TourSequenceControlPanel open</summary>
        private void tourSeqPanel_MyClick(object sender, MyClickArgs cla)
        {
            // Selects the tour sequence panel and animates it open.
            m_OpenMode = R_openmode.TourSeqMenu;
            ChangeOpenMode();
        }

        /// <summary>ツアーシーケンスコントロールボタンが押された</summary>
        private void tourSeqPanel_SeqCtlBtnClick(object sender, ControlCode sCCode)
        {
            if (onTourSeqCtlClick != null)
            {
                onTourSeqCtlClick(sender, sCCode);
            }
        }

        private void tourSeqPanel_TourSeqBtnClick(object sender, EventArgs e)
        {
            if (onSequenceBtnClick != null)
            {
                onSequenceBtnClick(sender, e);
            }
        }

        /// <summary> 画面構築時に呼ぶ</summary>
        public void ScreenBuild_TourSeqPanel(short area_number)
        {
            // This overload passes an area number to setXML; the overload below calls setXML with
            // no area number.
            tourSeqPanel.XML_INFO = XML_INFO;
            tourSeqPanel.setXML(area_number);
        }

        /// <summary> 画面構築時に呼ぶ</summary>
        public void ScreenBuild_TourSeqPanel()
        {
            tourSeqPanel.XML_INFO = XML_INFO;
            tourSeqPanel.setXML();
        }
        #endregion

        #region GroupSequencePanel
        /// <summary>GroupSequenceControlPanel open</summary>
        private void groupSeqPanel_MyClick(object sender, MyClickArgs cla)
        {
            // Selects the group sequence panel and animates it open.
            m_OpenMode = R_openmode.GroupSeqMenu;
            ChangeOpenMode();
        }

        /// <summary>グループシーケンスコントロールボタンが押された</summary>
        private void groupSeqPanel_SeqCtlBtnClick(object sender, ControlCode sCCode)
        {
            if (onGroupSeqCtlClick != null)
            {
                onGroupSeqCtlClick(sender, sCCode);
            }
        }

        private void groupSeqPanel_GrouoSeqBtnClick(object sender, EventArgs e)
        {
            if (onSequenceBtnClick != null)
            {
                onSequenceBtnClick(sender, e);
            }
        }

        /// <summary> 画面構築時に呼ぶ</summary>
        public void ScreenBuild_GroupSeqPanel(short area_number)
        {
            // Same copy-then-setXML order as the tour sequence panel, with an area number.
            groupSeqPanel.XML_INFO = XML_INFO;
            groupSeqPanel.setXML(area_number);
        }
        #endregion

        #region GroupPresett
        /// <summary>GroupPresettControlPanel open</summary>
        private void groupPresetPanel_MyClick(object sender, MyClickArgs cla)
        {
            // Selects the group preset panel and animates it open.
            m_OpenMode = R_openmode.GroupPreMenu;
            ChangeOpenMode();
        }
        private void groupPresetPanel_GroupPreBtnClick(object sender, EventArgs e)
        {
            if (onSequenceBtnClick != null)
            {
                onSequenceBtnClick(sender, e);
            }
        }

        /// <summary> 画面構築時に呼ぶ</summary>
        public void ScreenBuild_GroupPrePanel(short area_number)
        {
            groupPresetPanel.XML_INFO = XML_INFO;
            groupPresetPanel.setXML(area_number);
        }
        #endregion

        #region Download 以下ダウンロードパネルで対応するイベント各種

        /// <summary>
        /// setPSAPI and unloasPSAPI only delegate to the download panel's matching methods.
        /// </summary>
        public void setPSAPI()
        {
            downloadPanel.setPSAPI();
        }

        public void unloasPSAPI()
        {
            downloadPanel.unloadPSAPI();
        }
        /// <summary> カメラリストの表示</summary>
        public void showCameraList(DataTable GlobalCamData)
        {
            downloadPanel.showCameraList(GlobalCamData);
        }

        /// <summary>
        /// Overload that passes a unit ID instead of a camera DataTable.
        /// </summary>
        public void showCameraList(int unit_id)
        {
            downloadPanel.showCameraList(unit_id);
        }
        /// <summary> ダウンロード用の情報格納</summary>
        public void setInfo(CALRIVEX.Lib.XML.XMLServerInfo info)
        {
            // Stored in the download panel's own info field, separate from XML_INFO.
            downloadPanel.info = info;
        }

        /// <summary> 日付リストの作り直し</summary>
        public void QueryReset()
        {
            downloadPanel.QueryReset();
        }

        /// <summary>DownloadPanel open</summary>
        void downloadPanel_MyClick(object sender, MyClickArgs cla)
        {
            // The panel opens only when DownloadRight is exactly "0". Any other value, including
            // null, leaves the layout unchanged.
            if (DownloadRight == "0")
            {
                m_OpenMode = R_openmode.DownloadMenu;
                ChangeOpenMode();
            }

            // Raised after the optional open, whether or not the panel opened.
            if (onMenuDownloadClick != null)
            {
                onMenuDownloadClick(sender, cla);
            }
        }

        

        /// <summary>
        /// The day format is stored and then applied through setDayFormat. The time format and
        /// language setters below only store their values.
        /// </summary>
        public void SetDayFormat(int DayFormat)
        {
            downloadPanel.DayFormat = DayFormat;
            downloadPanel.setDayFormat();
        }

        public void SetTimeFormat(int TimeFormat)
        {
            downloadPanel.TimeFormat = TimeFormat;
        }

        public void SetLanguage(int Language)
        {
            downloadPanel.LangType = Language;
        }

        /// <summary>
        /// Target is passed through unchanged to pick which time the download panel sets.
        /// </summary>
        public void setTime(int Target, DateTime dt)
        {
            downloadPanel.DownLoad_setTime(Target, dt);

        }

        /// <summary>
        /// FTP通信状態メッセージをASMMPに通知開始
        /// </summary>
        void downloadPanel_onFtpMassegeNotify(object sender, EventArgs e)
        {
            if (onFtpMassegeNotify != null)
            {
                onFtpMassegeNotify(sender, e);
            }
        }

        /// <summary>ダウンロードの通知を受信</summary>
        void downloadPanel_onChangeDownloadStatus(object sender, EventArgs e)
        {
            // The sender is unboxed as a bool, so a non-bool sender throws InvalidCastException
            // before the event is raised again. IsNowDownloading is updated before subscribers
            // run.
            IsNowDownloading = (bool)sender;
            if (onChangeDownloadStatus != null)
            {
                onChangeDownloadStatus(sender, e);
            }
        }

        /// <summary>ダウンロードエラーを外部に通知</summary>
        void downloadPanel_onDownLoadError(object sender, RecvArg cla)
        {
            if (onDownloadError != null)
            {
                // Raised with this control as sender, unlike the status event above, which keeps
                // the child's sender.
                onDownloadError(this, cla);
            }
        }

        /// <summary>
        /// Passes the forced-logout flag to the download panel.
        /// </summary>
        public void setForceLogout(bool state)
        {
            downloadPanel.ForceLogoutState = state;
        }

        void downloadPanel_onNotifyLogMessage(object sender, RecvArg msg)
        {
            if (onNotifyLogMessage != null)
            {
                onNotifyLogMessage(this, msg);
            }
        }

        /// <summary>
        /// Asks the download panel to cancel its download for a forced logout.
        /// </summary>
        public void ForceLOutDLCancel()
        {
            downloadPanel.ForceLogoutDownloadCancel();
        }

        /// <summary>
        /// Stores the time value in the download panel's DivTime.
        /// </summary>
        public void SetDivTime(int Time)
        {
            downloadPanel.DivTime = Time;
        }

        /// <summary>
        /// Passes the enable flag to the download panel's chgEnableAll.
        /// </summary>
        public void setChangeDownloadEnable(bool enable)
        {
            downloadPanel.chgEnableAll(enable);
        }

        /// <summary>
        /// The DataTable setters below hand their tables straight to the download panel.
        /// </summary>
        public void SetRecorderHistory(DataTable dt)
        {
            downloadPanel.SetRecorderHistory(dt);
        }

        public void SetASR500CamID(DataTable dt)
        {
            downloadPanel.SetASR500CamID(dt);
        }

        public void SetVISVRCamID(DataTable dt)
        {
            downloadPanel.SetVISVRCamID(dt);
        }
        #endregion


        /// <summary>Partsパネルの高さが変化したとき</summary>
        private void Parts_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recomputing on a size change keeps the open panel's height equal to ActualHeight
            // minus 170.
            ChangeOpenMode();
        }

        /// <summary>
        /// Public entry point for re-running the layout, for example after setReceivedAlarm or
        /// M_OpenMode has changed the mode without animating.
        /// </summary>
        public void opeChangeOpenMode()
        {
            ChangeOpenMode();
        }

        /// <summary>Partsパネル開閉アニメーション</summary>
        private void ChangeOpenMode()
        {
            // All six panels start at the folded height; the switch then expands at most one of
            // them.
            double AlarmHeight      = FOLDED_SIZE_UC;
            double MonCtrlHeight    = FOLDED_SIZE_UC;
            double TourSeqHeight    = FOLDED_SIZE_UC;
            double GroupSeqHeight   = FOLDED_SIZE_UC;
            double GroupPreHeight   = FOLDED_SIZE_UC;
            double DownloadHeight   = FOLDED_SIZE_UC;

            // A mode not listed below leaves all six panels folded.
            switch (m_OpenMode)
            {
                case R_openmode.AlarmMenu:
                    AlarmHeight = this.ActualHeight - MINUS_SIZE_UC;
                    break;
                case R_openmode.MonCtrlMenu:
                    MonCtrlHeight = this.ActualHeight - MINUS_SIZE_UC;
                    break;
                case R_openmode.TourSeqMenu:
                    TourSeqHeight = this.ActualHeight - MINUS_SIZE_UC;
                    break;
                case R_openmode.GroupSeqMenu:
                    GroupSeqHeight = this.ActualHeight - MINUS_SIZE_UC;
                    break;
                case R_openmode.GroupPreMenu:
                    GroupPreHeight = this.ActualHeight - MINUS_SIZE_UC;
                    break;
                case R_openmode.DownloadMenu:
                    DownloadHeight = this.ActualHeight - MINUS_SIZE_UC;
                    break;
            }



            #region 大きすぎるパネルができた瞬間でるバグを暫定処置
            // Only the open panel can be 0 or less, which happens when ActualHeight is 170 or
            // less. For example, an ActualHeight of 0 gives -170, and then no animation runs and
            // the heights stay as they are.
            if (AlarmHeight > 0 && MonCtrlHeight > 0 && TourSeqHeight > 0 && GroupSeqHeight > 0 && GroupPreHeight > 0 && DownloadHeight >0)
            {
                // Storyboards have to be started on the thread that owns this control. Called on
                // that thread, the animation is built directly; otherwise it is marshalled.
                if (this.Dispatcher.CheckAccess())
                {
                    MakeAnimation(AlarmHeight, MonCtrlHeight, TourSeqHeight, GroupSeqHeight, GroupPreHeight, DownloadHeight);
                }
                else
                {
                    Action asy = () =>
                        {
                            MakeAnimation(AlarmHeight, MonCtrlHeight, TourSeqHeight, GroupSeqHeight, GroupPreHeight, DownloadHeight);
                        };
                    // Invoke is synchronous, so a background caller waits until the storyboard has
                    // started.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, asy);
                }
            }
            #endregion
        }

        /// <summary>パネル高さアニメーション</summary>
        private void MakeAnimation(double alarm, double m_ctrl, double t_seq, double g_seq, double g_pre, double download)
        {
            // A new storyboard is built on every call, and it animates all six heights together.
            Storyboard StrBoard = new Storyboard();

            // Folding and unfolding both take 150 ms.
            Duration FoldingTime = new Duration(TimeSpan.FromMilliseconds(150));

            // s_Completed shows or hides the download grid once the heights have settled.
            StrBoard.Completed += new EventHandler(s_Completed);

            #region 空間変形アニメーション

            // One Height property path is shared by all six animations.
            PropertyPath pathWindow = new PropertyPath(FrameworkElement.HeightProperty);
            DoubleAnimation d_anim = new DoubleAnimation(alarm, FoldingTime);
            Storyboard.SetTargetProperty(d_anim, pathWindow);
            // Targets are found by element name in this control's name scope when the storyboard
            // starts, so these strings must match the child panels' names.
            Storyboard.SetTargetName(d_anim, "alarmListPanel");
            StrBoard.Children.Add(d_anim);
            //===============
            DoubleAnimation moni_ctrl_anim = new DoubleAnimation(m_ctrl, FoldingTime);
            Storyboard.SetTargetProperty(moni_ctrl_anim, pathWindow);
            Storyboard.SetTargetName(moni_ctrl_anim, "monitorCtrlPanel");
            StrBoard.Children.Add(moni_ctrl_anim);
            //===============
            DoubleAnimation tour_seq_anim = new DoubleAnimation(t_seq, FoldingTime);
            Storyboard.SetTargetProperty(tour_seq_anim, pathWindow);
            Storyboard.SetTargetName(tour_seq_anim, "tourSeqPanel");
            StrBoard.Children.Add(tour_seq_anim);
            //===============
            DoubleAnimation group_seq_anim = new DoubleAnimation(g_seq, FoldingTime);
            Storyboard.SetTargetProperty(group_seq_anim, pathWindow);
            Storyboard.SetTargetName(group_seq_anim, "groupSeqPanel");
            StrBoard.Children.Add(group_seq_anim);
            //===============
            DoubleAnimation group_pre_anim = new DoubleAnimation(g_pre, FoldingTime);
            Storyboard.SetTargetProperty(group_pre_anim, pathWindow);
            Storyboard.SetTargetName(group_pre_anim, "groupPresetPanel");
            StrBoard.Children.Add(group_pre_anim);
            //===============
            DoubleAnimation download_anim = new DoubleAnimation(download, FoldingTime);
            Storyboard.SetTargetProperty(download_anim, pathWindow);
            Storyboard.SetTargetName(download_anim, "downloadPanel");
            StrBoard.Children.Add(download_anim);
            #endregion
            // Starts the storyboard on this control, so the named targets resolve within it.
            this.BeginStoryboard(StrBoard);
            StrBoard.Children.Clear();
            StrBoard = null;
        }

        /// <summary>アニメーション終了時の処理</summary>
        void s_Completed(object sender, EventArgs e)
        {
            // The mode is read when the animation ends, not when it started. If the mode changed
            // during the 150 ms, the grid follows the latest mode. Hidden keeps the grid's layout
            // space.
            switch (m_OpenMode)
            {
                case R_openmode.DownloadMenu:
                    downloadPanel.grid_view.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    downloadPanel.grid_view.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
            Storyboard story = sender as Storyboard;
            if (story != null)
            {
                story.Completed -= new EventHandler(s_Completed);
                story = null;
            }
        }

        /// <summary>
        /// Only the alarm list and download panels are disposed and their fields nulled, so a
        /// second call does nothing. Afterwards, methods that use those fields without a null check
        /// throw NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (alarmListPanel != null)
            {
                alarmListPanel.Dispose();
                alarmListPanel = null;
            }
            if (downloadPanel != null)
            {
                downloadPanel.Dispose();
                downloadPanel = null;
            }
        }
    }

    /// <summary>ASMMPに通知するシーケンスコントロールコード</summary>
    public class ControlCode : EventArgs
    {
        /// <summary>
        /// 1 PAUSE
        /// 2 再生 再開
        /// 3 プリポジション
        /// 4 次カメラ
        /// 5 前カメラ
        /// 6 STOP
        /// </summary>
        public short code { get; set; }

        /// <summary>
        /// The code value is not set here; whoever raises the event assigns it.
        /// </summary>
        public ControlCode()
        {
        }
    }

    /// <summary>
    /// Carries the camera ID of the alarms that onDeleteAlarm reports.
    /// </summary>
    public class AlarmCamIDArgs : EventArgs
    {
        public int AlarmCamID { get; set; }

        public AlarmCamIDArgs()
        {
        }
    }
}
