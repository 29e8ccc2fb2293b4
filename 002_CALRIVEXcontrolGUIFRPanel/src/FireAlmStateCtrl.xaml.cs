/*
 * Displays fire alarms from one or more units in a sortable grid, links each alarm to its cameras
 * and to a zone/address name, and raises events when the user asks for live video, playback,
 * acknowledge or reset. Three DataTables share the RelationKey format "unit-zzz-aaa".
 * SetupDataFromXML fills the camera and name tables from XML_INFO.
 * UpdateAlarm(AlarmListChangedEventArgs) turns list-change notifications into row adds, updates
 * and removals in the alarm table. Table edits made from another thread go through
 * Dispatcher.Invoke, so they run synchronously on the UI thread. Sort headers rebuild the alarm
 * view's sort string, and storyboards animate the panel width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Xml.Linq;

using System.Globalization;
using System.Data;

using CALRIVEX.Lib.XML;
using PEW.FSTE.Types;
using PEW.FSTE.IO;
using PEW.FSTE.Deviation;
using PEW.FSTE.IMsgDev;
using CALRIVEX.control.GUI;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// Interaction logic for FireAlmStateCtrl.xaml
    /// </summary>
    public partial class FireAlmStateCtrl : UserControl
    {
        /// <summary>
        /// dsFireAlm holds the FireAlarm and FireCameras tables and the relation between them.
        /// dtZoneAddrName is never added to the DataSet; it serves only as a lookup table for
        /// GetZoneAddrName.
        /// </summary>
        DataSet dsFireAlm = new DataSet();
        DataTable dtFireAlm = new DataTable("FireAlarm");
        DataTable dtFireCameras = new DataTable("FireCameras");
        DataTable dtZoneAddrName = new DataTable("ZoneAddrName");

        /// <summary>
        /// Chooses the culture in GetFormatedDate. A value that matches none of its four eLangType
        /// cases makes every formatted date an empty string.
        /// </summary>
        public int LangType { get; set; }
        /// <summary>
        /// Indexed by SortFlags and sized SORTLAST (6 entries). All entries start false, so the
        /// first sort is descending on every key.
        /// </summary>
        private bool[] _isSortAsc;
        /// <summary>
        /// Primary sort key. It starts at 0 (SORTTIME), so alarms are first sorted by time.
        /// </summary>
        private int _selectedSortFlag;
        public CALRIVEX.Lib.XML.XMLServerInfo XML_INFO { get; set; }
        /// <summary>
        /// The member order matters. Values index _isSortAsc and the header image array in
        /// SetSortFlag, they set the order of tie-break keys in GetSortString, and SORTLAST is the
        /// count of sortable columns.
        /// </summary>
        private enum SortFlags
        {
            SORTTIME = 0,
            SORTWEBSVR,
            SORTZONE,
            SORTTEXT,
            SORTSOURCE,
            SORTSTATE,
            SORTLAST
        };
        /// <summary>
        /// Duration in milliseconds of every width animation. val_base is the collapsed width, and
        /// val_width is the starting target width until SetWidth changes it.
        /// </summary>
        const double ani_time = 100;
        const double val_base = 0;
        const double val_width = 1270;
        const double val_height = 880;
        private double m_dblSelectedWidth = val_width;
        /// <summary>
        /// Default display format. GetFormatedDate may swap the space before the hour for '*' to
        /// mark summer time.
        /// </summary>
        private string _dayFormat = "dd/MMM/yyyy    HH:mm:ss";

        /// <summary>
        /// Relative image paths written into the AlmImg column by GetAlmImageStr.
        /// </summary>
        private const string imgFire = "..\\Images\\asm970_firecount.png";
        private const string imgPreWarn = "..\\Images\\asm970_prewarncount.png";
        private const string imgInter = "..\\Images\\asm970_interlockingcount.png";
        private const string imgNoState = "..\\Images\\asm970_nostate.png";

        public delegate void FireAlarmControlEventHandler(object sender, FireAlarmControlEventArgs e);
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);

        public event FireAlarmControlEventHandler FireAlarmControl;
        public event VideoControlEventHandler VideoControl;
        /// <summary>
        /// Log messages are passed as the sender argument with null EventArgs, so handlers must
        /// read the message from sender.
        /// </summary>
        public event EventHandler onLogOutput;

        private void LogOutPut(string logMes)
        {
            if (onLogOutput != null)
                onLogOutput.Invoke(logMes, null);

        }


        /// <summary>
        /// Clears the camera and name tables before the null check, so a call with XML_INFO null
        /// leaves both tables empty. RelationKey is the unit id plus the padded zone and address;
        /// unit 3, zone 12, address 5 gives "3-012-005". This matches the key UpdateAlarmSub
        /// builds, so the FireAlmToCam relation and the name lookup line up.
        /// </summary>
        public void SetupDataFromXML()
        {
            LogOutPut("[FIRE:CALL]SetupDataFromXML in FireAlmStateCtrl");
            DeleteAllCameras();
            DeleteZoneAddrName();
            if (XML_INFO == null) return;
            try
            {
                foreach (ZoneAddressInfo zInfo in XML_INFO.zoneAddrInfoList)
                {
                    string zaddr = GetZoneAddr(zInfo.zone, zInfo.addr);
                    string relKey = zInfo.fireAlarmUnitID.ToString() + "-" + zaddr;

                    // Each camera string is assigned to the UInt32 Camera column, which converts
                    // it. A string that cannot convert throws into the catch below, and the
                    // remaining entries are skipped.
                    foreach (string s in zInfo.camLIDList)
                    {
                        DataRow dRow = dtFireCameras.NewRow();
                        dRow["RelationKey"] = relKey;
                        dRow["Camera"] = s;
                        dRow["CameraName"] = s;
                        dRow["HasCameraIcon"] = 1;
                        dRow["HasPlayIcon"] = 1;
                        dRow["DownCheckVisible"] = 0;
                        dtFireCameras.Rows.Add(dRow);
                    }
                    // Name rows are created only when both zone and address are positive. Entries
                    // with zero or negative values still get their camera rows.
                    if (zInfo.zone > 0 && zInfo.addr > 0)
                    {
                        DataRow dRowZA = dtZoneAddrName.NewRow();
                        dRowZA["RelationKey"] = relKey;
                        dRowZA["WebServerID"] = zInfo.fireAlarmUnitID;
                        dRowZA["Zone"] = zInfo.zone;
                        dRowZA["Addr"] = zInfo.addr;
                        dRowZA["ZonAddrName"] = zInfo.zaName;

                        dtZoneAddrName.Rows.Add(dRowZA);
                    }
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]SetupDataFromXML in FireAlmStateCtrl: Error:" + e.Message);
            }

            UpdateCamToRec();
            LogOutPut("[FIRE:CALL]SetupDataFromXML in FireAlmStateCtrl Finished");
        }

        /// <summary>
        /// Runs the removal directly on the UI thread. From any other thread it blocks in
        /// Dispatcher.Invoke until the UI thread has done it, because the tables are bound to the
        /// grid.
        /// </summary>
        private void DeleteAllCameras()
        {
            if (Dispatcher.CheckAccess())
            {
                DeleteAllCamerasSub();
            }
            else
            {
                Action deleteDelegate = new Action(() => { DeleteAllCamerasSub(); });
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, deleteDelegate);
            }
        }

        private void DeleteAllCamerasSub()
        {
            try
            {
                if (dtFireCameras.Rows.Count > 0)
                {
                    // Select() returns a snapshot array, so rows can be removed while it is walked
                    // without changing the Rows collection being enumerated.
                    Array.ForEach(dtFireCameras.Select(), row => dtFireCameras.Rows.Remove(row));
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]DeleteAllCamerasSub in FireAlmStateCtrl: Error:" + e.Message);

            }

        }

        /// <summary>
        /// Sets HasPlayIcon on each camera row according to whether a recorder serves that camera.
        /// The loop walks a copy of the table, made by ToTable (the argument is the new table's
        /// name), while the original rows are edited.
        /// </summary>
        public void UpdateCamToRec()
        {
            if (XML_INFO == null) return;
            try
            {

                DataTable temp = dtFireCameras.DefaultView.ToTable("Camera");
                foreach (DataRow row in temp.Select())
                {
                    UInt32 uCam;
                    int uid; uint lCam;
                    bool hasRec = false;
                    uCam = (UInt32)row["Camera"];
                    // In global mode the whole number is the local camera and the unit is 0.
                    // Otherwise the id is split as unit*100000 + camera, so 300012 gives unit 3
                    // and camera 12.
                    if (XML_INFO.isGlobal)
                    {
                        uid = 0;
                        lCam = (UInt32)row["Camera"];
                    }
                    else
                    {
                        uid = (int)(uCam / 100000);
                        lCam = uCam % 100000;
                    }
                    // Unit 0 means no unit is encoded, so IsCameraHasRec searches this unit and
                    // then the other units. An encoded unit is asked directly.
                    if (uid == 0)
                    {
                        hasRec = IsCameraHasRec(lCam);
                    }
                    else
                    {
                        RecorderInfo ri = XML_INFO.getRecorderInfo(uid, (int)lCam);
                        if (ri != null)
                        {
                            hasRec = true;
                        }
                        else
                        {
                            hasRec = false;
                        }
                    }

                    // Updates every row holding this camera number, across all relation keys. When
                    // the copy contains the same camera more than once, the same rows are set
                    // again to the same value.
                    DataRow[] drs1 = dtFireCameras.Select("Camera = " + uCam.ToString());
                    foreach (DataRow row2 in drs1)
                    {
                        if (hasRec)
                        {
                            row2["HasPlayIcon"] = 1;
                        }
                        else
                        {
                            row2["HasPlayIcon"] = 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]UpdateCamToRec in FireAlmStateCtrl: Error:" + e.Message);

            }
        }

        /// <summary>
        /// Returns true as soon as one recorder is found. It checks XML_INFO.UnitID first, then
        /// each Unit element in the structure list except that unit. An ErrorCode of -1 skips the
        /// search and gives false. A Unit without a UnitID attribute throws on the cast and is
        /// skipped by the empty catch. A parse failure of the XML itself reaches the caller's
        /// catch.
        /// </summary>
        private bool IsCameraHasRec(uint lcam)
        {
            bool hasRec = false;
            int uid = XML_INFO.UnitID;
            RecorderInfo ri = XML_INFO.getRecorderInfo(uid, (int)lcam);
            if (ri != null)
            {
                hasRec = true;
            }
            if (hasRec) return hasRec;

            ResultDat rdat = XML_INFO.getStructureList(0, 0, uid);
            if (rdat.ErrorCode != -1)
            {
                var xdc = XElement.Parse(rdat.XmlData).Descendants("Unit")
                .Select(n =>n);
                foreach (XElement xel in xdc)
                {
                    try
                    {
                        int uidInternal = (int)(xel.Attribute("UnitID"));
                        if (uidInternal != uid)
                        {
                            ri = XML_INFO.getRecorderInfo(uidInternal, (int)lcam);
                            if (ri != null)
                            {
                                hasRec = true;
                            }
                        }
                        if (hasRec) break;
                    }
                    catch
                    {
                    }
                }
            }
            return hasRec;
        }

        /// <summary>
        /// Removes only the alarm rows of the given unit. Camera and name rows stay.
        /// </summary>
        public void ClearTable(int unitID)
        {
            DeleteAll(unitID);
        }

        private void DeleteZoneAddrName()
        {
            if (Dispatcher.CheckAccess())
            {
                DeleteZoneAddrNameSub();
            }
            else
            {
                Action deleteDelegate = new Action(() => { DeleteZoneAddrNameSub(); });
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, deleteDelegate);
            }
        }

        private void DeleteZoneAddrNameSub()
        {
            try
            {
                if (dtZoneAddrName.Rows.Count > 0)
                {
                    Array.ForEach(dtZoneAddrName.Select(), row => dtZoneAddrName.Rows.Remove(row));
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]DeleteZoneAddrNameSub in FireAlmStateCtrl: Error:" + e.Message);
            }


        }
        //--------------------------------

        public FireAlmStateCtrl()
        {
            // InitializeComponent must run first because InitTable sets dataGrid1.DataContext.
            // _isSortAsc must exist before InitTable, because GetSortString reads it there.
            InitializeComponent();
            _isSortAsc = new bool[(int)SortFlags.SORTLAST];
            LangType = 0;
            InitTable();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void InitTable()
        {
            // Uses an invariant locale, so Select filters and sorts on these tables behave the
            // same on any machine culture.
            dsFireAlm.Locale = CultureInfo.InvariantCulture;
            dtFireAlm.Locale = CultureInfo.InvariantCulture;

            dtFireAlm.Columns.Add("AlmImg", typeof(string));
            // Dttm is the display text and is also used in the match filter of UpdateAlarmSub.
            // DttmDT is the real time, used for sorting and as the video start time. SummerTime (0
            // or 1) chooses the '*' marker in GetFormatedDate.
            dtFireAlm.Columns.Add("Dttm", typeof(string));
            dtFireAlm.Columns.Add("DttmDT", typeof(DateTime));
            dtFireAlm.Columns.Add("SummerTime", typeof(int));
            // Declared as string even though unit ids are ints, so filters compare it against
            // quoted values such as '3'.
            dtFireAlm.Columns.Add("WebServerID", typeof(string));
            dtFireAlm.Columns.Add("ZoneAddr", typeof(string));
            dtFireAlm.Columns.Add("RelationKey", typeof(string));
            dtFireAlm.Columns.Add("TextMes", typeof(string));
            dtFireAlm.Columns.Add("SrcName", typeof(string));
            dtFireAlm.Columns.Add("State", typeof(string));
            // Integer flags stored for the row. Of these, only ResetVisible is read here;
            // UpdateAllResetCheck changes only rows whose ResetVisible is 1.
            dtFireAlm.Columns.Add("StsVisible", typeof(int));
            dtFireAlm.Columns.Add("AckVisible", typeof(int));
            dtFireAlm.Columns.Add("ResetVisible", typeof(int));
            dtFireAlm.Columns.Add("ResetChecked", typeof(bool));


            // Stores the IAlarm object itself. UpdateAlarmSub matches rows by reference to it, and
            // the delete path looks it up with IndexOf.
            dtFireAlm.Columns.Add("iAlm", typeof(IAlarm));

            dtFireCameras.Locale = CultureInfo.InvariantCulture;
            dtFireCameras.Columns.Add("RelationKey", typeof(string));
            dtFireCameras.Columns.Add("Camera", typeof(UInt32));
            dtFireCameras.Columns.Add("CameraName", typeof(string));
            dtFireCameras.Columns.Add("HasCameraIcon", typeof(int));
            dtFireCameras.Columns.Add("HasPlayIcon", typeof(int));
            dtFireCameras.Columns.Add("DownCheckVisible", typeof(int));

            dsFireAlm.Tables.Add(dtFireAlm);
            dsFireAlm.Tables.Add(dtFireCameras);
            // createConstraints is false, so camera rows may carry keys with no alarm row and
            // alarm rows may have no cameras.
            dsFireAlm.Relations.Add(new DataRelation("FireAlmToCam", dsFireAlm.Tables["FireAlarm"].Columns["RelationKey"], dsFireAlm.Tables["FireCameras"].Columns["RelationKey"], false));
            dsFireAlm.Tables["FireAlarm"].DefaultView.Sort = GetSortString();
            this.dataGrid1.DataContext = dsFireAlm.Tables["FireAlarm"];

            dtZoneAddrName.Locale = CultureInfo.InvariantCulture;
            dtZoneAddrName.Columns.Add("RelationKey", typeof(string));
            dtZoneAddrName.Columns.Add("WebServerID", typeof(int));
            dtZoneAddrName.Columns.Add("Zone", typeof(int));
            dtZoneAddrName.Columns.Add("Addr", typeof(int));
            dtZoneAddrName.Columns.Add("ZonAddrName", typeof(string));

        }

        /// <summary>
        /// Maps list changes to table edits. Reset deletes the unit's rows and re-adds every alarm.
        /// ItemAdded adds a row without checking for an existing one. ItemChanged updates the
        /// matching row. ItemDeleted removes a row no longer in the list. Other change types are
        /// ignored. The header checkbox is recomputed even after an exception, and the result is
        /// true in every case.
        /// </summary>
        public bool UpdateAlarm(AlarmListChangedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]UpdateAlarm in FireAlmStateCtrl UnitID=" + e.UnitID.ToString() +
                " AlarmListCount=" + e.Alarms.Count + " ListChangedType=" + e.list_ListChangedType.ToString() +
                " NewIndex=" + e.list_NewIndex.ToString() + " OldIndex=" + e.list_OldIndex.ToString());

            try
            {
                switch (e.list_ListChangedType)
                {
                    case ListChangedType.Reset:
                        DeleteAll(e.UnitID);
                        for (int ind = 0; ind < e.Alarms.Count; ind++)
                        {
                            IAlarm alm = e.Alarms[ind];
                            UpdateAlarm(e.UnitID, alm.TimeStamp, alm.Zone, alm.Address, alm.Text, alm.Source, alm.State, alm, true);
                        }
                        break;
                    case ListChangedType.ItemAdded:
                        {
                            IAlarm alm = e.Alarms[e.list_NewIndex];
                            UpdateAlarm(e.UnitID, alm.TimeStamp, alm.Zone, alm.Address, alm.Text, alm.Source, alm.State, alm, true);
                        }
                        break;
                    case ListChangedType.ItemChanged:
                        {
                            IAlarm alm = e.Alarms[e.list_NewIndex];
                            UpdateAlarm(e.UnitID, alm.TimeStamp, alm.Zone, alm.Address, alm.Text, alm.Source, alm.State, alm, false);
                        }
                        break;
                    case ListChangedType.ItemDeleted:
                        {
                            DeleteOneIfNotExistsInList(e);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LogOutPut("[FIRE:Exception]UpdateAlarm in FireAlmStateCtrl Error:" + ex.Message);
            }
            UpdateAllResetCheckByEvent();
            return true;

        }

        /// <summary>
        /// Binds the grid to dtFireAlm or unbinds it, on the UI thread.
        /// </summary>
        private void BindDataGrid(bool fBind)
        {
            if (Dispatcher.CheckAccess())
            {
                BindDataGridSub(fBind);
            }
            else
            {

                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render,
                         new Action(
                             () =>
                             {
                                 BindDataGridSub(fBind);
                             }
                         ));

            }
        }

        private void BindDataGridSub(bool fBind)
        {
            if (fBind)
            {
                this.dataGrid1.DataContext = dtFireAlm;
            }
            else
            {
                this.dataGrid1.DataContext = null;
            }
        }

        private void DeleteAll(int unitid)
        {
            if (Dispatcher.CheckAccess())
            {
                DeleteAllSub(unitid);
            }
            else
            {
                Action deleteDelegate = new Action(() =>
                {
                    { DeleteAllSub(unitid); }
                });
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, deleteDelegate);
            }
        }
        /// <summary>
        /// Filters on the string WebServerID column. The header checkbox is cleared whenever the
        /// table had any rows, even if none belonged to this unit.
        /// </summary>
        private void DeleteAllSub(int unitid)
        {
            try
            {
                if (dtFireAlm.Rows.Count > 0)
                {
                    Array.ForEach(dtFireAlm.Select("WebServerID = '" + unitid.ToString() + "'"), row => dtFireAlm.Rows.Remove(row));

                    chkAllSelect.IsChecked = false;
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]DeleteAll in FireAlmStateCtrl: Error:" + e.Message);

            }

        }

        private void DeleteOneIfNotExistsInList(AlarmListChangedEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                DeleteOneIfNotExistsInListSub(e);
            }
            else
            {
                Action deleteDelegate = new Action(() =>
                {
                    { DeleteOneIfNotExistsInListSub(e); }
                });
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, deleteDelegate);
            }
        }

        /// <summary>
        /// Removes at most one row per call because of the break, the first of this unit's rows
        /// whose IAlarm is not in the current list. Rows with no such match are left alone.
        /// </summary>
        private void DeleteOneIfNotExistsInListSub(AlarmListChangedEventArgs e)
        {
            try
            {
                if (e == null )
                {
                    return;
                }
                //此処で処理すべきは､削除されたAlarmを表から消す処理
                //削除されたときのe.OldIndex(古いときのindex)はとれない｡
                //なので、逆に表に出てこないよう、一覧に存在しない｢Record｣をテーブルから削除する。
                DataRow [] rows = dtFireAlm.Select("WebServerID = '" + e.UnitID.ToString() + "'");
                if (rows.Length > 0)
                {
                    foreach (DataRow dr in rows)
                    {
                        IAlarm ialm = (IAlarm)dr["iAlm"];
                        int indOne = e.Alarms.IndexOf(ialm);
                        if (indOne < 0)
                        {
                            LogOutPut("[FIRE:CALL]DeleteOneIfNotExistsInListSub: Delete Alarm:" + ialm.TimeStamp + " " + ialm.Text + " " + ialm.State);
                            dtFireAlm.Rows.Remove(dr);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogOutPut("[FIRE:Exception]DeleteOneIfNotExistsInListSub in FireAlmStateCtrl Error:" + ex.Message);
            }

        }

        /// <summary>
        /// Accepts this event type and returns true without touching any table.
        /// </summary>
        public bool UpdateAlarm(AlarmFireExEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Pads both parts to three digits: zone 7, address 45 gives "007-045". The reset handlers
        /// split keys on '-' and expect exactly three parts, so they rely on this format.
        /// </summary>
        private string GetZoneAddr(int zone, int address)
        {
            return zone.ToString("D3") + "-" + address.ToString("D3");
        }




        /// <summary>
        /// fFourceAdd true always appends a new row. False only updates an existing row and never
        /// adds one.
        /// </summary>
        private void UpdateAlarm(int unitid, DateTime dt, int zone, int address, string desc, eAlarmSource source, eAlarmState state, IAlarm ialm, bool fFourceAdd)
        {
            if (Dispatcher.CheckAccess())
            {
                UpdateAlarmSub(unitid, dt, zone, address, desc, source, state, ialm, fFourceAdd);
            }
            else
            {
                Action deleteDelegate = new Action(() =>
                {
                    { UpdateAlarmSub(unitid, dt, zone, address, desc, source, state, ialm, fFourceAdd); }
                });
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, deleteDelegate);
            }

        }

        /// <summary>
        /// Update path. Narrows the rows by unit, by formatted time and by zone/address, then
        /// changes only the row whose stored IAlarm is the same object reference. The time filter
        /// formats with summer time 0, which matches rows added here because they store 0. If
        /// nothing matches, the update is dropped.
        /// </summary>
        private void UpdateAlarmSub(int unitid, DateTime dt, int zone, int address, string desc, eAlarmSource source, eAlarmState state, IAlarm ialm, bool fFourceAdd)
        {
            if (fFourceAdd == false)
            {
                DataRow[] rows = dtFireAlm.Select("WebServerID = '" + unitid.ToString() +
                        "' AND Dttm = '" + GetFormatedDate(dt, 0) +
                        "' AND ZoneAddr = '" + GetZoneAddr(zone, address) + "'");

                if (rows.Length > 0)
                {
                    foreach (DataRow row in rows)
                    {
                        if (row["iAlm"] == ialm)
                        {
                            // An empty description keeps the current text. If the text is still
                            // empty afterwards, the zone/address name fills it.
                            if (desc.Length > 0)
                            {
                                //既にテキスト表示になっている場合は変えないことにしたが、再び変更可能に。
                                row["TextMes"] = desc;
                            }
                            row["SrcName"] = GetAlmSourceStr(source);
                            row["State"] = GetAlmStateStr(state);
                            row["iAlm"] = ialm;
                            row["AlmImg"] = GetAlmImageStr(state);

                            {
                                if (((string)row["TextMes"]).Length <= 0)
                                {
                                    row["TextMes"] = GetZoneAddrName((string)row["RelationKey"]);
                                }
                            }
                            LogOutPut("[FIRE:CALL]UpdateAlarmSub: Update Alarm:" + ialm.TimeStamp + " " + ialm.Text + " " + ialm.State);
                        }
                    }

                    return;
                }
                return;
            }
            // Add path. Dttm is formatted from the row's own DttmDT and SummerTime values.
            // RelationKey joins unit and ZoneAddr, for example "3-012-005", in the same form as
            // SetupDataFromXML.
            DataRow row2 = dtFireAlm.NewRow();

            row2["AlmImg"] = GetAlmImageStr(state);
            row2["DttmDT"] = dt;
            row2["SummerTime"] = 0;
            row2["Dttm"] = GetFormatedDate((DateTime)row2["DttmDT"], (int)row2["SummerTime"]);
            row2["ZoneAddr"] = GetZoneAddr(zone, address);
            row2["WebServerID"] = unitid;
            row2["RelationKey"] = row2["WebServerID"] + "-" + row2["ZoneAddr"];

            row2["TextMes"] = desc;
            row2["SrcName"] = GetAlmSourceStr(source);
            row2["State"] = GetAlmStateStr(state);
            // New rows get status and ack flags of 2 and a reset flag of 1, so UpdateAllResetCheck
            // changes every row added here.
            row2["StsVisible"] = 2;
            row2["AckVisible"] = 2;
            row2["ResetVisible"] = 1;
            row2["ResetChecked"] = false;
            row2["iAlm"] = ialm;

            {
                // An alarm with no text shows the configured zone/address name. That name is empty
                // when SetupDataFromXML has no entry for the key.
                if (((string)row2["TextMes"]).Length <= 0)
                {
                    row2["TextMes"] = GetZoneAddrName((string)row2["RelationKey"]);
                }
            }
            dtFireAlm.Rows.Add(row2);
            LogOutPut("[FIRE:CALL]UpdateAlarmSub: Add Alarm:" + ialm.TimeStamp + " ZoneAddr=" + (string)row2["ZoneAddr"] + " " + ialm.Text + " " + ialm.State);


        }

        /// <summary>
        /// Returns the first matching name, or an empty string for an empty key, for no match, or
        /// after a logged exception. Keys built here hold only digits and '-', so quoting them
        /// inside the filter does not break it.
        /// </summary>
        private string GetZoneAddrName(string relKey)
        {
            string sRet = "";
            try
            {
                if (relKey.Length > 0)
                {
                    DataRow[] rows = dtZoneAddrName.Select("RelationKey = '" + relKey + "'");
                    for (int i = 0; i < rows.Length; i++)
                    {
                        sRet = (string)(rows[i]["ZonAddrName"]);
                        break;

                    }
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]GetZoneAddrName in FireAlmStateCtrl Error:" + e.Message);
            }
            return sRet;
        }

        /// <summary>
        /// Displays the enum member names directly; GetAlmSourceStr below does the same for
        /// sources.
        /// </summary>
        private string GetAlmStateStr(eAlarmState state)
        {
            return state.ToString();
        }
        private string GetAlmSourceStr(eAlarmSource source)
        {
            return source.ToString();
        }
        /// <summary>
        /// S0, S2, S3, S7, S8, S10 and S11 get the fire image, and S1, S4, S5, S6 and S9 get the
        /// pre-warning image. Any other state falls to the no-state image.
        /// </summary>
        private string GetAlmImageStr(eAlarmState state)
        {
            string imgPath;

            switch (state)
            {
                case eAlarmState.S0:        //火災
                    imgPath = imgFire;
                    break;
                case eAlarmState.S1:        //予報
                    imgPath = imgPreWarn;
                    break;
                case eAlarmState.S2:        //火災
                    imgPath = imgFire;
                    break;
                case eAlarmState.S3:        //火災
                    imgPath = imgFire;
                    break;
                case eAlarmState.S4:        //予報
                    imgPath = imgPreWarn;
                    break;
                case eAlarmState.S5:        //予報
                    imgPath = imgPreWarn;
                    break;
                case eAlarmState.S6:        //予報
                    imgPath = imgPreWarn;
                    break;
                case eAlarmState.S7:        //火災
                    imgPath = imgFire;
                    break;
                case eAlarmState.S8:        //火災ロック
                    imgPath = imgFire;
                    break;
                case eAlarmState.S9:        //火災ロック解除
                    imgPath = imgPreWarn;
                    break;
                case eAlarmState.S10:       //火災
                    imgPath = imgFire;
                    break;
                case eAlarmState.S11:       //火災
                    imgPath = imgFire;
                    break;

                default:
                    imgPath = imgNoState;
                    break;
            }
            return imgPath;

        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        private void dataGrid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        private void dataGridChild_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Asks for live video of the camera in the button's CommandParameter, starting at the
        /// selected alarm's DttmDT. It returns silently when the parameter or the grid selection is
        /// missing.
        /// </summary>
        private void btnLive_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnLive_Click in FireAlmStateCtrl");

            if ((Button)sender == null)
            {
                return;
            }
            object camid_object = ((Button)sender).CommandParameter;
            if (camid_object == null)
            {
                return;
            }
            DataRowView selectedRow = (DataRowView)dataGrid1.SelectedItem;
            if (selectedRow == null)
            {
                return;
            }

            VideoControlEventArgs ve = new VideoControlEventArgs();
            ve.control = eVideoControls.SelLive;
            ve.cameraId = camid_object.ToString();
            ve.startDate = (DateTime)selectedRow.Row["DttmDT"];

            OnVideoControl(ve);

        }


        /// <summary>
        /// Same checks as btnLive_Click, but asks for recorded playback from the selected alarm's
        /// time.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnPlay_Click in FireAlmStateCtrl");
            if ((Button)sender == null)
            {
                return;
            }
            object camid_object = ((Button)sender).CommandParameter;
            if (camid_object == null)
            {
                return;
            }

            DataRowView selectedRow = (DataRowView)dataGrid1.SelectedItem;
            if (selectedRow == null)
            {
                return;
            }
            VideoControlEventArgs ve = new VideoControlEventArgs();
            ve.control = eVideoControls.PlayRec;
            ve.cameraId = camid_object.ToString();
            ve.startDate = (DateTime)selectedRow.Row["DttmDT"];

            OnVideoControl(ve);

        }

        /// <summary>
        /// Sends acknowledge with unit, zone and address all 0, so it names no particular alarm.
        /// </summary>
        private void btnFireAck_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnFireAck_Click in FireAlmStateCtrl");
            FireAlarmControlEventArgs fse = new FireAlarmControlEventArgs();
            fse.control = eFireAlarmControls.Ack;
            fse.unitId = 0;
            fse.zone = 0;
            fse.addr = 0;
            OnFireAlarmControl(fse);
        }

        /// <summary>
        /// Expects a parameter shaped like RelationKey. "3-012-005" gives unit 3, zone 12, address
        /// 5. Any count of parts other than three is logged and dropped. A part that fails TryParse
        /// leaves that field at 0.
        /// </summary>
        private void btnFireReset_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnFireReset_Click in FireAlmStateCtrl");
            if ((Button)sender == null)
            {
                return;
            }
            object parmObj = ((Button)sender).CommandParameter;
            if (parmObj == null)
            {
                return;
            }

            string[] subParms = parmObj.ToString().Split(new char[] { '-' });
            if (subParms.Length != 3)
            {
                LogOutPut("[FIRE:CALL]btnFireReset_Click: Could not get information from command parameter.(" + parmObj.ToString() + ")");
                return;
            }

            FireAlarmControlEventArgs fse = new FireAlarmControlEventArgs();
            fse.control = eFireAlarmControls.Reset;
            fse.unitId = 0;
            fse.zone = 0;
            fse.addr =0;
            int iParam = 0;
            Int32.TryParse(subParms[iParam++], out fse.unitId);
            Int32.TryParse(subParms[iParam++], out fse.zone);
            Int32.TryParse(subParms[iParam++], out fse.addr);

            OnFireAlarmControl(fse);

        }

        /// <summary>
        /// Applies the header checkbox to the rows on the UI thread.
        /// </summary>
        private void chkAllSelect_Click(object sender, RoutedEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                UpdateAllResetCheck();
            }
            else
            {
                Action deleteDelegate = new Action(() => { UpdateAllResetCheck(); });
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, deleteDelegate);
            }

        }

        /// <summary>
        /// An indeterminate header is forced to false first, so a click on a mixed state clears the
        /// rows.
        /// </summary>
        private void UpdateAllResetCheck()
        {
            if (chkAllSelect.IsChecked == null)
            {
                chkAllSelect.IsChecked = false;
            }

            foreach (DataRow row in dtFireAlm.Rows)
            {
                if ((int)row["ResetVisible"] == 1) 
                {
                    row["ResetChecked"] = chkAllSelect.IsChecked;
                }
            }
        }

        /// <summary>
        /// A row checkbox changed, so the header is recomputed from the rows.
        /// </summary>
        private void ResetCheck_Click(object sender, RoutedEventArgs e)
        {
            UpdateAllResetCheckByEvent();
        }
        private void UpdateAllResetCheckByEvent()
        {
            if (Dispatcher.CheckAccess())
            {
                UpdateAllResetCheckByEventSub();
            }
            else
            {
                Action deleteDelegate = new Action(() => { UpdateAllResetCheckByEventSub(); });
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, deleteDelegate);
            }
        }

        /// <summary>
        /// Three-state header. No checked rows (including an empty table) gives false, all rows
        /// checked gives true, and a mix gives null (indeterminate).
        /// </summary>
        private void UpdateAllResetCheckByEventSub()
        {
            string sAll = "ResetChecked = true";
            DataRow[] dra = dtFireAlm.Select(sAll);
            if (dra.Length == 0)
            {
                chkAllSelect.IsChecked = false;
            }
            else if (dra.Length == dtFireAlm.Rows.Count)
            {
                chkAllSelect.IsChecked = true;
            }
            else
            {
                chkAllSelect.IsChecked = null;
            }
            dra = null;
        }

        /// <summary>
        /// Raises one Reset event for each checked row, in the grid's current sort order. Rows
        /// whose key does not split into three parts are skipped without a log. An exception on one
        /// row is logged and the loop goes on.
        /// </summary>
        private void btnFireAllReset_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnFireAllReset_Click in FireAlmStateCtrl");

            string sChecked = "ResetChecked = true";
            DataRow[] selectRows = dtFireAlm.Select(sChecked, GetSortString());
            foreach(DataRow dr in selectRows)
            {
                //RelationKeyからInt型に変換してFireAlarmControlEventArgsに設定する。
                try
                {
                    string[] subParms = dr["RelationKey"].ToString().Split(new char[] { '-' });
                    if (subParms.Length == 3)
                    {
                        FireAlarmControlEventArgs fse = new FireAlarmControlEventArgs();
                        fse.control = eFireAlarmControls.Reset;
                        fse.unitId = 0;
                        fse.zone = 0;
                        fse.addr = 0;
                        int iParam = 0;
                        Int32.TryParse(subParms[iParam++], out fse.unitId);
                        Int32.TryParse(subParms[iParam++], out fse.zone);
                        Int32.TryParse(subParms[iParam++], out fse.addr);

                        OnFireAlarmControl(fse);
                    }
                }
                catch (Exception ex)
                {
                    LogOutPut("[FIRE:Exception]btnFireAllReset_Click in FireAlmStateCtrl Error:" + ex.Message);
                }
            }

        }


        /// <summary>
        /// Raises FireAlarmControl only when a handler is attached; OnVideoControl below works the
        /// same way for VideoControl.
        /// </summary>
        protected virtual void OnFireAlarmControl(FireAlarmControlEventArgs e)
        {
            if (FireAlarmControl != null)
                FireAlarmControl(this, e);
        }

        protected virtual void OnVideoControl(VideoControlEventArgs e)
        {
            if (VideoControl != null)
                VideoControl(this, e);
        }

        //--sort関連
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

        private void StateSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTSTATE);
        }
        private void SvrSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTWEBSVR);
        }


        /// <summary>
        /// Flips the direction of the clicked column. SetSortFlag resets every other column to
        /// descending, so the first click on a new column sorts it ascending and a second click
        /// sorts it descending. It then re-applies the sort, rebinds the grid and highlights the
        /// header.
        /// </summary>
        private void SortClickCommon(int SortFlagType)
        {
            DataView dView = dsFireAlm.Tables["FireAlarm"].DefaultView;

            _selectedSortFlag = SortFlagType;

            if (_isSortAsc[SortFlagType])
            {
                SetSortFlag(SortFlagType, false);   //downarrow
            }
            else
            {
                SetSortFlag(SortFlagType, true);    //uparrow
            }
            dView.Sort = GetSortString();
            this.dataGrid1.DataContext = dsFireAlm.Tables["FireAlarm"];
            DisplayBorderLine(SortFlagType);
        }

        /// <summary>
        /// Type 0 shows the down arrow, and any other value shows the up arrow.
        /// </summary>
        private void ChangeSortImage(Image control, int type)
        {
            BitmapImage bi = new BitmapImage();

            if (type == 0)
            {
                bi.BeginInit();
                bi.UriSource = new Uri("../Images/sort_down.PNG", UriKind.Relative);
                bi.EndInit();
            }
            else
            {
                bi.BeginInit();
                bi.UriSource = new Uri("../Images/sort_up.PNG", UriKind.Relative);
                bi.EndInit();
            }
            control.Source = bi;
        }

        /// <summary>
        /// The image array must follow the SortFlags order, for example index 1 is the server
        /// header. Out-of-range flags return before any state changes.
        /// </summary>
        private void SetSortFlag(int SortFlagType, bool flagVal)
        {
            Image[] imgs = new Image[(int)SortFlags.SORTLAST];
            int ind = 0;

            if (SortFlagType >= (int)SortFlags.SORTLAST)
            {
                return;
            }
            imgs[0] = m_dateImage;
            imgs[1] = m_svrImage;
            imgs[2] = m_zoneImage;
            imgs[3] = m_textImage;
            imgs[4] = m_sourceImage;
            imgs[5] = m_stateImage;

            for (int i = 0; i < imgs.Length; i++)
            {
                if (i == SortFlagType)
                {
                    if (flagVal == true)
                    {
                        ind = 1;
                    }
                    else
                    {
                        ind = 0;
                    }
                    _isSortAsc[i] = flagVal;
                    ChangeSortImage(imgs[i], ind);

                }
                else
                {
                    _isSortAsc[i] = false;

                    ChangeSortImage(imgs[i], 0);

                }
            }

        }

        /// <summary>
        /// Builds the primary key first, then adds every other column in enum order as a
        /// tie-breaker. With zone ascending it gives "ZoneAddr  ASC , DttmDT  DESC , WebServerID
        /// DESC , TextMes  DESC , SrcName  DESC , State  DESC". The double spaces come from the
        /// trailing space in each key name.
        /// </summary>
        private string GetSortString()
        {
            string sort;
            string strAsc = "ASC";
            sort = GetSortKeyName(_selectedSortFlag);
            sort += " ";
            if (_isSortAsc[_selectedSortFlag])
            {
                strAsc = "ASC";
            }
            else
            {
                strAsc = "DESC";
            }
            sort += strAsc;

            for (int ind = 0; ind < (int)SortFlags.SORTLAST; ind++)
            {
                if (ind != _selectedSortFlag)
                {
                    sort += " , ";


                    sort += GetSortKeyName(ind);
                    sort += " ";
                    if (_isSortAsc[ind])
                    {
                        strAsc = "ASC";
                    }
                    else
                    {
                        strAsc = "DESC";
                    }
                    sort += strAsc;
                }
            }
            return sort;
        }

        /// <summary>
        /// Maps a flag to its column name, with a trailing space. A value outside the six cases
        /// gives an empty string.
        /// </summary>
        private string GetSortKeyName(int SortFlagType)
        {
            string sortKey = "";
            switch (SortFlagType)
            {
                case (int)SortFlags.SORTTIME:
                    sortKey = "DttmDT ";
                    break;
                case (int)SortFlags.SORTWEBSVR:
                    sortKey = "WebServerID ";
                    break;
                case (int)SortFlags.SORTZONE:
                    sortKey = "ZoneAddr ";
                    break;
                case (int)SortFlags.SORTTEXT:
                    sortKey = "TextMes ";
                    break;
                case (int)SortFlags.SORTSOURCE:
                    sortKey = "SrcName ";
                    break;
                case (int)SortFlags.SORTSTATE:
                    sortKey = "State ";
                    break;
            }
            return sortKey;
        }
 
        /// <summary>
        /// Colours the chosen header border light cyan and every other Border in baseGrid black.
        /// The border numbers do not follow the enum order; for example, the server column uses
        /// border6. Unknown flags return without changing anything, and exceptions are swallowed.
        /// </summary>
        private void DisplayBorderLine(int SortFlagType)
        {
            Border bd = null;

            try
            {
                switch (SortFlagType)
                {
                    case (int)SortFlags.SORTTIME:
                        bd = border1;
                        break;
                    case (int)SortFlags.SORTWEBSVR:
                        bd = border6;
                        break;
                    case (int)SortFlags.SORTZONE:
                        bd = border2;
                        break;
                    case (int)SortFlags.SORTTEXT:
                        bd = border3;
                        break;
                    case (int)SortFlags.SORTSOURCE:
                        bd = border4;
                        break;
                    case (int)SortFlags.SORTSTATE:
                        bd = border5;
                        break;
                    default:
                        return;

                }
                foreach (object obj in baseGrid.Children)
                {
                    if (obj is Border)
                    {
                        if (obj == bd)
                        {
                            ((Border)obj).BorderBrush = System.Windows.Media.Brushes.LightCyan;
                        }
                        else
                        {
                            ((Border)obj).BorderBrush = System.Windows.Media.Brushes.Black;
                        }
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Reformats every stored Dttm when the format changes. UpdateAlarmSub matches rows by a
        /// freshly formatted date, so stale strings would stop those matches.
        /// </summary>
        public string DayFormat
        {
            get { return _dayFormat; }
            set
            {
                _dayFormat = value;
                if (dtFireAlm.Rows.Count > 0)
                {
                    foreach (DataRow row in dtFireAlm.Rows)
                    {
                        row["Dttm"] = GetFormatedDate((DateTime)row["DttmDT"], (int)row["SummerTime"]); 
                    }
                }
            }
        }


        /// <summary>
        /// Formats with the culture for LangType and returns an empty string for an unknown
        /// LangType. With summertime 1 and the default format, " HH" becomes "*HH", giving
        /// "dd/MMM/yyyy   *HH:mm:ss"; the '*' is printed as is. Formats ending in "tt" mark " hh"
        /// instead. With summertime 0, any '*' becomes a space again.
        /// </summary>
        private string GetFormatedDate(DateTime dttm, int summertime)
        {
            string sFmt = _dayFormat;
            string sLang = null;
            string sDate = "";
            switch (LangType)
            {
                case (int)eLangType.ET_ENGLISH:
                    sLang = "en-US";
                    break;
                case (int)eLangType.ET_CHINESE:
                    sLang = "zh-cn";
                    break;
                case (int)eLangType.ET_JAPANESE:
                    sLang = "ja-JP";
                    break;
                case (int)eLangType.ET_ENGLISH_UK:
                    sLang = "en-GB";
                    break;
                default:
                    return sDate;
            }
            if (summertime == 1)
            {
                if (sFmt.Contains("*") == false)
                {
                    if (sFmt.EndsWith("tt") == true)
                    {
                        sFmt = sFmt.Replace(" hh", "*hh");
                    }
                    else
                    {
                        sFmt = sFmt.Replace(" HH", "*HH");
                    }
                }
            }
            else
            {
                if (sFmt.Contains("*") == true)
                {
                    sFmt = sFmt.Replace("*", " ");
                }
            }
            sDate = dttm.ToString(sFmt, new CultureInfo(sLang));
            return sDate;
        }
        //--panel等の表示系

        public void PanelOpenAnimation()
        {
            Storyboard c_story = new Storyboard();
            DoubleAnimation widthAim = new DoubleAnimation()
            {
                From = val_base, To = m_dblSelectedWidth, Duration = TimeSpan.FromMilliseconds(ani_time),
            };

            Storyboard.SetTargetProperty(widthAim, new PropertyPath("Width", new object[0]));
            c_story.Children.Add(widthAim);
            widthAim = null;
            this.fr_astsctrl.BeginStoryboard(c_story);
            c_story.Children.Clear();
            c_story = null;
 

        }

        /// <summary>
        /// Shrinks the Width to 0. The Completed handler hides the control once the animation ends.
        /// </summary>
        public void PanelCloseAnimation()
        {
            Storyboard c_story = new Storyboard();
            c_story.Completed += new EventHandler(close_story_Completed);
            DoubleAnimation widthAim = new DoubleAnimation()
            {
                From = m_dblSelectedWidth,
                To = val_base,
                Duration = TimeSpan.FromMilliseconds(ani_time)
            };

            Storyboard.SetTargetProperty(widthAim, new PropertyPath("Width", new object[0]));
            c_story.Children.Add(widthAim);
            this.fr_astsctrl.BeginStoryboard(c_story);
        }
        /// <summary>
        /// Removing a newly created delegate works because delegates with the same target and
        /// method compare equal.
        /// </summary>
        void close_story_Completed(object sender, EventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            Storyboard c_story = sender as Storyboard;
            if (c_story != null)
            {
                c_story.Completed -= new EventHandler(close_story_Completed);
                c_story.Children.Clear();
                c_story = null;
            }
        }

        /// <summary>
        /// Stores the width used by later open and close animations, then animates from the current
        /// width to wd. The target is found by the name "fr_astsctrl" in this control's scope.
        /// </summary>
        public void SetWidth(double wd)
        {
            m_dblSelectedWidth = wd;
            Storyboard c_story = new Storyboard();
            Duration c_dur = new Duration(TimeSpan.FromMilliseconds(ani_time));

            DoubleAnimation widthAim = new DoubleAnimation(m_dblSelectedWidth, c_dur);
            Storyboard.SetTargetProperty(widthAim, new PropertyPath(UserControl.WidthProperty));
            Storyboard.SetTargetName(widthAim, "fr_astsctrl");
            c_story.Children.Add(widthAim);
            widthAim = null;

            this.BeginStoryboard(c_story);
            c_story.Children.Clear();
            c_story = null;
           
        }

        /// <summary>
        /// Keeps grid column index 4 as wide as the border3 header, which DisplayBorderLine uses
        /// for the text sort column.
        /// </summary>
        private void border3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.dataGrid1.Columns[4].Width = this.border3.ActualWidth;
        }
    }
}
