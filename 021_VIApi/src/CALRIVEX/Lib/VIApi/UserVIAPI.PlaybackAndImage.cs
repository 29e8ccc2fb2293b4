/*
 * Drives a video server connection from a Windows Forms control: PlayControl maps numeric command
 * codes to pause, play, reverse, frame-step and speed changes, PlayControlByTime seeks to a given
 * time, and the image methods capture, save, clear and measure the picture being shown. Every
 * public method first checks InvokeRequired and re-runs itself on the control's UI thread, so the
 * body only runs on that thread. MultiSyncPause sets CalledMultiSyncPause and clears
 * MultiSyncTimeDateTime, MultiSyncTime then stores a parsed time, and the next PlayControl play or
 * speed command reads that flag once and restarts the stream at the stored time. When
 * MonitorInfoList is empty, the image methods use the control's own DispImage handle; otherwise
 * they use the entry whose BaseInfo.Current is true. Failures come back as the return value of
 * setEventError, and the TRACE define keeps the Trace.WriteLine calls in this file compiled in.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RelayCode;

namespace CALRIVEX.Lib.VIApi
{
    public partial class UserVIAPI
    {
        #region 外部公開メソッド

        /// <summary>
        /// 再生制御
        /// </summary>
        /// <param name="CommandB"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public int PlayControl(int CommandB, int speed)
        {
            // Invoke runs this same method again on the UI thread, where InvokeRequired is false,
            // and the boxed int result is cast back for the caller on the other thread.
            if (this.InvokeRequired)
            { return (int)this.Invoke(new Func<int, int, int>(PlayControl), CommandB, speed); }

            Trace.WriteLine("CALRIVEX.Lib.ViApi.UserViAPI.PlayControl(" 
                + CommandB.ToString() + ", "
                + speed.ToString() + ")");

            // Stays at the normal code unless the catch below replaces it, while early exits such
            // as the missing-connection check return the setEventError result directly.
            int status = (int)VIApiBase.StatusType.NORMALTERMINATION;

            try{
                // These values are read before the switch changes anything: oldState chooses
                // between starting and restarting the stream after a pause or end, and
                // oldDirection tells a frame step whether the cached next event time must be
                // dropped.
                MyStateType oldState = MyState;
                int oldDirection = Direction;
                int oldSpeed = Speed;
                bool after1 = false;
                // The flag from MultiSyncPause is read once and cleared before any other check, so
                // it is used up even by commands that ignore it, such as stop or pause, and even
                // when viServer turns out to be null.
                if (CalledMultiSyncPause == true){
                    CalledMultiSyncPause = false;
                    after1 = true;
                }

                // Saved before cases 4 and 5 reset PlaybackFrameControled to false, so their
                // normal branch can still tell that the previous mode was frame stepping and
                // restart the stream rather than just resuming it.
                var frametoFrmame = PlaybackFrameControled;

                // 接続している場合にだけ
                if (viServer == null)
                {
                    // 接続していない
                    return setEventError(ErrorType.NotOpenedYet, "[PlayControl]");
                }

                // Codes handled: 0 stop playback, 1 stop live, 3 pause, 4 forward play, 5 reverse
                // play, 6 and 7 single-frame steps, 8 and 9 speed up forward or reverse, and 10
                // and 11. Any other value, 2 included, falls through and returns the normal
                // status.
                switch (CommandB)
                {
                    //停止
                    case 0:
                        // Tears down the playback stream and puts the control back to
                        // NO_OPERATION, and 1 does the same for the live stream.
                        StopPlaybackStream();
                        myStateChange(MyStateType.NO_OPERATION);
                        break;

                    case 1: // ライブ
                        StopLiveStream();
                        myStateChange(MyStateType.NO_OPERATION);
                        break;

                    // ポーズ
                    case 3:
                        // A second pause while already paused does nothing, so viServer.Pause is
                        // sent only once and Speed is zeroed only on the first call.
                        if (MyState != MyStateType.PLAY_PAUSE)
                        {
                            Speed = 0;
                            viServer.Pause();

                            // ステートを PAUSEに変更
                            myStateChange(MyStateType.PLAY_PAUSE);
                        }
                        break;

                    // Speed takes the caller's value unchanged here, with no upper limit, unlike
                    // the step-up cases 8 and 9, which clamp at 5.
                    case 4:
                        // 再生
                        Speed = speed;
                        Direction = 0;

                        // Outside the four playback states only Speed and Direction are updated,
                        // and the server is not contacted.
                        if (MyState == MyStateType.PLAY_GOING || MyState == MyStateType.PLAY_SEARCHING
                            || MyState == MyStateType.PLAY_PAUSE || MyState == MyStateType.PLAY_END)
                        {
                            // Coming from pause or end, the state moves to PLAY_GOING. From
                            // PLAY_GOING or PLAY_SEARCHING the state stays put and a status event
                            // is raised directly: Play when Speed is exactly 1, HiSpeedPlay for
                            // any other value.
                            if (MyState == MyStateType.PLAY_PAUSE)
                            {
                                myStateChange(MyStateType.PLAY_GOING);
                            }
                            else if (MyState == MyStateType.PLAY_END)
                            {
                                myStateChange(MyStateType.PLAY_GOING);
                            }
                            else
                            {
                                // ステータスイベント
                                if (Speed == 1)
                                {
                                    setEventPlayStatus(PlayStatusArgs.statusValue.Play);
                                }
                                else
                                {
                                    setEventPlayStatus(PlayStatusArgs.statusValue.HiSpeedPlay);
                                }
                            }

                            // Drops the cached next record event time so it is worked out again
                            // for the new speed and direction, and puts
                            // RequireFirstGetNextRecordEventTimeStartEnd back to -1.
                            NextPlayingEventTime.isValid = false;
                            this.RequireFirstGetNextRecordEventTimeStartEnd = -1;

                            // Leaves frame-step mode. The earlier value survives only in
                            // frametoFrmame.
                            PlaybackFrameControled = false;

                            // Three paths follow: resuming after MultiSyncPause at the
                            // synchronised time, resuming after playback reached its end, and the
                            // normal resume from pause or a running stream.
                            if (after1 == true)
                            {
                                #region 異常系
                                Trace.WriteLine("after MultiSyncPause process");
                                // If MultiSyncTime was not called after MultiSyncPause, the time
                                // is still MinValue and nothing is sent. The state change and
                                // status event above have already happened, though.
                                if (MultiSyncTimeDateTime != DateTime.MinValue)
                                {
                                    // This path uses the synchronised time dt in place of PlayNow
                                    // for both the record search and the stream position.
                                    int cameraID = MetaDataSearchInfo.cameraID;
                                    DateTime dt = MultiSyncTimeDateTime;

                                    //サーバに送っていう
                                    ResultCheckAndNextSearch(cameraID, Direction, Speed, dt, MetaDataList, MetaDataList_NoEndCut);

                                    //ステート
                                    myStateChange(MyStateType.PLAY_GOING);

                                    //再生
                                    if (oldState == MyStateType.PLAY_END)
                                    {
                                        // おわり
                                        StartPlaybackStream(new int[] { cameraID }, dt, SpeedToPlaySpeedVal(Speed));
                                    }
                                    else
                                    {
                                        #region [2.21.1.4]
                                        // After an end-of-playback state a new stream is started
                                        // at dt, and otherwise the running stream is restarted at
                                        // dt through the Ex variant.
                                        RestartPlaybackStreamEx(new int[] { cameraID }, dt, SpeedToPlaySpeedVal(Speed));
                                        #endregion
                                    }
                                }
                                #endregion
                            }
                            else if (oldState == MyStateType.PLAY_END)
                            {
                                #region 異常系

                                // 再生終わりの場合
                                // 記録があるか ProcPlayControlByTime
                                if (ResultCheckAndNextSearch(MetaDataSearchInfo.cameraID, Direction, Speed, PlayNow, MetaDataList, MetaDataList_NoEndCut) == false)
                                {
                                    // When the record check returns false, forward play jumps to
                                    // the start of the first record segment if there is one, so
                                    // PlayNow moves to the earliest StartTime. When it returns
                                    // true, PlayNow and the state are left as they are here.
                                    if (MetaDataList.Count > 0)
                                    {
                                        PlayNow = MetaDataList[0].StartTime;
                                    }

                                    // ステートを PLAY_GOINGに変更
                                    myStateChange(MyStateType.PLAY_GOING);
                                }

                                // 再生する
                                int cameraID = MetaDataSearchInfo.cameraID;
                                // The stream is started whatever the check returned, at PlayNow as
                                // adjusted above, with the camera as a one-element array.
                                StartPlaybackStream(new int[] { cameraID }, PlayNow, SpeedToPlaySpeedVal(Speed));




                                #endregion
                            }
                            else
                            {
                                #region 正常系


                                //記録映像があるか
                                ResultCheckAndNextSearch(MetaDataSearchInfo.cameraID, Direction, Speed, PlayNow, MetaDataList, MetaDataList_NoEndCut);

                                // Stops the frame-step stopwatch and cancels any pending
                                // frame-step wait so that it cannot act after normal play resumes.
                                // Cancel(true) lets the first exception thrown by a registered
                                // callback escape to the outer catch.
                                swFrameToFrame.Stop();

                                if (ctsWatingFrameToFrame != null)
                                {
                                    ctsWatingFrameToFrame.Cancel(true);
                                }

                                // ステートを PLAY_GOINGに変更
                                myStateChange(MyStateType.PLAY_GOING);

                                // After frame stepping, the stream is restarted at PlayNow.
                                // Otherwise the paused server stream is resumed with Continue and
                                // its speed is changed in place.
                                if (frametoFrmame)
                                {
                                    int cameraID = MetaDataSearchInfo.cameraID;
                                    RestartPlaybackStream(new int[] { cameraID }, PlayNow, SpeedToPlaySpeedVal(Speed));
                                }
                                else
                                {


                                    // ポーズ中なら解除
                                    viServer.Continue(true);

                                    // 再生速度変更
                                    SetPlaybackSpeedEx(SpeedToPlaySpeedVal(Speed));
                                }

                                #endregion
                            }
                        }

                        break;

                    // Mirror of case 4 for reverse play: Direction 1, the reverse status values,
                    // and every speed value passed to the server negated, so a forward value v
                    // becomes -v.
                    case 5:
                        // 逆再生
                        Speed = speed;
                        Direction = 1;  // 逆再生

                        if (MyState == MyStateType.PLAY_GOING || MyState == MyStateType.PLAY_SEARCHING
                            || MyState == MyStateType.PLAY_PAUSE || MyState == MyStateType.PLAY_END)
                        {
                            // As in forward play, pause and end go to PLAY_GOING, while a running
                            // stream raises PlayRev at Speed 1 and HiSpeedPlayRev otherwise.
                            if (MyState == MyStateType.PLAY_PAUSE)
                            {
                                myStateChange(MyStateType.PLAY_GOING);
                            }
                            else if (MyState == MyStateType.PLAY_END)
                            {
                                myStateChange(MyStateType.PLAY_GOING);
                            }
                            else
                            {
                                // ステータスイベント
                                if (Speed == 1)
                                {
                                    setEventPlayStatus(PlayStatusArgs.statusValue.PlayRev);
                                }
                                else
                                {
                                    setEventPlayStatus(PlayStatusArgs.statusValue.HiSpeedPlayRev);
                                }
                            }

                            // Same reset as forward play: the cached event time is dropped, the
                            // start/end marker goes back to -1, and frame-step mode is left.
                            NextPlayingEventTime.isValid = false;
                            this.RequireFirstGetNextRecordEventTimeStartEnd = -1;

                            PlaybackFrameControled = false;

                            if (after1 == true)
                            {
                                #region 異常系
                                Trace.WriteLine("after MultiSyncPause process");
                                // With no time from MultiSyncTime, this path does nothing further.
                                if (MultiSyncTimeDateTime != DateTime.MinValue)
                                {
                                    int camerid = MetaDataSearchInfo.cameraID;
                                    DateTime dt = MultiSyncTimeDateTime;

                                    //サーバに送っていう
                                    ResultCheckAndNextSearch(camerid, Direction, Speed, dt, MetaDataList, MetaDataList_NoEndCut);

                                    //ステート
                                    myStateChange(MyStateType.PLAY_GOING);

                                    //再生
                                    if (oldState == MyStateType.PLAY_END)
                                    {
                                        // Going backwards from the end state, dt must not sit in a
                                        // gap after a segment. The loop finds the last segment
                                        // starting at or before dt, keeps dt if it lies inside
                                        // that segment, and otherwise clamps it to that segment's
                                        // EndTime. For segments 10:00–10:05 and 10:20–10:30 and dt
                                        // 10:10, the later segment is skipped and dt becomes
                                        // 10:05. A dt before every segment is left unchanged.
                                        if (MetaDataList.Count > 0)
                                        {
                                            for (int i = MetaDataList.Count - 1; i >= 0; i--)
                                            {
                                                if (MetaDataList[i].StartTime <= dt)
                                                {
                                                    if (dt <= MetaDataList[i].EndTime)
                                                    {
                                                        // 再生の終わりではない
                                                        break;
                                                    }

                                                    // 再生の終わり
                                                    dt = MetaDataList[i].EndTime;
                                                    break;
                                                }
                                            }
                                        }

                                        // おわり
                                        StartPlaybackStream(new int[] { camerid }, dt, SpeedToPlaySpeedVal(Speed) * -1);
                                    }
                                    else
                                    {
                                        #region [2.21.1.4]

                                        // Without a prior end state, the stream is restarted at
                                        // the synchronised time in reverse.
                                        RestartPlaybackStreamEx(new int[] { camerid }, dt, SpeedToPlaySpeedVal(Speed) * -1);
                                        #endregion
                                    }
                                }
                                #endregion
                            }
                            else if (oldState == MyStateType.PLAY_END)
                            {
                                #region 異常系

                                // 再生終わりの場合
                                // 記録があるか ProcPlayControlByTime
                                if (ResultCheckAndNextSearch(MetaDataSearchInfo.cameraID, Direction, Speed, PlayNow, MetaDataList, MetaDataList_NoEndCut) == false)
                                {
                                    if (MetaDataList.Count > 0)
                                    {
                                        // Reverse play after the end state starts from the EndTime
                                        // of the last segment, the latest recorded point, when the
                                        // record check returns false.
                                        PlayNow = MetaDataList[MetaDataList.Count - 1].EndTime;
                                    }

                                    // ステートを PLAY_GOINGに変更
                                    myStateChange(MyStateType.PLAY_GOING);
                                }

                                // 再生する
                                int cameraID = MetaDataSearchInfo.cameraID;
                                // Started in reverse whatever the check returned, from PlayNow as
                                // adjusted.
                                StartPlaybackStream(new int[] { cameraID }, PlayNow, SpeedToPlaySpeedVal(Speed) * -1);




                                #endregion
                            }
                            else
                            {
                                #region 正常系
                                // ポーズ中なら解除
                                // 記録映像があるか
                                ResultCheckAndNextSearch(MetaDataSearchInfo.cameraID, Direction, Speed, PlayNow, MetaDataList, MetaDataList_NoEndCut);

                                // Ends any frame-step wait before reverse play resumes, as in the
                                // forward case.
                                swFrameToFrame.Stop();

                                if (ctsWatingFrameToFrame != null)
                                {
                                    ctsWatingFrameToFrame.Cancel(true);
                                }

                                // ステートを PLAY_GOINGに変更
                                myStateChange(MyStateType.PLAY_GOING);

                                // A previous frame-step mode forces a reverse restart at PlayNow.
                                // Otherwise the paused stream is resumed and its speed set
                                // negative.
                                if (frametoFrmame)
                                {
                                    int cameraID = MetaDataSearchInfo.cameraID;
                                    RestartPlaybackStream(new int[] { cameraID }, PlayNow, SpeedToPlaySpeedVal(Speed) * -1);
                                }
                                else
                                {
                                    viServer.Continue(true);

                                    // 再生速度変更
                                    SetPlaybackSpeedEx(SpeedToPlaySpeedVal(Speed) * -1);
                                }
                                #endregion
                            }
                        }

                        break;

                    // Frame step using PlaybackNextFrame with Direction 0 and Speed 0. Case 7 is
                    // the same with PlaybackPrevFrame and Direction 1.
                    case 6:
                        //-1コマ送り
                        if (MyState == MyStateType.PLAY_GOING || MyState == MyStateType.PLAY_SEARCHING
                            || MyState == MyStateType.PLAY_PAUSE || MyState == MyStateType.PLAY_END)
                        {
                            Speed = 0;
                            Direction = 0;//前送り

                            //前回の待機時間用をキャンセル
                            if (ctsWatingFrameToFrame != null)
                            {
                                // Cancels the wait left by an earlier step before issuing a new
                                // one.
                                ctsWatingFrameToFrame.Cancel(true);
                            }

                            // Changing step direction makes the cached next event time
                            // meaningless, so it is marked invalid. A step in the same direction
                            // keeps it.
                            if (Direction != oldDirection)
                            {
                                NextPlayingEventTime.isValid = false;
                            }

                            // From the end state there is no paused stream to step. The control
                            // goes to PLAY_PAUSE and asks for a frame at an explicit camera and
                            // time.
                            if (MyState == MyStateType.PLAY_END)
                            {
                                // 記録時刻
                                if (ResultCheckAndNextSearch(MetaDataSearchInfo.cameraID, Direction, Speed, PlayNow, MetaDataList, MetaDataList_NoEndCut, true))
                                {
                                }
                                else
                                {
                                    // If the record check, called with an extra true argument,
                                    // returns false and segments exist, PlayNow moves to the last
                                    // segment's EndTime before the frame request.
                                    if (MetaDataList.Count > 0)
                                    {
                                        PlayNow = MetaDataList[MetaDataList.Count - 1].EndTime;
                                    }
                                }

                                // ステータス変更
                                myStateChange(MyStateType.PLAY_PAUSE);

                                // 再送要求
                                int cameraID = MetaDataSearchInfo.cameraID;
                                // GetServerTimeZone is used as a minute offset added to PlayNow,
                                // so an offset of 540 turns 12:00 into 21:00 in the request.
                                double timezone1 = GetServerTimeZone();
                                DateTime targetTime = PlayNow.AddMinutes(timezone1);
                                viServer.PlaybackNextFrame(new int[] { cameraID }, targetTime);
                                // From here on, further steps can use the parameterless call,
                                // which continues from the server's current frame.
                                PlaybackFrameControled = true;
                            }
                            else
                            {
                                #region 正常系
                                // ポーズ中なら解除
                                if (MyState != MyStateType.PLAY_PAUSE)
                                {
                                    //状態ポーズへ
                                    Speed = 0;
                                    viServer.Pause();

                                    // ステートを PAUSEに変更
                                    myStateChange(MyStateType.PLAY_PAUSE);
                                }

                                //フレム送り制御
                                if (PlaybackFrameControled)
                                {
                                    viServer.PlaybackNextFrame();
                                }
                                else
                                {
                                    int cameraID = MetaDataSearchInfo.cameraID;
                                    double timezone1 = GetServerTimeZone();
                                    DateTime targetTime = PlayNow.AddMinutes(timezone1);
                                    viServer.PlaybackNextFrame(new int[] { cameraID }, targetTime);
                                }

                                // Set after either call, so the next step takes the parameterless
                                // branch.
                                PlaybackFrameControled = true;
                                #endregion
                            }
                        }

                        break;

                    // Reverse-direction counterpart of case 6, using PlaybackPrevFrame.
                    case 7:
                        // +1コマ送り
                        if (MyState == MyStateType.PLAY_GOING || MyState == MyStateType.PLAY_SEARCHING
                            || MyState == MyStateType.PLAY_PAUSE || MyState == MyStateType.PLAY_END)
                        {
                            Speed = 0;
                            Direction = 1;//後送り

                            //前回の待機時間用をキャンセル
                            if (this.ctsWatingFrameToFrame != null)
                            {
                                this.ctsWatingFrameToFrame.Cancel(true);
                            }

                            // As in case 6, a change of direction invalidates the cached next
                            // event time.
                            if (Direction != oldDirection)
                            {
                                NextPlayingEventTime.isValid = false;
                            }

                            // From the end state, PlayNow is set as in case 6, then the previous
                            // frame is requested at the time-zone-adjusted time.
                            if (MyState == MyStateType.PLAY_END)
                            {
                                // 記録時刻
                                if (ResultCheckAndNextSearch(MetaDataSearchInfo.cameraID, Direction, Speed, PlayNow, MetaDataList, MetaDataList_NoEndCut, true))
                                {
                                }
                                else
                                {
                                    if (MetaDataList.Count > 0)
                                    {
                                        PlayNow = MetaDataList[MetaDataList.Count - 1].EndTime;
                                    }
                                }

                                // ステータス変更
                                myStateChange(MyStateType.PLAY_PAUSE);

                                // 再送要求
                                int cameraID = MetaDataSearchInfo.cameraID;
                                double timezone1 = GetServerTimeZone();
                                DateTime targetTime = PlayNow.AddMinutes(timezone1);
                                viServer.PlaybackPrevFrame(new int[] { cameraID }, targetTime);

                                // Marks frame-step mode so the next case 7 uses the parameterless
                                // PlaybackPrevFrame.
                                PlaybackFrameControled = true;
                            }
                            else
                            {
                                #region 正常系
                                // ポーズ中なら解除
                                if (MyState != MyStateType.PLAY_PAUSE)
                                {
                                    //状態ポーズへ
                                    Speed = 0;
                                    viServer.Pause();

                                    // ステートを PAUSEに変更
                                    myStateChange(MyStateType.PLAY_PAUSE);
                                }

                                //フレム送り制御
                                if (PlaybackFrameControled)
                                {
                                    viServer.PlaybackPrevFrame();
                                }
                                else
                                {
                                    int cameraID = MetaDataSearchInfo.cameraID;
                                    double timezone1 = GetServerTimeZone();
                                    DateTime targetTime = PlayNow.AddMinutes(timezone1);
                                    viServer.PlaybackPrevFrame(new int[] { cameraID }, targetTime);
                                }

                                PlaybackFrameControled = true;
                                #endregion
                            }
                        }

                        break;

                    // Speed goes up by one from whatever it was, even if the last direction was
                    // reverse, and is capped at 5. From 4 it becomes 5, and from 5 it goes to 6
                    // and is clamped back to 5.
                    case 8: // 早送り
                        Speed += 1;
                        Direction = 0;

                        if (Speed > 5)
                        {
                            Speed = 5;
                        }

                        // Only a running or searching stream is touched. When paused or ended,
                        // just Speed and Direction change, and case 4 then overwrites Speed with
                        // its own parameter.
                        if (MyState == MyStateType.PLAY_GOING || MyState == MyStateType.PLAY_SEARCHING)
                        {
                            // ステータスイベント
                            if (Speed == 1)
                            {
                                setEventPlayStatus(PlayStatusArgs.statusValue.Play);
                            }
                            else
                            {
                                setEventPlayStatus(PlayStatusArgs.statusValue.HiSpeedPlay);
                            }

                            #region 正常系
                            // After MultiSyncPause the stream is restarted at the synchronised
                            // time instead of changing speed in place.
                            if (after1 == true)
                            {
                                Trace.WriteLine("after MultiSyncPause process");
                                if (MultiSyncTimeDateTime != DateTime.MinValue)
                                {
                                    int cameraID = MetaDataSearchInfo.cameraID;
                                    DateTime dt = MultiSyncTimeDateTime;

                                    //サーバに送っていう
                                    ResultCheckAndNextSearch(cameraID, Direction, Speed, dt, MetaDataList, MetaDataList_NoEndCut);

                                    //ステート
                                    if (MetaDataList.Count > 0)
                                    {
                                        // The next record event time is worked out from PlayNow,
                                        // not from dt. With no segments found, the control drops
                                        // to NO_OPERATION and no stream is restarted.
                                        NextPlayingEventTime = GetNextRecordEventTime(PlayNow, MetaDataList, Direction);
                                        myStateChange(MyStateType.PLAY_GOING);

                                        //再生
                                        RestartPlaybackStreamEx(new int[] { cameraID }, dt, SpeedToPlaySpeedVal(Speed));
                                    }
                                    else
                                    {
                                        myStateChange(MyStateType.NO_OPERATION);
                                    }
                                }
                            }
                            else
                            {
                                // 再生速度変更
                                SetPlaybackSpeedEx(SpeedToPlaySpeedVal(Speed));
                            }
                            #endregion

                        }
                        break;

                    // Reverse counterpart of case 8: same increment and cap, reverse status
                    // values, negated speed.
                    case 9: // 早逆送り
                        Speed += 1;
                        Direction = 1;

                        if (Speed > 5)
                        {
                            Speed = 5;
                        }

                        if (MyState == MyStateType.PLAY_GOING || MyState == MyStateType.PLAY_SEARCHING)
                        {
                            // ステータスイベント
                            if (Speed == 1)
                            {
                                setEventPlayStatus(PlayStatusArgs.statusValue.PlayRev);
                            }
                            else
                            {
                                setEventPlayStatus(PlayStatusArgs.statusValue.HiSpeedPlayRev);
                            }

                            // Same multi-sync handling as case 8, restarting in reverse.
                            if (after1 == true)
                            {
                                Trace.WriteLine("after MultiSyncPause process");
                                if (MultiSyncTimeDateTime != DateTime.MinValue)
                                {
                                    int cameraID = MetaDataSearchInfo.cameraID;
                                    DateTime dt = MultiSyncTimeDateTime;

                                    //サーバに送っていう
                                    ResultCheckAndNextSearch(cameraID, Direction, Speed, dt, MetaDataList, MetaDataList_NoEndCut);

                                    //ステート
                                    if (MetaDataList.Count > 0)
                                    {
                                        // Computed from PlayNow as in case 8, before the state
                                        // change and reverse restart.
                                        NextPlayingEventTime = GetNextRecordEventTime(PlayNow, MetaDataList, Direction);
                                        myStateChange(MyStateType.PLAY_GOING);

                                        //再生
                                        RestartPlaybackStreamEx(new int[] { cameraID }, dt, SpeedToPlaySpeedVal(Speed) * -1);
                                    }
                                    else
                                    {
                                        myStateChange(MyStateType.NO_OPERATION);
                                    }
                                }
                            }
                            else
                            {
                                // 再生速度変更
                                SetPlaybackSpeedEx(SpeedToPlaySpeedVal(Speed) * -1);
                            }
                        }
                        break;


                    case 10:
                        // フルスクリーン・解除
                        if (MyState != MyStateType.PLAY_GOING && MyState != MyStateType.PLAY_PAUSE
                            && MyState == MyStateType.PLAY_END)
                        {
                            // 停止中
                        }
                        break;
                    case 11:
                        //再生中は、ポーズ中か、停止中でしか機能しない
                        if (MyState != MyStateType.PLAY_GOING && MyState != MyStateType.PLAY_PAUSE)
                        {
                            //再生中の場合を、状態変化する
                            if (MyState == MyStateType.PLAY_GOING || MyState == MyStateType.PLAY_SEARCHING
                                || MyState == MyStateType.PLAY_END)
                            {
                            }
                        }
                        break;
                }
            }
            catch (Exception ex){
                // Any exception in the command is traced and reported, and its error code becomes
                // the return value.
                Trace.WriteLine(ex.ToString());
                status = setEventError(ErrorType.Exception, ex.ToString());
            }

            return status;
        }

        /// <summary>
        /// 日時指定で再生
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        public int PlayControlByTime(string start)
        {
            // Marshalled to the UI thread like PlayControl.
            if (this.InvokeRequired)
            { return (int)this.Invoke(new Func<string, int>(PlayControlByTime), start); }

            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.PlayControlByTime(" + start + ")");

            int status = (int)VIApiBase.StatusType.NORMALTERMINATION;

            // 接続している場合にだけ
            if (viServer == null)
            {
                // 接続していない
                return setEventError(ErrorType.NotOpenedYet, "[PlayControlByTime]");
            }

            // Seeking is done only while playing, searching or ended. In other states, PLAY_PAUSE
            // included, nothing happens and the normal status is returned, even for an empty start
            // string.
            if (MyState == MyStateType.PLAY_GOING || MyState == MyStateType.PLAY_SEARCHING
                || MyState == MyStateType.PLAY_END)
            {
                if (start == null || start.Length < 1)
                {
                    // start is Empty
                    return setEventError(ErrorType.ParameterError, "start is empty.");
                }

                // Clears a pending multi-sync and frame-step mode so the next PlayControl does not
                // take those branches after an explicit seek.
                CalledMultiSyncPause = false;
                PlaybackFrameControled = false;
                int cameraID = MetaDataSearchInfo.cameraID;
                // The string is parsed by String2DateTimeUTC, and the record search and the stream
                // position both use the result.
                DateTime PlayStartDT = String2DateTimeUTC(start);

                #region 正常系
                // Searches with the current Direction and Speed, so a seek keeps the previous play
                // direction.
                ResultCheckAndNextSearch(cameraID, Direction, Speed, PlayStartDT, MetaDataList, MetaDataList_NoEndCut);

                if (MetaDataList.Count > 0)
                {
                    // The start/end marker is set to 0 only when the cached event was a record
                    // start, and this is read before the cache flags are cleared below.
                    if (NextPlayingEventTime.isStart == true)
                    {
                        // 記録の始まりかによって補正する
                        RequireFirstGetNextRecordEventTimeStartEnd = 0;
                    }

                    NextPlayingEventTime.isValid = false;
                    NextPlayingEventTime.isStart = false;

                    // The cached time is reset to an extreme by direction: MinValue for forward
                    // play, MaxValue for reverse.
                    if (Direction == 0)
                    {
                        NextPlayingEventTime.dt = DateTime.MinValue;
                    }
                    else
                    {
                        NextPlayingEventTime.dt = DateTime.MaxValue;
                    }
                    myStateChange(MyStateType.PLAY_GOING);

                    // The restart speed sign follows Direction, negative for reverse.
                    if (Direction == 0)
                    {
                        RestartPlaybackStreamEx(new int[] { cameraID }, PlayStartDT, SpeedToPlaySpeedVal(Speed));
                    }
                    else
                    {
                        RestartPlaybackStreamEx(new int[] { cameraID }, PlayStartDT, SpeedToPlaySpeedVal(Speed) * -1);
                    }
                }
                else
                {
                    // With no records at the requested time, the position still moves there and
                    // _FrameTime is reformatted with YYYYMMDDHHMMSSFFF, but no stream is started.
                    PlayNow = PlayStartDT;
                    _FrameTime = PlayNow.ToString(YYYYMMDDHHMMSSFFF);

                    #region [2.23.1.58]Task
                    // マルチモニターのため時刻をEvent送信している (Listener側で全員分の最大値を求めて名前空間VIAPI_mainに送信している)
                    Task.Factory.StartNew(() => {
                        try
                        {
                            Thread.Sleep(10);
                            setEventRecordStatus(RecordStatus.recTypeValue.end, PlayStartDT, DateTime.MinValue);
                            myStateChange(MyStateType.PLAY_END);
                        }catch(Exception ex){
                            Trace.WriteLine(ex.ToString());
                        }
                    });
                    #endregion
                }
                #endregion
            }

            return status;
        }

        /// <summary>
        /// 画像取得
        /// </summary>
        /// <returns></returns>
        public Bitmap SnapShot()
        {
            // Marshalled to the UI thread. The bitmap handed back is shared state of this object,
            // not a new one per caller.
            if (this.InvokeRequired)
            { return (Bitmap)this.Invoke(new Func<Bitmap>(SnapShot)); }
            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.SnapShot()");
            Bitmap bmp = null;

            // An empty monitor list means single-monitor mode, which reads the control's own
            // DispImage.
            if (this.MonitorInfoList.Count < 1)
            {
                // モノモニター
                if (this.SnapShopBitmap != null)
                {
                    // The bitmap from the previous call is disposed here, so a Bitmap returned
                    // earlier becomes unusable once SnapShot runs again. Callers must copy it if
                    // they need it longer.
                    this.SnapShopBitmap.Dispose();
                    this.SnapShopBitmap = null;
                }
                // FromHbitmap builds a GDI+ Bitmap from the handle's pixels, and the HBITMAP
                // itself remains owned by this object.
                this.SnapShopBitmap = Bitmap.FromHbitmap(this.DispImage);
                bmp = this.SnapShopBitmap;
            }
            else
            {
                // マルチモニター
                for (int i = 0; i < this.MonitorInfoList.Count; i++)
                {
                    MonitorInfoInternal MIinternal = this.MonitorInfoList[i];
                    if (MIinternal.BaseInfo.Current == true)
                    {
                        // カレント発見
                        if (this.SnapShopBitmap != null)
                        {
                            this.SnapShopBitmap.Dispose();
                            this.SnapShopBitmap = null;
                        }
                        // In multi-monitor mode the first entry marked Current supplies the
                        // handle, and later Current entries are ignored because of the break.
                        this.SnapShopBitmap = Bitmap.FromHbitmap(MIinternal.DispImage);
                        bmp = this.SnapShopBitmap;
                        break;
                    }
                }
            }

            // [2.21.2.23]カレントが無い場合は、ダミーを返す
            if (bmp == null)
            {
                // With no Current monitor, the shared DispImageDummy object itself is returned,
                // not a copy.
                bmp = this.DispImageDummy;
            }

            return bmp;
        }

        /// <summary>
        /// 画像取得可能か
        /// </summary>
        public bool IsExistSnapShotImage()
        {
            // Marshalled to the UI thread like the other public methods.
            if (this.InvokeRequired)
            { return (bool)this.Invoke(new Func<bool>(IsExistSnapShotImage)); }
            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.IsExistSnapShotImage()");
            // Reports true only when the handle SnapShot would use is non-zero. In multi-monitor
            // mode, false is returned when no entry is Current.
            if (this.MonitorInfoList.Count < 1)
            {
                //モノモニター
                return this.DispImage == IntPtr.Zero ? false : true;
            }
            else
            {
                //マルチモニター
                for (int i = 0; i < this.MonitorInfoList.Count; i++)
                {
                    MonitorInfoInternal MIinternal = this.MonitorInfoList[i];
                    if (MIinternal.BaseInfo.Current == true)
                    {
                        //カレント発見
                        return MIinternal.DispImage == IntPtr.Zero ? false : true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 画像保存
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public int SaveImage(string FileName)
        {
            // The try also covers the Invoke call, so an exception raised while marshalling is
            // reported through setEventError as well.
            try
            {
                if (this.InvokeRequired){
                    return (int)this.Invoke(new Func<string, int>(SaveImage), FileName);
                }
                Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.SaveImage(" + FileName + ")");
                // 接続している場合にだけ
                if (viServer == null)
                {
                    // 接続していない
                    return setEventError(ErrorType.NotOpenedYet, "[SaveImage]");
                }
                // A null FileName throws here, and the catch turns it into an Exception error.
                if (FileName.Length < 1)
                {
                    // FileName is Empty
                    return setEventError(ErrorType.ParameterError, "Filename is empty.");
                }
                // An extension is required because it alone picks the save format below.
                if (Path.GetExtension(FileName).Length < 1)
                {
                    // 拡張子なし
                    return setEventError(ErrorType.ParameterError, "Not found file ext. [" + FileName + "]");
                }
                // For a bare name such as "a.bmp", GetDirectoryName returns an empty string and
                // Directory.Exists("") is false, so the name must include an existing directory.
                string sDir = Path.GetDirectoryName(FileName);
                string sExt = Path.GetExtension(FileName);
                if (Directory.Exists(sDir) == false)
                {
                    // ディレクトリがない
                    return setEventError(ErrorType.DirectoryNotExist, "[" + sDir + "]");
                }
                // Stays null when no monitor is Current. Nothing is then written, but the normal
                // status is still returned.
                Bitmap bmp = null;
                // Unlike SnapShot, each save makes its own Bitmap from the handle, which is
                // disposed below.
                if (MonitorInfoList.Count < 1)
                {
                    //モノモニター
                    bmp = System.Drawing.Bitmap.FromHbitmap(this.DispImage);
                }
                else
                {
                    //マルチモニター
                    for (int i = 0; i < this.MonitorInfoList.Count; i++)
                    {
                        MonitorInfoInternal MIinternal = this.MonitorInfoList[i];
                        if (MIinternal.BaseInfo.Current == true)
                        {
                            //カレント発見
                            bmp = System.Drawing.Bitmap.FromHbitmap(MIinternal.DispImage);
                            break;
                        }
                    }
                }

                #region [2.19.1.16]
                // The extension comparison ignores case, so ".BMP" and ".bmp" both take this
                // branch.
                if (string.Compare(sExt, ".bmp", true) == 0)
                {
                    if (bmp != null)
                    {
                        try
                        {
                            // An existing file is deleted before writing so the save goes to a
                            // fresh file.
                            if (File.Exists(FileName))
                            {
                                // 既存ファイルを削除
                                File.Delete(FileName);
                            }
                            bmp.Save(FileName);
                        }
                        finally
                        {
                            // The temporary bitmap is disposed even when Delete or Save throws,
                            // and that exception still reaches the outer catch.
                            bmp.Dispose();
                            bmp = null;
                        }
                    }
                }
                else if (string.Compare(sExt, ".jpg", true) == 0 || string.Compare(sExt, ".jpeg", true) == 0
                    || string.Compare(sExt, ".jpe", true) == 0 || string.Compare(sExt, ".jfif", true) == 0
                    || string.Compare(sExt, ".jfi", true) == 0 || string.Compare(sExt, ".jif", true) == 0)
                {
                    if (bmp != null)
                    {
                        try
                        {
                            if (File.Exists(FileName))
                            {
                                // 既存ファイルを削除
                                File.Delete(FileName);
                            }
                            bmp.Save(FileName, ImageFormat.Jpeg);
                        }
                        finally
                        {
                            bmp.Dispose();
                            bmp = null;
                        }
                    }
                }
                else
                {
                    //未知の形式による保存は行わない
                    if (bmp != null)
                    {
                        // Any other extension writes nothing, disposes the bitmap, and still
                        // returns the normal status.
                        bmp.Dispose();
                        bmp = null;
                    }
                }
                #endregion

                return (int)VIApiBase.StatusType.NORMALTERMINATION;
            }catch(Exception ex){
                return setEventError(ErrorType.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// 画像消去
        /// </summary>
        /// <returns></returns>
        public int ClearImage()
        {
            // Marshalled to the UI thread like the other public methods.
            if (this.InvokeRequired)
            { return (int)this.Invoke(new Func<int>(ClearImage)); }
            Trace.WriteLine("Lib_VIAPI.UserVIAPI.ClearImage()");
            // Single-monitor mode clears the control's own image, and multi-monitor mode clears
            // only the Current entry.
            if (MonitorInfoList.Count < 1)
            {
                // モノモニター
                UA.DeleteObject(this.DispImage);
                this.DispImage = IntPtr.Zero;
                // The stored resolution takes the dummy image's size so that later size-based work
                // matches the dummy picture shown next.
                this.ResolutionWidth = this.DispImageDummy.Width;
                this.ResolutionHeight = this.DispImageDummy.Height;
                this.ShowDummyImage(this.Handle);
            }
            else
            {
                // マルチモニター
                for (int i = 0; i < this.MonitorInfoList.Count; i++)
                {
                    MonitorInfoInternal MIinternal = this.MonitorInfoList[i];
                    if (MIinternal.BaseInfo.Current == true)
                    {
                        // カレント発見
                        UA.DeleteObject(MIinternal.DispImage);
                        MIinternal.DispImage = IntPtr.Zero;
                        MIinternal.BaseInfo.ResolutionWidth = this.DispImageDummy.Width;
                        MIinternal.BaseInfo.ResolutionHeight = this.DispImageDummy.Height;
                        // The edited entry is assigned back into the list, which is what makes the
                        // cleared handle and dummy size visible there when entries are copied on
                        // read.
                        this.MonitorInfoList[i] = MIinternal;
                        this.ShowDummyImage(MIinternal.BaseInfo.WindowHandle);
                        break;
                    }
                }
            }
            return (int)VIApiBase.StatusType.NORMALTERMINATION;
        }

        /*
         * Picutureの位置ズレ対策
         * 
         * ・表示する画像は、アスペクト比は変えずに、Pictureのサイズに収まる最大のサイズで表示される。(モニター側の責任)
         * これに伴い表示される画像位置が毎回異なるため、画像の縦、横の位置情報TOP-Bottomで、カメラ毎に取得できるよう変更した。
         * 
         * Paint時にTOP-Bottomを計算処理で求めるのは時間がかかるために、
         * 画像取得時→PIctureのサイズ変更イベント発生 タイミングで保持しておく。
         * 
         * 更新タイミングは２つ
         * 1.SetImage(IntPtr ip)実行後…→ サーバーからの情報取得処理
         * 2.Picutureのサイズ変更イベント発生時
         */
        /// <summary>  
        /// イメージの稼動範囲を取得する
        /// </summary>
        public int GetPicturePosition()
        {
            // Marshalled to the UI thread, and recomputes the stored picture bounds for whichever
            // display is in use.
            if (this.InvokeRequired)
            { return (int)this.Invoke(new Func<int>(GetPicturePosition)); }
            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.GetPicturePosition()");

            int status = (int)VIApiBase.StatusType.NORMALTERMINATION;

            #region 初期化
            // x and y receive the fitted image's top-left offset, w and h the drawing area, and ww
            // and hh the fitted image size.
            int x = 0;
            int y = 0;
            int w = 0;
            int h = 0;

            int iImageWidth = 0;            // オリジナル画像幅
            int iImageHeight = 0;           // オリジナル画像高
            int ww = 0;
            int hh = 0;
            #endregion

            if (MonitorInfoList.Count < 1)
            {
                #region モノモニター
                // The single-monitor bounds are zeroed first, so if there is no image the method
                // returns with all four at zero.
                PicturePosTopX = 0;
                PicturePosTopY = 0;
                PicturePosBottomX = 0;
                PicturePosBottomY = 0;

                //モニター内の描画領域を取得
                w = this.Width;
                // The drawing area is the control's full Width and Height.
                h = this.Height;

                //オリジナル画像のサイズを取得

                if (this.DispImage != IntPtr.Zero)
                {
                    // The bitmap header is read while holding CritDispImage, and the finally
                    // releases it even if GetObject throws. If GetObject returns 0, the image size
                    // stays 0 by 0.
                    UA.EnterCriticalSection(ref CritDispImage);
                    try
                    {
                        UA.BITMAP bmpinfo = new UA.BITMAP();
                        if (UA.GetObject(this.DispImage, Marshal.SizeOf(bmpinfo), ref bmpinfo) != 0)
                        {
                            iImageWidth = bmpinfo.bmWidth;
                            iImageHeight = bmpinfo.bmHeight;
                        }
                    }finally{
                        UA.LeaveCriticalSection(ref CritDispImage);
                    }
                }
                else
                {
                    // With no image handle there is nothing to fit, and the zeroed bounds remain.
                    return (int)VIApiBase.StatusType.NORMALTERMINATION;
                }

                // The image is fitted into the area with its aspect ratio kept, and the bottom
                // corner is top plus fitted size. For instance, x 133 with ww 533 gives
                // PicturePosBottomX 666.
                CalcKeepRatioPosSize(iImageWidth, iImageHeight, w, h, out x, out y, out ww, out hh);
                PicturePosTopX = x;
                PicturePosTopY = y;
                PicturePosBottomX = x + ww;
                PicturePosBottomY = y + hh;

                #endregion
            }
            else
            {
                #region マルチモニター
                // Only the first Current entry is updated, and entries that are not Current keep
                // their old bounds.
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    MonitorInfoInternal MIinternal = MonitorInfoList[i];
                    if (MIinternal.BaseInfo.Current == true)
                    {
                        //カレント発見

                        //初期化
                        MIinternal.BaseInfo.PicturePosTopX = 0;
                        MIinternal.BaseInfo.PicturePosTopY = 0;
                        MIinternal.BaseInfo.PicturePosBottomX = 0;
                        MIinternal.BaseInfo.PicturePosBottomY = 0;
                        MonitorInfoList[i] = MIinternal;

                        //モニターウィンドウの矩形を取得
                        UA.RECT rect;
                        // The area is the client rectangle of the monitor's own window, so for
                        // left 0 and right 800 the width is 800.
                        UA.GetClientRect(MIinternal.BaseInfo.WindowHandle, out rect);
                        w = rect.right - rect.left;
                        h = rect.bottom - rect.top;

                        //オリジナル画像のサイズを取得

                        if (MIinternal.DispImage != IntPtr.Zero)
                        {
                            // The same lock and header read as the single-monitor branch, applied
                            // to this monitor's handle.
                            UA.EnterCriticalSection(ref CritDispImage);
                            try
                            {
                                UA.BITMAP bmpinfo = new UA.BITMAP();
                                if (UA.GetObject(MIinternal.DispImage, Marshal.SizeOf(bmpinfo), ref bmpinfo) != 0)
                                {
                                    iImageWidth = bmpinfo.bmWidth;
                                    iImageHeight = bmpinfo.bmHeight;
                                }
                            }
                            finally
                            {
                                UA.LeaveCriticalSection(ref CritDispImage);
                            }
                        }
                        else
                        {
                            // Returns with this entry's bounds already stored as zero.
                            return (int)VIApiBase.StatusType.NORMALTERMINATION;
                        }

                        CalcKeepRatioPosSize(iImageWidth, iImageHeight, w, h, out x, out y, out ww, out hh);
                        MIinternal.BaseInfo.PicturePosTopX = x;
                        MIinternal.BaseInfo.PicturePosTopY = y;
                        MIinternal.BaseInfo.PicturePosBottomX = x + ww;
                        MIinternal.BaseInfo.PicturePosBottomY = y + hh;

                        // The computed bounds are stored back into the list entry for the Current
                        // monitor.
                        this.MonitorInfoList[i] = MIinternal;
                        break;
                    }
                }
                #endregion
            }

            return status;
        }

        /// <summary>
        /// マルチサーチ→段階２(位置合わせ用 1-2)
        /// </summary>
        /// <returns></returns>
        public int MultiSyncPause()
        {
            // Marshalled to the UI thread. This is the first step of the multi-sync sequence: call
            // this, then MultiSyncTime, then a PlayControl play or speed command.
            if (this.InvokeRequired)
            { return (int)this.Invoke(new Func<int>(MultiSyncPause)); }
            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.MultiSyncPause()");
            int status = (int)VIApiBase.StatusType.NORMALTERMINATION;

            // The flag is read and cleared by the next PlayControl call. The time is reset so that
            // a sync time from an earlier round is not reused unless MultiSyncTime is called
            // again.
            CalledMultiSyncPause = true;
            MultiSyncTimeDateTime = DateTime.MinValue;

            //他の処理と競合するので
            if (viServer != null)
            {
                // The server stream is paused and the method waits 250 ms before returning, which
                // holds the UI thread for that time. MyState and Speed are not changed.
                viServer.Pause();
                Thread.Sleep(250);
            }

            return status;
        }

        /// <summary>
        /// マルチサーチ→段階２(位置合わせ用 2)
        /// </summary>
        /// <param name="syncTime"></param>
        /// <param name="isDst"></param>
        /// <returns></returns>
        public int MultiSyncTime(string syncTime, int isDst)
        {
            // Marshalled to the UI thread. This call must come after MultiSyncPause, because that
            // method resets the stored time to MinValue.
            if (this.InvokeRequired)
            { return (int)this.Invoke(new Func<string, int, int>(MultiSyncTime), syncTime, isDst); }
            Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.MultiSyncTime(" + syncTime + "," + isDst.ToString() + ")");
            int status = (int)VIApiBase.StatusType.NORMALTERMINATION;
            #region 情報取得
            // Null and empty strings are rejected separately, each with its own parameter error
            // message.
            if (syncTime == null)
            {
                // paramter is null.
                return setEventError(ErrorType.ParameterError, "syncTime is null.");
            }
            if (syncTime.Length < 1)
            {
                // paramter is empty.
                return setEventError(ErrorType.ParameterError, "syncTime is empty.");
            }
            // Only stored here. The next PlayControl command 4, 5, 8 or 9 uses it while the
            // MultiSyncPause flag is still set.
            MultiSyncTimeDateTime =  String2DateTimeUTC(syncTime);
            #endregion

            return status;
        }

        #endregion
    }
}
