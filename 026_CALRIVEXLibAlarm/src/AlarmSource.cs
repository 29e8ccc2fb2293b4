/*
 * Groups alarm IDs under one source device type and logical ID with an acknowledge count; nAlarmID
 * is a field and starts null.
 */
using System.Collections.Generic;

namespace CALRIVEX.Lib.Alarm
{
    public class AlarmSource
    {
        public int nSrcDevType { get; set; }
        public int nSrcLID { get; set; }
        public List<int> nAlarmID;
        public int nAckNum { get; set; }
    }
}
