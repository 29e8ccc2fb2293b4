namespace CALRIVEX.Lib.Cu950
{
    #region KeyStatus

    /// <summary>
    /// KeyStatus列挙体ビジネス ロジック コード情報
    /// </summary>
    /// <remarks>
    /// XYZやシャトルなどで、Shiftキーの押下状態を表現する
    /// </remarks>
    internal enum KeyStatus : byte
    {
        /// <summary>
        /// 離している状態
        /// </summary>
        Up,

        /// <summary>
        /// 押している状態
        /// </summary>
        Down,

        /// <summary>
        /// 離している状態（Upの別名）
        /// </summary>
        KeyOff = Up
    }
    #endregion
}
