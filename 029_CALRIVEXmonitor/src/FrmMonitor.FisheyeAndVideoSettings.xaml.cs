/*
 * Keeps per-camera fisheye crop settings, chooses decoder, display and frame-rate options for each
 * view, and switches the visibility-enhancement filter on and off against cropping. Crop state
 * lives in FisheyeCropInfo, keyed by the view's address and channel joined with a space. Image
 * refresh, pan/tilt and layout handling read and write that state and push the positions to
 * matching views and to fisheyeControl. DivChangedSetup, DivChangeFisheye and
 * DivChangedSetQuickSyncVideo reapply per-view settings for the current Now_Div_Id. Decoder and
 * display choices depend on CheckOSVersion, which compares against the array GetOSVersion stores
 * in _osVersion. Crop and screen-position changes are reported through mc as event objects.
 */
namespace CALRIVEX.monitor
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Management;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Threading;


    using lorvolin.imaging.prochalle.mdasapi;
    using CALRIVEX.Lib.RegistryAccess;
    using CALRIVEX.Lib.WriteLog;
    using CALRIVEX.monitor.WriteLog;
    using CALRIVEX.Lib.ipropsapi;

    #endregion

    /// <summary>
    /// FrmMonitor.xaml の相互作用ロジック
    /// </summary>
    public partial class FrmMonitor : Window
    {
        #region フィッシュアイ連携

        /// <summary>
        /// Applies the stored crop size and the four crop positions to a view, rescaling them first
        /// when the view reports a new resolution. When PSAPISet is given, its device type, address
        /// and channel are used in place of the view's own, but the crop calls still go to
        /// UserViewCtrls[viewNum].
        /// </summary>
        private int setFisheyeCropSizePos(int viewNum, bool GetImageResolution = true, ImageWindow.ClsPSAPISetting PSAPISet = null)
        {
            Int32 ret = (int)MDAS_Result.RESULT_SUCCESS;
            int deviceType;
            string IPA;
            int DispCH;
            if (PSAPISet != null)
            {
                deviceType = PSAPISet.DeviceType;
                IPA = PSAPISet.IPAddress;
                DispCH = PSAPISet.CHNo;
            }
            else
            {
                deviceType = UserViewCtrls[viewNum].DeviceType;
                IPA = UserViewCtrls[viewNum].IPAddr;
                DispCH = UserViewCtrls[viewNum].DispCH;
            }


            //機種チェック
            if (deviceType == DeviceType_ASR500)
            {
                // ASR500 and VISVR devices get no crop handling, and the method reports success
                // for them.
                return ret;
            }
            if (deviceType == DeviceType_VISVR)
            {
                return ret;
            }


            // The dictionary key is the address, a space, then the channel number; address "A" on
            // channel 2 gives "A 2". The same format is built in every method here, so all of them
            // must build it the same way.
            string IpCh = IPA + " " + DispCH.ToString();
            ImageCorrectCropInfo cropInfo;

            // A missing entry is filled with defaults and stored at once, so every later lookup
            // for this camera finds an entry.
            if (FisheyeCropInfo.ContainsKey(IpCh) == true)
            {
                cropInfo = (FisheyeCropInfo[IpCh]);
            }
            else
            {
                cropInfo = FisheyeCropInfoDefaultValue();
                FisheyeCropInfo[IpCh] = cropInfo;
            }

            // Passing false skips the resolution query and uses the stored size as it is, which is
            // how callers apply positions without re-reading the stream.
            if (GetImageResolution == true)
            {
                ret = UserViewCtrls[viewNum].GetImageResolution;
                //UserView.GetImageResolutionはGetInfoスレッドがクリアしてから設定に来るが
                //描画が引きずられて誤解析してしまっていたら同じ解像度が来た場合にここで引数を変えてやる
                if (ret == (int)MDAS_Result.RESULT_SUCCESS)
                {
                    int tmpW = UserViewCtrls[viewNum].ImageResolutionWidth;
                    int tmpH = UserViewCtrls[viewNum].ImageResolutionHeight;

                    // Stored positions are scaled in proportion to the new width. With a stored
                    // width of 1920, xPos 960 and a reported width of 3840, scaleX is 2 and xPos
                    // becomes 1920. If no width was stored yet (0), scaleX stays 1 and the new
                    // width is simply adopted. A reported width of 0 or less leaves the stored
                    // values unchanged.
                    if (0 < tmpW)
                    {
                        double scaleX = 1;
                        if (0 < cropInfo.ImageWidth)
                        {
                            // The cast to double makes this a real division; integer division
                            // would give 0 whenever the new width is smaller.
                            scaleX = tmpW / ((double)cropInfo.ImageWidth);
                        }
                        cropInfo.Area1.xPos = (int)(cropInfo.Area1.xPos * scaleX);
                        cropInfo.Area2.xPos = (int)(cropInfo.Area2.xPos * scaleX);
                        cropInfo.Area3.xPos = (int)(cropInfo.Area3.xPos * scaleX);
                        cropInfo.Area4.xPos = (int)(cropInfo.Area4.xPos * scaleX);
                        cropInfo.ImageWidth = tmpW;
                    }

                    if (0 < tmpH)
                    {
                        double scaleY = 1;
                        if (0 < cropInfo.ImageHeight)
                        {
                            scaleY = tmpH / ((double)cropInfo.ImageHeight);
                        }
                        cropInfo.Area1.yPos = (int)(cropInfo.Area1.yPos * scaleY);
                        cropInfo.Area2.yPos = (int)(cropInfo.Area2.yPos * scaleY);
                        cropInfo.Area3.yPos = (int)(cropInfo.Area3.yPos * scaleY);
                        cropInfo.Area4.yPos = (int)(cropInfo.Area4.yPos * scaleY);
                        cropInfo.ImageHeight = tmpH;
                    }
                    // Writes the rescaled values back, so the next call scales from the new size
                    // rather than the old one.
                    FisheyeCropInfo[IpCh] = cropInfo;
                }
            }

            //frmMonitor初期化時に得た解像度は無いものと考えて動作させる
            if (1280 <= cropInfo.ImageWidth)  //#7593 解像度が高くなったので条件拡大
            {
                // Crop size and positions are sent only for images at least 1280 wide; narrower
                // images keep whatever the view already has.
                int CropWidth, CropHeight;
                ret = GetFisheyeCropSize(cropInfo.ImageWidth, cropInfo.ImageHeight, cropInfo.CropStyle, out CropWidth, out CropHeight);
                if (ret == (int)MDAS_Result.RESULT_SUCCESS)
                {
                    UserViewCtrls[viewNum].SetFCropSize(CropWidth, CropHeight, cropInfo.ImageWidth, cropInfo.ImageHeight);
                }

                // Each area is sent with the current image size so the view can interpret the
                // positions against that resolution.
                UserViewCtrls[viewNum].SetFCropPos(1, cropInfo.Area1.xPos, cropInfo.Area1.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                UserViewCtrls[viewNum].SetFCropPos(2, cropInfo.Area2.xPos, cropInfo.Area2.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                UserViewCtrls[viewNum].SetFCropPos(3, cropInfo.Area3.xPos, cropInfo.Area3.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                UserViewCtrls[viewNum].SetFCropPos(4, cropInfo.Area4.xPos, cropInfo.Area4.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
            }

            // Always reports success, even when the resolution query or GetFisheyeCropSize failed.
            return (int)MDAS_Result.RESULT_SUCCESS;
        }

        /// <summary>
        /// After a pan/tilt on one view, reads its four crop positions back into FisheyeCropInfo
        /// and copies them to every other visible view of the same camera and channel, and to
        /// fisheyeControl.
        /// </summary>
        private int FisheyeCropInfoUpdateAfterPanTilt(ImageWindow.UserView lUserView)
        {
            int ret = (int)MDAS_Result.RESULT_SUCCESS;

            // Unlike setFisheyeCropSizePos, a default entry is not stored here straight away; it
            // is stored at the end, after the positions read back have been merged in.
            string IpCh = lUserView.IPAddr + " " + lUserView.DispCH.ToString();
            ImageCorrectCropInfo cropInfo;
            if (FisheyeCropInfo.ContainsKey(IpCh) == true)
            {
                cropInfo = (FisheyeCropInfo[IpCh]);
            }
            else
            {
                cropInfo = FisheyeCropInfoDefaultValue();
            }

            int xPos, yPos, width, height;
            // Only areas whose read succeeds overwrite the stored position. The width and height
            // returned are ignored, and the stored image size is kept.
            ret = lUserView.GetFCropPos(1, out xPos, out yPos, out width, out height);
            if (ret == (int)MDAS_Result.RESULT_SUCCESS)
            {
                cropInfo.Area1.xPos = xPos;
                cropInfo.Area1.yPos = yPos;
            }
            ret = lUserView.GetFCropPos(2, out xPos, out yPos, out width, out height);
            if (ret == (int)MDAS_Result.RESULT_SUCCESS)
            {
                cropInfo.Area2.xPos = xPos;
                cropInfo.Area2.yPos = yPos;
            }
            ret = lUserView.GetFCropPos(3, out xPos, out yPos, out width, out height);
            if (ret == (int)MDAS_Result.RESULT_SUCCESS)
            {
                cropInfo.Area3.xPos = xPos;
                cropInfo.Area3.yPos = yPos;
            }
            ret = lUserView.GetFCropPos(4, out xPos, out yPos, out width, out height);
            if (ret == (int)MDAS_Result.RESULT_SUCCESS)
            {
                cropInfo.Area4.xPos = xPos;
                cropInfo.Area4.yPos = yPos;
            }
            // Stored before the fan-out below, so other views and fisheyeControl all get the same
            // merged values.
            FisheyeCropInfo[IpCh] = cropInfo;

            // The source view is skipped by number. Hidden views with the same key are not updated
            // now; they take the stored values when setFisheyeCropSizePos runs for them later.
            foreach (ImageWindow.UserView uv in this.UserViewCtrls)
            {
                if (uv.viewNum != lUserView.viewNum)
                {
                    string ucIPCH = uv.IPAddr + " " + uv.DispCH.ToString();
                    if (ucIPCH.Equals(IpCh) && uv.IsVisible)
                    {
                        uv.SetFCropPos(1, cropInfo.Area1.xPos, cropInfo.Area1.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                        uv.SetFCropPos(2, cropInfo.Area2.xPos, cropInfo.Area2.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                        uv.SetFCropPos(3, cropInfo.Area3.xPos, cropInfo.Area3.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                        uv.SetFCropPos(4, cropInfo.Area4.xPos, cropInfo.Area4.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                    }
                }
            }

            if (fisheyeControl != null)
            {
                fisheyeControl.SetCropPos(1, cropInfo.Area1.xPos, cropInfo.Area1.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                fisheyeControl.SetCropPos(2, cropInfo.Area2.xPos, cropInfo.Area2.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                fisheyeControl.SetCropPos(3, cropInfo.Area3.xPos, cropInfo.Area3.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
                fisheyeControl.SetCropPos(4, cropInfo.Area4.xPos, cropInfo.Area4.yPos, cropInfo.ImageWidth, cropInfo.ImageHeight);
            }

            // Holds the result of the area-4 read only; a failure on areas 1 to 3 is not reflected
            // in it.
            return ret;
        }

        /// <summary>
        /// Sends an event object carrying FunctionNo 43 with OnOff set to whether the selected view
        /// currently shows a fisheye crop image. With no selection (NowSelectViewNum negative),
        /// OnOff is false.
        /// </summary>
        public void NotifyFisheyeCropState()
        {
            CALRIVEX.Lib.RemoteTransObject.EventObj mo = new CALRIVEX.Lib.RemoteTransObject.EventObj();
            mo.FunctionNo = 43;
            Boolean enable = false;
            if (0 <= NowSelectViewNum)
            {
                ImageWindow.UserView uv = UserViewCtrls[NowSelectViewNum];
                //Cropのパラメーターから見て現在フィッシュアイの切り出し画像が出ているかどうかを返す
                if (IsFisheyeCropImageDisplay(uv) == true)
                {
                    enable = true;
                }
            }
            mo.OnOff = enable;
            // When mc is null, nothing is sent and the call has no effect beyond building the
            // object.
            if (mc != null)
            {
                mo.MonitorWindowNumber = MonitorWindowNumber;
                mc.sendmessage(mo);
            }
            mo = null;
        }

        /// <summary>
        /// True only when the view is a fisheye camera, FisheyeModeCheck returns 1 for it, and its
        /// crop style is not zero. All three conditions must hold.
        /// </summary>
        private Boolean IsFisheyeCropImageDisplay(ImageWindow.UserView lUserView)
        {
            if (lUserView.IsFisheyeCamera() == true)
            {
                if (FisheyeModeCheck(lUserView.viewNum) == 1 && 0 != lUserView.GetFCropStyle()) // 1:CropImageonly
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Brings the fisheye crop tools in line with the current layout. It hides the selected
        /// view's quad PTZ selection area, closes fisheyeControl where it cannot be used, restores
        /// or clears crop styles on visible views, and then reports the crop state.
        /// </summary>
        private void DivChangeFisheye()
        {
            //画面枠分割選択選択枠、PTZエリアを非表示
            if (0 <= NowSelectViewNum)
            {
                // This runs before the layout checks, so the selection area is hidden on every
                // layout change, including DIV_1 to DIV_4.
                ImageWindow.UserView uv = UserViewCtrls[NowSelectViewNum];
                uv.QuadPTZSelectAreaVisible = false;
            }

            //切りだしコントロールはＤＩＶ１，２，３，４でしか使わない。
            if ((Now_Div_Id != DIV.DIV_1) &&
                (Now_Div_Id != DIV.DIV_2) &&
                (Now_Div_Id != DIV.DIV_3) &&
                (Now_Div_Id != DIV.DIV_4)
                )
            {
                // Outside the one-to-four-view layouts the crop control is closed whenever it is
                // open.
                if (fisheyeControl != null && fisheyeControl.Visible == true)
                {
                    fisheyeControl.Close();
                }
            }
            else if (0 <= NowSelectViewNum)
            {
                // Inside those layouts, the control closes only when the selected view has become
                // hidden.
                if (UserViewCtrls[NowSelectViewNum].IsVisible == false) //選択済みが見えない場合切りだしコントロールは非表示に
                {
                    if (fisheyeControl != null && fisheyeControl.Visible == true)
                    {
                        fisheyeControl.Close();
                    }
                }
            }


            //DIV.DIV_1,DIV.DIV_2,DIV.DIV_3,DIV.DIV_4なら見えているカメラの切り出し状態を復旧
            if ((Now_Div_Id == DIV.DIV_1) ||
                (Now_Div_Id == DIV.DIV_2) ||
                (Now_Div_Id == DIV.DIV_3) ||
                (Now_Div_Id == DIV.DIV_4)
                )
            {
                // Visible views with a stored entry get their saved crop style back. Views without
                // an entry are left untouched.
                foreach (ImageWindow.UserView uv in this.UserViewCtrls)
                {
                    if (uv.IsVisible == true)
                    {
                        string IpCh = uv.IPAddr + " " + uv.DispCH.ToString();
                        if (FisheyeCropInfo.ContainsKey(IpCh))
                        {
                            ImageCorrectCropInfo cropInfo;
                            cropInfo = (FisheyeCropInfo[IpCh]);

                            uv.SetFCropStyle(cropInfo.CropStyle);
                        }
                    }
                }
            }
            else
            {
                // On any other layout, every visible view is forced to Crop_OFF. Stored entries
                // are kept, so a later return to DIV_1 to DIV_4 restores them.
                foreach (ImageWindow.UserView uv in this.UserViewCtrls)
                {
                    if (uv.IsVisible == true)
                    {
                        uv.SetFCropStyle((int)PSAPI.CropSettingNo.Crop_OFF);
                    }
                }
            }

            //EMCに通知
            NotifyFisheyeCropState();
        }

        #endregion

        #region メソッド

        //歪補正表示中かをチェックする
        public int ImageMode4PTZCheck(int viewNum)
        {
            // Returns -1 for a negative viewNum, a non-fisheye camera, or image mode 0. It returns
            // 1 when PTZ is possible and 0 when it is not.
            int ret = -1;
            if (0 <= viewNum)
            {
                ImageWindow.UserView lUserView = UserViewCtrls[viewNum];
                if (lUserView.IsFisheyeCamera() == true)
                {
                    // Modes 3 and 23 always allow PTZ. The listed mode group allows it only when
                    // the stream carries the data the check below looks for. Any other non-zero
                    // mode gives 0.
                    int FisheyeImageMode = lUserView.FisheyeImageMode;

                    if (FisheyeImageMode == 0)
                    {
                        ret = -1;
                    }
                    else
                    {
                        if (FisheyeImageMode == 3 || FisheyeImageMode == 23)
                        {
                            ret = 1;
                        }
                        else if ((FisheyeImageMode == 9) ||  //9:PanoramaMode, 5:ViewPanoramaPTZMode
                                (FisheyeImageMode == 5) ||
                                (FisheyeImageMode == 16) ||
                                (FisheyeImageMode == 26) ||
                                (FisheyeImageMode == 29))
                        {
                            // StreamFormat 0 is treated as JPEG and everything else as H.264.
                            // Example: mode 9 with StreamFormat 0 and JpegImageType 1 gives 0,
                            // while mode 9 on H.264 with StreamNumber 2 gives 1.
                            int StreamFormat = lUserView.StreamFormat;

                            if (StreamFormat == 0)//JPEG
                            {
                                int JpegImageType = lUserView.JpegImageType;//JPEG画像種類　0：フルサイズ　1：PTZ表示用QVGAサイズ 2:歪補正差分データ
                                if (JpegImageType == 2)
                                {
                                    ret = 1;//PTZ可能
                                }
                                else
                                {
                                    ret = 0;//PTZ不可
                                }
                            }
                            else //H264
                            {
                                int iStreamnum = lUserView.StreamNumber;
                                if (iStreamnum == 2)
                                {
                                    ret = 1;//PTZ可能
                                }
                                else
                                {
                                    ret = 0;//PTZ不可
                                }
                            }
                        }
                        else
                        {
                            ret = 0;
                        }
                    }
                }
            }
            return ret;
        }
        #endregion

        #region イベント

        /// <summary>
        /// Runs when a view reports a refreshed image. It re-applies fisheye crop size, position
        /// and style, zooms in when PTZ applies, updates the selection frame, and restarts
        /// cropping.
        /// </summary>
        void FrmMonitor_MyUserViewImageRefresh(object sender, NONEArgs e)
        {
            OutputLog.OutputLog("[CALL]FrmMonitor : FrmMonitor_MyUserViewImageRefresh ", LogLevel.Debug);

            int tmpDevType = -1;

            // A direct cast, so a sender of another type throws InvalidCastException; the null
            // check covers only a null sender.
            CALRIVEX.monitor.ImageWindow.UserView lUserView = (CALRIVEX.monitor.ImageWindow.UserView)sender;
            if (lUserView != null)
            {
                // Device information and the fisheye mode are fetched only while the view still
                // shows its initial image (mode 0) and is a fisheye camera.
                int FisheyeImageMode = lUserView.FisheyeImageMode;
                if (FisheyeImageMode == 0)//初期画像で来ていたら
                {
                    if (lUserView.IsFisheyeCamera())
                    {
                        //解像度はFisheyeImageModeが0でも取れています
                        //でもフィッシュアイ変換を行う予定なのでここでは取りに行っておく
                        //機種判別用
                        tmpDevType = lUserView.GetDevCurrentInfo();
                        // tmpDevType holds the result code of GetDevCurrentInfo, not a device
                        // type.
                        if (tmpDevType != (Int32)MDAS_Result.RESULT_SUCCESS)
                        {
                            // On failure, OnImageRefreshEnable is set back to 1 and every later
                            // step is skipped, so crop and zoom are not applied for this refresh.
                            lUserView.OnImageRefreshEnable = 1;
                            OutputLog.OutputLog("[CALL]FrmMonitor : FrmMonitor_MyUserViewImageRefresh  return. (GetDevCurrentInfo ret:" + tmpDevType.ToString() + ")", LogLevel.Debug);
                            return;
                        }

                        // Refreshes the view's FisheyeImageMode so that the crop and PTZ checks
                        // below see the current mode rather than 0.
                        lUserView.GetFisheyeImageMode();//ここでリモート系CHは"0"にされます現在向きの更新
                        FisheyeImageMode = lUserView.FisheyeImageMode;
                    }
                }

                //切り出しパラメータ設定
                setFisheyeCropSizePos(lUserView.viewNum);

                //Cropをキャリブレーションしていたら #8749
                setFisheyeCropStyle(lUserView.viewNum);

                //DigitalZoom:10であれば2K歪補正ストップがかかっている
                if (lUserView.DigitalZoom != 10)
                {
                    // Crop size and position are set before crop style, and both before this
                    // check, so FisheyeModeCheck and GetFCropStyle read the updated state. A
                    // DigitalZoom of 10 skips the zoom step entirely.
                    int ret = ImageMode4PTZCheck(lUserView.viewNum);
                    int FisheyemodeRet = FisheyeModeCheck(lUserView.viewNum);
                    int CropStyle = lUserView.GetFCropStyle();

                    //1:PTZ可能　かつ  1:CropImageOnly
                    if ((ret == 1) || (FisheyemodeRet == 1 && CropStyle == (int)PSAPI.CropSettingNo.Crop_ImagePTZ))
                    {
                        // Zooms toward tele when ImageMode4PTZCheck returns 1, or when the
                        // crop-only mode is active with Crop_ImagePTZ as the style.
                        zoom(0x01/*Tele*/, lUserView.viewNum);//MDASの最後
                    }
                }

                //画面枠分割選択枠の設定
                if (lUserView.viewNum == NowSelectViewNum)
                {
                    // The selection frame is checked only for the selected view. CroppingStart
                    // below runs for every refreshed view.
                    SelectAreaFrameDispCheck();
                }
                //v4.1 設定画面のアスペクト比を2K撮像動画カメラに(#8992) ASM側がアスペクト比を固定にしてcropするように
                //歪補正中に再度cropを呼んで確実にかけて画像の更新を行うようにする
                CroppingStart(lUserView.viewNum);
            }

            // Also logged when sender is null, in which case nothing else was done.
            OutputLog.OutputLog("[CALL]FrmMonitor : FrmMonitor_MyUserViewImageRefresh  Finish.", LogLevel.Debug);
        }
        #endregion

        #region 画面選択情報

        /// <summary>
        /// Maps the selected crop area to a screen-position value and sends it as FunctionNo 41.
        /// When visible is false, or the area matches none of the four listed values, NONE is sent.
        /// </summary>
        private void ScreenPositionNotice(Boolean visible, int selectarea)
        {
            Int16 ScreenPosition = 0;//非表示
            if (visible)
            {
                if (selectarea == (int)ImageWindow.CropSelectArea.Selectarea)
                {
                    ScreenPosition = (short)FisheyexScreenPosition.ImagePTZ;
                }
                else if (selectarea == (int)ImageWindow.CropSelectArea.SelectZoom1)
                {
                    ScreenPosition = (short)FisheyexScreenPosition.LayoutPTZ;
                }
                else if (selectarea == (int)ImageWindow.CropSelectArea.SelectZoom2)
                {
                    ScreenPosition = (short)FisheyexScreenPosition.LayoutL;
                }
                else if (selectarea == (int)ImageWindow.CropSelectArea.SelectZoom3)
                {
                    ScreenPosition = (short)FisheyexScreenPosition.LayoutR;
                }
                else
                {
                    ScreenPosition = (short)FisheyexScreenPosition.NONE;
                }
            }
            else
            {
                ScreenPosition = (short)FisheyexScreenPosition.NONE;
            }

            // A new event object is built for each call. MonitorWindowNumber is set before the
            // null check on mc, and nothing is sent when mc is null.
            CALRIVEX.Lib.RemoteTransObject.EventObj mo = new CALRIVEX.Lib.RemoteTransObject.EventObj();
            mo.FunctionNo = 41;
            mo.ScreenPosition = ScreenPosition;
            mo.MonitorWindowNumber = MonitorWindowNumber;
            if (mc != null)
            {
                OutputLog.OutputLog("[post]mc.sendmessage FuncNo.41  ScreenPosition:" + mo.ScreenPosition.ToString(), LogLevel.Debug);
                mc.sendmessage(mo);
            }
            mo.MonSelectNotice = null;
            mo = null;
        }
        #endregion

        #region レイアウト機能(表示画像情報)
        /// <summary>
        /// List of image information records searched by getImageInfo; it may be null, and that
        /// search handles null.
        /// </summary>
        List<CALRIVEX.Lib.RemoteTransObject.ClsImageInfo> ImageInfoList { set; get; }

        /// <summary>
        /// Linear search that returns the first record whose address and channel both match. It
        /// returns null for a null or empty address, a null list, or no match.
        /// </summary>
        private CALRIVEX.Lib.RemoteTransObject.ClsImageInfo getImageInfo(string IPA, int ch)
        {
            CALRIVEX.Lib.RemoteTransObject.ClsImageInfo info = null;

            if (string.IsNullOrEmpty(IPA) != true && ImageInfoList != null)
            {
                foreach (CALRIVEX.Lib.RemoteTransObject.ClsImageInfo item in ImageInfoList)
                {
                    // The address comparison is ordinal and case-sensitive; the channel is
                    // compared as an int.
                    if (IPA.Equals(item.IPAddress) && ch.Equals(item.Channel))
                    {
                        info = item;
                        break;
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Returns the matching record's MaxStreamNum, or -1 when getImageInfo finds no record.
        /// </summary>
        public int getMaxStreamNumber(string IPA, int CH)
        {
            CALRIVEX.Lib.RemoteTransObject.ClsImageInfo info = getImageInfo(IPA, CH);
            if (info != null)
            {
                return info.MaxStreamNum;
            }
            else
            {
                return -1;
            }
        }
        #endregion

        #region QuickSyncVideo設定
        // Video Decode Resolution Mode
        private void setQuickSyncVideo(int viewNum)
        {
            // Decides between m_QuickSyncVideo and software H.264 decoding for one view, and
            // writes the property only when it changes.
            OutputLog.OutputLog("[CALL]setQuickSyncVideo(" + viewNum.ToString() + ")", LogLevel.Info);
            int QSVYes = m_QuickSyncVideo;//ならQSV_ON

            // Only view 0, with DecResolutionMode 0 and an H.264 stream, can keep the configured
            // value. Any other view, mode or format falls back to software decoding.
            if (viewNum != 0
                || 0 != UserViewCtrls[viewNum].DecResolutionMode //DecResolutionModeは[0x1:IMAGE LARGE][0x2:Auto]が利用可能 #7460 フルスクリーン時のVEとチャネル数縮小設定
                || UserViewCtrls[viewNum].StreamFormat != (int)PSAPI.StreamFormat.H264/*映像方式 H264のみ*/)
            {
                QSVYes = (int)PSAPI.H264DecType.SOFTWARE;
                OutputLog.OutputLog("[CALL]setQuickSyncVideo(" + viewNum.ToString() + ")QSVOFF!!", LogLevel.Info);
            }

            //2017/12/13 OS HotFix適用のみだとQuickSyncでデコードすることでFreeze解消するがBlackoutなどが発生する事象を確認
            //レジストリからOSVersion読み込み
            ClsRegAccess regAccess = new ClsRegAccess();
            // The minimum OS version comes from the registry, with "6.3.9600" as the fallback. It
            // must have three dot-separated numbers for CheckOSVersion to compare it.
            string OSVersion = regAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance", "QSVMinOSVersion", "6.3.9600");
            int ret = CheckOSVersion(OSVersion);
            // A CheckOSVersion result below 1 forces software decoding, even for view 0.
            if (ret < 1) { QSVYes = (int)PSAPI.H264DecType.SOFTWARE; }
            //ref同士のためPROPERTY経由で判定
            if (UserViewCtrls[viewNum].H264DecType != QSVYes)
            {
                // Comparing first and assigning only on change avoids re-setting the decoder type
                // on the view when nothing differs.
                OutputLog.OutputLog("PS-API No" + viewNum.ToString() + " H264DecType:" + QSVYes, LogLevel.Info);
                UserViewCtrls[viewNum].H264DecType = QSVYes;
            }
            OutputLog.OutputLog("[CALL]setQuickSyncVideo(" + viewNum.ToString() + ")H264DecType(" + UserViewCtrls[viewNum].H264DecType + ")", LogLevel.Info);
        }

        /// <summary>
        /// Forces software H.264 decoding on one view, and writes the property only when it
        /// differs.
        /// </summary>
        private void clearQuickSyncVideo(int viewNum)
        {
            int QSVYes = (int)PSAPI.H264DecType.SOFTWARE;
            //ref同士のためPROPERTY経由で判定
            if (UserViewCtrls[viewNum].H264DecType != QSVYes)
            {
                OutputLog.OutputLog("PS-API No" + viewNum.ToString() + " H264DecType clear :" + QSVYes, LogLevel.Info);
                UserViewCtrls[viewNum].H264DecType = QSVYes;
            }
        }

        /// <summary>
        /// Runs setQuickSyncVideo for every view, visible or not, so only view 0 can end up with
        /// the configured decoder.
        /// </summary>
        private void DivChangedSetQuickSyncVideo()
        {
            foreach (ImageWindow.UserView uview in this.UserViewCtrls)
            {
                setQuickSyncVideo(uview.viewNum);
            }
        }
        #endregion

        #region FramerateLimitation（フレームレート制限表示）
        /// <summary>
        /// Sends four resolution and frame-rate limits to a view for each of two decoder paths:
        /// indices 1 to 4 from the IPP registry keys and 11 to 14 from the QSV keys. Defaults
        /// depend on the layout tier and the monitor window number.
        /// </summary>
        private void setFramerateLimitation(int viewNum)
        {
            int ret = -1;
            ClsRegAccess regAccess = new ClsRegAccess();
            string path, keyname;
            string resolution = "resolution";
            string frame = "frame";
            int[] defResolutions = new int[4];
            int[] defFrames = new int[4];
            int maxResolution = int.MaxValue;
            int maxFrame = int.MaxValue;
            int offset = -1;
            // Defaults are written as multiples of base_k; 7 * base_k * base_k is 7,000,000, and
            // 900 * base_k is 900,000.
            int base_k = 1000;
            int ln;

            // ln picks one of four tiers (1, 4, 9 or 16 views) from the layout and the view's
            // position. Under DIV_7, views 0 to 2 use tier 1 and later views tier 3; under DIV_5,
            // views 0 and 1 use tier 1 and the rest tier 2.
            switch (Now_Div_Id)
            {
                case DIV.DIV_1:
                    ln = 0;
                    break;
                case DIV.DIV_4:
                    ln = 1;
                    break;
                case DIV.DIV_9:
                    ln = 2;
                    break;
                case DIV.DIV_16:
                    ln = 3;
                    break;
                case DIV.DIV_7:
                    if (viewNum > 2) { ln = 3; } else { ln = 1; }
                    break;
                case DIV.DIV_10:
                    if (viewNum > 1) { ln = 3; } else { ln = 1; }
                    break;
                case DIV.DIV_13:
                    if (viewNum > 0) { ln = 3; } else { ln = 1; }
                    break;
                case DIV.DIV_2:
                    ln = 1;
                    break;
                case DIV.DIV_3:
                    ln = 1;
                    break;
                case DIV.DIV_5:
                    if (viewNum < 2) { ln = 1; } else { ln = 2; }
                    break;
                case DIV.DIV_6:
                    if (viewNum < 3) { ln = 1; } else { ln = 3; }
                    break;
                default:
                    ln = 0;//分割画面非対応DIVについては1画面以下の値を想定する
                    break;
            }
            if (ln < 0 || 4 < ln)
            {
                return;
            }

            // The path ends in split_<n>mon_<monitor window number> and a trailing backslash. The
            // loop below appends 1 to 4 to it, so tier 1 on window 2 reads keys ending
            // "split_4mon_2\1" through "split_4mon_2\4".
            path = @"SOFTWARE\ClProf\Perf16";
            switch (ln)
            {
                case 0:
                    path += @"\IPP\split_1mon_" + MonitorWindowNumber + @"\";
                    // In the single-view tier on monitor window 4, the third IPP limit defaults to
                    // 15 fps instead of 60.
                    defResolutions[0] = 7 * base_k * base_k;
                    defFrames[0] = 15;
                    defResolutions[1] = 4 * base_k * base_k;
                    defFrames[1] = 30;
                    defResolutions[2] = 2 * base_k * base_k;
                    if (MonitorWindowNumber == 4) { defFrames[2] = 15; }
                    else { defFrames[2] = 60; }
                    defResolutions[3] = 1 * base_k * base_k;
                    defFrames[3] = 60;
                    break;
                case 1:
                    path += @"\IPP\split_4mon_" + MonitorWindowNumber + @"\";
                    defResolutions[0] = 7 * base_k * base_k;
                    defFrames[0] = 5;
                    defResolutions[1] = 4 * base_k * base_k;
                    defFrames[1] = 8;
                    defResolutions[2] = 2 * base_k * base_k;
                    defFrames[2] = 30;
                    defResolutions[3] = 900 * base_k;
                    defFrames[3] = 60;
                    break;
                case 2:
                    path += @"\IPP\split_9mon_" + MonitorWindowNumber + @"\";
                    defResolutions[0] = 7 * base_k * base_k;
                    defFrames[0] = 5;
                    defResolutions[1] = 4 * base_k * base_k;
                    defFrames[1] = 8;
                    defResolutions[2] = 2 * base_k * base_k;
                    defFrames[2] = 8;
                    defResolutions[3] = 200 * base_k;
                    if (MonitorWindowNumber == 3 || MonitorWindowNumber == 4)
                    {
                        defFrames[3] = 15;
                    }
                    else
                    {
                        defFrames[3] = 30;
                    }
                    break;
                case 3:
                    path += @"\IPP\split_16mon_" + MonitorWindowNumber + @"\";
                    defResolutions[0] = 7 * base_k * base_k;
                    defFrames[0] = 5;
                    defResolutions[1] = 4 * base_k * base_k;
                    defFrames[1] = 8;
                    defResolutions[2] = 2 * base_k * base_k;
                    defFrames[2] = 8;
                    defResolutions[3] = 200 * base_k;
                    if (MonitorWindowNumber == 3 || MonitorWindowNumber == 4)
                    {
                        defFrames[3] = 15;
                    }
                    else
                    {
                        defFrames[3] = 30;
                    }
                    break;
            }

            //レジストリから画像のサイズ値[Byte×距離]とフレームレート[fps]を取得し、PS-APIにセットする。
            int i;
            for (i = 0; i < 4; i++)
            {
                // Each limit is read from its own key, with the matching default when the value is
                // absent, and sent at once. The result of SetH264DecMaxRate is overwritten on each
                // pass.
                keyname = path + (i + 1).ToString();
                int resolutionVal = regAccess.getRegData(keyname, resolution, defResolutions[i], offset, maxResolution);
                int frameVal = regAccess.getRegData(keyname, frame, defFrames[i], 1, maxFrame);
                ret = UserViewCtrls[viewNum].SetH264DecMaxRate(i + 1, resolutionVal, frameVal);
            }

            //QSV用レジストリ
            path = @"SOFTWARE\ClProf\Perf16";
            // The QSV table mirrors the IPP one but with its own defaults. In tiers 1 to 3 the
            // first three frame rates are higher: for example 8, 15 and 30 fps in the four-view
            // tier, against 5, 8 and 30 for IPP.
            switch (ln)
            {
                case 0:
                    path += @"\QSV\split_1mon_" + MonitorWindowNumber + @"\";
                    defResolutions[0] = 7 * base_k * base_k;
                    defFrames[0] = 15;
                    defResolutions[1] = 4 * base_k * base_k;
                    defFrames[1] = 30;
                    defResolutions[2] = 2 * base_k * base_k;
                    if (MonitorWindowNumber == 4) { defFrames[2] = 15; }
                    else { defFrames[2] = 60; }
                    defResolutions[3] = 1 * base_k * base_k;
                    defFrames[3] = 60;
                    break;
                case 1:
                    path += @"\QSV\split_4mon_" + MonitorWindowNumber + @"\";
                    defResolutions[0] = 7 * base_k * base_k;
                    defFrames[0] = 8;
                    defResolutions[1] = 4 * base_k * base_k;
                    defFrames[1] = 15;
                    defResolutions[2] = 2 * base_k * base_k;
                    defFrames[2] = 30;
                    defResolutions[3] = 900 * base_k;
                    defFrames[3] = 60;
                    break;
                case 2:
                    path += @"\QSV\split_9mon_" + MonitorWindowNumber + @"\";
                    defResolutions[0] = 7 * base_k * base_k;
                    defFrames[0] = 8;
                    defResolutions[1] = 4 * base_k * base_k;
                    defFrames[1] = 15;
                    defResolutions[2] = 2 * base_k * base_k;
                    defFrames[2] = 15;
                    defResolutions[3] = 200 * base_k;
                    if (MonitorWindowNumber == 3 || MonitorWindowNumber == 4)
                    {
                        defFrames[3] = 15;
                    }
                    else
                    {
                        defFrames[3] = 30;
                    }
                    break;
                case 3:
                    path += @"\QSV\split_16mon_" + MonitorWindowNumber + @"\";
                    defResolutions[0] = 7 * base_k * base_k;
                    defFrames[0] = 8;
                    defResolutions[1] = 4 * base_k * base_k;
                    defFrames[1] = 15;
                    defResolutions[2] = 2 * base_k * base_k;
                    defFrames[2] = 15;
                    defResolutions[3] = 200 * base_k;
                    if (MonitorWindowNumber == 3 || MonitorWindowNumber == 4)
                    {
                        defFrames[3] = 15;
                    }
                    else
                    {
                        defFrames[3] = 30;
                    }
                    break;
            }
            for (i = 0; i < 4; i++)
            {
                keyname = path + (i + 1).ToString();
                int resolutionVal = regAccess.getRegData(keyname, resolution, defResolutions[i], offset, maxResolution);
                int frameVal = regAccess.getRegData(keyname, frame, defFrames[i], 1, maxFrame);
                // The index is offset by 10 so the QSV limits land in entries 11 to 14, apart from
                // the IPP entries 1 to 4.
                ret = UserViewCtrls[viewNum].SetH264DecMaxRate(i + 11, resolutionVal, frameVal);
            }
            regAccess = null;
        }
        #endregion

        #region Video decode mode
        /// <summary>
        /// Sets a view's display mode from m_DispMode, except that a non-VISVR view falls back to
        /// CPU display when CheckOSVersion returns a value below 1.
        /// </summary>
        private void setDispMode(int viewNum)
        {
            // A VISVR view is assigned m_DispMode directly. Because the OS check below never
            // overrides VISVR, dispmode stays m_DispMode for it.
            if (UserViewCtrls[viewNum].DeviceType == DeviceType_VISVR)
            {
                UserViewCtrls[viewNum].DispMode = m_DispMode;
            }
            int dispmode = m_DispMode;
            //レジストリからOSVersion読み込み
            ClsRegAccess regAccess = new ClsRegAccess();
            string OSVersion = regAccess.getRegData(@"SOFTWARE\Lorvolin\ASM970\Performance", "QSVMinOSVersion", "6.3.9600");
            int ret = CheckOSVersion(OSVersion);
            if ((ret < 1) && (UserViewCtrls[viewNum].DeviceType != DeviceType_VISVR))//OSが要求を満たしていない　かつ　VISVRでなければ
            {
                dispmode = (int)PSAPI.DispMode.CPU;
            }
            
            //ref同士のためPROPERTY経由で判定
            if (UserViewCtrls[viewNum].DispMode != dispmode)
            {
                // Written only when the view's current display mode differs from the chosen one.
                OutputLog.OutputLog("PS-API No" + viewNum.ToString() + " DispMode:" + dispmode, LogLevel.Info);
                UserViewCtrls[viewNum].DispMode = dispmode;//1：GPU表示
            }
        }
        #endregion

        #region H264 Color Range mode
        /// <summary>
        /// Copies m_H264ColorRangeMode to the view only when the view's value differs.
        /// </summary>
        private void setH264ColorRangeMode(int viewNum)
        {
            if (UserViewCtrls[viewNum].H264ColorRangeMode != m_H264ColorRangeMode)
            {
                OutputLog.OutputLog("PS-API No" + viewNum.ToString() + " H264ColorRangeMode:" + m_H264ColorRangeMode, LogLevel.Info);
                UserViewCtrls[viewNum].H264ColorRangeMode = m_H264ColorRangeMode;
            }
        }
        #endregion

        #region 見易さ向上機能
        /// <summary>
        /// Reapplies per-view settings across all views: frame-rate limits and sampling skip for
        /// visible views, then visibility enhancement and a crop stop for every view, then a
        /// crop-info refresh when a view is selected.
        /// </summary>
        private void DivChangedSetup()
        {
            foreach (ImageWindow.UserView uview in this.UserViewCtrls)
            {
                //フレームレート制限表示(DivChanged)
                if (uview.IsVisible == true)
                {
                    // Hidden views keep their previous limits and sampling skip until they become
                    // visible and this runs again.
                    setFramerateLimitation(uview.viewNum);
                    setVIImageSampingSkip(uview.viewNum);
                }

                // VEStart can end in VEStop, which calls CroppingStart. CroppingStop runs right
                // after it, so every view finishes this loop with cropping stopped, whatever the
                // filter decision was.
                VEStart(uview.viewNum);
                CroppingStop(uview.viewNum);
            }

            // The crop-info update runs once, after the loop, and only when NowSelectViewNum is 0
            // or more.
            if (0 <= NowSelectViewNum)
            {
                UpdateCroppingInfoFromMonitor("");
            }
        }
        #endregion

        #region OSVersion
        /// <summary>
        /// Reads the OS version through WMI's Win32_OperatingSystem and stores it as three integers
        /// in _osVersion, which CheckOSVersion compares against.
        /// </summary>
        private void GetOSVersion()
        {
            Int32[] ret = new Int32[3];
            ManagementClass mcWin32 = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection moc = mcWin32.GetInstances();
            try {
                string[] strVer = new string[] { "0", "0", "0", "0" };
                // When more than one instance is returned, the last non-null Version wins.
                foreach (ManagementObject mo in moc)
                {
                    if (mo["Version"] != null)
                    {
                        strVer = mo["Version"].ToString().Split('.');
                    }
                }
                // Only a version with exactly three parts is parsed; "10.0.19045" becomes {10, 0,
                // 19045}. Any other shape leaves _osVersion as {0, 0, 0}. A non-numeric part makes
                // int.Parse throw, and that exception is not caught here.
                if (strVer.Length == 3)
                {
                    int idx = 0;
                    foreach (string s in strVer)
                    {
                        ret[idx] = int.Parse(s);
                        idx++;
                        if (idx >= 3)
                        {
                            break;
                        }
                    }
                }
                _osVersion = ret;
            }
            finally
            {
                // The finally block disposes the collection and the class object whether parsing
                // succeeds or throws.
                moc.Dispose();
                mcWin32.Dispose();
            }
        }

        /// <summary>
        /// Compares a required "a.b.c" version against _osVersion field by field. It returns OK
        /// when all three fields are equal, NG when the first field that differs is higher in the
        /// requirement, and NEXT when that field is lower in the requirement.
        /// </summary>
        public int CheckOSVersion(string osVersion)
        {
            // A string without exactly three parts returns PARAMETER_ERROR before any comparison;
            // a non-numeric part makes int.Parse throw.
            string[] strVer = osVersion.Split('.');
            Int32[] chkVer = new Int32[3];
            if (strVer.Length == 3)
            {
                int idx = 0;
                foreach (string s in strVer)
                {
                    chkVer[idx] = int.Parse(s);
                    idx++;
                    if (idx >= 3)
                    {
                        break;
                    }
                }
            }
            else
            {
                return (int)OSVersionStatus.PARAMETER_ERROR;
            }

            // Example: a requirement of 6.3.9600 against {10, 0, 19045} returns NEXT at the first
            // field. Against {6, 1, 7601} the first fields match and 3 > 1 returns NG. Against {6,
            // 3, 9600} every field is equal and OK is returned at the last one.
            for (int i = 0; i < 3; i++)
            {
                if (chkVer[i] > _osVersion[i])
                {
                    return (int)OSVersionStatus.NG;
                }
                else if (chkVer[i] == _osVersion[i])
                {
                    //等しくかつ、一番下の桁まで見ていた場合のみ、OKとする
                    if (i == 2)
                    {
                        return (int)OSVersionStatus.OK;
                    }
                }
                else if (chkVer[i] < _osVersion[i])
                {
                    return (int)OSVersionStatus.NEXT;
                }
            }
            return (int)OSVersionStatus.PARAMETER_ERROR;
        }
        //#27436トレンドマイクロ対策：復旧ロジック追加
        private void RestartPlayLiveTimer_Tick(object sender, EventArgs e)
        {
            // On each tick, restarts live video on any visible view that has stopped without
            // showing its error mark. Views that show the error mark are left stopped.
            OutputLog.OutputLog("[EVENT]RestartPlayLiveTimer_Tick", LogLevel.Debug);
            
            for (int viewNum = 0; viewNum < this.UserViewCtrls.Count; viewNum++)
            {
                //見えている、かつエラーマークが見えていない、かつ停止中であったら
                //再度PlayLiveを実行させる
                if (this.UserViewCtrls[viewNum].IsVisible
                    && this.UserViewCtrls[viewNum].ErrorMarkVisible == System.Windows.Visibility.Hidden
                    && this.UserViewCtrls[viewNum].GetPlayStatus == (int)NO3Play.Stop)
                {
                    // Restarts on the view's own DispCH with the video stream type.
                    this.UserViewCtrls[viewNum].PlayLive(this.UserViewCtrls[viewNum].DispCH, (int)NO3Stream.Video);
                }
            }
        }
        #endregion

        #region VisibilityEnhancement

        /// <summary>
        /// Decides whether the visibility-enhancement filter may run on a view and then starts it,
        /// hands it to the open selection window, or stops it. Starting stops cropping, and VEStop
        /// restarts cropping, so the two are never left running together by this method.
        /// </summary>
        public void VEStart(int viewNum, Boolean CheckPlayStatus = true)
        {
            OutputLog.OutputLog("[CALL][FrmMonitor] VEStart()", LogLevel.Debug);

            // Every condition below can only clear the flag, so all of them must pass: no fatal
            // error recorded, monitor window 1, single-view layout, the view is the displayed
            // pattern, no tour, a licence, and a known device type other than ASR500 or VISVR.
            Boolean isVEStart = false;
            ImageWindow.UserView lUserView = UserViewCtrls[viewNum];
            if (lUserView.IsVisible)
            {
                isVEStart = true;

                //条件チェック
                if (VEFatalErrorOccurred != 0)
                {
                    isVEStart = false;
                }
                if (MonitorWindowNumber != 1)
                {
                    isVEStart = false;
                }
                if (Now_Div_Id != DIV.DIV_1)
                {
                    isVEStart = false;
                }
                if (Now_Disp_Pattern != viewNum)
                {
                    isVEStart = false;
                }
                if (UsrViewTourStatus[viewNum] == (int)TourStatus.TOUR_ON)
                {
                    isVEStart = false;
                }
                if (_isVisibilityEnhancementLicense == false)
                {
                    isVEStart = false;
                }
                if (lUserView.DeviceType == (int)DeviceTypeFlag.INIT ||
                    lUserView.DeviceType == DeviceType_ASR500 ||
                    lUserView.DeviceType == DeviceType_VISVR)
                {
                    isVEStart = false;
                }


                // playIcon stays 0 when CheckPlayStatus is false, so the freeze and connection
                // checks are skipped and EditFreeze below receives false.
                int playIcon = 0;
                //画面スロットル中のチェック
                if (CheckPlayStatus == true)
                {
                    playIcon = lUserView.getPlayIconState;
                    // While frozen, only the FogMist, Backlight and DarkArea modes may run. The
                    // mode is taken from the selection window when it is open, otherwise from
                    // VESettings.
                    if (playIcon == (int)PlayIcons.FREEZE)
                    {
                        if (VESelectWindow != null && VESelectWindow.IsVisible == true)
                        {
                            if (VESelectWindow.CorrectionMode != ImageWindow.VisibilityEnhancementCorrectionModeType.FogMist &&
                                VESelectWindow.CorrectionMode != ImageWindow.VisibilityEnhancementCorrectionModeType.Backlight &&
                                VESelectWindow.CorrectionMode != ImageWindow.VisibilityEnhancementCorrectionModeType.DarkArea)
                            {
                                isVEStart = false; //見やすさ向上起動禁止状態
                            }
                        }
                        else if (VESettings.CorrectionMode != ImageWindow.VisibilityEnhancementCorrectionModeType.FogMist &&
                                 VESettings.CorrectionMode != ImageWindow.VisibilityEnhancementCorrectionModeType.Backlight &&
                                 VESettings.CorrectionMode != ImageWindow.VisibilityEnhancementCorrectionModeType.DarkArea)
                        {
                            isVEStart = false; //見やすさ向上起動禁止状態
                        }
                    }
                    else if (playIcon == (int)PlayIcons.CONNECT ||
                            playIcon == (int)PlayIcons.CONTROL ||
                            playIcon == (int)PlayIcons.UNSUPPORT_RESOLUTION)
                    {
                        // Connecting, control and unsupported-resolution states block the filter
                        // entirely.
                        isVEStart = false; //見やすさ向上起動禁止状態
                    }
                }

                ImageWindow.ClsVisibilityEnhancementSettings.VEParams VEP = null;
                // Parameters always come from VESettings.CorrectionMode, even when the selection
                // window's mode was used for the freeze check. An unlisted mode leaves VEP null.
                switch (VESettings.CorrectionMode)
                {
                    case ImageWindow.VisibilityEnhancementCorrectionModeType.SnowRain:
                        VEP = VESettings.ParamsSnowRain;
                        break;
                    case ImageWindow.VisibilityEnhancementCorrectionModeType.FogMist:
                        VEP = VESettings.ParamsFogMist;
                        break;
                    case ImageWindow.VisibilityEnhancementCorrectionModeType.Backlight:
                        VEP = VESettings.ParamsBacklight;
                        break;
                    case ImageWindow.VisibilityEnhancementCorrectionModeType.DarkArea:
                        VEP = VESettings.ParamsDarkArea;
                        break;
                    case ImageWindow.VisibilityEnhancementCorrectionModeType.User1:
                        VEP = VESettings.ParamsUser1;
                        break;
                    case ImageWindow.VisibilityEnhancementCorrectionModeType.User2:
                        VEP = VESettings.ParamsUser2;
                        break;
                    case ImageWindow.VisibilityEnhancementCorrectionModeType.User3:
                        VEP = VESettings.ParamsUser3;
                        break;
                    case ImageWindow.VisibilityEnhancementCorrectionModeType.User4:
                        VEP = VESettings.ParamsUser4;
                        break;
                    default:
                        VEP = null;
                        break;
                }

                //見やすさ向上CE_STARTへ
                if (isVEStart == true)
                {
                    // With the selection window open, this path does not start the filter itself.
                    // It passes the freeze state to the window and calls RetryTempParamSet.
                    if (VESelectWindow != null && VESelectWindow.IsVisible == true)
                    {
                        if (playIcon == (int)PlayIcons.FREEZE)
                        {
                            VESelectWindow.EditFreeze(true);
                        }
                        else
                        {
                            VESelectWindow.EditFreeze(false);
                        }
                        VESelectWindow.RetryTempParamSet();
                    }
                    else if (VEP != null)
                    {
                        // Cropping is stopped before the filter starts, and VEStop restarts it, so
                        // the filter and cropping alternate on a view.
                        UserViewCtrls[viewNum].CroppingStop();//2K？高速化#21523
                        UserViewCtrls[viewNum].VEStart(VEP, VESettings.UseGPU);
                    }
                    else
                    {
                        // An allowed start with no parameter set for the mode is handled as a
                        // stop.
                        VEStop(viewNum);
                    }
                }
                else
                {
                    //見やすさ向上停止
                    VEStop(viewNum);
                }
            }
            else
            {
                //見やすさ向上停止
                VEStop(viewNum);
            }
        }

        /// <summary>
        /// Stops the filter on a view and restarts cropping. When the view is visible and the
        /// selection window exists, that window's editing is marked frozen first.
        /// </summary>
        public void VEStop(int viewNum)
        {
            OutputLog.OutputLog("[CALL][FrmMonitor] VEStop()", LogLevel.Debug);

            ImageWindow.UserView lUserView = UserViewCtrls[viewNum];
            if (lUserView.IsVisible && VESelectWindow != null)
            {
                VESelectWindow.EditFreeze(true);
            }

            UserViewCtrls[viewNum].VEStop();
            // CroppingStart runs even when the view is hidden, so every stop path resumes
            // cropping.
            CroppingStart(viewNum);
        }

        /// <summary>
        /// Re-evaluates the filter on every view using the current settings; views that fail the
        /// conditions are stopped through VEStop.
        /// </summary>
        public void resetVETextDisp()
        {
            foreach (ImageWindow.UserView lUserView in UserViewCtrls)
            {
                VEStart(lUserView.viewNum);
            }
        }
        #endregion
    }
}
