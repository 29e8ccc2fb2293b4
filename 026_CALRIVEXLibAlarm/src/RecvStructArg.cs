/*
 * Event arguments carrying a list of AlarmData to handlers; the list is stored by reference, so
 * later changes to it show through MyAlarmDataList.
 */
using System;
using System.Collections.Generic;

namespace CALRIVEX.Lib.Alarm
{
    public class RecvStructArg : EventArgs
    {
        private List<AlarmData> _myAlarmDataList;

        public RecvStructArg(System.EventArgs ea, List<AlarmData> myAlarmDataList)
        {
            this._myAlarmDataList = myAlarmDataList;
        }

        public List<AlarmData> MyAlarmDataList
        {
            get { return this._myAlarmDataList; }
        }

    }
}
