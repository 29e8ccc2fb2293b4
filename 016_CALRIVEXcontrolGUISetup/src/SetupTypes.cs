namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// 画面分割（UsrPerformanceCtrl の split_1/4/9/16 配列の添字）
    /// </summary>
    public enum eDisplayMode
    {
        SPLIT_1 = 0,
        SPLIT_4,
        SPLIT_9,
        SPLIT_16,
    }

    /// <summary>
    /// インストール情報（LicenceKeyManage.InstallationInfo）
    /// </summary>
    public class InstallationInfo
    {
    }

    /// <summary>
    /// 「マスター製品」登録キー情報
    /// </summary>
    public class RegistKeyInfoMain
    {
        public int RegistrationExistence { get; set; }
    }

    /// <summary>
    /// 「オプション製品」登録キー情報
    /// </summary>
    public class RegistKeyInfoOption
    {
    }
}
