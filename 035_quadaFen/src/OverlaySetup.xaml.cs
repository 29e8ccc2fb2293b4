/*
 * A WPF window for placing one overlay bitmap and one text title on a preview canvas scaled to a
 * video resolution. SetCanvas parses the resolution, sizes imgCanvas and sets the zoom ratios that
 * GetOffsetCanvas and GetOffsetImage use to convert between canvas positions and image-pixel
 * positions. A bitmap comes from the browse dialog or a drop; it is checked by Utils.CheckFileName
 * and Utils.FillContains and then loaded by SetBitmapOpe. Mouse dragging moves either element, and
 * releasing the button writes rounded image coordinates into m_bitmapOpe or m_titleOpe. Warning
 * dialogs read their text from _messages, which only SetDictionary fills.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using CALRIVEX.Lib.Common;

namespace quadaFen
{
    /// <summary>
    /// OverlaySetup.xaml の相互作用ロジック
    /// </summary>
    public partial class OverlaySetup : Window
    {
        #region メッセージ
        /// <summary>
        /// Keys for looking up localized text. NO_ILLEGAL_FILENAME and NO_OVER_MPEG4 index
        /// _messages for warnings; the remaining keys index _dictionary for window and control
        /// captions.
        /// </summary>
        private const Int32 NO_ILLEGAL_FILENAME = 2;
        private const Int32 NO_OVER_MPEG4 = 21;
        private const Int32 NO_OVELAY_TITLE = 33;
        private const Int32 NO_BITMAP_ITEM = 34;
        private const Int32 NO_BITMAP_BTN = 35;
        private const Int32 NO_TITLE_ITEM = 36;
        private const Int32 NO_TITLE_BTN = 37;
        private const Int32 NO_DELETE_BTN = 38;
        /// <summary>
        /// Private copies of the tables passed to SetDictionary; both stay null until it is called
        /// with non-null arguments.
        /// </summary>
        private Dictionary<Int32, String> _dictionary = null;
        private Dictionary<Int32, String> _messages = null;
        #endregion

        #region variables
        private const Double RIGHT_MARGIN = 13.3333;		//!< 描画エリアの右側オフセット
        private const Double BOTTOM_MARGIN = 13.3333;		//!< 描画エリアの下側オフセット
        public BitmapOpe m_bitmapOpe;		//!< 変換元のビットマップ情報
        public TitleOpe m_titleOpe;			//!< 変換元のタイトル情報
        /// <summary>
        /// Set to imgBitmap on load and updated by the GotKeyboardFocus handlers; btnDelete_Click
        /// clears the settings of whichever element this refers to.
        /// </summary>
        private Object m_oFocus;		//!< 最後にフォーカスされたサブスクリーン
        private String m_strResoWidth;      //!< SetCanvasでセットされるリサイズ横幅
        private String m_strResoHeight;     //!< SetCanvasでセットされるリサイズ縦幅
        /// <summary>
        /// Parsed resolution, falling back to 640x480. It bounds the bitmap in Utils.FillContains
        /// and the stored positions in Window_Loaded.
        /// </summary>
        private Int32 m_nResWidth;          //!< SetCanvasでセットされるリサイズ横幅
        private Int32 m_nResHeight;         //!< SetCanvasでセットされるリサイズ縦幅
        /// <summary>
        /// Overlayサブスクリーンがドラッグされているかどうか
        /// </summary>
        private Boolean m_isDragging;
        /// <summary>
        /// Overlayサブスクリーンドラッグ中のカーソルの位置
        /// </summary>
        private Point m_currentMousePoint;
        /// <summary>
        /// マウス操作中のOverlayサブスクリーンを特定
        /// </summary>
        private UIElement m_dragginUIElement;
        /// <summary>
        /// キャンパスの大きさの変更に応じて表示範囲の変更
        /// 座標変換を行うためのウィンドウサイズ/ビデオ画像サイズの比率
        /// </summary>
        private Double m_widthZoomRatio;
        /// <summary>
        /// Example for "640*480": the canvas is 480x360, and 480*96/72/640 = 1.0, so both ratios
        /// are 1. For "1920*1080" the canvas is 480x270, and both ratios come out to 640/1920 ≈
        /// 0.333.
        /// </summary>
        private Double m_heightZoomRatio;

        /// <summary>
        /// Compared with lower-cased extensions, so ".BMP" also matches.
        /// </summary>
        private const String BMP_EXT = ".bmp";
        #endregion

        /// <summary>
        /// キャンパスの大きさの変更に応じて表示範囲の変更
        /// 座標変換を行うためのウィンドウサイズ/ビデオ画像サイズの比率
        /// </summary>
        private void SetZoomRatio(Canvas c, Int32 imageW, Int32 imageH)
        {
            // The canvas size is scaled by 96/72 before dividing by the image size;
            // GetOffsetCanvas and GetOffsetImage apply 72/96 back, so the two conversions stay
            // inverses. A zero image size gives an infinite ratio, not an exception, because this
            // is Double division.
            if (c == null)
            {
                return;
            }

            m_widthZoomRatio = (c.Width * 96 / 72) / imageW;
            m_heightZoomRatio = (c.Height * 96 / 72) / imageH;
        }
        #region キャンパスサイズと動画サイズの関係
        /// <summary>
        /// Keeps the source aspect ratio for a given canvas width. Example: a 1920x1080 source at
        /// width 480 gives round(1080*480/1920) = 270.
        /// </summary>
        private Int32 GetImageCanvasHeight(Int32 nSrcWidth, Int32 nSrcHeight, Double CanvasWidth)
        {
            return (Int32)(Math.Round(nSrcHeight * CanvasWidth / nSrcWidth));
        }
        private Int32 GetImageCanvasWidth(Int32 nSrcWidth, Int32 nSrcHeight, Double CanvasHeight)
        {
            return (Int32)(Math.Round(nSrcWidth * CanvasHeight / nSrcHeight));
        }
        /// <summary>
        /// Shrinks dst to the largest size with src's aspect ratio that fits inside it, using the
        /// axis with the smaller scale factor. Example: src 1920x1080 and dst 480x480 give 480/1080
        /// ≈ 0.44 and 480/1920 = 0.25, so width stays 480 and height becomes 270.
        /// </summary>
        private void GetFitZoomSize(Size src, ref Size dst)
        {
            Size size = new Size();
            if ((dst.Height / src.Height) < (dst.Width / src.Width))
            {
                size.Height = dst.Height;
                size.Width = GetImageCanvasWidth((Int32)src.Width, (Int32)src.Height, dst.Height);
            }
            else
            {
                size.Width = dst.Width;
                size.Height = GetImageCanvasHeight((Int32)src.Width, (Int32)src.Height, dst.Width);
            }
            dst.Width = size.Width;
            dst.Height = size.Height;
        }
        #endregion

        #region サブスクリーン全体のキャンパス/変換単位の情報
        /// <summary>
        /// Accepts "W*H" or "W H". A non-empty string that does not split into exactly two parts
        /// keeps the previous width and height strings. Example: "1920 * 1080" splits into four
        /// parts. On the first call those strings are still null, so TryParse fails and 640x480 is
        /// used.
        /// </summary>
        public void SetCanvas(String strReso)
        {
            if (!String.IsNullOrEmpty(strReso))
            {
                String[] listReso = strReso.Split(new Char[] { ' ', '*' });
                if (listReso.Length == 2)
                {
                    m_strResoWidth = listReso[0];
                    m_strResoHeight = listReso[1];
                }
            }
            else
            {
                m_strResoWidth = "640";
                m_strResoHeight = "480";
            }
            // If either value fails to parse, both are reset together so the pair stays
            // consistent.
            if (!Int32.TryParse(m_strResoWidth, out m_nResWidth) || !Int32.TryParse(m_strResoHeight, out m_nResHeight))
            {
                m_nResWidth = 640;
                m_nResHeight = 480;
            }

            // The width is always 480 whatever the resolution; only the height follows the aspect
            // ratio.
            imgCanvas.Width = 640 * 0.75;
            imgCanvas.Height = GetImageCanvasHeight(m_nResWidth, m_nResHeight, imgCanvas.Width);

            SetZoomRatio(imgCanvas, m_nResWidth, m_nResHeight);

            // Clipping to the canvas bounds keeps dragged elements from drawing outside the
            // preview area.
            imgCanvas.Clip = new RectangleGeometry(new Rect(0, 0, imgCanvas.Width, imgCanvas.Height));
        }
        #endregion

        #region コンストラクタ／デストラクタ
        /// <summary>
        /// InitializeComponent must run before SetCanvas, which touches imgCanvas. The DataContext
        /// is the title settings, so any XAML bindings read m_titleOpe.
        /// </summary>
        public OverlaySetup(String strReso)
        {
            this.InitializeComponent();

            m_bitmapOpe = new BitmapOpe();
            m_titleOpe = new TitleOpe();

            this.DataContext = m_titleOpe;

            SetCanvas(strReso);
            return;
        }

        public OverlaySetup()
            : this("640*480")
        {
            return;
        }

        /// <summary>
        /// Only drops references; it releases nothing else.
        /// </summary>
        ~OverlaySetup()
        {
            m_bitmapOpe = null;
            m_titleOpe = null;
            if (_dictionary != null)
            {
                _dictionary = null;
            }
            if (_messages != null)
            {
                _messages = null;
            }
        }
        #endregion

        #region これ以後イベントプロシージャ
        /// <summary>
        /// Makes the bitmap the default target of the delete button until another element gets
        /// keyboard focus.
        /// </summary>
        private void LayoutRoot_Loaded(Object sender, RoutedEventArgs e)
        {
            imgCanvas.Focus();
            m_oFocus = imgBitmap;
            return;
        }

        /// <summary>
        /// Maps the stored style integer to Regular, Bold or Italic, and any other value to
        /// Bold|Italic. foreColor holds red in the low byte, green in bits 8–15 and blue in bits
        /// 16–23, so 0x0000FF gives pure red. The text box is hidden when str is empty.
        /// </summary>
        private void SetTitleOpe(String str)             //!< タイトル
        {
            Utils.SetTextBoxFont(ref textBox,
                                m_titleOpe.fontName,
                                m_titleOpe.fontSize,
                                m_titleOpe.style == (Int32)System.Drawing.FontStyle.Regular ? System.Drawing.FontStyle.Regular :
                                m_titleOpe.style == (Int32)System.Drawing.FontStyle.Bold ? System.Drawing.FontStyle.Bold :
                                    m_titleOpe.style == (Int32)System.Drawing.FontStyle.Italic ? System.Drawing.FontStyle.Italic :
                                    System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic,
                                   System.Windows.Media.Color.FromRgb(
                                   (Byte)(m_titleOpe.foreColor & 0x0000FF),
                                   (Byte)((m_titleOpe.foreColor & 0x00FF00) >> 8),
                                   (Byte)((m_titleOpe.foreColor & 0xFF0000) >> 16)));
            m_titleOpe.textString = str;
            this.SetVisibility(textBox, String.IsNullOrEmpty(str) ? false : true);
        }

        /// <summary>
        /// A missing or empty file name replaces the settings with a fresh BitmapOpe, which drops
        /// any stored position, and hides the image. Otherwise Utils.SetImage loads the file scaled
        /// by the zoom ratios and reports the size, which is stored along with the name and command
        /// = 1. Focusing the image makes it the delete target through imgBitmap_GotKeyboardFocus.
        /// </summary>
        private void SetBitmapOpe(String fileName)             //!< オーバーレイビットマップ
        {
            if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                m_bitmapOpe = null;
                m_bitmapOpe = new BitmapOpe();

                this.SetVisibility(imgBitmap, false);

                return;
            }
            Int32 width = 0;
            Int32 height = 0;
            Utils.SetImage(ref imgBitmap, fileName, m_widthZoomRatio, m_heightZoomRatio, ref width, ref height);
            m_bitmapOpe.width = width;
            m_bitmapOpe.height = height;
            m_bitmapOpe.fileName = fileName;
            m_bitmapOpe.command = 1;

            imgBitmap.Focus();

            this.SetVisibility(imgBitmap, true);

        }
        /// <summary>
        /// The previously chosen file, if any, preselects the dialog's file and folder. After OK,
        /// the base name must pass Utils.CheckFileName. Utils.FillContains is then checked against
        /// the resolution: a negative result aborts without a message, 1 shows the NO_OVER_MPEG4
        /// warning, and any other value loads the bitmap.
        /// </summary>
        private void btnBrowseBitmap_Click(Object sender, RoutedEventArgs e)             //!< ブラウズ
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            //previous open directory
            if(m_bitmapOpe == null)
            {
                return;
            }
            if (!String.IsNullOrEmpty(m_bitmapOpe.fileName))
            {
                openFileDialog1.FileName = m_bitmapOpe.fileName;
                openFileDialog1.InitialDirectory = Path.GetDirectoryName(m_bitmapOpe.fileName);
            }

            openFileDialog1.DefaultExt = "bmp";
            openFileDialog1.Filter = "Windows Bitmap Files(*.bmp)|*.bmp";
            openFileDialog1.AddExtension = true;
            openFileDialog1.Multiselect = false;
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.CheckPathExists = true;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                String filePath = openFileDialog1.FileName;
                String fileName = Path.GetFileNameWithoutExtension(filePath);
                if (!Utils.CheckFileName(fileName))
                {
                    msgDialog MessageDialog = new msgDialog(iconSelect.icoWarning, null, "OK", null, fileName + " " + this._messages[NO_ILLEGAL_FILENAME]);
                    MessageDialog.ShowDialog();
                    return;
                }
                // Example: "logo.BMP" passes as-is, while "logo.png" becomes "logo.png.bmp", which
                // must exist on disk or nothing happens.
                if (Path.GetExtension(openFileDialog1.FileName).ToLower() != BMP_EXT)
                {
                    filePath = openFileDialog1.FileName + BMP_EXT;
                }
                if (System.IO.File.Exists(filePath))
                {
                    Int32 ret = Utils.FillContains(new System.Windows.Rect(new System.Windows.Size(m_nResWidth, m_nResHeight)), filePath);
                    if (ret < 0)
                    {
                        return;
                    }
                    if (1 == ret)
                    {
                        msgDialog MessageDialog = new msgDialog(iconSelect.icoWarning, null, "OK", null, _messages[NO_OVER_MPEG4]);
                        MessageDialog.ShowDialog();
                        return;
                    }

                    this.SetBitmapOpe(filePath);
                }

            }
        }

        private void Window_Closed(Object sender, EventArgs e)
        {
            return;
        }

        /// <summary>
        /// Copies the title settings into the modal EditText dialog and copies them back after it
        /// closes, then mirrors its font and brush. CloneCurrentValue gives this text box its own
        /// brush instance. The text box is shown when the text is non-empty but is not hidden here
        /// when it is empty.
        /// </summary>
        private void btnText_Click(Object sender, RoutedEventArgs e)    //!< テキストダイアログ表示
        {
            EditText editText = new EditText();
            editText.SetDictionary(_dictionary, _messages);
            editText.m_titleOpe.SetMember(this.m_titleOpe);

            editText.ShowDialog();

            editText.m_titleOpe.GetMember(ref this.m_titleOpe);

            if(!String.IsNullOrEmpty(this.m_titleOpe.textString))
            {
                this.SetVisibility(this.textBox, true);
            }
            this.textBox.Foreground = editText.textBox.Foreground.CloneCurrentValue();
            this.textBox.FontFamily = editText.textBox.FontFamily;
            this.textBox.FontSize = editText.textBox.FontSize;
            this.textBox.FontStyle = editText.textBox.FontStyle;
            this.textBox.FontWeight = editText.textBox.FontWeight;
        }

        /// <summary>
        /// Any object other than textBox is treated as imgBitmap. Afterwards the delete button is
        /// enabled when either element is Visible and disabled when neither is. The checks compare
        /// against Visible and Collapsed, so an element left Hidden, as Window_Loaded leaves
        /// textBox, counts as neither.
        /// </summary>
        private void SetVisibility(Object o, Boolean bEnable) 
        {
            if (o == null)
            {
                return;
            }
            if (o.Equals(this.textBox))
            {
                this.textBox.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;
            }
            else 
            {
                this.imgBitmap.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;
            }

            if (this.textBox.Visibility == Visibility.Visible) 
            {
                this.btnDelete.IsEnabled = true;
            }
            else if (this.imgBitmap.Visibility == Visibility.Collapsed)
            {
                this.btnDelete.IsEnabled = false;
            }
            if (this.imgBitmap.Visibility == Visibility.Visible)
            {
                this.btnDelete.IsEnabled = true;
            }
            else if (this.textBox.Visibility == Visibility.Collapsed)
            {
                this.btnDelete.IsEnabled = false;
            }
        }
        /// <summary>
        /// Replaces the focused element's settings with a fresh object. For the title, the
        /// DataContext is rebound so bindings follow the new object. The element is then hidden;
        /// the image source itself is left in place.
        /// </summary>
        private void btnDelete_Click(Object sender, RoutedEventArgs e)       //!< サブスクリーンの消去
        {
            if (m_oFocus == null)
            {
                return;
            }
            if (m_oFocus.Equals(this.textBox))
            {
                m_titleOpe = null;
                m_titleOpe = new TitleOpe();
                this.DataContext = m_titleOpe;
            }
            else
            {
                m_bitmapOpe = null;
                m_bitmapOpe = new BitmapOpe();
            }

            this.SetVisibility(m_oFocus, false);
        }
        #endregion

        #region プレビューエリアのイベントプロシージャ
        /// <summary>
        /// Clicks on empty canvas are ignored. Capturing the mouse on the canvas keeps move and up
        /// events arriving when the pointer leaves it. The start point is recorded in canvas
        /// coordinates, and focusing the element makes it the delete target.
        /// </summary>
        private void imgCanvas_PreviewMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            if (imgCanvas.Equals(e.Source))
            {
                return;
            }
            (sender as UIElement).CaptureMouse();

            m_isDragging = true;

            m_dragginUIElement = e.Source as UIElement;
            m_currentMousePoint = Mouse.GetPosition(imgCanvas);

            m_dragginUIElement.Focus();

            this.Cursor = Cursors.Hand;
            e.Handled = true;
            return;
        }

        /// <summary>
        /// Each move applies the delta from the last accepted point. The step is applied only if
        /// the new left/top stays at or above 0 and more than 10 units inside the right and bottom
        /// edges. Example: on a 480-wide canvas, left 470 with moveX 5 gives 485 ≥ 480, so the step
        /// is rejected. The reference point is not updated then, so the next move measures from the
        /// older point.
        /// </summary>
        private void imgCanvas_PreviewMouseMove(Object sender, MouseEventArgs e)
        {
            if (!m_isDragging)
            {
                return;
            }
            Point point = Mouse.GetPosition(imgCanvas);
            Double moveX = point.X - m_currentMousePoint.X;
            Double moveY = point.Y - m_currentMousePoint.Y;

            Double left = Canvas.GetLeft(m_dragginUIElement);
            Double top = Canvas.GetTop(m_dragginUIElement);
            if ((0 <= left + moveX) && 
                (0 <= top + moveY) && 
                (left + moveX + 10 < imgCanvas.Width) &&
                (top + moveY + 10 < imgCanvas.Height))
            {
                Canvas.SetLeft(m_dragginUIElement, left + moveX);
                Canvas.SetTop(m_dragginUIElement, top + moveY);
                m_currentMousePoint = point;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Image pixels to canvas units. Example at 1920x1080 with ratio 1/3: image x 300 gives
        /// 300/3*72/96 = 75.
        /// </summary>
        void GetOffsetCanvas(Double imageX, Double imageY, out Double canvasX, out Double canvasY)
        {
            canvasX = (m_widthZoomRatio * imageX) * 72 / 96;
            canvasY = (m_heightZoomRatio * imageY) * 72 / 96;
        }
        /// <summary>
        /// Inverse of GetOffsetCanvas: canvas x 75 gives 75*96/72 = 100, and 100/(1/3) = 300 image
        /// pixels.
        /// </summary>
        void GetOffsetImage(UIElement element, out Double imageX, out Double imageY)
        {
            imageX = ((Double)Canvas.GetLeft(element) * 96 / 72) / m_widthZoomRatio;
            imageY = ((Double)Canvas.GetTop(element) * 96 / 72) / m_heightZoomRatio;
        }

        /// <summary>
        /// Same as GetOffsetImage but rounded to whole pixels.
        /// </summary>
        void SetOffsetImage(UIElement element, out Int32 x, out Int32 y)
        {
            Double tmpX, tmpY;
            GetOffsetImage(element, out tmpX, out tmpY);
            x = (Int32)(Math.Round(tmpX));
            y = (Int32)(Math.Round(tmpY));
        }

        /// <summary>
        /// Acts only at the end of a drag and only for events whose sender is the canvas. Positions
        /// are stored in image pixels, not canvas units; anything dragged other than imgBitmap is
        /// written to the title settings.
        /// </summary>
        private void imgCanvas_PreviewMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            if (!m_isDragging)
            {
                return;
            }
            if (!imgCanvas.Equals(sender))
            {
                return;
            }

            (sender as UIElement).ReleaseMouseCapture();
            Double x, y;
            GetOffsetImage(m_dragginUIElement, out x, out y);

            if (imgBitmap.Equals(m_dragginUIElement))
            {
                m_bitmapOpe.xPosition = (Int32)(Math.Round(x));
                m_bitmapOpe.yPosition = (Int32)(Math.Round(y));
            }
            else
            {
                m_titleOpe.xPosition = (Int32)(Math.Round(x));
                m_titleOpe.yPosition = (Int32)(Math.Round(y));
            }

            m_isDragging = false;
            m_dragginUIElement = null;
            this.Cursor = Cursors.Arrow;
            e.Handled = true;
            return;
        }
        #endregion

        #region 操作領域のイベントプロシージャ
        /// <summary>
        /// Any keyboard focus on the image or the text box makes it the delete target and enables
        /// the delete button.
        /// </summary>
        private void imgBitmap_GotKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {
            btnDelete.IsEnabled = true;
            m_oFocus = e.Source;
        }
        private void textBox_GotKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {
            btnDelete.IsEnabled = true;
            m_oFocus = e.Source;
        }
        #endregion

        #region 辞書の登録
        /// <summary>
        /// Copies both tables. A missing caption key throws inside the try and is swallowed, so
        /// captions assigned before it remain and later ones keep their XAML values.
        /// </summary>
        public void SetDictionary(Dictionary<Int32, String> dic, Dictionary<Int32, String> mes)
        {
            if(dic != null)
            {
                if (_dictionary != null)
                {
                    _dictionary = null;
                }
                try
                {
                    _dictionary = new Dictionary<Int32, String>(dic);
                    Title = _dictionary[NO_OVELAY_TITLE];
                    labOverlayBitmap.Content = _dictionary[NO_BITMAP_ITEM];
                    btnBrowseBitmap.Content = _dictionary[NO_BITMAP_BTN];
                    labOverlayText.Content = _dictionary[NO_TITLE_ITEM];
                    btnText.Content = _dictionary[NO_TITLE_BTN];
                    btnDelete.Content = _dictionary[NO_DELETE_BTN];
                }
                catch
                {
                }
            }
            if(mes != null)
            {
                if(_messages != null)
                {
                    _messages = null;
                }
                try
                {
                    _messages = new Dictionary<Int32, String>(mes);
                }
                catch
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// Hides the text-editing controls and the text box. Stored positions beyond the resolution
        /// reset to 0; the comparison is strict, so a position equal to the width is kept.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)              //!< 初期ここからスタート
        {
            labOverlayText.Visibility = Visibility.Hidden;
            btnText.Visibility = Visibility.Hidden;
            btnFont.Visibility = Visibility.Hidden;
            btnColor.Visibility = Visibility.Hidden;
            textInput.Visibility = Visibility.Hidden;
            labOverlayBitmap.Visibility = Visibility.Hidden;
            textBox.Visibility = Visibility.Hidden;

            if (m_nResWidth < m_titleOpe.xPosition)
            {
		        m_titleOpe.xPosition = 0;
            }
	        if( m_nResHeight < m_titleOpe.yPosition ){
                m_titleOpe.yPosition = 0;
	        }
	        if( m_nResWidth < m_bitmapOpe.xPosition ){
                m_bitmapOpe.xPosition = 0;
            }
	        if( m_nResHeight < m_bitmapOpe.yPosition ){
                m_bitmapOpe.yPosition = 0;
	        }

            // With no title text, the title position is read from wherever the text box currently
            // sits on the canvas. Otherwise the text box is placed at the stored position.
            UIElement element = textBox;
            if (m_titleOpe == null)
            {
                return;
            }
            Double tmpX , tmpY;
            if (String.IsNullOrEmpty(m_titleOpe.textString))
            {
                Int32 x, y;
                SetOffsetImage(element, out x, out y);
                m_titleOpe.xPosition = x;
                m_titleOpe.yPosition = y;
            }
            else
            {
                GetOffsetCanvas(m_titleOpe.xPosition, m_titleOpe.yPosition, out tmpX, out tmpY);
                Canvas.SetLeft(element, tmpX);
                Canvas.SetTop(element, tmpY);
            }

            if (m_bitmapOpe == null)
            {
                return;
            }

            // Reloads the stored bitmap. If the file is gone, SetBitmapOpe swaps in a fresh
            // BitmapOpe, and the check below reads that new object's fileName.
            SetBitmapOpe(m_bitmapOpe.fileName);

            if (!String.IsNullOrEmpty(m_bitmapOpe.fileName))
            {
                GetOffsetCanvas(m_bitmapOpe.xPosition, m_bitmapOpe.yPosition, out tmpX, out tmpY);
                element = imgBitmap;
                Canvas.SetLeft(element, tmpX);
                Canvas.SetTop(element, tmpY);
            }

        }

        /// <summary>
        /// Only the first dropped file is used, with the same name and FillContains checks as the
        /// browse button. Unlike browsing, no .bmp extension is appended, so non-.bmp files are
        /// ignored silently.
        /// </summary>
        private void imgCanvas_Drop(object sender, System.Windows.DragEventArgs e)
        {
            String[] files = (String[])e.Data.GetData(System.Windows.DataFormats.FileDrop, false);

            if (files == null)
            {
                return;
            }

            if (files.Length >= 1)
            {
                String fileName = Path.GetFileNameWithoutExtension(files[0]);
                if (!Utils.CheckFileName(fileName))
                {
                    msgDialog MessageDialog = new msgDialog(iconSelect.icoWarning, null, "OK", null, fileName + " " + _messages[NO_ILLEGAL_FILENAME]);
                    MessageDialog.ShowDialog();
                    return;
                }
                String ext = Path.GetExtension(files[0]);
                if (String.IsNullOrEmpty(ext))
                {
                    return;
                }
                if (ext.ToLower() == BMP_EXT)
                {
                    Int32 ret = Utils.FillContains(new System.Windows.Rect(new System.Windows.Size(m_nResWidth, m_nResHeight)), files[0]);
                    if (ret < 0)
                    {
                        return;
                    }
                    if (1 == ret)
                    {
                        msgDialog MessageDialog = new msgDialog(iconSelect.icoWarning, null, "OK", null, _messages[NO_OVER_MPEG4]);
                        MessageDialog.ShowDialog();
                        return;
                    }
                    SetBitmapOpe(files[0]);
                }
            }

        }

        private void textInput_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        private void textInput_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Any edit in the input field shows the preview text box and refreshes the delete button's
        /// state.
        /// </summary>
        private void textInput_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SetVisibility(this.textBox, true);
        }

        /// <summary>
        /// Utils.ShowDlgFont gets both the text box and the title settings by reference, so it can
        /// update the preview and the stored values together.
        /// </summary>
        private void btnFont_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Utils.ShowDlgFont(ref textBox, ref m_titleOpe);
        }

        /// <summary>
        /// Utils.ShowDlgColor gets the same two references as the font dialog.
        /// </summary>
        private void btnColor_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Utils.ShowDlgColor(ref textBox, ref m_titleOpe);
        }

        /// <summary>
        /// Offers Link for a .bmp first file and None for any other extension; marking the event
        /// handled keeps that choice. A file without an extension returns before Handled, and data
        /// without FileDrop is left untouched.
        /// </summary>
        private void imgCanvas_PreviewDragOver(Object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                String[] files = (String[])e.Data.GetData(System.Windows.DataFormats.FileDrop, false);

                if (files == null)
                {
                    return;
                }

                if (files.Length >= 1)
                {
                    String ext = Path.GetExtension(files[0]);
                    if (String.IsNullOrEmpty(ext))
                    {
                        return;
                    }
                    if (ext.ToLower() == BMP_EXT)
                    {
                        e.Effects = System.Windows.DragDropEffects.Link;
                    }
                    else
                    {
                        e.Effects = System.Windows.DragDropEffects.None;
                    }
                }
                e.Handled = true;
            }
        }
    }
}
