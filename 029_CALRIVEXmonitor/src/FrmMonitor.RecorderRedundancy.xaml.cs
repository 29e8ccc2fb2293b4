using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Net;

using CALRIVEX.monitor.WriteLog;
using RemoteTransObject = CALRIVEX.monitor.RemoteTransObject;
using RemoteTransData = CALRIVEX.Lib.RemoteTransObject;
using RegistryAccess = CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.XML;
using System.Globalization;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.VIApi;
using CALRIVEX.Lib.ResolveHost;

namespace CALRIVEX.monitor
{
    public partial class FrmMonitor : Window
    {
        /// <summary>
        /// Replaces every history row of unitId with one row per RecHistory element in xmlStr.
        /// Parse runs first, so malformed XML throws before any row is deleted: the unit keeps its
        /// old rows and the error is logged at INFO. Deletion then happens even when the XML holds
        /// no RecHistory element, which leaves the unit with no rows. An element that fails to read
        /// or insert is skipped alone and the others still go in.
        /// </summary>
        private void RecRdd_UpdateInfo_RecRddHistory(Int16 unitId, string xmlStr)
        {
            try
            {
                System.Xml.Linq.XElement root = System.Xml.Linq.XElement.Parse(xmlStr);
                // unitId is an Int16, so its text cannot break out of the quoted filter literal.
                // Removing the old rows before adding the new ones makes each call a full
                // replacement rather than a merge, so repeated updates do not pile up duplicate
                // rows.
                DataRow[] delRows = _RecRddHistoryTable.Select("UnitID = '" + unitId.ToString() + "'");
                foreach (DataRow delRow in delRows)
                {
                    // Select returns an array snapshot, so removing rows from the table while
                    // walking that array does not disturb the loop.
                    _RecRddHistoryTable.Rows.Remove(delRow);
                }
                
                try
                {
                    // Descendants finds RecHistory elements at any depth under the root, not only
                    // its direct children.
                    var els = from n in root.Descendants("RecHistory") select n;
                    foreach (var el in els)
                    {
                        try
                        {
                            // These defaults are what get stored when an attribute is absent.
                            // StartTime MinValue and EndTime MaxValue make a record with no times
                            // an open-ended interval, which later satisfies every StartTime <= t
                            // AND EndTime >= t filter.
                            Int16 RecType = 0;          // 記録形態
                            string RecIDLID = "";       // 記録LID
                            string LinkedLID = "";      // 連帯記録LID
                            DateTime StartTime = DateTime.MinValue; // 開始時刻
                            DateTime EndTime = DateTime.MaxValue;   // 終了時刻
                            string MainIPA = "";        // メイン録画装置IPA  
                            string MainPort = "";       // メイン録画装置Port  
                            string MainUsername = "";   // メイン録画装置Username  
                            string MainPassword = "";   // メイン録画装置Password  
                            string BackupIPA = "";      // バックアップ録画IPA  
                            string BackupPort = "";     // バックアップ録画Port  
                            string BackupUsername = ""; // バックアップ録画Username  
                            string BackupPassword = ""; // バックアップ録画Password  

                            try
                            {
                                // Casting a missing or non-numeric RecType attribute throws, and
                                // the catch below then skips the whole element rather than storing
                                // a partly filled row.
                                RecType = (Int16)(int)el.Attribute("RecType");
                                RecIDLID = (string)el.Attribute("RecIDLID");
                                LinkedLID = (string)el.Attribute("LinkedLID");
                                // An empty or absent LinkedLID is stored as "0" instead of an
                                // empty string.
                                if (string.IsNullOrEmpty(LinkedLID))
                                {
                                    LinkedLID = "0";
                                }
                                // Only a non-empty StartTime is cast. An empty one keeps MinValue,
                                // while a non-empty value that is not a valid date throws and
                                // skips the element.
                                if (!string.IsNullOrEmpty((string)el.Attribute("StartTime")))
                                {
                                    StartTime = (DateTime)el.Attribute("StartTime");
                                }
                                // EndTime follows the same rule as StartTime, except that an empty
                                // value keeps MaxValue, so the interval stays open at its end.
                                if (!string.IsNullOrEmpty((string)el.Attribute("EndTime")))
                                {
                                    EndTime = (DateTime)el.Attribute("EndTime");
                                }
                                // A string cast of an absent attribute gives null rather than
                                // throwing, so missing address, port or account attributes do not
                                // skip the element.
                                MainIPA = (string)el.Attribute("MainIPA");
                                MainPort = (string)el.Attribute("MainPort");
                                MainUsername = (string)el.Attribute("MainUsername");
                                MainPassword = (string)el.Attribute("MainPassword");
                                BackupIPA = (string)el.Attribute("BackupIPA");
                                BackupPort = (string)el.Attribute("BackupPort");
                                BackupUsername = (string)el.Attribute("BackupUsername");
                                BackupPassword = (string)el.Attribute("BackupPassword");
                            }
                            catch (Exception)
                            {
                                continue;
                            }

                            try
                            {
                                // A column type or constraint failure while filling or adding the
                                // row drops only this element. Rows already added for the unit
                                // stay in the table.
                                DataRow newRow = _RecRddHistoryTable.NewRow();
                                newRow["UnitID"] = unitId;
                                newRow["RecType"] = RecType;
                                newRow["RecIDLID"] = RecIDLID;
                                newRow["LinkedLID"] = LinkedLID;
                                newRow["StartTime"] = StartTime;
                                newRow["EndTime"] = EndTime;
                                newRow["MainIPA"] = MainIPA;
                                newRow["MainPort"] = MainPort;
                                newRow["MainUsername"] = MainUsername;
                                newRow["MainPassword"] = MainPassword;
                                newRow["BackupIPA"] = BackupIPA;
                                newRow["BackupPort"] = BackupPort;
                                newRow["BackupUsername"] = BackupUsername;
                                newRow["BackupPassword"] = BackupPassword;
                                _RecRddHistoryTable.Rows.Add(newRow);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                // Only failures in parsing the XML or deleting the old rows reach this log.
                // Per-element failures are skipped without logging.
                OutputLog.OutputLog("RecRdd_UpdateInfo_RecRddHistory: " + ex.Message, CALRIVEX.Lib.WriteLog.LogLevel.INFO);
            }
        }
        
        /// <summary>
        /// Builds a comma-separated line of the column names, then, for each row, a comma-separated
        /// line of its ItemArray values. Each row's line starts again from empty, and the text is
        /// kept only in the local variable.
        /// </summary>
        private void dumpTable(DataTable dtbl) 
        { 
            string strLine = ""; 
            string strTableName = dtbl.TableName; 
            bool bFirstCol = true; 
            foreach(DataColumn dc in dtbl.Columns) 
            { 
                if (!bFirstCol) 
                { 
                    strLine += ",";
                } 
                else 
                { 
                    bFirstCol = false; 
                } 
                strLine += dc.ColumnName; 
            }
            DataRow[] drAllRecord = dtbl.Select(); 
            foreach(DataRow dr in drAllRecord) 
            { 
                strLine = "" ;
                for (int i=0;i<dr.ItemArray.Length;i++) 
                {
                    if (i != 0)
                    {
                        strLine += ",";
                    }
                    strLine += dr.ItemArray[i].ToString() ;
                }
            } 
        }
        
        /// <summary>
        /// Rewrites, in place, each request whose "address:port" key is in _MainRecorderList. The
        /// stored value packs the unit and logical ID as unit*100000 + logical. For example,
        /// 1200034 gives unitId 12 (1200034/100000) and logicalLocal 34 (1200034%100000). The whole
        /// loop sits inside one try, so an exception stops the remaining entries without any log.
        /// </summary>
        private void RecRdd_SetRedundant(ref List<RemoteTransData.clsSyncPlaySetNotification> lSyncPlaySetList)
        {
            try
            {
                for (int i = 0; i < lSyncPlaySetList.Count; i++)
                {
                    // The key is built from the address and port as received, before any
                    // redirection to a backup, so it must match how _MainRecorderList keys main
                    // recorders.
                    string key = lSyncPlaySetList[i].IPAddress + ":" + lSyncPlaySetList[i].PortNum.ToString();
                    if (_MainRecorderList.ContainsKey(key))
                    {
                        int unitId = 0;
                        int iVal = 0;
                        int logicalLocal = 0;
                        iVal = _MainRecorderList[key];
                        unitId = iVal / 100000;
                        logicalLocal = iVal % 100000;
                        string strPlayDateTime = lSyncPlaySetList[i].PlayDateTime;
                        // Every 'U' in the play time text becomes a space before parsing, so a 'U'
                        // between the date and time parts turns into a plain space separator.
                        strPlayDateTime = strPlayDateTime.Replace('U', ' ');
                        DateTime playDateTime = new DateTime();
                        // A parseable play time selects the history record that covers that
                        // moment. Otherwise the current status decides, and UtcNow stands in as
                        // the time used for the window lookup below.
                        if (DateTime.TryParse(strPlayDateTime, out playDateTime))
                        {
                            //RecRddの切り替わり候補を取得（履歴テーブル参照）
                            RecRdd_SetRedundantFromHistory(unitId, playDateTime, i, ref lSyncPlaySetList);
                        }
                        else
                        {
                            //RecRddの切り替わり候補を取得（RecSts参照）
                            playDateTime = DateTime.UtcNow;
                            RecRdd_SetRedundantFromRecSts(unitId, logicalLocal, i, ref lSyncPlaySetList);
                        }

                        //巻き戻し判定のための時間帯を算出
                        int viewNum = lSyncPlaySetList[i].ChNo;
                        // The address and port are read after the redirection above, so the window
                        // lookup may use the backup recorder's address. RecRdd_SetPlaybackList
                        // therefore matches on either the main or the backup columns.
                        string strIPA = lSyncPlaySetList[i].IPAddress;
                        int iPort = lSyncPlaySetList[i].PortNum;
                        RecRdd_SetPlaybackList(viewNum, strIPA, iPort, playDateTime);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Finds history rows for this unit with RecType 1 whose main address and port equal the
        /// request's and whose interval covers playDateTime. The first match overwrites the
        /// request's address, port, user name and password with the backup values. With no match
        /// the request is left unchanged. Doubling single quotes keeps an address containing a
        /// quote inside the filter's string literal.
        /// </summary>
        private void RecRdd_SetRedundantFromHistory(int unitId, DateTime playDateTime, int Idx, ref List<RemoteTransData.clsSyncPlaySetNotification> lSyncPlaySetList)
        {
            try
            {
                string filter = "";
                filter += "( ";
                filter += "( ";
                filter += "( UnitID = '";
                filter += unitId.ToString();
                filter += "' )";
                filter += " AND ";
                filter += "( RecType = '1' )";
                filter += " AND ";
                filter += "( (MainIPA = '";
                filter += (lSyncPlaySetList[Idx].IPAddress ?? "").Replace("'", "''");
                filter += "' ) AND ( MainPort = '";
                filter += lSyncPlaySetList[Idx].PortNum.ToString();
                filter += "' ) )";
                filter += " )";
                filter += " AND ";
                filter += "( ";
                // playDateTime is concatenated using its default current-culture text, placed in
                // quotes and compared against the StartTime and EndTime columns, the same way as
                // in RecRdd_SetPlaybackList.
                filter += "(StartTime <= '";
                filter += playDateTime;
                filter += "') AND (EndTime >= '";
                filter += playDateTime;
                filter += "') ";
                filter += " )";
                filter += " )";
                DataRow[] rowsFounds = _RecRddHistoryTable.Select(filter);
                foreach (DataRow row in rowsFounds)
                {
                    // Only the first matching row is applied. The break stops any later
                    // overlapping record from overwriting it.
                    lSyncPlaySetList[Idx].IPAddress = (string)row["BackupIPA"];
                    int iPortNo = 80;
                    // TryParse sets iPortNo to 0 when it fails, so the fallback to 80 must be
                    // assigned again here. For example, a BackupPort of "" gives 80.
                    if (!int.TryParse((string)row["BackupPort"], out iPortNo)) iPortNo = 80;
                    lSyncPlaySetList[Idx].PortNum = iPortNo;
                    lSyncPlaySetList[Idx].UserName = (string)row["BackupUsername"];
                    lSyncPlaySetList[Idx].PassWD = (string)row["BackupPassword"];
                    break;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Looks up the unit and logical ID in the status table and redirects only when the first
        /// matching row has RedundantStatus 1. Only the address and port are replaced here, not the
        /// credentials, unlike the history path. Any other status, or no row at all, leaves the
        /// request untouched.
        /// </summary>
        private void RecRdd_SetRedundantFromRecSts(int unitId, int logicalLocal, int Idx, ref List<RemoteTransData.clsSyncPlaySetNotification> lSyncPlaySetList)
        {
            try
            {
                string filter = "";
                filter += "( ";
                filter += "( ";
                filter += "( UnitID = '";
                filter += unitId.ToString();
                filter += "' )";
                filter += " AND ";
                filter += "( LogicalID = '";
                filter += logicalLocal.ToString();
                filter += "' )";
                filter += " )";
                filter += " )";
                DataRow[] rowsFounds = _RecRddStatusTable.Select(filter);
                foreach (DataRow row in rowsFounds)
                {
                    // This cast needs the column to hold an Int16. Any other stored type throws,
                    // and the catch then leaves the request unchanged.
                    if ((Int16)row["RedundantStatus"] != 1)
                    {
                        break;
                    }
                    lSyncPlaySetList[Idx].IPAddress = (string)row["BackupIPA"];
                    int iPortNo = 80;
                    if (!int.TryParse((string)row["BackupPort"], out iPortNo)) iPortNo = 80;
                    lSyncPlaySetList[Idx].PortNum = iPortNo;
                    break;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Stores in _RecRddPlaybackList[viewNum] the interval of the first history record whose
        /// main or backup address and port equal the given ones and that covers playDateTime. An
        /// out-of-range viewNum returns before anything is stored and before the timer is started.
        /// </summary>
        private void RecRdd_SetPlaybackList(int viewNum, string strIPA, int iPort, DateTime playDateTime)
        {
            if ((viewNum < 0) || (viewNum >= _RecRddPlaybackList.Count))
            {
                return;
            }
            // MinValue..MaxValue is the value used throughout to disable the window check. It is
            // kept when no record matches or the lookup throws.
            DateTime fromDateTime = new DateTime();
            DateTime toDateTime = new DateTime();
            fromDateTime = DateTime.MinValue;
            toDateTime = DateTime.MaxValue;
            try
            {
                string escapedIPA = (strIPA ?? "").Replace("'", "''");
                string filter = "";
                filter += "( ";
                filter += "( ";
                filter += "( (MainIPA = '";
                filter += escapedIPA;
                filter += "' ) AND ( MainPort = '";
                filter += iPort.ToString();
                filter += "' ) )";
                // Matching either the main or the backup pair lets the same record be found
                // whether or not the request has already been redirected to its backup.
                filter += " OR ";
                filter += "( (BackupIPA = '";
                filter += escapedIPA;
                filter += "' ) AND ( BackupPort = '";
                filter += iPort.ToString();
                filter += "' ) )";
                filter += " )";
                filter += " AND ";
                filter += "( ";
                filter += "(StartTime <= '";
                filter += playDateTime;
                filter += "') AND (EndTime >= '";
                filter += playDateTime;
                filter += "') ";
                filter += " )";
                filter += " )";
                DataRow[] rowsFounds = _RecRddHistoryTable.Select(filter);
                foreach (DataRow row in rowsFounds)
                {
                    fromDateTime = (DateTime)row["StartTime"];
                    toDateTime = (DateTime)row["EndTime"];
                    break;
                }
            }
            catch (Exception)
            {
            }
            // The window is written even when nothing matched, so an earlier window for this view
            // is always replaced, possibly by the MinValue..MaxValue value.
            _RecRddPlaybackList[viewNum].fromDateTime = fromDateTime;
            _RecRddPlaybackList[viewNum].toDateTime = toDateTime;
            // Starting the timer only when it is not running avoids restarting an already running
            // timer on every request.
            if (!RecRddControlTimer.IsEnabled)
            {
                RecRddControlTimer.Start();
            }
            OutputLog.OutputLog("### RecRdd_SetPlaybackList View=" +
                viewNum.ToString() +
                " IPA=" +
                strIPA +
                " Port=" +
                iPort.ToString() +
                " playDateTime=" +
                playDateTime.ToString("yyyy/MM/dd HH:mm:ss") +
                " fromDateTime=" +
                fromDateTime.ToString("yyyy/MM/dd HH:mm:ss") +
                " toDateTime=" +
                toDateTime.ToString("yyyy/MM/dd HH:mm:ss"), CALRIVEX.Lib.WriteLog.LogLevel.INFO);
        }

        /// <summary>
        /// Sets the view's window for instant playback commands. A view whose play icon state is 0
        /// gets the check disabled. GOTODATE looks up the window at the requested time, PLAY and
        /// GOTOLAST look it up at UtcNow, and any other command leaves the stored window as it was.
        /// </summary>
        private void RecRdd_SetPlaybackListWhenInsMultiPlay(int viewNum, ImageWindow.ClsPSAPISetting PSAPISet)
        {
            // 再生中でない場合は巻き戻し対象外とする
            if (UserViewCtrls[viewNum].getPlayIconState == 0)
            {
                // 巻き戻し判定を無効とする
                _RecRddPlaybackList[viewNum].fromDateTime = DateTime.MinValue;
                _RecRddPlaybackList[viewNum].toDateTime = DateTime.MaxValue;
                return;
            }

            // 再生要求の場合は、遡り時間帯を設定しておく。
            if (PSAPISet.PLAYCMD.Equals(STR_PLAY) ||
                PSAPISet.PLAYCMD.Equals(STR_GOTODATE) ||
                PSAPISet.PLAYCMD.Equals(STR_GOTOLAST))
            {
                if (PSAPISet.PLAYCMD.Equals(STR_GOTODATE))
                {
                    // ParseExact throws on a TIME value not in yyyyMMddHHmmss form. There is no
                    // catch here, so the exception reaches the caller.
                    DateTime lt = DateTime.ParseExact(PSAPISet.TIME,
                        "yyyyMMddHHmmss",
                        null);
                    // In a custom format, '/' and ':' are replaced by the current culture's
                    // separators. Under a culture whose date separator is '.', for example, the
                    // text reads yyyy.MM.dd, and the replacements below bring back '/' and ':'
                    // before reparsing.
                    string[] strTimeArray = lt.ToString("yyyy/MM/dd HH:mm:ss").Split(' ');
                    DateTimeFormatInfo info = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                    if (!info.DateSeparator.Equals(DateTimeFormatInfo.InvariantInfo.DateSeparator))
                    {
                        strTimeArray[0] = strTimeArray[0].Replace(info.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
                    }
                    if (!info.TimeSeparator.Equals(DateTimeFormatInfo.InvariantInfo.TimeSeparator))
                    {
                        strTimeArray[1] = strTimeArray[1].Replace(info.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                    }
                    string playDateTimeStr = strTimeArray[0] + " " + strTimeArray[1];
                    strTimeArray = null;

                    DateTime playDateTime = new DateTime();
                    playDateTime = DateTime.MinValue;
                    // If this TryParse fails, playDateTime becomes DateTime.MinValue, and the
                    // window lookup then runs with that value.
                    DateTime.TryParse(playDateTimeStr, out playDateTime);
                    RecRdd_SetPlaybackList(viewNum, PSAPISet.IPAddress, PSAPISet.PortNo, playDateTime);
                }
                else if (PSAPISet.PLAYCMD.Equals(STR_PLAY) ||
                    PSAPISet.PLAYCMD.Equals(STR_GOTOLAST))
                {
                    // PLAY and GOTOLAST carry no target time, so the current UTC time is used to
                    // pick the covering history record.
                    DateTime playDateTime = new DateTime();
                    playDateTime = DateTime.UtcNow;
                    RecRdd_SetPlaybackList(viewNum, PSAPISet.IPAddress, PSAPISet.PortNo, playDateTime);
                }
            }
        }
        
        /// <summary>
        /// Scans each playing view and handles the first one whose frame time has left its stored
        /// window. The timer is stopped for the scan, which can sleep and send several messages,
        /// and restarted afterwards, so the next interval counts from the end of the scan.
        /// </summary>
        private void RecRddControlTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            if (timer != null)
            {
                timer.Stop();
                for (int i = 0; i < MAX_COUNT_VIEW; i++)
                {
                    if (UserViewCtrls[i].getPlayIconState != 0)
                    {
                        DateTime currTime = new DateTime();
                        currTime = DateTime.MinValue;
                        // A view whose displayed time cannot be parsed is passed over in this tick
                        // and checked again on the next one.
                        if (GetPlayTimeInViewUTC(i, ref currTime))
                        {
                            // The handling below runs only when IsBetweenFromTo reports the frame
                            // time as outside the stored window.
                            if (!_RecRddPlaybackList[i].IsBetweenFromTo(currTime))
                            {
                                try
                                {
                                    // When the view's sync mark state is 0 (the log labels this
                                    // SyncPlayback), an unselected screen first gets a FunctionNo
                                    // 7 message selecting view i, followed by a 30 ms pause. Then
                                    // FunctionNo 18 is sent with OnOff false, the window check is
                                    // disabled for every view, and the scan ends for this tick.
                                    if (UserViewCtrls[i].getSyncMarkVisible == 0)
                                    {
                                        if (NowSelectViewNum < 0 || NowSelectViewNum >= MAX_COUNT_VIEW)
                                        {
                                            RemoteTransData.EventObj eventObj8 = new RemoteTransData.EventObj();
                                            eventObj8.FunctionNo = 7;
                                            eventObj8.MonSelectNotice = new RemoteTransData.clsMonSelectNotification();
                                            eventObj8.MonSelectNotice.MonitorCh = i;
                                            if (mc != null)
                                            {
                                                OutputLog.OutputLog("[post]mc.sendMes FuncNo.7", CALRIVEX.Lib.WriteLog.LogLevel.INFO);
                                                eventObj8.MonitorWindowNumber = MonitorWindowNumber;
                                                mc.sendmessage(eventObj8);
                                            }
                                            eventObj8.MonSelectNotice = null;
                                            eventObj8 = null;

                                            System.Threading.Thread.Sleep(30);
                                        }

                                        RemoteTransData.EventObj eventObj18 = new RemoteTransData.EventObj();
                                        eventObj18.FunctionNo = 18;
                                        eventObj18.OnOff = false;
                                        if (mc != null)
                                        {
                                            eventObj18.MonitorWindowNumber = MonitorWindowNumber;
                                            mc.sendmessage(eventObj18);
                                        }
                                        eventObj18 = null;

                                        OutputLog.OutputLog("### RecRddControlTimer_Tick AUTOSTOP!! SyncPlayback View=" +
                                                i.ToString() +
                                                " playDateTime=" +
                                                currTime.ToString("yyyy/MM/dd HH:mm:ss") +
                                                " fromDateTime=" + 
                                                _RecRddPlaybackList[i].fromDateTime.ToString("yyyy/MM/dd HH:mm:ss") +
                                                " toDateTime=" +
                                                _RecRddPlaybackList[i].toDateTime.ToString("yyyy/MM/dd HH:mm:ss"), CALRIVEX.Lib.WriteLog.LogLevel.INFO);

                                        // Every view's window is reset here, not only view i's, so
                                        // no other view's check can trigger on its old interval.
                                        for (int j = 0; j < MAX_COUNT_VIEW; j++)
                                        {
                                            _RecRddPlaybackList[j].fromDateTime = DateTime.MinValue;
                                            _RecRddPlaybackList[j].toDateTime = DateTime.MaxValue;
                                        }
                                        // This break ends the whole view loop, so later views are
                                        // not checked until the next tick.
                                        break;
                                    }

                                    // The current selection is saved before view i is selected, so
                                    // it can be restored at the end of this branch.
                                    int selectNum = NowSelectViewNum;
                                    RemoteTransData.EventObj eventObj7 = new RemoteTransData.EventObj();
                                    eventObj7.FunctionNo = 7;
                                    eventObj7.MonSelectNotice = new RemoteTransData.clsMonSelectNotification();
                                    eventObj7.MonSelectNotice.MonitorCh = i;
                                    if (mc != null)
                                    {
                                        OutputLog.OutputLog("[post]mc.sendMes FuncNo.7", CALRIVEX.Lib.WriteLog.LogLevel.INFO);
                                        eventObj7.MonitorWindowNumber = MonitorWindowNumber;
                                        mc.sendmessage(eventObj7);
                                    }
                                    eventObj7.MonSelectNotice = null;
                                    eventObj7 = null;

                                    // If PlayControl(3, 1, 0) returns 0 and the view is visible,
                                    // the icon and decoder play state are both set to entry 3.
                                    // VEStart is called, and the crop style is read and written
                                    // back so the view applies it again.
                                    int iRc = UserViewCtrls[i].PlayControl(3, 1, 0);
                                    if ((iRc == 0) &&
                                        UserViewCtrls[i].IsVisible)
                                    {
                                        UserViewCtrls[i].setPlayIconState(3, 0); //アイコン変更
                                        CgiDecoeder.setPlayState(i, CgiDecoeder.CGIPLAYStatus[3]);

                                        VEStart(i, true);
                                        UserViewCtrls[i].SetFCropStyle(UserViewCtrls[i].GetFCropStyle());
                                    }
                                    // The 30 ms pauses run on the dispatcher thread and space out
                                    // the messages sent to mc.
                                    System.Threading.Thread.Sleep(30);

                                    // FunctionNo 28 carries the view number. It and its log line
                                    // are sent only when mc exists.
                                    RemoteTransData.EventObj eventObj = new RemoteTransData.EventObj();
                                    eventObj.FunctionNo = 28;
                                    eventObj.MonViewNum = i;
                                    if (mc != null)
                                    {
                                        OutputLog.OutputLog("### RecRddControlTimer_Tick AUTOSTOP!! InstPlayback View=" +
                                                i.ToString() +
                                                " playDateTime=" +
                                                currTime.ToString("yyyy/MM/dd HH:mm:ss") +
                                                " fromDateTime=" +
                                                _RecRddPlaybackList[i].fromDateTime.ToString("yyyy/MM/dd HH:mm:ss") +
                                                " toDateTime=" +
                                                _RecRddPlaybackList[i].toDateTime.ToString("yyyy/MM/dd HH:mm:ss"), CALRIVEX.Lib.WriteLog.LogLevel.INFO);
                                        eventObj.MonitorWindowNumber = MonitorWindowNumber;
                                        mc.sendmessage(eventObj);
                                    }
                                    eventObj = null;

                                    // 巻き戻し判定を無効する
                                    _RecRddPlaybackList[i].fromDateTime = DateTime.MinValue;
                                    _RecRddPlaybackList[i].toDateTime = DateTime.MaxValue;

                                    // The earlier selection is restored only if it was a valid
                                    // view index. A selection of -1 leaves view i selected.
                                    if (selectNum >= 0 && selectNum < MAX_COUNT_VIEW)
                                    {
                                        RemoteTransData.EventObj eventObj8 = new RemoteTransData.EventObj();
                                        eventObj8.FunctionNo = 7;
                                        eventObj8.MonSelectNotice = new RemoteTransData.clsMonSelectNotification();
                                        eventObj8.MonSelectNotice.MonitorCh = selectNum;
                                        if (mc != null)
                                        {
                                            OutputLog.OutputLog("[post]mc.sendMes FuncNo.7", CALRIVEX.Lib.WriteLog.LogLevel.INFO);
                                            eventObj8.MonitorWindowNumber = MonitorWindowNumber;
                                            mc.sendmessage(eventObj8);
                                        }
                                        eventObj8.MonSelectNotice = null;
                                        eventObj8 = null;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
                timer.Start();
            }
        }

        /// <summary>
        /// 再生画像のフレーム日時を UTCで返却する
        /// </summary>
        /// <param name="viewNum"></param>
        /// <returns></returns>
        private bool GetPlayTimeInViewUTC(int viewNum, ref DateTime lTime)
        {
            bool bRet = false;
            string nowTime = UserViewCtrls[viewNum].getNowTime;
            if (string.IsNullOrEmpty(nowTime) == false)
            {
                // The view marks delayed data with '*', and any such mark is removed so the text
                // fits the exact format.
                if (nowTime.Contains("*"))
                {
                    // データ遅延発生している場合に、「*」付で帰ってくるので取り除く
                    nowTime = nowTime.Replace("*", "");
                }

                string dateFormat = null;
                switch (UserViewCtrls[viewNum].m_DayFormat)
                {
                    case 0:
                        dateFormat = "dd/MM/yyyy"; break;
                    case 1:
                        dateFormat = "dd/MMM/yyyy"; break;
                    case 2:
                        dateFormat = "MM/dd/yyyy"; break;
                    case 3:
                        dateFormat = "MMM/dd/yyyy"; break;
                    case 4:
                        dateFormat = "yyyy/MM/dd"; break;
                }
                string timeFormat = null;
                switch (UserViewCtrls[viewNum].m_TimeFormat)
                {
                    case 0:
                        timeFormat = " HH:mm:ss"; break;
                    case 1:
                        timeFormat = " hh:mm:ss tt"; break;
                }

                try
                {
                    string format = dateFormat + timeFormat;
                    DateTime currDateTime = new DateTime();   // 再生画像のフレーム日時
                    currDateTime = DateTime.MinValue;
                    // With no zone in the text, AdjustToUniversal returns the parsed value
                    // unshifted with Kind Utc. The ToUniversalTime call below therefore leaves it
                    // unchanged, and the displayed clock time is taken as UTC.
                    bRet = DateTime.TryParseExact(nowTime, 
                                                dateFormat + timeFormat,
                                                null,
                                                DateTimeStyles.AdjustToUniversal,
                                                out currDateTime);
                    if (bRet)
                    {
                        lTime = currDateTime.ToUniversalTime();
                    }
                }
                catch(ArgumentException)
                {
                    // ログは出力しない
                }
            }
            return bRet;
        }
        /// <summary>
        /// When srcIPA is the backup of a recorder currently marked redundant, the privacy mask is
        /// set using the main recorder's address. Otherwise it is set with srcIPA itself.
        /// </summary>
        private void usrViewWrap_opeSetPrivacyMask(ImageWindow.UserView objUsrView, string srcIPA, int iDispCH)
        {
            string dstIPA = "";
            OutputLog.OutputLog("### [Call]usrView_opeSetPrivacyMask DadaTable Search Start", CALRIVEX.Lib.WriteLog.LogLevel.INFO);
            if (GetMainRecorderByBackupIPA(srcIPA, out dstIPA) == false)
            {
                dstIPA = srcIPA;
            }
            OutputLog.OutputLog("### [Call]usrView_opeSetPrivacyMask DadaTable Search END", CALRIVEX.Lib.WriteLog.LogLevel.INFO);
            objUsrView.opeSetPrivacyMask(dstIPA, iDispCH);
        }
        /// <summary>
        /// Returns the MainIPA of the first status row that has RedundantStatus '1' and the given
        /// BackupIPA. With no row, or an exception, it returns false and strMainIPA stays "".
        /// </summary>
        private bool GetMainRecorderByBackupIPA(string strBackupIPA, out string strMainIPA)
        {
            strMainIPA = "";
            try
            {
                string filter = "";
                filter += "( (RedundantStatus = '1') AND (BackupIPA = '";
                filter += (strBackupIPA ?? "").Replace("'", "''");
                filter += "' ) )";
                DataRow[] rowsFounds = _RecRddStatusTable.Select(filter);
                foreach (DataRow row in rowsFounds)
                {
                    strMainIPA = (string)row["MainIPA"];
                    OutputLog.OutputLog("### Found Backup Operation of Recorder Redundant. BackupIPA=" + strBackupIPA + " MainIPA=" + strMainIPA, CALRIVEX.Lib.WriteLog.LogLevel.INFO);
                    // 見つかった場合
                    return true;
                }
            }
            catch (Exception)
            {
            }
            // 見つからない事もある
            return false;
        }
        /// <summary>
        /// Picks the registry value by window number: 2, 3 and 4 each have their own suffixed value
        /// name, and every other number reads the plain "Maximize" value. The window is resized
        /// through chgFormSize when it runs as a decoder or the value read is 1.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            RegistryAccess.ClsRegAccess RegAccess = new RegistryAccess.ClsRegAccess();
            int maximizeModeFlag = 0;

            switch (MonitorWindowNumber)
            {
                case 2:
                    maximizeModeFlag = RegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Maximize_2", 0, 0, 1);
                    break;
                case 3:
                    maximizeModeFlag = RegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Maximize_3", 0, 0, 1);
                    break;
                case 4:
                    maximizeModeFlag = RegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Maximize_4", 0, 0, 1);
                    break;
                default:
                    maximizeModeFlag = RegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\Disp", "Maximize", 0, 0, 1);
                    break;
            }

            if (blnUseAsDecoder || maximizeModeFlag == 1)
            {
                this.chgFormSize();
            }
        }

        /// <summary>
        /// 顔検出機能の有効、無効設定する
        /// </summary>
        /// <param name="isFaceReg">有効（true）・無効（false）</param>
        private void FaceDetectInitialize(bool isFaceReg)
        {
            // Face detection settings go to view 0 only, and StartFaceTrack below also uses only
            // view 0. Fisheye and visibility enhancement settings go to every view.
            UserViewCtrls[0].FaceDetectInitialize(isFaceReg);
        }
        /// <summary>
        /// 魚眼機能を初期化する
        /// </summary>
        /// <param name="isFisheye"></param>
        private void FisheyeInitialize(bool isFisheye)
        {
            foreach (var userView in this.UserViewCtrls)
                userView.FisheyeInitialize(isFisheye);
        }
        private void VisibilityEnhancementInitialize(bool isVELicense, bool isVEAuthority)
        {
            foreach (var userView in this.UserViewCtrls)
            {
                userView.VisibilityEnhancementInitialize(isVELicense, isVEAuthority);
            }
        }

        private void StartFaceTrack(int mode)
        {
            UserViewCtrls[0].StartFaceTrack(mode);
        }

        /// <summary>
        /// Sends FunctionNo 36 when face tracking ends. If mc is null, the resulting exception is
        /// caught and ignored without a log.
        /// </summary>
        private void View_FaceTrackingEndEvent(object sender, EventArgs e)
        {
            RemoteTransData.EventObj eventObj = new RemoteTransData.EventObj();
            try
            {
                eventObj.FunctionNo = 36;
                eventObj.MonitorWindowNumber = MonitorWindowNumber;
                mc.sendmessage(eventObj);
                eventObj = null;
            }
            catch
            {
                // ログは出力しない
            }
        }

        /// <summary>
        /// Sends FunctionNo 38 with the face image bytes, the operation number and the face
        /// rectangle. It returns true whether or not the send succeeded.
        /// </summary>
        private bool View_FaceThumbOperateEventHandler(byte[] imageSource, int opeNo, int x, int y, int w, int h)
        {
            RemoteTransData.EventObj eventObj = new RemoteTransData.EventObj();
            try
            {
                eventObj.FunctionNo = 38;
                eventObj.SelectedFace = new RemoteTransData.ClsSelectedFaceNotify();
                eventObj.SelectedFace.SelectedFaceImage = imageSource;
                eventObj.SelectedFace.OperateNo = opeNo;
                eventObj.SelectedFace.FacePosX = x;
                eventObj.SelectedFace.FacePosY = y;
                eventObj.SelectedFace.FacePosW = w;
                eventObj.SelectedFace.FacePosH = h;
                eventObj.MonitorWindowNumber = MonitorWindowNumber;
                mc.sendmessage(eventObj);
                eventObj.SelectedFace = null;
                eventObj = null;
            }
            catch
            {
                // ログは出力しない
            }
            return true;
        }
        /// <summary>
        /// Defaults to the zero-based index channel - 1, so channel 1 gives 0. When a control
        /// exists and the server info maps the channel to a camera ID, that ID's index from
        /// CameraID2Index is used instead. Convert.ToUInt32 throws on a non-numeric ID, and nothing
        /// here catches it.
        /// </summary>
        public UInt32 ChannnelToASR500CameraID(UserEvAPI asr500, int channel, String ServerAddress)
        {
            UInt32 cameraId = (UInt32)(channel - 1);
            if (asr500 == null)
                return cameraId;

            string sID = XMLServerInfo.getASR500CameraID((Int16)channel, ServerAddress, this.ASR500CamID);
            if (!String.IsNullOrEmpty(sID))
                cameraId = (UInt32)asr500.CameraID2Index(Convert.ToUInt32(sID));

            return cameraId;
        }
        /// <summary>
        /// Same mapping as ChannnelToASR500CameraID, using the VISVR camera ID table and the
        /// UserVIAPI control's CameraID2Index.
        /// </summary>
        public UInt32 ChannnelToVISVRCameraID(UserVIAPI visvr, int channel, String ServerAddress)
        {
            UInt32 cameraId = (UInt32)(channel - 1);
            if (visvr == null)
                return cameraId;

            string sID = XMLServerInfo.getVISVRCameraID((Int16)channel, ServerAddress, this.VISVRCamID);
            if (!String.IsNullOrEmpty(sID))
                cameraId = (UInt32)visvr.CameraID2Index(Convert.ToUInt32(sID));

            return cameraId;
        }
        /// <summary>
        /// Attaches the sending view to a shared live control keyed by the view's address string,
        /// which may be a host name. The first use of a key resolves the name and creates the
        /// control. A failed resolution logs and returns before anything is created. Later calls
        /// reuse the control, reopen it if it is closed, and register the view's window handle with
        /// its camera index.
        /// </summary>
        private void ASR500_PlayLive(object sender, EventArgs args)
        {
            ImageWindow.UserView view = (ImageWindow.UserView)sender;
            int nViewNum = view.viewNum;
            String IPA = UserViewCtrls[nViewNum].IPAddr;
            IntPtr nHandle = UserViewCtrls[nViewNum].GetUserControlHandle();
            int nDispCh = UserViewCtrls[nViewNum].DispCH;

            if (!ASR500MultiLiveCtrls.ContainsKey(IPA))
            {
                // Hostnameが指定された場合にIPAddrに変換する
                string ipAddr = "";
                ClsResolveHostName t_host = new ClsResolveHostName();
                if (t_host.ResolveHostName(UserViewCtrls[nViewNum].IPAddr, TIMER_RESOLVEHOST_VAL, ref ipAddr) != true)
                {
                    OutputLog.OutputLog("ASR500: FrmMonitor, ASR500_PlayLive ResolveHostName: Error:" + false.ToString(), CALRIVEX.Lib.WriteLog.LogLevel.INFO);
                    return;
                }

                // The dictionary entry is stored before setup finishes. Later calls with the same
                // key skip the creation block even if a later step here throws.
                ASR500MultiLiveCtrls[IPA] = new CALRIVEX.Lib.EvApi.UserEvAPI();
                // The control is hosted, collapsed, in MonitorGrid, and that must happen on the
                // dispatcher thread. A call from another thread is marshalled there with Invoke,
                // which blocks until the host is added.
                if (this.Dispatcher.CheckAccess())
                {
                    System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                    host.Visibility = Visibility.Collapsed;
                    host.Child = ASR500MultiLiveCtrls[IPA];
                    this.MonitorGrid.Children.Add(host);
                }
                else
                {
                    Action act = () =>
                    {
                        System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                        host.Visibility = Visibility.Collapsed;
                        host.Child = ASR500MultiLiveCtrls[IPA];
                        this.MonitorGrid.Children.Add(host);
                    };
                    this.Dispatcher.Invoke(act);
                }

                // The control connects to the resolved address, while the dictionary key stays the
                // original string. The camera ID lookup below therefore passes the resolved
                // address.
                ASR500MultiLiveCtrls[IPA].IPAddr = ipAddr;
                ASR500MultiLiveCtrls[IPA].Port = (UInt16)UserViewCtrls[nViewNum].HttpPort;
                ASR500MultiLiveCtrls[IPA].UserName = UserViewCtrls[nViewNum].UserName;
                ASR500MultiLiveCtrls[IPA].Password = UserViewCtrls[nViewNum].Password;

                ASR500MultiLiveCtrls[IPA].evError += new EventHandler<CALRIVEX.Lib.EvApi.ErrorArgs>(ASR500_OnError);
                ASR500MultiLiveCtrls[IPA].evPSAPIPlayStatus += new EventHandler<CALRIVEX.Lib.EvApi.PSAPIPlayStatusArgs>(ASR500_OnPSAPIPlayStatus);

                ASR500MultiLiveCtrls[IPA].ErrorEnable = 1;
                ASR500MultiLiveCtrls[IPA].PSAPIPlayStatusEnable = 1;
                
                ASR500MultiLiveCtrls[IPA].Open();
            }
            if (!ASR500MultiLiveCtrls[IPA].IsOpened())
            {
                ASR500MultiLiveCtrls[IPA].Open();
            }

            ASR500MultiLiveCtrls[IPA].AddMonitorInfo(nHandle,
                ChannnelToASR500CameraID(ASR500MultiLiveCtrls[IPA], nDispCh, ASR500MultiLiveCtrls[IPA].IPAddr));
            ASR500MultiLiveCtrls[IPA].SetCurrentMonitor(nHandle);

            ASR500MultiLiveCtrls[IPA].FastLiveMode = UserViewCtrls[nViewNum].FastLiveMode;
            // Only view 0 enables multi-audio on its handle and carries its audio enable and mute
            // settings to the shared control.
            if(nViewNum == 0)
            {
                ASR500MultiLiveCtrls[IPA].MultiAudioRcvEnable(nHandle);
                ASR500MultiLiveCtrls[IPA].AudioRcvEnable = UserViewCtrls[nViewNum].AudioRcvEnable;
                ASR500MultiLiveCtrls[IPA].Mute = UserViewCtrls[nViewNum].AudioRcvMute;
            }
            // A monitor count of 1 means this is the first handle registered on the control, so
            // the stream is started once. Views added later join the running stream.
            if (ASR500MultiLiveCtrls[IPA].GetMonitorInfoNum() == 1)
            {
                ASR500MultiLiveCtrls[IPA].StartMultiLive();
            }
        }
    }
}
