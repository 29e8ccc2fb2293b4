// The SDK's event delegates and the fault and output types that only their signatures name
// (part of the PEW.FSTE stand-in, see EBLClient.cs), as 002's EBLNetClient handlers take them.
using System;
using System.Collections.Generic;
using PEW.FSTE.IMsgDev;
using PEW.FSTE.Types;

namespace PEW.FSTE.Types
{
    /// <summary>
    /// The fault, reason and output-type enums here declare no members, and TechnicalNumber and
    /// SSDVerifyResultRecord declare no fields, so they only give the delegate signatures their
    /// type names; a handler that receives one of them can read no named value or data from it,
    /// unlike the SDK's own types, which carry them.
    /// </summary>
    public enum e1587DUFaultType { }
    public enum eControlUnitFaultType { }
    public enum eDUFaultType { }
    public enum eDisableReason { }
    public enum eEBL512ExpansionBoardFaultType { }
    public enum eEBL512LoopFaultType { }
    public enum eIOMatrixBoardFaultType { }
    public enum eLoopFaultType { }
    public enum eLoopUnitFaultType { }
    public enum eNMASTExpansionBoardFaultType { }
    public enum eOutputType { }
    public enum eOutputTypeFlags { }
    public enum eRestartCause { }
    public class TechnicalNumber { }
    public class SSDVerifyResultRecord { }
}

