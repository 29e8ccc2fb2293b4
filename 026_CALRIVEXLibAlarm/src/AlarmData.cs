/*
 * Holds one alarm's ID, state and source type, plus its matching parsed XML record or null.
 */
using System;

namespace CALRIVEX.Lib.Alarm
{
    public class AlarmData
    {
        public Int32 nAlarmID { get; set; }
        public Int16 nAlarmState { get; set; }
        public Int16 nSourceType { get; set; }
        public AlarmDataXML myStructAlmXML { get; set; }

    }
}
