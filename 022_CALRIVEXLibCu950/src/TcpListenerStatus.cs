namespace CALRIVEX.Lib.Cu950
{
    /// <summary>
    /// 受信リッスンの状態を表現する
    /// </summary>
    internal enum TcpListenerStatus : byte
    {
        /// <summary>
        /// リッスン開始していない状態
        /// </summary>
        Closed,

        /// <summary>
        /// リッスン開始ステート
        /// </summary>
        ListenStart,

        /// <summary>
        /// リッスン状態
        /// </summary>
        Listen,

        /// <summary>
        /// 接続中ステート
        /// </summary>
        EstablishedStart,

        /// <summary>
        /// 接続中
        /// </summary>
        Established,

        /// <summary>
        /// ポート番号起動エラー
        /// </summary>
        PortNumberError,

        /// <summary>
        /// ポート番号重複エラー
        /// </summary>
        PortRepeatError
    }
}
