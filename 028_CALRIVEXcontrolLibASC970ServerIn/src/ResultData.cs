/*
 * Carries one query reply back to a caller as a pair: an integer error code and, after a
 * successful query, the reply's XML text.
 */
namespace CALRIVEX.control.Lib.ASC970ServerInfo
{
    /// <summary>
    /// XMLデータをリターンで返すための情報クラス
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class ResultData
    {
        private int _errcode;
        private string _xmlData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResultData()
        {
            // Starts at -1 until it is set. ServerInfo's query methods replace it with their
            // RETCODE result, and XmlData stays null unless that result is 0.
            _errcode = -1;
            _xmlData = null;
        }

        /// <summary>
        /// エラーコード代入データ宣言
        /// </summary>
        public int ErrorCode
        {
            set { _errcode = value; }
            get { return _errcode; }
        }

        /// <summary>
        /// XMLデータ代入データ宣言
        /// </summary>
        public string XmlData
        {
            set { _xmlData = value; }
            get { return _xmlData; }
        }
    }
}
