namespace CALRIVEX.Lib.XML
{
    /// <summary>
    /// モニタ出力の状態
    /// </summary>
    public class MonitorState
    {
        // 最大モニタ出力数
        const int MAX_MONITOR_WINDOW = 4;

        /// <summary> モニタ分割数 </summary>
        public short[] ViewDiv
        {
            get;
            set;
        }

        /// <summary> 表示パターン(表示:0、非表示:1) </summary>
        public short[] DispPatern
        {
            get;
            set;
        }

        /// <summary>
        /// クラスコンストラクタ
        /// </summary>
        public MonitorState()
        {
            ViewDiv = new short[MAX_MONITOR_WINDOW];

            DispPatern = new short[MAX_MONITOR_WINDOW];
        }
    }
}
