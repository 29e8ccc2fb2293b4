/*
 * Forwards status, alarm and search notifications to subscribers, and runs the pipeline that paces
 * decoded frames and paints them on this control or on per-camera monitor windows. Each setEvent
 * method raises its event only when a handler is attached and the matching Enable field equals 1,
 * and it traces and swallows any exception the handler throws. ShowImageManageTask drains the two
 * lists in FrameBuffers, switching FrameBuffersAccessibleIdx when the current list is empty, and
 * sleeps according to frame timestamps. It then stores each bitmap in DispImage or in a
 * MonitorInfoList entry and sets areShowImage, and ShowImageTask waits on that signal and calls
 * ShowImage, which draws through Direct3D9, GDI+ or GDI according to _DispMode. StopShowImage
 * cancels both loops and deletes the queued bitmaps; the remaining helpers map mouse and modifier
 * state, parse time strings and start playback shifted by the server time-zone offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIVEX.Lib.VIApi
{
    public partial class UserVIAPI : System.Windows.Forms.UserControl
    {
        #region Event Action/Controller
        #region Action
        /// <summary>
        /// VIScrのPSAPIPlayStatusイベント発生状況を通知
        /// </summary>
        /// <param name="st">PSAPIPlayStatus状況</param>
        /// <param name="camid"></param>
        private void setEventPSAPIPlayStatus(PSAPIPlayStatusArgs.StatusValue st, uint camid)
        {
            // The trace and the PSAPIPlayStatus update come before the subscriber checks, so the
            // property holds the latest status even when no handler is attached or the event is
            // disabled.
            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventPSAPIPlayStatus[" + st + "," + camid + "]");
            PSAPIPlayStatus = (int)st;
            if (null == evPSAPIPlayStatus)
            {
                return;
            }
            // Only the exact value 1 enables the event; 0 or any other value suppresses it
            // silently.
            if (PSAPIPlayStatusEnable != 1)
            {
                return;
            }
            try
            {
                // The enum is cast to int for the argument object together with the camera id, so
                // handlers receive the raw numeric status.
                evPSAPIPlayStatus(this, new PSAPIPlayStatusArgs((int)st, camid)); // 呼び出し先でerror発生する場合があるので
            }
            catch (Exception ex)
            {
				Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// VIScrのRecordStatusイベント発生状況を通知
        /// </summary>
        /// <param name="st">録画状況</param>
        /// <param name="recDT">録画日</param>
        /// <param name="nextRecDT">次の録画開始時間</param>
        private void setEventRecordStatus(RecordStatus.recTypeValue st, DateTime recDT, DateTime nextRecDT)
        {
            // Both strings stay empty when the matching DateTime equals DateTime.MinValue, which
            // is how callers such as PlaySub pass "no next recording time".
            string dateStr = "";
            string nextDateStr = "";
            if (recDT != DateTime.MinValue)
            {
                try
                {
                    // If formatting with YYYYMMDDHHMMSS throws, the catch traces it and falls back
                    // to the culture-default ToString, so the event still carries a readable date
                    // in a different layout.
                    dateStr = recDT.ToString(YYYYMMDDHHMMSS);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventRecordStatus  Exception caught. [" + ex.ToString() + "] ");
                    dateStr = recDT.ToString();
                }
            }
            if (nextRecDT != DateTime.MinValue)
            {
                try
                {
                    nextDateStr = nextRecDT.ToString(YYYYMMDDHHMMSS);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventRecordStatus  Exception caught. [" + ex.ToString() + "] ");
                    nextDateStr = nextRecDT.ToString();
                }
            }

            // The trace is written before the handler and enable checks, so every call is logged
            // even when no event is raised.
            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventRecordStatus  [" + st.ToString() + "," + dateStr + "," + nextDateStr + "]");
            if (null == evRecordStatus)
            {
                return;
            }
            if (RecordStatusEnable != 1)
            {
                return;
            }
            try
            {
                // The status enum is widened to long; the two formatted strings go in the second
                // and fourth positions, and 0 is passed for the third and fifth arguments.
                evRecordStatus(this, new RecordStatus((long)st, dateStr, 0, nextDateStr, 0)); // 呼び出し先でerror発生する場合があるので
            }
            catch (Exception ex)
            {
				Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// VIScrのDownloadStatusイベント発生状況を通知
        /// </summary>
        /// <param name="st">ダウンロード状態</param>
        /// <param name="audio"></param>
        private void setEventDownloadStatus(DownloadStatus.statusValue st, int audio = 0)
        {
            // The audio value defaults to 0 when a caller omits it and is forwarded unchanged into
            // the DownloadStatus argument.
            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventDownloadStatus");
            if (null == evDownloadStatus)
            {
                return;
            }
            // Same gating as the other raisers: no handler or an enable flag other than 1 ends the
            // call before any argument object is built.
            if (DownloadStatusEnable != 1)
            {
                return;
            }
            try
            {
                evDownloadStatus(this, new DownloadStatus((int)st, audio)); // 呼び出し先でerror発生する場合があるので
            }
            catch (Exception ex)
            {
				Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// VIScrのAlarmイベント発生状況を通知
        /// </summary>
        /// <param name="param">PluginのパラメータID</param>
        /// <param name="value">PluginのValue値</param>
        /// <param name="length">関連カメラ数</param>
        /// <param name="camera">関連カメラIDリスト</param>
        /// <param name="time">アラーム発報時刻</param>
        /// <param name="ms">アラーム発報ミリ秒</param>
        /// <param name="type">アラーム発報タイプ</param>
        /// <param name="flags">アラームステータス（発報/解除）</param>
        /// <param name="trigger">アラームソース</param>
        /// <param name="time_end">アラーム解除時刻</param>
        /// <param name="ms_end">アラーム解除ミリ秒</param>
        private void setEventAlarm(int param, int value, uint length, uint[] camera, int time, ushort ms, byte type, byte flags, uint trigger, int time_end, ushort ms_end)
        {
            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventAlarm");
            if (null == evAlarm)
            {
                return;
            }
            if (AlarmEnable != 1)
            {
                return;
            }

            // Sized from camera.Length, not from the length parameter, so the two may differ;
            // camera is read outside the try, so a null array throws to the caller instead of
            // being traced. The new array holds only zeros when passed in.
            int[] Alarmdissync = new int[camera.Length];

            // All eleven incoming values plus the zeroed array are packed into one AlarmType,
            // which is the single object handed to the handler.
            AlarmType arg = new AlarmType(param, value, length, camera, time, ms, type, flags, trigger, time_end,
                ms_end, Alarmdissync);
            try
            {
                evAlarm(this, arg); // 呼び出し先でerror発生する場合があるので
            }
            catch (Exception ex)
            {
				Trace.WriteLine(ex.ToString());
            }
            // Both references are cleared after the handler returns, whether or not it threw.
            Alarmdissync = null;
            arg = null;
        }

        /// <summary>
        /// VIScrのSearchStatusイベント発生状況を通知
        /// </summary>
        /// <param name="st">検索ステータス</param>
        private void setEventSearchStatus(SearchStatus.SearchStatusType st)
        {
            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.setEventSearchStatus");
            if (null == evSearchStatus)
            {
                return;
            }
            // The search event uses the same two early exits, leaving only the handler call inside
            // the try.
            if (SearchStatusEnable != 1)
            {
                return;
            }
            try
            {
                evSearchStatus(this, new SearchStatus((int)st)); // 呼び出し先でerror発生する場合があるので
            }
            catch (Exception ex)
            {
				Trace.WriteLine(ex.ToString());
            }
        }
        #endregion
        #endregion

        #region ShowImage線画
        /// <summary>
        /// 画像データ描画
        /// </summary>
        /// <param name="hdc"></param>
        /// <param name="WindowHandle"></param>
        private void ShowImage(IntPtr hdc, IntPtr WindowHandle, ref IntPtr hBmp)
        {
            // Debug timing: when DebuggingShowImageCallInterval is N > 0, the milliseconds since
            // the previous call are appended and the batch is traced every N calls. With N = 3 and
            // gaps of 33, 34 and 33 ms, the third call traces "33, 34, 33, " and clears the text
            // and count.
            if (DebuggingShowImageCallInterval > 0)
            {
                swShowImage.Stop();
                strShowImage += swShowImage.ElapsedMilliseconds.ToString();
                strShowImage += ", ";
                ++cntShowImage;
                if (cntShowImage >= DebuggingShowImageCallInterval)
                {
                    System.Diagnostics.Trace.WriteLine("ShowImage call interval [ms] : " + strShowImage);
                    strShowImage = string.Empty;
                    cntShowImage = 0;
                }
                // Restarting at the end makes the next reading cover the whole interval between
                // entries to ShowImage, drawing time included.
                swShowImage.Restart();
            }
            // The overlay array is built once before choosing a drawing path, so all three paths
            // get the same data; GetOSDInfoArray returns an empty array rather than null, so
            // osd.Length is always readable.
            Dictionary<int, TitleOperaionInfo> toiTable = GetTitleOperationInfo();
            UA.OSDInfo[] osd = GetOSDInfoArray(toiTable);


            //DirectXGraphics描画  
            if (_DispMode == (int)DispModeType.Direct3D9)
            {
                // Direct3D9 path: the method returns only on success; a false result or an
                // exception falls through to the GDI code below, which then switches _DispMode to
                // GDI for every later call.
                try
                {
                    if (ShowImageDirectXGraphics(WindowHandle, hdc, ref hBmp, osd))
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
            }
            //GDI+描画
            else if (_DispMode == (int)DispModeType.GDIplus)
            {
                // GDI+ path: everything is drawn into an off-screen Canvas the size of the client
                // area, and only the finished Canvas is copied to the window. CritDispImage is
                // entered first and left in the finally, whatever happens.
                UA.EnterCriticalSection(ref CritDispImage);
                Graphics gr = null, graph = null;
                Bitmap Canvas = null, img = null;
                Font viFont = null;
                try
                {
                    gr = Graphics.FromHwnd(WindowHandle);
                    gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
                    // Control.FromHandle returns null when WindowHandle is not a WinForms control
                    // in this process; the ClientSize access then throws and the catch below only
                    // traces it.
                    Control pictureBox1 = Control.FromHandle(WindowHandle);
                    Canvas = new Bitmap(pictureBox1.ClientSize.Width, pictureBox1.ClientSize.Height, gr);
                    graph = Graphics.FromImage(Canvas);
                    graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;

                    img = System.Drawing.Image.FromHbitmap(hBmp);
                    int ctrlW = pictureBox1.ClientSize.Width; ;
                    int ctrlH = pictureBox1.ClientSize.Height;
                    // The defaults make the image stretch over the whole client area at (0,0);
                    // only FitKeepRatio replaces them with a centred rectangle.
                    int imgPosW = ctrlW;
                    int imgPosH = ctrlH;
                    int imgW = img.Width;
                    int imgH = img.Height;
                    int imgPosX = 0;
                    int imgPosY = 0;

                    int fontPosX = 0;
                    int fontPosY = 0;
                    string textString = "これはGDI+で描画してます。";
                    viFont = new Font("メイリオ", 20);

                    // FitKeepRatio computes the letterbox rectangle, then fills the client region
                    // minus that rectangle with black, so stale pixels from earlier frames do not
                    // show around the image.
                    if (_PictureFitMode == (int)PictureFitModeType.FitKeepRatio)
                    {   //リサイズ前かつ中央寄せのテスト
                        CalcKeepRatioPosSize(imgW, imgH, ctrlW, ctrlH,
                        out imgPosX, out imgPosY, out imgPosW, out imgPosH);
                        Region region = new Region();
                        Region clientRegion = new Region(new Rectangle(imgPosX, imgPosY, imgPosW, imgPosH));
                        SizeF size = graph.MeasureString(textString, viFont);

                        // Region starts as the infinite region, so after Exclude it covers
                        // everything outside the image rectangle, and FillRegion paints only the
                        // margins.
                        region.Exclude(clientRegion);

                        graph.FillRegion(System.Drawing.Brushes.Black, region);

                        region.Dispose();
                        clientRegion.Dispose();
                    }


                    // Draw order matters: image first, then the fixed text at the top-left so it
                    // lies over the image, then the whole Canvas to the window in one call.
                    graph.DrawImage(img, imgPosX, imgPosY, imgPosW, imgPosH);
                    graph.DrawString(textString, viFont, System.Drawing.Brushes.Orange, fontPosX, fontPosY);
                    gr.DrawImage(Canvas, 0, 0);

                    Canvas.Dispose();
                    gr.Dispose();
                    graph.Dispose();
                    viFont.Dispose();
                    img.Dispose();
                    gr.Dispose();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("GDI+: " + e.ToString());
                }
                finally
                {
                    // The finally disposes each object that was created, so a failure part-way
                    // through still releases the ones already made, and it always leaves
                    // CritDispImage.
                    if (graph != null) graph.Dispose();
                    if (Canvas != null) Canvas.Dispose();
                    if (img != null) img.Dispose();
                    if (viFont != null) viFont.Dispose();
                    if (gr != null) gr.Dispose();
                    UA.LeaveCriticalSection(ref CritDispImage);
                }
                // GDI+ returns here even after an exception, so this mode never falls back to GDI
                // and never resets _DispMode.
                return;
            }

            //GDI描画（ create_GDI_Object関数を経由
            try
            {
                // Reached when _DispMode is GDI, when the Direct3D9 attempt failed, or when
                // _DispMode holds any other value.
                int res = 0;

                // leaveCsFlag is passed by ref together with CritDispImage; the finally below
                // calls LeaveCriticalSection only when the draw call left the flag false, so each
                // enter is meant to be matched by exactly one leave.
                bool leaveCsFlag = false;
                UA.EnterCriticalSection(ref CritDispImage);
                try
                {
                    // A zero bitmap skips drawing entirely; res stays 0, so no error is traced for
                    // an empty frame.
                    if (hBmp != IntPtr.Zero)
                    {
                        res = UA.GDI.DrawGDI(WindowHandle, hdc, hBmp, _PictureFitMode, osd, osd.Length, ref CritDispImage, ref leaveCsFlag);
                    }
                }
                finally
                {
                    if (!leaveCsFlag)
                    {
                       UA.LeaveCriticalSection(ref CritDispImage);
                    }
                }
                // A nonzero result from DrawGDI is only traced; the method goes on to the mode
                // check and does not retry.
                if (res != 0)
                {
                    System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.ShowImage() : GDI drawing error[" + res + "].");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            // Any pass through the GDI code sets the mode to GDI. For example, with _DispMode at
            // Direct3D9 and InitDirectXGraphics returning zero, this frame is drawn by GDI and all
            // later frames skip the Direct3D9 attempt.
            if (_DispMode != (int)DispModeType.GDI)
            {
                System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.VIApi.UserVIAPI.ShowImage()  Change DispImage property DirectXGraphics => GDI (1 -> 0 ).");
                _DispMode = (int)DispModeType.GDI;
            }
        }

        /// <summary>
        /// DirectX Graphics使用時の表示処理
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="hDC"></param>
        private bool ShowImageDirectXGraphics(IntPtr hWnd, IntPtr hDC, ref IntPtr hBmp, UA.OSDInfo[] osd)
        {
            // The lock serialises creation and use of the per-window device objects, because
            // ShowImage is reached both from ShowImageTask and from OnPaint.
            lock (lockObjDrawingDirectX)
            {

                D3D9Info di;
                // One D3D9Info per window handle is cached in DirectXGraphicsInfoTable and created
                // on first use, so each monitor window keeps its own device.
                if (DirectXGraphicsInfoTable.ContainsKey(hWnd) == false)
                {
                    DirectXGraphicsInfoTable.Add(hWnd, new D3D9Info());
                }
                di = DirectXGraphicsInfoTable[hWnd];

                //画面サイズチェック
                UA.RECT currentWindowSize;
                currentWindowSize = new UA.RECT();
                // The client size is read on every call and compared with the size stored after
                // the last successful setup, to detect a resize.
                UA.GetClientRect(hWnd, out currentWindowSize);
                int currentWidth = currentWindowSize.right - currentWindowSize.left;
                int currentHeight = currentWindowSize.bottom - currentWindowSize.top;

                // When a device exists but the size changed, the off-screen surface, device and
                // D3D9 object are passed by ref to ReleaseDirectXGraphics, and the zero check
                // below then rebuilds them at the new size. pD3DPresent is not part of that call
                // and is reused.
                if (di.pDevice != IntPtr.Zero)
                {
                    if (di.lastWidth != currentWidth || di.lastHeight != currentHeight)
                    {
                        //画面サイズ変わったら破棄
                        UA.D3D9.ReleaseDirectXGraphics(ref di.pOffScreen, ref di.pDevice, ref di.pD3D9);
                    }
                }
                // Creation order is the D3D9 object, then the present parameters, then the device
                // sized to the client area; any zero result returns false, which makes ShowImage
                // draw this frame with GDI and switch modes.
                if (di.pDevice == IntPtr.Zero)
                {
                    System.Diagnostics.Trace.WriteLine("Create Direct3DDevice");

                    if (di.pD3D9 == IntPtr.Zero)
                    {
                        di.pD3D9 = UA.D3D9.InitDirectXGraphics();
                        if (di.pD3D9 == IntPtr.Zero)
                        {
                            return false;
                        }
                    }
                    if (di.pD3DPresent == IntPtr.Zero)
                    {
                        di.pD3DPresent = UA.D3D9.GetD3DPresentParameters();
                        if (di.pD3DPresent == IntPtr.Zero)
                        {
                            return false;
                        }
                    }

                    di.pDevice = UA.D3D9.CreateD3DDevice(ref di.pD3D9, di.pD3DPresent, hWnd, (uint)currentWidth, (uint)currentHeight);
                    if (di.pDevice == IntPtr.Zero)
                    {
                        return false;
                    }
                }
                // The size is stored only after a device exists, so a failed setup leaves the old
                // values and the next call tries again.
                di.lastWidth = currentWidth;
                di.lastHeight = currentHeight;

                try
                {
                    // Same leaveCsFlag scheme as the GDI path: the finally leaves CritDispImage
                    // only when the draw call left the flag false.
                    bool leaveCsFlag = false;
                    UA.EnterCriticalSection(ref CritDispImage);
                    try
                    {
                        if (hBmp != IntPtr.Zero)
                        {
                            // d3dlost is a field passed by ref, so its value carries over between
                            // frames and windows.
                            UA.D3D9.DrawDirectXGraphics(hDC, ref d3dlost, di.pDevice, ref di.pOffScreen,
                            di.pD3DPresent, hBmp, _PictureFitMode, osd, osd.Length, ref CritDispImage, ref leaveCsFlag);
                        }
                    }
                    finally
                    {
                        if (!leaveCsFlag)
                        {
                            UA.LeaveCriticalSection(ref CritDispImage);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                    return false;
                }
            }
            return true;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            UA.PAINTSTRUCT ps;

            // BeginPaint and EndPaint bracket the whole handler with the same ps, and drawing uses
            // a separate DC obtained from GetDC instead of the one in ps.
            UA.BeginPaint(Handle, out ps);

            // Only the single-view case (no MonitorInfoList entries) with a server object repaints
            // the last frame; with monitor windows, or without a server, the control shows the
            // dummy image.
            if (MonitorInfoList.Count < 1 && viServer != null)
            {
                if (DispImage != System.IntPtr.Zero)
                {
                    IntPtr dc = UA.GetDC(Handle);
                    // DispImage is passed by ref, so ShowImage works on the field itself and not
                    // on a copy of the handle.
                    ShowImage(dc, Handle, ref DispImage);   //描画データが残っていれば描画を行う
                    UA.ReleaseDC(Handle, dc);
                }
                else
                {
                    ShowDummyImage(Handle);
                }
            }
            else
            {
                ShowDummyImage(Handle);
            }
            UA.EndPaint(Handle, ref ps);
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
            //描画などの必要が無いのでVIScrの描画を待たずに基本的にここで戻す
        }

        /// <summary>
        /// 縮小サイズ算出
        /// </summary>
        /// <param name="imgW"></param>
        /// <param name="imgH"></param>
        /// <param name="areaW"></param>
        /// <param name="areaH"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        private void CalcKeepRatioPosSize(int imgW, int imgH, int areaW, int areaH,
            out int x, out int y, out int w, out int h)
        {
            // Fits the image inside the area without distortion. For a 640x480 image in an 800x400
            // area: aspect 0.75, w = 400 / 0.75 = 533, h = 400, w fits, so x = (800 - 533) / 2 =
            // 133 and y = 0.
            double imgAspect = imgH / (double)imgW;
            w = (int)(areaH / imgAspect);
            h = areaH;
            // Height-limited width too wide, so width becomes the limit instead. For 640x480 in
            // 400x400: w = 533 > 400, so w = 400, h = 300, x = 0 and y = 50.
            if (w > areaW)
            {
                w = areaW;  //幅を指定
                h = (int)(areaW * imgAspect);
            }
            // Integer division centres the rectangle; an odd leftover pixel ends up on the right
            // or bottom side.
            x = (areaW - w) / 2;
            y = (areaH - h) / 2;
        }

        /// <summary>
        /// MoniterInfoListから取得
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, UserVIAPI.TitleOperaionInfo> GetTitleOperationInfo()
        {
            Dictionary<int, UserVIAPI.TitleOperaionInfo> toiTable = null;
            // Single view uses this control's own table; with monitors, the table of the entry
            // whose BaseInfo.Current is true is used. If several entries are current the last one
            // wins, and if none is, null is returned.
            if (MonitorInfoList.Count < 1)
            {
                toiTable = this.TitleOperationInfoTable;
            }
            else
            {
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    UserVIAPI.MonitorInfoInternal mi = MonitorInfoList[i];

                    if (mi.BaseInfo.Current)
                    {
                        toiTable = mi.TitleOperationInfoTable;
                    }
                }
            }
            return toiTable;
        }

        /// <summary>
        /// 関数用インスタンスへ値をセットして返却
        /// </summary>
        /// <param name="toiTable"></param>
        /// <returns></returns>
        private UA.OSDInfo[] GetOSDInfoArray(Dictionary<int, UserVIAPI.TitleOperaionInfo> toiTable)
        {
            UA.OSDInfo[] oi = null;
            // A null or empty table skips the loop and falls to the empty-array fallback below, so
            // callers never see null.
            if (toiTable != null && toiTable.Count > 0)
            {
                try
                {
                    oi = new UA.OSDInfo[toiTable.Count];
                    int i = 0;
                    foreach (UserVIAPI.TitleOperaionInfo toi in toiTable.Values)
                    {
                        // The guard stops writes past the array in case the table yields more
                        // values than were counted when the array was sized.
                        if (i >= oi.Length)
                        {
                            break;
                        }
                        oi[i].text = toi.text;
                        // A null text or font throws here; the catch keeps the array already
                        // allocated, so entries after the failing one stay at their default
                        // values.
                        oi[i].textLen = toi.text.Length;
                        oi[i].xPosition = toi.xPosition;
                        oi[i].yPosition = toi.yPosition;
                        oi[i].align = toi.align;
                        oi[i].font = toi.font;
                        oi[i].fontLen = toi.font.Length;
                        oi[i].fontSize = toi.fontSize;
                        oi[i].foreColor = toi.foreColor;
                        oi[i].borderColor = toi.borderColor;
                        oi[i].style = toi.style;
                        // The base and draw areas are fixed at 640x480 for every entry,
                        // independent of the window or frame size.
                        oi[i].baseAreaWidth = 640;
                        oi[i].baseAreaHeight = 480;
                        oi[i].drawAreaWidth = 640;
                        oi[i].drawAreaHeight = 480;
                        ++i;
                    }
                }
                catch (System.Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                }
            }
            if (oi == null)
            {
                oi = new UA.OSDInfo[0];
            }
            return oi;
        }

        /// <summary>
        /// フレームデータを画面に表示するスレッドの実行停止
        /// </summary>
        private void StopShowImage()
        {
            // The manage task is cancelled before the show task. Cancel(true) stops at the first
            // callback exception and throws it, which the catch swallows.
            if (ctsShowImageManageTask != null)
            {
                try
                {
                    ctsShowImageManageTask.Cancel(true);
                    // The token's WaitHandle is signalled by the Cancel call just before, so this
                    // wait ends at once; the code does not wait for the task bodies to finish.
                    ctsShowImageManageTask.Token.WaitHandle.WaitOne(100);
                }
                catch (Exception e)
                {
                    e.ToString();  //Workaround FxCop
                }
                // The source is disposed and cleared in every case, so a second StopShowImage call
                // skips this block.
                ctsShowImageManageTask.Dispose();
                ctsShowImageManageTask = null;
            }
            if (ctsShowImageTask != null)
            {
                try
                {
                    ctsShowImageTask.Cancel(true);
                    ctsShowImageTask.Token.WaitHandle.WaitOne(100);
                }
                catch (Exception e)
                {
                    e.ToString();  //Workaround FxCop
                }
                ctsShowImageTask.Dispose();
                ctsShowImageTask = null;
            }
            // Under the same lock the manage task uses, every queued bitmap is passed to
            // DeleteObject and zeroed, and both lists are emptied. A frame already moved into
            // DispImage or a monitor entry is no longer in these lists and is not deleted here.
            lock (lockObjFrameBuffersSwitch)
            {
                foreach (List<FrameInfo> fs in FrameBuffers)
                {
                    foreach (FrameInfo f in fs)
                    {
                        UA.DeleteObject(f.frame);
                        f.frame = IntPtr.Zero;
                    }
                    fs.Clear();
                }
            }
        }

        /// <summary>
        /// フレームデータを管理、画面に表示するスレッド
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="hWnd"></param>
        private void ShowImageManageTask(CancellationToken ct, IntPtr hWnd)
        {
            System.Diagnostics.Trace.WriteLine("UserVIAPI.ShowImageManageTask Start");
            // DateTime.MinValue means there is no reference frame yet: the next frame is shown
            // without sleeping and becomes the reference for pacing the ones after it.
            DateTime prevFrameTime = DateTime.MinValue;
            Stopwatch swForSleep = new Stopwatch();
            long elapsed_msec = 0;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // The count of the current list is read outside the lock; every removal is
                    // done again under lockObjFrameBuffersSwitch, which rechecks the count.
                    if (FrameBuffers[FrameBuffersAccessibleIdx].Count > 0)
                    {
                        // The index is captured so the inner loop can notice the other list
                        // becoming current while it drains.
                        int crt_idx = 0;
                        lock (lockObjFrameBuffersSwitch)
                        {
                            crt_idx = FrameBuffersAccessibleIdx;
                        }
                        while (FrameBuffers[FrameBuffersAccessibleIdx].Count > 0)
                        {
                            if (ct.IsCancellationRequested) { break; }
                            // After a switch, the pacing reference and stopwatch are reset, so the
                            // first frame of the new list is shown at once instead of being timed
                            // against a frame from the old one.
                            if (crt_idx != FrameBuffersAccessibleIdx)
                            {
                                // 読出し中にバッファが切替わった、
                                System.Diagnostics.Trace.WriteLine("switch buffer detected.");
                                prevFrameTime = DateTime.MinValue;
                                swForSleep.Stop();
                                swForSleep.Reset();
                                break;  // while ()
                            }
                            // 表示用データ取出し
                            bool isEmpty = false;
                            // The head frame's fields are copied under the lock and the entry is
                            // removed, so the bitmap handle now belongs to this loop until it is
                            // stored or deleted.
                            FrameInfo toDisp = new FrameInfo();
                            lock (lockObjFrameBuffersSwitch)
                            {
                                if (FrameBuffers[FrameBuffersAccessibleIdx].Count > 0)
                                {
                                    FrameInfo cp = FrameBuffers[FrameBuffersAccessibleIdx][0];
                                    toDisp.frame = cp.frame;
                                    toDisp.frameTime = cp.frameTime;
                                    toDisp.cameraID = cp.cameraID;
                                    toDisp.width = cp.width;
                                    toDisp.height = cp.height;
                                    FrameBuffers[FrameBuffersAccessibleIdx].RemoveAt(0);
                                    // isEmpty marks the last frame of the list; after it is shown
                                    // the inner loop ends and the outer loop decides whether to
                                    // switch lists.
                                    if (FrameBuffers[FrameBuffersAccessibleIdx].Count == 0)
                                    {
                                        isEmpty = true;
                                    }
                                }
                                else
                                {
                                    break;  // while ()
                                }
                            }
                            if (prevFrameTime != DateTime.MinValue)
                            {
                                // The reference frame and stopwatch are moved only when the list
                                // empties, so every frame in a burst is timed from the same
                                // reference. With frames at +100 and +200 ms after it, the first
                                // sleeps about 100 ms and the second about 200 ms minus the
                                // elapsed time.
                                int diff_msec = (int)(toDisp.frameTime - prevFrameTime).TotalMilliseconds;

                                elapsed_msec = swForSleep.ElapsedMilliseconds;

                                // Sleep request = timestamp gap minus real time already spent.
                                // Example: a gap of 100 ms with 30 ms elapsed gives 70, passed to
                                // usleep as 70000 microseconds.
                                int convflameinterval = diff_msec - (int)elapsed_msec;
                                // Debug trace of each gap with its sleep request in brackets,
                                // emitted every DebuggingFrameTimeDiffAndSleep frames.
                                if (DebuggingFrameTimeDiffAndSleep > 0)
                                {
                                    strFrameTimeDiffAndSleep += diff_msec;
                                    strFrameTimeDiffAndSleep += "(" + convflameinterval + ")";
                                    strFrameTimeDiffAndSleep += ",";
                                    ++cntFrameTimeDiffAndSleep;
                                    if (cntFrameTimeDiffAndSleep >= DebuggingFrameTimeDiffAndSleep)
                                    {
                                        System.Diagnostics.Trace.WriteLine("ShowImageManageTask frame diff(sleep req) : " + strFrameTimeDiffAndSleep);
                                        strFrameTimeDiffAndSleep = string.Empty;
                                        cntFrameTimeDiffAndSleep = 0;
                                    }
                                }

                                if (DebuggingSleepingTime > 0)
                                {
                                    swSleepingTime.Restart();
                                }
                                // Requests over 2000 ms, and requests of zero or less, are only
                                // traced and not slept, so a large timestamp jump or a late frame
                                // is displayed at once.
                                if (convflameinterval > 2000)
                                {
                                    System.Diagnostics.Trace.WriteLine("not call Sleep(" + convflameinterval.ToString() + ")"
                                            + "(diff:" + diff_msec
                                            + ",elapsed:" + elapsed_msec + ")");
                                }
                                else if (convflameinterval > 0)
                                {
                                    UA.Func.usleep(convflameinterval * 1000);//ミリ秒をマイクロ秒に指定
                                }
                                else
                                {
                                    System.Diagnostics.Trace.WriteLine("not call Sleep(" + convflameinterval.ToString() + ")"
                                        + "(diff:" + diff_msec
                                        + ",elapsed:" + elapsed_msec + ")");;
                                }
                                // Debug record of the time actually spent in the sleep step next
                                // to the requested value, traced every DebuggingSleepingTime
                                // frames.
                                if (DebuggingSleepingTime > 0)
                                {
                                    swSleepingTime.Stop();
                                    strSleepingTime += swSleepingTime.ElapsedMilliseconds.ToString();
                                    strSleepingTime += "(" + convflameinterval + ")";
                                    strSleepingTime += ", ";
                                    ++cntSleepingTime;
                                    if (cntSleepingTime >= DebuggingSleepingTime)
                                    {
                                        System.Diagnostics.Trace.WriteLine("SleepingTime (reqired) [ms] : " + strSleepingTime);
                                        strSleepingTime = string.Empty;
                                        cntSleepingTime = 0;
                                    }
                                }
                                // Only the last frame of a list becomes the new reference,
                                // matching the pacing rule described above.
                                if (isEmpty)
                                {
                                    prevFrameTime = toDisp.frameTime;
                                    swForSleep.Restart();
                                }
                            }
                            else
                            {
                                prevFrameTime = toDisp.frameTime;
                                swForSleep.Restart();
                            }

                            //表示データセット
                            if (MonitorInfoList.Count < 1)
                            {
                                // Single view: the previously shown bitmap is deleted and replaced
                                // by this frame's handle, so DispImage owns exactly one bitmap at
                                // a time.
                                UA.EnterCriticalSection(ref CritDispImage);
                                try
                                {
                                    if (DispImage != System.IntPtr.Zero)
                                    {
                                        UA.DeleteObject(DispImage);
                                        DispImage = System.IntPtr.Zero;
                                    }
                                    DispImage = toDisp.frame;
                                }
                                finally
                                {
                                    UA.LeaveCriticalSection(ref CritDispImage);
                                }
                                // Frame time and resolution are published after the image swap,
                                // outside CritDispImage.
                                _FrameTime = toDisp.frameTime.ToString(YYYYMMDDHHMMSSFFF);
                                _ResolutionWidth = toDisp.width;
                                _ResolutionHeight = toDisp.height;
                                LastDispTime = DateTime.UtcNow;
                            }
                            else
                            {
                                // With monitors, every entry showing this camera gets the frame.
                                // The first match takes the frame handle itself and later matches
                                // take the handle returned by CopyImage, so each entry deletes
                                // only its own old bitmap.
                                int hitCount = 0;
                                for (int i = 0; i < MonitorInfoList.Count; i++)
                                {
                                    UserVIAPI.MonitorInfoInternal mi = MonitorInfoList[i];
                                    if (toDisp.cameraID == mi.BaseInfo.CameraID)
                                    {
                                        ++hitCount;
                                        UA.EnterCriticalSection(ref CritDispImage);
                                        try
                                        {
                                            if (mi.DispImage != System.IntPtr.Zero)
                                            {
                                                UA.DeleteObject(mi.DispImage);
                                                mi.DispImage = System.IntPtr.Zero;
                                            }
                                            mi.DispImage = (hitCount == 1) ? toDisp.frame : UA.CopyImage(toDisp.frame, UA.IMAGE_BITMAP, 0, 0, UA.LR_CREATEDIBSECTION);
                                            // mi is written back to MonitorInfoList[i] after the
                                            // image change and again after the time and resolution
                                            // updates.
                                            MonitorInfoList[i] = mi;
                                        }
                                        finally
                                        {
                                            UA.LeaveCriticalSection(ref CritDispImage);
                                        }
                                        mi.LastDispTime = DateTime.UtcNow;
                                        mi.BaseInfo.FrameTime = toDisp.frameTime.ToString(YYYYMMDDHHMMSSFFF);
                                        mi.BaseInfo.ResolutionHeight = toDisp.height;
                                        mi.BaseInfo.ResolutionWidth = toDisp.width;
                                        MonitorInfoList[i] = mi;
                                    }
                                }
                                // No monitor shows this camera, so the bitmap has no owner and is
                                // deleted here.
                                if (hitCount == 0)
                                {
                                    UA.DeleteObject(toDisp.frame);
                                }
                                // ShowImageTask uses this id to choose which monitor windows to
                                // redraw.
                                DispImage_CameraID = toDisp.cameraID;
                            }
                            // Wakes ShowImageTask; drawing happens on that thread, so this loop
                            // can go straight on to the next frame's sleep.
                            areShowImage.Set();

                            // Debug record of the interval between successive display updates,
                            // traced every DebuggingDispImageSetInterval frames.
                            if (DebuggingDispImageSetInterval > 0)
                            {
                                swDispImageSetInterval.Stop();

                                strDispImageSetInterval += swDispImageSetInterval.ElapsedMilliseconds.ToString();
                                strDispImageSetInterval += ", ";
                                ++cntDispImageSetInterval;
                                if (cntDispImageSetInterval >= DebuggingDispImageSetInterval)
                                {
                                    System.Diagnostics.Trace.WriteLine("DispImageSetInterval [ms] : " + strDispImageSetInterval);
                                    strDispImageSetInterval = string.Empty;
                                    cntDispImageSetInterval = 0;
                                }
                                swDispImageSetInterval.Restart();
                            }

                            // Leaving after the last frame lets the outer loop re-read
                            // FrameBuffersAccessibleIdx and switch to the other list if it has
                            // frames.
                            if (isEmpty)
                            {
                                break;  // while ()
                            }
                        } // while (FrameBuffers[FrameBuffersAccessibleIdx].Count > 0)
                    }
                    else
                    {
                        // The current list is empty: under the lock, the other list becomes
                        // current if it holds frames; otherwise the loop sleeps 1000 microseconds
                        // before polling again.
                        lock (lockObjFrameBuffersSwitch)
                        {
                            int crt_idx;
                            if (FrameBuffersAccessibleIdx == 0)
                            {
                                crt_idx = 1;
                            }
                            else
                            {
                                crt_idx = 0;
                            }
                            if (FrameBuffers[crt_idx].Count > 0)
                            {
                                FrameBuffersAccessibleIdx = crt_idx;
                            }
                            else
                            {
                                UA.Func.usleep(1000);
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Exceptions are traced and the loop continues, so one bad frame does not stop
                    // display; only cancellation ends the task.
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                }
            }
            System.Diagnostics.Trace.WriteLine("UserVIAPI.ShowImageManageTask End");
        }

        /// <summary>
        /// 表示データを画面に表示するスレッド
        /// ShowImageManageTask()で、表示データの時間間隔調整後に設定、通知する。
        /// </summary>
        /// <param name="ct"></param>
        /// <param name="hWnd"></param>
        private void ShowImageTask(CancellationToken ct, IntPtr hWnd)
        {
            System.Diagnostics.Trace.WriteLine("UserVIAPI.ShowImageTask Start");
            while (!ct.IsCancellationRequested)
            {
                // The one-second timeout lets the loop check the cancellation token at least once
                // a second even when no frames arrive.
                if (areShowImage.WaitOne(1000))
                {
                    if (ct.IsCancellationRequested)
                    {
                        break;
                    }
                    if (DebuggingShowImageElapsed > 0)
                    {
                        swShowImageElapsed.Restart();
                    }
                    // Single view draws DispImage into hWnd; with monitors, each entry whose
                    // CameraID equals DispImage_CameraID is drawn into its own window with its own
                    // bitmap.
                    if (MonitorInfoList.Count < 1)
                    {
                        IntPtr dc = UA.GetDC(hWnd);
                        ShowImage(dc, hWnd, ref DispImage);
                        UA.ReleaseDC(hWnd, dc);
                    }
                    else
                    {
                        for (int i = 0; i < MonitorInfoList.Count; i++)
                        {
                            // CritDispImage is held while an entry is read and drawn, so the
                            // manage task cannot replace that entry's bitmap during the draw;
                            // ShowImage enters the same section again inside.
                            UA.EnterCriticalSection(ref CritDispImage);
                            try
                            {
                                UserVIAPI.MonitorInfoInternal mi = MonitorInfoList[i];
                                if (DispImage_CameraID == mi.BaseInfo.CameraID)
                                {
                                    IntPtr dc = UA.GetDC(mi.BaseInfo.WindowHandle);
                                    ShowImage(dc, mi.BaseInfo.WindowHandle, ref mi.DispImage);
                                    UA.ReleaseDC(mi.BaseInfo.WindowHandle, dc);
                                }
                            }
                            finally
                            {
                                UA.LeaveCriticalSection(ref CritDispImage);
                            }
                        }
                    }
                    // The Reset comes after drawing, so a Set made while drawing was in progress
                    // is cleared; the newer image is shown on the next signal rather than by an
                    // extra pass.
                    areShowImage.Reset();

                    // Debug record of how long one drawing pass took, traced every
                    // DebuggingShowImageElapsed passes.
                    if (DebuggingShowImageElapsed > 0)
                    {
                        swShowImageElapsed.Stop();
                        strShowImageElapsed += swShowImageElapsed.ElapsedMilliseconds.ToString();
                        strShowImageElapsed += ", ";
                        ++cntShowImageElapsed;
                        if (cntShowImageElapsed >= DebuggingShowImageElapsed)
                        {
                            System.Diagnostics.Trace.WriteLine("ShowImage elapsed [ms] : " + strShowImageElapsed);
                            strShowImageElapsed = string.Empty;
                            cntShowImageElapsed = 0;
                        }
                        swShowImageElapsed.Restart();
                    }
                }
            }
            System.Diagnostics.Trace.WriteLine("UserVIAPI.ShowImageTask End");
        }
        #endregion

        #region Utility
        #region マウス操作共通関数
        /// <summary>
        /// マウスイベント引数をVIScrのマウスタイプに変換（左右同時の場合優先する側）
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private short ToMouseEventButtonTypeWithLR(System.Windows.Forms.MouseEventArgs e)
        {
            const short LEFT = 1;
            const short RIGHT = 2;
            const short MENU = 3;
            const short CENTER = 4;

            short res = 0;

            // e.Button is the button that raised the event, while Control.MouseButtons is the live
            // state of all buttons. Pressing left while right is held, or right while left is
            // held, gives MENU (3).
            if ((e.Button & System.Windows.Forms.MouseButtons.Left) != 0x0)
            {
                if ((System.Windows.Forms.Control.MouseButtons & System.Windows.Forms.MouseButtons.Right) != 0x0)
                {
                    res = MENU;
                }
                else
                {
                    res = LEFT;
                }
            }
            else if ((e.Button & System.Windows.Forms.MouseButtons.Right) != 0x0)
            {
                if ((System.Windows.Forms.Control.MouseButtons & System.Windows.Forms.MouseButtons.Left) != 0x0)
                {
                    res = MENU;
                }
                else
                {
                    res = RIGHT;
                }
            }
            else if ((e.Button & System.Windows.Forms.MouseButtons.Middle) != 0x0)
            {
                // Middle maps to CENTER (4) only when neither left nor right is set in e.Button;
                // no matching button gives 0.
                res = CENTER;
            }
            return res;
        }

        /// <summary>
        /// マウスイベント引数をVIScrのマウスタイプに変換
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private short ToMouseEventButtonType(System.Windows.Forms.MouseEventArgs e)
        {
            const short LEFT = 1;
            const short RIGHT = 2;
            const short CENTER = 4;

            short res = 0;

            // Left takes priority over right and right over middle when e.Button carries several
            // flags; the other buttons held down are ignored here, unlike the WithLR variant.
            if ((e.Button & System.Windows.Forms.MouseButtons.Left) != 0x0)
            {
                res = LEFT;
            }
            else if ((e.Button & System.Windows.Forms.MouseButtons.Right) != 0x0)
            {
                res = RIGHT;
            }
            else if ((e.Button & System.Windows.Forms.MouseButtons.Middle) != 0x0)
            {
                res = CENTER;
            }
            return res;
        }

        /// <summary>
        /// キー入力からマウスイベントのシフト状態に変換
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private short ToMouseEventShiftType()
        {
            const short NONE = 0;
            const short SHIFT = 1;
            const short CTRL = 2;
            const short SHIFTCTRL = 3;

            short res = NONE;

            // Reads the live Control.ModifierKeys rather than a parameter; Shift and Control
            // together give 3, Shift alone 1, Control alone 2, neither 0, and Alt is ignored.
            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0x0
                && (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0x0)
            {
                res = SHIFTCTRL;
            }
            else if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0x0)
            {
                res = SHIFT;
            }
            else if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0x0)
            {
                res = CTRL;
            }
            return res;
        }
        #endregion

        #region 座標系変換
        /// <summary>
        /// 数値の上位ワードを返す
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        private int HIWORD(int w)
        {
            // The mask removes the sign bits the arithmetic shift would carry in. For 0x00120034
            // the result is 0x12; for -1 it is 0xffff.
            return ((w >> 16) & 0xffff);
        }
        /// <summary>
        /// 数値の下位ワードを返す
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        private int LOWORD(int w)
        {
            // For 0x00120034 the result is 0x34; the result is always in the range 0 to 65535.
            return (w & 0xffff);
        }
        #endregion

        #region 座標系変換

        private int SpeedToPlaySpeedVal(int property)
        {
            int value = 0;
            // This check relies on the numeric order of PlaySpeedType: any value below x1 maps to
            // 1, x1 to x16 map to 1, 2, 4, 8 and 16, and any other value maps to 16.
            if (property < (int)UserVIAPI.PlaySpeedType.x1)
            {
                value = 1;
            }
            else if (property == (int)UserVIAPI.PlaySpeedType.x1)
            {
                value = 1;
            }
            else if (property == (int)UserVIAPI.PlaySpeedType.x2)
            {
                value = 2;
            }
            else if (property == (int)UserVIAPI.PlaySpeedType.x4)
            {
                value = 4;
            }
            else if (property == (int)UserVIAPI.PlaySpeedType.x8)
            {
                value = 8;
            }
            else if (property == (int)UserVIAPI.PlaySpeedType.x16)
            {
                value = 16;
            }
            else
            {
                value = 16;
            }
            return value;
        }

        private DateTime String2DateTimeLocal(string datetimestring)
        {
            bool isutc = false;
            // Any "U" in the string marks it as UTC, and every "U" is replaced by a space before
            // parsing with the current culture. Parse throws on unparseable or null input and
            // nothing here catches it.
            if (datetimestring.IndexOf("U") >= 0)
            {
                isutc = true;
                datetimestring = datetimestring.Replace("U", " ");
            }
            DateTime dt = DateTime.Parse(datetimestring);
            if (isutc == true)
            {
                // The parsed value has Unspecified kind, which ToLocalTime treats as UTC, so a "U"
                // string is converted to local time and any other string is returned as parsed.
                return dt.ToLocalTime();
            }
            else
            {
                return dt;
            }
        }
        private DateTime String2DateTimeUTC(string datetimestring)
        {
            bool isutc = false;
            if (datetimestring.IndexOf("U") >= 0)
            {
                isutc = true;
                datetimestring = datetimestring.Replace("U", " ");
            }
            // The opposite of String2DateTimeLocal: a "U" string is returned as parsed, while any
            // other string goes through ToUniversalTime, which treats Unspecified values as local
            // time.
            DateTime dt = DateTime.Parse(datetimestring);
            if (isutc == true)
            {
                return dt;
            }
            else
            {
                return dt.ToUniversalTime();
            }
        }

        private double GetServerTimeZone()
        {
            // The default is the local zone's base offset in minutes, without daylight saving, and
            // is used when there is no server info or its text cannot be parsed.
            double serverZone = System.TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes;

            try
            {
                if (viServerInfo != null)
                {
                    // The server text is split on ";" with empty items dropped, and the second
                    // item is parsed as a double. For example "A;540" gives 540, which
                    // StartPlaybackStream adds as minutes; an unparseable second item keeps the
                    // local default.
                    string[] TZItems = viServerInfo.TimeZoneInfo.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    if ((TZItems != null) && (TZItems.Length >= 2))
                    {
                        double serverZoneFromStringValue = 0;
                        if (double.TryParse(TZItems[1], out serverZoneFromStringValue) == true)
                        {
                            serverZone = serverZoneFromStringValue;
                        }
                    }

                }
            }
            catch (Exception ex)
            {

                System.Diagnostics.Trace.WriteLine(ex.ToString());

            }
            return serverZone;
        }

        private void PlaySub(uint CameraID, DateTime PlayStartDT, DateTime SearchStartDT, DateTime SearchEndDT, bool isGoToLast)
        {
            // The list is cleared first so searchForPlay fills it with results for this request
            // only; the two calls differ only in their last argument, which follows isGoToLast.
            MetaDataList.Clear();
            if (isGoToLast)
            {
                searchForPlay((int)CameraID, SearchStartDT, SearchEndDT, MetaDataList, MetaDataList_NoEndCut, Direction, Speed, false, true);
            }
            else
            {
                searchForPlay((int)CameraID, SearchStartDT, SearchEndDT, MetaDataList, MetaDataList_NoEndCut, Direction, Speed, false, false);
            }
            if (MetaDataList.Count > 0)
            {
                // Going to the last recording starts playback GoToLastGoBackInterval seconds
                // before the end of the last result. With an EndTime of 10:00:30 and an interval
                // of 10, playback starts at 10:00:20.
                if (isGoToLast)
                {
                    UserVIAPI.MetaData md = MetaDataList[MetaDataList.Count - 1];
                    PlayStartDT = md.EndTime.AddSeconds(-GoToLastGoBackInterval);
                }
                // PlayNow, FrameTime and the state are set before the stream starts, so status
                // reads during start-up already show the new position.
                PlayNow = PlayStartDT;
                FrameTime = PlayNow.ToString(YYYYMMDDHHMMSSFFF);
                NextPlayingEventTime.isValid = false;
                RequireFirstGetNextRecordEventTimeStartEnd = -1;
                myStateChange(MyStateType.PLAY_GOING);
                // Only the requested camera is streamed, always at speed 1 on start, and the timer
                // is started after the stream request whatever its result.
                StartPlaybackStream(new int[] { (int)CameraID }, PlayStartDT, 1);//startするときは１で始める
                TimerPlaybackNeedSleepClear.Start();
            }
            else
            {
                // No recording was found: the position still moves to the requested time, an end
                // RecordStatus is raised with no next time (MinValue becomes an empty string), and
                // the state becomes PLAY_END.
                PlayNow = PlayStartDT;
                FrameTime = PlayNow.ToString(YYYYMMDDHHMMSSFFF);
                setEventRecordStatus(RecordStatus.recTypeValue.end, PlayStartDT, DateTime.MinValue);
                myStateChange(MyStateType.PLAY_END);
            }
        }

        /// <summary>
        /// 引数で指定されたカメラの再生を開始
        /// </summary>
        /// <param name="CamIDs"></param>
        /// <param name="StartDT">サーバ時間</param>
        private int StartPlaybackStream(int[] CamIDs, DateTime StartDT, float Speed = 1)
        {
            string cams = "[" + string.Join(",", CamIDs) + "]";
            System.Diagnostics.Trace.WriteLine("Lib_VIAPI.UserVIAPI.StartPlaybackStream(" + cams.ToString() + "," + StartDT.ToString() + "," + Speed + ")");
            int ret = 0;
            // Without a server object nothing is stopped or sent, PlayNow is left unchanged and 0
            // is returned.
            if (viServer != null)
            {
                // The frame-to-frame stopwatch is stopped and any pending wait is cancelled before
                // the new stream starts; the cancellation source is neither disposed nor replaced
                // here.
                swFrameToFrame.Stop();
                if (ctsWatingFrameToFrame != null)
                {
                    ctsWatingFrameToFrame.Cancel(true);
                }
                // PlayNow keeps the unshifted time; only the value sent to the server is moved by
                // the server offset, e.g. +540 minutes adds nine hours.
                PlayNow = StartDT;
                double svrzone = GetServerTimeZone();
                StartDT = StartDT.AddMinutes(svrzone);
                ret = viServer.StartPlaybackStream(CamIDs, StartDT, Speed);
                // A negative return is reported through the APIError event and also returned, so
                // callers can act on it as well.
                if (ret < 0)
                {
                    setEventError(ErrorType.APIError, "[VIScr.StartPlaybackStream return(" + ret.ToString() + ")]", null);
                }
            }
            return ret;
        }

        #endregion
        #endregion
    }
}
