/*
 * Moves and zooms the cut-out area of a fisheye image through the UserPsapi control hosted in
 * windowsFormsHost1, and switches its visibility enhancement (VE) on and off. Pan/tilt and
 * drag-zoom input is turned into pixel moves, rotated according to the installation method, pulled
 * back inside the fisheye circle by PointConvertInsideFisheyeCircle, and sent with SetFCropPos or
 * SetFCropZoom only when it differs from the values read back. Throughout, a UserPsapi Get* call
 * is made first so that the matching properties hold current values before they are read.
 * IsFisheyeMode and IsDragZoomForFisheyeCamera decide from FisheyeImageMode, StreamFormat,
 * JpegImageType and StreamNumber whether these operations apply. VEStart compares each group of
 * settings with the control's current state and writes only the changed ones, showing a caption
 * through VETextDisp; VEStop hides the caption and stops processing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Runtime.CompilerServices;
using CALRIVEX.monitor.ImageWindow.Properties;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.Common;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// Interaction logic for UserView.xaml
    /// </summary>
    public partial class UserView : UserControl, IDisposable
    {
        //フィッシュアイカメラの切り出し座標設定（絶対座標）
        private int FCropPanTilt_sub(int panValue, int tiltValue, int cropID)
        {
            int ret = 0;
            // GetFCropSize fills the FCropSize* properties read below; its result is only traced,
            // not checked.
            ret = ((UserPsapi)this.windowsFormsHost1.Child).GetFCropSize();
            System.Diagnostics.Trace.WriteLine("GetFCropSize() : " + ret.ToString());
            //FCropSize
            int fCropSizeCropW = ((UserPsapi)this.windowsFormsHost1.Child).FCropSizeCropW;
            int fCropSizeCropH = ((UserPsapi)this.windowsFormsHost1.Child).FCropSizeCropH;
            int fCropSizeImageW = ((UserPsapi)this.windowsFormsHost1.Child).FCropSizeImageW;
            int fCropSizeImageH = ((UserPsapi)this.windowsFormsHost1.Child).FCropSizeImageH;

            // GetFCropZoom(cropID) loads FCropZoomValue for this crop area in the same way.
            ret = ((UserPsapi)this.windowsFormsHost1.Child).GetFCropZoom(cropID);
            System.Diagnostics.Trace.WriteLine("GetFCropZoom(" + cropID.ToString() + ") : " + ret.ToString());
            int fCropZoom = ((UserPsapi)this.windowsFormsHost1.Child).FCropZoomValue;

            // The crop size is scaled by 10 over the zoom value; for example, a crop width of 1280
            // at zoom 20 gives 1280 * 10 / 20 = 640.
            int fCropSizeCropWatZoom10 = fCropSizeCropW * 10 / fCropZoom;
            int fCropSizeCropHatZoom10 = fCropSizeCropH * 10 / fCropZoom;

            int screenPanTiltComputationMode = 16;
            // The divisor comes from the PanTiltMoveRatio registry value; a larger ratio gives a
            // smaller step per input unit.
            screenPanTiltComputationMode = new ClsRegAccess().getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\FisheyeControl", "PanTiltMoveRatio", 16, 1, 256);
            // Continuing the example, a ratio of 16 gives 640 / 16 = 40.
            int coeffPanAngle = fCropSizeCropWatZoom10 / screenPanTiltComputationMode;
            int coeffTiltAngle = fCropSizeCropHatZoom10 / screenPanTiltComputationMode;
            //64fix
            int watikayunotayoussu = 64;
            // The input is multiplied before dividing by 64, so with a coefficient of 40 a pan of
            // 64 moves 40 pixels and a pan of 10 moves 400 / 64 = 6 (integer division).
            int panValueB = coeffPanAngle * panValue / watikayunotayoussu;
            int tiltValueB = coeffTiltAngle * tiltValue / watikayunotayoussu;
            // InstallationMethod is passed as movingType, which selects the branch in
            // FCropPosMoveAtPanTilt.
            ret = FCropPosMoveAtPanTilt(panValueB, tiltValueB, cropID, (int)this.InstallationMethod);
            return ret;
        }
        public InstallationMethodType InstallationMethod
        {
            get { return _InstallationMethod; }
            set { _InstallationMethod = value; }
        }



        #region PUBLIC METHODS

        /// <summary>
        /// Moves the centre of crop area cropID by a pan/tilt delta and writes the new position
        /// back only if it changed. It returns 0 without a hosted child, the first GetFCropPos
        /// result when nothing changed, and otherwise the SetFCropPos result.
        /// </summary>
        private int FCropPosMoveAtPanTilt
            (
                int pan,      //水平移動量　右向き正
                int tilt,       //垂直移動量　上向き正
                int cropID,     //座標を取得する切り出しエリアのID　ASM970なら1、VMMなら[0-3]
                int movingType  //0:スクロール(画面が動く)　1：ドラッグ(画面の絵柄が動く)
            )
        {
            System.Diagnostics.Trace.WriteLine("FCropPosMoveAtPanTilt(" + pan.ToString() + "," + tilt.ToString() + "," + cropID.ToString() + "," + movingType.ToString() + ")");
            int ret = 0;
            if (this.windowsFormsHost1.Child != null)
            {
                //変換
                Point vector2DFromPanTilt = new Point(Convert.ToDouble(pan), Convert.ToDouble(tilt * (-1)));
                //移動先の中心座標計算
                //現在位置取得
                ret = ((UserPsapi)this.windowsFormsHost1.Child).GetFCropPos(cropID);
                // The preceding GetFCropPos(cropID) loads these four values; tilt was negated into
                // vector2DFromPanTilt because image Y grows downward while tilt is positive
                // upward.
                int fCropPosX = ((UserPsapi)this.windowsFormsHost1.Child).FCropPosX;
                int fCropPosY = ((UserPsapi)this.windowsFormsHost1.Child).FCropPosY;
                int fCropPosWidth = ((UserPsapi)this.windowsFormsHost1.Child).FCropPosImageW;
                int fCropPosHeight = ((UserPsapi)this.windowsFormsHost1.Child).FCropPosImageH;


                // The PanTiltComputationMethod registry value selects one of the two formulas used
                // for movingType 0 and 2; any other movingType adds the delta directly.
                int panTiltComputationMethod = new ClsRegAccess().getRegData("SOFTWARE\\Lorvolin\\ASM970\\Monitor\\FisheyeControl", "PanTiltComputationMethod", 0, 0, 1);



                if (movingType == 0)//スクロールの場合
                {
                    if (panTiltComputationMethod == 1)
                    //デフォルトの場合
                    {


                        //X,Y座標を仰角、方位角に変換 3次元的
                        int vectorX = fCropPosX - fCropPosWidth / 2;
                        // vectorY is flipped so that it measures upward from the image centre.
                        int vectorY = (fCropPosY - fCropPosHeight / 2) * -1;
                        // Atan2(x, y) gives the crop centre's angle measured clockwise from
                        // straight up.
                        double azimuthAngle = System.Math.Atan2(vectorX, vectorY);
                        // Rotating the delta by that angle makes pan move along the circle and
                        // tilt along the radius: for a crop centre directly right of the image
                        // centre (angle pi/2), pan 10 adds 10 to Y (downward, clockwise) and tilt
                        // 10 adds 10 to X (outward).
                        double plusVectorX = vector2DFromPanTilt.X * System.Math.Cos(azimuthAngle) - vector2DFromPanTilt.Y * System.Math.Sin(azimuthAngle);
                        double plusVectorY = vector2DFromPanTilt.X * System.Math.Sin(azimuthAngle) + vector2DFromPanTilt.Y * System.Math.Cos(azimuthAngle);
                        fCropPosX += Convert.ToInt32(plusVectorX);
                        fCropPosY += Convert.ToInt32(plusVectorY);
                    }
                    else
                    {
                        //X,Y座標を仰角、方位角に変換 3次元的
                        int vectorX = fCropPosX - fCropPosWidth / 2;
                        int vectorY = (fCropPosY - fCropPosHeight / 2);
                        double azimuthAngle = System.Math.Atan2(vectorX, vectorY * (-1));
                        // r is the crop centre's distance from the image centre.
                        double tiltAngle3DDis = System.Math.Sqrt(System.Math.Pow(vectorX, 2) + System.Math.Pow(vectorY, 2));
                        Point elevationAngle = new Point(0, -tiltAngle3DDis);
                        Point plusVector = new Point(elevationAngle.X + vector2DFromPanTilt.X, elevationAngle.Y + vector2DFromPanTilt.Y);
                        double plusVectorY = -plusVector.Y;
                        // The new radius is r + tilt and the angle turns by Atan2(pan, r + tilt);
                        // for example, r = 100, pan = 100 and tilt 0 turns it by 45 degrees, so
                        // the same pan turns less the farther out the crop is.
                        double plusVectorX = System.Math.Atan2(plusVector.X, plusVector.Y * (-1));
                        double movingAzimuthAngle = azimuthAngle + plusVectorX;
                        Point FisheyeCente = new Point(0, -plusVectorY);
                        double resultX = FisheyeCente.X * System.Math.Cos(movingAzimuthAngle) - FisheyeCente.Y * System.Math.Sin(movingAzimuthAngle);
                        double resultY = FisheyeCente.X * System.Math.Sin(movingAzimuthAngle) + FisheyeCente.Y * System.Math.Cos(movingAzimuthAngle);
                        // Converts the new angle and radius back into image coordinates around the
                        // image centre.
                        fCropPosX = fCropPosWidth / 2 + Convert.ToInt32(resultX);
                        fCropPosY = fCropPosHeight / 2 + Convert.ToInt32(resultY);

                    }
                }
                else if (movingType == 2)
                {//左下GUIの場合
                    if (panTiltComputationMethod == 1)
                    //デフォルトの場合
                    {
                        // Both components are negated first, so for the same input this branch
                        // moves the opposite way to movingType 0.
                        vector2DFromPanTilt.X *= -1;
                        vector2DFromPanTilt.Y *= -1;
                        //X,Y座標を仰角、方位角に変換 3次元的
                        int vectorX = fCropPosX - fCropPosWidth / 2;
                        int vectorY = fCropPosY - fCropPosHeight / 2;
                        double azimuthAngle = System.Math.Atan2(vectorX, vectorY * (-1));
                        double plusVectorX = vector2DFromPanTilt.X * System.Math.Cos(azimuthAngle) - vector2DFromPanTilt.Y * System.Math.Sin(azimuthAngle);
                        double plusVectorY = vector2DFromPanTilt.X * System.Math.Sin(azimuthAngle) + vector2DFromPanTilt.Y * System.Math.Cos(azimuthAngle);

                        fCropPosX += Convert.ToInt32(plusVectorX);
                        fCropPosY += Convert.ToInt32(plusVectorY);
                    }
                    else
                    {
                        vector2DFromPanTilt.X *= -1;
                        vector2DFromPanTilt.Y *= -1;

                        //X,Y座標を仰角、方位角に変換 3次元的
                        int vectorX = fCropPosX - fCropPosWidth / 2;
                        int vectorY = fCropPosY - fCropPosHeight / 2;
                        double azimuthAngle = System.Math.Atan2(vectorX, vectorY * (-1));
                        // Same polar calculation as the movingType 0 branch, applied to the
                        // reversed delta.
                        double tiltAngle3DDis = System.Math.Sqrt(System.Math.Pow(vectorX, 2) + System.Math.Pow(vectorY, 2));//仰角変位量
                        Point elevationAngle = new Point(0, -tiltAngle3DDis);
                        Point plusVector = new Point(elevationAngle.X + vector2DFromPanTilt.X, elevationAngle.Y + vector2DFromPanTilt.Y);
                        double plusVectorY = -plusVector.Y;
                        double plusVectorX = System.Math.Atan2(plusVector.X, plusVector.Y * (-1));
                        double movingAzimuthAngle = azimuthAngle + plusVectorX;
                        Point FisheyeCente = new Point(0, -plusVectorY);
                        double resultX = FisheyeCente.X * System.Math.Cos(movingAzimuthAngle) - FisheyeCente.Y * System.Math.Sin(movingAzimuthAngle);
                        double resultY = FisheyeCente.X * System.Math.Sin(movingAzimuthAngle) + FisheyeCente.Y * System.Math.Cos(movingAzimuthAngle);
                        fCropPosX = fCropPosWidth / 2 + Convert.ToInt32(resultX);
                        fCropPosY = fCropPosHeight / 2 + Convert.ToInt32(resultY);

                    }
                }
                else //ドラッグの場合
                {
                    // Any other movingType, including 1, moves the crop centre by the raw delta in
                    // image pixels.
                    fCropPosX += Convert.ToInt32(vector2DFromPanTilt.X);
                    fCropPosY += Convert.ToInt32(vector2DFromPanTilt.Y);
                }


                //枠が中心部の円に接するように判定
                Point movePx = PointConvertInsideFisheyeCircle(new Point(fCropPosX, fCropPosY), fCropPosWidth, fCropPosHeight);
                //始点座標
                fCropPosX = (int)movePx.X;
                // PointConvertInsideFisheyeCircle has already clamped the point into the image and
                // pulled it back inside the fisheye circle; the int casts drop any fraction.
                fCropPosY = (int)movePx.Y;
                //新しい座標値を設定値と比較
                ((UserPsapi)this.windowsFormsHost1.Child).GetFCropPos(cropID);
                // GetFCropPos is called again so the comparison uses fresh values; if position and
                // size are all unchanged, SetFCropPos is skipped and ret keeps the first
                // GetFCropPos result.
                if ((((UserPsapi)this.windowsFormsHost1.Child).FCropPosX != fCropPosX) ||
                    (((UserPsapi)this.windowsFormsHost1.Child).FCropPosY != fCropPosY) ||
                    (((UserPsapi)this.windowsFormsHost1.Child).FCropPosImageW != fCropPosWidth) ||
                    (((UserPsapi)this.windowsFormsHost1.Child).FCropPosImageH != fCropPosHeight))
                {
                    //座標軸設定
                    ret = ((UserPsapi)this.windowsFormsHost1.Child).SetFCropPos
                        (
                        cropID,             //切り出し画像番号
                        fCropPosX,          //始点fCropPosX
                        fCropPosY,          //始点fCropPosY
                        fCropPosWidth,      //終点fCropPosWidth
                        fCropPosHeight      //終点fCropPosHeight
                        );
                    System.Diagnostics.Trace.WriteLine("SetFCropPos(" + cropID.ToString() + "," + fCropPosX.ToString() + "," + fCropPosY.ToString() + "," + fCropPosWidth.ToString() + "," + fCropPosHeight.ToString() + ") : " + ret.ToString());
                }
            }
            return ret;
        }

        /// <summary>
        /// This method is used to convert 'sourcePoint' to point in the new resolution size
        /// </summary>
        private Point PointConvertOnImageRatio(Point sourcePoint, int sourceImageW, int sourceImageH, int targetImageW, int targetImageH)
        {
            // Each axis is scaled by target/source size; an axis whose two sizes are not both
            // positive stays 0, which avoids dividing by zero. For example, (100, 50) from 960x720
            // to 480x360 gives (50, 25).
            Point result = new Point();

            double wRatio = 0;
            double hRatio = 0;

            if ((0 < sourceImageW) && (0 < targetImageW))
            {
                wRatio = ((double)targetImageW / sourceImageW);
            }
            if ((0 < sourceImageH) && (0 < targetImageH))
            {
                hRatio = ((double)targetImageH / sourceImageH);
            }

            if (0 < wRatio)
            {
                result.X = sourcePoint.X * wRatio;
            }
            if (0 < hRatio)
            {
                result.Y = sourcePoint.Y * hRatio;
            }

            return result;
        }

        /// <summary>
        /// This method is used to when pant tilt move the screen,
        /// we need to make sure that the new position still belongs to the fisheye circle, otherwise the picture will moves out the current picture container
        /// </summary>
        private Point PointConvertInsideFisheyeCircle(System.Windows.Point pos, int areaW, int areaH)
        {
            Point result = new Point();
            // Non-positive sizes fall back to 640x480.
            if (areaW < 1)
            {
                areaW = 640;
            }
            if (areaH < 1)
            {
                areaH = 480;
            }

            // The point is first clamped to 0..areaW-1 and 0..areaH-1.
            if (pos.X < 0)
            {
                pos.X = 0; 
            }
            else if (areaW <= pos.X)
            {
                pos.X = areaW - 1; 
            }

            if (pos.Y < 0)
            {
                pos.Y = 0; 
            }
            else if (areaH <= pos.Y)
            {
                pos.Y = areaH - 1; 
            }

            double diameterVal = 0;

            if (areaW > areaH)
            { 
                diameterVal = areaW; 
            }
            else
            {
                diameterVal = areaH; 
            }

            // The circle's diameter is three quarters of the larger side; its centre is half that
            // side across and circleD / 2 down. For 1280x960 the diameter is 960, the radius 480
            // and the centre (640, 480).
            double circleD = (diameterVal*3) / 4;
            double circleR = circleD / 2;
            double circleX = diameterVal / 2;
            double circleY = circleD / 2;
            double checkX = pos.X - circleX;
            double checkY = pos.Y - circleY;
            //たまに円をはみ出し、黒が出ている場合があるようなので調整                                     
            if (Math.Pow(checkX, 2) + Math.Pow(checkY, 2) < Math.Pow(circleR, 2))
            {
                // Points strictly inside the circle are kept unchanged.
                result.X = pos.X;
                result.Y = pos.Y;
            }
            else
            {
                //tan^-1(y/x)
                double radius = Math.Atan2(checkY, checkX);
                result.X = (circleR-1) * Math.Cos(radius);
                result.Y = (circleR-1) * Math.Sin(radius);

                // Rounding toward zero keeps the point at or inside circleR - 1.
                if (0 < result.X)
                {
                    result.X = Math.Floor(result.X);
                }
                else if (result.X < 0)
                {
                    result.X = Math.Ceiling(result.X);
                }

                if (0 < result.Y)
                {
                    result.Y = Math.Floor(result.Y);
                }
                else if (result.Y < 0)
                {
                    result.Y = Math.Ceiling(result.Y);
                }

                result.X += circleX;
                result.Y += circleY;
            }

            return result;
        }

        /// <summary>
        /// ドラッグズーム [FisheyeCamera]
        /// </summary>
        /// <param name="DragZoomData">ドラッグ開始・終了座標</param>
        /// <returns></returns>
        public int FCropDragZoom(CALRIVEX.Lib.RemoteTransObject.ClsDragZoom DragZoomData)
        {
            System.Diagnostics.Trace.WriteLine("ASM970.monitor.ImageWindow.UserView.FCropDragZoom : " + DragZoomData);
            int ret = 0;
            int stdResX = StdResX;           // 一般的なヒアリは960 * 720
            int stdResY = StdResYNormal;

            int imageW = PicturePosBottomX - PicturePosTopX;    // キャプチャ画像の横サイズ
            if (0 == imageW)
            {
                // 画面解像度がVGAの場合、キャプチャ画像が取得する事ができないため、表示枠から取得する
                imageW = (int)ImageWidth;
            }

            int imageH = PicturePosBottomY - PicturePosTopY; // キャプチャ画像の縦サイズ
            if (0 == imageH)
            {
                // 画面解像度がVGAの場合、キャプチャ画像が取得する事ができないため、表示枠から取得する
                imageH = (int)ImageHeight;
            }

            //解像度情報により判定する方式に変更。でないと相手モニタの状況によっては案件ケースで問題にるため。
            ret = GetImageResolution;// ILS計測データ取得に使用する
            // GetImageResolution is read before ImageResolutionWidth and ImageResolutionHeight;
            // non-positive values fall back to the image size found above.
            int imagebufW = ImageResolutionWidth;
            int imagebufH = ImageResolutionHeight;

            if (imagebufW <= 0) { imagebufW = imageW; }
            if (imagebufH <= 0) { imagebufH = imageH; }
            // A 16:9 check using integer division: 1920x1080 gives 120 == 120 and switches to
            // StdResYWide, while 1280x960 gives 80 against 106 and keeps StdResYNormal.
            if ((imagebufW / 16) == (imagebufH / 9))
            {
                stdResY = StdResYWide; // 高さを調整(960(577初期値つまり16:9時に適合するサイズ) * 540)
            }

            // 中央TILT (MainViewTypeがシングル時)
            int orgIdx = 0;         // 座標計算用ORIGINSの設定番号
            int originX = stdResX / 2;  // centerPan
            int originY = stdResY / 2;  // centerTilt
            int areaX = stdResX;
            int areaY = stdResY;
            int areaX_2 = areaX / 2;
            int areaY_2 = areaY / 2;

            // クアプドストリーム時の0/1/2/3画像分割時は  GetFCropXXXX()からのものを使う方法もある
            if (this.QuadPTZSelectAreaVisible)
            {
                // In the quad layout each quadrant is half the standard area, and areaX_2/areaY_2
                // become that quadrant's centre in standard coordinates; with a 960x720 area, case
                // 3 gives (240 + 480, 180 + 360) = (720, 540) and orgIdx 4.
                switch (QuadPTZSelectArea)
                {
                    case 0:     // クアッド第一象現切戻し
                        orgIdx = 1;
                        areaX /= 2;
                        areaY /= 2;
                        areaX_2 = areaX / 2;
                        areaY_2 = areaY / 2;
                        break;
                    case 1:     // クアッド第二象現切戻し
                        orgIdx = 2;
                        areaX /= 2;
                        areaY /= 2;
                        areaX_2 = areaX / 2 + originX;
                        areaY_2 = areaY / 2;
                        break;
                    case 2:     // クアッド第三象現切戻し
                        orgIdx = 3;
                        areaX /= 2;
                        areaY /= 2;
                        areaX_2 = areaX / 2;
                        areaY_2 = areaY / 2 + originY;
                        break;
                    case 3:     // クアッド第四象現切戻し
                        orgIdx = 4;
                        areaX /= 2;
                        areaY /= 2;
                        areaX_2 = areaX / 2 + originX;
                        areaY_2 = areaY / 2 + originY;
                        break;
                    default:
                        // An unknown QuadPTZSelectArea uses crop area 1 but keeps the full-area
                        // size and centre.
                        orgIdx = 1;
                        break;
                }
            }
            else
            {
                orgIdx = 1;
            }

            // GetFCropZoom and GetFCropSize load FCropZoomValue and FCropSizeCropW/H, which are
            // read right after each call.
            ret = ((UserPsapi)this.windowsFormsHost1.Child).GetFCropZoom(orgIdx);
            int fCropZoomVal = ((UserPsapi)this.windowsFormsHost1.Child).FCropZoomValue;

            // Pan, Tilt取得(GetFCropSizeからの方法を使用すると正確でない可能性大)
            ret = ((UserPsapi)this.windowsFormsHost1.Child).GetFCropSize();
            int fCropSizeCropW = ((UserPsapi)this.windowsFormsHost1.Child).FCropSizeCropW;  //left
            int fCropSizeCropH = ((UserPsapi)this.windowsFormsHost1.Child).FCropSizeCropH;  //top

            // タッチ座標が行ってほしい先のPan, Tilt値計算
            int centerX = 0;    // X中心
            int centerY = 0;    // Y中心
            // The selection centre is the midpoint of the drag, whichever way it was drawn;
            // integer halving means 100 and 301 give 200.
            if (DragZoomData.StartPosition.PosX < DragZoomData.EndPosition.PosX)
            {
                centerX = DragZoomData.StartPosition.PosX + ((DragZoomData.EndPosition.PosX - DragZoomData.StartPosition.PosX) / 2);
            }
            else
            {
                centerX = DragZoomData.EndPosition.PosX + ((DragZoomData.StartPosition.PosX - DragZoomData.EndPosition.PosX) / 2);
            }
            if (DragZoomData.StartPosition.PosY < DragZoomData.EndPosition.PosY)
            {
                centerY = DragZoomData.StartPosition.PosY + ((DragZoomData.EndPosition.PosY - DragZoomData.StartPosition.PosY) / 2);
            }
            else
            {
                centerY = DragZoomData.EndPosition.PosY + ((DragZoomData.StartPosition.PosY - DragZoomData.EndPosition.PosY) / 2);
            }

            //仮想原点らしき場所
            int originalCenterX = centerX - areaX_2;
            // Offset of the selection centre from the area or quadrant centre, in standard-area
            // pixels; right and down are positive.
            int originalCenterY = centerY - areaY_2;

            // 移動先の中心座標計算
            int imageWResize = fCropSizeCropW;
            int imageHResize = fCropSizeCropH;

            // The crop size is scaled by MIN_TIMER_INTERVAL / fCropZoomVal to match the current
            // zoom; a zoom of 0 or less leaves the raw crop size.
            if (0 < fCropZoomVal)   // 念のため、0割り対策とFisheye限定
            {
                imageWResize = imageWResize * MIN_TIMER_INTERVAL / fCropZoomVal;
                imageHResize = imageHResize * MIN_TIMER_INTERVAL / fCropZoomVal;
            }

            // Converts the offset from the areaX x areaY space into that scaled crop size; its Y
            // is negated when passed on, because FCropPosMoveAtPanTilt treats tilt as
            // upward-positive and negates it again, and InstallationMethod chooses its movingType.
            Point position = PointConvertOnImageRatio(new Point(originalCenterX, originalCenterY), areaX, areaY, imageWResize, imageHResize);

            // 移動先の中心座標に移動
            FCropPosMoveAtPanTilt((int)position.X, ((int)position.Y) * (-1), orgIdx, (int)InstallationMethod);

            // 適切な値を算出して移動後、Zoomを調整する。（各数値の調整が必要）
            int newFCropZoomVal = MIN_TIMER_INTERVAL;
            // 選択範囲からZOOM値の算出
            int areaWDif = Math.Abs(DragZoomData.StartPosition.PosX - DragZoomData.EndPosition.PosX);
            int areaHDif = Math.Abs(DragZoomData.StartPosition.PosY - DragZoomData.EndPosition.PosY);
            // The selection's aspect picks the limiting side: selecting half the area width with a
            // proportionally short height gives newFCropZoomVal = 2 * MIN_TIMER_INTERVAL. The
            // height branch is taken only when areaHDif / 3 (or / 9 for wide) exceeds areaWDif / 4
            // (or / 16), so areaHDif is at least 3 (or 9) there; a zero-width drag in the width
            // branch keeps MIN_TIMER_INTERVAL.
            if (stdResY == StdResYNormal)
            {
                // 4:3縮小
                if ((areaWDif / 4) < (areaHDif / 3))
                {
                    // 縦を基準に拡大
                    newFCropZoomVal = areaY * MIN_TIMER_INTERVAL / areaHDif;
                }
                else
                {
                    // 横を基準に拡大
                    newFCropZoomVal = (0 < areaWDif) ? areaX * MIN_TIMER_INTERVAL / areaWDif : MIN_TIMER_INTERVAL;
                }
            }
            else    // ワイド画面用
            {
                // 16:9等倍固定にし縮小
                if((areaWDif / 16) < (areaHDif /9))
                {
                    // 縦を基準に拡大
                    newFCropZoomVal = areaY * MIN_TIMER_INTERVAL / areaHDif;
                }
                else
                {
                    // 横を基準に拡大
                    newFCropZoomVal = (0 < areaWDif) ? areaX * MIN_TIMER_INTERVAL / areaWDif : MIN_TIMER_INTERVAL;
                }
            }

            // The change is added to the current zoom, so the 2 * MIN_TIMER_INTERVAL example
            // raises it by MIN_TIMER_INTERVAL; the result is then kept between MIN_TIMER_INTERVAL
            // and 80.
            int newlevel = fCropZoomVal + (newFCropZoomVal - MIN_TIMER_INTERVAL);
            System.Diagnostics.Trace.WriteLine("ASM970.monitor.ImageWindow.UserView.FCropDragZoom 　zoom : " + newlevel);
            if (newlevel < MIN_TIMER_INTERVAL)
            {
                newlevel = MIN_TIMER_INTERVAL;
            }
            else if (80 < newlevel)
            {
                newlevel = 80;
            }
            ((UserPsapi)this.windowsFormsHost1.Child).GetFCropZoom(orgIdx);
            int nCropZoomVal = ((UserPsapi)this.windowsFormsHost1.Child).FCropZoomValue;
            // The zoom is read back after the move, and SetFCropZoom is called only when it
            // differs; ret then holds the SetFCropZoom result, otherwise the GetFCropSize result.
            if (nCropZoomVal != newlevel)
            {
                ret = ((UserPsapi)this.windowsFormsHost1.Child).SetFCropZoom(orgIdx, newlevel);
            }
            return ret;
        }

        /// <summary>
        /// ドラッグズーム可能かどうかの判定
        /// </summary>
        /// <returns>true: 使用可</returns>
        public bool IsDragZoomForFisheyeCamera()
        {
            bool ret = true;

            // A fisheye mode with a non-zero GetFCropStyle returns true before FisheyeImageMode is
            // examined.
            if (IsFisheyeMode() && (GetFCropStyle() != 0))  // フイシュアイ＋全体表示回線
            {
                // 全体表示回線時
                ret = true;
                return ret; // 全体表示回線ならズームする。
            }

            // Cameras that are not fisheye always allow drag zoom.
            if (IsFisheyeCamera())
            {
                // フィッシュアイ系
                switch (FisheyeImageMode)
                {
                    case 4:     // 天吊単体
                    case 24:    // 天吊単体
                        ret = true;
                        break;
                    case 0: // その他
                        ret = true;
                        break;
                    case 3:     // 天吊パノラマ
                    case 23:    // 天吊パノラマ
                        ret = true;
                        break;
                    case 10:
                    case 9:     // デュアル／ペア分割
                    case 6:     // クアッド パタメータ固定
                    case 5:     // クアッド パタメータ可変
                    case 16:    // クアッドストリーム
                    case 26:    // クアッドストリーム
                    case 29:
                        // For these split and quad layouts the answer depends on the stream: with
                        // StreamFormat 0 only JpegImageType 2 allows it, otherwise only
                        // StreamNumber 2 does.
                        if (0 == StreamFormat)
                        {
                            // JPEG
                            if (2 == JpegImageType)
                            {
                                ret = true;
                            }
                            else
                            { ret = false; }
                        }
                        else
                        {
                            if (2 == StreamNumber)
                            {
                                ret = true;
                            }
                            else
                            { ret = false; }
                        }
                        break;
                    // Any FisheyeImageMode not listed refuses drag zoom.
                    default:
                        ret = false;
                        break;
                }
            }
            else
            {
                // ドーム系
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// フィッシュアイ系のモードかの判定
        /// </summary>
        /// <returns>true: フィッシュアイモード</returns>
        public bool IsFisheyeMode()
        {
            // 仮実装版
            bool result = false;

            // A negative viewNum, or a camera that is not fisheye, gives false.
            if (0 <= viewNum)
            {
                // ドーム系ならreturn false
                if (false == IsFisheyeCamera())
                {
                    return false;
                }

                switch (FisheyeImageMode)
                {
                    case 0: // フルビュー
                        result = false;
                        break;
                    case 11:// Multi-View(フィッシュアイパン・チルト・ズーム機能を使用せず、フィッシュアイカメラ単体で、２画面で出力)
                    case 12:// Multi-View(フィッシュアイパン・チルト・ズーム機能を使用せず、フィッシュアイカメラ単体で、４画面で出力)
                    case 20:// Multi-View(フィッシュアイパン・チルト・ズーム機能を使用し、フィッシュアイカメラ単体で、２画面で出力)
                    case 21:// Multi-View(フィッシュアイパン・チルト・ズーム機能を使用し、フィッシュアイカメラ単体で、４画面で出力)
                        result = true;
                        break;
                    case 14:// アドバンストシングル
                    case 15:// アドバンストクアッド
                    case 17:// アドバンストシングルPIP
                    case 18:// アドバンストトリプル
                    case 16:// クアッドストリーム
                    case 25:// シングルストリーム
                    case 26:// Sx→4ch(DualVIDEO SXGA(1280x960)+VGA(320x240))
                    case 27:// Sx→4ch(SimultaneousStreamPassMode:SXGADual+SXGADual)
                    case 28:// Sx→4ch(SimultaneousStreamPassMode:SXGA+VGA4CH)
                    case 29:// Sx→4ch(SimultaneousStreamPassMode:VGADual+VGADual)(320x240(Max))
                    case 30:// Sx→4ch(SimultaneousStreamPassMode:XGA+XGA)
                        // These modes count as fisheye mode only for a matching stream:
                        // StreamFormat 0 needs JpegImageType 3; otherwise DeviceType must be 2,
                        // and then modes 16 and 25 to 30 need StreamNumber 1 while 14, 15, 17 and
                        // 18 need StreamNumber 2.
                        if (0 == StreamFormat)
                        {
                            if (3 == JpegImageType)
                            {
                                result = true;
                            }
                            else
                            { result = false; }
                        }
                        else if (2 == DeviceType)
                        {
                            if (FisheyeImageMode == 16
                                || FisheyeImageMode == 25
                                || FisheyeImageMode == 26
                                || FisheyeImageMode == 27
                                || FisheyeImageMode == 28
                                || FisheyeImageMode == 29
                                || FisheyeImageMode == 30)
                            {
                                if (1 == StreamNumber)
                                { result = true; }
                                else
                                { result = false; }
                            }
                            else
                            {
                                if (2 == StreamNumber)
                                {
                                    result = true;
                                }
                                else
                                { result = false; }
                            }
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    case 2: // トップ
                    case  4:// EA天吊ブラケットモード時
                    case  5:// クアッド パタメータ可変
                    case  6:// クアッド パタメータ固定
                    case  9:// デュアル／ペア分割
                    case 24:// 天吊単体
                    // Every mode not listed above, like those in this group, gives false.
                    default:
                        result = false;
                        break;
                }
            }

            return result;
        }


        /// <summary>
        /// This method is used to get, set current digital zoom mode
        /// </summary>
        public int DigitalZoomMode
        {
            get
            {
                // Without a hosted child the getter returns -1 and the setter does nothing.
                if (this.windowsFormsHost1.Child != null)
                {
                    return ((UserPsapi)this.windowsFormsHost1.Child).DigitalZoomMode;
                }
                return -1;
            }
            set
            {
                if (this.windowsFormsHost1.Child != null)
                {
                    ((UserPsapi)this.windowsFormsHost1.Child).DigitalZoomMode = value;
                }
            }
        }

        /// <summary>
        /// テロップ表示
        /// </summary>
        /// <param name="show"></param>
        private void VETextDisp(bool show)
        {
            if (this.windowsFormsHost1.Child != null)
            {
                UserPsapi userpsapi = this.windowsFormsHost1.Child as UserPsapi;

                ClsRegAccess regObj = new ClsRegAccess();
                // A TextDisp value of 0 keeps the caption hidden even when show is true; DispPos 1
                // and 2 select top right and top centre, and anything else selects top left.
                int visible = regObj.getRegData("SOFTWARE\\Lorvolin\\ASM970\\VisibilityEnhancement", "TextDisp", 1, 0, 1);              // テロップ表示設定
                int dispPos = regObj.getRegData("SOFTWARE\\Lorvolin\\ASM970\\VisibilityEnhancement", "DispPos", 0, 0, 2);              // テロップ表示位置
                string textData = CALRIVEX.monitor.ImageWindow.Properties.Resources.msg2054;    // テキスト
                int mode = 4;           // テロップ挿入方法
                int disp = 0;
                int posX = 0;
                int posY = 0;
                int time = 0;
                string fontName = "Arial";  // フォント名
                int fontSize = this.osdFontSize;  // フォントサイズ
                int color = 0x00FFFFFF;     // 文字色 0x00RRGGBB
                int bgcolor = 0;        // 背景色 0x00RRGGBB
                int bgclarity = 0;      // 背景透過度(0～63) 0：不透明 63：完全透明

                if (show && (visible == 1))
                {
                    disp = 1;           // 表示

                    // 表示位置
                    try
                    {
                        // The text is measured with the same font so it can be right-aligned or
                        // centred within the control's width; a text wider than the control gives
                        // a negative X, which is clamped to 0 below.
                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, userpsapi.Width, userpsapi.Height);
                        System.Drawing.Font font = new System.Drawing.Font(fontName, this.osdFontSize);
                        System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(textData, font);
                        font.Dispose();
                        if (dispPos == 1)   // 表示位置２(右上)
                        {
                            posX = rect.Width - size.Width;
                            posY = 0;
                        }
                        else if (dispPos == 2)  // 表示位置３(中央上)
                        {
                            posX = rect.Width / 2 - size.Width / 2;
                            posY = 0;
                        }
                        else
                        {
                            posX = 0;   // 表示位置１(左上)
                            posY = 0;
                        }
                    }
                    catch (Exception err)
                    {
                        // A failure while measuring leaves posX and posY at 0, so the caption
                        // appears at the top left.
                        System.Diagnostics.Trace.WriteLine(err.ToString());
                    }
                    if (posX < 0)
                        posX = 0;
                    if (posY < 0)
                        posY = 0;
                }
                else
                {
                    // Hiding sends command 0 with an empty text.
                    disp = 0;       // 非表示
                    textData = String.Empty;   // テキスト(非表示時は空)
                }

                // The arguments line up with TitleOperation's parameters, so mode becomes the id,
                // disp the command, time the align, bgcolor the borderColor and bgclarity the
                // style; for a UserPsapi child this reaches UserPsapi.TitleOperation.
                TitleOperation(mode, disp, textData, posX, posY, time, fontName, fontSize, color, bgcolor, bgclarity);
            }
        }

        /// <summary>
        /// 画像VEの開始
        /// </summary>
        /// <param name="param">各パラメータ</param>
        /// <param name="useGPU">GPU演算を利用するかどうか</param>
        public void VEStart(ClsVisibilityEnhancementSettings.VEParams param, int useGPU)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart()", LogLevel.Trace);
            if (this.windowsFormsHost1.Child != null)
            {
                UserPsapi child = this.windowsFormsHost1.Child as UserPsapi;
                int ret = 0;
                int actRet = 0;

                // With all three functions off nothing is configured: VEStop hides the caption and
                // stops any running processing.
                if (param.SnowEnable == ClsVisibilityEnhancementSettings.Snow.OFF
                    && param.DtccEnable == ClsVisibilityEnhancementSettings.Dtcc.OFF
                    && param.FrmEnable == ClsVisibilityEnhancementSettings.Frmsyn.OFF)
                {
                    VEStop();
                    return; // 雪かき以外の処理機能を使っていない場合、ここで処理終了
                }

                // VE設定が変わっていた場合の処理
                if (child.VESnowEnable != param.SnowEnable ||
                    child.VEDtccEnable != param.DtccEnable ||
                    child.VEFrmsynEnable != param.FrmEnable ||
                    child.VEProcMode != useGPU)
                {
                    // 実施中か取得
                    actRet = child.GetVEStatus();
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.GetVEStatus:[] ret:[" + actRet.ToString() + "]", LogLevel.Trace);
                    // The enable flags and processing mode are changed only after a running VE has
                    // been stopped; a negative VEStop result ends VEStart with nothing changed.
                    if (actRet != 0)
                    {
                        // 実施中
                        ret = child.VEStop();
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.VEStop:[] ret:[" + ret.ToString() + "]", LogLevel.Trace);
                        if (ret < 0)
                        {
                            return;
                        }
                    }

                    // Only the properties that differ are written, each with its own log line.
                    if (child.VESnowEnable != param.SnowEnable)
                    {
                        child.VESnowEnable = param.SnowEnable;
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.VESnowEnable:[" + param.SnowEnable.ToString() + "]", LogLevel.Trace);
                    }
                    if (child.VEDtccEnable != param.DtccEnable)
                    {
                        child.VEDtccEnable = param.DtccEnable;
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.VEDtccEnable:[" + param.DtccEnable.ToString() + "]", LogLevel.Trace);
                    }
                    if (child.VEFrmsynEnable != param.FrmEnable)
                    {
                        child.VEFrmsynEnable = param.FrmEnable;
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.VEFrmsynEnable:[" + param.FrmEnable.ToString() + "]", LogLevel.Trace);
                    }
                    if (child.VEProcMode != useGPU)
                    {
                        child.VEProcMode = useGPU;
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.VEProcMode:[" + useGPU.ToString() + "]", LogLevel.Trace);
                    }
                }

                // 最大画素速度設定
                // 当面は0とするが暫定
                int maxDecodingRate = 0; // コーデックによる静止画デコード時の最大処理画素レートを設定（エンドユーザ設定無し）
                // 0：無制限、0以外：M画素/S単位
                if (child.VEDecMaxRate != maxDecodingRate)
                {
                    // The rate is fixed at 0 and is written only if the control holds a different
                    // value.
                    child.VEDecMaxRate = maxDecodingRate;
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.VEDecMaxRate:[" + maxDecodingRate.ToString() + "]", LogLevel.Trace);
                }


                // 実施中か取得
                actRet = child.GetVEStatus();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.GetVEStatus:[] ret:[" + actRet.ToString() + "]", LogLevel.Trace);
                // VE is started only if it is not already running; a negative VEStart result
                // returns before the caption and parameters are set.
                if (actRet == 0)
                {
                    // 未実施
                    ret = child.VEStart();
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.VEStart:[] ret:[" + ret.ToString() + "]", LogLevel.Trace);
                    if (ret < 0)
                    {
                        return;
                    }
                }

                // Once VE is running the caption is shown; each parameter group after this is read
                // back with its Get call and written only when some field differs.
                VETextDisp(true);       // テロップ表示

                // 雪の降る夜は
                child.GetVESnowParameter(); // 初期値を設定されていない項目は初期値となっているので、現在の値を取得し、
                if (child.VESnowMode != param.SnowMode || child.VESnowLv != param.SnowLevel)
                {
                    ret = child.SetVESnowParameter(param.SnowMode, param.SnowLevel);    // 選択された項目のみ設定する
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.SetVESnowParameter:[" + param.SnowMode.ToString() + "," + param.SnowLevel.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.Trace);
                }

                // ダイナミックTCCは
                child.GetVEDtccParameter(); // 初期値を設定されていない項目は初期値となっているので、現在の値を取得し、
                if ((child.VEDtccMode != param.DtccMode
                      || child.VEDtccLv != param.DtccLevel
                      || child.VEDtccBrightness != param.DtccBrightness
                      || child.VEDtccColor != param.DtccColorLevel
                      || child.VEDtccSize != param.DtccCSize))
                {
                    ret = child.SetVEDtccParameter(param.DtccMode, param.DtccLevel, param.DtccBrightness, param.DtccColorLevel, param.DtccCSize); // 選択された項目のみ設定する
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.SetVEDtccParameter:[" + param.DtccMode.ToString() + "," + param.DtccLevel.ToString() + "," + param.DtccBrightness.ToString() + "," + param.DtccColorLevel.ToString() + "," + param.DtccCSize.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.Trace);
                }

                // VM出力フレーム平滑化は
                child.GetVEFrmsynParameter();// 初期値を設定されていない項目は初期値となっているので、現在の値を取得し、
                if ((child.VEFrmType != param.FrmType
                     || child.VEFrmPrecision != param.FrmPrecision
                     || child.VEFrmRange != param.FrmRange
                     || child.VEFrmDetectMode != param.FrmDetectMode
                     || child.VEFrmDetectLv != param.FrmDetectLevel
                     || child.VEFrmNoiseLv != param.FrmNoiseLevel))
                {
                    ret = child.SetVEFrmsynParameter(param.FrmType, param.FrmPrecision, param.FrmRange, param.FrmDetectMode, param.FrmDetectLevel, param.FrmNoiseLevel);  // 選択された項目のみ設定する
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.SetVEFrmsynParameter:[" + param.FrmType.ToString() + "," + param.FrmPrecision.ToString() + "," + param.FrmRange.ToString() + "," + param.FrmDetectMode.ToString()
                                                                                                                                     + "," + param.FrmDetectLevel.ToString() + "," + param.FrmNoiseLevel.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.Trace);
                }

                // Only mask area 1 is used.
                int areaNo = 1;

                // フレーム消失時補間は机機能なので設定しない

                // マスク領域設定は
                if (param.MaskEnable == ClsVisibilityEnhancementSettings.Mskrgn.OFF
                    || param.MaskArea.Width == 0
                    || param.MaskArea.Height == 0)
                {
                    // The mask is deleted when masking is off or the rectangle has zero width or
                    // height; otherwise it is written only when the rectangle or its reference
                    // image size differs.
                    ret = child.DeleteVEMaskArea(areaNo);
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.DeleteVEMaskArea:[" + areaNo.ToString() + "] ret:[" + ret.ToString() + "]", LogLevel.Trace);
                }
                else
                {
                    child.GetVEMaskArea(areaNo);
                    if ((child.VEMaskXPos != param.MaskArea.X
                         || child.VEMaskYPos != param.MaskArea.Y
                         || child.VEMaskWidth != param.MaskArea.Width
                         || child.VEMaskHeight != param.MaskArea.Height
                         || child.VEMaskImageWidth != param.MaskAreaImageSize.Width
                         || child.VEMaskImageHeight != param.MaskAreaImageSize.Height))
                    {
                        ret = child.SetVEMaskArea(areaNo, param.MaskArea.X, param.MaskArea.Y, param.MaskArea.Width, param.MaskArea.Height, param.MaskAreaImageSize.Width, param.MaskAreaImageSize.Height);
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart UserPsapi.SetVEMaskArea:["
                            + areaNo.ToString() + "," + param.MaskArea.X + "," + param.MaskArea.Y + "," + param.MaskArea.Width + "," + param.MaskArea.Height + ","
                            + param.MaskAreaImageSize.Width + "," + param.MaskAreaImageSize.Height + "] ret:[" + ret.ToString() + "]", LogLevel.Trace);
                    }
                }

                // プロット図形設定は机機能なので設定しない
            }
            // This end log is also written when there is no hosted child, but not after the early
            // returns above.
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStart() end", LogLevel.Trace);
        }

        /// <summary>
        /// 画像VEの停止
        /// </summary>
        public void VEStop()
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStop()", LogLevel.Trace);
            if (this.windowsFormsHost1.Child != null)
            {
                UserPsapi child = this.windowsFormsHost1.Child as UserPsapi;
                int ret = 0;
                int actRet = 0;

                // The caption is hidden before stopping, so it disappears even if the stop then
                // fails; a failed stop returns without the end log.
                VETextDisp(false);      // テロップ非表示

                // 実施中か取得
                actRet = child.GetVEStatus();
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStop UserPsapi.GetVEStatus:[] ret:[" + actRet.ToString() + "]", LogLevel.Trace);
                if (actRet != 0)
                {
                    // 実施中
                    ret = child.VEStop();
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStop UserPsapi.VEStop:[] ret:[" + ret.ToString() + "]", LogLevel.Trace);
                    if (ret < 0)
                    {
                        return;
                    }
                }
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " VEStop() end", LogLevel.Trace);
        }
        /// <summary>
        /// 全回線のH.264デコード最大レート設定を解除する
        /// </summary>
        public void ClearAllH264DecMaxRate()
        {
            // フィッシュアイの最大4回線
            for (int i = 1; i <= 4; i++)
            {
                // Numbers 1 to 4 here and 11 to 14 below each receive SetH264DecMaxRate with -1
                // for both rate arguments.
                SetH264DecMaxRate(i, -1, -1);
            }

            // エンハンスの回線
            for (int i = 11; i <= 14; i++)
            {
                SetH264DecMaxRate(i, -1, -1);
            }
        }
        #endregion

    }
}
