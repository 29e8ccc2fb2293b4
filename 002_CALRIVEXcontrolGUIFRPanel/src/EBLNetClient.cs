/*
 * Wraps one TCP/IP connection to a fire-alarm control unit made through the EBLClient SDK. It
 * turns the SDK's alarm, fault and active-interlocking list changes into this class's own events
 * and cached counts. The constructor picks an SDK version enum from the first five characters of a
 * version string, creates the client and attaches handlers to its events and lists; Terminate
 * detaches them and drops the client. Start only asks the SDK to connect: IsRunning becomes true
 * when the start callback reports success, and Stop, a failed start or an internal error set it
 * back to false. Reset and acknowledge commands reach the SDK only while IsRunning is true, and
 * log text leaves through onLogOutput.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;

using PEW.FSTE.IO.EBLClient;
using PEW.FSTE.IMsgDev;
using PEW.FSTE.Deviation;
using PEW.FSTE.Types;

namespace CALRIVEX.control.GUI.FRPanel
{
    /// <summary>
    /// One instance serves one control unit. In log text and in the connect-state and list-change
    /// event arguments the unit is identified by UnitID, which the caller sets after construction
    /// because the constructor does not take it.
    /// </summary>
    class EBLNetClient
    {
        /// <summary>
        /// SDK client, assigned by the constructor and set to null by Terminate. The null checks
        /// below make most properties and commands return 0, null or false, or do nothing, once
        /// Terminate has run.
        /// </summary>
        private IEBLClient EC = null;

        /// <summary>
        /// Set true only in EC_OnClientStarted on a StartedSucessfully result. It is set false by
        /// Stop, and by Start when there is no client, so calling Start alone never makes IsRunning
        /// true.
        /// </summary>
        private bool _ECRunning = false;

        /// <summary>
        /// Used only as a label in log text and copied into the UnitID of the connect-state and
        /// list-change arguments; it stays 0 until the caller assigns it.
        /// </summary>
        public int UnitID { get; set; }
        /// <summary>
        /// Host name or IP address exactly as passed to the constructor. It also appears in Start
        /// and Stop log lines and in AlarmListChangedEventArgs.FireUnitIPA.
        /// </summary>
        public string HostName { get { return _HostName; } }

        /// <summary>
        /// Port passed to the constructor; there is no setter, so changing the target needs a new
        /// instance.
        /// </summary>
        public int Port { get { return _Port; } }
        #region どうでもいいプロパティ
        /// <summary>
        /// Cached counts, written only by the Set*Count methods when a list-changed callback
        /// reports a different number. Stop does not clear them, so the last values stay readable
        /// until Terminate; after that the public count properties return 0.
        /// </summary>
        private int _FaultsCount = 0;
        private int _AlarmCount = 0;
        private int _InterLockingCount = 0;
        /// <summary>
        /// Counts alarms in a pre-alarm or recheck state. It is recomputed from the whole alarm
        /// list in EventAlarmListChanged, not read from the SDK.
        /// </summary>
        private int _PreAlarmCount = 0;

        private int _Port = 0;
        #endregion

        /// <summary>
        /// Write-only pass-through: the value goes straight to the SDK client and is not kept here,
        /// so with no client it is lost. EC_OnClientStarted treats an InvalidLicense start result
        /// as a failed start, so the key has to be in place before Start.
        /// </summary>
        public string LicenseKey { set { if (EC != null) { EC.LicenseKey = value ; } } }
        /// <summary>
        /// Reads and writes go straight to the SDK client. Once the client is gone, reads give 0
        /// and writes are dropped.
        /// </summary>
        public int OriginId
        {
            get { if (EC != null) { return EC.OriginId; } else { return 0; } }
            set { if (EC != null) { EC.OriginId = value; } }
        }

        /// <summary>
        /// EBLNetClient動作中か、
        /// 各Collectionを取得するためには、IsRunning＝Trueでないといけない。
        /// Startで true, Stopで false
        /// </summary>
        public bool IsRunning { get { return _ECRunning; } }

        /// <summary>
        /// Each count property returns the value cached at the last list change, not a fresh count
        /// from the SDK. For the live alarm number, read Alarms.Count.
        /// </summary>
        public int FaultsCount { get { if (EC != null) { return _FaultsCount; } else { return 0; } } }
        public int AlarmCount { get { if (EC != null) { return _AlarmCount; } else { return 0; } } }
        public int InterLockingCount { get { if (EC != null) { return _InterLockingCount; } else { return 0; } } }
        public int PreAlarmCount { get { if (EC != null) { return _PreAlarmCount; } else { return 0; } } }

        /// <summary>
        /// Returns the SDK's own live alarm collection, not a snapshot, so it can change while a
        /// caller iterates it. The list-change events carry separately built collections instead.
        /// After Terminate this returns null.
        /// </summary>
        public Collection<IAlarm> Alarms
        {
            get { if (EC != null) { return EC.Alarms; } else { return null; } }
        }

        #region EVENT追加
        /// <summary>
        /// AlarmListChanged arguments hold a full copy of the alarm list plus the SDK's
        /// ListChangedType, NewIndex and OldIndex, so a subscriber can rebuild its view from the
        /// copy alone.
        /// </summary>
        public delegate void AlarmListChangedEventHandler(object sender, AlarmListChangedEventArgs e);
        public event AlarmListChangedEventHandler AlarmListChanged;
        public delegate void AlarmFireExEventHandler(object sender, AlarmFireExEventArgs e);
        /// <summary>
        /// Raised only through OnAlarmFireEx.
        /// </summary>
        public event AlarmFireExEventHandler AlarmFireEx;
        /// <summary>
        /// AlarmCountChanged and PreAlarmCountChanged pass EventArgs.Empty. Subscribers read the
        /// new number from AlarmCount or PreAlarmCount on the sender.
        /// </summary>
        public event EventHandler AlarmCountChanged;
        public event EventHandler PreAlarmCountChanged;

        /// <summary>
        /// FaultListChanged arguments carry a copy of the fault list with the SDK's change type and
        /// indexes, but no host name.
        /// </summary>
        public delegate void FaultListChangedEventHandler(object sender, FaultListChangedEventArgs e);
        public event FaultListChangedEventHandler FaultListChanged;
        /// <summary>
        /// Raised with EventArgs.Empty only when the number of faults differs from the cached one;
        /// read FaultsCount for the value.
        /// </summary>
        public event EventHandler FaultCountChanged;

        /// <summary>
        /// ActiveInterlockingsChanged arguments carry an InterlockingActiveCollection copy of the
        /// SDK's active interlockings with the change type and indexes.
        /// </summary>
        public delegate void ActiveInterlockingsEventHandler(object sender, ActiveInterlockingsChangedEventArgs e);
        public event ActiveInterlockingsEventHandler ActiveInterlockingsChanged;
        /// <summary>
        /// Raised with EventArgs.Empty only when the number of active interlockings changes; read
        /// InterLockingCount for the value.
        /// </summary>
        public event EventHandler InterlockCountChanged;

        /// <summary>
        /// Log sink. The message string is passed as the sender argument and EventArgs is null, so
        /// subscribers must cast sender to string rather than read e.
        /// </summary>
        public event EventHandler onLogOutput;

        public delegate void ConnectStateChangedEventHandler(object sender, ConnectStateChangedEventArgs e);
        /// <summary>
        /// Raised with Connected true when the SDK reports a successful start. It is raised with
        /// Connected false on an internal error, or on a failed start when no connect-state event
        /// has been raised yet.
        /// </summary>
        public event ConnectStateChangedEventHandler ConnectStateChanged;

        #endregion

        /// <summary>
        /// When nobody subscribes to onLogOutput, messages are dropped; nothing in this method
        /// writes to Trace.
        /// </summary>
        void LogOutPut(string logMes)
        {
            if (onLogOutput != null)
            {
                onLogOutput(logMes, null);
            }
        }

        /// <summary>
        /// True until EventConnectStateChanged first runs, whether it reports connected or not.
        /// EC_OnClientStarted reads it so that a failed start is reported as disconnected only when
        /// no connect-state event has been raised before.
        /// </summary>
        private bool _f1stConnection = true;
        private string _HostName = string.Empty;

        /// <summary>
        /// Builds the SDK client at once but does not connect. UnitID, LicenseKey and OriginId can
        /// be set afterwards, before Start.
        /// </summary>
        public EBLNetClient(string argVersion, string argIPA, int argPort)
        {
            _HostName = argIPA;
            _Port = argPort;

            // Fallback version, kept when argVersion is null or empty, cannot be parsed, or names
            // no eVersion member.
            eVersion eVer = eVersion.V_4_112_X;
            try
            {
                // The text is read as two digits of major and three of minor. Example: "04112"
                // gives ToInt32("04") = 4 and ToInt32("112") = 112, so sVer becomes "V_4_112_X",
                // the same name as the default. Converting to int drops leading zeros so the built
                // text can match enum member names.
                if (!string.IsNullOrEmpty(argVersion))
                {
                    string sVer = "V_";
                    // A string shorter than five characters makes Substring throw, and non-numeric
                    // text makes ToInt32 throw. The catch below then keeps the default version.
                    sVer += System.Convert.ToInt32((argVersion.Substring(0, 2))).ToString();
                    sVer += "_";
                    sVer += System.Convert.ToInt32((argVersion.Substring(2, 3))).ToString();
                    sVer += "_X";
                    // Matching is by enum member name. A well-formed version with no matching
                    // member leaves eVer at the default without any trace line; only exceptions
                    // are traced.
                    foreach (eVersion iValue in Enum.GetValues(typeof(eVersion)))
                    {
                        if (iValue.ToString() == sVer)
                        {
                            eVer = iValue;
                            break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Written to System.Diagnostics.Trace because onLogOutput can have no handler yet:
                // nothing can subscribe before the constructor returns.
                Trace.WriteLine(ex.ToString());
            }
            // Like the catch above, this goes to Trace rather than onLogOutput for the same
            // reason.
            Trace.WriteLine("[Call]PEW.FSTE.IO.EBLClient.EBLClientFactory.CreateTCPIPEBLClient(" + eVer.ToString() + "," + argIPA.ToString() + "," + argPort.ToString() + ")");
            // Creates the TCP/IP client for the chosen version. Nothing connects until Start calls
            // EC.Start.
            EC = EBLClientFactory.CreateTCPIPEBLClient(eVer, argIPA, argPort);

            //  イベントハンドラの定義
            EC.Alarms.ListChanged += new ListChangedEventHandler(Alarms_ListChanged);
            // Of this first group, together with the Alarms subscription just above, all but
            // OnStringMessage lead to handlers that change this object's state or raise its
            // events. They are attached before Start, so the start result and the first list
            // changes have a handler when they arrive.
            EC.OnStringMessage += new StringMessage(EC_OnStringMessage);
            EC.Faults.ListChanged += new ListChangedEventHandler(Faults_ListChanged);
            EC.ActiveInterlockings.ListChanged += new ListChangedEventHandler(ActiveInterlockings_ListChanged);
            EC.OnClientStarted += new ClientStarted(EC_OnClientStarted);
            EC.OnInternalError += new InternalError(EC_OnInternalError);

            // The subscriptions from here on go to handlers further down that receive the SDK's
            // per-device and status callbacks. Terminate must remove each one with the same
            // delegate type and method.
            EC.Doors.ListChanged += new ListChangedEventHandler(Doors_ListChanged);
            EC.ServiceSignals.ListChanged += new ListChangedEventHandler(ServiceSignals_ListChanged);
            EC.OnFireAlarm += new FireAlarmEx(EC_OnFireAlarm);
            EC.PropertyChanged += new PropertyChangedEventHandler(EC_PropertyChanged);
            EC.OnAlarmDevicesFaultChanged += new StatusChanged(EC_OnAlarmDevicesFaultChanged);
            EC.OnAlarmDevicesKeyOff += new AlarmDevicesKey(EC_OnAlarmDevicesKeyOff);
            EC.OnAlarmDevicesKeyOn += new AlarmDevicesKey(EC_OnAlarmDevicesKeyOn);
            EC.OnAlarmDevicesOffChanged += new StatusChanged(EC_OnAlarmDevicesOffChanged);
            EC.OnAlarmPointDisabled += new AlarmPointDisabled(EC_OnAlarmPointDisabled);
            EC.OnAlarmPointReEnabled += new AlarmPointReEnabled(EC_OnAlarmPointReEnabled);
            EC.OnAlarmZoneDisabled += new AlarmZoneDisabled(EC_OnAlarmZoneDisabled);
            EC.OnAlarmZoneReEnabled += new AlarmZoneReEnabled(EC_OnAlarmZoneReEnabled);
            EC.OnAlertAnnunciationAcknowledge += new AlertAnnunciationAcknowledge(EC_OnAlertAnnunciationAcknowledge);
            EC.OnAlertAnnunciationActivatedChanged += new StatusChanged(EC_OnAlertAnnunciationActivatedChanged);
            EC.OnAlertAnnunciationDisabled += new AlertAnnunciation(EC_OnAlertAnnunciationDisabled);
            EC.OnAlertAnnunciationEnabled += new AlertAnnunciation(EC_OnAlertAnnunciationEnabled);
            EC.OnATRActivatedChanged += new StatusChanged(EC_OnATRActivatedChanged);
            EC.OnATRDisabledChanged += new StatusChanged(EC_OnATRDisabledChanged);
            EC.OnControlUnitExternalPWSFault += new ControlUnitExternalPWSFault(EC_OnControlUnitExternalPWSFault);
            EC.OnControlUnitFault += new ControlUnitFault(EC_OnControlUnitFault);
            EC.OnControlUnitInputFault += new ControlUnitInputFault(EC_OnControlUnitInputFault);
            EC.OnControlUnitOutputFault += new ControlUnitOutputFault(EC_OnControlUnitOutputFault);
            EC.OnControlUnitRelayOutputActivated += new ControlUnitOutputState(EC_OnControlUnitRelayOutputActivated);
            EC.OnControlUnitRelayOutputDisabled += new ControlUnitRelayOutputDisabled(EC_OnControlUnitRelayOutputDisabled);
            EC.OnControlUnitRelayOutputEnabled += new ControlUnitRelayOutputEnabled(EC_OnControlUnitRelayOutputEnabled);
            EC.OnControlUnitRelayOutputReset += new ControlUnitOutputState(EC_OnControlUnitRelayOutputReset);
            EC.OnControlUnitRestart += new ControlUnitRestart(EC_OnControlUnitRestart);
            EC.OnControlUnitVoltageOutputActivated += new ControlUnitOutputState(EC_OnControlUnitVoltageOutputActivated);
            EC.OnControlUnitVoltageOutputDisabled += new ControlUnitVoltageOutputDisabled(EC_OnControlUnitVoltageOutputDisabled);
            EC.OnControlUnitVoltageOutputEnabled += new ControlUnitVoltageOutputEnabled(EC_OnControlUnitVoltageOutputEnabled);
            EC.OnControlUnitVoltageOutputReset += new ControlUnitOutputState(EC_OnControlUnitVoltageOutputReset);
            EC.OnDisplayUnit1587Fault += new DisplayUnit1587Fault(EC_OnDisplayUnit1587Fault);
            EC.OnDisplayUnitDoorClosed += new DisplayUnitDoor(EC_OnDisplayUnitDoorClosed);
            EC.OnDisplayUnitDoorOpened += new DisplayUnitDoor(EC_OnDisplayUnitDoorOpened);
            EC.OnDisplayUnitFault += new DisplayUnitFault(EC_OnDisplayUnitFault);
            EC.OnEBL512BS4LoopDisconnected += new EBL512BS4LoopDisconnected(EC_OnEBL512BS4LoopDisconnected);
            EC.OnEBL512BS4LoopFault += new EBL512BS4LoopFault(EC_OnEBL512BS4LoopFault);
            EC.OnEBL512BS4LoopReconnected += new EBL512BS4LoopReconnected(EC_OnEBL512BS4LoopReconnected);
            EC.OnEBL512DisplayUnitDoorClosed += new EBL512DisplayUnitDoor(EC_OnEBL512DisplayUnitDoorClosed);
            EC.OnEBL512DisplayUnitDoorOpened += new EBL512DisplayUnitDoor(EC_OnEBL512DisplayUnitDoorOpened);
            EC.OnEBL512ExpansionBoardFault += new EBL512ExpansionBoardFault(EC_OnEBL512ExpansionBoardFault);
            EC.OnEBL512ExpansionBoardZoneLineInputFault += new EBL512ExpansionBoardZoneLineInputFault(EC_OnEBL512ExpansionBoardZoneLineInputFault);
            EC.OnEBL512ExternalFault += new ExternalFault(EC_OnEBL512ExternalFault);
            EC.OnEBL512FanControlFault += new EBL512FanControlFault(EC_OnEBL512FanControlFault);
            EC.OnEBL512LoopUnitZoneLineInputFault += new EBL512LoopUnitZoneLineInputFault(EC_OnEBL512LoopUnitZoneLineInputFault);
            EC.OnEBL512NMASTLoopFault += new EBL512NMASTLoopFault(EC_OnEBL512NMASTLoopFault);
            EC.OnExpansionBoardFault += new ExpansionBoardFault(EC_OnExpansionBoardFault);
            EC.OnExpansionBoardInputFault += new ExpansionBoardInputFault(EC_OnExpansionBoardInputFault);
            EC.OnExpansionBoardOutputActivated += new ExpansionBoardOutputState(EC_OnExpansionBoardOutputActivated);
            EC.OnExpansionBoardOutputDisabled += new ExpansionBoardOutputDisabled(EC_OnExpansionBoardOutputDisabled);
            EC.OnExpansionBoardOutputEnabled += new ExpansionBoardOutputEnabled(EC_OnExpansionBoardOutputEnabled);
            EC.OnExpansionBoardOutputFault += new ExpansionBoardOutputFault(EC_OnExpansionBoardOutputFault);
            EC.OnExpansionBoardOutputReset += new ExpansionBoardOutputState(EC_OnExpansionBoardOutputReset);
            EC.OnExpansionBoardZoneLineDisabled += new ExpansionBoardZoneLineDisabled(EC_OnExpansionBoardZoneLineDisabled);
            EC.OnExpansionBoardZoneLineEnabled += new ExpansionBoardZoneLineEnabled(EC_OnExpansionBoardZoneLineEnabled);
            EC.OnExternalFault += new ExternalFault(EC_OnExternalFault);
            EC.OnExternalProgrammableUnicodeFault += new ExternalProgrammableUnicodeFault(EC_OnExternalProgrammableUnicodeFault);
            EC.OnExtinguisherActivatedChanged += new StatusChanged(EC_OnExtinguisherActivatedChanged);
            EC.OnExtinguisherDisabledChanged += new StatusChanged(EC_OnExtinguisherDisabledChanged);
            EC.OnFanControlFault += new FanControlFault(EC_OnFanControlFault);
            EC.OnFireAlarmPointEncapsulatedReset += new FireAlarmPointReset(EC_OnFireAlarmPointEncapsulatedReset);
            EC.OnFireAlarmPointReset += new FireAlarmPointReset(EC_OnFireAlarmPointReset);
            EC.OnFireAlarmResetAll += new FireAlarmResetAll(EC_OnFireAlarmResetAll);
            EC.OnFireAlarmZoneEncapsulatedReset += new FireAlarmZoneReset(EC_OnFireAlarmZoneEncapsulatedReset);
            EC.OnFireAlarmZoneReset += new FireAlarmZoneReset(EC_OnFireAlarmZoneReset);
            EC.OnFireBrigadePanel1582Fault += new FireBrigadePanel1582Fault(EC_OnFireBrigadePanel1582Fault);
            EC.OnFTRActivatedChanged += new StatusChanged(EC_OnFTRActivatedChanged);
            EC.OnFTRDisabledChanged += new StatusChanged(EC_OnFTRDisabledChanged);
            EC.OnGeneralDisablementChanged += new StatusChanged(EC_OnGeneralDisablementChanged);
            EC.OnGeneralDoorOpenChanged += new StatusChanged(EC_OnGeneralDoorOpenChanged);
            EC.OnGeneralFaultChanged += new StatusChanged(EC_OnGeneralFaultChanged);
            EC.OnGeneralFireChanged += new StatusChanged(EC_OnGeneralFireChanged);
            EC.OnGeneralServiceSignalChanged += new StatusChanged(EC_OnGeneralServiceSignalChanged);
            EC.OnGlobalOutputTypeDisabled += new GlobalOutputTypeDisabled(EC_OnGlobalOutputTypeDisabled);
            EC.OnGlobalOutputTypeEnabled += new GlobalOutputTypeEnabled(EC_OnGlobalOutputTypeEnabled);
            EC.OnIncompatibleControlUnit += new IncompatibleControlUnit(EC_OnIncompatibleControlUnit);
            EC.OnInterlockingFault += new InterlockingFault(EC_OnInterlockingFault);
            EC.OnInterlockingInputActivated += new InterlockingStatus(EC_OnInterlockingInputActivated);
            EC.OnInterlockingInputDeActivated += new InterlockingStatus(EC_OnInterlockingInputDeActivated);
            EC.OnInterlockingOutputActivated += new InterlockingStatus(EC_OnInterlockingOutputActivated);
            EC.OnInterlockingOutputDeActivated += new InterlockingStatus(EC_OnInterlockingOutputDeActivated);
            EC.OnInterlockingOutputDisabled += new InterlockingOutputDisabled(EC_OnInterlockingOutputDisabled);
            EC.OnInterlockingOutputReEnabled += new InterlockingOutputReEnabled(EC_OnInterlockingOutputReEnabled);
            EC.OnIOMatrixBoardFault += new IOMatrixBoardFault(EC_OnIOMatrixBoardFault);
            EC.OnKeyCabinetFault += new KeyCabinetFault(EC_OnKeyCabinetFault);
            EC.OnLoopUnitFault += new LoopUnitFault(EC_OnLoopUnitFault);
            EC.OnLoopUnitInputFault += new LoopUnitInputFault(EC_OnLoopUnitInputFault);
            EC.OnLoopUnitOutputActivated += new LoopUnitOutputState(EC_OnLoopUnitOutputActivated);
            EC.OnLoopUnitOutputDisabled += new LoopUnitOutputDisabled(EC_OnLoopUnitOutputDisabled);
            EC.OnLoopUnitOutputEnabled += new LoopUnitOutputEnabled(EC_OnLoopUnitOutputEnabled);
            EC.OnLoopUnitOutputFault += new LoopUnitOutputFault(EC_OnLoopUnitOutputFault);
            EC.OnLoopUnitOutputReset += new LoopUnitOutputState(EC_OnLoopUnitOutputReset);
            EC.OnLoopUnitZoneLineDisabled += new LoopUnitZoneLineDisabled(EC_OnLoopUnitZoneLineDisabled);
            EC.OnLoopUnitZoneLineEnabled += new LoopUnitZoneLineEnabled(EC_OnLoopUnitZoneLineEnabled);
            EC.OnMainDoorClosed += new MainDoor(EC_OnMainDoorClosed);
            EC.OnMainDoorOpened += new MainDoor(EC_OnMainDoorOpened);
            EC.OnMultipleAlarmsChanged += new StatusChanged(EC_OnMultipleAlarmsChanged);
            EC.OnNMASTLoopDisconnected += new NMASTLoopDisconnected(EC_OnNMASTLoopDisconnected);
            EC.OnNMASTLoopFault += new NMASTLoopFault(EC_OnNMASTLoopFault);
            EC.OnNMASTLoopReconnected += new NMASTLoopReconnected(EC_OnNMASTLoopReconnected);
            EC.OnOnlyNotAckedFaultsChanged += new StatusChanged(EC_OnOnlyNotAckedFaultsChanged);
            EC.OnOutputTypeDisabled += new OutputTypeDisabled(EC_OnOutputTypeDisabled);
            EC.OnOutputTypeEnabled += new OutputTypeEnabled(EC_OnOutputTypeEnabled);
            EC.OnPowerOnChanged += new StatusChanged(EC_OnPowerOnChanged);
            EC.OnRestartFault += new RestartFault(EC_OnRestartFault);
            EC.OnRS232FaultStatus += new RS232FaultStatus(EC_OnRS232FaultStatus);
            EC.OnServiceSignalActivated += new ServiceSignal(EC_OnServiceSignalActivated);
            EC.OnServiceSignalDeActivated += new ServiceSignal(EC_OnServiceSignalDeActivated);
            EC.OnSSDVerifyResult += new SSDVerifyResult(EC_OnSSDVerifyResult);
            EC.OnSyncFinished += new Sync(EC_OnSyncFinished);
            EC.OnSyncStarted += new Sync(EC_OnSyncStarted);
            EC.OnSystemCommunicationFault += new SystemCommunicationFault(EC_OnSystemCommunicationFault);
            EC.OnTechnicalWarningActivated += new TechnicalWarningActivated(EC_OnTechnicalWarningActivated);
            EC.OnTechnicalWarningDeActivated += new TechnicalWarningDeActivated(EC_OnTechnicalWarningDeActivated);
            EC.OnTestModeActivated += new TestMode(EC_OnTestModeActivated);
            EC.OnTestModeActivatedChanged += new StatusChanged(EC_OnTestModeActivatedChanged);
            EC.OnTestModeDeActivated += new TestMode(EC_OnTestModeDeActivated);
            EC.OnVentilationActivatedChanged += new StatusChanged(EC_OnVentilationActivatedChanged);
            EC.TechnicalWarnings.ListChanged += new ListChangedEventHandler(TechnicalWarnings_ListChanged);
            EC.ZonesInTestMode.ListChanged += new ListChangedEventHandler(ZonesInTestMode_ListChanged);
        }

        /// <summary>
        /// Any SDK internal error is handled as a lost connection. It logs only the exception
        /// message, stops the client so IsRunning becomes false, and raises ConnectStateChanged
        /// with Connected false. Nothing here restarts the client. Because EventConnectStateChanged
        /// clears _f1stConnection, later failed starts raise no further disconnected event.
        /// </summary>
        void EC_OnInternalError(Exception X)
        {
            LogOutPut("[FIRE:EBLNET-SDK]EC_OnInternalError:" + X.Message);
            Stop();
            EventConnectStateChanged(false);
        }

        void EC_OnFireAlarm(DateTime dt, bool sync, int zone, int address, TechnicalNumber technicalNumber, eAlarmState state, eAlarmSource source, int algorithm)
        {
        }

        /// <summary>
        /// Raising helper for AlarmFireEx. The null check skips the call when no handler is
        /// attached, and being protected virtual it lets a subclass intercept the event.
        /// </summary>
        protected virtual void OnAlarmFireEx(AlarmFireExEventArgs e)
        {
            if (AlarmFireEx != null)
            {
                AlarmFireEx(this, e);
            }
        }

        void EC_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Receives the SDK's answer to Start. Failed and InvalidLicense both stop the client.
        /// StartedSucessfully marks the client running and reports it connected. Any other
        /// eStartResult value is ignored and leaves IsRunning unchanged.
        /// </summary>
        void EC_OnClientStarted(eStartResult result, object resultdata)
        {
            if ((result == eStartResult.Failed) ||
                (result == eStartResult.InvalidLicense))
            {
                if (result == eStartResult.Failed)
                {
                    LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() +  "]:EC_OnClientStarted: Failed.");
                }
                else if (result == eStartResult.InvalidLicense)
                {
                    LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:EC_OnClientStarted: InvalidLicense.");
                }
                // Stop sets IsRunning false even though the client never reached the running
                // state, so commands issued meanwhile stay ignored.
                Stop();

                //　1回目の接続時だけ接続状態を戻す。
                //　一度正常起動したらそれ以降は不正な常態にならないこともないので。。
                if (_f1stConnection)
                {
                    // Example: the first Start fails while _f1stConnection is still true, so
                    // ConnectStateChanged(false) is raised and the flag is cleared. A later retry
                    // that also fails raises nothing, so the subscriber keeps the disconnected
                    // state it already has. Only a later success produces a new event.
                    EventConnectStateChanged(false);
                }
            }
            else if (result == eStartResult.StartedSucessfully)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:EC_OnClientStarted: StartedSucessfully");
                // IsRunning is set before ConnectStateChanged is raised, so a subscriber reacting
                // to Connected true can already issue reset and acknowledge commands without them
                // being ignored.
                _ECRunning = true;
                EventConnectStateChanged(true);
            }
        }

        /// <summary>
        /// Shared by the start callback and the internal-error handler. It builds the arguments
        /// from UnitID and the connected flag and catches exceptions thrown by subscribers, logging
        /// them instead of letting them reach the SDK callback.
        /// </summary>
        private void EventConnectStateChanged(bool connected)
        {
            try
            {
                // Cleared on every call, whatever the connected value, and before raising, so the
                // flag is off even if a subscriber throws.
                _f1stConnection = false;
                ConnectStateChangedEventArgs data = new ConnectStateChangedEventArgs();
                data.UnitID = this.UnitID;
                data.Connected = connected;
                OnConnectStateChanged(data);
            }
            catch (Exception ex)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Raising helper; the null check skips the call when no handler is attached, and a
        /// subclass can override it to intercept the event.
        /// </summary>
        protected virtual void OnConnectStateChanged(ConnectStateChangedEventArgs e)
        {
            if (ConnectStateChanged != null)
            {
                ConnectStateChanged(this, e);
            }
        }

        /// <summary>
        /// Runs on every change the SDK makes to its alarm list. It logs twice through onLogOutput,
        /// updates the cached alarm count, raises AlarmListChanged with a snapshot, and then
        /// recomputes the pre-alarm count.
        /// </summary>
        void Alarms_ListChanged(object sender, ListChangedEventArgs e)
        {
            LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:Alarms_ListChanged() called");

            // With no client there is nothing to count, so the change is only logged.
            if (EC != null)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:Alarms_ListChanged:Count=" + EC.Alarms.Count.ToString());
                SetAlarmCount(EC.Alarms.Count);
                // The count is stored before the snapshot event, so AlarmCount already shows the
                // new number inside AlarmListChanged handlers. This call is outside
                // EventAlarmListChanged's try, so an exception from an AlarmCountChanged
                // subscriber is not caught here.
                EventAlarmListChanged(e);
            }

        }

        /// <summary>
        /// Builds the AlarmListChanged arguments and counts pre-alarms in the same pass over
        /// EC.Alarms. Exceptions from the loop or from subscribers are logged and not rethrown.
        /// </summary>
        void EventAlarmListChanged(ListChangedEventArgs e)
        {
            try
            {
                
                AlarmListChangedEventArgs alarmListChangedData = new AlarmListChangedEventArgs();
                // A new Collection is filled item by item, so later SDK changes to which alarms
                // are in EC.Alarms do not change the list subscribers received, unlike the live
                // Alarms property.
                alarmListChangedData.Alarms = new Collection<IAlarm>();
                int nPreAlarmCount = 0;

                foreach (IAlarm itm in EC.Alarms)
                {
                    alarmListChangedData.Alarms.Add(itm);
                    // Counted states: Pre, PreWithTwoHigh, PreWithOneHigh, PreWithNoHigh and
                    // RecheckAlarm. Example: three alarms in states Pre, RecheckAlarm and any
                    // other state give nPreAlarmCount 2 while AlarmCount is 3.
                    if ((itm.State == eAlarmState.Pre) ||
                        (itm.State == eAlarmState.PreWithTwoHigh) ||
                        (itm.State == eAlarmState.PreWithOneHigh) ||
                        (itm.State == eAlarmState.PreWithNoHigh) ||
                        (itm.State == eAlarmState.RecheckAlarm))
                    {
                        nPreAlarmCount ++;
                    }
                }
                // NewIndex and OldIndex refer to positions in EC.Alarms. They line up with the
                // snapshot because it was filled in the same order.
                alarmListChangedData.UnitID = this.UnitID;
                alarmListChangedData.list_ListChangedType = e.ListChangedType;
                alarmListChangedData.list_NewIndex = e.NewIndex;
                alarmListChangedData.list_OldIndex = e.OldIndex;
                // Only the alarm arguments carry the host; fault and interlocking arguments
                // identify the unit by UnitID alone.
                alarmListChangedData.FireUnitIPA = this.HostName;
                OnAlarmListChanged(alarmListChangedData);

                // Updated after AlarmListChanged subscribers have run, so PreAlarmCount still
                // shows the old value inside them and PreAlarmCountChanged comes last. The call
                // sits inside the try, so a subscriber exception skips this update until the next
                // alarm list change.
                SetPreAlarmCount(nPreAlarmCount);
            }
            catch (Exception ex)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:Exception:" + ex.Message);
            }
        }

        /// <summary>
        /// Raising helper for AlarmListChanged; the null check skips the call when nobody is
        /// attached, and a subclass can override it.
        /// </summary>
        protected virtual void OnAlarmListChanged(AlarmListChangedEventArgs e)
        {
            if (AlarmListChanged != null)
            {
                AlarmListChanged(this, e);
            }
        }

        /// <summary>
        /// Raises AlarmCountChanged only when the number differs. Example: a change that replaces
        /// one of two alarms leaves the count at 2, so AlarmListChanged fires but AlarmCountChanged
        /// does not.
        /// </summary>
        private void SetAlarmCount(int iAlarmCount)
        {
            if (_AlarmCount != iAlarmCount)
            {
                _AlarmCount = iAlarmCount;
                OnAlarmCountChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raising helper; subscribers get EventArgs.Empty and read AlarmCount themselves.
        /// </summary>
        protected virtual void OnAlarmCountChanged(EventArgs e)
        {
            if (AlarmCountChanged != null)
            {
                AlarmCountChanged(this, e);
            }
        }

        /// <summary>
        /// Uses the same change-only rule. Example: the only pre-alarm moving to a state outside
        /// the five counted ones takes the count from 1 to 0 and fires PreAlarmCountChanged, even
        /// though AlarmCount stays the same.
        /// </summary>
        private void SetPreAlarmCount(int iPreAlarmCount)
        {
            if (_PreAlarmCount != iPreAlarmCount)
            {
                _PreAlarmCount = iPreAlarmCount;
                OnPreAlarmCountChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raising helper; subscribers get EventArgs.Empty and read PreAlarmCount themselves.
        /// </summary>
        protected virtual void OnPreAlarmCountChanged(EventArgs e)
        {
            if (PreAlarmCountChanged != null)
            {
                PreAlarmCountChanged(this, e);
            }
        }

        /// <summary>
        /// FaultリストChangedのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Faults_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Follows the same flow as the alarm path: log, update the cached fault count, then
            // raise FaultListChanged with a snapshot. Faults have no sub-count, so nothing runs
            // after the event.
            LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:Faults_ListChanged() called");
            if (EC != null)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:Faults_ListChanged Count=" + EC.Faults.Count.ToString());
                // Stored before the snapshot event, so FaultsCount is already current inside
                // FaultListChanged handlers. An exception from a FaultCountChanged subscriber is
                // outside the try in EventFaultListChanged.
                SetFaultCount(EC.Faults.Count);
                EventFaultListChanged(e);
            }
        }

        /// <summary>
        /// Copies EC.Faults into a new collection and raises FaultListChanged. Exceptions from the
        /// copy or from subscribers are logged and not rethrown.
        /// </summary>
        private void EventFaultListChanged(ListChangedEventArgs e)
        {
            try
            {
                FaultListChangedEventArgs faultListChangedData = new FaultListChangedEventArgs();
                faultListChangedData.Faults = new Collection<IFault>();
                // Filled in the SDK's order, so the copied NewIndex and OldIndex point at the same
                // entries in this copy.
                foreach (IFault itm in EC.Faults)
                {
                    faultListChangedData.Faults.Add(itm);
                }
                faultListChangedData.UnitID = this.UnitID;
                faultListChangedData.list_ListChangedType = e.ListChangedType;
                faultListChangedData.list_NewIndex = e.NewIndex;
                faultListChangedData.list_OldIndex = e.OldIndex;
                OnFaultListChanged(faultListChangedData);
            }
            catch (Exception ex)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:Exception:" + ex.Message);
            }
        }
        /// <summary>
        /// Raising helper for FaultListChanged; the null check skips it when nobody is attached.
        /// </summary>
        protected virtual void OnFaultListChanged(FaultListChangedEventArgs e)
        {
            if (FaultListChanged != null)
            {
                FaultListChanged(this, e);
            }
        }

        /// <summary>
        /// Raises FaultCountChanged only when the number of faults differs from the cached value;
        /// replacing one fault with another raises nothing here.
        /// </summary>
        private void SetFaultCount(int iFaultCount)
        {
            if (_FaultsCount != iFaultCount)
            {
                _FaultsCount = iFaultCount;
                OnFaultCountChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raising helper; subscribers get EventArgs.Empty and read FaultsCount themselves.
        /// </summary>
        protected virtual void OnFaultCountChanged(EventArgs e)
        {
            if (FaultCountChanged != null)
            {
                FaultCountChanged(this, e);
            }
        }

        /// <summary>
        /// Same flow as the alarm and fault paths, for the SDK's list of active interlockings: log,
        /// update the cached count, then raise ActiveInterlockingsChanged with a snapshot.
        /// </summary>
        void ActiveInterlockings_ListChanged(object sender, ListChangedEventArgs e)
        {
            LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:ActiveInterlockings_ListChanged() called");
            if (EC != null)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:ActiveInterlockings_ListChanged Count=" + EC.ActiveInterlockings.Count.ToString());
                // Stored before the snapshot event, so InterLockingCount is already current inside
                // ActiveInterlockingsChanged handlers.
                SetInterlockCount(EC.ActiveInterlockings.Count);
                EventActiveInterlockingsChanged(e);
            }
        }
        /// <summary>
        /// Copies the active interlockings into a new InterlockingActiveCollection and raises the
        /// event. Exceptions from the copy or from subscribers are logged and not rethrown.
        /// </summary>
        private void EventActiveInterlockingsChanged(ListChangedEventArgs e)
        {
            try
            {
                ActiveInterlockingsChangedEventArgs activeInterlockingsChangedData = new ActiveInterlockingsChangedEventArgs();
                activeInterlockingsChangedData.ActiveInterlockings = new InterlockingActiveCollection();
                // The foreach casts each element to InterlockingActive. An element of another type
                // would throw InvalidCastException, which the catch below logs, and then no event
                // is raised for that change.
                foreach (InterlockingActive itm in EC.ActiveInterlockings)
                {
                    activeInterlockingsChangedData.ActiveInterlockings.Add(itm);
                }
                activeInterlockingsChangedData.UnitID = this.UnitID;
                activeInterlockingsChangedData.list_ListChangedType = e.ListChangedType;
                activeInterlockingsChangedData.list_NewIndex = e.NewIndex;
                activeInterlockingsChangedData.list_OldIndex = e.OldIndex;
                OnActiveInterlockingsChanged(activeInterlockingsChangedData);
            }
            catch (Exception ex)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]:Exception:" + ex.Message);
            }
        }
        /// <summary>
        /// Raising helper for ActiveInterlockingsChanged; the null check skips it when nobody is
        /// attached.
        /// </summary>
        protected virtual void OnActiveInterlockingsChanged(ActiveInterlockingsChangedEventArgs e)
        {
            if(ActiveInterlockingsChanged != null)
            {
                ActiveInterlockingsChanged(this, e);
            }
        }

        /// <summary>
        /// Raises InterlockCountChanged only when the number of active interlockings differs from
        /// the cached value.
        /// </summary>
        private void SetInterlockCount(int iInterlockCount)
        {
            if (_InterLockingCount != iInterlockCount)
            {
                _InterLockingCount = iInterlockCount;
                OnInterlockCountChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raising helper; subscribers get EventArgs.Empty and read InterLockingCount themselves.
        /// </summary>
        protected virtual void OnInterlockCountChanged(EventArgs e)
        {
            if (InterlockCountChanged != null)
            {
                InterlockCountChanged(this, e);
            }
        }

        /// <summary>
        /// The handlers from here to ServiceSignals_ListChanged are the remaining targets attached
        /// in the constructor and detached in Terminate. Each signature must match the SDK delegate
        /// type named in those lines.
        /// </summary>
        void EC_OnStringMessage(string infostring)
        {
        }

        void ZonesInTestMode_ListChanged(object sender, ListChangedEventArgs e)
        {
        }

        void TechnicalWarnings_ListChanged(object sender, ListChangedEventArgs e)
        {
        }

        void EC_OnVentilationActivatedChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnTestModeDeActivated(DateTime dt, bool sync, int zone)
        {
        }

        void EC_OnTestModeActivatedChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnTestModeActivated(DateTime dt, bool sync, int zone)
        {
        }

        void EC_OnTechnicalWarningDeActivated(DateTime dt, bool sync, int id)
        {
        }

        void EC_OnTechnicalWarningActivated(DateTime dt, bool sync, int id, string text)
        {
        }

        void EC_OnSystemCommunicationFault(DateTime dt, bool sync, FaultState faultState, int fromcontrolunit, int tocontrolunit, int network)
        {
        }

        void EC_OnSyncStarted(DateTime dt, int controlunit)
        {
        }

        void EC_OnSyncFinished(DateTime dt, int controlunit)
        {
        }

        void EC_OnSSDVerifyResult(DateTime dt, List<SSDVerifyResultRecord> records)
        {
        }

        void EC_OnServiceSignalDeActivated(DateTime dt, bool sync, TechnicalNumber techno, int zone, int address)
        {
        }

        void EC_OnServiceSignalActivated(DateTime dt, bool sync, TechnicalNumber techno, int zone, int address)
        {
        }

        void EC_OnRS232FaultStatus(DateTime dt, bool fault)
        {
        }

        void EC_OnPowerOnChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnOutputTypeEnabled(DateTime dt, int controlunit, eOutputType type)
        {
        }

        void EC_OnOutputTypeDisabled(DateTime dt, bool sync, int controlunit, eOutputType type)
        {
        }

        void EC_OnOnlyNotAckedFaultsChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnNMASTLoopReconnected(DateTime dt, int controlunit, int loop)
        {
        }

        void EC_OnNMASTLoopFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int loop, int fromSCI, int toSCI, eLoopFaultType faultType)
        {
        }

        void EC_OnNMASTLoopDisconnected(DateTime dt, bool sync, int controlunit, int loop)
        {
        }

        void EC_OnMultipleAlarmsChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnMainDoorOpened(DateTime dt, bool sync, int controlunit)
        {
        }

        void EC_OnMainDoorClosed(DateTime dt, bool sync, int controlunit)
        {
        }

        void EC_OnLoopUnitZoneLineEnabled(DateTime dt, TechnicalNumber techno, int input)
        {
        }

        void EC_OnLoopUnitZoneLineDisabled(DateTime dt, bool sync, TechnicalNumber techno, int input)
        {
        }

        void EC_OnLoopUnitOutputReset(DateTime dt, TechnicalNumber T, int output)
        {
        }

        void EC_OnLoopUnitOutputFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber techno, int output, eOutputType type)
        {
        }

        void EC_OnLoopUnitOutputEnabled(DateTime dt, TechnicalNumber techno, int output)
        {
        }

        void EC_OnLoopUnitOutputDisabled(DateTime dt, bool sync, TechnicalNumber techno, int output)
        {
        }

        void EC_OnLoopUnitOutputActivated(DateTime dt, TechnicalNumber T, int output)
        {
        }

        void EC_OnLoopUnitInputFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber techno, int input)
        {
        }

        void EC_OnLoopUnitFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber technicalNumber, int zone, int address, eOutputTypeFlags deviceTypeFlags, eLoopUnitFaultType faultType)
        {
        }

        void EC_OnKeyCabinetFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int keycabinetnumber)
        {
        }

        void EC_OnIOMatrixBoardFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int loop, int board, eIOMatrixBoardFaultType type)
        {
        }

        void EC_OnInterlockingOutputReEnabled(DateTime dt, int area, int point)
        {
        }

        void EC_OnInterlockingOutputDisabled(DateTime dt, bool sync, int area, int point)
        {
        }

        void EC_OnInterlockingOutputDeActivated(DateTime dt, bool sync, int area, int point, bool affectbuzzer, bool inputactive, DateTime inputactivetime, bool outputactive, DateTime outputactivetime)
        {
        }

        void EC_OnInterlockingOutputActivated(DateTime dt, bool sync, int area, int point, bool affectbuzzer, bool inputactive, DateTime inputactivetime, bool outputactive, DateTime outputactivetime)
        {
        }

        void EC_OnInterlockingInputDeActivated(DateTime dt, bool sync, int area, int point, bool affectbuzzer, bool inputactive, DateTime inputactivetime, bool outputactive, DateTime outputactivetime)
        {
        }

        void EC_OnInterlockingInputActivated(DateTime dt, bool sync, int area, int point, bool affectbuzzer, bool inputactive, DateTime inputactivetime, bool outputactive, DateTime outputactivetime)
        {
        }

        void EC_OnInterlockingFault(DateTime dt, bool sync, FaultState faultState, int area, int point, bool inputactive)
        {
        }

        void EC_OnIncompatibleControlUnit(int controlunit)
        {
        }

        void EC_OnGlobalOutputTypeEnabled(DateTime dt, eOutputType type)
        {
        }

        void EC_OnGlobalOutputTypeDisabled(DateTime dt, bool sync, eOutputType type)
        {
        }

        void EC_OnGeneralServiceSignalChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnGeneralFireChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnGeneralFaultChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnGeneralDoorOpenChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnGeneralDisablementChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnFTRDisabledChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnFTRActivatedChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnFireBrigadePanel1582Fault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int displayunit)
        {
        }

        void EC_OnFireAlarmZoneReset(DateTime dt, int zone)
        {
        }

        void EC_OnFireAlarmZoneEncapsulatedReset(DateTime dt, int zone)
        {
        }

        void EC_OnFireAlarmResetAll(DateTime dt)
        {
        }

        void EC_OnFireAlarmPointReset(DateTime dt, int zone, int address)
        {
        }

        void EC_OnFireAlarmPointEncapsulatedReset(DateTime dt, int zone, int address)
        {
        }

        void EC_OnFanControlFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber technicalNumber, int fan)
        {
        }

        void EC_OnExtinguisherDisabledChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnExtinguisherActivatedChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnExternalProgrammableUnicodeFault(DateTime dt, bool sync, FaultState faultState, int faultnumber, string text)
        {
        }

        void EC_OnExternalFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int faultnumber)
        {
        }

        void EC_OnExpansionBoardZoneLineEnabled(DateTime dt, int controlunit, int board, int input)
        {
        }

        void EC_OnExpansionBoardZoneLineDisabled(DateTime dt, bool sync, int controlunit, int board, int input)
        {
        }
        
        void EC_OnExpansionBoardOutputReset(DateTime dt, int controlunit, int board, int output)
        {
        }

        void EC_OnExpansionBoardOutputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int output, eOutputTypeFlags typeFlags)
        {
        }
        
        void EC_OnExpansionBoardOutputEnabled(DateTime dt, int controlunit, int board, int output)
        {
        }

        void EC_OnExpansionBoardOutputDisabled(DateTime dt, bool sync, int controlunit, int board, int output)
        {
        }

        void EC_OnExpansionBoardOutputActivated(DateTime dt, int controlunit, int board, int output)
        {
        }

        void EC_OnExpansionBoardInputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int input, int zone, int address)
        {
        }

        void EC_OnExpansionBoardFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, eOutputTypeFlags deviceTypeBits, eNMASTExpansionBoardFaultType faultType)
        {
        }

        void EC_OnEBL512NMASTLoopFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int loop, int fromsci, int tosci, int zone, int address, eEBL512LoopFaultType faulttype)
        {
        }

        void EC_OnEBL512LoopUnitZoneLineInputFault(DateTime dt, bool sync, FaultState faultState, TechnicalNumber techno, int zone, int address, eEBL512LoopFaultType faulttype)
        {
        }

        void EC_OnEBL512FanControlFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int fan)
        {
        }

        void EC_OnEBL512ExternalFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int faultnumber)
        {
        }

        void EC_OnEBL512ExpansionBoardZoneLineInputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int input, int zone, int address, eEBL512LoopFaultType faulttype)
        {
        }

        void EC_OnEBL512ExpansionBoardFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, eEBL512ExpansionBoardFaultType faultType)
        {
        }

        void EC_OnEBL512DisplayUnitDoorOpened(DateTime dt, bool sync, int controlunit, int board, int displayunit, bool is1587DisplayUnit)
        {
        }

        void EC_OnEBL512DisplayUnitDoorClosed(DateTime dt, bool sync, int controlunit, int board, int displayunit, bool is1587DisplayUnit)
        {
        }

        void EC_OnEBL512BS4LoopReconnected(DateTime dt, int controlunit, int board, int loop)
        {
        }

        void EC_OnEBL512BS4LoopFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int loop, int board, int zone, int address, eEBL512LoopFaultType faulttype)
        {
        }

        void EC_OnEBL512BS4LoopDisconnected(DateTime dt, bool sync, int controlunit, int board, int loop)
        {
        }

        void EC_OnDisplayUnitFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int displayunit, eDUFaultType faultType)
        {
        }

        void EC_OnDisplayUnitDoorOpened(DateTime dt, bool sync, int controlunit, int displayunit)
        {
        }

        void EC_OnDisplayUnitDoorClosed(DateTime dt, bool sync, int controlunit, int displayunit)
        {
        }

        void EC_OnDisplayUnit1587Fault(DateTime dt, bool sync, FaultState faultState, int controlunit, int board, int displayunit, e1587DUFaultType faultType)
        {
        }

        void EC_OnControlUnitVoltageOutputReset(DateTime dt, int controlunit, int output)
        {
        }

        void EC_OnControlUnitVoltageOutputEnabled(DateTime dt, int controlunit, int output)
        {
        }

        void EC_OnControlUnitVoltageOutputDisabled(DateTime dt, bool sync, int controlunit, int output)
        {
        }

        void EC_OnControlUnitVoltageOutputActivated(DateTime dt, int controlunit, int output)
        {
        }

        void EC_OnControlUnitRelayOutputReset(DateTime dt, int controlunit, int output)
        {
        }

        void EC_OnControlUnitRelayOutputEnabled(DateTime dt, int controlunit, int output)
        {
        }

        void EC_OnControlUnitRelayOutputDisabled(DateTime dt, bool sync, int controlunit, int output)
        {
        }

        void EC_OnControlUnitRelayOutputActivated(DateTime dt, int controlunit, int output)
        {
        }

        void EC_OnControlUnitOutputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int output, eOutputType type)
        {
        }

        void EC_OnControlUnitInputFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int input)
        {
        }

        void EC_OnControlUnitExternalPWSFault(DateTime dt, bool sync, FaultState faultState, int controlunit, int pwsoutput)
        {
        }

        void EC_OnATRDisabledChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnATRActivatedChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnAlertAnnunciationEnabled(DateTime dt, bool sync, int controlunit)
        {
        }

        void EC_OnAlertAnnunciationDisabled(DateTime dt, bool sync, int controlunit)
        {
        }

        void EC_OnAlertAnnunciationActivatedChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnAlertAnnunciationAcknowledge(DateTime dt)
        {
        }

        void EC_OnAlarmZoneReEnabled(DateTime dt, int zone, eDisableReason reason)
        {
        }

        void EC_OnAlarmZoneDisabled(DateTime dt, bool sync, int zone, eDisableReason reason, bool autoReEnable, int autoReEnableHour, int autoReEnableMinute)
        {
        }

        void EC_OnAlarmPointReEnabled(DateTime dt, int zone, int address, eDisableReason reason)
        {
        }

        void EC_OnAlarmPointDisabled(DateTime dt, bool sync, int zone, int address, eDisableReason reason, bool autoReEnable, int autoReEnableHour, int autoReEnableMinute)
        {
        }

        void EC_OnAlarmDevicesOffChanged(DateTime dt, bool newstatus)
        {
        }

        void EC_OnAlarmDevicesKeyOn(DateTime dt)
        {
        }

        void EC_OnAlarmDevicesKeyOff(DateTime dt)
        {
        }

        void EC_OnAlarmDevicesFaultChanged(DateTime dt, bool newstatus)
        {
        }

        void Doors_ListChanged(object sender, ListChangedEventArgs e)
        {
        }

        void EC_OnRestartFault(DateTime dt, bool sync, FaultState faultState, int controlunit, eRestartCause cause, uint address)
        {
        }

        void EC_OnControlUnitRestart(DateTime dt, int controlunit)
        {
        }

        void EC_OnControlUnitFault(DateTime dt, bool sync, FaultState faultState, int controlunit, eControlUnitFaultType faultType)
        {
        }

        void ServiceSignals_ListChanged(object sender, ListChangedEventArgs e)
        {
        }

        /// <summary>
        /// Returns true as soon as the connect request is handed to the SDK, not when the unit is
        /// connected. The outcome arrives later through EC_OnClientStarted, which sets IsRunning
        /// and raises ConnectStateChanged.
        /// </summary>
        public bool Start()
        {
            if (EC != null)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + this.UnitID.ToString() + "] Start connect to " + HostName + ":" + Port.ToString());
                // IsRunning keeps its current value here; only the start callback sets it true.
                EC.Start();
                return true;
            }
            // Reached only after Terminate, since a constructed instance always holds a client
            // until then. Here Start returns false and makes sure IsRunning is false.
            _ECRunning = false;
            return false;
        }

        /// <summary>
        /// Called by users of this class and internally by the start-failure and internal-error
        /// handlers. It returns false only when the client is gone. Stop raises no
        /// ConnectStateChanged and leaves the cached counts and _f1stConnection as they are, so a
        /// later Start reuses the same client and subscriptions.
        /// </summary>
        public bool Stop()
        {
            if (EC != null)
            {
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + this.UnitID.ToString() + "] Stop. " + HostName + ":" + Port.ToString());
                EC.Stop();
                // Cleared right after EC.Stop, so commands are refused from here on, even before
                // the SDK finishes stopping.
                _ECRunning = false;
                return true;
            }
            _ECRunning = false;
            return false;
        }

        /// <summary>
        /// Final teardown: stops the client, detaches the constructor's handlers and drops the
        /// client reference. Afterwards Start returns false, counts read 0 and Alarms returns null.
        /// A second call returns at once.
        /// </summary>
        public void Terminate()
        {
            if (EC == null)
            {
                return;
            }
            LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + this.UnitID.ToString() + "] Called Terminate.");


            // Stop logs and sets IsRunning false before any handler is detached.
            Stop();

            // Each removal builds a new delegate. A C# event removes a handler that compares equal
            // by target and method, so these lines undo the matching += lines in the constructor.
            EC.OnStringMessage -= new StringMessage(EC_OnStringMessage);
            EC.Faults.ListChanged -= new ListChangedEventHandler(Faults_ListChanged);
            EC.Alarms.ListChanged -= new ListChangedEventHandler(Alarms_ListChanged);
            EC.ActiveInterlockings.ListChanged -= new ListChangedEventHandler(ActiveInterlockings_ListChanged);
            EC.OnClientStarted -= new ClientStarted(EC_OnClientStarted);
            EC.OnInternalError -= new InternalError(EC_OnInternalError);
            EC.PropertyChanged -= new PropertyChangedEventHandler(EC_PropertyChanged);
            EC.OnFireAlarm -= new FireAlarmEx(EC_OnFireAlarm);

            EC.Doors.ListChanged -= new ListChangedEventHandler(Doors_ListChanged);
            EC.ServiceSignals.ListChanged -= new ListChangedEventHandler(ServiceSignals_ListChanged);
            EC.OnFireAlarm -= new FireAlarmEx(EC_OnFireAlarm);
            EC.PropertyChanged -= new PropertyChangedEventHandler(EC_PropertyChanged);
            EC.OnAlarmDevicesFaultChanged -= new StatusChanged(EC_OnAlarmDevicesFaultChanged);
            EC.OnAlarmDevicesKeyOff -= new AlarmDevicesKey(EC_OnAlarmDevicesKeyOff);
            EC.OnAlarmDevicesKeyOn -= new AlarmDevicesKey(EC_OnAlarmDevicesKeyOn);
            EC.OnAlarmDevicesOffChanged -= new StatusChanged(EC_OnAlarmDevicesOffChanged);
            EC.OnAlarmPointDisabled -= new AlarmPointDisabled(EC_OnAlarmPointDisabled);
            EC.OnAlarmPointReEnabled -= new AlarmPointReEnabled(EC_OnAlarmPointReEnabled);
            EC.OnAlarmZoneDisabled -= new AlarmZoneDisabled(EC_OnAlarmZoneDisabled);
            EC.OnAlarmZoneReEnabled -= new AlarmZoneReEnabled(EC_OnAlarmZoneReEnabled);
            EC.OnAlertAnnunciationAcknowledge -= new AlertAnnunciationAcknowledge(EC_OnAlertAnnunciationAcknowledge);
            EC.OnAlertAnnunciationActivatedChanged -= new StatusChanged(EC_OnAlertAnnunciationActivatedChanged);
            EC.OnAlertAnnunciationDisabled -= new AlertAnnunciation(EC_OnAlertAnnunciationDisabled);
            EC.OnAlertAnnunciationEnabled -= new AlertAnnunciation(EC_OnAlertAnnunciationEnabled);
            EC.OnATRActivatedChanged -= new StatusChanged(EC_OnATRActivatedChanged);
            EC.OnATRDisabledChanged -= new StatusChanged(EC_OnATRDisabledChanged);
            EC.OnControlUnitExternalPWSFault -= new ControlUnitExternalPWSFault(EC_OnControlUnitExternalPWSFault);
            EC.OnControlUnitFault -= new ControlUnitFault(EC_OnControlUnitFault);
            EC.OnControlUnitInputFault -= new ControlUnitInputFault(EC_OnControlUnitInputFault);
            EC.OnControlUnitOutputFault -= new ControlUnitOutputFault(EC_OnControlUnitOutputFault);
            EC.OnControlUnitRelayOutputActivated -= new ControlUnitOutputState(EC_OnControlUnitRelayOutputActivated);
            EC.OnControlUnitRelayOutputDisabled -= new ControlUnitRelayOutputDisabled(EC_OnControlUnitRelayOutputDisabled);
            EC.OnControlUnitRelayOutputEnabled -= new ControlUnitRelayOutputEnabled(EC_OnControlUnitRelayOutputEnabled);
            EC.OnControlUnitRelayOutputReset -= new ControlUnitOutputState(EC_OnControlUnitRelayOutputReset);
            EC.OnControlUnitRestart -= new ControlUnitRestart(EC_OnControlUnitRestart);
            EC.OnControlUnitVoltageOutputActivated -= new ControlUnitOutputState(EC_OnControlUnitVoltageOutputActivated);
            EC.OnControlUnitVoltageOutputDisabled -= new ControlUnitVoltageOutputDisabled(EC_OnControlUnitVoltageOutputDisabled);
            EC.OnControlUnitVoltageOutputEnabled -= new ControlUnitVoltageOutputEnabled(EC_OnControlUnitVoltageOutputEnabled);
            EC.OnControlUnitVoltageOutputReset -= new ControlUnitOutputState(EC_OnControlUnitVoltageOutputReset);
            EC.OnDisplayUnit1587Fault -= new DisplayUnit1587Fault(EC_OnDisplayUnit1587Fault);
            EC.OnDisplayUnitDoorClosed -= new DisplayUnitDoor(EC_OnDisplayUnitDoorClosed);
            EC.OnDisplayUnitDoorOpened -= new DisplayUnitDoor(EC_OnDisplayUnitDoorOpened);
            EC.OnDisplayUnitFault -= new DisplayUnitFault(EC_OnDisplayUnitFault);
            EC.OnEBL512BS4LoopDisconnected -= new EBL512BS4LoopDisconnected(EC_OnEBL512BS4LoopDisconnected);
            EC.OnEBL512BS4LoopFault -= new EBL512BS4LoopFault(EC_OnEBL512BS4LoopFault);
            EC.OnEBL512BS4LoopReconnected -= new EBL512BS4LoopReconnected(EC_OnEBL512BS4LoopReconnected);
            EC.OnEBL512DisplayUnitDoorClosed -= new EBL512DisplayUnitDoor(EC_OnEBL512DisplayUnitDoorClosed);
            EC.OnEBL512DisplayUnitDoorOpened -= new EBL512DisplayUnitDoor(EC_OnEBL512DisplayUnitDoorOpened);
            EC.OnEBL512ExpansionBoardFault -= new EBL512ExpansionBoardFault(EC_OnEBL512ExpansionBoardFault);
            EC.OnEBL512ExpansionBoardZoneLineInputFault -= new EBL512ExpansionBoardZoneLineInputFault(EC_OnEBL512ExpansionBoardZoneLineInputFault);
            EC.OnEBL512ExternalFault -= new ExternalFault(EC_OnEBL512ExternalFault);
            EC.OnEBL512FanControlFault -= new EBL512FanControlFault(EC_OnEBL512FanControlFault);
            EC.OnEBL512LoopUnitZoneLineInputFault -= new EBL512LoopUnitZoneLineInputFault(EC_OnEBL512LoopUnitZoneLineInputFault);
            EC.OnEBL512NMASTLoopFault -= new EBL512NMASTLoopFault(EC_OnEBL512NMASTLoopFault);
            EC.OnExpansionBoardFault -= new ExpansionBoardFault(EC_OnExpansionBoardFault);
            EC.OnExpansionBoardInputFault -= new ExpansionBoardInputFault(EC_OnExpansionBoardInputFault);
            EC.OnExpansionBoardOutputActivated -= new ExpansionBoardOutputState(EC_OnExpansionBoardOutputActivated);
            EC.OnExpansionBoardOutputDisabled -= new ExpansionBoardOutputDisabled(EC_OnExpansionBoardOutputDisabled);
            EC.OnExpansionBoardOutputEnabled -= new ExpansionBoardOutputEnabled(EC_OnExpansionBoardOutputEnabled);
            EC.OnExpansionBoardOutputFault -= new ExpansionBoardOutputFault(EC_OnExpansionBoardOutputFault);
            EC.OnExpansionBoardOutputReset -= new ExpansionBoardOutputState(EC_OnExpansionBoardOutputReset);
            EC.OnExpansionBoardZoneLineDisabled -= new ExpansionBoardZoneLineDisabled(EC_OnExpansionBoardZoneLineDisabled);
            EC.OnExpansionBoardZoneLineEnabled -= new ExpansionBoardZoneLineEnabled(EC_OnExpansionBoardZoneLineEnabled);
            EC.OnExternalFault -= new ExternalFault(EC_OnExternalFault);
            EC.OnExternalProgrammableUnicodeFault -= new ExternalProgrammableUnicodeFault(EC_OnExternalProgrammableUnicodeFault);
            EC.OnExtinguisherActivatedChanged -= new StatusChanged(EC_OnExtinguisherActivatedChanged);
            EC.OnExtinguisherDisabledChanged -= new StatusChanged(EC_OnExtinguisherDisabledChanged);
            EC.OnFanControlFault -= new FanControlFault(EC_OnFanControlFault);
            EC.OnFireAlarmPointEncapsulatedReset -= new FireAlarmPointReset(EC_OnFireAlarmPointEncapsulatedReset);
            EC.OnFireAlarmPointReset -= new FireAlarmPointReset(EC_OnFireAlarmPointReset);
            EC.OnFireAlarmResetAll -= new FireAlarmResetAll(EC_OnFireAlarmResetAll);
            EC.OnFireAlarmZoneEncapsulatedReset -= new FireAlarmZoneReset(EC_OnFireAlarmZoneEncapsulatedReset);
            EC.OnFireAlarmZoneReset -= new FireAlarmZoneReset(EC_OnFireAlarmZoneReset);
            EC.OnFireBrigadePanel1582Fault -= new FireBrigadePanel1582Fault(EC_OnFireBrigadePanel1582Fault);
            EC.OnFTRActivatedChanged -= new StatusChanged(EC_OnFTRActivatedChanged);
            EC.OnFTRDisabledChanged -= new StatusChanged(EC_OnFTRDisabledChanged);
            EC.OnGeneralDisablementChanged -= new StatusChanged(EC_OnGeneralDisablementChanged);
            EC.OnGeneralDoorOpenChanged -= new StatusChanged(EC_OnGeneralDoorOpenChanged);
            EC.OnGeneralFaultChanged -= new StatusChanged(EC_OnGeneralFaultChanged);
            EC.OnGeneralFireChanged -= new StatusChanged(EC_OnGeneralFireChanged);
            EC.OnGeneralServiceSignalChanged -= new StatusChanged(EC_OnGeneralServiceSignalChanged);
            EC.OnGlobalOutputTypeDisabled -= new GlobalOutputTypeDisabled(EC_OnGlobalOutputTypeDisabled);
            EC.OnGlobalOutputTypeEnabled -= new GlobalOutputTypeEnabled(EC_OnGlobalOutputTypeEnabled);
            EC.OnIncompatibleControlUnit -= new IncompatibleControlUnit(EC_OnIncompatibleControlUnit);
            EC.OnInterlockingFault -= new InterlockingFault(EC_OnInterlockingFault);
            EC.OnInterlockingInputActivated -= new InterlockingStatus(EC_OnInterlockingInputActivated);
            EC.OnInterlockingInputDeActivated -= new InterlockingStatus(EC_OnInterlockingInputDeActivated);
            EC.OnInterlockingOutputActivated -= new InterlockingStatus(EC_OnInterlockingOutputActivated);
            EC.OnInterlockingOutputDeActivated -= new InterlockingStatus(EC_OnInterlockingOutputDeActivated);
            EC.OnInterlockingOutputDisabled -= new InterlockingOutputDisabled(EC_OnInterlockingOutputDisabled);
            EC.OnInterlockingOutputReEnabled -= new InterlockingOutputReEnabled(EC_OnInterlockingOutputReEnabled);
            EC.OnIOMatrixBoardFault -= new IOMatrixBoardFault(EC_OnIOMatrixBoardFault);
            EC.OnKeyCabinetFault -= new KeyCabinetFault(EC_OnKeyCabinetFault);
            EC.OnLoopUnitFault -= new LoopUnitFault(EC_OnLoopUnitFault);
            EC.OnLoopUnitInputFault -= new LoopUnitInputFault(EC_OnLoopUnitInputFault);
            EC.OnLoopUnitOutputActivated -= new LoopUnitOutputState(EC_OnLoopUnitOutputActivated);
            EC.OnLoopUnitOutputDisabled -= new LoopUnitOutputDisabled(EC_OnLoopUnitOutputDisabled);
            EC.OnLoopUnitOutputEnabled -= new LoopUnitOutputEnabled(EC_OnLoopUnitOutputEnabled);
            EC.OnLoopUnitOutputFault -= new LoopUnitOutputFault(EC_OnLoopUnitOutputFault);
            EC.OnLoopUnitOutputReset -= new LoopUnitOutputState(EC_OnLoopUnitOutputReset);
            EC.OnLoopUnitZoneLineDisabled -= new LoopUnitZoneLineDisabled(EC_OnLoopUnitZoneLineDisabled);
            EC.OnLoopUnitZoneLineEnabled -= new LoopUnitZoneLineEnabled(EC_OnLoopUnitZoneLineEnabled);
            EC.OnMainDoorClosed -= new MainDoor(EC_OnMainDoorClosed);
            EC.OnMainDoorOpened -= new MainDoor(EC_OnMainDoorOpened);
            EC.OnMultipleAlarmsChanged -= new StatusChanged(EC_OnMultipleAlarmsChanged);
            EC.OnNMASTLoopDisconnected -= new NMASTLoopDisconnected(EC_OnNMASTLoopDisconnected);
            EC.OnNMASTLoopFault -= new NMASTLoopFault(EC_OnNMASTLoopFault);
            EC.OnNMASTLoopReconnected -= new NMASTLoopReconnected(EC_OnNMASTLoopReconnected);
            EC.OnOnlyNotAckedFaultsChanged -= new StatusChanged(EC_OnOnlyNotAckedFaultsChanged);
            EC.OnOutputTypeDisabled -= new OutputTypeDisabled(EC_OnOutputTypeDisabled);
            EC.OnOutputTypeEnabled -= new OutputTypeEnabled(EC_OnOutputTypeEnabled);
            EC.OnPowerOnChanged -= new StatusChanged(EC_OnPowerOnChanged);
            EC.OnRestartFault -= new RestartFault(EC_OnRestartFault);
            EC.OnRS232FaultStatus -= new RS232FaultStatus(EC_OnRS232FaultStatus);
            EC.OnServiceSignalActivated -= new ServiceSignal(EC_OnServiceSignalActivated);
            EC.OnServiceSignalDeActivated -= new ServiceSignal(EC_OnServiceSignalDeActivated);
            EC.OnSSDVerifyResult -= new SSDVerifyResult(EC_OnSSDVerifyResult);
            EC.OnSyncFinished -= new Sync(EC_OnSyncFinished);
            EC.OnSyncStarted -= new Sync(EC_OnSyncStarted);
            EC.OnSystemCommunicationFault -= new SystemCommunicationFault(EC_OnSystemCommunicationFault);
            EC.OnTechnicalWarningActivated -= new TechnicalWarningActivated(EC_OnTechnicalWarningActivated);
            EC.OnTechnicalWarningDeActivated -= new TechnicalWarningDeActivated(EC_OnTechnicalWarningDeActivated);
            EC.OnTestModeActivated -= new TestMode(EC_OnTestModeActivated);
            EC.OnTestModeActivatedChanged -= new StatusChanged(EC_OnTestModeActivatedChanged);
            EC.OnTestModeDeActivated -= new TestMode(EC_OnTestModeDeActivated);
            EC.OnVentilationActivatedChanged -= new StatusChanged(EC_OnVentilationActivatedChanged);
            EC.TechnicalWarnings.ListChanged -= new ListChangedEventHandler(TechnicalWarnings_ListChanged);
            EC.ZonesInTestMode.ListChanged -= new ListChangedEventHandler(ZonesInTestMode_ListChanged);

            // From here on the EC null checks turn most members into no-ops or zero/null results.
            EC = null;
        }

        /// <summary>
        /// Asks the SDK to reset the fire alarm at one zone and address. With no client the call
        /// does nothing and writes no log; before the start callback has reported success it is
        /// dropped with a log line. It returns nothing, so a caller can tell a dropped reset from a
        /// sent one only by the log.
        /// </summary>
        public void ResetFireAlarm(int zone, int address)
        {
            if (EC != null)
            {
                if (!IsRunning)
                {
                    LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]: Ignore ResetFireAlarm.(Not running.)(Zone=" + zone.ToString() + ",Addr=" + address.ToString() + ")");
                    return;
                }
                
                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]: Call EC.ResetFireAlarm(Zone=" + zone.ToString() + ",Addr=" + address.ToString() + ")");
                // Zone and address are passed as given, with no range check here.
                EC.ResetFireAlarm(zone, address);
            }
        }

        /// <summary>
        /// Forwards an acknowledgement to AcknowledgeAlertAnnunciatedFireAlarm. It has the same
        /// guards as ResetFireAlarm: silent with no client, logged and dropped while not running.
        /// </summary>
        public void AAAckFireAlarm()
        {
            if (EC != null)
            {
                if (!IsRunning)
                {
                    LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]: Ignore AAAckFireAlarm.(Not running)");
                    return;
                }

                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]: Call EC.AcknowledgeAlertAnnunciatedFireAlarm()");
                EC.AcknowledgeAlertAnnunciatedFireAlarm();
            }
        }

        /// <summary>
        /// Faltの確認
        /// </summary>
        public void AckFault(PEW.FSTE.IMsgDev.IDeviation iDev)
        {
            if (EC != null)
            {
                // Same guards as the other commands: with no client nothing happens, and while not
                // running the call is logged and dropped.
                if (!IsRunning)
                {
                    LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]: Ignore AckFault.(Not running)");
                    return;
                }

                LogOutPut("[FIRE:EBLNET-SDK] EBLNetClass[" + UnitID.ToString() + "]: Call EC.Acknowledge()");
                // The deviation is forwarded unchanged; whatever the SDK does with it afterwards
                // reaches this class only through later list-change callbacks.
                EC.Acknowledge(iDev);
            }
        }

    }
}
