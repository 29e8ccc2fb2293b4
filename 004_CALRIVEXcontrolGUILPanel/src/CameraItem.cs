/*
 * A WPF control that shows one camera entry, filled from a database row by SetupItem, with a
 * seven-digit ID on the left, a title on the right and a text colour that follows the HLS status.
 * The IPA, EncModel and iPROSetup values together decide whether the opeWindow menu is enabled.
 * That menu opens the recorder's web page in Internet Explorer, using a cached latest-recorder XML
 * to pick the main or backup address and then resolving the host name. A left-button drag starts a
 * drag-and-drop that carries the camera ID, shows a floating TransparentWindow, and raises
 * RequireGetImage so a handler can supply a preview through SetDraggingImage.
 */
using CALRIVEX.Lib.ResolveHost;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using System.Data;
using System.Diagnostics;
using System.IO;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// CameraItem.xaml の相互作用ロジック
    /// </summary>
    public partial class CameraItem : UserControl
    {
        private String groupName;
        private String groupID;
        private String unitName;
        private String unitID;
        private int cameraLID;

        private const string STR_IPRO = "NW port";
        /// <summary>
        /// Placeholder group name used by SetupItem when the row's CamGroupID is -1.
        /// </summary>
        private const string STR_NO_GROUP_NAME = "---------";
        /// <summary>
        /// Passed as the timeout argument to ResolveHostName in MenuItem_Click.
        /// </summary>
        private const int TIMER_RESOLVEHOST_VAL = 5000;

        // ホスト名解決クラス
        private ClsResolveHostName libResolveHost = new ClsResolveHostName();

        /// <summary>
        /// Raised from Button_Click, and only when at least one handler is attached.
        /// </summary>
        public event RoutedEventHandler Clicked;

        private string _IPA;

        /// <summary>
        /// Port used in the recorder URL, unless a matching entry in the cached recorder file
        /// replaces it for that one call.
        /// </summary>
        public int Port;
        public string Username;
        public string Password;


        private string _iPROSetup;

        /// <summary>
        /// Drag state shared by the mouse and drag handlers: the press origin, the button-down and
        /// dragging flags, the floating window and the current drag data.
        /// </summary>
        private DragStart _DragStart = new DragStart();
        /// <summary>
        /// Raised synchronously just before DoDragDrop, while draggingWindow and dragData are
        /// already set, so a handler can call SetDraggingImage.
        /// </summary>
        public event EventHandler RequireGetImage;

        public CameraItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 左タイトルの文字列設定
        /// </summary>
        public string ItemLeft
        {
            get { return CameraID.Text; }
            set { CameraID.Text = value; }
        }

        /// <summary>
        /// 右タイトルの文字列設定
        /// </summary>
        public string ItemRight
        {
            get { return CameraTitle.Text; }
            set { CameraTitle.Text = value; }
        }
        
        /// <summary>
        /// グループ名
        /// </summary>
        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        /// <summary>
        /// グループID
        /// </summary>
        public string GroupID
        {
            get { return groupID; }
            set { groupID = value; }
        }

        /// <summary>
        /// ユニット名
        /// </summary>
        public string UnitName
        {
            get { return unitName; }
            set { unitName = value; }
        }

        /// <summary>
        /// ユニットID
        /// </summary>
        public string UnitID
        {
            get { return unitID; }
            set { unitID = value; }
        }

        /// <summary>
        /// ロジックID
        /// </summary>
        public int CameraLID
        {
            get { return cameraLID; }
            set { cameraLID = value; }
        }

        public string IPA
        {
            get { return _IPA; }
            set
                {
                    // IPAなし、アドレスなしの場合はオペウィンドウを非表示
                    if (string.IsNullOrEmpty(value))
                    {
                        opeWindow.IsEnabled = false;
                    }
                    else if (value != "0.0.0.0")
                    {
                        if (
                                (EncModel != null)
                            &&  (!EncModel.Equals("WV-ASR500"))
                            &&  (!EncModel.Equals("VideoInsight IP Server"))
                            )
                        {
                            opeWindow.IsEnabled = true;
                        }
                        else
                        {
                            opeWindow.IsEnabled = false;
                        }
                    }
                    else
                    {
                        opeWindow.IsEnabled = false;
                    }

                    _IPA = value;
                  }
        }

        public string iPROSetup
        {
            get { return _iPROSetup; }
            // This setter can only disable the menu: an empty value or "1" disables it, and any
            // other value keeps whatever the IPA setter chose, so it must be applied after IPA.
            set
            {
                // iPROフラグがオフ
                if (string.IsNullOrEmpty(value))
                {
                    opeWindow.IsEnabled = false;
                }
                else if(value.Equals("1"))
                {
                    opeWindow.IsEnabled = false;
                }

                _iPROSetup = value;
            }
        }

        public string EncModel { get; set; }

        public int EncCh { get; set; }

        public string Model { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a Clicked subscriber; logging uses ItemLeft as a number and
            // is skipped if parsing fails, any error while logging is swallowed, and Clicked is
            // raised either way.
            if (Clicked != null)
            {
                // カメラをダブルクリックして表示する
                int value = 0;
                if (int.TryParse(this.ItemLeft, out value))
                {
                    try
                    {
                        CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.CamTree.CamPanel.Write(CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.CamTree.CamPanel.OpeType.COMMON_DBLCLK, value, false);
                    }
                    catch
                    {
                    }
                }

                Clicked(this,e);
            }

        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            CALRIVEX.Lib.XML.XMLServerInfo servInfo;
            try
            {
                // Starts from this item's IPA and Port, lets the cached recorder file override
                // them, resolves the host and opens a browser; any exception is traced and shown
                // in a message box.
                servInfo = new CALRIVEX.Lib.XML.XMLServerInfo();

                // IPAとポート番号を変数に格納
                string bfXMLRecorder = readLatestRecorderFile(servInfo.CacheFilePath +@"cache\", UnitID + "_latestrecorder.xml");
                string bfIPA = IPA;
                string bfPort = Port.ToString();

                // キャッシュファイルが存在する場合はファイルの内容で上書き
                if(!String.IsNullOrEmpty(bfXMLRecorder))
                {
                    checkLatestRecorderIPA(bfXMLRecorder, ref bfIPA, ref bfPort);
                }


                string strRes = "";
                // If resolution fails, the unresolved address is used instead; strRes stays empty
                // when there is no resolver, and then no browser is started.
                if (libResolveHost != null)
                {
                    // ホスト名解決
                    if (!libResolveHost.ResolveHostName(bfIPA, TIMER_RESOLVEHOST_VAL, ref strRes))
                    {
                        // 解決出来ないときそのままにIPAをWebブラウザに指定する
                        strRes = bfIPA;
                    }
                }
                if (!string.IsNullOrEmpty(strRes))
                {
                    System.Diagnostics.Process.Start("iexplore.exe", "http://" + strRes + ":" + bfPort);

                    // レコーダーをオープン 
                    int iTmp = 0;
                    if (int.TryParse(this.ItemLeft, out iTmp))
                    {
                        try
                        {
                            CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.CamTree.CamPanel.Write(CALRIVEX.Lib.OperationLog.clsCtrlOpeLog.CamTree.CamPanel.OpeType.RECORDER_OPEN, iTmp, false);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        // 接続状態に応じて文字色を変更する
        public void UpdateDispHlsStatus(int iHlsSts)
        {
            try{

                // Status 0 gives white and any other value orange; the foreground is compared with
                // the shared brush first, so it is reassigned only when the colour actually
                // changes.
                if (iHlsSts == 0)
                {
                    if (CameraTitle.Foreground != Brushes.White)
                    {
                        CameraTitle.Foreground = Brushes.White;
                        CameraID.Foreground = Brushes.White;
                    }
                }
                else
                {
                    if (CameraTitle.Foreground != Brushes.Orange)
                    {
                        CameraTitle.Foreground = Brushes.Orange;
                        CameraID.Foreground = Brushes.Orange;
                    }
                }
            }
            catch (Exception)
            {
               // 落とさない
            }
        }
        /// <summary>
        /// レコーダーツリーのアイテムを設定する
        /// </summary>
        /// <param name="dtrow">データベースの各カメラ情報が入った行データ</param>
        /// <param name="tType">キー情報の区切り（0：ブロック毎 1:なし）</param>
        public void SetupItem(DataRow dtrow,int tType,string strIPROSetup)
        {
            // These casts require the UnitID column to hold a short and LogicalID an int; any
            // other type throws InvalidCastException, which this method does not catch.
            short unitnum = (short)dtrow["UnitID"];
            int logicalnum = (int)dtrow["LogicalID"];

            // With tType 0, unit 3 and logical 42 give "03" + "00042" = "0300042"; otherwise the
            // same camera gives "0000042". Both forms are seven characters while the values fit
            // their widths.
            if( tType == 0 )
            {
                this.ItemLeft = unitnum.ToString("D2") + logicalnum.ToString("D5");
            }
            else
            {
                this.ItemLeft = logicalnum.ToString("D7");
            }
            this.ItemRight = dtrow["Title"].ToString().Trim();

            // Equals on the boxed value matches only when the column holds an Int32 of -1.
            if (dtrow["CamGroupID"].Equals(-1))
            {
                this.GroupName = STR_NO_GROUP_NAME;
                this.GroupID = "-1";
            }
            else
            {
                this.GroupName = dtrow["CamGroupName"].ToString();
                this.GroupID = dtrow["CamGroupID"].ToString();
            }
            
            this.UnitID = unitnum.ToString();
            this.UnitName = dtrow["UnitName"].ToString();
            this.CameraLID = logicalnum;
            // EncModel is assigned before IPA because the IPA setter reads it, and iPROSetup comes
            // after IPA so that its disabling is not overwritten.
            this.EncModel = dtrow["EncModel"].ToString();
            this.IPA = dtrow["IPA"].ToString();
            this.Port = (int)dtrow["Port"];
            this.Username = dtrow["Username"].ToString();
            this.Password = dtrow["Password"].ToString();
            this.EncCh = (int)dtrow["EncCh"];
            this.Model = dtrow["Model"].ToString();
            this.iPROSetup = strIPROSetup;

            // The status goes through its string form, so a value that is not numeric throws
            // FormatException.
            this.UpdateDispHlsStatus(int.Parse(dtrow["HlsStatus"].ToString()));
        }

        /// <summary>
        /// キャッシュされたlatest_recoder.xmlをチェックする
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fname"></param>
        /// <returns></returns>
        private string readLatestRecorderFile(string path, string fname)
        {
            string strret;

            // Returns the whole file text as UTF-8, or null when the file is missing or any read
            // error occurs.
            try
            {
                if (File.Exists(path + fname))
                {
                    using (StreamReader sr = new StreamReader(path + fname, Encoding.GetEncoding("utf-8")))
                    {
                        strret = sr.ReadToEnd();
                        sr.Close();
                    }
                }
                else
                {
                    strret = null;
                }
            }
            catch(Exception)
            {
                strret = null;
            }

            return strret;
        }

        /// <summary>
        /// ライブ視聴するIPAを展開する
        /// </summary>
        /// <param name="argXmlString"></param>
        /// <param name="argLatestIPA"></param>
        /// <returns></returns>
        private string checkLatestRecorderIPA(string argXmlString,ref string argLatestIPA,ref string argLatestPort)
        {
            try
            {
                // Every MainRecorder element anywhere in the document is checked in order; the
                // result is passed back only through the ref arguments, and the return value is
                // always "".
                var rcdlist = XElement.Parse(argXmlString)
                                    .Descendants("MainRecorder")
                                    .Select(n => n);

                foreach (var rcd in rcdlist)
                {
                    try
                    {
                        // A missing RedundantStatus attribute makes the int conversion throw; the
                        // inner catch then skips just that recorder.
                        int redundantstatus = (int)rcd.Attribute("RedundantStatus");
                        string mainipa = (string)rcd.Attribute("MainIPA");
                        string mainport = (string)rcd.Attribute("MainPort");

                        string backupipa = (string)rcd.Attribute("BackupIPA");
                        if (string.IsNullOrEmpty(backupipa))
                        {
                            backupipa = "0.0.0.0";
                        }
                        string backupport = (string)rcd.Attribute("BackupPort");
                        if (string.IsNullOrEmpty(backupport))
                        {
                            backupport = "80";
                        }

                        // Only the first recorder whose MainIPA equals this item's IPA is used;
                        // with no match, both ref values stay unchanged.
                        if (
                                (!string.IsNullOrEmpty(this.IPA))
                             && (this.IPA.CompareTo(mainipa) == 0)
                            )
                        {
                            // For example, RedundantStatus 0 keeps the main address and port, and
                            // any other value (such as 1) switches to the backup pair.
                            if (redundantstatus == 0)
                            {
                                // プライマリ
                                argLatestIPA = mainipa;
                                argLatestPort = mainport;
                            }
                            else
                            {
                                // セカンダリ
                                argLatestIPA = backupipa;
                                argLatestPort = backupport;
                            }
                            break;
                        }
                    }
                    catch
                    {
                    }
                }

                return "";
            }
            catch (Exception)
            {
                return "";  // 何もしない
            }
        }
 
        private void opeWindow_SubmenuOpened(object sender, RoutedEventArgs e)
        {

        }

        // ドラッグ処理


        // ドラッグ開始
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press position so that the move handler can measure drag distance from
            // it.
            _DragStart.origin = e.GetPosition(this);
            _DragStart.isButtonDown = true;
        }
        // ドラッグ実行
        private void UserControl_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A drag begins only with the left button held after a press on this control, once
            // CheckDistance passes for the movement, and never while a drag is already running.
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed) return;
            if (!_DragStart.isButtonDown) return;

            System.Windows.Point pt = e.GetPosition(this);
            if (!_DragStart.CheckDistance(pt, _DragStart.origin)) return;
            if (_DragStart.isDragging) return;

            _DragStart.isDragging = true;

            MonitorControlItemDataDragInfo dragData = new MonitorControlItemDataDragInfo();
            dragData.data = new MonitorControlItemData();
            int value = 0;
            // ItemLeft "0300042" becomes CamID 300042; if it is not numeric, the logical ID is
            // used instead.
            if (!int.TryParse(this.ItemLeft, out value))
            {
                value = this.CameraLID;
            }
            dragData.data.CamID = value;

            // 移動後のウィンドウ表示
            _DragStart.draggingWindow = new TransparentWindow();
            // Without customize settings, the window keeps its default opacity and a width of 320;
            // with them, a DragWndOpacity of 80 gives an opacity of 0.8.
            double imgWid = 320;
            if (MonitorControlCustomizeSetting != null)
            {
                double opacity = (double)MonitorControlCustomizeSetting.DragWndOpacity / 100;
                _DragStart.draggingWindow.Opacity = opacity;
                imgWid = MonitorControlCustomizeSetting.DragWndWid_Cam;
            }
            _DragStart.draggingWindow.SetString(value.ToString("D7"), imgWid);
            // The window is placed 10 pixels right of and below the cursor, and QueryContinueDrag
            // keeps that offset while dragging.
            _DragStart.draggingWindow.Left = System.Windows.Forms.Cursor.Position.X + 10;
            _DragStart.draggingWindow.Top = System.Windows.Forms.Cursor.Position.Y + 10;
            _DragStart.draggingWindow.Show();

            _DragStart.dragData = dragData;

            // .netの ドラッグ＆ドロップ実行
            if (RequireGetImage != null)
            {
                RequireGetImage(this, new EventArgs());
            }
            try
            {
                // DoDragDrop returns only after the drop or cancel, so the cleanup below runs once
                // the drag has finished; a failure is only traced, and the cleanup still runs.
                DragDrop.DoDragDrop(this, dragData, DragDropEffects.Move);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            // ドロップ後の処理は、ドロップ先
            // その後、ドラッグ元
            if (_DragStart.draggingWindow != null)
            {
                _DragStart.draggingWindow.Close();
                _DragStart.draggingWindow = null;
            }
            _DragStart.isButtonDown = false;
            _DragStart.isDragging = false;
            dragData = null;
            _DragStart.dragData = null;
            // Resetting both flags lets the next press start a new drag, and marking the event
            // handled stops further processing of this move.
            e.Handled = true;
        }
        // ドラッグエリア外でマウスアップ
        private void UserControl_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clears the press flag so that later moves without a new press do not start a drag.
            _DragStart.isButtonDown = false;
        }

        private void UserControl_QueryContinueDrag(object sender, System.Windows.QueryContinueDragEventArgs e)
        {
            // Runs repeatedly during the drag and moves the floating window to follow the screen
            // cursor.
            if (_DragStart.draggingWindow != null)
            {
                System.Windows.Point cp = CursorInfo.GetNowScreenPos();
                var pnt = this.PointFromScreen(cp);
                _DragStart.draggingWindow.Left = cp.X + 10.0;
                _DragStart.draggingWindow.Top = cp.Y + 10.0;
            }
        }
        public void SetDraggingImage(System.Drawing.Image img)
        {
            // Does nothing unless a drag window is open and an image is given; the resized image
            // is shown in the window and also stored in the drag data for the drop target.
            if (_DragStart.draggingWindow != null && img != null)
            {
                double imgWid = 320;
                if (MonitorControlCustomizeSetting != null)
                {
                    imgWid = MonitorControlCustomizeSetting.DragWndWid_Cam;
                }
               
                var resizeImg = ResizeImage(img, (int)imgWid);
                _DragStart.draggingWindow.SetImage(resizeImg, double.NaN);
                // ドラッグ情報にもコピーしておく
                MonitorControlItemDataDragInfo dragInfo = _DragStart.dragData as MonitorControlItemDataDragInfo;
                if (dragInfo != null)
                {
                    dragInfo.img = resizeImg;
                }
            }
        }
        // 指定幅に拡大縮小
        System.Drawing.Image ResizeImage(System.Drawing.Image src, int width)
        {
            if (src == null) return null;

            try
            {
                int newWidth = width;
                // Height keeps the source aspect ratio, so 640x480 at width 320 gives 320x240.
                // Scaling uses nearest-neighbour, and any error such as a zero size is traced and
                // returns null.
                int newHeight = (int)(src.Height * (width / (double)src.Width));
                System.Drawing.Image dst = new System.Drawing.Bitmap(newWidth, newHeight);

                using (System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(dst))
                {
                    graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    graph.DrawImage(src, 0, 0, newWidth, newHeight);
                }
                return dst;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// May be null; the drag code then falls back to a width of 320 and leaves the window
        /// opacity unchanged.
        /// </summary>
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting
        {
            get;
            set;
        }
    }
}
