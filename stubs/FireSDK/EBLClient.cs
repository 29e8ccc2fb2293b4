/*
 * Stand-in for the fire panels' SDK (PEW.FSTE), which can't be had: the members that 002's
 * EBLNetClient and grids use, written from those callers. EBLClientFactory.CreateTCPIPEBLClient
 * gives a client of one fire unit (IP address and port).
 *
 * The SDK checks its licence key at each start. The stand-in can validate no licence key, so
 * Start always answers OnClientStarted(InvalidLicense) and the client stays stopped, as 002 then
 * handles it. What lies behind that check runs only from behind it (ConnectBehindLicenceCheck,
 * internal, for tries and tests; no start reaches it): the client then holds the alarms, faults
 * and active interlockings that fireunits.xml, beside this assembly, lists for its unit, and
 * takes ResetFireAlarm (the unit's alarms of that zone and address are reset: they leave the
 * list), Acknowledge (the fault leaves the list) and AcknowledgeAlertAnnunciatedFireAlarm
 * (OnAlertAnnunciationAcknowledge), each list raising ListChanged. A unit the file doesn't list
 * answers Failed.
 * eAlarmState: S0-S11 are numbered in order; the five pre-warning names are the five states that
 * 002's alarm grid shows with the pre-warning image (S1, S4, S5, S6, S9). eVersion holds only the
 * version that 002 falls back to; eAlarmSource's names are the stand-in's own.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PEW.FSTE.Deviation;
using PEW.FSTE.IMsgDev;
using PEW.FSTE.Types;

namespace PEW.FSTE.Types
{
    /// <summary>
    /// The factory ignores its version argument and returns a TcpIpEBLClient that keeps the host
    /// and port it was given. Start and Stop only clear the running flag, and they never fill or
    /// clear any list. ResetFireAlarm, Acknowledge and AcknowledgeAlertAnnunciatedFireAlarm do
    /// nothing until ConnectBehindLicenceCheck has found the unit and set running. That method
    /// appends the unit's Alarm, Fault and Interlocking elements without clearing first, so calling
    /// it twice lists each entry twice. Acknowledge removes a fault only when it is passed the very
    /// object the list holds, because Fault keeps default reference equality. OnClientStarted and
    /// OnAlertAnnunciationAcknowledge are the only events raised here, and PropertyChanged is never
    /// raised.
    /// </summary>
    public enum eAlarmState
    {
        S0, S1, S2, S3, S4, S5, S6, S7, S8, S9, S10, S11,
        Pre = S1, PreWithTwoHigh = S4, PreWithOneHigh = S5, PreWithNoHigh = S6, RecheckAlarm = S9,
    }

    public enum eAlarmSource { Detector, ManualCallPoint, ZoneLineInput }
}

namespace PEW.FSTE.IMsgDev
{
    public enum FaultState { NoState, Fault, Duble }

    /// <summary>A deviation of a fire unit: an alarm, a fault, ...</summary>
    public interface IDeviation
    {
        DateTime TimeStamp { get; }
    }

    public interface IAlarm : IDeviation
    {
        eAlarmState State { get; }
        string Text { get; }
        int Zone { get; }
        int Address { get; }
        eAlarmSource Source { get; }
    }

    public class ZoneAddress
    {
        public int Zone { get; internal set; }
        public int Address { get; internal set; }
    }

    public interface IFault : IDeviation
    {
        FaultState State { get; }
        string Description { get; }
        ZoneAddress[] ZoneAddresses { get; }
    }
}

namespace PEW.FSTE.Deviation
{
    /// <summary>A list of deviations that tells its changes.</summary>
    public class Collection<T> : BindingList<T>
    {
    }

    public class InterlockingActive
    {
        public int Area { get; internal set; }
        public int Point { get; internal set; }
        public string Description { get; internal set; }
        public bool InputActive { get; internal set; }
        public bool OutputActive { get; internal set; }
        public DateTime InputActiveTime { get; internal set; }
        public DateTime OutputActiveTime { get; internal set; }
        public DateTime TimeStamp { get; internal set; }
    }

    public class InterlockingActiveCollection : Collection<InterlockingActive>
    {
    }
}

namespace PEW.FSTE.IO.EBLClient
{
    public enum eVersion { V_4_112_X }

    public enum eStartResult { Failed, InvalidLicense, StartedSucessfully }

    public interface IEBLClient : INotifyPropertyChanged
    {
        Collection<IAlarm> Alarms { get; }
        Collection<IFault> Faults { get; }
        InterlockingActiveCollection ActiveInterlockings { get; }
        Collection<IDeviation> Doors { get; }
        Collection<IDeviation> ServiceSignals { get; }
        Collection<IDeviation> TechnicalWarnings { get; }
        Collection<IDeviation> ZonesInTestMode { get; }
        string LicenseKey { set; }
        int OriginId { get; set; }
        void Start();
        void Stop();
        void ResetFireAlarm(int zone, int address);
        void AcknowledgeAlertAnnunciatedFireAlarm();
        void Acknowledge(IDeviation deviation);

        event StringMessage OnStringMessage;
        event ClientStarted OnClientStarted;
        event InternalError OnInternalError;
        event FireAlarmEx OnFireAlarm;
        event StatusChanged OnAlarmDevicesFaultChanged;
        event AlarmDevicesKey OnAlarmDevicesKeyOff;
        event AlarmDevicesKey OnAlarmDevicesKeyOn;
        event StatusChanged OnAlarmDevicesOffChanged;
        event AlarmPointDisabled OnAlarmPointDisabled;
        event AlarmPointReEnabled OnAlarmPointReEnabled;
        event AlarmZoneDisabled OnAlarmZoneDisabled;
        event AlarmZoneReEnabled OnAlarmZoneReEnabled;
        event AlertAnnunciationAcknowledge OnAlertAnnunciationAcknowledge;
        event StatusChanged OnAlertAnnunciationActivatedChanged;
        event AlertAnnunciation OnAlertAnnunciationDisabled;
        event AlertAnnunciation OnAlertAnnunciationEnabled;
        event StatusChanged OnATRActivatedChanged;
        event StatusChanged OnATRDisabledChanged;
        event ControlUnitExternalPWSFault OnControlUnitExternalPWSFault;
        event ControlUnitFault OnControlUnitFault;
        event ControlUnitInputFault OnControlUnitInputFault;
        event ControlUnitOutputFault OnControlUnitOutputFault;
        event ControlUnitOutputState OnControlUnitRelayOutputActivated;
        event ControlUnitRelayOutputDisabled OnControlUnitRelayOutputDisabled;
        event ControlUnitRelayOutputEnabled OnControlUnitRelayOutputEnabled;
        event ControlUnitOutputState OnControlUnitRelayOutputReset;
        event ControlUnitRestart OnControlUnitRestart;
        event ControlUnitOutputState OnControlUnitVoltageOutputActivated;
        event ControlUnitVoltageOutputDisabled OnControlUnitVoltageOutputDisabled;
        event ControlUnitVoltageOutputEnabled OnControlUnitVoltageOutputEnabled;
        event ControlUnitOutputState OnControlUnitVoltageOutputReset;
        event DisplayUnit1587Fault OnDisplayUnit1587Fault;
        event DisplayUnitDoor OnDisplayUnitDoorClosed;
        event DisplayUnitDoor OnDisplayUnitDoorOpened;
        event DisplayUnitFault OnDisplayUnitFault;
        event EBL512BS4LoopDisconnected OnEBL512BS4LoopDisconnected;
        event EBL512BS4LoopFault OnEBL512BS4LoopFault;
        event EBL512BS4LoopReconnected OnEBL512BS4LoopReconnected;
        event EBL512DisplayUnitDoor OnEBL512DisplayUnitDoorClosed;
        event EBL512DisplayUnitDoor OnEBL512DisplayUnitDoorOpened;
        event EBL512ExpansionBoardFault OnEBL512ExpansionBoardFault;
        event EBL512ExpansionBoardZoneLineInputFault OnEBL512ExpansionBoardZoneLineInputFault;
        event ExternalFault OnEBL512ExternalFault;
        event EBL512FanControlFault OnEBL512FanControlFault;
        event EBL512LoopUnitZoneLineInputFault OnEBL512LoopUnitZoneLineInputFault;
        event EBL512NMASTLoopFault OnEBL512NMASTLoopFault;
        event ExpansionBoardFault OnExpansionBoardFault;
        event ExpansionBoardInputFault OnExpansionBoardInputFault;
        event ExpansionBoardOutputState OnExpansionBoardOutputActivated;
        event ExpansionBoardOutputDisabled OnExpansionBoardOutputDisabled;
        event ExpansionBoardOutputEnabled OnExpansionBoardOutputEnabled;
        event ExpansionBoardOutputFault OnExpansionBoardOutputFault;
        event ExpansionBoardOutputState OnExpansionBoardOutputReset;
        event ExpansionBoardZoneLineDisabled OnExpansionBoardZoneLineDisabled;
        event ExpansionBoardZoneLineEnabled OnExpansionBoardZoneLineEnabled;
        event ExternalFault OnExternalFault;
        event ExternalProgrammableUnicodeFault OnExternalProgrammableUnicodeFault;
        event StatusChanged OnExtinguisherActivatedChanged;
        event StatusChanged OnExtinguisherDisabledChanged;
        event FanControlFault OnFanControlFault;
        event FireAlarmPointReset OnFireAlarmPointEncapsulatedReset;
        event FireAlarmPointReset OnFireAlarmPointReset;
        event FireAlarmResetAll OnFireAlarmResetAll;
        event FireAlarmZoneReset OnFireAlarmZoneEncapsulatedReset;
        event FireAlarmZoneReset OnFireAlarmZoneReset;
        event FireBrigadePanel1582Fault OnFireBrigadePanel1582Fault;
        event StatusChanged OnFTRActivatedChanged;
        event StatusChanged OnFTRDisabledChanged;
        event StatusChanged OnGeneralDisablementChanged;
        event StatusChanged OnGeneralDoorOpenChanged;
        event StatusChanged OnGeneralFaultChanged;
        event StatusChanged OnGeneralFireChanged;
        event StatusChanged OnGeneralServiceSignalChanged;
        event GlobalOutputTypeDisabled OnGlobalOutputTypeDisabled;
        event GlobalOutputTypeEnabled OnGlobalOutputTypeEnabled;
        event IncompatibleControlUnit OnIncompatibleControlUnit;
        event InterlockingFault OnInterlockingFault;
        event InterlockingStatus OnInterlockingInputActivated;
        event InterlockingStatus OnInterlockingInputDeActivated;
        event InterlockingStatus OnInterlockingOutputActivated;
        event InterlockingStatus OnInterlockingOutputDeActivated;
        event InterlockingOutputDisabled OnInterlockingOutputDisabled;
        event InterlockingOutputReEnabled OnInterlockingOutputReEnabled;
        event IOMatrixBoardFault OnIOMatrixBoardFault;
        event KeyCabinetFault OnKeyCabinetFault;
        event LoopUnitFault OnLoopUnitFault;
        event LoopUnitInputFault OnLoopUnitInputFault;
        event LoopUnitOutputState OnLoopUnitOutputActivated;
        event LoopUnitOutputDisabled OnLoopUnitOutputDisabled;
        event LoopUnitOutputEnabled OnLoopUnitOutputEnabled;
        event LoopUnitOutputFault OnLoopUnitOutputFault;
        event LoopUnitOutputState OnLoopUnitOutputReset;
        event LoopUnitZoneLineDisabled OnLoopUnitZoneLineDisabled;
        event LoopUnitZoneLineEnabled OnLoopUnitZoneLineEnabled;
        event MainDoor OnMainDoorClosed;
        event MainDoor OnMainDoorOpened;
        event StatusChanged OnMultipleAlarmsChanged;
        event NMASTLoopDisconnected OnNMASTLoopDisconnected;
        event NMASTLoopFault OnNMASTLoopFault;
        event NMASTLoopReconnected OnNMASTLoopReconnected;
        event StatusChanged OnOnlyNotAckedFaultsChanged;
        event OutputTypeDisabled OnOutputTypeDisabled;
        event OutputTypeEnabled OnOutputTypeEnabled;
        event StatusChanged OnPowerOnChanged;
        event RestartFault OnRestartFault;
        event RS232FaultStatus OnRS232FaultStatus;
        event ServiceSignal OnServiceSignalActivated;
        event ServiceSignal OnServiceSignalDeActivated;
        event SSDVerifyResult OnSSDVerifyResult;
        event Sync OnSyncFinished;
        event Sync OnSyncStarted;
        event SystemCommunicationFault OnSystemCommunicationFault;
        event TechnicalWarningActivated OnTechnicalWarningActivated;
        event TechnicalWarningDeActivated OnTechnicalWarningDeActivated;
        event TestMode OnTestModeActivated;
        event StatusChanged OnTestModeActivatedChanged;
        event TestMode OnTestModeDeActivated;
        event StatusChanged OnVentilationActivatedChanged;
    }

    public static class EBLClientFactory
    {
        public static IEBLClient CreateTCPIPEBLClient(eVersion version, string ipAddress, int port)
        {
            return new TcpIpEBLClient(ipAddress, port);
        }
    }

    internal class Alarm : IAlarm
    {
        public DateTime TimeStamp { get; set; }
        public eAlarmState State { get; set; }
        public string Text { get; set; }
        public int Zone { get; set; }
        public int Address { get; set; }
        public eAlarmSource Source { get; set; }
    }

    internal class Fault : IFault
    {
        public DateTime TimeStamp { get; set; }
        public FaultState State { get; set; }
        public string Description { get; set; }
        public ZoneAddress[] ZoneAddresses { get; set; }
    }

    internal class TcpIpEBLClient : IEBLClient
    {
        private readonly string host;
        private readonly int port;
        private bool running;

        public TcpIpEBLClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        public Collection<IAlarm> Alarms { get; } = new Collection<IAlarm>();
        public Collection<IFault> Faults { get; } = new Collection<IFault>();
        public InterlockingActiveCollection ActiveInterlockings { get; } = new InterlockingActiveCollection();
        public Collection<IDeviation> Doors { get; } = new Collection<IDeviation>();
        public Collection<IDeviation> ServiceSignals { get; } = new Collection<IDeviation>();
        public Collection<IDeviation> TechnicalWarnings { get; } = new Collection<IDeviation>();
        public Collection<IDeviation> ZonesInTestMode { get; } = new Collection<IDeviation>();
        public string LicenseKey { get; set; }
        public int OriginId { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public event StringMessage OnStringMessage;
        public event ClientStarted OnClientStarted;
        public event InternalError OnInternalError;
        public event FireAlarmEx OnFireAlarm;
        public event StatusChanged OnAlarmDevicesFaultChanged;
        public event AlarmDevicesKey OnAlarmDevicesKeyOff;
        public event AlarmDevicesKey OnAlarmDevicesKeyOn;
        public event StatusChanged OnAlarmDevicesOffChanged;
        public event AlarmPointDisabled OnAlarmPointDisabled;
        public event AlarmPointReEnabled OnAlarmPointReEnabled;
        public event AlarmZoneDisabled OnAlarmZoneDisabled;
        public event AlarmZoneReEnabled OnAlarmZoneReEnabled;
        public event AlertAnnunciationAcknowledge OnAlertAnnunciationAcknowledge;
        public event StatusChanged OnAlertAnnunciationActivatedChanged;
        public event AlertAnnunciation OnAlertAnnunciationDisabled;
        public event AlertAnnunciation OnAlertAnnunciationEnabled;
        public event StatusChanged OnATRActivatedChanged;
        public event StatusChanged OnATRDisabledChanged;
        public event ControlUnitExternalPWSFault OnControlUnitExternalPWSFault;
        public event ControlUnitFault OnControlUnitFault;
        public event ControlUnitInputFault OnControlUnitInputFault;
        public event ControlUnitOutputFault OnControlUnitOutputFault;
        public event ControlUnitOutputState OnControlUnitRelayOutputActivated;
        public event ControlUnitRelayOutputDisabled OnControlUnitRelayOutputDisabled;
        public event ControlUnitRelayOutputEnabled OnControlUnitRelayOutputEnabled;
        public event ControlUnitOutputState OnControlUnitRelayOutputReset;
        public event ControlUnitRestart OnControlUnitRestart;
        public event ControlUnitOutputState OnControlUnitVoltageOutputActivated;
        public event ControlUnitVoltageOutputDisabled OnControlUnitVoltageOutputDisabled;
        public event ControlUnitVoltageOutputEnabled OnControlUnitVoltageOutputEnabled;
        public event ControlUnitOutputState OnControlUnitVoltageOutputReset;
        public event DisplayUnit1587Fault OnDisplayUnit1587Fault;
        public event DisplayUnitDoor OnDisplayUnitDoorClosed;
        public event DisplayUnitDoor OnDisplayUnitDoorOpened;
        public event DisplayUnitFault OnDisplayUnitFault;
        public event EBL512BS4LoopDisconnected OnEBL512BS4LoopDisconnected;
        public event EBL512BS4LoopFault OnEBL512BS4LoopFault;
        public event EBL512BS4LoopReconnected OnEBL512BS4LoopReconnected;
        public event EBL512DisplayUnitDoor OnEBL512DisplayUnitDoorClosed;
        public event EBL512DisplayUnitDoor OnEBL512DisplayUnitDoorOpened;
        public event EBL512ExpansionBoardFault OnEBL512ExpansionBoardFault;
        public event EBL512ExpansionBoardZoneLineInputFault OnEBL512ExpansionBoardZoneLineInputFault;
        public event ExternalFault OnEBL512ExternalFault;
        public event EBL512FanControlFault OnEBL512FanControlFault;
        public event EBL512LoopUnitZoneLineInputFault OnEBL512LoopUnitZoneLineInputFault;
        public event EBL512NMASTLoopFault OnEBL512NMASTLoopFault;
        public event ExpansionBoardFault OnExpansionBoardFault;
        public event ExpansionBoardInputFault OnExpansionBoardInputFault;
        public event ExpansionBoardOutputState OnExpansionBoardOutputActivated;
        public event ExpansionBoardOutputDisabled OnExpansionBoardOutputDisabled;
        public event ExpansionBoardOutputEnabled OnExpansionBoardOutputEnabled;
        public event ExpansionBoardOutputFault OnExpansionBoardOutputFault;
        public event ExpansionBoardOutputState OnExpansionBoardOutputReset;
        public event ExpansionBoardZoneLineDisabled OnExpansionBoardZoneLineDisabled;
        public event ExpansionBoardZoneLineEnabled OnExpansionBoardZoneLineEnabled;
        public event ExternalFault OnExternalFault;
        public event ExternalProgrammableUnicodeFault OnExternalProgrammableUnicodeFault;
        public event StatusChanged OnExtinguisherActivatedChanged;
        public event StatusChanged OnExtinguisherDisabledChanged;
        public event FanControlFault OnFanControlFault;
        public event FireAlarmPointReset OnFireAlarmPointEncapsulatedReset;
        public event FireAlarmPointReset OnFireAlarmPointReset;
        public event FireAlarmResetAll OnFireAlarmResetAll;
        public event FireAlarmZoneReset OnFireAlarmZoneEncapsulatedReset;
        public event FireAlarmZoneReset OnFireAlarmZoneReset;
        public event FireBrigadePanel1582Fault OnFireBrigadePanel1582Fault;
        public event StatusChanged OnFTRActivatedChanged;
        public event StatusChanged OnFTRDisabledChanged;
        public event StatusChanged OnGeneralDisablementChanged;
        public event StatusChanged OnGeneralDoorOpenChanged;
        public event StatusChanged OnGeneralFaultChanged;
        public event StatusChanged OnGeneralFireChanged;
        public event StatusChanged OnGeneralServiceSignalChanged;
        public event GlobalOutputTypeDisabled OnGlobalOutputTypeDisabled;
        public event GlobalOutputTypeEnabled OnGlobalOutputTypeEnabled;
        public event IncompatibleControlUnit OnIncompatibleControlUnit;
        public event InterlockingFault OnInterlockingFault;
        public event InterlockingStatus OnInterlockingInputActivated;
        public event InterlockingStatus OnInterlockingInputDeActivated;
        public event InterlockingStatus OnInterlockingOutputActivated;
        public event InterlockingStatus OnInterlockingOutputDeActivated;
        public event InterlockingOutputDisabled OnInterlockingOutputDisabled;
        public event InterlockingOutputReEnabled OnInterlockingOutputReEnabled;
        public event IOMatrixBoardFault OnIOMatrixBoardFault;
        public event KeyCabinetFault OnKeyCabinetFault;
        public event LoopUnitFault OnLoopUnitFault;
        public event LoopUnitInputFault OnLoopUnitInputFault;
        public event LoopUnitOutputState OnLoopUnitOutputActivated;
        public event LoopUnitOutputDisabled OnLoopUnitOutputDisabled;
        public event LoopUnitOutputEnabled OnLoopUnitOutputEnabled;
        public event LoopUnitOutputFault OnLoopUnitOutputFault;
        public event LoopUnitOutputState OnLoopUnitOutputReset;
        public event LoopUnitZoneLineDisabled OnLoopUnitZoneLineDisabled;
        public event LoopUnitZoneLineEnabled OnLoopUnitZoneLineEnabled;
        public event MainDoor OnMainDoorClosed;
        public event MainDoor OnMainDoorOpened;
        public event StatusChanged OnMultipleAlarmsChanged;
        public event NMASTLoopDisconnected OnNMASTLoopDisconnected;
        public event NMASTLoopFault OnNMASTLoopFault;
        public event NMASTLoopReconnected OnNMASTLoopReconnected;
        public event StatusChanged OnOnlyNotAckedFaultsChanged;
        public event OutputTypeDisabled OnOutputTypeDisabled;
        public event OutputTypeEnabled OnOutputTypeEnabled;
        public event StatusChanged OnPowerOnChanged;
        public event RestartFault OnRestartFault;
        public event RS232FaultStatus OnRS232FaultStatus;
        public event ServiceSignal OnServiceSignalActivated;
        public event ServiceSignal OnServiceSignalDeActivated;
        public event SSDVerifyResult OnSSDVerifyResult;
        public event Sync OnSyncFinished;
        public event Sync OnSyncStarted;
        public event SystemCommunicationFault OnSystemCommunicationFault;
        public event TechnicalWarningActivated OnTechnicalWarningActivated;
        public event TechnicalWarningDeActivated OnTechnicalWarningDeActivated;
        public event TestMode OnTestModeActivated;
        public event StatusChanged OnTestModeActivatedChanged;
        public event TestMode OnTestModeDeActivated;
        public event StatusChanged OnVentilationActivatedChanged;

        /// <summary>The SDK's licence check refuses every key here: the start answers InvalidLicense.</summary>
        public void Start()
        {
            running = false;
            if (OnClientStarted != null)
            {
                OnClientStarted(eStartResult.InvalidLicense, null);
            }
        }

        public void Stop()
        {
            running = false;
        }

        /// <summary>What a licensed start does; for tries behind the licence check only.</summary>
        internal void ConnectBehindLicenceCheck()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(TcpIpEBLClient).Assembly.Location), "fireunits.xml");
            XElement unit = XElement.Load(file).Elements("Unit")
                .FirstOrDefault(u => (string)u.Attribute("IPA") == host && (int)u.Attribute("Port") == port);
            running = unit != null;
            if (OnClientStarted != null)
            {
                OnClientStarted(running ? eStartResult.StartedSucessfully : eStartResult.Failed, null);
            }
            if (!running)
            {
                return;
            }
            foreach (XElement a in unit.Elements("Alarm"))
            {
                Alarms.Add(new Alarm { TimeStamp = (DateTime)a.Attribute("TimeStamp"), Zone = (int)a.Attribute("Zone"),
                    Address = (int)a.Attribute("Address"), Text = (string)a.Attribute("Text"),
                    State = (eAlarmState)Enum.Parse(typeof(eAlarmState), (string)a.Attribute("State")),
                    Source = (eAlarmSource)Enum.Parse(typeof(eAlarmSource), (string)a.Attribute("Source")) });
            }
            foreach (XElement f in unit.Elements("Fault"))
            {
                Faults.Add(new Fault { TimeStamp = (DateTime)f.Attribute("TimeStamp"), Description = (string)f.Attribute("Description"),
                    State = (FaultState)Enum.Parse(typeof(FaultState), (string)f.Attribute("State")),
                    ZoneAddresses = new[] { new ZoneAddress { Zone = (int)f.Attribute("Zone"), Address = (int)f.Attribute("Address") } } });
            }
            foreach (XElement i in unit.Elements("Interlocking"))
            {
                ActiveInterlockings.Add(new InterlockingActive { TimeStamp = (DateTime)i.Attribute("TimeStamp"),
                    Area = (int)i.Attribute("Area"), Point = (int)i.Attribute("Point"), Description = (string)i.Attribute("Description"),
                    InputActive = (bool)i.Attribute("InputActive"), OutputActive = (bool)i.Attribute("OutputActive"),
                    InputActiveTime = (DateTime)i.Attribute("InputActiveTime"), OutputActiveTime = (DateTime)i.Attribute("OutputActiveTime") });
            }
        }

        public void ResetFireAlarm(int zone, int address)
        {
            foreach (IAlarm alarm in Alarms.Where(a => running && a.Zone == zone && a.Address == address).ToList())
            {
                Alarms.Remove(alarm);
            }
        }

        public void AcknowledgeAlertAnnunciatedFireAlarm()
        {
            if (running && OnAlertAnnunciationAcknowledge != null)
            {
                OnAlertAnnunciationAcknowledge(DateTime.Now);
            }
        }

        public void Acknowledge(IDeviation deviation)
        {
            if (running && deviation is IFault)
            {
                Faults.Remove((IFault)deviation);
            }
        }
    }
}
