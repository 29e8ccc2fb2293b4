using System.Collections.Generic;

namespace CALRIVEX.Lib.XML
{
    /// <summary>
    /// 火災受信機の火災表示名情報を保持するクラス
    /// </summary>
    public class ZoneAddressInfo
    {
        /// <summary> 火災受信機ID </summary>
        public int fireAlarmUnitID { get; set; }

        /// <summary> 火災表示名 </summary>
        public int zone { get; set; }

        /// <summary> 回路アドレス </summary>
        public int addr { get; set; }

        /// <summary> 配信元ASC970ユニットID </summary>
        public int ASC970UnitID { get; set; }

        /// <summary> 火災表示名称 </summary>
        public string zaName { get; set; }

        /// <summary> 連携カメラ一覧 </summary>
        public List<string> camLIDList { get; set; }
    }
}
