/*
 * Shows fire-alarm faults for one or more units in a WPF data grid, with the cameras tied to each
 * fault as child rows, and turns user clicks into acknowledge and video requests. Fault rows
 * arrive through UpdateFault, which maps list change notifications onto adding, updating and
 * deleting rows in dtFault. SetupDataFromXML fills dtFaultCameras from the server XML, and
 * UpdateCamToRec then decides which cameras get a playback icon. Both tables live in one DataSet
 * and are joined by a RelationKey made of unit ID, dash, and zero-padded zone and address. Table
 * edits that may come from another thread are run synchronously on the dispatcher, and
 * acknowledgements and camera requests leave the control only through the FaultControl and
 * VideoControl events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using CALRIVEX.Lib.XML;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// FaultStateCtrl.xaml の相互作用ロジック
    /// </summary>
    public partial class FaultStateCtrl : UserControl
    {
        /// <summary>
        /// Raised with Ack requests for a single selected fault or for every ticked fault; handlers
        /// receive this control as sender.
        /// </summary>
        public delegate void FaultControlEventHandler(object sender, FaultControlEventArgs e);
        public event FaultControlEventHandler FaultControl;
        /// <summary>
        /// Raised when a camera's live or playback button is pressed, carrying the camera ID and
        /// the selected fault's time.
        /// </summary>
        public delegate void VideoControlEventHandler(object sender, VideoControlEventArgs e);
        public event VideoControlEventHandler VideoControl;

        /// <summary>
        /// Relative image paths stored in each fault row's FaultImg column; GetFaultImageStr picks
        /// between them by fault state.
        /// </summary>
        private const string imgFault = "..\\Images\\asm970_faultcount.png";
        private const string imgNoState = "..\\Images\\asm970_nostate.png";

        /// <summary>
        /// Selects the culture GetFormatedDate uses: 0 en-US, 1 zh-cn, 2 ja-JP, 3 en-GB; any other
        /// value makes every formatted date an empty string.
        /// </summary>
        public int LangType { get; set; }
        /// <summary>
        /// Server data source; while it is null, SetupDataFromXML only clears the cameras and
        /// UpdateCamToRec does nothing.
        /// </summary>
        public XMLServerInfo XML_INFO { get; set; }

        // クラス内変数
        DataSet dsFault = new DataSet();
        /// <summary>
        /// Fault rows, one per IFault object, bound to dataGrid1; WebServerID holds the unit ID as
        /// text, so filters compare it as a quoted string.
        /// </summary>
        DataTable dtFault = new DataTable("Faults");
        /// <summary>
        /// Camera rows linked to faults by RelationKey; only SetupDataFromXML fills this table, and
        /// it clears it first on each call.
        /// </summary>
        DataTable dtFaultCameras = new DataTable("FaultCameras");
        /// <summary>
        /// Target width for the open, close and resize animations; SetWidth replaces it.
        /// </summary>
        private double m_dblSelectedWidth = 1270;
        /// <summary>
        /// Indexes into _isSortAsc and the header icons; SORTLAST is the count of sortable columns
        /// (five), not a column itself.
        /// </summary>
        private enum SortFlags { SORTTIME = 0, SORTWEBSVR, SORTZONE, SORTTEXT, SORTSTATE, SORTLAST };
        /// <summary>
        /// One ascending flag per sortable column; SetSortFlag keeps at most one of them true.
        /// </summary>
        private bool[] _isSortAsc;
        /// <summary>
        /// Primary sort column; it starts at 0, so the first sort is by time.
        /// </summary>
        private int _selectedSortFlag;
        /// <summary>
        /// Animation length in milliseconds.
        /// </summary>
        private const double ani_time = 100;
        private const double val_base = 0;
        private const double val_width = 1270;
        private const double val_height = 880;
        /// <summary>
        /// Custom DateTime format for the Dttm column; GetFormatedDate may swap the space before
        /// the hour for an asterisk.
        /// </summary>
        private string _dayFormat = "dd/MMM/yyyy    HH:mm:ss";

        public event EventHandler onLogOutput;
        /// <summary>
        /// Passes the log line as the sender argument with null event args; without a subscriber
        /// the message is dropped.
        /// </summary>
        private void LogOutPut(string logMes)
        {
            if (onLogOutput != null)
            {
                onLogOutput(logMes, null);
            }
        }

        /// <summary>
        /// Rebuilds the camera table from XML_INFO: it clears the table, adds one row per camera ID
        /// in each zone-address entry, then refreshes the play icons.
        /// </summary>
        public void SetupDataFromXML()
        {
            LogOutPut("[FIRE:CALL]SetupDataFromXML in FaultStateCtrl");

            // remove all current cams in fault list
            DeleteAllCameras();

            // Clearing runs before this check, so a null XML_INFO leaves the camera table empty
            // rather than stale.
            if (XML_INFO == null)
                return;

            try
            {
                foreach (ZoneAddressInfo data in XML_INFO.zoneAddrInfoList)
                {
                    // Builds the same key UpdateFaultSub gives a fault row, e.g. unit 7, zone 5,
                    // address 42 gives "7-005-042", so these cameras show under that fault through
                    // the FireAlmToCam relation.
                    string zoneaddr = GetZoneAddr(data.zone, data.addr);
                    string relkey = data.fireAlarmUnitID.ToString() + "-" + zoneaddr;
                    foreach (string lcam in data.camLIDList)
                    {
                        DataRow row = dtFaultCameras.NewRow();
                        row["RelationKey"] = relkey;
                        // The camera ID string goes into the uint Camera column and the DataTable
                        // converts it; a non-numeric ID throws, the catch logs it and the
                        // remaining entries are skipped.
                        row["Camera"] = lcam;
                        row["CameraName"] = lcam;

                        // icons
                        row["HasCameraIcon"] = 1;
                        row["HasPlayIcon"] = 1;     // open by default to capture recorders
                        row["DownCheckVisible"] = 0;    // don't allow ack all

                        dtFaultCameras.Rows.Add(row);
                    }
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]SetupDataFromXML in FaultStateCtrl Error:" + e.Message);
            }

            // Runs even after an exception above, so icons are refreshed for whatever rows were
            // added.
            UpdateCamToRec();
            LogOutPut("[FIRE:CALL]SetupDataFromXML in FaultStateCtrl Finished");
        }

        /// <summary>
        /// Clears all camera rows on the UI thread; a caller on another thread blocks until the
        /// dispatcher has run the work at Render priority.
        /// </summary>
        private void DeleteAllCameras()
        {
            if (Dispatcher.CheckAccess())
            {
                DeleteAllCamerasSub();
                return;
            }

            Action work = () =>
            {
                DeleteAllCamerasSub();
            };

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, work);
        }

        private void DeleteAllCamerasSub()
        {
            try
            {
                if (dtFaultCameras.Rows.Count > 0)
                {
                    // Select() returns an array snapshot, so rows can be removed while iterating
                    // without changing the collection being walked.
                    Array.ForEach(dtFaultCameras.Select(), row => dtFaultCameras.Rows.Remove(row));
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]DeleteAllCamerasSub in FaultStateCtrl Error:" + e.Message);
            }
        }

        /// <summary>
        /// Sets HasPlayIcon to 1 on each camera row when a recorder can be found for its camera and
        /// to 0 otherwise; all errors are logged and end the pass.
        /// </summary>
        public void UpdateCamToRec()
        {
            if (XML_INFO == null)
                return;

            try
            {
                // ToTable copies the view into a new table (the argument is only the new table's
                // name), so the loop walks a copy while the rows in dtFaultCameras are edited.
                DataTable distTableOfCam = dtFaultCameras.DefaultView.ToTable("Camera");
                foreach (DataRow alcamrow in distTableOfCam.Select())
                {
                    uint lcam;
                    uint local;
                    uint remote;
                    bool fHasRec = false;
                    lcam = (uint)alcamrow["Camera"];
                    // In global mode the whole ID is the remote camera and local is 0; otherwise
                    // the ID packs a unit above 100000, e.g. 300012 gives local 3 and remote 12.
                    if (XML_INFO.isGlobal)
                    {
                        local = 0;
                        remote = (uint)alcamrow["Camera"];
                    }
                    else
                    {
                        local = lcam / 100000;
                        remote = lcam % 100000;
                    }

                    // Local 0 means no unit is encoded, so IsCameraHasRec searches across units;
                    // otherwise only the encoded unit is asked.
                    if (local == 0)
                    {
                        fHasRec = IsCameraHasRec(remote);
                    }
                    else if (XML_INFO.getRecorderInfo(unchecked((int)local), unchecked((int)remote)) != null)
                    {
                        fHasRec = true;
                    }
                    else
                    {
                        fHasRec = false;
                    }

                    // Every row with this camera ID gets the same flag, since one camera can be
                    // listed under several zone addresses.
                    foreach (DataRow camrow in dtFaultCameras.Select("Camera = " + lcam.ToString()))
                    {
                        if (fHasRec)
                        {
                            camrow["HasPlayIcon"] = 1;
                        }
                        else
                        {
                            camrow["HasPlayIcon"] = 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]UpdateCamToRec in FaultStateCtrl Error:" + e.Message);
            }
        }

        /// <summary>
        /// Returns true as soon as any unit has recorder info for the camera: first the own unit,
        /// then each Unit element from the structure list.
        /// </summary>
        private bool IsCameraHasRec(uint lcam)
        {
            bool fHasRec = false;

            // check in local web server
            int unitid = XML_INFO.UnitID;
            // A hit on the own unit returns before the structure list is requested at all.
            if (XML_INFO.getRecorderInfo(unitid, unchecked((int)lcam)) != null)
            {
                fHasRec = true;
            }

            if (fHasRec)
                return fHasRec;

            // check in remote web server
            ResultDat retstr = XML_INFO.getStructureList(0, 0, unitid);
            if (retstr.ErrorCode != -1)
            {
                var enumerable = from query in System.Xml.Linq.XElement.Parse(retstr.XmlData).Descendants("Unit")
                                 select query;
                foreach (System.Xml.Linq.XElement el in enumerable)
                {
                    try
                    {
                        // get webserver id from node
                        int tmpID = (int)el.Attribute("UnitID");

                        // The own unit was already checked above.
                        if (tmpID == unitid)
                            continue;

                        if (XML_INFO.getRecorderInfo(tmpID, unchecked((int)lcam)) != null)
                        {
                            fHasRec = true;
                        }

                        // Stops at the first unit that has the recorder.
                        if (fHasRec)
                            break;
                    }
                    catch
                    {
                        continue;
                    }
                }
            }

            return fHasRec;
        }

        /// <summary>
        /// Removes only the fault rows of the given unit; camera rows stay as they are.
        /// </summary>
        public void ClearTable(int unitID)
        {
            DeleteAll(unitID);
        }
        public FaultStateCtrl()
        {
            InitializeComponent();

            // Must be allocated before InitTable, which calls GetSortString and indexes this
            // array.
            _isSortAsc = new bool[(int)SortFlags.SORTLAST];
            LangType = 0;

            InitTable();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void InitTable()
        {
            // Invariant culture keeps filter and sort string comparisons independent of the
            // machine's culture.
            dsFault.Locale = System.Globalization.CultureInfo.InvariantCulture;
            dtFault.Locale = System.Globalization.CultureInfo.InvariantCulture;

            dtFault.Columns.Add("FaultImg", typeof(string));
            dtFault.Columns.Add("Dttm", typeof(string));
            dtFault.Columns.Add("DttmDT", typeof(System.DateTime));
            dtFault.Columns.Add("SummerTime", typeof(int));
            dtFault.Columns.Add("WebServerID", typeof(string));
            dtFault.Columns.Add("ZoneAddr", typeof(string));
            dtFault.Columns.Add("RelationKey", typeof(string));
            dtFault.Columns.Add("TextMes", typeof(string));
            dtFault.Columns.Add("State", typeof(string));
            // State cell's visibility flag
            dtFault.Columns.Add("StsVisible", typeof(int));
            // Ack button's visibility flag
            dtFault.Columns.Add("AckVisible", typeof(int));
            // ack check-box checked flag
            dtFault.Columns.Add("AckChecked", typeof(bool));
            // Holds the IFault object itself, used for reference matching in updates and deletes
            // and passed on in Ack requests.
            dtFault.Columns.Add("iFlt", typeof(PEW.FSTE.IMsgDev.IFault));

            dtFaultCameras.Locale = System.Globalization.CultureInfo.InvariantCulture;
            dtFaultCameras.Columns.Add("RelationKey", typeof(string));
            dtFaultCameras.Columns.Add("Camera", typeof(uint));
            dtFaultCameras.Columns.Add("CameraName", typeof(string));
            // camera icon
            dtFaultCameras.Columns.Add("HasCameraIcon", typeof(int));
            // play icon
            dtFaultCameras.Columns.Add("HasPlayIcon", typeof(int));
            // down check box visible
            dtFaultCameras.Columns.Add("DownCheckVisible", typeof(int));

            dsFault.Tables.Add(dtFault);
            dsFault.Tables.Add(dtFaultCameras);

            // createConstraints is false, so no unique or foreign key constraint is added: fault
            // keys may repeat and camera rows may exist with no matching fault.
            dsFault.Relations.Add(new DataRelation("FireAlmToCam",
                                                    dsFault.Tables["Faults"].Columns["RelationKey"],
                                                    dsFault.Tables["FaultCameras"].Columns["RelationKey"],
                                                    false));

            // With all flags false and time selected, the first sort is newest time first, then
            // every other column descending.
            dsFault.Tables["Faults"].DefaultView.Sort = GetSortString();
            dataGrid1.DataContext = dsFault.Tables["Faults"];
        }

        /// <summary>
        /// Maps one fault list change of a unit onto the table, then syncs the select-all box;
        /// exceptions are logged and the method returns true in every case.
        /// </summary>
        public bool UpdateFault(FaultListChangedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]UpdateFault in FaultStateCtrl UnitID=" + e.UnitID.ToString()
                                + " FaultListCount=" + e.Faults.Count
                                + " ListChangedType=" + e.list_ListChangedType.ToString()
                                + " NewIndex=" + e.list_NewIndex.ToString()
                                + " OldIndex=" + e.list_OldIndex.ToString());
            try
            {
                switch (e.list_ListChangedType)
                {
                    // A reset replaces the unit's rows with the whole list as forced adds; only
                    // the first zone address of each fault is shown, and a fault without one gets
                    // zone 0, address 0, shown as "000-000".
                    case System.ComponentModel.ListChangedType.Reset:
					{
						// adjust from high speed fault spiking
						// it doesn't notify new index if even on the first item.
						DeleteAll(e.UnitID);
						for (int i = 0; i < e.Faults.Count; i++)
						{
							PEW.FSTE.IMsgDev.IFault ifault = e.Faults[i];
							if (ifault.ZoneAddresses != null && ifault.ZoneAddresses.Length > 0 && ifault.ZoneAddresses[0] != null)
							{
								UpdateFault(e.UnitID, ifault.TimeStamp, ifault.ZoneAddresses[0].Zone, ifault.ZoneAddresses[0].Address, ifault.Description, ifault.State, ifault, true);
							}
							else
							{
								UpdateFault(e.UnitID, ifault.TimeStamp, 0, 0, ifault.Description, ifault.State, ifault, true);
							}
						}
						break;
					}
                    case System.ComponentModel.ListChangedType.ItemAdded:
                        if (true)
                        {
                            // The new item is read at list_NewIndex and always inserted as a fresh
                            // row, even if the same object is already shown.
                            PEW.FSTE.IMsgDev.IFault ifault = e.Faults[e.list_NewIndex];
                            if (ifault.ZoneAddresses != null && ifault.ZoneAddresses.Length > 0 && ifault.ZoneAddresses[0] != null)
                            {
                                UpdateFault(e.UnitID, ifault.TimeStamp, ifault.ZoneAddresses[0].Zone, ifault.ZoneAddresses[0].Address, ifault.Description, ifault.State, ifault, true);
                            }
                            else
                            {
                                UpdateFault(e.UnitID, ifault.TimeStamp, 0, 0, ifault.Description, ifault.State, ifault, true);
                            }
                        }
                        break;
                    case System.ComponentModel.ListChangedType.ItemChanged:
                        if (true)
                        {
                            // With fFourceAdd false only existing rows holding this same IFault
                            // object are updated; nothing is added if none matches.
                            PEW.FSTE.IMsgDev.IFault ifault = e.Faults[e.list_NewIndex];
                            if (ifault.ZoneAddresses != null && ifault.ZoneAddresses.Length > 0 && ifault.ZoneAddresses[0] != null)
                            {
                                UpdateFault(e.UnitID, ifault.TimeStamp, ifault.ZoneAddresses[0].Zone, ifault.ZoneAddresses[0].Address, ifault.Description, ifault.State, ifault, false);
                            }
                            else
                            {
                                UpdateFault(e.UnitID, ifault.TimeStamp, 0, 0, ifault.Description, ifault.State, ifault, false);
                            }
                        }
                        break;
                    case System.ComponentModel.ListChangedType.ItemDeleted:
                        // The notification carries no removed item, so the row is found by
                        // comparing the unit's rows against the remaining list.
                        DeleteOneIfNotExistsInList(e);
                        break;
                }
            }
            catch (Exception dbgE)
            {
                LogOutPut("[FIRE:Exception]UpdateFault in FaultStateCtrl Error:" + dbgE.Message);
            }
            // Rows may have been added or removed, so the header check box state is recomputed.
            UpdateAllAckCheckByEvent();

            return true;
        }

        /// <summary>
        /// Attaches dtFault to the grid or detaches it, on the UI thread.
        /// </summary>
        private void BindDataGrid(bool fBind)
        {
            if (Dispatcher.CheckAccess())
            {
                BindDataGridSub(fBind);
                return;
            }

            Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Render, 
                new Action(() => { BindDataGridSub(fBind); }));
        }

        private void BindDataGridSub(bool fBind)
        {
            if (fBind)
            {
                dataGrid1.DataContext = dtFault;
            }
            else
            {
                dataGrid1.DataContext = null;
            }
        }

        /// <summary>
        /// Removes the unit's fault rows on the UI thread, blocking a background caller until done.
        /// </summary>
        private void DeleteAll(int unitid)
        {
            if (Dispatcher.CheckAccess())
            {
                DeleteAllSub(unitid);
                return;
            }

            Action work = () =>
            {
                DeleteAllSub(unitid);
            };

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, work);
        }

        private void DeleteAllSub(int unitid)
        {
            try
            {
                if (dtFault.Rows.Count > 0)
                {
                    LogOutPut("[FIRE:CALL]DeleteAllSub in FaultStateCtrl");
                    // Unit 7 gives the filter WebServerID = '7', matching the text the int was
                    // stored as; the array snapshot allows removal while iterating.
                    Array.ForEach(dtFault.Select("WebServerID = '" + unitid.ToString() + "'"), row => dtFault.Rows.Remove(row));
                }
            }
            catch (Exception e)
            {
                LogOutPut("[FIRE:Exception]DeleteAllSub in FaultStateCtrl Error:" + e.Message);
            }
        }

        private void DeleteOneIfNotExistsInList(FaultListChangedEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                DeleteOneIfNotExistsInListSub(e);
                return;
            }

            Action work = () =>
            {
                DeleteOneIfNotExistsInListSub(e);
            };

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, work);
        }

        private void DeleteOneIfNotExistsInListSub(FaultListChangedEventArgs e)
        {
            try
            {
                if (e == null)
                    return;

                // Removes the first row of the unit whose fault object is no longer in e.Faults,
                // and only that one, matching a single ItemDeleted notification.
                DataRow[] drArray = dtFault.Select("WebServerID = '" + e.UnitID.ToString() + "'");
                if (drArray.Length > 0)
                {
                    foreach (DataRow dr in drArray)
                    {
                        PEW.FSTE.IMsgDev.IFault iflt = (PEW.FSTE.IMsgDev.IFault)(dr["iFlt"]);
                        if (e.Faults.IndexOf(iflt) < 0)
                        {
                            LogOutPut("[FIRE:CALL]DeleteOneIfNotExistsInListSub: Delete Fault:" + iflt.TimeStamp + " " + iflt.Description + " " + iflt.State);
                            dtFault.Rows.Remove(dr);
                            break;
                        }
                    }
                }
            }
            catch (Exception dbgE)
            {
                LogOutPut("[FIRE:Exception]DeleteOneIfNotExistsInListSub in FaultStateCtrl Error:" + dbgE.Message);
            }
        }

        /// <summary>
        /// Zero-pads both parts to at least three digits: zone 5, address 42 gives "005-042";
        /// values above 999 keep all their digits and a negative value keeps its minus sign.
        /// </summary>
        private string GetZoneAddr(int zone, int address)
        {
            string tmp = zone.ToString("D3") + "-";
            tmp += address.ToString("D3");
            return tmp;
        }

        /// <summary>
        /// Runs the row update on the UI thread; a caller on another thread blocks until it
        /// finishes.
        /// </summary>
        private void UpdateFault(int unitid, DateTime dt, int zone, int address, string desc, PEW.FSTE.IMsgDev.FaultState state, PEW.FSTE.IMsgDev.IFault iflt, bool fFourceAdd)
        {
            if (Dispatcher.CheckAccess())
            {
                UpdateFaultSub(unitid, dt, zone, address, desc, state, iflt, fFourceAdd);
                return;
            }

            Action work = () =>
            {
                UpdateFaultSub(unitid, dt, zone, address, desc, state, iflt, fFourceAdd);
            };

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, work);
        }

		/// <summary>
		/// With fFourceAdd true a new row is always inserted; with false the unit's rows holding
		/// this IFault are updated in place.
		/// </summary>
		private void UpdateFaultSub(int unitid, DateTime dt, int zone, int address, string desc, PEW.FSTE.IMsgDev.FaultState state, PEW.FSTE.IMsgDev.IFault iflt, bool fFourceAdd)
		{
        if (iflt == null)
            return;

            if (! fFourceAdd)//when add new, it's better to compare fourcely
            {
                DataRow[] drArray = dtFault.Select("WebServerID = '" + unitid.ToString() + "'");
                if (drArray.Length > 0)
                {
                    foreach (DataRow dr in drArray)
                    {
                        // dr["iFlt"] is typed object, so == compares references: only the very
                        // same IFault instance matches.
                        if (dr["iFlt"] == iflt)
                        {
                            // An empty description keeps the earlier text.
                            if (desc.Length > 0)
                            {
                                dr["TextMes"] = desc;
                            }
                            dr["State"] = GetFaultStateStr(state);
                            dr["iFlt"] = iflt;
                            dr["FaultImg"] = GetFaultImageStr(state);

                            LogOutPut("[FIRE:CALL]UpdateFaultSub: Update Fault" + iflt.TimeStamp + " " + iflt.Description + " " + iflt.State);
                        }
                    }
                    // Returns after the scan whether or not a match was found; when the unit has
                    // no rows at all the method also ends without adding.
                    return;
                }
            }
            else
            {
                // here we insert new row.
                DataRow newdr = dtFault.NewRow();
                newdr["FaultImg"] = GetFaultImageStr(state);
                newdr["DttmDT"] = dt;
                // SummerTime is fixed at 0, so GetFormatedDate formats without the asterisk
                // marker.
                newdr["SummerTime"] = 0;
                newdr["Dttm"] = GetFormatedDate((DateTime)newdr["DttmDT"],(int)newdr["SummerTime"]);
                newdr["ZoneAddr"] = GetZoneAddr(zone, address);
                newdr["WebServerID"] = unitid;
                // Built after WebServerID and ZoneAddr are set so it can read them back, e.g.
                // "7-005-042", the same form SetupDataFromXML gives camera rows.
                newdr["RelationKey"] = newdr["WebServerID"].ToString() + "-" + newdr["ZoneAddr"].ToString();
                newdr["TextMes"] = desc;
                newdr["State"] = GetFaultStateStr(state);
                // StsVisible and AckVisible are flags for the row template; AckVisible 1 also lets
                // select-all tick this row.
                newdr["StsVisible"] = 2;
                newdr["AckVisible"] = 1;
                newdr["AckChecked"] = false;
                newdr["iFlt"] = iflt;
                dtFault.Rows.Add(newdr);

                LogOutPut("[FIRE:CALL]UpdateFaultSub: Add Fault:" + iflt.TimeStamp + " " + iflt.Description + " " + iflt.State);
            }
		}

        /// <summary>
        /// The enum member's name is the shown state text, and it is also what the State sort
        /// orders by.
        /// </summary>
        private string GetFaultStateStr(PEW.FSTE.IMsgDev.FaultState state)
        {
            string szFaultState = state.ToString();
            return szFaultState;
        }

        /// <summary>
        /// Only Fault gets the fault image; Duble, NoState and any other value fall back to the
        /// no-state image.
        /// </summary>
        private string GetFaultImageStr(PEW.FSTE.IMsgDev.FaultState state)
        {
            string imgs = imgNoState;
            switch (state)
            {
                case PEW.FSTE.IMsgDev.FaultState.Fault:
                    imgs = imgFault;
                    break;
                case PEW.FSTE.IMsgDev.FaultState.Duble:
                    imgs = imgNoState;
                    break;
                case PEW.FSTE.IMsgDev.FaultState.NoState:
                    imgs = imgNoState;
                    break;
            }

            return imgs;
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
        /// Asks for live video of the camera in the button's CommandParameter; it needs a selected
        /// fault row in dataGrid1, whose time goes along as startDate.
        /// </summary>
        private void btnLive_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnLive_Click in FaultStateCtrl");

            Button button = sender as Button;
            if (button == null)
                return;

            object par = button.CommandParameter;
            if (par == null)
                return;

            DataRowView drview = dataGrid1.SelectedItem as DataRowView;
            if (drview == null)
                return;

            VideoControlEventArgs argsnotify = new VideoControlEventArgs();
            argsnotify.control = eVideoControls.SelLive;
            argsnotify.cameraId =par.ToString();
            argsnotify.startDate = (DateTime)drview.Row["DttmDT"];

            OnVideoControl(argsnotify);
        }

        /// <summary>
        /// Same as btnLive_Click, but asks for recorded playback starting at the selected fault's
        /// time.
        /// </summary>
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnPlay_Click in FaultStateCtrl");

            Button button = sender as Button;
            if (button == null)
                return;

            object par = button.CommandParameter;
            if (par == null)
                return;

            DataRowView drview = dataGrid1.SelectedItem as DataRowView;
            if (drview == null)
                return;

            VideoControlEventArgs argsnotify = new VideoControlEventArgs();
            argsnotify.control = eVideoControls.PlayRec;
            argsnotify.cameraId = par.ToString();
            argsnotify.startDate = (DateTime)drview.Row["DttmDT"];
           
            OnVideoControl(argsnotify);
        }

        /// <summary>
        /// Sends an Ack for the selected fault row; a WebServerID that doesn't parse as int ends
        /// the handler without raising the event.
        /// </summary>
        private void btnFaultAck_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnFaultAck_Click in FaultStateCtrl");

            DataRowView drview = dataGrid1.SelectedItem as DataRowView;
            if (drview == null)
                return;

            FaultControlEventArgs ackargs = new FaultControlEventArgs();
            if (!int.TryParse(drview.Row["WebServerID"].ToString(), out ackargs.unitId))
                return;

            ackargs.control = eFaultControls.Ack;
            PEW.FSTE.IMsgDev.IFault iflt = (PEW.FSTE.IMsgDev.IFault)(drview.Row["iFlt"]);
            ackargs.iDev = iflt;

            OnFaultControl(ackargs);
        }

        /// <summary>
        /// Copies the header check box state to the rows on the UI thread.
        /// </summary>
        private void chkAllSelect_Click(object sender, RoutedEventArgs e)
        {
            if (Dispatcher.CheckAccess())
            {
                UpdateAllAckCheck();
                return;
            }

            Action work = () =>
            {
                UpdateAllAckCheck();
            };

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, work);
        }

        /// <summary>
        /// An indeterminate header becomes false first, so null is never written to the boolean
        /// AckChecked column; only rows with AckVisible 1 follow the header.
        /// </summary>
        private void UpdateAllAckCheck()
        {
            if (!chkAllSelect.IsChecked.HasValue)
            {
                chkAllSelect.IsChecked = false;
            }

            foreach (DataRow dr in dtFault.Rows)
            {
                if ((int)dr["AckVisible"] == 1)
                    dr["AckChecked"] = chkAllSelect.IsChecked;
            }
        }

        /// <summary>
        /// Raises one Ack per ticked row in the grid's current sort order; a failure on one row is
        /// logged and the rest still go out.
        /// </summary>
        private void btnFaultAllAck_Click(object sender, RoutedEventArgs e)
        {
            LogOutPut("[FIRE:CALL]btnFaultAllAck_Click in FaultStateCtrl");

            string filtercond = "AckChecked = true";
            foreach (DataRow dr in dtFault.Select(filtercond, GetSortString()))
            {
                try
                {
                    FaultControlEventArgs ackargs = new FaultControlEventArgs();
                    if (int.TryParse(dr["WebServerID"].ToString(), out ackargs.unitId))
                    {
                        ackargs.control = eFaultControls.Ack;
                        PEW.FSTE.IMsgDev.IFault iflt = (PEW.FSTE.IMsgDev.IFault)(dr["iFlt"]);
                        ackargs.iDev = iflt;

                        OnFaultControl(ackargs);
                    }
                }
                catch (Exception dbgE)
                {
                    LogOutPut("[FIRE:Exception]btnFaultAllAck_Click in FaultStateCtrl Error:" + dbgE.Message);
                }
            }
        }

        /// <summary>
        /// After a row's box is ticked or cleared, the header box is recomputed.
        /// </summary>
        private void AckCheck_Click(object sender, RoutedEventArgs e)
        {
            UpdateAllAckCheckByEvent();
        }

        private void UpdateAllAckCheckByEvent()
        {
            if (Dispatcher.CheckAccess())
            {
                UpdateAllAckCheckByEventSub();
                return;
            }

            Action work = () =>
            {
                UpdateAllAckCheckByEventSub();
            };

            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, work);

        }

        /// <summary>
        /// Sets the header to one of three states: no ticked rows gives false, all rows ticked
        /// gives true, anything else gives null, e.g. 1 of 3 ticked shows indeterminate; with no
        /// rows at all the first branch wins.
        /// </summary>
        private void UpdateAllAckCheckByEventSub()
        {
            string strTryCheckCond = "AckChecked = true";
            DataRow[] drArray1 = dtFault.Select(strTryCheckCond);
            if (drArray1.Length == 0)
            {
                chkAllSelect.IsChecked = false;
            }
            else if (drArray1.Length == dtFault.Rows.Count)
            {
                chkAllSelect.IsChecked = true;
            }
            else
            {
                chkAllSelect.IsChecked = null;
            }
            drArray1 = null;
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

        private void StateSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTSTATE);
        }

        private void SvrSort_Click(object sender, RoutedEventArgs e)
        {
            SortClickCommon((int)SortFlags.SORTWEBSVR);
        }

        /// <summary>
        /// Makes the clicked column primary and flips its direction; the first click on a column
        /// gives ascending, because SetSortFlag leaves every other column at false.
        /// </summary>
        private void SortClickCommon(int SortFlagType)
        {
            DataView view = dsFault.Tables["Faults"].DefaultView;
            _selectedSortFlag = SortFlagType;
            if (_isSortAsc[SortFlagType])
            {
                SetSortFlag(SortFlagType, false);
            }
            else
            {
                SetSortFlag(SortFlagType, true);
            }

            // The sort string reads the updated flags, so it must be set after SetSortFlag.
            view.Sort = GetSortString();

            dataGrid1.DataContext = dsFault.Tables["Faults"];
            DisplayBorderLine(SortFlagType);
        }

        /// <summary>
        /// Type 0 shows the down arrow and any other value the up arrow; the URI is relative.
        /// </summary>
        private void ChangeSortImage(Image control, int type)
        {
            // 1: UP, 0: down 
            var uriSource = new BitmapImage();
            if (type == 0)
            {
                uriSource.BeginInit();
                uriSource.UriSource = new Uri("../Images/sort_down.PNG", UriKind.Relative);
                uriSource.EndInit();
            }
            else
            {
                uriSource.BeginInit();
                uriSource.UriSource = new Uri("../Images/sort_up.PNG", UriKind.Relative);
                uriSource.EndInit();
            }
            control.Source = uriSource;
        }

        /// <summary>
        /// Sets the clicked column's direction and icon, and resets every other column to
        /// descending with a down arrow; an out-of-range type returns with nothing changed.
        /// </summary>
        private void SetSortFlag(int SortFlagType, bool flagVal)
        {
            // Header images in enum order, so index i pairs with _isSortAsc[i].
            Image[] iconArray = new Image[(int)SortFlags.SORTLAST];
            int iconType = 0;

            if (SortFlagType >= (int)SortFlags.SORTLAST)
                return;

            iconArray[(int)SortFlags.SORTTIME] = m_dateImage;
            iconArray[(int)SortFlags.SORTWEBSVR] = m_svrImage;
            iconArray[(int)SortFlags.SORTZONE] = m_zoneImage;
            iconArray[(int)SortFlags.SORTTEXT] = m_textImage;
            iconArray[(int)SortFlags.SORTSTATE] = m_stateImage;

            for (int i = 0; i < iconArray.Length; i++)
            {
                if (i == SortFlagType)
                {
                    if (flagVal == true)
                    {
                        iconType = 1;
                    }
                    else
                    {
                        iconType = 0;
                    }
                    _isSortAsc[i] = flagVal;
                    ChangeSortImage(iconArray[i], iconType);
                }
                else
                {
                    _isSortAsc[i] = false;
                    ChangeSortImage(iconArray[i], 0);
                }
            }
        }

        /// <summary>
        /// Builds a DataView sort with the selected column first, then the other four in enum order
        /// as tie-breakers. For example, zone selected ascending with the others false gives
        /// "ZoneAddr  ASC , DttmDT  DESC , WebServerID  DESC , TextMes  DESC , State  DESC"; the
        /// double spaces come from the trailing space in each key name.
        /// </summary>
        private string GetSortString()
        {
            string str = "";
            string ascORdesc = "ASC";
            str = GetSortKeyName(_selectedSortFlag);
            str += " ";
            if (_isSortAsc[_selectedSortFlag] == true)
            {
                ascORdesc = "ASC";
            }
            else
            {
                ascORdesc = "DESC";
            }
            str += ascORdesc;

            for (int i = 0; i < (int)SortFlags.SORTLAST; i++)
            {
                if (i != _selectedSortFlag)
                {
                    str += " , ";
                    str += GetSortKeyName(i);
                    str += " ";
                    if (_isSortAsc[i] == true)
                    {
                        ascORdesc = "ASC";
                    }
                    else
                    {
                        ascORdesc = "DESC";
                    }
                    str += ascORdesc;
                }
            }

            return str;
        }

        /// <summary>
        /// Column names for the sort; an unknown value gives an empty string.
        /// </summary>
        private string GetSortKeyName(int SortFlagType)
        {
            string str = "";
            switch (SortFlagType)
            {
                case (int)SortFlags.SORTTIME:
                    str = "DttmDT ";
                    break;
                case (int)SortFlags.SORTWEBSVR:
                    // WebServerID is a string column, so units sort as text: "10" comes before
                    // "9".
                    str = "WebServerID ";
                    break;
                case (int)SortFlags.SORTZONE:
                    // The zero padding in ZoneAddr makes text order match numeric order up to 999.
                    str = "ZoneAddr ";
                    break;
                case (int)SortFlags.SORTTEXT:
                    str = "TextMes ";
                    break;
                case (int)SortFlags.SORTSTATE:
                    str = "State ";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Highlights the sorted column's header border in light cyan and paints every other Border
        /// child of baseGrid black; an unknown type returns with the borders unchanged, and
        /// exceptions are ignored.
        /// </summary>
        private void DisplayBorderLine(int SortFlagType)
        {
            Border targetBorder = null;
            try
            {
                switch (SortFlagType)
                {
                    case (int)SortFlags.SORTTIME:
                        targetBorder = border1;
                        break;
                    case (int)SortFlags.SORTWEBSVR:
                        targetBorder = border6;
                        break;
                    case (int)SortFlags.SORTZONE:
                        targetBorder = border2;
                        break;
                    case (int)SortFlags.SORTTEXT:
                        targetBorder = border3;
                        break;
                    case (int)SortFlags.SORTSTATE:
                        targetBorder = border5;
                        break;
                    default:
                        return;
                }

                foreach (object obj in baseGrid.Children)
                {
                    if (obj is Border)
                    {
                        if (obj == targetBorder)
                        {
                            (obj as Border).BorderBrush = Brushes.LightCyan;
                        }
                        else
                        {
                            (obj as Border).BorderBrush = Brushes.Black;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Setting the format rewrites the Dttm text of every row; sorting uses DttmDT, so the
        /// order is unaffected.
        /// </summary>
        public string DayFormat
        {
            get { return _dayFormat; }
            set
            {
                _dayFormat = value;
                if (dtFault.Rows.Count != 0)
                {
                    foreach (DataRow dr in dtFault.Rows)
                    {
                        dr["Dttm"] = GetFormatedDate((DateTime)dr["DttmDT"],(int)dr["SummerTime"]);
                    }
                }
            }
        }

        /// <summary>
        /// Formats with the culture from LangType; with summertime 1 an asterisk replaces the space
        /// before the hour, e.g. "dd/MMM/yyyy    HH:mm:ss" becomes "dd/MMM/yyyy   *HH:mm:ss", and
        /// because * is not a format specifier it appears as-is in the output.
        /// </summary>
        private string GetFormatedDate(DateTime dttm, int summertime)
        {
            string newFormat = _dayFormat;
            string lang = null;
            string dttmstr = "";

            switch (LangType)
            {
                case 0:		// EN
                    lang = "en-US";
                    break;
                case 1:		// CH
                    lang = "zh-cn";
                    break;
                case 2:		// JP
                    lang = "ja-JP";
                    break;
                case 3:		// UK
                    lang = "en-GB";
                    break;
                default:
                    return dttmstr;
            }

            if (summertime == 1)
            {
                // The Contains check keeps the marker from being inserted twice.
                if (!newFormat.Contains("*"))
                {
                    // A format ending in the AM/PM designator is expected to use 12-hour hh;
                    // otherwise 24-hour HH is replaced.
                    if (newFormat.EndsWith("tt"))
                    {
                        newFormat = newFormat.Replace(" hh", "*hh");
                    }
                    else
                    {
                        newFormat = newFormat.Replace(" HH", "*HH");
                    }
                }
            }
            else
            {
                // With summertime 0, any asterisk in the format goes back to a space.
                if (newFormat.Contains("*"))
                {
                    newFormat = newFormat.Replace("*", " ");
                }
            }
            dttmstr = dttm.ToString(newFormat,new CultureInfo(lang));
            return dttmstr;            
        }

        /// <summary>
        /// Grows fr_fstsctrl from width 0 to m_dblSelectedWidth over ani_time milliseconds.
        /// </summary>
        public void PanelOpenAnimation()
        {
            // define opening animation
            Storyboard story = new Storyboard();

            DoubleAnimation animHei = new DoubleAnimation();
            animHei.From = 0;
            animHei.To = m_dblSelectedWidth;
            animHei.Duration = TimeSpan.FromMilliseconds(ani_time);
            Storyboard.SetTargetProperty(animHei, new PropertyPath(WidthProperty));
            story.Children.Add(animHei);
            animHei = null;

            fr_fstsctrl.BeginStoryboard(story);
            story.Children.Clear();
            story = null;
        }

        /// <summary>
        /// Shrinks the panel from m_dblSelectedWidth to 0, then close_story_Completed hides the
        /// control.
        /// </summary>
        public void PanelCloseAnimation()
        {
            // define closing animation
            Storyboard story = new Storyboard();
            story.Completed += new EventHandler(close_story_Completed);

            DoubleAnimation animHei = new DoubleAnimation();
            animHei.From = m_dblSelectedWidth;
            animHei.To = 0;
            animHei.Duration = TimeSpan.FromMilliseconds(ani_time);
            Storyboard.SetTargetProperty(animHei, new PropertyPath(WidthProperty));
            story.Children.Add(animHei);

            fr_fstsctrl.BeginStoryboard(story);
        }

        private void close_story_Completed(object sender, EventArgs e)
        {
            // Hidden still reserves layout space, unlike Collapsed, but the width is 0 by now.
            Visibility = Visibility.Hidden;

            // remove all event handler in closing animation
            Storyboard s = sender as Storyboard;
            if (s != null)
            {
                s.Completed -= new EventHandler(close_story_Completed);
                s.Children.Clear();
                s = null;
            }
        }

        /// <summary>
        /// Raises FaultControl with this control as sender; with no subscriber the request is
        /// dropped.
        /// </summary>
        protected virtual void OnFaultControl(FaultControlEventArgs e)
        {
            if (FaultControl != null)
            {
                FaultControl(this, e);
            }
        }

        protected virtual void OnVideoControl(VideoControlEventArgs e)
        {
            if (VideoControl != null)
            {
                VideoControl(this, e);
            }
        }


        /// <summary>
        /// Stores the new target width for later open and close animations, and animates
        /// fr_fstsctrl to it from its current width, since the animation has no From.
        /// </summary>
        public void SetWidth(double wd)
        {
            m_dblSelectedWidth = wd;

            Storyboard story = new Storyboard();

            Duration duration = new Duration(TimeSpan.FromMilliseconds(ani_time));

            DoubleAnimation animHei = new DoubleAnimation(m_dblSelectedWidth, duration);
            Storyboard.SetTargetProperty(animHei, new PropertyPath(FrameworkElement.WidthProperty));
            // Targets by name, so the storyboard begun on this control resolves fr_fstsctrl in its
            // name scope.
            Storyboard.SetTargetName(animHei, "fr_fstsctrl");

            story.Children.Add(animHei);
            animHei = null;

            BeginStoryboard(story);
            story.Children.Clear();
            story = null;
        }

        /// <summary>
        /// Keeps grid column 4 as wide as border3, the header that DisplayBorderLine ties to the
        /// text sort.
        /// </summary>
        private void border3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            dataGrid1.Columns[4].Width = border3.ActualWidth;
        }

    }
}
