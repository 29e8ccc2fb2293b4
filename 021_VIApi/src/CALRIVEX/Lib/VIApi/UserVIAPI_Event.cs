/*
 * Routes decoded frames by control state. In LIVE state a frame is either drawn at once (on the
 * control, or on every monitor window showing its camera) or queued into one of two alternating
 * frame lists. In PLAY_GOING or PLAY_PAUSE the frame time is converted to UTC and checked against
 * the record periods in MetaDataList; this may trigger a new search, record start/end events, or a
 * timed background wait across a record gap before drawing. DispImage is shared under
 * CritDispImage, while PlayNow, NextPlayingEventTime and SkipNewFrameForPause carry playback
 * position between calls and the wait task. The other methods turn server, playback and mouse
 * happenings into events, raised only when a handler exists and its enable flag is 1, with handler
 * exceptions traced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CALRIVEX.Lib.VIApi;

using System.Diagnostics;
using System.Windows.Forms;



namespace CALRIVEX.Lib.VIApi
{
    public partial class UserVIAPI : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Handles one incoming frame. frame and length are the raw data passed to CreateHBITMAP,
        /// cameraID selects matching monitors in LIVE mode, and frameTime is treated as
        /// server-local time in playback. It returns early while SkipNewFrameForPause is set, for
        /// frames behind PlayNow, for frames outside every record period when gap skipping is on,
        /// and while a gap wait task is already pending.
        /// </summary>
        private void OnNewFrame(
            IntPtr frame, 
            int length, 
            int width, 
            int height, 
            int cameraID, 
            DateTime frameTime)
        {
            // Interval diagnostics: swOnNewFrame runs from one call to the next, so each stop
            // reads the time since the previous frame. Thirty readings are collected into
            // strOnNewFrame, traced as one line, and then the text and counter are reset.
            if( DebuggingOnNewFrameInterval != 0 )
            {
                swOnNewFrame.Stop();
                strOnNewFrame += swOnNewFrame.ElapsedMilliseconds.ToString();
                strOnNewFrame += ", ";
                ++cntOnNewFrame;
                if( cntOnNewFrame >= 30 )
                {
                    System.Diagnostics.Trace.WriteLine( "OnNewFrame call interval [ms] : " + strOnNewFrame );
                    strOnNewFrame = String.Empty;
                    cntOnNewFrame = 0;
                }

                // Restarted here rather than at method end, so the next reading covers the full
                // span between call entries, including this call's own work.
                swOnNewFrame.Restart();
            }

            // Traces each frame time with the difference to the previous one. The difference is
            // previous minus current, so forward frames 100 ms apart show -100.
            if( DebuggingOnNewFrameTimeStamp > 0 )
            {
                System.Diagnostics.Trace.WriteLine( "OnNewFrame frameTime(diff) : " + frameTime.ToString( YYYYMMDDHHMMSSFFF ) + "(" + (dtLastOnNewFrameTime - frameTime).TotalMilliseconds + ")" );
                dtLastOnNewFrameTime = frameTime;
            }

            IntPtr tmpDispImage = IntPtr.Zero;
            int playspeed;

            double waitTimeTotalMs;
            int waitTime_org;
            int waitTime;

            // Set while a gap wait task is pending. Frames arriving meanwhile are dropped before
            // any image is created, and the task's finally block clears the flag again.
            if( SkipNewFrameForPause )
            {
                if( DebuggingPlay != 0 )
                {
                    System.Diagnostics.Trace.WriteLine(
                        @"OnNewFrame return, Playback pausing. [camera ; " + cameraID +
                        @"][FrameTime ; " + frameTime.ToString( YYYYMMDDHHMMSSFFF ) +
                        "]");
                }

                return;
            }



            if( MyState == MyStateType.LIVE )
            {
                DateTime newFrametime = frameTime;

                // Direct drawing is used when no buffering is configured (_BufferNum 0) or fast
                // live mode is off. Otherwise frames go to the double buffer in the else branch.
                if( _BufferNum == 0 || _FastLiveMode == 0 )
                {
                    IntPtr	newImage;
                    // Created before the monitor check because both branches need it. Every branch
                    // below either stores this handle in a display slot or passes it to
                    // DeleteObject.
                    newImage = UA.Func.CreateHBITMAP( MyHWND, width, height, frame, length );

                    // With no monitors registered, the frame is drawn on the control itself. The
                    // previous DispImage is deleted under CritDispImage before being replaced, so
                    // only one image is held.
                    if( MonitorInfoList.Count < 1 )
                    {
                        UA.EnterCriticalSection( ref CritDispImage );
                        try
                        {
                            if( DispImage != IntPtr.Zero )
                            {
                                UA.DeleteObject( DispImage );
                                DispImage = IntPtr.Zero;
                            }
                            DispImage = newImage;
                        }
                        finally
                        {
                            UA.LeaveCriticalSection( ref CritDispImage );
                        }

                        // In live mode the frame time is stored as received, with no time zone
                        // conversion, unlike the playback branch which stores UTC.
                        _FrameTime = newFrametime.ToString( YYYYMMDDHHMMSSFFF );
                        _ResolutionWidth = width;
                        _ResolutionHeight = height;

                        // The device context is held only for the ShowImage call and released
                        // right after it.
                        tmpDispImage = UA.GetDC( MyHWND );
                        ShowImage( tmpDispImage, MyHWND, ref DispImage );
                        UA.ReleaseDC( MyHWND, tmpDispImage );

                        LastDispTime = DateTime.UtcNow;
                    }
                    else 
                    {
                        // Several monitors may show the same camera. The first match takes
                        // newImage, and each further match gets its own handle created from the
                        // same frame data, because each monitor's DispImage is deleted
                        // independently on its next update. Example: two monitors on camera 5
                        // cause one extra CreateHBITMAP call.
                        int hitCount = 0;
                        for( int i=0; i<MonitorInfoList.Count; ++i )
                        {
                            // The entry is read into a local, its image, times and size are
                            // updated, and it is stored back into MonitorInfoList[i] before
                            // drawing.
                            MonitorInfoInternal info = MonitorInfoList[i];
                            if( cameraID == info.BaseInfo.CameraID )
                            {
                                //hit
                                ++hitCount;
                                UA.EnterCriticalSection( ref CritDispImage );
                                try
                                {
                                    if( info.DispImage != IntPtr.Zero )
                                    {
                                        UA.DeleteObject( info.DispImage );
                                        info.DispImage = IntPtr.Zero;
                                    }
                                    info.DispImage = ( hitCount == 1 ) ? newImage : UA.Func.CreateHBITMAP( MyHWND, width, height, frame, length );
                                }
                                finally
                                {
                                    UA.LeaveCriticalSection( ref CritDispImage );
                                }

                                info.LastDispTime = DateTime.UtcNow;
                                info.BaseInfo.FrameTime = newFrametime.ToString( YYYYMMDDHHMMSSFFF );
                                info.BaseInfo.ResolutionHeight = height;
                                info.BaseInfo.ResolutionWidth = width;
                                MonitorInfoList[i] = info;

                                tmpDispImage = UA.GetDC( info.BaseInfo.WindowHandle );
                                ShowImage( tmpDispImage, info.BaseInfo.WindowHandle, ref info.DispImage );
                                UA.ReleaseDC( info.BaseInfo.WindowHandle, tmpDispImage );
                            }
                        }
                        // No monitor shows this camera, so the handle created above has no owner
                        // and is deleted here.
                        if( hitCount == 0 )
                        {
                            UA.DeleteObject( newImage );
                        }
                    }
                }
                else
                {
                    // Buffered live path: the frame becomes a FrameInfo holding its own handle and
                    // is appended to the list that is not currently readable. The list swap
                    // happens under lockObjFrameBuffersSwitch.
                    FrameInfo frameInfo = new FrameInfo();
                    IntPtr	newImage;
                    newImage = UA.Func.CreateHBITMAP( MyHWND, width, height, frame, length );

                    frameInfo.frame = newImage;
                    frameInfo.frameTime = newFrametime;
                    frameInfo.width = width;
                    frameInfo.height = height;
                    frameInfo.cameraID = cameraID;

                    lock( lockObjFrameBuffersSwitch )
                    {
                        // FrameBuffers holds two lists indexed 0 and 1, and (idx+1)&1 picks the
                        // other one. Example: FrameBuffersAccessibleIdx 0 gives 1, and 1 gives 0.
                        int addToBufferIdx = (FrameBuffersAccessibleIdx+1)&0x01;

                        // Added before the switch test so this frame counts toward the threshold.
                        FrameBuffers[addToBufferIdx].Add( frameInfo );

                        int accessibleBufferFrameCount = 0;
                        accessibleBufferFrameCount = FrameBuffers[FrameBuffersAccessibleIdx].Count;

                        // Switch when the write list has reached _BufferNum and the readable list
                        // is empty, or when it has grown to twice _BufferNum regardless. Example:
                        // with _BufferNum 5, it switches at 5 frames if the reader has drained,
                        // otherwise it forces a switch at 10.
                        if( (FrameBuffers[addToBufferIdx].Count >= _BufferNum && accessibleBufferFrameCount <= 0 )
                            || ( FrameBuffers[addToBufferIdx].Count >= _BufferNum * 2) )
                        {
                            // A count above _BufferNum means the switch was held back by an unread
                            // buffer.
                            if( FrameBuffers[addToBufferIdx].Count > _BufferNum )
                            {
                                System.Diagnostics.Trace.WriteLine( "switching exteded buffer. (count : " + FrameBuffers[addToBufferIdx].Count + ")" );
                            }

                            // The filled list becomes the readable one, and the former readable
                            // list becomes the write list.
                            FrameBuffersAccessibleIdx = addToBufferIdx;

                            if( DebuggingDoubleBufferSwitchingInterval != 0 )
                            {
                                swSwitchDblBuf.Stop();
                                System.Diagnostics.Trace.WriteLine( "Switch double buffer interval : " + swSwitchDblBuf.ElapsedMilliseconds + " ms" );
                                swSwitchDblBuf.Restart();
                            }

                            // After the swap the write list is the former readable one. Any frames
                            // still in it were not consumed, so their handles are deleted and the
                            // list emptied before new frames are appended.
                            addToBufferIdx = (FrameBuffersAccessibleIdx+1)&0x01;
                            //Safty
                            if( FrameBuffers[addToBufferIdx].Count > 0 )
                            {
                                System.Diagnostics.Trace.WriteLine( "switched buffer, clear " + FrameBuffers[addToBufferIdx].Count + "  frames." );
                                foreach( var tFrameInfo in FrameBuffers[addToBufferIdx] )
                                {
                                    UA.DeleteObject( tFrameInfo.frame);
                                    tFrameInfo.frame = IntPtr.Zero;
                                }
                                FrameBuffers[addToBufferIdx].Clear();
                            }
                        }
                    }//lock
                }
            }
            else if( MyState == MyStateType.PLAY_GOING
                || MyState == MyStateType.PLAY_PAUSE
                 )
            {
                // GetServerTimeZone gives minutes, which are subtracted to turn the server-local
                // frame time into UTC. Example: an offset of 540 turns 12:00 into 03:00 UTC.
                double svrTzMin = GetServerTimeZone(); //min

                DateTime frameTimeUtc = frameTime.AddMinutes( (-1) * svrTzMin );

                // Frames behind the current position in the play direction are dropped: forward
                // (0) rejects times before PlayNow, reverse (1) rejects times after it. A time
                // equal to PlayNow passes.
                if( _Direction == 0 && frameTimeUtc < PlayNow ||
                    _Direction == 1 && PlayNow < frameTimeUtc )
                {
                    //stale frame -> discard
                    System.Diagnostics.Trace.WriteLine(
                        "Return OnNewFrame, frametime is previous time than PlayNow " +
                        "[PlayNow:" + PlayNow.ToString( YYYYMMDDHHMMSSFFF ) +
                        "][FrameTime(UTC):" + frameTimeUtc.ToString( YYYYMMDDHHMMSSFFF ) +
                        "][Direction:" + _Direction + "]" );
                    return;
                }


                // Saved because the state is switched to PLAY_SEARCHING below, and later branches
                // need to know whether playback was paused or running before the search.
                MyStateType	beforeMyState = MyState;

                // A new search runs when no record periods are loaded, or when the frame has
                // passed searchStart going forward, or gone before searchStartRev going in
                // reverse.
                if( MetaDataList.Count <= 0 ||
                  ( _Direction == 0 && searchStart < frameTimeUtc ) ||
                  ( _Direction == 1 && frameTimeUtc < searchStartRev )
                  )
                {
                    //if player hasn't playback info or frametime goes out of window, then search.

                    //stop server
                    if( MyState != MyStateType.PLAY_PAUSE )
                    {
                        // A paused player already has the server stopped, so only a running one is
                        // paused before searching.
                        viServer.Pause();
                    }
                    myStateChange( MyStateType.PLAY_SEARCHING );

                    if( _Direction == 0 )
                    {
                        // Forward: the window starts one second after the frame, and its length
                        // comes from GetSearchInterval, whose last argument says whether playback
                        // was paused.
                        MetaDataSearchInfo.startTime = frameTimeUtc.AddSeconds( 1 );
                        if( beforeMyState == MyStateType.PLAY_PAUSE )
                        {
                            MetaDataSearchInfo.endTime = MetaDataSearchInfo.startTime.AddSeconds( GetSearchInterval( 0, _Speed, true ) );
                        }
                        else
                        {
                            MetaDataSearchInfo.endTime = MetaDataSearchInfo.startTime.AddSeconds( GetSearchInterval( 0, _Speed, false ) );
                        }
                    }
                    else
                    {
                        // Reverse: the window ends one second before the frame, and startTime is
                        // endTime plus the value GetSearchInterval returns for direction 1.
                        MetaDataSearchInfo.endTime = frameTimeUtc.AddSeconds( -1 );
                        if( beforeMyState == MyStateType.PLAY_PAUSE )
                        {
                            MetaDataSearchInfo.startTime = MetaDataSearchInfo.endTime.AddSeconds( GetSearchInterval( 1, _Speed, true ) );
                        }
                        else
                        {
                            MetaDataSearchInfo.startTime = MetaDataSearchInfo.endTime.AddSeconds( GetSearchInterval( 1, _Speed, false ) );
                        }
                    }

                    // The search uses the same window and lists in both branches; only the pause
                    // flag differs, matching the state before the search. MetaDataList.Count is
                    // checked right after the call.
                    if( beforeMyState == MyStateType.PLAY_PAUSE )
                    {
                        searchForPlay( MetaDataSearchInfo.cameraID, MetaDataSearchInfo.startTime, MetaDataSearchInfo.endTime,
                            MetaDataList, MetaDataList_NoEndCut, _Direction, _Speed, true, false );
                    }
                    else
                    {
                        searchForPlay( MetaDataSearchInfo.cameraID, MetaDataSearchInfo.startTime, MetaDataSearchInfo.endTime,
                            MetaDataList, MetaDataList_NoEndCut, _Direction, _Speed, false, false );
                    }

                    
                    // If periods were found, the previous state is restored: running playback
                    // returns to PLAY_GOING and the server continues, while paused playback goes
                    // back to PLAY_PAUSE. If nothing was found, the state becomes PLAY_END, but
                    // the frame still goes through the steps below.
                    if( MetaDataList.Count > 0 )
                    {
                        //record periods were found


                        //Start server play
                        if( beforeMyState == MyStateType.PLAY_GOING )
                        {
                            //Start server play
                            myStateChange( MyStateType.PLAY_GOING );
                            
                            // MyState is read again after the change, so Continue is skipped if
                            // the state reads PLAY_PAUSE at this point.
                            if( MyState != MyStateType.PLAY_PAUSE )
                            {
                                viServer.Continue( true );
                            }
                        }
                        else
                        {
                            myStateChange( MyStateType.PLAY_PAUSE );
                        }
                    }
                    else
                    {
                        //no record
                        myStateChange( MyStateType.PLAY_END );
                    }
                }


                // Copies are taken so the period edits below touch only local lists. Forward play
                // works on MetaDataList, reverse on the NoEndCut list.
                List<MetaData>   tmpMetaDataList_NoEndCut = new  List<MetaData>( MetaDataList_NoEndCut );
                List<MetaData>   tmpMetaDataList = null;

                if( _Direction == 0 )
                {
                    tmpMetaDataList = new List<MetaData>( MetaDataList );
                }
                else
                {
                    tmpMetaDataList = new List<MetaData>( tmpMetaDataList_NoEndCut );
                }

                //next record event time
                if( NextPlayingEventTime.isValid )
                {
                    //check next event 
                    if( NextPlayingEventTime.isStart == false &&
                       (( _Direction == 0 && frameTimeUtc > NextPlayingEventTime.dt )||
                        ( _Direction == 1 && frameTimeUtc < NextPlayingEventTime.dt ))
                        )
                    {
                        //end record event
                        DateTime	startTimeUTC = NextPlayingEventTime.dt;
                        // An end boundary that the frame has passed in the play direction closes
                        // the record event. The event spans from the stored boundary time to this
                        // frame.
                        DateTime	endTimeUTC = frameTimeUtc;

                        // With periods known, the end event is sent only if the frame lies inside
                        // some period, and the next boundary is then looked up with mode 0. If the
                        // frame lies in no period, nothing changes here.
                        if( tmpMetaDataList.Count > 0 )
                        {
                            //record periods  were found.
                            bool needSendEvent = false;
                            foreach( MetaData tMeta in tmpMetaDataList )
                            {
                                if( tMeta.StartTime <= frameTimeUtc && frameTimeUtc <= tMeta.EndTime )
                                {
                                    needSendEvent = true;
                                    break;
                                }
                            }
                            if( needSendEvent )
                            {
                                //send play stopped event
                                NextPlayingEventTime = GetNextRecordEventTime( 
                                    frameTimeUtc, 
                                    tmpMetaDataList, 
                                    _Direction, 0 //last 
                                    );

                                setEventRecordStatus( RecordStatus.recTypeValue.end, startTimeUTC, endTimeUTC );
                            }
                        }
                        else
                        {
                            //no record
                            endTimeUTC = DateTime.MinValue;

                            // With no periods, the event is closed with a MinValue end, and the
                            // boundary is pushed to the far end of the play direction (MaxValue
                            // forward, MinValue reverse), so the record-start checks later do not
                            // fire.
                            if( _Direction == 0 )
                            {
                                NextPlayingEventTime.dt = DateTime.MaxValue;
                            }
                            else
                            {
                                NextPlayingEventTime.dt = DateTime.MinValue;
                            }
                            NextPlayingEventTime.isStart = false;

                            setEventRecordStatus( RecordStatus.recTypeValue.end, startTimeUTC, endTimeUTC );
                        }
                    }
                }
                else //(NextPlayingEventTime.isValid == false)
                {
                    // No valid boundary yet: find the period containing the frame and compute the
                    // next boundary from it.
                    if( tmpMetaDataList.Count > 0 )
                    {
                        DateTime newFrametime = frameTimeUtc;
                        //record periods were found


                        //adjust frametime for avoiding discard this frame
                        bool	hitPeriod = false;
                        // A period whose start (forward) or end (reverse) falls in the same minute
                        // as the frame is moved to the exact frame time, in the local copy only.
                        // Example: forward, with a period starting 10:05:00 and a frame at
                        // 10:05:20.400, the period now starts at 10:05:20.400.
                        for( int i=0; i<tmpMetaDataList.Count; ++i )
                        {
                            if( tmpMetaDataList[i].StartTime <= frameTimeUtc && frameTimeUtc <= tmpMetaDataList[i].EndTime )
                            {
                                MetaData	replaceMetaData = tmpMetaDataList[i];
                                if( _Direction == 0 &&
                                    replaceMetaData.StartTime.Year == frameTimeUtc.Year &&
                                    replaceMetaData.StartTime.Month == frameTimeUtc.Month &&
                                    replaceMetaData.StartTime.Day == frameTimeUtc.Day &&
                                    replaceMetaData.StartTime.Hour == frameTimeUtc.Hour &&
                                    replaceMetaData.StartTime.Minute == frameTimeUtc.Minute
                                    )
                                {
                                    replaceMetaData.StartTime = frameTimeUtc;
                                }
                                else if( _Direction == 1 &&
                                    replaceMetaData.EndTime.Year == frameTimeUtc.Year &&
                                    replaceMetaData.EndTime.Month == frameTimeUtc.Month &&
                                    replaceMetaData.EndTime.Day == frameTimeUtc.Day &&
                                    replaceMetaData.EndTime.Hour == frameTimeUtc.Hour &&
                                    replaceMetaData.EndTime.Minute == frameTimeUtc.Minute
                                    )
                                {
                                    replaceMetaData.EndTime = frameTimeUtc;
                                }

                                tmpMetaDataList[i] = replaceMetaData;
                                hitPeriod = true;
                                break;
                            }
                        }


                        if( hitPeriod )
                        {
                            // Looked up from PlayNow with
                            // RequireFirstGetNextRecordEventTimeStartEnd as the mode. That field
                            // is then set to -1, so any earlier value applies to this first lookup
                            // only.
                            NextPlayingEventTime = GetNextRecordEventTime(
                                PlayNow, 
                                tmpMetaDataList, 
                                _Direction, RequireFirstGetNextRecordEventTimeStartEnd );

                            RequireFirstGetNextRecordEventTimeStartEnd = -1;

                            // If the next boundary is a start lying more than 13000 ms from
                            // PlayNow in either direction (Duration makes the span positive), an
                            // end event is sent from PlayNow to the frame time.
                            if( NextPlayingEventTime.isStart )
                            {
                                TimeSpan	tsPlayMinust = PlayNow - NextPlayingEventTime.dt;
                                tsPlayMinust = tsPlayMinust.Duration();

                                if( tsPlayMinust.TotalMilliseconds > 13000 )
                                {
                                    setEventRecordStatus( RecordStatus.recTypeValue.end, PlayNow, newFrametime );
                                }
                            }
                        }
                        else
                        {
                            // The frame lies in no period, so the boundary is cleared and left
                            // invalid and the next frame tries again.
                            NextPlayingEventTime.dt = DateTime.MinValue;
                            NextPlayingEventTime.isValid = false;
                            NextPlayingEventTime.isStart = false;
                        }
                    }
                }

                // Gap handling applies only when _SkipRecordGap is 0 or more and playback is not
                // paused. Frames outside every period in the working list are dropped before any
                // image is made.
                if( _SkipRecordGap >= 0 && MyState != MyStateType.PLAY_PAUSE )
                {
                    bool	inRecordPeriod = false;
                    foreach( MetaData tMeta in tmpMetaDataList )
                    {
                        if( tMeta.StartTime <= frameTimeUtc && frameTimeUtc <= tMeta.EndTime )
                        {
                            inRecordPeriod = true;
                            break;
                        }
                    }

                    if( inRecordPeriod == false )
                    {
                        System.Diagnostics.Trace.WriteLine(
                            "Return OnNewFrame, frametime is out of record time. " +
                            "[FrameTime(UTC):" + frameTimeUtc.ToString( YYYYMMDDHHMMSSFFF ) +
                            "]" );
                        return;
                    }
                }

                // Created only after all the early returns above, so a dropped frame never
                // replaces the displayed picture.
                IntPtr	newImage;
                newImage = UA.Func.CreateHBITMAP( MyHWND, width, height, frame, length );

                UA.EnterCriticalSection( ref CritDispImage );
                try
                {
                    if( DispImage != IntPtr.Zero )
                    {
                        UA.DeleteObject( DispImage );
                        DispImage = IntPtr.Zero;
                    }
                    DispImage = newImage;
                }
                finally
                {
                    UA.LeaveCriticalSection( ref CritDispImage );
                }

                if( _SkipRecordGap >= 0 && MyState != MyStateType.PLAY_PAUSE )
                {
                    //fast record way

                    playspeed = SpeedToPlaySpeedVal( _Speed );

                    //wait gap time
                    waitTimeTotalMs = 0;
                    // Gap length is the distance from PlayNow to the frame in the play direction,
                    // or 0 if the frame is not ahead.
                    if( _Direction == 0 )
                    {
                        if( PlayNow < frameTimeUtc )
                        {
                            waitTimeTotalMs = (frameTimeUtc - PlayNow).TotalMilliseconds;
                        }
                    }
                    else
                    {
                        if( frameTimeUtc < PlayNow )
                        {
                            waitTimeTotalMs = (PlayNow - frameTimeUtc ).TotalMilliseconds;  
                        }
                    }
                    // Time already spent since the last shown frame is subtracted, so normal frame
                    // spacing yields a wait near zero.
                    long	elapseTimeMs = 0;
                    if( swFrameToFrame.IsRunning )
                    {
                        elapseTimeMs = swFrameToFrame.ElapsedMilliseconds;
                    }


                    // already waiting? discard this frame.
                    if( taskWatingFrameToFrame != null )
                    {
                        // Only one wait task may exist at a time. A frame arriving now is dropped,
                        // although its image has already replaced DispImage above.
                        System.Diagnostics.Trace.WriteLine( "OnNewFrame return, already waiting next frame." );
                        return;
                    }


                    //start frame to frame wait 
                    waitTime_org = Convert.ToInt32( waitTimeTotalMs ) - (int)elapseTimeMs;
                    // The wait is divided by play speed and capped at _SkipRecordGap seconds when
                    // that value is positive. Example: an 8000 ms gap with 200 ms elapsed at
                    // playspeed 4 gives 1950 ms; with _SkipRecordGap 1 it becomes 1000, which is
                    // not above 1000, so no wait occurs.
                    waitTime = waitTime_org / playspeed;

                    if( _SkipRecordGap > 0 ) // -1 unlimited gap, 0 none
                    {
                        if( waitTime > _SkipRecordGap * 1000 ) // in sec
                        {
                            waitTime = _SkipRecordGap * 1000;
                        }
                    }

                    // A wait of 1000 ms or less is not held, and the frame is shown at once below.
                    // A longer one pauses the server, blocks new frames and moves the display into
                    // a background task.
                    if( waitTime > 1000 )
                    {
                        System.Diagnostics.Trace.WriteLine( "Entering wait for next frametime, " +
                                                            "PlayNow[" + PlayNow.ToString( YYYYMMDDHHMMSSFFF ) +
                                                            "], frameTimeUtc[" + frameTimeUtc.ToString( YYYYMMDDHHMMSSFFF ) +
                                                            "], waitTime[" + waitTime.ToString() + "]" );
                        // The server is paused and SkipNewFrameForPause set before the task
                        // starts, so frames arriving during the wait are dropped at the top of
                        // OnNewFrame.
                        viServer.Pause();
                        SkipNewFrameForPause = true;

                        IntPtr savedDispImage = IntPtr.Zero;
                        // With _GapClearImage 1, the picture is blanked unless PlayNow and the
                        // frame lie in the same period. The new frame's handle is moved out of
                        // DispImage into savedDispImage, and ShowDummyImage is drawn meanwhile.
                        if( _GapClearImage == 1 )
                        {
                            bool	clearNeeded = true;
                            foreach( MetaData meta in tmpMetaDataList )
                            {
                                if( (meta.StartTime <= PlayNow && PlayNow <= meta.EndTime)
                                    && (meta.StartTime <= frameTimeUtc && frameTimeUtc <= meta.EndTime)
                                    )
                                {
                                    clearNeeded = false;
                                    break;
                                }
                            }

                            if( clearNeeded == true )
                            {
                                System.Diagnostics.Trace.WriteLine( "clearing image at record gap" );

                                UA.EnterCriticalSection( ref CritDispImage );
                                try
                                {
                                    savedDispImage = DispImage;
                                    DispImage = IntPtr.Zero;
                                }
                                finally
                                {
                                    UA.LeaveCriticalSection( ref CritDispImage );
                                }                           

                                ShowDummyImage( MyHWND );
                            }
                        }

                        // A new token source is created for each wait. The task and its
                        // continuation both read ctsWatingFrameToFrame, and the continuation
                        // disposes it and sets it to null.
                        ctsWatingFrameToFrame = new CancellationTokenSource();                    
                        taskWatingFrameToFrame = Task.Factory.StartNew( (() =>
                        {
                            try
                            {
                                System.Diagnostics.Trace.WriteLine( "wait for next frametime.[" + waitTime.ToString() + " ms]" );

                                // Polls about once a second. While _Speed is 0 the stopwatch is
                                // stopped, so paused time does not count. Otherwise PlayNow
                                // advances from its value at task start by elapsed time times
                                // playspeed, and the loop ends once elapsed time reaches waitTime.
                                Stopwatch	swTask = Stopwatch.StartNew();
                                DateTime	prePlayNow = PlayNow;
                                long	task_elapsedMsTime;

                                while( !ctsWatingFrameToFrame.Token.IsCancellationRequested )
                                {
                                    if( _Speed == 0 )
                                    {
                                        //paused
                                        if( swTask.IsRunning )
                                        {
                                            swTask.Stop();
                                        }
                                    }
                                    else
                                    {
                                        if( swTask.IsRunning == false )
                                        {
                                            swTask.Start();
                                        }

                                        //speed changed
                                        if( playspeed != SpeedToPlaySpeedVal( _Speed ) )
                                        {
                                            playspeed = SpeedToPlaySpeedVal( _Speed );
                                            waitTime = waitTime_org / playspeed;

                                            if( _SkipRecordGap > 0 ) // minus unlimited, plus limited, 0 none
                                            {
                                                if( waitTime > SkipRecordGap * 1000 ) // in sec
                                                {
                                                    waitTime = SkipRecordGap * 1000;
                                                }
                                            }
                                        }

                                        task_elapsedMsTime = swTask.ElapsedMilliseconds;
                                        if( waitTime <= task_elapsedMsTime )
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // Example: 700 ms elapsed at playspeed 4 moves PlayNow
                                            // 2800 ms past its value when the task started.
                                            PlayNow = prePlayNow.AddMilliseconds( task_elapsedMsTime * playspeed );
                                        }
                                    }
                                    if( ctsWatingFrameToFrame != null )
                                    {
                                        // Waiting on the token's handle lets a cancel end the
                                        // one-second sleep early.
                                        ctsWatingFrameToFrame.Token.WaitHandle.WaitOne( 1000 );
                                    }
                                }//while
                                swTask.Stop();
                                swTask.Reset();
                                System.Diagnostics.Trace.WriteLine( "wait end." );
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine( ex.ToString() );
                            }

                        }), ctsWatingFrameToFrame.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default )
                        .ContinueWith( (Task t) => {
                            // The continuation runs whether the wait finished or was cancelled.
                            // Only an uncancelled wait shows the frame and resumes the server,
                            // while the finally block always resets the wait state.
                            System.Diagnostics.Trace.WriteLine( "ContinueWith start " );
                            try
                            {
                                if( ctsWatingFrameToFrame.IsCancellationRequested == false )
                                {
                                    //record event
                                    if( _Direction == 0 && frameTimeUtc >= NextPlayingEventTime.dt ||
                                        _Direction == 1 && frameTimeUtc <= NextPlayingEventTime.dt
                                        )
                                    {
                                        // When the frame has reached a start boundary, a start
                                        // event is sent and the following boundary is looked up
                                        // from the frame time with mode 1, as in the direct path
                                        // below.
                                        if( MetaDataList.Count > 0 &&
                                          NextPlayingEventTime.isStart == true )
                                        {
                                            RecordSeparatedTime	nextRecordEventTime = GetNextRecordEventTime( frameTimeUtc, tmpMetaDataList, _Direction, 1 ); //next
                                            //event record started
                                            setEventRecordStatus( RecordStatus.recTypeValue.start, frameTimeUtc, DateTime.MinValue );


                                            NextPlayingEventTime = nextRecordEventTime;
                                        }
                                    }
                                    tmpDispImage = UA.GetDC( MyHWND );

                                    UA.EnterCriticalSection( ref CritDispImage );
                                    try
                                    {
                                        if( DispImage != IntPtr.Zero )
                                        {
                                            UA.DeleteObject( DispImage );
                                            DispImage = IntPtr.Zero;
                                        }
                                        // Handing the saved handle back to DispImage and zeroing
                                        // the local keeps the finally block from deleting it.
                                        DispImage = savedDispImage;
                                        savedDispImage = IntPtr.Zero;
                                    }
                                    finally
                                    {
                                        UA.LeaveCriticalSection( ref CritDispImage );
                                    }

                                    if( DispImage != IntPtr.Zero )
                                    {
                                        ShowImage( tmpDispImage, MyHWND, ref DispImage );
                                    }
                                    UA.ReleaseDC( MyHWND, tmpDispImage );

                                    _FrameTime = frameTimeUtc.ToString( YYYYMMDDHHMMSSFFF );
                                    _ResolutionWidth = width;
                                    _ResolutionHeight = height;

                                    // LastDispTime and PlayNow take the frame's UTC time and
                                    // swFrameToFrame restarts, as in the direct path, so the next
                                    // frame's gap is measured from here.
                                    LastDispTime = frameTimeUtc;

                                    swFrameToFrame.Restart();
                                    PlayNow = frameTimeUtc;


                                    //Playback resume
                                    if( viServer != null )
                                        viServer.Continue( true );

                                }//!cancel
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine( ex.ToString() );
                            }
                            finally
                            {
                                // Clearing taskWatingFrameToFrame and SkipNewFrameForPause reopens
                                // OnNewFrame to new frames. savedDispImage is deleted here only if
                                // it was not handed back to DispImage.
                                taskWatingFrameToFrame = null;
                                if( ctsWatingFrameToFrame != null )
                                {
                                    ctsWatingFrameToFrame.Dispose();
                                }
                                ctsWatingFrameToFrame = null;
                                SkipNewFrameForPause = false;
                                if( savedDispImage != IntPtr.Zero )
                                {
                                    try
                                    {
                                        UA.DeleteObject( savedDispImage );
                                        savedDispImage = IntPtr.Zero;
                                    }
                                    catch (Exception ex)
                                    {
                                        Trace.WriteLine( ex.ToString() );
                                    }
                                }
                            }
                            System.Diagnostics.Trace.WriteLine( "ContinueWith end " );
                        }
                        );

                        System.Diagnostics.Trace.WriteLine( "OnNewFrame return with waiting frame." );
                        return;
                    }

                }

                //record event
                if( _Direction == 0 && frameTimeUtc >= NextPlayingEventTime.dt ||
                    _Direction == 1 && frameTimeUtc <= NextPlayingEventTime.dt
                    )
                {
                    // Direct path: when the frame reaches a start boundary in the play direction,
                    // a start event is sent and the following boundary is looked up from the frame
                    // time with mode 1.
                    if( tmpMetaDataList.Count > 0 &&
                      NextPlayingEventTime.isStart == true )
                    {
                        RecordSeparatedTime	nextRecordEventTime = GetNextRecordEventTime( frameTimeUtc, tmpMetaDataList, _Direction, 1 ); //next
                        //event record started
                        setEventRecordStatus( RecordStatus.recTypeValue.start, frameTimeUtc, DateTime.MinValue );


                        NextPlayingEventTime = nextRecordEventTime;
                    }
                }
                // The new image already sits in DispImage; it is drawn on the control window and
                // the position bookkeeping follows.
                tmpDispImage = UA.GetDC( MyHWND );
                if( DispImage != IntPtr.Zero )
                {
                    ShowImage( tmpDispImage, MyHWND, ref DispImage );
                }
                UA.ReleaseDC( MyHWND, tmpDispImage );
                
                _FrameTime = frameTimeUtc.ToString( YYYYMMDDHHMMSSFFF );
                _ResolutionWidth = width;
                _ResolutionHeight = height;

                LastDispTime = frameTimeUtc;

                // swFrameToFrame measures from here to the next frame, feeding the elapsed-time
                // subtraction in the gap wait calculation.
                swFrameToFrame.Restart();
                PlayNow = frameTimeUtc;
              

            }
            else
            {
                // Any state other than LIVE or playback ignores the frame; the trace appears only
                // when DebuggingPlay is set.
                if( DebuggingPlay != 0 )
                {
                    System.Diagnostics.Trace.WriteLine(
                        @"OnNewFrame return, State is " + MyState.ToString() + @" [camera ; " + cameraID +
                        @"][FrameTime ; " + frameTime.ToString( YYYYMMDDHHMMSSFFF ) +
                        "]" );
                }
            }

        }



        //OnServerDisconnect
        public void OnServerDisconnect( VISvr.DisconnectSituation ds )
        {
            Trace.WriteLine( "Lib_VIAPI.UserVIAPI.OnServerDisconnect[" + ds.ToString() + "]" );

            // BeginInvoke queues setEventError to run on the thread that owns the control's handle
            // and returns without waiting. The address, port and disconnect situation form the
            // detail text, and no camera IDs are passed.
            BeginInvoke( new Func<ErrorType, string, uint[], int>( setEventError ),
                    new Object[] { ErrorType.ServerDisconnect, 
                                    "[" + IPAddr + ":" + Port + "](" + ds + ")" ,null } );
        }

        public void OnPlaybackReachedEnd()
        {
            Trace.WriteLine( "Lib_VIAPI.UserVIAPI.OnPlaybackReachedEnd" );

            // Only the playback states move to PLAY_END. If the pending boundary is an end
            // (isStart false), an end event is sent from that boundary time, and the boundary is
            // reset to MinValue and marked as a start.
            if( MyState == MyStateType.PLAY_PAUSE ||  MyState == MyStateType.PLAY_GOING )
            {
                myStateChange( MyStateType.PLAY_END );
                if( NextPlayingEventTime.isStart == false )
                {
                    setEventRecordStatus( RecordStatus.recTypeValue.end, NextPlayingEventTime.dt, DateTime.MinValue );
                    NextPlayingEventTime.dt = DateTime.MinValue;
                    NextPlayingEventTime.isStart = true;
                }
            }
        }

        /// <summary>
        /// Always returns the error code as an int, whether or not an event is raised. The event is
        /// raised only when evError has a handler and ErrorEnable is 1; its text is the enum name,
        /// followed by a space and str when str is given.
        /// </summary>
        private int setEventError( ErrorType err, String str, uint[] CameraIDs = null )
        {
            Trace.WriteLine( @"CALRIVEX.Lib.VIApi.UserVIAPI.setEventError" );

            try
            {
                if( String.IsNullOrEmpty( str ) )
                    Trace.WriteLine( "CALRIVEX.Lib.VIApi Error occured : " + ((int)err).ToString() + " : " + err.ToString() );
                else
                    Trace.WriteLine( "CALRIVEX.Lib.VIApi Error occured : " + ((int)err).ToString() + " : " + err.ToString() + " (" + str + ")" );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }


            if( null == evError )
                return (int)err;

            if( ErrorEnable != 1 )
                return (int)err;

            String strIS = err.ToString();
            if( !String.IsNullOrEmpty( str ) )
            {
                strIS += " ";
                strIS += str;
            }

            try
            {
                evError( this, new ErrorArgs( (int)err, strIS, IPAddr, CameraIDs ) );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }

            CameraIDs = null;
            return (int)err;
        }

        /// <summary>
        /// Reports wheel movement. key_type encodes the mouse-button flags tested in
        /// Control.ModifierKeys as 1 left, 2 right, 3 both, 4 middle (only when neither left nor
        /// right matched) and 0 otherwise. Delta is narrowed to short.
        /// </summary>
        private void setEventMouseWheel( MouseEventArgs e )
        {
            Trace.WriteLine( @"CALRIVEX.Lib.VIApi.UserVIAPI.setEventMouseWheel" );

            if( null == evMouseWheel )
                return;

            if( MouseWheelEnable != 1 )
                return;

            int	x = e.X;
            int	y = e.Y;
            short  shift_type = ToMouseEventShiftType();
	        short  wheel_value = (short)e.Delta;
            short  key_type = 0;

	        if( (Control.ModifierKeys & Keys.LButton) != 0
		        && (Control.ModifierKeys & Keys.RButton) != 0
		        )
            {
                key_type = 3;
            }
	        else if( (Control.ModifierKeys & Keys.LButton) != 0 )
            {
		        key_type = 1;
            }
	        else if( (Control.ModifierKeys & Keys.RButton) != 0 )
            {
		        key_type = 2;
            }
	        else if( (Control.ModifierKeys & Keys.MButton) != 0 )
            {
		        key_type = 4;
            }
            try
            {
                evMouseWheel( this, new MouseArgs( key_type, shift_type, wheel_value, x, y ) );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }

        }	

        /// <summary>
        /// Uses the same button mapping as the wheel handler, with a wheel value of 0 and no entry
        /// trace.
        /// </summary>
        private void setEventMouseMove( MouseEventArgs e )
        {
            if( null == evMouseMove )
                return;

            if( MouseMoveEnable != 1 )
                return;

            int	x = e.X;
            int	y = e.Y;

            short  shift_type = ToMouseEventShiftType();
            short  key_type = 0;

	        if( (Control.ModifierKeys & Keys.LButton) != 0
		        && (Control.ModifierKeys & Keys.RButton) != 0
		        )
            {
                key_type = 3;
            }
	        else if( (Control.ModifierKeys & Keys.LButton) != 0 )
            {
		        key_type = 1;
            }
	        else if( (Control.ModifierKeys & Keys.RButton) != 0 )
            {
		        key_type = 2;
            }
	        else if( (Control.ModifierKeys & Keys.MButton) != 0 )
            {
		        key_type = 4;
            }

            try
            {
                evMouseMove( this, new MouseArgs( key_type, shift_type, 0, x, y ) );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }

        }	

        /// <summary>
        /// Down, up, click and double-click share one pattern: return unless the handler exists and
        /// its enable flag is 1, then map the button through ToMouseEventButtonType and the shift
        /// state through ToMouseEventShiftType, and raise the event with a wheel value of 0.
        /// </summary>
        private void setEventMouseDown( MouseEventArgs e )
        {
            Trace.WriteLine( @"CALRIVEX.Lib.VIApi.UserVIAPI.setEventMouseDown" );

            if( null == evMouseDown )
                return;

            if( MouseDownEnable != 1 )
                return;

            int	x = e.X;
            int	y = e.Y;
            short   button = ToMouseEventButtonType( e );
            short   shift = ToMouseEventShiftType();

            try
            {
                evMouseDown( this, new MouseArgs( button, shift, 0, x, y ) );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }

        }	

        /// <summary>
        /// Same pattern as the down handler, gated by evMouseUp and MouseUpEnable.
        /// </summary>
        private void setEventMouseUp( MouseEventArgs e )
        {
            Trace.WriteLine( @"CALRIVEX.Lib.VIApi.UserVIAPI.setEventMouseUp" );

            if( null == evMouseUp )
                return;

            if( MouseUpEnable != 1 )
                return;

            int	x = e.X;
            int	y = e.Y;

            short   button = ToMouseEventButtonType( e );
            short   shift = ToMouseEventShiftType();

            try
            {
                evMouseUp( this, new MouseArgs( button, shift, 0, x, y ) );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }

        }	

        /// <summary>
        /// Same pattern, gated by evMouseClick and ClickEnable.
        /// </summary>
        private void setEventClick( MouseEventArgs e )
        {
            Trace.WriteLine( @"CALRIVEX.Lib.VIApi.UserVIAPI.setEventClick" );

            if( null == evMouseClick )
                return;

            if( ClickEnable != 1 )
                return;

            int	x = e.X;
            int	y = e.Y;
            short  button = ToMouseEventButtonType( e );
            short  shift = ToMouseEventShiftType();
            try
            {
                evMouseClick( this, new MouseArgs( button, shift, 0, x, y ) );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }
        }	

        /// <summary>
        /// Same pattern, gated by evMouseDblclick and DblclickEnable.
        /// </summary>
        private void setEventDblClk( MouseEventArgs e )
        {
            Trace.WriteLine( @"CALRIVEX.Lib.VIApi.UserVIAPI.setEventDblClk" );

            if( null == evMouseDblclick )
                return;

            if( DblclickEnable != 1 )
                return;

            int	x = e.X;
            int	y = e.Y;
            short  button = ToMouseEventButtonType( e );
            short  shift = ToMouseEventShiftType();
            try
            {
                evMouseDblclick( this, new MouseArgs( button, shift, 0, x, y ) );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }
        }	

        private void setEventPlayStatus( PlayStatusArgs.statusValue st )
        {
            Trace.WriteLine( @"CALRIVEX.Lib.VIApi.UserVIAPI.setEventPlayStatus[" + st + "]" );

            // PlayStatus is updated before the handler and enable checks, so it holds the latest
            // status even when no event is raised.
            PlayStatus = (int)st;

            if( null == evPlayStatus )
                return;

            if( PlayStatusEnable != 1 )
                return;

            try
            {
                evPlayStatus( this, new PlayStatusArgs( (int)st ) );
            }
            catch (Exception ex)
            {
                Trace.WriteLine( ex.ToString() );
            }

        }
    }
}
