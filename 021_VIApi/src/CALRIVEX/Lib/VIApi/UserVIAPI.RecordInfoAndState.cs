/*
 * Builds a recording timeline and supports playback, download, live view and monitor painting for
 * a surveillance-viewer control. MergeInfo corrects minute-level recording entries against
 * recording-file periods, then splits them around motion periods. It works in a fixed order: start
 * correction, end correction, gap removal, then motion splitting, and it changes the caller's
 * minute entries in place because StartEndDateTimeAndRecType is a class. Monitor data lives in
 * MonitorInfoList as structs, so every change is made as copy, modify and write back.
 * myStateChange updates MyState and raises play, search and download status events only when the
 * old and new states differ in the ways each case checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;

//2012/01/16 モーションディテクト対応 1.0.0.0
namespace CALRIVEX.Lib.VIApi
{
    public partial class UserVIAPI : UserControl
    {
        //モーションディテクト対応
        private void MergeInfo(ref List<StartEndDateTimeAndRecType> minuteList, ref DataSet dsRecInfo, ref DataSet dsMotionInfo, ref List<StartEndDateTimeAndRecType> resultList)
        {
            //重なりのある分単位録画データまとめ
            //
            //【2013/04/22】
            //動体検知録画対応で動体検知時間が移動と同時に動体検知していた場合、
            //シークバーに色がつかなかったのを修正
            //
            if (minuteList.Count <= 0) return;

            //リストに変換
            List<StartEndDateTimeAndRecType> recList = new List<StartEndDateTimeAndRecType>();
            // Only the first table is read, and only rows with both StartTime and EndTime set
            // become recording-file periods; rows with a null bound are skipped without notice.
            if (dsRecInfo != null && dsRecInfo.Tables.Count > 0)
            {
                foreach (DataRow rw in dsRecInfo.Tables[0].Rows)
                {
                    DateTime? sDttm = rw.Field<DateTime?>("StartTime");
                    DateTime? eDttm = rw.Field<DateTime?>("EndTime");
                    if (sDttm.HasValue && eDttm.HasValue)
                    {
                        try
                        {
                            StartEndDateTimeAndRecType dttm = new StartEndDateTimeAndRecType();
                            dttm.start = sDttm.Value;
                            dttm.end = eDttm.Value;
                            recList.Add(dttm);
                            dttm = null;
                        }
                        catch { }
                    }
                }
            }

            //リストに変換
            List<StartEndDateTimeAndRecType> motList = new List<StartEndDateTimeAndRecType>();
            // Motion periods are read the same way as recording-file periods: first table only,
            // rows with a null bound dropped.
            if (dsMotionInfo != null && dsMotionInfo.Tables.Count > 0)
            {
                foreach (DataRow rw in dsMotionInfo.Tables[0].Rows)
                {
                    DateTime? sDttm = rw.Field<DateTime?>("StartTime");
                    DateTime? eDttm = rw.Field<DateTime?>("EndTime");
                    if (sDttm.HasValue && eDttm.HasValue)
                    {
                        try
                        {
                            StartEndDateTimeAndRecType dttm = new StartEndDateTimeAndRecType();
                            dttm.start = sDttm.Value;
                            dttm.end = eDttm.Value;
                            motList.Add(dttm);
                            dttm = null;
                        }
                        catch { }
                    }
                }
            }

            // DebugOutputForRecInfo has an empty body, so this and every other dump in this method
            // produce no output.
            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("分単位録画情報");
            foreach (StartEndDateTimeAndRecType sdt in minuteList)
            {
                DebugOutputForRecInfo(sdt.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + sdt.end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("録画ファイル情報");
            foreach (StartEndDateTimeAndRecType sdt in recList)
            {
                DebugOutputForRecInfo(sdt.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + sdt.end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("モーションディテクト情報");
            foreach (StartEndDateTimeAndRecType sdt in motList)
            {
                DebugOutputForRecInfo(sdt.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + sdt.end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            DebugOutputForRecInfo("-------------------------------------------------------");

            //分単位録画情報を録画ファイル情報で補正
            //開始時間
            DateTime? prevDttm = null;
            // Start correction walks the recording files in order and keeps the previous file's
            // end in prevDttm. A file counts as a new block only when it is the first one or
            // starts at least 2 seconds after the previous end, because GetDiffSec returns 1 for
            // any positive gap under 2 seconds. Example: a minute entry 10:00:00-10:05:00 and a
            // file starting at 10:00:37 move the entry start to 10:00:37.
            foreach (StartEndDateTimeAndRecType rHr in recList)
            {
                //録画ファイルの開始時間よりも録画中リストの開始時間が後ならエラー扱い
                if (prevDttm == null ||
                    (prevDttm != null && GetDiffSec(rHr.start, prevDttm) > 1))
                {
                    // AdjustStartEndTime moves only the first entry that contains the time, and
                    // only if its start was not already corrected.
                    AdjustStartEndTime(rHr.start, ref minuteList, (int)DirectionType.Normal);
                }

                // The gap test for the next file is measured from this file's end, not its start.
                prevDttm = rHr.end;
            }

            //終了時間
            DateTime? nextDttm = null;
            // End correction needs the files from last to first, so that nextDttm holds the start
            // of the file that follows; the list is reversed back afterwards so the gap-removal
            // pass below sees forward order again.
            recList.Reverse();
            // A file whose start equals its end forces the last minute entry to end at the current
            // server time and flags it, whatever its previous flag. Because fAdjustEnd is then
            // true, later end corrections of that entry keep that time.
            foreach (StartEndDateTimeAndRecType rHr in recList)
            {
                //開始終了が同じ場合は実タイム少し時間進んだとき
                if(rHr.start == rHr.end)
                {
                    //最終レコードの終了日時を強制的に現在時刻に置き換え
                    minuteList[minuteList.Count - 1].end = System.DateTime.UtcNow.AddMinutes(GetServerTimeZone());
                    minuteList[minuteList.Count - 1].fAdjustEnd = true;
                }
                else
                {
                    //録画ファイルの終了時間よりも録画中リストの終了時間が後ならエラー扱い
                    if (nextDttm == null ||
                        (nextDttm != null && GetDiffSec(nextDttm, rHr.end) > 1))
                    {
                        // Example: files 10:00-10:10:20 and 10:30-10:40:05 with minute entries
                        // 10:00-10:11 and 10:30-10:41 end up with ends 10:10:20 and 10:40:05.
                        AdjustStartEndTime(rHr.end, ref minuteList, (int)DirectionType.Reverse);
                    }
                }
                // Set even for zero-length files, so the next (earlier) file's gap is measured
                // against this start.
                nextDttm = rHr.start;
            }
            recList.Reverse();

            //録画ファイル情報で存在しない時間を分単位の録画情報から削除
            prevDttm = null;
            // Gap removal: any minute entry lying fully inside the gap between one file's end and
            // the next file's start is dropped. Example: files 10:00-10:10 and 10:20-10:30 remove
            // an entry 10:12-10:15, but an entry 10:08-10:12 that overlaps a file stays.
            foreach (StartEndDateTimeAndRecType rHr in recList)
            {
                if (prevDttm != null && minuteList.Count > 0)
                {
                    // Walking the indexes downward lets Remove shrink the list without skipping
                    // the entry that slides into the freed slot.
                    for (int i = minuteList.Count - 1; i >= 0; i--)
                    {
                        if (prevDttm <= minuteList[i].start &&
                            minuteList[i].end <= rHr.start)
                        {
                            DebugOutputForRecInfo("分単位情報削除 " + minuteList[i].start.ToString() + " - " + minuteList[i].end.ToString());
                            minuteList.Remove(minuteList[i]);
                        }
                    }
                }
                prevDttm = rHr.end;
            }

            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("録画ファイル情報で補正後の分単位録画情報");
            foreach (StartEndDateTimeAndRecType sdt in minuteList)
            {
                DebugOutputForRecInfo(sdt.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + sdt.end.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            }
            DebugOutputForRecInfo("-------------------------------------------------------");

            //モーションディテクト情報から重なり部分が無い常時録画情報を削除
            bool fMot = false;
            // startIndex is the first minute entry not yet copied to resultList; each motion
            // period copies from there up to the entries it touches.
            int startIndex = 0;
            if (motList.Count > 0)
            {
                foreach (StartEndDateTimeAndRecType mHr in motList)
                {
                    int Sidx = -1;
                    int Eidx = -1;
                    // Both ends of the motion period are looked up separately; each gets the first
                    // minute entry whose closed range contains it, or -1.
                    Sidx = GetIncludedIndex(mHr.start, ref minuteList);
                    Eidx = GetIncludedIndex(mHr.end, ref minuteList);

                    //startsec、endsecどちらにも時間入っていなかったがstartsecだけ時間範囲内の場合
                    if (Sidx < 0 && Eidx >= 0)
                    {
                        // When only one end lands inside an entry, the period is treated as
                        // touching just that entry, and the end outside is clamped below.
                        Sidx = Eidx;
                    }
                    else if (Sidx >= 0 && Eidx < 0)
                    {
                        Eidx = Sidx;
                    }

                    //どちらかの時間が入っていればそのインデックスだけリストに追加
                    if (Sidx >= 0 && Eidx >= 0)
                    {
                        // Entries from startIndex up to, but not including, Sidx have no overlap
                        // with this motion period and are copied whole, with their own rectype.
                        for (int i = 0; i < minuteList.Count; i++)
                        {
                            if (Sidx == i) break;
                            if (i >= startIndex && i < Sidx)
                            {
                                fMot = true;
                                StartEndDateTimeAndRecType dttm = new StartEndDateTimeAndRecType();
                                dttm.start = minuteList[i].start;
                                dttm.end = minuteList[i].end;
                                dttm.rectype = minuteList[i].rectype;
                                dttm.fAdjustStart = minuteList[i].fAdjustStart;
                                dttm.fAdjustEnd = minuteList[i].fAdjustEnd;
                                resultList.Add(dttm);
                                dttm = null;
                            }
                        }

                        // A motion period inside one entry becomes a single piece. Only one side
                        // is clamped: the start is checked first and the end only when the start
                        // was inside. Example: entry 10:00-10:05 and motion 09:59-10:02 give
                        // 10:00-10:02 with fAdjustStart true.
                        if (Sidx == Eidx)
                        {
                            fMot = true;

                            StartEndDateTimeAndRecType dttm = new StartEndDateTimeAndRecType();
                            dttm.fAdjustStart = false;
                            dttm.fAdjustEnd = false;

                            DateTime sdttm = mHr.start;
                            DateTime edttm = mHr.end;
                            if(mHr.start < minuteList[Sidx].start)
                            {
                                sdttm = minuteList[Sidx].start;
                                dttm.fAdjustStart = true;
                            }
                            else if(mHr.end > minuteList[Sidx].end)
                            {
                                edttm = minuteList[Sidx].end;
                                dttm.fAdjustEnd = true;
                            }

                            dttm.start = sdttm;
                            dttm.end = edttm;
                            dttm.rectype = 1;
                            resultList.Add(dttm);
                            dttm = null;
                        }
                        else
                        {
                            // A motion period spanning several entries is cut into pieces: the
                            // motion start to the end of the first entry, whole middle entries,
                            // and the start of the last entry to the motion end. Example: entries
                            // 10:00-10:05 and 10:05-10:10 with motion 10:03-10:07 give 10:03-10:05
                            // and 10:05-10:07.
                            for (int i = Sidx; i <= Eidx; i++)
                            {
                                fMot = true;
                                StartEndDateTimeAndRecType dttm = new StartEndDateTimeAndRecType();
                                //開始時間が録画中の中ならモーディ開始時間に調整
                                if (i == Sidx)
                                {
                                    dttm.start = mHr.start;
                                    dttm.end = minuteList[i].end;
                                }
                                else if (i == Eidx)
                                {
                                    dttm.start = minuteList[i].start;
                                    dttm.end = mHr.end;
                                }
                                else
                                {
                                    dttm.start = minuteList[i].start;
                                    dttm.end = minuteList[i].end;
                                }
                                dttm.rectype = 1;
                                dttm.fAdjustStart = false;
                                dttm.fAdjustEnd = false;
                                resultList.Add(dttm);
                                dttm = null;
                            }
                        }
                    }
                    // The next motion period starts copying after the last entry this one touched.
                    if (Eidx >= 0) startIndex = Eidx + 1;
                }

                // After the last motion period, the remaining entries are copied with their own
                // rectype and with both adjust flags cleared.
                if (fMot && startIndex <= minuteList.Count - 1)
                {
                    for (int i = startIndex; i < minuteList.Count; i++)
                    {
                        StartEndDateTimeAndRecType dttm = new StartEndDateTimeAndRecType();
                        dttm.start = minuteList[i].start;
                        dttm.end = minuteList[i].end;
                        dttm.rectype = minuteList[i].rectype;
                        dttm.fAdjustStart = false;
                        dttm.fAdjustEnd = false;
                        resultList.Add(dttm);
                        dttm = null;
                    }
                }
            }

            //モーションディテクトが一つも重なっていない場合
            if (!fMot)
            {
                // With no motion data, or none that hits any entry, the corrected minute entries
                // are copied unchanged apart from cleared adjust flags. resultList is only
                // appended to, so the caller must pass an empty list to get just this result.
                for (int i = 0; i < minuteList.Count; i++)
                {
                    StartEndDateTimeAndRecType dttm = new StartEndDateTimeAndRecType();
                    dttm.start = minuteList[i].start;
                    dttm.end = minuteList[i].end;
                    dttm.rectype = minuteList[i].rectype;
                    dttm.fAdjustStart = false;
                    dttm.fAdjustEnd = false;
                    resultList.Add(dttm);
                    dttm = null;
                }
            }

            DebugOutputForRecInfo("-------------------------------------------------------");
            DebugOutputForRecInfo("最終結果");
            foreach (StartEndDateTimeAndRecType sdt in resultList)
            {
                DebugOutputForRecInfo(sdt.start.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + sdt.end.ToString("yyyy-MM-dd HH:mm:ss.fff") + " type=" + sdt.rectype.ToString());
            }
            DebugOutputForRecInfo("-------------------------------------------------------");
        }

        private void DebugOutputForRecInfo(string debugMes)
        {
        } 

        /// <summary>
        /// Linear search that returns the index of the first entry whose closed range [start, end]
        /// contains the time, or -1 when none does. A time on a boundary shared by two entries maps
        /// to the earlier one.
        /// </summary>
        private int GetIncludedIndex(DateTime sDttm, ref List<StartEndDateTimeAndRecType> minuteList)
        {
            //List<exist array>の中に時刻 sDttm が含まれているか含まれていないか

            int result = -1;
            for (int i = 0; i < minuteList.Count; i++)
            {
                if (minuteList[i].start <= sDttm && sDttm <= minuteList[i].end)
                {
                    //存在した場合
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// kind is a DirectionType value as an int: Normal moves a start and Reverse moves an end.
        /// The fAdjustStart and fAdjustEnd flags make each bound movable only once, so the first
        /// correction wins.
        /// </summary>
        private void AdjustStartEndTime(DateTime adjustDttm, ref List<StartEndDateTimeAndRecType> minuteList, int kind)
        {
            //録画ファイル情報で指定時刻が重なる部分の録画情報を補正
            bool upAdjust = false;

            if (minuteList.Count <= 0) return;
            // Only the first entry containing the time is touched; the break stops the search even
            // when that entry was already corrected and nothing changes.
            foreach (StartEndDateTimeAndRecType ose in minuteList)
            {
                if (kind == (int)DirectionType.Normal)
                {
                    if (ose.start <= adjustDttm && ose.end >= adjustDttm)
                    {
                        if (ose.fAdjustStart == false)
                        {
                            ose.start = adjustDttm;
                            ose.fAdjustStart = true;
                        }
                        upAdjust = true;
                        break;
                    }
                }
                else
                {
                    if (ose.start <= adjustDttm && ose.end >= adjustDttm)
                    {
                        if (ose.fAdjustEnd == false)
                        {
                            ose.end = adjustDttm;
                            ose.fAdjustEnd = true;
                        }
                        upAdjust = true;
                        break;
                    }
                }
            }
            //指定時刻が含まれるレコードが存在しない場合
            if (upAdjust == false)
            {
                // When no entry contains the time, a start earlier than every entry pulls the
                // first entry's start back to it. A time that falls between entries changes
                // nothing.
                if (kind == (int)DirectionType.Normal)
                {
                    StartEndDateTimeAndRecType ose = minuteList[0];
                    if (ose.start > adjustDttm && !ose.fAdjustStart)
                    {
                        ose.start = adjustDttm;
                        ose.fAdjustStart = true;
                        return;
                    }
                }
                else
                {
                    // The Reverse fallback pushes the last entry's end out to a time that lies
                    // after it, unless that end is already flagged.
                    StartEndDateTimeAndRecType ose = minuteList[minuteList.Count - 1];
                    if (ose.end < adjustDttm && !ose.fAdjustEnd)
                    {
                        ose.end = adjustDttm;
                        ose.fAdjustEnd = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the whole seconds from dtSmall to dtLarge, truncated toward zero, with any
        /// positive gap under one second rounded up to 1. Examples: 0.4 s gives 1, 1.9 s gives 1,
        /// 2.5 s gives 2, -0.5 s gives 0, and a null argument gives 0.
        /// </summary>
        private int GetDiffSec(DateTime? dtLarge, DateTime? dtSmall)
        {
            int result = 0;
            try
            {
                if (dtLarge == null || dtSmall == null) return 0;

                TimeSpan ts = (DateTime)dtLarge - (DateTime)dtSmall;
                result = (int)ts.TotalSeconds;
                // Milliseconds is only checked when the whole-second part is zero, so sub-second
                // remainders above one second are still truncated.
                if (result == 0 && ts.Milliseconds > 0)
                {
                    result = 1;
                }
            }
            catch
            {
            }
        
            return result;
        }

        /// <summary>
        /// Returns 0 when StartDownload accepts the request; otherwise it returns whatever
        /// setEventError returns for DownloadError, after the error event is raised.
        /// </summary>
        private int download(int camera, DateTime start, DateTime end, string filepath)
        {
            System.Diagnostics.Trace.WriteLine("Lib_VIAPI.UserVIAPI.download(" + camera.ToString() + "," + start.ToString() + "," + end.ToString() + "," + filepath + ")");

            int ret = 0;

            // VIサーバ添え字[Hour]
            double dHour = this.GetServerTimeZone();
            // The value from GetServerTimeZone is added as minutes to both ends before the
            // request, so callers pass times without that offset.
            start = start.AddMinutes(dHour);
            end = end.AddMinutes(dHour);

            ////ダウンロード開始
            if (! viServer.StartDownload(camera, UserName, Password, IPAddr, Port, start, end, filepath, 0L, false, false))
            {
                ret = this.setEventError(ErrorType.DownloadError, "[VISvr.StartDownload]", null);
            }

            System.Diagnostics.Trace.WriteLine("Lib_VIAPI.UserVIAPI.download  retrun : " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Narrows the requested StartTime-EndTime to the recordings actually present. The span
        /// runs from the start of the first matching entry that overlaps the request to the end of
        /// the last one, and the scan stops at the first non-matching entry after a span has begun.
        /// The result only narrows the request, never widens it. Returns false for an empty list or
        /// when nothing matches.
        /// </summary>
        private bool GetDownloadSpan(List<MetaData> list, ref DateTime StartTime, ref DateTime EndTime, uint flag)
        {
            if (list.Count <= 0) return false;

            DateTime spanStart = DateTime.MinValue;
            DateTime spanEnd = DateTime.MinValue;
            foreach (MetaData meta in list)
            {
                //対象の録画種別か
                bool target = false;
                // Flag bit 0x100 selects entries with RecordingType 1 and bit 0x4 selects
                // RecordingType 0; with both bits set, both types match.
                if ((flag & 0x100) > 0 && meta.RecordingType == 1)
                {
                    target = true;
                }
                if ((flag & 0x4) > 0 && meta.RecordingType == 0)
                {
                    target = true;
                }

                // spanStart and spanEnd are always set together, so this test means a span has
                // already begun and a run of matching entries has just ended.
                if (!target)
                {
                    //範囲が確定済みなら終了
                    if (spanStart != DateTime.MinValue && spanEnd != DateTime.MinValue)
                    {
                        break;
                    }
                    continue;
                }

                //指定範囲より前
                if (meta.StartTime < StartTime && meta.EndTime < StartTime) continue;
                //指定範囲より後
                if (EndTime < meta.StartTime && EndTime < meta.EndTime) continue;

                // Entries that only touch a bound, for example one ending exactly at StartTime,
                // still count as overlapping.
                if (spanStart == DateTime.MinValue)
                {
                    spanStart = meta.StartTime;
                }
                spanEnd = meta.EndTime;
            }

            if (spanStart == DateTime.MinValue || spanEnd == DateTime.MinValue)
            {
                return false;
            }

            // Example: a request of 10:00-11:00 with matching entries 09:50-10:20 and 10:20-10:40,
            // followed by a non-matching one, becomes 10:00-10:40.
            if (StartTime < spanStart)
            {
                StartTime = spanStart;
            }
            if (spanEnd < EndTime)
            {
                EndTime = spanEnd;
            }
            return true;
        }

        /// <summary>
        /// MyState is updated before any event is raised, so handlers already see the new state. If
        /// an event throws, the state stays changed and the exception is reported as
        /// ErrorType.Exception.
        /// </summary>
        private void myStateChange(MyStateType nextSt)
        {
            try
            {
                MyStateType oldState = this.MyState;
                this.MyState = nextSt;

                // Camera events use the same fallback chain in every case: only the first
                // EventTargetCameraID when one is set, otherwise every monitor's CameraID,
                // otherwise camera 0. States without a case here change MyState silently.
                switch (this.MyState)
                {
                    case MyStateType.LIVE:
                        if (oldState != MyStateType.LIVE)
                        {
                            this.setEventPlayStatus(PlayStatusArgs.statusValue.Stop);
                            if (this.EventTargetCameraID.Count > 0)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Live, this.EventTargetCameraID[0]);
                            }
                            else if (MonitorInfoList.Count < 1)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Live, 0);
                            }
                            else
                            {
                                for (int i = 0; i < MonitorInfoList.Count; i++)
                                {
                                    this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Live, MonitorInfoList[i].BaseInfo.CameraID);
                                }
                            }
                        }
                        break;

                    //再生検索中
                    case MyStateType.PLAY_SEARCHING:
                    //再生中
                    case MyStateType.PLAY_GOING:
                        //複数スレッドから呼ばれられる可能性もあります。
                        if (oldState != MyStateType.PLAY_GOING && oldState != MyStateType.PLAY_SEARCHING)
                        {
                            // Speed 1 reports normal play and any other speed reports high-speed
                            // play, each split by Direction. Example: Speed 2 in Reverse reports
                            // HiSpeedPlayRev.
                            if (this.Speed == 1)
                            {
                                if (this.Direction == (int)DirectionType.Normal)
                                {
                                    this.setEventPlayStatus(PlayStatusArgs.statusValue.Play);//再生
                                }
                                else
                                {
                                    this.setEventPlayStatus(PlayStatusArgs.statusValue.PlayRev);//再生(逆方向)
                                }
                            }
                            else
                            {
                                if (this.Direction == (int)DirectionType.Normal)
                                {
                                    this.setEventPlayStatus(PlayStatusArgs.statusValue.HiSpeedPlay);//高速再生
                                }
                                else
                                {
                                    this.setEventPlayStatus(PlayStatusArgs.statusValue.HiSpeedPlayRev);//高速再生(逆方向)
                                }
                            }

                            if (this.EventTargetCameraID.Count > 0)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Play, Convert.ToUInt32(this.EventTargetCameraID[0]));
                            }
                            else if (MonitorInfoList.Count < 1)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Play, 0);
                            }
                            else
                            {
                                for (int i = 0; i < MonitorInfoList.Count; i++)
                                {
                                    this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Play, MonitorInfoList[i].BaseInfo.CameraID);
                                }
                            }
                        }
                        break;

                    case MyStateType.PLAY_PAUSE:
                        if (oldState == MyStateType.PLAY_GOING || oldState == MyStateType.PLAY_SEARCHING)
                        {
                            this.setEventPlayStatus(PlayStatusArgs.statusValue.Pause);
                            if (this.EventTargetCameraID.Count > 0)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Pause, Convert.ToUInt32(this.EventTargetCameraID[0]));
                            }
                            else if (MonitorInfoList.Count < 1)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Pause, 0);
                            }
                            else
                            {
                                for (int i = 0; i < MonitorInfoList.Count; i++)
                                {
                                    this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Pause, MonitorInfoList[i].BaseInfo.CameraID);
                                }
                            }
                        }
                        break;

                    case MyStateType.PLAY_END:
                        if (oldState == MyStateType.PLAY_GOING || oldState == MyStateType.PLAY_SEARCHING)
                        {
                            this.setEventPlayStatus(PlayStatusArgs.statusValue.Pause);
                        }
                        // Play status goes to Pause only when leaving play, while the camera-level
                        // Pause is also sent when leaving LIVE.
                        if (oldState == MyStateType.LIVE || oldState == MyStateType.PLAY_GOING || oldState == MyStateType.PLAY_SEARCHING)
                        {
                            if (this.EventTargetCameraID.Count > 0)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Pause, Convert.ToUInt32(this.EventTargetCameraID[0]));
                            }
                            else if (MonitorInfoList.Count < 1)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Pause, 0);
                            }
                            else
                            {
                                for (int i = 0; i < MonitorInfoList.Count; i++)
                                {
                                    this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Pause, MonitorInfoList[i].BaseInfo.CameraID);
                                }
                            }
                        }
                        break;

                    case MyStateType.SEARCH_SEARCHING: //カレンダー検索 	
                        if (oldState != MyStateType.SEARCH_SEARCHING)
                        {
                            this.setEventSearchStatus(SearchStatus.SearchStatusType.Searching);
                        }
                        break;

                    case MyStateType.SEARCH_COMPLETE: //カレンダー検索
                        if (oldState == MyStateType.SEARCH_SEARCHING)
                        {
                            this.setEventSearchStatus(SearchStatus.SearchStatusType.SearchComplete);
                        }
                        break;

                    case MyStateType.DOWNLOAD_DOWNLOADING: //ダウンロード
                        if (oldState != MyStateType.DOWNLOAD_DOWNLOADING)
                        {
                            this.setEventDownloadStatus(DownloadStatus.statusValue.Downloading, 0);
                        }
                        break;

                    case MyStateType.DOWNLOAD_COMPLETE: //ダウンロード完成
                        if (oldState == MyStateType.DOWNLOAD_DOWNLOADING)
                        {
                            this.setEventDownloadStatus(DownloadStatus.statusValue.NoDownload, 0);
                        }
                        break;

                    case MyStateType.NO_OPERATION:
                        // Stop is reported when leaving any play-related state; leaving LIVE skips
                        // it because the LIVE entry already reported Stop.
                        if (oldState == MyStateType.PLAY_GOING || oldState == MyStateType.PLAY_SEARCHING || oldState == MyStateType.PLAY_PAUSE || oldState == MyStateType.PLAY_NEXTFRAME_READY || oldState == MyStateType.PLAY_PREVFRAME_READY || oldState == MyStateType.PLAY_END)
                        {
                            //動作リセット
                            this.setEventPlayStatus(PlayStatusArgs.statusValue.Stop);//停止
                        }

                        if (oldState == MyStateType.LIVE || oldState == MyStateType.PLAY_GOING || oldState == MyStateType.PLAY_SEARCHING || oldState == MyStateType.PLAY_PAUSE || oldState == MyStateType.PLAY_NEXTFRAME_READY || oldState == MyStateType.PLAY_PREVFRAME_READY || oldState == MyStateType.PLAY_END)
                        {
                            // Unlike the other cases, there is no camera 0 fallback here: with no
                            // target IDs and no monitors, no Invalid event is raised.
                            if (this.EventTargetCameraID.Count > 0)
                            {
                                this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Invalid, this.EventTargetCameraID[0]);
                            }
                            else if (0 < MonitorInfoList.Count)
                            {
                                for (int i = 0; i < MonitorInfoList.Count; i++)
                                {
                                    this.setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue.Invalid, MonitorInfoList[i].BaseInfo.CameraID);
                                }
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                this.setEventError(ErrorType.Exception, ex.ToString(), null);
            }
        }

        /// <summary>
        /// Adding and removing cameras both restart the whole live stream with the current
        /// MonitorInfoList.
        /// </summary>
        private int LiveStreamAddCamera()
        {

            return this.ReStartLiveStream();
        }

        private int LiveStreamDelCamera()
        {
            return this.ReStartLiveStream();
        }

        /// <summary>
        /// Returns 0 on success, -1 with no server object, -2 when no monitors are registered and
        /// -3 when StartLiveStream throws.
        /// </summary>
        private int ReStartLiveStream()
        {
            //再起動？
            int ret = 0;
            if (null == viServer)
            {
                ret = -1;
            }
            else
            {
                // The running stream is stopped first, even when the method then returns -2, so an
                // empty monitor list leaves live view stopped.
                this.StopLiveStream();
                if (MonitorInfoList.Count > 0)
                {
                    try
                    {
                        // The camera IDs are passed in MonitorInfoList order.
                        int[] CameraIDs = new int[MonitorInfoList.Count];
                        for (int i = 0; i < CameraIDs.Length; i++)
                        {
                            CameraIDs[i] = (int)MonitorInfoList[i].BaseInfo.CameraID;
                        }
                        this.viServer.StartLiveStream(CameraIDs);
                    }
                    catch (Exception esx)
                    {
                        Trace.WriteLine(esx.ToString());
                        ret = -3;
                    }
                }
                else
                {
                    ret = -2;
                }
            }

            return ret;
        }

        /// <summary>
        /// Makes sure exactly one monitor is Current: the first Current one is kept, later ones are
        /// cleared, and index 0 is chosen when none is set. Always returns 0 and leaves an empty
        /// list untouched.
        /// </summary>
        private int CurrentMonitorCheck()
        {
            if (0 < MonitorInfoList.Count)
            {
                int cntCurrent = 0;
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    if (MonitorInfoList[i].BaseInfo.Current)
                    {
                        cntCurrent++;
                        if (1 < cntCurrent)
                        {
                            // MonitorInfoInternal is a struct and the list indexer returns a copy,
                            // so the changed copy must be written back into the list.
                            MonitorInfoInternal temp = MonitorInfoList[i];
                            temp.BaseInfo.Current = false;
                            MonitorInfoList[i] = temp;
                        }
                    }
                }
                //カレンＴなのが0件なら強制的に0番目
                if (0 == cntCurrent)
                {
                    MonitorInfoInternal temp = MonitorInfoList[0];
                    temp.BaseInfo.Current = true;
                    MonitorInfoList[0] = temp;
                }
            }
            return 0;
        }

        /// <summary>
        /// Window procedure for subclassed monitor windows. WM_PAINT is fully handled here and
        /// returns zero, and every other message is passed on to the window's original procedure.
        /// </summary>
        public IntPtr RegisteredMonitorWndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            MonitorInfoInternal info = new MonitorInfoInternal();

            // The monitor is matched by window handle; with no match, info keeps its default
            // values.
            for (int i = 0; i < this.MonitorInfoList.Count; i++)
            {
                if (this.MonitorInfoList[i].BaseInfo.WindowHandle== hWnd)
                {
                    info = this.MonitorInfoList[i];
                    break;
                }
            }

            switch (msg)
            {
                case UA.WM_PAINT:
                    this.OnPaintForOtherMonitor(info);
                    return System.IntPtr.Zero;

                default:
                    break;
            }

            return UA.CallWindowProc(info.OriginalWndPorc, hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// info arrives as a copy of the struct, so changes ShowImage makes through the ref
        /// argument reach only this copy and not MonitorInfoList.
        /// </summary>
        private void OnPaintForOtherMonitor(MonitorInfoInternal info)
        {
            UA.PAINTSTRUCT ps;
            IntPtr hdc;
            // BeginPaint and EndPaint are always paired so the update region is validated on both
            // drawing paths; without that, WM_PAINT would keep arriving.
            hdc = UA.BeginPaint(info.BaseInfo.WindowHandle, out ps);

            // A zero DispImage means no frame is available yet, so a placeholder is drawn.
            if (info.DispImage != IntPtr.Zero)
            {
                ShowImage(hdc, info.BaseInfo.WindowHandle, ref info.DispImage);
            }
            else
            {
                ShowDummyImage(info.BaseInfo.WindowHandle);
            }

            UA.EndPaint(info.BaseInfo.WindowHandle, ref ps);
        }

        /// <summary>
        /// DirectXGraphics 解放作業
        /// </summary>
        /// <param name="hWnd"></param>
        private void ReleaseDirectXGraphics(IntPtr hWnd)
        {
            // A handle with no entry is ignored, so a repeated call does nothing.
            if (this.DirectXGraphicsInfoTable.ContainsKey(hWnd))
            {
                D3D9Info d3dinfo = this.DirectXGraphicsInfoTable[hWnd];
                UA.D3D9.ReleaseDirectXGraphics(ref d3dinfo.pOffScreen, ref d3dinfo.pDevice, ref d3dinfo.pD3D9);
                UA.D3D9.DelD3DPresentParameters(ref d3dinfo.pD3DPresent);
                this.DirectXGraphicsInfoTable.Remove(hWnd);
            }
        }

        ///<summary>
        /// すべて解放
        ///</summary>
        private void ReleaseDirectXGraphicsAll()
        {
            // Entries are released while iterating and the table is cleared only afterwards,
            // because removing keys inside the foreach would invalidate the enumerator.
            foreach (IntPtr key in this.DirectXGraphicsInfoTable.Keys)
            {
                D3D9Info d3dinfo = this.DirectXGraphicsInfoTable[key];
                UA.D3D9.ReleaseDirectXGraphics(ref d3dinfo.pOffScreen, ref d3dinfo.pDevice, ref d3dinfo.pD3D9);
                UA.D3D9.DelD3DPresentParameters(ref d3dinfo.pD3DPresent);
            }
            this.DirectXGraphicsInfoTable.Clear();
        }

        /// <summary>
        /// Timer callback that clears the PlaybackNeedSleep flag once the timer fires.
        /// </summary>
        private void OnElapsed_TimerPlaybackNeedSleepClear(object source, ElapsedEventArgs args)
        {
            System.Diagnostics.Trace.WriteLine("PlaybackNeedSleep clear");
            this.PlaybackNeedSleep = false;
        }

        /// <summary>
        /// Settings for one title overlay, kept per monitor in TitleOperationInfoTable with an int
        /// key.
        /// </summary>
        private class TitleOperaionInfo
        {
            public int command;
            public string text = String.Empty;
            public int xPosition;
            public int yPosition;
            public int align;
            public string font = String.Empty;
            public int fontSize;
            public int foreColor;
            public int borderColor;
            public int style;
        }

        /// <summary>
        /// One decoded frame: a native image pointer with its size, its camera and its time stamp.
        /// </summary>
        private class FrameInfo
        {
            public IntPtr frame;
            public int width;
            public int height;
            public int cameraID;
            public DateTime frameTime;
        }

        private class StartEndDateTime
        {
            public DateTime start;
            public DateTime end;
        }

        /// <summary>
        /// A class rather than a struct, so entries are shared by reference: MergeInfo and
        /// AdjustStartEndTime change the caller's minute entries directly through the list.
        /// </summary>
        private class StartEndDateTimeAndRecType
        {
            public DateTime start;
            public DateTime end;
            public int rectype;
            /// <summary>
            /// Mark a bound that has already been corrected; AdjustStartEndTime will not move that
            /// bound again.
            /// </summary>
            public bool fAdjustStart;
            public bool fAdjustEnd;
        }

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UserVIAPI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Purple;
            this.Name = "UserVIAPI";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Converted to int when passed as kind to AdjustStartEndTime and when compared with
        /// Direction.
        /// </summary>
        private enum DirectionType
        {
            Normal = 0,
            Reverse = 1,
        }

        /// <summary>
        /// Signature for a search that fills separate video and audio period lists for one camera
        /// and range, returning an int status.
        /// </summary>
        private delegate int DelegateSearchVideoAudioList(uint CameraIndex, string start, string end, uint flag, ref List<DataInfo> vList, ref List<DataInfo> aList);

        /// <summary>
        /// Signature for combining two period lists into a third, returning an int status.
        /// </summary>
        private delegate int DelegateIntersectVideoAudioList(List<DataInfo> list1, List<DataInfo> list2, ref List<DataInfo> listnew);

        /// <summary>
        /// Public start and end pair used in the video and audio period lists.
        /// </summary>
        public struct DataInfo
        {
            public DateTime start;
            public DateTime end;
        }

        /// <summary>
        /// One recording-file record; GetDownloadSpan reads only StartTime, EndTime and
        /// RecordingType.
        /// </summary>
        private struct MetaData
        {
            public int CameraID;
            public int ServerID;
            public int FileID;
            public int TotalFrames;
            public DateTime StartTime;
            public DateTime EndTime;
            /// <summary>
            /// Compared with flag bits 0x100 (value 1) and 0x4 (value 0) in GetDownloadSpan.
            /// </summary>
            public int RecordingType;
            public bool Flag;
            public int FileManipulationStatus;
        }

        private enum EventEnable : int
        {
            Disable = 0,
            Enable = 1,
        }

        /// <summary>
        /// Integer values 0 to 2 select the drawing path.
        /// </summary>
        public enum DispModeType : int
        {
            GDI = 0,
            Direct3D9 = 1,
            GDIplus = 2
        }

        /// <summary>
        /// Native Direct3D handles for one window, keyed by window handle in
        /// DirectXGraphicsInfoTable; they are released in offscreen, device, D3D order and then the
        /// present parameters.
        /// </summary>
        private class D3D9Info
        {
            public IntPtr pD3D9 = IntPtr.Zero;
            public IntPtr pD3DPresent = IntPtr.Zero;
            public IntPtr pDevice = IntPtr.Zero;
            public IntPtr pOffScreen = IntPtr.Zero;
            public int lastWidth;
            public int lastHeight;
        }

        /// <summary>
        /// Arguments for one download request, matching the parameters of download.
        /// </summary>
        private struct DownloadInfo
        {
            public int camera;
            public DateTime start;
            public DateTime end;
            public string filepath;
        }

        /// <summary>
        /// Public per-monitor settings. CameraID links a window to a live stream, and Current marks
        /// the single active monitor kept by CurrentMonitorCheck.
        /// </summary>
        public struct MonitorInfo
        {
            public IntPtr WindowHandle;
            public uint CameraID;
            public bool Current;
            public string FrameTime;
            public int ResolutionHeight;
            public int ResolutionWidth;
            public int PicturePosTopX;
            public int PicturePosTopY;
            public int PicturePosBottomX;
            public int PicturePosBottomY;
            public int FastLiveMode;
            public int AudioRcvEnable;
        }

        /// <summary>
        /// A struct, so reading it from MonitorInfoList gives a copy; changes must be assigned back
        /// to the list.
        /// </summary>
        private struct MonitorInfoInternal
        {
            public MonitorInfo BaseInfo;
            public DateTime LastDispTime;
            public UA.WndProcDelegate NewWndPorc;
            public IntPtr OriginalWndPorc;
            /// <summary>
            /// A native image handle; zero means nothing to show yet, and a placeholder is painted
            /// instead.
            /// </summary>
            public IntPtr DispImage;
            public Dictionary<int, TitleOperaionInfo> TitleOperationInfoTable;
        }

        /// <summary>
        /// NO_OPERATION is 0 and the rest follow in order; myStateChange compares states only for
        /// equality, never by order.
        /// </summary>
        private enum MyStateType
        {
            NO_OPERATION = 0,
            LIVE,
            SEARCH_SEARCHING,
            SEARCH_COMPLETE,
            DOWNLOAD_SEARCHING,
            DOWNLOAD_DOWNLOADING,
            DOWNLOAD_COMPLETE,
            PLAY_SEARCHING,
            PLAY_GOING,
            PLAY_PAUSE,
            PLAY_END,
            PLAY_JUMPSEARCH,
            PLAY_NEXTFRAME_READY,
            PLAY_PREVFRAME_READY,
        }

        /// <summary>
        /// Error codes are negative, so they stay distinct from the 0 success value returned by
        /// methods such as download.
        /// </summary>
        public enum ErrorType : int
        {
            ParameterError = -1,      // RW. パラメータに誤りあり。
            DllNotFound = -2,          // RW. Winsock DLL 見つからない。
            OpenError = -3,                    // RW. 片端内で未オープン
            AlreadyOpened = -4,              // RW. 片端内ですでにオープン
            NotOpenedYet = -5,               // RW. まだ VideoInsight がオープンされていない。
            APIError = -6,                    // RW. Windows API のエラー。
            WindowError = -7,                // RW. ウィンドウの破壊。
            LoginFailed = -8,                  // RW. ログインが失敗した。
            GetDeviceInfoError = -9,       // RW. デバイス情報取得が失敗した。
            GetDeviceIDError = -10,         // RW. デバイス ID が不正。
            GetCameraInfoError = -11,     // RW. カメラ情報取得が失敗した。
            GetCameraIDError = -12,       // RW. カメラ ID が不正。
            ServerDisconnect = -13,         // RW. サーバから切断された。
            CameraDisconnect = -14,        // RW. カメラから切断された。
            ServerStorageAlarm = -15,       // RW. サーバの録画データ用ストレージのアラーム。
            LiveStartError = -16,                //ライブが失敗した
            ServerConfigNotification = -17,       //サーバの情報が更新されました。
            DirectoryNotExist = -18,            //指定のディレクトリが存在しない場合
            DownloadError = -19,                //ファイルのダウンロードに失敗しました
            GetAudioIDError = -20,                   //サーバからオーディオデバイス一覧情報の取得に失敗しました。
            GetAudioInfoError = -21,              //サーバからオーディオデバイス情報の取得に失敗しました
            GetRecvStreamError = -22,              //受信ストリームのフォーマットが認識できない
            GetAudioDataError = -23,             //オーディオデータの再生に失敗しました。
            SetAudioFrameError = -24,           //オーディオデータの設定に失敗しました。
            /// <summary>
            /// Used by myStateChange to report any exception thrown while raising its events.
            /// </summary>
            Exception = -100,
        }
    }
}
