/*
 * Holds the attributes parsed from one Alarm element by ClsAlarm.setXML; nSrcDevType and nSrcLID
 * stay -1 there when the attribute is absent.
 */
namespace CALRIVEX.Lib.Alarm
{
    public class AlarmDataXML
    {
        public int nAlarmID { get; set; }
        public int nSrcType { get; set; }
        public string strSrcName { get; set; }
        public int nSrcDevType { get; set; }
        public int nSrcLID { get; set; }
        public string strDisplay { get; set; }
    }
}
