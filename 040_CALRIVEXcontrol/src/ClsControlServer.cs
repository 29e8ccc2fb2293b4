/*
 * The controller's command and status channel to the system: 020's SX850 server (ICOSX850Disp3),
 * the COM class where it is registered, else the stand-in of stubs/SX850. It logs on with the logon
 * data; the window sends the panels' commands through Server, and the CU950 keyboard's keys and
 * joystick (022, Cu950Controller on TCP 7001) become the same calls here. The server's events go
 * on: AlarmStatus to 026's alarm list, to AlarmReceived (the panels' setReceivedAlarm) and to the
 * keyboard; SystemStatus to StatusReceived (the information bar) and to the keyboard; ErrorState to
 * the keyboard and, with Termination and the keyboard's errors, to onNotifyLogMessage (017).
 * The events come on the server's or the keyboard's thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALRIVEX.control.GUI.PBPanel;
using CALRIVEX.control.GUI.RPanel;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.Cu950;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Stubs.SX850;
using Microsoft.Win32;
using SX850Lib;

namespace CALRIVEX.control
{
    public class ClsControlServer : IDisposable
    {
        /// <summary>the COM class of COSX850Disp3Class</summary>
        private const string SERVER_CLASS_KEY = @"CLSID\{F260BEB2-4F70-47EC-BE65-4C34944EE100}";

        // the codes that the panels send for the same commands: 031's lens values (1000: no action,
        // 999: auto), receiver types, camera operations (its CameraControlType) and menu codes;
        // 027's sequence types (its SeqType) and audio codes
        public const short LENS_NONE = 1000;
        private const short FOCUS_AUTO = 999;
        private const short RCVR_WIPER = 1, RCVR_AUX1 = 2, RCVR_AUX2 = 3, RCVR_DEFROSTER = 5;
        private const short OPE_NONE = 0, OPE_AUTOPAN = 1, OPE_AUTOSORT = 2, OPE_AUTOSEQUENCE = 3, OPE_PATROL = 4, OPE_PATROLLEARN = 5;
        public const short SEQ_TOUR = 0, SEQ_GROUP = 1, SEQ_GROUPPRESET = 2;
        private const short AUDIO_OFF = 0, AUDIO_ON = 1;

        public COSX850Disp3 Server { get; private set; }

        /// <summary>026's alarm list, which each AlarmStatus sets</summary>
        public ClsAlarm AlarmList { get; private set; }

        public Cu950Controller Keyboard { get; private set; }

        /// <summary>the status record of the last SystemStatus</summary>
        public COSYS_STATUS3 Status { get; private set; }

        /// <summary>request ID and 026's alarm list, after each AlarmStatus</summary>
        public event Action<int, ClsAlarm> AlarmReceived;

        public event Action<COSYS_STATUS3> StatusReceived;

        public event EventHandler<RecvArg> onNotifyLogMessage;

        /// <summary>the digital outputs that the keyboard's DigiOut key switched on</summary>
        private readonly HashSet<int> _outputsOn = new HashSet<int>();

        public ClsControlServer(ClsAlarm alarmList)
        {
            AlarmList = alarmList;
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(SERVER_CLASS_KEY))
            {
                Server = key != null ? new COSX850Disp3Class() : new SX850Disp3();
            }
            Server.AlarmStatus += Server_AlarmStatus;
            Server.SystemStatus += Server_SystemStatus;
            Server.ErrorState += Server_ErrorState;
            Server.Termination += Server_Termination;
        }

        /// <summary>
        /// LogOn with an operator ID and a numeric password, else LogOnByName; 0 when the server
        /// takes it.
        /// </summary>
        public int LogOn(string user, string password)
        {
            int operatorID;
            double numericPassword;
            if (int.TryParse(user, out operatorID) && double.TryParse(password, out numericPassword))
            {
                return Server.LogOn(operatorID, numericPassword);
            }
            return Server.LogOnByName(user, password);
        }

        /// <summary>
        /// Creates the CU950 driver with this controller's unit, numbering, ID and version, joins
        /// its keys and joystick to the server and starts it (TCP 7001).
        /// </summary>
        public bool StartKeyboard(int unitID, bool isGlobal, int controllerID, string version)
        {
            Keyboard = new Cu950Controller { localUnitID = unitID, IsGlobal = isGlobal, MyControllerID = controllerID, ASC970Version = version };
            Keyboard.KeyPressEX += Keyboard_Key;
            Keyboard.KeyDownEX += Keyboard_Key;
            Keyboard.KeyUpEX += Keyboard_KeyUp;
            Keyboard.JoystickMove += (s, e) => Server.CameraControl(0, (short)e.Tilt, (short)e.Pan, LENS_NONE, (short)e.Zoom, LENS_NONE);
            Keyboard.Error += (s, e) => Notify("CU950: " + e.Error, LogLevel.ERROR);
            if (Status != null)
                Keyboard.RecvMpuStatus(MpuStatus(Status));
            bool started = Keyboard.Start();
            // the alarms the server raised before: the keyboard's alarm light shows them
            AlarmData[] alarms = AlarmList.AlmDataList.ToArray();
            Keyboard.RecvMpuAlarm(0, alarms.Select(a => a.nAlarmID).ToArray(), alarms.Select(a => a.nAlarmState).ToArray());
            return started;
        }

        /// <summary>Plays a camera's recording from a time: its selection, the time and play.</summary>
        public void PlayRecording(short unitID, int cameraID, DateTime start)
        {
            Server.CameraSelect(ConstantManager.MoniSelectType.Number, unitID, cameraID);
            PlayTime(start);
            Server.DVRPlayControl((short)ElemNameToCodeMap.Play, 0);
        }

        public int PlayTime(DateTime time)
        {
            return Server.DVRPlayTime((short)time.Year, (short)time.Month, (short)time.Day, (short)time.Hour, (short)time.Minute, (short)time.Second);
        }

        /// <summary>An alarm selected, then controlled (026's AlarmControlCode or AlarmAckControl).</summary>
        public int ControlAlarm(int alarmID, short controlCode)
        {
            Server.AlarmSelect(ClsAlarm.ALARM_SELECT_MODE, alarmID);
            return Server.AlarmControl(controlCode);
        }

        /// <summary>
        /// An action of 027's alarm list on one of its alarms: select, release, acknowledge, reset,
        /// suspend (disarm) or arm; AllReset resets every alarm.
        /// </summary>
        public int AlarmAction(string action, int alarmID)
        {
            switch (action)
            {
                case AlarmListPanel.STR_SELECT: return Server.AlarmSelect(ClsAlarm.ALARM_SELECT_MODE, alarmID);
                case AlarmListPanel.STR_RELEACE: return Server.AlarmControl((short)AlarmControlCode.AlarmDeselect);
                case AlarmListPanel.STR_ACK: return ControlAlarm(alarmID, (short)AlarmControlCode.AlarmAck);
                case AlarmListPanel.STR_RESET: return ControlAlarm(alarmID, (short)AlarmControlCode.AlarmReset);
                case AlarmListPanel.STR_SUSPEND: return ControlAlarm(alarmID, (short)AlarmControlCode.AlarmDisarm);
                case AlarmListPanel.STR_ARMED: return ControlAlarm(alarmID, (short)AlarmControlCode.AlarmArm);
                case AlarmListPanel.STR_ALL_RESET: return Server.SystemRequest((short)SystemRequestType.ResetAllAlarm);
            }
            return 0;
        }

        /// <summary>A sequence of 027's lists (its SeqType: 0 tour, 1 group sequence, 2 group preset).</summary>
        public int SelectSequence(int type, int area, int unit, int id)
        {
            if (type == SEQ_GROUPPRESET)
            {
                return Server.GroupPreset((short)id);
            }
            return Server.SequenceSelect((short)type, ConstantManager.MoniSelectType.Number, 0, (short)area, (short)unit, (short)id);
        }

        /// <summary>The on-screen displays as the last status has them, with one changed.</summary>
        private int Osd(bool? camera = null, bool? general = null, bool? monitor = null, bool? dateTime = null)
        {
            COSYS_STATUS3 s = Status;
            return Server.MonitorControl(camera ?? (s != null && s.OSDCamera), general ?? (s != null && s.OSDGeneral),
                monitor ?? (s != null && s.OSDMonitor), dateTime ?? (s != null && s.OSDDateTime));
        }

        /// <summary>
        /// A key of the keyboard (press, or hold of the lens and wiper keys) as the server call that
        /// the panels make for it; the keys with no such call are logged.
        /// </summary>
        private void Keyboard_Key(object sender, Cu950KeyEventArgs e)
        {
            short n = (short)e.Number;
            switch (e.Code)
            {
                case Cu950Function.Esc: if (n > 0) Server.MonitorSelect(ConstantManager.MoniSelectType.Number, n); break;
                case Cu950Function.StartCamera: if (n > 0) Server.CameraSelect(ConstantManager.MoniSelectType.Number, 0, (int)e.Number); break;
                case Cu950Function.StartDVR: if (n > 0) Server.DVRSelect(ConstantManager.MoniSelectType.Number, 0, (int)e.Number); break;
                case Cu950Function.AreaSelect: Server.AreaSelect(n); break;
                case Cu950Function.MonLockOn: Server.MonitorLock(true); break;
                case Cu950Function.MonLockOff: Server.MonitorLock(false); break;

                case Cu950Function.FocusAuto: Server.CameraControl(0, 0, 0, FOCUS_AUTO, LENS_NONE, LENS_NONE); break;
                case Cu950Function.FocusNear: Server.CameraControl(0, 0, 0, 1, LENS_NONE, LENS_NONE); break;
                case Cu950Function.FocusFar: Server.CameraControl(0, 0, 0, -1, LENS_NONE, LENS_NONE); break;
                case Cu950Function.IrisOpen: Server.CameraControl(0, 0, 0, LENS_NONE, LENS_NONE, 1); break;
                case Cu950Function.IrisClose: Server.CameraControl(0, 0, 0, LENS_NONE, LENS_NONE, -1); break;
                case Cu950Function.PresetCall: Server.CameraPreset(0, n, false); break;
                case Cu950Function.PresetSetting: Server.CameraPreset(0, n, true); break;
                case Cu950Function.GroupPreset: Server.GroupPreset(n); break;
                case Cu950Function.Wiper: Server.CameraRcvrControl(RCVR_WIPER, true); break;
                case Cu950Function.Aux1On: Server.CameraRcvrControl(RCVR_AUX1, true); break;
                case Cu950Function.Aux1Off: Server.CameraRcvrControl(RCVR_AUX1, false); break;
                case Cu950Function.Aux2On: Server.CameraRcvrControl(RCVR_AUX2, true); break;
                case Cu950Function.Aux2Off: Server.CameraRcvrControl(RCVR_AUX2, false); break;
                case Cu950Function.DefOn: Server.CameraRcvrControl(RCVR_DEFROSTER, true); break;
                case Cu950Function.DefOff: Server.CameraRcvrControl(RCVR_DEFROSTER, false); break;
                case Cu950Function.AutoOn:
                case Cu950Function.AutoModeAutoPan: Server.CameraOperation(OPE_AUTOPAN); break;
                case Cu950Function.AutoOff:
                case Cu950Function.PatrolLearnStop: Server.CameraOperation(OPE_NONE); break;
                case Cu950Function.AutoModeSort: Server.CameraOperation(OPE_AUTOSORT); break;
                case Cu950Function.AutoModeSeq: Server.CameraOperation(OPE_AUTOSEQUENCE); break;
                case Cu950Function.AutoModePatrol: Server.CameraOperation(OPE_PATROL); break;
                case Cu950Function.PatrolLearnStart: Server.CameraOperation(OPE_PATROLLEARN); break;

                case Cu950Function.Play: Server.DVRPlayControl((short)ElemNameToCodeMap.Play, 0); break;
                case Cu950Function.BackPlay: Server.DVRPlayControl((short)ElemNameToCodeMap.Reverse, 0); break;
                case Cu950Function.Stop: Server.DVRPlayControl((short)ElemNameToCodeMap.Stop, 0); break;
                case Cu950Function.Pause: Server.DVRPlayControl((short)ElemNameToCodeMap.Pause, 0); break;
                case Cu950Function.NextImage: Server.DVRPlayControl((short)ElemNameToCodeMap.NextImage, 0); break;
                case Cu950Function.PreviousImage: Server.DVRPlayControl((short)ElemNameToCodeMap.PrevImage, 0); break;
                case Cu950Function.StartRecording: Server.DVRControl((short)ElemNameToCodeMap.ManualRecStart, 0); break;
                case Cu950Function.StopRecording: Server.DVRControl((short)ElemNameToCodeMap.ManualRecStop, 0); break;
                case Cu950Function.DateTimeSearch: PlayTime(e.SearchDttm); break;

                case Cu950Function.StartSequence: SelectSequence(SEQ_TOUR, Status != null ? Status.AreaNumber : 0, Keyboard.localUnitID, n); break;
                case Cu950Function.StartGroupSequence: SelectSequence(SEQ_GROUP, Status != null ? Status.AreaNumber : 0, Keyboard.localUnitID, n); break;
                case Cu950Function.ReStartSequence: Server.SequenceControl(RunningSequence, (short)ControlCodeKind.Run); break;
                case Cu950Function.StopSequence: Server.SequenceControl(RunningSequence, (short)ControlCodeKind.Pause); break;
                case Cu950Function.EndSequence: Server.SequenceControl(RunningSequence, (short)ControlCodeKind.Stop); break;
                case Cu950Function.IncSeqStep: Server.SequenceControl(RunningSequence, (short)ControlCodeKind.NextStep); break;
                case Cu950Function.DecSeqStep: Server.SequenceControl(RunningSequence, (short)ControlCodeKind.PreviousStep); break;

                case Cu950Function.AlarmLive: if (n > 0) Server.AlarmSelect(ClsAlarm.ALARM_SELECT_MODE, (int)e.Number); break;
                case Cu950Function.AlarmPlay: Server.DVRPlayControl((short)ElemNameToCodeMap.Play, 0); break;
                case Cu950Function.AlarmArm: Server.AlarmControl((short)AlarmControlCode.AlarmArm); break;
                case Cu950Function.AlarmDisarm: Server.AlarmControl((short)AlarmControlCode.AlarmDisarm); break;
                case Cu950Function.AlarmReset: Server.AlarmControl((short)AlarmControlCode.AlarmReset); break;
                case Cu950Function.AlarmAllArm: Server.SystemRequest((short)SystemRequestType.AlarmArm); break;
                case Cu950Function.AlarmAllDisarm: Server.SystemRequest((short)SystemRequestType.AlarmDisarm); break;
                case Cu950Function.AlarmAllReset: Server.SystemRequest((short)SystemRequestType.ResetAllAlarm); break;

                case Cu950Function.OSDAllOn: Server.MonitorControl(true, true, true, true); break;
                case Cu950Function.OSDAllOff: Server.MonitorControl(false, false, false, false); break;
                case Cu950Function.OSDCamON: Osd(camera: true); break;
                case Cu950Function.OSDCamOFF: Osd(camera: false); break;
                case Cu950Function.OSDGenON: Osd(general: true); break;
                case Cu950Function.OSDGenOFF: Osd(general: false); break;
                case Cu950Function.OSDMonON: Osd(monitor: true); break;
                case Cu950Function.OSDMonOFF: Osd(monitor: false); break;
                case Cu950Function.OSDTimeDateON: Osd(dateTime: true); break;
                case Cu950Function.OSDTimeDateOFF: Osd(dateTime: false); break;
                case Cu950Function.AudioOn: Server.NWCameraAudio(AUDIO_ON); break;
                case Cu950Function.AudioOff: Server.NWCameraAudio(AUDIO_OFF); break;
                case Cu950Function.Display1Screen: Server.MonitorMultiScreenSelect(1, 0); break;
                case Cu950Function.Display4Screen: Server.MonitorMultiScreenSelect(4, 0); break;
                case Cu950Function.Display9Screen: Server.MonitorMultiScreenSelect(9, 0); break;
                case Cu950Function.Display16Screen: Server.MonitorMultiScreenSelect(16, 0); break;
                case Cu950Function.DigiOut:
                    // the key toggles: an output that this keyboard switched on goes off, another on
                    int output = (int)e.Number;
                    bool on = !_outputsOn.Remove(output);
                    if (on)
                        _outputsOn.Add(output);
                    Server.DOutputControl(on, output);
                    break;

                default:
                    if (e.Code >= Cu950Function.Foward1 && e.Code <= Cu950Function.Foward7)
                        Server.DVRPlayControl((short)ElemNameToCodeMap.FF, e.Code - Cu950Function.Foward1 + 1);
                    else if (e.Code >= Cu950Function.Rewind1 && e.Code <= Cu950Function.Rewind7)
                        Server.DVRPlayControl((short)ElemNameToCodeMap.Rew, e.Code - Cu950Function.Rewind1 + 1);
                    else
                        Notify("CU950: no server command for " + e.Code, LogLevel.INFO);
                    break;
            }
        }

        /// <summary>the keyboard's sequence keys act on the group sequence where one runs (022's CurTourType 1), else on the tour</summary>
        private short RunningSequence
        {
            get { return Keyboard.CurTourType == SEQ_GROUP ? SEQ_GROUP : SEQ_TOUR; }
        }

        /// <summary>The release of a held lens or wiper key stops it.</summary>
        private void Keyboard_KeyUp(object sender, Cu950KeyEventArgs e)
        {
            if (e.Code == Cu950Function.Wiper)
                Server.CameraRcvrControl(RCVR_WIPER, false);
            else
                Server.CameraControl(0, 0, 0, 0, 0, 0);
        }

        private static T[] ToArray<T>(Array values)
        {
            return values.Cast<object>().Select(v => (T)Convert.ChangeType(v, typeof(T))).ToArray();
        }

        private void Server_AlarmStatus(int RequestID, ref Array AlarmID, ref Array AlarmState, ref Array SourceType)
        {
            int[] ids = ToArray<int>(AlarmID);
            short[] states = ToArray<short>(AlarmState);
            AlarmList.setAlarmState(ids, states, ToArray<short>(SourceType));
            if (Keyboard != null)
                Keyboard.RecvMpuAlarm(RequestID, ids, states);
            if (AlarmReceived != null)
                AlarmReceived(RequestID, AlarmList);
        }

        /// <summary>022's copy of the status record</summary>
        private static Cu950MpuStatus MpuStatus(COSYS_STATUS3 s)
        {
            return new Cu950MpuStatus
            {
                RequestID = s.RequestID, RequestType = s.RequestType, AreaNumber = s.AreaNumber, UnitID = s.UnitID,
                AlarmID = s.AlarmID, AlmConnectState = s.AlarmConnectState, AlmTriggerState = s.AlarmTriggerState,
                AlmControlState = s.AlarmControlState, AlmActionID = s.AlarmActionID, ActiveAlarmState = s.ActiveAlarmState,
                CameraType = s.CameraType, CameraID = s.CameraID, CameraUnitID = s.CameraUnitID, CamConnectState = s.CameraConnectState,
                CamMenuState = s.CameraMenuState, GroupSequenceID = s.GroupSequenceID, GroupSequenceState = s.GroupSequenceState,
                OperatorID = s.OperatorID, OperatorState = s.OperatorState, ServiceType = s.ServiceType, OperatorLevel = s.OperatorLevel,
                MonitorID = s.MonitorID, MonitorState = s.MonitorState, MonLockState = s.MonitorLockState,
                TourSequenceID = s.TourSequenceID, TourSequenceArea = s.TourSequenceArea, TourSeqUnitID = s.TourSequenceUnitID,
                TourSequenceState = s.TourSequenceState, OSDCamera = s.OSDCamera, OSDGeneral = s.OSDGeneral, OSDMonitor = s.OSDMonitor,
                OSDDateTime = s.OSDDateTime, DVRID = s.DVRID, DVRUnitID = s.DVRUnitID, DVRConnectState = s.DVRConnectState,
                DVRAlarmStatus = s.DVRAlarmStatus, DVRListedState = s.DVRListedState, DVRPlayStatus = s.DVRPlayStatus,
                DVRRecordState = s.DVRRecordState, DVRSearchStatus = s.DVRSearchStatus, DVRSetupState = s.DVRSetupState,
                WiperState = s.WiperState, DefrosterState = s.DefrosterState, Aux1State = s.Aux1State, Aux2State = s.Aux2State,
                NDRFlag = s.NDRFlag
            };
        }

        private void Server_SystemStatus(COSYS_STATUS3 s)
        {
            Status = s;
            if (Keyboard != null)
                Keyboard.RecvMpuStatus(MpuStatus(s));
            if (StatusReceived != null)
                StatusReceived(s);
        }

        private void Server_ErrorState(int ErrorCode, string ErrorDescription, int RequestID, int RequestType, string RequestDescr)
        {
            if (Keyboard != null)
                Keyboard.RecvMpuError(new Cu950MpuError(ErrorCode, RequestID, RequestType));
            Notify(RequestDescr + ": " + ErrorDescription, LogLevel.ERROR);
        }

        private void Server_Termination(short ReasonCode, string ReasonDescription)
        {
            Notify("SX850: " + ReasonDescription, LogLevel.ERROR);
        }

        private void Notify(string message, LogLevel level)
        {
            if (onNotifyLogMessage != null)
                onNotifyLogMessage(this, new RecvArg(message, level));
        }

        public void Dispose()
        {
            if (Keyboard != null)
            {
                Keyboard.Stop();
                Keyboard.Dispose();
            }
            Server.Close();
        }
    }
}