namespace PEW.FSTE.IO.EBLClient
{
    public delegate void AlarmDevicesKey(DateTime dt);
    public delegate void AlarmPointDisabled(DateTime dt, bool sync, int zone, int address, eDisableReason reason, bool autoReEnable, int autoReEnableHour, int autoReEnableMinute);
    public delegate void AlarmPointReEnabled(DateTime dt, int zone, int address, eDisableReason reason);
    public delegate void AlarmZoneDisabled(DateTime dt, bool sync, int zone, eDisableReason reason, bool autoReEnable, int autoReEnableHour, int autoReEnableMinute);
    public delegate void AlarmZoneReEnabled(DateTime dt, int zone, eDisableReason reason);
    public delegate void AlertAnnunciation(DateTime dt, bool sync, int controlunit);
    public delegate void AlertAnnunciationAcknowledge(DateTime dt);
    public delegate void ClientStarted(eStartResult result, object resultdata);
    public delegate void ControlUnitExternalPWSFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int pwsoutput);
    public delegate void ControlUnitFault(DateTime dt, bool sync, FaultState faultState, int controlunit, eControlUnitFaultType faultType);
    public delegate void ControlUnitInputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int input);
    public delegate void ControlUnitOutputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int output, eOutputType type);
    public delegate void ControlUnitOutputState(DateTime dt, int controlunit, int output);
    public delegate void ControlUnitRelayOutputDisabled(DateTime dt, bool sync, int controlunit, int output);
    public delegate void ControlUnitRelayOutputEnabled(DateTime dt, int controlunit, int output);
    public delegate void ControlUnitRestart(DateTime dt, int controlunit);
    public delegate void ControlUnitVoltageOutputDisabled(DateTime dt, bool sync, int controlunit, int output);
    public delegate void ControlUnitVoltageOutputEnabled(DateTime dt, int controlunit, int output);
    public delegate void DisplayUnit1587Fault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int displayunit, e1587DUFaultType faultType);
    public delegate void DisplayUnitDoor(DateTime dt, bool sync, int controlunit, int displayunit);
    public delegate void DisplayUnitFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int displayunit, eDUFaultType faultType);
    public delegate void EBL512BS4LoopDisconnected(DateTime dt, bool sync, int controlunit, int board, int loop);
    public delegate void EBL512BS4LoopFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int loop, int board, int zone, int address, eEBL512LoopFaultType faulttype);
    public delegate void EBL512BS4LoopReconnected(DateTime dt, int controlunit, int board, int loop);
    public delegate void EBL512DisplayUnitDoor(DateTime dt, bool sync, int controlunit, int board, int displayunit, bool is1587DisplayUnit);
    public delegate void EBL512ExpansionBoardFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, eEBL512ExpansionBoardFaultType faultType);
    public delegate void EBL512ExpansionBoardZoneLineInputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int input, int zone, int address, eEBL512LoopFaultType faulttype);
    public delegate void EBL512FanControlFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int fan);
    public delegate void EBL512LoopUnitZoneLineInputFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber techno, int zone, int address, eEBL512LoopFaultType faulttype);
    public delegate void EBL512NMASTLoopFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int loop, int fromsci, int tosci, int zone, int address, eEBL512LoopFaultType faulttype);
    public delegate void ExpansionBoardFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, eOutputTypeFlags deviceTypeBits, eNMASTExpansionBoardFaultType faultType);
    public delegate void ExpansionBoardInputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int input, int zone, int address);
    public delegate void ExpansionBoardOutputDisabled(DateTime dt, bool sync, int controlunit, int board, int output);
    public delegate void ExpansionBoardOutputEnabled(DateTime dt, int controlunit, int board, int output);
    public delegate void ExpansionBoardOutputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int output, eOutputTypeFlags typeFlags);
    public delegate void ExpansionBoardOutputState(DateTime dt, int controlunit, int board, int output);
    public delegate void ExpansionBoardZoneLineDisabled(DateTime dt, bool sync, int controlunit, int board, int input);
    public delegate void ExpansionBoardZoneLineEnabled(DateTime dt, int controlunit, int board, int input);
    public delegate void ExternalFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int faultnumber);
    public delegate void ExternalProgrammableUnicodeFault(DateTime dt, bool sync, FaultState faultState, int faultnumber, string text);
    public delegate void FanControlFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber technicalNumber, int fan);
    public delegate void FireAlarmEx(DateTime dt, bool sync, int zone, int address, TechnicalNumber technicalNumber, eAlarmState state, eAlarmSource source, int algorithm);
    public delegate void FireAlarmPointReset(DateTime dt, int zone, int address);
    public delegate void FireAlarmResetAll(DateTime dt);
    public delegate void FireAlarmZoneReset(DateTime dt, int zone);
    public delegate void FireBrigadePanel1582Fault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int displayunit);
    public delegate void GlobalOutputTypeDisabled(DateTime dt, bool sync, eOutputType type);
    public delegate void GlobalOutputTypeEnabled(DateTime dt, eOutputType type);
    public delegate void IOMatrixBoardFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int loop, int board, eIOMatrixBoardFaultType type);
    public delegate void IncompatibleControlUnit(int controlunit);
    public delegate void InterlockingFault(DateTime dt, bool sync, FaultState faultState, int area, int point, bool inputactive);
    public delegate void InterlockingOutputDisabled(DateTime dt, bool sync, int area, int point);
    public delegate void InterlockingOutputReEnabled(DateTime dt, int area, int point);
    public delegate void InterlockingStatus(DateTime dt, bool sync, int area, int point, bool affectbuzzer, bool inputactive, DateTime inputactivetime, bool outputactive, DateTime outputactivetime);
    public delegate void InternalError(Exception X);
    public delegate void KeyCabinetFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int keycabinetnumber);
    public delegate void LoopUnitFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber technicalNumber, int zone, int address, eOutputTypeFlags deviceTypeFlags, eLoopUnitFaultType faultType);
    public delegate void LoopUnitInputFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber techno, int input);
    public delegate void LoopUnitOutputDisabled(DateTime dt, bool sync, TechnicalNumber techno, int output);
    public delegate void LoopUnitOutputEnabled(DateTime dt, TechnicalNumber techno, int output);
    public delegate void LoopUnitOutputFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber techno, int output, eOutputType type);
    public delegate void LoopUnitOutputState(DateTime dt, TechnicalNumber T, int output);
    public delegate void LoopUnitZoneLineDisabled(DateTime dt, bool sync, TechnicalNumber techno, int input);
    public delegate void LoopUnitZoneLineEnabled(DateTime dt, TechnicalNumber techno, int input);
    public delegate void MainDoor(DateTime dt, bool sync, int controlunit);
    public delegate void NMASTLoopDisconnected(DateTime dt, bool sync, int controlunit, int loop);
    public delegate void NMASTLoopFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int loop, int fromSCI, int toSCI, eLoopFaultType faultType);
    public delegate void NMASTLoopReconnected(DateTime dt, int controlunit, int loop);
    public delegate void OutputTypeDisabled(DateTime dt, bool sync, int controlunit, eOutputType type);
    public delegate void OutputTypeEnabled(DateTime dt, int controlunit, eOutputType type);
    public delegate void RS232FaultStatus(DateTime dt, bool fault);
    public delegate void RestartFault(DateTime dt, bool sync, FaultState faultState, int controlunit, eRestartCause cause, uint address);
    public delegate void SSDVerifyResult(DateTime dt, List<SSDVerifyResultRecord> records);
    public delegate void ServiceSignal(DateTime dt, bool sync, TechnicalNumber techno, int zone, int address);
    public delegate void StatusChanged(DateTime dt, bool newstatus);
    public delegate void StringMessage(string infostring);
    public delegate void Sync(DateTime dt, int controlunit);
    public delegate void SystemCommunicationFault(DateTime dt, bool sync, FaultState faultState, int fromcontrolunit, int tocontrolunit, int network);
    public delegate void TechnicalWarningActivated(DateTime dt, bool sync, int id, string text);
    public delegate void TechnicalWarningDeActivated(DateTime dt, bool sync, int id);
    public delegate void TestMode(DateTime dt, bool sync, int zone);
}
