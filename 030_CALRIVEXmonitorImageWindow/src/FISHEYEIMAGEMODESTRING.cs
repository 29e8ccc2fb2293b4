namespace CALRIVEX.monitor.ImageWindow {
    public class FISHEYEIMAGEMODESTRING {
        /// <summary>
        /// 魚眼イメージモード(1.3m)
        /// </summary>
        public const string FISHEYE_1_3M = "1.3m_fisheye";
        /// <summary>
        /// 魚眼イメージモード(3m)
        /// </summary>
        public const string FISHEYE_3M = "3m_fisheye";
        /// <summary>
        /// 単体PTZモード
        /// </summary>
        public const string SINGLEPTZ = "SinglePTZ";
        /// <summary>
        /// 四分割PTZモード
        /// </summary>
        public const string QUADPTZ = "QuadPTZ";
        /// <summary>
        /// パノラマイメージモード(2.0M)
        /// </summary>
        public const string PANORAMA = "panorama";
        /// <summary>
        /// パノラマイメージモード(1.0M)
        /// </summary>
        public const string PANORAMA_1M = "1m_panorama";
        /// <summary>
        /// Ｗパノラマイメージモード(2.0M)
        /// </summary>
        public const string WPANORAMA = "wpanorama";
        /// <summary>
        /// Ｗパノラマイメージモード(1.0M)
        /// </summary>
        public const string WPANORAMA_1M = "1m_wpanorama";
        /// <summary>
        /// パノラマイメージモード(2.0M) + 単体PTZモード
        /// </summary>
        public const string PANO_SPTZ = "panorama_SinglePTZ";
        /// <summary>
        /// パノラマイメージモード(2.0M) + 四分割PTZモード
        /// </summary>
        public const string PANO_QPTZ = "panorama_QuadPTZ";
        /// <summary>
        /// Ｗパノラマイメージモード(2.0M) + 単体PTZモード
        /// </summary>
        public const string WPANO_SPTZ = "wpanorama_SinglePTZ";
        /// <summary>
        /// Ｗパノラマイメージモード(2.0M) + 四分割PTZモード
        /// </summary>
        public const string WPANO_QPTZ = "wpanorama_QuadPTZ";
        /// <summary>
        /// パノラマイメージモード(2.0M) + 魚眼イメージモード
        /// </summary>
        public const string PANO2M_FISH = "panorama_1.3m_fisheye";
        /// <summary>
        /// パノラマイメージモード(1.0M) + 魚眼イメージモード
        /// </summary>
        public const string PANO1M_FISH = "1m_panorama_1.3m_fisheye";
        /// <summary>
        /// Ｗパノラマイメージモード(2.0M) + 魚眼イメージモード
        /// </summary>
        public const string WPANO2M_FISH = "wpanorama_1.3m_fisheye";
        /// <summary>
        /// Ｗパノラマイメージモード(1.0M) + 魚眼イメージモード
        /// </summary>
        public const string WPANO1M_FISH = "1m_wpanorama_1.3m_fisheye";
        /// <summary>
        /// 魚眼イメージモード + 四分割PTZモード
        /// </summary>
        public const string FISH_QPTZ = "1.3m_fisheye_QuadPTZ";
        /// <summary>
        /// 4ストリームイメージ
        /// </summary>
        public const string QUADSTREAM = "4stream";
        /// <summary>
        /// 魚眼イメージモード(4m)
        /// </summary>
        public const string FISHEYE_4M = "4m_fisheye";
        /// <summary>
        /// 魚眼イメージモード(9m)
        /// </summary>
        public const string FISHEYE_9M = "9m_fisheye";
        /// <summary>
        /// 魚眼イメージモード(4m) + Ｗパノラマイメージモード
        /// </summary>
        public const string FISH4M_WPANO = "4m_fisheye_wpanorama";
        /// <summary>
        /// 魚眼イメージモード(4m) + 四分割PTZモード
        /// </summary>
        public const string FISH4M_QPTZ = "4m_fisheye_QuadPTZ";
        /// <summary>
        /// 魚眼イメージモード(4m) + パノラマイメージモード
        /// </summary>
        public const string FISH4M_PANO = "4m_fisheye_panorama";
        /// <summary>
        /// 魚眼イメージモード(8m) + Ｗパノラマイメージモード
        /// </summary>
        public const string FISH8M_WPANO = "8m_fisheye_wpanorama";
        /// <summary>
        /// 魚眼イメージモード(8m) + 四分割PTZモード
        /// </summary>
        public const string FISH8M_QPTZ = "8m_fisheye_QuadPTZ";
        /// <summary>
        /// 魚眼イメージモード(8m) + パノラマイメージモード
        /// </summary>
        public const string FISH8M_PANO = "8m_fisheye_panorama";
    }
}
