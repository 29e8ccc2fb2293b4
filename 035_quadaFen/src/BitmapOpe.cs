/*
 * Holds the settings of one bitmap overlay operation: identifier, command, position, size, file
 * name, mask color and transparency. The copy constructor, GetMember and SetMember move all nine
 * values between instances, in either direction. The event subscribers of each instance stay with
 * that instance during these copies. The type implements INotifyPropertyChanged through a
 * protected raiser that derived classes may override.
 */
using System.ComponentModel;

namespace quadaFen
{
    /// <summary>
    /// ビットマップ系の操作の構造体
    /// </summary>    
    public class BitmapOpe:INotifyPropertyChanged
    {
        /// <summary>Index</summary>
        public int id { get; set; }
        /// <summary>　実行コマンド</summary>
        public int command { get; set; }

        private string _fileName = "";
        /// <summary>　filename</summary>
        public string fileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName == value) return;
                _fileName = value;
            }
        }

        /// <summary>x座標</summary>
        public int xPosition { get; set; }
        /// <summary>y座標</summary>
        public int yPosition { get; set; }
        /// <summary>width</summary>
        public int width { get; set; }
        /// <summary>height</summary>
        public int height { get; set; }

        /// <summary>マスクカラー</summary>
        public int maskColor { get; set; }
        /// <summary>Transparency</summary>
        public int transparency { get; set; }

        /// <summary>
        /// Defaults: id 1, command 0, zero position and size, empty file name, mask color -1 and
        /// transparency 255.
        /// </summary>
        public BitmapOpe()
            : this(1, 0, 0, 0, 0, 0, "", -1,255)
        {
            
        }

        public BitmapOpe(int id, int command,
                         int xPosition, int yPosition,
                         int widht, int height,
                         string fileName, int maskColor,int transparency)
        {
            this.id = id;
            this.command = command;
            this.xPosition = xPosition;
            this.yPosition = yPosition;
            this.width = widht;
            this.height = height;
            this.fileName = fileName;
            this.maskColor = maskColor;
            this.transparency = transparency;

            // The empty handler gives the event a subscriber from construction on, so raising it
            // never meets a null delegate.
            this.PropertyChanged += (sender, e) => { };
        }

        /// <summary>
        /// Copies all nine values but not the event subscribers of ope; ope must not be null.
        /// </summary>
        public BitmapOpe(BitmapOpe ope)
        {
            this.id = ope.id;
            this.command = ope.command;
            this.xPosition = ope.xPosition;
            this.yPosition = ope.yPosition;
            this.width = ope.width;
            this.height = ope.height;
            this.fileName = ope.fileName;
            this.maskColor = ope.maskColor;
            this.transparency = ope.transparency;

            this.PropertyChanged += (sender, e) => { };
        }

        /// <summary>
        /// メンバ取得関数
        /// </summary>
        /// <param name="p"></param>
        public void GetMember(ref BitmapOpe p)
        {
            p.id = this.id;
            p.command = this.command;
            p.xPosition = this.xPosition;
            p.yPosition = this.yPosition;
            p.width = this.width;
            p.height = this.height;
            p.fileName = this.fileName;
            p.maskColor = this.maskColor;
            p.transparency = this.transparency;
        }
        /// <summary>
        /// メンバ設定関数
        /// </summary>
        /// <param name="p"></param>
        public void SetMember(BitmapOpe p)
        {
            this.id = p.id;
            this.command = p.command;
            this.xPosition = p.xPosition;
            this.yPosition = p.yPosition;
            this.width = p.width;
            this.height = p.height;
            this.fileName = p.fileName;
            this.maskColor = p.maskColor;
            this.transparency = p.transparency;
        }
        #region property Change時の発生イベント
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Virtual, so a derived class can add work whenever a property change is reported.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }    
}
