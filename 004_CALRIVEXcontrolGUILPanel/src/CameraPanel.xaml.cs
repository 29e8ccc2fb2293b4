/*
 * Turns the unit, camera and recorder XML returned by XML_INFO into three DataTables and builds
 * the WPF item tree in ItemList from them. In unit mode, setXML adds one CameraUnitGroup per unit
 * with the home unit first, and only the selected unit is filled with cameras and recorders;
 * clicking another unit's title empties the old group, reloads the tables for the new unit and
 * fills it. In global mode, setXMLGlobal merges the cameras and recorders of every unit into the
 * tables and places CameraGroup, CameraItem and RecorderItem controls directly in ItemList.
 * Rebulid and RebulidGlobal redraw from the tables already loaded, without reading XML again, so
 * they must follow a matching setXML or setXMLGlobal call. setCamItemVisibility keeps the
 * highlighted item in Now_Select_Type, Now_Sel_LogicID and Now_Sel_UnitID between calls, so each
 * call can hide the old frame and show the new one. Clicks and image requests from child controls
 * are passed on unchanged through the panel's public events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

using System.Xml.Linq;

//v3.4_s
// 0.20100817.1 XMLファイル読込パスをカレントパスに戻す。
// 0.20100911.1 UPD XMLファイル読込パス変更へ修正
// 0.20100929.2 カメラツリー表示に対応 ProSetup DLL組込
//v3.4_e
//v4.0_s
// 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
//v4.0_e

namespace CALRIVEX.control.GUI.LPanel
{
    using System.Xml.XPath;
    using System.Xml.Schema;
    using CALRIVEX.Lib.Common;
    using CALRIVEX.Lib.XML;
    using CALRIVEX.Lib.WriteLog;
    using System.Globalization;

    /// <summary>
    /// Interaction logic for CameraPanel.xaml
    /// </summary>
#pragma warning disable 1591
    public partial class CameraPanel : UserControl, IDisposable
    {
        /// <summary>
        /// Raised with the clicked camera control as sender, both for cameras inside the expanded
        /// unit group and for global-mode CameraItems, so handlers must read the selected camera
        /// from the sender.
        /// </summary>
        public event RoutedEventHandler onClickCameraButton;
        /// <summary>
        /// Raised for recorder clicks in both modes, with the child's sender and event args passed
        /// on unchanged.
        /// </summary>
        public event RoutedEventHandler onClickRecTitleButton;
        /// <summary>
        /// Raised only after the panel has switched to a different unit and reloaded its tables.
        /// Clicking the unit that is already expanded does not raise it.
        /// </summary>
        public event RoutedEventHandler onUnitTitleClicked;
        /// <summary>
        /// The panel's only logging channel. Every call site checks it for null, so logging is
        /// optional, and the sender passed is always null.
        /// </summary>
        public event EventHandler<RecvArg> onNotifyLogMessage;
        /// <summary>
        /// Shared by both image relays: lCam_RequireGetImage for global-mode items and
        /// CameraPanel_RequireGetImaged for unit groups.
        /// </summary>
        public event EventHandler requireGetImage;
        public event EventHandler<RecvArg> onNotifyWebURL;

        /// <summary>
        /// Returns the live table, not a copy. setXML, a unit switch and setXMLGlobal clear and
        /// refill it, so a caller holding the reference sees its rows replaced. In unit mode it
        /// holds only the expanded unit's cameras; in global mode it holds every unit's cameras.
        /// </summary>
        public DataTable GlobalCamTable { get { return cameraDataTable; } }
        /// <summary>
        /// Same live-table rule as GlobalCamTable. In unit mode it holds the expanded unit's
        /// recorders; in global mode it holds the home unit's recorders first, then the other
        /// units' recorders in ascending unit order.
        /// </summary>
        public DataTable RecTable { get { return RecorderDataTable; } }
        /// <summary>
        /// Cleared together with the other two tables on every reload and on every unit switch.
        /// </summary>
        public DataTable BackupRecTable { get { return BackupRecorderDataTable; } }
        /// <summary>
        /// The unit currently expanded in unit mode. setXML sets it to the home unit, and
        /// unit_onTitleClicked changes it only after the new unit is loaded and its event has
        /// fired.
        /// </summary>
        public short NowSelUnitID { get { return Now_Select_UnitID; } }

        /// <summary>
        /// Layout mode, judged by what the code does with it: 0 groups cameras by CamGroupID
        /// ordered by LogicalID, 2 groups them ordered by Title, and 1 gives a flat list ordered by
        /// LogicalID. It is stored so that a later unit switch builds the new unit with the same
        /// layout.
        /// </summary>
        int _iCameraTreeType = 0; //0:G 1:L 2:C
        /// <summary>
        /// Together with Now_Sel_LogicID and Now_Sel_UnitID, records which item
        /// setCamItemVisibility last framed, so the next call knows which frame to hide.
        /// </summary>
        int Now_Select_Type = -1; //0:Cam 1:Rec -1:None

        /// <summary>
        /// One row per camera, filled by setCameraDataTable. Rows are handed to
        /// CameraItem.SetupItem, so column names here must match the ones read there and the
        /// strings used in the sort and filter expressions.
        /// </summary>
        DataTable cameraDataTable = new DataTable();
        DataTable RecorderDataTable = new DataTable();
        DataTable BackupRecorderDataTable = new DataTable();

        /// <summary>
        /// Passed as-is to every RecorderItem built in global mode. Several keys can share one
        /// image file. Dispose clears the table.
        /// </summary>
        Hashtable hs_dvrImgPath = new Hashtable()
        {
            {"HD3", @"..\Resources\device\HD300.png"},
            {"HD6", @"..\Resources\device\HD716.png"},
            {"ND2", @"..\Resources\device\ND200.png"},
            {"ND3", @"..\Resources\device\ND300.png"},
            {"ND4", @"..\Resources\device\ND400.png"},
            {"RT4", @"..\Resources\device\RT416.png"},
            {"HD7", @"..\Resources\device\HD716.png"},
            {"NV2", @"..\Resources\device\NV200.png"},
            {"ASR5", @"..\Resources\device\ASR500.png"},
            {"NV3", @"..\Resources\device\NV200.png"},
            {"VideoInsight", @"..\Resources\device\ASR500.png"},
            {"NX4", @"..\Resources\device\NX400.png"}
        };

        //v4.0_s 0.20110708.1 カメラ、レコーダのItemVisibility情報を保持する
        int Now_Sel_LogicID = -1; // 表示cam/recID
        /// <summary>
        /// Unit of the highlighted recorder. It is set to -1 when a camera is highlighted, because
        /// cameras are matched by CameraLID alone.
        /// </summary>
        short Now_Sel_UnitID = -1; // 表示rec unitID
        /// <summary>
        /// Distinct from Now_Sel_UnitID: this is the expanded unit in unit mode, not the unit of
        /// the highlighted item. It starts at 0 until setXML assigns the home unit.
        /// </summary>
        short Now_Select_UnitID = 0; // unit Select ID

        /// <summary>
        /// Read only by clearCamItemVisibility, which acts only when both this field and c_UnitID
        /// are non-empty, and which resets both to null afterwards.
        /// </summary>
        string c_LeftItem = null;
        string c_UnitID = null;

        /// <summary>
        /// String form of the home unit ID, used to build the home group's caption. sHomeUnitID
        /// holds the numeric form used for comparisons and queries.
        /// </summary>
        string HomeUnitID = null;
        short sHomeUnitID;
        string strHomeUnitName;

        /// <summary>
        /// Each unit group and camera item receives this reference when it is created. Assigning a
        /// new object afterwards does not reach items that already exist; they keep the object they
        /// were given.
        /// </summary>
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Icon for the home unit's group; img_path_s below is used for every other unit's group.
        /// </summary>
        const string img_path_h = @"..\Resources\screen\asm970_localunit.png";
        const string img_path_s = @"..\Resources\screen\asm970_satelliteunit.png";

        /// <summary>
        /// Of these limits only MAX_CAM_GROUP_NUM is applied. It caps the distinct group IDs
        /// collected in unit mode and in Rebulid: with 1500 distinct IDs, collection stops at the
        /// first 1024 met. setXMLGlobal and RebulidGlobal collect without a cap.
        /// </summary>
        const Int32 MAX_CAM_NUM = 2048;
        const Int32 MAX_CAM_GROUP_NUM = 1024;
        const Int32 MAX_CAM_RECORDER_NUM = 64;
        /// <summary>
        /// Caption given in global mode to the group holding cameras whose CamGroupID is -1,
        /// meaning no group attribute was present.
        /// </summary>
        const string STR_NO_GROUP_NAME = @"---------";
        //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加

        public CameraPanel()
        {
            // Creates ItemList, which every build and remove method works on.
            this.InitializeComponent();
            // Insert code required on object creation below this point.

            // コンストラクトの構築 ※デバック時に項目名のスペルが間違っていたため時間消費
            this.cameraDataTable.Locale = CultureInfo.InvariantCulture;
            // UnitID is Int16 and LogicalID is Int32, so the Select filters in GetHlsStsbyCamLID
            // compare numbers. The invariant Locale keeps string sorting such as "Title ASC"
            // independent of the user's culture.
            cameraDataTable.Columns.Add("UnitID", typeof(Int16));
            cameraDataTable.Columns.Add("UnitName", typeof(String));
            cameraDataTable.Columns.Add("LogicalID", typeof(Int32));
            cameraDataTable.Columns.Add("Model", typeof(String));
            cameraDataTable.Columns.Add("Title", typeof(String));
            cameraDataTable.Columns.Add("CamGroupID", typeof(Int32));
            cameraDataTable.Columns.Add("CamGroupName", typeof(String));
            cameraDataTable.Columns.Add("IPA", typeof(String));
            cameraDataTable.Columns.Add("Port", typeof(Int32));
            cameraDataTable.Columns.Add("Username", typeof(String));
            cameraDataTable.Columns.Add("Password", typeof(String));
            cameraDataTable.Columns.Add("EncModel", typeof(String));
            cameraDataTable.Columns.Add("HlsStatus", typeof(Int32));
            // Read from the EncCh attribute; setCameraDataTable writes 1 when the attribute is
            // absent or empty.
            cameraDataTable.Columns.Add("EncCh", typeof(Int32));

            // Recorder schema: the camera columns without group and encoder fields, plus SWType,
            // which is parsed from the XML and is required for a row to be kept.
            this.RecorderDataTable.Locale = CultureInfo.InvariantCulture;
            RecorderDataTable.Columns.Add("UnitID", typeof(Int16));
            RecorderDataTable.Columns.Add("UnitName", typeof(String));
            RecorderDataTable.Columns.Add("LogicalID", typeof(Int32));
            RecorderDataTable.Columns.Add("Model", typeof(String));
            RecorderDataTable.Columns.Add("Title", typeof(String));
            RecorderDataTable.Columns.Add("IPA", typeof(String));
            RecorderDataTable.Columns.Add("Port", typeof(Int32));
            RecorderDataTable.Columns.Add("Username", typeof(String));
            RecorderDataTable.Columns.Add("Password", typeof(String));
            RecorderDataTable.Columns.Add("SWType", typeof(Int32));
            RecorderDataTable.Columns.Add("HlsStatus", typeof(Int32));

            // Same columns as the recorder table. No Locale is set here, so this table uses the
            // culture current when it was created.
            BackupRecorderDataTable.Columns.Add("UnitID", typeof(Int16));
            BackupRecorderDataTable.Columns.Add("UnitName", typeof(String));
            BackupRecorderDataTable.Columns.Add("LogicalID", typeof(Int32));
            BackupRecorderDataTable.Columns.Add("Model", typeof(String));
            BackupRecorderDataTable.Columns.Add("Title", typeof(String));
            BackupRecorderDataTable.Columns.Add("IPA", typeof(String));
            BackupRecorderDataTable.Columns.Add("Port", typeof(Int32));
            BackupRecorderDataTable.Columns.Add("Username", typeof(String));
            BackupRecorderDataTable.Columns.Add("Password", typeof(String));
            BackupRecorderDataTable.Columns.Add("SWType", typeof(Int32));
            BackupRecorderDataTable.Columns.Add("HlsStatus", typeof(Int32));
        }

        /// <summary>
        /// Source of every XML fetch and HLS status lookup. It must be assigned before setXML,
        /// setXMLGlobal or any rebuild, because they use it without a null check.
        /// </summary>
        public XMLServerInfo XML_INFO { get; set; }

        /// <summary>
        /// 渡された項目をデータテーブルを作成する。
        /// 内部でクリアしてから作成する。
        /// </summary>
        public long setXML(int iCameraTreeType)
        {
            //メソッド開始ログ出力
            if (onNotifyLogMessage != null)
            {
                // Logged at DEBUG on each call, before any state changes.
                onNotifyLogMessage(null, new RecvArg("[CALL][CameraPanel] setXML", LogLevel.DEBUG));
            }

            //監視結果操作パネル パーツ
            _iCameraTreeType = iCameraTreeType;

            //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
            Now_Sel_LogicID = -1;
            // The controls framed before this call are about to be removed, so the selection is
            // forgotten; the next setCamItemVisibility then hides nothing and stops at the first
            // match. Now_Sel_UnitID keeps its value here.
            Now_Select_Type = -1;

            // Removes the old controls before the tables are cleared, so unit groups are emptied
            // through RemoveItem while their rows still exist.
            this.AllItemRemove();

            //テーブルがすでに作られている場合は値をクリアする
            if (cameraDataTable.Rows.Count > 0) { cameraDataTable.Clear(); }
            //テーブルがすでに作られている場合は値をクリアする
            if (this.RecorderDataTable.Rows.Count > 0) { this.RecorderDataTable.Clear(); }
            // Clear keeps the columns and each DefaultView, so sort strings set on a previous load
            // remain until they are overwritten.
            if (this.BackupRecorderDataTable.Rows.Count > 0) { this.BackupRecorderDataTable.Clear(); }

            // The home unit comes from XML_INFO.UnitID. Making it the selected unit means the home
            // group is the one filled by setHomeUnitData.
            this.sHomeUnitID = XML_INFO.UnitID;
            this.HomeUnitID = XML_INFO.UnitID.ToString();
            this.Now_Select_UnitID = this.sHomeUnitID;

            //ユニットタグに紐づいたカメラを取得し、作成する
            if (getUnitData() != 0)
            {
                if (onNotifyLogMessage != null)
                {
                    onNotifyLogMessage(null, new RecvArg("[ERROR][CameraPanel] The error occurs by [unitinfo.xml] data acquisition.", LogLevel.ERROR));
                }
                // getUnitData returns either 0 or -1. On -1, whether from a failed fetch or a
                // missing home unit, the panel is left empty apart from any groups already added.
                return (-1L);
            }

            // Runs only after getUnitData has placed the home group at ItemList.Children[0], which
            // setCamGroupHome and setRecGroupHome use directly.
            this.setHomeUnitData();
            return (0L);
        }

        /// <summary>
        /// ユニットを取得し、親のグループ枠を取得する
        /// </summary>
        /// <returns></returns>
        long getUnitData()
        {
            //メソッド開始ログ出力
            if (onNotifyLogMessage != null)
            {
                // Logged at DEBUG each time the unit list is read.
                onNotifyLogMessage(null, new RecvArg("[CALL][CameraPanel] getUnitData", LogLevel.DEBUG));
            }

            // Stays 0 unless the fetch returns -1, so the method reports success as 0 and every
            // failure as -1.
            Int64 er_parent = 0;

            // カメラパネルのアイテム削除後、ユニット取得で0で取得すると同じ接続ユニットの旧情報
            // を取得してしまう ためUnitIDを設定し取得する。
            ResultDat er = this.XML_INFO.getStructureList(0, 0, this.sHomeUnitID);
            // Only ErrorCode -1 counts as failure; any other code leads to parsing XmlData as XML.
            if (er.ErrorCode != (-1))
            {
                // Keyed by unit ID, so a later Unit element with the same ID overwrites the
                // earlier name. A missing or non-integer UnitID attribute makes the explicit
                // XAttribute conversion throw, and that unit is skipped. The int-to-short cast is
                // unchecked unless the build enables overflow checks, so 65537 would become 1.
                Dictionary<short, string> _units = new Dictionary<short, string>();
                foreach (XElement item in XElement.Parse(er.XmlData).Descendants("Unit"))
                {
                    try
                    {
                        _units[(short)(int)item.Attribute("UnitID")] = (string)item.Attribute("UnitName");
                    }
                    catch
                    {
                        //Unit記録なし。     
                    }
                }
                // SortedDictionary orders the units by ascending ID. Example: units 5, 2, 9 with
                // home 5 are shown as 5, then 2, then 9.
                SortedDictionary<short, string> _items = new SortedDictionary<short, string>(_units);
                if (_items.ContainsKey(this.sHomeUnitID) == true)
                {
                    //ホーム設定
                    CameraUnitGroup lUnit = new CameraUnitGroup();
                    // Title clicks switch the expanded unit; toggle clicks open or close a group
                    // and are also used for nested camera groups.
                    lUnit.onTitleClicked += new RoutedEventHandler(this.unit_onTitleClicked);
                    lUnit.onToggleClicked += new RoutedEventHandler(Unit_onToggleClicked);
                    // Source is set between BeginInit and EndInit on the image control.
                    lUnit.imgarea.BeginInit();
                    lUnit.imgarea.Source = new BitmapImage(new Uri(CameraPanel.img_path_h, UriKind.RelativeOrAbsolute));
                    lUnit.imgarea.EndInit();
                    lUnit.imgarea.Visibility = System.Windows.Visibility.Visible;
                    // Caption is "ID_Name"; for example, unit 3 named East becomes "3_East".
                    lUnit.GroupName = this.HomeUnitID.ToString() + "_" + _items[this.sHomeUnitID];
                    this.strHomeUnitName = _items[this.sHomeUnitID];
                    lUnit.UnitName = this.strHomeUnitName;
                    lUnit.UnitID = this.sHomeUnitID;

                    lUnit.MonitorControlCustomizeSetting
                        = this.MonitorControlCustomizeSetting;
                    // The home group is added first, so Children[0] is always the home unit right
                    // after setXML.
                    this.ItemList.Children.Add(lUnit);

                    foreach (short UnitID in _items.Keys)
                    {
                        // The home unit is skipped here because it was added before the loop.
                        if (UnitID != this.sHomeUnitID)
                        {
                            CameraUnitGroup lEachUnit = new CameraUnitGroup();
                            lEachUnit.onTitleClicked += new RoutedEventHandler(this.unit_onTitleClicked);
                            lEachUnit.onToggleClicked += new RoutedEventHandler(Unit_onToggleClicked);
                            lEachUnit.imgarea.BeginInit();
                            // Non-home units get the second icon and are added empty; they are
                            // filled only when their title is clicked.
                            lEachUnit.imgarea.Source = new BitmapImage(new Uri(@CameraPanel.img_path_s, UriKind.RelativeOrAbsolute));
                            lEachUnit.imgarea.EndInit();

                            lEachUnit.imgarea.Visibility = System.Windows.Visibility.Visible;
                            lEachUnit.GroupName = UnitID.ToString() + "_" + _items[UnitID];
                            lEachUnit.UnitName = _items[UnitID];
                            lEachUnit.UnitID = UnitID;
                            lEachUnit.MonitorControlCustomizeSetting
                                = this.MonitorControlCustomizeSetting;

                            //データの設定
                            this.ItemList.Children.Add(lEachUnit);
                        }
                    }
                }
                else
                {
                    er = null;
                    // If the home unit is not in the list, no group is added and setXML reports
                    // failure.
                    return (-1);
                }
            }
            else
            {
                // ErrorCode is -1 here, so the method returns -1.
                er_parent = er.ErrorCode;
            }
            return (er_parent);
        }

        /// <summary>
        /// 開閉ボタン有効時の動作
        /// カメラグループと監視結果グループを区別し処理を分ける
        /// カメラグループの場合はUnitGroupクラスから数を取得
        /// 監視結果グループの場合はビューボックスから取得
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Unit_onToggleClicked(object sender, RoutedEventArgs e)
        {
            // Opens or closes both unit groups and camera groups. For a camera group, the unit
            // that contains it is then resized as well.
            if (sender is CameraUnitGroup)
            {
                CameraUnitGroup lUnit = sender as CameraUnitGroup;
                //カレントのグループクリック判定
                if (lUnit.isOpened == true)
                {
                    // 25 is the collapsed height, leaving only the title row visible.
                    lUnit.Height = 25;  //100%
                    lUnit.isOpened = false;
                }
                else
                {
                    // The open height is the current height plus the child panel's ActualHeight
                    // from the last layout pass. Example: 25 + 300 gives 325.
                    lUnit.Height = lUnit.Height + lUnit.stkPanel.ActualHeight;
                    lUnit.isOpened = true;
                }
            }
            else if (sender is CameraGroup)
            {
                CameraGroup lGroup = sender as CameraGroup;
                //カレントのグループクリック判定
                if (lGroup.isOpened == true)
                {
                    lGroup.Height = 25;  //100%
                    lGroup.isOpened = false;
                }
                else
                {
                    // Same open and close rule as for unit groups.
                    lGroup.Height = lGroup.Height + lGroup.stkPanel.ActualHeight;
                    lGroup.isOpened = true;
                }

                // A camera group lives inside the expanded unit, which is found through
                // Now_Select_UnitID. The unit has an explicit Height that does not follow the
                // group's change by itself, so it is asked to Resize.
                CameraUnitGroup _tmp_cug = null;
                // Casts every child to CameraUnitGroup, so this path assumes unit mode, where
                // ItemList holds only unit groups.
                foreach (CameraUnitGroup _item in this.ItemList.Children)
                {
                    if (_item.UnitID == this.Now_Select_UnitID)
                    {
                        _tmp_cug = _item;
                        break;
                    }
                }
                if (_tmp_cug != null)
                {
                    _tmp_cug.Resize();
                }
            }
        }

        private void setHomeUnitData()
        {
            // Cameras are added before recorders, so recorder items come after the camera items in
            // the home group.
            this.setCamGroupHome();
            this.setRecGroupHome();
        }

        private void setCamGroupHome()
        {
            // Only -1 from setCameraDataTable is logged as an error; other codes go on with
            // whatever rows were parsed.
            if (this.setCameraDataTable(this.sHomeUnitID, this.strHomeUnitName) != (-1))
            {
                // A unit with no cameras adds nothing, and its toggle button stays hidden.
                if (this.cameraDataTable.Rows.Count > 0)
                {
                    // Types 0 and 2 build grouped cameras through addGroup; type 1 builds a flat
                    // list through addItem. Any other value shows no cameras.
                    if ((_iCameraTreeType == 0) || (_iCameraTreeType == 2))
                    {
                        // The sort is set on the table's DefaultView, which is the same view
                        // object Rebulid and the global builders use later.
                        DataView CamDV = cameraDataTable.DefaultView;

                        //データ並び替え
                        CamDV.Sort = "CamGroupID ASC,LogicalID ASC";
                        // Type 2 replaces the LogicalID ordering with Title ordering inside each
                        // group.
                        if (_iCameraTreeType == 2)
                        {
                            CamDV.Sort = "CamGroupID ASC,Title ASC";
                        }

                        //ユニークな値を配列に保存する
                        List<Int32> CamGroupIDList = new List<Int32>();
                        // IDs are collected in the table's Rows order, which is the order of the
                        // XML. Example: groups 3, 1, 3, -1, 2 give [3, 1, -1, 2].
                        foreach (DataRow _item in this.cameraDataTable.Rows)
                        {
                            // Stops collecting at MAX_CAM_GROUP_NUM distinct IDs.
                            if (CamGroupIDList.Count >= CameraPanel.MAX_CAM_GROUP_NUM) { break; }
                            if (!CamGroupIDList.Contains((Int32)_item["CamGroupID"]))
                            {
                                CamGroupIDList.Add((Int32)_item["CamGroupID"]);
                            }
                        }

                        // 並び替えに-1があると、並びが狂うので、必ず-1を最後尾に持ってくる。
                        if (CamGroupIDList.Contains(-1))
                        {
                            // The list holds each ID once, so Remove takes out the single -1 and
                            // Add puts it last. Example: [3, 1, -1, 2] becomes [3, 1, 2, -1].
                            CamGroupIDList.Remove(-1);
                            CamGroupIDList.Add(-1);
                        }

                        ((CameraUnitGroup)this.ItemList.Children[0]).onCamItemClicked += new RoutedEventHandler(CameraPanel_onItemClicked);
                        ((CameraUnitGroup)this.ItemList.Children[0]).RequireGetImage += new EventHandler(CameraPanel_RequireGetImaged);
                        ((CameraUnitGroup)this.ItemList.Children[0]).addGroup(CamGroupIDList, cameraDataTable, this.XML_INFO.iPROSetup);

                        //開閉ボタンを表示
                        ((CameraUnitGroup)this.ItemList.Children[0]).togBut.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (_iCameraTreeType == 1)
                    {
                        //データ並び替え
                        this.cameraDataTable.DefaultView.Sort = "LogicalID ASC";
                        ((CameraUnitGroup)this.ItemList.Children[0]).onCamItemClicked += new RoutedEventHandler(CameraPanel_onItemClicked);
                        ((CameraUnitGroup)this.ItemList.Children[0]).RequireGetImage += new EventHandler(CameraPanel_RequireGetImaged);
                        ((CameraUnitGroup)this.ItemList.Children[0]).addItem(this.cameraDataTable, this.XML_INFO.iPROSetup);

                        //開閉標識のボタンを表示
                        ((CameraUnitGroup)this.ItemList.Children[0]).togBut.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
            else
            {
                if (onNotifyLogMessage != null)
                {
                    // Logged when the camera fetch returns -1; recorders are still loaded by
                    // setRecGroupHome.
                    onNotifyLogMessage(null, new RecvArg("[ERROR][CameraPanel] The error occurred by acquiring the XML data.", LogLevel.ERROR));
                }
            }
        }

        /// <summary>
        /// カメラ項目がクリックされた際に呼ばれる。
        /// this.onClickCameraButtonに呼ばれたクリックイベントを登録する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CameraPanel_onItemClicked(object sender, RoutedEventArgs e)
        {
            // Relays a camera click from the expanded unit group, keeping the item as sender.
            if (this.onClickCameraButton != null)
            {
                this.onClickCameraButton(sender, e);
            }
        }

        /// <summary>
        /// DVR情報を表示する
        /// </summary>
        private void setRecGroupHome()
        {
            // Runs even if the camera load failed, because both calls in setHomeUnitData are
            // independent.
            if (this.setRecorderTable(this.sHomeUnitID, this.strHomeUnitName) != (-1))
            {
                if (this.RecorderDataTable.Rows.Count > 0)
                {
                    // The LogicalID sort is put on the view before the table is handed to
                    // addRecorder.
                    this.RecorderDataTable.DefaultView.Sort = "LogicalID ASC";

                    ((CameraUnitGroup)this.ItemList.Children[0]).onRecItemClicked += new RoutedEventHandler(CameraPanel_onRecItemClicked);

                    ((CameraUnitGroup)this.ItemList.Children[0]).addRecorder(this.RecorderDataTable, this.XML_INFO.iPROSetup);
                }
            }
            else
            {
                if (this.onNotifyLogMessage != null)
                {
                    // The same message is used as for the camera fetch, so the log line alone does
                    // not show which fetch failed.
                    this.onNotifyLogMessage(null, new RecvArg("[ERROR][CameraPanel] The error occurred by acquiring the XML data.", LogLevel.ERROR));
                }
            }
        }

        /// <summary>
        /// レコーダ項目がクリックされた際に呼ばれる。
        /// this.onClickRecTitleButtonに呼ばれたクリックイベントを登録する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CameraPanel_onRecItemClicked(object sender, RoutedEventArgs e)
        {
            // Relays a recorder click from a unit group to onClickRecTitleButton.
            if (this.onClickRecTitleButton != null)
            {
                this.onClickRecTitleButton(sender, e);
            }
        }

        /// <summary>
        /// XMLからカメラデータを取得し、テーブルを作成する。
        /// </summary>
        /// <param name="unitID"></param>
        /// <param name="unitName"></param>
        /// <returns></returns>
        private int setCameraDataTable(short unitID, string unitName)
        {
            // Fetches the camera XML for one unit and appends rows; it never clears the table, so
            // setXMLGlobal can add one unit after another into it.
            ResultDat rD = this.XML_INFO.getStructureList(4, 0, unitID);
            if (rD.ErrorCode != (-1))
            {
                // The projection reads every attribute as a string, null when missing. The query
                // is lazy and is evaluated by the foreach below.
                var items = XElement.Parse(rD.XmlData).Descendants("Camera")
                            .Select(n => new
                            {
                                LogicalID = (string)n.Attribute("LogicalID"),
                                Model = (string)n.Attribute("Model"),
                                Title = (string)n.Attribute("Title"),
                                CamGroupID = (string)n.Attribute("CamGroupID"),
                                CamGroupName = (string)n.Attribute("CamGroupName"),
                                IPA = (string)n.Attribute("IPA"),
                                Port = (string)n.Attribute("Port"),
                                Username = (string)n.Attribute("Username"),
                                Password = (string)n.Attribute("Password"),
                                EncModel = (string)n.Attribute("EncModel"),
                                EncCh = (string)n.Attribute("EncCh")
                            });
                // Receives each camera's HLS status from getHlsStsCamFromXML; it is reused for
                // every row.
                int iSts = 0;
                foreach (var item in items)
                {
                    // Each camera is parsed inside its own try. Rows.Add comes last, so a camera
                    // that throws anywhere is dropped whole and silently.
                    try
                    {
                        DataRow lRow = cameraDataTable.NewRow();    //寄せ集めデータ
                        lRow["UnitID"] = unitID;
                        lRow["UnitName"] = unitName;
                        // LogicalID is required: int.Parse throws on null or non-numeric text, and
                        // the camera is skipped.
                        lRow["LogicalID"] = int.Parse(item.LogicalID);
                        lRow["Model"] = item.Model;
                        lRow["Title"] = item.Title;
                        // A missing or empty CamGroupID becomes the -1 sentinel, which the
                        // builders move to the end or show under STR_NO_GROUP_NAME.
                        if (string.IsNullOrEmpty(item.CamGroupID))
                        {
                            lRow["CamGroupID"] = -1;
                            lRow["CamGroupName"] = null;
                        }
                        else
                        {
                            lRow["CamGroupID"] = int.Parse(item.CamGroupID);
                            lRow["CamGroupName"] = item.CamGroupName;
                        }
                        lRow["IPA"] = item.IPA;
                        if (string.IsNullOrEmpty(item.Port))
                        {
                            //20100830 停止項目リストが更新されない不具合を修正。(port未登録でnullが入るため)
                            lRow["Port"] = 80;
                        }
                        else
                        {
                            // A Port that is present but not numeric, such as "80a", throws here
                            // and drops the camera, unlike a missing Port.
                            lRow["Port"] = int.Parse(item.Port);
                        }
                        lRow["Username"] = item.Username;
                        lRow["Password"] = item.Password;
                        lRow["EncModel"] = item.EncModel;
                        // Status is looked up by unit and logical ID when the row is built; later
                        // refreshes read it back from this column.
                        this.XML_INFO.getHlsStsCamFromXML(unitID, Int32.Parse(item.LogicalID), out iSts);
                        lRow["HlsStatus"] = iSts;

                        //v4.0t0_s 0.20110509.1 upd 同時配信台数設定
                        if (string.IsNullOrEmpty(item.EncCh))
                        {
                            // A missing EncCh becomes 1; a non-numeric one drops the camera.
                            lRow["EncCh"] = 1;
                        }
                        else
                        {
                            lRow["EncCh"] = int.Parse(item.EncCh);
                        }
                        //v4.0t0_s 0.20110509.1 upd 同時配信台数設定

                        cameraDataTable.Rows.Add(lRow);
                        lRow = null;
                    }
                    catch
                    {
                        //記録なし。
                    }
                }
            }
            // Returns the raw ErrorCode. Callers treat only -1 as failure, and setXMLGlobal
            // ignores the value.
            return (rD.ErrorCode);
        }

        /// <summary>
        /// DVR項目を項目データテーブルに登録。  
        /// </summary>
        /// <param name="unitID"></param>
        /// <param name="unitName"></param>
        /// <returns></returns>
        private int setRecorderTable(short unitID, string unitName)
        {
            // Same pattern as setCameraDataTable, for Recorder elements; rows are appended to
            // RecorderDataTable without clearing it.
            ResultDat rD = this.XML_INFO.getStructureList(5, 0, unitID);
            if (rD.ErrorCode != -1)
            {
                var items = XElement.Parse(rD.XmlData).Descendants("Recorder")
                            .Select(n => new
                            {
                                LogicalID = (string)n.Attribute("LogicalID"),
                                Model = (string)n.Attribute("Model"),
                                Title = (string)n.Attribute("Title"),
                                IPA = (string)n.Attribute("IPA"),
                                Port = (string)n.Attribute("Port"),
                                Username = (string)n.Attribute("Username"),
                                Password = (string)n.Attribute("Password"),
                                SWtype = (string)n.Attribute("SWType")
                            });

                // Receives each recorder's HLS status from getHlsStsRecFromXML.
                int iSts = 0;
                foreach (var item in items)
                {
                    // A recorder that fails to parse is dropped whole, because Rows.Add is the
                    // last step.
                    try
                    {
                        DataRow lRow = this.RecorderDataTable.NewRow();     //寄せ集めデータ
                        lRow["UnitID"] = unitID;
                        lRow["UnitName"] = unitName;
                        lRow["LogicalID"] = int.Parse(item.LogicalID);
                        lRow["Model"] = item.Model;
                        lRow["Title"] = item.Title;
                        lRow["IPA"] = item.IPA;
                        if (string.IsNullOrEmpty(item.Port))
                        {
                            //20100830 停止項目リストが更新されない不具合を修正。(port未登録でnullが入るため)
                            lRow["Port"] = 80;
                        }
                        else
                        {
                            lRow["Port"] = int.Parse(item.Port);
                        }
                        lRow["Username"] = item.Username;
                        lRow["Password"] = item.Password;
                        // SWType is required: a missing or non-numeric attribute makes int.Parse
                        // throw and the recorder is skipped, even though a missing Port is
                        // defaulted.
                        lRow["SWType"] = int.Parse(item.SWtype);
                        this.XML_INFO.getHlsStsRecFromXML(unitID, Int32.Parse(item.LogicalID), out iSts);
                        lRow["HlsStatus"] = iSts;

                        this.RecorderDataTable.Rows.Add(lRow);
                        lRow = null;
                    }
                    catch
                    {
                        //記録なし。
                    }
                }
            }
            // Returns the raw ErrorCode; setRecGroupHome and unit_onTitleClicked compare it only
            // with -1.
            return (rD.ErrorCode);
        }
        /// <summary>
        /// Xmlから取得したバックアップレコーダ情報をDataTableにセットする。
        /// </summary>
        /// <param name="unitID"></param>
        /// <param name="unitName"></param>
        /// <returns></returns>
        private int setBackupRecorderTable(short unitID, string unitName)
        {
            // Reads BackupRecorder elements for one unit and appends them to
            // BackupRecorderDataTable.
            ResultDat rD = this.XML_INFO.getStructureList(11, 0, unitID);
            if (rD.ErrorCode != -1)
            {
                var items = XElement.Parse(rD.XmlData).Descendants("BackupRecorder")
                            .Select(n => new
                            {
                                BackupID    = (string)n.Attribute("BackupID"),
                                LogicalID   = (string)n.Attribute("LogicalID"),
                                Model       = (string)n.Attribute("Model"),
                                Title       = (string)n.Attribute("Title"),
                                IPA         = (string)n.Attribute("IPA"),
                                Port        = (string)n.Attribute("Port"),
                                Username    = (string)n.Attribute("Username"),
                                Password    = (string)n.Attribute("Password")
                            });

                foreach (var item in items)
                {
                    try
                    {
                        DataRow lRow = this.BackupRecorderDataTable.NewRow();
                        lRow["UnitID"]      = unitID;
                        lRow["UnitName"]    = unitName;
                        // The LogicalID column is filled from the BackupID attribute, so backup
                        // rows are keyed by BackupID.
                        lRow["LogicalID"]   = int.Parse(item.BackupID);
                        lRow["Model"]       = item.Model;
                        lRow["Title"]       = item.Title;
                        lRow["IPA"]         = item.IPA;
                        if (string.IsNullOrEmpty(item.Port))
                        {
                            //20100830 停止項目リストが更新されない不具合を修正。(port未登録でnullが入るため)
                            lRow["Port"] = 80;
                        }
                        else
                        {
                            lRow["Port"] = int.Parse(item.Port);
                        }
                        lRow["Username"] = item.Username;
                        lRow["Password"] = item.Password;
                        // SWType is the fixed value 4 for every backup row, and HlsStatus is left
                        // unset.
                        lRow["SWType"] = 4;
                        this.BackupRecorderDataTable.Rows.Add(lRow);
                        lRow = null;
                    }
                    catch
                    {
                        //記録なし。
                    }
                }
            }
            // Returns the raw ErrorCode in the same way as the other loaders.
            return (rD.ErrorCode);
        }

        /// <summary>
        /// 指定ユニットのレコーダ情報をRecorderDataTableに追加する。
        /// </summary>
        /// <param name="unitID"></param>
        /// <param name="unitName"></param>
        private void setRecorderGlobalTable(short unitID, string unitName)
        {
            // Fills a scratch table for one unit, then copies its rows into RecorderDataTable, so
            // repeated calls for several units add up.
            ResultDat rD = this.XML_INFO.getStructureList(5, 0, unitID);
            // Clone copies only the schema, so the scratch table starts empty with the same
            // columns.
            DataTable DVR_list = this.RecorderDataTable.Clone();
            if (rD.ErrorCode != -1)
            {
                var items = XElement.Parse(rD.XmlData).Descendants("Recorder")
                            .Select(n => new
                            {
                                LogicalID = (string)n.Attribute("LogicalID"),
                                Model = (string)n.Attribute("Model"),
                                Title = (string)n.Attribute("Title"),
                                IPA = (string)n.Attribute("IPA"),
                                Port = (string)n.Attribute("Port"),
                                Username = (string)n.Attribute("Username"),
                                Password = (string)n.Attribute("Password"),
                                SWtype = (string)n.Attribute("SWType")
                            });

                int iSts = 0;
                foreach (var item in items)
                {
                    try
                    {
                        DataRow lRow = DVR_list.NewRow();     //寄せ集めデータ
                        lRow["UnitID"] = unitID;
                        lRow["UnitName"] = unitName;
                        lRow["LogicalID"] = int.Parse(item.LogicalID);
                        lRow["Model"] = item.Model;
                        lRow["Title"] = item.Title;
                        lRow["IPA"] = item.IPA;
                        if (string.IsNullOrEmpty(item.Port))
                        {
                            //20100830 停止項目リストが更新されない不具合を修正。(port未登録でnullが入るため)
                            lRow["Port"] = 80;
                        }
                        else
                        {
                            lRow["Port"] = int.Parse(item.Port);
                        }
                        lRow["Username"] = item.Username;
                        lRow["Password"] = item.Password;
                        lRow["SWType"] = int.Parse(item.SWtype);
                        this.XML_INFO.getHlsStsRecFromXML(unitID, Int32.Parse(item.LogicalID), out iSts);
                        lRow["HlsStatus"] = iSts;

                        DVR_list.Rows.Add(lRow);
                        lRow = null;
                    }
                    catch
                    {
                        //記録なし。
                    }
                }
                //並び替え実施
                DVR_list.DefaultView.Sort = "LogicalID ASC";
                // ImportRow copies each row's values and state into RecorderDataTable, after the
                // rows of units loaded before.
                foreach (DataRowView _temp_dvr in DVR_list.DefaultView)
                {
                    this.RecorderDataTable.ImportRow(_temp_dvr.Row);
                }
            }

            DVR_list = null;
            rD = null;
        }
        /// <summary>
        /// RecorderDataTableにレコーダ情報を入れない以外はsetBackupRecorderTableと同様の処理
        /// </summary>
        /// <param name="unitID"></param>
        /// <param name="unitName"></param>
        private void setBackupRecorderGlobalTable(short unitID, string unitName)
        {
            // Same scratch-table pattern as setRecorderGlobalTable, for backup recorders,
            // appending to BackupRecorderDataTable.
            ResultDat rD = this.XML_INFO.getStructureList(11, 0, unitID);
            // Clone gives the scratch table the backup schema with no rows.
            DataTable _BackupRecorderDataTable = this.BackupRecorderDataTable.Clone();
            if (rD.ErrorCode != -1)
            {
                var items = XElement.Parse(rD.XmlData).Descendants("BackupRecorder")
                            .Select(n => new
                            {
                                BackupID = (string)n.Attribute("BackupID"),
                                LogicalID = (string)n.Attribute("LogicalID"),
                                Model = (string)n.Attribute("Model"),
                                Title = (string)n.Attribute("Title"),
                                IPA = (string)n.Attribute("IPA"),
                                Port = (string)n.Attribute("Port"),
                                Username = (string)n.Attribute("Username"),
                                Password = (string)n.Attribute("Password")
                            });

                foreach (var item in items)
                {
                    try
                    {
                        DataRow lRow = _BackupRecorderDataTable.NewRow();
                        lRow["UnitID"] = unitID;
                        lRow["UnitName"] = unitName;
                        // As in setBackupRecorderTable, BackupID fills the LogicalID column.
                        lRow["LogicalID"] = int.Parse(item.BackupID);
                        lRow["Model"] = item.Model;
                        lRow["Title"] = item.Title;
                        lRow["IPA"] = item.IPA;
                        if (string.IsNullOrEmpty(item.Port))
                        {
                            lRow["Port"] = 80;
                        }
                        else
                        {
                            lRow["Port"] = int.Parse(item.Port);
                        }
                        lRow["Username"] = item.Username;
                        lRow["Password"] = item.Password;
                        lRow["SWType"] = 4;
                        _BackupRecorderDataTable.Rows.Add(lRow);
                        lRow = null;
                    }
                    catch
                    {
                        //記録なし。
                    }
                }
                //並び替え実施
                _BackupRecorderDataTable.DefaultView.Sort = "LogicalID ASC";
                // Each parsed backup row is appended with ImportRow after the rows already in
                // BackupRecorderDataTable.
                foreach (DataRow _temp_dvr in _BackupRecorderDataTable.Rows)
                {
                    this.BackupRecorderDataTable.ImportRow(_temp_dvr);
                }
            }
            _BackupRecorderDataTable = null;
            rD = null;
        }

        /// <summary>
        /// カメラパネルのグループタイトル部分がクリックされた際に呼ばれるハンドラ
        /// 基本的には呼ばれた項目の配下にカメラデータを表示する作りになっているが、
        /// 設計上カレントのユニットカテゴリーを展開したときだけ配下にカメラデータを表示し、
        /// 他ユニットカテゴリーを展開表示したときは配下のカメラデータは削除する必要がある。
        /// 本フンクションでは上記の内容で処理している。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unit_onTitleClicked(object sender, RoutedEventArgs e)
        {
            // Sender is the unit group whose title was clicked; any other sender is ignored.
            CameraUnitGroup lcugSelectedUnit
                = sender as CameraUnitGroup;    //Viewのグループ取得

            if (lcugSelectedUnit != null)
            {
                // Clicking the unit that is already expanded does nothing here; opening and
                // closing is handled by the toggle handler.
                if (this.Now_Select_UnitID != lcugSelectedUnit.UnitID)
                {


                    // Starts as a new, unattached group, so the teardown below always has an
                    // object to work on even if no child matches the selected unit ID.
                    CameraUnitGroup lcugBeforeUnit = new CameraUnitGroup(); //表示済のグループボックス
                    //カレントのグループ化判定

                    for (int i = 0; i < this.ItemList.Children.Count; i++)
                    {
                        // Casts every child to CameraUnitGroup, so this handler assumes unit mode.
                        if (((CameraUnitGroup)this.ItemList.Children[i]).UnitID == this.Now_Select_UnitID)
                        {
                            lcugBeforeUnit
                                = this.ItemList.Children[i] as CameraUnitGroup;
                            break;
                        }
                    }

                    if (lcugBeforeUnit != null)
                    {
                        //動作中のタイマーを停止し、表示済みのデータをすべて削除
                        lcugBeforeUnit.RemoveItem();    //デフォルトは閉じておく事とする。
                        // The previous unit is emptied and collapsed to its 25-pixel title row.
                        lcugBeforeUnit.Height = 25;     //100%
                        // Removing a new delegate instance works because delegates compare equal
                        // by target and method. This stops the old group from passing on clicks
                        // and image requests.
                        lcugBeforeUnit.onCamItemClicked -= new RoutedEventHandler(CameraPanel_onItemClicked);
                        lcugBeforeUnit.onRecItemClicked -= new RoutedEventHandler(CameraPanel_onRecItemClicked);
                        lcugBeforeUnit.RequireGetImage -= new EventHandler(CameraPanel_RequireGetImaged);

                        //開閉標識のボタンを非表示
                        lcugBeforeUnit.togBut.Visibility = System.Windows.Visibility.Hidden;


                        //カメラ・レコーダテーブルの初期化
                        if (cameraDataTable.Rows.Count > 0) { cameraDataTable.Clear(); }
                        // The tables hold only the expanded unit, so they are emptied before
                        // loading the clicked unit. After this, HLS lookups find only the new
                        // unit's rows.
                        if (RecorderDataTable.Rows.Count > 0) { RecorderDataTable.Clear(); }
                        if (this.BackupRecorderDataTable.Rows.Count > 0) { this.BackupRecorderDataTable.Clear(); }

                        #region カメラ表示
                        //選択したグループにカメラを設定する。
                        if (setCameraDataTable(lcugSelectedUnit.UnitID, lcugSelectedUnit.UnitName) != (-1))
                        {
                            // If the clicked unit has no cameras, only its recorders are added
                            // below.
                            if (cameraDataTable.Rows.Count > 0)
                            {
                                //カメラパネル表示ツリー0:グループ 1:リスト 2:タイトルリスト
                                if ((_iCameraTreeType == 0) || (_iCameraTreeType == 2))
                                {
                                    // Same sort and grouping rules as setCamGroupHome, applied to
                                    // the clicked unit.
                                    DataView CamDV = cameraDataTable.DefaultView;

                                    //データ並び替え
                                    CamDV.Sort = "CamGroupID ASC,LogicalID ASC";
                                    if (_iCameraTreeType == 2)
                                    {
                                        CamDV.Sort = "CamGroupID ASC,Title ASC";
                                    }

                                    //ユニークな値を配列に保存する
                                    List<Int32> CamGroupIDList = new List<Int32>();
                                    foreach (DataRow _item in cameraDataTable.Rows)
                                    {
                                        // Same MAX_CAM_GROUP_NUM cap as the home load.
                                        if (CamGroupIDList.Count >= CameraPanel.MAX_CAM_GROUP_NUM) { break; }
                                        if (!CamGroupIDList.Contains((Int32)_item["CamGroupID"]))
                                        {
                                            CamGroupIDList.Add((Int32)_item["CamGroupID"]);
                                        }
                                    }

                                    // CamGroupIDに-1の場合。「---------」カメラグループであるなら
                                    // リストの最後尾に-1をいれる。
                                    if (CamGroupIDList.Contains(-1))
                                    {
                                        // Moves the no-group sentinel last. Example: [-1, 4, 2]
                                        // becomes [4, 2, -1].
                                        CamGroupIDList.Remove(-1);
                                        CamGroupIDList.Add(-1);
                                    }

                                    // Handlers are attached only to the newly expanded unit, so at
                                    // any time only one unit group passes events to the panel.
                                    lcugSelectedUnit.onCamItemClicked += new RoutedEventHandler(CameraPanel_onItemClicked);
                                    lcugSelectedUnit.RequireGetImage += new EventHandler(CameraPanel_RequireGetImaged);
                                    lcugSelectedUnit.addGroup(CamGroupIDList, cameraDataTable, this.XML_INFO.iPROSetup);

                                    //開閉ボタンを表示
                                    lcugSelectedUnit.togBut.Visibility = System.Windows.Visibility.Visible;
                                }
                                else if (_iCameraTreeType == 1)
                                {
                                    //データ並び替え
                                    cameraDataTable.DefaultView.Sort = "LogicalID ASC";
                                    lcugSelectedUnit.onCamItemClicked += new RoutedEventHandler(CameraPanel_onItemClicked);
                                    lcugSelectedUnit.RequireGetImage += new EventHandler(CameraPanel_RequireGetImaged);
                                    // Type 1 adds a flat list of cameras sorted by LogicalID.
                                    lcugSelectedUnit.addItem(this.cameraDataTable, this.XML_INFO.iPROSetup);

                                    //開閉標識のボタンを表示
                                    lcugSelectedUnit.togBut.Visibility = System.Windows.Visibility.Visible;
                                }

                            }
                        }
                        #endregion
                        #region レコーダ表示
                        // Recorders are loaded even when the camera fetch failed.
                        if (setRecorderTable(lcugSelectedUnit.UnitID, lcugSelectedUnit.UnitName) != (-1))
                        {
                            if (this.RecorderDataTable.Rows.Count > 0)
                            {
                                this.RecorderDataTable.DefaultView.Sort = "LogicalID ASC";
                                lcugSelectedUnit.onRecItemClicked += new RoutedEventHandler(CameraPanel_onRecItemClicked);
                                lcugSelectedUnit.addRecorder(this.RecorderDataTable, this.XML_INFO.iPROSetup);
                            }
                        }
                        #endregion
                        // Resize runs after both cameras and recorders are in place, so the
                        // group's height covers both.
                        lcugSelectedUnit.Resize();

                        //カレントユニット変更を完了
                        if (this.onUnitTitleClicked != null)
                        {
                            // Raised before Now_Select_UnitID is updated, so a handler reading
                            // NowSelUnitID still gets the previous unit.
                            this.onUnitTitleClicked(sender, e);
                        }

                        // 選択してたカメラ・レコーダをリセット
                        Now_Sel_LogicID = -1;
                        // The highlighted controls belonged to the old unit and are gone, so the
                        // selection is forgotten.
                        Now_Select_Type = -1;

                        // The clicked unit becomes the expanded one, which the toggle handler,
                        // Rebulid and the next title click rely on.
                        this.Now_Select_UnitID = lcugSelectedUnit.UnitID;
                    }
                }
            }

        }


        /// <summary>
        /// Moves the highlight frame to a camera (camera_id &gt; -1), to a recorder (recorder_id
        /// &gt; -1), or clears it (both -1). cnt counts finished tasks: one for framing the new
        /// item and one for hiding the old frame, and the scan stops once no task is left. Example:
        /// camera 5 is framed and camera 7 is requested; finding 7 sets cnt to 1, finding 5 hides
        /// it and sets cnt to 2, and the scan breaks.
        /// </summary>
        public void setCamItemVisibility(int camera_id, int recorder_id, Int16 Rec_unit_id, bool bSetupFlg,
            out bool selectCam, out CameraItem camera)
        {
            // selectCam reports whether a camera matching camera_id was framed; camera is the item
            // found, or null.
            selectCam = false;
            camera = null;

            Int16 cnt = 0;

            //v4.0_s 0.20110708.1 カメラ変更時の状態も反映させる
            if (bSetupFlg == true)
            {

                // With bSetupFlg the previous selection is forgotten, so no old frame is hidden
                // and the scan stops at the first new match.
                Now_Sel_LogicID = -1;
                Now_Select_Type = -1;
                Now_Sel_UnitID = -1;
            }

            // The camera branch takes priority: recorder_id is ignored whenever camera_id is 0 or
            // more.
            if (camera_id > -1)
            {
                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                if (Now_Select_Type == -1)
                {
                    // With nothing framed before, there is nothing to hide, so the hide task
                    // counts as done at the start.
                    cnt = (Int16)(cnt + 1);
                }
                else if (Now_Select_Type == 0 && Now_Sel_LogicID == camera_id)
                {
                    // The same camera requested again returns at once with selectCam true but
                    // camera left null, and no frame is touched.
                    selectCam = true;
                    return;
                }
                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加

                for (int k = 0; k < ItemList.Children.Count; k++)
                {
                    //設定タブの場合
                    if (this.ItemList.Children[k] is CameraUnitGroup)
                    {
                        CameraUnitGroup _unit = this.ItemList.Children[k] as CameraUnitGroup;

                        //監視結果の場合
                        for (int i = 0; i < _unit.stkPanel.Children.Count; i++)
                        {
                            if (_unit.stkPanel.Children[i] is CameraGroup)
                            {
                                //v4.0_s 0.20110708.1 Visibilityの変更
                                if (Now_Select_Type == 1 && cnt == 1)
                                {
                                    // If a recorder was framed before and the camera has been
                                    // found, only a recorder is left to hide, so further camera
                                    // groups are skipped.
                                    continue;
                                }
                                //v4.0_e 0.20110708.1 Visibilityの変更
                                CameraGroup _group = _unit.stkPanel.Children[i] as CameraGroup;
                                //v4.0_s 0.20110708.1 Visibilityの変更
                                for (int j = 0; j < _group.stkPanel.Children.Count; j++)
                                {
                                    if (_group.stkPanel.Children[j] is CameraItem)
                                    {
                                        CameraItem _camera = _group.stkPanel.Children[j] as CameraItem;
                                        // Cameras are matched by CameraLID only, not by unit.
                                        if (_camera.CameraLID == camera_id)
                                        {
                                            selectCam = true;
                                            camera = _camera;
                                            // Frames the requested camera and counts the show task
                                            // as done.
                                            _camera.FrameBorder.Visibility = System.Windows.Visibility.Visible;
                                            cnt = (Int16)(cnt + 1);
                                        }
                                        //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                        if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                        {
                                            // Hides the previous camera's frame. If the requested
                                            // and previous IDs were equal, the early return above
                                            // would already have been taken.
                                            _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                            cnt = (Int16)(cnt + 1);
                                        }
                                        //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加

                                        _camera = null;

                                        //v4.0_s 0.20110708.1 
                                        if (cnt >= 2) { break; }
                                    }
                                }
                                _group = null;
                            }
                            else if (_unit.stkPanel.Children[i] is CameraItem)
                            {
                                //v4.0_s 0.20110708.1 Visibilityの変更
                                if (Now_Select_Type == 1 && cnt == 1)
                                {
                                    // Same skip rule for cameras placed directly in a unit group.
                                    continue;
                                }
                                //v4.0_e 0.20110708.1 Visibilityの変更

                                CameraItem _camera = _unit.stkPanel.Children[i] as CameraItem;
                                if (_camera.CameraLID == camera_id)
                                {
                                    selectCam = true;
                                    camera = _camera;
                                    _camera.FrameBorder.Visibility = System.Windows.Visibility.Visible;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                {
                                    _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加

                                _camera = null;
                            }
                            else if (_unit.stkPanel.Children[i] is RecorderItem)
                            {
                                // Recorders inside a unit group are compared by DvrID with the
                                // previous selection's ID.
                                RecorderItem _recorder = _unit.stkPanel.Children[i] as RecorderItem;

                                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                if (_recorder.DvrID == Now_Sel_LogicID)
                                {
                                    _recorder.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加

                                _recorder = null;
                            }

                            // Both tasks are done, so the rest of this unit's children are not
                            // scanned.
                            if (cnt >= 2) { break; }
                        }
                        _unit = null;
                    }
                    //監視結果の場合
                    else if (this.ItemList.Children[k] is CameraGroup)
                    {
                        //v4.0_s 0.20110708.1 Visibilityの変更
                        if (Now_Select_Type == 1 && cnt == 1)
                        {
                            // Global-mode camera groups are skipped once only a recorder's frame
                            // is left to hide.
                            continue;
                        }
                        //v4.0_e 0.20110708.1 Visibilityの変更
                        CameraGroup _group = this.ItemList.Children[k] as CameraGroup;

                        //v4.0_s 0.20110707.1 CameraItemはCameraGroupの子としても存在する為それに合わせた処理に変更
                        for (int i = 0; i < _group.stkPanel.Children.Count; i++)
                        {
                            if (_group.stkPanel.Children[i] is CameraItem)
                            {
                                CameraItem _camera = _group.stkPanel.Children[i] as CameraItem;
                                if (_camera.CameraLID == camera_id)
                                {
                                    selectCam = true;
                                    camera = _camera;
                                    _camera.FrameBorder.Visibility = System.Windows.Visibility.Visible;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                {
                                    _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加

                                _camera = null;

                                // Stops scanning this group once both the show and hide tasks are
                                // done.
                                if (cnt >= 2) { break; }
                            }
                        }
                        _group = null;
                    }
                    //監視結果の場合
                    else if (this.ItemList.Children[k] is CameraItem)
                    {
                        //v4.0_s 0.20110708.1 Visibilityの変更
                        if (Now_Select_Type == 1 && cnt == 1)
                        {
                            continue;
                        }
                        //v4.0_e 0.20110708.1 Visibilityの変更
                        CameraItem _camera = this.ItemList.Children[k] as CameraItem;
                        if (_camera.CameraLID == camera_id)
                        {
                            selectCam = true;
                            camera = _camera;
                            _camera.FrameBorder.Visibility = System.Windows.Visibility.Visible;
                            cnt = (Int16)(cnt + 1);
                        }
                        //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                        if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                        {
                            _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                            cnt = (Int16)(cnt + 1);
                        }
                        //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                        _camera = null;
                    }
                    else if (this.ItemList.Children[k] is RecorderItem)
                    {
                        RecorderItem _recorder = this.ItemList.Children[k] as RecorderItem;
                        // Top-level recorders in global mode must match both DvrID and
                        // Now_Sel_UnitID, since IDs can repeat across units.
                        if (_recorder.DvrID == Now_Sel_LogicID && _recorder.UnitID == Now_Sel_UnitID) //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                        {
                            _recorder.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                            cnt = (Int16)(cnt + 1);
                        }
                        _recorder = null;
                    }

                    // Stops the outer scan once both tasks are done.
                    if (cnt >= 2) { break; }
                }
                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                Now_Select_Type = 0;
                // A camera is now framed; the unit is set to -1 because camera matches do not use
                // it.
                Now_Sel_LogicID = camera_id;
                Now_Sel_UnitID = -1;
                //vv4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
            }
            else if (recorder_id > -1)
            {
                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                if (Now_Select_Type == -1)
                {
                    // With nothing framed before, only the recorder frame has to be shown.
                    cnt = (Int16)(cnt + 1);
                }
                else if (Now_Select_Type == 1 && Now_Sel_LogicID == recorder_id && Now_Sel_UnitID == Rec_unit_id)
                {
                    // The same recorder ID as the current selection returns with no change.
                    return;
                }
                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加

                for (int k = 0; k < ItemList.Children.Count; k++)
                {
                    //設定タブの場合
                    if (this.ItemList.Children[k] is CameraUnitGroup)
                    {
                        CameraUnitGroup _unit = this.ItemList.Children[k] as CameraUnitGroup;

                        //監視結果の場合
                        for (int i = 0; i < _unit.stkPanel.Children.Count; i++)
                        {
                            if (_unit.stkPanel.Children[i] is CameraGroup)
                            {
                                //v4.0_s 0.20110708.1 Visibilityの変更
                                if (cnt >= 1)
                                {
                                    // Once cnt reaches 1, camera groups are skipped: either
                                    // nothing was framed before, or the previous camera has
                                    // already been hidden.
                                    continue;
                                }
                                //v4.0_e 0.20110708.1 Visibilityの変更

                                CameraGroup _group = _unit.stkPanel.Children[i] as CameraGroup;
                                for (int j = 0; j < _group.stkPanel.Children.Count; j++)
                                {
                                    if (_group.stkPanel.Children[j] is CameraItem)
                                    {
                                        CameraItem _camera = _group.stkPanel.Children[j] as CameraItem;
                                        //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                        if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                        {
                                            // A previously framed camera is hidden here before the
                                            // new recorder is framed.
                                            _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                            cnt = (Int16)(cnt + 1);
                                        }
                                        //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                        _camera = null;

                                        if (cnt >= 1) { break; }
                                    }
                                }
                                _group = null;
                            }
                            else if (_unit.stkPanel.Children[i] is CameraItem)
                            {
                                //v4.0_s 0.20110708.1 Visibilityの変更
                                if (cnt >= 1)
                                {
                                    continue;
                                }
                                //v4.0_e 0.20110708.1 Visibilityの変更

                                CameraItem _camera = _unit.stkPanel.Children[i] as CameraItem;
                                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                {
                                    _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                _camera = null;
                            }
                            else if (_unit.stkPanel.Children[i] is RecorderItem)
                            {
                                RecorderItem _recorder = _unit.stkPanel.Children[i] as RecorderItem;
                                // A recorder must match both DvrID and the given unit to be
                                // framed.
                                if (_recorder.DvrID == recorder_id && _recorder.UnitID == Rec_unit_id)
                                {
                                    // Frames the requested recorder and counts the task as done.
                                    _recorder.FrameBorder.Visibility = System.Windows.Visibility.Visible;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                if (Now_Select_Type == 1 && _recorder.DvrID == Now_Sel_LogicID)
                                {
                                    // Hides the previous recorder's frame, compared by ID within
                                    // this unit group.
                                    _recorder.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                _recorder = null;
                            }

                            // Stops scanning this unit once both tasks are done.
                            if (cnt >= 2) { break; }
                        }
                        _unit = null;
                    }
                    //監視結果の場合
                    else if (this.ItemList.Children[k] is CameraGroup)
                    {
                        //v4.0_s 0.20110708.1 Visibilityの変更
                        if (cnt >= 1)
                        {
                            continue;
                        }
                        //v4.0_e 0.20110708.1 Visibilityの変更
                        CameraGroup _group = this.ItemList.Children[k] as CameraGroup;

                        //v4.0_s 0.20110707.1 CameraItemはCameraGroupの子としても存在する為それに合わせた処理に変更
                        for (int i = 0; i < _group.stkPanel.Children.Count; i++)
                        {
                            if (_group.stkPanel.Children[i] is CameraItem)
                            {
                                CameraItem _camera = _group.stkPanel.Children[i] as CameraItem;
                                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                {
                                    _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt = (Int16)(cnt + 1);
                                }
                                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                                _camera = null;

                                if (cnt >= 1) { break; }
                            }
                        }
                        _group = null;
                    }
                    //監視結果の場合
                    else if (this.ItemList.Children[k] is CameraItem)
                    {
                        //v4.0_s 0.20110708.1 Visibilityの変更
                        if (cnt >= 1)
                        {
                            continue;
                        }
                        //v4.0_e 0.20110708.1 Visibilityの変更
                        CameraItem _camera = this.ItemList.Children[k] as CameraItem;
                        //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                        if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                        {
                            _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                            cnt = (Int16)(cnt + 1);
                        }
                        //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                        _camera = null;
                    }
                    else if (this.ItemList.Children[k] is RecorderItem)
                    {
                        RecorderItem _recorder = this.ItemList.Children[k] as RecorderItem;
                        // Global-mode recorders are matched on both DvrID and unit, for showing
                        // and for hiding alike.
                        if (_recorder.DvrID == recorder_id && _recorder.UnitID == Rec_unit_id)
                        {
                            _recorder.FrameBorder.Visibility = System.Windows.Visibility.Visible;
                            cnt = (Int16)(cnt + 1);
                        }

                        //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                        if (Now_Select_Type == 1 && _recorder.DvrID == Now_Sel_LogicID && _recorder.UnitID == Now_Sel_UnitID)
                        {
                            // Hides the previously framed recorder only when both its ID and its
                            // unit match the stored selection.
                            _recorder.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                            cnt = (Int16)(cnt + 1);
                        }
                        //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加

                        _recorder = null;
                    }

                    // Ends the scan when both the new frame is shown and the old one is hidden.
                    if (cnt >= 2) { break; }
                }
                //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
                Now_Select_Type = 1;
                // The recorder becomes the selection, together with its unit so that global mode
                // can tell apart equal IDs in different units.
                Now_Sel_LogicID = recorder_id;
                Now_Sel_UnitID = Rec_unit_id;
                //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
            }
            //v4.0_s 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
            else
            {
                //-1のときはカメラ・レコーダ未設定
                if (Now_Select_Type == -1)
                {
                    // Nothing is framed, so there is nothing to clear.
                    return;
                }
                // Clear path: a single hide task, so every scan level stops as soon as cnt reaches
                // 1.
                for (int k = 0; k < ItemList.Children.Count; k++)
                {
                    //設定タブの場合
                    if (this.ItemList.Children[k] is CameraUnitGroup)
                    {
                        CameraUnitGroup _unit = this.ItemList.Children[k] as CameraUnitGroup;

                        //監視結果の場合
                        for (int i = 0; i < _unit.stkPanel.Children.Count; i++)
                        {
                            if (_unit.stkPanel.Children[i] is CameraGroup)
                            {
                                // A framed recorder cannot sit inside a camera group, so camera
                                // groups are skipped when clearing a recorder.
                                if (Now_Select_Type == 1)
                                {
                                    continue;
                                }
                                CameraGroup _group = _unit.stkPanel.Children[i] as CameraGroup;
                                for (int j = 0; j < _group.stkPanel.Children.Count; j++)
                                {
                                    if (_group.stkPanel.Children[j] is CameraItem)
                                    {
                                        CameraItem _camera = _group.stkPanel.Children[j] as CameraItem;
                                        // Hides the framed camera, matched by CameraLID only.
                                        if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                        {
                                            _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                            cnt++;
                                        }
                                        _camera = null;

                                        if (cnt >= 1) { break; }
                                    }
                                }
                                _group = null;
                            }
                            else if (_unit.stkPanel.Children[i] is CameraItem)
                            {
                                //v4.0_s 0.20110708.1 Visibilityの変更
                                if (Now_Select_Type == 1)
                                {
                                    continue;
                                }
                                //v4.0_e 0.20110708.1 Visibilityの変更

                                CameraItem _camera = _unit.stkPanel.Children[i] as CameraItem;
                                if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                {
                                    _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt++;
                                }
                                _camera = null;
                            }
                            else if (_unit.stkPanel.Children[i] is RecorderItem)
                            {
                                RecorderItem _recorder = _unit.stkPanel.Children[i] as RecorderItem;
                                // Hides the framed recorder, matched by DvrID within this unit
                                // group.
                                if (Now_Select_Type == 1 && _recorder.DvrID == Now_Sel_LogicID)
                                {
                                    _recorder.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt++;
                                }
                                _recorder = null;
                            }

                            if (cnt >= 1) { break; }
                        }
                        _unit = null;
                    }
                    //監視結果の場合
                    else if (this.ItemList.Children[k] is CameraGroup)
                    {
                        // Global-mode camera groups are skipped when the frame being cleared is a
                        // recorder.
                        if (Now_Select_Type == 1)
                        {
                            continue;
                        }
                        CameraGroup _group = this.ItemList.Children[k] as CameraGroup;

                        //v4.0_s 0.20110707.1 CameraItemはCameraGroupの子としても存在する為それに合わせた処理に変更
                        for (int i = 0; i < _group.stkPanel.Children.Count; i++)
                        {
                            if (_group.stkPanel.Children[i] is CameraItem)
                            {
                                CameraItem _camera = _group.stkPanel.Children[i] as CameraItem;
                                if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                                {
                                    _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                    cnt = (Int16)(cnt + 1);
                                }
                                _camera = null;

                                if (cnt >= 1) { break; }
                            }
                        }
                        _group = null;
                    }
                    //監視結果の場合
                    else if (this.ItemList.Children[k] is CameraItem)
                    {
                        if (Now_Select_Type == 1)
                        {
                            continue;
                        }
                        CameraItem _camera = this.ItemList.Children[k] as CameraItem;
                        if (Now_Select_Type == 0 && _camera.CameraLID == Now_Sel_LogicID)
                        {
                            _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                            cnt = (Int16)(cnt + 1);
                        }
                        _camera = null;
                    }
                    else if (this.ItemList.Children[k] is RecorderItem)
                    {
                        RecorderItem _recorder = this.ItemList.Children[k] as RecorderItem;
                        // Global-mode recorders are matched by DvrID and unit when clearing.
                        if (Now_Select_Type == 1 && _recorder.DvrID == Now_Sel_LogicID && _recorder.UnitID == Now_Sel_UnitID)
                        {
                            _recorder.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                            cnt = (Int16)(cnt + 1);
                        }
                        _recorder = null;
                    }

                    if (cnt >= 1) { break; }
                }
                // After clearing, nothing is recorded as framed.
                Now_Select_Type = -1;
                Now_Sel_LogicID = -1;
            }
            //v4.0_e 0.20110708.1 カメラパネルカメラ選択情報保持機能追加
        }

        /// <summary>
        /// Hides one camera's frame, matched by c_UnitID and by characters 2 through 6 of ItemLeft.
        /// The state is reset afterwards so that a second call does nothing.
        /// </summary>
        public void clearCamItemVisibility()
        {
            Int16 cnt = 0;
            if (!string.IsNullOrEmpty(c_UnitID) && !string.IsNullOrEmpty(c_LeftItem))
            {
                // Casts every child to CameraUnitGroup, so this method assumes unit mode.
                foreach (CameraUnitGroup unit in this.ItemList.Children)
                {
                    for (int i = 0; i < unit.stkPanel.Children.Count; i++)
                    {
                        object items = unit.stkPanel.Children[i];
                        if (items is CameraItem)
                        {
                            CameraItem _camera = items as CameraItem;
                            // Substring(2, 5) needs ItemLeft to have at least 7 characters, or it
                            // throws ArgumentOutOfRangeException. Example: an ItemLeft of
                            // "ab12345x" gives "12345".
                            if (_camera.UnitID == c_UnitID && _camera.ItemLeft.Substring(2, 5) == c_LeftItem)
                            {
                                _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                cnt = (Int16)(cnt + 1);
                                // This break leaves only the scan of the unit's children; the cnt
                                // check below then ends the loop over units.
                                break;
                            }
                            _camera = null;
                        }
                        else if (items is CameraGroup)
                        {
                            CameraGroup _group = items as CameraGroup;
                            for (int j = 0; j < _group.stkPanel.Children.Count; j++)
                            {
                                object item = _group.stkPanel.Children[j];
                                if (item is CameraItem)
                                {
                                    CameraItem _camera = item as CameraItem;
                                    if (_camera.UnitID == c_UnitID && _camera.ItemLeft.Substring(2, 5) == c_LeftItem)
                                    {
                                        _camera.FrameBorder.Visibility = System.Windows.Visibility.Hidden;
                                        cnt = (Int16)(cnt + 1);
                                        // Leaves only the loop over the group's items; the scan of
                                        // the unit's remaining children goes on until the check
                                        // below.
                                        break;
                                    }
                                    _camera = null;
                                }
                            }
                            _group = null;
                        }
                    }

                    // Stops after the first unit in which a frame was hidden.
                    if (cnt >= 1) { break; }
                }
                // Both keys are cleared even when no camera matched.
                c_UnitID = null;
                c_LeftItem = null;
            }
        }
        /// <summary>
        /// Walks the same control shapes as setCamItemVisibility and refreshes every camera and
        /// recorder of the given unit. The status is read from the HlsStatus column, so it reflects
        /// values written into the tables, for example through GlobalCamTable or RecTable.
        /// </summary>
        public void UpdateHlsStatus(Int16 lUnitId)
        {
            try
            {
                for (int i = 0; i < ItemList.Children.Count; i++)
                {
                    //設定タブの場合
                    if (this.ItemList.Children[i] is CameraUnitGroup)
                    {
                        CameraUnitGroup _unit = this.ItemList.Children[i] as CameraUnitGroup;

                        //監視結果の場合
                        for (int j = 0; j < _unit.stkPanel.Children.Count; j++)
                        {
                            if (_unit.stkPanel.Children[j] is CameraGroup)
                            {
                                CameraGroup _group = _unit.stkPanel.Children[j] as CameraGroup;
                                for (int k = 0; k < _group.stkPanel.Children.Count; k++)
                                {
                                    if (_group.stkPanel.Children[k] is CameraItem)
                                    {
                                        CameraItem _camera = _group.stkPanel.Children[k] as CameraItem;
                                        // The item is passed by ref to fit the helper's signature;
                                        // the helper does not replace it.
                                        UpdateHlsStatusExec(lUnitId, ref _camera);
                                        _camera = null;
                                    }
                                }
                                _group = null;
                            }
                            else if (_unit.stkPanel.Children[j] is CameraItem)
                            {
                                CameraItem _camera = _unit.stkPanel.Children[j] as CameraItem;
                                UpdateHlsStatusExec(lUnitId, ref _camera);
                                _camera = null;
                            }
                            else if (_unit.stkPanel.Children[j] is RecorderItem)
                            {
                                RecorderItem _recorder = _unit.stkPanel.Children[j] as RecorderItem;
                                UpdateHlsStatusExec(lUnitId, ref _recorder);
                                _recorder = null;
                            }
                        }
                        _unit = null;
                    }
                    //監視結果の場合
                    else if (this.ItemList.Children[i] is CameraGroup)
                    {
                        CameraGroup _group = this.ItemList.Children[i] as CameraGroup;
                        for (int j = 0; j < _group.stkPanel.Children.Count; j++)
                        {
                            if (_group.stkPanel.Children[j] is CameraItem)
                            {
                                CameraItem _camera = _group.stkPanel.Children[j] as CameraItem;
                                UpdateHlsStatusExec(lUnitId, ref _camera);
                                _camera = null;
                            }
                        }
                        _group = null;
                    }
                    //監視結果の場合
                    else if (this.ItemList.Children[i] is CameraItem)
                    {
                        CameraItem _camera = this.ItemList.Children[i] as CameraItem;
                        UpdateHlsStatusExec(lUnitId, ref _camera);
                        _camera = null;
                    }
                    else if (this.ItemList.Children[i] is RecorderItem)
                    {
                        RecorderItem _recorder = this.ItemList.Children[i] as RecorderItem;
                        UpdateHlsStatusExec(lUnitId, ref _recorder);
                        _recorder = null;
                    }
                }
            }
            catch (Exception ex)
            {
                if (onNotifyLogMessage != null)
                {
                    // Any exception stops the whole refresh. It is logged at DEBUG and not passed
                    // on to the caller.
                    onNotifyLogMessage(null, new RecvArg("[CALL][CameraPanel] UpdateHlsStatus ERROR=" + ex.Message, LogLevel.DEBUG));
                }
                return;
            }
        }

        private void UpdateHlsStatusExec(Int16 lUnitId, ref CameraItem lCamItem)
        {
            // CameraItem.UnitID is a string, so the numeric ID is compared through ToString. Items
            // of other units are left alone.
            if (lUnitId.ToString() != lCamItem.UnitID)
            {
                return;
            }
            //HLSStatusGet
            Int32 iSts = GetHlsStsbyCamLID(lUnitId, lCamItem.CameraLID);
            lCamItem.UpdateDispHlsStatus(iSts);
        }

        private Int32 GetHlsStsbyCamLID(Int16 lUnitId, Int32 camLID)
        {
            Int32 iResult = 0;
            try
            {
                // Builds a filter such as "UnitID = 3 AND LogicalID = 12". Only the first matching
                // row is used, and no match leaves the result at 0.
                DataRow[] dtRow = cameraDataTable.Select("UnitID = " + lUnitId.ToString() + " AND LogicalID = " + camLID.ToString());
                for (int i = 0; i < dtRow.Length; i++)
                {
                    // A DBNull status gives an empty string, TryParse fails and sets iResult to 0,
                    // so missing values show as 0.
                    Int32.TryParse(dtRow[i]["HlsStatus"].ToString(), out iResult);
                    break;
                }
            }
            catch (Exception)
            {
            }

            return iResult;
        }

        private void UpdateHlsStatusExec(Int16 lUnitId, ref RecorderItem lRecItem)
        {
            // RecorderItem.UnitID is compared as a number, unlike the camera overload.
            if (lUnitId != lRecItem.UnitID)
            {
                return;
            }
            Int32 iSts = GetHlsStsbyRecLID(lUnitId, lRecItem.DvrID);
            lRecItem.UpdateDispHlsStatus(iSts);
        }
        private Int32 GetHlsStsbyRecLID(Int16 lUnitId, Int32 recLID)
        {
            Int32 iResult = 0;
            try
            {
                // Same lookup as for cameras, against RecorderDataTable; no match, a parse failure
                // or an exception gives 0.
                DataRow[] dtRow = RecorderDataTable.Select("UnitID = " + lUnitId.ToString() + " AND LogicalID = " + recLID.ToString());
                for (int i = 0; i < dtRow.Length; i++)
                {
                    Int32.TryParse(dtRow[i]["HlsStatus"].ToString(), out iResult);
                    break;
                }
            }
            catch (Exception)
            {
            }

            return iResult;
        }
        #region 項目リスト表示を作成する



        /// <summary>
        /// Redraws the expanded unit in a new layout from the tables already loaded, without
        /// fetching XML. It assumes unit mode, because every child is cast to CameraUnitGroup.
        /// </summary>
        internal void Rebulid(int iCameraTreeType)
        {
            CameraUnitGroup lCUGruop = null;

            for (int i = 0; i < this.ItemList.Children.Count; i++)
            {
                if (((CameraUnitGroup)this.ItemList.Children[i]).UnitID == this.Now_Select_UnitID)
                {
                    lCUGruop
                        = this.ItemList.Children[i] as CameraUnitGroup;
                    break;
                }
            }
            if (lCUGruop != null)
            {
                // Empties the group before rebuilding, so items are not duplicated.
                lCUGruop.RemoveItem();
                Now_Sel_LogicID = -1;
                Now_Select_Type = -1;
                if (iCameraTreeType == 1)
                {
                    //データ並び替え
                    cameraDataTable.DefaultView.Sort = "LogicalID ASC";
                    // Type 1 gives a flat list by LogicalID; every other value takes the grouped
                    // path.
                    lCUGruop.addItem(this.cameraDataTable, this.XML_INFO.iPROSetup);
                }
                else
                {
                    //ユニークな値を配列に保存する
                    List<Int32> CamGroupIDList = new List<Int32>();
                    // Group IDs follow the Rows order and are capped as in the home load; -1 is
                    // then moved last.
                    foreach (DataRow _item in cameraDataTable.Rows)
                    {
                        if (CamGroupIDList.Count >= CameraPanel.MAX_CAM_GROUP_NUM) { break; }
                        if (!CamGroupIDList.Contains((Int32)_item["CamGroupID"]))
                        {
                            CamGroupIDList.Add((Int32)_item["CamGroupID"]);
                        }
                    }
                    // 並び替えに-1があると、並びが狂うので、必ず-1を最後尾に持ってくる。
                    if (CamGroupIDList.Contains(-1))
                    {
                        CamGroupIDList.Remove(-1);
                        CamGroupIDList.Add(-1);
                    }

                    DataView CamDV = cameraDataTable.DefaultView;

                    // Only types 0 and 2 set a sort; any other value that is not 1 keeps whatever
                    // sort the view already had.
                    if (iCameraTreeType == 0)
                    {
                        //データ並び替え
                        CamDV.Sort = "CamGroupID ASC,LogicalID ASC";
                    }
                    else if (iCameraTreeType == 2)
                    {
                        CamDV.Sort = "CamGroupID ASC,Title ASC";
                    }

                    lCUGruop.addGroup(CamGroupIDList, cameraDataTable, XML_INFO.iPROSetup);
                }
                // Recorders are added after the cameras in both layouts, and Resize then fits the
                // group to its new content.
                lCUGruop.addRecorder(RecorderDataTable, XML_INFO.iPROSetup);//20100813 ロード順変更
                lCUGruop.Resize();
            }

            // The new type is stored even if no unit group matched, so later unit switches use it.
            _iCameraTreeType = iCameraTreeType;
        }

        /// <summary>
        /// Builds the global view: the home unit's recorders first, then the cameras of every unit
        /// and the recorders of the other units, all merged into the shared tables and shown
        /// directly in ItemList.
        /// </summary>
        internal void setXMLGlobal(int iCameraTreeType)
        {
            //監視結果操作パネル パーツ
            _iCameraTreeType = iCameraTreeType;

            // Clears the old controls and the three tables before merging the units again.
            this.AllItemRemove();
            Now_Sel_LogicID = -1;
            Now_Select_Type = -1;

            //テーブルがすでに作られている場合は値をクリアする
            if (cameraDataTable.Rows.Count > 0) { cameraDataTable.Clear(); }
            //テーブルがすでに作られている場合は値をクリアする
            if (this.RecorderDataTable.Rows.Count > 0) { this.RecorderDataTable.Clear(); }
            if (this.BackupRecorderDataTable.Rows.Count > 0) { this.BackupRecorderDataTable.Clear(); }

            this.sHomeUnitID = XML_INFO.UnitID;


            // The same unit-list fetch as getUnitData; only -1 counts as failure, and on failure
            // the panel stays empty.
            ResultDat er = this.XML_INFO.getStructureList(0, 0, sHomeUnitID);
            if (er.ErrorCode != (-1))
            {
                Dictionary<short, string> _units = new Dictionary<short, string>();
                foreach (XElement item in XElement.Parse(er.XmlData).Descendants("Unit"))
                {
                    try
                    {
                        _units[(short)(int)item.Attribute("UnitID")] = (string)item.Attribute("UnitName");
                    }
                    catch
                    {
                        //Unit記録なし。     
                    }
                }
                SortedDictionary<short, string> _items = new SortedDictionary<short, string>(_units);
                // If the home unit is missing from the list, nothing is loaded.
                if (_items.Keys.Contains(this.sHomeUnitID))
                {
                    // Recorder order is home first, then the other units ascending. Example: units
                    // 1, 3, 5 with home 3 give recorders from 3, 1, 5, while cameras come from 1,
                    // 3, 5.
                    setRecorderGlobalTable(sHomeUnitID, _items[sHomeUnitID]);

                    foreach (short UnitID in _items.Keys)
                    {
                        // The return code is ignored; a unit whose fetch fails just adds no
                        // cameras.
                        setCameraDataTable(UnitID, _items[UnitID]);
                        if (UnitID != sHomeUnitID)//既に読み込んでいれば処理しない
                        {
                            setRecorderGlobalTable(UnitID, _items[UnitID]);
                        }
                    }

                    if (cameraDataTable.Rows.Count > 0)
                    {
                        //カメラパネル表示ツリー0:グループ 1:リスト
                        if ((iCameraTreeType == 0) || (iCameraTreeType == 2))
                        {
                            //データ並び替え
                            cameraDataTable.DefaultView.Sort = "CamGroupID ASC,LogicalID ASC";
                            if (iCameraTreeType == 2)
                            {
                                cameraDataTable.DefaultView.Sort = "CamGroupID ASC,Title ASC";
                            }

                            //ユニークな値を配列に保存する
                            List<Int32> CamGroupIDList = new List<Int32>();
                            // No MAX_CAM_GROUP_NUM cap is applied in global mode, so every
                            // distinct group ID is kept.
                            foreach (DataRow _item in cameraDataTable.Rows)
                            {
                                if (!CamGroupIDList.Contains((Int32)_item["CamGroupID"]))
                                {
                                    CamGroupIDList.Add((Int32)_item["CamGroupID"]);
                                }
                            }
                            // 並び替えに-1があると、並びが狂うので、必ず-1を最後尾に持ってくる。
                            if (CamGroupIDList.Contains(-1))
                            {
                                CamGroupIDList.Remove(-1);
                                CamGroupIDList.Add(-1);
                            }
                            // Each group's cameras are taken from the view with its current sort,
                            // filtered by group.
                            this.AddCameraGroup(CamGroupIDList, cameraDataTable);

                        }
                        else if (iCameraTreeType == 1)
                        {
                            //データ並び替え
                            cameraDataTable.DefaultView.Sort = "LogicalID ASC";
                            // Type 1 lists every unit's cameras in one flat run ordered by
                            // LogicalID.
                            AddCameraItem(cameraDataTable.DefaultView);
                        }
                    }
                    if (RecorderDataTable.Rows.Count > 0)
                    {
                        // Recorders are placed after all cameras and groups in ItemList.
                        AddRecorderItem(RecorderDataTable.DefaultView);
                    }
                }
            }
        }

        /// <summary>
        /// For each group ID, filters the shared DefaultView to that group and adds a CameraGroup
        /// with its CameraItems to ItemList. The caller's sort therefore decides the order of items
        /// within each group.
        /// </summary>
        private void AddCameraGroup(List<int> CamGroupIDList, DataTable CameraDataTable)
        {
            DataView CamDV = CameraDataTable.DefaultView;
            foreach (Int32 camgroupID in CamGroupIDList)
            {
                CameraGroup lCam = new CameraGroup();
                // Global-mode groups use their own toggle handler, which does not resize a parent
                // unit.
                lCam.onToggleClicked += new RoutedEventHandler(cam_grp_onToggleClicked);

                if (camgroupID == -1)   //グループIDが-1の場合は------
                {
                    // The -1 sentinel group gets the fixed dashed caption instead of a name taken
                    // from a row.
                    lCam.GroupName = STR_NO_GROUP_NAME;
                    this.ItemList.Children.Add(lCam);
                    // Every ID in the list came from the table, so the filter matches at least one
                    // row.
                    CamDV.RowFilter = "CamGroupID = " + camgroupID.ToString();
                    for (int i = 0; i < CamDV.Count; i++)
                    {
                        CameraItem lItem = new CameraItem();
                        lItem.SetupItem(CamDV[i].Row, 1, XML_INFO.iPROSetup);
                        lItem.Clicked += new RoutedEventHandler(lCam_Clicked);
                        lItem.RequireGetImage += new EventHandler(lCam_RequireGetImage);

                        lItem.MonitorControlCustomizeSetting
                            = this.MonitorControlCustomizeSetting;

                        lCam.stkPanel.Children.Add(lItem);
                        //開閉標識のボタンを表示
                        lCam.togBut.Visibility = System.Windows.Visibility.Visible;
                        lItem = null;
                    }
                    lCam = null;
                }
                else
                {
                    CamDV.RowFilter = "CamGroupID = " + camgroupID.ToString();

                    // The group name is taken from the first row in view order; a null or empty
                    // name leaves just the ID.
                    String group_name = CamDV[0]["CamGroupName"] as String;
                    if (!String.IsNullOrEmpty(group_name))
                    {
                        // Caption is "ID_Name" with surrounding spaces trimmed; for example, group
                        // 12 named " Gate " becomes "12_Gate".
                        lCam.GroupName = camgroupID.ToString() + "_" + (group_name).Trim();
                    }
                    else
                    {
                        lCam.GroupName = camgroupID.ToString();
                    }

                    this.ItemList.Children.Add(lCam);
                    for (int i = 0; i < CamDV.Count; i++)
                    {
                        CameraItem lItem = new CameraItem();
                        // Every global-mode item is set up with mode 1 and the iPROSetup flag, and
                        // passes clicks and image requests to the panel.
                        lItem.SetupItem(CamDV[i].Row, 1, XML_INFO.iPROSetup);
                        lItem.Clicked += new RoutedEventHandler(lCam_Clicked);
                        lItem.RequireGetImage += new EventHandler(lCam_RequireGetImage);

                        lItem.MonitorControlCustomizeSetting
                            = this.MonitorControlCustomizeSetting;

                        lCam.stkPanel.Children.Add(lItem);
                        //開閉標識のボタンを表示
                        lCam.togBut.Visibility = System.Windows.Visibility.Visible;
                        lItem = null;
                    }
                    lCam = null;
                }
            }
            // Clears the filter so that later users of the shared DefaultView, such as Rebulid or
            // a second global build, see every row.
            CamDV.RowFilter = null;
            CamDV = null;
        }

        /// <summary>
        /// Toggle for global-mode camera groups. Same height rule as in Unit_onToggleClicked,
        /// without a parent Resize, because these groups sit directly in ItemList.
        /// </summary>
        private void cam_grp_onToggleClicked(object sender, RoutedEventArgs e)
        {
            CameraGroup lGroup = sender as CameraGroup;
            if (lGroup != null)
            {
                //カレントのグループクリック判定
                if (lGroup.isOpened == true)
                {
                    lGroup.Height = 25;  //100%
                    lGroup.isOpened = false;
                }
                else
                {
                    lGroup.Height = lGroup.Height + lGroup.stkPanel.ActualHeight;
                    lGroup.isOpened = true;
                }
            }
        }

        /// <summary>
        /// Adds one CameraItem per view row, in the view's current order, directly to ItemList.
        /// </summary>
        private void AddCameraItem(DataView CamDV)
        {
            for (int i = 0; i < CamDV.Count; i++)
            {
                CameraItem lItem = new CameraItem();
                lItem.SetupItem(CamDV[i].Row, 1, XML_INFO.iPROSetup);
                lItem.Clicked += new RoutedEventHandler(lCam_Clicked);
                lItem.RequireGetImage += new EventHandler(lCam_RequireGetImage);

                lItem.MonitorControlCustomizeSetting
                    = this.MonitorControlCustomizeSetting;

                this.ItemList.Children.Add(lItem);
                lItem = null;
            }
        }

        /// <summary>
        /// Relays a global-mode camera click to onClickCameraButton with the item as sender.
        /// </summary>
        void lCam_Clicked(object sender, RoutedEventArgs e)
        {
            if (this.onClickCameraButton != null)
            {
                this.onClickCameraButton(sender, e);
            }
        }


        /// <summary>
        /// Adds one RecorderItem per row, in view order, giving each the image-path table and mode
        /// 0.
        /// </summary>
        private void AddRecorderItem(DataView RecDV)
        {
            for (int i = 0; i < RecDV.Count; i++)
            {
                RecorderItem lItem = new RecorderItem();
                lItem.onItemClicked += new RoutedEventHandler(rec_grp_onItemClicked);
                lItem.SetupItem(RecDV[i].Row, 0, XML_INFO.iPROSetup, this.hs_dvrImgPath);
                this.ItemList.Children.Add(lItem);
                lItem = null;
            }
        }

        /// <summary>
        /// Relays a global-mode recorder click to onClickRecTitleButton.
        /// </summary>
        private void rec_grp_onItemClicked(object sender, RoutedEventArgs e)
        {
            if (this.onClickRecTitleButton != null)
            {
                this.onClickRecTitleButton(sender, e);
            }
        }

        /// <summary>
        /// Redraws the global view from the tables already merged. Each layout sets its own sort
        /// on the camera DefaultView.
        /// </summary>
        internal void RebulidGlobal(int iCameraTreeType)
        {
            this.AllItemRemove();
            Now_Sel_LogicID = -1;
            Now_Select_Type = -1;

            if (iCameraTreeType == 1)
            {
                //データ並び替え
                cameraDataTable.DefaultView.Sort = "LogicalID ASC";
                AddCameraItem(cameraDataTable.DefaultView);
            }
            else
            {
                //ユニークな値を配列に保存する
                List<Int32> CamGroupIDList = new List<Int32>();
                // Collects every distinct group ID in Rows order, without a cap, then moves -1
                // last.
                foreach (DataRow _item in cameraDataTable.Rows)
                {
                    if (!CamGroupIDList.Contains((Int32)_item["CamGroupID"]))
                    {
                        CamGroupIDList.Add((Int32)_item["CamGroupID"]);
                    }
                }
                // 並び替えに-1があると、並びが狂うので、必ず-1を最後尾に持ってくる。
                if (CamGroupIDList.Contains(-1))
                {
                    CamGroupIDList.Remove(-1);
                    CamGroupIDList.Add(-1);
                }

                if (iCameraTreeType == 0)
                {
                    cameraDataTable.DefaultView.Sort = "CamGroupID ASC,LogicalID ASC";
                }
                else if (iCameraTreeType == 2)
                {
                    cameraDataTable.DefaultView.Sort = "CamGroupID ASC,Title ASC";
                }

                AddCameraGroup(CamGroupIDList, cameraDataTable);
            }
            // Recorders are always re-added after the cameras; an empty view adds nothing.
            AddRecorderItem(RecorderDataTable.DefaultView);

            this._iCameraTreeType = iCameraTreeType;

        }

        /// <summary>
        /// 表示中の項目をすべて削除する
        /// </summary>
        private void AllItemRemove()
        {
            // Always removes index 0 until ItemList is empty, detaching the panel's handlers from
            // global-mode controls first.
            while (this.ItemList.Children.Count > 0)
            {
                //設定タブの場合
                if (this.ItemList.Children[0] is CameraUnitGroup)
                {
                    CameraUnitGroup _unit = this.ItemList.Children[0] as CameraUnitGroup;
                    // Unit groups are emptied through RemoveItem before they are removed.
                    _unit.RemoveItem();
                    _unit = null;
                }
                //監視結果の場合
                else if (this.ItemList.Children[0] is CameraGroup)
                {
                    CameraGroup _group = this.ItemList.Children[0] as CameraGroup;
                    _group.onToggleClicked -= new RoutedEventHandler(cam_grp_onToggleClicked);
                    // Casts every child of a global-mode group to CameraItem, which holds because
                    // AddCameraGroup adds nothing else.
                    foreach (CameraItem _item in _group.stkPanel.Children)
                    {
                        _item.Clicked -= new RoutedEventHandler(lCam_Clicked);
                        _item.RequireGetImage -= new EventHandler(lCam_RequireGetImage);
                    }
                }

                else if (this.ItemList.Children[0] is CameraItem)
                {
                    (this.ItemList.Children[0] as CameraItem).Clicked -= new RoutedEventHandler(lCam_Clicked);
                    (this.ItemList.Children[0] as CameraItem).RequireGetImage -= new EventHandler(lCam_RequireGetImage);
                }

                else if (this.ItemList.Children[0] is RecorderItem)
                {
                    (this.ItemList.Children[0] as RecorderItem).onItemClicked -= new RoutedEventHandler(rec_grp_onItemClicked);
                }
                // Removal comes after the handlers are detached, so a removed control no longer
                // calls into the panel.
                this.ItemList.Children.RemoveAt(0);
            }
        }


        #endregion

        #region IDisposable メンバ
        protected virtual void Dispose(bool disposing)
        {
            // マネージ コードとアンマネージ コードの両方を解放する場合は
            // true になる
            if (disposing)
            {
                // After disposal the lookup table and the camera and recorder tables are null, so
                // any later load, rebuild or HLS refresh will throw NullReferenceException.
                this.hs_dvrImgPath.Clear();
                this.hs_dvrImgPath = null;
                this.cameraDataTable.Dispose();
                this.cameraDataTable = null;
                this.RecorderDataTable.Dispose();
                this.RecorderDataTable = null;
            }
        }
        /// <summary>
        /// Standard dispose pattern: releases the tables and skips finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Relays image requests from global-mode CameraItems.
        /// </summary>
        void lCam_RequireGetImage(object sender, EventArgs e)
        {
            if (this.requireGetImage != null)
            {
                this.requireGetImage(sender, e);
            }
        }

        /// <summary>
        /// Relays image requests from unit groups in unit mode to the same public event.
        /// </summary>
        void CameraPanel_RequireGetImaged(object sender, EventArgs e)
        {
            if (this.requireGetImage != null)
            {
                this.requireGetImage(sender, e);
            }
        }
    }
#pragma warning restore 1591
}
