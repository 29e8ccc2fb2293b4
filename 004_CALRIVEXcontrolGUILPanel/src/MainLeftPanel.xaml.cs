/*
 * Hosts an area panel, a monitor panel and a camera panel in three stacked grids whose heights are
 * animated to match the current open mode. The constructor subscribes to the child panels' events
 * and re-raises most of them as this control's public events, so a host can subscribe in one
 * place. On demand it creates a SimpleOperationWindow, routes that window's events back out, and
 * keeps a selectedMonitorInfo record that monitor and camera selections update and push into the
 * window. It also holds settings, recorder and camera DataTables and a one-shot camera image
 * helper, all handed down to the children. XML_INFO must be set before the ScreenBuild methods or
 * SetupOneShotImageObj run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Drawing;
using System.Diagnostics;
using System.Data;

using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.control.GUI.WriteLog;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.Common;
namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// MainLeftPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class MainLeftPanel : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// XML情報
        /// </summary>
        public CALRIVEX.Lib.XML.XMLServerInfo XML_INFO { get; set; }
        /// <summary>
        /// エリア切替許可
        /// </summary>
        private string _AreaChgRight = null;
        /// <summary>
        /// The getter returns only the stored field and never reads the area panel back, so the two
        /// match only while the right is changed through this property.
        /// </summary>
        public string AreaChgRight
        {
            get
            {
                return this._AreaChgRight;
            }
            set
            {
                this._AreaChgRight = value;
                // Every assignment is pushed into the area panel at once, so a change takes effect
                // without rebuilding the panel.
                this.m_AreaPanel.AreaChangeRight = value;
            }
        }
        /// <summary>
        /// CWサーバのNo
        /// </summary>
        public int CCNumber { get; set; }

        /// <summary>
        /// Write-only from outside. The dictionary is handed to the SimpleOperationWindow only when
        /// showSimpleOperation creates one, so a value set while the window is open reaches it on
        /// the next creation.
        /// </summary>
        private Dictionary<string, ClsCroppingInfo> _CroppingInfos = null;
        public Dictionary<string, ClsCroppingInfo> CroppingInfos { set { _CroppingInfos = value; } }

        /// <summary>
        /// Starts with a default instance so CroppingCommonSettings is not null before a host
        /// replaces it; its Info is read in setCameraSelected and showSimpleOperation.
        /// </summary>
        private ClsCroppingCommonSettings _CroppingCommonSettings = new ClsCroppingCommonSettings();
        public ClsCroppingCommonSettings CroppingCommonSettings { get { return _CroppingCommonSettings; } set { _CroppingCommonSettings = value; } }

        /// <summary>
        /// This single settings object feeds CustomInfo to the panels, the window and the one-shot
        /// helper, supplies the window's CommonInfo and AreaInfos, and is updated and saved when
        /// the window reports changes.
        /// </summary>
        private ClsMonitorControlSettings _SimpleOperationWindowMonitorControlSettings = new ClsMonitorControlSettings();
        public ClsMonitorControlSettings SimpleOperationWindowMonitorControlSettings { get { return _SimpleOperationWindowMonitorControlSettings; } }

        /// <summary>
        /// Area Open Mode / mon-Cam Open Mode
        /// </summary>
        public openmode m_OpenMode { get; set; }
        /// <summary>
        /// 機能：各パネルのエリア選択のイベントを登録
        /// </summary>
        public MainLeftPanel()
        {
            // Must run first, because it creates the named child panels, grids and buttons that
            // every following line uses.
            InitializeComponent();
            // AreaOpen means the first ChangeOpenMode call gives the area grid all the free
            // height.
            this.m_OpenMode = openmode.AreaOpen;
            // All three grids start at zero height; they only get their real size when
            // ChangeOpenMode animates them, for example from UserControl_SizeChanged.
            this.grd_Area.Height = 0;
            this.grd_cam.Height = 0;
            this.grd_mon.Height = 0;

            //AreaPanel
            this.m_AreaPanel.onClickArea += new System.Windows.RoutedEventHandler(m_AreaPanel_onClickArea);
            // A map change in the area panel is re-raised as this control's MapChange event with
            // the same sender and argument.
            this.m_AreaPanel.AreaMapChange += new EventHandler<CALRIVEX.Lib.Common.RecvArg>(m_AreaPanel_AreaMapChange);

            //AreaPanelで非同期処理発生時の例外
            this.m_AreaPanel.onXmlAnalzeException += new EventHandler<XmlAnalyzeArgs>(m_AreaPanel_onXmlAnalzeException);
            // AreaPanelの視点ログメッセージ
            this.m_AreaPanel.onNotifyLogMessage += new EventHandler<CALRIVEX.Lib.Common.RecvArg>(m_AreaPanel_onNotifyLogMessage);

            //MonitorPanel
            this.m_MonPanel.onClickMonitorItem += new System.Windows.RoutedEventHandler(this.m_MonPanel_onClickMonitorItem);
            // A double-click on a monitor item becomes onMonitorLock, while a single click becomes
            // onMonitorSelect.
            this.m_MonPanel.onDClickMonitorItem += new MouseButtonEventHandler(this.m_MonPanel_onDClickMonitorItem);
            // The monitor panel's release notification is re-raised as onMonitorRelease.
            this.m_MonPanel.onReleaseEvent += new EventHandler(this.m_MonPanel_onReleaseEvent);
            //マルチモニター分割表示
            this.m_MonPanel.onSeparateEvent += new EventHandler(m_MonPanel_onSeparateEvent);

            //MonitorPanelで非同期処理発生時の例外
            this.m_MonPanel.onXmlAnalzeException += new EventHandler<XmlAnalyzeArgs>(m_MonPanel_onXmlAnalzeException);
            // MonitorPanelの視点ログメッセージ
            this.m_MonPanel.onNotifyLogMessage += new EventHandler<CALRIVEX.Lib.Common.RecvArg>(m_MonPanel_onNotifyLogMessage);

            //CameraPanel
            this.m_CamPanel.onClickCameraButton += new System.Windows.RoutedEventHandler(m_CamPanel_onClickCameraButton);
            // A click on a recorder title is re-raised as onDVRMultiScreenSelect; a click on a
            // unit title is re-raised as onUnitTitleClicked.
            this.m_CamPanel.onClickRecTitleButton += new System.Windows.RoutedEventHandler(m_CamPanel_onClickRecTitleButton);
            this.m_CamPanel.onUnitTitleClicked += new System.Windows.RoutedEventHandler(m_CamPanel_onUnitTitleClicked);

            // CameraPanelの視点ログメッセージ
            this.m_CamPanel.onNotifyLogMessage += new EventHandler<CALRIVEX.Lib.Common.RecvArg>(m_CamPanel_onNotifyLogMessage);
            // Camera items ask for a live still image through this event;
            // m_CamPanel_RequireGetImage fetches it with the one-shot helper, so
            // SetupOneShotImageObj must have run first.
            this.m_CamPanel.requireGetImage += new EventHandler(m_CamPanel_RequireGetImage);

            // MonitorPanel
            this.m_MonPanel.GetAreaNumberCall = GetAreaNumber;
        }

        #region "AreaPanel"

        /// <summary>
        /// 機能：AreaPanel.onClickArea 実行
        /// </summary>
        /// <param name="sender">AreaPanelのインスタンス</param>
        /// <param name="e">null</param>
        private void m_AreaPanel_onClickArea(object sender, System.Windows.RoutedEventArgs e)
        {
            // The area panel's sender is passed through unchanged, so subscribers see the object
            // that raised the click.
            if (this.onAreaSelect != null)
            {
                this.onAreaSelect(sender, e);
            }
        }
        /// <summary>
        /// Forwards an area map change to MapChange subscribers; nothing happens when none are
        /// attached.
        /// </summary>
        private void m_AreaPanel_AreaMapChange(object sender, CALRIVEX.Lib.Common.RecvArg cla)
        {
            if (this.MapChange != null)
            {
                this.MapChange(sender, cla);
            }
        }
        /// <summary>
        /// 機能：視点Logメッセージ取得
        /// </summary>
        /// <param name="sender">AreaPanelのインスタンス</param>
        /// <param name="msg">視点ログ描画</param>
        private void m_AreaPanel_onNotifyLogMessage(object sender, CALRIVEX.Lib.Common.RecvArg msg)
        {
            // Viewpoint log messages from all three child panels reach the host through this one
            // onNotifyLogMessage event.
            if (this.onNotifyLogMessage != null)
            {
                this.onNotifyLogMessage(sender, msg);
            }
            msg = null;
        }
        /// <summary>
        /// 機能：AreaPanelで非同期処理発生時の例外処理
        /// </summary>
        /// <param name="sender">AreaPanelのインスタンス</param>
        /// <param name="xaa">例外情報</param>
        private void m_AreaPanel_onXmlAnalzeException(object sender, XmlAnalyzeArgs xaa)
        {
            // XML analysis exceptions from the area and monitor panels share the single
            // onXmlAnalzeException event.
            if (this.onXmlAnalzeException != null)
            {
                this.onXmlAnalzeException(sender, xaa);
            }
            xaa = null;
        }
        /// <summary>
        /// 機能：AreaPanelで選択されたエリアのイベント処理
        /// </summary>
        /// <param name="AreaID">エリアID</param>
        /// <returns>操作可否</returns>
        public long selectAreaItem(long AreaID)
        {
            // Any nonzero result from the area panel is turned into -1, so callers only ever see 0
            // for success or -1 for failure.
            if (this.m_AreaPanel.selectAreaItem(AreaID) != 0)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// 機能：AreaPanel構成処理
        /// </summary>
        public void ScreenBuild_AreaPanel()
        {
            // The area panel builds from XML_INFO, so it must be copied before setXML is called.
            m_AreaPanel.XML_INFO = this.XML_INFO;
            m_AreaPanel.setXML();
        }

        /// <summary>
        /// エリア選択を解除する。
        /// </summary>
        /// <param name="sender">AreaPanelのインスタンス</param>
        public void releaseNotSelectedItem(object sender)
        {
            //選択解除
            m_AreaPanel.releaseNotSelectedItem(sender);
        }

        /// <summary>
        /// Marks the area given by its sender as selected in the area panel, using selectButton as
        /// passed.
        /// </summary>
        public void focusSet(object sender, int selectButton)
        {
            //選択中にする
            m_AreaPanel.focusSet(sender, selectButton);
        }

        //Add the parameters reselecting the area without operating panel.
        public void releaseNotSelectedItem(short AreaId)
        {
            //選択解除
            m_AreaPanel.releaseNotSelectedItem(AreaId);
        }

        //Add the parameters reselecting the area without operating panel.
        public void focusSet(short AreaId, int selectButton)
        {
            //選択中にする
            m_AreaPanel.focusSet(AreaId, selectButton);
        }

        //Add Function for Current Area panel Border Reset without operation
        public void AreaReBuildItem(int unitID)
        {
            // Passes the unit ID to the area panel, which resets the current area item's border
            // there.
            m_AreaPanel.AreaReBuildItem(unitID);
        }
        #endregion

        #region "MonitorPanel"
        /// <summary>
        /// 機能：MonitorPanel.onClickMonitorItem 実行
        /// </summary>
        /// <param name="sender">MonitorPanelのインスタンス</param>
        /// <param name="e">null</param>
        private void m_MonPanel_onClickMonitorItem(object sender, System.Windows.RoutedEventArgs e)
        {
            // Re-raises a monitor item click as onMonitorSelect with the original sender.
            if (onMonitorSelect != null)
            {
                onMonitorSelect(sender, e);
            }
        }

        /// <summary>
        /// 機能：MonitorPanel.onDClickMonitorItem 実行
        /// </summary>
        /// <param name="sender">MonitorPanelのインスタンス</param>
        /// <param name="e">null</param>
        private void m_MonPanel_onDClickMonitorItem(object sender, MouseButtonEventArgs e)
        {
            // Re-raises a monitor item double-click as onMonitorLock with the original sender and
            // mouse arguments.
            if (onMonitorLock != null)
            {
                onMonitorLock(sender, e);
            }
        }

        //マルチモニター分割表示
        private void m_MonPanel_onSeparateEvent(object sender, EventArgs e)
        {
            // Shared by the monitor panel's separate event and the SimpleOperationWindow's
            // OnSeparateChange, so both raise onSeparateChange.
            if (this.onSeparateChange != null)
            {
                this.onSeparateChange(sender, e);
            }
        }

        /// <summary>
        /// 機能：MonitorPanel.onReleaseEvent 実行
        /// </summary>
        /// <param name="sender">MonitorPanelのインスタンス</param>
        /// <param name="e">null</param>
        private void m_MonPanel_onReleaseEvent(object sender, EventArgs e)
        {
            // Re-raises the monitor panel's release event as onMonitorRelease.
            if (this.onMonitorRelease != null)
            {
                this.onMonitorRelease(sender, e);
            }
        }
        /// <summary>
        /// 機能：MonitorPanelで非同期処理発生時の例外処理
        /// </summary>
        /// <param name="sender">MonitorPanelのインスタンス</param>
        /// <param name="xaa">XML例外情報</param>
        private void m_MonPanel_onXmlAnalzeException(object sender, XmlAnalyzeArgs xaa)
        {
            // Forwards a monitor panel XML analysis exception to onXmlAnalzeException.
            if (this.onXmlAnalzeException != null)
            {
                this.onXmlAnalzeException(sender, xaa);
            }
        }
        /// <summary>
        /// 機能：MonitorPanelの視点ログメッセージ取得
        /// </summary>
        /// <param name="sender">MonitorPanelのインスタンス</param>
        /// <param name="msg">メッセージ</param>
        private void m_MonPanel_onNotifyLogMessage(object sender, CALRIVEX.Lib.Common.RecvArg msg)
        {
            // Forwards a monitor panel viewpoint log message to onNotifyLogMessage.
            if (this.onNotifyLogMessage != null)
            {
                this.onNotifyLogMessage(sender, msg);
            }
            msg = null;
        }

        /// <summary>
        /// Updates the shared selectedMonitorInfo for a monitor selection, then highlights its
        /// border. The monitor panel looks up the group by area and logical ID; when the selection
        /// has changed and the option window is visible, the cropping tab is hidden for monitors
        /// outside a home monitor group, or the host is asked to check cropping, and the new info
        /// is pushed to the window.
        /// </summary>
        public void setMonItemBorderVisibility(string l_LogicalID, bool bSetupFlg, string area)
        {
            List<MonitorItem> l_hmgitems = null;
            string l_devid;
            string string_devtitle;
            string string_devtype;
            int iHomeMonitorGroupIdx = 0;
            // The lookup fills the group items, device ID, title, type and home monitor group
            // index; only the title and the index are used here.
            bool bResult = m_MonPanel.GetGroupInfo(area, l_LogicalID, out l_hmgitems, out l_devid, out string_devtitle, out string_devtype, out iHomeMonitorGroupIdx);
            if (bResult)
            {
                // The title is updated only when the lookup succeeds; on failure the previous
                // title stays.
                this.selectedMonitorInfo.Title = string_devtitle;
            }

            // Comparing logical ID and area skips the cropping check and the window update when
            // the same monitor is selected again.
            if (this.selectedMonitorInfo.LogicalID != l_LogicalID || this.selectedMonitorInfo.AreaID != area)
            {
                this.selectedMonitorInfo.LogicalID = l_LogicalID;
                this.selectedMonitorInfo.AreaID = area;

                if (simpleOperation != null && simpleOperation.IsVisible == true)
                {
                    // A negative index means the monitor is not in a home monitor group, so
                    // cropping is not offered and the reason is logged.
                    if (iHomeMonitorGroupIdx < 0)
                    {
                        this.simpleOperation.SetTabItemVisibility
                            (SimpleOperationWindow.TabItemFlag.Cropping, Visibility.Collapsed);
                        ClsOutputCtrLog l_logWriter = new ClsOutputCtrLog();
                        l_logWriter.OutputLog("[CALL] Cropping is not support. Target is not HomeMonitorGroup", LogLevel.INFO);
                    }
                    else
                    {
                        // For a home monitor group member, the host decides through
                        // onCheckDisplayableCroppingSetting whether the cropping tab is shown.
                        this.CheckDisplayableCroppingSetting();                    
                    }
                    // Pushed after the cropping tab's visibility is settled, so the window
                    // receives the updated logical ID and area.
                    this.simpleOperation.SelectedMonitorInfo = this.selectedMonitorInfo;
                }
            }
            // Runs on every call, even when the selection did not change, so the border always
            // reflects bSetupFlg.
            m_MonPanel.setMonItemBorderVisibility(l_LogicalID, bSetupFlg);
        }

        public bool isHomeMonitor(string l_LogicalID, ref string msg)
        {
            // The monitor panel fills msg by reference; this method only passes the call through.
            return m_MonPanel.isHomeMonitor(l_LogicalID, ref msg);
        }

        /// <summary>
        /// 機能：MonitorPanel構成処理
        /// </summary>
        /// <param name="area_number"></param>
        /// <param name="iMonitorTreeType"></param>
        public void ScreenBuild_MonitorTreePanel(Int16 area_number, int iMonitorTreeType)
        {
            // The monitor panel builds from these three values, so they must be set before setXML.
            this.m_MonPanel.XML_INFO = this.XML_INFO;
            this.m_MonPanel.MonitorControlCustomizeSetting = this.SimpleOperationWindowMonitorControlSettings.CustomInfo;
            this.m_MonPanel.CCNumber = this.CCNumber;
            m_MonPanel.setXML(area_number, iMonitorTreeType);

            // SimpleOperationWindowに送る
            if (this.simpleOperation != null && this.simpleOperation.IsVisible == true)
            {
                // When the window is open it gets the saved settings for this area, or null if
                // none have been stored for that area number.
                if (this.SimpleOperationWindowMonitorControlSettings.AreaInfos.ContainsKey(area_number) == true)
                {
                    this.simpleOperation.SetMointorControlAreaSetting(area_number, this.SimpleOperationWindowMonitorControlSettings.AreaInfos[area_number]);
                }
                else
                {
                    this.simpleOperation.SetMointorControlAreaSetting(area_number, null);
                }
            }
        }

        public Int16 HomeMonitorId(int chNo, int monWinNum)
        {
           // Looks up a home monitor ID by channel and monitor window number in the monitor panel.
           return this.m_MonPanel.SearchHomeMonitorId(chNo, monWinNum);
        }

        public int HomeMonitorChannel(string strLogicalID)
        {
            // Home-monitor channel lookup by logical ID, done by the monitor panel.
            return this.m_MonPanel.SearchHomeMonitorChannel(strLogicalID);
        }
        public int GetMonitorChannel(string strLogicalID)
        {
            // Unlike HomeMonitorChannel, this searches all monitors rather than only home
            // monitors.
            return this.m_MonPanel.SearchAllMonitorChannel(strLogicalID);
        }
        #endregion

        #region "CameraPanel"

        /// <summary>
        /// 機能：CameraPanel.onClickCameraButton 実行
        /// </summary>
        /// <param name="sender">CameraPanelのインスタンス</param>
        /// <param name="e">null</param>
        private void m_CamPanel_onClickCameraButton(object sender, System.Windows.RoutedEventArgs e)
        {
            // Re-raises a camera button click as onCameraSelect with the original sender.
            if (onCameraSelect != null)
            {
                onCameraSelect(sender, e);
            }
        }
        private void m_CamPanel_onClickRecTitleButton(object sender, System.Windows.RoutedEventArgs e)
        {
            // A recorder title click in the camera panel becomes onDVRMultiScreenSelect.
            if (onDVRMultiScreenSelect != null)
            {
                onDVRMultiScreenSelect(sender, e);
            }
        }

        private void m_CamPanel_onUnitTitleClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Re-raises a unit title click as onUnitTitleClicked.
            if (onUnitTitleClicked != null)
            {
                onUnitTitleClicked(sender, e);
            }
        }   

        /// <summary>
        /// 機能：CameraPanelの視点ログメッセージ取得
        /// </summary>
        /// <param name="sender">CameraPanelのインスタンス</param>
        /// <param name="msg">メッセージ</param>
        private void m_CamPanel_onNotifyLogMessage(object sender, CALRIVEX.Lib.Common.RecvArg msg)
        {
            // Forwards a camera panel viewpoint log message to onNotifyLogMessage.
            if (this.onNotifyLogMessage != null)
            {
                this.onNotifyLogMessage(sender, msg);
            }
            msg = null;
        }

        /// <summary>
        /// Fetches a one-shot live image for the camera item that raised the event and delivers it
        /// to that item's SetDraggingImage. Senders that are not CameraItem are ignored.
        /// </summary>
        private void m_CamPanel_RequireGetImage(object sender, EventArgs e)
        {
            CALRIVEX.control.GUI.LPanel.CameraItem l_cameraitem = sender as CALRIVEX.control.GUI.LPanel.CameraItem;
            if (l_cameraitem != null)
            {
                // The item's setter is added to the shared multicast delegate, which
                // _OneShotImageObj_OnGotImage invokes once and then clears.
                this.dlgtSetOneShotImage += l_cameraitem.SetDraggingImage;

                int lUnitID = 1;
                // UnitID is a string; if it does not parse, unit 1 is used, so "abc" asks for unit
                // 1.
                if (! int.TryParse(l_cameraitem.UnitID, out lUnitID))
                {
                    lUnitID = 1;
                }
                int lCamNo = l_cameraitem.CameraLID;

                // _OneShotImageObj is only created by SetupOneShotImageObj, so that must have been
                // called before any camera item asks for an image.
                this._OneShotImageObj.GetLiveImage(lUnitID, lCamNo);
            }
        }

        /// <summary>
        /// Lets the camera panel show or clear the camera's highlight and report whether an item is
        /// now visible; only then is the selected camera recorded in selectedMonitorInfo. Nothing
        /// is pushed to the option window here; setCameraSelected does that.
        /// </summary>
        public void setCamItemVisibility(int camera_id, int recorder_id, Int16 unit_id, bool bSetupFlg)
        {
            bool bVisibility;
            CameraItem visibleItem;
            m_CamPanel.setCamItemVisibility(camera_id, recorder_id, unit_id, bSetupFlg, out bVisibility, out visibleItem);

            if (bVisibility == true && visibleItem != null)
            {
                int lcameraLID;
                // With global numbering the camera ID is used as is; otherwise it is combined with
                // the unit ID.
                if (XML_INFO.isGlobal == true)
                {
                    lcameraLID = camera_id;
                }
                else
                {
                    // The unit occupies the digits above 100000, e.g. unit 2 and camera 15 give
                    // 200015.
                    lcameraLID = (unit_id * 100000) + camera_id;
                }

                // The model is only refreshed when the camera ID changes; it is trimmed so the
                // cropping support check compares clean text.
                if (this.selectedMonitorInfo.CameraID != lcameraLID.ToString())
                {
                    this.selectedMonitorInfo.CameraID = lcameraLID.ToString();
                    this.selectedMonitorInfo.CameraModel = visibleItem.Model.Trim();
                }
            }
        }

        /// <summary>
        /// Acts only while the option window is visible. If the selected camera model supports
        /// cropping (honouring the IsCheckSupportModel flag), the host is asked to check cropping;
        /// otherwise the cropping tab is hidden and the model is logged. The current selection is
        /// then pushed to the window.
        /// </summary>
        public void setCameraSelected()
        {
            if (this.simpleOperation != null && this.simpleOperation.IsVisible == true)
            {
                if (ClsCroppingFunc.IsSupportCroppingCamModel(this.selectedMonitorInfo.CameraModel, this.CroppingCommonSettings.Info.IsCheckSupportModel) == true)
                {
                    this.CheckDisplayableCroppingSetting();
                }
                else
                {
                    this.simpleOperation.SetTabItemVisibility
                        (SimpleOperationWindow.TabItemFlag.Cropping, Visibility.Collapsed);
                    ClsOutputCtrLog l_logWriter = new ClsOutputCtrLog();
                    l_logWriter.OutputLog("[CALL] Cropping is not support. Model[" + this.selectedMonitorInfo.CameraModel + "]", LogLevel.INFO);
                }
                // Pushed in both branches, so the window always gets the latest selection after a
                // camera choice.
                this.simpleOperation.SelectedMonitorInfo = this.selectedMonitorInfo;
            }
        }

        /// <summary>
        /// 機能：CameraPanel構成処理
        /// </summary>
        public void ScreenBuild_CameraTreePanel(int iCameraTreeType)
        {
            // The camera panel builds from XML_INFO and the customize settings, so they are set
            // before either build call.
            this.m_CamPanel.XML_INFO = this.XML_INFO;
            this.m_CamPanel.MonitorControlCustomizeSetting = this.SimpleOperationWindowMonitorControlSettings.CustomInfo;
            // GlobalCamNumbering equal to "1" selects setXML; any other value selects
            // setXMLGlobal.
            if (this.XML_INFO.GlobalCamNumbering.Equals("1"))
            {
                m_CamPanel.setXML(iCameraTreeType);
            }
            else
            {
                m_CamPanel.setXMLGlobal(iCameraTreeType);
            }
        }

        //再構成
        public void ScreenRebuild_CameraTreePanel(int iCameraTreeType)
        {
            // Uses the same GlobalCamNumbering test as ScreenBuild_CameraTreePanel to choose the
            // rebuild method.
            if (this.XML_INFO.GlobalCamNumbering.Equals("1"))
            {
                m_CamPanel.Rebulid(iCameraTreeType);
            }
            else
            {
                m_CamPanel.RebulidGlobal(iCameraTreeType);
            }
        }
        /// <summary>
        /// 機能：グローバルカメラリスト取得
        /// </summary>
        public DataTable getCameraDataTable
        {
            get
            {
                // Returns the camera panel's global camera table; the option window and the
                // one-shot helper take it from here, so read it after the camera tree is built.
                return this.m_CamPanel.GlobalCamTable;
            }
        }
        /// <summary>
        /// 機能：レコーダリスト取得
        /// </summary>
        public DataTable getRecorderDataTable
        {
            get
            {
                // Returns the camera panel's recorder table.
                return this.m_CamPanel.RecTable;
            }
        }

        public short getNowSelectUnitID
        {
            get
            {
                // Returns the unit ID currently selected in the camera panel.
                return this.m_CamPanel.NowSelUnitID;
            }
        }

        //CameraPanelのHLSチェックを呼ぶ
        public void UpdateHlsStatus(Int16 lUnitId)
        {
            // Passes the unit ID to the camera panel's HLS status check.
            this.m_CamPanel.UpdateHlsStatus(lUnitId);
        }
        #endregion

        #region "SimpleOperationWindow"
        /// <summary>
        /// Collapsed buttons mean DispSimpleOperationWindowButton(false) turned the feature off, so
        /// they are left alone; otherwise the open button is shown and the close button hidden
        /// while keeping its layout space.
        /// </summary>
        private void MonSel_OnPanelClosed(object sender, EventArgs e)
        {
            if (this.btn_close.Visibility != Visibility.Collapsed && this.btn_open.Visibility != Visibility.Collapsed)
            {
                this.btn_close.Visibility = Visibility.Hidden;
                this.btn_open.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The counterpart to MonSel_OnPanelClosed: it shows the close button while the window is
        /// open, again leaving collapsed buttons untouched.
        /// </summary>
        private void MonSel_OnPanelOpened(object sender, EventArgs e)
        {
            if (this.btn_close.Visibility != Visibility.Collapsed && this.btn_open.Visibility != Visibility.Collapsed)
            {
                this.btn_close.Visibility = Visibility.Visible;
                this.btn_open.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Closing goes through hideSimpleOperation, so the Closed handler does the cleanup.
        /// </summary>
        private void btn_close_Click(object sender, RoutedEventArgs e)
        {
            this.hideSimpleOperation();
        }

        /// <summary>
        /// The cropping check is raised before the window is created and shown.
        /// </summary>
        private void btn_open_Click(object sender, RoutedEventArgs e)
        {
            // トリミングの表示有無確認
            CheckDisplayableCroppingSetting();
            // オプションウインドウ表示
            this.showSimpleOperation();
        }

        /// <summary>
        /// Re-raised with this control as sender, unlike the panel events, which keep the original
        /// sender.
        /// </summary>
        private void SimpleOperation_OnRequireImage(object sender, RequireImageEventArgs e)
        {
            if (this.onRequireImage != null)
            {
                this.onRequireImage(this, e);
            }
        }

        /// <summary>
        /// Also re-raised with this control as sender.
        /// </summary>
        private void SimpleOperation_OnNotifyCroppingSetting(object sender, CroppingSettingEventArgs e)
        {
            if (this.onNotifyCroppingSetting != null)
            {
                this.onNotifyCroppingSetting(this, e);
            }
        }

        /// <summary>
        /// Forwards a separate-change request from the option window to onSeparateChange.
        /// </summary>
        private void SimpleOperation_OnSeparateChange(object sender, EventArgs e)
        {
            if (this.onSeparateChange != null)
            {
                this.onSeparateChange(sender, e);
            }
        }

        /// <summary>
        /// The integer chosen in the option window is passed unchanged to
        /// onMonitorSelectFromSimpleOperationWindow.
        /// </summary>
        private void SimpleOperation_OnMonitorSelect(object sender, int arg)
        {
            if (this.onMonitorSelectFromSimpleOperationWindow != null)
            {
                this.onMonitorSelectFromSimpleOperationWindow(sender, arg);
            }
        }

        /// <summary>
        /// The integer chosen in the option window is passed unchanged to
        /// onCameraSelectFromSimpleOperationWindow.
        /// </summary>
        private void SimpleOperation_OnCameraSelect(object sender, int arg)
        {
            if (this.onCameraSelectFromSimpleOperationWindow != null)
            {
                this.onCameraSelectFromSimpleOperationWindow(sender, arg);
            }
        }

        /// <summary>
        /// Raised by the open window, so simpleOperation is set here. Common settings are replaced,
        /// per-area settings are merged by key (an entry is overwritten or added, and areas the
        /// window does not report keep their old values), and everything is saved.
        /// </summary>
        private void SimpleOperation_OnNotifyMonitorControlSetting(object sender, EventArgs e)
        {
            ClsMointorControlCommonSetting l_commoninfo = this.simpleOperation.GetMointorControlCommonSetting();
            Dictionary<int, ClsMointorControlAreaSetting> l_areainfo = this.simpleOperation.GetMointorControlAreaSetting();
            this.SimpleOperationWindowMonitorControlSettings.CommonInfo = l_commoninfo;
            foreach (int l_areakey in l_areainfo.Keys)
            {
                this.SimpleOperationWindowMonitorControlSettings.AreaInfos[l_areakey] = l_areainfo[l_areakey];
            }
            this.SimpleOperationWindowMonitorControlSettings.Save();
        }

        private void SimpleOperation_OnRequireCheckDisplayableCroppingSetting(object sender, EventArgs e)
        {
            this.CheckDisplayableCroppingSetting();
        }

        public void DispSimpleOperationWindowButton(bool bShow)
        {
            // WPF elements may only be touched on their dispatcher thread, so calls from other
            // threads are marshalled.
            if (this.Dispatcher.CheckAccess() == true)
            {
                this.DispSimpleOperationWindowButtonSub(bShow);
            }
            else
            {
                Action l_doMethod = new Action
                (
                    delegate
                    {
                        this.DispSimpleOperationWindowButtonSub(bShow);
                    }
                );
                // Invoke is synchronous, so the calling thread waits until the buttons are updated
                // at Render priority.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, l_doMethod);
                l_doMethod = null;
            }
        }

        private void DispSimpleOperationWindowButtonSub(bool bShow)
        {
            // true shows the open button with the close button hidden but keeping its space; false
            // collapses both, which also stops the open and closed handlers from toggling them.
            if (bShow == true)
            {
                this.btn_close.Visibility = Visibility.Hidden;
                this.btn_open.Visibility = Visibility.Visible;
            }
            else
            {
                this.btn_close.Visibility = Visibility.Collapsed;
                this.btn_open.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Keeps at most one option window. A visible window is reused; otherwise a new one is
        /// built from the saved settings, its saved bounds are reset if they lie on no screen, it
        /// is wired to this control's handlers and fed the current selection and tables, and then
        /// shown.
        /// </summary>
        public void showSimpleOperation()
        {
            if (this.simpleOperation != null && this.simpleOperation.IsVisible == true)
            {
                return;
            }

            // A window that exists but is not visible is dropped and replaced with a new one.
            if (this.simpleOperation != null)
            {
                this.simpleOperation = null;
            }

            // The area number comes from the host delegate, or 0 when none is set.
            int areanumber = this.GetAreaNumber();

            this.simpleOperation = new SimpleOperationWindow();
            // Saved position and size, truncated to integers, form the rectangle that is tested
            // against the screens.
            System.Drawing.Rectangle l_windowbound = new System.Drawing.Rectangle(
                (int)this.SimpleOperationWindowMonitorControlSettings.CommonInfo.WindowPos.X,
                (int)this.SimpleOperationWindowMonitorControlSettings.CommonInfo.WindowPos.Y,
                (int)this.SimpleOperationWindowMonitorControlSettings.CommonInfo.WindowSize.Width,
                (int)this.SimpleOperationWindowMonitorControlSettings.CommonInfo.WindowSize.Height);

            // ウインドウが表示画面内に存在するか
            bool bsc_intersects = false;
            // One overlapping screen is enough; e.g. a saved X of 5000 on a single 1920-wide
            // screen with a 300-wide window intersects nothing.
            foreach (System.Windows.Forms.Screen l_sc in System.Windows.Forms.Screen.AllScreens)
            {
                if (l_sc.Bounds.IntersectsWith(l_windowbound) == true)
                {
                    bsc_intersects = true;
                    break;
                }
            }
            // The default position and size are restored before SetMointorControlCommonSetting, so
            // the window receives the reset values, with position marked invalid and size marked
            // valid.
            if (bsc_intersects == false)
            {
                // 表示位置に表示出来なければ初期化
                ClsMointorControlCommonSetting l_defaultcommonsetting = new ClsMointorControlCommonSetting();
                this.SimpleOperationWindowMonitorControlSettings.CommonInfo.WindowPos = l_defaultcommonsetting.WindowPos;
                this.SimpleOperationWindowMonitorControlSettings.CommonInfo.IsValidPos = false;
                this.SimpleOperationWindowMonitorControlSettings.CommonInfo.WindowSize = l_defaultcommonsetting.WindowSize;
                this.SimpleOperationWindowMonitorControlSettings.CommonInfo.IsValidSize = true;
            }

            this.simpleOperation.CroppingInfos = this._CroppingInfos;

            this.simpleOperation.CroppingCommonInfo = this.CroppingCommonSettings.Info;

            this.simpleOperation.SelectedMonitorInfo = this.selectedMonitorInfo;

            // The owning host window is the window that contains this control.
            this.simpleOperation.Owner = Window.GetWindow(this);
            // The open button's top-left corner in screen coordinates places the window level with
            // the button, 5 units to the right of its width.
            System.Windows.Point btnposition = this.btn_open.PointToScreen(new System.Windows.Point(0, 0));
            this.simpleOperation.Top = btnposition.Y;
            this.simpleOperation.Left = btnposition.X + this.btn_open.Width + 5;
            this.simpleOperation.ServerInfo = this.XML_INFO;
            this.simpleOperation.GlobalCamTable = this.getCameraDataTable;
            this.simpleOperation.Closed += new EventHandler(simpleOperation_Closed);
            this.simpleOperation.OnRequireImage += new EventHandler<RequireImageEventArgs>(this.SimpleOperation_OnRequireImage);
            this.simpleOperation.OnNotifyCroppingSetting += new EventHandler<CroppingSettingEventArgs>(this.SimpleOperation_OnNotifyCroppingSetting);
            // Wired straight to m_MonPanel_onSeparateEvent, so a separate request from the window
            // raises onSeparateChange just as the monitor panel does.
            this.simpleOperation.OnSeparateChange += new EventHandler(this.m_MonPanel_onSeparateEvent);
            this.simpleOperation.OnMonitorSelect += new SimpleOperationMointorSelectEventHandler(this.SimpleOperation_OnMonitorSelect);
            this.simpleOperation.OnCameraSelect += new SimpleOperationCameraSelectEventHandler(this.SimpleOperation_OnCameraSelect);
            this.simpleOperation.OnNotifyMonitorControlSetting += new EventHandler(this.SimpleOperation_OnNotifyMonitorControlSetting);
            this.simpleOperation.OnRequireCheckDisplayableCroppingSetting += new EventHandler(SimpleOperation_OnRequireCheckDisplayableCroppingSetting);
            // Lets the window query monitor group information from the monitor panel through this
            // control.
            this.simpleOperation.GetGroupInfoCall = new SimpleOperationWindow.GetGroupInfoDelegate(this.GetGroupInfo);
            this.simpleOperation.SetMointorControlCommonSetting(this.SimpleOperationWindowMonitorControlSettings.CommonInfo);
            this.simpleOperation.MonitorControlCustomizeSetting = this.SimpleOperationWindowMonitorControlSettings.CustomInfo;
            // Same area lookup as ScreenBuild_MonitorTreePanel: saved settings for the area, or
            // null when none exist.
            if (this.SimpleOperationWindowMonitorControlSettings.AreaInfos.ContainsKey(areanumber) == true)
            {
                this.simpleOperation.SetMointorControlAreaSetting(areanumber, this.SimpleOperationWindowMonitorControlSettings.AreaInfos[areanumber]);
            }
            else
            {
                this.simpleOperation.SetMointorControlAreaSetting(areanumber, null);
            }
            // The window gets the copies stored by SetRecorderHistory, SetASR500CamID and
            // SetVISVRCamID, which stay null until those are called.
            this.simpleOperation.SetRecorderHistory(this.backupHistory);
            this.simpleOperation.SetASR500CamID(this.ASR500CamID);
            this.simpleOperation.SetVISVRCamID(this.VISVRCamID);
            this.simpleOperation.Show();
            // Swaps the open and close buttons once the window is shown.
            this.MonSel_OnPanelOpened(this, new EventArgs());
        }

        public void hideSimpleOperation()
        {
            if (this.simpleOperation != null)
            {
                // Close raises Closed, so simpleOperation_Closed unhooks the handlers and clears
                // the field.
                this.simpleOperation.Close();
            }
        }

        /// <summary>
        /// Detaches each handler added in showSimpleOperation and drops the reference, so the next
        /// showSimpleOperation builds a fresh window. Removing with a new delegate works because
        /// delegates compare equal by target and method.
        /// </summary>
        private void simpleOperation_Closed(object sender, EventArgs e)
        {
            if (this.simpleOperation != null)
            {
                this.simpleOperation.Closed -= new EventHandler(simpleOperation_Closed);
                this.simpleOperation.OnRequireImage -= new EventHandler<RequireImageEventArgs>(this.SimpleOperation_OnRequireImage);
                this.simpleOperation.OnNotifyCroppingSetting -= new EventHandler<CroppingSettingEventArgs>(this.SimpleOperation_OnNotifyCroppingSetting);
                this.simpleOperation.OnSeparateChange -= new EventHandler(this.m_MonPanel_onSeparateEvent);
                this.simpleOperation.OnMonitorSelect -= new SimpleOperationMointorSelectEventHandler(this.SimpleOperation_OnMonitorSelect);
                this.simpleOperation.OnCameraSelect -= new SimpleOperationCameraSelectEventHandler(this.SimpleOperation_OnCameraSelect);
                this.simpleOperation.OnNotifyMonitorControlSetting -= new EventHandler(this.SimpleOperation_OnNotifyMonitorControlSetting);
                this.simpleOperation.OnRequireCheckDisplayableCroppingSetting -= new EventHandler(this.SimpleOperation_OnRequireCheckDisplayableCroppingSetting);
                this.simpleOperation.GetGroupInfoCall = null;
                this.simpleOperation = null;
            }
            // Runs even when the field was already null, so the buttons always return to the
            // closed state.
            this.MonSel_OnPanelClosed(this, new EventArgs());
            try
            {
                // Focus goes back to the host window; any failure, such as a control that is no
                // longer in a window, is only traced.
                Window.GetWindow(this).Focus();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        public void SetImage(ClsMonitorImageSnapShot snap)
        {
            // Snapshots are only forwarded while the window is visible; otherwise they are
            // dropped.
            if (this.simpleOperation != null && this.simpleOperation.IsVisible == true)
            {
                this.simpleOperation.SetImage(snap);
                return;
            }
        }

        public void showSimpleOperationCroppingTab()
        {
            // Unlike SetImage, this needs only a window reference, not a visible window.
            if (this.simpleOperation != null)
            {
                this.simpleOperation.SetTabItemVisibility
                    (SimpleOperationWindow.TabItemFlag.Cropping, Visibility.Visible);
            }
        }

        public void hideSimpleOperationCroppingTab()
        {
            // Also a no-op when no window exists.
            if (this.simpleOperation != null)
            {
                this.simpleOperation.SetTabItemVisibility
                    (SimpleOperationWindow.TabItemFlag.Cropping, Visibility.Collapsed);
            }
        }

        /// <summary>
        /// The host subscribes to this to decide whether the cropping tab should be shown for the
        /// selected monitor.
        /// </summary>
        public event EventHandler<MonitorIDEventArgs> onCheckDisplayableCroppingSetting;
        public void CheckDisplayableCroppingSetting()
        {
            // With no subscriber nothing happens, and the cropping tab keeps its current
            // visibility.
            if (this.onCheckDisplayableCroppingSetting != null)
            {
                MonitorIDEventArgs args = new MonitorIDEventArgs();
                // Only the selected monitor's logical ID is sent; the host has to work out the
                // rest.
                args.monitorID = this.selectedMonitorInfo.LogicalID;
                this.onCheckDisplayableCroppingSetting(this, args);
            }
        }

        public void UpdateCroppingSettingDisp()
        {
            // Asks a visible option window to refresh its cropping settings display; otherwise
            // does nothing.
            if (this.simpleOperation != null && this.simpleOperation.IsVisible == true)
            {
                this.simpleOperation.UpdateCroppingSettingDisp();
            }
        }

        #endregion

        /// <summary>
        /// The public events below are raised only by the forwarding handlers in this class, each
        /// after a null check.
        /// </summary>
        public event System.Windows.RoutedEventHandler onAreaSelect;
        public event EventHandler<CALRIVEX.Lib.Common.RecvArg> MapChange;
        public event System.Windows.RoutedEventHandler onMonitorSelect;
        public event MouseButtonEventHandler onMonitorLock;
        public event EventHandler onMonitorRelease;
        //マルチモニター分割表示
        public event EventHandler onSeparateChange;
        public event System.Windows.RoutedEventHandler onCameraSelect;
        public event System.Windows.RoutedEventHandler onDVRMultiScreenSelect;
        public event System.Windows.RoutedEventHandler onUnitTitleClicked;

        public event EventHandler<XmlAnalyzeArgs> onXmlAnalzeException;
        /// <summary>
        /// 視点ログ
        /// </summary>
        public event EventHandler<CALRIVEX.Lib.Common.RecvArg> onNotifyLogMessage;
        public event EventHandler<RequireImageEventArgs> onRequireImage;
        public event EventHandler<CroppingSettingEventArgs> onNotifyCroppingSetting;
        public event SimpleOperationMointorSelectEventHandler onMonitorSelectFromSimpleOperationWindow;
        public event SimpleOperationCameraSelectEventHandler onCameraSelectFromSimpleOperationWindow;

        /// <summary>
        /// Non-null from showSimpleOperation until simpleOperation_Closed clears it.
        /// </summary>
        private SimpleOperationWindow simpleOperation = null;
        /// <summary>
        /// Shared selection state, written by setMonItemBorderVisibility and setCameraSelected and
        /// pushed to the window.
        /// </summary>
        private SimpleOperationWindow.MonitorInfo selectedMonitorInfo;

        /// <summary>
        /// Set by the host; the monitor panel receives GetAreaNumber rather than this field, so a
        /// delegate assigned later is still picked up at call time.
        /// </summary>
        public CALRIVEX.control.GUI.LPanel.MainLeftPanel.GetAreaNumberDelegate GetAreaNumberCall = null;
        public delegate int GetAreaNumberDelegate ();

        private int GetAreaNumber()
        {
            // Without a host delegate the area number is 0.
            if (this.GetAreaNumberCall != null)
            {
                return this.GetAreaNumberCall();
            }
            return 0;
        }

        private bool GetGroupInfo(string area, string lid, out List<MonitorItem> items, out string devId, out string title, out string devType, out int homemonitorgroupidx)
        {
            // Handed to the option window as GetGroupInfoCall so it uses the monitor panel's
            // lookup.
            return m_MonPanel.GetGroupInfo(area, lid, out items, out devId, out title, out devType, out homemonitorgroupidx);
        }

        #region "one shot image"
        public delegate void DelegateSetImage(System.Drawing.Image img);

        /// <summary>
        /// Multicast list of image receivers; cleared after each delivered image.
        /// </summary>
        public DelegateSetImage dlgtSetOneShotImage;

        private ClsOneShotCameraImage _OneShotImageObj = null;
        /// <summary>
        /// 上記フェーズ後呼んでほしい
        /// </summary>
        public void SetupOneShotImageObj()
        {
            // Created only once; later calls do nothing, so XML_INFO and the camera table are
            // captured at that first call and the camera tree should be built before it.
            if (this._OneShotImageObj == null)
            {
                this._OneShotImageObj = new ClsOneShotCameraImage();
                this._OneShotImageObj.XML_INFO = XML_INFO;
                this._OneShotImageObj.GlobalCamTable = this.getCameraDataTable;
                this._OneShotImageObj.MonitorControlCustomizeSetting = this.SimpleOperationWindowMonitorControlSettings.CustomInfo;
                this._OneShotImageObj.OnGotImage += new EventHandler(_OneShotImageObj_OnGotImage);
            }
        }

        private void _OneShotImageObj_OnGotImage(object sender, EventArgs e)
        {
            ClsOneShotCameraImage obj = sender as ClsOneShotCameraImage;
            // Every receiver added before the image arrives gets this same image once, then the
            // list is emptied for the next request.
            if (obj != null && this.dlgtSetOneShotImage != null)
            {
                this.dlgtSetOneShotImage(obj.GotImage);
                this.dlgtSetOneShotImage = null;
            }
        }

        /// <summary>
        /// Requests that overlap share the delegate list, so the first image that arrives goes to
        /// every receiver queued so far.
        /// </summary>
        public void RequireGetImage(DelegateSetImage dlgt, int uid, int cid)
        {
            this.dlgtSetOneShotImage += dlgt;
            this._OneShotImageObj.GetLiveImage(uid, cid);

        }
        #endregion
        /// <summary>
        /// Stored copies given to each new option window; the setters below keep them current.
        /// </summary>
        protected DataTable backupHistory;
        protected DataTable ASR500CamID;
        protected DataTable VISVRCamID;
        /// <summary>
        /// A copy is kept for future windows while the open window and the one-shot helper receive
        /// the caller's table itself; dt must not be null, since Copy is called on it.
        /// </summary>
        public void SetRecorderHistory(DataTable dt)
        {
            if (backupHistory != null)
            {
                backupHistory = null;
            }
            backupHistory = dt.Copy();

            if (this.simpleOperation != null)
            {
                this.simpleOperation.SetRecorderHistory(dt);
            }
            if (this._OneShotImageObj != null)
            {
                this._OneShotImageObj.SetRecorderHistory(dt);
            }
        }
        /// <summary>
        /// Same pattern as SetRecorderHistory for the ASR500 camera ID table.
        /// </summary>
        public void SetASR500CamID(DataTable dt)
        {
            if (ASR500CamID != null)
            {
                ASR500CamID = null;
            }
            ASR500CamID = dt.Copy();

            if (this.simpleOperation != null)
            {
                this.simpleOperation.SetASR500CamID(dt);
            }
            if (this._OneShotImageObj != null)
            {
                this._OneShotImageObj.SetASR500CamID(dt);
            }
        }
        /// <summary>
        /// Same pattern as SetRecorderHistory for the VISVR camera ID table.
        /// </summary>
        public void SetVISVRCamID(DataTable dt)
        {
            if (VISVRCamID != null)
            {
                VISVRCamID = null;
            }
            VISVRCamID =dt.Copy();

            if (this.simpleOperation != null)
            {
                this.simpleOperation.SetVISVRCamID(dt);
            }
            if (this._OneShotImageObj != null)
            {
                this._OneShotImageObj.SetVISVRCamID(dt);
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Grid heights depend on ActualHeight, so every resize recomputes them for the current
            // mode.
            this.ChangeOpenMode();
        }

        /// <summary>
        /// The area button toggles between AreaOpen and MonCamOpen; from the monitor or camera
        /// modes it goes to AreaOpen.
        /// </summary>
        private void btn_Area_Click(object sender, RoutedEventArgs e)
        {
            switch (this.m_OpenMode)
            {
                case openmode.AreaOpen:
                    this.m_OpenMode = openmode.MonCamOpen;
                    break;
                default:
                    this.m_OpenMode = openmode.AreaOpen;
                    break;
            }
            this.ChangeOpenMode();
        }

        private void btn_Mon_Click(object sender, RoutedEventArgs e)
        {
            // The monitor button toggles MonitorOpen back to MonCamOpen; from any other mode it
            // opens only the monitor grid.
            switch (this.m_OpenMode)
            {
                case openmode.MonitorOpen:
                    this.m_OpenMode = openmode.MonCamOpen;
                    break;
                default:
                    this.m_OpenMode = openmode.MonitorOpen;
                    break;
            }
            this.ChangeOpenMode();
        }

        private void btn_Cam_Click(object sender, RoutedEventArgs e)
        {
            // The camera button follows the same toggle rule for CameraOpen.
            switch (this.m_OpenMode)
            {
                case openmode.CameraOpen:
                    this.m_OpenMode = openmode.MonCamOpen;
                    break;
                default:
                    this.m_OpenMode = openmode.CameraOpen;
                    break;
            }
            this.ChangeOpenMode();
        }

        public void ChgOpenMode()
        {
            // Public entry so a host can recompute the layout, for example after changing
            // m_OpenMode.
            ChangeOpenMode();
        }

        /// <summary>
        /// Free height is ActualHeight minus the three buttons minus 10; e.g. 600 - 90 - 10 = 500
        /// goes all to one grid, or 250 each to monitor and camera in MonCamOpen. When the result
        /// is negative, or the mode is unknown, it returns without animating and the old heights
        /// stay.
        /// </summary>
        private void ChangeOpenMode()
        {
            double arearet, monret, camret;
            double temp = 10;//パディング・シャドウ分
            //高さ計算（モードによって変える）
            //エリア=画面（ボタン＋パディング）、モニタ・カメラ=0
            //モニタ・カメラ=画面/2（ボタン＋パディング）、エリア=0
            //モニタ=画面（ボタン、パディング）、エリア、カメラ=0
            //カメラ=画面（ボタン、パディング）、エリア、モニタ=0
            switch (this.m_OpenMode)
            {
                case openmode.AreaOpen:
                    arearet = this.ActualHeight - (this.btn_Area.Height + this.btn_Mon.Height + this.btn_Cam.Height) - temp;
                    if (0 > arearet)
                    {
                        return;
                    }
                    monret = 0;
                    camret = 0;
                    break;
                case openmode.MonCamOpen:
                    arearet = 0;
                    camret = (this.ActualHeight - (this.btn_Area.Height + this.btn_Mon.Height + this.btn_Cam.Height) - temp) / 2;
                    if (0 > camret)
                    {
                        return;
                    }
                    monret = camret;

                    break;
                case openmode.MonitorOpen:
                    monret = this.ActualHeight - (this.btn_Area.Height + this.btn_Mon.Height + this.btn_Cam.Height) - temp;
                    if (0 > monret)
                    {
                        return;
                    }
                    arearet = 0;
                    camret = 0;
                    break;
                case openmode.CameraOpen:
                    camret = this.ActualHeight - (this.btn_Area.Height + this.btn_Mon.Height + this.btn_Cam.Height) - temp;
                    if (0 > camret)
                    {
                        return;
                    }
                    arearet = 0;
                    monret = 0;
                    break;
                default:
                    return;
            }
            MakeAnimation(arearet, monret, camret);
        }

        private void MakeAnimation(double area, double mon, double cam)
        {
            Storyboard sb = new Storyboard();
            // Each height change animates over 150 ms.
            Duration time = new Duration(TimeSpan.FromMilliseconds(150));

            PropertyPath path = new PropertyPath(Grid.HeightProperty);

            DoubleAnimation animarea = new DoubleAnimation(area, time);
            Storyboard.SetTargetProperty(animarea, path);
            // Targets are found by name in this control's name scope when the storyboard begins,
            // so these names must match the XAML grids.
            Storyboard.SetTargetName(animarea, "grd_Area");
            sb.Children.Add(animarea);

            DoubleAnimation animmon = new DoubleAnimation(mon, time);
            Storyboard.SetTargetProperty(animmon, path);
            Storyboard.SetTargetName(animmon, "grd_mon");
            sb.Children.Add(animmon);

            DoubleAnimation animcam = new DoubleAnimation(cam, time);
            Storyboard.SetTargetProperty(animcam, path);
            Storyboard.SetTargetName(animcam, "grd_cam");
            sb.Children.Add(animcam);

            animarea = null;
            animmon = null;
            animcam = null;

            // A storyboard holds its end value once it finishes, so the animated heights take
            // precedence over the zero heights set in the constructor.
            this.BeginStoryboard(sb);
            path = null;
            sb.Children.Clear();
            sb = null;
        }

        public void ClearCamItemBorderVisible()
        {
            // Clears the camera item highlight in the camera panel.
            this.m_CamPanel.clearCamItemVisibility();
        }

        public void Dispose()
        {
            // Only the camera panel is disposed; afterwards m_CamPanel is null, so camera-panel
            // members such as getCameraDataTable must not be used.
            if (this.m_CamPanel != null)
            {
                this.m_CamPanel.Dispose();
                this.m_CamPanel = null;
            }
        }
    }
}
