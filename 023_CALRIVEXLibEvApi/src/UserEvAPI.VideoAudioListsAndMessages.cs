/*
 * Adds recorded-range queries, window-message dispatch and library-notification handling to the
 * UserEvAPI control. The two list queries share one path: they parse the caller's time strings,
 * store the requested range in metaSearch, widen it by SearchAdditionalTimeForDST, and resolve the
 * video camera ID and its paired audio input ID. They then run search, FilteringSearchResult and
 * ConcentrationSearchResult over the shared metaDataList before splitting its entries by camera
 * ID. WndProc routes the library's user messages and the paint and mouse messages to private
 * handlers. Those handlers drive the shared myState machine, the playback time fields and the
 * events declared at the end.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using System.IO;

using UA = CALRIVEX.Lib.EvApi.UserEvAPI;

namespace CALRIVEX.Lib.EvApi
{
	public partial class UserEvAPI : System.Windows.Forms.UserControl 
	{
        /// <summary>
        /// Returns 1 when the camera has recorded video in the requested range and, if it also has
        /// audio, every clipped video interval lies wholly inside one interval of the combined
        /// audio list. Returns 0 when there is no video or some video interval is not covered.
        /// Error paths return whatever setEventError or search produces, and the parameter checks
        /// run before any native search.
        /// </summary>
        public int IsDownloadVideoAudio( uint CameraIndex, string start, string end, uint flag )
		{
			// Calls may come from any thread; the call is re-run on the control's UI thread
			// through Invoke, which blocks until it finishes and then unboxes the int result.
			if( InvokeRequired ){
                return( (int)Invoke(new Func<uint, string, string, uint, int>(IsDownloadVideoAudio),
					                 CameraIndex, start, end, flag ) );
			}
			// - check parameters
            int ret = 0;
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.IsDownloadVideoAudio(" + CameraIndex.ToString() + ", " + start + ", " + end + ", 0x" + flag.ToString("X") + ")");
			// evHandle stays IntPtr.Zero until a library session is open, and every native call
			// below needs it.
			if( evHandle == IntPtr.Zero ){
				return( setEventError( UA.ErrorType.NotOpenedYet, "[IsDownloadVideoAudio]", null, null ) );
			}
			if( start == null || start.Length < 1 ){
				return( setEventError( UA.ErrorType.ParameterError, "start time is empty.", null, null ) );
			}
			if( end == null || end.Length < 1 ){
				return( setEventError( UA.ErrorType.ParameterError, "end time is empty.", null, null ) );
			}
			if( CheckCameraIndexRange( CameraIndex ) != 0 ){
				return( setEventError( UA.ErrorType.ParameterError, "index is out of range. (index:"
						 + CameraIndex.ToString() + ")", null, null ) );
			}
			// - set async mode
			int SearchingMode = 0;
			// Mode 0 goes both to EVAPI_SetNonBlocking and, through metaSearch.syncmode, to the
			// search-complete handler, which runs SearchResultWork only when syncmode is 1. This
			// return value is overwritten by the search call below.
			ret = Library.EVAPI_SetNonBlocking( evHandle, SearchingMode );
			// - set parameters for EVAPI_Search()
            DateTime tmStart = new DateTime();
            DateTime tmEnd = new DateTime();
			try{
				bool start_local = false;
				bool end_local   = false;
				// Every 'U' in the string is replaced by a space before parsing, and the parsed
				// value is then used unconverted. A string without one is passed to
				// ToUniversalTime, which treats an unmarked time as local.
				if( start.IndexOf("U") >= 0 ){
					start_local = true;
					start = start.Replace("U", " ");
				}
				if( end.IndexOf("U") >= 0 ){
					end_local = true;
					end   = end.Replace("U", " ");
				}
				// DateTime.Parse follows the current culture. An unparseable string throws and is
				// reported below as an Exception error that carries the camera index.
				tmStart = DateTime.Parse( start );
				tmEnd   = DateTime.Parse( end );
				if( start_local == false ){
					tmStart = tmStart.ToUniversalTime();
				}
				if( end_local == false ){
					tmEnd = tmEnd.ToUniversalTime();
				}
			}
			catch(Exception ex){
				return( setEventError( UA.ErrorType.Exception, ex.ToString(),
					 new uint[1], new int[]{ (int)CameraIndex } ) );
			}
			// Equal start and end times mean the whole archive: the range becomes OldestDate up to
			// the current UTC time.
			if( tmStart == tmEnd ){
				tmStart = OldestDate;
				tmEnd   = System.DateTime.UtcNow;
			}
			// metaSearch keeps the requested, unwidened range. The clipping below reads it back,
			// so it must be filled before the local times are widened.
			metaSearch.cameraID = 0;            // Not Used
			metaSearch.startTime = tmStart;
			metaSearch.endTime   = tmEnd;
			metaSearch.type = flag;
			metaSearch.syncmode = SearchingMode;
			// - adjustment of search start-end time for daylight saving time
			tmStart = tmStart.AddSeconds( -SearchAdditionalTimeForDST );
			tmEnd   = tmEnd.AddSeconds( SearchAdditionalTimeForDST );
			// - get array of camera id
            uint CameraID = Library.EVAPI_GetCameraId( evHandle, CameraIndex );
			// UInt32.MaxValue is the value EVAPI_GetCameraId returns when it fails.
			if( CameraID == UInt32.MaxValue ){
				return( setEventError( UA.ErrorType.GetCameraIDError, "[SearchVideoAudioList]",
					 new uint[1], new Int32[]{ (int)CameraIndex } ) );
			}
            // A positive value is the audio input paired with this camera. Both IDs are then
            // searched in one call, so video and audio records land in the same metaDataList. Zero
            // means no paired input, and only video is searched.
            uint CameraIDforAudio = GetAudioInIDFromCameraID( CameraID );
            uint[] CameraID_Array;
            if( 0 < CameraIDforAudio ){
                CameraID_Array = new uint[] { CameraID, CameraIDforAudio };
            }
            else{
                CameraID_Array = new uint[] { CameraID };
            }
            // - search and overwrite metaDataList
            ret = search( CameraID_Array, tmStart, tmEnd, flag, ref metaDataList );
			if( ret < 0 ) return( ret );
			
			// - filter of Alarm/Video Loss
			FilteringSearchResult();
			// - Concentration of Result recorded seamlessly
			ConcentrationSearchResult();
            List<DataInfo> list1 = new List<DataInfo>();
            List<DataInfo> list2 = new List<DataInfo>();
            // The clipping bounds are the unwidened requested range as Unix seconds, so records
            // pulled in by the DST widening are trimmed back. Example: a record from 100 to 500
            // against a request from 200 to 400 is stored as 200 to 400.
            int ms = DateTime2UnixTime( metaSearch.startTime );
            int me = DateTime2UnixTime( metaSearch.endTime );
            DataInfo data = new DataInfo();
			// Entries are split by camera ID: the video camera's records go to list1 and the
			// paired audio input's records go to list2.
			for( int i = 0; i < metaDataList.Count; i++ ){
                if (metaDataList[i].camera == CameraID)
                {
					// video
                    data.start = metaDataList[i].time;
                    data.end = metaDataList[i].time_end;
                    if (data.start < ms) data.start = ms;
                    if (me < data.end) data.end = me;
                    if (list1 != null) list1.Add(data);
                }
                else if (metaDataList[i].camera == CameraIDforAudio)
                {
					// audio
                    data.start = metaDataList[i].time;
                    data.end = metaDataList[i].time_end;
                    if (data.start < ms) data.start = ms;
                    if (me < data.end) data.end = me;
                    if (list2 != null) list2.Add(data);
                }
            }

			// No video at all gives 0. Video with no audio gives 1 without any overlap test.
			if( list1.Count < 1 ) return( 0 );	// video not exist
			if( list2.Count < 1 ) return( 1 );	// only video exist

			// audio video 重なったときのみ結果を返す
			List<DataInfo>listIntersect = CombineContinuousRecored( list2 );
			for( int i = 0; i < list1.Count; i++ ){
				// System.Drawing.Rectangle serves as a one-dimensional interval: X is the start
				// and Width the length, while Y=0 and Height=1 stay fixed so Intersect compares
				// only the time axis.
				System.Drawing.Rectangle v_rect = new System.Drawing.Rectangle(0,0,1,1);
				v_rect.X     = list1[i].start;
				v_rect.Width = list1[i].end-list1[i].start;
				bool b_intersect = false;
				for( int j = 0; j < listIntersect.Count; j++ ){
					Rectangle a_rect = new System.Drawing.Rectangle(0,0,1,1);
					a_rect.X     = listIntersect[j].start;
					a_rect.Width = listIntersect[j].end-listIntersect[j].start;
					// Intersect returns Rectangle.Empty for disjoint spans. Spans that merely
					// touch give a zero-width rectangle with Height 1, which IsEmpty does not
					// treat as empty.
					Rectangle rectTemp = Rectangle.Intersect( v_rect, a_rect );		// 交差する部分を取得
					// Only the first audio interval that overlaps decides. If the overlap equals
					// the whole video interval, that interval is covered; otherwise it counts as
					// lacking audio. Example: video 100-200 checked against audio 50-150 and then
					// 150-250 fails on the first audio interval.
					if( !rectTemp.IsEmpty ){
						if( rectTemp == v_rect ){
							b_intersect = true;
							break;
						}
						else{
							b_intersect = false;
							break;
						}
					}
				}
				// A single video interval without full coverage makes the whole answer 0. Reaching
				// the end of the loop means every video interval was covered.
				if( b_intersect == false ){
					return( 0 );	// 重なった状態がない場合はaudio ビデオなしとして返す
				}
			}
			return( 1 );
		}

        // 音声映像 検索終了後呼び出す
        public int SearchVideoAudioList( uint CameraIndex, string start, string end, uint flag, ref List<DataInfo> vList, ref List<DataInfo> aList )
        {
            // Same preparation and search as IsDownloadVideoAudio, but the raw records are
            // returned instead of a yes/no answer. vList receives the video camera's intervals and
            // aList the paired audio input's, and the result is 0 on success. Through Invoke the
            // lists travel in an object array, so the caller sees only changes to the lists'
            // contents. They must be filled in place, never reassigned.
            if (InvokeRequired)
            {
                return ((int)Invoke(
                     new DelegateSearchVideoAudioList(SearchVideoAudioList),
                                        CameraIndex, start, end, flag, vList, aList ));
            }
			// - check parameters
            int ret = 0;
            Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.SearchVideoAudioList(" + CameraIndex.ToString() + ", " + start + ", " + end + ", 0x" + flag.ToString("X") + ", vList, aList)");
			if( evHandle == IntPtr.Zero ){
				return( setEventError( UA.ErrorType.NotOpenedYet, "[SearchVideoAudioList]", null, null ) );
			}
			if( start == null || start.Length < 1 ){
				return( setEventError( UA.ErrorType.ParameterError, "start time is empty.", null, null ) );
			}
			if( end == null || end.Length < 1 ){
				return( setEventError( UA.ErrorType.ParameterError, "end time is empty.", null, null ) );
			}
			if( CheckCameraIndexRange( CameraIndex ) != 0 ){
				return( setEventError( UA.ErrorType.ParameterError, "index is out of range. (index:"
						 + CameraIndex.ToString() + ")", null, null ) );
			}
			// - set async mode
			int SearchingMode = 0;
			// Blocking mode 0 again, and the same rules for 'U', local time and equal start and
			// end apply below.
			ret = Library.EVAPI_SetNonBlocking( evHandle, SearchingMode );
			// - set parameters for EVAPI_Search()
            DateTime tmStart = new DateTime();
            DateTime tmEnd = new DateTime();
			try{
				bool start_local = false;
				bool end_local   = false;
				if( start.IndexOf("U") >= 0 ){
					start_local = true;
					start = start.Replace("U", " ");
				}
				if( end.IndexOf("U") >= 0 ){
					end_local = true;
					end   = end.Replace("U", " ");
				}
				tmStart = DateTime.Parse( start );
				tmEnd   = DateTime.Parse( end );
				if( start_local == false ){
					tmStart = tmStart.ToUniversalTime();
				}
				if( end_local == false ){
					tmEnd = tmEnd.ToUniversalTime();
				}
			}
			catch(Exception ex){
				return( setEventError( UA.ErrorType.Exception, ex.ToString(),
					 new uint[1], new int[]{ (int)CameraIndex } ) );
			}
			if( tmStart == tmEnd ){
				tmStart = OldestDate;
				tmEnd   = System.DateTime.UtcNow;
			}
			// The unwidened range and syncmode 0 are stored for the search-complete handler, even
			// though nothing in this method clips against them.
			metaSearch.cameraID  = 0;		// Not Used
			metaSearch.startTime = tmStart;
			metaSearch.endTime   = tmEnd;
			metaSearch.type = flag;
			metaSearch.syncmode  = SearchingMode;
			// - adjustment of search start-end time for daylight saving time
			tmStart = tmStart.AddSeconds( -SearchAdditionalTimeForDST );
			tmEnd   = tmEnd.AddSeconds( SearchAdditionalTimeForDST );
			// - get array of camera id
            uint CameraID = Library.EVAPI_GetCameraId( evHandle, CameraIndex );
			if( CameraID == UInt32.MaxValue ){
				return( setEventError( UA.ErrorType.GetCameraIDError, "[SearchVideoAudioList]",
					 new uint[1], new Int32[]{ (int)CameraIndex } ) );
			}
            uint CameraIDforAudio = GetAudioInIDFromCameraID( CameraID );
            uint[] CameraID_Array;
            if( 0 < CameraIDforAudio ){
                CameraID_Array = new uint[] { CameraID, CameraIDforAudio };
            }
            else{		// Not Found of relation camera
                CameraID_Array = new uint[] { CameraID };
            }
            // - search and overwrite metaDataList
            ret = search( CameraID_Array, tmStart, tmEnd, flag, ref metaDataList );
			if( ret < 0 ) return( ret );
			
			// - filter of Alarm/Video Loss
			FilteringSearchResult();
			// - Concentration of Result recorded seamlessly
			ConcentrationSearchResult();
            DataInfo data = new DataInfo();
			// Either list may be null to skip that kind of record. A non-null list is cleared so
			// that it holds only this search's result.
			if( vList != null ){
				vList.Clear();
			}
			if( aList != null ){
				aList.Clear();
			}
			// Unlike IsDownloadVideoAudio, the intervals keep the times search returned and are
			// not clipped to the requested range.
			for( int i = 0; i < metaDataList.Count; i++ ){
				if( metaDataList[i].camera == CameraID ){
					// video
					data.start = metaDataList[i].time;
					data.end   = metaDataList[i].time_end;
					if( vList != null ) vList.Add( data );
				}
				else if( metaDataList[i].camera == CameraIDforAudio ){
					// audio
					data.start = metaDataList[i].time;
					data.end   = metaDataList[i].time_end;
					if( aList != null ) aList.Add( data );
				}
			}
			return( 0 );
        }
		// 映像配列と音声配列の交差関係の配列を取得
        public int IntersectVideoAudioList(
										System.Collections.Generic.List<DataInfo>list1,
										System.Collections.Generic.List<DataInfo>list2,
										ref System.Collections.Generic.List<DataInfo>listnew)
		{
			// Pairs every interval of list1 with every interval of list2 and appends each
			// non-empty overlap to listnew, ordered by list1 and then list2, with no merging or
			// sorting. This takes list1.Count times list2.Count comparisons. Example: video 10-30
			// against audio 20-40 and 50-60 yields one entry, 20-30.
			if (InvokeRequired){
				return ((int)Invoke(
				   new DelegateIntersectVideoAudioList(IntersectVideoAudioList),
				                                  list1, list2, listnew ));
			}
			Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.IntersectVideoAudioList(list1, list2, listnew)");
			// - check parameters
			if( list1 == null ){
				return( setEventError( UA.ErrorType.ParameterError, "1st parameter is null.", null, null ) );
			}
			if( list2 == null ){
				return( setEventError( UA.ErrorType.ParameterError, "2nd parameter is null.", null, null ) );
			}
			// listnew must be an existing list. It is cleared rather than replaced, which keeps
			// the result visible to a caller whose call went through Invoke.
			if( listnew == null ){
				return( setEventError( UA.ErrorType.ParameterError, "3rd parameter is null.", null, null ) );
			}
			listnew.Clear();
			// An empty input list leaves listnew empty and returns 0, the same code as success.
			if( list1.Count == 0
			 || list2.Count == 0 ) return( 0 );	// no overlap
			for( int i = 0; i < list1.Count; i++ ){
				Rectangle rect1		= new System.Drawing.Rectangle(0,0,1,1);
				rect1.X     = list1[i].start;
				rect1.Width = list1[i].end-list1[i].start;
				for( int j = 0; j < list2.Count; j++ ){
					Rectangle rect2		= new System.Drawing.Rectangle(0,0,1,1);
					rect2.X     = list2[j].start;
					rect2.Width = list2[j].end-list2[j].start;
					// Spans that only touch produce a zero-width rectangle that IsEmpty does not
					// treat as empty, so they add an entry whose start equals its end.
					Rectangle rectTemp	= Rectangle.Intersect( rect1, rect2 );		// 交差する部分を取得
					if( !rectTemp.IsEmpty ){
						DataInfo data = default(DataInfo);
						// Left and Right map back to the overlap's start and end times.
						data.start = rectTemp.Left;
						data.end   = rectTemp.Right;
						listnew.Add( data );
					}
				}
			}
			return( 0 );
		}

        // # # # # # # # # # # # # # # # # # # # # # #
        // # メッセージ # # # #
        // # # # # # # # # # # # # # # # # # # # # # #
		// エラー発生
		public event EventHandler<ErrorArgs> evError;

		private void UserEvAPI_Resize(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// Dispatches in two passes: first the library's notification codes from 0x0400 upward,
		/// then the standard paint and mouse messages. Each matched case returns without calling
		/// base.WndProc, so the control's built-in paint and mouse handling never sees those
		/// messages. Only unmatched codes, 0x0405 among them, reach the base class.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
        	// これらメッセージは、
        	// UPEvAPI.SETEVAPIMESSAGE関数で設定したメッセージ。
            switch (m.Msg)
            {
                case 0x0400:    // 検索結果取得
                    OnUserMessageSearchComplete();
                    return;
                // 0x0401 carries a frame index in WParam and a pointer to unmanaged payload memory
                // in LParam, which OnUserMessageDisplay frees.
                case 0x0401:    // 表示
                    OnUserMessageDisplay(m);
                    return;
                case 0x0402:    // コンフィグ変更
                    OnUserMessageConfigNotice();
                    return;
                case 0x0403:    // Storege Alarm
                    OnUserMessageStorageAlarm1();
                    return;
                case 0x0404:    // 再生検索結果チェック
                    OnUserMessagePlayingSearchResultCheck();
                    return;
                case 0x0406:    // ダウンロード完了通知
                    OnUserMessageDownloadComplete();
                    return;
                case 0x0407:    // ライブ
                	OnUserMessageLive();
                	return;
            }

            // これらのメッセージは、
            // Windowsメッセージ。UserControl.WndProc()で処理する。
            switch (m.Msg)
            {
                case 15:        // WM_PAINT
                    OnPaint();
                    return;
                case 513:       // WM_LBUTTONDOWN
                    OnLButtonDown(m);	
                    return;
                case 514:       // WM_LBUTTONUP
                	OnLButtonUp(m);
                    return;
                case 515:       // WM_LBUTTONDBLCLK
                	OnLButtonDblClk(m);
                    return;
                case 516:       // WM_RBUTTONDOWN
                	OnRButtonDown(m);
                    return;
                case 517:       // WM_RBUTTONUP
                	OnRButtonUp(m);
                    return;
                case 518:       // WM_RBUTTONDBLCLK
                	OnRButtonDblClk(m);
                    return;
                case 519:       // WM_MBUTTONDOWN
                	OnMButtonDown(m);
                    return;
                case 520:       // WM_MBUTTONUP
                	OnMButtonUp(m);
                    return;
                case 521:       // WM_MBUTTONDBLCLK
                	OnMButtonDblClk(m);
                    return;
                case 522:       // WM_MOUSEWHEEL
                	OnMouseWheel(m);
                    return;
                case 512:       // WM_MOUSEMOVE
                	OnMouseMove(m);
                    return;
            }
            base.WndProc(ref m);
		}
        /// <summary>
        /// With no extra monitors registered, the control draws its own frame through ShowImage.
        /// Otherwise the BeginPaint/EndPaint pair only validates the update region. Because
        /// base.WndProc is skipped for WM_PAINT, dropping that pair would leave the region invalid
        /// and Windows would keep sending WM_PAINT.
        /// </summary>
        private void OnPaint()
        {
	        if( MonitorInfoList.Count < 1 ){
				UA.PAINTSTRUCT ps;
				IntPtr hdc = UA.BeginPaint( this.Handle, out ps );
				ShowImage( hdc, this.Handle, false );
				UA.EndPaint( this.Handle, ref ps );
				return;
	        }
	        //	EVAPI_GetDibSizedExは EvAPI_DrawWindowの前に呼んでいる。
	        //	（EvAPI_DrawWindowで指定するコールバック関数内で
	        //	EvAPI_GetDibSizedExを呼んではいけないという制限があり、VGAから映像が来た時にUSERDLLでハングする）
	        //	監視カメラのPaintはEvAPI_DrawWindowで処理するのでここでは何もしない
	        UA.PAINTSTRUCT ps2;
	        IntPtr hdc2 = UA.BeginPaint( this.Handle, out ps2 );
	        UA.EndPaint( this.Handle, ref ps2 );
        }
        
        /// <summary>
        /// Paints the monitor window described by info: ShowImage fetches the frame for that
        /// window's camera ID and draws it into that window's DC.
        /// </summary>
        private void OnPaintForOtherMonitor( MonitorInfoInternal info )
        {
			UA.PAINTSTRUCT ps;
			IntPtr hdc = UA.BeginPaint( info.BaseInfo.WindowHandle, out ps );
			ShowImage( hdc, info.BaseInfo.WindowHandle, true, info.BaseInfo.CameraID );
			UA.EndPaint( info.BaseInfo.WindowHandle, ref ps );
        }

        // マウス左押下
        private void OnLButtonDown(System.Windows.Forms.Message m)
        {
        	// Button-down handlers take keyboard focus first. WParam holds the key and button
        	// state flags and LParam the packed client coordinates, and both are forwarded
        	// unchanged as ints.
        	UA.SetFocus( this.Handle );
            setEventMouseDown( (short)MouseArgs.btnTypeValue.btnLeft,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウス右押下
        private void OnRButtonDown(System.Windows.Forms.Message m)
        {
        	UA.SetFocus( this.Handle );
            setEventMouseDown( (short)MouseArgs.btnTypeValue.btnRight,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウス中押下
        private void OnMButtonDown(System.Windows.Forms.Message m)
        {
        	UA.SetFocus( this.Handle );
            setEventMouseDown( (short)MouseArgs.btnTypeValue.btnCenter,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウス左解放
        private void OnLButtonUp(System.Windows.Forms.Message m)
        {
            // Button-up and double-click handlers forward the same WParam and LParam values but do
            // not take focus.
            setEventMouseUp( (short)MouseArgs.btnTypeValue.btnLeft,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウス右解放
        private void OnRButtonUp(System.Windows.Forms.Message m)
        {
            setEventMouseUp( (short)MouseArgs.btnTypeValue.btnRight,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウス中解放
        private void OnMButtonUp(System.Windows.Forms.Message m)
        {
            setEventMouseUp( (short)MouseArgs.btnTypeValue.btnCenter,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウス左ダブルクリック
        private void OnLButtonDblClk(System.Windows.Forms.Message m)
        {
            setEventDblClk( (short)MouseArgs.btnTypeValue.btnLeft,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウス右ダブルクリック
        private void OnRButtonDblClk(System.Windows.Forms.Message m)
        {
            setEventDblClk( (short)MouseArgs.btnTypeValue.btnRight,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウス中ダブルクリック
        private void OnMButtonDblClk(System.Windows.Forms.Message m)
        {
            setEventDblClk( (short)MouseArgs.btnTypeValue.btnCenter,
                               m.WParam.ToInt32(),
                               m.LParam.ToInt32() );
        }
        // マウスホイール
        private void OnMouseWheel(System.Windows.Forms.Message m)
        {
            // For WM_MOUSEWHEEL, LParam holds screen rather than client coordinates and the high
            // word of WParam holds the wheel delta; both are forwarded unchanged.
            setEventMouseWheel( m.WParam.ToInt32(), m.LParam.ToInt32() );
        }
        // マウスムーブ
        private void OnMouseMove(System.Windows.Forms.Message m)
        {
            setEventMouseMove( m.WParam.ToInt32(), m.LParam.ToInt32() );
        }

		/// <summary>
		/// Draws the library's current frame into hdc, sized to the client area of WindowHandle.
		/// The DIB is fetched in two calls. The first passes a null buffer and zero size to get the
		/// byte count; BitmapBuffer is then allocated or resized to that count, and the second call
		/// fills it. Always returns 0, including when no session is open or either fetch fails.
		/// </summary>
		private Int32 ShowImage( IntPtr hdc, IntPtr WindowHandle, bool SpecifyID, uint CameraID = 0 )
        {
			UA.RECT ct;
	        UA.GetClientRect( WindowHandle, out ct );
	        UA.BITMAPINFO bmpinfo = new UA.BITMAPINFO();
	        bmpinfo.bmiHeader.biSize = (uint)Marshal.SizeOf(bmpinfo.bmiHeader);
	        bmpinfo.bmiHeader.biPlanes = 1;
	        // 24 bits per pixel with a positive biHeight describes a bottom-up RGB DIB.
	        bmpinfo.bmiHeader.biBitCount = 24;
	        // Width and height add one to the client rectangle's extent: a client rect of
	        // 0,0,640,480 gives a 641 by 481 bitmap.
	        bmpinfo.bmiHeader.biWidth = ct.right-ct.left+1;
	        bmpinfo.bmiHeader.biHeight = ct.bottom-ct.top+1;
	        if( evHandle != IntPtr.Zero ){
				int sx = 0;
				// sy starts at the last row, and the destination height passed below is -dh, so
				// StretchDIBits mirrors the rows vertically. Source and destination sizes are
				// equal, so no scaling happens.
				int sy = bmpinfo.bmiHeader.biHeight-1;
				int sw = bmpinfo.bmiHeader.biWidth;
				int sh = bmpinfo.bmiHeader.biHeight;
				int dx = 0;
				int dy = 0;
				int dw = bmpinfo.bmiHeader.biWidth;
				int dh = bmpinfo.bmiHeader.biHeight;
				dib_header_t header = new dib_header_t();
				int dibsize = 0;
				if( SpecifyID ){
					dibsize = Library.EVAPI_GetDibSizedEx( evHandle, CameraID, IntPtr.Zero, 0, ref header, dw, dh );
				}
				else{
					dibsize = Library.EVAPI_GetDibSized( evHandle, IntPtr.Zero, 0, ref header, dw, dh );
				}
				// A size of zero or less means no frame is available, so nothing is drawn and the
				// window keeps its old contents.
				if( dibsize > 0 ){
					// BitmapBuffer is unmanaged memory held by the control and reused on every
					// paint. ReAllocHGlobal may move the block, so the returned pointer replaces
					// the field.
					if( BitmapBuffer == IntPtr.Zero ){
						BitmapBuffer = Marshal.AllocHGlobal(dibsize);
					}
					else{
						BitmapBuffer = Marshal.ReAllocHGlobal(BitmapBuffer, (IntPtr)dibsize );
					}
					if( BitmapBuffer != IntPtr.Zero ){
						int ret = 0;
						if( SpecifyID ){
							ret = Library.EVAPI_GetDibSizedEx( evHandle, CameraID, BitmapBuffer, (uint)dibsize, ref header, dw, dh );
						}
						else{
							ret = Library.EVAPI_GetDibSized( evHandle, BitmapBuffer, (uint)dibsize, ref header, dw, dh );
						}
						if( ret == 0 ){
							// Drawing goes to an off-screen bitmap first, cleared to white so that
							// any area StretchDIBits leaves untouched is white. A single BitBlt
							// then copies it to the client origin.
							IntPtr myDC = UA.CreateCompatibleDC(hdc);
							IntPtr hBmp = UA.CreateCompatibleBitmap(hdc, sw, sh );
							IntPtr hPrev = UA.SelectObject(myDC, hBmp);
							UA.RECT clearAreaRect;
							UA.SetRect( out clearAreaRect, 0, 0, sw, sh );
							IntPtr hBrush = UA.GetStockObject( UA.StockObjects.WHITE_BRUSH );
							UA.FillRect( myDC, ref clearAreaRect, hBrush );
							UA.DeleteObject( hBrush );
							
							// ストレッチモードを設定して、
							UA.SetStretchBltMode( myDC, UA.StretchBltMode.STRETCH_DELETESCANS );
							
							// ストレッチ
							// v2.1.1.0 EvAPIの映像はボトムアップでやっている。左下が原点
							if( UA.StretchDIBits( myDC, sx, sy, dw, -dh, dx, dy, dw, dh, BitmapBuffer,
											   ref bmpinfo, UA.DIB_RGB_COLORS, (uint)UA.TernaryRasterOperations.SRCCOPY ) != 0 ){
								
								// コピー
								UA.BitBlt( hdc, ct.left, ct.top, sw, sh, myDC, 0, 0, UA.TernaryRasterOperations.SRCCOPY);
							}
							
							// The original bitmap is selected back before the DC is deleted, and
							// the new bitmap is deleted only once it is no longer selected. Each
							// paint creates and releases its own DC and bitmap.
							UA.SelectObject(myDC, hPrev);
							UA.DeleteDC(myDC);
							
							UA.DeleteObject(hBmp);
						}
					}
				}
	        }
	        return( 0 );
		}

        /// <summary>
        /// Reacts to the search-complete notification according to myState. Plain searches finish,
        /// a playback search gets checked later, play and frame-step states restart the frame
        /// timer, and downloads either start or are finalized.
        /// </summary>
        private void OnUserMessageSearchComplete()
        {
			// PLAY_SEARCHING posts USER_M_PLAYING_SEARCHRESULT_CHECK to this window instead of
			// checking now, so the check runs from the message queue after this handler returns.
			if( myState == UA.StateType.SEARCH_SEARCHING ){
				// Only syncmode 1 processes results here, and both list queries above store 0.
				if( metaSearch.syncmode == 1 ){
					SearchResultWork();
				}
				// The state passes through SEARCH_COMPLETE before settling on NO_OPERATION.
				myStateChange( UA.StateType.SEARCH_COMPLETE );
				myStateChange( UA.StateType.NO_OPERATION );
			}
			else if( myState == UA.StateType.PLAY_SEARCHING ){
				// Post からのメッセージ
				UA.PostMessage( this.Handle, (uint)UA.EvMessage.USER_M_PLAYING_SEARCHRESULT_CHECK,
			                   IntPtr.Zero, IntPtr.Zero );
			}
			else if( myState == UA.StateType.PLAY_GOING ){
                // In the play states, StoredFrameTime becomes the last-frame bound that
                // OnUserMessageDisplay compares against, and then the frame timer restarts.
                StoredLastFrameTime = StoredFrameTime;
				StartSetFrameTimer();
			}
			else if( myState == UA.StateType.PLAY_READY ){
                StoredLastFrameTime = StoredFrameTime;
				// PLAY_READY moves to PLAY_GOING, so the display handler starts acting on frames.
				myStateChange( UA.StateType.PLAY_GOING );
				StartSetFrameTimer();
			}
			else if( myState == UA.StateType.PLAY_PAUSE ){
                StoredLastFrameTime = StoredFrameTime;
				StartSetFrameTimer();
			}
			else if( myState == UA.StateType.PLAY_NEXTFRAME_READY ){
                StoredLastFrameTime = StoredFrameTime;
				myStateChange( UA.StateType.PLAY_PAUSE );
				StartSetFrameTimer();
				// A forward step jumps to the first stored frame and leaves playback paused. When
				// the library accepts the frame and payloads exist, the play clock is set to that
				// frame's time in milliseconds: seconds times 1000 plus ms, computed in long so
				// the product cannot overflow int. Example: time 1000 and ms 250 give 1000250.
				Library.EVAPI_SetFrame( evHandle, 0 );
				if( Library.EVAPI_SetFrame(evHandle, 0) == 0 ){
						if( myState == UA.StateType.PLAY_PAUSE
						 && 0 < StoredPayload.Count ){		// ソフト側で止められていて有効なデータがあれば
							PlayingFrame = 0;
							long playingTimeTemp = 0;
							playingTimeTemp = StoredPayload[PlayingFrame].time;
							playingTimeTemp *= 1000;
							playingTimeTemp += StoredPayload[PlayingFrame].ms;
							PlayingTime = playingTimeTemp;
							PlayBaseTime = PlayingTime;
							LastDisplayedPlayingTime = PlayingTime;
						}
				}
			}
			else if( myState == UA.StateType.PLAY_PREVFRAME_READY ){
                StoredLastFrameTime = StoredFrameTime;
				myStateChange( UA.StateType.PLAY_PAUSE );
				StartSetFrameTimer();
				// A backward step uses the last stored frame, index StoredFrameCount-1, with the
				// same millisecond conversion; the Count check guards the payload index.
				Library.EVAPI_SetFrame( evHandle, StoredFrameCount-1 );
				if( Library.EVAPI_SetFrame( evHandle, StoredFrameCount-1 ) == 0 ){
						if( myState == UA.StateType.PLAY_PAUSE
						 && StoredFrameCount-1 < StoredPayload.Count ){
							PlayingFrame = (int)StoredFrameCount-1;
							long playingTimeTemp = 0;
							playingTimeTemp = StoredPayload[PlayingFrame].time;
							playingTimeTemp *= 1000;
							playingTimeTemp += StoredPayload[PlayingFrame].ms;
							PlayingTime = playingTimeTemp;
							PlayBaseTime = PlayingTime;
							LastDisplayedPlayingTime = PlayingTime;
						}
				}
			}
			else if( myState == UA.StateType.DOWNLOAD_SEARCHING ){
				// DoDownload runs once the download search completes.
				DoDownload();
			}
			else if( myState == UA.StateType.DOWNLOAD_DOWNLOADING ){	// the download succeeded
				// The export is ended before any check runs. Every error path below then reports
				// an error and resets the state to NO_OPERATION.
				Library.EVAPI_EndExport(evHandle);
				try{
					// A missing target directory is reported as DirectoryNotExist with the file
					// name. A path that GetDirectoryName rejects throws and is reported as
					// Exception.
					if( ! System.IO.Directory.Exists( System.IO.Path.GetDirectoryName(DownloadFileName) ) ){
						setEventError( UA.ErrorType.DirectoryNotExist,
						                   DownloadFileName, null, null );
						myStateChange( UA.StateType.NO_OPERATION );
						return;
					}
				}
				catch(Exception ex){
						setEventError( UA.ErrorType.Exception,
						                   ex.ToString(), null, null );
						myStateChange( UA.StateType.NO_OPERATION );
						return;
				}
				try{
					// ディスクの空き容量を確認する。
					DriveInfo info = new DriveInfo( System.IO.Directory.GetDirectoryRoot( DownloadFileName ) );
					// The file is kept only if it fits within 80 percent of the drive's available
					// space. With 10 GB free the limit is 8 GB, so a 9 GB file is deleted and
					// reported as DownloadError. The check runs after the file is already written.
					long freeArea = info.AvailableFreeSpace * 8 / 10;
					// ダウンロードしたサイズを確認する。
					FileInfo a_fi = new FileInfo( DownloadFileName );
					long fileLen = a_fi.Length;

					if( freeArea < fileLen ){	// ファイルサイズをディスク空き容量が超えていたらエラー
						System.IO.File.Delete( DownloadFileName );
						setEventError( UA.ErrorType.DownloadError, "not enough disk area", null, null );
						myStateChange( UA.StateType.NO_OPERATION );
						return;
					}
				}
				catch(Exception ex){
						setEventError( UA.ErrorType.Exception,
						                   ex.ToString(), null, null );
						myStateChange( UA.StateType.NO_OPERATION );
						return;
				}
				// Reached only when both checks pass.
				myStateChange( UA.StateType.DOWNLOAD_COMPLETE );
				myStateChange( UA.StateType.NO_OPERATION );
			}
		}

		// OnUserMessageDisplay
        //   Frame Adv. Event
        private void OnUserMessageDisplay(System.Windows.Forms.Message m)
        {
            // Runs once per frame shown. WParam is the frame index and LParam points to an
            // EVAPI_Payload in unmanaged memory that this handler frees. It updates PlayNow and
            // FrameTime, stops playback at the ends of the stored range, and raises record start
            // and end events as PlayNow crosses the playing-interval points.
            uint cameraId = 0;

            // Frames that arrive outside PLAY_GOING and PLAY_PAUSE are dropped, but their payload
            // memory is still freed.
            if( myState != UA.StateType.PLAY_GOING
             && myState != UA.StateType.PLAY_PAUSE ){
                Marshal.FreeHGlobal(m.LParam);
                Trace.WriteLine("OnUserMessageDisplay  not playing (myState:" + myState.ToString() +")");
                return;
            }

			uint frame = 0;
            try{
            	 // If the copy throws, PlayNow and cameraId keep their previous values, the error
            	 // is reported, and processing continues.
            	 EVAPI_Payload data = (EVAPI_Payload)System.Runtime.InteropServices.Marshal.PtrToStructure(m.LParam, typeof(EVAPI_Payload));
            	 Marshal.FreeHGlobal(m.LParam);

            	 PlayNow = PayloadTime2DateTime( data.time, data.ms );

            	 cameraId = data.camera;
            }
            catch(Exception ex){
				setEventError( UA.ErrorType.Exception,
				                   ex.ToString(), null, null );
			}
			frame = Convert.ToUInt32( m.WParam.ToInt32() );
			try{
				// FrameTime is the string form of PlayNow, and a formatting failure leaves it
				// empty.
				FrameTime = PlayNow.ToString( YYYYMMDDHHMMSSFFF );
			}
			catch(Exception ex){
				setEventError( UA.ErrorType.Exception,
				                   ex.ToString(), new uint[]{cameraId}, null );
				FrameTime = "";
			}
            // In PLAY_PAUSE only PlayNow and FrameTime are updated; the end-of-range and
            // record-status handling below is skipped.
            if( myState == UA.StateType.PLAY_PAUSE ){
            	// ソフトで止めていた時
				// スキップ
            	// ソフトで再生の時は、表示してはいけないイベントがあるのでスキップ。
            	return;
            }
    	    // One-shot flag: it is cleared before the call, so the resolution is read only from
    	    // the first frame shown after it was set.
    	    if( ImageResolutionGetFlag ){
				ImageResolutionGetFlag = false;
            	GetResolutionFromCurrentImage();
            }
			bool a_bCallResultCheck = false;
        	// Direction 0 plays forward and stops at StoredLastFrameTime. Any other value plays
        	// backward and stops at StoredFirstFrameTime.
        	if( 0 == Direction ){
				if( StoredLastFrameTime <= PlayNow ){
	            	// 終端の時刻を越えていたら
	            	Trace.WriteLine("DisplayEventLastFrameTime " + FrameTime );
	            	// PlayNow.Millisecond is removed and SETFRAME_NORMAL_TIMERINTERVAL
	            	// milliseconds are added. With an interval of 500, a time at x.250 seconds
	            	// becomes x.500.
	            	PlayNow = PlayNow.AddMilliseconds( SETFRAME_NORMAL_TIMERINTERVAL - PlayNow.Millisecond );	// 検索の終端を超えていたら停止時刻を合わせる
	                // Posting rather than calling defers the result check until this handler has
	                // returned.
	                UA.PostMessage( this.Handle, (uint)UA.EvMessage.USER_M_PLAYING_SEARCHRESULT_CHECK, IntPtr.Zero, IntPtr.Zero );
	                a_bCallResultCheck = true;
				}
			}
        	else{
				if( PlayNow <= StoredFirstFrameTime ){
	            	// 前方向再生で先頭の時刻を越えていたら。表示は最初の時間で停止
	            	Trace.WriteLine("DisplayEventLastFrameTime " + FrameTime );
	            	// Backward stop: the milliseconds are removed and one more is subtracted, so
	            	// x.250 becomes the previous second's .999.
	            	PlayNow = PlayNow.AddMilliseconds( -PlayNow.Millisecond-1 );	// 検索の終端を超えていたら停止時刻を合わせる
	                UA.PostMessage( this.Handle, (uint)UA.EvMessage.USER_M_PLAYING_SEARCHRESULT_CHECK, IntPtr.Zero, IntPtr.Zero );
	                a_bCallResultCheck = true;
				}
			}

			// 記録成分制御
			if( !a_bCallResultCheck ){	// pausedで処理されているので、その場合はイベントはこないため、処理しない

	        	if( 0 == Direction ){

					// Forward: once PlayNow reaches PlayingIntervalFinishPoint while the status is
					// not 1, a record start event is raised and GetPlayingInterval refreshes both
					// points for PlayNow. If it fails and records exist, both points are pinned to
					// the end of the last record.
					if( InternalRecordStatus != 1	// まだRecord表示されていない
					&& PlayingIntervalFinishPoint <= PlayNow ){
		            	// 再生OKを通知する

			            setEventRecordStatus( RecordStatus.recTypeValue.start, PlayNow, System.DateTime.MinValue );
		            	// 終了時刻を更新する
		            	if( GetPlayingInterval( PlayNow, out PlayingIntervalEnterPoint, out PlayingIntervalFinishPoint ) != 0
		            	 && metaDataList.Count > 0 ){
		            		if( 0 == Direction ){
				            	PlayingIntervalEnterPoint = PayloadTime2DateTime( metaDataList[metaDataList.Count-1].time_end, metaDataList[metaDataList.Count-1].ms_end );
		            			PlayingIntervalFinishPoint = PayloadTime2DateTime( metaDataList[metaDataList.Count-1].time_end, metaDataList[metaDataList.Count-1].ms_end );
		            		}
		            		else{
				            	PlayingIntervalEnterPoint = PayloadTime2DateTime( metaDataList[0].time, metaDataList[0].ms );
		            			PlayingIntervalFinishPoint = PayloadTime2DateTime( metaDataList[0].time, metaDataList[0].ms );
		            		}
		            	}
					}
					// ステータスイベント
			        if( InternalRecordStatus == 1 ){	// 記録フリーの範囲に入っている
			        	// The end check looks one frame ahead: if the next stored frame is at or
			        	// past PlayingIntervalEnterPoint, the current frame is the last one before
			        	// that point. Past the final stored frame, the current time is used.
			        	DateTime nextPlayNow = PlayNow;
			        	uint nextFrame = frame+1;
			        	if( 0 <= nextFrame && nextFrame < StoredPayload.Count ){
			        		nextPlayNow = PayloadTime2DateTime( StoredPayload[(int)nextFrame].time, StoredPayload[(int)nextFrame].ms );
			        	}
						if( PlayingIntervalEnterPoint <= nextPlayNow ){
					        // If the finish point lies before PlayNow truncated to its whole
					        // second, no end event is raised and the status becomes 2. Otherwise
					        // an end event carries PlayNow and the finish point.
					        if( PlayingIntervalFinishPoint < PlayNow.AddMilliseconds(-PlayNow.Millisecond) ){	// 1秒以上 次のRecが飛んでいるので終了通知スキップ
				            	Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.OnUserMessageDisplay  Skip Create Event RecordStatus(end, recTime:" + PlayNow.ToString() + ", nextRecTime:" + PlayingIntervalFinishPoint.ToString() + ")");
				            	InternalRecordStatus = 2;	// InternalStatus_PowerSaving Stop1
				            	return;
				            }
					        setEventRecordStatus( RecordStatus.recTypeValue.end, PlayNow, PlayingIntervalFinishPoint );
					    }
			        }
				}
				else{

					// Backward mirrors the forward rules with the comparisons reversed: the start
					// fires when PlayNow is at or before the finish point, and the look-ahead uses
					// the previous frame.
					if( InternalRecordStatus != 1	// まだRecord表示されていない
					&& PlayNow <= PlayingIntervalFinishPoint ){
		            	// 再生OKを通知する

			            setEventRecordStatus( RecordStatus.recTypeValue.start, PlayNow, System.DateTime.MinValue );
		            	// 終了時刻を更新する
		            	if( GetPlayingInterval( PlayNow, out PlayingIntervalEnterPoint, out PlayingIntervalFinishPoint ) != 0
		            	 && metaDataList.Count > 0 ){
		            		if( 0 == Direction ){
				            	PlayingIntervalEnterPoint = PayloadTime2DateTime( metaDataList[metaDataList.Count-1].time_end, metaDataList[metaDataList.Count-1].ms_end );
		            			PlayingIntervalFinishPoint = PayloadTime2DateTime( metaDataList[metaDataList.Count-1].time_end, metaDataList[metaDataList.Count-1].ms_end );
		            		}
		            		else{
				            	PlayingIntervalEnterPoint = PayloadTime2DateTime( metaDataList[0].time, metaDataList[0].ms );
		            			PlayingIntervalFinishPoint = PayloadTime2DateTime( metaDataList[0].time, metaDataList[0].ms );
		            		}
		            	}
					}
					// ステータスイベント
			        if( InternalRecordStatus == 1 ){	// 記録フリーの範囲に入っている
			        	DateTime nextPlayNow = PlayNow;
			        	// frame-1 on an unsigned value wraps to UInt32.MaxValue at frame 0, which
			        	// fails the Count check, so the current time is used.
			        	uint nextFrame = frame-1;
			        	if( 0 <= nextFrame && nextFrame < StoredPayload.Count ){
			        		nextPlayNow = PayloadTime2DateTime( StoredPayload[(int)nextFrame].time, StoredPayload[(int)nextFrame].ms );
			        	}
						if( nextPlayNow <= PlayingIntervalEnterPoint ){
							if( PlayNow.AddMilliseconds(-PlayNow.Millisecond) < PlayingIntervalFinishPoint ){	// 1秒以上 前のRecが飛んでいるので終了通知スキップ
				            	Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.OnUserMessageDisplay  Skip Create Event RecordStatus(end, recTime:" + PlayNow.ToString() + ", nextRecTime:" + PlayingIntervalFinishPoint.ToString() + ")");
				            	InternalRecordStatus = 2;	// InternalStatus_PowerSaving Stop1
				            	return;
					        }
			        		setEventRecordStatus( RecordStatus.recTypeValue.end, PlayNow, PlayingIntervalFinishPoint );
				        }
					}
				}
			}
        }

		// Event
		// コンフィグ変更 {DLL New flow}
        private void OnUserMessageConfigNotice()
        {
			// Server configuration changes are reported through setEventError with an empty
			// message, and the ErrorType tells them apart.
			setEventError( UA.ErrorType.ServerConfigNotification, "", null, null );
        }
		// Event
		// Storage Alarm
        private void OnUserMessageStorageAlarm1()
        {
			// Storage alarms take the same route, marked ServerStorageAlarm.
			setEventError( UA.ErrorType.ServerStorageAlarm, "", null, null );
        }
        // 再生サーチ結果判定
        private void OnUserMessagePlayingSearchResultCheck()
        {
			// - check result
        	PlayingSearchResultCheck();
        }
        // ダウンロード 終了処理
        private void OnUserMessageDownloadComplete()
        {
        	// The download status event reports 1 when any audio payload was stored, and 0
        	// otherwise.
        	int exsistAudioInfo = 0;
	        if( 0 < StoredAudioPayload.Count ){
		        //  Audio取れたので
		        exsistAudioInfo = 1;
	        }

	        setEventDownloadStatus( DownloadStatus.statusValue.NoDownload, exsistAudioInfo );
        }

        // 映像以外のイベントを発生させる

        public event EventHandler<MouseArgs>		evMouseDown;
        public event EventHandler<MouseArgs>		evMouseUp;
        public event EventHandler<MouseArgs>		evMouseClick;
        public event EventHandler<MouseArgs>		evMouseDblclick;
        public event EventHandler<MouseArgs>		evMouseWheel;
        public event EventHandler<MouseArgs>		evMouseMove;

        public event EventHandler<PlayStatusArgs>	evPlayStatus;			// ライブ/再生/停止関連
        public event EventHandler<PSAPIPlayStatusArgs>	evPSAPIPlayStatus;		// EVAPI_PSAPI_STATUS_START or EVAPI_PSAPI_STATUS_END 受信
        
        public event EventHandler<RecordStatus>		evRecordStatus;			// Status
        public event EventHandler<DownloadStatus>	evDownloadStatus;		// EVAPI_STATE_DL_SEARCH/EVAPI_STATE_DOWNLOAD
        public event EventHandler<AlarmType>		evAlarm;				// アラーム：EVAPI_ALARM_TYPE
        public event EventHandler<SearchStatus>		evSearchStatus;			// Serch Status
        public event EventHandler<FrameStatus>		evFrameStatus;			// Frame event
	}
}
