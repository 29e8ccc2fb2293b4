/*
 * Holds system-wide settings for date and time display, language, search and download speed, tree
 * styles and FTP timing as a plain data object. Each int property is a get/set pair over its own
 * field, and the string Culture is an auto-property. Nothing here checks ranges or supplies
 * defaults, so values must be valid before they are assigned. The property names follow the value
 * names under STR_REG_SYSTEM in ClsRegAccess, such as DayFormat for "Day Format".
 */
namespace CALRIVEX.Lib.RegistryAccess
{
    public class ASM970SystemData
    {
        /// <summary>
        /// Every int field starts at 0 in a new object, which reads as DAYFORMAT.DDMMYYYY and
        /// LANGUAGE.Englich if cast to those enums.
        /// </summary>
        private int _DayFormat;
        private int _TimeFormat;
        private int _Language;
        private int _Monitor;
        private int _Download;
        private int _MonitorTree;
        private int _CameraTree;
        /// <summary>
        /// The int can hold a FtpInterval enum member after a cast, e.g. hour3 as 180.
        /// </summary>
        private int _intFtpInterval;

        #region プロパティ
        /// <summary>
        /// 日付フォーマット
        /// </summary>
        public int DayFormat
        {
            get { return _DayFormat; }
            set { _DayFormat = value; }
        }
        /// <summary>
        /// 時間表示設定
        /// </summary>
        public int TimeFormat
        {
            get { return _TimeFormat; }
            set { _TimeFormat = value; }
        }
        /// <summary>
        /// 表示言語
        /// </summary>
        public int Language
        {
            get { return _Language; }
            set { _Language = value; }
        }
        /// <summary>
        /// システムのスレッド文化オブジェクト(表示言語等)
        /// </summary>
        public string Culture { get; set; }
        /// <summary>
        /// モニターサーチ速度
        /// </summary>
        public int Monitor
        {
            get { return _Monitor; }
            set { _Monitor = value; }
        }
        /// <summary>
        /// ダウンロード速度
        /// </summary>
        public int Download
        {
            get { return _Download; }
            set { _Download = value; }
        }
        /// <summary>
        /// モニターツリー表示方法
        /// </summary>
        public int MonitorTree
        {
            get { return _MonitorTree; }
            set { _MonitorTree = value; }
        }
        /// <summary>
        /// カメラツリー表示方法
        /// </summary>
        public int CameraTree
        {
            get { return _CameraTree; }
            set { _CameraTree = value; }
        }
        /// <summary>
        /// FTP送信間隔
        /// </summary>
        public int FtpInterval
        {
            get { return _intFtpInterval; }
            set { _intFtpInterval = value; }
        }
        #endregion
    }
}
