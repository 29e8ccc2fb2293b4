/*
 * Builds and drives a site map view: map, alarm and fire-alarm definitions are fetched as XML
 * through the XMLServerInfo given to MapXMLSetup and kept in lists, and the map names fill the
 * combo box. opeMapView swaps the background image, tears down the current CameraIcon controls,
 * scales each stored icon position to the displayed image and recreates the icons through
 * opeIconSet and AddIcon. setReceivedAlarm routes each incoming alarm by source type to one of the
 * icon-state changers and can first jump to the map that holds the source. Each state change is
 * written both to the live icon in m_Icons and to the stored IconDataXML entry, so it is shown
 * again after a map switch. PermisCamID then overlays the viewing state on permitted cameras.
 * MapXMLSetup must run before any map is shown, since m_info is used throughout. Clicks, combo
 * picks and the Home button are only re-raised as events and do not switch the map themselves.
 */
using System;
using System.Data;
using System.Xml;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.control.GUI.LPanel;


namespace CALRIVEX.control.GUI.MapCtrl
{
    /// <summary>
    /// Interaction logic for MainMap.xaml
    /// </summary>
    public partial class MainMap : UserControl, IDisposable
    {
        /// <summary>
        /// Raised only for clicks on CAM and MAP icons; the argument carries the camera ID or the
        /// map ID together with the icon type, so a handler can tell the two apart.
        /// </summary>
        public event EventHandler<RecvCamIDArg> MyCamIconClick;
        /// <summary>
        /// Unit whose maps are shown; it is used for map images, global camera IDs, tooltips and
        /// the UpdateHlsStatus filter, and setReceivedAlarm acts only while it equals local_UnitID.
        /// </summary>
        public short UnitID
        {
            set;
            get;
        }
        /// <summary>
        /// Carries a map ID taken from a combo item's Tag, or -1 from the Home button; passing -1
        /// to MapViewChgFromMapID shows the black view.
        /// </summary>
        public event EventHandler<MapIDArg> MyMapChange;

        /// <summary> GlobalCamTableUI（ローカルテーブル） </summary>
        DataTable GlobalCamTableMap = new DataTable();

        /// <summary>
        /// AddIcon filters this table on LogicalID and UpdateHlsStatus on UnitID and LogicalID, and
        /// setReceivedAlarm unboxes LogicalID as int and UnitID as short, so those columns must
        /// hold those types. A table assigned here does not get the invariant locale set in the
        /// constructor, and Dispose disposes whichever table was assigned last.
        /// </summary>
        public System.Data.DataTable GlobalCamTable
        {
            get { return GlobalCamTableMap; }
            set { GlobalCamTableMap = value; }
        }


        /// <summary>
        /// Icons on the map currently shown; each icon's IconID equals its index here, which
        /// NewCtrl_ClickEvent relies on, and the list is emptied on every map switch.
        /// </summary>
        List<CameraIcon> m_Icons = new List<CameraIcon>();

        /// <summary>マップデータ：MapDataXMLのコレクション</summary>
        List<MapDataXML> _MapDataXMLList = new List<MapDataXML>();

        /// <summary>XML設定用（MapXMLSetup参照）</summary>
        XMLServerInfo m_info;

        /// <summary> 静止アイコンのステータスの格納先 </summary>
        int[,] CamIconStatus = new int[15, 3];

        /// <summary>
        /// Camera IDs that PermisCamID paints in viewing state 2; null makes PermisCamID skip every
        /// icon.
        /// </summary>
        List<int> _PermissionID = new List<int>();

        /// <summary>地図地区</summary>
        short local_UnitID;
        /// <summary>
        /// Scale from map image pixels to the displayed image size; opeMapView sets them before
        /// opeIconSet, and AddIcon multiplies the stored positions by them.
        /// </summary>
        double wRatio; double hRatio;

        /// <summary>
        /// -1 means no map or the black view; alarm-driven switching compares against this to avoid
        /// rebuilding the map already shown.
        /// </summary>
        int Now_Map_ID = -1;
        /// <summary>
        /// Pixel size handed to every new CameraIcon; set once from the registry in the
        /// constructor.
        /// </summary>
        int IconWidth;
        int IconHeight;

        /// <summary>
        /// Combo text captured when the drop-down opens, so that closing it raises MyMapChange only
        /// when a different map was picked.
        /// </summary>
        string _curMapStr = null;

        /// <summary> アラームデータ：AlarmDataXMLのコレクション </summary>
        List<AlarmDataXML> _AlmDataXMLList = new List<AlarmDataXML>();

        /// <summary>
        /// Zone and address records used to name fire-alarm icons; it is the list object held by
        /// m_info, not a copy.
        /// </summary>
        List<ZoneAddressInfo> _FireAlarmZAInfoList = null;

        /// <summary>
        /// Diagnostic messages from map switches, icon setup and state changes are sent through
        /// this event, all at LOG_ALL.
        /// </summary>
        public event EventHandler<myLogRecvArg> onNotifyLogMessage;


        /// <summary>
        /// One-shot debounce timer; SetReArrangeIcon restarts it, and its tick re-raises
        /// MyMapChange for the selected map.
        /// </summary>
        private DispatcherTimer iconReArrangeTimer;

        /// <summary>
        /// Milliseconds of quiet that must pass after the last SetReArrangeIcon call before the
        /// tick fires.
        /// </summary>
        private const int WAIT_TIME_ICONARRANGE = 1000;



        /// <summary>
        /// Field initializers already create these collections; the constructor sets them again,
        /// builds the icon state table, reads the icon size and prepares the timer without starting
        /// it.
        /// </summary>
        public MainMap()
        {
            InitializeComponent();
            m_Icons = new List<CameraIcon>();
            _MapDataXMLList = new List<MapDataXML>();
            _AlmDataXMLList = new List<AlarmDataXML>();
            CamIconStatus = new int[15, 3];
            _PermissionID = new List<int>();

            Now_Map_ID = -1;

            // Must run before any IconSetPic call, which reads CamIconStatus.
            setupCamIconStatus();
            // Icon size must be known before AddIcon creates icons.
            opeSetIconSize();

            _curMapStr = null;

            // DataTable ロケール設定を InvariantCulture
            GlobalCamTableMap.Locale = System.Globalization.CultureInfo.InvariantCulture;

            iconReArrangeTimer = new System.Windows.Threading.DispatcherTimer();
            iconReArrangeTimer.Tick += new EventHandler(iconReArrangeTimer_Tick);
            // Created here but not started; only SetReArrangeIcon starts it.
            iconReArrangeTimer.Interval = TimeSpan.FromMilliseconds(WAIT_TIME_ICONARRANGE);
        }

        #region ICON再表示用

        //// ICON再表示   タイマ開始
        public void SetReArrangeIcon()
        {
            // Timer is null after Dispose, so calls made after disposal do nothing.
            if (null != iconReArrangeTimer)
            {
                // Stop and then Start restarts the interval, so a burst of calls produces a single
                // tick 1000 ms after the last one.
                iconReArrangeTimer.Stop();
                iconReArrangeTimer.Start();
            }
        }

        //// ICON再表示  タイマ終了処理
        private void iconReArrangeTimer_Tick(object sender, EventArgs e)
        {
            // Only a DispatcherTimer sender is handled.
            DispatcherTimer timer = sender as DispatcherTimer;

            if (timer != null)
            {
                // Stopping in the tick makes the timer fire once per restart.
                timer.Stop();

                //ICONを再描画する
                ReArrangeIcon();
            }
        }
        
        #endregion

        //ICONを再描画する
        private void ReArrangeIcon()
        {

            // DispatcherTimer ticks run on the UI thread, but this check also lets the method be
            // used from other threads; Invoke blocks the caller until the work has run at Render
            // priority.
            if (!Dispatcher.CheckAccess())
            {
                Action act = () =>
                {
                    ReArrangeIconSub();
                };
                Dispatcher.Invoke(DispatcherPriority.Render, act);
            }
            else
            {
                ReArrangeIconSub();
            }
        }

        //ICONを再描画する
        private void ReArrangeIconSub()
        {
            string strMapName = comboBoxFindMap.Text;

            ComboBoxItem cbi;
            // Items are the ComboBoxItems created in setXML, so the cast holds; nothing is raised
            // when no item is selected, for example after the black view.
            cbi = (ComboBoxItem)comboBoxFindMap.SelectedItem;
            if (cbi != null)
            {
                // Only re-raises the current selection; the host decides whether to redraw, so
                // this method never calls opeMapView itself.
                if(MyMapChange != null)
                {
                    MapIDArg e = new MapIDArg();
                    // Tag holds the boxed int MapID set in setXML, which makes this unboxing cast
                    // valid.
                    e.mapid = (int)cbi.Tag;
                    MyMapChange(this, e);
                }
            }

        }


        #region 共通的設定メソッド

        //##########################
        //##########################
        //# 共通的設定メソッド
        //##########################
        //##########################

        /// <summary>
        /// XML設定用
        /// </summary>
        /// <param name="mainXML">マップ設定XML</param>
        public void MapXMLSetup(XMLServerInfo mainXML)
        {
            // XMLを設定
            m_info = mainXML;

            //unitidを取得
            local_UnitID = m_info.UnitID;

            // 選択UnitIDを初期設定
            UnitID = m_info.UnitID;

            //表示地区の設定
            setXML(UnitID);
            
            //ALR区画の設定
            setAlmXML();

            //FireAlmの設定
            setFireAlarmXML();

        }


        //##########################
        //# 静止アイコンのステータスの格納
        //##########################
        private void setupCamIconStatus()
        {
            // Fills CamIconStatus with one unique number per (Pic, state) pair: value = Pic + 15 ×
            // state. For example, Pic 3 in state 1 gives 18, and Pic 11 in state 2 gives 41, so
            // values run from 0 to 44. IconSetPic hands this number to m_info to find the icon
            // file.
            int My_Horizon, My_Vertical;
            // The outer loop walks the three state columns and the inner loop walks the fifteen
            // picture rows.
            for (My_Vertical = 0; My_Vertical < CamIconStatus.GetLength(1); My_Vertical++)
            {
                for (My_Horizon = 0; My_Horizon < CamIconStatus.GetLength(0); My_Horizon++)
                {
                    CamIconStatus[My_Horizon, My_Vertical] = My_Horizon + CamIconStatus.GetLength(0) * My_Vertical;
                }
            }
        }
        #endregion

