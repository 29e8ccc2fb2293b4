/*
 * Drives the title text dialog. The constructor creates a TitleOpe and makes it the DataContext,
 * so the text box edits its textString through binding. The caller supplies the dialog strings
 * with SetDictionary and may fill m_titleOpe before showing the window. On load, the font, style
 * and color from m_titleOpe go to the text box, and the Font button hands the text box and
 * m_titleOpe to Utils.
 */
using System.Windows;

namespace quadaFen
{
    public partial class EditText : Window
    {
        //ダイアログの固定文字列を利用するにあたり、ウィンドウのTitle等では直接、参照しない様に定数で参照IDを保持する
        private const int NO_EDIT_TEXT_TITLE = 39;
        private const int NO_GUIDE_STR = 40;
        private const int NO_FONT_BTN = 41;

        //　ダイアログ用の固定文字列
        private System.Collections.Generic.Dictionary<int, string> _dictionary;

        // メッセージ用
        private System.Collections.Generic.Dictionary<int, string> _messages;

        /// <summary>
        /// Replacing this field after construction does not rebind the dialog, because DataContext
        /// keeps the instance created in the constructor.
        /// </summary>
        public TitleOpe m_titleOpe;
    
        public void SetDictionary(System.Collections.Generic.Dictionary<int, string> dic, 
                                  System.Collections.Generic.Dictionary<int, string> mes)
        {
            // ダイアログ用固定文字列配列
            if (null != dic)
            {
                if (null != _dictionary)
                {
                    _dictionary = null;
                }
                // A copy is kept, so later changes to the caller's dictionary do not reach the
                // dialog; the copy must contain keys 39, 40 and 41, or the lookups below throw
                // KeyNotFoundException.
                _dictionary = new System.Collections.Generic.Dictionary<int,string>(dic);

                this.Title= _dictionary[NO_EDIT_TEXT_TITLE];
                this.lblGuide.Content = _dictionary[NO_GUIDE_STR];
                this.btnFont.Content = _dictionary[NO_FONT_BTN];
            }
            // メッセージ用固定文字列配列
            if (null != mes)
            {
                if (null != _messages)
                {
                    _messages = null;
                }
                _messages = new System.Collections.Generic.Dictionary<int,string>(mes);
            }
        }

        private void SetTitleOpe(string str)
        {            
            // Style 0 maps to Regular, 1 to Bold, 2 to Italic and any other value to Bold plus
            // Italic; foreColor holds red in its lowest byte, green in the next and blue in the
            // third, so 0x0000FF gives pure red.
            Utils.SetTextBoxFont(ref this.textBox,
                                 m_titleOpe.fontName,
                                 m_titleOpe.fontSize,
                                 ((0 == m_titleOpe.style)?System.Drawing.FontStyle.Regular:
                                 ((1==m_titleOpe.style)?System.Drawing.FontStyle.Bold:
                                 ((2==m_titleOpe.style)?System.Drawing.FontStyle.Italic:
                                  System.Drawing.FontStyle.Bold|System.Drawing.FontStyle.Italic))),
                                  System.Windows.Media.Color.FromRgb((byte)(m_titleOpe.foreColor & 0xFF),
                                                                     (byte)((m_titleOpe.foreColor >> 8) & 0xFF),
                                                                     (byte)((m_titleOpe.foreColor >> 16) & 0xFF)));
            // Assigning the value already held, as Window_Loaded does, returns early in the setter
            // and raises no change notification.
            m_titleOpe.textString = str;
        }

        public EditText()
        {
            InitializeComponent();
            m_titleOpe = new TitleOpe();
            this.DataContext = m_titleOpe;
        }

        ~EditText()
        {
            // ダイアログ用固定文字列配列
            if (null != _dictionary)
            {
                _dictionary = null;
            }
            // メッセージ用固定文字列配列
            if (null != _messages)
            {
                _messages = null;
            }
        }
        #region フォント取得ボタン押下処理
        private void btnFont_Click(object sender, RoutedEventArgs e)
        {
            Utils.ShowDlgFont(ref this.textBox,ref this.m_titleOpe);
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetTitleOpe(m_titleOpe.textString);
        }
    }
}
