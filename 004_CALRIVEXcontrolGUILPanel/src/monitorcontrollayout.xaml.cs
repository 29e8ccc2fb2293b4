/*
 * Hosts one monitor layout tile: a bordered panel that holds up to sixteen MonitorControlItem
 * cells arranged by a division number. The tile can be selected, dragged onto another tile, and
 * refreshed with still camera images. SetLayoutData and DivisionChange store values in
 * _LayoutData, and DivisionUpdate then rebuilds nested UniformGrids from them, taking cells from
 * Items starting at an offset derived from SelectNum. Cell events pass through this control's own
 * events, while drops and clicks raise swap, add or monitor-select requests for the owner to carry
 * out. UpdateItemsImage queues the visible cells and fetches one image at a time through a lazily
 * created ClsOneShotCameraImage, and each OnGotImage callback starts the next request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Windows.Media;

using CALRIVEX.Lib.XML;
using System.Threading.Tasks;
using System.Drawing;
using System.Data;
using CALRIVEX.Lib.Common;

using Color = System.Windows.Media.Color;
using Brush = System.Windows.Media.Brush;
using Point = System.Windows.Point;
using Image = System.Drawing.Image;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// MonitorControlLayout.xaml の相互作用ロジック
    /// </summary>
    public partial class MonitorControlLayout : UserControl
    {
        /// <summary>
        /// Number of cells the constructor creates, so Items starts with exactly this many; the
        /// 16-way case and the offset arithmetic in DivisionUpdate both draw from this pool.
        /// </summary>
        private const int DivNumMax = 16;
        /// <summary>
        /// Fixed pool of cells in creation order, the same order as MonitorIndex minus one.
        /// DivisionUpdate reuses them by position, SetLayoutData numbers their MonIDs in this
        /// order, and the property setters push shared settings only to members of this list.
        /// </summary>
        public List<MonitorControlItem> Items = new List<MonitorControlItem>();
        private bool _IsSelected = false;
        /// <summary>
        /// Fallback highlight used when the customize setting is absent or its colour string cannot
        /// be parsed; FrameColorDefault is the unselected border colour.
        /// </summary>
        private Color FrameColorSelected = Color.FromRgb(255, 192, 0);
        private Color FrameColorDefault  = Color.FromRgb(255, 255, 255);

        private XMLServerInfo _XML_INFO = null;
        /// <summary>
        /// Shared drag state: set on left button down, checked on mouse move, and reset after
        /// DoDragDrop returns.
        /// </summary>
        private DragStart _DragStart = new DragStart();

        /// <summary>
        /// Raised from LayoutDroped when another tile is dropped here, with Source set to the
        /// dragged tile and Target to this one; the owner performs the exchange.
        /// </summary>
        public event EventHandler<MonitorControlLayoutSwapEventArgs> RequireLayputSwap;
        /// <summary>
        /// Raised from LayoutDroped for a payload without a source control and carries the dragged
        /// MonID.
        /// </summary>
        public event EventHandler<MonitorControlAddLayoutEventArgs> RequireAddLayout;

        private ClsMonitorControlCustomizeSetting _MonitorControlCustomizeSetting = null;

        // モニタ切替要求通知
        public event EventHandler<MonitorControlMonSelEventArgs> OnMonitorSelect;

        // モニタ内カメラ切替要求通知
        public event EventHandler<MonitorControlCamSelEventArgs> OnCameraSelect;

        // レイアウト削除要求通知
        public event EventHandler RequireDeleteLayout;

        // 撮影済み画像投入通知
        public event EventHandler<MonitorControlPostDroppedImageEventArgs> PostDroppedImage;

        /// <summary>
        /// Division, selection, title and monitor range of this tile. Callers only exchange copies
        /// of it through SetLayoutData and GetLayoutData, but this instance itself is handed out as
        /// the drag payload.
        /// </summary>
        MonitorControlLayoutData _LayoutData = new MonitorControlLayoutData();

        // 選択状態
        public bool IsSelected
        {
            get { return _IsSelected; }
            // Setting the flag recolors the border at once; DragLeave and Drop restore the border
            // to this same flag after a drag highlight.
            set
            {
                _IsSelected = value;
                ChangeFrameColor(_IsSelected);
            }
        }

        // XML情報をセットする
        public XMLServerInfo XML_INFO
        {
            get { return _XML_INFO; }
            set
            {
                _XML_INFO = value;
                // Only members of Items receive the value. The constructor ran while this was
                // still null, so cells get a value only when this setter is used later.
                foreach (MonitorControlItem item in Items)
                {
                    item.XML_INFO = value;
                }
            }
        }
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting
        {
            get { return _MonitorControlCustomizeSetting; }
            set
            {
                _MonitorControlCustomizeSetting = value;
                foreach (MonitorControlItem item in Items)
                {
                    item.MonitorControlCustomizeSetting = value;
                }
                // The image fetcher may not exist yet; in that case SetupOneShotImageObj passes
                // the current setting when it creates one.
                if (_OneShotImageObj != null)
                {
                    _OneShotImageObj.MonitorControlCustomizeSetting = value;
                }
                // Applies the configured border thickness and colour, and switches to the UI
                // thread first if needed.
                UpdateFromCustomSettings();
            }
        }

        private DataTable _GlobalCamTable = null;
        /// <summary>
        /// Forwarded to each cell in Items; the image fetcher takes whatever value is held here
        /// when SetupOneShotImageObj creates it.
        /// </summary>
        public DataTable GlobalCamTable
        {
            get { return _GlobalCamTable; }
            set
            {
                _GlobalCamTable = value;
                foreach (MonitorControlItem itm in Items)
                {
                    itm.GlobalCamTable = value;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MonitorControlLayout()
        {
            InitializeComponent();

            // MonitorControlItemをDivNumMax分生成
            for (int i = 0; i < DivNumMax; i++)
            {
                MonitorControlItem item = new MonitorControlItem();
                item.OnMonitorSelect += new EventHandler<MonitorControlMonSelEventArgs>(item_OnMonitorSelect);
                item.OnCameraSelect += new EventHandler<MonitorControlCamSelEventArgs>(item_OnCameraSelect);
                item.PostDroppedImage += new EventHandler<MonitorControlPostDroppedImageEventArgs>(item_PostDroppedImage);
                // One-based, so the cells are numbered 1 to 16 in creation order.
                item.MonitorIndex = i + 1;
                // These three properties are still null at this point; real values arrive later
                // through the setters above, which loop over Items.
                item.MonitorControlCustomizeSetting = this.MonitorControlCustomizeSetting;
                item.XML_INFO = this.XML_INFO;
                item.GlobalCamTable = this.GlobalCamTable;
                Items.Add(item);
            }
        }

        #region 各種イベント

        private void layout_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only when the press began on this tile (isButtonDown set in
            // MouseLeftButtonDown) and CheckDistance accepts the movement from the press origin;
            // the isDragging check below stops a second start.
            if ((e.LeftButton == MouseButtonState.Pressed)
                && (_DragStart.isButtonDown)
                && (_DragStart.CheckDistance(e.GetPosition(this), _DragStart.origin)))
            {//ドラッグ開始
                //スレッド競合した場合二重に呼ばれることがあるので
                //isDraggingが真だったら即帰る

                if (_DragStart.isDragging)
                {
                    return;
                }
                _DragStart.isDragging = true;
                MonitorControlLayoutDataDragInfo dragInfo = new MonitorControlLayoutDataDragInfo();
                // The payload carries this tile's own _LayoutData and a non-null source; the drop
                // handlers read a non-null source as a tile-to-tile move.
                dragInfo.data = this._LayoutData;
                dragInfo.source = this;

                // レイアウトのビジュアルブラシを使ってカーソル位置付近に
                // 常時最前面になる透明ウィンドウを表示する
                _DragStart.draggingWindow = new TransparentWindow();
                _DragStart.draggingWindow.SetVisualBrush(this);

                // Cursor.Position is in screen pixels, so the preview window opens 10 pixels right
                // of and below the pointer.
                _DragStart.draggingWindow.Left = System.Windows.Forms.Cursor.Position.X + 10;
                _DragStart.draggingWindow.Top = System.Windows.Forms.Cursor.Position.Y + 10;
                _DragStart.draggingWindow.Show();
                try
                {
                    // DoDragDrop blocks until the drop completes or is cancelled, so the cleanup
                    // below runs only after the whole drag has ended. Exceptions from it are only
                    // traced.
                    DragDrop.DoDragDrop(this, dragInfo, DragDropEffects.Move);
                }
                catch (System.Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
                // ドラッグに使っていたウィンドウを破棄
                if (_DragStart.draggingWindow != null)
                {
                    _DragStart.draggingWindow.Close();
                    _DragStart.draggingWindow = null;
                }
                // Clearing both flags lets the next press start a new drag; if isDragging stayed
                // true, every later move would return early.
                _DragStart.isButtonDown = false;
                _DragStart.isDragging = false;
                dragInfo = null;
                e.Handled = true;
            }
        }

        private void layout_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // カーソル位置付近にウィンドウを表示する
            if (_DragStart.draggingWindow != null)
            {
                // Runs repeatedly during the drag, so the preview window follows the pointer with
                // the same 10 pixel offset used when it was shown.
                Point cp = CursorInfo.GetNowScreenPos();
                Point locw = this.PointFromScreen(cp);
                _DragStart.draggingWindow.Left = cp.X + 10.0;
                _DragStart.draggingWindow.Top = cp.Y + 10.0;
            }
        }

        private void layout_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(MonitorControlLayoutDataDragInfo)))
            {
                MonitorControlLayoutDataDragInfo dropData = e.Data.GetData(typeof(MonitorControlLayoutDataDragInfo)) as MonitorControlLayoutDataDragInfo;
                // A payload without a source is shown as a copy, and one dragged from another tile
                // as a move.
                if (dropData.source == null)
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.Move;
                }
                e.Handled = true;
            }
        }

        // ドラッグ入場
        private void layout_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(MonitorControlLayoutDataDragInfo)))
            {
                // Shows the selected colour while a layout payload hovers, whether or not this
                // tile is actually selected.
                ChangeFrameColor(true);
                e.Handled = true;
            }
        }

        // ドラッグ退出
        private void layout_DragLeave(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(MonitorControlLayoutDataDragInfo)))
            {
                // Restores the colour for the real selection state, undoing the DragEnter
                // highlight.
                ChangeFrameColor(_IsSelected);
                e.Handled = true;
            }
        }

        // ドロップ
        private void layout_Drop(object sender, DragEventArgs e)
        {
            // The as cast yields null for other data formats, so those drops are ignored and left
            // unhandled.
            MonitorControlLayoutDataDragInfo dropData = e.Data.GetData(typeof(MonitorControlLayoutDataDragInfo)) as MonitorControlLayoutDataDragInfo;
            if (dropData != null)
            {
                ChangeFrameColor(_IsSelected);
                // From here, only tile-to-tile drops reach LayoutDroped.
                if (dropData.source != null)
                {
                    this.LayoutDroped(dropData);
                    e.Handled = true;
                }
            }
        }

        // モニタ切替
        private void item_OnMonitorSelect(object sender, MonitorControlMonSelEventArgs e)
        {
            // The originating cell, not this tile, stays the sender, so listeners can tell which
            // cell made the request.
            if (this.OnMonitorSelect != null)
            {
                this.OnMonitorSelect(sender, e);
            }
        }

        // カメラ切替
        private void item_OnCameraSelect(object sender, MonitorControlCamSelEventArgs e)
        {
            if (this.OnCameraSelect != null)
            {
                this.OnCameraSelect(sender, e);
            }
        }

        // ドロップ通知一括処理
        private void item_PostDroppedImage(object sender, MonitorControlPostDroppedImageEventArgs e)
        {
            if (this.PostDroppedImage != null)
            {
                this.PostDroppedImage(sender, e);
            }
        }

        // コンテキストメニュー > 削除
        private void layout_Delete_Click(object sender, RoutedEventArgs e)
        {
            if (this.RequireDeleteLayout != null)
            {
                // Only asks for removal; the owner decides what happens to this tile.
                this.RequireDeleteLayout(this, new EventArgs());
            }
        }
        #endregion

        #region MouseLeftButtonClick 対策
        // MouseLeftButtonClickが動かないので代替処理
        private bool _LeftButtonDowned = false;
        /// <summary>
        /// Leaving the tile cancels a pending click, so a press that moves off the tile before
        /// release does not count as a click.
        /// </summary>
        private void layout_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_LeftButtonDowned)
            {
                _LeftButtonDowned = false;
            }
        }

        /// <summary>
        /// Records the press point as the drag origin and arms both a possible drag and a possible
        /// click.
        /// </summary>
        private void layout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _DragStart.origin = e.GetPosition(this);
            _DragStart.isButtonDown = true;
            _LeftButtonDowned = true;
        }

        private void layout_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _DragStart.isButtonDown = false;
            // The click fires only if MouseLeave has not cleared the flag since the press.
            if (_LeftButtonDowned)
            {
                _LeftButtonDowned = false;
                e.Handled = true;
                MouseLeftButtonClick();
            }
        }
        #endregion


        #region 公開メゾット
        /// <summary>
        /// 分割数/表示数の変更
        /// </summary>
        /// <param name="divNum_str"></param>
        /// <param name="selectNum_str"></param>
        public void DivisionChange(String divNum_str, String selectNum_str)
        {
            // Non-numeric input leaves the layout untouched. Passing "9" and "1" stores DivNum 9
            // and SelectNum 1 and rebuilds the grid, while the same pair again returns without
            // rebuilding.
            int result;
            if (!int.TryParse(divNum_str, out result)) return;
            int resultSelect;
            if (!int.TryParse(selectNum_str, out resultSelect)) return;

            if ((_LayoutData.DivNum == result)
                && (_LayoutData.SelectNum == resultSelect))
            {
                // 変化がない場合は何もしない
                return;
            }

            _LayoutData.DivNum = result;
            _LayoutData.SelectNum = resultSelect;

            DivisionUpdate();
        }

        /// <summary>
        /// Builds a list of parts, each becoming one UniformGrid inside ufgrd_LayoutItems, then
        /// fills them with cells taken in order from Items. Division numbers without a case return
        /// before anything is cleared, so the previous arrangement stays on screen.
        /// </summary>
        public void DivisionUpdate()
        {
            // 分割構成定義
            List<DivPartsInfo> Parts = new List<DivPartsInfo>();

            // 縦横矛盾
            bool containInHorizontal = false;    // 横向きUG内包

            // 横縦矛盾
            bool containInVertical = false;      // 縦向きUG内包

            // 構成知識
            switch (_LayoutData.DivNum)
            {
                // 全画面
                case 1:
                    Parts.Add(new DivPartsInfo(1));
                    break;
                // 4分割
                case 4:
                    // SelectNum 0 to 3 gives a 2 by 2 grid; 4 and above give a single row of four
                    // cells.
                    if (_LayoutData.SelectNum < 4)
                    {
                        Parts.Add(new DivPartsInfo(4));
                    }
                    else
                    {
                        // ４分割の２セット目
                        Parts.Add(new DivPartsInfo(4, 1, 4));
                    }
                    break;
                // 9分割
                case 9:
                    Parts.Add(new DivPartsInfo(9));
                    break;
                // 16分割
                case 16:
                    Parts.Add(new DivPartsInfo(DivNumMax));
                    break;

                // 変則6分割
                case 6:
                    // A Model containing GXD_MONITOR gets a 2 by 3 block of six cells. Other
                    // models get three single cells plus a column of three, all in one row because
                    // containInHorizontal is set.
                    if (_LayoutData.Model.Contains(GXD_MONITOR))
                    {
                        // 6分割  特殊
                        Parts.Add(new DivPartsInfo(6, 2, 3));
                    }
                    else
                    {
                        // 全画面切替
                        Parts.Add(new DivPartsInfo(1));
                        Parts.Add(new DivPartsInfo(1));
                        Parts.Add(new DivPartsInfo(1));

                        // 縦３
                        Parts.Add(new DivPartsInfo(3, 3, 1));

                        containInHorizontal = true;
                    }
                    break;

                // 変則7分割
                case 7:
                    // 全画面切替
                    Parts.Add(new DivPartsInfo(1));
                    // With the adds around it, this gives four parts and neither containment flag,
                    // so the outer grid is 2 by 2: three single cells and one 2 by 2 block, seven
                    // cells in all.
                    Parts.Add(new DivPartsInfo(1));
                    Parts.Add(new DivPartsInfo(1));

                    // 4分割
                    Parts.Add(new DivPartsInfo(4));
                    break;

                //変則10分割
                case 10:
                    // Mini UG 上下左右中央配置
                    // 先頭から２つだけを横１，縦２で配置する
                    Parts.Add(new DivPartsInfo(2, 1, 2));
                    // A row of two cells above a 2 by 4 block; containInVertical stacks the two
                    // parts in one column, ten cells in all.
                    Parts.Add(new DivPartsInfo(8, 2, 4));
                    containInVertical = true;
                    break;

                // 変則13分割
                case 13:
                    // A num of 5 triggers the special branch below: one large cell beside a 2 by 2
                    // block, stacked above a 2 by 4 block, thirteen cells in all.
                    Parts.Add(new DivPartsInfo(5, 1, 0));
                    Parts.Add(new DivPartsInfo(8, 2, 4));
                    containInVertical = true;
                    break;

                // 3分割
                case 3:
                    // For GXD_MONITOR models, one single cell sits beside a column of two in one
                    // row; other models get three cells in one row.
                    if (_LayoutData.Model.Contains(GXD_MONITOR))
                    {
                        // 横広全面分割
                        Parts.Add(new DivPartsInfo(1));

                        // 横広下２分割
                        Parts.Add(new DivPartsInfo(2, 2, 1));

                        containInHorizontal = true;
                    }
                    else
                    {
                        // ３分割  横３
                        Parts.Add(new DivPartsInfo(3, 1, 3));
                    }
                    break;
                // 2分割
                case 2:
                    // 左右２分割
                    Parts.Add(new DivPartsInfo(2, 1, 2));
                    break;

                // 5分割
                case 5:
                    // 全画面切替
                    Parts.Add(new DivPartsInfo(1));
                    // Two single cells and a column of three side by side in one row, five cells
                    // in all.
                    Parts.Add(new DivPartsInfo(1));

                    // 変則横広３分割
                    Parts.Add(new DivPartsInfo(3, 3, 1));

                    containInHorizontal = true;
                    break;
                // 8分割，12分割
                case 12:
                // These division numbers have no arrangement, so the method returns before
                // clearing and the previous grids remain.
                case 8:
                // 11分割，14分割，15分割
                case 11:
                case 14:
                case 15:
                    return;
                default:
                    return;
            }


            // 画面構成部品削除
            if (this.ufgrd_LayoutItems.Children.Count > 0)
            {
                // A WPF element can have only one parent panel, so cells are detached from the
                // nested grids, including the inner block of the num 5 case, before they are
                // reattached below.
                foreach (UIElement line in this.ufgrd_LayoutItems.Children)
                {
                    Panel lineP = line as Panel;
                    if (lineP != null)
                    {
                        foreach (UIElement box in lineP.Children)
                        {
                            Panel boxP = box as Panel;
                            if (boxP != null)
                            {
                                boxP.Children.Clear();
                            }
                        }
                        lineP.Children.Clear();
                    }
                }
                this.ufgrd_LayoutItems.Children.Clear();
            }

            // Columns行列制御
            if (containInHorizontal)
            {
                // Rows 1 with Columns 0 makes UniformGrid derive the column count from its
                // children, placing all parts side by side. Rows 0 with Columns 1 stacks them.
                // Both 0 gives the near-square grid UniformGrid computes from the child count.
                this.ufgrd_LayoutItems.Rows = 1;
                this.ufgrd_LayoutItems.Columns = 0;
            }
            else if (containInVertical)
            {
                this.ufgrd_LayoutItems.Rows = 0;
                this.ufgrd_LayoutItems.Columns = 1;
            }
            else
            {
                this.ufgrd_LayoutItems.Rows = 0;
                this.ufgrd_LayoutItems.Columns = 0;
            }

            // way MonitorControlItemの配置開始位置インデックス
            int way = 0;

            // For 4 divisions the offset wraps every four selections: SelectNum 5 gives (5 % 4) *
            // 4 = 4, so cells 4 to 7 are shown. Otherwise the offset is a plain product, such as 9
            // for SelectNum 1 with 9 divisions.
            if (_LayoutData.DivNum == 4)
            {
                // ４分割表示の場合
                // 表示番号を４で割った余りに分割数を乗算して表示開始位置を求める
                way = (_LayoutData.SelectNum % 4) * _LayoutData.DivNum;
            }
            else
            {
                // 通常の乗算
                way = _LayoutData.SelectNum * _LayoutData.DivNum;
            }

            foreach (DivPartsInfo parts in Parts)
            {

                // 画面パーツの生成
                UniformGrid grd = new UniformGrid();
                // A rows or cols value of 0 lets this grid size itself from its children, as for
                // the single-cell parts.
                grd.Rows = parts.rows;
                grd.Columns = parts.cols;
                this.ufgrd_LayoutItems.Children.Add(grd);

                if (parts.num == 5)
                {
                    // 横１，縦５の特殊処理

                    // 割付けMonitorItem
                    MonitorControlItem hItem = null;
                    // Same reuse-or-create rule as the general branch below; the first cell of a
                    // num 5 part becomes the large one.
                    if (way < Items.Count)
                    {
                        hItem = Items[way];
                        way++;
                    }
                    else
                    {
                        hItem = new MonitorControlItem();
                        hItem.MonitorControlCustomizeSetting = this.MonitorControlCustomizeSetting;
                        hItem.XML_INFO = this.XML_INFO;
                        hItem.GlobalCamTable = this.GlobalCamTable;
                    }
                    grd.Children.Add(hItem);

                    // 右に４分割
                    UniformGrid rightH = new UniformGrid();
                    // rightH holds the other four cells and, with no rows or columns set, arranges
                    // them 2 by 2. The loop starts at 1 because the large cell already used one of
                    // the five slots.
                    grd.Children.Add(rightH);

                    // 横１分き
                    for (int boxIndex = 1; boxIndex < parts.num; boxIndex++)
                    {

                        // 割付けMonitorItem
                        MonitorControlItem item = null;
                        if (way < Items.Count)
                        {
                            item = Items[way];
                            way++;
                        }
                        else
                        {
                            item = new MonitorControlItem();
                            item.MonitorControlCustomizeSetting = this.MonitorControlCustomizeSetting;
                            item.XML_INFO = this.XML_INFO;
                            item.GlobalCamTable = this.GlobalCamTable;
                        }
                        rightH.Children.Add(item);
                    }
                }
                else
                {
                    // その他の分割処理
                    // パーツ数分
                    for (int boxIndex = 0; boxIndex < parts.num; boxIndex++)
                    {
                        // 割付けMonitorItem
                        MonitorControlItem item = null;
                        // With 9 divisions and SelectNum 1, way starts at 9, so cells 9 to 15 are
                        // reused and two fresh cells fill the rest. Fresh cells are not added to
                        // Items, so they get no MonID from SetLayoutData, no image update and no
                        // event forwarding.
                        if (way < Items.Count)
                        {
                            item = Items[way];
                            way++;
                        }
                        else
                        {
                            item = new MonitorControlItem();
                            item.MonitorControlCustomizeSetting = this.MonitorControlCustomizeSetting;
                            item.XML_INFO = this.XML_INFO;
                            item.GlobalCamTable = this.GlobalCamTable;
                        }
                        grd.Children.Add(item);
                    }
                }
            }
        }

        // どこかのMonitorControlItemにセットしているデータとは内容が異なるので注意すること
        public void SetLayoutData(MonitorControlLayoutData data)
        {
            // Fills the held instance through CopyFrom instead of keeping the caller's object.
            _LayoutData.CopyFrom(data);

            this.txt_LayoutTitle.Text = _LayoutData.Title;

            // Cells receive consecutive MonIDs for MonNum cells and -1 after that: MonID 10 with
            // MonNum 4 gives cells 0 to 3 the IDs 10 to 13 and the other twelve -1. Every cell
            // gets the layout's Area.
            int monId = _LayoutData.MonID;
            if (monId >= 0)
            {
                foreach (MonitorControlItem item in this.Items)
                {
                    MonitorControlItemData itemData = item.GetItemData();
                    itemData.Area = _LayoutData.Area;
                    if (monId < _LayoutData.MonID + _LayoutData.MonNum)
                    {
                        itemData.MonID = monId;
                    }
                    else
                    {
                        itemData.MonID = -1;
                    }
                    item.SetItemData(itemData);
                    monId++;
                }
            }
            else
            {
                // クリア
                foreach (MonitorControlItem item in this.Items)
                {
                    // A negative MonID means there is no monitor range, so every cell is reset to
                    // default item data.
                    item.SetItemData(new MonitorControlItemData());
                }
            }
            // Rebuilds even when the division is unchanged, unlike DivisionChange.
            DivisionUpdate();

        }

        // どこかのMonitorControlItemにセットしているデータとは内容が異なるので注意すること
        public MonitorControlLayoutData GetLayoutData()
        {
            // Returns a separate instance built from the held data, not the held object itself.
            return new MonitorControlLayoutData(this._LayoutData);
        }

        // 画像差し替え判定用リスト
        List<MonitorControlItem> _ImageUpdateTargetList = new List<MonitorControlItem>();
        /// <summary>
        /// Takes a snapshot of the cells visible right now into a queue and starts the first fetch;
        /// _OneShotImageObj_OnGotImage fetches the rest one after another.
        /// </summary>
        public void UpdateItemsImage()
        {
            SetupOneShotImageObj();

            _ImageUpdateTargetList.Clear();
            foreach (MonitorControlItem item in Items)
            {
                if (item.IsVisible)
                {
                    _ImageUpdateTargetList.Add(item);
                }
            }
            UpdateImageOne();
        }
        /// <summary>
        /// Created by the first UpdateItemsImage and then reused; WindowClosing releases it.
        /// </summary>
        private ClsOneShotCameraImage _OneShotImageObj = null;

        // 撮装記録履歴
        protected DataTable backupHistory = null;
        /// <summary>
        /// Keeps its own Copy of the table for a fetcher that SetupOneShotImageObj creates later,
        /// and forwards the caller's table to a fetcher that already exists. A null argument drops
        /// the stored copy but is not forwarded.
        /// </summary>
        public void SetRecorderHistory(DataTable dt)
        {
            if (dt == null)
            {
                backupHistory = null;
                return;
            }
            if (backupHistory != null) backupHistory = null;
            backupHistory = dt.Copy();
            if (_OneShotImageObj != null)
            {
                _OneShotImageObj.SetRecorderHistory(dt);
            }
        }
        // 撮影補助IDリスト
        protected DataTable ASR500CamID = null;
        /// <summary>
        /// Same store-and-forward pattern as SetRecorderHistory, for this table.
        /// </summary>
        public void SetASR500CamID(DataTable dt)
        {
            if (dt == null)
            {
                ASR500CamID = null;
                return;
            }
            if (ASR500CamID != null) ASR500CamID = null;
            ASR500CamID = dt.Copy();
            if (_OneShotImageObj != null)
            {
                _OneShotImageObj.SetASR500CamID(dt);
            }

        }
        // 可視光変換リスト
        protected DataTable VISVRCamID = null;
        /// <summary>
        /// Same store-and-forward pattern as SetRecorderHistory, for this table.
        /// </summary>
        public void SetVISVRCamID(DataTable dt)
        {
            if (dt == null)
            {
                VISVRCamID = null;
                return;
            }
            if (VISVRCamID != null) VISVRCamID = null;
            VISVRCamID = dt.Copy();
            if (_OneShotImageObj != null)
            {
                _OneShotImageObj.SetVISVRCamID(dt);
            }
        }

        /// <summary>
        /// Returns false before the first UpdateItemsImage, because no fetcher exists yet.
        /// </summary>
        public bool GetOneShotImageObjProcessing()
        {
            if (_OneShotImageObj == null)
            {
                return false;
            }
            return _OneShotImageObj.IsProcessing;
        }

        /// <summary>
        /// Number of queued cells still waiting for an image; it drops as each OnGotImage moves the
        /// queue forward.
        /// </summary>
        public int GetRestCountUpdateImage()
        {
            return this._ImageUpdateTargetList.Count();
        }

        /// <summary>
        /// Emptying the queue stops the chain, because the next OnGotImage finds nothing left to
        /// fetch.
        /// </summary>
        public void ClearRestCountUpdateImage()
        {
            this._ImageUpdateTargetList.Clear();
        }


        private const string GXD_MONITOR = "GXD";

        /// <summary>
        /// The queue is emptied first so no new fetch starts. Cells are then closed and removed
        /// from Items, and the fetcher is taken out of the field before its handler is removed and
        /// it is cleared. Setting the three properties to null afterwards reaches nothing else,
        /// because Items is already empty.
        /// </summary>
        public void WindowClosing()
        {
            ClearRestCountUpdateImage();

            foreach (MonitorControlItem item in this.Items)
            {
                item.WindowClosing();
            }
            if (this.Items != null)
            {
                this.Items.Clear();
            }
            if (_OneShotImageObj != null)
            {
                ClsOneShotCameraImage obj = _OneShotImageObj;
                _OneShotImageObj = null;
                obj.OnGotImage -= new EventHandler(_OneShotImageObj_OnGotImage);
                obj.Clear();
            }
            this.MonitorControlCustomizeSetting = null;
            this.XML_INFO = null;
            this.GlobalCamTable = null;

            // These tables are this tile's own copies, so they are disposed here.
            if (backupHistory != null)
            {
                backupHistory.Dispose();
                backupHistory = null;
            }
            if (ASR500CamID != null)
            {
                ASR500CamID.Dispose();
                ASR500CamID = null;
            }
            if (VISVRCamID != null)
            {
                VISVRCamID.Dispose();
                VISVRCamID = null;
            }
        }
        #endregion

        #region 内部メゾット

        /// <summary>
        /// Dropping a tile on itself does nothing, and dropping another tile asks the owner to swap
        /// the two. A payload without a source asks the owner to add a layout for its MonID. With
        /// no listener, nothing happens.
        /// </summary>
        private void LayoutDroped(MonitorControlLayoutDataDragInfo dropData)
        {
            if ((dropData != null) && (dropData.data != null))
            {
                if (dropData.source != null)
                {
                    // MonitorControlLayout同士のドロップ（入れ替え）
                    if (dropData.source == this)
                    {
                        // 自分のドロップなら何もしない
                        return;
                    }
                    // 自分以外なら交換依頼を発行する
                    if (RequireLayputSwap != null)
                    {
                        MonitorControlLayoutSwapEventArgs args = new MonitorControlLayoutSwapEventArgs();
                        args.Source = dropData.source;
                        args.Target = this;
                        RequireLayputSwap(this, args);
                    }

                }
                else
                {
                    // モニタリストからのドロップ（追加）
                    // 未定義装置への転送依頼を発行する
                    if (RequireAddLayout != null)
                    {
                        MonitorControlAddLayoutEventArgs args = new MonitorControlAddLayoutEventArgs();
                        args.MonID = dropData.data.MonID;
                        RequireAddLayout(this, args);
                    }
                }
            }
        }

        /// <summary>
        /// One part of the arrangement: num cells in a UniformGrid of rows by cols, where 0 lets
        /// UniformGrid derive that dimension. DivisionUpdate treats num 5 specially.
        /// </summary>
        private struct DivPartsInfo
        {
            /// <summary>
            /// 割付数
            /// </summary>
            public int num;
            /// <summary>
            /// 行分割数
            /// </summary>
            public int rows;
            /// <summary>
            /// 列分割数
            /// </summary>
            public int cols;
            public DivPartsInfo(int n, int r, int c)
            {
                this.num = n;
                this.rows = r;
                this.cols = c;
            }
            /// <summary>
            /// Leaves rows and cols at 0, so the grid sizes itself from its num children.
            /// </summary>
            public DivPartsInfo(int n)
            {
                this.num = n;
                this.rows = 0;
                this.cols = 0;
            }
        }
        #endregion

        private delegate void DelegateSetImage(Image img);
        /// <summary>
        /// Holds SetDispImage of the cell whose image is being fetched; _OneShotImageObj_OnGotImage
        /// invokes it and then resets it to null.
        /// </summary>
        private DelegateSetImage dlgtSetOneShotImage;
        /// <summary>
        /// Takes cells off the queue until one is still visible and has a positive CamID, starts a
        /// background fetch for it and returns. Hidden cells and cells without a camera are dropped
        /// without a fetch.
        /// </summary>
        private void UpdateImageOne()
        {
            while (_ImageUpdateTargetList.Count > 0)
            {
                MonitorControlItem item = _ImageUpdateTargetList[0];
                _ImageUpdateTargetList.Remove(item);
                if (item.IsVisible)
                {
                    MonitorControlItemData data = item.GetItemData();
                    if (data.CamID > 0)
                    {
                        dlgtSetOneShotImage += new DelegateSetImage(item.SetDispImage);
                        int UnitID = 0;
                        int CamID = 0;
                        // In global mode the unit comes from XML_INFO and CamID is used as is.
                        // Otherwise CamID packs both values: 300012 splits into UnitID 3 and CamID
                        // 12.
                        if (this.XML_INFO.isGlobal == true)
                        {
                            UnitID = this.XML_INFO.UnitID;
                            CamID = data.CamID;
                        }
                        else
                        {
                            UnitID = data.CamID / 100000;
                            CamID = data.CamID % 100000;
                        }
                        // The fetch runs on a thread-pool task. Its result comes back through
                        // OnGotImage, which calls this method again for the next cell.
                        Task task = Task.Factory.StartNew(() =>
                            {
                                _OneShotImageObj.GetLiveImage(UnitID, CamID);
                                return;
                            });
                        return; //別スレッドで動かしているので、画像が返ってこないと検査が始められない。
                    }
                }

            }
        }

        // 画像取得オブジェクトの準備
        private void SetupOneShotImageObj()
        {
            // Created once with the current settings and tables. Later changes reach it only
            // through MonitorControlCustomizeSetting and the three Set methods above.
            if (_OneShotImageObj == null)
            {
                _OneShotImageObj = new ClsOneShotCameraImage();
                _OneShotImageObj.XML_INFO = this.XML_INFO;
                _OneShotImageObj.OnGotImage += new EventHandler(_OneShotImageObj_OnGotImage);
                _OneShotImageObj.GlobalCamTable = this.GlobalCamTable;
                _OneShotImageObj.SetRecorderHistory(backupHistory);
                _OneShotImageObj.SetASR500CamID(ASR500CamID);
                _OneShotImageObj.SetVISVRCamID(VISVRCamID);
                _OneShotImageObj.MonitorControlCustomizeSetting = this.MonitorControlCustomizeSetting;
            }
        }

        // 指定幅に収めたイメージを返す( 縦横比維持 )
        private Image ResizeImage(Image src, int width)
        {
            // Scales to the given width and keeps the aspect ratio: a 640 by 480 source at width
            // 320 gives 320 by 240. A null source or any drawing error returns null.
            if (src == null)
            {
                return null;
            }
            try
            {
                int w = width;
                int h = (int)(src.Height * (width / (double)src.Width));
                Image img_out = new Bitmap(w, h);
                using (Graphics g = Graphics.FromImage(img_out))
                {
                    // Nearest neighbour copies source pixels without smoothing.
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    g.DrawImage(src, 0, 0, w, h);
                }

                return img_out;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return null;
        }

        // 画像取得完了
        private void _OneShotImageObj_OnGotImage(object sender, EventArgs e)
        {
            // A sender of any other type is ignored and does not move the queue forward.
            ClsOneShotCameraImage obj = sender as ClsOneShotCameraImage;
            if (obj != null)
            {
                if (dlgtSetOneShotImage != null)
                {
                    // 画像を表示
                    int WIDTH = 320;
                    // The resized bitmap is disposed right after the delegate returns, so the
                    // receiving cell must finish with it, or copy it, during the call.
                    Image img = ResizeImage(obj.GotImage, WIDTH);
                    dlgtSetOneShotImage(img);
                    // Cleared so that the next fetch delivers only to its own cell.
                    dlgtSetOneShotImage = null;

                    if (img != null)
                    {
                        img.Dispose();
                        img = null;
                    }
                }
                // Continues with the next queued cell even when no delegate was waiting.
                UpdateImageOne();
            }
        }

        /// <summary>
        /// True uses the customizable selected colour, and false the fixed default colour.
        /// </summary>
        private void ChangeFrameColor(bool selection)
        {
            if (selection)
            {
                this.bdr_Layout.BorderBrush = this.GetFrameColorSelected();
            }
            else
            {
                this.bdr_Layout.BorderBrush = new SolidColorBrush(FrameColorDefault);
            }
        }
        /// <summary>
        /// Acts only when not selected. The first cell with a MonID of 0 or above is passed as
        /// sender with its Area and MonID; if no cell has a monitor, nothing is raised. This method
        /// does not change the selection flag itself.
        /// </summary>
        private void MouseLeftButtonClick()
        {
            // モニタを選択
            if (!this.IsSelected)
            {
                MonitorControlItem target = null;

                // 最初に見つかったMonIDが0以上のを対象モニタとする
                // 未設定の場合若番に設定されてしまいそう。念のため。
                MonitorControlItemData data = null;
                foreach (MonitorControlItem item in this.Items)
                {
                    data = item.GetItemData();
                    if (data.MonID >= 0)
                    {
                        target = item;
                        break;
                    }
                }
                if ((target != null) && (data != null))
                {
                    if (OnMonitorSelect != null)
                    {
                        OnMonitorSelect(target, new MonitorControlMonSelEventArgs(data.Area, data.MonID));
                    }
                }
            }
        }

        /// <summary>
        /// Reads SelBdrColor_Layout as hex RRGGBB with an optional 0x, so "0xFF8000" becomes R 255,
        /// G 128, B 0. Characters after the first six are ignored. A short or non-hex value, or a
        /// null setting, falls back to FrameColorSelected.
        /// </summary>
        private Brush GetFrameColorSelected()
        {
            Brush b = null;
            if (this.MonitorControlCustomizeSetting != null)
            {
                string temp = MonitorControlCustomizeSetting.SelBdrColor_Layout;
                temp = temp.Replace("0x", "");
                if (temp.Length >= 6)
                {
                    string r = temp.Substring(0, 2);
                    string g = temp.Substring(2, 2);
                    string b2 = temp.Substring(4, 2);
                    byte outR = 0;
                    byte outG = 0;
                    byte outB = 0;

                    System.Globalization.NumberStyles style = System.Globalization.NumberStyles.HexNumber;
                    if (byte.TryParse(r, style, null, out outR)
                        && byte.TryParse(g, style, null, out outG)
                        && byte.TryParse(b2, style, null, out outB))
                    {
                        b = new SolidColorBrush(Color.FromRgb(outR, outG, outB));
                    }
                }
            }
            if (b == null)
            {
                b = new SolidColorBrush(this.FrameColorSelected);
            }
            return b;
        }

        /// <summary>
        /// Dispatcher.Invoke runs this same method synchronously on the UI thread, where
        /// CheckAccess passes and the border is updated. With a null setting, nothing changes.
        /// </summary>
        private void UpdateFromCustomSettings()
        {
            if (!this.CheckAccess())
            {
                // Threadが違うのでInvoke
                this.Dispatcher.Invoke(new Action(UpdateFromCustomSettings));
                return;
            }
            if (this.MonitorControlCustomizeSetting != null)
            {
                this.bdr_Layout.BorderThickness = new Thickness(MonitorControlCustomizeSetting.SelBdrThickness_Layout);
                ChangeFrameColor(this._IsSelected);
            }
        }
    }
}
