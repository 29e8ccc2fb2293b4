/*
 * Shows a grid of monitor panels (MonitorControlLayout), one per assigned monitor, and pads the
 * last row with blank panels whose MonID is negative so that every row is full. The two AddLayout
 * overloads and UpdateMonitorLayoutInfo turn string-valued monitor information into layout data
 * plus a camera ID and an alarm flag for each item. Removal, swap, drop and split handlers
 * rearrange or edit the grid's children, and most of them then run RemoveEmptyLayout,
 * UpdateLayoutColumn and AddEmptyLayout in that order so the padding matches the current column
 * count. Events raised by the panels are forwarded as this control's own events. The shared tables
 * and settings are handed to each new assigned panel, and an image from a drag-drop is held in
 * postedImage until UpdateCamera confirms the matching camera switch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using CALRIVEX.control.GUI.LPanel.Properties;
using static CALRIVEX.control.GUI.LPanel.SimpleOperationWindow;

namespace CALRIVEX.control.GUI.LPanel {
    /// <summary>
    /// UCMonitorControl.xaml の相互作用ロジック
    /// </summary>
    public partial class UCMonitorControl : UserControl {
        #region Members
        // 個別レイアウトウインドウを開いたときのモニタ・カメラ表示パーツ最大表示数
        private int _LayoutHorizontalMaxCount = 4;
        /// <summary>
        /// Backing field for MonitorControlCustomizeSetting. While it is null, both AddLayout
        /// overloads skip the check on the maximum number of assigned monitors.
        /// </summary>
        ClsMonitorControlCustomizeSetting _MonitorControlCustomizeSetting;

        /// <summary>
        /// Copies of the recorder-history and camera-ID tables, made with DataTable.Copy in the Set
        /// methods below, are handed to every panel built by AddLayout. Each field is null until it
        /// is set, and again after it is set with null.
        /// </summary>
        protected DataTable backupHistory = null;
        protected DataTable ASR500CamID = null;
        protected DataTable VISVRCamID = null;

        /// <summary>
        /// Holds at most one pending dropped image, keyed by area, monitor and camera.
        /// layout_PostDroppedImage fills it and UpdateCamera either shows it or clears it.
        /// </summary>
        private MonitorControlPostedDragDropImage postedImage = new MonitorControlPostedDragDropImage();
        #endregion

        #region Constructor & Event

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UCMonitorControl() {
            // Must run first, because ucUpDownColumnNum and ufgrd_Layouts are created by the XAML
            // loaded here.
            InitializeComponent();
            // 全般レイアウト列数設定用
            ucUpDownColumnNum.MaxNumber = 64;
            // The starting range is 1 to 64 columns, and UpdateFromCustomSettings later replaces
            // the maximum with LayoutMaxNum.
            ucUpDownColumnNum.MinNumber = 1;
            // "D2" pads to two digits, so the default of 4 is shown as "04".
            ucUpDownColumnNum.ToStringFormat = "D2";
            ucUpDownColumnNum.DisplayNumber = LayoutHorizontalMaxCount;
            // The grid is still empty here, so only the column count is applied and no blank
            // padding is needed.
            UpdateLayoutColumn();
        }

        /// <summary>
        /// 分割変更イベント
        /// </summary>
        public event EventHandler OnSeparateChange;

        /// <summary>
        /// モニタ選択イベント
        /// </summary>
        public event EventHandler<MonitorControlMonSelEventArgs> OnMonitorSelect;

        /// <summary>
        /// カメラ選択イベント
        /// </summary>
        public event EventHandler<MonitorControlCamSelEventArgs> OnCameraSelect;

        /// <summary>
        /// レイアウト追加要求イベント
        /// </summary>
        public event EventHandler<MonitorControlAddLayoutEventArgs> RequireAddLayout;

        /// <summary>
        /// レイアウト情報更新要求イベント
        /// </summary>
        public event EventHandler RequireUpdateLayoutInfo;
        #endregion

        #region Properties

        /// <summary>
        /// レイアウトウインドウ水平方向最大数
        /// </summary>
        public int LayoutHorizontalMaxCount {
            // Changing this value rebuilds the blank padding for the new column count.
            get { return _LayoutHorizontalMaxCount; }
            set {
                _LayoutHorizontalMaxCount = value;
                // The value is written to the up/down control only when it differs, so a value
                // that came from that control is not set on it again.
                if (ucUpDownColumnNum.DisplayNumber != _LayoutHorizontalMaxCount) {
                    ucUpDownColumnNum.DisplayNumber = _LayoutHorizontalMaxCount;
                }
                // Grid children may only be touched on the UI thread. From another thread the
                // rebuild is queued with BeginInvoke, so it runs after the setter has returned.
                if (Dispatcher.CheckAccess()) {
                    // Trailing blanks are stripped before the column change so the padding is
                    // recomputed from scratch. For example, 5 assigned panels in 4 columns carry 3
                    // blanks; switching to 3 columns removes those 3 and adds 1, because 5 % 3 =
                    // 2.
                    RemoveEmptyLayout();
                    UpdateLayoutColumn();
                    AddEmptyLayout();
                }
                else {
                    Dispatcher.BeginInvoke((Action)(() => {
                        RemoveEmptyLayout();
                        UpdateLayoutColumn();
                        AddEmptyLayout();
                    }));
                }
            }
        }

        /// <summary>
        /// BaseControllXMLプロパティ
        /// </summary>
        public CALRIVEX.Lib.XML.XMLServerInfo XML_INFO { get; set; }

        /// <summary>
        /// カスタマイズ設定
        /// </summary>
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting {
            get { return _MonitorControlCustomizeSetting; }
            // The setter also pushes the new maximum to the column up/down control. Panels receive
            // this setting when they are created.
            set {
                _MonitorControlCustomizeSetting = value;
                UpdateFromCustomSettings();
            }
        }

        /// <summary>
        /// 全体のカメラテーブルのプロパティ
        /// </summary>
        public DataTable GlobalCamTable { get; set; }

        #endregion

        #region Public

        /// <summary>
        /// レイアウトウィンドウの追加（モニタ接続変更要求用）
        /// </summary>
        /// <param name="info">モニタの接続情報（区分・パターン・モニタノードリスト・表示カメラリスト、等）</param>
        /// <param name="title">モニタの名称</param>
        /// <returns>int:実施結果
        ///  0 = OK
        ///  -1 = NG、モニタ割り当て最大値超過
        ///  -3 = 同じモニタが設定済み
        /// </returns>
        public int AddLayout(MonDevInfo info, string title) {
            // モニタの接続情報から必要な情報を取得・補完する

            int iDiv = -1;
            // int.TryParse leaves 0 in its out value on failure, so -1 is set explicitly to mean
            // "unknown" rather than a real division value of 0.
            if (!int.TryParse(info.DivScreen, out iDiv))
                iDiv = -1;

            int iPtn = -1;
            if (!int.TryParse(info.DivPattern, out iPtn))
                iPtn = -1;

            // The area is taken from the first entry only and stays -1 when there are no entries
            // or the value does not parse.
            int iAreaId = -1;
            if (info.MonCamInfos.Count > 0)
                if (!int.TryParse(info.MonCamInfos[0].AreaID, out iAreaId))
                    iAreaId = -1;

            int iMonId = -1;
            int iCamId = -1;
            Boolean isAlarm;
            // Three parallel lists indexed by entry position: monitor ID, camera ID and alarm
            // flag, each -1 or false when a value is unparsable.
            List<int> listMon = new List<int>();
            List<int> listCam = new List<int>();
            List<Boolean> listIsAlarm = new List<bool>();

            // モニタとカメラの分割数が一致しない場合は、常にモニタに合わせる

            foreach (var mon in info.MonCamInfos) {
                if (!int.TryParse(mon.LogicalID, out iMonId))
                    iMonId = -1;
                listMon.Add(iMonId);

                if (!int.TryParse(mon.CamLogicalID, out iCamId))
                    iCamId = -1;
                listCam.Add(iCamId);

                isAlarm = false;
                // An item counts as in alarm only when AlmState equals the name of
                // AlmStateType.ALM. Null, empty or any other text gives false.
                if (!string.IsNullOrEmpty(mon.AlmState)) {
                    if (mon.AlmState == MonCamInfo.AlmStateType.ALM.ToString()) {
                        isAlarm = true;
                    }
                }
                listIsAlarm.Add(isAlarm);
            }

            // An info with no monitor entries is rejected with the same -1 that is used for
            // exceeding the maximum.
            if (listMon.Count < 1) {
                return -1;
            }

            // MonID is the first entry's logical ID and MonNum is the entry count. For example,
            // three entries with IDs 5, 6 and 7 give MonID 5 and MonNum 3.
            MonitorControlLayoutData layoutdata = new MonitorControlLayoutData();
            layoutdata.Area = iAreaId;
            layoutdata.MonID = listMon[0];
            layoutdata.MonNum = listMon.Count;
            layoutdata.DivNum = iDiv;
            layoutdata.SelectNum = iPtn;
            layoutdata.Model = info.Model;
            layoutdata.Title = title;

            // 既存モニタ割当数をチェック
            if (MonitorControlCustomizeSetting != null && layoutdata.MonID >= 0) {
                // Only panels with MonID >= 0 are counted, so blank padding does not use up the
                // allowance. With LayoutMaxNum 8 and 8 assigned panels, the call returns -1.
                int nConnectedNum = 0;
                foreach (var o in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = o as MonitorControlLayout;
                    if (layout != null && layout.GetLayoutData().MonID >= 0) {
                        nConnectedNum++;
                    }
                }
                if (nConnectedNum >= MonitorControlCustomizeSetting.LayoutMaxNum) {
                    return -1;
                }
            }

            // 同一指定の追加対応
            foreach (UIElement ele in ufgrd_Layouts.Children) {
                // A panel with the same Area and MonID is rejected with -3. Unlike the int
                // overload, this check also runs when MonID is negative.
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null) {
                    MonitorControlLayoutData current = layout.GetLayoutData();
                    if (layoutdata.Area == current.Area && layoutdata.MonID == current.MonID) {
                        // 同じモニタに対して再度アサインされないようにしています
                        return -3;
                    }
                }
            }

            // The panel is wired to the same six handlers that WindowClosing later detaches.
            MonitorControlLayout monlayout = new MonitorControlLayout();
            monlayout.RequireLayputSwap += layout_RequireLayoutSwap;
            monlayout.RequireAddLayout += layout_RequireAddLayout;
            monlayout.OnMonitorSelect += layout_OnMonitorSelect;
            monlayout.OnCameraSelect += layout_OnCameraSelect;
            monlayout.RequireDeleteLayout += layout_RequireDeleteLayout;
            monlayout.PostDroppedImage += layout_PostDroppedImage;
            monlayout.XML_INFO = XML_INFO;
            monlayout.MonitorControlCustomizeSetting = MonitorControlCustomizeSetting;
            monlayout.GlobalCamTable = GlobalCamTable;
            // These are this control's stored copies of the tables, so the panel gets whatever the
            // last Set call provided, or null.
            monlayout.SetRecorderHistory(backupHistory);
            monlayout.SetASR500CamID(ASR500CamID);
            monlayout.SetVISVRCamID(VISVRCamID);
            // The layout data is applied after the shared inputs have been assigned.
            monlayout.SetLayoutData(layoutdata);

            // 最後尾の空き領域を埋める場合は同じAreaのを表示(グレーのため)
            List<UIElement> sortLayout = new List<UIElement>();
            // The new panel takes the place of the first blank (MonID < 0) and that blank is
            // dropped, with later panels kept in order. For example, [A, B, blank, blank] becomes
            // [A, B, new, blank]. If there is no blank, the panel is simply appended.
            bool reordered = false;
            foreach (var o in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = (o as UIElement) as MonitorControlLayout;
                if (layout != null) {
                    if (reordered) {
                        sortLayout.Add(layout);
                    }
                    else {
                        if (layout.GetLayoutData().MonID < 0) {
                            sortLayout.Add(monlayout);
                            reordered = true;
                        }
                        else {
                            sortLayout.Add(layout);
                        }
                    }
                }
            }
            if (reordered) {
                // The panel collection has no reorder operation, so the new order is applied by
                // clearing the collection and re-adding every panel.
                ufgrd_Layouts.Children.Clear();
                foreach (MonitorControlLayout layout in sortLayout) {
                    ufgrd_Layouts.Children.Add(layout);
                }
            }
            else {
                ufgrd_Layouts.Children.Add(monlayout);
            }

            // The padding is recomputed because the new panel may have used up a blank or started
            // a new row.
            RemoveEmptyLayout();

            // 画面表示列数を更新
            UpdateLayoutColumn();

            AddEmptyLayout();

            // 追加した個別モニタ内のアイテムにカメラ情報を設定
            var item = monlayout.Items;
            // Camera IDs and alarm flags are assigned to items by position, and the item count
            // decides the outcome. Four items with cameras 10 and 11 get 10, 11, -1 and -1, and
            // entries beyond the item count are ignored.
            for (int i = 0; i < item.Count; i++) {
                var itemdata = item[i].GetItemData();
                if (i < listCam.Count) {
                    itemdata.CamID = listCam[i];
                }
                else {
                    itemdata.CamID = -1;
                }
                // The modified item data takes effect through SetItemData.
                item[i].SetItemData(itemdata);

                if (i < listIsAlarm.Count) {
                    item[i].IsAlarm = listIsAlarm[i];
                }
                else {
                    item[i].IsAlarm = false;
                }
            }
            return 0;
        }

        /// <summary>
        /// レイアウトウィンドウの追加（トランザクション連動用）
        /// </summary>
        /// <param name="areaID">追加するディスプレイコントロールID（おそらく0スタート）</param>
        /// <param name="monitorID">モニタID</param>
        /// <returns>int:実施結果
        ///  0 = OK
        ///  -1 = モニタ割り当て最大値超過、再割当済み
        /// </returns>
        public int AddLayout(int areaID, int monitorID) {
            // Only Area and MonID are filled in; every other layout field keeps the default of
            // MonitorControlLayoutData.
            MonitorControlLayoutData layoutdata = new MonitorControlLayoutData() {
                Area = areaID,
                MonID = monitorID
            };

            // 既存モニタ割当数をチェック
            if (MonitorControlCustomizeSetting != null && layoutdata.MonID >= 0) {
                // The same assigned-panel count as in the other overload is used; blank panels are
                // not counted.
                int nConnectedNum = 0;
                foreach (var o in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = o as MonitorControlLayout;
                    if (layout != null && layout.GetLayoutData().MonID >= 0) {
                        nConnectedNum++;
                    }
                }
                if (nConnectedNum >= MonitorControlCustomizeSetting.LayoutMaxNum) {
                    // 指定可能最大モニタ数を超過しているため指定を行なわない
                    return (-1);
                }
            }
            // 同一指定の追加対応
            if (layoutdata.MonID >= 0) {
                // The duplicate check runs only for a non-negative MonID, and a match returns -1
                // here, not -3.
                foreach (UIElement ele in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = ele as MonitorControlLayout;
                    if (layout != null) {
                        MonitorControlLayoutData current = layout.GetLayoutData();
                        if (layoutdata.Area == current.Area && layoutdata.MonID == current.MonID) {
                            // 同じモニタに対して再度アサインされないようにしています
                            return (-1);
                        }
                    }
                }
            }

            MonitorControlLayout monlayout = new MonitorControlLayout();
            monlayout.RequireLayputSwap += layout_RequireLayoutSwap;
            monlayout.RequireAddLayout += layout_RequireAddLayout;
            monlayout.OnMonitorSelect += layout_OnMonitorSelect;
            monlayout.OnCameraSelect += layout_OnCameraSelect;
            monlayout.RequireDeleteLayout += layout_RequireDeleteLayout;
            monlayout.PostDroppedImage += layout_PostDroppedImage;
            monlayout.XML_INFO = XML_INFO;
            monlayout.MonitorControlCustomizeSetting = MonitorControlCustomizeSetting;
            monlayout.GlobalCamTable = GlobalCamTable;
            monlayout.SetRecorderHistory(backupHistory);
            monlayout.SetASR500CamID(ASR500CamID);
            monlayout.SetVISVRCamID(VISVRCamID);
            // This overload appends the panel after any existing blanks and only refreshes the
            // column count, with no re-padding. It also adds the panel to the grid before
            // SetLayoutData runs.
            ufgrd_Layouts.Children.Add(monlayout);
            monlayout.SetLayoutData(layoutdata);
            // 画面表示列数を更新
            UpdateLayoutColumn();

            return 0;
        }

        /// <summary>
        /// レイアウトウィンドウの削除
        /// </summary>
        /// <returns>削除したレイアウトウィンドウ数</returns>
        public int RemoveLayoutSelected() {
            int nTotal = 0;
            // The panels are collected first because removing children while enumerating the
            // collection would invalidate the enumerator.
            List<UIElement> listRemMon = new List<UIElement>();
            foreach (UIElement ele in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null && layout.IsSelected) {
                    listRemMon.Add(ele);
                }
            }
            // The returned count includes any selected blank panels.
            nTotal = listRemMon.Count;
            foreach (UIElement ele in listRemMon) {
                ufgrd_Layouts.Children.Remove(ele);
            }
            // 先頭のモニタが残っている場合は、それを選択状態にする
            SelectTopMonitor();

            RemoveEmptyLayout();
            // 画面表示列数を更新
            UpdateLayoutColumn();
            AddEmptyLayout();

            return nTotal;
        }

        /// <summary>
        /// レイアウトウィンドウの全件削除
        /// </summary>
        /// <returns>削除したレイアウトウィンドウ数</returns>
        public int RemoveLayoutAll() {
            // The count includes blank padding. Nothing is detached from events and no padding is
            // rebuilt after the clear.
            int nTotal = ufgrd_Layouts.Children.Count;
            ufgrd_Layouts.Children.Clear();
            return nTotal;
        }

        /// <summary>
        /// モニタ関係情報の更新
        /// </summary>
        /// <param name="info">モニタの接続情報（区分・パターン・モニタノードリスト・表示カメラリスト、等）</param>
        /// <param name="title">モニタの名称</param>
        /// <param name="withDispImageUpdate">表示画像の再セット要フラグ</param>
        /// <returns>実施結果
        /// 0 = OK（レイアウト内に該当情報なしの場合も含む）
        /// -1 = モニタ情報なし
        /// </returns>
        public int UpdateMonitorLayoutInfo(MonDevInfo info, string title, bool withDispImageUpdate) {
            // モニタの接続情報から必要な情報を取得・補完する

            int iDiv = -1;
            // Parsing matches AddLayout(MonDevInfo, string), including the explicit -1 when
            // TryParse fails.
            if (!int.TryParse(info.DivScreen, out iDiv))
                iDiv = -1;

            int iPtn = -1;
            if (!int.TryParse(info.DivPattern, out iPtn))
                iPtn = -1;

            int iAreaId = -1;
            // Unlike AddLayout, a null MonCamInfos is tolerated here and ends in the -1 return
            // below.
            if ((info.MonCamInfos != null) && (info.MonCamInfos.Count > 0))
                if (!int.TryParse(info.MonCamInfos[0].AreaID, out iAreaId))
                    iAreaId = -1;

            int iMonId = -1;
            int iCamId = -1;
            Boolean isAlarm;
            List<int> listMon = new List<int>();
            List<int> listCam = new List<int>();
            List<Boolean> listIsAlarm = new List<bool>();

            // モニタとカメラの分割数が一致しない場合は、常にモニタに合わせる
            if (info.MonCamInfos != null) {
                foreach (var mon in info.MonCamInfos) {
                    if (!int.TryParse(mon.LogicalID, out iMonId))
                        iMonId = -1;
                    listMon.Add(iMonId);

                    if (!int.TryParse(mon.CamLogicalID, out iCamId))
                        iCamId = -1;
                    listCam.Add(iCamId);

                    isAlarm = false;
                    if (!string.IsNullOrEmpty(mon.AlmState)) {
                        if (mon.AlmState == MonCamInfo.AlmStateType.ALM.ToString()) {
                            isAlarm = true;
                        }
                    }
                    listIsAlarm.Add(isAlarm);
                }
            }
            if (listMon.Count < 1) {
                return -1;
            }
            MonitorControlLayout layout = null;
            // The target panel is the first one whose Area and MonID match the area and the first
            // monitor ID. When none matches, nothing changes and 0 is still returned.
            foreach (var element in ufgrd_Layouts.Children) {
                MonitorControlLayout currlayout = element as MonitorControlLayout;
                if (currlayout != null) {
                    MonitorControlLayoutData current = currlayout.GetLayoutData();
                    if (current.Area == iAreaId && current.MonID == listMon[0]) {
                        layout = currlayout;
                        break;
                    }
                }
            }

            if (layout != null) {
                // Every basic field is overwritten with the freshly parsed values, so fields that
                // failed to parse become -1 even if they were valid before.
                MonitorControlLayoutData layoutdata = layout.GetLayoutData();
                layoutdata.Area = iAreaId;
                layoutdata.MonID = listMon[0];
                layoutdata.MonNum = listMon.Count;
                layoutdata.DivNum = iDiv;
                layoutdata.SelectNum = iPtn;
                layoutdata.Model = info.Model;
                layoutdata.Title = title;
                // 基本情報設定
                layout.SetLayoutData(layoutdata);

                RemoveEmptyLayout();
                // 画面表示列数を更新
                UpdateLayoutColumn();
                AddEmptyLayout();

                // 追加した個別モニタ内のアイテムにカメラ情報を設定
                var item = layout.Items;
                // Camera IDs and alarm flags are mapped by position, as in AddLayout: items beyond
                // the entries get -1 and no alarm.
                for (int i = 0; i < item.Count; i++) {
                    var itemdata = item[i].GetItemData();
                    if (i < listCam.Count) {
                        itemdata.CamID = listCam[i];
                    }
                    else {
                        itemdata.CamID = -1;
                    }
                    item[i].SetItemData(itemdata);

                    if (i < listIsAlarm.Count) {
                        item[i].IsAlarm = listIsAlarm[i];
                    }
                    else {
                        item[i].IsAlarm = false;
                    }
                }

                // Item images are refreshed only when the caller asks, so metadata-only updates
                // leave the current images in place.
                if (withDispImageUpdate) {
                    layout.UpdateItemsImage();
                }
            }

            return 0;
        }

        /// <summary>
        /// モニタ選択状態の更新
        /// </summary>
        /// <param name="AreaID">Area情報</param>
        /// <param name="MonitorLogicalID">Monitor選択状態</param>
        /// <returns>Hit結果</returns>
        public bool UpdateMonitorSelection(string AreaID, string MonitorLogicalID) {

            bool ret = false;

            try {
                // int.Parse throws on null or non-numeric text. The catch below then logs the
                // error and returns false before any selection has changed, because both values
                // are parsed before the loop.
                int areaid = int.Parse(AreaID);
                int monid = int.Parse(MonitorLogicalID);

                // Matching is done per item, not per panel layout data. A panel is selected when
                // any of its items has the given Area and MonID, and every other item and panel is
                // deselected, so several panels can end up selected.
                foreach (UIElement element in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = element as MonitorControlLayout;
                    if (layout != null) {
                        bool isLayoutSeleced = false;
                        foreach (var data in layout.Items) {
                            var lydata = data.GetItemData();
                            if (lydata.Area == areaid && lydata.MonID == monid) {
                                data.IsSelected = true;
                                isLayoutSeleced = true;
                                ret = true;

                            }
                            else {
                                data.IsSelected = false;
                            }
                        }
                        if (isLayoutSeleced) {
                            layout.IsSelected = true;
                        }
                        else {
                            layout.IsSelected = false;
                        }
                    }
                }
            }
            catch (Exception e2) {
                Trace.WriteLine(e2.ToString());
            }
            return ret;
        }

        /// <summary>
        /// モニタ表示画面上に表示しているカメラの切り替え処理
        /// </summary>
        /// <param name="AreaID"></param>
        /// <param name="MonitorLogicalID"></param>
        /// <param name="CameraLogicalID"></param>
        /// <returns></returns>
        public bool UpdateCamera(string AreaID, string MonitorLogicalID, string CameraLogicalID) {
            try {
                // Unparsable arguments throw here and lead to the false return, with any pending
                // image discarded.
                int areaid = int.Parse(AreaID);
                int monid = int.Parse(MonitorLogicalID);
                int camid = int.Parse(CameraLogicalID);
                foreach (UIElement element in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = element as MonitorControlLayout;
                    if (layout != null) {
                        // Only the first item whose Area and MonID match gets the new camera, and
                        // the method returns immediately after it.
                        foreach (var item in layout.Items) {
                            var mylydata = item.GetItemData();
                            if (mylydata.Area == areaid && mylydata.MonID == monid) {
                                mylydata.CamID = camid;
                                item.SetItemData(mylydata);
                                // The pending image is shown only when its area, monitor and
                                // camera all match. Otherwise it stays pending on this true path.
                                if (postedImage.Area == areaid && postedImage.MonID == monid &&
                                    postedImage.CamID == camid) {
                                    item.SetDispImage(postedImage.Img);
                                    postedImage.CleanUp();
                                }
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e2) {
                Trace.WriteLine(e2.ToString());
            }
            // When no item matched or parsing failed, any pending dropped image is discarded.
            postedImage.CleanUp();
            return false;
        }

        /// <summary>
        /// 現在選択しているレイアウト情報の取得
        /// </summary>
        public MonitorControlLayout GetSelectedLayout() {
            try {
                // Returns the first selected panel in grid order, or null when none is selected.
                foreach (UIElement ele in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = ele as MonitorControlLayout;
                    if (layout != null && layout.IsSelected) {
                        return layout;
                    }
                }
                return null;
            }
            catch (Exception ex) {
                Trace.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 現在の全レイアウト情報の取得
        /// </summary>
        public List<MonitorControlLayoutData> GetLayoutDataList() {
            // Blank padding panels are included, in grid order.
            var ret = new List<MonitorControlLayoutData>();
            foreach (UIElement ele in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null) {
                    ret.Add(layout.GetLayoutData());
                }
            }
            return ret;
        }

        /// <summary>
        /// 現在の全レイアウト情報（Area情報のみ）の取得
        /// </summary>
        public List<int> GetLayoutAreaList() {
            // Distinct areas are listed in order of first appearance. Blank panels add the area
            // that AddEmptyLayout gave them, taken from the first assigned panel or 0.
            var ret = new List<int>();
            foreach (UIElement ele in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null) {
                    int area = layout.GetLayoutData().Area;
                    if (ret.Contains(area) == false) {
                        ret.Add(area);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        ///   バックアップ履歴情報の受け渡し
        /// </summary>
        /// <param name="dt"></param>
        public void SetRecorderHistory(DataTable dt) {
            // A null table clears only the stored copy; panels already in the grid keep whatever
            // table they were given before.
            if (dt == null) {
                backupHistory = null;
                return;
            }

            if (backupHistory != null) {
                backupHistory = null;
            }
            // The copy is kept for panels created later, while the existing panels, blanks
            // included, receive the caller's table itself.
            backupHistory = dt.Copy();
            
            foreach (UIElement ele in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null) {
                    layout.SetRecorderHistory(dt);
                }
            }

            
        }

        /// <summary>
        /// Follows the same pattern as SetRecorderHistory: null clears only the stored copy, and
        /// otherwise a copy is stored and the caller's table is passed to the existing panels.
        /// </summary>
        public void SetASR500CamID(DataTable dt) {
            if (dt == null) {
                ASR500CamID = null;
                return;
            }
            if (ASR500CamID != null) {
                ASR500CamID = null;
            }
            ASR500CamID = dt.Copy();

            foreach (UIElement ele in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null) {
                    layout.SetASR500CamID(dt);
                }
            }

            
        }

        /// <summary>
        /// Follows the same pattern as SetRecorderHistory, for the VISVRCamID table.
        /// </summary>
        public void SetVISVRCamID(DataTable dt) {
            if (dt == null) {
                VISVRCamID = null;
                return;
            }
            if (VISVRCamID != null) {
                VISVRCamID = null;
            }
            VISVRCamID = dt.Copy();

            foreach (UIElement ele in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null) {
                    layout.SetVISVRCamID(dt);
                }
            }


        }

        /// <summary>
        /// ウィンドウクローズ時の後処理
        /// </summary>
        public void WindowClosing() {
            // Each panel's own WindowClosing runs before its handlers are detached. Removing a
            // handler that was never attached, as on blank panels, does nothing.
            if ((ufgrd_Layouts != null) && (ufgrd_Layouts.Children != null)) {
                foreach (object o in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = o as MonitorControlLayout;
                    if (layout != null) {
                        layout.WindowClosing();
                        layout.RequireLayputSwap -= layout_RequireLayoutSwap;
                        layout.RequireAddLayout -= layout_RequireAddLayout;
                        layout.OnMonitorSelect -= layout_OnMonitorSelect;
                        layout.OnCameraSelect -= layout_OnCameraSelect;
                        layout.RequireDeleteLayout -= layout_RequireDeleteLayout;
                        layout.PostDroppedImage -= layout_PostDroppedImage;
                    }
                }
            }

            // Clearing the grid after the handlers are detached leaves no panel wired to this
            // control.
            ufgrd_Layouts.Children.Clear();
        }
        #endregion

        #region 各種ボタン及びイベントハンドラ
        /// <summary>
        /// レイアウト情報更新ボタンイベント
        /// RequireUpdateLayoutInfoイベントを発行
        /// </summary>
        private void btn_UpdateLayout_Click(object sender, RoutedEventArgs e) {
            // The owner of this control decides how to refresh the layouts; nothing happens here
            // without a subscriber.
            if (RequireUpdateLayoutInfo != null) {
                RequireUpdateLayoutInfo(this, new EventArgs());
            }
        }

        /// <summary>
        /// レイアウトの削除
        /// </summary>
        private void btn_DeleteRayout_Click(object sender, RoutedEventArgs e) {
            RemoveLayoutSelected();
        }

        /// <summary>
        /// レイアウトの分割数変更
        /// </summary>
        private void btn_split_Click(object sender, RoutedEventArgs e) {
            // Only the first selected panel supplies the title and model; without a selection the
            // click does nothing.
            MonitorControlLayout selectedLayout = null;
            foreach (UIElement element in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = element as MonitorControlLayout;
                if (layout != null && layout.IsSelected) {
                    selectedLayout = layout;
                    break;
                }
            }
            if (selectedLayout != null) {
                // A new style window is opened on each click, and its handlers are removed again
                // in msw_onCloseWindow.
                MonitorStyleWindow msw = new MonitorStyleWindow();
                msw.onMonitoDivided += msw_onMonitoDivided;
                msw.onCloseWindow += msw_onCloseWindow;

                // カーソルの位置を取得
                var p = new Point();
                // The mouse position relative to this control is converted to screen coordinates
                // and used as the window's top-left corner.
                p = Mouse.GetPosition(this);
                p = this.PointToScreen(p);

                // Get Title
                var data = selectedLayout.GetLayoutData();
                string title = data.Title;

                // ウィンドウに反映
                if (data.Model.Contains("ASM970")) {
                    msw.SelectMonitorID(MonDevice.ASM);
                    msw.label1.Text = Properties.Resources.msg1214 + "ASM970" + Properties.Resources.msg1215 + title + Properties.Resources.msg1216;
                }
                else {
                    msw.SelectMonitorID(MonDevice.GXD);
                    msw.label1.Text = Properties.Resources.msg1214 + "GXD400" + Properties.Resources.msg1215 + title + Properties.Resources.msg1216;
                }
                msw.Top = p.Y;
                msw.Left = p.X;
                // ウィンドウを開く
                msw.Show();
            }
        }

        /// <summary>
        /// ドラッグ中 イベント
        /// </summary>
        private void ufgrd_Layouts_DragOver(object sender, DragEventArgs e) {
            //本当にドラッグできるか検査
            if (e.Data.GetDataPresent(typeof(MonitorControlLayoutDataDragInfo)) == true) {
                // A null source means the drag came from outside any panel and shows Copy. A drag
                // from another panel shows Move, which LayoutDroped then ignores.
                if ((e.Data.GetData(typeof(MonitorControlLayoutDataDragInfo)) as MonitorControlLayoutDataDragInfo).source == null) {
                    e.Effects = DragDropEffects.Copy;
                }
                else {
                    e.Effects = DragDropEffects.Move;
                }
                // Marked as handled so the chosen effect is kept. When the data format is absent,
                // the effect is left untouched.
                e.Handled = true;
            }
        }

        /// <summary>
        /// ドロップ時 イベント
        /// </summary>
        private void ufgrd_Layouts_Drop(object sender, DragEventArgs e) {
            // dropData is null when the dragged data is not MonitorControlLayoutDataDragInfo, and
            // such drops are left unhandled.
            var dropData = e.Data.GetData(typeof(MonitorControlLayoutDataDragInfo)) as MonitorControlLayoutDataDragInfo;
            if (dropData != null) {
                LayoutDroped(dropData);
                e.Handled = true;
            }
        }

        /// <summary>
        /// レイアウト分割ウインドウクローズイベント
        /// </summary>
        void msw_onCloseWindow(object sender, EventArgs e) {
            // The handlers are removed so the closed window no longer holds a reference back to
            // this control.
            var msw = sender as MonitorStyleWindow;
            if (msw != null) {
                msw.onMonitoDivided -= msw_onMonitoDivided;
                msw.onCloseWindow -= msw_onCloseWindow;
                msw = null;
            }
            e = null;
        }

        /// <summary>
        /// レイアウト分割イベント
        /// </summary>
        void msw_onMonitoDivided(object sender, RoutedEventArgs e) {
            // Subscribers are notified first, with the style window as sender, before the grid is
            // updated.
            if (OnSeparateChange != null) {
                OnSeparateChange(sender, e);
            }

            MonitorStyleWindow msw = sender as MonitorStyleWindow;
            if (msw != null) {
                // Every selected panel, not only the first, receives the new division number and
                // style, and it stays in the grid so its area keeps its place.
                short monitorNumber = msw.MonitorNumber;
                short monitorStyle = msw.MonitorStyle;
                foreach (UIElement element in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = element as MonitorControlLayout;
                    if (layout != null && layout.IsSelected) {
                        MonitorControlLayoutData data = layout.GetLayoutData();
                        data.DivNum = monitorNumber;
                        data.SelectNum = monitorStyle;
                        layout.SetLayoutData(data);
                        // 分割設定を保持させるため、モニタエリア(個別レイアウトウインドウ)は削除と再分割は行わない
                    }
                }
            }
        }

        /// <summary>
        /// レイアウトウィンドウ スワップ指示
        /// </summary>
        private void layout_RequireLayoutSwap(object sender, MonitorControlLayoutSwapEventArgs e) {
            int nIndexTarget = -1;
            int nIndexSource = -1;
            // Indexes are found by reference. When Target and Source are the same panel, the
            // else-if leaves the source index at -1, so the swap does nothing.
            for (int i = 0; i < ufgrd_Layouts.Children.Count; i++) {
                if (ufgrd_Layouts.Children[i] == e.Target) {
                    nIndexTarget = i;
                }
                else if (ufgrd_Layouts.Children[i] == e.Source) {
                    nIndexSource = i;
                }
            }
            // Nothing happens unless both panels are still in the grid.
            if (nIndexTarget >= 0 && nIndexSource >= 0) {
                List<MonitorControlLayout> layoutlist = new List<MonitorControlLayout>();
                foreach (MonitorControlLayout layout in ufgrd_Layouts.Children) {
                    layoutlist.Add(layout);
                }
                MonitorControlLayout work = layoutlist[nIndexTarget];
                layoutlist[nIndexTarget] = layoutlist[nIndexSource];
                layoutlist[nIndexSource] = work;

                // As in AddLayout, the new order is applied by clearing the collection and
                // re-adding every panel.
                ufgrd_Layouts.Children.Clear();
                foreach (MonitorControlLayout layout in layoutlist) {
                    ufgrd_Layouts.Children.Add(layout);
                }
            }
        }

        /// <summary>
        /// レイアウトウィンドウ 追加指示
        /// </summary>
        private void layout_RequireAddLayout(object sender, MonitorControlAddLayoutEventArgs e) {
            // The originating panel is passed on as sender, not this control.
            if (RequireAddLayout != null) {
                RequireAddLayout(sender, e);
            }
        }

        /// <summary>
        /// モニタ選択イベントアクセプター
        /// </summary>
        private void layout_OnMonitorSelect(object sender, MonitorControlMonSelEventArgs e) {
            // Forwards with the original sender; SelectTopMonitor also uses this path, passing
            // this control as sender.
            if (OnMonitorSelect != null) {
                OnMonitorSelect(sender, e);
            }
        }

        /// <summary>
        /// カメラ選択イベントアクセプター
        /// </summary>
        private void layout_OnCameraSelect(object sender, MonitorControlCamSelEventArgs e) {
            // Forwards camera selection from a panel with the original sender.
            if (OnCameraSelect != null) {
                OnCameraSelect(sender, e);
            }
        }

        /// <summary>
        /// レイアウトウィンドウ削除ボタン押下
        /// </summary>
        private void layout_RequireDeleteLayout(object sender, EventArgs e) {
            MonitorControlLayout layout = sender as MonitorControlLayout;
            if (layout != null) {
                // The selection state is read before removal so that, if the removed panel was
                // selected, selection can move to the first remaining assigned panel.
                bool bSelected = layout.IsSelected;
                ufgrd_Layouts.Children.Remove(layout);

                if (bSelected) {
                    SelectTopMonitor();
                }
                // 画面表示列数を更新
                RemoveEmptyLayout();
                // For example, removing one of 6 panels in 4 columns leaves 5 (plus old blanks
                // stripped first), so 3 blanks are added to fill the second row.
                UpdateLayoutColumn();
                AddEmptyLayout();
            }
        }

        /// <summary>
        /// 表示列数数値テキスト用のUp/Downボタン押下イベント
        /// </summary>
        private void TextBoxWithUpDownButton_DispChanged(object sender, EventArgs e) {
            TextBoxWithUpDownButton parts = sender as TextBoxWithUpDownButton;
            if (parts != null) {
                // Assigning the property runs the full strip, column update and re-pad sequence.
                LayoutHorizontalMaxCount = parts.DisplayNumber;
            }
        }

        /// <summary>
        /// カメラ切替（カメラ映像表示）要求
        /// </summary>
        private void layout_PostDroppedImage(object sender, MonitorControlPostDroppedImageEventArgs e) {
            // Only images posted by an item are stored, and a newer one replaces any image still
            // pending.
            if (sender is MonitorControlItem) {
                postedImage.CleanUp();
                postedImage.Area = e.AreaID;
                postedImage.MonID = e.MonID;
                postedImage.CamID = e.CamID;
                postedImage.Img = e.Img;
            }
        }

        /// <summary>
        /// 画面表示列数を更新
        /// </summary>
        ///  定義柔軟性も捨てがたいので、直接プロパティを調整するようにしてみました
        private void UpdateLayoutColumn() {
            // The horizontal maximum is used directly as the grid's column count.
            ufgrd_Layouts.Columns = LayoutHorizontalMaxCount;
            // A Rows value of 0 lets UniformGrid derive the row count from the child count. For
            // example, 10 children in 4 columns give 3 rows.
            ufgrd_Layouts.Rows = 0;
        }

        /// <summary>
        /// 画面レイアウト終わりの空き領域削除
        /// </summary>
        private void RemoveEmptyLayout() {
            // 画面レイアウト終わりの空欄を削除する
            List<MonitorControlLayout> remvLayout = new List<MonitorControlLayout>();
            // The list is reset at every assigned panel, so only the final run of blanks is
            // removed. [A, blank, B, blank, blank] loses its last two, and the middle blank stays.
            foreach (UIElement ele in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null) {
                    if (layout.GetLayoutData().MonID < 0) {
                        remvLayout.Add(layout);
                    }
                    else {
                        remvLayout.Clear();
                    }
                }
            }
            foreach (var layout in remvLayout) {
                ufgrd_Layouts.Children.Remove(layout);
            }
        }

        /// <summary>
        /// 空き領域レイアウトの追加
        /// </summary>
        private void AddEmptyLayout() {
            // 規定の割り切れない数の場合は、末尾に空欄を挿入する
            if (ufgrd_Layouts.Columns != 0) {
                // The blanks take the area of the first assigned panel, or 0 when there is none.
                int nArea = 0;
                foreach (var o in ufgrd_Layouts.Children) {
                    MonitorControlLayout layout = o as MonitorControlLayout;
                    if (layout != null) {
                        MonitorControlLayoutData data = layout.GetLayoutData();
                        if (data.MonID >= 0) {
                            // とりあえず先頭にあるのを対象にする
                            nArea = data.Area;
                            break;
                        }
                    }
                }
                // For example, 5 children in 4 columns give 5 % 4 = 1, so 4 - 1 = 3 blanks are
                // added. A full last row adds none.
                if ((ufgrd_Layouts.Children.Count % ufgrd_Layouts.Columns) > 0) {
                    int nAdd = ufgrd_Layouts.Columns - (ufgrd_Layouts.Children.Count%ufgrd_Layouts.Columns);
                    for (int i = 0; i < nAdd; i++) {
                        // 空欄を追加
                        MonitorControlLayout monlayout = new MonitorControlLayout();
                        // Blank panels can be swapped, dropped on, deleted and posted to, but they
                        // are not wired to monitor or camera selection and do not get XML_INFO or
                        // the recorder tables.
                        monlayout.RequireLayputSwap += layout_RequireLayoutSwap;
                        monlayout.RequireAddLayout += layout_RequireAddLayout;
                        monlayout.RequireDeleteLayout += layout_RequireDeleteLayout;
                        monlayout.PostDroppedImage += layout_PostDroppedImage;
                        monlayout.MonitorControlCustomizeSetting = MonitorControlCustomizeSetting;
                        monlayout.GlobalCamTable = GlobalCamTable;
                        var data = monlayout.GetLayoutData();
                        data.Area = nArea;
                        monlayout.SetLayoutData(data);
                        ufgrd_Layouts.Children.Add(monlayout);
                    }
                }
            }
        }

        /// <summary>
        /// Lデバイスパレットからリムランドウインドウへのドロップ
        /// </summary>
        /// <param name="dropData">ドロップ情報</param>
        private void LayoutDroped(MonitorControlLayoutDataDragInfo dropData) {
            // Drops without data are ignored.
            if (dropData != null && dropData.data != null) {
                if (dropData.source != null) {
                    // 別レイアウトからD&Dされた場合
                    // nop
                    Trace.WriteLine("UCMonitorControl.LayoutDroped  No action.");
                }
                else {
                    // どこにドロップされたか不明だが、一番左端に入れることにしてみる
                    if (RequireAddLayout != null) {
                        MonitorControlAddLayoutEventArgs e = new MonitorControlAddLayoutEventArgs();
                        e.MonID = dropData.data.MonID;
                        e.AreaID = dropData.data.Area;
                        RequireAddLayout(this, e);
                    }
                }
            }
        }

        /// <summary>
        /// 最上部のモニタを選択状態にする
        /// </summary>
        private void SelectTopMonitor() {
            // The first panel in grid order with MonID >= 0 is chosen. With no assigned panels,
            // nothing is raised.
            foreach (UIElement ele in ufgrd_Layouts.Children) {
                MonitorControlLayout layout = ele as MonitorControlLayout;
                if (layout != null) {
                    MonitorControlLayoutData data = layout.GetLayoutData();
                    if (data.MonID >= 0) {
                        MonitorControlMonSelEventArgs e = new MonitorControlMonSelEventArgs(data.Area, data.MonID);
                        // Selection is announced outward through OnMonitorSelect rather than
                        // changed here, so it happens only if a subscriber acts on it.
                        layout_OnMonitorSelect(this, e);
                        break;
                    }
                }
            }
        }
        #endregion

        #region 内部制御メソッド

        /// <summary>
        /// カスタマイズ設定反映
        /// </summary>
        private void UpdateFromCustomSettings() {
            // Called off the UI thread, the method re-enters itself synchronously through
            // Dispatcher.Invoke, blocking the caller until the UI thread has applied it.
            if (!CheckAccess()) {
                Dispatcher.Invoke(new Action(UpdateFromCustomSettings), null);
                return;
            }

            if (MonitorControlCustomizeSetting != null && ucUpDownColumnNum != null) {
                // From this point the up/down control's upper limit is LayoutMaxNum instead of the
                // constructor's 64.
                ucUpDownColumnNum.MaxNumber = MonitorControlCustomizeSetting.LayoutMaxNum;
                // The current value is re-applied once the new maximum is in place.
                ucUpDownColumnNum.DisplayNumber = ucUpDownColumnNum.DisplayNumber;
            }
        }

        #endregion
    }
}