        #region Icon設定側メソッド群

        /// <summary>
        /// IconをAddする処理、切替時を含め１回以上動作
        /// </summary>
        /// <param name="Pic">アイコン画像番号</param>
        /// <param name="IconID">CamIconID</param>
        /// <param name="strIconType">CAM, MAP, ALM, FAL</param>
        /// <param name="x">アイコンのX位置</param>
        /// <param name="y">アイコンのY位置</param>
        /// <param name="ListOCAlarm">アイコンに登録されているALRMリスト</param>
        private void AddIcon(int Pic, int IconID, string strIconType, double x, double y, List<int> ListOCAlarm)
        {
            // Icon size comes from the registry values read in opeSetIconSize.
            CameraIcon NewCtrl = new CameraIcon(IconWidth, IconHeight);
            BitmapImage bi = new BitmapImage();

            // Added to m_Icons before the grid; IconID is set after both, as Count - 1, so it
            // matches the icon's index in this list.
            m_Icons.Add(NewCtrl);
            NewCtrl.HorizontalAlignment = HorizontalAlignment.Left;
            NewCtrl.VerticalAlignment = VerticalAlignment.Top;

            // Stored coordinates are scaled to the displayed image and then shifted by half the
            // control's Width and Height, so the icon is centred on the point. For example, with x
            // = 200, wRatio = 0.5 and a 32×32 icon, the left margin is 100 - 16 = 84.
            NewCtrl.Margin = new Thickness(x * wRatio - NewCtrl.Width / 2, y * hRatio - NewCtrl.Height / 2, 0, 0);
            NewCtrl.IconType = strIconType;

            //カメラ表示のカスタマイズ設定
            NewCtrl.MonitorControlCustomizeSetting = this.MonitorControlCustomizeSetting;

            // An unknown type string gets no image or ID, but it is still added to the grid and to
            // m_Icons.
            switch (strIconType)
            {
                case "CAM":
                {
                    // カメラの静止画像を格納
                    NewCtrl.Pic = Pic;

                    // カメラの静止画像のセット
                    bi = IconSetPic(NewCtrl.Pic, NewCtrl.IconState, NewCtrl.HealthState);
                    // CamIconStatus has 15 rows and 3 columns, so Pic must lie in 0..14 and
                    // IconState in 0..2, or IconSetPic throws.
                    NewCtrl.IconImage.Source = bi;
                    // CamIconID is the local logical ID; state changes, clicks and permission
                    // checks all match on it.
                    NewCtrl.CamIconID = IconID;

                    // When the unit is not global, the secondary ID adds UnitID × 100000; for
                    // example, unit 3 and camera 25 give 300025.
                    if (m_info.isGlobal == true)
                    {
                        //グローバルID = ローカルID
                        NewCtrl.CamIconIDSub = NewCtrl.CamIconID;
                    }
                    else
                    {
                        //グローバルID = UnitID * 10万 + ローカルID
                        NewCtrl.CamIconIDSub = this.UnitID * 100000 + NewCtrl.CamIconID;
                    }
                    
                    break;
                }
                case "MAP":
                {
                    bi = MapIconSetPic();
                    NewCtrl.IconImage.Source = bi;
                    // MAP icons keep their target map ID here, and a click reports it through
                    // MyCamIconClick.
                    NewCtrl.MapIconID = IconID;
                    break;
                }
                case "ALM":
                {
                    // ALM images use row 11 plus the last two digits of the configured image
                    // number, minus one: 101 gives 11 and 104 gives 14. Only values that keep the
                    // row inside 0..14 index CamIconStatus.
                    NewCtrl.Pic = 11 + (Pic % 100) - (1);//11:ALRM
                    bi = IconSetPic(NewCtrl.Pic, NewCtrl.IconState, NewCtrl.HealthState);
                    NewCtrl.IconImage.Source = bi;
                    // ALM icons are keyed by the alarm's own LogicalID; opeIconStatusChgIO matches
                    // on this field.
                    NewCtrl.m_AlmIconID = IconID;
                    
                    //ToolTip追加
                    for (int i = 0; i < _AlmDataXMLList.Count; i++)
                    {
                        // The first alarm definition with this LogicalID and a non-blank Display
                        // text supplies the tooltip; Display text made only of spaces is skipped
                        // and the search goes on.
                        if (_AlmDataXMLList[i].nAlarmID == IconID && !string.IsNullOrEmpty(_AlmDataXMLList[i].strDisplay))
                        {
                            string strToolTip = _AlmDataXMLList[i].strDisplay.Trim();
                            if (!string.IsNullOrEmpty(strToolTip))
                            {
                                NewCtrl.ToolTip = strToolTip;
                                break;
                            }
                        }
                    }
                    break;
                }
                case "FAL":
                {
                    // Fire Alarmの静止画像を格納
                    NewCtrl.Pic = 13 + (Pic % 200) - (1);//13:FAL
                    // FAL images use row 13 plus the image number modulo 200, minus one: 201 gives
                    // 13 and 202 gives 14.
                    bi = IconSetPic(NewCtrl.Pic, NewCtrl.IconState, NewCtrl.HealthState);
                    NewCtrl.IconImage.Source = bi;
                    // Fire-alarm icons are keyed by this ID in opeIconStatusChgFALM.
                    NewCtrl.m_FireAlarmID = IconID;
                    // This zone and address name is the default tooltip; it is an empty string
                    // when no record matches.
                    NewCtrl.ToolTip = GetFireAlarmNameFromIconID(NewCtrl.m_FireAlarmID);
                    
                    for (int i = 0; i < _AlmDataXMLList.Count; i++)
                    {
                        // Source types 200 to 212 are the same range that setReceivedAlarm treats
                        // as fire alarms.
                        if (_AlmDataXMLList[i].nSrcType >= 200 && _AlmDataXMLList[i].nSrcType <= 212)
                        {
                            // A matching definition with a usable Display replaces the tooltip and
                            // ends the search before m_AlmIconID is assigned. Only definitions
                            // without usable text set m_AlmIconID, and the last such match wins.
                            if (_AlmDataXMLList[i].nSrcLID == IconID)
                            {
                                if (!string.IsNullOrEmpty(_AlmDataXMLList[i].strDisplay))
                                {
                                    string strToolTip = _AlmDataXMLList[i].strDisplay.Trim();
                                    if (!string.IsNullOrEmpty(strToolTip))
                                    {
                                        NewCtrl.ToolTip = strToolTip;
                                        break;
                                    }
                                }
                                NewCtrl.m_AlmIconID = _AlmDataXMLList[i].nAlarmID;
                            }
                        }
                    }
                    break;
                }
            }

            // カメラ名称
            string strCameraName = null;

            // モデル名称
            string strModelName = null;

            // For cameras, the title, model and health status are read from the first
            // GlobalCamTable row whose LogicalID equals the local icon ID.
            if (strIconType == "CAM")
            {
                // 地図データのカメラの静止画像のセット
                // ツールタイプ
                DataView dView = GlobalCamTable.DefaultView;
                // The filter is placed on the table's shared DefaultView and cleared again
                // afterwards, so other readers of that view see every row once this block ends.
                dView.RowFilter = "LogicalID=" + IconID.ToString();    //グローバルテーブルはグローバルIDで保持している

                if (dView.Count > 0)
                {
                    strCameraName = dView[0]["Title"] as string;
                    if (!String.IsNullOrEmpty(strCameraName))
                    {
                        strCameraName = strCameraName.Trim();
                    }
                    strModelName = dView[0]["Model"] as string;

                    if (!String.IsNullOrEmpty(strModelName))
                    {
                        strModelName = strModelName.Trim();
                    }

                    int nHlsStatus = 0;

                    // An empty or non-numeric HlsStatus, including DBNull, leaves nHlsStatus at 0,
                    // which IconSetPic treats as the normal image.
                    Int32.TryParse(dView[0]["HlsStatus"].ToString(), out nHlsStatus);
                    // The image is rebuilt only when the table's value differs from the state the
                    // new icon already has.
                    if (NewCtrl.HealthState != nHlsStatus)
                    {
                        NewCtrl.HealthState = nHlsStatus;

                        // Source is cleared before the new bitmap is assigned, the same sequence
                        // UpdateHlsStatus uses.
                        NewCtrl.IconImage.Source = null;
                        bi = IconSetPic(NewCtrl.Pic, NewCtrl.IconState, NewCtrl.HealthState);
                        NewCtrl.IconImage.Source = bi;
                    }
                }
                dView.RowFilter = null;
            }

            if (strIconType == "CAM")
            {
                // With GlobalCamNumbering "1", the tooltip starts with a two-digit unit and a
                // five-digit camera ID; unit 3 and camera 25 titled Gate give "0300025 Gate".
                // Otherwise a seven-digit ID is used: "0000025 Gate".
                if (m_info.GlobalCamNumbering.Equals("1"))
                {
                    //カメラ有り
                    if (!String.IsNullOrEmpty(strCameraName))
                    {
                        NewCtrl.ToolTip = UnitID.ToString("D2") + NewCtrl.CamIconID.ToString("D5") + " " + strCameraName;
                    }
                    else
                    {
                        NewCtrl.ToolTip = UnitID.ToString("D2") + NewCtrl.CamIconID.ToString("D5");
                    }

                    //モデル名称有り
                    if (!String.IsNullOrEmpty(strModelName))
                    {
                        NewCtrl.ToolTip = NewCtrl.ToolTip + " " + strModelName;
                    }
                }
                else
                {
                    //カメラ有り
                    if (!String.IsNullOrEmpty(strCameraName))
                    {
                        NewCtrl.ToolTip = NewCtrl.CamIconID.ToString("D7") + " " + strCameraName;
                    }
                    else
                    {
                        NewCtrl.ToolTip = NewCtrl.CamIconID.ToString("D7");
                    }

                    //モデル名称有り
                    if (!String.IsNullOrEmpty(strModelName))
                    {
                        NewCtrl.ToolTip = NewCtrl.ToolTip + " " + strModelName;
                    }
                }
            }

            // The icon is put on the map grid only after its image and tooltip are ready.
            MapGrid.Children.Add(NewCtrl);
            NewCtrl.IconID = m_Icons.Count - 1;
            // opeMapView removes this handler when the icon is torn down.
            NewCtrl.ClickEvent += new ClickEventDGT(NewCtrl_ClickEvent);

            //アイコンからカメラ画像取得依頼通知受け取り
            NewCtrl.RequireGetImage += new EventHandler(CameraIcon_RequireGetImaged);

            //アラーム登録
            if (ListOCAlarm != null)
            {
                // Alarm IDs are copied one by one into the icon's own OccueredAlmID list, so later
                // Add and Remove calls on the icon do not touch the passed list.
                for (int i = 0; i < ListOCAlarm.Count; i++)
                {
                    NewCtrl.OccueredAlmID.Add(ListOCAlarm[i]);
                }
            }

            bi = null;
        }
        #endregion

