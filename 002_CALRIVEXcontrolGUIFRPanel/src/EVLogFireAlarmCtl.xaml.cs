/*
 * Shows a fire-alarm event log in a grid, with a nested list of cameras under each log entry from
 * which the user can ask for live view, playback or a batch download. Three DataTables in one
 * DataSet hold the state: the log rows, a camera map keyed by fire unit, zone and address that
 * SetupDataFromXML builds from XML_INFO, and per-entry camera rows linked to the log through the
 * LogToCamDL relation. UpdateLog replaces the log from an XML string and then rebuilds the
 * per-entry camera rows from the map, so SetupDataFromXML must have run first for cameras to
 * appear under entries. User actions are not carried out here but raised as VideoControl,
 * FRDownloadControl and FRDownloadCancel events, and diagnostic text goes out through onLogOutput.
 * Public entry points that may be called off the UI thread marshal onto the dispatcher
 * synchronously before touching the tables or controls.
 */
namespace CALRIVEX.control.GUI.FRPanel
{
    using CALRIVEX.Lib.XML;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Xml.Linq;

    public partial class EVLogFireAlarmCtl : UserControl, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// The sort-state array must be allocated before InitTable, because InitTable calls
        /// GetSortString, which indexes _isSortAsc; with every entry false and _selectedSortFlag at
        /// 0, the grid starts sorted by time, newest first.
        /// </summary>
        public EVLogFireAlarmCtl()
        {
            this.InitializeComponent();
            this._isSortAsc = new bool[5];
            this.LangType = 0;
            this.InitTable();
        }

        /// <summary>
        /// Values index both _isSortAsc and the header sort images; SORTLAST is not a column but
        /// the count of sortable columns (5).
        /// </summary>
        private enum SortFlags
        {
            SORTTIME,
            SORTWEBSVR,
            SORTZONE,
            SORTTEXT,
            SORTSOURCE,
            SORTLAST
        }

        #region Fields
        /// <summary>
        /// Holds the three tables below so the LogToCamDL relation between the log and the
        /// per-entry camera rows can be defined.
        /// </summary>
        private DataSet dsEvLogFireAlarm = new DataSet();
        private DataTable dtEvLogFireAlarm = new DataTable("EvLogFireAlarm");
        /// <summary>
        /// Camera map: one row per camera assigned to a fire-unit/zone/address key, built by
        /// SetupDataFromXML and used as the template for dtEvLogCamerasDL.
        /// </summary>
        private DataTable dtEvLogCamerasM = new DataTable("EvLogCamerasM");
        /// <summary>
        /// Per-log-entry camera rows with a download checkbox, rebuilt from the camera map every
        /// time the log is reloaded.
        /// </summary>
        private DataTable dtEvLogCamerasDL = new DataTable("EvLogCamerasDL");

        private const string imgFire = "..\\Images\\asm970_firecount.png";
        private const string imgPreWarn = "..\\Images\\asm970_prewarncount.png";
        private const string imgInter = "..\\Images\\asm970_interlockingcount.png";
        private const string imgNoState = "..\\Images\\asm970_nostate.png";

        private const string tableName_Main = "EvLogFireAlarm";
        private const string tableName_CamM = "EvLogCamerasM";
        private const string tableName_CamDL = "EvLogCamerasDL";

        /// <summary>
        /// True means ascending for the column at that SortFlags index; SetSortFlag keeps at most
        /// one entry true.
        /// </summary>
        private bool[] _isSortAsc;
        private int _selectedSortFlag;
        private const double ani_time = 100;
        private const double val_base = 0;
        private const double val_width = 1270;
        private const double val_height = 880;
        /// <summary>
        /// Target width for the open and close animations; SetWidth replaces it.
        /// </summary>
        private double m_dblSelectedWidth = 1270;
        #endregion

        #region Event Handlers
        public event VideoControlEventHandler VideoControl;
        public event FRDownloadControlEventHandler FRDownloadControl;
        public event EventHandler FRDownloadCancel;
        public event EventHandler onLogOutput;
        #endregion

        #region FireAlarm Data
        public XMLServerInfo XML_INFO { get; set; }
        /// <summary>
        /// Four spaces separate the date from the time; GetFormatedDate swaps the space just before
        /// the hour for an asterisk on summer-time rows.
        /// </summary>
        private string _dayFormat = "dd/MMM/yyyy    HH:mm:ss";
        public int LangType { get; set; }

        /// <summary>
        /// The message is passed as the sender argument with null event args, so subscribers have
        /// to read the text from sender.
        /// </summary>
        private void LogOutPut(string logMes)
        {
            if (this.onLogOutput != null)
            {
                this.onLogOutput(logMes, null);
            }
        }

