/*
 * Drives camera playback and recording searches against the video server held in viServer. Caller
 * times are converted to server time by adding GetServerTimeZone minutes on the way out, and
 * results are converted back by subtracting them. Playback control restarts, stops or re-speeds
 * the stream and cancels any pending frame-to-frame wait. For searches, search stitches per-day
 * segments from GetRecordingInfoPerDay (a 1440-minute scan plus recording and motion data) into
 * one merged list, FilteringSearchResult trims it to the window and type bits in the shared
 * MetaDataSearchInfo, and ConvertResultString renders it as CSV. searchForPlay steps a fixed-size
 * window forward or back until recordings turn up, the state leaves PLAY_SEARCHING, or the time
 * range runs out, so MetaDataSearchInfo must describe the current window before each filter pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Timers;
using System.Diagnostics;
using System.Data;

using VMS_DLL_07;
using System.Threading;


namespace CALRIVEX.Lib.VIApi
{
    public partial class  UserVIAPI : UserControl    
    {
        /// <summary>
        /// Returns 0 in every path. When viServer is null nothing is stopped, cancelled or stored,
        /// and PlayNow keeps its old value.
        /// </summary>
        private int RestartPlaybackStream(int[] CamIDs, DateTime StartDT, float Speed)
        {
            String id = "[" + string.Join(",", CamIDs) + "]";
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.RestartPlaybackStream(" + id.ToString() + "," + StartDT.ToString() + "," + Speed.ToString() + ")");

            int ret = 0;

            if (viServer != null)
            {
                // The frame-to-frame stopwatch is stopped and any pending wait is cancelled before
                // the restart is requested.
                swFrameToFrame.Stop();

                if (ctsWatingFrameToFrame != null )
                {
                    ctsWatingFrameToFrame.Cancel(true);
                }

                // PlayNow keeps the caller's time from before the zone shift below; only the value
                // sent to the server is shifted.
                PlayNow = StartDT;
                double tz = GetServerTimeZone();

                // Shifts by the server offset in minutes; with an offset of 540, a StartDT of
                // 01:00 is sent as 10:00.
                StartDT = StartDT.AddMinutes(tz);
                viServer.ReStartPlaybackStream(CamIDs, StartDT, Speed, true);
            }

            return ret;
        }

        private int RestartPlaybackStreamEx(int[] CamIDs, DateTime StartDT, float Speed)
        {
            // Blocks the calling thread for a full second whenever PlaybackNeedSleep is set, then
            // restarts exactly as RestartPlaybackStream does.
            if (PlaybackNeedSleep)
            {
                System.Threading.Thread.Sleep(1000);
            }
            return RestartPlaybackStream(CamIDs, StartDT, Speed);
        }

        private void SetPlaybackSpeedEx(float spd)
        {
            if (PlaybackNeedSleep)
            {
                System.Threading.Thread.Sleep(1000);
            }
            if (viServer != null)
            {
                // The speed is always set to 0 first and then to spd, so each call sends two speed
                // changes. Nothing is sent without viServer, though the one-second sleep still
                // runs.
                viServer.SetPlaybackSpeed(0.0f);
                viServer.SetPlaybackSpeed(spd);
            }
        }

        /// <summary>
        /// Returns 0 in every path; the wait cancellation and the stop of
        /// TimerPlaybackNeedSleepClear run even when viServer is null.
        /// </summary>
        private int StopPlaybackStream()
        {
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.StopPlaybackStream()");

            int ret = 0;

            if (viServer != null)
            {
                viServer.StopPlaybackStream();
            }
        
            if (ctsWatingFrameToFrame != null)
            {
                ctsWatingFrameToFrame.Cancel(true);
            }
            TimerPlaybackNeedSleepClear.Stop();

            if (ctsWatingFrameToFrame != null)
            {
                ctsWatingFrameToFrame.Cancel(true);
            }

            return ret;
        }

        private int StopLiveStream()
        {
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.StopLiveStream()");

            int ret = 0;

            if (viServer != null)
            {
                viServer.StopLiveStream();
            }

            // StopShowImage runs even when there is no server, so image display is stopped on
            // every call; the return is always 0.
            StopShowImage();

            return ret;
        }

        /// <summary>
        /// The handle from GetHbitmap is a new GDI bitmap owned by this method, so it is deleted
        /// right after ShowImage. The value from GetDC is handed back to ReleaseDC, with the same
        /// window handle, last.
        /// </summary>
        private void ShowDummyImage(IntPtr WindowHandle)
        {
            IntPtr WindowDC = UA.GetDC(WindowHandle);

            IntPtr BitmapHandle = DispImageDummy.GetHbitmap();

            ShowImage(WindowDC, WindowHandle, ref BitmapHandle);

            UA.DeleteObject(BitmapHandle);

            UA.ReleaseDC(WindowHandle, WindowDC);
        }

        /// <summary>
        /// Picks the segment edge nearest to now in the play direction (0 forward, any other value
        /// reverse) and reports whether it is a start. startend -1 lets the position decide, while
        /// 0 and 1 force which edge is taken. The first match in list order wins, so the list must
        /// be sorted by time for the result to be the nearest segment.
        /// </summary>
        private RecordSeparatedTime GetNextRecordEventTime(DateTime now, List<MetaData> list, int direction, int startend = -1)
        {
            Trace.WriteLine("GetNextRecordEventTime(" + now.ToString(YYYYMMDDHHMMSSFFF) + "," + list.Count + "," + direction + "," + startend + ")");
            foreach (MetaData r in list)
            {
                Trace.WriteLine("GetNextRecordEventTime -- list [camera:" + r.CameraID + ", start:" + r.StartTime.ToString(YYYYMMDDHHMMSSFFF) + ", end:" + r.EndTime.ToString(YYYYMMDDHHMMSSFFF) + "]");
            }
            RecordSeparatedTime ret;
            ret = new RecordSeparatedTime();
            // isValid is true on every return; when no segment matches, dt and isStart are never
            // assigned here.
            ret.isValid = true;

            // search next or reverse next from list
            if (direction == 0)
            {
                // Forward takes the first segment not yet finished at now. With segments
                // 10:00–10:10 and 10:20–10:30, now 10:05 falls inside the first and yields 10:10
                // with isStart false. Now 10:15 reaches the second and yields 10:20 with isStart
                // true.
                foreach (MetaData r in list)
                {
                    if (now <= r.EndTime)
                    {
                        if (now < r.StartTime)
                        {
                            // With startend 0 or 1 the edge is fixed whatever the position, and
                            // isStart simply mirrors startend == 0.
                            if (startend == 0)
                            {
                                ret.dt = r.StartTime; ret.isStart = (startend == 0);
                            }
                            else if (startend == 1)
                            {
                                ret.dt = r.EndTime; ret.isStart = (startend == 0);
                            }
                            else
                            {
                                ret.dt = r.StartTime; ret.isStart = true;
                            }
                        }
                        else
                        {
                            if (startend == 0)
                            {
                                ret.dt = r.StartTime; ret.isStart = (startend == 0);
                            }
                            else if (startend == 1)
                            {
                                ret.dt = r.EndTime; ret.isStart = (startend == 0);
                            }
                            else
                            {
                                ret.dt = r.EndTime; ret.isStart = false;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                // Reverse walks from the last segment to the first one already begun at now. A
                // segment wholly before now yields its EndTime flagged isStart true, because
                // backward play reaches that edge first. If now is inside a segment, its StartTime
                // is returned, flagged false.
                foreach (MetaData r in list.Reverse<MetaData>())
                {
                    if (r.StartTime <= now)
                    {
                        if (r.EndTime < now)
                        {
                            // Forced edges are mirrored in reverse: startend 0 returns EndTime
                            // with isStart true, and startend 1 returns StartTime with isStart
                            // false.
                            if (startend == 0)
                            {
                                ret.dt = r.EndTime; ret.isStart = (startend == 0);
                            }
                            else if (startend == 1)
                            {
                                ret.dt = r.StartTime; ret.isStart = (startend == 0);
                            }
                            else
                            {
                                ret.dt = r.EndTime; ret.isStart = (true);
                            }
                        }
                        else
                        {
                            if (startend == 0)
                            {
                                ret.dt = r.EndTime; ret.isStart = (startend == 0);
                            }
                            else if (startend == 1)
                            {
                                ret.dt = r.StartTime; ret.isStart = (startend == 0);
                            }
                            else
                            {
                                ret.dt = r.StartTime; ret.isStart = (false);
                            }
                        }
                        break;
                    }
                }
            }
            Trace.WriteLine("GetNextRecordEventTime  return:[" + ret.dt.ToString(YYYYMMDDHHMMSSFFF) + ", start:" + ret.isStart.ToString() + "]");

            return ret;
        }
        /// <summary>
        /// Returns a signed window length in seconds: positive for dir 0, negated otherwise. Frame
        /// play takes precedence over speed, and only speeds above 1 use the high-speed intervals.
        /// For example, dir 1, speed 1 and no frame play return -_RevPlaySearchInterval.
        /// </summary>
        private int GetSearchInterval(int dir, int speed, bool frameplay)
        {
            if (frameplay)
            {
                if (dir == 0) return _FramePlaySearchInterval;
                else return _FrameRevPlaySearchInterval * -1;
            }
            if (speed > 1)
            {
                if (dir == 0) return _HispeedPlaySearchInterval;
                else return _HispeedRevPlaySearchInterval * -1;
            }
            if (dir == 0) return _PlaySearchInterval;
            else return _RevPlaySearchInterval * -1;
        }
        /// <summary>
        /// Returns true when start lies inside any segment of list, bounds included, and then does
        /// nothing else. On a miss it starts a playback search one interval wide and returns false
        /// even if that search finds recordings. The found segments arrive through list and
        /// list_noendcut.
        /// </summary>
        private bool ResultCheckAndNextSearch(int camera, int dir, int speed, DateTime start ,List<MetaData> list, List<MetaData> list_noendcut , bool framePlay=false)
        {
            DateTime st = start;
            DateTime s, e;

            bool hit = false;
            foreach (var md in list)
            {
                if (md.StartTime <= st && st <= md.EndTime)
                {
                    hit = true;
                    break;
                }
            }
            if (hit == false)
            {
                
                // The window extends from start in the play direction; dir 1 with a 600-second
                // reverse interval and start 12:00 gives 11:50 to 12:00.
                if (dir == 0)
                {
                    s = st;
                    e = s.AddSeconds(GetSearchInterval(0, speed, framePlay));
                }
                else
                {
                    e = st;
                    s = e.AddSeconds(GetSearchInterval(1, speed, framePlay));
                }
                // The state must be PLAY_SEARCHING before searchForPlay, whose loop runs only
                // while it stays so.
                myStateChange(MyStateType.PLAY_SEARCHING);

                // FilteringSearchResult reads MetaDataSearchInfo, so the window set here is what
                // the first filter pass clips to.
                MetaDataSearchInfo.cameraID = camera;
                MetaDataSearchInfo.startTime = s;
                MetaDataSearchInfo.endTime = e;
                // 260 is 0x104, which sets both the 0x100 and 0x4 bits, so the filter keeps
                // segments of RecordingType 1 and 0.
                MetaDataSearchInfo.type = 260;
                MetaDataSearchInfo.syncmode = 0;
                MetaDataList.Clear();

                // framePlay and isGoToLastFistTime are passed as false here, so later windows use
                // the normal or high-speed intervals. The return code is not checked.
                searchForPlay(camera, s, e, list, list_noendcut, dir, speed, false, false);

            }
            return hit;
        }
        /// <summary>
        /// Metadataをサーチする
        /// </summary>
        /// <param name="CameraID">カメラID</param>
        /// <param name="StartDT">サーチ開始日時(UTC)</param>
        /// <param name="EndDT">サーチ終了日時(UTC)</param>
        /// <returns>成功したら件数 失敗したらerrcode(マイナス数値)</returns>
        private int search(int CameraID, DateTime StartDT, DateTime EndDT, List<MetaData> ResultList)
        {
            // Collects merged recording segments for one camera over every calendar day the window
            // spans. The segments are not clipped to StartDT and EndDT; FilteringSearchResult does
            // that afterwards. ResultList is cleared and refilled even on failure, holding
            // whatever days were read before the failure.
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.search(" + CameraID.ToString() + "," + StartDT.ToString() + "," + EndDT.ToString() + ",List)");

            int ret = 0;
            int add_ret = 0;

            double tz = GetServerTimeZone();
            // Both bounds move into server time by the offset minutes, so the day walk below runs
            // over server-side calendar days.
            StartDT = StartDT.AddMinutes(tz);
            EndDT = EndDT.AddMinutes(tz);

            // get rec time for required time
            DateTime d = StartDT;
            List<StartEndDateTimeAndRecType> get_recfiles = GetRecordingInfoPerDay(CameraID, d);
            if (get_recfiles != null)
            {
                // Adds one day at a time, keeping the time of day, until d reaches EndDT's
                // calendar day or passes EndDT. For example, 22:00 on day 1 to 02:00 on day 3
                // reads days 1, 2 and 3, and 22:00 on day 1 to 01:00 on day 2 reads days 1 and 2.
                while (d < EndDT && (d.Year != EndDT.Year || d.Month != EndDT.Month || d.Day != EndDT.Day))
                {
                    d = d.AddDays(1);
                    List<StartEndDateTimeAndRecType> addList = GetRecordingInfoPerDay(CameraID, d);
                    if (addList != null)
                        get_recfiles.AddRange(addList);
                    else
                    {
                        // A failed later day stops the walk but keeps earlier days' segments, and
                        // the return becomes -13 instead of the count.
                        add_ret = -13;
                        break;
                    }
                }
            }
            else
            {
                // If the first day fails, nothing is read and the result is an empty list with
                // -13.
                get_recfiles = new List<StartEndDateTimeAndRecType>();
                add_ret = -13;
            }

            // merging 
            List<StartEndDateTimeAndRecType> merge_recfiles = get_recfiles;
            // Joins segments whose end is exactly one millisecond before the next start, such as a
            // run ending 23:59:59.999 and the next day's run starting at 00:00:00.000. Only the
            // last kept segment is compared, so joins happen only between neighbours in list
            // order.
            get_recfiles = new List<StartEndDateTimeAndRecType>();
            StartEndDateTimeAndRecType prev = null;
            foreach (StartEndDateTimeAndRecType r in merge_recfiles)
            {
                if (prev != null)
                {
                    if (prev.end.AddMilliseconds(1) == r.start)
                    {
                        // prev is the object already added to get_recfiles, so widening its end
                        // widens the kept segment. The absorbed segment is skipped and prev stays
                        // put, so a chain of several segments collapses into one.
                        prev.end = r.end;
                        continue;
                    }
                    else
                    {
                        get_recfiles.Add(r);
                    }
                }
                else
                {
                    get_recfiles.Add(r);
                }
                prev = r;
            }

            // create result
            ResultList.Clear();
            foreach (var r in get_recfiles)
            {
                // Only the camera, times and recording type carry data; the server, file, frame
                // and flag fields are zeroed.
                MetaData md = default(MetaData);
                md.CameraID = CameraID;
                md.StartTime = r.start;
                md.EndTime = r.end;
                md.RecordingType = r.rectype;
                md.ServerID = 0;
                md.FileID = 0;
                md.TotalFrames = 0;
                md.Flag = false;
                md.FileManipulationStatus = 0;
                ResultList.Add(md);
            }

            // Returns the number of merged segments on success, or -13 when any day failed, even
            // if ResultList is partly filled.
            if (add_ret == 0)
                ret = ResultList.Count;
            else
                ret = add_ret;
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.search  return : " + ret.ToString());

            return ret;
        }
        /// <summary>
        /// 複数カメラのメタデータを取得する関数
        /// </summary>
        /// <param name="CameraIDs">カメラNoの配列　オーバヘッドが大きいので注意</param>
        /// <param name="SearchStartDT">サーチ開始日時(UTC)</param>
        /// <param name="SearchEndDT">サーチ終了日時(UTC)</param>
        /// <returns>成功したら件数 失敗したらerrcode(マイナス数値)、
        /// SearchResult を書き換えます</returns>
        private int searchForSearch(uint[] CameraIDs, DateTime SearchStartDT, DateTime SearchEndDT, List<MetaData> list, List<MetaData> list_noendcut)
        {
            // Runs search for each camera in turn and concatenates the results before one filter
            // pass, which uses whatever window and type bits MetaDataSearchInfo holds. ret ends as
            // the last search's return: that camera's count rather than the total, or the first
            // negative code.
            int ret = 0;
            list.Clear();
            foreach (var camid in CameraIDs)
            {
                // Leaving SEARCH_SEARCHING stops the loop before the next camera; cameras already
                // read stay in list.
                if (MyState != MyStateType.SEARCH_SEARCHING) break;

                var mdlst = new List<MetaData>();
                ret = search((int)camid, SearchStartDT, SearchEndDT, mdlst);
                // On an error the failing camera's results are dropped and no further cameras are
                // read, but the filter and the SearchResult update still run.
                if (ret < 0) break;
                list.AddRange(mdlst);
            }
            FilteringSearchResult(list, list_noendcut);

            // SearchResult is emptied only when the state changed and EnableCancelSearchResult is
            // exactly 1; any other value keeps the partial CSV.
            if (MyState == MyStateType.SEARCH_SEARCHING)
            {
                SearchResult = ConvertResultString(list);
            }
            else
            {
                if (EnableCancelSearchResult != 1)
                {
                    SearchResult = ConvertResultString(list);
                }
                else
                {
                    SearchResult = string.Empty;
                }
            }
            return ret;
        }
        /// <summary>
        /// Searches one window at a time until a filtered result is non-empty, returning its count,
        /// or returns a negative code when the state leaves PLAY_SEARCHING or time runs out.
        /// MetaDataSearchInfo must already hold the first window's bounds, since each filter pass
        /// clips to it. Later windows update it before they are searched.
        /// </summary>
        private int searchForPlay(int CameraID, DateTime SearchStartDT, DateTime SearchEndDT, List<MetaData> list, List<MetaData> list_noendcut, int direction, int speed, bool framePlay, bool isGoToLastFistTime=false)
        {
            while (MyState == MyStateType.PLAY_SEARCHING)
            {
                search(CameraID, SearchStartDT, SearchEndDT, list);
                FilteringSearchResult(list, list_noendcut);
                if (list.Count > 0)
                {
                    // searchStart takes the last segment's end and searchStartRev takes the first
                    // segment's start: the points a following forward or reverse search continues
                    // from.
                    searchStart = list[list.Count - 1].EndTime;
                    searchStartRev = list[0].StartTime;
                    Trace.WriteLine("searchForPlay  NextSearch:[" + searchStartRev.ToString(YYYYMMDDHHMMSSFFF) + ", " + searchStart.ToString(YYYYMMDDHHMMSSFFF) + "]");
                    return list.Count;
                }
                else
                {
                    // When nothing is found, the bases still advance to the empty window's edges.
                    searchStart = SearchEndDT;
                    searchStartRev = SearchStartDT;
                    // Forward windows start one second after the previous end and span one
                    // interval; with a 300-second interval, an empty 10:00:00–10:05:00 gives
                    // 10:05:01–10:10:01. Reverse, or isGoToLastFistTime set, ends one second
                    // before the previous start.
                    if (direction == 0 && !isGoToLastFistTime)
                    {
                        SearchStartDT = SearchEndDT.AddSeconds(1);
                        SearchEndDT = SearchStartDT.AddSeconds(GetSearchInterval(0, speed, framePlay));
                    }
                    else
                    {
                        SearchEndDT = SearchStartDT.AddSeconds(-1);
                        SearchStartDT = SearchEndDT.AddSeconds(GetSearchInterval(1, speed, framePlay));
                    }
                    MetaDataSearchInfo.startTime = SearchStartDT;
                    MetaDataSearchInfo.endTime = SearchEndDT;

                    // Forward stops once a window would begin after the current UTC time, and
                    // reverse stops once a window ends before OldestDate. These are the only exits
                    // besides a hit or a state change.
                    if (direction == 0 && !isGoToLastFistTime)
                    {
                        if (SearchStartDT > DateTime.UtcNow) return -1; // NT_ERR_NOT_FOUND;
                    }
                    else
                    {
                        if (SearchEndDT < OldestDate) return -2; // NT_ERR_OVERFLOW;
                    }
                }
            }
            return -3; // NT_ERR_CANCEL;
        }
        /// <summary>
        /// サーバー結果リストをメタデータに変換する
        /// </summary>
        /// <param name="result">サーバー結果リスト</param>
        /// <param name="list">変換結果リスト</param>
        /// <returns></returns>
        private int ConvVideoFilesMetaDataResultToMetaDataList(DataTable result, List<MetaData> list)
        {
            // Copies each DataTable row into a MetaData and shifts both times back from server
            // time by the offset minutes. Returns 0 in every case; a null table just leaves list
            // empty.
            int ret = 0;
            list.Clear();
            if(result != null)
            {
                foreach (var row in result.Rows)
                {
                    DataRow dr = (DataRow)row;
                    // Each row converts inside its own try. A missing column, a DBNull value or a
                    // type mismatch throws at the indexer or the cast, and that row is traced and
                    // skipped while the rest still convert.
                    try
                    {
                        MetaData md = default(MetaData);
                        md.CameraID = 0;
                        md.ServerID = 0;
                        md.FileID = 0;
                        md.TotalFrames = 0;
                        md.StartTime = default(DateTime);
                        md.EndTime = default(DateTime);
                        md.RecordingType = 0;
                        md.Flag = false;
                        md.FileManipulationStatus = 0;
                        Object o;
                        o = dr["CameraID"];
                        if (o != null) md.CameraID = (int)o;
                        o = dr["ServerID"];
                        if (o != null) md.ServerID = (int)o;
                        o = dr["FileID"];
                        if (o != null) md.FileID = (int)o;
                        o = dr["TotalFrames"];
                        if (o != null) md.TotalFrames = (int)o;
                        o = dr["StartTime"];
                        if (o != null) md.StartTime = (DateTime)o;
                        o = dr["EndTime"];
                        if (o != null) md.EndTime = (DateTime)o;
                        o = dr["RecordingType"];
                        if (o != null) md.RecordingType = (int)o;
                        o = dr["Flag"];
                        if (o != null) md.Flag = (bool)o;
                        o = dr["FileManipulationStatus"];
                        if (o != null) md.FileManipulationStatus = (int)o;
                        list.Add(md);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                    }
                }
            }
            double tz = GetServerTimeZone();
            for (int i=0;i<list.Count;i++)
            {
                // MetaData is a value type, so the element is copied out, changed and stored back;
                // changing md alone would not touch the list.
                MetaData md = list[i];
                md.StartTime = md.StartTime.AddMinutes(-tz);
                md.EndTime = md.EndTime.AddMinutes(-tz);
                list[i] = md;
                System.Diagnostics.Trace.WriteLine("MetaData : " + md.CameraID + ","
                    + md.StartTime.ToString(YYYYMMDDHHMMSSFFF) + ","
                    + md.EndTime.ToString(YYYYMMDDHHMMSSFFF) + ","
                    + md.RecordingType.ToString());
            }

            return ret;
        }
        /// <summary>
        /// メタデータを検索条件に合わせてフィルタリング
        /// </summary>
        /// <param name="list">対象メタデータ</param>
        /// <returns></returns>
        private int FilteringSearchResult(List<MetaData> list, List<MetaData> listBeforeCuttingEnd=null)
        {
 
            // Filters list in place in three passes: drop segments wholly outside
            // MetaDataSearchInfo's window, drop segments whose type bit is not set, then trim the
            // tail by _SearchResultFilterEndTime seconds. Segments that only overlap the window
            // are kept unclipped. Always returns 0.
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.FilteringSearchResult (before count:" + list.Count.ToString() + ")");
            DateTime sstart = MetaDataSearchInfo.startTime;
            DateTime send = MetaDataSearchInfo.endTime;
            DateTime mds = DateTime.MinValue;
            DateTime mde = DateTime.MinValue;


            for (int i = list.Count - 1; 0 <= i; i--)
            {
                mds = list[i].StartTime;
                mde = list[i].EndTime;

                // A segment is removed only when both ends are before the window start or both are
                // after its end; a segment 09:50–10:10 against a 10:00 start stays whole.
                if (mds < sstart && mde < sstart)
                {
                    // remove out of time section
                    list.Remove(list[i]);
                    continue;
                }
                if (send < mds && send < mde)
                {
                    // remove out of time section
                    list.Remove(list[i]);
                    continue;
                }
            }

            for (int i = list.Count - 1; 0 <= i; i--)
            {
                bool show = false;
                // Type 1 survives only with bit 0x100 and type 0 only with bit 0x4; any other
                // RecordingType is always removed.
                if ((MetaDataSearchInfo.type & 0x00000100) > 0 && list[i].RecordingType == 1)
                { // Event
                    show = true;
                }
                if((MetaDataSearchInfo.type & 0x00000004) > 0 && list[i].RecordingType == 0)
                { // Normal
                    show = true;
                }
                if (!show)
                {
                    list.Remove(list[i]);
                    continue;
                }
            }

            // The snapshot is taken after the window and type passes but before the tail trim.
            // Because MetaData values are copied, the trimming below leaves it unchanged.
            if (listBeforeCuttingEnd != null)
            {
                listBeforeCuttingEnd.Clear();
                listBeforeCuttingEnd.AddRange(list);
            }

            if (list.Count > 0)
            {
                // The cutoff is the last segment's end minus _SearchResultFilterEndTime seconds,
                // so the list must be in time order for the last element to hold the latest end.
                DateTime mde2 = list[list.Count - 1].EndTime;
                int dec3 = _SearchResultFilterEndTime * -1;
                mde2 = mde2.AddSeconds(dec3);
                // ラストのメタデータの終端を_SearchResultFilterEndTime分削る
                for (int i = list.Count - 1; 0 <= i; i--)
                {

                    // Walking backwards, segments starting after the cutoff are removed, a segment
                    // spanning it is cut to end there, and the first segment ending at or before
                    // it stops the walk. For example, 09:00–09:30 and 10:00–10:01 with 120 seconds
                    // give a 09:59 cutoff: the second segment is removed and the first is left as
                    // is.
                    if (mde2 < list[i].StartTime)
                    {
                        // remove out of time section
                        list.RemoveAt(i);
                        continue;
                    }
                    else if (mde2 < list[i].EndTime)
                    {
                        MetaData mdd = list[i];
                        mdd.EndTime = mde2;
                        list[i] = mdd;
                        // A cut segment is tested against the window again, because its new end
                        // may now fall before the window start.
                        if (mdd.StartTime < sstart && mdd.EndTime < sstart)
                        {
                            // remove out of time section
                            list.RemoveAt(i);
                            continue;
                        }
                        if (send < mdd.StartTime && send < mdd.EndTime)
                        {
                            // remove out of time section
                            list.RemoveAt(i);
                            continue;
                        }
                        continue;
                    }
                    break;
                }
            }

            foreach (var res in list)
            {
                Trace.WriteLine("Lib_VIAPI.UserVIAPI.FilteringSearchResult [camera:" + res.CameraID + ", start:" + res.StartTime.ToString(YYYYMMDDHHMMSSFFF) + ", end:" + res.EndTime.ToString(YYYYMMDDHHMMSSFFF) + "]");
            }

            Trace.WriteLine("Lib_VIAPI.UserVIAPI.FilteringSearchResult (after result count:" + list.Count.ToString() + ")");
            return 0;
        }
        /// <summary>
        /// メタデータを検索条件にあわせて最終の検索結果を整形する
        /// </summary>
        /// <param name="list">検索結果リスト</param>
        /// <returns></returns>
        private int RestoreFilteredSearchResult(List<MetaData> list)
        {
            // Extends only the last segment's end, and always by one minute, whatever
            // _SearchResultFilterEndTime is. Returns -1 for null, otherwise the count, which is 0
            // for an empty list.
            if (list == null) return -1;
            if(list.Count > 0)
            {
                MetaData md = list[list.Count - 1];
                md.EndTime = md.EndTime.AddMinutes(1);
                list[list.Count - 1] = md;
            }
            return list.Count;
        }
        /// <summary>
        /// サーチ結果を文字列に変換する.CSV形式で返します
        /// </summary>
        /// <param name="list">サーチ結果リスト</param>
        /// <returns>"CameraNo,開始日時,終了日時,イベント種別,有無,時差,保護\r\n"</returns>
        private string ConvertResultString(List<MetaData> list)
        {
            // Builds one CRLF-terminated row per segment: camera, start, end, a type tag, an event
            // number, the server offset and a protection flag. An empty list gives an empty
            // string; any exception raises an error event for EventTargetCameraID and returns
            // null.
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.ConvertResultString");
            try
            {
                string ret = string.Empty;
                foreach (var res in list)
                {
                    ret += res.CameraID.ToString();
                    ret += ",";
                    ret += res.StartTime.ToString(YYYYMMDDHHMMSS);
                    ret += ",";
                    ret += res.EndTime.ToString(YYYYMMDDHHMMSS);
                    ret += ",";
                    // VMD needs both a RecordingType of 1 and the 0x100 bit in the current search
                    // type; everything else is tagged SCH.
                    if (res.RecordingType == 1 && (MetaDataSearchInfo.type & 0x00000100) > 0) ret += "VMD";
                    else ret += "SCH";
                    ret += ",";
                    ret += "0"; // event number
                    ret += ",";
                    try
                    {
                        // The offset minutes are rounded to an int and formatted as hours and
                        // minutes, so 540 becomes 09:00. A failed conversion writes 00:00 instead.
                        TimeSpan ts = new System.TimeSpan(0, Convert.ToInt32(GetServerTimeZone()), 0);
                        ret += (ts < TimeSpan.Zero ? "-" : "") + ts.ToString("hh\\:mm");
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                        ret += "00:00";
                    }
                    ret += ",";
                    // プロテクト有り＝１　無し＝０
                    // 最新の.NETでは"protected"がキーワードになっているのでローカル変数名にしてはダメ
                    ret += "0";
                    ret += "\r\n";
                }
                return ret;
            }
            catch (Exception ex)
            {
                setEventError(ErrorType.Exception, ex.ToString(), EventTargetCameraID.ToArray());
                return null;
            }
        }
        /// <summary>
        /// 指定したカメラの指定日時の録画情報を取得する関数
        /// </summary>
        /// <param name="CameraID">カメラNo</param>
        /// <param name="dt">検索開始日</param>
        /// <returns>List</returns>
        private List<StartEndDateTime> GetDayMinuteRecordInfo(int CameraID, DateTime dt)
        {
            // Turns the server's per-minute presence map for one server-side day into start/end
            // segments, then shifts them back by the offset minutes. Only dt's date is used. Any
            // failure, including a null tracker, yields an empty or partial list rather than an
            // error.
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetDayMinuteRecordInfo(" + CameraID.ToString() + "," + dt.ToString("yyyy/MM/dd") + ")");

            List<StartEndDateTime> mjdrList = new List<StartEndDateTime>();

            double tz;

            try
            {
                // The server's date key is month.day.year without zero padding, built from dt's
                // own fields.
                string rt = dt.Month.ToString() + "." + dt.Day.ToString() + "." + dt.Year.ToString();

                VISvr.VideoPerMinute retVPM = viServer.GetDateTimeTracker(CameraID, rt);

                if (retVPM != null)
                {
                    try
                    {
                        StartEndDateTime mjdr = null;

                        bool beforeExist = false;

                        // 1440 is the number of minutes in a day. Each run of consecutive minutes
                        // with video becomes one segment, from second 0 of its first minute to
                        // 59.999 of its last; minutes 600 to 602 give 10:00:00.000–10:02:59.999.
                        for (int i = 0; i < 1440; i++)
                        {
                            bool onExist = retVPM.DoesVideoExist(i);

                            if (!beforeExist)
                            {
                                if (onExist)
                                {
                                    mjdr = new StartEndDateTime();
                                    mjdr.start = new DateTime(dt.Year, dt.Month, dt.Day, i / 60, i % 60, 0, 0);
                                }
                            }
                            else
                            {
                                if (!onExist)
                                {
                                    mjdr.end = new DateTime(dt.Year, dt.Month, dt.Day, (i - 1) / 60, (i - 1) % 60, 59, 999);
                                    mjdrList.Add(mjdr);
                                    mjdr = null;
                                }
                            }

                            beforeExist = onExist;
                        }

                        // A run still open after minute 1439 is closed at 23:59:59.999, so
                        // back-to-back days meet one millisecond apart.
                        if (beforeExist && mjdr != null)
                        {
                            mjdr.end = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59, 999);
                            mjdrList.Add(mjdr);
                            mjdr = null;
                        }
                    }
                    catch (Exception e)
                    {
                        e.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }

            tz = GetServerTimeZone();
            foreach (StartEndDateTime data in mjdrList)
            {
                // StartEndDateTime is a reference type, so changing data here changes the listed
                // segment.
                data.start = data.start.AddMinutes(-tz);
                data.end = data.end.AddMinutes(-tz);
                System.Diagnostics.Trace.WriteLine("DayMinuteRecordData : " + CameraID + " utc["
                    + data.start.ToString(YYYYMMDDHHMMSSFFF) + "]["
                    + data.end.ToString(YYYYMMDDHHMMSSFFF) + "]");
            }
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetDayMinuteRecordInfo  return[" + mjdrList.Count + " items]");

            return mjdrList;
        }
        /// <summary>
        /// Builds the day's segments in two steps: first the minute scan into retMergedList, then
        /// MergeInfo. MergeInfo receives that list plus the recording and motion data sets and
        /// fills retRecList, which is what is returned after shifting back from server time.
        /// Returns null when the tracker or either data set is null, which search treats as a
        /// failed day.
        /// </summary>
        private List<StartEndDateTimeAndRecType> GetRecordingInfoPerDay(int CameraID, DateTime dt)
        {
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay(" + CameraID.ToString() + "," + dt.ToString("yyyy/MM/dd") + ")");

            List<StartEndDateTimeAndRecType> retMergedList = new List<StartEndDateTimeAndRecType>();
            List<StartEndDateTimeAndRecType> retRecList = new List<StartEndDateTimeAndRecType>();
            double tz;

            try
            {
                {
                    string rt = dt.Month.ToString() + "." + dt.Day.ToString() + "." + dt.Year.ToString();
                    VISvr.VideoPerMinute retVPM = viServer.GetDateTimeTracker(CameraID, rt);
                    if (retVPM == null)
                    {
                        Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[null]  GetDateTimeTracker is error.");
                        return null;
                    }
                    if (retVPM != null)
                    {
                        try
                        {
                            StartEndDateTimeAndRecType mjdr = null;

                            bool beforeExist = false;

                            for (int i = 0; i < 1440; i++)
                            {
                                bool onExist = retVPM.DoesVideoExist(i);

                                if (!beforeExist)
                                {
                                    if (onExist)
                                    {
                                        mjdr = new StartEndDateTimeAndRecType();
                                        mjdr.start = new DateTime(dt.Year, dt.Month, dt.Day, i / 60, i % 60, 0, 0);
                                        // Every minute-scan segment starts with rectype 0.
                                        mjdr.rectype = 0;

                                    }
                                }
                                else
                                {
                                    if (!onExist)
                                    {
                                        mjdr.end = new DateTime(dt.Year, dt.Month, dt.Day, (i - 1) / 60, (i - 1) % 60, 59, 999);
                                        retMergedList.Add(mjdr);
                                        mjdr = null;
                                    }
                                }

                                beforeExist = onExist;
                            }

                            if (beforeExist && mjdr != null)
                            {
                                mjdr.end = new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59, 999);
                                retMergedList.Add(mjdr);
                                mjdr = null;
                            }
                        }
                        catch (Exception e)
                        {
                            e.ToString();
                        }
                    }
                }

                {
                    // The range is the whole day from midnight to the next midnight, passed as
                    // strings in the current culture's default DateTime format.
                    DateTime st = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, 0);
                    DateTime ed = st.AddDays(1);
                    string strstart = st.ToString();
                    string strend = ed.ToString();

                    DataSet ds1 = viServer.GetRecordingInfo(CameraID, strstart, strend);
                    if (ds1 == null)
                    {
                        Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[null]  GetRecordingInfo is error.");
                        return null;
                    }
                    DataSet ds2 = viServer.GetMotionDetectInfo(CameraID, strstart, strend);
                    if (ds2 == null)
                    {
                        Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[null]  GetMotionDetectInfo is error.");
                        return null;
                    }
                    MergeInfo(ref retMergedList, ref ds1, ref ds2, ref retRecList);
                }
            }
            catch (Exception e)
            {
                // An exception here is traced and null is returned, so search counts the day as
                // failed.
                Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[null]  " + e.ToString());
                return null;
            }
            tz = GetServerTimeZone();
            // Both times move back by the offset minutes, undoing the shift that search applied to
            // its window.
            foreach (StartEndDateTimeAndRecType data in retRecList)
            {
                data.start = data.start.AddMinutes(-tz);
                data.end = data.end.AddMinutes(-tz);
                System.Diagnostics.Trace.WriteLine("DayRecordData : " + CameraID + " utc["
                    + data.start.ToString(YYYYMMDDHHMMSSFFF) + "]["
                    + data.end.ToString(YYYYMMDDHHMMSSFFF) + "]");
            }

            Trace.WriteLine("Lib_VIAPI.UserVIAPI.GetRecordingInfoPerDay  return[" + retRecList.Count + " items]");

            return retRecList;
        }
    }
}
