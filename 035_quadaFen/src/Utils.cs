/*
 * Helpers of the overlay dialogs: the title's font and color on a text box, the font and color
 * dialogs that edit a TitleOpe, the bitmap preview scaled to the canvas, and the checks of an
 * overlay bitmap (its file name, and whether it fits in the video size).
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace quadaFen
{
    /// <summary>
    /// Carries a title's font and color between the WinForms font and color dialogs, an int-coded
    /// TitleOpe and a WPF text box, and sizes and checks overlay bitmaps. ShowDlgFont and
    /// ShowDlgColor seed their dialog from the TitleOpe passed by ref and write the choice back
    /// into it. Only after that do they restyle the box, through SetTextBoxFont or toColor, so the
    /// TitleOpe holds the stored values and the box only shows them. Sizes cross between points and
    /// WPF units at a ratio of 96/72, and colors are kept as Win32 ints.
    /// </summary>
    public static class Utils
    {
        /// <summary>ファイル名に使えない文字</summary>
        private static readonly char[] INVALID_FILENAME_CHARS = "\\/:*?\"<>|".ToCharArray();

        /// <summary>
        /// フォント（名称、ポイント、スタイル）と文字色をテキストボックスに設定する
        /// </summary>
        public static void SetTextBoxFont(ref TextBox textBox, string fontName, int fontSize, System.Drawing.FontStyle style, Color foreColor)
        {
            textBox.FontFamily = new FontFamily(fontName);
            // Points are 1/72 inch and WPF units 1/96 inch, so a 12 point font becomes 16 units.
            textBox.FontSize = fontSize * 96.0 / 72.0;
            // Only the Bold and Italic bits are read; Underline and Strikeout in the style do not
            // change the box.
            textBox.FontWeight = (style & System.Drawing.FontStyle.Bold) != 0 ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
            textBox.FontStyle = (style & System.Drawing.FontStyle.Italic) != 0 ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
            textBox.Foreground = new SolidColorBrush(foreColor);
        }

        /// <summary>
        /// フォントダイアログで選んだフォントをタイトルとテキストボックスに設定する
        /// </summary>
        public static void ShowDlgFont(ref TextBox textBox, ref TitleOpe titleOpe)
        {
            using (System.Windows.Forms.FontDialog dlg = new System.Windows.Forms.FontDialog())
            {
                // Masking with 3 keeps the Bold (1) and Italic (2) bits of the stored style, and
                // this Font constructor measures the size in points, as fontSize is stored.
                dlg.Font = new System.Drawing.Font(titleOpe.fontName, titleOpe.fontSize, (System.Drawing.FontStyle)(titleOpe.style & 3));
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    titleOpe.fontName = dlg.Font.Name;
                    // Math.Round sends halves to the even neighbour, so a 10.5 point choice is
                    // stored as 10 and 11.5 as 12.
                    titleOpe.fontSize = (int)Math.Round(dlg.Font.SizeInPoints);
                    titleOpe.style = (int)(dlg.Font.Style & (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));
                    SetTextBoxFont(ref textBox, titleOpe.fontName, titleOpe.fontSize, (System.Drawing.FontStyle)titleOpe.style, toColor(titleOpe.foreColor));
                }
            }
        }

        /// <summary>
        /// 色ダイアログで選んだ色をタイトル（0x00BBGGRR）とテキストボックスに設定する
        /// </summary>
        public static void ShowDlgColor(ref TextBox textBox, ref TitleOpe titleOpe)
        {
            using (System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog())
            {
                // The stored color is a Win32 value in 0x00BBGGRR order, so 0x0000FF seeds the
                // dialog with red.
                dlg.Color = System.Drawing.ColorTranslator.FromWin32(titleOpe.foreColor);
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    titleOpe.foreColor = System.Drawing.ColorTranslator.ToWin32(dlg.Color);
                    textBox.Foreground = new SolidColorBrush(toColor(titleOpe.foreColor));
                }
            }
        }

        private static Color toColor(int win32Color)
        {
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromWin32(win32Color);
            return Color.FromRgb(color.R, color.G, color.B);
        }

        /// <summary>
        /// ビットマップをプレビューに表示する（キャンバス/動画の比率で縮小）
        /// </summary>
        /// <param name="width">ビットマップの幅（ピクセル）</param>
        /// <param name="height">ビットマップの高さ（ピクセル）</param>
        public static void SetImage(ref Image image, string fileName, double widthRatio, double heightRatio, ref int width, ref int height)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad decodes the whole file at EndInit, so PixelWidth and PixelHeight are ready on
            // the next lines and the file is not kept open afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(System.IO.Path.GetFullPath(fileName));
            bitmap.EndInit();
            width = bitmap.PixelWidth;
            height = bitmap.PixelHeight;
            image.Source = bitmap;
            // Reverses the point conversion of SetTextBoxFont and applies the canvas ratio: 640
            // pixels at ratio 0.5 give 0.5 × 640 × 72 / 96 = 240 units.
            image.Width = widthRatio * width * 72 / 96;
            image.Height = heightRatio * height * 72 / 96;
        }

        /// <summary>
        /// ファイル名（拡張子なし）が使えるか
        /// </summary>
        public static bool CheckFileName(string fileName)
        {
            // Null or empty is refused, and so is any reserved path character or control
            // character.
            return !string.IsNullOrEmpty(fileName)
                && fileName.IndexOfAny(INVALID_FILENAME_CHARS) < 0
                && !fileName.Any(char.IsControl);
        }

        /// <summary>
        /// ビットマップが動画の大きさに収まるか
        /// </summary>
        /// <returns>0：収まる、1：動画より大きい、負：読めない</returns>
        public static int FillContains(System.Windows.Rect videoRect, string fileName)
        {
            try
            {
                using (System.Drawing.Image bitmap = System.Drawing.Image.FromFile(fileName))
                {
                    // The bitmap's rectangle is placed at the video's corner, so only its size
                    // decides; Contains counts the edges, so a bitmap exactly the video's size
                    // returns 0 and one pixel wider returns 1.
                    return videoRect.Contains(new System.Windows.Rect(videoRect.Location, new System.Windows.Size(bitmap.Width, bitmap.Height))) ? 0 : 1;
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