        /// <summary>
        /// Rebuilds the camera map from XML_INFO: each zone/address entry becomes one row per
        /// camera, keyed as fire unit, dash, zero-padded zone and address. For unit 2, zone 7 and
        /// address 12 the key is "2-007-012", the same key UpdateLogData builds for a log item with
        /// FireUnit "2", ZoneArea "7" and AddrPoint "12". Rows already shown under log entries are
        /// only refreshed on the next UpdateLog.
        /// </summary>
        public void SetupDataFromXML()
        {
            LogOutPut("[FIRE:CALL]SetupDataFromXML in EVLogFireAlarmCtl");

            // The map is cleared before the null check, so a missing XML_INFO leaves the map
            // empty.
            DeleteAllCameras();
            if (XML_INFO == null) return;
            try
            {
                foreach (ZoneAddressInfo zai in XML_INFO.zoneAddrInfoList)
                {
                    string szZoneAddr = GetZoneAddr(zai.zone, zai.addr);
                    string szRelationKey = zai.fireAlarmUnitID.ToString() + "-" + szZoneAddr;
                    foreach (string szCam in zai.camLIDList)
                    {
                        DataRow row = dtEvLogCamerasM.NewRow();
                        row["RelationKey"] = szRelationKey;
                        row["Camera"] = szCam;
                        row["CameraName"] = szCam;
                        // Play icon and download checkbox start from defaults here and are
                        // overwritten by UpdateCamToRec once recorder lookups are done.
                        row["HasCameraIcon"] = 1;
                        row["HasPlayIcon"] = 1;
                        row["DownCheckVisible"] = 0;
                        dtEvLogCamerasM.Rows.Add(row);
                    }
                }
            }
            catch (Exception) { }
            UpdateCamToRec();
            LogOutPut("[FIRE:CALL]SetupDataFromXML in EVLogFireAlarmCtl Finished");
        }
        
