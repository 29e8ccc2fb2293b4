/*
 * Holds the connection and playback parameters a caller wants on screen and compares them with
 * what a UserView already shows, to tell whether the view needs to be set up again. EqualParamPlay
 * checks camera identity and credentials, and EqualParamLive adds the stream and live-mode values
 * on top of it. A -1 in DeviceType or StreamFormat matches any value on the view.
 */
namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 画面に表示するカメラ（機器）のPS-API設定値
    /// DeviceType・StreamFormatの-1は未指定（setPSAPIはその値を設定しない）。
    /// </summary>
    public class ClsPSAPISetting
    {
        public string IPAddress { get; set; }
        public int CHNo { get; set; }
        public int PortNo { get; set; }
        public int DeviceType { get; set; } = -1;
        public int StreamFormat { get; set; } = -1;
        public string USRName { get; set; }
        public string PassWD { get; set; }
        public string MODEL { get; set; }
        public int HlsState { get; set; }
        public int INetMode { get; set; }

        /// <summary>再生コマンド</summary>
        public string PLAYCMD { get; set; }
        /// <summary>再生時刻</summary>
        public string TIME { get; set; }
        /// <summary>再生速度</summary>
        public int STEP { get; set; }

        /// <summary>
        /// 同じカメラを同じ設定でライブ表示中ならtrue
        /// </summary>
        public bool EqualParamLive(UserView view)
        {
            return EqualParamPlay(view)
                && (StreamFormat == -1 || StreamFormat == view.StreamFormat)
                && HlsState == view.HlsState
                && INetMode == view.INetMode;
        }

        /// <summary>
        /// 同じカメラを表示中ならtrue
        /// </summary>
        public bool EqualParamPlay(UserView view)
        {
            // Strings compare by ordinal value and are case-sensitive. UserView.UserName and
            // Password return null when the view hosts no UserPsapi, so only a setting with null
            // credentials matches such a view. PortNo must then be -1, because HttpPort also reads
            // -1 there.
            return IPAddress == view.IPAddr
                && CHNo == view.DispCH
                && PortNo == view.HttpPort
                && (DeviceType == -1 || DeviceType == view.DeviceType)
                && USRName == view.UserName
                && PassWD == view.Password
                && MODEL == view.Model;
        }
    }
}
