/*
 * Carries the alarm buzzer mode, buzzer duration in seconds and map choice as unchecked int
 * properties. A new object holds 0 in each, which cast to the BuzzerMode enum is OFF.
 */
namespace CALRIVEX.Lib.RegistryAccess
{
    public class AlarmSettingData
    {
        private int _BuzzerMode;
        private int _BuzzerTime;
        private int _Map;

        #region プロパティ
        /// <summary>
        /// アラームブザー設定
        /// </summary>
        public int BuzzerMode
        {
            get { return _BuzzerMode; }
            set { _BuzzerMode = value; }
        }

        /// <summary>
        /// ブザー継続時間(秒)
        /// </summary>
        public int BuzzerTime
        {
            get { return _BuzzerTime; }
            set { _BuzzerTime = value; }
        }

        /// <summary>
        /// 地図選択
        /// </summary>
        public int Map
        {
            get { return _Map; }
            set { _Map = value; }
        }
        #endregion
    }
}
