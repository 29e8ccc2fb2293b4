namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// PSAPIイベント通知の可否
    /// </summary>
    public enum PSAPI_EVENT : int
    {
        PSAPI_ENABLE = 1,
    }

    /// <summary>
    /// マルチキャスト配信の自動設定
    /// </summary>
    public enum PSAPI_MULTICAST_AUTOCONF : int
    {
        PSAPI_MULTICAST_AUTOCONF_YES = 1,
    }

    /// <summary>
    /// 設定のOFF/ON
    /// </summary>
    public enum UI_CTRLS : int
    {
        OFF = 0,
        ON = 1,
    }
}
