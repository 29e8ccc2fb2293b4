/*
 * Part of the UserView control that takes still images from the hosted video child and drives
 * region cropping on the UserPsapi child. The image grab picks the host from DeviceType.
 * CroppingStart scales layout rectangles from their own base size into the child's pixel size and
 * enables drawing per slot. It then maps crop rectangles into the pane given by layout slot 0,
 * trimming the bars left when the picture keeps its aspect ratio. Each step reads the child's
 * current value first and writes only when it differs, logging through lOutLog with the view
 * number.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Diagnostics;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.VIApi;
using CALRIVEX.monitor.InformationBar;
using CALRIVEX.monitor.ImageWindow;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.XML;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Image = System.Drawing.Image;

namespace CALRIVEX.monitor.ImageWindow
{
    public partial class UserView : UserControl, IDisposable
    {
        #region USERCONTROL
        #region PUBLIC METHODS
        /// <summary>
        /// Returns null when _InhibitGetBitmapImage is set, when DeviceType is DeviceType_ASR500,
        /// or when the matching host has no child; the snapshot mode argument matters only on the
        /// UserPsapi path.
        /// </summary>
        public Image GetBitmapImage(int snapshotmode = 1)
        {
            if(_InhibitGetBitmapImage) return null;
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " GetBitmapImage:[SnapShotExMode:" + snapshotmode.ToString() + "]", LogLevel.LogLevel_Middle);

            if (DeviceType == DeviceType_ASR500)
            {
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                // VI devices take the snapshot from the child in windowsFormsHost3, and the mode
                // argument is not used here.
                if (windowsFormsHost3.Child != null) return ((UserVIAPI)windowsFormsHost3.Child).SnapShot();
            }
            else
            {
                if (windowsFormsHost1.Child != null) {
                    ((UserPsapi)windowsFormsHost1.Child).SnapShotExMode = snapshotmode;
                    // The mode is assigned before the grab so that this call runs under the
                    // requested mode.
                    Image bitmap =((UserPsapi)windowsFormsHost1.Child).getBitmapImage();
                    /* 2019.7.11 v5.3.0 SnapShotが撮られたらスナップショットモードを1(画像表示中)に戻す。
                     * この対応がないと、スナップショットがキャッシュされ続けて画像更新ができなくなる懸念がある。
                     */
                    ((UserPsapi)windowsFormsHost1.Child).SnapShotExMode = 1;
                    return bitmap;
                }
             }
            return null;
        }
        /// <summary>
        /// Only logs when windowsFormsHost1 has no child. Slot indexes in layoutArea match the
        /// child's draw-rect slots, and a null entry keeps its rectangle but has its drawing
        /// disabled. Only layoutArea[0] defines the pane that crop rectangles go into, and
        /// cropArea[0] is never sent.
        /// </summary>
        public void CroppingStart(ClsCroppingBaseInfo[] cropArea,ClsCroppingBaseInfo[] layoutArea)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " CroppingStart()", LogLevel.LogLevel_Middle);

            if (windowsFormsHost1.Child != null)
            {
                // Holds only the most recent set-call result, which is used just for logging.
                int ret = 0;
                UserPsapi userpsapi = (UserPsapi)windowsFormsHost1.Child;

                ClsCroppingBaseInfo paneInfo = new ClsCroppingBaseInfo();
                int layoutAreaBaseWidth = 0,layoutAreaBaseHeight = 0;
                // The target size is the child control's current pixel size, so layout rectangles
                // follow the control as it is resized.
                int windowsformshostWidth = userpsapi.Width;
                int windowsformshostHeight = userpsapi.Height;

                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() +
                " UserPsapi.Width:[" + windowsformshostWidth.ToString() +
                "] UserPsapi.Height:[" + windowsformshostHeight.ToString() + "]", LogLevel.LogLevel_Middle);

                if(layoutArea != null) {
                    for(int areaCnt = 0;areaCnt < layoutArea.Length; areaCnt++) {
                        if(layoutArea[areaCnt] != null) {
                            // Both corners are scaled separately from the area's base size to the
                            // child size. For example, X=160 and Width=320 on base width 640 with
                            // a child 1280 wide give ltX 320 and rbX 960.
                            Point ltPos = ConvPointOnSizeRatio(new Point(
                                layoutArea[areaCnt].X,layoutArea[areaCnt].Y),
                                new Size(layoutArea[areaCnt].BaseWidth,layoutArea[areaCnt].BaseHeight),
                                new Size(windowsformshostWidth,windowsformshostHeight));
                            Point rbPos = ConvPointOnSizeRatio(new Point(
                                layoutArea[areaCnt].X + layoutArea[areaCnt].Width,
                                layoutArea[areaCnt].Y + layoutArea[areaCnt].Height),
                                new Size(layoutArea[areaCnt].BaseWidth,layoutArea[areaCnt].BaseHeight),
                                new Size(windowsformshostWidth,windowsformshostHeight));
                            int ltX = Convert.ToInt32(ltPos.X);
                            int ltY = Convert.ToInt32(ltPos.Y);
                            int rbX = Convert.ToInt32(rbPos.X);
                            int rbY = Convert.ToInt32(rbPos.Y);
                            // Refreshes the CropDrawRect properties compared below, so the set
                            // call runs only when a corner actually differs.
                            userpsapi.GetCroppingDrawRect(areaCnt);
                            if(ltX != userpsapi.CropDrawRectLtX || ltY != userpsapi.CropDrawRectLtY ||
                            rbX != userpsapi.CropDrawRectRbX || rbY != userpsapi.CropDrawRectRbY) {
                                ret = userpsapi.SetCroppingDrawRect(areaCnt,ltX,ltY,rbX,rbY);
                                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() +
                                " CroppingStart UserPsapi.SetCroppingDrawRect:[" + areaCnt.ToString() + 
                                "," + ltX.ToString() + "," + ltY.ToString() + "," + rbX.ToString() +
                                "," + rbY.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.LogLevel_Middle);
                            }
                            // Slot 0 becomes the pane for crop rectangles, and its base size is
                            // kept for the aspect check.
                            if(areaCnt == 0) {
                                paneInfo.X = ltX;
                                paneInfo.Y = ltY;
                                paneInfo.Width = rbX - ltX;
                                paneInfo.Height = rbY - ltY;
                                layoutAreaBaseWidth  = layoutArea[0].BaseWidth;
                                layoutAreaBaseHeight = layoutArea[0].BaseHeight;
                            }
                       }
                    }
                }
                // クロッピング矩形の描画設定
                if(layoutArea != null) {
                    for(int areaCnt = 0;areaCnt < layoutArea.Length; areaCnt++) {
                        // A slot is enabled exactly when its layout entry is non-null, and only a
                        // changed flag is written.
                        int enable = 0;
                        if(layoutArea[areaCnt] != null) {
                            enable = 1;
                        }
                        userpsapi.GetCroppingDrawEnabled(areaCnt);
                        if(userpsapi.CropDrawMode != enable) {
                            ret = userpsapi.SetCroppingDrawEnabled(areaCnt,enable);
                            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() +
                                " CroppingStart UserPsapi.SetCroppingDrawEnabled:[" + areaCnt.ToString() + 
                                "," + enable.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.LogLevel_Middle);
                        }
                    }
                }

                // Crop rectangles are placed only when layout slot 0 produced a pane with positive
                // width and height; otherwise only the enable flag below is touched.
                if(cropArea != null && paneInfo.Width > 0 && paneInfo.Height > 0) {
                    if(userpsapi.PictureFitMode == 0) {
                        // Aspectを保つモードの場合の黒塗り箇所に描画されないように座標位置を調整する。
                        try {
                            double aspectWh = Convert.ToDouble(paneInfo.Width) / Convert.ToDouble(paneInfo.Height);
                            double baseAspectWh = Convert.ToDouble(layoutAreaBaseWidth)
                             / Convert.ToDouble(layoutAreaBaseHeight);
                            // A base wider than the pane shrinks the pane vertically and centres
                            // it. For a pane of 800x600 and a base of 1920x1080, height becomes
                            // 800*1080/1920=450, diff is 150, Y moves down 75 and height becomes
                            // 450. The else branch does the same horizontally.
                            if(baseAspectWh > aspectWh) {
                                int diff = paneInfo.Height - (paneInfo.Width * layoutAreaBaseHeight / layoutAreaBaseWidth);
                                paneInfo.Y += diff/2;
                                paneInfo.Height -= diff;
                            }
                            else if(baseAspectWh < aspectWh) {
                                int diff = paneInfo.Width - (paneInfo.Height * layoutAreaBaseWidth / layoutAreaBaseHeight);
                                paneInfo.X += diff/2;
                                paneInfo.Width -= diff;
                            }
                        }
                        catch(Exception ex) {
                            Trace.WriteLine(ex.ToString());
                        }
                    }
                    // The loop starts at 1, so cropArea[0] is skipped. Each rectangle is scaled
                    // from its base size into the pane size and then offset by the pane origin;
                    // X=100 on base width 400, in a pane 800 wide at X=40, gives ltX 240.
                    for(int areaCnt = 1;areaCnt < cropArea.Length; areaCnt++) {
                        if(cropArea[areaCnt] != null) {
                            Point ltPos = ConvPointOnSizeRatio(new Point(
                                cropArea[areaCnt].X,cropArea[areaCnt].Y),
                                new Size(cropArea[areaCnt].BaseWidth,cropArea[areaCnt].BaseHeight),
                                new Size(paneInfo.Width,paneInfo.Height));
                            Point rbPos = ConvPointOnSizeRatio(new Point(
                                cropArea[areaCnt].X + cropArea[areaCnt].Width,
                                cropArea[areaCnt].Y + cropArea[areaCnt].Height),
                                new Size(cropArea[areaCnt].BaseWidth,cropArea[areaCnt].BaseHeight),
                                new Size(paneInfo.Width,paneInfo.Height));
                            int ltX = Convert.ToInt32(ltPos.X) + paneInfo.X;
                            int ltY = Convert.ToInt32(ltPos.Y) + paneInfo.Y;
                            int rbX = Convert.ToInt32(rbPos.X) + paneInfo.X;
                            int rbY = Convert.ToInt32(rbPos.Y) + paneInfo.Y;
                            // Same read-then-compare pattern as the draw rectangles, using the
                            // CropRect properties.
                            userpsapi.GetCroppingRect(areaCnt);
                            if(ltX != userpsapi.CropRectLtX || ltY != userpsapi.CropRectLtY ||
                            rbX != userpsapi.CropRectRbX || rbY != userpsapi.CropRectRbY) {
                                ret = userpsapi.SetCroppingRect(areaCnt,ltX,ltY,rbX,rbY);
                                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() +
                                " CroppingStart UserPsapi.SetCroppingRect:[" + areaCnt.ToString() + 
                                "," + ltX.ToString() + "," + ltY.ToString() + "," + rbX.ToString() +
                                "," + rbY.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.LogLevel_Middle);
                            }
                        }
                    }
                }
                // Cropping is switched on after all rectangles are placed, and also when none were
                // set.
                if(userpsapi.CroppingEnabled != 1) {
                    userpsapi.CroppingEnabled = 1;
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() +
                    " CroppingStart UserPsapi.CroppingEnabled:[" + 1.ToString() + "]", LogLevel.LogLevel_Middle);
                }
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " CroppingStart() end", LogLevel.LogLevel_Middle);
        }
        /// <summary>
        /// Turns cropping off on the UserPsapi child only if it is not already 0; rectangles and
        /// draw flags are left as they are.
        /// </summary>
        public void CroppingStop()
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " CroppingStop()", LogLevel.LogLevel_Middle);
            if (windowsFormsHost1.Child != null)
            {
                UserPsapi userpsapi = (UserPsapi)windowsFormsHost1.Child;
                if(userpsapi.CroppingEnabled != 0) {
                    userpsapi.CroppingEnabled = 0;
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() +
                    " CroppingStop UserPsapi.CroppingEnabled:[" + userpsapi.CroppingEnabled.ToString() + "]", LogLevel.LogLevel_Middle);
                }
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " CroppingStop() end", LogLevel.LogLevel_Middle);
        }

        /// <summary>
        /// Scales each axis by dst/src in double and rounds with Math.Round's default
        /// midpoint-to-even rule. For example, (100,50) from 400x300 to 800x600 gives (200,100),
        /// and 2.5 rounds to 2.
        /// </summary>
        private Point ConvPointOnSizeRatio(Point pos ,Size srcSize,Size dstSize) {
            return new Point {
                X = Math.Round(pos.X * dstSize.Width / srcSize.Width),
                Y = Math.Round(pos.Y * dstSize.Height / srcSize.Height)
            };
        }

        /// <summary>
        /// Writes to the VI child only when one exists and the value changes, so repeating the same
        /// value neither sets nor logs anything.
        /// </summary>
        public void SetVIImageSamplingSkip(int val) {
            if(userViAPI != null && userViAPI.ImageSamplingSkip != val) {
                userViAPI.ImageSamplingSkip = val;
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " SetVIImageSamplingSkip[" + val.ToString() + "]", LogLevel.LogLevel_Middle);
            }
        }
        #endregion
        /// <summary>
        /// Mounting orientations of the camera.
        /// </summary>
        public enum InstallationMethodType
        {
            Ceiling,
            Wall,
            UpsideDown
        }
        #endregion
    }
}
