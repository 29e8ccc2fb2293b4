/*
 * Hosts the video view for one monitor slot and forwards audio and connection mark visibility to
 * the title control, moving those writes onto the UI thread when they come from another thread.
 * Fisheye crop work (size, position, style, zoom, click-to-centre and pan/tilt) reaches the hosted
 * UserPsapi Windows Forms child only when DeviceType is neither DeviceType_ASR500 nor
 * DeviceType_VISVR; for those two types most calls return 0 and do nothing. The set operations
 * first read the child's current value and write only when it differs, logging each write.
 * QuadPTZSelectArea and QuadPTZSelectAreaVisible together choose both the highlight frame drawn
 * through BoxOperation, which retries on a one-second timer, and the crop ID used by zoom and
 * pan/tilt. Each camera's image mode, JPEG type and mounting are taken from ImageInfoList, matched
 * by IP address and channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Automation.Peers;
using System.Runtime.InteropServices;
using System.Windows.Threading;

using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.Lib.Common;
using System.Diagnostics;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// ユーザーコントロールクラス
    /// </summary>
    public partial class UserView : UserControl, IDisposable
    {
#region -Public プロパティ
        /// <summary>
        /// 音声送信有無
        /// </summary>
        public Visibility AudioSndMarkVisible
        {
            // Reads the title control's value directly, with no dispatcher check.
            get
            {
                return UsrViewTitle.AudioSndMark_Visible;
            }
            set
            {
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " setAudioRcvMarkVisible Visible[" + value.ToString() + "]",LogLevel.TRACE);
                // CheckAccess is true only on the thread that owns this control, so the mark can
                // be written at once. Otherwise the lambda is sent with Invoke, which blocks the
                // caller until the UI thread has run it, so the new value is in place when the
                // setter returns.
                if (this.Dispatcher.CheckAccess())
                {
                    UsrViewTitle.AudioSndMark_Visible = value;
                }
                else
                {
                    // The lambda captures the setter's value, so the value the caller passed is
                    // what the UI thread applies.
                    System.Action act = () =>
                    {
                        UsrViewTitle.AudioSndMark_Visible = value;
                    };
                    this.Dispatcher.Invoke(DispatcherPriority.Render, act);

                }
            }
        }

        /// <summary>
        /// 音声受信異常有無
        /// </summary>
        public Visibility AudioRcvErrorMarkVisible
        {
            get
            {
                return UsrViewTitle.AudioRcvErrorMark_Visible;
            }
            set
            {
                // Uses the same thread rule as AudioSndMarkVisible: a direct write on the UI
                // thread, a blocking Invoke at Render priority from any other thread. Unlike that
                // setter, this one writes no log entry.
                if (this.Dispatcher.CheckAccess())
                {
                    UsrViewTitle.AudioRcvErrorMark_Visible = value;
                }
                else
                {
                    System.Action act = () =>
                    {
                        UsrViewTitle.AudioRcvErrorMark_Visible = value;
                    };
                    this.Dispatcher.Invoke(DispatcherPriority.Render, act);
                }
            }
        }

        /// <summary>
        /// 音声送信異常有無
        /// </summary>
        public Visibility AudioSndErrorMarkVisible
        {
            get
            {
                return UsrViewTitle.AudioSndErrorMark_Visible;
            }
            set
            {
                // Uses the same thread rule as the other mark setters, and also writes no log
                // entry.
                if (this.Dispatcher.CheckAccess())
                {
                    UsrViewTitle.AudioSndErrorMark_Visible = value;
                }
                else
                {
                    System.Action act = () =>
                    {
                        UsrViewTitle.AudioSndErrorMark_Visible = value;
                    };
                    this.Dispatcher.Invoke(DispatcherPriority.Render, act);
                }
            }
        }

#region ConnectingMarkVisible
        /// <summary>
        /// ConnectingMark表示・非表示切替え
        /// </summary>
        private Visibility ConnectingMarkVisible
        {
            get
            {
                return UsrViewTitle.ConnectingMark_Visible;
            }
            set
            {
                // Writes only when the visibility actually changes, so repeated Show or Hide calls
                // leave the title control untouched. The same check is repeated inside the lambda
                // because the value is compared on the UI thread.
                if (this.Dispatcher.CheckAccess())
                {
                    if (UsrViewTitle.ConnectingMark_Visible != value)
                    {
                        UsrViewTitle.ConnectingMark_Visible = value;
                    }
                }
                else
                {
                    System.Action act = () =>
                    {
                        if (UsrViewTitle.ConnectingMark_Visible != value)
                        {
                            UsrViewTitle.ConnectingMark_Visible = value;
                        }
                    };
                    this.Dispatcher.Invoke(DispatcherPriority.Render, act);
                }
            }
        }
        /// <summary>
        /// ConnectingMarkを表示する
        /// </summary>
        public void ConnectingMarkShow()
        {
            // Public entry point for showing the mark. It goes through the private setter, so it
            // can be called from any thread.
            ConnectingMarkVisible = Visibility.Visible;
        }
        /// <summary>
        /// ConnectingMarkを非表示する
        /// </summary>
        public void ConnectingMarkHide()
        {
            // Hidden, unlike Collapsed, keeps the mark's layout space in WPF, so the title layout
            // does not shift when the mark comes and goes.
            ConnectingMarkVisible = Visibility.Hidden;
        }
#endregion
#endregion

#region Dispose
        /// <summary>
        /// Follows the usual dispose pattern: it calls the disposing overload with true, and
        /// SuppressFinalize then tells the runtime not to run a finalizer for this instance
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
#endregion

#region 親画面への共通イベント定義（PlayController用)
        /// <summary>
        /// 親画面への共通イベント
        /// 配信再生開始
        /// </summary>
        public event EventHandler<EventArgs> evPlayLive;

        /// <summary>
        /// ビデオ制御関連
        /// </summary>
        public event EventHandler<PlayControlArgs> evPlayControl;
#endregion

#region 親画面への共通イベント定義（Video API用)
#region GetUserControlHandle
        /// <summary>
        /// ビデオウィンドウのハンドル取得処理
        /// </summary>
        /// <returns></returns>
        public IntPtr GetUserControlHandle()
        {
            // Returns userEvAPI.Handle as it is. This method does no device-type or null check.
            return userEvAPI.Handle;
        }
#endregion

#region 統合型録画・情報更新(遠隔クライアント）の下処理用
        public event EventHandler<EventArgs> evMonitorInfoUpdate;

        /// <summary>
        /// Raises evMonitorInfoUpdate synchronously and returns 0. It returns -1 only when nobody
        /// has subscribed. An exception thrown by a handler reaches the caller.
        /// </summary>
        private int MonitorInfoUpdate()
        {
            if (evMonitorInfoUpdate != null)
            {
                evMonitorInfoUpdate(this, new EventArgs());
            }
            else
            {
                return -1;
            }

            return 0;
        }
#endregion

#region GetPicturePosition

        public event EventHandler<EventArgs> evGetPicturePosition;

#endregion

#region image save

        public event EventHandler<EventArgsString> evSaveImage;

        public event EventHandler<EventArgs> evClearImage;

#endregion

#region デリゲータ呼び出し用
        /// <summary>
        /// Lets outside code feed errors straight into the same ASR500_OnError handler that the
        /// event path uses, without going through an event.
        /// </summary>
        public void ASR500_OnErrorDirectCall(object sender, ErrorArgs data)
        {
            this.ASR500_OnError(sender, data);
        }

        /// <summary>
        /// Does the same as the error forwarder, but passes play status to ASR500_OnPlayStatus.
        /// </summary>
        public void ASR500_OnPlayStatusDirectCall(object sender, PSAPIPlayStatusArgs data)
        {
            this.ASR500_OnPlayStatus(sender, data);
        }

        public event EventHandler<EventArgs> evCheckMonitorInfoRegisterd;

        public event EventHandler<EventArgs> evMute;

#endregion
#endregion


#region Video API対応
        /// <summary>
        /// SetFCropSize
        /// </summary>
        /// <param name="cropWidth"></param>
        /// <param name="cropHeight"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <returns></returns>
        public int SetFCropSize(int cropWidth, int cropHeight, int imageWidth, int imageHeight)
        {
            // Starts at -1, so in the UserPsapi branch a missing child returns -1. A size that
            // already matches returns -1 too, because no write happens.
            int ret = -1;
            // For DeviceType_ASR500 and DeviceType_VISVR the crop size is not touched and 0 is
            // returned.
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                // Child is cast to UserPsapi on every access, so any other kind of child would
                // raise InvalidCastException.
                if (windowsFormsHost1.Child != null)
                {
                    ((UserPsapi)windowsFormsHost1.Child).GetFCropSize();
                    // GetFCropSize has just refreshed the child's FCropSize properties. A write
                    // and a log entry happen only if at least one of the four values differs.
                    if (((UserPsapi)windowsFormsHost1.Child).FCropSizeCropW != cropWidth ||
                        ((UserPsapi)windowsFormsHost1.Child).FCropSizeCropH != cropHeight ||
                        ((UserPsapi)windowsFormsHost1.Child).FCropSizeImageW != imageWidth ||
                        ((UserPsapi)windowsFormsHost1.Child).FCropSizeImageH != imageHeight)
                    {
                        ret = ((UserPsapi)windowsFormsHost1.Child).SetFCropSize(cropWidth,cropHeight,imageWidth,imageHeight);
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " SetFCropSize "
                                        + "cropWidth:[" + cropWidth.ToString() + "] "
                                        + "cropHeight:[" + cropHeight.ToString() + "] "
                                        + "imageWidth:[" + imageWidth.ToString() + "] "
                                        + "imageHeight:[" + imageHeight.ToString() + "] "
                                        + "ret:[" + ret.ToString() + "]", LogLevel.TRACE);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// SetFCropPos
        /// </summary>
        /// <param name="cropID"></param>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <returns></returns>
        public int SetFCropPos(int cropID, int xPos, int yPos, int imageWidth, int imageHeight)
        {
            // Starts at -1. Like SetFCropSize, it still returns -1 when the child is missing or
            // the position already matches.
            int ret = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                // GetFCropPos(cropID) fills FCropPosX, FCropPosY, FCropPosImageW and
                // FCropPosImageH for that crop, and these are compared with the requested values
                // before any write.
                if (windowsFormsHost1.Child != null)
                {
                    ((UserPsapi)windowsFormsHost1.Child).GetFCropPos(cropID);
                    if (((UserPsapi)windowsFormsHost1.Child).FCropPosX != xPos ||
                        ((UserPsapi)windowsFormsHost1.Child).FCropPosY != yPos ||
                        ((UserPsapi)windowsFormsHost1.Child).FCropPosImageW != imageWidth ||
                        ((UserPsapi)windowsFormsHost1.Child).FCropPosImageH != imageHeight)
                    {
                        ret = ((UserPsapi)windowsFormsHost1.Child).SetFCropPos(cropID,xPos,yPos,imageWidth,imageHeight);
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " SetFCropPos "
                                        + "cropID:[" + cropID.ToString() + "] "
                                        + "xPos:[" + xPos.ToString() + "] "
                                        + "yPos:[" + yPos.ToString() + "] "
                                        + "imageWidth:[" + imageWidth.ToString() + "] "
                                        + "imageHeight:[" + imageHeight.ToString() + "] "
                                        + "ret:[" + ret.ToString() + "]", LogLevel.TRACE);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// GetFCropPos
        /// </summary>
        /// <param name="cropID"></param>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <returns></returns>
        public int GetFCropPos(int cropID, out int xPos, out int yPos, out int imageWidth, out int imageHeight)
        {
            // Unlike the setters, this starts at 0, so it returns 0 both for DeviceType_ASR500 and
            // DeviceType_VISVR and when there is no child.
            int ret = 0;
            // All out values are set to zero first, so every path leaves them assigned, and
            // callers get zeros when nothing was read.
            xPos = 0;
            yPos = 0;
            imageWidth = 0;
            imageHeight = 0;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    // ret is the result of the read itself. The four properties are copied after
                    // it whatever that result is.
                    ret = ((UserPsapi)windowsFormsHost1.Child).GetFCropPos(cropID);
                    xPos = ((UserPsapi)windowsFormsHost1.Child).FCropPosX;
                    yPos = ((UserPsapi)windowsFormsHost1.Child).FCropPosY;
                    imageWidth = ((UserPsapi)windowsFormsHost1.Child).FCropPosImageW;
                    imageHeight = ((UserPsapi)windowsFormsHost1.Child).FCropPosImageH;
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " GetFCropPos "
                                    + "FCropPosX:[" + xPos.ToString() + "] "
                                    + "FCropPosY:[" + yPos.ToString() + "] "
                                    + "FCropPosImageW:[" + imageWidth.ToString() + "] "
                                    + "FCropPosImageH:[" + imageHeight.ToString() + "] "
                                    + "ret:[" + ret.ToString() + "]", LogLevel.TRACE);
                }
            }
            return ret;
        }

        /// <summary>
        /// SetFCropStyle
        /// </summary>
        /// <param name="Mode"></param>
        /// <returns></returns>
        public int SetFCropStyle(int Mode)
        {
            // Starts at -1, so a Mode outside 0 to 2 changes nothing and returns -1, yet it is
            // still logged below.
            int ret = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    // Maps the caller's mode to the child's FCropStyle: 0 becomes 0, 1 becomes 1,
                    // and 2 becomes 7. For example, SetFCropStyle(2) stores 7 in the child.
                    // GetFCropStyle undoes this mapping.
                    switch (Mode)
                    {
                        case 0:
                            //FCropStyleSingle
                            ((UserPsapi)windowsFormsHost1.Child).FCropStyle = 0;
                            ret = 0;
                            break;
                        case 1:
                            //FCropStyleQuad
                            ((UserPsapi)windowsFormsHost1.Child).FCropStyle = 1;
                            ret = 0;
                            break;
                        case 2:
                            //FCropStyleSinglePtzPanorama
                            ((UserPsapi)windowsFormsHost1.Child).FCropStyle = 7;
                            ret = 0;
                            break;
                    }
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " SetFCropStyle Mode:[" + Mode.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.TRACE);
                }
            }
            return ret;
        }

        /// <summary>
        /// GetFCropStyle
        /// </summary>
        /// <returns></returns>
        public int GetFCropStyle()
        {
            // Starts at 0, so both non-crop device types and a missing child report mode 0.
            int ret = 0;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    int fcropstyle = ((UserPsapi)windowsFormsHost1.Child).FCropStyle;

                    // This is the inverse of the SetFCropStyle mapping: 0 gives 0, 1 gives 1, and
                    // 7 gives 2. Any other child style falls through and is reported as 0. The raw
                    // style and the mapped result are both logged.
                    switch (fcropstyle)
                    {
                        case 0:
                            //FCropStyleSingle
                            ret = 0;
                            break;
                        case 1:
                            //FCropStyleQuad
                            ret = 1;
                            break;
                        case 7:
                            //FCropStyleSinglePtzPanorama
                            ret = 2;
                            break;
                    }
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " GetFCropStyle fcropstyle:[" + fcropstyle.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.TRACE);
                }
            }
            return ret;
        }

        /// <summary>
        /// get FisheyeImageMode
        /// </summary>
        /// <returns></returns>
        public int GetFisheyeImageMode()
        {
            // Any result, including 0 when the device is DeviceType_ASR500 or DeviceType_VISVR or
            // the child is missing, is stored in FisheyeImageMode below. So calling this on those
            // paths replaces whatever opeSetImageInfo had put there.
            int ret = 0;
            string getimagemode = string.Empty;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    // Reads the "Fisheye_ImageMode" info string from the child and turns it into a
                    // mode number through FisheyeImageModeStringToInt.
                    getimagemode = ((UserPsapi)windowsFormsHost1.Child).GetInfoString("Fisheye_ImageMode");
                    ret = FisheyeImageModeStringToInt(getimagemode);
                }
            }

            FisheyeImageMode = ret;
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " GetFisheyeImageMode " 
                + "ret:[" + getimagemode + "] FisheyeImageMode:[" + ret + "]", LogLevel.TRACE);
            return ret;
        }

        /// <summary>
        /// FisheyeImageMode property
        /// </summary>
        public int FisheyeImageMode
        {
            // A plain backing-field property. opeSetImageInfo and GetFisheyeImageMode both write
            // it.
            get
            {
                return _FisheyeImageMode;
            }
            set
            {
                _FisheyeImageMode = value;
            }
        }

        /// <summary>
        /// FisheyeImageModeStringToInt
        /// </summary>
        /// <param name="imgmode"></param>
        /// <returns></returns>
        public int FisheyeImageModeStringToInt(string imgmode)
        {
            // Turns the child's image mode name into a numeric mode by exact, case-sensitive
            // match. For example, "QuadPTZ" gives 23 and "1.3m_fisheye" gives 12. Any name not
            // listed, including null, falls to the default of 19.
            int mode = 0;
            switch (imgmode)
            {
                case "3m_fisheye":
                    mode = 11;
                    break;
                case "1.3m_fisheye":
                    mode = 12;
                    break;
                case "SinglePTZ":
                    mode = 24;
                    break;
                case "QuadPTZ":
                    mode = 23;
                    break;
                case "panorama":
                    mode = 31;
                    break;
                case "1m_panorama":
                    mode = 8;
                    break;
                case "wpanorama":
                    mode = 22;
                    break;
                case "1m_wpanorama":
                    mode = 2;
                    break;
                case "panorama_SinglePTZ":
                    mode = 10;
                    break;
                case "panorama_QuadPTZ":
                    mode = 9;
                    break;
                case "wpanorama_SinglePTZ":
                    mode = 6;
                    break;
                case "wpanorama_QuadPTZ":
                    mode = 5;
                    break;
                case "panorama_1.3m_fisheye":
                    mode = 17;
                    break;
                case "1m_panorama_1.3m_fisheye":
                    mode = 18;
                    break;
                case "wpanorama_1.3m_fisheye":
                    mode = 14;
                    break;
                case "1m_wpanorama_1.3m_fisheye":
                    mode = 15;
                    break;
                case "1.3m_fisheye_QuadPTZ":
                    mode = 16;
                    break;
                case "4stream":
                    mode = 13;
                    break;
                case "4m_fisheye":
                    mode = 20;
                    break;
                case "9m_fisheye":
                    mode = 21;
                    break;
                case "4m_fisheye_wpanorama":
                    mode = 25;
                    break;
                case "4m_fisheye_QuadPTZ":
                    mode = 26;
                    break;
                case "4m_fisheye_panorama":
                    mode = 27;
                    break;
                case "8m_fisheye_wpanorama":
                    mode = 28;
                    break;
                case "8m_fisheye_QuadPTZ":
                    mode = 29;
                    break;
                case "8m_fisheye_panorama":
                    mode = 30;
                    break;
                default:
                    mode = 19;
                    break;
            }

            return mode;
        }

        /// <summary>
        /// JpegImageType
        /// </summary>
        public int JpegImageType
        {
            // A plain backing-field property. opeSetImageInfo sets it, and for fisheye models it
            // never leaves it at 0.
            get
            {
                return _JpegImageType;
            }
            set
            {
                _JpegImageType = value;
            }
        }

        /// <summary>
        /// GetDevCurrentInfo
        /// </summary>
        /// <returns></returns>
        public int GetDevCurrentInfo()
        {
            // Has no device-type branch, unlike the crop methods. It reads GetDevCurrentInfo from
            // the UserPsapi child and returns 0 when there is no child.
            int ret = -1;
            if (windowsFormsHost1.Child != null)
            {
                ret = ((UserPsapi)windowsFormsHost1.Child).GetDevCurrentInfo;
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " GetDevCurrentInfo ret:[" + ret + "]", LogLevel.TRACE);
            }
            else
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
        /// Quadrant index used by the frame, zoom and pan/tilt code: 0 is top-left, 1 top-right, 2
        /// bottom-left and 3 bottom-right. Setting it does not redraw the frame; only the
        /// QuadPTZSelectAreaVisible setter does that.
        /// </summary>
        public int QuadPTZSelectArea
        {
            get { return _QuadPTZSelectArea; }
            set { _QuadPTZSelectArea = value; }
        }

        public bool QuadPTZSelectAreaVisible
        {
            get { return _QuadPTZSelectAreaVisible; }
            set 
            { 
                // Redraws the frame on every assignment, even when the value has not changed. This
                // is also how the frame is redrawn after QuadPTZSelectArea changes.
                _QuadPTZSelectAreaVisible = value;
                this.SelectAreaFrameDispUpdate();
            }
        }

        /// <summary>
        /// Draws or clears the selection frame through BoxOperation. Every drawing call passes 1 as
        /// its second argument with SelectAreaColor and 3, and every clearing call passes 0 with
        /// zero coordinates. On non-crop device types, when the frame is hidden, and when the area
        /// is out of range, the frame is cleared. A -1003 error schedules a retry.
        /// </summary>
        private int SelectAreaFrameDispUpdate()
        {
            int ret = -1;

            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " SelectAreaFrameDispUpdate",LogLevel.TRACE);

            // The same func value is used for drawing and for clearing, so only the second
            // argument decides whether a frame is shown.
            int func = 9;

            if (DeviceType == DeviceType_ASR500)
            {
                ret = BoxOperation(func, 0, 0, 0, 0, 0, 0, 0);
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = BoxOperation(func, 0, 0, 0, 0, 0, 0, 0);
            }
            else
            {
                if (this.QuadPTZSelectAreaVisible)
                {
                    // ret first takes GetPicturePosition, but the BoxOperation call below always
                    // overwrites it, so only the box result decides whether to retry.
                    ret = GetPicturePosition;
                    int pictureWidth = PicturePosBottomX - PicturePosTopX;
                    int pictureHeight = PicturePosBottomY - PicturePosTopY;
                    // If the picture rectangle is empty or inverted, the width and height fall
                    // back to ImageWidth and ImageHeight, while the top-left still comes from
                    // PicturePosTopX and PicturePosTopY.
                    if (pictureWidth <= 0)
                    {
                        pictureWidth = Convert.ToInt32(ImageWidth);
                    }
                    if (pictureHeight <= 0)
                    {
                        pictureHeight = Convert.ToInt32(ImageHeight);
                    }
                    
                    //選択エリアの枠は画面中央から表示する
                    int centerX = PicturePosTopX + (pictureWidth / 2);
                    // Worked example: with top-left (100,50) and a 640x480 picture, the centre is
                    // (420,290) and the bottom-right is (740,530). Area 1 then draws the box from
                    // (420,50) to (740,290).
                    int centerY = PicturePosTopY + (pictureHeight / 2);

                    int topX = PicturePosTopX;//左上
                    int topY = PicturePosTopY;

                    int bottomX = PicturePosTopX + pictureWidth;//右下
                    int bottomY = PicturePosTopY + pictureHeight;

                    // Each case frames one quarter between the outer corners and the centre. An
                    // index outside 0 to 3 clears the frame instead.
                    switch (QuadPTZSelectArea)
                    {
                        case 0:
                            //左上
                            ret = BoxOperation(func, 1, SelectAreaColor, 3, topX, topY, centerX, centerY);
                            break;
                        case 1:
                            //右上
                            ret = BoxOperation(func, 1, SelectAreaColor, 3, centerX, topY, bottomX, centerY);
                            break;
                        case 2:
                            //左下
                            ret = BoxOperation(func, 1, SelectAreaColor, 3, topX, centerY, centerX, bottomY);
                            break;
                        case 3:
                            //右下
                            ret = BoxOperation(func, 1, SelectAreaColor, 3, centerX, centerY, bottomX, bottomY);
                            break;
                        default:
                            ret = BoxOperation(func, 0, 0, 0, 0, 0, 0, 0);
                            break;

                    }
                }
                else
                {
                    //Hide
                    ret = BoxOperation(func, 0, 0, 0, 0, 0, 0, 0);
                }
            }

            // Only a non-zero result whose code decodes to -1003 is retried. Any other failure
            // leaves the retry count unchanged and starts no timer.
            if( ret != 0 )
            {
                const int ourSDKOffset = 1000;
                // Keeps the sign-carrying part above 10000000 as thousands and adds the last three
                // digits. For example, -10000003 gives (-1)*1000 + (-3) = -1003.
                int errornum = (ret / 10000000) * ourSDKOffset + (ret % ourSDKOffset);
                if(errornum == -1003)
                {
                    SelectAreaFrameDispUpdateRetryCount++;
                    // The retry limit is MIN_TIMER_INTERVAL attempts. When the limit is reached,
                    // the count goes back to zero without starting the timer, so a later update
                    // begins a new round of retries.
                    if (SelectAreaFrameDispUpdateRetryCount < MIN_TIMER_INTERVAL)
                    {
                        if (SelectAreaFrameDispUpdateTimer == null)
                        {
                            // The timer is created on this control's Dispatcher, so its Tick, and
                            // the update it repeats, run on the UI thread. It is created only when
                            // none exists, so two quick failures share one pending retry.
                            SelectAreaFrameDispUpdateTimer = new DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal, this.Dispatcher);
                            SelectAreaFrameDispUpdateTimer.Interval = System.TimeSpan.FromMilliseconds(1000);
                            SelectAreaFrameDispUpdateTimer.Tick += new EventHandler(SelectAreaFrameDispUpdateTimer_Tick);
                        }
                        SelectAreaFrameDispUpdateTimer.Start();
                        System.Diagnostics.Trace.WriteLine("[CALL]### SelectAreaFrameDispUpdate : error[" + errornum.ToString() + "]  Retry timer start.");
                    }
                    else
                    {
                        SelectAreaFrameDispUpdateRetryCount = 0;
                    }
                }
            }
            else
            {
                // A successful draw or clear resets the count, so the next -1003 error gets the
                // full number of retries.
                SelectAreaFrameDispUpdateRetryCount = 0;
            }

            return ret;
        }

        private void SelectAreaFrameDispUpdateTimer_Tick(object sender, EventArgs e)
        {
            // Stops the timer, unhooks the handler and drops the reference before retrying. This
            // makes each timer fire only once, and a failure during the retry below builds a fresh
            // timer.
            SelectAreaFrameDispUpdateTimer.Stop();
            SelectAreaFrameDispUpdateTimer.Tick -= new EventHandler(SelectAreaFrameDispUpdateTimer_Tick);
            SelectAreaFrameDispUpdateTimer = null;
            this.SelectAreaFrameDispUpdate();
        }

        public int SetDevMaxChannel()
        {
            // When DeviceType is 2, the child gets 4 channels if Model equals
            // ModelStr_Fisheye4Stream or ModelStr_4KCropping, and 1 otherwise. Every other device
            // type gets 0. The value is read back from the child for the log, and the method
            // always returns 0.
            if (this.DeviceType == 2)
            {
                if (ModelStr_Fisheye4Stream.Equals(this.Model) ||
                    ModelStr_4KCropping.Equals(this.Model))
                {
                    ((UserPsapi)windowsFormsHost1.Child).DevMaxChannel = 4;
                }
                else
                {
                    ((UserPsapi)windowsFormsHost1.Child).DevMaxChannel = 1;
                }
            }
            else
            {
                ((UserPsapi)windowsFormsHost1.Child).DevMaxChannel = 0;
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " SetDevMaxChannel:[" + ((UserPsapi)windowsFormsHost1.Child).DevMaxChannel.ToString() + "]", LogLevel.TRACE);

            return 0;
        }
#endregion

        /// <summary>
        /// Supplied from outside. When it is null, every lookup finds nothing and the
        /// opeSetImageInfo defaults are used.
        /// </summary>
        public List<ClsImageInfo> ImageInfoList { get; set; }

        /// <summary>
        /// A linear search that returns the first entry whose IPAddress equals IPA (ordinal,
        /// case-sensitive) and whose Channel equals ch. A null or empty IPA, or a null list,
        /// returns null.
        /// </summary>
        private ClsImageInfo getImageInfo(string IPA, int ch)
        {
            ClsImageInfo rInfo = null;
            if (!string.IsNullOrEmpty(IPA) && this.ImageInfoList != null)
            {
                foreach (ClsImageInfo info in this.ImageInfoList)
                {
                    if (IPA.Equals(info.IPAddress) && ch.Equals(info.Channel))
                    {
                        rInfo = info;
                        break;
                    }
                }
            }
            return rInfo;
        }

        public void opeSetImageInfo(string strIPAddress, int Channel)
        {
            ClsImageInfo info = this.getImageInfo(strIPAddress,Channel);
            if (info != null)
            {
                // Copies the entry's image mode and JPEG type. IsFisheyeCamera judges by the model
                // of the entry for IPAddr and DispCH, not by strIPAddress and Channel.
                this.FisheyeImageMode = info.ImageMode;
                this.JpegImageType = info.ImageType;
                if (this.IsFisheyeCamera() && this.JpegImageType == 0)
                {
                    // A fisheye model never keeps JPEG type 0; it is raised to 1.
                    this.JpegImageType = 1;
                }

                // Mounting codes 0, 1 and 2 map to Ceiling, Wall and UpsideDown. Any other code is
                // treated as Ceiling.
                if (info.InstallationMethod == 0)
                {
                    this.InstallationMethod = InstallationMethodType.Ceiling;
                }
                else if (info.InstallationMethod == 1)
                {
                    this.InstallationMethod = InstallationMethodType.Wall;
                }
                else if (info.InstallationMethod == 2)
                {
                    this.InstallationMethod = InstallationMethodType.UpsideDown;
                }
                else
                {
                    this.InstallationMethod = InstallationMethodType.Ceiling;
                }
            }
            else
            {
                // When no entry is found, the defaults are mode 12 (the same number
                // FisheyeImageModeStringToInt gives for "1.3m_fisheye"), JPEG type 1 and Ceiling
                // mounting.
                this.FisheyeImageMode = 12;
                this.JpegImageType = 1;
                this.InstallationMethod = InstallationMethodType.Ceiling;
            }
            // The numbers are formatted with InvariantCulture so the log text does not depend on
            // the machine's culture.
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(System.Globalization.CultureInfo.InvariantCulture) + " opeSetImageInfo " +
                                "strIPAddress[" + strIPAddress + "] " +
                                "channel[" + Channel.ToString(System.Globalization.CultureInfo.InvariantCulture) + "] " +
                                "ImageMode[" + this.FisheyeImageMode.ToString() + "] " +
                                "ImageType[" + this.JpegImageType.ToString() + "] " +
                                "InstallationMethod[" + InstallationMethod.ToString() + "]", LogLevel.TRACE);
        }

        /// <summary>
        /// List of model strings treated as fisheye. A null list means no camera counts as fisheye.
        /// </summary>
        public List<String> FisheyeSupportModel { get; set; }

        public Boolean IsFisheyeCamera()
        {
            // CameraModel is empty when there is no matching entry, and that case returns false
            // before the list is consulted. The model must otherwise match an entry exactly,
            // because List.Contains uses string equality.
            string model = this.CameraModel;
            if (!string.IsNullOrEmpty(model))
            {
                if (this.FisheyeSupportModel != null)
                {
                    if (this.FisheyeSupportModel.Contains(model))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// get current model
        /// </summary>
        /// <returns></returns>
        public string CameraModel
        {
            get
            {
                // Looked up again on every read from the current IPAddr and DispCH, so it follows
                // those values with no caching.
                ClsImageInfo rInfo = this.getImageInfo(this.IPAddr, this.DispCH);
                if (rInfo != null)
                {
                    return rInfo.Model;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Zoom In/Out
        /// </summary>
        /// <param name="zoomValue"></param>
        /// <returns></returns>
        public int FCropZoom(int zoomValue)
        {
            int ret = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    int cropID = 0;
                    // Maps the quadrant index 0 to 3 onto crop IDs 1 to 4, with anything else
                    // going to crop 1. It uses QuadPTZSelectArea even when the frame is hidden.
                    switch (QuadPTZSelectArea)
                    {
                        case 0:
                            //左上
                            cropID = 1;
                            break;
                        case 1:
                            //右上
                            cropID = 2;
                            break;
                        case 2:
                            //左下
                            cropID = 3;
                            break;
                        case 3:
                            //右下
                            cropID = 4;
                            break;
                        default:
                            //左上
                            cropID = 1;
                            break;
                    }
                    
                    int setZoomValue = 0;

                    // The values 1000 and 0 return 0 straight away and change no zoom.
                    if (zoomValue == 1000)
                    {
                        return 0;
                    }

                    if (zoomValue == 0)
                    {
                        return 0;
                    }

                    // A zoomValue equal to MIN_TIMER_INTERVAL sets the zoom to that absolute
                    // value. Any other value is added to the crop's current zoom, and a failed
                    // read returns -1. For example, a current zoom of 30 with zoomValue 5 gives
                    // 35.
                    if (zoomValue == MIN_TIMER_INTERVAL)
                    {
                        setZoomValue = MIN_TIMER_INTERVAL;
                    }
                    else
                    {
                        ret = ((UserPsapi)windowsFormsHost1.Child).GetFCropZoom(cropID);
                        if (ret != 0)
                        {
                            return -1;
                        }
                        setZoomValue = ((UserPsapi)windowsFormsHost1.Child).FCropZoomValue;
                        setZoomValue = setZoomValue + zoomValue;
                    }

                    //limit
                    if (setZoomValue < MIN_TIMER_INTERVAL)
                    {
                        setZoomValue = MIN_TIMER_INTERVAL;
                    }
                    else if (80 < setZoomValue)
                    {
                        setZoomValue = 80;
                    }

                    ((UserPsapi)windowsFormsHost1.Child).GetFCropZoom(cropID);//ズーム値比較
                    // The zoom is written only if the freshly read value differs. If it already
                    // matches, ret stays 0 from the read on the relative path, but stays -1 on the
                    // absolute path.
                    if (((UserPsapi)windowsFormsHost1.Child).FCropZoomValue != setZoomValue)
                    {
                        ret = ((UserPsapi)windowsFormsHost1.Child).SetFCropZoom(cropID, setZoomValue);
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " FCropZoom "
                                        + "zoomValue:[" + zoomValue.ToString() + "] "
                                        + "cropID:[" + cropID.ToString() + "] "
                                        + "zoom:[" + setZoomValue.ToString() + "] "
                                        + "ret:[" + ret.ToString() + "]",LogLevel.TRACE);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// FCropZoom 表示エリア拡大縮小クリア（表示中カメラに設定されている1～4すべてクリア）
        /// </summary>
        /// <returns></returns>
        public int FCropZoomClear()
        {
            int ret = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    // Sets crops 1 to 4 back to MIN_TIMER_INTERVAL, skipping any crop that is
                    // already there. ret holds only the last write's result, and if no crop needed
                    // a change it stays -1.
                    int setZoomValue = MIN_TIMER_INTERVAL;
                    for (int id = 1; (id <= 4); id++)
                    {
                        ((UserPsapi)windowsFormsHost1.Child).GetFCropZoom(id);//ズーム値比較
                        if (((UserPsapi)windowsFormsHost1.Child).FCropZoomValue != setZoomValue)
                        {
                            ret = ((UserPsapi)windowsFormsHost1.Child).SetFCropZoom(id, setZoomValue);
                            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " SetFCropZoom(" + id.ToString() + "," + setZoomValue.ToString() + ") ret:[" + ret.ToString() + "]",LogLevel.TRACE);
                        }
                    }
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " FCropZoomClear ret:[" + ret.ToString() + "]", LogLevel.TRACE);
                }
            }
            return ret;
        }
        /// <summary>
        /// FCropClickCentering
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="areaW"></param>
        /// <param name="areaH"></param>
        /// <returns></returns>
        public int FCropClickCentering(int x, int y, int areaW, int areaH)
        {
            System.Diagnostics.Trace.WriteLine("FCropClickCentering(" + x.ToString() +","+ y.ToString()+"," + areaW.ToString()+"," +areaH.ToString()+")");

            const int baseRatio = MIN_TIMER_INTERVAL;

            int ret = 0;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    int cw = areaW;
                    int ch = areaH;

                    // Turns the click into an offset from the area's centre. For example, in an
                    // 800x600 area a click at (500,200) gives centre (400,300) and offset
                    // (100,-100).
                    int x_center = cw / 2;
                    int y_center = ch / 2;
                    Point centerPoint = new Point(x - x_center, y - y_center);

                    int zoomIndex = 0;
                    if (QuadPTZSelectAreaVisible)
                    {
                        // With the quad frame shown, each quadrant is half the width and half the
                        // height, and the offset is measured from that quadrant's own centre. For
                        // example, in an 800x600 area with quadrant 1, a click at (700,100) gives
                        // X = 100-200 = -100... measured as 700-600 = 100 and Y = 100-150 = -50,
                        // in a 400x300 region.
                        switch (QuadPTZSelectArea)
                        {
                            case 0:
                                zoomIndex = 1;
                                centerPoint.X = x - (x_center / 2);
                                centerPoint.Y = y - (y_center / 2);
                                cw = cw / 2;
                                ch = ch / 2;
                                break;
                            case 1:
                                zoomIndex = 2;
                                centerPoint.X = centerPoint.X - (x_center / 2);
                                centerPoint.Y = y - (y_center / 2);
                                cw = cw / 2;
                                ch = ch / 2;
                                break;
                            case 2:
                                zoomIndex = 3;
                                centerPoint.X = x - (x_center / 2);
                                centerPoint.Y = centerPoint.Y - (y_center / 2);
                                cw = cw / 2;
                                ch = ch / 2;
                                break;
                            case 3:
                                zoomIndex = 4;
                                centerPoint.X = centerPoint.X - (x_center / 2);
                                centerPoint.Y = centerPoint.Y - (y_center / 2);
                                cw = cw / 2;
                                ch = ch / 2;
                                break;
                            default:
                                zoomIndex = 1;
                                break;

                        }
                    }
                    else
                    {
                        // With the frame hidden, the whole area maps to crop 1 and the full-area
                        // offset is used as it is.
                        zoomIndex = 1;
                    }

                    ret = ((UserPsapi)windowsFormsHost1.Child).GetFCropSize();
                    int imageWidth = ((UserPsapi)windowsFormsHost1.Child).FCropSizeCropW;
                    int imageHeight = ((UserPsapi)windowsFormsHost1.Child).FCropSizeCropH;

                    ret = ((UserPsapi)windowsFormsHost1.Child).GetFCropZoom(zoomIndex);
                    int zoomRatio = ((UserPsapi)windowsFormsHost1.Child).FCropZoomValue;
                    int setWidth = imageWidth;
                    int setHeight = imageHeight;
                    // The visible image size is the crop size scaled by baseRatio/zoomRatio, so a
                    // zoom of twice baseRatio halves it. A zero or negative zoom keeps the full
                    // size and also avoids dividing by zero. The multiplication happens before the
                    // integer division so less precision is lost.
                    if (0 < zoomRatio)
                    {
                        setWidth = setWidth * baseRatio / zoomRatio;
                        setHeight = setHeight * baseRatio / zoomRatio;
                    }

                    // The offset, the area size and the zoomed image size go to
                    // PointConvertOnImageRatio. The converted Y is negated before use, while X is
                    // passed on unchanged.
                    Point orgImagePoint = this.PointConvertOnImageRatio(centerPoint, cw, ch, setWidth, setHeight);
                    int centerX = (int)orgImagePoint.X;
                    int centerY = (int)orgImagePoint.Y * -1;

                    // The returned value comes only from this move. The earlier GetFCropSize and
                    // GetFCropZoom results are overwritten and never checked. The mounting enum is
                    // passed as its int value.
                    ret = FCropPosMoveAtPanTilt(centerX, centerY, zoomIndex, (int)this.InstallationMethod);
                }
            }
            return ret;
        }

        /// <summary>
        /// FCropPanTilt
        /// </summary>
        /// <param name="panValue"></param>
        /// <param name="tiltValue"></param>
        /// <returns></returns>
        public int FCropPanTilt(int panValue, int tiltValue)
        {
            int ret = -1;
            // Pan and tilt steps are limited to the range -64 to 64.
            int maxValue = 64;
            int minValue = -maxValue;
            if (DeviceType == DeviceType_ASR500)
            {
                ret = 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                ret = 0;
            }
            else
            {
                // A value of 1000 on either axis counts as no movement and is turned into 0 before
                // clamping.
                if (panValue == 1000)
                {
                    panValue = 0;
                }
                if (tiltValue == 1000)
                {
                    tiltValue = 0;
                }

                //limit
                if (panValue < minValue)
                {
                    panValue = minValue;
                }
                else if (maxValue < panValue)
                {
                    panValue = maxValue;
                }
                if (tiltValue < minValue)
                {
                    tiltValue = minValue;
                }
                else if (maxValue < tiltValue)
                {
                    tiltValue = maxValue;
                }

                // When both axes end up at 0, it returns 0 without contacting the device.
                if (panValue == 0 && tiltValue == 0)
                {
                    return 0;
                }

                int cropID = 0;
                // Uses the same quadrant-to-crop mapping as FCropZoom, sending any out-of-range
                // index to crop 1.
                switch (QuadPTZSelectArea)
                {
                    case 0:
                        //左上
                        cropID = 1;
                        break;
                    case 1:
                        //右上
                        cropID = 2;
                        break;
                    case 2:
                        //左下
                        cropID = 3;
                        break;
                    case 3:
                        //右下
                        cropID = 4;
                        break;
                    default:
                        //左上
                        cropID = 1;
                        break;
                }

                // The clamped values and the crop ID are handed to FCropPanTilt_sub, and its
                // result is logged and returned.
                ret = FCropPanTilt_sub(panValue, tiltValue, cropID);
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " FCropPanTilt "
                                + "panValue:[" + panValue.ToString() + "] "
                                + "tiltValue:[" + tiltValue.ToString() + "] "
                                + "ret:[" + ret.ToString() + "]", LogLevel.TRACE);
            }
            return ret;
        }
    }
}
