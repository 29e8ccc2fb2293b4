/*
 * A WPF control that lists general event-log entries parsed from XML in a grid, shows the cameras
 * tied to each entry, and lets the user start live or recorded playback or queue camera footage
 * for download. SetupDataFromXML fills a camera master table keyed by "unit-zone-address".
 * UpdateLog then parses the log XML into the main table and copies each entry's matching cameras
 * into a child download table, linked by the entry's AutoIncID. Because cameras are copied into
 * that child table only at log update, SetupDataFromXML must run before UpdateLog for the lists to
 * match. Header clicks rebuild a multi-column sort string, and public methods move work onto the
 * UI thread before touching tables or controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data;
using System.Windows.Media.Animation;
using CALRIVEX.Lib.XML;
using System.Xml.Linq;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Globalization;

namespace CALRIVEX.control.GUI.FRPanel
{
    public partial class EVLogGeneralCtrl : UserControl
    {
        #region 定数/変数

        const string imgFire = @"..\Images\asm970_firecount.png";
        const string imgPreWarn = @"..\Images\asm970_prewarncount.png";
        const string imgInter = @"..\Images\asm970_interlockingcount.png";
        const string imgNoState = @"..\Images\asm970_nostate.png";

        /// <summary>
        /// Names used to look tables up in dsEvLogGeneral; they must equal the names given to the
        /// DataTable constructors below, or the Tables[...] lookups in InitTable return null.
        /// </summary>
        const string tableName_Main = "EvLogGeneral";
        const string tableName_CamM = "EvLogCamerasM";
        const string tableName_CamDL = "EvLogCamerasDL";

        /// <summary>
        /// Holds the log table, the camera master table and the per-entry camera table, plus the
        /// LogToCamDL relation that ties each child row back to its log entry.
        /// </summary>
        DataSet dsEvLogGeneral = new DataSet(); //DataGrid用DataSetを定義
        DataTable dtEvLogGeneral = new DataTable("EvLogGeneral"); //dataGrid1の行を管理するテーブルを初期化
        /// <summary>
        /// One row per camera per zone/address key, filled from XML_INFO; it is the source that
        /// MakeTableCamDLSub copies from.
        /// </summary>
        DataTable dtEvLogCamerasM = new DataTable("EvLogCamerasM");
        /// <summary>
        /// Per-log-entry copies of the master camera rows, each carrying its own DownChecked box
        /// for the download selection.
        /// </summary>
        DataTable dtEvLogCamerasDL = new DataTable("EvLogCamerasDL");

        #region Sort
        /// <summary>
        /// Sort direction per column, indexed by SortFlags value, true meaning ascending;
        /// SetSortFlag leaves at most one entry true and resets the rest to descending.
        /// </summary>
        bool[] _isSortAsc;
        /// <summary>
        /// Primary sort column as a SortFlags value; it starts at 0, so time is the first key until
        /// a header is clicked.
        /// </summary>
        int _selectedSortFlag;

        /// <summary>
        /// ソート用フラグ。
        /// </summary>
        private enum SortFlags
        {
            /// <summary>
            /// 時刻のソート
            /// </summary>
            SORTTIME = 0,
            /// <summary>
            /// WebサーバーIDのソート
            /// </summary>
            SORTWEBSVR = 1,
            /// <summary>
            /// Zone/Addressのソート
            /// </summary>
            SORTZONE = 2,
            /// <summary>
            /// テキストのソート
            /// </summary>
            SORTTEXT = 3,
            /// <summary>
            /// ソースのソート
            /// </summary>
            SORTSOURCE = 4,
            /// <summary>
            /// 最後
            /// </summary>
            SORTLAST = 5
        }

        #endregion

        #endregion

        #region プロパティ

        public XMLServerInfo XML_INFO { get; set; }

        public int LangType { get; set; }

        #endregion

        public EVLogGeneralCtrl()
        {
            InitializeComponent();
            
            // Allocated before InitTable because InitTable calls GetSortString, which indexes this
            // array; all five entries start false, so the first sort is every column descending
            // with time first.
            _isSortAsc = new bool[(int)SortFlags.SORTLAST];

            // 0 selects the en-US culture in GetFormatedDate.
            LangType = 0;
            InitTable();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        #region カメラ情報

        /// <summary>
        /// Rebuilds the camera master table from XML_INFO and then sets each camera's playback
        /// flags through UpdateCamToRec; log entries added later pick up these cameras by
        /// RelationKey.
        /// </summary>
        public void SetupDataFromXML()
        {
            LogOutPut("[FIRE:CALL]SetupDataFromXML in EVLogGeneralCtrl");

            // The table is cleared before the null check, so a null XML_INFO leaves no cameras at
            // all.
            DeleteAllCameras();
            if (XML_INFO == null)
                return;

            // Any exception ends the fill quietly, keeping the rows already added.
            try
            {
                foreach (ZoneAddressInfo zoneInfo in XML_INFO.zoneAddrInfoList)
                {
                    string strZoneAddr = GetZoneAddr(zoneInfo.zone, zoneInfo.addr);
                    // Example: unit 2, zone 5, address 12 gives "2-005-012", the same form
                    // UpdateLogData builds from FireUnit, ZoneArea and AddrPoint, which is how log
                    // entries find their cameras.
                    string strRelationKey = zoneInfo.fireAlarmUnitID.ToString() + "-" + strZoneAddr;
                    foreach (string camLID in zoneInfo.camLIDList)
                    {
                        DataRow row = dtEvLogCamerasM.NewRow();
                        row["RelationKey"] = strRelationKey;
                        row["Camera"] = camLID;
                        row["CameraName"] = camLID;
                        // The play and download flags set here are provisional; UpdateCamToRec
                        // overwrites them from the recorder lookup.
                        row["HasCameraIcon"] = 1;
                        row["HasPlayIcon"] = 1;
                        row["DownCheckVisible"] = 0;
                        dtEvLogCamerasM.Rows.Add(row);
                    }
                }
            }
            catch (Exception )
            {
            }

            // Runs even when the fill above failed part way, so whatever rows were added still get
            // their flags.
            UpdateCamToRec();

            LogOutPut("[FIRE:CALL]SetupDataFromXML in EVLogGeneralCtrl Finished");
        }

        /// <summary>
        /// Clears the camera master table on the UI thread; Dispatcher.Invoke blocks the calling
        /// thread until the removal has finished.
        /// </summary>
        void DeleteAllCameras()
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action caller = delegate
                {
                    DeleteAllCamerasSub();
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, caller);
            }
            else
            {
                DeleteAllCamerasSub();
            }
        }

        void DeleteAllCamerasSub()
        {
            try
            {
                if (dtEvLogCamerasM.Rows.Count > 0)
                {
                    // Select() returns a snapshot array, so rows can be removed from the table
                    // without changing the collection being walked.
                    Array.ForEach(dtEvLogCamerasM.Select(),
                        row => dtEvLogCamerasM.Rows.Remove(row));
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// For each camera, decides whether a recording source exists and sets HasPlayIcon and
        /// DownCheckVisible on all master rows for that camera to 1 when it does and 0 when it does
        /// not.
        /// </summary>
        public void UpdateCamToRec()
        {
            if (XML_INFO == null)
                return;

            try
            {
                // Walks a copy of every master row, so the flag updates below change
                // dtEvLogCamerasM and not the collection being enumerated.
                foreach (DataRow rowCam in dtEvLogCamerasM.DefaultView.ToTable("Camera").Select())
                {
                    // The column is typed uint, so the unboxing cast matches the stored value.
                    uint camera = (uint)rowCam["Camera"];
                    uint recorderID;
                    uint camNo;
                    bool hasRec = false;

                    if (XML_INFO.isGlobal)
                    {
                        recorderID = 0;
                        camNo = (uint)rowCam["Camera"];
                    }
                    else
                    {
                        // Non-global IDs pack the recorder into the upper digits: camera 300012
                        // gives recorder 3 and camera number 12.
                        recorderID = camera / 100000;
                        camNo = camera % 100000;
                    }

                    // Recorder 0 (always the case in global mode) means no recorder is encoded, so
                    // IsCameraHasRec searches the units instead; otherwise a single lookup
                    // decides.
                    if (recorderID == 0)
                        hasRec = IsCameraHasRec(camNo);
                    else if (XML_INFO.getRecorderInfo((int)recorderID, (int)camNo) != null)
                        hasRec = true;
                    else
                        hasRec = false;

                    // The same camera number can sit under several relation keys, so every
                    // matching master row gets the same flags.
                    foreach (DataRow row in dtEvLogCamerasM.Select("Camera = " + camera.ToString()))
                    {
                        if (hasRec)
                        {
                            row["HasPlayIcon"] = 1;
                            row["DownCheckVisible"] = 1;
                        }
                        else
                        {
                            row["HasPlayIcon"] = 0;
                            row["DownCheckVisible"] = 0;
                        }
                    }
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Returns true when a recorder entry exists for the camera, first under this unit and then
        /// under any other unit listed in the structure XML.
        /// </summary>
        private bool IsCameraHasRec(uint lcam)
        {
            bool hasRec = false;
            int unitID = XML_INFO.UnitID;

            if (XML_INFO.getRecorderInfo(unitID, (int)lcam) != null)
                hasRec = true;
            if (hasRec)
                return hasRec;

            // An ErrorCode of -1 is treated as failure, and the camera then counts as having no
            // recording unless the first lookup already found one.
            ResultDat result = XML_INFO.getStructureList(0, 0, unitID);
            if (result.ErrorCode != -1)
            {
                foreach (var unitItem in
                    from tmpUnit in XElement.Parse(result.XmlData).Descendants("Unit")
                    select tmpUnit)
                {
                    try
                    {
                        // A Unit element without a readable UnitID throws into the empty catch, so
                        // only that unit is skipped.
                        int otherUnitID = (int)unitItem.Attribute("UnitID");
                        if (otherUnitID != unitID && XML_INFO.getRecorderInfo(otherUnitID, (int)lcam) != null)
                            hasRec = true;
                        if (hasRec)
                            break;
                    }
                    catch
                    {
                    }
                }
            }
            return hasRec;
        }

        /// <summary>
        /// Pads both parts to three digits: zone 5, address 12 gives "005-012".
        /// </summary>
        private string GetZoneAddr(int zone, int address)
        {
            return zone.ToString("D3") + "-" + address.ToString("D3");
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Builds the columns, relation, initial sort and grid binding for all three tables; it
        /// runs once from the constructor.
        /// </summary>
        private void InitTable()
        {
            dsEvLogGeneral.Locale = CultureInfo.InvariantCulture;
            dtEvLogGeneral.Locale = CultureInfo.InvariantCulture;
            dtEvLogGeneral.Columns.Add("LogImg", typeof(string));
            dtEvLogGeneral.Columns.Add("Dttm", typeof(string));
            dtEvLogGeneral.Columns.Add("DttmDT", typeof(DateTime));
            dtEvLogGeneral.Columns.Add("SummerTime", typeof(int));
            dtEvLogGeneral.Columns.Add("WebServerID", typeof(string));
            dtEvLogGeneral.Columns.Add("ZoneAddr", typeof(string));
            dtEvLogGeneral.Columns.Add("RelationKey", typeof(string));
            dtEvLogGeneral.Columns.Add("TextMes", typeof(string));
            dtEvLogGeneral.Columns.Add("Source", typeof(string));
            
            // Unique, non-null, auto-numbered key starting at 1 for each log row; child rows store
            // it in RelationKey2nd. Removing rows does not reset the counter, so a reload gets
            // fresh numbers.
            DataColumn aICol = new DataColumn();
            aICol.AllowDBNull = false;
            aICol.AutoIncrement = true;
            aICol.AutoIncrementSeed = 1;
            aICol.AutoIncrementStep = 1;
            aICol.ColumnName = "AutoIncID";
            aICol.DataType = typeof(Int64);
            aICol.Unique = true;
            dtEvLogGeneral.Columns.Add(aICol);

            dtEvLogCamerasM.Locale = CultureInfo.InvariantCulture;
            dtEvLogCamerasM.Columns.Add("RelationKey", typeof(string));
            dtEvLogCamerasM.Columns.Add("Camera", typeof(uint));
            dtEvLogCamerasM.Columns.Add("CameraName", typeof(string));
            dtEvLogCamerasM.Columns.Add("HasCameraIcon", typeof(int));
            dtEvLogCamerasM.Columns.Add("HasPlayIcon", typeof(int));
            dtEvLogCamerasM.Columns.Add("DownCheckVisible", typeof(int));

            dtEvLogCamerasDL.Locale = CultureInfo.InvariantCulture;
            dtEvLogCamerasDL.Columns.Add("RelationKey2nd", typeof(long));
            dtEvLogCamerasDL.Columns.Add("RelationKey", typeof(string));
            dtEvLogCamerasDL.Columns.Add("Camera", typeof(uint));
            dtEvLogCamerasDL.Columns.Add("CameraName", typeof(string));
            dtEvLogCamerasDL.Columns.Add("HasCameraIcon", typeof(int));
            dtEvLogCamerasDL.Columns.Add("HasPlayIcon", typeof(int));
            dtEvLogCamerasDL.Columns.Add("DownCheckVisible", typeof(int));
            dtEvLogCamerasDL.Columns.Add("DownChecked", typeof(bool));

            dsEvLogGeneral.Tables.Add(dtEvLogGeneral);
            dsEvLogGeneral.Tables.Add(dtEvLogCamerasM);
            dsEvLogGeneral.Tables.Add(dtEvLogCamerasDL);

            // Created with createConstraints false, so no foreign-key constraint is added:
            // deleting log rows does not cascade, and child rows have to be cleared separately.
            dsEvLogGeneral.Relations.Add("LogToCamDL", dsEvLogGeneral.Tables[tableName_Main].Columns["AutoIncID"],
                dsEvLogGeneral.Tables[tableName_CamDL].Columns["RelationKey2nd"], 
                false);

            // Uses the sort state set in the constructor: time descending, then the other columns
            // descending.
            dsEvLogGeneral.Tables[tableName_Main].DefaultView.Sort = GetSortString();


            // アイテム ソース取得
            dataGrid1.DataContext = dsEvLogGeneral.Tables[tableName_Main];
        }

        /// <summary>
        /// Rebuilds the per-entry camera table from the current log and master tables on the UI
        /// thread, clearing it first.
        /// </summary>
        void MakeTableCamDL()
        {
            DeleteTableCamDL();
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action caller = delegate
                {
                    MakeTableCamDLSub();
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, caller);
            }
            else
            {
                MakeTableCamDLSub();
            }
        }

        void DeleteTableCamDL()
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action caller = delegate
                {
                    DeleteTableCamDLSub();
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, caller);
            }
            else
            {
                DeleteTableCamDLSub();
            }
        }
        void DeleteTableCamDLSub()
        {
            try
            {
                if (dtEvLogCamerasDL.Rows.Count > 0)
                {
                    Array.ForEach(dtEvLogCamerasDL.Select(),
                        row => dtEvLogCamerasDL.Rows.Remove(row));
                    // Resets the select-all box only when rows were actually removed.
                    chkAllSelect.IsChecked = false;
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// For each log row, copies every master camera row with the same RelationKey into the
        /// child table; log rows with no matching key get no children.
        /// </summary>
        void MakeTableCamDLSub()
        {
            foreach (DataRow rowLog in dtEvLogGeneral.Rows)
            {
                try
                {
                    // The key is quoted into the filter expression, so it is compared as a string.
                    foreach (DataRow rowCam in dtEvLogCamerasM.Select("RelationKey = '" + rowLog["RelationKey"].ToString() + "'"))
                    {
                        DataRow newRow = dtEvLogCamerasDL.NewRow();

                        // Stores the log row's AutoIncID so GetParentRow("LogToCamDL") in
                        // btn_Download_Click can recover the entry's start time.
                        newRow["RelationKey2nd"] = rowLog["AutoIncID"];
                        newRow["RelationKey"] = rowLog["RelationKey"];
                        newRow["Camera"] = rowCam["Camera"];
                        newRow["CameraName"] = rowCam["CameraName"];
                        newRow["HasCameraIcon"] = rowCam["HasCameraIcon"];
                        newRow["HasPlayIcon"] = rowCam["HasPlayIcon"];
                        newRow["DownCheckVisible"] = rowCam["DownCheckVisible"];
                        // Every child row starts unchecked for download.
                        newRow["DownChecked"] = false;
                        dtEvLogCamerasDL.Rows.Add(newRow);
                    }
                }
                catch (Exception )
                {
                }
            }

        }


        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void dataGrid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        #region Button Event

        /// <summary>
        /// Raises VideoControl with SelLive for the camera in the button's CommandParameter.
        /// </summary>
        private void btnLive_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]Live Button click in EVLogGeneralCtrl");

            Button btn = sender as Button;
            if (btn == null) return;
            object parameter = btn.CommandParameter;
            if (parameter == null) return;

            // The start time comes from the grid's selected row, not from the row that holds the
            // button; no selection means no event.
            DataRowView row = dataGrid1.SelectedItem as DataRowView;
            if (row == null) return;

            VideoControlEventArgs args = new VideoControlEventArgs();
            args.control = eVideoControls.SelLive;
            args.cameraId = parameter.ToString();
            args.startDate = (DateTime)row.Row["DttmDT"];

            OnVideoControl(args);
        }

        /// <summary>
        /// Same as btnLive_Click, but requests recorded playback with PlayRec from the selected
        /// entry's time.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]Play Button click in EVLogGeneralCtrl");

            Button btn = sender as Button;
            if (btn == null) return;
            object parameter = btn.CommandParameter;
            if (parameter == null) return;

            DataRowView row = dataGrid1.SelectedItem as DataRowView;
            if (row == null) return;

            VideoControlEventArgs args = new VideoControlEventArgs();
            args.control = eVideoControls.PlayRec;
            args.cameraId = parameter.ToString();
            args.startDate = (DateTime)row.Row["DttmDT"];

            OnVideoControl(args);
        }
        #endregion
        #region Download Event
        /// <summary>
        /// Only forwards the cancel to FRDownloadCancel subscribers; nothing in the tables changes.
        /// </summary>
        private void btn_Download_Cancel_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]Download Cancel Button click in EVLogFireAlarmCtl");

            OnFRDownloadCancel(EventArgs.Empty);
        }
        /// <summary>
        /// Collects every checked camera row into a download request, taking each camera's start
        /// time from its parent log entry, and raises FRDownloadControl.
        /// </summary>
        private void btn_Download_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]Download Button click in EVLogGeneralCtrl");

            string filter = "DownChecked = true";
            DataRow[] rowDL = dtEvLogCamerasDL.Select(filter);

            FRDownloadParamEventArgs args = new FRDownloadParamEventArgs();
            args.logkind = 0;
            // The duration in minutes is read from the combo box text.
            string strDuration = cmbDownloadDuration.Text;
            int iMin = 10;
            int.TryParse(strDuration, out iMin);
            args.downloadDurationMin = iMin;

            if (chkViewer.IsChecked.Value)
                args.viewerDownload = true;
            else
                args.viewerDownload = false;

            if (chkBurnToCD.IsChecked.Value)
                args.burnToCDDVD = true;
            else
                args.burnToCDDVD = false;

            // Audio is always requested, whatever the UI shows.
            args.audioDownload = true;
            args.downloadList = new List<FRDownLoadListItem>();

            foreach (DataRow rowolchild in rowDL)
            {
                // Child rows whose AutoIncID no longer matches a log row return no parent and are
                // left out of the list.
                DataRow rowolparent = rowolchild.GetParentRow("LogToCamDL");
                if (rowolparent != null)
                {
                    FRDownLoadListItem item = new FRDownLoadListItem();
                    item.camId = (uint)rowolchild["Camera"];
                    item.startTime = (DateTime)rowolparent["DttmDT"];
                    args.downloadList.Add(item);
                }
            }
            OnFRDownloadControl(args);
        }
        #endregion
        #region Check Event

        /// <summary>
        /// Applies the select-all state to the child rows, marshalling to the UI thread if needed.
        /// </summary>
        private void chkAllSelect_Click(object sender, RoutedEventArgs e)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action caller = delegate
                {
                    UpdateAllDownloadCheck();
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, caller);
            }
            else
            {
                UpdateAllDownloadCheck();
            }
        }
        void UpdateAllDownloadCheck()
        {
            // An indeterminate box is turned into false, so clicking the box from the mixed state
            // unchecks everything.
            if (chkAllSelect.IsChecked.HasValue == false)
                chkAllSelect.IsChecked = false;

            foreach (DataRow rowolchild in dtEvLogCamerasDL.Rows)
            {
                // Only rows whose checkbox is shown (a recording exists) take the new state;
                // hidden ones stay as they are.
                if ((int)rowolchild["DownCheckVisible"] == 1)
                {
                    rowolchild["DownChecked"] = chkAllSelect.IsChecked;
                }
            }
        }

        /// <summary>
        /// Sets the select-all box to match the child rows: false when none are checked, true when
        /// the checked count equals the table's total row count, null (mixed) otherwise.
        /// </summary>
        private void DownloadCheck_Click(object sender, RoutedEventArgs e)
        {
            string filter = "DownChecked = true";
            DataRow[] rowDL = dtEvLogCamerasDL.Select(filter);
            if (rowDL.Length == 0)
            {
                //none
                chkAllSelect.IsChecked = false;
            }
            else if (rowDL.Length == dtEvLogCamerasDL.Rows.Count)
            {
                //all
                chkAllSelect.IsChecked = true;
            }
            else
            {
                //middle
                chkAllSelect.IsChecked = null;
            }
        }

        private void dataGridChild_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion
        #region Sort Event

        /// <summary>
        /// Each header handler passes its SortFlags value to SortClickCommon.
        /// </summary>
        private void TimeSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTTIME);
        }

        private void ZoneSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTZONE);
        }

        private void TextSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTTEXT);
        }

        private void SourceSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTSOURCE);
        }

        private void SvrSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTWEBSVR);
        }

        /// <summary>
        /// Makes the clicked column the primary key and flips its direction: a column that was
        /// ascending goes descending, and any other goes ascending. It then re-sorts the view and
        /// highlights the header.
        /// </summary>
        private void SortClickCommon(int SortFlagType)
        {
            DataView dv = dsEvLogGeneral.Tables[tableName_Main].DefaultView;

            // Set before GetSortString runs, because that method builds the string from this
            // field.
            _selectedSortFlag = SortFlagType;

            //and swtich

            if(_isSortAsc[SortFlagType])
            {
                SetSortFlag(SortFlagType ,false);
            }
            else
            {
                SetSortFlag(SortFlagType ,true);
            }

            dv.Sort = GetSortString();
            // Re-assigning the DataContext makes the grid pick up the changed view.
            dataGrid1.DataContext = dsEvLogGeneral.Tables[tableName_Main];
            //display
            DisplayBorderLine(SortFlagType);
        }

        /// <summary>
        /// Type 0 shows the down arrow and any other value shows the up arrow.
        /// </summary>
        private void ChangeSortImage(Image control, int type)
        {
            BitmapImage bitmap = new BitmapImage();
            if (type == 0)
            {
                bitmap.BeginInit();
                bitmap.UriSource = new Uri("../Images/sort_down.PNG", UriKind.Relative);
                bitmap.EndInit();
            }
            else
            {
                bitmap.BeginInit();
                bitmap.UriSource = new Uri("../Images/sort_up.PNG", UriKind.Relative);
                bitmap.EndInit();
            }
            control.Source = bitmap;
        }

        /// <summary>
        /// Sets the clicked column's direction and arrow, and resets every other column to
        /// descending with a down arrow.
        /// </summary>
        private void SetSortFlag(int SortFlagType, bool flagVal)
        {
            // The array order matches the SortFlags values, so index i pairs with _isSortAsc[i].
            Image[] ctrls = new Image[(int)SortFlags.SORTLAST];
            int Type = 0;

            // Values at or beyond SORTLAST would index past both arrays, so they change nothing.
            if (SortFlagType >= (int)SortFlags.SORTLAST)
                return;

            ctrls[0] = m_dateImage;
            ctrls[1] = m_svrImage;
            ctrls[2] = m_zoneImage;
            ctrls[3] = m_textImage;
            ctrls[4] = m_sourceImage;

            for (int i = 0; i < ctrls.Length; i++)
            {
                if (i == SortFlagType)
                {
                    if (flagVal == true)
                    {
                        Type = 1;
                    }
                    else
                    {
                        Type = 0;
                    }
                    _isSortAsc[i] = flagVal;
                    ChangeSortImage(ctrls[i], Type);
                }
                else
                {
                    _isSortAsc[i] = false;
                    ChangeSortImage(ctrls[i], 0);
                }
            }
        }

        /// <summary>
        /// Builds a DataView sort of the primary column followed by the other four in enum order.
        /// Example after the first Zone click: "ZoneAddr  ASC , DttmDT  DESC , WebServerID  DESC ,
        /// TextMes  DESC , Source  DESC". The doubled spaces come from the key names.
        /// </summary>
        private string GetSortString()
        {
            string sortString = "";
            string sortType = "ASC";

            sortString = GetSortKeyName(_selectedSortFlag);

            sortString += " ";

            if (_isSortAsc[_selectedSortFlag] == true)
            {
                sortType = "ASC";
            }
            else
            {
                sortType = "DESC";
            }

            sortString += sortType;

            for (int i = 0; i < (int)SortFlags.SORTLAST; i++)
            {
                if (i != _selectedSortFlag)
                {
                    sortString += " , ";
                    sortString += GetSortKeyName(i);
                    sortString += " ";
                    if (_isSortAsc[i] == true)
                    {
                        sortType = "ASC";
                    }
                    else
                    {
                        sortType = "DESC";
                    }
                    sortString += sortType;
                }
            }
            return sortString;
        }

        /// <summary>
        /// Each name carries a trailing space, and GetSortString adds another before ASC/DESC; an
        /// unknown value yields an empty string.
        /// </summary>
        private string GetSortKeyName(int SortFlagType)
        {
            string key = "";
            switch (SortFlagType)
            {
                case ((int)SortFlags.SORTTIME):
                    key = "DttmDT ";
                    break;
                case ((int)SortFlags.SORTWEBSVR):
                    key = "WebServerID ";
                    break;
                case ((int)SortFlags.SORTZONE):
                    key = "ZoneAddr ";
                    break;
                case ((int)SortFlags.SORTTEXT):
                    key = "TextMes ";
                    break;
                case ((int)SortFlags.SORTSOURCE):
                    key = "Source ";
                    break;
            }

            return key;
        }

        /// <summary>
        /// Paints the selected column's header border light cyan and every other Border directly
        /// inside baseGrid black; unknown values change nothing.
        /// </summary>
        private void DisplayBorderLine(int SortFlagType)
        {
            Border sortControl = null;
            try
            {
                switch (SortFlagType)
                {
                    case ((int)SortFlags.SORTTIME):
                        sortControl = border1;
                        break;
                    case ((int)SortFlags.SORTWEBSVR):
                        sortControl = border6;
                        break;
                    case ((int)SortFlags.SORTZONE):
                        sortControl = border2;
                        break;
                    case ((int)SortFlags.SORTTEXT):
                        sortControl = border3;
                        break;
                    case ((int)SortFlags.SORTSOURCE):
                        sortControl = border4;
                        break;
                    default:
                        return;
                }

                foreach (var myControl in baseGrid.Children)
                {
                    if (myControl is Border)
                    {
                        if (myControl == sortControl)
                        {
                            ((Border)myControl).BorderBrush = Brushes.LightCyan;
                        }
                        else
                        {
                            ((Border)myControl).BorderBrush = Brushes.Black;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #endregion
        #endregion

        #region DayFormat

        /// <summary>
        /// Default display pattern; "MMM" gives abbreviated month names in the culture chosen by
        /// LangType.
        /// </summary>
        string _dayFormat = "dd/MMM/yyyy    HH:mm:ss";
        /// <summary>
        /// Setting a new pattern immediately rewrites the Dttm text of rows already loaded from
        /// their stored DttmDT and SummerTime.
        /// </summary>
        public string DayFormat
        {
            get
            {
                return _dayFormat;
            }
            set
            {
                _dayFormat = value;

                // 既に表示がされている場合、変更した書式に再起築
                if (dtEvLogGeneral.Rows.Count != 0)
                {
                    foreach (DataRow row in dtEvLogGeneral.Rows)
                    {
                        row["Dttm"] = GetFormatedDate((DateTime)row["DttmDT"], (int)row["SummerTime"]);
                    }
                }
            }
        }

        /// <summary>
        /// Formats a time with _dayFormat in the culture picked by LangType, marking summer time by
        /// putting an asterisk before the hour field.
        /// </summary>
        private string GetFormatedDate(DateTime dttm, int summertime)
        {
            string _dformat = _dayFormat;
            string langCode = null;
            string converted = "";

            // Maps 0 to en-US, 1 to zh-cn, 2 to ja-JP and 3 to en-GB; any other value returns an
            // empty string.
            switch (LangType)
            {
                case 0:
                    langCode = "en-US";
                    break;
                case 1:
                    langCode = "zh-cn";
                    break;
                case 2:
                    langCode = "ja-JP";
                    break;
                case 3:
                    langCode = "en-GB";
                    break;
                default:
                    return converted;
            }
            //转换夏令时格式
            if (summertime == 1)
            {
                // Example with summer time 1: "dd/MMM/yyyy    HH:mm:ss" becomes "dd/MMM/yyyy
                // *HH:mm:ss". The asterisk has no format meaning, so it prints as-is, and patterns
                // ending in "tt" mark the 12-hour " hh" instead.
                if (!_dformat.Contains("*"))
                {
                    if (_dformat.EndsWith("tt"))
                    {
                        _dformat = _dformat.Replace(" hh", "*hh");
                    }
                    else
                    {
                        _dformat = _dformat.Replace(" HH", "*HH");
                    }
                }
            }
            else
            {
                // Without summer time, any asterisk in the pattern is turned back into a space, so
                // the column width stays the same.
                if (_dformat.Contains("*"))
                {
                    _dformat = _dformat.Replace("*", " ");
                }
            }

            converted = dttm.ToString(_dformat, new CultureInfo(langCode));

            return converted;
        }
        #endregion

        #region Panel animation
        #region Const & Variable
        /// <summary>
        /// The animation length is in milliseconds; 0 is the collapsed width, and 1270 and 880 are
        /// the full-size values.
        /// </summary>
        const double ani_time = 100;
        const double val_base = 0;
        const double val_width = 1270;
        const double val_height = 880;
        /// <summary>
        /// Target width for open and close; SetWidth replaces it.
        /// </summary>
        private double m_dblSelectedWidth = val_width;
        #endregion


        /// <summary>
        /// Grows the fr_evgeneralctl element's Width from 0 to the selected width over 100 ms.
        /// </summary>
        public void PanelOpenAnimation()
        {
            //Open Animation
            Storyboard sbBase = new Storyboard();
            DoubleAnimation daWidth = new DoubleAnimation
            {
                From = val_base,
                To = m_dblSelectedWidth,
                Duration = TimeSpan.FromMilliseconds(ani_time),
            };
            Storyboard.SetTargetProperty(daWidth, new PropertyPath("Width"));
            sbBase.Children.Add(daWidth);
            daWidth = null;

            fr_evgeneralctl.BeginStoryboard(sbBase);
            sbBase.Children.Clear();
            sbBase = null;

        }

        /// <summary>
        /// Shrinks the width back to 0, then hides the whole control when the storyboard completes.
        /// </summary>
        public void PanelCloseAnimation()
        {
            //Close Animation
            Storyboard sbBase = new Storyboard();
            sbBase.Completed += new EventHandler(close_story_Completed);
            DoubleAnimation daWidth = new DoubleAnimation
            {
                From = m_dblSelectedWidth,
                To = val_base,
                Duration = TimeSpan.FromMilliseconds(ani_time),
            };
            Storyboard.SetTargetProperty(daWidth, new PropertyPath("Width"));
            sbBase.Children.Add(daWidth);

            fr_evgeneralctl.BeginStoryboard(sbBase);
        }

        /// <summary>
        /// Hides the control once the close animation ends, then detaches this handler and empties
        /// the storyboard.
        /// </summary>
        private void close_story_Completed(object sender, EventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
            Storyboard sb = sender as Storyboard;
            if (sb != null)
            {
                // A new delegate for the same method on the same instance compares equal, so this
                // removes the handler added in PanelCloseAnimation.
                sb.Completed -= new EventHandler(close_story_Completed);
                sb.Children.Clear();
                sb = null;
            }
        }
        #endregion

        #region EVLog General Control Event
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);
        /// <summary>
        /// Raised by the Live and Play buttons with the camera id and the selected entry's time.
        /// </summary>
        public event VideoControlEventHandler VideoControl;

        #endregion

        #region Button Event


        /// <summary>
        /// Calls subscribers synchronously on the caller's thread; with no subscribers the request
        /// is dropped.
        /// </summary>
        protected virtual void OnVideoControl(VideoControlEventArgs e)
        {
            if (VideoControl != null)
                VideoControl(this, e);
        }
        #endregion

        #region Download Event

        public delegate void FRDownloadControlEventHandler(object sender, FRDownloadParamEventArgs e);
        /// <summary>
        /// Raised by the Download button with the checked cameras and the download options.
        /// </summary>
        public event FRDownloadControlEventHandler FRDownloadControl;
        
        public event EventHandler FRDownloadCancel;

        protected virtual void OnFRDownloadControl(FRDownloadParamEventArgs e)
        {
            if (FRDownloadControl != null)
            {
                FRDownloadControl(this, e);
            }
        }
        protected virtual void OnFRDownloadCancel(EventArgs e)
        {
            if (FRDownloadCancel != null)
                FRDownloadCancel(this, e);
        }
        #endregion

        #region 表示制御

        /// <summary>
        /// ログ内容クリア
        /// </summary>
        public void ClearDisplay()
        {
            // The log rows and child rows are cleared separately, because the relation does not
            // cascade deletes.
            DeleteAllLog();
            DeleteTableCamDL();
        }

        /// <summary>
        /// ログ内容更新
        /// </summary>
        /// <param name="iLogKind">ログ種別</param>
        /// <param name="iCount">ログ件数</param>
        /// <param name="strXML">XMLログ内容</param>
        public void UpdateLog(int iLogKind, int iCount, string strXML)
        {
            // May be called from any thread: Dispatcher.Invoke runs the whole reload on the UI
            // thread and blocks the caller until it finishes.
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action caller = delegate
                {
                    UpdateLogSub(iLogKind, iCount, strXML);                    
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, caller);
            }
            else
            {
                UpdateLogSub(iLogKind, iCount, strXML);
            }
        }

        /// <summary>
        /// Order matters here: both tables are cleared, new log rows get fresh AutoIncIDs, and only
        /// then are child rows copied using those IDs. MakeTableCamDL clears the child table again,
        /// which is harmless because it is already empty.
        /// </summary>
        void UpdateLogSub(int iLogKind, int iCount, string strXML)
        {
            LogOutPut("[FIRE:CALL]UpdateLog in EVLogGeneralCtrl. Kind=" + iLogKind + " Count=" + iCount);

            DeleteAllLog();
            DeleteTableCamDL();


            UpdateLogData(iLogKind, iCount, strXML);

            MakeTableCamDL();

            LogOutPut("[FIRE:CALL]UpdateLog in EVLogGeneralCtrl. Finished");
        }
        #endregion

        #region dtFireAlarm

        /// <summary>
        /// Removes every log row through a snapshot from Select(); a failure is reported through
        /// onLogOutput.
        /// </summary>
        void DeleteAllLog()
        {
            try
            {
                if (dtEvLogGeneral.Rows.Count > 0)
                {
                    Array.ForEach(dtEvLogGeneral.Select(),
                        row => dtEvLogGeneral.Rows.Remove(row));
                }
            }
            catch (Exception ex)
            {
                LogOutPut("[FIRE:Exception]DeleteAllLog in EVLogGeneralCtrl " + ex.Message);
            }
        }
        /// <summary>
        /// Parses LogItem elements into the main table, one row each; a bad item is logged and
        /// skipped, and unparsable XML logs once and adds nothing.
        /// </summary>
        void UpdateLogData(int iLogKind, int iCount, string strXML)
        {
            try
            {
                foreach (var myLogItem in
                    from tmpLogItem in XElement.Parse(strXML).Descendants("LogItem")
                    select tmpLogItem)
                {
                    try
                    {
                        // A missing attribute makes .Value throw, and the whole item is skipped.
                        string consTime = myLogItem.Attribute("DateTime").Value;
                        string consFireUnit = myLogItem.Attribute("FireUnit").Value;
                        string consZoneArea = myLogItem.Attribute("ZoneArea").Value;
                        string consAddrPoint = myLogItem.Attribute("AddrPoint").Value;
                        string consTextMes = myLogItem.Attribute("TextMes").Value;
                        string consSource = myLogItem.Attribute("Source").Value;

                        DataRow row = dtEvLogGeneral.NewRow();

                        row["LogImg"] = null;
                        // DateTime.Parse reads the text using the current culture's date
                        // conventions.
                        DateTime dt = DateTime.Parse(consTime);
                        row["DttmDT"] = dt;
                        // Entries are always stored as standard time, so GetFormatedDate never
                        // adds the summer-time mark here.
                        row["SummerTime"] = 0;
                        row["Dttm"] = GetFormatedDate((DateTime)row["DttmDT"], (int)row["SummerTime"]);

                        int iZone = 0;
                        int iAddr = 0;
                        int.TryParse(consZoneArea, out iZone);
                        int.TryParse(consAddrPoint, out iAddr);
                        string strZoneAddr = GetZoneAddr(iZone, iAddr);
                        // Unparsable text leaves 0, and an entry with zone or address 0 shows an
                        // empty ZoneAddr. Its RelationKey still uses the padded form, for example
                        // "2-000-012".
                        if (iZone != 0 && iAddr != 0)
                            row["ZoneAddr"] = strZoneAddr;
                        else
                            row["ZoneAddr"] = "";

                        int iWebSvrID = 0;
                        int.TryParse(consFireUnit, out iWebSvrID);
                        // The raw FireUnit text is shown, but the key uses the parsed number: "02"
                        // displays as "02" and keys as "2-...".
                        row["WebServerID"] = consFireUnit;

                        // Must match the key format from SetupDataFromXML, or the entry gets no
                        // cameras.
                        string strRelationKey = iWebSvrID.ToString() + "-" + strZoneAddr;
                        row["RelationKey"] = strRelationKey;
                        row["TextMes"] = consTextMes;
                        row["Source"] = consSource;

                        dtEvLogGeneral.Rows.Add(row);
                    }
                    catch (Exception ex)
                    {
                        LogOutPut("[FIRE:Exception]UpdateLogData in EVLogGeneralCtrl E1 " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogOutPut("[FIRE:Exception]UpdateLogData in EVLogGeneralCtrl E2 " + ex.Message);
            }
        }
        #endregion
        #region Button Enabled

        /// <summary>
        /// Sets the Download button's enabled state on the UI thread.
        /// </summary>
        public void SetDLBtnEnabled(bool bEnable)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action caller = delegate
                {
                    btn_Download.IsEnabled = bEnable;
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, caller);
            }
            else
            {
                btn_Download.IsEnabled = bEnable;
            }
        }
        /// <summary>
        /// Sets the Cancel button's enabled state on the UI thread.
        /// </summary>
        public void SetDLCancelBtnEnabled(bool bEnable)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action caller = delegate
                {
                    btn_Download_Cancel.IsEnabled = bEnable;
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, caller);
            }
            else
            {
                btn_Download_Cancel.IsEnabled = bEnable;
            }
        }

        /// <summary>
        /// Enables or disables the download option controls as a group on the UI thread.
        /// </summary>
        public void SetBurnToCDEnabled(bool bEnable)
        {
            if (this.Dispatcher.CheckAccess() == false)
            {
                Action caller = delegate
                {
                    SetBurnToCDEnabledSub(bEnable);
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, caller);
            }
            else
            {
                SetBurnToCDEnabledSub(bEnable);
            }
        }
        /// <summary>
        /// The burn-to-disc and viewer boxes, the select-all box and the duration box always switch
        /// together.
        /// </summary>
        void SetBurnToCDEnabledSub(bool bEnable)
        {
            chkBurnToCD.IsEnabled = bEnable;
            chkViewer.IsEnabled = bEnable;
            chkAllSelect.IsEnabled = bEnable;
            cmbDownloadDuration.IsEnabled = bEnable;
        }

        #endregion

        #region Width

        /// <summary>
        /// Stores the new width for later open and close animations and animates the panel to it
        /// over 100 ms, starting from its current width because no From value is set.
        /// </summary>
        public void SetWidth(double wd)
        {
            m_dblSelectedWidth = wd;
            Storyboard sbZoom = new Storyboard();
            Duration duration = new Duration(TimeSpan.FromMilliseconds(ani_time));
            DoubleAnimation WidthAnimation = new DoubleAnimation(
                m_dblSelectedWidth,
                duration);

            Storyboard.SetTargetProperty(WidthAnimation, new PropertyPath(FrameworkElement.WidthProperty));
            // The name is resolved within this control's scope when the storyboard begins.
            Storyboard.SetTargetName(WidthAnimation, "fr_evgeneralctl");
            sbZoom.Children.Add(WidthAnimation);
            WidthAnimation = null;

            this.BeginStoryboard(sbZoom);

            sbZoom.Children.Clear();
            sbZoom = null;
        }
        #endregion

        /// <summary>
        /// Keeps grid column 4 as wide as border3, which DisplayBorderLine treats as the text
        /// column's header.
        /// </summary>
        private void border3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            dataGrid1.Columns[4].Width = border3.ActualWidth;
        }


        #region Event
        /// <summary>
        /// The message text is passed as the sender argument, with null event args.
        /// </summary>
        public event EventHandler onLogOutput;
        private void LogOutPut(string logMes)
        {
            if (onLogOutput != null)
            {
                onLogOutput(logMes, null);
            }
        }
        #endregion
    }
}
