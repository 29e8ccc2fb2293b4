/*
 * Gives fixed int values for play icon states and for the first monitor window number. Status
 * skips 3, so its values are not contiguous.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 再生アイコンの状態（録画状態通知の判定に使う値）
    /// </summary>
    public enum Status : int
    {
        PlayMode = 1,
        RecordMode = 2,
        PlayModeDoubleSpeed = 4,
        RecordModeDoubleSpeed = 5,
    }

    /// <summary>
    /// モニタウィンドウ番号（1画面目）
    /// </summary>
    public enum DisplayMode : int
    {
        OneScreen = 1,
    }
}
