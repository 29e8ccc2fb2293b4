namespace CALRIVEX.Lib.XML
{
    /// <summary>
    /// 火災受信機の情報を保持するクラス
    /// </summary>
    public class FireAlarmUnitInfo
    {
        /// <summary> 火災受信機ID </summary>
        public int fireAlarmUnitID { get; set; }

        /// <summary> 火災受信機名 </summary>
        public string unitName { get; set; }

        /// <summary> IPアドレス </summary>
        public string IPA { get; set; }

        /// <summary> ポート番号 </summary>
        public int port { get; set; }

        /// <summary> ライセンスキー </summary>
        public string LicenseKey { get; set; }

        /// <summary> unitID </summary>
        public int originID { get; set; }

        /// <summary> 配信元ASC970ユニットID </summary>
        public int ASC970UnitID { get; set; }

        /// <summary> バージョン </summary>
        public string Version { get; set; }
    }
}
