namespace CALRIVEX.Lib.Cu950
{
    /// <summary>
    /// アラームステータスタイプ
    /// </summary>
    /// <remarks>アラームステータスタイプを定義します。</remarks>
    public enum EAlarmStatus
    {
        /// <summary>
        /// 解除されています。
        /// </summary>
        AlarmDisarmed,

        /// <summary>
        /// 設定されています。
        /// </summary>
        AlarmArmed,

        /// <summary>
        /// 現在通知中です。
        /// </summary>
        AlarmActive,

        /// <summary>
        /// 通知(音声)しています。
        /// </summary>
        AlarmAcknowledge,

        /// <summary>
        /// 消去しました。
        /// </summary>
        AlarmCleared,

        /// <summary>
        /// 消去中です。
        /// </summary>
        AlarmReset
    }
}
