namespace CALRIVEX.Lib.Cu950
{
    /// <summary>
    /// ErrorType
    /// </summary>
    /// <remarks>
    /// 発生しているエラーの種類
    /// </remarks>
    public enum ErrorType
    {
        /// <summary>
        /// エラーが発生していません
        /// </summary>
        None,
        /// <summary>
        /// ポート番号指定不正エラー
        /// </summary>
        PortNumberError,
        /// <summary>
        /// ポート番号重複エラー
        /// </summary>
        PortRepeatError,
        /// <summary>
        /// 接続タイムアウトエラー
        /// </summary>
        ConnectTimeoutError
    }

}
