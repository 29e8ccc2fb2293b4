/*
 * Plain holder for a window's saved position and size, with no checks on the values. Position is
 * int but size is double, so assigning an int setting to Width widens implicitly, while copying
 * Width into an int needs an explicit cast.
 */
namespace CALRIVEX.Lib.RegistryAccess
{
    /// <summary>
    /// 接続中のコントローラーメイン画面の保存および復元用のアクセサクラスです
    /// </summary>
    public class ControllerDisp
    {
        private int _Left;
        private int _Top;
        private double _Width;
        private double _Height;

        #region プロパティ
        public int Left
        {
            get { return _Left; }
            set { _Left = value; }
        }

        public int Top
        {
            get { return _Top; }
            set { _Top = value; }
        }

        public double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        public double Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        #endregion
    }
}
