/*
 * Hosts a secondary window with two tabs: a cropping-setup tab that shows camera snapshots and a
 * monitor-control tab that shows monitor layouts grouped by area. Events raised by the two child
 * controls are passed on through this window's own events, so the owner only needs to subscribe
 * here. Layout data is fetched per monitor from the XML server on a background task, and the
 * result is applied on the UI thread through a continuation. Two DispatcherTimers refresh the
 * snapshot and the layouts while the window is visible. Window position, size, column count and
 * the head monitors of each area can be saved and restored through the setting get/set methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Drawing;
using System.Runtime.InteropServices;
using CALRIVEX.control.GUI.WriteLog;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// SimpleOperationWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SimpleOperationWindow : Window
    {
        #region{Field}
        /// <summary>
        /// Optional callback that resolves group information for an area and a four-digit monitor
        /// ID; when it is not assigned, GetGroupInfo returns false with empty values.
        /// </summary>
        public GetGroupInfoDelegate GetGroupInfoCall;
        public delegate bool GetGroupInfoDelegate(string area, string lid, out List<MonitorItem> items, out string devId, out string title, out string devType, out int homemonitorgroupidx);

        /// <summary>
        /// Describes the monitor currently selected in this window; SelectedMonitorInfo compares
        /// its LogicalID and CameraID against the incoming value to decide which refreshes to run.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MonitorInfo
        {
            public string LogicalID;
            public string Title;
            public string CameraID;
            public string CameraModel;
            public string AreaID;
        }
        private MonitorInfo _SelectedMonitor;

        /// <summary>
        /// Bit flags that choose which tabs SetTabItemVisibility acts on; ALL has every bit set, so
        /// HasFlag is true for both MonitorControl and Cropping.
        /// </summary>
        [Flags]
        public enum TabItemFlag : uint
        {
            None = 0u,
            MonitorControl = 1u,
            Cropping = 2u,
            ALL = 4294967295u,
        }

        /// <summary>
        /// Starts as a default instance so the image timer can read ImageUpdateInterval even before
        /// the CroppingCommonInfo setter is called.
        /// </summary>
        private ClsCroppingCommonSettingBase _CroppingCommonInfo = new ClsCroppingCommonSettingBase();
        private XMLServerInfo _ServerInfo;
        private ClsMonitorControlCustomizeSetting _MonitorControlCustomizeSetting;
        /// <summary>
        /// Area last passed to SetMointorControlAreaSetting; -1 means none, and
        /// GetMointorControlAreaSetting uses it to report an area that has no layouts.
        /// </summary>
        private int _nowMonitorControlArea = -1;
        /// <summary>
        /// Private copy of the last recorder history table; a null input clears it.
        /// </summary>
        protected DataTable backupHistory;

        protected DataTable ASR500CamID;

        protected DataTable VISVRCamID;

        /// <summary>
        /// Both timers are created when the window loads, and they are stopped and set to null
        /// while it closes.
        /// </summary>
        private DispatcherTimer _tmrImageUpdate;
        private DispatcherTimer _tmrLayoutUpdate;
        /// <summary>
        /// Layout fetches that are still in flight; an entry is added on the UI thread before its
        /// task starts and removed in the continuation, which also runs on the UI thread, and a
        /// non-empty list makes user-requested layout refreshes skip.
        /// </summary>
        private List<ClsTaskManage> _tasksLayoutUpdate = new List<ClsTaskManage>();
        #endregion

        #region {Event}
        public event EventHandler<RequireImageEventArgs> OnRequireImage;
        public event EventHandler<CroppingSettingEventArgs> OnNotifyCroppingSetting;
        public event EventHandler OnSeparateChange;
        public event SimpleOperationMointorSelectEventHandler OnMonitorSelect;
        public event SimpleOperationCameraSelectEventHandler OnCameraSelect;

        public event EventHandler OnNotifyMonitorControlSetting;

        public event EventHandler OnRequireCheckDisplayableCroppingSetting;
        #endregion

        #region {Constractor}
        /// <summary>
        /// 初期化処理。
        /// </summary>
        public SimpleOperationWindow()
        {
            // Handlers are attached after InitializeComponent because the child controls are
            // created from XAML in that call.
            InitializeComponent();

            // Cropping events are raised again with this window as the sender, while the
            // monitor-control handlers below pass the child's sender on unchanged.
            ucCroppingAreaSetup1.OnRequireImage += new EventHandler<RequireImageEventArgs>(tabitem_OnRequireImage);
            ucCroppingAreaSetup1.OnNotifyCroppingSetting += new EventHandler<CroppingSettingEventArgs>(tabitem_OnNotifyCroppingSetting);

            //MonitorControl
            ucMonitorControl.RequireAddLayout += new EventHandler<MonitorControlAddLayoutEventArgs>(monitorcontrolTabItem_RequireAddLayout);
            ucMonitorControl.OnSeparateChange += new EventHandler(monitorcontrolTabItem_OnSeparateChange);
            ucMonitorControl.OnMonitorSelect += new EventHandler<MonitorControlMonSelEventArgs>(monitorcontrolTabItem_OnMonitorSelect);
            ucMonitorControl.OnCameraSelect += new EventHandler<MonitorControlCamSelEventArgs>(monitorcontrolTabItem_OnCameraSelect);
            ucMonitorControl.RequireUpdateLayoutInfo += new EventHandler(monitorcontrolTabItem_RequireUpdateLayoutInfo);
        }
        #endregion

        #region {EventHandler}
        /// <summary>
        /// Both periodic refreshes start only once the window is loaded; StartImageUpdateTimer also
        /// fetches one image at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StartImageUpdateTimer();
            StartLayoutUpdateTimer();
        }

        /// <summary>
        /// Timers are stopped before the owner is notified so that no tick fires while the settings
        /// are being read; failures in the child's close handling are only traced, so the window
        /// still closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            StopImageUpdateTimer();
            StopLayoutUpdateTimer();

            //モニタコントロール設定を通知
            if (OnNotifyMonitorControlSetting != null)
            {
                OnNotifyMonitorControlSetting(this, new EventArgs());
            }
            //サブウインドウクローズタイミングでのモニタクローズ通知
            if (ucMonitorControl != null)
            {
                try
                {
                    ucMonitorControl.WindowClosing();
                }
                catch (Exception exp)
                {
                    Trace.WriteLine(exp.ToString());
                }
            }
        }
        /// <summary>
        /// Relays the cropping control's image request, with this window as the sender.
        /// </summary>
        private void tabitem_OnRequireImage(object sender, RequireImageEventArgs e)
        {
            if (OnRequireImage != null)
            {
                OnRequireImage(this, e);
            }
        }

        private void tabitem_OnNotifyCroppingSetting(object sender, CroppingSettingEventArgs e)
        {
            if (OnNotifyCroppingSetting != null)
            {
                OnNotifyCroppingSetting(this, e);
            }
        }
        /// <summary>
        /// Adds a layout for the monitor in e.AreaID/e.MonID. The device info is fetched on a
        /// worker thread, and the layout is added in a continuation scheduled on the
        /// synchronization context captured here, which is the UI thread. A negative ID cancels the
        /// request before any task is queued.
        /// </summary>
        private void monitorcontrolTabItem_RequireAddLayout(object sender, MonitorControlAddLayoutEventArgs e)
        {
            try
            {
                if (e.AreaID < 0 || e.MonID < 0)
                {
                    return;
                }

                // info is a struct captured by both lambdas; the worker fills it through ref, and
                // the continuation reads the filled copy after the worker has finished.
                MonDevInfo info = new MonDevInfo();

                ClsTaskManage tm = new ClsTaskManage();
                _tasksLayoutUpdate.Add(tm);

                //MonDevInfo情報取得
                tm.t = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        GetMonDevInfo(e.AreaID, e.MonID, ref info);
                    }
                    catch (Exception exp)
                    {
                        Trace.WriteLine(exp.ToString());
                    };
                }, tm.cts.Token).ContinueWith(t =>
                {
                    //グループ情報取得
                    try
                    {
                        // MonCamInfos stays null when the server info is missing, the telegram is
                        // empty or the fetch failed, so no layout is added in any of those cases.
                        if (info.MonCamInfos == null)
                        {
                            Trace.WriteLine("SimpleOperationWindow Adding new layout(" + e.AreaID + "," + e.MonID + "), but MonDevInfo have no monitor.");
                            _tasksLayoutUpdate.Remove(tm);
                            return;
                        }

                        //SWTypeが4でない場合は無視する。
                        foreach (MonCamInfo c in info.MonCamInfos)
                        {
                            int i = 0;
                            if (string.IsNullOrEmpty(c.SWType) || !int.TryParse(c.SWType, out i) || i != 4)
                            {
                                Trace.WriteLine("SimpleOperationWindow Adding new layout(" + e.AreaID + "," + e.MonID + "), but SWType is not 4 or Invalid.");
                                _tasksLayoutUpdate.Remove(tm);
                                return;
                            }
                        }

                        List<MonitorItem> ithems;
                        string devId, title, devType;
                        int homemonitorgroupidx;
                        // MonID.ToString("D4") pads to four digits, so 12 becomes "0012"; only the
                        // returned title is used here.
                        GetGroupInfo(e.AreaID.ToString(), e.MonID.ToString("D4"), out ithems, out devId, out title, out devType, out homemonitorgroupidx);

                        //モニタコントロールにレイアウトを登録
                        ucMonitorControl.AddLayout(info, title);

                        //モニタコントロールの選択モニタを更新
                        ucMonitorControl.UpdateMonitorSelection(_SelectedMonitor.AreaID, _SelectedMonitor.LogicalID);
                    }
                    catch (Exception exp)
                    {
                        Trace.WriteLine(exp.ToString());
                    }
                    // Reached after a successful add or after a caught exception; the early
                    // returns above remove the entry themselves.
                    _tasksLayoutUpdate.Remove(tm);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception e2)
            {
                Trace.WriteLine(e2.ToString());
            }
        }

        /// <summary>
        /// Passes the child's sender through instead of this window.
        /// </summary>
        private void monitorcontrolTabItem_OnSeparateChange(object sender, EventArgs e)
        {
            if (OnSeparateChange != null)
            {
                OnSeparateChange(sender, e);
            }
        }
        private void monitorcontrolTabItem_OnMonitorSelect(object sender, MonitorControlMonSelEventArgs e)
        {
            if (OnMonitorSelect != null)
            {
                OnMonitorSelect(sender, e.MonID);
            }
        }
        /// <summary>
        /// A camera selection is reported as a monitor selection first and then as a camera
        /// selection, so subscribers see the monitor change before the camera.
        /// </summary>
        private void monitorcontrolTabItem_OnCameraSelect(object sender, MonitorControlCamSelEventArgs e)
        {
            if (OnMonitorSelect != null)
            {
                OnMonitorSelect(sender, e.MonID);
            }
            if (OnCameraSelect != null)
            {
                OnCameraSelect(sender, e.CameraLogicalID);
            }
        }

        /// <summary>
        /// Refreshes only the selected layout, and also its displayed image; it is skipped while
        /// any layout fetch is pending, while the layout still has image updates left, or while its
        /// one-shot image request is in progress, so that requests do not pile up.
        /// </summary>
        private void monitorcontrolTabItem_RequireUpdateLayoutInfo(object sender, EventArgs e)
        {
            MonitorControlLayout layout = ucMonitorControl.GetSelectedLayout();
            if (null != layout)
            {
                //タスク待ち・自身の更新処理・One-shot画像取得フラグON
                if (_tasksLayoutUpdate.Count > 0 || layout.GetRestCountUpdateImage() > 0 || layout.GetOneShotImageObjProcessing())
                {
                    Trace.WriteLine("monitorcontrolTabItem_RequireUpdateLayoutInfo : Skip update layout[" + _tasksLayoutUpdate.Count() + "," + layout.GetRestCountUpdateImage() + "," + layout.GetOneShotImageObjProcessing().ToString() + "]");
                    return;
                }

                MonitorControlLayoutData data = layout.GetLayoutData();
                UpdateMonitorLayoutInfo(data.Area, data.MonID, true);
            }
        }


        /// <summary>
        /// Stops the timer during the work and starts it again afterwards, so ticks never overlap;
        /// once a tick finds the window hidden the timer stays stopped.
        /// </summary>
        private void ImageUpdateTimer_Tick(object sender, EventArgs e)
        {
            Trace.WriteLine("ASM970.control.GUI.LPanel.SimpleOperationWindow.ImageUpdateTimer_Tick");
            try
            {
                if (null != _tmrImageUpdate)
                {
                    _tmrImageUpdate.Stop();
                }

                if (this.IsVisible)
                {
                    UpdateImage();

                    if (null != _tmrImageUpdate)
                    {
                        // The interval is read again on each tick, so a new CroppingCommonInfo
                        // takes effect at the next restart; TimeSpan(0,0,0,n) means n seconds, for
                        // example 5 gives a 5-second period.
                        _tmrImageUpdate.Interval = new TimeSpan(0, 0, 0, _CroppingCommonInfo.ImageUpdateInterval);
                        _tmrImageUpdate.Start();
                    }
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.ToString());
            }
        }
        /// <summary>
        /// Same stop-work-restart pattern as the image timer, but the interval set at creation is
        /// kept.
        /// </summary>
        private void LayoutUpdateTimer_Tick(object sender, EventArgs e)
        {
            Trace.WriteLine("ASM970.control.GUI.LPanel.SimpleOperationWindow.LayoutUpdateTimer_Tick");
            try
            {
                if (null != _tmrLayoutUpdate)
                {
                    _tmrLayoutUpdate.Stop();
                }

                if (this.IsVisible)
                {
                    //表示中の情報を更新
                    UpdateMonitorLayoutInfoAll();

                    //表示可能なクロッピング情報が変更になったかどうか確認させる
                    if (null != OnRequireCheckDisplayableCroppingSetting)
                    {
                        OnRequireCheckDisplayableCroppingSetting(this, new EventArgs());
                    }


                    if (null != _tmrLayoutUpdate)
                    {
                        _tmrLayoutUpdate.Start();
                    }
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.ToString());
            }
        }
        #endregion

        #region {Properties}
        /// <summary>
        /// Setting a new monitor updates the window title and the cropping control's monitor ID
        /// every time, but the image refresh and the selection update run only when LogicalID
        /// changed, and the camera update runs only when CameraID changed.
        /// </summary>
        public MonitorInfo SelectedMonitorInfo
        {
            get
            {
                return _SelectedMonitor;
            }
            set
            {
                // Both comparisons are made before the field is overwritten, because afterwards
                // the old values are gone.
                bool boln = false;
                if (this._SelectedMonitor.LogicalID != value.LogicalID)
                {
                    boln = true;
                }

                bool bolnCommonArea = false;
                if (this._SelectedMonitor.CameraID != value.CameraID)
                {
                    bolnCommonArea = true;
                }

                this._SelectedMonitor = value;
                this.ucCroppingAreaSetup1.MonitorLID = _SelectedMonitor.LogicalID;

                // Title is the resource text msg1225, then " - ", the monitor title, a space and
                // the logical ID.
                this.Title = Properties.Resources.msg1225 + " - " + _SelectedMonitor.Title + " " + _SelectedMonitor.LogicalID;

                if (boln)
                {
                    this.UpdateImage();
                }

                //モニタコントロールの選択モニタを更新
                if (boln)
                {
                    ucMonitorControl.UpdateMonitorSelection(_SelectedMonitor.AreaID, _SelectedMonitor.LogicalID);
                }

                //モニタコントロールの選択カメラを更新
                if (bolnCommonArea)
                {
                    ucMonitorControl.UpdateCamera(_SelectedMonitor.AreaID, _SelectedMonitor.LogicalID, _SelectedMonitor.CameraID);
                }
            }
        }

        public Dictionary<string, ClsCroppingInfo> CroppingInfos
        {
            set
            {
                this.ucCroppingAreaSetup1.CroppingInfos = value;
            }
        }

        /// <summary>
        /// Last window size the user set while not in auto-size mode; NaN in both dimensions until
        /// then, which lets WPF size the window automatically when it is restored.
        /// </summary>
        private System.Windows.Size _windowSize = new System.Windows.Size(double.NaN, double.NaN);

        /// <summary>
        /// クロッピング情報
        /// </summary>
        public ClsCroppingCommonSettingBase CroppingCommonInfo
        {
            set
            {
                _CroppingCommonInfo = value;
                this.ucCroppingAreaSetup1.CroppingCommonInfo = value;
            }
        }

        /// <summary>
        /// XML Server情報
        /// </summary>
        public XMLServerInfo ServerInfo
        {
            get
            {
                return _ServerInfo;
            }
            set
            {
                this._ServerInfo = value;
                if(null != ucMonitorControl)
                {
                    ucMonitorControl.XML_INFO = _ServerInfo;
                }
            }
        }

        /// <summary>
        /// InfoUpdateInterval from this setting is read only once, when the layout timer is created
        /// at load time.
        /// </summary>
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting
        {
            get
            {
                return _MonitorControlCustomizeSetting;
            }
            set
            {
                this._MonitorControlCustomizeSetting = value;

                if (null != ucMonitorControl)
                {
                    ucMonitorControl.MonitorControlCustomizeSetting = value;
                }

            }
        }

        /// <summary>
        /// 有効カメラ情報のデータテーブル。
        /// </summary>
        public DataTable GlobalCamTable
        {
            get
            {
                if(null == ucMonitorControl)
                {
                    return null;
                }
                return ucMonitorControl.GlobalCamTable;
            }
            set
            {
                if (null != ucMonitorControl)
                {
                    ucMonitorControl.GlobalCamTable = value;
                }
            }
        }
        #endregion

        #region {Method}
        //画像スナップショットを設定する
        //クロッピングタブ表示中のみ反映する
        public void SetImage(ClsMonitorImageSnapShot snap)
        {
            byte[] imgSnap = snap.SnapShotImage;
            if (tabctrl.SelectedItem == tabitem_Cropping)
            {
                //Snapshotが取れてこない場合用
                if (null == imgSnap)
                {
                    using (Bitmap bmp = new Bitmap((int)(ucCroppingAreaSetup1.mon_Cropping.img_Disp.ActualWidth), (int)(ucCroppingAreaSetup1.mon_Cropping.img_Disp.ActualHeight)))
                    {
                        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                        {
                            g.FillRectangle(System.Drawing.Brushes.Black, g.VisibleClipBounds);
                        }
                        ImageConverter conv = new ImageConverter();
                        // ImageConverter turns the Bitmap into an encoded byte array so the
                        // placeholder goes through the same SetImage path as a real snapshot.
                        imgSnap = (byte[])conv.ConvertTo(bmp, typeof(byte[]));

                        snap.ImageHeight = bmp.Height;
                        snap.ImageWidth = bmp.Width;
                    }
                }

                // The original dimensions are set before SetImage so the cropping display scales
                // against the right resolution.
                this.ucCroppingAreaSetup1.mon_Cropping.OriginalImageWidth = snap.ImageWidth;
                this.ucCroppingAreaSetup1.mon_Cropping.OriginalImageHeight = snap.ImageHeight;
                this.ucCroppingAreaSetup1.SetImage(imgSnap);

                //スナップ画像の解像度を確認し判定する。
                if (null != this.ucCroppingAreaSetup1.mon_Cropping.img_Disp.Source)
                {
                    int resWidth = this.ucCroppingAreaSetup1.mon_Cropping.OriginalImageWidth;
                    int resHeight = this.ucCroppingAreaSetup1.mon_Cropping.OriginalImageHeight;

                    if (!ClsCroppingFunc.IsSupportCroppingResolution(resWidth, resHeight
                                                                            , this._CroppingCommonInfo.SuportResolutionWidth
                                                                            , this._CroppingCommonInfo.SuportResolutionHeight))
                    {
                        this.Close();
                        new CALRIVEX.control.GUI.WriteLog.ClsOutputCtrLog().OutputLog("[CALL] Cropping is not support. Resolution[" + resWidth + "," + resHeight + "]", CALRIVEX.Lib.WriteLog.LogLevel.NOTICE);
                    }
                }

                // Cropping areas are reloaded only when the camera address or channel differs from
                // what the control already shows; the channel is compared as a string.
                if (this.ucCroppingAreaSetup1.CameraIPA != snap.CameraIPA
                   || this.ucCroppingAreaSetup1.CameraCH != snap.CameraCh.ToString())
                {
                    this.ucCroppingAreaSetup1.CameraIPA = snap.CameraIPA;
                    this.ucCroppingAreaSetup1.CameraCH = snap.CameraCh.ToString();
                    this.ucCroppingAreaSetup1.SetMonCropping();

                }
            }
        }

        /// <summary>
        /// モニタコントロール共通設定情報を取得
        /// </summary>
        /// <returns></returns>
        public ClsMointorControlCommonSetting GetMointorControlCommonSetting()
        {
            // Both validity flags are always true; WindowSize is the last manually set size, so it
            // can be NaN if the user never resized the window outside the cropping tab.
            return new ClsMointorControlCommonSetting()
            {
                MaxColumn = ucMonitorControl.LayoutHorizontalMaxCount,
                WindowPos = new System.Windows.Point(this.Left, this.Top),
                WindowSize = this._windowSize,
                IsValidPos = true,
                IsValidSize = true,
            };
        }

        /// <summary>
        /// モニタコントロールに含まれるエリア一覧を取得
        /// </summary>
        /// <returns></returns>
        public List<int> GetMointorControlContainArea()
        {
            // Returns the monitor control's list unchanged.
            return ucMonitorControl.GetLayoutAreaList();

        }

        /// <summary>
        /// モニタコントロールのエリア別設定を取得
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, ClsMointorControlAreaSetting> GetMointorControlAreaSetting()
        {
            Dictionary<int, ClsMointorControlAreaSetting> dic = new Dictionary<int, ClsMointorControlAreaSetting>();
            var layouts = ucMonitorControl.GetLayoutDataList();
            if (layouts.Count > 0)
            {
                foreach (MonitorControlLayoutData layout in layouts)
                {
                    if (!dic.ContainsKey(layout.Area))
                    {
                        dic[layout.Area] = new ClsMointorControlAreaSetting();
                    }

                    // For example layouts (1,10), (1,20), (2,5) give {1: [10,20], 2: [5]}.
                    dic[layout.Area].LayoutHeadMonitorID.Add(layout.MonID);
                }
            }
            else
            {
                if (_nowMonitorControlArea >= 0)
                {
                    dic[_nowMonitorControlArea] = new ClsMointorControlAreaSetting();
                }
            }
            return dic;
        }

        /// <summary>
        /// モニタコントロール共通設定を保持
        /// </summary>
        /// <param name="setting"></param>
        public void SetMointorControlCommonSetting(ClsMointorControlCommonSetting setting)
        {
            // A null setting changes nothing.
            if (null != setting)
            {
                //表示列数
                ucMonitorControl.LayoutHorizontalMaxCount = setting.MaxColumn;

                //ウインドウ位置・サイズ
                if (setting.IsValidPos)
                {
                    this.Left = setting.WindowPos.X;
                    this.Top = setting.WindowPos.Y;
                }
                if (setting.IsValidSize)
                {
                    // The size is only stored here; it is applied by tabctrl_SelectionChanged when
                    // a tab other than cropping is selected.
                    this._windowSize = setting.WindowSize;
                }
            }
        }
        /// <summary>
        /// モニタコントロールエリア別設定を保持
        /// </summary>
        /// <param name="area"></param>
        /// <param name="settings"></param>
        public void SetMointorControlAreaSetting(int area, ClsMointorControlAreaSetting settings)
        {
            // The area is recorded and the existing layouts are removed even when settings is
            // null, which leaves the control empty for that area.
            _nowMonitorControlArea = area;

            //現在のレイアウト削除
            ucMonitorControl.RemoveLayoutAll();

            if (null != settings)
            {
                //各エリアのモニタに対してレイアウトを作成する
                foreach (int headMid in settings.LayoutHeadMonitorID)
                {
                    //モニタコントロールにレイアウトを登録
                    ucMonitorControl.AddLayout(area, headMid);
                }

                //各モニタ情報を更新する
                UpdateMonitorLayoutInfoAll();

                //モニタコントロールの選択モニタを更新
                ucMonitorControl.UpdateMonitorSelection(this._SelectedMonitor.AreaID, this._SelectedMonitor.LogicalID);
            }
        }

        /// <summary>
        /// For the Cropping flag, vis is applied and, when the tab is collapsed while it is
        /// selected, the selection moves to the monitor-control tab so no hidden tab stays active.
        /// </summary>
        public void SetTabItemVisibility(TabItemFlag visibleTarget, Visibility vis)
        {
            if (visibleTarget.HasFlag(TabItemFlag.MonitorControl))
            {
                tabitem_MonitorControl.Visibility = System.Windows.Visibility.Visible;
            }

            if (visibleTarget.HasFlag(TabItemFlag.Cropping))
            {
                tabitem_Cropping.Visibility = vis;

                if (vis == Visibility.Collapsed && this.tabctrl.SelectedItem == this.tabitem_Cropping)
                {
                    this.tabctrl.SelectedItem = this.tabitem_MonitorControl;
                }
            }
        }

        /// <summary>
        /// Reloads the cropping areas shown in the cropping control.
        /// </summary>
        public void UpdateCroppingSettingDisp()
        {
            ucCroppingAreaSetup1.SetMonCropping();
        }


        /// <summary>
        /// 最新の特定事象履歴一覧をモニターコントロールにスクラバ用データとして設定させる
        /// </summary>
        /// <param name="dt">特定事象履歴一覧</param>
        public void SetRecorderHistory(DataTable dt)
        {
            // A null table clears the local copy and leaves the monitor control's data untouched;
            // otherwise a copy is kept here and the caller's table is passed on.
            if (dt == null)
            {
                backupHistory = null;
                return;
            }
            if (backupHistory != null)
            {
                backupHistory = null;
            }
            backupHistory = dt.Copy();

            if (null != this.ucMonitorControl)
            {
                this.ucMonitorControl.SetRecorderHistory(dt);
            }
        }

        /// <summary>
        /// Same pattern as SetRecorderHistory: null clears only the local copy, and a non-null
        /// table is copied here and also passed to the monitor control.
        /// </summary>
        public void SetASR500CamID(DataTable dt)
        {
            if (dt == null)
            {
                ASR500CamID = null;
                return;
            }
            if (ASR500CamID != null)
            {
                ASR500CamID = null;
            }
            ASR500CamID = dt.Copy();

            if (null != this.ucMonitorControl)
            {
                this.ucMonitorControl.SetASR500CamID(dt);
            }
        }

        /// <summary>
        /// Same pattern as SetRecorderHistory, for the table this method is named after.
        /// </summary>
        public void SetVISVRCamID(DataTable dt)
        {
            if (dt == null)
            {
                VISVRCamID = null;
                return;
            }
            if (VISVRCamID != null)
            {
                VISVRCamID = null;
            }
            VISVRCamID = dt.Copy();

            if (null != this.ucMonitorControl)
            {
                this.ucMonitorControl.SetVISVRCamID(dt);
            }
        }

        /// <summary>
        /// 表示画像の定期更新を開始する
        /// </summary>
        private void StartImageUpdateTimer()
        {
            try
            {
                if (null == this._tmrImageUpdate)
                {
                    this._tmrImageUpdate = new DispatcherTimer();
                    this._tmrImageUpdate.Tick += new EventHandler(ImageUpdateTimer_Tick);
                    // ImageUpdateInterval is taken in seconds.
                    this._tmrImageUpdate.Interval = new TimeSpan(0, 0, 0, this._CroppingCommonInfo.ImageUpdateInterval);
                }

                if (false == this._tmrImageUpdate.IsEnabled)
                {
                    UpdateImage();          //開始前に一度取得しておく
                    this._tmrImageUpdate.Start();
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.ToString());
            }
        }
        /// <summary>
        /// 表示画像の定期更新を終了する
        /// </summary>
        private void StopImageUpdateTimer()
        {
            this._tmrImageUpdate.Stop();
            this._tmrImageUpdate.Tick -= new EventHandler(ImageUpdateTimer_Tick);
            this._tmrImageUpdate = null;
        }
        /// <summary>
        /// GUIの表示カメラ画像選択を最新にする
        /// </summary>
        private void UpdateImage()
        {
            if (this.IsVisible && this.tabctrl.SelectedItem == this.tabitem_Cropping)
            {
                this.ucCroppingAreaSetup1.UpdateImage();
            }
        }

        /// <summary>
        /// モニタ配線表示情報の定期更新を開始する
        /// </summary>
        private void StartLayoutUpdateTimer()
        {
            try
            {
                if (null == this._tmrLayoutUpdate)
                {
                    int interval = 30;
                    if (null != MonitorControlCustomizeSetting)
                    {
                        interval = MonitorControlCustomizeSetting.InfoUpdateInterval;
                    }

                    this._tmrLayoutUpdate = new DispatcherTimer();
                    this._tmrLayoutUpdate.Tick += new EventHandler(LayoutUpdateTimer_Tick);

                    // カスタマイズ
                    // モニタのレイアウトは頻繁に取りに来ない様に
                    this._tmrLayoutUpdate.Interval = new TimeSpan(0, 0, 0, interval);
                }

                if (false == this._tmrLayoutUpdate.IsEnabled)
                {
                    this._tmrLayoutUpdate.Start();
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.ToString());
            }
        }

        /// <summary>
        /// モニタ配線表示情報の定期更新を終了する
        /// </summary>
        private void StopLayoutUpdateTimer()
        {
            this._tmrLayoutUpdate.Stop();
            this._tmrLayoutUpdate.Tick -= new EventHandler(LayoutUpdateTimer_Tick);
            this._tmrLayoutUpdate = null;
        }

        /// <summary>
        /// モニタ配線表示情報を最新にする
        /// </summary>
        private void UpdateMonitorLayoutInfoAll()
        {
            List<MonitorControlLayoutData> list = new List<MonitorControlLayoutData>();

            //子要素を取得
            foreach (var child in this.ucMonitorControl.ufgrd_Layouts.Children)
            {
                // Children that are not MonitorControlLayout are skipped.
                MonitorControlLayout layout = child as MonitorControlLayout;
                if (null != layout)
                {
                    list.Add(layout.GetLayoutData());
                }
            }

            while (list.Count > 0)
            {
                MonitorControlLayoutData data = list[0];
                list.Remove(data);
                UpdateMonitorLayoutInfo(data.Area, data.MonID);
            }
        }

        /// <summary>
        /// Same fetch-then-continue flow as adding a layout, but it updates an existing layout,
        /// does not check SWType, and passes info on as fetched; withDispImageUpdate is true only
        /// for the user-requested refresh.
        /// </summary>
        private void UpdateMonitorLayoutInfo(int AreaID, int MonitorLID, bool withDispImageUpdate = false)
        {
            try
            {
                if (AreaID < 0 || MonitorLID < 0)
                {
                    return;
                }

                MonDevInfo info = new MonDevInfo();

                ClsTaskManage tm = new ClsTaskManage();
                this._tasksLayoutUpdate.Add(tm);

                //MonDevInfoレイアウト情報取得
                tm.t = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        GetMonDevInfo(AreaID, MonitorLID, ref info);
                    }
                    catch (Exception exp)
                    {
                        Trace.WriteLine(exp.ToString());
                    };
                }, tm.cts.Token).ContinueWith(t =>
                {
                    //グループ情報取得
                    try
                    {
                        List<MonitorItem> ithems;
                        string devId, title, devType;
                        int homemonitorgroupidx;
                        GetGroupInfo(AreaID.ToString(), MonitorLID.ToString("D4"), out ithems, out devId, out title, out devType, out homemonitorgroupidx);

                        //モニタコントロールのレイアウトを更新
                        ucMonitorControl.UpdateMonitorLayoutInfo(info, title, withDispImageUpdate);

                        //モニタコントロールの選択モニタを更新
                        ucMonitorControl.UpdateMonitorSelection(this._SelectedMonitor.AreaID, this._SelectedMonitor.LogicalID);
                    }
                    catch (Exception exp)
                    {
                        Trace.WriteLine(exp.ToString());
                    }
                    // Runs after success or after a caught exception, so the pending count drops
                    // in both cases.
                    this._tasksLayoutUpdate.Remove(tm);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.ToString());
            }
        }

        #region {Method} GetMonDevInfo

        /// <summary>
        /// One MonCamInfo element of the server reply; every field is the raw attribute string and
        /// is null when the attribute is missing.
        /// </summary>
        public struct MonCamInfo
        {
            public enum MonDevType
            {
                ALM = 0,   //アラーム表示
                K = 1,     //卓
                S = 2,     //スクラバ卓
                EVT = 3,   //特定事象卓
                GRP = 4,   //グループモニタ卓
                None = 5,  //設定なし
            }

            public enum MonStateType
            {
                MTR = 0,  // 単多
                MTP = 1,  // 多多
                GTR = 2,  // ｸﾞﾙｰﾌﾟ切替
                GTP = 3,  // ｸﾞﾙｰﾌﾟ多画面
                GPS = 4,  // ｸﾞﾙｰﾌﾟ連続自動巡回
                DVR = 5,  //録画画像
                NML = 6,  // 通常
            }

            public enum AlmStateType
            {
                ALM = 0,  // ｱﾗｰﾑ多画面
                None = 1, // メッセ－ジ表示無し
            }

            public enum VideoStateType
            {
                LIVE = 0,   //リアルタイム画像
                PLAYBACK = 1, //録画画像
                PAUSE = 2, //一時停止
                UNKNOWN = 3  //unknown
            }

            public string SWType;
            public string DevId;

            /// <summary>
            /// モニタ論理ID
            /// </summary>
            public string LogicalID;

            public string AreaID;

            /// <summary>
            /// カメラ論理ID
            /// </summary>
            public string CamLogicalID;

            /// <summary>
            ///〔画像〕リアルタイム：LIVE
            ///　録画：PAUSE（録画モードで静止中の時）PLAYBACK（停止中でない時）
            /// </summary>
            public string VideoState;  //"LIVE" or "PLAYBACK"


            /// <summary>
            ///〔画像〕MonDev: 卓種別  k:卓, s: スクラブ卓, evt:特定事象, grp：グループモニタ卓
            ///MonState: 監視モード MTR: 単多, MTP:多多, GPS:ｸﾞﾙｰﾌﾟ連続自動巡回, DVR:録画画像
            /// </summary>
            public string MonDev;

            /// <summary>
            ///MonDev: 卓種別  k:卓, s: スクラブ卓, evt:特定事象, grp：グループモニタ卓
            ///MonState: 監視モード MTR: 単多, MTP:多多, GPS:ｸﾞﾙｰﾌﾟ連続自動巡回, DVR:録画画像
            /// </summary>
            public string MonState;  //"MTR"(単多),"MTP"(多多),"GPS"(ｸﾞﾙｰﾌﾟ連続自動巡回),"DVR"(録画画),"NML"(通常)

            public string AlmState;  //"ALM"(ｱﾗｰﾑ多画面),"None"    ※"None"はメッセ－ジ表示無し
        }

        /// <summary>
        /// Parsed server reply for one monitor; MonCamInfos stays null unless a MonDevInfo element
        /// was read.
        /// </summary>
        public struct MonDevInfo
        {
            public string Model;
            public string DivScreen;
            public string DivPattern;
            public List<MonCamInfo> MonCamInfos;
        };

        /// <summary>
        /// Returns the callback's result; without a callback it returns false with a null list,
        /// empty strings and an index of -1.
        /// </summary>
        private bool GetGroupInfo(string area, string lid, out List<MonitorItem> items, out string devId, out string title, out string devType, out int homemonitorgroupidx)
        {
            if (null != GetGroupInfoCall)
            {
                return this.GetGroupInfoCall(area, lid, out items, out devId, out title, out devType, out homemonitorgroupidx);
            }

            items = null;
            devId = string.Empty;
            title = string.Empty;
            devType = string.Empty;
            homemonitorgroupidx = -1;
            return false;
        }
        #endregion
        #region{Method}
        /// <summary>
            /// MonDevInfから画面デバイスに関する取得
            /// </summary>
            /// <param name="area"></param>
            /// <param name="mon"></param>
            /// <returns></returns>
        private bool GetMonDevInfo(int area, int mon, ref MonDevInfo retInfo)
        {
            Trace.WriteLine(this.GetType().FullName + "(" + area + "," + mon + ",ref retInfo) start");

            // Reads the property once into a local, so a concurrent change of ServerInfo cannot
            // swap the object in the middle of the call.
            XMLServerInfo tmpServerInfo = this.ServerInfo;

            if (null == tmpServerInfo)
            {
                return false;
            }

            try
            {
                // The server key combines area and monitor, for example area 3 and monitor 12 give
                // 30012.
                int monid = area * 10000 + mon;
                string resTelegram = tmpServerInfo.GetMonDevInfo(monid);
                if (false == string.IsNullOrEmpty(resTelegram))
                {
                    foreach (var cls in from n in XElement.Parse(resTelegram).Descendants("MonDevInfo") select n)
                    {
                        try
                        {
                            retInfo.Model = (string)cls.Attribute("Model");
                            retInfo.DivPattern = (string)cls.Attribute("DivPattern");
                            retInfo.DivScreen = (string)cls.Attribute("DivScreen");

                            // Reusing or clearing the list means that a retInfo passed in with old
                            // entries only gets the newly parsed ones.
                            if (null == retInfo.MonCamInfos)
                            {
                                retInfo.MonCamInfos = new List<MonCamInfo>();
                            }
                            else
                            {
                                retInfo.MonCamInfos.Clear();
                            }

                            foreach (var x in from n in cls.Descendants("MonCamInfo") select n)
                            {
                                MonCamInfo monInfo = new MonCamInfo();
                                monInfo.SWType = (string)x.Attribute("SWType");
                                monInfo.DevId = (string)x.Attribute("DevId");
                                monInfo.LogicalID = (string)x.Attribute("LogicalID");
                                monInfo.AreaID = (string)x.Attribute("AreaID");
                                monInfo.CamLogicalID = (string)x.Attribute("CamLogicalID");
                                monInfo.VideoState = (string)x.Attribute("VideoState");
                                monInfo.MonDev = (string)x.Attribute("MonDev");
                                monInfo.MonState = (string)x.Attribute("MonState");
                                monInfo.AlmState = (string)x.Attribute("AlmState");

                                retInfo.MonCamInfos.Add(monInfo);
                            }

                            // Only builds trace lines; a failure here is logged and does not
                            // change the result.
                            try
                            {
                                string tmp = this.GetType().FullName + "  MonDevInfo[";
                                if (null != retInfo.Model) tmp = tmp + "Model" + retInfo.Model;
                                if (null != retInfo.DivPattern) tmp = tmp + ",DivPattern:" + retInfo.DivPattern;
                                if (null != retInfo.DivScreen) tmp = tmp + ",DivScreen:" + retInfo.DivScreen;
                                tmp = tmp + "]";
                                Trace.WriteLine(tmp);

                                foreach (MonCamInfo monInfo in retInfo.MonCamInfos)
                                {
                                    tmp = this.GetType().FullName + "  MonCamInfo[";
                                    if (null != monInfo.SWType) tmp = tmp + "SWType" + monInfo.SWType + ",";
                                    if (null != monInfo.DevId) tmp = tmp + ",DevId:" + monInfo.DevId;
                                    if (null != monInfo.LogicalID) tmp = tmp + ",LogicalID:" + monInfo.LogicalID;
                                    if (null != monInfo.AreaID) tmp = tmp + ",AreaID:" + monInfo.AreaID;
                                    if (null != monInfo.CamLogicalID) tmp = tmp + ",CamLogicalID:" + monInfo.CamLogicalID;
                                    if (null != monInfo.VideoState) tmp = tmp + ",VideoState:" + monInfo.VideoState;
                                    if (null != monInfo.MonDev) tmp = tmp + ",MonDev:" + monInfo.MonDev;
                                    if (null != monInfo.MonState) tmp = tmp + ",MonState:" + monInfo.MonState;
                                    if (null != monInfo.AlmState) tmp = tmp + ",AlmState:" + monInfo.AlmState;
                                    tmp = tmp + "]";
                                    Trace.WriteLine(tmp);
                                }
                            }
                            catch (Exception exp)
                            {
                                Trace.WriteLine(exp.ToString());
                            }
                        }
                        catch
                        {
                            return false;
                        }
                        // Only the first MonDevInfo element in the reply is used.
                        break;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;

        }
        #endregion
        #region {Method}
        /// <summary>
        /// Selecting the cropping tab switches the window to content-sized and non-resizable, and
        /// any other tab restores the saved manual size and allows resizing.
        /// </summary>
        private void tabctrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TabControl)
            {
                object si = null;
                if (e.AddedItems.Count > 0)
                    si = e.AddedItems[0];

                if (null != si && si == this.tabitem_Cropping)
                {   //オートサイズモードにする
                    // The flag is set before the size changes, so Window_SizeChanged does not
                    // store the content-driven size as the user's size.
                    this._AutoWindowSize = true;

                    this.Width = double.NaN;
                    this.Height = double.NaN;

                    //ユーザーのサイズ変更を不可にする
                    this.ResizeMode = ResizeMode.NoResize;

                    //自動サイズ変更
                    this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                }
                else
                {
                    //ユーザーのサイズ変更可能にする
                    this.ResizeMode = ResizeMode.CanResize;

                    //手動サイズ変更
                    this.SizeToContent = System.Windows.SizeToContent.Manual;

                    // A NaN size from _windowSize lets WPF pick the size.
                    this.Width = _windowSize.Width;
                    this.Height = _windowSize.Height;

                    this._AutoWindowSize = false;
                }
            }
        }

        //オートサイズモード中か(モニタコントロールウインドウの最終サイズを保持しない)
        private bool _AutoWindowSize;

        /// <summary>
        /// Tracks the user's manual size so GetMointorControlCommonSetting and later tab switches
        /// can use it.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //マニュアルサイズ変更であればサイズを保存する
            if (!_AutoWindowSize)
            {
                this._windowSize.Width = this.ActualWidth;
                this._windowSize.Height = this.ActualHeight;
            }
        }
        #endregion
        #endregion
    }
}