        #region Icon操作側メソッド群

        /// <summary>
        /// アイコンのクリックを受け取る処理
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="ID">clicked icon数</param>
        void NewCtrl_ClickEvent(object sender, int ID)
        {
            // ID is the index that AddIcon stored in IconID; -1 marks types that are not reported,
            // so ALM and FAL clicks raise nothing.
            int Send_CameraID = -1;

            switch (this.m_Icons[ID].IconType)
            {
                case "CAM":     Send_CameraID = this.m_Icons[ID].CamIconID; break;
                case "MAP":     Send_CameraID = this.m_Icons[ID].MapIconID; break;
                default:        break;
            }

            if (Send_CameraID != -1)
            {
                if (MyCamIconClick != null)
                {
                    // The argument carries a fresh EventArgs, the camera or map ID, and the icon
                    // type string.
                    MyCamIconClick(this, new RecvCamIDArg(new EventArgs(), Send_CameraID, m_Icons[ID].IconType));
                }
            }


        }

        /// <summary>
        /// Rebuilds the map list and combo box for one unit from structure type 2, returning -1
        /// when the request fails (both are then left empty) and 0 otherwise. Live icons in m_Icons
        /// are left as they are.
        /// </summary>
        public int setXML(  short lUnitID)
        {
            _MapDataXMLList.Clear();

            comboBoxFindMap.Items.Clear();

            //XMLアイテム取得、情報をデータテーブルに格納する
            ResultDat outres = new ResultDat();
            outres = m_info.getStructureList(2 //cDefine.CL_STRUCTURE_TYPE_MAP
                , 0
                , lUnitID);

            // Both lists were cleared above, so a failed request leaves the combo box with no
            // maps.
            if (outres.ErrorCode == -1)
            {
                return -1;
            }

            // XMLファイルをメモリに読み込んで、検索の対象にすることにより、
            // すべての検索ができます。
            XElement root = XElement.Parse(outres.XmlData);
            // Every Map element anywhere under the root becomes one entry, in document order, and
            // MapViewChgSatelite later shows the first.
            var tctl = from n in root.Descendants("Map") select n;
            foreach (XElement tEle in tctl)
            {
                var iconItem = from n in tEle.Descendants("Icon") select n;
                List<IconDataXML> lstIdataXML = new List<IconDataXML>();
                foreach (XElement iEle in iconItem)
                {
                    IconDataXML addIcon = new IconDataXML();

                    // A missing SrcID, X or Y attribute, or a value that is not an integer, makes
                    // the explicit cast throw; only that icon is dropped and the rest of the map
                    // still loads. IconImage is optional, and a missing SrcType gives null.
                    try
                    {
                        if (iEle.Attribute("IconImage") != null)
                        {
                            addIcon.nIconImage = (int)iEle.Attribute("IconImage");
                        }
                        addIcon.strSrcType = (string)iEle.Attribute("SrcType");
                        addIcon.nSrcID = (int)iEle.Attribute("SrcID");
                        addIcon.nPosX = (int)iEle.Attribute("X");
                        addIcon.nPosY = (int)iEle.Attribute("Y");

                        if (iEle.Attribute("AlmCameraLID") != null)
                        {
                            // -1 marks an icon with no AlmCameraLID attribute.
                            addIcon.AlmCameraID = (int)iEle.Attribute("AlmCameraLID");
                        }
                        else
                        {
                            addIcon.AlmCameraID = -1;
                        }
                        lstIdataXML.Add(addIcon);
                    }
                    catch
                    {
                    }
                }

                // Maps read here always get a list, even an empty one, which lets callers treat a
                // non-null IconDataXMLList as a found map.
                MapDataXML addMap = new MapDataXML();

                // XMLファイルを、XmlReader システムを使用して読み込みます。
                XmlReader reader = tEle.CreateReader();
                {
                    // Area stays -1 when the Map element has no Area attribute.
                    addMap.nAreaID = -1;        //未登録

                    // 基になるデータ ソースまたはストリームから 1 つのノードを読み取ります。
                    while (reader.Read())
                    {
                        // The reader walks every element in the Map subtree, so MapID, MapName or
                        // Area attributes on nested elements are applied too, later ones
                        // overwriting earlier ones. An int.Parse failure here is not caught and
                        // stops setXML.
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element: // Element タグ
                                // 属性名フィールドの移動
                                while (reader.MoveToNextAttribute()) // Next attribute;

                                {
                                    switch (reader.Name)
                                    {
                                        case "MapID":   addMap.nMapID = int.Parse(reader.Value); break;
                                        case "MapName": addMap.strMapText = reader.Value; break;
                                        case "Area":    addMap.nAreaID = int.Parse(reader.Value); break;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // The reader is closed only on the normal path; a parse exception above leaves
                    // it open.
                    reader.Close();     //開いている XML リーダー オブジェクトを閉じます。
                    reader = null;
               }

                addMap.IconDataXMLList = lstIdataXML;
                _MapDataXMLList.Add(addMap);

                // 地図縦並び表示用字句
                ComboBoxItem addItem = new ComboBoxItem();
                // The item style is applied only when the resource is found; otherwise the default
                // ComboBoxItem look is kept.
                Style style = (Style)TryFindResource("SimpleComboBoxItem");
                if (style != null)
                {
                    addItem.Style = style;
                }
                // Tag holds the MapID as a boxed int, which the (int) casts in ReArrangeIconSub
                // and comboBoxFindMap_DropDownClosed depend on.
                addItem.Tag = addMap.nMapID;
                addItem.Content = addMap.strMapText;
                comboBoxFindMap.Items.Add(addItem);
                addItem = null;
            }

            return 0;
        }

        /// <summary>
        /// Reloads alarm definitions (structure type 7) for the local unit, returning -1 on a
        /// failed request with the list left empty, and 0 otherwise. AddIcon uses them for ALM and
        /// FAL tooltips, so they must be loaded before maps are shown.
        /// </summary>
        private long setAlmXML()
        {
            // Clearing only a non-empty list has the same result as clearing it always.
            if (this._AlmDataXMLList.Count > 0)
            {
                this._AlmDataXMLList.Clear();
            }

            //XMLアイテム取得、情報をデータテーブルに格納する
            ResultDat outres = new ResultDat();
            outres = m_info.getStructureList(7 //cDefine.CL_STRUCTURE_TYPE_ALARM
                , 0
                , m_info.UnitID);

            if (outres.ErrorCode == -1)
            {
                return -1;
            }

            // XMLファイルをメモリに読み込んで、検索の対象にすることにより、
            // すべての検索ができます。
            XElement root = XElement.Parse(outres.XmlData);
            var tctl = from n in root.Descendants("Alarm") select n;

            foreach (XElement tEle in tctl)
            {
                // A bad integer in any attribute drops just that alarm definition; the others
                // still load.
                try
                {
                    // XMLファイルを、XmlReader システムを使用して読み込みます。
                    XmlReader reader = tEle.CreateReader();
                    AlarmDataXML addAlm = new AlarmDataXML();
                    // SrcLID stays -1 when the attribute is absent, so such an alarm never matches
                    // a fire-alarm icon in AddIcon.
                    addAlm.nSrcLID = -1;

                    // 基になるデータ ソースまたはストリームから 1 つのノードを読み取ります
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element: // Element タグ

                                // 属性名フィールドの移動
                                while (reader.MoveToNextAttribute()) // Next attribute;
                                {
                                    switch (reader.Name)
                                    {
                                        case "LogicalID":   addAlm.nAlarmID = int.Parse(reader.Value); break;
                                        case "SrcType":     addAlm.nSrcType = int.Parse(reader.Value); break;
                                        case "SrcName":     addAlm.strSrcName = reader.Value; break;
                                        case "SrcDevType":  addAlm.nSrcDevType = int.Parse(reader.Value); break;
                                        case "SrcLID":      addAlm.nSrcLID = int.Parse(reader.Value); break;
                                        case "Display":     addAlm.strDisplay = reader.Value; break;
                                    }
                                }
                                break;
                            default:
                                break;
                        }

                    }

                    reader.Close();     //開いている XML リーダー オブジェクトを閉じます。
                    reader = null;

                    // Reached only when the whole element parsed, so partly read definitions are
                    // never added.
                    this._AlmDataXMLList.Add(addAlm);
                }
                catch
                {
                }
            }

            return 0;
        }
        #endregion

        #region ReceiveAlarmからもらった情報を元にMapを再描画する

        //##########################
        //##########################
        //# ReceiveAlarmからもらった情報を元にMapを再描画する
        //##########################
        //##########################

        // 受け取ったアラームを表示する件
        public void setReceivedAlarm(ref ClsAlarm Alm, AlarmSettingData m_AlmSetData, int selectedAlmID)
        {
            //ローカルUnit
            if (this.UnitID == this.local_UnitID)
            {
                // Handles alarms only while the local unit is shown. Each alarm is routed by
                // source type: 1 and 3 are I/O alarms, 200 to 212 are fire alarms, and any other
                // type counts only when the source device type is 0 (camera). Alarm state 2 is an
                // occurrence; the map jumps to the source only when m_AlmSetData.Map is 1 and
                // selectedAlmID is 0. Alm is taken by ref but never reassigned.
                System.Collections.Generic.List<AlarmData> AlmDataXML = Alm.AlmDataList;
                for (int AlmCount = 0; AlmCount < AlmDataXML.Count; AlmCount++)
                {
                    switch (AlmDataXML[AlmCount].myStructAlmXML.nSrcType)
                    {
                        // I/O, 拡張I/O
                        case 1:
                        // ALM icons are keyed by the alarm's own LogicalID, so nAlarmID is used
                        // here instead of the source ID.
                        case 3:
                        {
                            // カメラのStatusのアイコンの切替の判定
                            int nSrcLID = AlmDataXML[AlmCount].nAlarmID;
                            // State 2 becomes status 2, state 3 becomes status 1, and anything
                            // else becomes 0. Statuses 1 and 2 draw the same image but are passed
                            // to SetAlartLine as they are.
                            switch (AlmDataXML[AlmCount].nAlarmState)
                            {
                                // ALR発生
                                case 2:
                                {
                                    // The map switch happens before the status change because
                                    // opeMapView recreates the icons; the change then lands on the
                                    // new icons. opeMapView also reapplies the stored status
                                    // written by opeIconStaDataChg.
                                    if (m_AlmSetData.Map == 1 && selectedAlmID == 0)
                                    {
                                        // AlarmIDに基づき、地図ファイルからAlarmIDを該当するカメラのあった地図を表示
                                        // 地図データによって、対象の地図データを取得します。
                                        MapDataXML mapData = opeGetMapDataFromAlarmID(nSrcLID);

                                        // 地図データはアイコンの情報を含み、指定のカメラのあった地図を表示
                                        if (mapData.IconDataXMLList != null)
                                        {
                                            // Skipping the map already shown avoids tearing down
                                            // and rebuilding its icons.
                                            if (Now_Map_ID != mapData.nMapID)
                                            {
                                                opeMapView(mapData);
                                            }
                                        }
                                        mapData = null;
                                    }

                                    // カメラのステータス（アイコン）を切り替え
                                    opeIconStatusChgIO(nSrcLID, 2);

                                    //Icon情報更新
                                    this.opeIconStaDataChg(nSrcLID, 2, "ALM");
                                    break;
                                }

                                // ALR回復
                                case 3:
                                {
                                    // カメラのステータス（アイコン）を切り替え
                                    opeIconStatusChgIO(nSrcLID, 1);

                                    //Icon情報更新
                                    this.opeIconStaDataChg(nSrcLID, 1, "ALM");
                                    break;
                                }

                                // それ以外
                                default:
                                {
                                    // カメラのステータス（アイコン）を切り替え
                                    opeIconStatusChgIO(nSrcLID, 0);

                                    //Icon情報更新
                                    this.opeIconStaDataChg(nSrcLID, 0, "ALM");
                                    break;
                                }
                            }
                            break;
                        }
                        //Fire alarm用
                        case 200:
                        // Fire-alarm icons are keyed by the source's logical ID, matched against
                        // m_FireAlarmID.
                        case 201:
                        case 202:
                        case 203:
                        case 204:
                        case 205:
                        case 206:
                        case 207:
                        case 208:
                        case 209:
                        case 210:
                        case 211:
                        case 212:
                        {
                            int nSrcLID = AlmDataXML[AlmCount].myStructAlmXML.nSrcLID;
                            // States 2 and 3 both produce status 2, so the recovery branch (status
                            // 1) of opeIconStatusChgFALM is never taken from here; other states
                            // produce 0.
                            switch (AlmDataXML[AlmCount].nAlarmState)
                            {
                                // ALR発生
                                case 2:
                                {
                                    if (m_AlmSetData.Map == 1 && selectedAlmID == 0)
                                    {
                                        // AlarmIDに基づき、地図ファイルからAlarmIDを該当するカメラのあった地図を表示
                                        // 地図データによって、対象の地図データを取得します。
                                        MapDataXML mapData = opeGetMapDataFromAlarmIDforFAL(nSrcLID);

                                        // 地図データはアイコンの情報を含み、指定のカメラのあった地図を表示
                                        // 地図データがnullではない場合
                                        if (mapData.IconDataXMLList != null)
                                        {
                                            if (Now_Map_ID != mapData.nMapID)
                                            {
                                                opeMapView(mapData);
                                            }
                                        }
                                        mapData = null;
                                    }

                                    // カメラのステータス（アイコン）を切り替え
                                    opeIconStatusChgFALM(nSrcLID, 2);
                                    //Icon情報更新
                                    this.opeIconStaDataChg(nSrcLID, 2, "FAL");
                                    break;
                                }

                                // 状態3でもアラーム表示を継続する
                                case 3:
                                {
                                    // カメラのステータス（アイコン）を切り替え
                                    opeIconStatusChgFALM(nSrcLID, 2);
                                    //Icon情報更新
                                    this.opeIconStaDataChg(nSrcLID, 2, "FAL");
                                    break;
                                }

                                // それ以外
                                default:
                                {
                                    // カメラのステータス（アイコン）を切り替え
                                    opeIconStatusChgFALM(nSrcLID, 0);

                                    //Icon情報更新
                                    this.opeIconStaDataChg(nSrcLID, 0, "FAL");
                                    break;
                                }
                            }
                            break;
                        }
                        // Alarms from non-camera devices with other source types are ignored.
                        default:
                        {
                            // カメラデバイス
                            if (AlmDataXML[AlmCount].myStructAlmXML.nSrcDevType == 0)
                            {
                                // The camera icon is found by the source ID; nAlarmID lets the
                                // icon track several alarms at once.
                                int CamID = AlmDataXML[AlmCount].myStructAlmXML.nSrcLID;
                                int nAlarmID = AlmDataXML[AlmCount].nAlarmID;

                                if (AlmDataXML[AlmCount].nAlarmState == 2)
                                {
                                    //カメラのステータスを切替
                                    CamID = AlmDataXML[AlmCount].myStructAlmXML.nSrcLID;

                                    //マップの再描画
                                    if (m_AlmSetData.Map == 1 && selectedAlmID == 0)
                                    {
                                        // With GlobalCamNumbering "1" the map is looked up
                                        // directly. Otherwise the camera must first appear in
                                        // GlobalCamTable with a non-zero UnitID, and the unit
                                        // value only gates the switch.
                                        if (m_info.GlobalCamNumbering.Equals("1"))
                                        {
                                            // ローカルID (CamID)に基づき、、地図ファイルからAlarmIDを該当するカメラのあった地図を表示
                                            // 地図データによって、対象の地図データを取得します。
                                            MapDataXML mapData = opeGetMapDataFromCamID(CamID);

                                            // 地図データはアイコンの情報を含み、指定のカメラのあった地図を表示
                                            // 地図データがnullではない場合
                                            if (mapData.IconDataXMLList != null)
                                            {
                                                if (Now_Map_ID != mapData.nMapID)
                                                {
                                                    opeMapView(mapData);
                                                }
                                            }
                                            mapData = null;
                                        }
                                        else
                                        {
                                            //グローバルテーブル中にローカルIDに対応するユニットIDの読み込み
                                            short unitid = 0;
                                            // Camera ID 0 never triggers a map switch, but its
                                            // icon state is still updated below.
                                            if(CamID != 0)
                                            {
                                                foreach (DataRow dr in GlobalCamTable.Rows)
                                                {
                                                    // Unboxing casts: LogicalID must be stored as Int32
                                                    // and UnitID as Int16, or these lines throw.
                                                    if ((int)(dr["LogicalID"]) == CamID)
                                                    {
                                                        unitid = (short)(dr["UnitID"]);
                                                        break;
                                                    }
                                                }

                                                if (unitid != 0)
                                                {
                                                    // ローカルID (CamID)に基づき、、地図ファイルからAlarmIDを該当するカメラのあった地図を表示
                                                    // 地図データによって、対象の地図データを取得します。
                                                    MapDataXML mapData = opeGetMapDataFromCamID(CamID);

                                                    // 地図データはアイコンの情報を含み、指定のカメラのあった地図を表示
                                                    // 地図データがnullではない場合
                                                    if (mapData.IconDataXMLList != null)
                                                    {
                                                        if (Now_Map_ID != mapData.nMapID)
                                                        {
                                                            opeMapView(mapData);
                                                        }
                                                    }
                                                    mapData = null;
                                                }
                                            }
                                        }
                                    }
                                    // Adds the alarm ID to the icon's active list and draws the
                                    // alarm image, on whichever map is now shown.
                                    opeIconStatusChg(CamID, 2, nAlarmID);

                                }
                                else if (AlmDataXML[AlmCount].nAlarmState == 3)
                                {
                                    //カメラのアイコンをアラーム状態で表示
                                    this.opeIconStatusChg(AlmDataXML[AlmCount].myStructAlmXML.nSrcLID, 1, nAlarmID);
                                }
                                else
                                {
                                    //カメラのステータスを切替
                                    this.opeIconStatusChg(AlmDataXML[AlmCount].myStructAlmXML.nSrcLID, 0, nAlarmID);
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// カメラアイコンのアラームステータスをセットする
        /// </summary>
        /// <param name="nSrcID"></param>
        /// <param name="nStatus"></param>
        private void opeIconStaDataChg(int nSrcID, int nStatus)
        {
            // Stores a CAM status in the map data, scanning every map. The break leaves only the
            // inner loop, so a camera placed on several maps is updated on each, though only its
            // first icon per map.
            int Map_Count = 0, Icon_Count = 0;

            //入力値のマップデータを回す
            for (Map_Count = 0; Map_Count < _MapDataXMLList.Count; Map_Count++)
            {
                // ローカルID(nSrcID)を含まないマップデータ持ってないか
                for (Icon_Count = 0; Icon_Count < _MapDataXMLList[Map_Count].IconDataXMLList.Count; Icon_Count++)
                {
                    if (_MapDataXMLList[Map_Count].IconDataXMLList[Icon_Count].nSrcID == nSrcID &&
                        _MapDataXMLList[Map_Count].IconDataXMLList[Icon_Count].strSrcType == "CAM")
                    {
                        // alr状態を記録
                        IconDataXML iconCopy = this._MapDataXMLList[Map_Count].IconDataXMLList[Icon_Count];
                        iconCopy.nAlarmStatus = nStatus;
                        // The element is read, changed and written back into the list slot, which
                        // keeps the change whether IconDataXML is a value or a reference type.
                        this._MapDataXMLList[Map_Count].IconDataXMLList[Icon_Count] = iconCopy;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// アイコンのアラームステータスをセットする
        /// </summary>
        /// <param name="nSrcID"></param>
        /// <param name="nStatus"></param>
        /// <param name="strIconType"></param>
        private void opeIconStaDataChg(int nSrcID, int nStatus, string strIconType)
        {
            // Same as the two-argument overload, but matches any source type string, such as ALM
            // or FAL.
            int Map_Count = 0, Icon_Count = 0;

            //入力値のマップデータを回す
            for (Map_Count = 0; Map_Count < _MapDataXMLList.Count; Map_Count++)
            {
                //対象のアイコンを捜す
                for (Icon_Count = 0; Icon_Count < _MapDataXMLList[Map_Count].IconDataXMLList.Count; Icon_Count++)
                {
                    if (_MapDataXMLList[Map_Count].IconDataXMLList[Icon_Count].nSrcID == nSrcID &&
                        _MapDataXMLList[Map_Count].IconDataXMLList[Icon_Count].strSrcType == strIconType)
                    {
                        // alr状態を記録
                        IconDataXML iconCopy = this._MapDataXMLList[Map_Count].IconDataXMLList[Icon_Count];
                        iconCopy.nAlarmStatus = nStatus;
                        this._MapDataXMLList[Map_Count].IconDataXMLList[Icon_Count] = iconCopy;

                        break;
                    }
                }
            }
        }
        #endregion

        #region 受け取った情報を元に地図を切り替える

        //##########################
        //##########################
        //# 受け取った情報を元に地図を切り替える
        //##########################
        //##########################
        /// <summary>
        /// マップデータと、地図上に設置するカメラアイコンデータを生成して、
        /// カメラアイコン画面にカメラアイコンを設置させる
        /// </summary>
        /// <param name="list"></param>
        public void opeIconSet(List<IconDataXML> list)
        {
            // ログ出力
            if (onNotifyLogMessage != null)
            {
                onNotifyLogMessage(this, new myLogRecvArg("[Map]opeIconSet", LogLevel.LOG_ALL));
            }


            // A null list places nothing; opeMapView always passes a loaded map's list, which
            // setXML never leaves null.
            if (list != null)
            {
                // Each icon is created first and then given its stored status, so a map shown
                // again keeps the alarm look it had when last left.
                foreach (IconDataXML oneData in list)
                {
                    // アイコンを配置
                    AddIcon(
                          oneData.nIconImage,       //Camera_Icon_No
                          oneData.nSrcID,           //CamIconID
                          oneData.strSrcType,       //Icon Type
                          oneData.nPosX,            //x position
                          oneData.nPosY,            //y position
                          oneData.OccueredAlmID     //ON_Alam_list
                        );

                    // Alarm(Reset)
                    if (oneData.strSrcType == "CAM")
                    {
                        // Camera status is restored only when alarm IDs are still recorded,
                        // through the two-argument overload that leaves the ID list alone.
                        if (oneData.OccueredAlmID.Count > 0)
                        {
                            
                            // カメラステータス
                            opeIconStatusChg(oneData.nSrcID, oneData.nAlarmStatus);
                        }
                    }
                    else if (oneData.strSrcType == "ALM")
                    {
                        // カメラステータス
                        opeIconStatusChgIO(oneData.nSrcID, oneData.nAlarmStatus);
                    }
                    else if(oneData.strSrcType == "FAL")
                    {
                        // ALM and FAL icons are always repainted from the stored status; a status
                        // of 0 repaints the normal image.
                        opeIconStatusChgFALM(oneData.nSrcID, oneData.nAlarmStatus);
                    }
                }
            }
        }

        /// <summary>
        /// 地図データをマップデータのコレクションから取得
        /// </summary>
        /// <param name="CamIconID"></param>
        /// <returns></returns>
        public MapDataXML opeGetMapDataFromCamID(int CamIconID)
        {
            // 地図データをキーで検索します
            foreach (MapDataXML mapData in this._MapDataXMLList)
            {
                // 地図データにいアイコンデータが複数あるかもしれない
                foreach (IconDataXML iconData in mapData.IconDataXMLList)
                {
                    // カメラアイコンが見つかった場合
                    if (iconData.nSrcID == CamIconID && iconData.strSrcType.Equals("CAM"))
                    {
                        // The first map in load order that holds a CAM icon with this ID wins,
                        // even if the camera also appears on later maps.
                        return mapData;
                    }
                }
            }

            // Not found returns a new empty MapDataXML; callers tell it apart by testing
            // IconDataXMLList.
            return new MapDataXML();
        }

        /// <summary>
        /// アラーム地図データを検索
        /// </summary>
        /// <param name="AlarmID"></param>
        /// <returns></returns>
        public MapDataXML opeGetMapDataFromAlarmID(int AlarmID)
        {
            // 地図データをキーで検索します
            foreach (MapDataXML mapData in this._MapDataXMLList)
            {
                // 地図データにいアイコンデータが複数あるかもしれない
                foreach (IconDataXML iconData in mapData.IconDataXMLList)
                {
                    // カメラアイコンが見つかった場合
                    if (iconData.nSrcID == AlarmID && iconData.strSrcType.Equals("ALM"))
                    {
                        // Matches on the ALM icon's SrcID, which is the alarm LogicalID.
                        return mapData;
                    }
                }
            }

            return new MapDataXML();
        }

        /// <summary>
        /// Fire alarmの地図データ検索
        /// </summary>
        /// <param name="SrcLID"></param>
        /// <returns></returns>
        public MapDataXML opeGetMapDataFromAlarmIDforFAL(int SrcLID)
        {
            // 地図データをキーで検索します
            foreach (MapDataXML mapData in this._MapDataXMLList)
            {
                // 地図データにいアイコンデータが複数あるかもしれない
                foreach (IconDataXML iconData in mapData.IconDataXMLList)
                {
                    // カメラアイコンが見つかった場合
                    if (iconData.nSrcID == SrcLID && iconData.strSrcType.Equals("FAL"))
                    {
                        // Matches on the FAL icon's SrcID, the fire-alarm source ID.
                        return mapData;
                    }
                }
            }

            return new MapDataXML();
        }
        

        /// <summary>
        /// 対象MapIDが含む地図データをマップのコレクションから取得
        /// </summary>
        /// <param name="MapID">MapID</param>
        public MapDataXML opeGetMapDataFromMapID(int MapID)
        {
            // When no map matches, this empty value is returned and MapViewChgFromMapID tests its
            // nMapID.
            MapDataXML rtn = new MapDataXML();
            // 地図データをキーで検索します
            foreach (MapDataXML mapData in this._MapDataXMLList)
            {
                if (mapData.nMapID == MapID)
                {
                    rtn = mapData;
                    break;

                }
            }

            return rtn;

        }

        #region 地図切替
        /// <summary>
        /// 対象MapIDの地図へ切り替える
        /// </summary>
        /// <param name="nMapID"></param>
        /// <returns></returns>
        public bool MapViewChgFromMapID(int nMapID)
        {
            // Negative IDs, such as the -1 from the Home button, show the black view and report
            // success.
            if (nMapID > -1)
            {
                // ログ出力
                if (onNotifyLogMessage != null)
                {
                    onNotifyLogMessage(this, new myLogRecvArg("[Map]MapViewChgFromMapID nMapID[" + nMapID.ToString() + "]", LogLevel.LOG_ALL));
                }

                
                // 対象IDがmaplistをつかむ
                MapDataXML mapData = opeGetMapDataFromMapID(nMapID);
                // A missing map, and also a map whose ID really is 0, both fall through to the
                // black view.
                if (mapData.nMapID != 0)
                {
                    //地図表示
                    return opeMapView(mapData);
                }
                else
                {
                    //モザイク表示
                    opeBlackMapView();

                    return true;
                }  
            }
            else
            {
                //モザイク表示
                opeBlackMapView();

                return true;

            }
        }

        /// <summary>
        /// 対象CAMが含まれる地図へ切り替える
        /// </summary>
        /// <param name="nCamID"></param>
        /// <returns></returns>
        public bool MapViewChgFromCamID(int nCamID)
        {
            // Returns true only when the map actually changed. A negative ID, a camera on no map,
            // or a camera already on the shown map all return false.
            if (nCamID > -1)
            {
                // ログ出力
                if (onNotifyLogMessage != null)
                {
                    onNotifyLogMessage(this, new myLogRecvArg("[Map]MapViewChgFromCamID nCamID[" + nCamID.ToString() + "]", LogLevel.LOG_ALL));
                }


                // AlarmIDに基づき、地図ファイルからAlarmIDを該当するカメラのあった地図を表示
                // 地図データによって、対象の地図データを取得します。
                MapDataXML mapData = opeGetMapDataFromCamID(nCamID);

                // 地図データはアイコンの情報を含み、指定のカメラのあった地図を表示
                // 地図データがnullではない場合
                if (mapData.IconDataXMLList != null)
                {
                    if (Now_Map_ID != mapData.nMapID)
                    {
                        return opeMapView(mapData);
                    }
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// 最初に見つかった対象地図へ切り替え
        /// </summary>
        public void MapViewChgSatelite()
        {
            // Nothing happens when no maps are loaded, so the current view stays.
            if (_MapDataXMLList.Count != 0)
            {
                // ログ出力
                if (onNotifyLogMessage != null)
                {
                    onNotifyLogMessage(this, new myLogRecvArg("[Map]MapViewChgSatelite", LogLevel.LOG_ALL));
                }



                // Shows the first map in load order, without checking whether it is already shown.
                opeMapView(_MapDataXMLList.First());
            }
        }
        #endregion

        #region 地図描画まわり

        /// <summary>
        /// 地図を再描画する
        /// </summary>
        /// <param name="lMapData">マップデータ</param>
        public bool opeMapView(MapDataXML lMapData)
        {
            // Any exception is logged and turned into false; by then old icons may already be gone
            // and Now_Map_ID already changed.
            try
            {
                // ログ出力
                if (onNotifyLogMessage != null)
                {
                    onNotifyLogMessage(this, new myLogRecvArg("[Map]opeMapView", LogLevel.LOG_ALL));
                }



                // 今表示する地図IDwo記録
                Now_Map_ID = lMapData.nMapID;
                // Now_Map_ID is recorded before any work, so it names the new map even when this
                // method returns false.
                int num;

                // 静止カメラアイコンを破棄
                for (num = m_Icons.Count - 1; num >= 0; num--)
                {
                    // Removing a new delegate works because delegate equality compares target and
                    // method.
                    m_Icons[num].ClickEvent -= new ClickEventDGT(NewCtrl_ClickEvent);
                    MapGrid.Children.Remove(m_Icons[num]);

                    for (int i = 0; i < lMapData.IconDataXMLList.Count; i++)
                    {
                        // Each departing icon whose CamIconID and type match an entry of the
                        // incoming map hands that entry its own alarm ID list. For example, camera
                        // 25 on maps A and B with alarm 7 active: switching from A to B gives B's
                        // entry a list [7], and the new icon starts in alarm.
                        if (lMapData.IconDataXMLList[i].nSrcID == m_Icons[num].CamIconID && m_Icons[num].IconType == lMapData.IconDataXMLList[i].strSrcType)
                        {
                            if (lMapData.IconDataXMLList[i].OccueredAlmID.Count > 0)
                            {
                                lMapData.IconDataXMLList[i].OccueredAlmID.Clear();
                            }

                            // The entry now refers to the same list object the old icon used.
                            lMapData.IconDataXMLList[i].OccueredAlmID = m_Icons[num].OccueredAlmID;
                           
                            break;
                        }
                    }
                    m_Icons[num] = null;    //完全な破棄
                }
                m_Icons.Clear();

                //新地図のデータ取得
                ResMap resMAp = m_info.getMapImage(this.UnitID ,lMapData.nMapID);

                //新地図切替
                BackImage.Source = resMAp.biMap;
                BackImage.Visibility = Visibility.Visible;
                // Setting Text also updates what the combo shows, which DropDownOpened captures
                // next.
                comboBoxFindMap.Text = lMapData.strMapText;

                // 地図表示エリアの、LayOutに基づいて、決め打ちサイズを規定していない
                if (BackImage.ActualWidth != 0 && BackImage.ActualHeight != 0)
                {
                    // Example: a 1000×800 pixel map shown at 500×400 gives both ratios 0.5, so an
                    // icon stored at (200, 100) is centred at (100, 50).
                    hRatio = BackImage.ActualHeight / resMAp.MapData.Height;    //y座標の倍率
                    wRatio = BackImage.ActualWidth / resMAp.MapData.Width;      //x座標
                    // 地図データ情報を元にアイコンを設定
                    opeIconSet(lMapData.IconDataXMLList);
                }
                else
                {
                    hRatio = 1;
                    wRatio = 1;
                    return false;
                }

                // カメラ視点を考慮し再描画
                PermisCamID();

                resMAp = null;
            }
            catch (Exception ex)
            {
                // ログ出力
                if (onNotifyLogMessage != null)
                {
                    onNotifyLogMessage(this, new myLogRecvArg("[Map][Error]opeMapView Exception[" + ex.Message + "] Source[" + ex.Source + "] StackTrace[" + ex.StackTrace + "]", LogLevel.LOG_ALL));
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// 処理内容：モザイク表示を行う
        /// カメラアイコンを配置している地図が存在しない場合、モザイク地図が表示される
        /// </summary>
        private void opeBlackMapView()
        {
            // Resetting to -1 means the next alarm may open any map, since no map matches.
            Now_Map_ID = -1;
            ResMap resMAp = new ResMap();
            int num;

            // 静止カメラアイコンを破棄
            for (num = m_Icons.Count - 1; num >= 0; num--)
            {
                // Unlike opeMapView, icons are only taken off the grid: their click handlers stay
                // attached and their alarm lists are not copied back into the map data.
                MapGrid.Children.Remove(m_Icons[num]);
            }
            m_Icons.Clear();

            BitmapImage sp = new BitmapImage();

            sp.BeginInit();
            sp.UriSource = new Uri("black.bmp", UriKind.RelativeOrAbsolute);
            sp.EndInit();

            BackImage.Source = sp;
            // An empty text makes the next drop-down pick of any map count as a change.
            comboBoxFindMap.Text = "";
        }

        #endregion

        #region アイコン画像まわりのメソッド

        /// <summary>
        /// アラーム用のアイコン生成（表示か非表示）
        /// </summary>
        /// <param name="Pic">pic No</param>
        /// <param name="CamState">Camera Icon状態</param>
        /// <param name="HealthState">Camera Icon状態(0:normal, 1: offline)</param>
        /// <returns></returns>
        private BitmapImage IconSetPic(int Pic, int CamState, int HealthState)
        {
            // Looks up the table number for (Pic, CamState), asks m_info whether a user icon file
            // exists and for its path, and for health state 1 inserts "_hlsng" before the
            // extension: "a\\b.png" becomes "a\\b_hlsng.png". A path without a dot is left
            // unchanged.
            int Set_CamPic;
            BitmapImage sp = new BitmapImage();
            string strPath;
            bool bExists = false;

            // Pic outside 0..14 or CamState outside 0..2 throws IndexOutOfRangeException.
            Set_CamPic = CamIconStatus[Pic, CamState];
            //カラーユーザー設定のアイコンが存在するかどうかの確認
            bExists = m_info.getIconFileExit(Set_CamPic);

            //カラーユーザー用のアイコンファイルパスの取得
            strPath = m_info.getIconFilePath(Set_CamPic, bExists);

            if (HealthState == 1)//offline
            {
                string[] strPaths = strPath.Split('.');
                if (strPaths.Length > 1)
                {
                    string strOffline = "";
                    int nCount = strPaths.Length - 1;
                    strOffline = "." + strPaths[nCount--];
                    strOffline = "_hlsng" + strOffline;
                    for (; nCount >= 0; nCount--)
                    {
                        strOffline = strPaths[nCount] + (nCount < strPaths.Length - 2 ? "." : "") + strOffline;
                    }
                    strPath = strOffline;
                }
                strPaths = null;
            }

            // A user icon path is passed to the Uri constructor, which only takes an absolute
            // path; the built-in path may be relative or absolute.
            if (bExists == true)
            {
                // カメラ静止画生成（カラーユーザー設定）
                sp.BeginInit();
                sp.UriSource = new Uri(strPath);
                sp.EndInit();
            }
            else
            {
                // カメラ静止画生成
                sp.BeginInit();
                sp.UriSource = new Uri(strPath, UriKind.RelativeOrAbsolute);
                sp.EndInit();
            }
            return sp;

        }

        /// <summary>
        /// マップアイコンの取得
        /// </summary>
        /// <returns></returns>
        private BitmapImage MapIconSetPic()
        {
            // Map icons have a single image for all states, chosen the same way as camera icons: a
            // user file when it exists, the built-in path otherwise.
            BitmapImage sp = new BitmapImage();

            //マップアイコンが存在するかどうかの確認
            bool bExists = m_info.getMapIconFileExit;

            //マップアイコンのパスの取得
            String strPath = m_info.getMapIconFilePath(bExists);

            if (bExists == true)
            {
                //マップアイコンの生成（カラーユーザー設定）
                sp.BeginInit();
                // Only an absolute path is accepted here.
                sp.UriSource = new Uri(strPath);
                sp.EndInit();
            }
            else
            {
                //マップアイコンの生成
                sp.BeginInit();
                sp.UriSource = new Uri(strPath, UriKind.RelativeOrAbsolute);
                sp.EndInit();
            }
            
            return sp;
        }

        #endregion

        #region マップ画面、カメラアイコン画面 全体操作アクション（ステータス切替、変更保持）

        #region 再描画系メソッド（視点アイコン消灯、通知信号あり、視点メッセージ受取

        /// <summary>
        /// マップ画面の静止カメラアイコンステータスの初期化の実行メソッド
        /// </summary>
        public void opeAllIconReset()
        {
            // Returns every CAM icon to the normal image and alarm line. Their OccueredAlmID lists
            // and the stored map data are left as they are, and permitted cameras are then
            // repainted in viewing state 2.
            BitmapImage bi = new BitmapImage();

            for (int i = 0; i < m_Icons.Count; i++)
            {
                if (m_Icons[i].IconType.Equals("CAM"))
                {
                    //静止画統一
                    m_Icons[i].IconState = 0;
                    bi = IconSetPic(m_Icons[i].Pic, m_Icons[i].IconState, m_Icons[i].HealthState);
                    m_Icons[i].IconImage.Source = bi;
                    m_Icons[i].SetAlartLine(0);
                }
            }

            // カメラ視点を考慮し再描画
            PermisCamID();
        }

        /// <summary>
        /// カメラアイコンのステータス切替の実行メソッド（繰り返し実行必須）
        /// アラーム、回復などのステータス変更を可能にするメソッド
        /// </summary>
        /// <param name="nSrcID">カメラアイコンID</param>
        /// <param name="nStatus">ステータスの状態</param>
        public void opeIconStChg(int nSrcID, int nStatus)
        {
            // Updates the live icon first and then the stored map data, so a later map switch
            // shows the same state.
            opeIconStatusChg(nSrcID, nStatus);

            //Map画像のアイコン情報更新
            opeIconStaDataChg(nSrcID, nStatus);
        }

        /// <summary>
        /// カメラアイコンのステータス切替の実行メソッド（繰り返し実行可）
        /// alr, normalなどのステータス変更を可能にするメソッド
        /// </summary>
        /// <param name="nSrcID">カメラアイコンID</param>
        /// <param name="nStatus">アイコンの状態（0:normal, 1, 2: alarm or movement状態）</param>
        private void opeIconStatusChg(int nSrcID, int nStatus)
        {
            // ログ出力
            if (onNotifyLogMessage != null)
            {
                onNotifyLogMessage(this, new myLogRecvArg("[Map]opeIconStatusChg nSrcID[" + nSrcID.ToString() + "] nStatus[" + nStatus.ToString() + "]", LogLevel.LOG_ALL));
            }




            //アイコン探し
            int loop = 0;
            // The first CAM icon with this ID on the current map is the target.
            for (; loop < m_Icons.Count; loop++)
            {
                if (m_Icons[loop].CamIconID == nSrcID && m_Icons[loop].IconType == "CAM")
                {
                    break;
                }
            }

            //対象のアイコンがもともと無い場合
            if (loop == m_Icons.Count)
            {
                // A camera that is not on the shown map changes nothing here; callers such as
                // opeIconStChg still record the status in the map data.
                return;
            }

            BitmapImage bi = new BitmapImage();
            switch (nStatus)
            {
                //AlarmもMovementも同じ処理
                case 1:
                case 2:
                    // Statuses 1 and 2 both map to IconState 1, and the image is reloaded only
                    // when the state really changes.
                    if (m_Icons[loop].IconState != 1)
                    {
                        m_Icons[loop].IconState = 1;

                        bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                        m_Icons[loop].IconImage.Source = bi;
                    }
                    break;
                case 0:
                    // Status 0 always repaints the normal image, which also removes the viewing
                    // state 2 until PermisCamID runs again.
                    m_Icons[loop].IconState = 0;

                    bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                    m_Icons[loop].IconImage.Source = bi;
                    break;
            }
            // SetAlartLine receives the raw status, so 1 and 2 may draw different lines even
            // though the image is the same. Values other than 0, 1 and 2 change only the line.
            m_Icons[loop].SetAlartLine(nStatus);

            bi = null;
        }

        /// <summary>
        /// I/Oアラーム用のカメラアイコンのステータス切替の実行メソッド（繰り返し実行可）
        /// アラーム、回復などのステータス変更を可能にするメソッド
        /// </summary>
        /// <param name="nAlarmID">アラームID</param>
        /// <param name="nStatus">ステータスの状態</param>
        public void opeIconStaChgIO(int nAlarmID, int nStatus)
        {
            // Same order as opeIconStChg: live icon first, then the ALM entry in the map data.
            opeIconStatusChgIO(nAlarmID, nStatus);

            //MapのIconに情報保存
            opeIconStaDataChg(nAlarmID, nStatus, "ALM");
        }

        /// <summary>
        /// アラームアイコンのステータス切替の実行メソッド（繰り返し実行可）
        /// alr, normalなどのステータス変更を可能にするメソッド
        /// </summary>
        /// <param name="nSrcID">アラームアイコンID</param>
        /// <param name="nStatus">アイコンの状態（0:normal, 1, 2: alarm or movement状態）</param>
        private void opeIconStatusChgIO(int nSrcID, int nStatus)
        {
            //アイコン探し
            int loop = 0;
            for (; loop < m_Icons.Count; loop++)
            {
                // ALM icons are matched on m_AlmIconID, the alarm LogicalID set in AddIcon.
                if (m_Icons[loop].m_AlmIconID == nSrcID && m_Icons[loop].IconType == "ALM")
                {
                    break;
                }
            }

            //対象のアイコンがもともと無い場合
            if (loop == m_Icons.Count)
            {
                return;
            }

            BitmapImage bi = new BitmapImage();
            switch (nStatus)
            {
                //AlarmもMovementも同じ処理
                case 1:
                case 2:
                    if (m_Icons[loop].IconState != 1)
                    {
                        m_Icons[loop].IconState = 1;
                        bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                        m_Icons[loop].IconImage.Source = bi;
                    }
                    break;
                case 0:
                    m_Icons[loop].IconState = 0;
                    bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                    m_Icons[loop].IconImage.Source = bi;
                    break;
            }
            m_Icons[loop].SetAlartLine(nStatus);

            bi = null;
        }

        /// <summary>
        /// Fire alarm用のアイコンのステータス切替の実行メソッド（繰り返し実行可）
        /// アラーム、回復などのステータス変更を可能にするメソッド
        /// </summary>
        /// <param name="nSrcID">Fire alarm ID</param>
        /// <param name="nStatus">ステータスの状態（0： 通常状態, 1：回復中, 2：アラーム中）</param>
        private void opeIconStatusChgFALM(int nSrcID, int nStatus)
        {
            // Status 2 gives IconState 1 (alarm), status 1 gives IconState 2 (recovering), and 0
            // gives normal; any other value changes only the alarm line.
            int loop = 0;
            for (; loop < m_Icons.Count; loop++)
            {
                if (m_Icons[loop].m_FireAlarmID == nSrcID && m_Icons[loop].IconType == "FAL")
                {
                    break;
                }
            }

            // No FAL icon with this ID on the shown map means nothing to draw.
            if (loop == m_Icons.Count)
            {
                return;
            }

            BitmapImage bi = new BitmapImage();

            switch (nStatus)
            {
                // アラーム
                case 2:
                    if (m_Icons[loop].IconState != 1)
                    {
                        m_Icons[loop].IconState = 1;
                        bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                        m_Icons[loop].IconImage.Source = bi;
                    }
                    break;

                // 回復
                case 1:
                    if (m_Icons[loop].IconState != 2)
                    {
                        m_Icons[loop].IconState = 2;
                        bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                        m_Icons[loop].IconImage.Source = bi;
                    }
                    break;

                case 0:
                    m_Icons[loop].IconState = 0;
                    bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                    m_Icons[loop].IconImage.Source = bi;
                    break;
            }
            m_Icons[loop].SetAlartLine(nStatus);
            bi = null;
        }

        /// <summary>
        /// カメラアイコンのステータス切替の実行メソッド（繰り返し実行可）
        /// アラーム、回復などのステータス変更を可能にするメソッド
        /// </summary>
        /// <param name="nSrcID">カメラアイコンID</param>
        /// <param name="nStatus">ステータスの状態（0： 通常状態, 1, 2：アラーム中）</param>
        /// <param name="AlarmID">アラームID</param>
        private void opeIconStatusChg(int nSrcID, int nStatus, int AlarmID)
        {
            // ログ出力
            if (onNotifyLogMessage != null)
            {
                onNotifyLogMessage(this, new myLogRecvArg("[Map]opeIconStatusChg nSrcID[" + nSrcID.ToString() + "] nStatus[" + nStatus.ToString() + "]　AlarmID" + AlarmID.ToString() + "]", LogLevel.LOG_ALL));
            } 



            // Tracks each camera's active alarms by ID, so the icon stays in alarm until every
            // alarm is cleared. For example, with alarms 7 and 9 on camera 25, clearing 7 leaves
            // [9] and the alarm look; clearing 9 empties the list and repaints normal. The map
            // data is updated on every alarm and only on the last clear.
            int loop = 0;
            for (; loop < m_Icons.Count; loop++)
            {
                if (m_Icons[loop].CamIconID == nSrcID && m_Icons[loop].IconType == "CAM")
                {
                    break;
                }
            }

            //対象のアイコンがもともと無い場合
            if (loop == m_Icons.Count)
            {
                return;
            }

            BitmapImage bi = new BitmapImage();

            switch (nStatus)
            {
                //AlarmもMovementも同じ処理
                case 1:
                case 2:
                    // Repeated occurrences of the same alarm ID are recorded once.
                    if (!m_Icons[loop].OccueredAlmID.Contains(AlarmID))
                    {
                        m_Icons[loop].OccueredAlmID.Add(AlarmID);
                        // ログ出力
                        if (onNotifyLogMessage != null)
                        {
                            onNotifyLogMessage(this, new myLogRecvArg("[Map]m_Icons index[" + loop.ToString() + "] Add AlarmID[" + AlarmID.ToString() + "]", LogLevel.LOG_ALL));
                        }
                    }

                    if (m_Icons[loop].IconState != 1)
                    {
                        m_Icons[loop].IconState = 1;

                        bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                        m_Icons[loop].IconImage.Source = bi;
                    }

                    // Every status 1 or 2 updates the line and the stored status, even when the
                    // alarm ID was already known.
                    m_Icons[loop].SetAlartLine(nStatus);

                    //Map画像のアイコン情報更新
                    opeIconStaDataChg(nSrcID, nStatus);

                    break;

                case 0:
                    // Clearing an alarm ID that is not recorded removes nothing.
                    if (m_Icons[loop].OccueredAlmID.Contains(AlarmID))
                    {
                        m_Icons[loop].OccueredAlmID.Remove(AlarmID);
                        // ログ出力
                        if (onNotifyLogMessage != null)
                        {
                            onNotifyLogMessage(this, new myLogRecvArg("[Map]m_Icons index[" + loop.ToString() + "] Remove AlarmID[" + AlarmID.ToString() + "]", LogLevel.LOG_ALL));
                        }
                    }

                    // If the list is already empty, even a clear for an unknown ID repaints the
                    // icon as normal.
                    if (m_Icons[loop].OccueredAlmID.Count == 0)
                    {
                        // ログ出力
                        if (onNotifyLogMessage != null)
                        {
                            onNotifyLogMessage(this, new myLogRecvArg("[Map]m_Icons index[" + loop.ToString() + "]  AlarmID Count:0", LogLevel.LOG_ALL));
                        }

                        m_Icons[loop].IconState = 0;
                        bi = IconSetPic(m_Icons[loop].Pic, m_Icons[loop].IconState, m_Icons[loop].HealthState);
                        m_Icons[loop].IconImage.Source = bi;


                        m_Icons[loop].SetAlartLine(nStatus);

                        //Map画像のアイコン情報更新
                        opeIconStaDataChg(nSrcID, nStatus);
                    }
                    break;
            }
            bi = null;
        }
        #endregion

        #region 視野操作
        /// <summary>
        /// Camera Icon Control->MainWindow、マップ画面、カメラアイコン画面の静止画カメラアイコンが
        /// 表示可能かどうかのCamera操作を、UIに反映させる
        /// </summary>
        /// <param name="PermissionID">許可されるCamIDのリスト</param>
        public void setPermissionCamID(List<int> PermissionID)
        {
            // The caller's list is kept by reference, so later changes to it take effect at the
            // next PermisCamID.
            _PermissionID = PermissionID; //一度保持
            PermisCamID();
        }

        /// <summary>
        /// 許可されているカメラアイコンのみ緑色で表示
        /// カメラが非表示の場合は静止画を再描画
        /// </summary>
        public void PermisCamID()
        {
            //自分に所有のカメラアイコンを常時表示
            BitmapImage bi = new BitmapImage();

            // Permitted CAM icons are forced to IconState 2, replacing an alarm look (IconState
            // 1). Cameras no longer permitted drop from 2 to 0, while icons in alarm keep their
            // state. For example, camera 25 in alarm becomes state 2 once permitted, and returns
            // to 0, not 1, when permission is removed.
            for (int i = 0; i < m_Icons.Count; i++)
            {
                if (m_Icons[i].IconType.Equals("CAM") && this._PermissionID != null)
                {
                    if (this._PermissionID.Contains(m_Icons[i].CamIconID))
                    {
                        if (m_Icons[i].IconState != 2)
                        {
                            m_Icons[i].IconState = 2;

                            bi = IconSetPic(m_Icons[i].Pic, m_Icons[i].IconState, m_Icons[i].HealthState);
                            m_Icons[i].IconImage.Source = bi;
                        }
                    }
                    else if (m_Icons[i].IconState == 2)
                    {
                        m_Icons[i].IconState = 0;
                        bi = IconSetPic(m_Icons[i].Pic, m_Icons[i].IconState, m_Icons[i].HealthState);
                        m_Icons[i].IconImage.Source = bi;
                    }
                }
            }
        }

        #endregion

        #endregion

        #region その他メソッド

        /// <summary>
        /// アイコンサイズをレジストリから取得する
        /// </summary>
        public void opeSetIconSize()
        {
            // Height and width are read from the registry under the Map key with the numbers 32,
            // 16 and 64; AddIcon uses the results for every icon created afterwards.
            ClsRegAccess My_Reg = new ClsRegAccess();
            IconHeight = My_Reg.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Map", "IconHeight", 32, 16, 64);
            IconWidth = My_Reg.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Map", "IconWidth", 32, 16, 64);
            My_Reg = null;
        }
        #endregion

        #region その他イベント

        private void comboBoxFindMap_DropDownOpened(object sender, EventArgs e)
        {
            // Captures the text before the user picks, for comparison on close.
            _curMapStr = comboBoxFindMap.Text;
        }

        private void comboBoxFindMap_DropDownClosed(object sender, EventArgs e)
        {
            string strMapName = comboBoxFindMap.Text;

            // Before the first opening _curMapStr is null, so nothing is raised; picking the map
            // already shown raises nothing either.
            if (_curMapStr != null && !_curMapStr.Equals(strMapName))
            {
                ComboBoxItem cbi;
                cbi = (ComboBoxItem)comboBoxFindMap.SelectedItem;
                if (cbi != null)
                {
                    if(MyMapChange != null)
                    {
                        MapIDArg e1 = new MapIDArg();
                        e1.mapid = (int)cbi.Tag;
                        MyMapChange(this, e1);
                    }
                }
            }
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            // -1 asks the host for the Home view; MapViewChgFromMapID(-1) shows the black map.
            if (MyMapChange != null)
            {
                MapIDArg e1 = new MapIDArg();
                e1.mapid = -1;
                MyMapChange(this, e1);
            }
        }
        #endregion

        /// <summary>
        /// Refreshes camera health images for the given unit only. Each camera takes the HlsStatus
        /// of the first row matching UnitID and LogicalID; with no row, or an unreadable value,
        /// health becomes 0 (normal).
        /// </summary>
        public void UpdateHlsStatus(short lUnitId)
        {
            if (lUnitId != UnitID)
            {
                return;
            }

            if (m_Icons.Count <= 0)
            {
                return;
            }

            foreach (CameraIcon crl in this.m_Icons)
            {
                if (crl.IconType.Equals("CAM"))
                {
                    int lid = crl.CamIconID;
                    int HlsSt = 0;

                    // Unlike AddIcon, this lookup also filters on UnitID.
                    DataRow[] showGridRows = GlobalCamTable.Select("UnitID = " + lUnitId.ToString()
                                                                  + " AND LogicalID = " + lid.ToString());       //(UnitID)
                    for (int i = 0; i < showGridRows.Length; i++)
                    {
                        int.TryParse(showGridRows[i]["HlsStatus"].ToString(), out HlsSt);
                        break;
                    }

                    // Images are rebuilt only for cameras whose health actually changed.
                    if (crl.HealthState != HlsSt)
                    {
                        crl.HealthState = HlsSt;

                        BitmapImage bi = new BitmapImage();
                        crl.IconImage.Source = null;
                        bi = IconSetPic(crl.Pic, crl.IconState, crl.HealthState);

                        crl.IconImage.Source = bi;
                        bi = null;
                    }
                }
            }
        }

        #region 火魂の情報取得
        /// <summary>
        /// XMLに設定情報から、ファイヤーアラームデータを取得し、メンバに格納する
        /// </summary>
        private void setFireAlarmXML()
        {
            // Takes m_info's list object; XMLServerInfo and the fire panel share it, so it is not
            // cleared here.
            _FireAlarmZAInfoList = m_info.zoneAddrInfoList;
        }


        /// <summary>
        /// FireAlarmのIconのIDから、対象地図に登録されているの名称を取得する
        /// </summary>
        /// <param name="fireAlarmID"></param>
        /// <returns></returns>
        private string GetFireAlarmNameFromIconID(int fireAlarmID)
        {
            //戻り値：対象地図に指定のIconIDの火魂名称
            string rtn = "";

            // Returns an empty string when no zone and address data are loaded.
            if (this._FireAlarmZAInfoList == null)
            {
                return rtn;
            }

            if (this._FireAlarmZAInfoList.Count <= 0)
            {
                return rtn;
            }

            int nFireAlarmUnitID = 0;   //火魂のユニットID
            int nZone = 0;              //火魂の区域ID
            int nAddr = 0;              //火魂のアドレスID

            //IconIDの逆変換を行い、対象地図の火魂の各IDを取り出す
            //ユニットID
            nFireAlarmUnitID = fireAlarmID / 1000000;

            // The icon ID packs unit × 1000000 + zone × 1000 + address; for example, 2015007
            // splits into unit 2, zone 15 and address 7.
            int subTemp = fireAlarmID % 1000000;
            //火魂の区域ID
            nZone = subTemp / 1000;
            //火魂のアドレスID
            nAddr = subTemp % 1000;

            // The first record matching all three parts gives the name; no match returns an empty
            // string.
            foreach (ZoneAddressInfo singleData in this._FireAlarmZAInfoList)
            {
                //対象火魂の名称を探し出す
                if (singleData.fireAlarmUnitID == nFireAlarmUnitID &&
                    singleData.zone == nZone &&
                    singleData.addr == nAddr)
                {
                    //名称取得
                    rtn = singleData.zaName;
                    break;
                }
            }

            return rtn;
        }

        #endregion

		// <summary>内容：IDisposableインターフェースを実装するメソッド</summary>
		public void Dispose()
		{
			// Suppressing finalization is standard for this pattern; the real work is in
			// Dispose(bool).
			Dispose(true);
			GC.SuppressFinalize(this);
		}

        /// <summary>
        /// 対象オブジェクトと使用するリソースを解放する処理を行う
        /// </summary>
         /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
        	// The disposing flag is not checked. The table disposed is whichever one
        	// GlobalCamTable last held, even if another object also uses it.
        	this.GlobalCamTableMap.Dispose();	// GlobalCamTableUI（ローカルテーブル）を廃棄
        	this.GlobalCamTableMap = null;		// GlobalCamTableUI（ローカルテーブル）をクリア

            // Stopping the timer prevents a pending tick from raising MyMapChange after disposal,
            // and nulling it makes SetReArrangeIcon do nothing.
            if (this.iconReArrangeTimer != null)
            {
                this.iconReArrangeTimer.Stop();
                this.iconReArrangeTimer = null;
            }

        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// カメラアイコンから画像取得依頼通知が来た時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public event EventHandler requireGetImage;
        /// <summary>
        /// The CameraIcon that asked is passed on as sender, not this control.
        /// </summary>
        private void CameraIcon_RequireGetImaged(object sender, EventArgs e)
        {
            if (this.requireGetImage != null)
            {
                //中継
                this.requireGetImage(sender, e);
            }
        }

        /// <summary>
        /// Copied into each CameraIcon when it is created, so assigning a new value affects only
        /// icons added afterwards.
        /// </summary>
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting { get; set; }
    }
}
