namespace CALRIVEX.Lib.Cu950
{
    #region KeyType

    /// <summary>
    /// KeyType列挙体ビジネス ロジック コード情報
    /// コントローラから受信したキーの種類
    /// </summary>
    internal enum KeyType : byte
    {
        /// <summary>
        /// 指定なし 
        /// </summary>
        NoAppointment,

        /// <summary>
        /// 押しボタン情報
        /// </summary>
        PushSwitch,

        /// <summary>
        /// XYZ情報
        /// </summary>
        Joystick,

        /// <summary>
        /// ジョグダイヤル情報
        /// </summary>
        JogDial,

        /// <summary>
        /// シャトル情報
        /// </summary>
        Shuttling
    }
    #endregion
}
