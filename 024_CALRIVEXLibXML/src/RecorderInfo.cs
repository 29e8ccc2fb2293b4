/*
 * Plain holder for one recorder's address, port, login and channel; getRecorderInfo fills it,
 * leaving DeviceType at 0.
 */
namespace CALRIVEX.Lib.XML
{
    public class RecorderInfo
    {
        public string IPAddr { get; set; }
        public int DeviceType { get; set; }
        public int PortNo { get; set; }
        public string UserName { get; set; }
        public string PassWD { get; set; }
        public int ChNo { get; set; }
    }
}