        /// <summary>
        /// Clears the camera map on the UI thread, blocking the caller until the dispatcher has run
        /// it.
        /// </summary>
        private void DeleteAllCameras()
        {
            if (this.Dispatcher.CheckAccess())
            {
                DeleteAllCamerasSub();
            }
            else
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        DeleteAllCamerasSub();
                    })
                );
            }
        }
        
        private void DeleteAllCamerasSub()
        {
            try
            {
                if (dtEvLogCamerasM.Rows.Count > 0)
                {
                    // Select() returns a snapshot array, so rows can be removed from the
                    // collection while it is walked.
                    Array.ForEach(dtEvLogCamerasM.Select(), row => dtEvLogCamerasM.Rows.Remove(row));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sets the play icon and download checkbox of each map row from whether some recorder
        /// holds that camera.
        /// </summary>
        public void UpdateCamToRec()
        {
            if (XML_INFO == null) return;
            try
            {
                // ToTable makes a separate copy of the rows, so the loop can write to the original
                // rows without disturbing its own enumeration.
                foreach (DataRow row in dtEvLogCamerasM.DefaultView.ToTable("Camera").Select())
                {
                    uint unCamera;
                    uint unLunit;
                    uint unLcam;
                    bool bHasRec = false;
                    unCamera = (uint)row["Camera"];
                    // Global numbering treats the whole number as a camera on the local side (unit
                    // 0); otherwise the number packs a unit and a camera, e.g. 300012 gives unit 3
                    // and camera 12.
                    if (XML_INFO.isGlobal)
                    {
                        unLunit = 0;
                        unLcam = (uint)row["Camera"];
                    }
                    else
                    {
                        unLunit = unCamera / 100000;
                        unLcam = unCamera % 100000;
                    }

                    // Unit 0 means no unit was given, so IsCameraHasRec searches the own unit and
                    // then the other units; a given unit is checked directly.
                    if (unLunit == 0)
                    {
                        bHasRec = IsCameraHasRec(unLcam);
                    }
                    else
                    {
                        if (XML_INFO.getRecorderInfo((int)unLunit, (int)unLcam) != null)
                        {
                            bHasRec = true;
                        }
                        else
                        {
                            bHasRec = false;
                        }
                    }
                    // Applies the result to every map row for this camera number, since one camera
                    // can appear under several keys.
                    foreach (DataRow row2 in dtEvLogCamerasM.Select("Camera = " + unCamera.ToString()))
                    {
                        if (bHasRec)
                        {
                            row2["HasPlayIcon"] = 1;
                            row2["DownCheckVisible"] = 1;
                        }
                        else
                        {
                            row2["HasPlayIcon"] = 0;
                            row2["DownCheckVisible"] = 0;
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Looks for a recorder for the camera first in XML_INFO.UnitID, then in every other unit
        /// listed by getStructureList, stopping at the first hit.
        /// </summary>
        private bool IsCameraHasRec(uint lcam)
        {
            bool bIsRecorderExist = false;
            int iMyUnit = XML_INFO.UnitID;
            if (XML_INFO.getRecorderInfo(iMyUnit, (int)lcam) != null)
            {
                bIsRecorderExist = true;
            }
            if (bIsRecorderExist)
            {
                return bIsRecorderExist;
            }

            ResultDat rt = XML_INFO.getStructureList(0, 0, iMyUnit);
            // An ErrorCode of -1 skips the search of other units and the result stays false.
            if (rt.ErrorCode != -1)
            {
                var unitinfos = from e in XElement.Parse(rt.XmlData).Descendants("Unit")
                                select e;
                foreach (XElement elem in unitinfos)
                {
                    // A Unit element without a readable UnitID attribute is skipped and the search
                    // goes on.
                    try
                    {
                        int id = (int)elem.Attribute("UnitID");
                        if (id != iMyUnit)
                        {
                            if (XML_INFO.getRecorderInfo(id, (int)lcam) != null)
                            {
                                bIsRecorderExist = true;
                            }
                        }
                        if (bIsRecorderExist)
                        {
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return bIsRecorderExist;
        }

        /// <summary>
        /// Pads both numbers to three digits, e.g. zone 7 and address 12 give "007-012".
        /// </summary>
        private string GetZoneAddr(int zone, int address)
        {
            return zone.ToString("D3") + "-" + address.ToString("D3");
        }
        #endregion

        #region Table with Sort
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Builds the schemas of the three tables, links the log to the per-entry camera rows and
        /// binds the grid to the log table.
        /// </summary>
        private void InitTable()
        {
            this.dsEvLogFireAlarm.Locale = CultureInfo.InvariantCulture;
            this.dtEvLogFireAlarm.Locale = CultureInfo.InvariantCulture;
            this.dtEvLogFireAlarm.Columns.Add("LogImg", typeof(string));
            this.dtEvLogFireAlarm.Columns.Add("Dttm", typeof(string));
            this.dtEvLogFireAlarm.Columns.Add("DttmDT", typeof(DateTime));
            this.dtEvLogFireAlarm.Columns.Add("SummerTime", typeof(int));
            this.dtEvLogFireAlarm.Columns.Add("WebServerID", typeof(string));
            this.dtEvLogFireAlarm.Columns.Add("ZoneAddr", typeof(string));
            this.dtEvLogFireAlarm.Columns.Add("RelationKey", typeof(string));
            this.dtEvLogFireAlarm.Columns.Add("TextMes", typeof(string));
            this.dtEvLogFireAlarm.Columns.Add("Source", typeof(string));
            // AutoIncID gives each log row a unique number that per-entry camera rows point back
            // to. Removing rows does not reset the counter, so the numbers keep rising across
            // reloads.
            DataColumn column = new DataColumn();
            column.AllowDBNull = false;
            column.AutoIncrement = true;
            column.AutoIncrementSeed = 1L;
            column.AutoIncrementStep = 1L;
            column.ColumnName = "AutoIncID";
            column.DataType = typeof(long);
            column.Unique = true;
            this.dtEvLogFireAlarm.Columns.Add(column);

            this.dtEvLogCamerasM.Locale = CultureInfo.InvariantCulture;
            this.dtEvLogCamerasM.Columns.Add("RelationKey", typeof(string));
            this.dtEvLogCamerasM.Columns.Add("Camera", typeof(uint));
            this.dtEvLogCamerasM.Columns.Add("CameraName", typeof(string));
            this.dtEvLogCamerasM.Columns.Add("HasCameraIcon", typeof(int));
            this.dtEvLogCamerasM.Columns.Add("HasPlayIcon", typeof(int));
            this.dtEvLogCamerasM.Columns.Add("DownCheckVisible", typeof(int));

            this.dtEvLogCamerasDL.Locale = CultureInfo.InvariantCulture;
            this.dtEvLogCamerasDL.Columns.Add("RelationKey2nd", typeof(long));
            this.dtEvLogCamerasDL.Columns.Add("RelationKey", typeof(string));
            this.dtEvLogCamerasDL.Columns.Add("Camera", typeof(uint));
            this.dtEvLogCamerasDL.Columns.Add("CameraName", typeof(string));
            this.dtEvLogCamerasDL.Columns.Add("HasCameraIcon", typeof(int));
            this.dtEvLogCamerasDL.Columns.Add("HasPlayIcon", typeof(int));
            this.dtEvLogCamerasDL.Columns.Add("DownCheckVisible", typeof(int));
            this.dtEvLogCamerasDL.Columns.Add("DownChecked", typeof(bool));

            this.dsEvLogFireAlarm.Tables.Add(this.dtEvLogFireAlarm);
            this.dsEvLogFireAlarm.Tables.Add(this.dtEvLogCamerasM);
            this.dsEvLogFireAlarm.Tables.Add(this.dtEvLogCamerasDL);
            // The final false creates the relation without constraints, so no foreign key is
            // enforced between AutoIncID and RelationKey2nd; it is used for GetParentRow lookups.
            this.dsEvLogFireAlarm.Relations.Add(new DataRelation("LogToCamDL",
                this.dsEvLogFireAlarm.Tables[tableName_Main].Columns["AutoIncID"],
                this.dsEvLogFireAlarm.Tables[tableName_CamDL].Columns["RelationKey2nd"], false));

            this.dsEvLogFireAlarm.Tables[tableName_Main].DefaultView.Sort = GetSortString();
            this.dataGrid1.DataContext = this.dsEvLogFireAlarm.Tables[tableName_Main];
        }


        /// <summary>
        /// Clears and then refills the per-entry camera rows; both steps run on the UI thread.
        /// </summary>
        private void MakeTableCamDL()
        {
            this.DeleteTableCamDL();
            if (this.Dispatcher.CheckAccess())
            {
                MakeTableCamDLSub();
            }
            else
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        MakeTableCamDLSub();
                    })
                );
            }
        }

        private void DeleteTableCamDL()
        {
            if (this.Dispatcher.CheckAccess())
            {
                DeleteTableCamDLSub();
            }
            else
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        DeleteTableCamDLSub();
                    })
                );
            }
        }

        private void DeleteTableCamDLSub()
        {
            try
            {
                if (this.dtEvLogCamerasDL.Rows.Count > 0)
                {
                    Array.ForEach(this.dtEvLogCamerasDL.Select(), row => this.dtEvLogCamerasDL.Rows.Remove(row));
                    // The select-all box is reset only when there were rows to remove.
                    chkAllSelect.IsChecked = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// For each log row, copies every map camera whose RelationKey matches and records the log
        /// row's AutoIncID in RelationKey2nd so the row can find its parent. A log row whose key
        /// has no cameras gets no child rows.
        /// </summary>
        private void MakeTableCamDLSub()
        {
            foreach (DataRow row in this.dtEvLogFireAlarm.Rows)
            {
                try
                {
                    // The key is embedded in single quotes in a DataTable filter expression.
                    foreach (DataRow row2 in this.dtEvLogCamerasM.Select("RelationKey = '" + row["RelationKey"].ToString() + "'"))
                    {
                        DataRow row3 = this.dtEvLogCamerasDL.NewRow();
                        row3["RelationKey2nd"] = row["AutoIncID"];
                        row3["RelationKey"] = row["RelationKey"];
                        row3["Camera"] = row2["Camera"];
                        row3["CameraName"] = row2["CameraName"];
                        row3["HasCameraIcon"] = row2["HasCameraIcon"];
                        row3["HasPlayIcon"] = row2["HasPlayIcon"];
                        row3["DownCheckVisible"] = row2["DownCheckVisible"];
                        // Each rebuilt row starts unchecked for download, whatever it was before
                        // the reload.
                        row3["DownChecked"] = false;
                        this.dtEvLogCamerasDL.Rows.Add(row3);
                    }
                }
                catch (Exception) { }
            }
        }


        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void dataGrid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The camera id comes from the button's CommandParameter, while the start time is the
        /// DttmDT of the row currently selected in the main grid; with no selection nothing is
        /// raised.
        /// </summary>
        private void btnLive_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]Live Button click in EVLogFireAlarmCtl");
            if ((sender as Button) == null) return;
            object szCameraId = (sender as Button).CommandParameter;
            if (szCameraId == null) return;
            DataRowView drv = this.dataGrid1.SelectedItem as DataRowView;
            if (drv == null) return;
            VideoControlEventArgs args = new VideoControlEventArgs();
            args.control = eVideoControls.SelLive;
            args.cameraId = szCameraId.ToString();
            args.startDate = (DateTime)drv.Row["DttmDT"];
            this.OnVideoControl(args);
        }

        /// <summary>
        /// Same as the live button, but asks for recorded playback from the selected entry's time.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]Play Button click in EVLogFireAlarmCtl");
            if ((sender as Button) == null) return;
            object szCameraId = (sender as Button).CommandParameter;
            if (szCameraId == null) return;
            DataRowView drv = this.dataGrid1.SelectedItem as DataRowView;
            if (drv == null) return;
            VideoControlEventArgs args = new VideoControlEventArgs();
            args.control = eVideoControls.PlayRec;
            args.cameraId = szCameraId.ToString();
            args.startDate = (DateTime)drv.Row["DttmDT"];
            this.OnVideoControl(args);
        }

        private void btn_Download_Cancel_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]Download Cancel Button click in EVLogFireAlarmCtl");
            this.OnFRDownloadCancel(EventArgs.Empty);
        }

        /// <summary>
        /// Gathers every checked per-entry camera row, pairs its camera with the time of its parent
        /// log entry and raises one download request with the chosen options.
        /// </summary>
        private void btn_Download_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]Download Button click in EVLogFireAlarmCtl");
            string szFilter = "DownChecked = true";
            DataRow[] dla = this.dtEvLogCamerasDL.Select(szFilter);

            FRDownloadParamEventArgs args = new FRDownloadParamEventArgs();
            args.logkind = 1;
            string szLen = cmbDownloadDuration.Text;
            int nLen = 10;
            // When the text does not parse, TryParse writes 0 to nLen, so the duration sent is 0
            // rather than 10.
            int.TryParse(szLen, out nLen);
            args.downloadDurationMin = nLen;
            if ((bool)chkViewer.IsChecked)
            {
                args.viewerDownload = true;
            }
            else
            {
                args.viewerDownload = false;
            }
            if ((bool)chkBurnToCD.IsChecked)
            {
                args.burnToCDDVD = true;
            }
            else
            {
                args.burnToCDDVD = false;
            }
            args.audioDownload = true;
            args.downloadList = new List<FRDownLoadListItem>();
            foreach (DataRow row in dla)
            {
                // Rows with no parent log entry are left out of the download list.
                DataRow parentRow = row.GetParentRow("LogToCamDL");
                if (parentRow != null)
                {
                    FRDownLoadListItem item = new FRDownLoadListItem();
                    item.camId = (uint)row["Camera"];
                    item.startTime = (DateTime)parentRow["DttmDT"];
                    args.downloadList.Add(item);
                }
            }
            this.OnFRDownloadControl(args);
        }

        /// <summary>
        /// Applies the select-all box to the per-entry camera rows on the UI thread.
        /// </summary>
        private void chkAllSelect_Click(object sender, RoutedEventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
            {
                UpdateAllDownloadCheck();
            }
            else
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        UpdateAllDownloadCheck();
                    })
                );
            }
        }

        /// <summary>
        /// The select-all box is three-state; an indeterminate value is turned into unchecked
        /// before use. Only rows whose checkbox is visible (DownCheckVisible 1) are changed, so
        /// cameras without recordings stay unchecked.
        /// </summary>
        private void UpdateAllDownloadCheck()
        {
            if (this.chkAllSelect.IsChecked == null)
            {
                this.chkAllSelect.IsChecked = false;
            }
            foreach (DataRow row in this.dtEvLogCamerasDL.Rows)
            {
                if ((int)row["DownCheckVisible"] == 1)
                {
                    row["DownChecked"] = this.chkAllSelect.IsChecked;
                }
            }
        }

        /// <summary>
        /// Recomputes the select-all box after a single checkbox changes: none checked gives
        /// unchecked, every row checked gives checked, anything else gives indeterminate. The count
        /// is compared with all rows, including rows whose checkbox is hidden.
        /// </summary>
        private void DownloadCheck_Click(object sender, RoutedEventArgs e)
        {
            string szFilter = "DownChecked = true";
            DataRow[] dla = this.dtEvLogCamerasDL.Select(szFilter);
            if (dla.Length == 0)
            {
                this.chkAllSelect.IsChecked = false;
            }
            else if (dla.Length == this.dtEvLogCamerasDL.Rows.Count)
            {
                this.chkAllSelect.IsChecked = true;
            }
            else
            {
                this.chkAllSelect.IsChecked = null;
            }
        }

        private void dataGridChild_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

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
        /// Clicking a column flips its direction and makes it the primary key. Clicking Zone the
        /// first time, for example, gives "ZoneAddr  ASC , DttmDT  DESC , WebServerID  DESC ,
        /// TextMes  DESC , Source  DESC"; a second click turns the first part into DESC.
        /// </summary>
        private void SortClickCommon(int SortFlagType)
        {
            DataView dv = this.dsEvLogFireAlarm.Tables[tableName_Main].DefaultView;

            this._selectedSortFlag = SortFlagType;
            if (this._isSortAsc[SortFlagType])
            {
                SetSortFlag(SortFlagType, false);
            }
            else
            {
                SetSortFlag(SortFlagType, true);
            }

            dv.Sort = GetSortString();
            // The grid is bound to the log table again after the new sort is applied.
            this.dataGrid1.DataContext = this.dsEvLogFireAlarm.Tables[tableName_Main];
            this.DisplayBorderLine(SortFlagType);
        }
        
        /// <summary>
        /// Type 0 shows the down arrow and any other value the up arrow; paths are relative to the
        /// application.
        /// </summary>
        private void ChangeSortImage(Image control, int type)
        {
            BitmapImage bitmapImage = new BitmapImage();

            if (type == 0)
            {
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri("../Images/sort_down.PNG", UriKind.Relative);
                bitmapImage.EndInit();
            }
            else
            {
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri("../Images/sort_up.PNG", UriKind.Relative);
                bitmapImage.EndInit();
            }
            control.Source = bitmapImage;
        }

        /// <summary>
        /// Sets the direction of the chosen column and resets every other column to descending with
        /// a down arrow; an index at or past SORTLAST changes nothing.
        /// </summary>
        private void SetSortFlag(int SortFlagType, bool flagVal)
        {
            Image[] target = new Image[(int)SortFlags.SORTLAST];
            int nSortType = 0;
            if (SortFlagType >= (int)SortFlags.SORTLAST)
            {
                return;
            }

            target[(int)SortFlags.SORTTIME] = this.m_dateImage;
            target[(int)SortFlags.SORTWEBSVR] = this.m_svrImage;
            target[(int)SortFlags.SORTZONE] = this.m_zoneImage;
            target[(int)SortFlags.SORTTEXT] = this.m_textImage;
            target[(int)SortFlags.SORTSOURCE] = this.m_sourceImage;

            for (int n = 0; n < target.Length; n++)
            {
                if (n == SortFlagType)
                {
                    if (flagVal)
                    {
                        // Ascending maps to image type 1, which is the up arrow.
                        nSortType = 1;
                    }
                    else
                    {
                        nSortType = 0;
                    }
                    this._isSortAsc[n] = flagVal;
                    ChangeSortImage(target[n], nSortType);
                }
                else
                {
                    this._isSortAsc[n] = false;
                    ChangeSortImage(target[n], 0);
                }
            }
        }

        /// <summary>
        /// Builds a DataView sort string with the selected column first and the other columns after
        /// it in enum order, each with its own direction. GetSortKeyName already ends in a space,
        /// so a key and its direction are separated by two spaces.
        /// </summary>
        private string GetSortString()
        {
            string dst = "";
            string SortType = "ASC";
            dst = GetSortKeyName(_selectedSortFlag);
            dst += " ";
            if (this._isSortAsc[_selectedSortFlag])
            {
                SortType = "ASC";
            }
            else
            {
                SortType = "DESC";
            }
            dst += SortType;

            for (int n = 0; n < (int)SortFlags.SORTLAST; n++)
            {
                if (n != this._selectedSortFlag)
                {
                    dst += " , ";
                    dst += GetSortKeyName(n);
                    dst += " ";
                    if (this._isSortAsc[n])
                    {
                        SortType = "ASC";
                    }
                    else
                    {
                        SortType = "DESC";
                    }
                    dst += SortType;
                }
            }
            return dst;
        }

        /// <summary>
        /// An index outside the five columns yields an empty name.
        /// </summary>
        private string GetSortKeyName(int SortFlagType)
        {
            string dst = "";
            switch (SortFlagType)
            {
                case (int)SortFlags.SORTTIME:
                    dst = "DttmDT ";
                    break;
                case (int)SortFlags.SORTWEBSVR:
                    dst = "WebServerID ";
                    break;
                case (int)SortFlags.SORTZONE:
                    dst = "ZoneAddr ";
                    break;
                case (int)SortFlags.SORTTEXT:
                    dst = "TextMes ";
                    break;
                case (int)SortFlags.SORTSOURCE:
                    dst = "Source ";
                    break;
            }
            return dst;
        }

        /// <summary>
        /// Marks the header border of the sorted column in light cyan and every other Border
        /// directly inside baseGrid in black; an unknown index changes nothing.
        /// </summary>
        private void DisplayBorderLine(int SortFlagType)
        {
            Border targetborder = null;
            try
            {
                switch (SortFlagType)
                {
                    case (int)SortFlags.SORTTIME: targetborder = this.border1; break;
                    case (int)SortFlags.SORTWEBSVR: targetborder = this.border6; break;
                    case (int)SortFlags.SORTZONE: targetborder = this.border2; break;
                    case (int)SortFlags.SORTTEXT: targetborder = this.border3; break;
                    case (int)SortFlags.SORTSOURCE: targetborder = this.border4; break;
                    default: return;
                }
                foreach (var vx in this.baseGrid.Children)
                {
                    if (vx is Border)
                    {
                        if (vx == targetborder)
                        {
                            ((Border)vx).BorderBrush = Brushes.LightCyan;
                        }
                        else
                        {
                            ((Border)vx).BorderBrush = Brushes.Black;
                        }
                    }
                }
            }
            catch
            {

            }
        }
        
        /// <summary>
        /// Setting the format re-renders the Dttm text of every existing log row from its stored
        /// DttmDT and SummerTime, so the grid follows the new format at once.
        /// </summary>
        public string DayFormat
        {
            get
            {
                return this._dayFormat;
            }
            set
            {
                this._dayFormat = value;
                if (this.dtEvLogFireAlarm.Rows.Count != 0)
                {
                    foreach (DataRow row in this.dtEvLogFireAlarm.Rows)
                    {
                        row["Dttm"] = this.GetFormatedDate((DateTime)row["DttmDT"], (int)row["SummerTime"]);
                    }
                }
            }
        }

        /// <summary>
        /// Formats with the culture picked by LangType; an unknown LangType returns an empty
        /// string. On summer-time rows the space before the hour becomes "*", which .NET formatting
        /// copies as a literal, so the default format puts an asterisk right before the hour.
        /// </summary>
        private string GetFormatedDate(DateTime dttm, int summertime)
        {
            string format = this._dayFormat;
            string szLang = null;
            string szDateTime = "";
            switch (this.LangType)
            {
                case 0x00:  // English
                    szLang = "en-US";
                    break;
                case 0x01:  // Chinese
                    szLang = "zh-cn";
                    break;
                case 0x02:  // Japanese
                    szLang = "ja-JP";
                    break;
                case 0x03:  // Thai
                    szLang = "en-GB";
                    break;
                default:
                    return szDateTime;
            }
            if (summertime == 1)
            {
                // The "*" check keeps the marker from being inserted twice; a format ending in
                // "tt" is taken as 12-hour and its " hh" is replaced instead of " HH".
                if (!format.Contains("*"))
                {
                    if (format.EndsWith("tt"))
                    {
                        format = format.Replace(" hh", "*hh");
                    }
                    else
                    {
                        format = format.Replace(" HH", "*HH");
                    }
                }
            }
            else
            {
                // For a standard-time row any marker left in the format is turned back into a
                // space.
                if (format.Contains("*"))
                {
                    format = format.Replace("*", " ");
                }
            }
            szDateTime = dttm.ToString(format, new CultureInfo(szLang));
            return szDateTime;
        }
        #endregion

        #region Animation
        /// <summary>
        /// Grows the panel width from 0 to the selected width over 100 ms.
        /// </summary>
        public void PanelOpenAnimation()
        {
            Storyboard myStoryboard = new Storyboard();
            DoubleAnimation d = new DoubleAnimation
            {
                From = val_base,
                To = this.m_dblSelectedWidth,
                Duration = TimeSpan.FromMilliseconds(ani_time)
            };
            Storyboard.SetTargetProperty(d, new PropertyPath("Width"));
            myStoryboard.Children.Add(d);
            this.fr_evfirealarmctl.BeginStoryboard(myStoryboard);
            // Clearing the children after BeginStoryboard does not stop the animation already
            // started.
            myStoryboard.Children.Clear();
            myStoryboard = null;
        }

        /// <summary>
        /// Shrinks the panel width to 0 over 100 ms; the completion handler then collapses the
        /// control.
        /// </summary>
        public void PanelCloseAnimation()
        {
            Storyboard myStoryboard = new Storyboard();
            myStoryboard.Completed += new EventHandler(close_story_Completed);
            DoubleAnimation d = new DoubleAnimation
            {
                From = this.m_dblSelectedWidth,
                To = val_base,
                Duration = TimeSpan.FromMilliseconds(ani_time)
            };
            Storyboard.SetTargetProperty(d, new PropertyPath("Width"));
            myStoryboard.Children.Add(d);
            this.fr_evfirealarmctl.BeginStoryboard(myStoryboard);

        }

        /// <summary>
        /// Collapses the control once closing ends and detaches the handler; removal works because
        /// delegates with the same target and method compare equal.
        /// </summary>
        private void close_story_Completed(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            Storyboard st = sender as Storyboard;
            if (st != null)
            {
                st.Completed -= new EventHandler(close_story_Completed);
                st.Children.Clear();
                st = null;
            }
        }
        #endregion

        #region Protected methods (Trigger Events)

        /// <summary>
        /// Raises VideoControl when there is at least one subscriber; the raise methods below
        /// follow the same pattern.
        /// </summary>
        protected virtual void OnVideoControl(VideoControlEventArgs e)
        {
            if (this.VideoControl != null)
            {
                this.VideoControl(this, e);
            }
        }

        protected virtual void OnFRDownloadControl(FRDownloadParamEventArgs e)
        {
            if (this.FRDownloadControl != null)
            {
                this.FRDownloadControl(this, e);
            }
        }
        protected virtual void OnFRDownloadCancel(EventArgs e)
        {
            if (this.FRDownloadCancel != null)
            {
                this.FRDownloadCancel(this, e);
            }
        }
        #endregion

        #region UI Handling method
        /// <summary>
        /// DeleteAllLog runs on the calling thread, while DeleteTableCamDL marshals itself to the
        /// UI thread.
        /// </summary>
        public void ClearDisplay()
        {
            this.DeleteAllLog();
            this.DeleteTableCamDL();
        }
        /// <summary>
        /// Replaces the displayed log with the items in strXML, running on the UI thread and
        /// blocking the caller until it has finished.
        /// </summary>
        public void UpdateLog(int iLogKind, int iCount, string strXML)
        {
            if (this.Dispatcher.CheckAccess())
            {
                UpdateLogSub(iLogKind, iCount, strXML);
            }
            else
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        UpdateLogSub(iLogKind, iCount, strXML);
                    })
                );
            }
        }

        /// <summary>
        /// Order matters: the old child rows go with the old log, the new log rows get fresh
        /// AutoIncID values, and only then can MakeTableCamDL link cameras to them. iLogKind and
        /// iCount are used only in the log message.
        /// </summary>
        private void UpdateLogSub(int iLogKind, int iCount, string strXML)
        {
            LogOutPut("[FIRE:CALL]UpdateLog in EVLogFireAlarmCtl. Kind=" + iLogKind.ToString() + " Count=" + iCount.ToString());

            this.DeleteAllLog();
            this.DeleteTableCamDL();
            this.UpdateLogData(iLogKind, iCount, strXML);
            this.MakeTableCamDL();

            LogOutPut("[FIRE:CALL]UpdateLog in EVLogFireAlarmCtl. Finished");
        }

        private void DeleteAllLog()
        {
            try
            {
                if (this.dtEvLogFireAlarm.Rows.Count > 0)
                {
                    Array.ForEach(this.dtEvLogFireAlarm.Select(), row => this.dtEvLogFireAlarm.Rows.Remove(row));
                }
            }
            catch (Exception E)
            {LogOutPut("[FIRE:Exception]DeleteAllLog in EVLogFireAlarmCtl " + E.Message); }
        }
        /// <summary>
        /// Adds one log row per LogItem element. Malformed XML drops the whole load, while an item
        /// with a missing attribute or an unparsable date is skipped alone.
        /// </summary>
        private void UpdateLogData(int iLogKind, int iCount, string strXML)
        {
            try
            {
                var logitems = from e in XElement.Parse(strXML).Descendants("LogItem")
                               select e;

                foreach (XElement elem in logitems)
                {
                    try
                    {
                        string szDttm = elem.Attribute("DateTime").Value;
                        string szFNum = elem.Attribute("FireUnit").Value;
                        string szZone = elem.Attribute("ZoneArea").Value;
                        string szAddr = elem.Attribute("AddrPoint").Value;
                        string szText = elem.Attribute("TextMes").Value;
                        string szSource = elem.Attribute("Source").Value;
                        DataRow row = dtEvLogFireAlarm.NewRow();
                        row["LogImg"] = null;
                        // DateTime.Parse reads the text using the current culture.
                        DateTime util = DateTime.Parse(szDttm);
                        row["DttmDT"] = util;
                        // Every loaded row is treated as standard time.
                        row["SummerTime"] = 0;
                        row["Dttm"] = GetFormatedDate((DateTime)row["DttmDT"], (int)row["SummerTime"]);
                        int nZone = 0;
                        int nAddr = 0;
                        int.TryParse(szZone, out nZone);
                        int.TryParse(szAddr, out nAddr);
                        string szZoneAddr = GetZoneAddr(nZone, nAddr);
                        // The zone/address column stays blank unless both numbers are non-zero,
                        // yet the relation key below always uses the padded pair, e.g. FireUnit
                        // "2", zone 0, address 5 gives the key "2-000-005".
                        if (nZone != 0 && nAddr != 0)
                        {
                            row["ZoneAddr"] = szZoneAddr;
                        }
                        else
                        {
                            row["ZoneAddr"] = "";
                        }
                        int nSvrId = 0;
                        // The grid shows the raw FireUnit text, but the key uses its parsed value,
                        // which is 0 when the text is not a number.
                        int.TryParse(szFNum, out nSvrId);
                        row["WebServerID"] = szFNum;
                        string szRelationKey = nSvrId.ToString() + "-" + szZoneAddr;
                        row["RelationKey"] = szRelationKey;
                        row["TextMes"] = szText;
                        row["Source"] = szSource;
                        dtEvLogFireAlarm.Rows.Add(row);
                    }
                    catch (Exception E) { LogOutPut("[FIRE:Exception]UpdateLogData in EVLogFireAlarmCtl E1 " + E.Message); }
                }
            }
            catch (Exception E) { LogOutPut("[FIRE:Exception]UpdateLogData in EVLogFireAlarmCtl E2 " + E.Message); }

        }

        /// <summary>
        /// Enables or disables the download button from any thread.
        /// </summary>
        public void SetDLBtnEnabled(bool bEnable)
        {
            if (this.Dispatcher.CheckAccess())
            {
                this.btn_Download.IsEnabled = bEnable;
            }
            else
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        this.btn_Download.IsEnabled = bEnable;
                    })
                );
            }
        }

        /// <summary>
        /// Enables or disables the download-cancel button from any thread.
        /// </summary>
        public void SetDLCancelBtnEnabled(bool bEnable)
        {
            if (this.Dispatcher.CheckAccess())
            {
                this.btn_Download_Cancel.IsEnabled = bEnable;
            }
            else
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        this.btn_Download_Cancel.IsEnabled = bEnable;
                    })
                );
            }
        }

        /// <summary>
        /// Enables or disables the download options together from any thread.
        /// </summary>
        public void SetBurnToCDEnabled(bool bEnable)
        {
            if (this.Dispatcher.CheckAccess())
            {
                SetBurnToCDEnabledSub(bEnable);
            }
            else
            {
                this.Dispatcher.Invoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        SetBurnToCDEnabledSub(bEnable);
                    })
                );
            }
        }

        /// <summary>
        /// The burn, viewer, select-all and duration controls are switched together.
        /// </summary>
        private void SetBurnToCDEnabledSub(bool bEnable)
        {
            this.chkBurnToCD.IsEnabled = bEnable;
            this.chkViewer.IsEnabled = bEnable;
            this.chkAllSelect.IsEnabled = bEnable;
            this.cmbDownloadDuration.IsEnabled = bEnable;
        }
        #endregion
        #region Additional methods

        /// <summary>
        /// Stores the new width for later open and close animations and animates the panel from its
        /// current width to it over 100 ms.
        /// </summary>
        public void SetWidth(double wd)
        {
            m_dblSelectedWidth = wd;

            Storyboard storyboard = new Storyboard();
            Duration duration = new Duration(TimeSpan.FromMilliseconds(ani_time));
            DoubleAnimation animation = new DoubleAnimation(m_dblSelectedWidth, duration);
            Storyboard.SetTargetProperty(animation, new PropertyPath(WidthProperty));
            // The animation finds the panel by name while the storyboard is begun on this control.
            Storyboard.SetTargetName(animation, this.fr_evfirealarmctl.Name);

            storyboard.Children.Add(animation);
            this.BeginStoryboard(storyboard);
            storyboard.Children.Clear();
            storyboard = null;
        }

        /// <summary>
        /// Keeps the width of grid column 4 equal to the width of the border3 header.
        /// </summary>
        private void border3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.dataGrid1.Columns[4].Width = this.border3.ActualWidth;
        }
        #endregion

        #region EventArgs
        /// <summary>
        /// Signature of the VideoControl event; the args carry the action, the camera id and the
        /// start time.
        /// </summary>
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);

        /// <summary>
        /// Signature of the FRDownloadControl event; the args carry the options and the list of
        /// camera and start-time pairs.
        /// </summary>
        public delegate void FRDownloadControlEventHandler(object sender, FRDownloadParamEventArgs e);

        #endregion
    }
}
