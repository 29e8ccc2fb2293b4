/*
 * Builds one collapsible section of the left-panel tree from camera and recorder data tables by
 * stacking CameraGroup, CameraItem and RecorderItem children in stkPanel. addGroup, addItem and
 * addRecorder create those children and hook their click and image-request events to private
 * handlers, and the handlers re-raise the matching public events, so the owner subscribes once
 * here instead of on every item. RemoveItem detaches those handlers and empties the panel before a
 * reload, and Resize then sets this control's Height from the children's measured heights. This
 * class never hides children itself: on a toggle it only swaps the button image and raises
 * onToggleClicked.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using CALRIVEX.Lib.XML;
using System.Windows.Resources;
using CALRIVEX.control.GUI.LPanel.Properties;
using CALRIVEX.Lib.ResolveHost;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// CameraUnitGroup.xaml の相互作用ロジック
    /// </summary>
    public partial class CameraUnitGroup : UserControl
    {
        /// <summary>
        /// Treeを開いた状態のイメージ
        /// </summary>
        const string btn_open_img = "..\\Resources\\screen\\asm970_tree_open.png";
        /// <summary>
        /// Treeを閉じた状態のイメージ
        /// </summary>
        const string btn_close_img = "..\\Resources\\screen\\asm970_tree_close.png";
        /// <summary>
        /// カメラグループ未登録文字列
        /// </summary>
        const string STR_NO_GROUP_NAME = "---------";
        /// <summary>
        /// 最大カメラ台数
        /// </summary>
        private const int MAX_CAM_NUM = 2048;
        /// <summary>
        /// 最大レコーダカメラ台数
        /// </summary>
        private const int MAX_CAM_RECORDER_NUM = 64;
        /// <summary>
        /// カメラorレコーダDeviceImageList
        /// </summary>
        Hashtable hs_dvrImgPath = new Hashtable()
        {
            //HD, ND, RT, HD7, NV, ASR
            {"HD3" , "..\\Resources\\device\\HD300.png"},	//HD-300(HD3)
            {"HD6" , "..\\Resources\\device\\HD716.png"},	//HD-716(HD6)
            {"ND2" , "..\\Resources\\device\\ND200.png"},	//ND-200(ND2)
            {"ND3" , "..\\Resources\\device\\ND300.png"},	//ND-300(ND3)
            {"ND4" , "..\\Resources\\device\\ND400.png"},   //ND-400A/B(ND4) 
            {"RT4" , "..\\Resources\\device\\RT416.png"},	//RT-416(RT4)
            {"HD7" , "..\\Resources\\device\\HD716.png"},	//HD-724(HD7)
            {"NV2" , "..\\Resources\\device\\NV200.png"},	//ASR-1000A/B(NV2)
            {"ASR5", "..\\Resources\\device\\ASR500.png"}, //WV-ASR500 : logical id XX05
            {"NV3" , "..\\Resources\\device\\NV200.png"},	//ASR-5000 4 device types (NV3)
            {"VideoInsight" , "..\\Resources\\device\\ASR500.png"},//VideoInsight
            {"NX4" , "..\\Resources\\device\\NX400.png"},	//NetworkDiskRecorder NX-400(NX4)

        };

        // クリックイベント
        /// <summary>
        /// カメラクリックイベントデリゲート
        /// </summary>
        public event RoutedEventHandler onCamItemClicked;
        /// <summary>
        /// レコーダクリックイベントデリゲート
        /// </summary>
        public event RoutedEventHandler onRecItemClicked;
        /// <summary>
        /// タイトルクリックイベントデリゲート
        /// </summary>
        public event RoutedEventHandler onTitleClicked;
        /// <summary>
        /// 開閉クリックイベントデリゲート
        /// </summary>
        public event RoutedEventHandler onToggleClicked;
        /// <summary>
        /// 画像読み込みイベントデリゲート
        /// </summary>
        public event EventHandler RequireGetImage;

        // 開閉情報クラス
        /// <summary>
        /// Boolean: Treeが開いていればtrue
        /// </summary>
        public bool isOpened = false;
        /// <summary>
        /// 左パネルのTree名表示文字列
        /// </summary>
        public string UnitName;

        #region プロパティ
        /// <summary>
        /// [プロパティ] 左パネルのTree名表示文字列
        /// </summary>
        public string GroupName
        {
            get
            {
                // Reads and writes the CamGroupName element's text directly, so the displayed
                // title and this property cannot differ.
                return CamGroupName.Text;
            }
            set
            {
                CamGroupName.Text = value;
            }
        }

        /// <summary>
        /// [プロパティ] ユニットID（ユニット論理ID）
        /// </summary>
        public short UnitID
        {
            get;set;
        }

        #endregion

        public CameraUnitGroup()
        {
            InitializeComponent();
            // Overrides the field initializer, so a newly built section starts in the opened
            // state.
            isOpened = true;
        }

        /// <summary>
        /// カメラをグループにして左パネルに登録する処理
        /// </summary>
        /// <param name="CamGroupIDList">カメラグループIDのリスト</param>
        /// <param name="CameraDataTable">サーバに問い合わせ登録されているカメラの情報</param>
        /// <param name="iPROSetup">カメラ画像取得先元情報</param>
        internal void addGroup(List<int> CamGroupIDList, DataTable CameraDataTable, string iPROSetup)
        {
            //カメラグループの数だけ処理
            DataView dv = CameraDataTable.DefaultView;
            // j and limitOfCamNum are shared by every group in the loop, so MAX_CAM_NUM caps the
            // total across all groups rather than each group. Once 2048 cameras are placed, each
            // inner loop breaks at once, and every later group is still added but empty, and its
            // toggle button is never made visible.
            int j;
            int limitOfCamNum = 0;
            foreach (int id in CamGroupIDList)
            {
                CameraGroup camGrp = new CameraGroup();
                camGrp.onToggleClicked += new RoutedEventHandler(cam_grp_onToggleClicked);

                // Group id -1 gathers the cameras that have no group and is titled with the dash
                // placeholder; every other id is titled from the CamGroupName of the first
                // filtered row.
                if (id == -1)
                {
                    camGrp.GroupName = STR_NO_GROUP_NAME;
                    stkPanel.Children.Add(camGrp);

                    //下に属しているカメラ台数の数だけ処理
                    dv.RowFilter = "CamGroupID = " + id;
                    for (j = 0; j < dv.Count; j++)
                    {
                        if (limitOfCamNum >= MAX_CAM_NUM)
                            break;

                        CameraItem ci = new CameraItem();
                        ci.SetupItem(dv[j].Row, 0, iPROSetup);
                        ci.Clicked += new RoutedEventHandler(lCam_Clicked);
                        // 画像取得クリックイベントにハンドラ追加
                        ci.RequireGetImage += new EventHandler(lCam_RequireGetImage);
                        //2012-07-20 MonitorControlCustomizeSetting 設定【add】
                        ci.MonitorControlCustomizeSetting = MonitorControlCustomizeSetting;
                        // The item goes into the group's own inner stkPanel, not this control's,
                        // which is why RemoveItem reaches through each group to detach item
                        // handlers.
                        camGrp.stkPanel.Children.Add(ci);
                        // The toggle button is made visible only when at least one camera lands in
                        // the group.
                        camGrp.togBut.Visibility = Visibility.Visible;
                        ci = null;
                        limitOfCamNum++;
                    }
                    camGrp = null;
                }
                else
                {
                    //下に属しているカメラ台数の数だけ処理
                    dv.RowFilter = "CamGroupID = " + id;
                    // A DBNull name becomes null through the as-cast, and an empty name leaves
                    // only the id. For example, id 3 with " Lobby " gives "3_Lobby", and id 3 with
                    // no name gives "3".
                    string idname = dv[0]["CamGroupName"] as string;
                    if (idname != null && !string.IsNullOrEmpty(idname))
                    {
                        camGrp.GroupName = id.ToString() + "_" + idname.Trim();
                    }
                    else
                    {
                        camGrp.GroupName = id.ToString();
                    }

                    stkPanel.Children.Add(camGrp);

                    for (j = 0; j < dv.Count; j++)
                    {
                        if (limitOfCamNum >= MAX_CAM_NUM)
                            break;

                        CameraItem ci = new CameraItem();
                        ci.SetupItem(dv[j].Row, 0, iPROSetup);
                        ci.Clicked += new RoutedEventHandler(lCam_Clicked);
                        // 画像取得クリックイベントにハンドラ追加
                        ci.RequireGetImage += new EventHandler(lCam_RequireGetImage);
                        //2012-07-20 MonitorControlCustomizeSetting 設定【add】
                        ci.MonitorControlCustomizeSetting = MonitorControlCustomizeSetting;

                        camGrp.stkPanel.Children.Add(ci);
                        camGrp.togBut.Visibility = Visibility.Visible;
                        ci = null;
                        limitOfCamNum++;
                    }
                    camGrp = null;
                }
                // The filter is set on the table's shared DefaultView, so clearing it after each
                // group restores the unfiltered view for the next id and for any other reader of
                // that view.
                dv.RowFilter = null;
            }

            dv = null;

        }

        void cam_grp_onToggleClicked(object sender, RoutedEventArgs e)
        {
            // Forwards a group's toggle with its original sender and arguments; the null check
            // skips the call when nobody has subscribed.
            if (onToggleClicked != null)
            {
                onToggleClicked(sender, e);
            }
        }

        /// <summary>
        /// 左パネルにカメラを登録する処理
        /// </summary>
        /// <param name="cameraDataTable">カメラ台数分のカメラ情報</param>
        /// <param name="iPROSetup">カメラ画像取得先元情報</param>
        internal void addItem(DataTable cameraDataTable, string iPROSetup)
        {
            // Cameras go straight into this control's stkPanel with no grouping. The counter is
            // local to this call, so each call adds at most MAX_CAM_NUM items and ignores rows
            // past the 2048th.
            int limitOfCamNum = 0;
            foreach (DataRow dr in cameraDataTable.Rows)
            {
                if (limitOfCamNum >= MAX_CAM_NUM)
                    return;
                
                CameraItem ci = new CameraItem();
                ci.SetupItem(dr, 0, iPROSetup);
                ci.Clicked += new RoutedEventHandler(lCam_Clicked);
                // 画像取得クリックイベントにハンドラ追加
                ci.RequireGetImage += new EventHandler(lCam_RequireGetImage);
                //2012-07-20 MonitorControlCustomizeSetting 設定【add】
                ci.MonitorControlCustomizeSetting = MonitorControlCustomizeSetting;
                stkPanel.Children.Add(ci);
                ci = null;
                limitOfCamNum++;
            }
        }

        private void lCam_Clicked(object sender, RoutedEventArgs e)
        {
            // Passes the camera item's own sender through unchanged, unlike btnTitlePanel_Click,
            // which sends this section as the sender.
            if (onCamItemClicked != null)
            {
                onCamItemClicked(sender, e);
            }
        }

        /// <summary>
        /// 左パネルにレコーダを登録する処理
        /// </summary>
        /// <param name="RecorderDataTable">レコーダ台数分のレコーダ情報</param>
        /// <param name="iPROSetup">カメラ画像取得先元情報</param>
        internal void addRecorder(DataTable RecorderDataTable, string iPROSetup)
        {
            // Recorders are capped separately at MAX_CAM_RECORDER_NUM, 64 per call, and any rows
            // past that are skipped.
            int limitOfCamNum = 0;
            foreach (DataRow dr in RecorderDataTable.Rows)
            {
                if (limitOfCamNum >= MAX_CAM_RECORDER_NUM)
                    return;

                RecorderItem ri = new RecorderItem();
                ri.onItemClicked += new RoutedEventHandler(rec_grp_onItemClicked);
                // hs_dvrImgPath is handed over so that RecorderItem can pick a device picture by
                // checking whether the recorder's Model contains one of the table's keys.
                ri.SetupItem(dr, 1, iPROSetup, hs_dvrImgPath);//rsr 画像読み込み込みでSetupItemを追加
                stkPanel.Children.Add(ri);
                ri = null;
                limitOfCamNum++;
            }
        }

        void rec_grp_onItemClicked(object sender, RoutedEventArgs e)
        {
            if (onRecItemClicked != null)
            {
                onRecItemClicked(sender, e);
            }
        }

        /// <summary>
        /// 左パネルを更新（リロード）する為の、左パネルの消去処理
        /// </summary>
        internal void RemoveItem()
        {
            //Contorolの全項目を消去する
            while (stkPanel.Children.Count > 0)
            {
                // The loop always works on index 0 and removes that child at the end of each pass,
                // so it ends when the panel is empty. Handlers are removed with new delegate
                // instances, which still detach the earlier ones because delegates with the same
                // target and method compare equal.
                if (stkPanel.Children[0] is CameraGroup)
                {
                    CameraGroup camGrp = stkPanel.Children[0] as CameraGroup;
                    camGrp.onToggleClicked -= new RoutedEventHandler(cam_grp_onToggleClicked);
                    foreach (CameraItem ci in camGrp.stkPanel.Children)
                    {
                        ci.Clicked -= new RoutedEventHandler(lCam_Clicked);
                        ci.RequireGetImage -= new EventHandler(lCam_RequireGetImage);
                    }
                }
                else if (stkPanel.Children[0] is RecorderItem)
                {
                    (stkPanel.Children[0] as RecorderItem).onItemClicked -= new RoutedEventHandler(rec_grp_onItemClicked);
                }
                else if (stkPanel.Children[0] is CameraItem)
                {
                    (stkPanel.Children[0] as CameraItem).Clicked -= new RoutedEventHandler(lCam_Clicked);
                    (stkPanel.Children[0] as CameraItem).RequireGetImage -= new EventHandler(lCam_RequireGetImage);
                }

                stkPanel.Children.RemoveAt(0);
            }
            // After this step the section is always left with isOpened true, whatever its value
            // was before.
            if (!isOpened)
            {//isOpened==falseの場合に Treeを開いた状態のイメージのままであれば、閉じた状態のイメージに変更する
                btn_img.BeginInit();
                btn_img.Source = new BitmapImage(new Uri(btn_close_img, UriKind.RelativeOrAbsolute));
                btn_img.EndInit();
                isOpened = !isOpened;
            }
        }
        /// <summary>
        /// 左パネルTreeの高さのサイズ調節
        /// </summary>
        internal void Resize()
        {
            // UpdateLayout forces a layout pass first, so ActualHeight reflects children just
            // added or removed instead of stale measurements.
            this.UpdateLayout();
            // Starts from a fixed 25 and adds each known child's ActualHeight; for example, two
            // groups measuring 100 and 40 give 165. Children of any other type add nothing.
            double total = 25.0;
            for (int i = 0; i < stkPanel.Children.Count; i++)
            {
                if (stkPanel.Children[i] is CameraGroup)
                {
                    total += (stkPanel.Children[i] as CameraGroup).ActualHeight;
                }
                else if (stkPanel.Children[i] is CameraItem)
                {
                    total += (stkPanel.Children[i] as CameraItem).ActualHeight;
                }
                else if (stkPanel.Children[i] is RecorderItem)
                {
                    total += (stkPanel.Children[i] as RecorderItem).ActualHeight;
                }
            }
            this.Height = total;
        }

        private void btnTitlePanel_Click(object sender, RoutedEventArgs e)
        {
            if (onTitleClicked != null)
            {
                // The title click is raised with this section as the sender, not the clicked
                // button, so the owner receives the whole CameraUnitGroup.
                onTitleClicked(this, e);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Picks the toggle image from the current isOpened value without changing it: true
            // shows the open picture and false the closed one. onToggleClicked is raised
            // afterwards with this section as the sender.
            if (isOpened)
            {
                btn_img.BeginInit();
                btn_img.Source = new BitmapImage(new Uri(btn_open_img, UriKind.RelativeOrAbsolute));
                btn_img.EndInit();
            }
            else
            {
                btn_img.BeginInit();
                btn_img.Source = new BitmapImage(new Uri(btn_close_img, UriKind.RelativeOrAbsolute));
                btn_img.EndInit();
            }
            if (onToggleClicked != null)
            {
                onToggleClicked(this, e);
            }
        }

        void lCam_RequireGetImage(object sender, EventArgs e)
        {
            // Forwards image requests from CameraItems created by addGroup or addItem; recorder
            // items are not subscribed to this event.
            if (RequireGetImage != null)
            {
                RequireGetImage(sender, e);
            }
        }

        /// <summary>
        /// [プロパティ] 2012-07-20 画像操作設定.
        /// </summary>
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting
        {
            // Each CameraItem copies this value when addGroup or addItem builds it, so set it
            // before those calls; assigning a new object later does not reach items that already
            // exist.
            get;
            set;
        }

    }
}
