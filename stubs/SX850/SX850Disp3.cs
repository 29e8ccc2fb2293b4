/*
 * Stand-in for the SX850 server, the COM server (class COSX850Disp3Class of 020) through which the
 * controller commands the system's monitors, cameras, recorders, sequences and alarms and learns
 * their status. The server and the machines it commands can't be had; the controller creates this
 * class where the COM class is not registered. It commands no machine:
 *  - LogOn and LogOnByName check the operator against the data file (sx850.xml beside this
 *    assembly); before a logon and after LogOff every other command is refused;
 *  - each command it gets is written as a line to its log (sx850.log beside the data file):
 *    "<time> #<request> <member>(<arguments>)";
 *  - it keeps the status record of the data file and changes it as the commands ask (area, monitor,
 *    camera and recorder selection, monitor lock, OSD, camera menu, wiper, AUX and defroster, play
 *    control, the tour and group sequences' selection and control), and raises SystemStatus after
 *    the logon and after each change;
 *  - it keeps the alarms of the data file: after the logon it raises AlarmStatus with all of them,
 *    and an alarm with ActiveAfter becomes active that many seconds later; AlarmSelect,
 *    AlarmControl, SystemRequest and AlarmStatusRequest act on them and raise AlarmStatus, always
 *    with every alarm (026's list takes each AlarmStatus as the whole list); the status record
 *    holds the selected alarm's state, and SystemStatus follows each change of that alarm.
 * Commands answer 0, or 1 when refused, with ErrorState. Events are raised before the call returns,
 * on the caller's thread; a timed alarm on a timer's thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;
using SX850Lib;

namespace CALRIVEX.Stubs.SX850
{
    /// <summary>The status record that SystemStatus hands on (ISYS_STATUS3).</summary>
    public class SysStatus3 : COSYS_STATUS3
    {
        public int RequestID { get; set; }
        public int RequestType { get; set; }
        public short AreaNumber { get; set; }
        public short UnitID { get; set; }
        public int AlarmID { get; set; }
        public short AlarmConnectState { get; set; }
        public short AlarmTriggerState { get; set; }
        public short AlarmControlState { get; set; }
        public short AlarmActionID { get; set; }
        public bool ActiveAlarmState { get; set; }
        public short CameraType { get; set; }
        public int CameraID { get; set; }
        public short CameraUnitID { get; set; }
        public short CameraConnectState { get; set; }
        public bool CameraMenuState { get; set; }
        public short GroupSequenceID { get; set; }
        public short GroupSequenceState { get; set; }
        public short OperatorID { get; set; }
        public short OperatorState { get; set; }
        public short ServiceType { get; set; }
        public short OperatorLevel { get; set; }
        public short MonitorID { get; set; }
        public short MonitorState { get; set; }
        public bool MonitorLockState { get; set; }
        public short TourSequenceID { get; set; }
        public short TourSequenceArea { get; set; }
        public short TourSequenceUnitID { get; set; }
        public short TourSequenceState { get; set; }
        public bool OSDCamera { get; set; }
        public bool OSDGeneral { get; set; }
        public bool OSDMonitor { get; set; }
        public bool OSDDateTime { get; set; }
        public int DVRID { get; set; }
        public short DVRUnitID { get; set; }
        public short DVRConnectState { get; set; }
        public short DVRAlarmStatus { get; set; }
        public bool DVRListedState { get; set; }
        public short DVRPlayStatus { get; set; }
        public bool DVRRecordState { get; set; }
        public short DVRSearchStatus { get; set; }
        public bool DVRSetupState { get; set; }
        public bool WiperState { get; set; }
        public bool DefrosterState { get; set; }
        public bool Aux1State { get; set; }
        public bool Aux2State { get; set; }
        public bool NDRFlag { get; set; }

        /// <summary>Every value back to zero (false).</summary>
        public void Reset()
        {
            foreach (var p in GetType().GetProperties())
                p.SetValue(this, Activator.CreateInstance(p.PropertyType));
        }

        public SysStatus3 Copy()
        {
            return (SysStatus3)MemberwiseClone();
        }
    }

    public class SX850Disp3 : COSX850Disp3
    {
        // alarm states and controls, as 026's AlarmStatus, AlarmControlCode and SystemRequestType number them
        private const short Disarmed = 0, Armed = 1, Active = 2, Acknowledged = 3;
        private const short AlarmAck = 1, AlarmArm = 2, AlarmDisarm = 3, AlarmDeselect = 4, AlarmReset = 7;
        private const short ResetAllAlarm = 1, ArmAll = 2, DisarmAll = 3;
        // the selected alarm's connect state as 022 reads it (ALM_CONNECT_READY)
        private const short AlarmReady = 1;
        // sequence types and controls as 027 sends them (its SeqType and ControlCodeKind), their
        // states as 022 reads them (ASSessionSequenceState)
        private const short TourSequence = 0, SequencePause = 1, SequenceRun = 2, SequenceStop = 6;
        private const short SequenceDone = 0, SequencePausing = 1, SequencePlaying = 2;
        private const int Refused = 1;

        private class Alarm
        {
            public int ID;
            public short State;
            public short SourceType;
            public int ActiveAfter;
        }

        private readonly XElement data;
        private readonly string logFile;
        private readonly List<Alarm> alarms = new List<Alarm>();
        private readonly List<Timer> timers = new List<Timer>();
        private SysStatus3 status;
        private bool loggedOn;
        private int requestID;

        public event _ICOSX850Disp3Events_AlarmStatusEventHandler AlarmStatus;
        public event _ICOSX850Disp3Events_DBChangedEventHandler DBChanged;
        public event _ICOSX850Disp3Events_DInputStatusEventHandler DInputStatus;
        public event _ICOSX850Disp3Events_ErrorStateEventHandler ErrorState;
        public event _ICOSX850Disp3Events_NumberOfPFWEventHandler NumberOfPFW;
        public event _ICOSX850Disp3Events_SequenceStatusEventHandler SequenceStatus;
        public event _ICOSX850Disp3Events_SystemStatusEventHandler SystemStatus;
        public event _ICOSX850Disp3Events_TerminationEventHandler Termination;
        public event _ICOSX850Disp3Events_VLossStatusEventHandler VLossStatus;

        public SX850Disp3()
            : this(Path.Combine(Path.GetDirectoryName(typeof(SX850Disp3).Assembly.Location), "sx850.xml"))
        {
        }

        public SX850Disp3(string dataFile)
        {
            data = XElement.Load(dataFile);
            logFile = Path.ChangeExtension(dataFile, ".log");
        }

        /// <summary>
        /// Counts and logs the request; false (with ErrorState) when no operator is logged on, except
        /// for the logons.
        /// </summary>
        private bool Request(string member, params object[] args)
        {
            int id;
            lock (this)
            {
                id = ++requestID;
                File.AppendAllText(logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} #{1} {2}({3}){4}", DateTime.Now, id, member,
                    string.Join(", ", args.Select(a => a is Array ? string.Join(" ", ((Array)a).Cast<object>()) : Convert.ToString(a))), Environment.NewLine));
                if (loggedOn || member.StartsWith("LogOn"))
                {
                    return true;
                }
            }
            Error(id, member, "no operator is logged on");
            return false;
        }

        private void Error(int id, string member, string reason)
        {
            var handler = ErrorState;
            if (handler != null)
                handler(Refused, reason, id, typeof(ICOSX850Disp3).GetMethod(member).GetCustomAttributes(typeof(DispIdAttribute), false).Cast<DispIdAttribute>().First().Value, member);
        }

        /// <summary>Changes the status record under the lock, then raises SystemStatus with a copy.</summary>
        private int Change(Action<SysStatus3> change)
        {
            SysStatus3 copy;
            lock (this)
            {
                change(status);
                status.RequestID = requestID;
                copy = status.Copy();
            }
            var handler = SystemStatus;
            if (handler != null)
                handler(copy);
            return 0;
        }

        /// <summary>
        /// Changes the alarms given under the lock, then raises AlarmStatus with every alarm and,
        /// where the selected alarm is among those given, SystemStatus.
        /// </summary>
        private int Alarms(int request, Func<Alarm, bool> which, Action<Alarm> change)
        {
            Array ids, states, sources;
            bool selected;
            lock (this)
            {
                var list = alarms.Where(which).ToList();
                list.ForEach(change);
                selected = list.Any(a => a.ID == status.AlarmID);
                ids = alarms.Select(a => a.ID).ToArray();
                states = alarms.Select(a => a.State).ToArray();
                sources = alarms.Select(a => a.SourceType).ToArray();
            }
            var handler = AlarmStatus;
            if (handler != null && ids.Length > 0)
                handler(request, ref ids, ref states, ref sources);
            return selected ? Change(SelectedAlarm) : 0;
        }

        /// <summary>The selected alarm's connect state and its state (022's AlmControlState numbers them as 026 does).</summary>
        private void SelectedAlarm(SysStatus3 s)
        {
            Alarm alarm = alarms.FirstOrDefault(a => a.ID == s.AlarmID);
            s.AlarmConnectState = alarm != null ? AlarmReady : (short)0;
            s.AlarmControlState = alarm != null ? alarm.State : Disarmed;
        }

        private int LoggedOn(XElement op, string member)
        {
            if (op == null)
            {
                Error(requestID, member, "operator or password refused");
                return Refused;
            }
            LoggedOff();
            lock (this)
            {
                loggedOn = true;
                status = new SysStatus3();
                foreach (XAttribute a in data.Element("Status").Attributes())
                {
                    var p = typeof(SysStatus3).GetProperty(a.Name.LocalName);
                    p.SetValue(status, Convert.ChangeType(a.Value, p.PropertyType));
                }
                status.OperatorID = (short)(int)op.Attribute("ID");
                status.OperatorLevel = (short)(int)op.Attribute("Level");
                status.OperatorState = 1;
                alarms.Clear();
                alarms.AddRange(data.Elements("Alarm").Select(a => new Alarm
                {
                    ID = (int)a.Attribute("ID"),
                    State = (short)(int)a.Attribute("State"),
                    SourceType = (short)(int)a.Attribute("SourceType"),
                    ActiveAfter = (int?)a.Attribute("ActiveAfter") ?? 0
                }));
                foreach (Alarm alarm in alarms.Where(a => a.ActiveAfter > 0))
                    timers.Add(new Timer(x => Alarms(0, a => a == x, a => a.State = Active), alarm, alarm.ActiveAfter * 1000, Timeout.Infinite));
            }
            Change(s => { });
            return Alarms(0, a => true, a => { });
        }

        public int LogOn(int OperatorID, double Password)
        {
            Request(nameof(LogOn), OperatorID, "****");
            return LoggedOn(data.Elements("Operator").FirstOrDefault(o => (int)o.Attribute("ID") == OperatorID
                && double.TryParse((string)o.Attribute("Password"), NumberStyles.Float, CultureInfo.InvariantCulture, out double stored) && stored == Password), nameof(LogOn));
        }

        public int LogOnByName(string OperatorName, string PasswordString)
        {
            Request(nameof(LogOnByName), OperatorName, "****");
            return LoggedOn(data.Elements("Operator").FirstOrDefault(o => (string)o.Attribute("Name") == OperatorName && (string)o.Attribute("Password") == PasswordString), nameof(LogOnByName));
        }

        private void LoggedOff()
        {
            lock (this)
            {
                loggedOn = false;
                timers.ForEach(t => t.Dispose());
                timers.Clear();
            }
        }

        public int LogOff()
        {
            if (!Request(nameof(LogOff)))
                return Refused;
            LoggedOff();
            return Change(s => s.OperatorState = 0);
        }

        public void Close()
        {
            Request(nameof(Close));
            LoggedOff();
        }

        /// <summary>Mode 0 selects the number given, 1 the next and 2 the previous (003's MoniSelectType).</summary>
        private static int Select(short mode, int current, int number)
        {
            return mode == 0 ? number : Math.Max(1, current + (mode == 1 ? 1 : -1));
        }

        public int AreaSelect(short AreaNumber)
        {
            return Request(nameof(AreaSelect), AreaNumber) ? Change(s => s.AreaNumber = AreaNumber) : Refused;
        }

        public int MonitorSelect(short SelectMode, short MonitorID)
        {
            return Request(nameof(MonitorSelect), SelectMode, MonitorID) ? Change(s => s.MonitorID = (short)Select(SelectMode, s.MonitorID, MonitorID)) : Refused;
        }

        public int CameraSelect(short SelectMode, short UnitID, int CameraID)
        {
            return Request(nameof(CameraSelect), SelectMode, UnitID, CameraID) ? Change(s =>
            {
                s.CameraUnitID = UnitID;
                s.CameraID = Select(SelectMode, s.CameraID, CameraID);
                s.DVRID = -1;
            }) : Refused;
        }

        public int DVRSelect(short SelectMode, short UnitID, int DVRID)
        {
            return Request(nameof(DVRSelect), SelectMode, UnitID, DVRID) ? Change(s =>
            {
                s.DVRUnitID = UnitID;
                s.DVRID = Select(SelectMode, s.DVRID, DVRID);
                s.CameraID = -1;
            }) : Refused;
        }

        public int MonitorLock(bool LockEnable)
        {
            return Request(nameof(MonitorLock), LockEnable) ? Change(s => s.MonitorLockState = LockEnable) : Refused;
        }

        public int MonitorControl(bool CameraOSD, bool GeneralOSD, bool MonStatusOSD, bool DateTimeOSD)
        {
            return Request(nameof(MonitorControl), CameraOSD, GeneralOSD, MonStatusOSD, DateTimeOSD) ? Change(s =>
            {
                s.OSDCamera = CameraOSD;
                s.OSDGeneral = GeneralOSD;
                s.OSDMonitor = MonStatusOSD;
                s.OSDDateTime = DateTimeOSD;
            }) : Refused;
        }

        /// <summary>Menu codes 0 (on) and 1 (off), as 031's menu buttons send them.</summary>
        public int CameraMenu(short MenuCode)
        {
            return Request(nameof(CameraMenu), MenuCode) ? Change(s => s.CameraMenuState = MenuCode == 0 ? true : MenuCode == 1 ? false : s.CameraMenuState) : Refused;
        }

        /// <summary>Types 1 (wiper), 2 (AUX1), 3 (AUX2) and 5 (defroster), as 031's buttons send them.</summary>
        public int CameraRcvrControl(short ControlType, bool ControlCode)
        {
            return Request(nameof(CameraRcvrControl), ControlType, ControlCode) ? Change(s =>
            {
                switch (ControlType)
                {
                    case 1: s.WiperState = ControlCode; break;
                    case 2: s.Aux1State = ControlCode; break;
                    case 3: s.Aux2State = ControlCode; break;
                    case 5: s.DefrosterState = ControlCode; break;
                }
            }) : Refused;
        }

        public int DVRPlayControl(short ControlCode, int ControlData)
        {
            return Request(nameof(DVRPlayControl), ControlCode, ControlData) ? Change(s => s.DVRPlayStatus = ControlCode) : Refused;
        }

        public int AlarmSelect(short SelectMode, int AlarmID)
        {
            return Request(nameof(AlarmSelect), SelectMode, AlarmID) ? Change(s =>
            {
                s.AlarmID = AlarmID;
                SelectedAlarm(s);
            }) : Refused;
        }

        /// <summary>Acts on the selected alarm: acknowledge (026's AlarmAckControl codes), arm, disarm, reset or deselect.</summary>
        public int AlarmControl(short ControlCode)
        {
            if (!Request(nameof(AlarmControl), ControlCode))
                return Refused;
            int selected = status.AlarmID;
            if (ControlCode == AlarmDeselect)
                return Change(s =>
                {
                    s.AlarmID = 0;
                    SelectedAlarm(s);
                });
            return Alarms(requestID, a => a.ID == selected, a =>
            {
                if (a.State == Active && (ControlCode == AlarmAck || ControlCode >= 32 && ControlCode <= 40))
                    a.State = Acknowledged;
                else if ((a.State == Active || a.State == Acknowledged) && ControlCode == AlarmReset)
                    a.State = Armed;
                else if (a.State == Disarmed && ControlCode == AlarmArm)
                    a.State = Armed;
                else if (a.State == Armed && ControlCode == AlarmDisarm)
                    a.State = Disarmed;
            });
        }

        /// <summary>Reset of every alarm, arm of every alarm or disarm of every alarm (026's SystemRequestType).</summary>
        public int SystemRequest(short RequestType)
        {
            if (!Request(nameof(SystemRequest), RequestType))
                return Refused;
            switch (RequestType)
            {
                case ResetAllAlarm: return Alarms(requestID, a => a.State == Active || a.State == Acknowledged, a => a.State = Armed);
                case ArmAll: return Alarms(requestID, a => a.State == Disarmed, a => a.State = Armed);
                case DisarmAll: return Alarms(requestID, a => a.State == Armed, a => a.State = Disarmed);
            }
            return 0;
        }

        public int AlarmStatusRequest(ref Array AlarmID)
        {
            if (!Request(nameof(AlarmStatusRequest), AlarmID))
                return Refused;
            var asked = AlarmID.Cast<object>().Select(Convert.ToInt32).ToList();
            return Alarms(requestID, a => asked.Contains(a.ID), a => { });
        }

        /// <summary>Starts a tour sequence (type 0) or a group sequence (1) on the selected monitor.</summary>
        public int SequenceSelect(short SequenceType, short SelectMode, short Direction, short AreaNumber, short UnitID, short SequenceID)
        {
            return Request(nameof(SequenceSelect), SequenceType, SelectMode, Direction, AreaNumber, UnitID, SequenceID) ? Change(s =>
            {
                if (SequenceType == TourSequence)
                {
                    s.TourSequenceID = (short)Select(SelectMode, s.TourSequenceID, SequenceID);
                    s.TourSequenceArea = AreaNumber;
                    s.TourSequenceUnitID = UnitID;
                    s.TourSequenceState = SequencePlaying;
                }
                else
                {
                    s.GroupSequenceID = (short)Select(SelectMode, s.GroupSequenceID, SequenceID);
                    s.GroupSequenceState = SequencePlaying;
                }
            }) : Refused;
        }

        /// <summary>Pause, run and stop of the tour or group sequence; a step changes no state.</summary>
        public int SequenceControl(short SequenceType, short ControlCode)
        {
            return Request(nameof(SequenceControl), SequenceType, ControlCode) ? Change(s =>
            {
                short state = SequenceType == TourSequence ? s.TourSequenceState : s.GroupSequenceState;
                state = ControlCode == SequencePause ? SequencePausing : ControlCode == SequenceRun ? SequencePlaying : ControlCode == SequenceStop ? SequenceDone : state;
                if (SequenceType == TourSequence)
                    s.TourSequenceState = state;
                else
                    s.GroupSequenceState = state;
            }) : Refused;
        }

        // the other commands are logged and change nothing here
        private int Logged(string member, params object[] args)
        {
            return Request(member, args) ? 0 : Refused;
        }

        public int AlarmCameraControl(short CType, short Tilt, short Pan, short Focus, short Zoom, short Iris) { return Logged(nameof(AlarmCameraControl), CType, Tilt, Pan, Focus, Zoom, Iris); }
        public int CameraControl(short CType, short Tilt, short Pan, short Focus, short Zoom, short Iris) { return Logged(nameof(CameraControl), CType, Tilt, Pan, Focus, Zoom, Iris); }
        public int CameraOperation(short OperationCode) { return Logged(nameof(CameraOperation), OperationCode); }
        public int CameraPreset(short PresetMode, short PresetNumber, bool PositionSet) { return Logged(nameof(CameraPreset), PresetMode, PresetNumber, PositionSet); }
        public int DOutputControl(bool ControlCode, int OutputID) { return Logged(nameof(DOutputControl), ControlCode, OutputID); }
        public int DOutputSelect(short SelectMode, int OutputID) { return Logged(nameof(DOutputSelect), SelectMode, OutputID); }
        public int DIStatusRequest(ref Array DInputID) { return Logged(nameof(DIStatusRequest), DInputID); }
        public int DVRChannelSelect(short SelectMode, short Channel) { return Logged(nameof(DVRChannelSelect), SelectMode, Channel); }
        public int DVRControl(short ControlCode, int ControlData) { return Logged(nameof(DVRControl), ControlCode, ControlData); }
        public int DVRMultiscreenSelect(short SelectMode, short Layout) { return Logged(nameof(DVRMultiscreenSelect), SelectMode, Layout); }
        public int DVRPlayTime(short intYear, short intMonth, short intDay, short intHour, short intMinute, short intSecond) { return Logged(nameof(DVRPlayTime), intYear, intMonth, intDay, intHour, intMinute, intSecond); }
        public int DVRSearchControl(short ControlCode) { return Logged(nameof(DVRSearchControl), ControlCode); }
        public int DVRSetupMenu(short ControlCode) { return Logged(nameof(DVRSetupMenu), ControlCode); }
        public int DVRZoomControl(short ControlCode) { return Logged(nameof(DVRZoomControl), ControlCode); }
        public int GroupPreset(short PresetID) { return Logged(nameof(GroupPreset), PresetID); }
        public int LinkStatus() { return Logged(nameof(LinkStatus)); }
        public int PFWCountRequest() { return Logged(nameof(PFWCountRequest)); }
        public int PriorityChange(short SelectMode) { return Logged(nameof(PriorityChange), SelectMode); }
        public int SequenceProgram(short SequenceType, short ProgSequenceID, ref Array CameraID, ref Array CameraPreset, ref Array DwellTime, ref Array Aux1Settings, ref Array Aux2Settings) { return Logged(nameof(SequenceProgram), SequenceType, ProgSequenceID, CameraID, CameraPreset, DwellTime, Aux1Settings, Aux2Settings); }
        public int ProgramSequenceRequest(short SequenceType, short ProgSequenceID) { return Logged(nameof(ProgramSequenceRequest), SequenceType, ProgSequenceID); }
        public int ServiceSelect(short ServiceType, short ControlCode, short Action, short ControlData) { return Logged(nameof(ServiceSelect), ServiceType, ControlCode, Action, ControlData); }
        public int VLStatusRequest(ref Array DeviceID, short DeviceType) { return Logged(nameof(VLStatusRequest), DeviceID, DeviceType); }
        public int MonitorMultiScreenSelect(short bScreen, short bLayout) { return Logged(nameof(MonitorMultiScreenSelect), bScreen, bLayout); }
        public int DVRPlaySyncControl(short ControlCode, string MonitorIDList) { return Logged(nameof(DVRPlaySyncControl), ControlCode, MonitorIDList); }
        public int NWCameraAudio(short ControlCode) { return Logged(nameof(NWCameraAudio), ControlCode); }
        public int MonCamDVRRequest(string MonitorIDList) { return Logged(nameof(MonCamDVRRequest), MonitorIDList); }
        public int ClickCenter(short CenterX, short CenterY, short Resolution) { return Logged(nameof(ClickCenter), CenterX, CenterY, Resolution); }
        public int AVMDControl(bool IntruderDet, bool IntruderDetAlm, bool IntruderDetTrack, bool ObjectAb, bool FaceDet) { return Logged(nameof(AVMDControl), IntruderDet, IntruderDetAlm, IntruderDetTrack, ObjectAb, FaceDet); }
        public int CameraABF(short ControlType, short ControlCode) { return Logged(nameof(CameraABF), ControlType, ControlCode); }
        public int CameraImageSetup(short ControlType, short ControlCode) { return Logged(nameof(CameraImageSetup), ControlType, ControlCode); }
        public int CameraDragZoom(short SPositionX, short SPositionY, short EPositionX, short EPositionY, short Resolution) { return Logged(nameof(CameraDragZoom), SPositionX, SPositionY, EPositionX, EPositionY, Resolution); }
        public int CameraOneShotZoom(short ControlType, short ControlCode, short ExtValue) { return Logged(nameof(CameraOneShotZoom), ControlType, ControlCode, ExtValue); }
    }
}
