/*
 * Defines codes for alarm status, alarm control commands, source device kinds and system requests.
 * AlarmStatus runs implicitly from 0 to 5; AlarmSrcDevType values are compared with parsed
 * SrcDevType integers in ClsAlarm.setXML.
 */
namespace CALRIVEX.Lib.Alarm
{
    public enum AlarmStatus : int
    { 
        AlarmDisarmed = 0,
        AlarmArmed,
        AlarmActive,
        AlarmAcknowledge,
        AlarmCleared,
        AlarmReset

    }

    public enum AlarmControlCode:short
    { 
        None = 0,
        AlarmAck = 1,
        AlarmArm = 2,
        AlarmDisarm = 3,
        AlarmDeselect = 4,
        AlarmReset = 7
    }

    public enum AlarmSrcDevType:int
    { 
        Camera = 0,
        DVR =1,
    }

    public enum SystemRequestType : short
    { 
        None = 0,
        ResetAllAlarm = 1,
        AlarmArm = 2,
        AlarmDisarm = 3,
    }
}
