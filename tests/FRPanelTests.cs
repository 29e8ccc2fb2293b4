using System.Collections.Generic;
using System.Reflection;
using CALRIVEX.control.GUI.FRPanel;
using PEW.FSTE.IO.EBLClient;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// 002's client of a fire unit (EBLNetClient) on the fire SDK's stand-in of stubs/FireSDK,
    /// whose licence check refuses every start; the lists and controls are tried from behind it.
    /// </summary>
    public class FRPanelTests
    {
        private readonly List<string> logs = new List<string>();
        private readonly List<ConnectStateChangedEventArgs> states = new List<ConnectStateChangedEventArgs>();

        private EBLNetClient Client(string version)
        {
            var client = new EBLNetClient(version, "127.0.0.1", 5001) { UnitID = 1 };
            client.onLogOutput += (s, e) => logs.Add((string)s);
            client.ConnectStateChanged += (s, e) => states.Add(e);
            return client;
        }

        [Fact]
        public void StartRefusedForItsLicenceLeavesTheUnitStopped()
        {
            EBLNetClient client = Client("04112");
            client.LicenseKey = "1234-5678-9012";

            Assert.True(client.Start());
            Assert.False(client.IsRunning);
            Assert.Contains(logs, l => l.Contains("EC_OnClientStarted: InvalidLicense."));
            var state = Assert.Single(states);
            Assert.Equal(1, state.UnitID);
            Assert.False(state.Connected);

            // nothing is sent to a unit that is not running, and a refused retry tells no new state
            client.ResetFireAlarm(1, 3);
            Assert.Contains(logs, l => l.Contains("Ignore ResetFireAlarm"));
            client.Start();
            Assert.Single(states);
            Assert.Equal(0, client.AlarmCount);

            // a fault is acknowledged neither while stopped nor once the client is released
            client.AckFault(null);
            Assert.Contains(logs, l => l.Contains("Ignore AckFault"));
            client.Terminate();
            client.AckFault(null);
        }

        [Fact]
        public void BehindTheLicenceCheckListsAreCountedAndControlsReachTheUnit()
        {
            EBLNetClient client = Client(null);
            var sdk = (TcpIpEBLClient)typeof(EBLNetClient).GetField("EC", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            var alarmLists = new List<AlarmListChangedEventArgs>();
            client.AlarmListChanged += (s, e) => alarmLists.Add(e);

            sdk.ConnectBehindLicenceCheck();
            Assert.True(client.IsRunning);
            Assert.True(Assert.Single(states).Connected);
            Assert.Equal(3, client.AlarmCount);
            Assert.Equal(1, client.PreAlarmCount);
            Assert.Equal(1, client.FaultsCount);
            Assert.Equal(1, client.InterLockingCount);
            Assert.Equal("127.0.0.1", alarmLists[alarmLists.Count - 1].FireUnitIPA);

            client.ResetFireAlarm(2, 7);                 // the pre-warning
            Assert.Equal(2, client.AlarmCount);
            Assert.Equal(0, client.PreAlarmCount);

            bool acknowledged = false;
            sdk.OnAlertAnnunciationAcknowledge += dt => acknowledged = true;
            client.AAAckFireAlarm();
            Assert.True(acknowledged);

            client.AckFault(sdk.Faults[0]);
            Assert.Equal(0, client.FaultsCount);
        }
    }
}
