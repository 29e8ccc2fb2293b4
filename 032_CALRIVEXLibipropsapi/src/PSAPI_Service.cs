/*
 * Runs recording searches against several kinds of recorders on background threads and merges
 * their text results into one string. Callers queue one Search_BGW worker per target with
 * AddSearchInfo, then StartSearch launches the workers' threads, and BGW_DoWork routes each by
 * device code to an RT416, PSAPI, ASR500 or VISVR search method. These methods append
 * comma-separated result lines to the worker's SearchResult, report unreachable cameras through
 * ERcall, clear SearchFlg and then call eventcall. BGW_onSearchThreadEnd, subscribed to each
 * worker's end event, uses m_EndLock and acts only once no worker has SearchFlg set: it
 * concatenates every result, raises onSearchEnd and clears the list. The VISVR paths use a
 * recorder history table, set through SetRecorderHistory, to choose the main or backup recorder
 * for a given time.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Security.Permissions;
using System.Data;

using AxDrareRix;

using CALRIVEX.Lib.psapiwrapper;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.control.Lib.RT416Control;
using CALRIVEX.Lib.VIApi;
using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.RegistryAccess;

namespace CALRIVEX.Lib.ipropsapi
{
    /// <summary>
    /// The search methods, the result converters and the history lookups all run on worker threads.
    /// They share m_BGW_List, backupHistory and GlobalCamNumbering, so these should be set before
    /// StartSearch and left alone until onSearchEnd fires.
    /// </summary>
    public class PSAPI_Service
    {
        /// <summary>
        /// Holds the concatenation of all workers' results, built in chk_EndThread and passed to
        /// onSearchEnd. ClearSearchInfo empties it right after the event, so reading SearchResult
        /// later returns an empty string.
        /// </summary>
        private string m_SearchResultString;
        /// <summary>
        /// If DeviceModel contains this text, ConvertChToCameraIdPSAPI takes the time offset from
        /// field 5 of each result line instead of from Recorder_Time.
        /// </summary>
        private const string STR_ND400 = @"ND400";
        /// <summary>
        /// SearchASR500 writes this value into TargetInfo.DeviceType once it starts. CancelSearch
        /// then checks for it, so it differs from the switch code 4 that selects this path.
        /// </summary>
        private const int DEVICE_TYPE_ASR500 = 500;
        private const int DEVICE_TYPE_VISVR = 600;
        /// <summary>
        /// Holds the queued Search_BGW workers. Being a non-generic ArrayList, every loop casts its
        /// elements, and ClearSearchInfo calls DeleteInstance on each before clearing the list.
        /// </summary>
        private ArrayList m_BGW_List = new ArrayList();
        /// <summary>
        /// Lets only one finishing thread at a time run chk_EndThread. The first thread that sees
        /// every SearchFlg cleared merges the results and empties the list, so later threads find
        /// Count 0 and do nothing.
        /// </summary>
        private readonly object m_EndLock = new object();

        /// <summary>
        /// With "1", camera IDs are written as a two-digit UnitID plus a five-digit camera key
        /// (UnitID 3, key "42" gives "0300042"). Any other value gives the key padded to seven
        /// digits ("0000042"). The search methods call Equals on it, so it must not be null.
        /// </summary>
        public string GlobalCamNumbering { get; set; }

        /// <summary>
        /// Raised from chk_EndThread on the worker thread that finishes last, not on the caller's
        /// thread.
        /// </summary>
        public event onSearchEnd_DLG onSearchEnd = null;
        public event onError_DLG onErrorEvent = null;
        /// <summary>
        /// The recorder history stored by SetRecorderHistory. The RecRdd_ lookups filter it by main
        /// or backup address, port and a yyyyMMddHHmmss time window.
        /// </summary>
        protected DataTable backupHistory;
        public PSAPI_Service() { }

        /// <summary>
        /// True while any worker's thread is in the Running state. AddSearchInfo and StartSearch
        /// refuse to act while it is true.
        /// </summary>
        public bool IsSearch
        {
            get
            {
                foreach (Search_BGW item in m_BGW_List)
                {
                    // ThreadState is compared exactly, so a thread that has not started, or has
                    // stopped, does not count as running.
                    if (item.SearchThread.ThreadState == System.Threading.ThreadState.Running)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True while any worker still has SearchFlg set. This flag is set in AddSearchInfo and
        /// cleared when the worker finishes, so it covers queued but unstarted workers too.
        /// </summary>
        public bool IsSearchTH
        {
            get
            {
                foreach (Search_BGW item in m_BGW_List)
                {
                    if (item.SearchFlg)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Usually empty, because chk_EndThread clears this string right after onSearchEnd returns.
        /// The merged result is mainly delivered through that event.
        /// </summary>
        public string SearchResult
        {
            get { return m_SearchResultString; }
        }

        /// <summary>
        /// Queues one target and returns 0, or returns -1 without queuing while a search thread is
        /// running. The thread is created here but only started by StartSearch.
        /// </summary>
        public int AddSearchInfo(SearchDevice target)
        {
            if (IsSearch)
            {
                return -1;
            }
            Search_BGW searchTh = new Search_BGW();
            // Each worker gets its own thread with a 10 MB stack (10 * 1024 * 1024 bytes).
            // BGW_DoWork receives the worker itself as its parameter.
            searchTh.SearchThread = new Thread(
                new ParameterizedThreadStart(BGW_DoWork), 10 * 1024 * 1024);
            // The thread must be set to STA before Start; SetApartmentState cannot be called once
            // the thread is running.
            searchTh.SearchThread.SetApartmentState(ApartmentState.STA);
            searchTh.TargetInfo = target;
            searchTh.CancelFlag = false;
            searchTh.SearchFlg = true;
            searchTh.ConnctingFlg = false;
            // Both handlers are wired before the worker is listed, so the worker's end and error
            // notifications reach this class from the moment its thread starts.
            searchTh.onSearchThreadEnd += new onSearchTHEnd_DLG(BGW_onSearchThreadEnd);
            searchTh.onSearchErrorEnd += new onSearchErrorEnd_DLG(BGW_onSearchErrorEnd);
            m_BGW_List.Add(searchTh);
            return 0;
        }

        /// <summary>
        /// Starts every queued worker and returns 0, or returns -1 if a search thread is already
        /// running. Workers run in parallel; their order of completion is not fixed.
        /// </summary>
        public int StartSearch()
        {
            if (IsSearch)
            {
                return -1;
            }
            int indx = 0;
            foreach (Search_BGW item in m_BGW_List)
            {
                indx++;
                // The worker is passed as the thread argument, which BGW_DoWork casts back to
                // Search_BGW.
                item.SearchThread.Start(item);
            }
            return 0;
        }

        /// <summary>
        /// Returns -1 while any worker still has SearchFlg set, because disposing a worker in
        /// mid-search would pull state from under its thread. Otherwise it disposes and drops every
        /// worker and resets the merged result.
        /// </summary>
        public int ClearSearchInfo()
        {
            if (IsSearchTH)
            {
                return -1;
            }
            for (int indx = 0; indx < m_BGW_List.Count; indx++)
            {
                ((Search_BGW)m_BGW_List[indx]).DeleteInstance();
            }
            m_BGW_List.Clear();
            // This reset is why SearchResult is empty after chk_EndThread has raised onSearchEnd
            // and called this method.
            m_SearchResultString = string.Empty;
            return 0;
        }

        /// <summary>
        /// Cancels workers not already cancelled, but only those whose device control object exists
        /// by now. Workers that have not yet created one are skipped and see CancelFlag later. Any
        /// exception during the loop is swallowed.
        /// </summary>
        public void CancelSearch()
        {
            try
            {
                foreach (Search_BGW item in m_BGW_List)
                {
                    if (item.CancelFlag == false)
                    {
                        // DeviceType only holds 500 or 600 after SearchASR500 or SearchVISVR has
                        // overwritten it, so these branches match only workers that have reached
                        // that code.
                        if ((item.TargetInfo.DeviceType == DEVICE_TYPE_ASR500) && (item.ASR500Control != null))
                        {
                            // The wait lets an Open call in progress finish (ConnctingFlg is
                            // cleared right after it), and CancelFlag is then re-checked because
                            // the worker may have cancelled itself after a failed open.
                            while (item.ConnctingFlg) { Thread.Sleep(100); }
                            if (item.CancelFlag == false)
                            {
                                // Any failure from Abort is ignored, and the worker is marked
                                // cancelled either way.
                                try { item.SearchThread.Abort(); }
                                catch { }
                                item.CancelFlag = true;
                            }
                        }
                        else if ((item.TargetInfo.DeviceType == DEVICE_TYPE_VISVR) && (item.VISVRControl != null))
                        {
                            while (item.ConnctingFlg) { Thread.Sleep(100); }
                            if (item.CancelFlag == false)
                            {
                                try { item.SearchThread.Abort(); }
                                catch { }
                                item.CancelFlag = true;
                            }
                        }
                        else
                        {
                            // PSAPI workers are stopped through the library's own SearchCancel
                            // rather than by aborting the thread. tgt.PsApi is set inside
                            // SearchRecorder's using statement.
                            if (item.PsApi != null)
                            {
                                while (item.ConnctingFlg) { Thread.Sleep(100); }
                                if (item.CancelFlag == false)
                                {
                                    // If the worker has not yet reached its cancel check, the
                                    // CancelFlag set next makes SearchRecorder skip searchEx.
                                    item.PsApi.SearchCancel();
                                    item.CancelFlag = true;
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Thread entry point. A SearchType of 0 finishes at once with no result; otherwise the
        /// device code picks the search path. Codes 1 and 2 run PSAPI as type 4, 3 as type 0, 6 as
        /// type 6, and any other code not listed as type 1. The catch makes sure completion is
        /// still signalled once if a search method throws before doing so.
        /// </summary>
        private void BGW_DoWork(object sender)
        {
            Search_BGW TargetInfo = sender as Search_BGW;
            if (TargetInfo == null)
            {
                return;
            }
            try
            {
                // No search bits are set, so the worker is finished with an empty SearchResult. It
                // still reports completion so that chk_EndThread can finish the batch.
                if (TargetInfo.TargetInfo.SearchType == 0)
                {
                    TargetInfo.SearchFlg = false;
                    TargetInfo.eventcall(TargetInfo);
                    return;
                }
                // The search methods write a new value into DeviceType (-1, the PSAPI recorder
                // type, 500 or 600). That later value is what the converters and CancelSearch see.
                switch (TargetInfo.TargetInfo.DeviceType)
                {
                    case 0:
                        SearchRt416(TargetInfo);
                        break;
                    case 1:
                    case 2:
                        SearchRecorder(TargetInfo, 4);
                        break;
                    case 3:
                        SearchRecorder(TargetInfo, 0);
                        break;
                    case 4:
                        SearchASR500(TargetInfo);
                        break;
                    case 5:
                        SearchVISVR(TargetInfo);
                        break;
                    case 6:
                        SearchRecorder(TargetInfo, 6);
                        break;
                    default:
                        SearchRecorder(TargetInfo, 1);
                        break;
                }
            }
            catch
            {
                // A method may throw while ConnctingFlg is set; clearing it here stops
                // CancelSearch from waiting on it forever. The SearchFlg check avoids signalling
                // completion twice.
                TargetInfo.ConnctingFlg = false;
                if (TargetInfo.SearchFlg)
                {
                    TargetInfo.SearchFlg = false;
                    TargetInfo.eventcall(TargetInfo);
                }
            }
        }

        /// <summary>
        /// Searches an RT416 unit channel by channel, with one Search call per search-mode bit.
        /// Each channel's lines are converted to camera IDs through ConvertChToCameraId. It has no
        /// outer try, so a bad PORT makes ushort.Parse throw into BGW_DoWork's catch, which then
        /// signals completion.
        /// </summary>
        private void SearchRt416(Search_BGW tgt)
        {
            tgt.Rt416Control = new RT416Control();
            // Setting -1 keeps this worker out of CancelSearch's ASR500 and VISVR branches.
            tgt.TargetInfo.DeviceType = -1;

            tgt.Rt416Control.IpAddress = tgt.TargetInfo.ResolvedIPA;
            tgt.Rt416Control.Password = tgt.TargetInfo.PASSWORD;
            // ushort.Parse throws on an empty, non-numeric or out-of-range PORT such as "70000".
            tgt.Rt416Control.PortNo = ushort.Parse(tgt.TargetInfo.PORT);
            for (int datCnt = 0; datCnt < tgt.TargetInfo.chnl.Count; datCnt++)
            {
                // The camera ID found here is used only for error reports. If no id entry maps to
                // this channel, errors carry "0".
                string CamID = "0";
                try
                {
                    foreach (KeyValuePair<string, int> item in tgt.TargetInfo.id)
                    {
                        if (item.Value == tgt.TargetInfo.chnl[datCnt])
                        {
                            // GlobalCamNumbering being null would throw here; the per-channel
                            // catch then reports an error with the current CamID.
                            if (GlobalCamNumbering.Equals("1"))
                            {
                                // UnitID 12 with key "7" gives "12" + "00007", that is "1200007".
                                CamID = (tgt.TargetInfo.UnitID).ToString("00") + Convert.ToInt32(item.Key).ToString("00000");
                            }
                            else 
                            {
                                CamID = Convert.ToInt32(item.Key).ToString("D7");
                            }
                            break;
                        }
                    }
                    Thread.Sleep(0);
                    if (tgt.CancelFlag)
                    {
                        break;
                    }
                    // Bits 1 through 6 of SearchType are tried one at a time and bit 0 is ignored.
                    // For SearchType 0x0A, Search is called with mode 2 and then with mode 8.
                    for (int srchmodePos = 1; srchmodePos < 7; srchmodePos++)
                    {
                        // srchmode keeps the bit in place, so the device receives the bit's value
                        // (2, 4, 8, ...) and not its position.
                        int srchmode = tgt.TargetInfo.SearchType & (1 << srchmodePos);
                        if (srchmode != 0)
                        {
                            CultureInfo en = new CultureInfo("en-US");
                            // The en-US culture keeps the "/" and ":" separators fixed whatever
                            // the machine's culture is.
                            string sTime = tgt.TargetInfo.StartTime.ToString("yyyy/MM/dd HH:mm:ss", en);
                            string eTime = tgt.TargetInfo.EndTime.ToString("yyyy/MM/dd HH:mm:ss", en);
                            int ret = tgt.Rt416Control.Search(tgt.TargetInfo.chnl[datCnt]
                                , sTime, eTime, srchmode, 0);
                            Thread.Sleep(0);
                            if (ret == 0)
                            {
                                // datCnt selects the channel in ConvertChToCameraId, so every line
                                // of this result is tagged with that channel's camera ID.
                                tgt.SearchResult += ConvertChToCameraId(datCnt, tgt.Rt416Control.SearchResult, tgt.TargetInfo);
                            }
                        }
                    }
                    // This tests the result accumulated over all channels so far. A channel is
                    // reported as an error only while no channel has returned anything yet.
                    if ((string.IsNullOrEmpty(tgt.SearchResult)) && (tgt.TargetInfo.SearchType != 0))
                    {
                        tgt.ERcall(new onErrorArg() { Result = CamID });
                    }
                }
                catch
                {
                    // Any failure on this channel, including a throwing Search call, is reported
                    // under its camera ID, and the loop goes on to the next channel.
                    tgt.ERcall(new onErrorArg() { Result = CamID });
                }
            }
            // Cleared before completion is signalled, so the control is not reused by a later
            // batch.
            tgt.Rt416Control = null;
            tgt.SearchFlg = false;
            tgt.eventcall(tgt);
        }

        /// <summary>
        /// Runs one PSAPI multi-channel search. RecorderType is written into TargetInfo.DeviceType
        /// and passed to the library. If the open fails, or the search fails or is skipped, every
        /// requested channel is reported through ERcall. A return of 0, or 1 with text, is
        /// converted through ConvertChToCameraIdPSAPI.
        /// </summary>
        private void SearchRecorder(Search_BGW tgt, int RecorderType)
        {
            try
            {
                string rltStr = null;
                Thread.Sleep(0);
                if (tgt.CancelFlag)
                {
                    tgt.SearchFlg = false;
                    tgt.eventcall(tgt);
                    return;
                }
                // Storing the library object on the worker lets CancelSearch call SearchCancel on
                // it from another thread. The using statement disposes it when the block ends.
                using (tgt.PsApi = new PsapiDLL())
                {
                    // ConnctingFlg stays set only around open(), so CancelSearch waits until the
                    // connection attempt has finished.
                    tgt.ConnctingFlg = true;
                    tgt.PsApi.SetIPAddr(tgt.TargetInfo.ResolvedIPA);
                    // The assignment also rewrites TargetInfo.DeviceType, which
                    // ConvertChToCameraIdPSAPI later writes into each line and uses to choose time
                    // handling.
                    tgt.PsApi.SetDeviceType(tgt.TargetInfo.DeviceType = RecorderType);
                    tgt.PsApi.SetHttpPort(int.Parse(tgt.TargetInfo.PORT));
                    tgt.PsApi.SetUserName(tgt.TargetInfo.USERNAME);
                    tgt.PsApi.SetPassword(tgt.TargetInfo.PASSWORD);
                    int retVal = -1;
                    try
                    {
                        retVal = tgt.PsApi.open();
                        Thread.Sleep(0);
                    }
                    catch
                    {
                        retVal = -1;
                    }
                    // Cleared before the result is checked, so a thread waiting in CancelSearch is
                    // released whether or not the open succeeded.
                    tgt.ConnctingFlg = false;
                    if (retVal < 0)
                    {
                        // Setting CancelFlag on failure makes a later CancelSearch skip this
                        // worker.
                        tgt.CancelFlag = true;
                        string errIndx = "0";
                        for (int datCnt = 0; datCnt < tgt.TargetInfo.chnl.Count; datCnt++)
                        {
                            foreach (KeyValuePair<string, int> item in tgt.TargetInfo.id)
                            {
                                if (item.Value == tgt.TargetInfo.chnl[datCnt])
                                {
                                    Thread.Sleep(0);
                                    if (GlobalCamNumbering.Equals("1"))
                                    {
                                        errIndx = Convert.ToInt32(tgt.TargetInfo.UnitID).ToString("00") + Convert.ToInt32(item.Key).ToString("00000");
                                    }
                                    else
                                    {
                                        errIndx = Convert.ToInt32(item.Key).ToString("D7");
                                    }
                                    tgt.ERcall(new onErrorArg() { Result = errIndx });
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int datCnt = 0; datCnt < tgt.TargetInfo.chnl.Count; datCnt++)
                        {
                            // Every requested channel is added to the mask, so the single searchEx
                            // call with channel 0 covers all of them.
                            tgt.PsApi.SetSearchMultiChMask(tgt.TargetInfo.chnl[datCnt], true);
                        }
                        Thread.Sleep(0);
                        if (!tgt.CancelFlag)
                        {
                            int ret = -1;
                            try
                            {
                                rltStr = null;
                                CultureInfo en = new CultureInfo("en-US");

                                // The start and end are converted with the worker's
                                // Change_DeviceTime. An empty or reversed range skips the search,
                                // leaves ret at -1 and so reports every channel as an error.
                                DateTime dt_start = tgt.Change_DeviceTime(tgt.TargetInfo.StartTime);
                                DateTime dt_end = tgt.Change_DeviceTime(tgt.TargetInfo.EndTime);
                                if (dt_start >= dt_end)
                                {
                                    Trace.WriteLine("SearchRecorder start[" + dt_start.ToString() + "] end[" + dt_end.ToString() + "]");
                                }
                                else
                                {
                                    string sTime = dt_start.ToString("yyyy/MM/dd HH:mm:ss", en);
                                    string endTime = dt_end.ToString("yyyy/MM/dd HH:mm:ss", en);
                                    
                                    // The whole SearchType mask goes to the library in one call,
                                    // unlike the RT416 path.
                                    ret = tgt.PsApi.searchEx(0, sTime, endTime, tgt.TargetInfo.SearchType, ref rltStr);
                                }
                                Thread.Sleep(0);
                            }
                            catch
                            {
                                ret = -1;
                            }
                            // A return of 0 is treated as a complete result. A return of 1 keeps
                            // any text that came back, and any other value reports each channel as
                            // failed.
                            if (ret == 0)
                            {
                                tgt.SearchResult += ConvertChToCameraIdPSAPI(0, rltStr, tgt.TargetInfo);
                                Trace.WriteLine("SearchRecorder result1 " + rltStr);
                            }
                            else if (ret == 1)
                            {
                                // Only non-empty text is passed to the converter; for return 1 an
                                // empty result adds nothing and raises no error.
                                if (!string.IsNullOrEmpty(rltStr))
                                {
                                    tgt.SearchResult += ConvertChToCameraIdPSAPI(0, rltStr, tgt.TargetInfo);
                                }
                            }
                            else
                            {
                                // The same per-channel error reports as a failed open.
                                generateCamIDAndChannel(tgt);
                            }
                        }
                        // Closed and released explicitly before the using statement disposes the
                        // object. On the failed-open path these two calls do not run.
                        tgt.PsApi.close();
                        tgt.PsApi.releseObj();
                    }
                }
                // SearchFlg is cleared before eventcall so that, if this is the last worker,
                // chk_EndThread sees every flag cleared and merges the results.
                tgt.SearchFlg = false;
                tgt.eventcall(tgt);
            }
            catch
            {
                // Reached when anything above throws, including int.Parse on a bad PORT.
                tgt.ConnctingFlg = false;
                if (tgt.SearchFlg)
                {
                    tgt.SearchFlg = false;
                    tgt.eventcall(tgt);
                }
            }
        }

        /// <summary>
        /// Reports one ERcall per requested channel that has an id entry, using the same camera-ID
        /// format as the results. Channels with no matching entry are skipped.
        /// </summary>
        private void generateCamIDAndChannel(Search_BGW tgt)
        {
            string errIndx = "0";
            for (int datCnt = 0; datCnt < tgt.TargetInfo.chnl.Count; datCnt++)
            {
                foreach (KeyValuePair<string, int> item in tgt.TargetInfo.id)
                {
                    if (item.Value == tgt.TargetInfo.chnl[datCnt])
                    {
                        Thread.Sleep(0);
                        if (GlobalCamNumbering.Equals("1"))
                        {
                            errIndx = (tgt.TargetInfo.UnitID).ToString("00") + Convert.ToInt32(item.Key).ToString("00000");
                        }
                        else
                        {
                            errIndx = Convert.ToInt32(item.Key).ToString("D7");
                        }
                        tgt.ERcall(new onErrorArg() { Result = errIndx });
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Searches an ASR500 recorder for all requested channels in one call. It maps display
        /// channels to the API's camera indexes before the search and converts the result lines
        /// back afterwards. Every exit signals completion once; the catch also closes the control.
        /// </summary>
        private void SearchASR500(Search_BGW tgt)
        {
            try
            {
                Thread.Sleep(0);
                if (tgt.CancelFlag)
                {
                    tgt.SearchFlg = false;
                    tgt.eventcall(tgt);
                    Trace.WriteLine("###SearchASR500 cancel");
                    return;
                }

                 // The control is stored on the worker before DeviceType becomes 500, so
                 // CancelSearch's ASR500 branch, which needs both, can only match after this
                 // point.
                 tgt.ASR500Control = new UserEvAPI();
                 tgt.TargetInfo.DeviceType = DEVICE_TYPE_ASR500;
                 tgt.ConnctingFlg = true;
                 tgt.ASR500Control.IPAddr = tgt.TargetInfo.ResolvedIPA;
                 tgt.ASR500Control.Port = ushort.Parse(tgt.TargetInfo.PORT);
                 tgt.ASR500Control.UserName = tgt.TargetInfo.USERNAME;
                 tgt.ASR500Control.Password = tgt.TargetInfo.PASSWORD;
                 // The timeout value 3 is passed as is to the API.
                 tgt.ASR500Control.HttpTimeout = 3;
                 int ret = -1;
                 ret = tgt.ASR500Control.Open();
                 tgt.ConnctingFlg = false;
                 if (ret < 0)
                 {
                     tgt.CancelFlag = true;
                     generateCamIDAndChannel(tgt);
                     Trace.WriteLine("###SearchASR500: open err");
                 }
                 else
                 {
                     // One index per requested channel, in the same order as chnl.
                     uint[] ch = new uint[tgt.TargetInfo.chnl.Count];
                     for (int datCnt = 0; datCnt < tgt.TargetInfo.chnl.Count; datCnt++)
                     {
                         // ローカルカメラ番号取得
                         String localCamID = XMLServerInfo.getASR500CameraID((short)tgt.TargetInfo.chnl[datCnt], tgt.TargetInfo.ResolvedIPA, tgt.TargetInfo.CameraIDASR500);
                         if (!string.IsNullOrEmpty(localCamID))
                         {
                             // If the XML configuration has a local camera ID for this channel,
                             // the API's CameraID2Index gives the index to search.
                             ch[datCnt] = (uint)tgt.ASR500Control.CameraID2Index(Convert.ToUInt32(localCamID));
                             Trace.WriteLine("### Convert ASC970 DispCH: " + tgt.TargetInfo.chnl[datCnt].ToString() + "-> UserEvAPI Index:" + ch[datCnt].ToString());
                         }
                         else
                         {
                             // Without a configured ID the channel number is taken as one-based.
                             // Channel 3 becomes index 2.
                             ch[datCnt] = (uint)(tgt.TargetInfo.chnl[datCnt] - 1);
                         }
                     }
                     CultureInfo en = new CultureInfo("en-US");
                     DateTime startTime = tgt.TargetInfo.StartTime;
                     DateTime endTime = tgt.TargetInfo.EndTime;
                     string sTime = startTime.ToString("yyyy/MM/dd HH:mm:ss", en);
                     string eTime = endTime.ToString("yyyy/MM/dd HH:mm:ss", en);
                     long retVal = -1;
                     string rltStr = string.Empty;
                     Trace.WriteLine("###SearchASR500: type " + tgt.TargetInfo.SearchType.ToString("X"));
                     // If retVal is negative, every channel gets an error report and SearchResult
                     // is not read.
                     retVal = tgt.ASR500Control.Search(ch, sTime, eTime, (uint)tgt.TargetInfo.SearchType, 0);
                     ch = null;
                     if (0 <= retVal)
                     {
                         rltStr = tgt.ASR500Control.SearchResult;
                     }
                     // Any non-negative return is treated as success and its text is converted,
                     // even if it is empty.
                     if (retVal < 0)
                     {
                         generateCamIDAndChannel(tgt);
                         Trace.WriteLine("###SearchASR500: search　err");
                     }
                     else
                     {
                         Thread.Sleep(0);
                         tgt.SearchResult += ConvertASR500ToCameraIdPSAPI(tgt.ASR500Control, rltStr, tgt.TargetInfo);
                     }
                     // Close runs only on the opened path; a failed open skips it.
                     tgt.ASR500Control.Close();
                }

                // Clearing the control makes CancelSearch skip this worker once it has finished.
                tgt.ASR500Control = null;
                tgt.SearchFlg = false;
                tgt.eventcall(tgt);
            }
            catch
            {
                // Close is attempted if the control exists, and its own failures are ignored so
                // that completion is still signalled.
                tgt.ConnctingFlg = false;
                if (tgt.ASR500Control != null)
                {
                    try { tgt.ASR500Control.Close(); }
                    catch { }
                }
                if (tgt.SearchFlg)
                {
                    tgt.SearchFlg = false;
                    tgt.eventcall(tgt);
                }
                Trace.WriteLine("###SearchASR500 catch");
            }
        }

        /// <summary>
        /// Searches a VISVR recorder. The connection target is first swapped for the main or backup
        /// recorder active now according to the history table. Each channel is mapped to a VISVR
        /// camera ID valid now, all channels are searched in one call, and the lines are converted
        /// through ConvertVISVRToCameraIdPSAPI.
        /// </summary>
        private void SearchVISVR(Search_BGW tgt)
        {
            try
            {
                Thread.Sleep(0);
                if (tgt.CancelFlag)
                {
                    tgt.SearchFlg = false;
                    tgt.eventcall(tgt);
                    Trace.WriteLine("###SearchVISVR cancel");
                    return;
                }

                tgt.VISVRControl = new LibVIAPILight();
                tgt.TargetInfo.DeviceType = DEVICE_TYPE_VISVR;
                tgt.ConnctingFlg = true;
                // The swap is applied to a separate SearchDevice, so the connection may go to a
                // backup recorder while the converter still writes the original target's fields
                // into each line.
                SearchDevice fwTgtInfo = new SearchDevice(tgt.TargetInfo);
                // Does nothing if no history is set or no row covers the current time; the
                // target's own address and credentials are then used.
                RecRdd_SetCurrentVISVRforSearch(ref fwTgtInfo);
                tgt.VISVRControl.IPAddr = fwTgtInfo.ResolvedIPA;
                tgt.VISVRControl.Port = ushort.Parse(fwTgtInfo.PORT);
                tgt.VISVRControl.UserName = fwTgtInfo.USERNAME;
                tgt.VISVRControl.Password = fwTgtInfo.PASSWORD;
                fwTgtInfo = null;
                tgt.VISVRControl.HttpTimeout = 3;
                // Puts the value read through ClsRegAccess into the control before Open.
                SetVIRegValue(tgt.VISVRControl);
                int ret = -1;
                ret = tgt.VISVRControl.Open();
                tgt.ConnctingFlg = false;
                if (ret < 0)
                {
                    tgt.CancelFlag = true;
                    generateCamIDAndChannel(tgt);
                    Trace.WriteLine("###SearchVISVR: open err");
                }
                else
                {
                    // ローカルカメラ番号取得
                    uint[] ch = new uint[tgt.TargetInfo.chnl.Count];
                    for (int datCnt = 0; datCnt < tgt.TargetInfo.chnl.Count; datCnt++)
                    {
                        // The camera lookup uses the current UTC time, not the search start time.
                        DateTime dt = DateTime.UtcNow;
                        int port = 4011;
                        int.TryParse(tgt.TargetInfo.PORT, out port);
                        // The port passed to the lookup comes from parsing TargetInfo.PORT;
                        // TryParse sets it to 0 when PORT is not numeric.
                        uint VISVRCamID = (uint)RecRdd_GetVISVRCamID(tgt.TargetInfo.ResolvedIPA, port,
                            tgt.TargetInfo.chnl[datCnt], dt, tgt.TargetInfo.CameraIDVISVR);
                        // The lookup returns 0 when it finds no camera. The uint comparison is
                        // then true only for 0, which is replaced with UInt32.MaxValue.
                        if (0 >= VISVRCamID)
                        {
                            VISVRCamID = UInt32.MaxValue;
                        }
                        ch[datCnt] = VISVRCamID;
                        Trace.WriteLine("### SearchVISVR: VISVRCamID=" + VISVRCamID.ToString()
                            + " IPAddr=" + tgt.TargetInfo.ResolvedIPA
                            + " CH=" + tgt.TargetInfo.chnl[datCnt]
                            + " DTTM=" + dt.ToString()
                            );
                    }
                    CultureInfo en = new CultureInfo("en-US");
                    DateTime startTime = tgt.TargetInfo.StartTime;
                    DateTime endTime = tgt.TargetInfo.EndTime;
                    string sTime = startTime.ToString("yyyy/MM/dd HH:mm:ss", en);
                    string eTime = endTime.ToString("yyyy/MM/dd HH:mm:ss", en);
                    long retVal = -1;
                    string rltStr = string.Empty;
                    Trace.WriteLine("###SearchVISVR: type " + tgt.TargetInfo.SearchType.ToString("X"));
                    // As in the ASR500 path, a negative result reports every channel as an error
                    // and any other result is converted.
                    retVal = tgt.VISVRControl.Search(ch, sTime, eTime, (uint)tgt.TargetInfo.SearchType, 0);
                    ch = null;
                    if (0 <= retVal)
                    {
                        rltStr = tgt.VISVRControl.SearchResult;
                    }
                    if (retVal < 0)
                    {
                        generateCamIDAndChannel(tgt);
                        Trace.WriteLine("###SearchVISVR: search　err");
                    }
                    else
                    {
                        Thread.Sleep(0);
                        // The converter looks up each line's camera by its index through the main
                        // recorder active at the search start time.
                        tgt.SearchResult += ConvertVISVRToCameraIdPSAPI(tgt.VISVRControl, rltStr, tgt.TargetInfo);
                    }
                    tgt.VISVRControl.Close();
                }

                tgt.VISVRControl = null;
                tgt.SearchFlg = false;
                tgt.eventcall(tgt);
            }
            catch
            {
                tgt.ConnctingFlg = false;
                if (tgt.VISVRControl != null)
                {
                    try { tgt.VISVRControl.Close(); }
                    catch { }
                }
                if (tgt.SearchFlg)
                {
                    tgt.SearchFlg = false;
                    tgt.eventcall(tgt);
                }
                Trace.WriteLine("###SearchVISVR catch");
            }
        }

        /// <summary>
        /// Turns ASR500 result lines into the shared output layout. Field 0, an API index, is
        /// mapped to a configured local camera ID and channel, and fields 1 and 2 become local
        /// times. Fields 0 to 6 are kept, then the target's IPA, device type, port, user name,
        /// password and channel are appended. A line whose index or camera ID does not parse is
        /// skipped.
        /// </summary>
        private string ConvertASR500ToCameraIdPSAPI(UserEvAPI userEvAPI, string beforeResult, SearchDevice targetInfo)
        {
            string[] splitChar = { Environment.NewLine };
            string rltStr = null;
            if (!string.IsNullOrEmpty(beforeResult))
            {
                try
                {
                    // Lines are split on Environment.NewLine, and empty lines are dropped.
                    string[] str_arry = beforeResult.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
                    Dictionary<int, string> rltPos = new Dictionary<int, string>();
                    foreach (KeyValuePair<string, int> item in targetInfo.id)
                    {
                        int index = item.Value;
                        string camID = item.Key;
                        rltPos.Add(index, camID);
                    }
                    for (int datCnt = 0; datCnt < str_arry.Length; datCnt++)
                    {
                        string[] wk_curr_str = str_arry[datCnt].Split(',');
                        int camID;
                        int chNo;
                        // A line whose first field is not numeric is skipped.
                        if (int.TryParse(wk_curr_str[0], out chNo))
                        {
                            // ローカルカメラID取得
                            uint CamIndex = userEvAPI.Index2CameraID(chNo);

                            // The local camera ID comes from the XML configuration, keyed by the
                            // resolved address and the API's camera ID. A line with a missing or
                            // non-numeric ID is skipped.
                            string localCamID = XMLServerInfo.getASC970CameraLID(targetInfo.ResolvedIPA, CamIndex.ToString(), targetInfo.CameraIDASR500);
                            if (!int.TryParse(localCamID, out camID))
                            {
                                Trace.WriteLine("[ERROR]ConvertASR500ToCameraIdPSAPI: int.TryParse(" + localCamID); 
                                continue;
                            }
                            // The zero-based index becomes a one-based channel (index 2 gives
                            // channel 3) unless the configuration supplies a channel of 0 or more.
                            chNo++;
                            int localCamChannel = XMLServerInfo.getASC970Channel(targetInfo.ResolvedIPA, CamIndex.ToString(), targetInfo.CameraIDASR500);
                            if (0 <= localCamChannel)
                            {
                                chNo = localCamChannel;
                            }

                            // Same numbering rule as everywhere in this class: UnitID 5 with
                            // camera 120 gives "0500120", otherwise "0000120".
                            if (GlobalCamNumbering.Equals("1"))
                            {
                                wk_curr_str[0] = targetInfo.UnitID.ToString("D2") + camID.ToString("D5");
                            }
                            else 
                            {
                                wk_curr_str[0] = camID.ToString("D7");
                            }

                            // DateTime.Parse uses the current culture. ToLocalTime treats a value
                            // with no kind as UTC, so the device times are shifted to the
                            // machine's zone before chkTimeFormat rewrites them.
                            DateTime dtTemp = DateTime.Parse(wk_curr_str[1]);
                            dtTemp = dtTemp.ToLocalTime();
                            wk_curr_str[1] = chkTimeFormat(dtTemp);
                            dtTemp = DateTime.Parse(wk_curr_str[2]);
                            dtTemp = dtTemp.ToLocalTime();
                            wk_curr_str[2] = chkTimeFormat(dtTemp);

                            // The line must have at least seven fields. A shorter line throws, and
                            // the catch below returns only the lines converted before it.
                            rltStr += wk_curr_str[0] + ","
                                    + wk_curr_str[1] + "," + wk_curr_str[2] + ","
                                    + wk_curr_str[3] + "," + wk_curr_str[4] + ","
                                    + wk_curr_str[5] + "," + wk_curr_str[6];
                            
                            // 7番目のフィールドにＩＰ番号を設定する
                            // 8番目のフィールドにレコーダーデバイス番号を設定する
                            // 9番目のフィールドにポート番号を設定する
                            // 10番目のフィールドにユーザー名を設定する
                            // 11番目のフィールドにパスワードを設定する

                            rltStr += ("," + targetInfo.IPA + "," + targetInfo.DeviceType.ToString() + "," + targetInfo.PORT + "," + targetInfo.USERNAME + "," + targetInfo.PASSWORD + "," + chNo.ToString());

                            rltStr += splitChar[0];
                        }
                    }
                    rltPos = null;
                    splitChar = null;
                    str_arry = null;
                }
                catch
                {
                    // Exceptions are only traced; rltStr keeps whatever was built so far, and null
                    // if nothing was.
                    Trace.WriteLine("ConvertASR500ToCameraIdPSAPI exception");
                }
            }
            return rltStr;
        }

        /// <summary>
        /// Works like the ASR500 converter, but looks up the local camera ID and channel through
        /// the main recorder that was active at the search start. If no channel is configured, the
        /// index stays zero-based because no increment is made here.
        /// </summary>
        private string ConvertVISVRToCameraIdPSAPI(LibVIAPILight userViAPI, string beforeResult, SearchDevice targetInfo)
        {
            string[] splitChar = { Environment.NewLine };
            string rltStr = null;
            if (!string.IsNullOrEmpty(beforeResult))
            {
                try
                {
                    string[] str_arry = beforeResult.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
                    Dictionary<int, string> rltPos = new Dictionary<int, string>();
                    foreach (KeyValuePair<string, int> item in targetInfo.id)
                    {
                        int index = item.Value;
                        string camID = item.Key;
                        rltPos.Add(index, camID);
                    }
                    for (int datCnt = 0; datCnt < str_arry.Length; datCnt++)
                    {
                        string[] wk_curr_str = str_arry[datCnt].Split(',');
                        int camID;
                        int chNo;
                        if (int.TryParse(wk_curr_str[0], out chNo))
                        {
                            // ローカルカメラID取得
                            uint CamIndex = userViAPI.Index2CameraID(chNo);

                            // フェールオーバー対応（recinf2.xmlとrecstart.pから検索開始日時に対応したIPを取得する）
                            DateTime timeS = targetInfo.StartTime;
                            // The history stores times in UTC, so the local start time is
                            // converted before the lookup.
                            timeS = TimeZoneInfo.ConvertTimeToUtc(timeS);
                            int port = 4011;
                            int.TryParse(targetInfo.PORT, out port);
                            // Falls back to the resolved address when there is no history or no
                            // row covers the time.
                            String mainRecIPA = RecRdd_GetMainRecIPA(targetInfo.ResolvedIPA, port, timeS);
                            String localCamID = XMLServerInfo.getASC970CameraLIDFromVISVR(mainRecIPA, CamIndex.ToString(), targetInfo.CameraIDVISVR);
                            if (!int.TryParse(localCamID, out camID))
                            {
                                Trace.WriteLine("[ERROR]ConvertVISVRToCameraIdPSAPI: int.TryParse(" + localCamID);
                                continue;
                            }
                            // A configured channel of 0 or more replaces the API index; otherwise
                            // the index itself goes into the last field.
                            int localCamChannel = XMLServerInfo.getASC970ChannelFromVISVR(mainRecIPA, CamIndex.ToString(), targetInfo.CameraIDVISVR);
                            if (0 <= localCamChannel)
                            {
                                chNo = localCamChannel;
                            }

                            if (GlobalCamNumbering.Equals("1"))
                            {
                                wk_curr_str[0] = targetInfo.UnitID.ToString("D2") + camID.ToString("D5");
                            }
                            else
                            {
                                wk_curr_str[0] = camID.ToString("D7");
                            }

                            // As in the ASR500 converter, a time with no kind is treated as UTC by
                            // ToLocalTime, and a line with fewer than seven fields ends the
                            // conversion in the catch.
                            DateTime dtTemp = DateTime.Parse(wk_curr_str[1]);
                            dtTemp = dtTemp.ToLocalTime();
                            wk_curr_str[1] = chkTimeFormat(dtTemp);
                            dtTemp = DateTime.Parse(wk_curr_str[2]);
                            dtTemp = dtTemp.ToLocalTime();
                            wk_curr_str[2] = chkTimeFormat(dtTemp);

                            rltStr += wk_curr_str[0] + ","
                                    + wk_curr_str[1] + "," + wk_curr_str[2] + ","
                                    + wk_curr_str[3] + "," + wk_curr_str[4] + ","
                                    + wk_curr_str[5] + "," + wk_curr_str[6];

                            // 7番目のフィールドにＩＰ番号を設定する
                            // 8番目のフィールドにレコーダーデバイス番号を設定する
                            // 9番目のフィールドにポート番号を設定する
                            // 10番目のフィールドにユーザー名を設定する
                            // 11番目のフィールドにパスワードを設定する

                            rltStr += ("," + targetInfo.IPA + "," + targetInfo.DeviceType.ToString() + "," + targetInfo.PORT + "," + targetInfo.USERNAME + "," + targetInfo.PASSWORD + "," + chNo.ToString());

                            rltStr += splitChar[0];
                        }
                    }
                    rltPos = null;
                    splitChar = null;
                    str_arry = null;
                }
                catch
                {
                    Trace.WriteLine("ConvertVISVRToCameraIdPSAPI exception");
                }
            }
            return rltStr;
        }

        /// <summary>
        /// Forwards a worker's error argument to onErrorEvent. It runs on the worker thread that
        /// made the report.
        /// </summary>
        private void BGW_onSearchErrorEnd(object arg)
        {
            onErrorArg rltVal = (onErrorArg)arg;
            onErrorEvent(rltVal);
        }

        /// <summary>
        /// Rewrites RT416 result lines for one channel. For each id entry mapped to chnl[chIndex],
        /// every line gets that entry's camera ID in field 0. The separators in the date and time
        /// fields are reset to "/" and ":", and all fields are kept with nothing appended. If two
        /// entries map to the same channel, each line is output twice.
        /// </summary>
        private string ConvertChToCameraId(int chIndex, string beforeResult, SearchDevice targetInfo)
        {
            string rltStr = null;
            if (!string.IsNullOrEmpty(beforeResult))
            {
                string[] splitChar = { Environment.NewLine };
                string[] str_arry = beforeResult.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
                foreach (KeyValuePair<string, int> item in targetInfo.id)
                {
                    // An entry whose key is not numeric adds no lines.
                    if (item.Value == targetInfo.chnl[chIndex])
                    {
                        for (int datCnt = 0; datCnt < str_arry.Length; datCnt++)
                        {
                            string[] wk_curr_str = str_arry[datCnt].Split(',');
                            int camID;
                            if (int.TryParse(item.Key, out camID))
                            {
                                if (GlobalCamNumbering.Equals("1"))
                                {
                                    wk_curr_str[0] = targetInfo.UnitID.ToString("D2") + camID.ToString("D5");
                                }
                                else
                                {
                                    wk_curr_str[0] = camID.ToString("D7");
                                }

                                // Fields 1 and 2 are expected as "date time" split by one space; a
                                // field without a space makes time1[1] throw, and this method has
                                // no catch of its own.
                                string[] time1 = wk_curr_str[1].Split(' ');
                                string[] time2 = wk_curr_str[2].Split(' ');
                                DateTimeFormatInfo info = DateTimeFormatInfo.CurrentInfo;
                                // Only separators that differ from the invariant "/" and ":" are
                                // replaced, so on such cultures the output keeps one fixed format.
                                if (info.DateSeparator != DateTimeFormatInfo.InvariantInfo.DateSeparator)
                                {
                                    time1[0] = time1[0].Replace(info.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                    time2[0] = time2[0].Replace(info.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
                                }
                                if (info.TimeSeparator != DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                                {
                                    time1[1] = time1[1].Replace(info.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                                    time2[1] = time2[1].Replace(info.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                                }
                                wk_curr_str[1] = string.Join(" ", time1);
                                wk_curr_str[2] = string.Join(" ", time2);
                                // Fields are rejoined with commas and each line ends with
                                // Environment.NewLine.
                                for (int itemCnt = 0; itemCnt < wk_curr_str.Length; itemCnt++)
                                {
                                    rltStr += wk_curr_str[itemCnt];
                                    if (itemCnt == wk_curr_str.Length - 1)
                                    {
                                        rltStr += splitChar[0];
                                    }
                                    else
                                    {
                                        rltStr += ",";
                                    }
                                }
                                time1 = null;
                                time2 = null;
                            }
                        }
                    }
                }
                splitChar = null;
                str_arry = null;
            }
            return rltStr;
        }

        /// <summary>
        /// Rewrites PSAPI result lines. Field 0, a channel number, is mapped through the id table
        /// to a camera ID, and a line whose channel has no entry is dropped. Start and end times
        /// are adjusted by device model and type, all original fields are kept, and the target's
        /// connection details and channel number are appended. chIndex is not read.
        /// </summary>
        private string ConvertChToCameraIdPSAPI(int chIndex, string beforeResult, SearchDevice targetInfo)
        {
            string rltStr = null;
            if (!string.IsNullOrEmpty(beforeResult))
            {
                try
                {
                    string[] splitChar = { Environment.NewLine };
                    string[] str_arry = beforeResult.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
                    Dictionary<int, string> rltPos = new Dictionary<int, string>();
                    foreach (KeyValuePair<string, int> item in targetInfo.id)
                    {
                        int index = item.Value;
                        string camID = item.Key;
                        rltPos.Add(index, camID);
                    }
                    for (int datCnt = 0; datCnt < str_arry.Length; datCnt++)
                    {
                        string[] wk_curr_str = str_arry[datCnt].Split(',');
                        int camID;
                        int chNo;
                        // rltPos maps channel to camera key. If two id entries share a channel,
                        // Add throws, and the empty catch returns null before any line is built.
                        if (int.TryParse(wk_curr_str[0], out chNo) && (rltPos.ContainsKey(chNo)) && (int.TryParse(rltPos[chNo], out camID)))
                        {
                            if (GlobalCamNumbering.Equals("1"))
                            {
                                wk_curr_str[0] = targetInfo.UnitID.ToString("D2") + camID.ToString("D5");
                            }
                            else 
                            {
                                wk_curr_str[0] = camID.ToString("D7");
                            }

                            // ND400 models carry their own offset in field 5 and a DST flag in
                            // field 6 on each line.
                            if (targetInfo.DeviceModel.Contains(STR_ND400)) 
                            {
                                wk_curr_str[1] = Change_LocalTimeTime(DateTime.Parse(wk_curr_str[1]), wk_curr_str[5], wk_curr_str[6]);
                                wk_curr_str[2] = Change_LocalTimeTime(DateTime.Parse(wk_curr_str[2]), wk_curr_str[5], wk_curr_str[6]);
                            }
                            else if (targetInfo.DeviceType != 0)
                            {
                                // Other models use the target's Recorder_Time offset with the
                                // line's field 6 flag. A DeviceType of 0, set by SearchRecorder
                                // for device code 3, keeps the device's time text unchanged.
                                wk_curr_str[1] = Change_LocalTimeTime2(DateTime.Parse(wk_curr_str[1]), targetInfo.Recorder_Time, wk_curr_str[6]);
                                wk_curr_str[2] = Change_LocalTimeTime2(DateTime.Parse(wk_curr_str[2]), targetInfo.Recorder_Time, wk_curr_str[6]);
                            }

                            // The extra fields are appended after the last original field, just
                            // before the newline.
                            for (int itemCnt = 0; itemCnt < wk_curr_str.Length; itemCnt++)
                            {
                                rltStr += wk_curr_str[itemCnt];
                                if (itemCnt == wk_curr_str.Length - 1)
                                {
                                    // 7番目のフィールドにＩＰ番号を設定する
                                    // 8番目のフィールドにレコーダーデバイス番号を設定する
                                    // 9番目のフィールドにポート番号を設定する
                                    // 10番目のフィールドにユーザー名を設定する
                                    // 11番目のフィールドにパスワードを設定する

                                    rltStr += ("," + targetInfo.IPA + "," + targetInfo.DeviceType.ToString() + "," + targetInfo.PORT + "," + targetInfo.USERNAME + "," + targetInfo.PASSWORD + "," + chNo.ToString());

                                    rltStr += splitChar[0];
                                }
                                else
                                {
                                    rltStr += ",";
                                }
                            }
                        }
                    }
                    rltPos = null;
                    splitChar = null;
                    str_arry = null;
                }
                catch { }
            }
            // Null when the input is empty or nothing converted.
            return rltStr;
        }

        /// <summary>
        /// Turns a recorder time into local time text. Recorder_Time's first line holds the offset
        /// in minutes before a comma, and dstFlag "1" takes off one more hour. The result is then
        /// treated as UTC and converted to local time. With no Recorder_Time the time is only
        /// reformatted.
        /// </summary>
        private string Change_LocalTimeTime2(DateTime src_time, string recorder_time, string dstFlag)
        {
            DateTime rltVal;

            // summer time
            if (!string.IsNullOrEmpty(recorder_time))
            {
                // data format
                // gap_time,update_flg
                String[] wk_array_str_rec_time = System.Text.RegularExpressions.Regex.Split(recorder_time, "\r\n");
                // Only the first line of recorder_time is used, split on commas; the part after
                // the offset is not read.
                String[] buff_str = wk_array_str_rec_time[0].Split(',');

                // int.Parse throws on a non-numeric offset, which ends ConvertChToCameraIdPSAPI in
                // its catch.
                int adj_time = int.Parse(buff_str[0]);
                if (dstFlag == "1")
                {
                    // For example, 12:00 with offset 540 and flag "1" becomes 12:00 - 1 h - 9 h =
                    // 02:00, which ToLocalTime then shifts into the machine's zone.
                    rltVal = src_time - TimeSpan.FromHours(1) - TimeSpan.FromMinutes(adj_time);
                    rltVal = rltVal.ToLocalTime();
                }
                else
                {
                    rltVal = src_time - TimeSpan.FromMinutes(adj_time);
                    rltVal = rltVal.ToLocalTime();
                }
                wk_array_str_rec_time = null;
                buff_str = null;
            }
            else
            {
                // Without an offset no ToLocalTime is applied, unlike the adjusted branch.
                rltVal = src_time;
            }
            return chkTimeFormat(rltVal);
        }

        /// <summary>
        /// Same adjustment as Change_LocalTimeTime2, but recorder_time is the bare offset in
        /// minutes (field 5 of ND400 lines).
        /// </summary>
        private string Change_LocalTimeTime(DateTime src_time, string recorder_time, string summerFlg)
        {
            DateTime rltVal;
            rltVal = new DateTime();
            // summer time
            if (!string.IsNullOrEmpty(recorder_time))
            {
                int adj_time;
                // A non-empty but non-numeric offset leaves rltVal at default(DateTime), so the
                // result is the formatted minimum date.
                if (int.TryParse(recorder_time, out adj_time))
                {
                    if (summerFlg == "1")
                    {
                        rltVal = src_time - TimeSpan.FromHours(1) - TimeSpan.FromMinutes(adj_time);
                        rltVal = rltVal.ToLocalTime();
                    }
                    else
                    {
                        rltVal = src_time - TimeSpan.FromMinutes(adj_time);
                        rltVal = rltVal.ToLocalTime();
                    }
                }
            }
            else
            {
                // Empty offset: the device time is passed through unconverted.
                rltVal = src_time;
            }
            return chkTimeFormat(rltVal);
        }

        /// <summary>
        /// Formats a time as "yyyy/MM/dd HH:mm:ss" with "/" and ":" always used as separators.
        /// </summary>
        private string chkTimeFormat(DateTime ret)
        {
            // In a custom format string, "/" and ":" stand for the current culture's separators,
            // so a culture using "." prints "yyyy.MM.dd"; the steps below turn those back into "/"
            // and ":".
            string rltstr = ret.ToString("yyyy/MM/dd HH:mm:ss");
            string[] wk_array = rltstr.Split(' ');
            DateTimeFormatInfo info = DateTimeFormatInfo.CurrentInfo;
            // Assumes the date and time are split by the one space in the format; Split(' ') then
            // gives exactly two parts.
            if (info.DateSeparator != DateTimeFormatInfo.InvariantInfo.DateSeparator)
            {
                wk_array[0] = wk_array[0].Replace(info.DateSeparator, DateTimeFormatInfo.InvariantInfo.DateSeparator);
            }
            if (info.TimeSeparator != DateTimeFormatInfo.InvariantInfo.TimeSeparator)
            {
                wk_array[1] = wk_array[1].Replace(info.TimeSeparator, DateTimeFormatInfo.InvariantInfo.TimeSeparator);
            }
            rltstr = string.Join(" ", wk_array);
            wk_array = null;
            return rltstr;
        }

        /// <summary>
        /// Must run under m_EndLock. It acts only when no worker is still searching and the list is
        /// not empty, so one notification is raised per batch.
        /// </summary>
        private void chk_EndThread()
        {
            // The Count test stops a second finishing thread, entering after the list was cleared,
            // from raising onSearchEnd again.
            if(!IsSearchTH && m_BGW_List.Count > 0)
            {
                foreach (Search_BGW item in m_BGW_List)
                {
                    Thread.Sleep(0);
                    m_SearchResultString +=item.SearchResult;
                }
                // Runs on the last worker's thread. No handler is required by the code, but a
                // missing one throws and the exception is swallowed in BGW_onSearchThreadEnd,
                // which also skips ClearSearchInfo.
                onSearchEnd(new SearchEndArg() { Result = m_SearchResultString });
                // Every SearchFlg is false here, so ClearSearchInfo always proceeds, disposes the
                // workers and resets the merged string.
                ClearSearchInfo();
            }
        }

        /// <summary>
        /// Handler for a worker's end event. Each call takes the lock and checks whether the whole
        /// batch is done; exceptions, including ones from the onSearchEnd handlers, are swallowed.
        /// </summary>
        private void BGW_onSearchThreadEnd(object arg)
        {
            try
            {
                Search_BGW tgt = arg as Search_BGW;
                if (tgt != null)
                {
                    Thread.Sleep(0);
                    // Workers finish on different threads, so the lock keeps the check-merge-clear
                    // sequence from running twice at once.
                    lock (m_EndLock)
                    {
                        chk_EndThread();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Stores a private copy of the history so that later changes to the caller's table do not
        /// reach searches already running. dt must not be null.
        /// </summary>
        public void SetRecorderHistory(DataTable dt)
        {
            if (backupHistory != null)
            {
                backupHistory = null;
            }
            // Each RecRdd_ lookup copies this table again before calling Select.
            backupHistory = dt.Copy();
        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a quoted DataTable.Select literal;
        /// "a'b" becomes "a''b". Null stays null.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        // フェールオーバー対応（recinf2.xmlとrecstart.pから検索開始日時に対応したIPを取得する）
        //		戻り値		0		： 取得失敗
        //		戻り値		0		以上 ： ローカルカメラ番号
        private int RecRdd_GetVISVRCamID(string strIPA, int iPort, int channel, DateTime searchDateTime, DataTable tblVISVRCamID)
        {
            // Returns 0 when there is no history, when the lookup fails or when no camera ID is
            // configured. Otherwise it returns the configured camera ID for the channel on the
            // main recorder whose history row covers searchDateTime, and if no row matches, the ID
            // on strIPA itself.
            int rValue = 0;

            string localCamIP = strIPA;
            if (backupHistory == null) 
            {
                return rValue;
            }
            // Rows are filtered on a copy, so the shared table is not queried by several worker
            // threads at once.
            DataTable wkRecorderHistory = backupHistory.Copy();

            try
            {
                // recstart.pから検索開始時間を含んだIPを取得する
                if (wkRecorderHistory.Rows.Count > 0)
                {
                    Int64 i64SearchDateTime = 0;
                    string strSearchDateTime;
					// The time becomes a 14-digit number compared with the numeric StartTime and
					// EndTime columns; 09:05:30 on a given day gives that day's yyyyMMdd followed
					// by 090530.
					strSearchDateTime = searchDateTime.ToString("yyyyMMddHHmmss");
					if (!Int64.TryParse(strSearchDateTime, out i64SearchDateTime))
					{
						DateTime curTime = DateTime.UtcNow;
						strSearchDateTime = curTime.ToString("yyyyMMddHHmmss");
						if (!Int64.TryParse(strSearchDateTime, out i64SearchDateTime))
						{
							return rValue;
						}
					}

					// The filter matches rows where the address and port are the recorder's main
					// pair or its backup pair, and the time lies between StartTime and EndTime
					// inclusive. Ports are compared as quoted text.
					string sel_str = "";
					sel_str += "( ";
					sel_str += "( ";
					sel_str += "( (MainIPA = '";
					sel_str += EscapeFilterValue(strIPA);
					sel_str += "' ) AND ( MainPort = '";
					sel_str += iPort.ToString();
					sel_str += "' ) )";
					sel_str += " OR ";
					sel_str += "( (BackupIPA = '";
					sel_str += EscapeFilterValue(strIPA);
					sel_str += "' ) AND ( BackupPort = '";
					sel_str += iPort.ToString();
					sel_str += "' ) )";
					sel_str += " )";
					sel_str += " AND ";
					sel_str += "( ";
					sel_str += "(StartTime <= ";
					sel_str += i64SearchDateTime.ToString();
					sel_str += ") AND (EndTime >= ";
					sel_str += i64SearchDateTime.ToString();
					sel_str += ") ";
					sel_str += " )";
					sel_str += " )";

                    // Only the first matching row is used; its MainIPA is taken even if the
                    // address matched the backup columns.
                    DataRow[] recstart_rows = wkRecorderHistory.Select(sel_str);
                    foreach (DataRow dr in recstart_rows)
                    {
                        localCamIP = (string)dr["MainIPA"];
                        break;
                    }
                }

                // A non-numeric configured ID makes Convert.ToInt32 throw; the catch traces it and
                // 0 is returned.
                String localCamID = XMLServerInfo.getVISVRCameraID((short)channel, localCamIP, tblVISVRCamID);
                if(!string.IsNullOrEmpty(localCamID))
                {
                    rValue = Convert.ToInt32(localCamID);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("RecRdd_GetVISVRCamID:Error" + e.Message);
            }

            wkRecorderHistory = null;

			return rValue;
        }

        /// <summary>
        /// Returns the main recorder address recorded for strIPA and iPort at searchDateTime, using
        /// the same filter as RecRdd_GetVISVRCamID. If there is no history, no match or an error,
        /// strIPA is returned unchanged.
        /// </summary>
        private string RecRdd_GetMainRecIPA(string strIPA, int iPort, DateTime searchDateTime)
        {
            string RecIPA = strIPA;
            if (backupHistory == null) 
            {
                return RecIPA;
            }
            // Worked on a copy for the same reason as the camera-ID lookup.
            DataTable wkRecorderHistory = backupHistory.Copy();

            try
            {
                // recstart.pから検索開始時間を含んだIPを取得する
                if (wkRecorderHistory.Rows.Count > 0)
                {
                    Int64 i64SearchDateTime = 0;
                    string strSearchDateTime;
                    strSearchDateTime = searchDateTime.ToString("yyyyMMddHHmmss");
                    if (!Int64.TryParse(strSearchDateTime, out i64SearchDateTime))
                    {
                        DateTime dt = DateTime.UtcNow;
                        strSearchDateTime = dt.ToString("yyyyMMddHHmmss");
                        if (!Int64.TryParse(strSearchDateTime, out i64SearchDateTime))
                        {
                            return RecIPA;
                        }
                    }

                    string sel_str = "";
                    sel_str += "( ";
                    sel_str += "( ";
                    sel_str += "( (MainIPA = '";
                    sel_str += EscapeFilterValue(strIPA);
                    sel_str += "' ) AND ( MainPort = '";
                    sel_str += iPort.ToString();
                    sel_str += "' ) )";
                    sel_str += " OR ";
                    sel_str += "( (BackupIPA = '";
                    sel_str += EscapeFilterValue(strIPA);
                    sel_str += "' ) AND ( BackupPort = '";
                    sel_str += iPort.ToString();
                    sel_str += "' ) )";
                    sel_str += " )";
                    sel_str += " AND ";
                    sel_str += "( ";
                    sel_str += "(StartTime <= ";
                    sel_str += i64SearchDateTime.ToString();
                    sel_str += ") AND (EndTime >= ";
                    sel_str += i64SearchDateTime.ToString();
                    sel_str += ") ";
                    sel_str += " )";
                    sel_str += " )";

                    // The first matching row wins, and MainIPA is returned whichever column pair
                    // matched.
                    DataRow[] recstart_rows = wkRecorderHistory.Select(sel_str);
                    foreach (DataRow dr in recstart_rows)
                    {
                        RecIPA = (string)dr["MainIPA"];
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("RecRdd_GetMainRecIPA:Error" + e.Message);
            }

            wkRecorderHistory = null;

			return RecIPA;

        }

		// recstart.pから取得した情報からレコーダーを入れ替える
		private void RecRdd_SetCurrentVISVRforSearch(ref SearchDevice sd)
        {
            // Replaces sd's address, port, user name and password with the main or backup recorder
            // active at the current UTC time. Nothing changes when there is no history, no match
            // or an exception.
            if (backupHistory == null) 
            {
                return;
            }
            // Filtering runs on a copy of the shared history table.
            DataTable wkRecorderHistory = backupHistory.Copy();

            try
            {
                // recstart.pから現在時刻を含んだIPを取得する
                if (wkRecorderHistory.Rows.Count > 0)
                {
                    Int64 i64SearchDateTime = 0;
                    string strSearchDateTime;
					// The current UTC time is used, not the search range, so the connection goes
					// to whichever recorder covers the present moment.
					strSearchDateTime = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
					if (!Int64.TryParse(strSearchDateTime, out i64SearchDateTime))
					{
						return;
					}

					string sel_str = "";
					sel_str += "( ";
					sel_str += "( ";
					sel_str += "( (MainIPA = '";
					sel_str += EscapeFilterValue(sd.ResolvedIPA);
					sel_str += "' ) AND ( MainPort = '";
					sel_str += EscapeFilterValue(sd.PORT);
					sel_str += "' ) )";
					sel_str += " OR ";
					sel_str += "( (BackupIPA = '";
					sel_str += EscapeFilterValue(sd.ResolvedIPA);
					sel_str += "' ) AND ( BackupPort = '";
					sel_str += EscapeFilterValue(sd.PORT);
					sel_str += "' ) )";
					sel_str += " )";
					sel_str += " AND ";
					sel_str += "( ";
					sel_str += "(StartTime <= ";
					sel_str += i64SearchDateTime.ToString();
					sel_str += ") AND (EndTime >= ";
					sel_str += i64SearchDateTime.ToString();
					sel_str += ") ";
					sel_str += " )";
					sel_str += " )";

                    DataRow[] recstart_rows = wkRecorderHistory.Select(sel_str);
                    foreach (DataRow dr in recstart_rows)
                    {
                        // RecType 0 selects the main columns and any other value selects the
                        // backup columns. The port columns are read as short and turned into text.
                        short recType = (short)dr["RecType"];
                        if (recType == 0)
                        {
                            sd.ResolvedIPA = (string)dr["MainIPA"];
                            sd.PORT = ((short)dr["MainPort"]).ToString();
                            sd.USERNAME = (string)dr["MainUsername"];
                            sd.PASSWORD = (string)dr["MainPassword"];
						}
                        else
						{
                            sd.ResolvedIPA = (string)dr["BackupIPA"];
                            sd.PORT = ((short)dr["BackupPort"]).ToString();
                            sd.USERNAME = (string)dr["BackupUsername"];
                            sd.PASSWORD = (string)dr["BackupPassword"];
                        }

                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // A cast failure partway through can leave sd partly updated before this trace.
                Trace.WriteLine("RecRdd_GetCurrentVISVRforDownload:Error:" + e.Message);
            }

            wkRecorderHistory = null;

			return;
        }
        // VISearch画面のホームメニューの「情報表示」項目で「LIVE画像検索終了日時から(秒)」を設定した値を
        // レジストリから取得して、
        // API の検索期間(終了日時=検索終了日時+設定値*1秒)にセットする
        private void SetVIRegValue(LibVIAPILight obj)
        {
            // Nothing is set on a null control.
            if (obj == null)
            {
                return;
            }
            ClsRegAccess comReg = new ClsRegAccess();
            // The value read (60 is passed as the third argument) is stored on the control as
            // SearchResultFilterEndTime, in seconds.
            int Ret = comReg.getRegData(
                        @"SOFTWARE\Lorvolin\ASM970\Monitor\Play"
                        , "VISearchResultFilterEndTime"
                        , 60
                        );
            obj.SearchResultFilterEndTime = Ret;
        }
    }
}
