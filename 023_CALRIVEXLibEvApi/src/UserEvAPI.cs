/*
 * Wraps a native video library, reached through evHandle and Library, for a WinForms control. It
 * saves the current frame as BMP or JPEG, paints a display window black, fits the picture
 * rectangle inside a window, sends pan/tilt/zoom and preset commands, lists audio streams and
 * picks which monitor's audio is received. Most public methods first call themselves again on the
 * UI thread through Invoke when needed, then check that evHandle is set. If MonitorInfoList is
 * empty, the control's own window and the non-Ex library calls are used. Otherwise the first entry
 * whose BaseInfo.Current is set supplies the camera ID and window handle. Failures return whatever
 * setEventError returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CALRIVEX.Lib.EvApi
{
    public partial class UserEvAPI : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Picks the save path from the extension and returns 0 on success. Any extension other
        /// than .bmp or the JPEG variants falls through to return 0 without writing anything. The
        /// same happens when a size query reports zero bytes, or when multi-image mode has no
        /// Current entry.
        /// </summary>
        public int SaveImage(string FileName)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Runs the whole method again on the thread that owns the control and unboxes
                    // its int result, so every later step runs on the UI thread.
                    return (int)this.Invoke(new Func<string, int>(SaveImage), FileName);
                }

                System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.SaveImage(" + FileName + ")");

                if (evHandle == IntPtr.Zero)
                {
                    // Exception Process.
                    return setEventError(ErrorType.NotOpenedYet, "[SaveImage]", null, null);
                }

                // A null FileName throws here, and the catch below turns that into an Exception
                // error.
                if (FileName.Length < 1)
                {
                    return setEventError(ErrorType.ParameterError, "Filename is empty.", null, null);
                }

                // Despite the variable name, this holds the extension. For example, "C:\img\shot"
                // gives "", which is rejected before any library call.
                string filedir = System.IO.Path.GetExtension(FileName);
                if (filedir.Length < 1)
                {
                    return setEventError(ErrorType.ParameterError, "Not found file ext. [" + FileName + "]", null, null);
                }

                int ret = 0;
                // A bare name such as "shot.bmp" gives an empty directory, which Directory.Exists
                // reports as missing, so such names fail with DirectoryNotExist.
                string path = System.IO.Path.GetDirectoryName(FileName);
                string ext = System.IO.Path.GetExtension(FileName);

                if (System.IO.Directory.Exists(path) == false)
                {
                    return setEventError(ErrorType.DirectoryNotExist, "[" + path + "]", null, null);
                }

                // The third argument true makes the comparison ignore case, so ".BMP" is accepted
                // as well.
                if (string.Compare(ext, ".bmp", true) == 0)
                {
                    // Save BMP format.
                    if (MonitorInfoList.Count < 1)
                    {
                        // Not Multi-Image Mode.
                        if (System.IO.File.Exists(FileName))
                        {
                            // If the file already exists, delete it beforehand.
                            System.IO.File.Delete(FileName);
                        }
                        // In single-image mode the library writes the file itself. Deleting any
                        // existing file just before makes the save replace it. A return of 1 is
                        // treated as failure.
                        ret = Library.EVAPI_SaveDib(evHandle, FileName);
                        if (ret == 1)
                        {
                            return setEventError(ErrorType.APIError, "[EVAPI_SaveDib]", null, null);
                        }
                    }
                    else
                    {
                        // Multi-Image Mode.
                        for (int i = 0; i < MonitorInfoList.Count; i++)
                        {
                            MonitorInfoInternal MonitorInfo = MonitorInfoList[i];
                            if (MonitorInfo.BaseInfo.Current)
                            {
                                Bitmap bitmap = null;
                                dib_header_t dib_header = new dib_header_t();
                                int bufferSize = 0;
                                // Queries the size first by passing a null buffer of length 0. A
                                // positive result is the byte count needed, and dib_header is
                                // filled. A negative result is an error, and zero leaves bitmap
                                // null so nothing is saved.
                                ret = Library.EVAPI_GetDibEx(evHandle, MonitorInfo.BaseInfo.CameraID, IntPtr.Zero, 0, ref dib_header);
                                if (ret > 0)
                                {
                                    bufferSize = ret;
                                    // BitmapBuffer is kept between calls and resized to the
                                    // reported size each time. It stays allocated after the method
                                    // returns and is shared with the JPEG path.
                                    if (BitmapBuffer == IntPtr.Zero)
                                    {
                                        BitmapBuffer = Marshal.AllocHGlobal(bufferSize);
                                    }
                                    else
                                    {
                                        BitmapBuffer = Marshal.ReAllocHGlobal(BitmapBuffer, (IntPtr)bufferSize);
                                    }
                                    // The second call fills the buffer, and only a return of 0
                                    // counts as success. A positive return leaves bitmap null, so
                                    // nothing is saved.
                                    if ((ret = Library.EVAPI_GetDibEx(evHandle, MonitorInfo.BaseInfo.CameraID, BitmapBuffer, (uint)bufferSize, ref dib_header)) == 0)
                                    {
                                        // The stride is width * 3, so each row is taken as packed
                                        // 24-bit pixels: width 640 gives 1920 bytes per row. The
                                        // header height is negated, so a height of -480 yields a
                                        // 480-row bitmap. The Bitmap wraps BitmapBuffer without
                                        // copying, so the buffer must not change before Save.
                                        bitmap = new Bitmap(dib_header.width, (-1) * dib_header.height, dib_header.width * 3, System.Drawing.Imaging.PixelFormat.Format24bppRgb, BitmapBuffer);
                                    }
                                    else if (ret < 0)
                                    {
                                        return setEventError(ErrorType.APIError, "[EVAPI_GetDib]", null, null);
                                    }
                                }
                                else if (ret < 0)
                                {
                                    return setEventError(ErrorType.APIError, "[EVAPI_GetDib]", null, null);
                                }
                                if (bitmap != null)
                                {
                                    bitmap.Save(FileName);
                                }
                                bitmap = null;
                                // Only the first entry with Current set is saved. The loop stops
                                // here even if that entry produced no bitmap.
                                break;
                            }
                        }
                    }
                }
                else if (string.Compare(ext, ".jpg", true) == 0 || string.Compare(ext, ".jpeg", true) == 0 || string.Compare(ext, ".jpe", true) == 0 || string.Compare(ext, ".jfif", true) == 0 || string.Compare(ext, ".jfi", true) == 0 || string.Compare(ext, ".jif", true) == 0)
                {
                    // Save JPEG format.
                    Bitmap bitmap = null;
                    dib_header_t dib_header = new dib_header_t();
                    int bufferSize = 0;
                    // The camera ID from the size query is kept so that the fill call below
                    // targets the same camera.
                    uint CameraID = 0;
                    // Single-image mode uses EVAPI_GetDib, which takes no camera ID. In
                    // multi-image mode with no Current entry, ret stays 0 and no file is written.
                    if (MonitorInfoList.Count < 1)
                    {
                        // Not Multi-Image Mode.
                        ret = Library.EVAPI_GetDib(evHandle, IntPtr.Zero, 0, ref dib_header);
                    }
                    else
                    {
                        // Multi-Image Mode.
                        for (int i = 0; i < MonitorInfoList.Count; i++)
                        {
                            MonitorInfoInternal MonitorInfo = MonitorInfoList[i];
                            if (MonitorInfo.BaseInfo.Current)
                            {
                                CameraID = MonitorInfo.BaseInfo.CameraID;
                                ret = Library.EVAPI_GetDibEx(evHandle, CameraID, IntPtr.Zero, 0, ref dib_header);
                                break;
                            }
                        }
                    }
                    // The same size, allocate, fill sequence as the BMP branch, with the same
                    // return-code meanings: a positive size, 0 on fill success, negative on error.
                    if (ret > 0)
                    {
                        bufferSize = ret;
                        if (BitmapBuffer == IntPtr.Zero)
                        {
                            BitmapBuffer = Marshal.AllocHGlobal(bufferSize);
                        }
                        else
                        {
                            BitmapBuffer = Marshal.ReAllocHGlobal(BitmapBuffer, (IntPtr)bufferSize);
                        }
                        // The same mode test as above chooses the fill call that matches the
                        // earlier size query.
                        int ret2 = 0;
                        if (MonitorInfoList.Count < 1)
                        {
                            ret2 = Library.EVAPI_GetDib(evHandle, BitmapBuffer, (uint)bufferSize, ref dib_header);
                        }
                        else
                        {
                            ret2 = Library.EVAPI_GetDibEx(evHandle, CameraID, BitmapBuffer, (uint)bufferSize, ref dib_header);
                        }
                        if (ret2 == 0)
                        {
                            bitmap = new Bitmap(dib_header.width, (-1) * dib_header.height, dib_header.width * 3, System.Drawing.Imaging.PixelFormat.Format24bppRgb, BitmapBuffer);
                        }
                        else if (ret2 < 0)
                        {
                            return setEventError(ErrorType.APIError, "[EVAPI_GetDib]", null, null);
                        }
                    }
                    else if (ret < 0)
                    {
                        return setEventError(ErrorType.APIError, "[EVAPI_GetDib]", null,null);
                    }
                    if (bitmap != null)
                    {
                        // The JPEG encoder is named explicitly rather than left to the file name.
                        bitmap.Save(FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    bitmap = null;
                }

                return 0;
            }
            catch (Exception e)
            {
                // Any exception goes through setEventError, including a bad header size rejected
                // by the Bitmap constructor and I/O failures in Save.
                return setEventError(ErrorType.Exception, e.ToString(), null, null);
            }
        }
        /// <summary>
        /// Paints the client area of the active window black. It does not check evHandle.
        /// </summary>
        public int ClearImage()
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<int>(ClearImage));
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.ClearImage()");

            // Single-image mode paints the control itself. In multi-image mode only the first
            // entry with Current set is painted.
            if (MonitorInfoList.Count < 1)
            {
                // Single-Image Mode.
                return ClearImageMain(this.Handle);
            }
            else
            {
                // Multi-Image Mode.
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    MonitorInfoInternal MonitorInfo = MonitorInfoList[i];
                    if (MonitorInfo.BaseInfo.Current)
                    {
                        return ClearImageMain(MonitorInfo.BaseInfo.WindowHandle);
                    }
                }
                // With monitors registered but none marked Current, nothing is painted and 0 is
                // returned.
                return 0;
            }
            
        }

        /// <summary>
        /// Gets a device context for the window, fills its whole client rectangle with the stock
        /// black brush, releases the context and returns 0.
        /// </summary>
        private int ClearImageMain(IntPtr WindowHandle)
        {
            PaInvokeDeclarationWin32.RECT rc;
            IntPtr hdc = PaInvokeDeclarationWin32.GetDC(WindowHandle);
            if (hdc == IntPtr.Zero)
            {
                return setEventError(ErrorType.APIError, "[GetDC]", null, null);
            }
            PaInvokeDeclarationWin32.GetClientRect(WindowHandle, out rc);
            // Stock objects belong to the system, so this brush is never deleted here.
            IntPtr hWhite = PaInvokeDeclarationWin32.GetStockObject(PaInvokeDeclarationWin32.StockObjects.BLACK_BRUSH);
            if (hWhite == IntPtr.Zero)
            {
                return setEventError(ErrorType.APIError, "[GetStockObject]", null, null);
            }
            if (PaInvokeDeclarationWin32.FillRect(hdc, ref rc, hWhite) == 0)
            {
                return setEventError(ErrorType.APIError, "[FillRect]", null, null);
            }
            PaInvokeDeclarationWin32.ReleaseDC(WindowHandle, hdc);
            return 0;
        }

        /// <summary>
        /// Computes the inclusive rectangle, inside the window's client area, where the frame is
        /// centered at its own aspect ratio. It stores the result in the control's PicturePos
        /// fields, or in the Current monitor entry. It does not go through Invoke.
        /// </summary>
        public int GetPicturePosition()
        {
            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.GetPicturePosition()");

            try
            {
                if (evHandle == IntPtr.Zero)
                {
                    return setEventError(ErrorType.NotOpenedYet, "[GetPicturePosition]", null, null);
                }

                IntPtr WindowHandle = this.Handle;
                // If monitors are registered but none is Current, the index stays -1. The
                // control's own window and the single-image fields are then used, just as when the
                // list is empty.
                int MonitorInfoIndex = -1;

                if (MonitorInfoList.Count < 1)
                {
                    WindowHandle = this.Handle;
                }
                else
                {
                    // Multi-Image Mode
                    for (int i = 0; i < MonitorInfoList.Count; i++)
                    {
                        MonitorInfoInternal MonitorInfo = MonitorInfoList[i];
                        if (MonitorInfo.BaseInfo.Current)
                        {
                            MonitorInfoIndex = i;
                            WindowHandle = MonitorInfo.BaseInfo.WindowHandle;
                            // The entry's rectangle is zeroed and stored back before any
                            // calculation. If an exception occurs later, the entry is left holding
                            // zeros.
                            MonitorInfo.BaseInfo.PicturePosTopX = 0;
                            MonitorInfo.BaseInfo.PicturePosTopY = 0;
                            MonitorInfo.BaseInfo.PicturePosBottomX = 0;
                            MonitorInfo.BaseInfo.PicturePosBottomY = 0;
                            // The entry is read into a local, changed, and stored back at the same
                            // index. The other writes to MonitorInfoList in this part follow the
                            // same pattern.
                            MonitorInfoList[i] = MonitorInfo;
                            break;
                        }
                    }
                }

                PaInvokeDeclarationWin32.RECT rc;
                PaInvokeDeclarationWin32.GetClientRect(WindowHandle, out rc);

                int DispArea_TopX = 0;
                int DispArea_TopY = 0;
                int DispArea_BottomX = 0;
                int DispArea_BottomY = 0;
                // These start as the client size. If the frame size query below returns 0 or less,
                // the two aspect ratios are equal and the full client area is used.
                int realImageWidth = rc.right - rc.left;
                int realImageHeight = rc.bottom - rc.top;
                dib_header_t dib_header = new dib_header_t();
                int ret = 0;
                if (MonitorInfoIndex < 0)
                {
                    ret = Library.EVAPI_GetDib(evHandle, IntPtr.Zero, 0, ref dib_header);
                }
                else
                {
                    ret = Library.EVAPI_GetDibEx(evHandle, MonitorInfoList[MonitorInfoIndex].BaseInfo.CameraID, IntPtr.Zero, 0, ref dib_header);
                }
                if (ret > 0)
                {
                    realImageWidth = dib_header.width;
                    // Math.Abs accepts the negative header height seen in SaveImage.
                    realImageHeight = Math.Abs(dib_header.height);
                }
                // These are double divisions, so a zero-height area gives Infinity or NaN instead
                // of throwing. With NaN, both comparisons below are false and the equal-size
                // branch runs.
                double imageAspect = realImageWidth / (double)realImageHeight;
                int tmpRectWidth = rc.right - rc.left;
                int tmpRectHeight = rc.bottom - rc.top;
                double screenAspect = tmpRectWidth / (double)tmpRectHeight;
                // Pillarbox case. With a 1000x500 client and a 640x480 frame (1.33 < 2.0), the
                // unused width is 1000 - 500*1.333 = 333.3. That gives TopX 167, BottomX 832, TopY
                // 0 and BottomY 499.
                if (imageAspect < screenAspect)
                {
                    // 縦合わせ
                    double tmpWidth = tmpRectWidth - (tmpRectHeight * imageAspect);
                    // Convert.ToInt32 rounds to the nearest integer, and a tie such as 2.5 goes to
                    // the even value.
                    DispArea_TopX = Convert.ToInt32(tmpWidth / 2.0);
                    DispArea_TopY = 0;
                    DispArea_BottomX = tmpRectWidth - 1 - Convert.ToInt32(tmpWidth / 2.0);
                    DispArea_BottomY = tmpRectHeight - 1;
                }
                else if (imageAspect > screenAspect)
                {
                    // 横合わせ
                    double tmpHeight = tmpRectHeight - (realImageHeight * (tmpRectWidth / (double)realImageWidth));
                    // Letterbox case. With an 800x800 client and a 640x480 frame, the scaled
                    // height is 480*(800/640) = 600. The 200 spare rows give TopY 100 and BottomY
                    // 699.
                    DispArea_TopX = 0;
                    DispArea_TopY = Convert.ToInt32(tmpHeight / 2.0);
                    DispArea_BottomX = tmpRectWidth - 1;
                    DispArea_BottomY = tmpRectHeight - 1 - Convert.ToInt32(tmpHeight / 2.0);
                }
                else
                {
                    // サイズ同じなので拡張なし
                    DispArea_TopX = 0;
                    // With equal aspects, such as an 800x600 client and a 640x480 frame, the
                    // result is 0,0 to 799,599. Bottom coordinates are always size minus one.
                    DispArea_TopY = 0;
                    DispArea_BottomX = tmpRectWidth - 1;
                    DispArea_BottomY = tmpRectHeight - 1;
                }
                System.Diagnostics.Trace.WriteLine("[Info]GetPicturePosition  AreaWidth:" + tmpRectWidth.ToString() + "  AreaHeight:" + tmpRectHeight.ToString() + "  imageWidth:" + realImageWidth.ToString() + "  PicturePosTopX:" + DispArea_TopX.ToString() + "  PicturePosTopY:" + DispArea_TopY.ToString() + "  PicturePosBottomX:" + DispArea_BottomX.ToString() + "  PicturePosBottomY:" + DispArea_BottomY.ToString());

                // The result goes to the same place the window came from: the control's fields, or
                // the selected monitor entry.
                if (MonitorInfoIndex < 0)
                {
                    // Single-Image Mode.
                    PicturePosTopX = DispArea_TopX;
                    PicturePosTopY = DispArea_TopY;
                    PicturePosBottomX = DispArea_BottomX;
                    PicturePosBottomY = DispArea_BottomY;
                }
                else
                {
                    // Multi-Image Mode.
                    MonitorInfoInternal MonitorInfo = MonitorInfoList[MonitorInfoIndex];
                    MonitorInfo.BaseInfo.PicturePosTopX = DispArea_TopX;
                    MonitorInfo.BaseInfo.PicturePosTopY = DispArea_TopY;
                    MonitorInfo.BaseInfo.PicturePosBottomX = DispArea_BottomX;
                    MonitorInfo.BaseInfo.PicturePosBottomY = DispArea_BottomY;
                    MonitorInfoList[MonitorInfoIndex] = MonitorInfo;
                }

                return 0;
            }
            catch (Exception e)
            {
                // Returns the full size if anything is wrong.
                PicturePosTopX = 0;
                PicturePosTopY = 0;
                PicturePosBottomX = 0;
                PicturePosBottomY = 0;
                return setEventError(ErrorType.Exception, e.ToString(), null,null);
            }
        }

        /// <summary>
        /// Records only state in fields. It sets the pause flag, clears any stored sync time and
        /// sets SetFrameSpeedRatio to 0. No library call is made.
        /// </summary>
        public int MultiSyncPause()
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<int>(MultiSyncPause));
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.MultiSyncPause()");

            CalledMultiSyncPause = true;
            MultiSyncTimeString = "";
            SetFrameSpeedRatio = 0;
            return 0;
        }
        /// <summary>
        /// Stores the sync time string for later use. Only null and empty strings are rejected; the
        /// format is not checked here.
        /// </summary>
        public int MultiSyncTime(string syncTime, int isDst)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<string, int, int>(MultiSyncTime), syncTime, isDst);
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.MultiSyncTime(" + syncTime + "," + isDst.ToString() + ")");

            if (syncTime == null)
            {
                return setEventError(ErrorType.ParameterError, "syncTime is null.", null,null);
            }
            if (syncTime.Length < 1)
            {
                return setEventError(ErrorType.ParameterError, "syncTime is empty.", null, null);
            }

            MultiSyncTimeString = syncTime;
            return 0;
        }

        /// <summary>
        /// Converts to whole seconds since UNIX_EPOCH. The subtraction ignores DateTimeKind, and
        /// Convert.ToInt32 rounds fractions to the nearest second. A span beyond the Int32 range
        /// throws OverflowException, which is reported, and 0 is returned.
        /// </summary>
        private int DateTime2UnixTime(DateTime time)
        {
            try
            {
                TimeSpan ts = time - UNIX_EPOCH;
                return Convert.ToInt32(ts.TotalSeconds);
            }
            catch (Exception e)
            {
                setEventError(ErrorType.Exception, e.ToString(), null, null);
                return 0;
            }
        }

        /// <summary>
        /// Adds the seconds to UNIX_EPOCH. If the result falls outside the DateTime range,
        /// AddSeconds throws, the error is reported and UNIX_EPOCH itself is returned.
        /// </summary>
        public DateTime UnixTime2DateTime(long unixtime)
        {
            DateTime epochDateTime;
            try
            {
                epochDateTime = UNIX_EPOCH;
                epochDateTime = epochDateTime.AddSeconds(unixtime);
            }
            catch (Exception e)
            {
                setEventError(ErrorType.Exception, e.ToString(), null, null);
                epochDateTime = UNIX_EPOCH;
            }
            return epochDateTime;
        }

        /// <summary>
        /// Maps a camera ID to its position in the library's camera order. It builds the full list
        /// of IDs on every call and searches it.
        /// </summary>
        public int CameraID2Index(uint CameraID)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<uint, int>(CameraID2Index), CameraID);
            }

            if (evHandle == IntPtr.Zero)
            {
                // Exception Process.
                return setEventError(ErrorType.NotOpenedYet, "[CameraID2Index]", null, null);
            }

            uint NumCameras = Library.EVAPI_NumCameras(evHandle);
            List<uint> CameraIndexList = new List<uint>((int)NumCameras);
            for (uint i = 0; i < NumCameras; i++)
            {
                uint id = Library.EVAPI_GetCameraId(evHandle, i);
                CameraIndexList.Add(id);
            }

            // List.IndexOf gives -1 for an unknown ID. If an ID appears more than once, the first
            // position is returned.
            int index = CameraIndexList.IndexOf(CameraID);
            CameraIndexList = null;
            return index;
        }

        /// <summary>
        /// Looks up the camera ID at an index and returns 0 on both failures, after raising the
        /// error through setEventError.
        /// </summary>
        public uint Index2CameraID(int CameraIndex)
        {
            if (this.InvokeRequired)
            {
                return (uint)this.Invoke(new Func<int, uint>(Index2CameraID),CameraIndex);
            }
            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.CameraIndex(" + CameraIndex.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                // Exception Process.
                setEventError(ErrorType.NotOpenedYet, "[Index2CameraID]", null, null);
                return 0;
            }

            // The library signals a failed lookup with uint.MaxValue, which is never returned to
            // the caller. A negative CameraIndex is cast to a large unsigned index.
            uint CameraID = Library.EVAPI_GetCameraId(evHandle, (uint)CameraIndex);
            if (CameraID == uint.MaxValue)
            {
                // Exception Process.
                setEventError(ErrorType.GetCameraIDError, "", new uint[] { 0 }, new int[] { CameraIndex });
                return 0;
            }
            else
            {
                return CameraID;
            }
        }

        /// <summary>
        /// Parses a date-time string. If it contains "U", every "U" is replaced by a space and the
        /// parsed value is returned unchanged. Otherwise the parsed value is converted with
        /// ToUniversalTime, which treats an Unspecified kind as local time.
        /// </summary>
        private DateTime String2DateTime(string datetimestring)
        {
            try
            {
                bool UReplaced = false;
                if (datetimestring.IndexOf("U") >= 0)
                {
                    UReplaced = true;
                    datetimestring = datetimestring.Replace("U", " ");
                }
                DateTime targetDT = DateTime.Parse(datetimestring);
                if (UReplaced == false)
                {
                    return targetDT.ToUniversalTime();
                }
                else
                {
                    return targetDT;
                }
            }
            catch (Exception e)
            {
                setEventError(ErrorType.Exception, e.ToString(), null, null);
                // Null or unparsable input ends here, and DateTime.MinValue is returned after the
                // error is raised.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Sends one zoom command to the camera at CameraIndex at a fixed zoom speed of 30. It
        /// returns 0 once the ID lookup succeeds, whatever the PTZ calls return.
        /// </summary>
        public int Zoom(uint CameraIndex, int dir)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new DelegateZoom(Zoom), CameraIndex, dir);
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.Zoom(" + CameraIndex.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                // Exception Process.
                return setEventError(ErrorType.NotOpenedYet, "[Zoom]", null, null);
            }

            uint CameraID = Library.EVAPI_GetCameraId(evHandle, CameraIndex);
            if (CameraID == uint.MaxValue)
            {
                // Exception Process.
                return setEventError(ErrorType.GetCameraIDError, "[Zoom]", new uint[] { 0 }, new int[] { (int)CameraIndex });
            }


            // EventTargetCameraID is reset to hold only this camera before the command is sent.
            // Every PTZ method in this part does the same.
            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraID);
            Library.EVAPI_PTZSetZoomSpeed(evHandle, CameraID, 30);
            EVAPI_PTZControl ctrl = EVAPI_PTZControl.PanLeft;
            // dir 6 sends the PanRight value, dir 5 the PanLeft value, and any other value sends
            // Stop. The value is passed to EVAPI_PTZZoom as an int.
            if (dir == 6)
            {
                ctrl = EVAPI_PTZControl.PanRight;
            }
            else if (dir == 5)
            {
                ctrl = EVAPI_PTZControl.PanLeft;
            }
            else
            {
                ctrl = EVAPI_PTZControl.Stop;
            }
            Library.EVAPI_PTZZoom(evHandle, CameraID, (int)ctrl);
            // Each PTZ command in this part is followed by EVAPI_Select with 10.
            Library.EVAPI_Select(evHandle, 10);

            return 0;
        }

        /// <summary>
        /// dir 1 pans with -1 and dir 2 with +1. dir 4 tilts with +1 and dir 3 with -1. dir 0 stops
        /// both axes. Speed is set only for the axis that moves.
        /// </summary>
        public int PanTilt(uint CameraIndex, int dir, int speed)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new DelegatePanTilt(PanTilt), CameraIndex, dir, speed);
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.PanTilt(" + CameraIndex.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                // Exception Process.
                return setEventError(ErrorType.NotOpenedYet, "[PanTilt]", null, null);
            }

            uint CameraID = Library.EVAPI_GetCameraId(evHandle, CameraIndex);
            if (CameraID == uint.MaxValue)
            {
                // Exception Process.
                return setEventError(ErrorType.GetCameraIDError, "[PanTilt]", new uint[] { 0 }, new int[] { (int)CameraIndex });
            }

            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraID);
            if (dir == 1)
            {
                Library.EVAPI_PTZSetPanSpeed(evHandle, CameraID, speed);
                Library.EVAPI_PTZPan(evHandle, CameraID, -1);
                Library.EVAPI_Select(evHandle, 10);
            }
            else if (dir == 2)
            {
                Library.EVAPI_PTZSetPanSpeed(evHandle, CameraID, speed);
                Library.EVAPI_PTZPan(evHandle, CameraID, 1);
                Library.EVAPI_Select(evHandle, 10);
            }
            else if (dir == 4)
            {
                Library.EVAPI_PTZSetTiltSpeed(evHandle, CameraID, speed);
                Library.EVAPI_PTZTilt(evHandle, CameraID, 1);
                Library.EVAPI_Select(evHandle, 10);
            }
            else if (dir == 3)
            {
                Library.EVAPI_PTZSetTiltSpeed(evHandle, CameraID, speed);
                Library.EVAPI_PTZTilt(evHandle, CameraID, -1);
                Library.EVAPI_Select(evHandle, 10);
            }
            else if (dir == 0)
            {
                // Stopping sends pan 0 and then tilt 0, each followed by its own EVAPI_Select
                // call.
                Library.EVAPI_PTZPan(evHandle, CameraID, 0);
                Library.EVAPI_Select(evHandle, 10);
                Library.EVAPI_PTZTilt(evHandle, CameraID, 0);
                Library.EVAPI_Select(evHandle, 10);
            }
            // Any other dir value sends no command. It still replaces EventTargetCameraID and
            // returns 0.
            return 0;
        }

        /// <summary>
        /// Moves the camera to a stored preset number. Only the camera ID lookup can fail; the
        /// library results are not checked.
        /// </summary>
        public int PresetSet(uint CameraIndex, uint presetNo)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new DelegatePresetSet(PresetSet), CameraIndex, presetNo);
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.PresetSet(" + CameraIndex.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                // Exception Process.
                return setEventError(ErrorType.NotOpenedYet, "[PresetSet]", null, null);
            }

            uint CameraID = Library.EVAPI_GetCameraId(evHandle, CameraIndex);
            if (CameraID == uint.MaxValue)
            {
                // Exception Process.
                return setEventError(ErrorType.GetCameraIDError, "[PresetSet]", new uint[] { 0 }, new int[] { (int)CameraIndex });
            }

            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraID);
            Library.EVAPI_PTZGotoPreset(evHandle, CameraID, presetNo);
            Library.EVAPI_Select(evHandle, 10);

            return 0;
        }

        /// <summary>
        /// Stores the camera's current position as a preset.
        /// </summary>
        public int PresetReg(uint CameraIndex, uint presetNo)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new DelegatePresetReg(PresetReg), CameraIndex, presetNo);
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.PresetSet(" + CameraIndex.ToString() + ")");

            if (evHandle == IntPtr.Zero)
            {
                // Exception Process.
                return setEventError(ErrorType.NotOpenedYet, "[PresetReg]", null, null);
            }

            uint CameraID = Library.EVAPI_GetCameraId(evHandle, CameraIndex);
            if (CameraID == uint.MaxValue)
            {
                // Exception Process.
                return setEventError(ErrorType.GetCameraIDError, "[PresetReg]", new uint[] { 0 }, new int[] { (int)CameraIndex });
            }

            EventTargetCameraID.Clear();
            EventTargetCameraID.Add(CameraID);
            // The preset is first named with its own number, so preset 3 is named "3", and then
            // set at that number.
            Library.EVAPI_PTZRenamePreset(evHandle, CameraID, (int)presetNo, presetNo.ToString());
            Library.EVAPI_PTZSetPreset(evHandle, CameraID, (int)presetNo);
            Library.EVAPI_Select(evHandle, 10);

            return 0;
        }

        /// <summary>
        /// Returns the library's audio count for the device at DeviceIndex. Error codes come back
        /// through the same int result.
        /// </summary>
        public int GetNumAudios(uint DeviceIndex)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<uint, int>(GetNumAudios), DeviceIndex);
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.GetNumAudios(" + DeviceIndex.ToString() + ")");

            int ret = 0;

            try
            {
                // Check the status of module.
                if (evHandle == IntPtr.Zero)
                {
                    // Exception Process.
                    return setEventError(ErrorType.NotOpenedYet, "[GetNumAudios]", null, null);
                }

                // DeviceIndex Check
                if (CheckDeviceIndexRange(DeviceIndex) != 0)
                {
                    return setEventError(ErrorType.ParameterError, "index is out of range. (DeviceIndex:" + DeviceIndex.ToString() + ")", null, null);
                }

                // Get Device ID
                uint deviceId = Library.EVAPI_GetDeviceId(evHandle, DeviceIndex);
                // A device ID of 0 is treated as a failed lookup.
                if (deviceId == 0)
                {
                    // Exception Process.
                    return setEventError(ErrorType.GetDeviceIDError, "", null, null);
                }

                // Get Audios
                ret = Library.EVAPI_NumAudios(evHandle, (int)deviceId);

            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.GetNumAudios  Exception caught. [" + e.ToString() + "] ");
                return setEventError(ErrorType.Exception, e.ToString(), null, null);
            }

            return ret;
        }

        /// <summary>
        /// Returns a filled AudioInfo, or null on any failure, after the error has been raised.
        /// </summary>
        public AudioInfo GetAudioInfo(uint DeviceIndex, uint AudioIndex)
        {
            if (this.InvokeRequired)
            {
                return (AudioInfo)this.Invoke(new Func<uint, uint, AudioInfo>(GetAudioInfo), DeviceIndex, AudioIndex);
            }

            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.GetAudioInfo(" + DeviceIndex.ToString() + ", " + AudioIndex.ToString() + ")");

            try
            {
                // Check the status of module.
                if (evHandle == IntPtr.Zero)
                {
                    // Exception Process.
                    setEventError(ErrorType.NotOpenedYet, "[GetDeviceInfo]", null, null);
                    return null;
                }

                // DeviceIndex Check
                if (CheckDeviceIndexRange(DeviceIndex) != 0)
                {
                    setEventError(ErrorType.ParameterError, "index is out of range. (DeviceIndex:" + DeviceIndex.ToString() + ")", null, null);
                    return null;
                }

                // AudioIndex Check
                if (CheckAudioIndexRange(DeviceIndex, AudioIndex) != 0)
                {
                    // The device index is validated before the audio index, since the audio range
                    // check depends on the device.
                    setEventError(ErrorType.ParameterError, "index is out of range. (AudioIndex:" + AudioIndex.ToString() + ")", null, null);
                    return null;
                }

                // Get Device ID
                uint deviceId = Library.EVAPI_GetDeviceId(evHandle, DeviceIndex);
                if (deviceId == 0)
                {
                    // Exception Process.
                    setEventError(ErrorType.GetDeviceIDError, "", null, null);
                    return null;
                }

                // Get Audio ID
                uint audioId = Library.EVAPI_GetAudioId(evHandle, (int)deviceId, AudioIndex);
                if (audioId == 0)
                {
                    // Exception Process.
                    setEventError(ErrorType.GetAudioIDError, "", null, null);
                    return null;
                }

                // Get AudioInfo
                EVAPI_AudioStream astr = new EVAPI_AudioStream();
                // The library writes the stream name into a 256-byte unmanaged buffer. cb tells it
                // the marshalled size of the structure, and cbName tells it the buffer size.
                int strLength = 256;
                IntPtr str = Marshal.AllocHGlobal(strLength);
                astr.cb = (uint)Marshal.SizeOf(astr);
                astr.name = str;
                astr.cbName = (uint)strLength;
                if (Library.EVAPI_GetAudioInfo(evHandle, audioId, ref astr) < 0)
                {
                    // Exception Process.
                    setEventError(ErrorType.GetAudioInfoError, "", null, null);
                    return null;
                }

                AudioInfo AudioInfo = new AudioInfo();
                AudioInfo.DeviceID = (int)deviceId;
                AudioInfo.AudioID = (int)audioId;
                // The name is read as a null-terminated ANSI string before the buffer is freed.
                AudioInfo.Name = Marshal.PtrToStringAnsi(astr.name);
                AudioInfo.Type = (int)(astr.type);
                AudioInfo.Format = (int)(astr.format);
                AudioInfo.SamplesPerSecond = (int)(astr.hz);
                AudioInfo.BitsPerSecond = (int)(astr.bps);
                AudioInfo.SamplesPerBuffer = (int)(astr.samplesPerBuffer);
                // The buffer is released once its contents have been copied into AudioInfo.
                Marshal.FreeHGlobal(astr.name);
                astr.name = IntPtr.Zero;
                str = IntPtr.Zero;

                return AudioInfo;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.GetAudioInfo  Exception caught. [" + e.ToString() + "] ");
                // Exception Process.
                setEventError(ErrorType.Exception, e.ToString(), null, null);
                return null;
            }
        }

        /// <summary>
        /// Makes the monitor whose window matches WindowHandle the only one flagged for audio. When
        /// live, it stops audio on all monitors, then starts it for the flagged one.
        /// </summary>
        public int MultiAudioRcvEnable(IntPtr WindowHandle)
        {
            if (this.InvokeRequired)
            {
                return (int)this.Invoke(new Func<IntPtr, int>(MultiAudioRcvEnable), WindowHandle);
            }
            
            System.Diagnostics.Trace.WriteLine("CALRIVEX.Lib.EvApi.UserEvAPI.MultiAudioRcvEnable(" + WindowHandle.ToString() + ")");
            // The first loop only checks that the handle is registered, so an unknown handle
            // changes no flags.
            int changeindex = -1;
            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                if(MonitorInfoList[i].BaseInfo.WindowHandle == WindowHandle)
                {
                    changeindex = i;
                    break;
                }
            }
            if (changeindex < 0)
            {
                return setEventError(ErrorType.ParameterError, "Specified WindowHandle is not registered.", null, null);
            }

            // Every entry with this handle gets flag 1 and all others get 0.
            for (int i = 0; i < MonitorInfoList.Count; i++)
            {
                MonitorInfoInternal MonitorInfo = MonitorInfoList[i];
                if (MonitorInfo.BaseInfo.WindowHandle == WindowHandle)
                {
                    // Change Audio.
                    MonitorInfo.BaseInfo.AudioRcvEnable = 1;
                }
                else
                {
                    // Audio Off.
                    MonitorInfo.BaseInfo.AudioRcvEnable = 0;
                }
                MonitorInfoList[i] = MonitorInfo;
            }

            // Audio Control.
            if (myState == StateType.LIVE)
            {
                // Audio Off to ALL.
                for (int i = 0; i < MonitorInfoList.Count; i++)
                {
                    // An audio channel of 0 means the camera has no audio input and is skipped. If
                    // one stop call fails, the method returns at once: later entries are not
                    // stopped and AudioOutStop is not called.
                    MonitorInfoInternal MonitorInfo = MonitorInfoList[i];
                    uint audioChannel = GetAudioInIDFromCameraID(MonitorInfo.BaseInfo.CameraID);
                    if (audioChannel > 0 && Library.EVAPI_RecvStream(evHandle, audioChannel, 0) < 0)
                    {
                        // Exception Process.
                        return setEventError(ErrorType.SetAudioFrameError,
                            "[EVAPI_RecvStream(" + evHandle.ToString() + ", " + audioChannel.ToString() + ", 0)]",
                            null, null);
                    }
                }

                // Audio Out Release.
                AudioOutStop();

                // Audio Control.
                if (AudioRcvEnable == 1)
                {
                    // Get the Audio.
                    for (int i = 0; i < MonitorInfoList.Count; i++)
                    {
                        // Streams start only if the control-level AudioRcvEnable is 1. Audio out
                        // is set up for a channel before its stream is switched on.
                        MonitorInfoInternal MonitorInfo = MonitorInfoList[i];
                        if(MonitorInfo.BaseInfo.AudioRcvEnable == 1)
                        {
                            // Audio On in EV-Sonix.
                            uint audioChannel = GetAudioInIDFromCameraID(MonitorInfo.BaseInfo.CameraID);
                            if (audioChannel > 0)
                            {
                                // Setup Audio Out.
                                AudioOutSetup(audioChannel);

                                // Audio On.
                                if (Library.EVAPI_RecvStream(evHandle, audioChannel, 1) < 0)
                                {
                                    // Exception Process.
                                    return setEventError(ErrorType.SetAudioFrameError,
                                        "[EVAPI_RecvStream(" + evHandle.ToString() + ", " + audioChannel.ToString() + ", 1)]",
                                        null, null);
                                }
                            }
                        }
                    }
                }
            }

            // When not live, only the flags are changed, and they take effect whenever audio is
            // next set up.
            return 0;
        }
    }
}
