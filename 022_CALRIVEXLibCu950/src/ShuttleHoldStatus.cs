namespace CALRIVEX.Lib.Cu950
{
    #region ShuttleHoldStatus

    /// <summary>
    /// ShuttleHoldStatus列挙体ビジネス ロジック コード情報
    /// </summary>
    /// <remarks>
    /// XYZやシャトルなどで、SHUTTLEキーのシャトルホールドの状態を表現する
    /// </remarks>
    internal enum ShuttleHoldStatus : byte
    {
        /// <summary>
        /// シャトルホールド解除状態
        /// </summary>
        Off,

        /// <summary>
        /// シャトルホールド状態
        /// </summary>
        On
    }
    #endregion
}
