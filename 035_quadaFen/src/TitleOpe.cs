/*
 * Holds the settings of one title text overlay: identifier, command, text, position, alignment,
 * font name and size, text and border colors, style and transparency. Only textString reports
 * changes. That is what lets the EditText text box, which is bound to it, show text set from code.
 * The copy constructor, GetMember and SetMember copy all twelve values between instances.
 */
using System.ComponentModel;
namespace quadaFen
{    
    /// <summary>
    /// タイトル系の操作の構造体
    /// </summary>    
    public class TitleOpe:INotifyPropertyChanged
    {
        /// <summary>Index</summary>
        public int id { get; set; }
        /// <summary>　実行コマンド</summary>
        public int command { get; set; }

        private string _inputString;
        /// <summary>DataBind用　inputString</summary>
        public string textString
        {
            get { return _inputString;}
            // The equality check stops a notification when the same string is set again; null and
            // null count as equal.
            set
            {
                if (_inputString == value) return;
                _inputString = value;
                OnPropertyChanged("textString");
            }
        }

        /// <summary>x座標</summary>
        public int xPosition { get; set; }
        /// <summary>y座標</summary>
        public int yPosition { get; set; }
        /// <summary>タイトルの行揃え</summary>
        public int align { get; set; }
        /// <summary>フォント名称</summary>
        private string _fontName = "";
        public string fontName
        {
            get { return _fontName; }
            // A value equal to the current one is ignored, and no change notification is raised
            // either way.
            set 
            {
                if (_fontName == value) return;
                _fontName = value;
            }
        }
        /// <summary>フォントサイズ</summary>
        public int fontSize { get; set; }
        /// <summary>　文字色</summary>
        public int foreColor { get; set; }
        /// <summary>　枠色</summary>
        public int borderColor { get; set; }
        /// <summary>　スタイル　通常0</summary>
        public int style { get; set; }
        /// <summary>　Transparency</summary>
        public int transparency { get; set; }
        /// <summary>
        /// textString is set before the empty handler is attached, so OnPropertyChanged relies on
        /// its null check here; since nobody has subscribed yet, nothing outside sees this first
        /// assignment.
        /// </summary>
        public TitleOpe(int id, int command,
                        string textString,
                        int xPosition, int yPosition,
                        int align,
                        string fontName, int fontSize,
                        int foreColor, int borderColor, int style, int transparency)
        {
            this.id = id;
            this.command = command;
            this.textString = textString;
            this.xPosition = xPosition;
            this.yPosition = yPosition;
            this.align = align;
            this.fontName = fontName;
            this.fontSize = fontSize;
            this.foreColor = foreColor;
            this.borderColor = borderColor;
            this.style = style;
            this.transparency = transparency;

            this.PropertyChanged += (sender, e) => { };
        }

        /// <summary>
        /// Copies all twelve values but not ope's event subscribers; ope must not be null.
        /// </summary>
        public TitleOpe(TitleOpe ope)
        {
            this.id = ope.id;
            this.command = ope.command;
            this.textString = ope.textString;
            this.xPosition = ope.xPosition;
            this.yPosition = ope.yPosition;
            this.align = ope.align;
            this.fontName = ope.fontName;
            this.fontSize = ope.fontSize;
            this.foreColor = ope.foreColor;
            this.borderColor = ope.borderColor;
            this.style = ope.style;
            this.transparency = ope.transparency;

            this.PropertyChanged += (sender, e) => { };
        }

        /// <summary>
        /// Defaults: id 1, command 0, no text, origin position, alignment 0, Arial at size 11, both
        /// colors 0, style 0 and transparency 255.
        /// </summary>
        public TitleOpe()
            : this(1, 0, null, 0, 0, 0, "Arial", 11, 0, 0, 0,255)
        {
            
        }

        /// <summary>
        /// メンバ取得関数
        /// </summary>
        /// <param name="p"></param>
        public void GetMember(ref TitleOpe p)
        {
            p.textString  = this.textString;
            p.id          = this.id;
            p.command     = this.command;
            p.xPosition   = this.xPosition;
            p.yPosition   = this.yPosition;
            p.align       = this.align;
            p.fontName    = this.fontName;
            p.fontSize    = this.fontSize;
            p.foreColor   = this.foreColor;
            p.borderColor = this.borderColor;
            p.style       = this.style;
            p.transparency = this.transparency;
        }

        /// <summary>
        /// メンバ設定関数
        /// </summary>
        /// <param name="p"></param>
        public void SetMember(TitleOpe p)
        {
            this.textString  = p.textString;
            this.id          = p.id;
            this.command     = p.command;
            this.xPosition   = p.xPosition;
            this.yPosition   = p.yPosition;
            this.align       = p.align;
            this.fontName    = p.fontName;
            this.fontSize    = p.fontSize;
            this.foreColor   = p.foreColor;
            this.borderColor = p.borderColor;
            this.style       = p.style;
            this.transparency = p.transparency;
        }
        #region property Change時の発生イベント
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check is needed because the constructors' textString assignment runs before any
        /// handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
