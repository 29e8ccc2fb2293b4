/*
 * Lets the user check and adjust eye and mouth positions on a face image. The caller sets imgSrc
 * or uri, along with face, EyesPoint and eye as needed, and then calls initializeWindow. That call
 * attaches drag behaviors where settings allow, picks the guide texts and loads the image into
 * m_Bmp and the preview. When the window loads, WindowLoaded redraws already registered points,
 * takes cached points from EyesPoint, or runs the native detector on a grayscale copy in
 * PointDetect. SetEyeMark maps image pixels onto the canvas, and okButton_Click maps dragged
 * marker positions back into eye.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Automation;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Drawing.Imaging;
using Microsoft.Expression.Interactivity.Layout;

namespace PersonRegist
{
    /// <summary>
    /// UCRegistFaceImageEvaluation.xaml の相互作用ロジック
    /// </summary>
    public partial class UCRegistFaceImageEvaluation : Window
    {
        /// <summary>
        /// Cached coordinates as strings, in the order right eye X, Y, left eye X, Y, mouth X, Y.
        /// WindowLoaded uses them only when the first four parse as integers, and then it also
        /// reads indices 4 and 5.
        /// </summary>
        public string[] EyesPoint { get; set; }//画像に対応した目の座標
        public bool bMouthMove;
        /// <summary>
        /// Result object filled from the cache, the detector or the dragged markers. Its flags are
        /// set by WindowLoaded and the button handlers.
        /// </summary>
        public RegEye eye;
        /// <summary>
        /// Face rectangle in image pixels. It is copied into eye's facePos fields and, when
        /// FacePosDisp is 1, drawn scaled on the canvas.
        /// </summary>
        public Rect face;
        /// <summary>
        /// Canvas size divided by bitmap size, set in SetEyeMark. okButton_Click divides by these
        /// values, so SetEyeMark must have run first.
        /// </summary>
        private double scaleX;
        private double scaleY;

        /// <summary>
        /// Created in initializeWindow only when dragging is enabled, and read by okButton_Click
        /// under the same flags.
        /// </summary>
        private MouseDragElementBehavior leftBehavior;
        private MouseDragElementBehavior rightBehavior;
        private MouseDragElementBehavior mouseBehavior;

        /// <summary>
        /// Image being evaluated. It is set by initializeWindow and disposed at the end of
        /// WindowLoaded, so it is usable only between those two calls.
        /// </summary>
        private System.Drawing.Bitmap m_Bmp;

        /// <summary>
        /// Native detector that takes an unmanaged 8-bit gray buffer with its width and height and
        /// writes point coordinates to pPoint. PointDetect treats 0 as success and 2 as a separate
        /// failure.
        /// </summary>
        [DllImport("Lib_PointDetect.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetEyesPointDetect(IntPtr pImg, int iImgWidth, int iImgHeight, IntPtr pPoint);

        /// <summary>
        /// Overwritten from the EyeMove setting in the constructor.
        /// </summary>
        public bool bEyeMove = true;

        public ImageSource imgSrc { get; set; }
        public string uri { get; set; }


        public UCRegistFaceImageEvaluation()
        {
 
            try
            {
                eye = new RegEye();
                InitializeComponent();
                uri = "";

                // Each setting is read once here. A value of 0 disables dragging for the eyes or
                // mouth, and any other value enables it. Exceptions here go to ExceptionAfterProc
                // and are not rethrown.
                if (CommonUtil.GetAsInt("EyeMove") == 0)
                {
                    bEyeMove = false;
                }
                else
                {
                    bEyeMove = true;
                }


                if (CommonUtil.GetAsInt("MouthMove") == 0)
                {
                    bMouthMove = false;
                }
                else
                {
                    bMouthMove = true;
                }
            }
            catch (System.Exception ex)
            {
                ExceptionAfterProc.AfterProc(ex);
            }
        }

        /// <summary>
        /// Call this after imgSrc or uri is set and before the window loads, because WindowLoaded
        /// reads m_Bmp. Failures while loading the image are rethrown as FaceMatchingException.
        /// </summary>
        public bool initializeWindow()
        {
            bool bret = false;
            if(bEyeMove == true){
                leftBehavior = new MouseDragElementBehavior(); 
                // ConstrainToParentBounds keeps the dragged marker inside the canvas.
                leftBehavior.ConstrainToParentBounds = true; 
                System.Windows.Interactivity.Interaction.GetBehaviors(leftEllipse).Add(leftBehavior);

                rightBehavior = new MouseDragElementBehavior(); 
                rightBehavior.ConstrainToParentBounds = true; 
                System.Windows.Interactivity.Interaction.GetBehaviors(rightEllipse).Add(rightBehavior);
            }
            if (bMouthMove == true)
            {
                mouseBehavior = new MouseDragElementBehavior();
                mouseBehavior.ConstrainToParentBounds = true;
                System.Windows.Interactivity.Interaction.GetBehaviors(mouseEllipse).Add(mouseBehavior);
            }


            // Guide texts depend on MouseDisp: 0 gives guides 1 and 2. Otherwise guide 3 is shown,
            // plus guide 4 when any marker can be dragged, else guide 5.
            if (CommonUtil.GetAsInt("MouseDisp") == 0)
            {
                textBlock1.Text = PersonRegist.Properties.Resources.STR_EVALUATION_GUIDE1;
                textBlock2.Text = PersonRegist.Properties.Resources.STR_EVALUATION_GUIDE2;
            }
            else
            {
                textBlock1.Text = PersonRegist.Properties.Resources.STR_EVALUATION_GUIDE3;
                if ((bEyeMove == true) || (bMouthMove == true))
                {
                    textBlock2.Text = PersonRegist.Properties.Resources.STR_EVALUATION_GUIDE4;
                }
                else
                {
                    textBlock2.Text = PersonRegist.Properties.Resources.STR_EVALUATION_GUIDE5;
                }
            }

            if (imgSrc != null || uri != "")
            {
                try
                {
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait; //マウスカーソルを砂時計にする
                    // uri takes priority over imgSrc when both are given. With neither set,
                    // nothing is loaded.
                    if (uri != "")
                    {
                        // サーバーから顔画像をロード
                        
                        using (WebClient wc = new WebClient())
                        using (Stream stream = wc.OpenRead(uri))
                        {
                            // The downloaded bitmap stays in m_Bmp for detection, and a WPF copy
                            // made by ToBitmapSource is shown.
                            m_Bmp = new System.Drawing.Bitmap(stream);
                            previewImage.Source = ToBitmapSource(m_Bmp);
                            stream.Close();
                        }
                        
                    }
                    else
                    {
                        // The opposite direction: the WPF image is shown as it is and converted to
                        // a GDI bitmap for detection.
                        previewImage.Source = imgSrc;
                        m_Bmp = (Bitmap)ImageWpfToGDI(imgSrc);
                    }
                    System.Windows.Input.Mouse.OverrideCursor = null; //マウスカーソルを元に戻す
                }
                catch (Exception e)
                {
                    // The wait cursor is reset before rethrowing, so a failed load does not leave
                    // it showing.
                    System.Windows.Input.Mouse.OverrideCursor = null; //マウスカーソルを元に戻す
                    Trace.WriteLine("initializeWindow Exception");
                    throw new FaceMatchingException(e);
                }
            }
            return bret;
        }

        /// <summary>
        /// Picks the source of the points: redraw already registered points, use parseable cached
        /// points, or run detection. Only the detection path can leave bEyeRegist false.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {

            if (eye.bRegistered)
            {
                SetEyeMark(m_Bmp);
            }
            else
            {
                // The first four cache entries must all parse; otherwise detection runs instead.
                int leftX, leftY, rightX, rightY;
                //キャッシュ登録されていたら画像に対応した座標を設定
                if ((EyesPoint != null) && int.TryParse(EyesPoint[0], out rightX) && int.TryParse(EyesPoint[1], out rightY)
                    && int.TryParse(EyesPoint[2], out leftX) && int.TryParse(EyesPoint[3], out leftY))
                {
                    eye.rightX = rightX;
                    eye.rightY = rightY;
                    eye.leftX = leftX;
                    eye.leftY = leftY;
                    int mouseX, mouseY;
                    // A failed parse leaves 0 here, because int.TryParse sets its out value to 0
                    // on failure.
                    int.TryParse(EyesPoint[4], out mouseX);
                    int.TryParse(EyesPoint[5], out mouseY);
                    eye.mouseX = mouseX;
                    eye.mouseY = mouseY;
                    // The face rectangle is truncated to int when stored.
                    eye.facePosX = (int)face.X;
                    eye.facePosY = (int)face.Y;
                    eye.facePosW = (int)face.Width;
                    eye.facePosH = (int)face.Height;

                    SetEyeMark(m_Bmp);
                    eye.bEyeRegist = true;
                }
                else
                {
                    //目の位置を検出
                    eye.bEyeRegist = PointDetect(m_Bmp);
                }
            }
            // Disposed after whichever branch ran, once the markers have been placed.
            m_Bmp.Dispose();
        }

        //目の位置の検出
        private bool PointDetect(System.Drawing.Bitmap bmp)
        {
            //書き込みモードでグレーのビットマップを生成
            Bitmap GrayBmp = new Bitmap(bmp.Width, bmp.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            //グレーのカラーパレットの作成
            System.Drawing.Imaging.ColorPalette pal = GrayBmp.Palette;
            // PointDetect builds an 8-bit indexed bitmap whose palette maps index i to gray (i, i,
            // i). A luminance byte can then be written directly as the pixel index.
            for (int i = 0; i < 256; i++)
            {
                pal.Entries[i] = System.Drawing.Color.FromArgb(255, i, i, i);
            }
            GrayBmp.Palette = pal;

            //BitmapDataを作成
            System.Drawing.Imaging.BitmapData dataImage = GrayBmp.LockBits(
                new System.Drawing.Rectangle(0, 0, GrayBmp.Width, GrayBmp.Height),
                                      System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            //8bitグレースケールイメージデータを配列に格納
            byte[] imageBuffer = new byte[dataImage.Height * dataImage.Stride];
            // The buffer spans Height times Stride bytes. Stride can exceed Width because rows are
            // padded, and the padding bytes keep whatever was read here.
            System.Runtime.InteropServices.Marshal.Copy(dataImage.Scan0,
                                                        imageBuffer, 0, imageBuffer.Length);
            //輝度値に変換し、8bitグレースケールイメージデータを書き換え
            for (int y = 0; y < bmp.Height; ++y)
            {
                for (int x = 0; x < bmp.Width; ++x)
                {
                    System.Drawing.Color srcColor = bmp.GetPixel(x, y);
                    // Weighted sum of red, green and blue. For example, (200, 100, 50) gives 59.8
                    // + 58.7 + 5.7 = 124.2, which is stored as 124.
                    double luminance = 0.299d * srcColor.R + 0.587d * srcColor.G + 0.114d * srcColor.B;
                    // Rows are addressed by Stride, not Width, so each row's padding is skipped.
                    imageBuffer[y * dataImage.Stride + x] = (byte)luminance;
                }
            }

            System.Runtime.InteropServices.Marshal.Copy(imageBuffer, 0, dataImage.Scan0, imageBuffer.Length);

            //　ロック解除
            GrayBmp.UnlockBits(dataImage);
            // Receives up to 30 ints from the native call. Only indices 0 to 3 (eyes) and 26, 27
            // (mouth) are used.
            int[] pointData = new int[30];
            int iRet = 0;
            int size = imageBuffer.Length;
            int imgHeight = GrayBmp.Height;
            int imgWidth = GrayBmp.Width;
            // The gray pixels, row padding included, are copied to unmanaged memory. The native
            // call receives width and height but not the stride.
            IntPtr unmanagedImg = Marshal.AllocHGlobal(size);
            Marshal.Copy(imageBuffer, 0, unmanagedImg, imageBuffer.Length);
            IntPtr unmanagedPoint = Marshal.AllocHGlobal(15 * sizeof(int) * 2); //30点分の領域を確保。rectなので、左上座標、右下座標すなわち15点x2
            try
            {
                CommonUtil.Log("Ctrl_FMPanel", CommonUtil.Level.Debug, "UCRegistFaceImageEvaluation.PointDetect() source width = " + bmp.Width + ", height = " + bmp.Height + "/ GlayImg Width = " + GrayBmp.Width + ", height = " + GrayBmp.Height);
                iRet = GetEyesPointDetect(unmanagedImg, imgWidth, imgHeight, unmanagedPoint);

                bool iRet2 = true;
                if (iRet == 0)
                {
                    Marshal.Copy(unmanagedPoint, pointData, 0, 30);
                    // The left eye comes from indices 0, 1 and the right eye from 2, 3, the
                    // reverse of the order in the EyesPoint cache.
                    eye.leftX = pointData[0];
                    eye.leftY = pointData[1];
                    eye.rightX = pointData[2];
                    eye.rightY = pointData[3];
                    eye.mouseX = pointData[26];
                    eye.mouseY = pointData[27];
                    eye.facePosX = (int)face.X;
                    eye.facePosY = (int)face.Y;
                    eye.facePosW = (int)face.Width;
                    eye.facePosH = (int)face.Height;

                    // SetEyeMark computes the canvas scale from this same bitmap.
                    SetEyeMark(bmp);

                    // These canvas positions are used only in the debug log.
                    double leftPosX = pointData[0] * (imageCanvas.Width / bmp.Width);
                    double leftPosY = pointData[1] * (imageCanvas.Height / bmp.Height);
                    double rightPosX = pointData[2] * (imageCanvas.Width / bmp.Width);
                    double rightPosY = pointData[3] * (imageCanvas.Height / bmp.Height);

                    CommonUtil.Log("Ctrl_FMPanel", CommonUtil.Level.Debug, "UCRegistFaceImageEvaluation.PointDetect() LeftEyePos = (" + pointData[0] + ", " + pointData[1] + "), RightEyePos = (" + pointData[2] + ", " + pointData[3] + "), left = (" + leftPosX + ", " + leftPosY + "), right = (" + rightPosX + ", " + rightPosY + ")");
                    //左右の目の距離を計算
                    double wide = Math.Pow(pointData[0] - pointData[2], 2);
                    double hight = Math.Pow(pointData[1] - pointData[3], 2);
                    // Eye distance in image pixels, before canvas scaling. Eyes at (100, 120) and
                    // (160, 120) give sqrt(3600 + 0) = 60.
                    double len = Math.Sqrt(wide + hight);
                    //閾値以下なら目の位置をミスと判断
                    int eyesDistance = CommonUtil.GetAsInt("EyesDistance");
                    CommonUtil.Log("Ctrl_FMPanel", CommonUtil.Level.Debug, "UCRegistFaceImageEvaluation.PointDetect() EyesDistance = " + eyesDistance + ", DetectDistance = " + len);
 
                    // A distance below EyesDistance only shows a warning. The detected points stay
                    // in eye and the result is still true.
                    if (len < eyesDistance)
                    {
                        //目の間隔が異常に狭い
                        textBlock3.Text = PersonRegist.Properties.Resources.STR_EVALUATION_MESSAGE1;
                    }
                }
                else if (iRet == 2)
                {
                    // Return code 2 is the only case where PointDetect returns false, and no
                    // message is shown.
                    Trace.WriteLine("PointDetect mem");
                    iRet2 = false;
                }
                else
                {
                    // Other non-zero codes show a message chosen by MouseDisp and still return
                    // true, so eye keeps its earlier values.
                    Trace.WriteLine("PointDetect False");
                    if (CommonUtil.GetAsInt("MouseDisp") == 0)
                    {
                        textBlock3.Text = PersonRegist.Properties.Resources.STR_EVALUATION_MESSAGE2;
                    }
                    else
                    {
                        textBlock3.Text = PersonRegist.Properties.Resources.STR_EVALUATION_MESSAGE3;
                    }
                }
                // The gray bitmap and both unmanaged blocks are released before returning. The
                // catch branch releases the same three before wrapping the exception.
                GrayBmp.Dispose();
                Marshal.FreeHGlobal(unmanagedImg);
                Marshal.FreeHGlobal(unmanagedPoint);

                return iRet2;
            }
            catch (Exception e)
            {
                GrayBmp.Dispose();
                Marshal.FreeHGlobal(unmanagedImg);
                Marshal.FreeHGlobal(unmanagedPoint);
                Trace.WriteLine("PointDetect Exception " + e.Message);
                throw new FaceMatchingException(e);
            }
        }

        /// <summary>
        /// Releases the GDI bitmap handle created by Bitmap.GetHbitmap, which the garbage collector
        /// does not free.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        private BitmapSource ToBitmapSource(System.Drawing.Bitmap source)
        {
            // GetHbitmap creates a new GDI object on each call. The finally block deletes it
            // whether or not the conversion succeeds.
            IntPtr ip = source.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Exception e)
            {
                Trace.WriteLine("ToBitmapSource");
                throw new FaceMatchingException(e);
            }
            finally
            {
                DeleteObject(ip);
            }
        }

        /// <summary>
        /// Passes the WPF image through a BMP-encoded memory stream so that GDI+ can decode it.
        /// </summary>
        private System.Drawing.Image ImageWpfToGDI(System.Windows.Media.ImageSource image)
        {
            try
            {
                var bitmapSource = image as BitmapSource;
                // The stream is not disposed here, because an image read by Image.FromStream needs
                // its stream to stay open while it is in use.
                var memoryStream = new MemoryStream();
                var jpegBitmapEncoder = new BmpBitmapEncoder() { Frames = { BitmapFrame.Create(bitmapSource) } };
                jpegBitmapEncoder.Save(memoryStream);
                memoryStream.Flush();
                return System.Drawing.Image.FromStream(memoryStream);

            }
            catch (Exception e)
            {
                Trace.WriteLine("ImageWpfToGDI");
                throw new FaceMatchingException(e);
            }
        }

        private void SetEyeMark(System.Drawing.Bitmap bmp)
        {

            // Scale from image pixels to canvas units. A 600-pixel-wide image on a 300-wide canvas
            // gives 0.5, so an eye at x = 240 is drawn at 120.
            scaleX = imageCanvas.Width / bmp.Width;
            scaleY = imageCanvas.Height / bmp.Height;

            double x = eye.leftX * scaleX;
            double y = eye.leftY * scaleY;
            double x2 = eye.rightX * scaleX;
            double y2 = eye.rightY * scaleY;
            double x3 = eye.mouseX * scaleX;
            double y3 = eye.mouseY * scaleY;

            // Only the eye points are clamped to the canvas, from 0 up to its width or height.
            if (x < 0)
            {
                x = 0;
            }
            else if (x > imageCanvas.Width)
            {
                x = imageCanvas.Width;
            }
            if (y < 0)
            {
                y = 0;
            }
            else if (y > imageCanvas.Height)
            {
                y = imageCanvas.Height;
            }
            if (x2 < 0)
            {
                x2 = 0;
            }
            else if (x2 > imageCanvas.Width)
            {
                x2 = imageCanvas.Width;
            }
            if (y2 < 0)
            {
                y2 = 0;
            }
            else if (y2 > imageCanvas.Height)
            {
                y2 = imageCanvas.Height;
            }

            SolidColorBrush myBrush = new SolidColorBrush();
            myBrush.Color = System.Windows.Media.Color.FromArgb(255, 255, 0, 0);

            // Subtracting half the ellipse size puts the ellipse's center, not its top-left
            // corner, on the point.
            Canvas.SetLeft(leftEllipse, (x - (leftEllipse.Width / 2)));
            Canvas.SetTop(leftEllipse, (y - (leftEllipse.Height / 2)));
            leftEllipse.Fill = myBrush;
            leftEllipse.StrokeThickness = 1;
            leftEllipse.Stroke = System.Windows.Media.Brushes.Black;
            leftEllipse.ToolTip = PersonRegist.Properties.Resources.STR_EVALUATION_TTIP_REYE;
            Canvas.SetLeft(rightEllipse, (x2 - (rightEllipse.Width / 2)));
            Canvas.SetTop(rightEllipse, (y2 - (rightEllipse.Height / 2)));
            rightEllipse.Fill = myBrush;
            rightEllipse.StrokeThickness = 1;
            rightEllipse.Stroke = System.Windows.Media.Brushes.Black;
            rightEllipse.ToolTip = PersonRegist.Properties.Resources.STR_EVALUATION_TTIP_LEYE;

            //顔位置微調整機能
            if (CommonUtil.GetAsInt("FacePosDisp") == 1)
            {
                // The face rectangle is scaled by the same factors as the points.
                faceRecTangle.Height = face.Height*scaleY;
                faceRecTangle.Width = face.Width*scaleX;
                faceRecTangle.Stroke = System.Windows.Media.Brushes.White;
                faceRecTangle.StrokeThickness = 1;
                Canvas.SetLeft(faceRecTangle, (face.X * scaleX));
                Canvas.SetTop(faceRecTangle, (face.Y * scaleY));
            }
            else
            {
                faceRecTangle.Visibility = Visibility.Hidden;
            }


            if (CommonUtil.GetAsInt("MouseDisp") == 0)
            {
                //リソース設定で口の位置表示機能がオフは口の表示をなしにする
                mouseEllipse.Visibility = Visibility.Hidden;
            }
            else
            {
                SolidColorBrush myBrush3 = new SolidColorBrush();
                // The mouth marker is yellow; the eye markers share the red brush.
                myBrush3.Color = System.Windows.Media.Color.FromArgb(255, 255, 255, 0);
                Canvas.SetLeft(mouseEllipse, (x3 - (mouseEllipse.Width / 2)));
                Canvas.SetTop(mouseEllipse, (y3 - (mouseEllipse.Height / 2)));
                mouseEllipse.Fill = myBrush3;
                mouseEllipse.StrokeThickness = 1;
                mouseEllipse.Stroke = System.Windows.Media.Brushes.Black;
                mouseEllipse.ToolTip = PersonRegist.Properties.Resources.STR_EVALUATION_TTIP_ULIP;
            }

        }


        /// <summary>
        /// Converts dragged marker positions back to image pixels. With dragging disabled, the
        /// points already in eye are kept.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {

            //動かしていなかったら座標更新しない。
            if (bEyeMove || bMouthMove)
            {

                // The behaviors' X and Y are offset from the canvas by its left margin, and
                // vertically by the first two grid rows plus its top margin. These offsets are
                // subtracted before scaling.
                double baseX = imageCanvas.Margin.Left;
                double baseY = grRow1.Height.Value + grRow2.Height.Value + imageCanvas.Margin.Top;
                if (bEyeMove)
                {
                    // NaN means this marker was never dragged, so its coordinate is left
                    // unchanged.
                    if (Double.IsNaN(leftBehavior.X) == false)
                    {
                        // Example: X = 150, baseX = 10 and width 10 give a center of 145 on the
                        // canvas. With scaleX 0.5 that is image x = 290, truncated to int.
                        double x = (leftBehavior.X - baseX) + (leftEllipse.Width / 2);
                        x = x / scaleX;
                        eye.leftX = ((int)x);
                    }
                    if (Double.IsNaN(leftBehavior.Y) == false)
                    {
                        double y = (leftBehavior.Y - baseY) + (leftEllipse.Height / 2);
                        y = y / scaleY;
                        eye.leftY = ((int)y);
                    }
                    if (Double.IsNaN(rightBehavior.X) == false)
                    {
                        double x = (rightBehavior.X - baseX) + (rightEllipse.Width / 2);
                        x = x / scaleX;
                        eye.rightX = ((int)x);
                    }
                    if (Double.IsNaN(rightBehavior.Y) == false)
                    {
                        double y = (rightBehavior.Y - baseY) + (rightEllipse.Height / 2);
                        y = y / scaleY;
                        eye.rightY = ((int)y);
                    }
                }
                if (bMouthMove)
                {
                    if (Double.IsNaN(mouseBehavior.X) == false)
                    {
                        double x = (mouseBehavior.X - baseX) + (mouseEllipse.Width / 2);
                        x = x / scaleX;
                        eye.mouseX = ((int)x);
                    }
                    if (Double.IsNaN(mouseBehavior.Y) == false)
                    {
                        double y = (mouseBehavior.Y - baseY) + (mouseEllipse.Height / 2);
                        y = y / scaleY;
                        eye.mouseY = ((int)y);
                    }
                }
            }
            // OK sets both flags. If the same eye object is shown again, WindowLoaded redraws its
            // points instead of running detection.
            eye.bEyeRegist = true;
            eye.bRegistered = true;   
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel sets only bEyeRegist, so bRegistered keeps its earlier value and dragged
            // positions are not read.
            eye.bEyeRegist = true;
            Close();
        }

    }
}
