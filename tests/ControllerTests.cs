using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CALRIVEX.control;
using CALRIVEX.control.GUI.Setup;
using CALRIVEX.control.Lib.ASC970ServerInfo;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.XML;
using CALRIVEX.Stubs.InfoServer;
using Microsoft.Win32;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// The controller (040) through its plain classes, as its start joins them: the settings and the
    /// logon against the information-service stand-in, the server tables, the licence flags, and the
    /// monitors' peer with a monitor process (tests/RemotePeer) that it starts.
    /// </summary>
    public class ControllerTests : IDisposable
    {
        private static readonly string Bin = Path.GetDirectoryName(typeof(ControllerTests).Assembly.Location);
        private readonly InfoServer server = new InfoServer(Path.Combine(Bin, "InfoServerData"));
        private readonly int port;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "controller_" + Guid.NewGuid().ToString("N"));
        // the controller's registry tree as it was, put back after the test
        private readonly List<Tuple<string, string, object, RegistryValueKind>> saved = new List<Tuple<string, string, object, RegistryValueKind>>();

        public ControllerTests()
        {
            port = server.Start(0);
            Directory.CreateDirectory(dir);
            Save(ClsRegAccess.STR_REG);
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
            Registry.CurrentUser.DeleteSubKeyTree(ClsRegAccess.STR_REG, false);
            foreach (var v in saved)
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(v.Item1))
                {
                    k.SetValue(v.Item2, v.Item3, v.Item4);
                }
            }
        }

        private void Save(string path)
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(path))
            {
                if (k == null)
                {
                    return;
                }
                foreach (string name in k.GetValueNames())
                {
                    saved.Add(Tuple.Create(path, name, k.GetValue(name), k.GetValueKind(name)));
                }
                foreach (string sub in k.GetSubKeyNames())
                {
                    Save(path + @"\" + sub);
                }
            }
        }

        // the settings of a controller on this machine that logs on by itself as operator 7
        private static ControllerSettings StoredSettings()
        {
            var reg = new ClsRegAccess();
            string key = ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_SERVER;
            reg.setRegData(key, ClsRegAccess.STR_REG_MAINIPA, "127.0.0.1");
            reg.setRegData(key, ClsRegAccess.STR_REG_LOCALIPA, "127.0.0.1");
            reg.setRegData(key, ClsRegAccess.GetStrAutoLogonInRegstry, (int)AutoLogon.ON);
            reg.SetRegLogonData(key, ClsRegAccess.GetStrUserIdInRegistry, "7");
            reg.SetRegLogonData(key, ClsRegAccess.GetStrPasswordInRegistry, "secret");
            reg.setRegData(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_CONTROLL, ControllerSettings.CGI_PORT, 50100);
            return ControllerSettings.Read();
        }

        [Fact]
        public void TheStoredLogonDataLogOnAndTheServerTablesAreBuilt()
        {
            ControllerSettings settings = StoredSettings();
            Assert.True(settings.AutoLogin);
            Assert.Equal(1, settings.System.Monitor);
            ClsLogon logon = ClsLogon.LogOn(settings, (uint)port, settings.UserID, settings.UserPW);
            Assert.Equal(3, logon.ControllerID);
            Assert.Equal("7,7,3,Desk,1", logon.OperationLogParam);

            DataRow history = Assert.Single(ClsServerTables.RecorderHistory(logon).Rows.Cast<DataRow>());
            Assert.Equal((short)1, history["UnitID"]);
            Assert.Equal("0", history["LinkedLID"]);
            Assert.Equal(DateTime.MaxValue, history["EndTime"]);
            Assert.Equal("127.0.0.2", history["BackupIPA"]);
            DataTable asr500 = ClsServerTables.CameraIDs(logon, ClsServerTables.MODEL_ASR500);
            Assert.Equal(1, asr500.Rows.Count);
            Assert.Equal("5", XMLServerInfo.getASC970CameraLID("127.0.0.1", "12", asr500));
            Assert.Equal(0, ClsServerTables.CameraIDs(logon, ClsServerTables.MODEL_VISVR).Rows.Count);

            // a user that is no operator ID, and a server that does not answer, log nobody on
            Assert.Null(ClsLogon.LogOn(settings, (uint)port, "operator", "secret"));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closed = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.Null(ClsLogon.LogOn(settings, (uint)closed, "7", "secret"));
        }

        [Fact]
        public void LicenceFlagsHoldOnlyForAStoredKeyThatValidates()
        {
            ClsLicence none = ClsLicence.Check();
            Assert.False(none.Face || none.Fisheye || none.VisibilityEnhancement || none.Crop);

            // stored as the licence screen stores them, but with registration numbers that are no keys
            string mac = LicenceKeyManage.Instance.GetMyPCMACAddress("");
            var reg = new ClsRegAccess();
            foreach (var lic in new[] { Tuple.Create(ClsRegAccess.STR_REG_FACE_LICENCE, "904="), Tuple.Create(ClsRegAccess.STR_REG_CROPAND4MONITOR_LICENSE, "907=") })
            {
                string stored = "0=" + mac + "\r\n1=" + UsrLicenseCtrl.REGKEY_REGION + "\r\n" + lic.Item2 + "000000000000";
                new ServerInfo().toDESStr(ref stored, Encoding.UTF8.GetBytes("CHANGEME"));
                reg.setRegistString(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_FACE, lic.Item1, stored);
            }
            reg.setRegistString(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_FACE, ClsRegAccess.STR_REG_FISHEYE_LICENSE, "not stored by the screen");
            ClsLicence refused = ClsLicence.Check();
            Assert.False(refused.Face || refused.Fisheye || refused.VisibilityEnhancement || refused.Crop);
        }

        [Fact]
        public void AMonitorThePeerStartsGetsItsStartUpNoticeAndAnswersDivisionTimeAndFinish()
        {
            ControllerSettings settings = StoredSettings();
            ClsLogon logon = ClsLogon.LogOn(settings, (uint)port, settings.UserID, settings.UserPW);
            string log = Path.Combine(dir, "monitor.log");
            File.WriteAllText(log, "");
            Environment.SetEnvironmentVariable("REMOTEPEER_LOG", log);
            var received = new BlockingCollection<EventObj>();
            var peer = new ClsMonitorPeer(settings, Path.Combine(Bin, "RemotePeer.exe"))
            {
                Logon = logon,
                OpeLogFolderPath = dir,
                PrivacyMask = logon.Info.getPrivacyMask,
                Licence = ClsLicence.Check(),
            };
            peer.MessageReceived += received.Add;
            try
            {
                peer.Start();
                peer.SetMonitorCount(settings.System.Monitor);
                Assert.Equal(1, Next(received, EventObj.FNC_MONITOR_NO_INFORMATION).MonitorWindowNumber);
                Assert.Equal("1 start 50100 127.0.0.1 127.0.0.1 7 7,7,3,Desk,1 " + dir + " 1 4/0 False False False", Line(log, "1 start"));
                Assert.Equal("1 health 127.0.0.1:80=0 127.0.0.1:8080=1 127.0.0.1:1=-1", Line(log, "1 health"));

                peer.RequestDivision(1);
                Next(received, EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE);
                Assert.Equal(9, peer.Division.ViewDiv[0]);
                Assert.Equal(3, peer.Division.DispPatern[0]);

                peer.RequestTime(1, 1, 5);
                clsTimeNotification time = Next(received, EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION).PlayTimeNotice;
                Assert.Equal(5, time.chNo);
                Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), time.PlayDateTime);

                peer.Finish();
                Assert.Equal("1 finish", Line(log, "1 finish"));
                Assert.Empty(peer.Windows);
            }
            finally
            {
                peer.Dispose();
                Environment.SetEnvironmentVariable("REMOTEPEER_LOG", null);
            }
        }

        private static EventObj Next(BlockingCollection<EventObj> received, int functionNo)
        {
            EventObj e;
            while (received.TryTake(out e, 20000))
            {
                if (e.FunctionNo == functionNo)
                {
                    return e;
                }
            }
            throw new TimeoutException("no message " + functionNo);
        }

        private static string Line(string log, string prefix)
        {
            for (int i = 0; i < 200; i++)
            {
                string line = File.ReadAllLines(log).FirstOrDefault(l => l.StartsWith(prefix));
                if (line != null)
                {
                    return line;
                }
                Thread.Sleep(100);
            }
            return null;
        }
    }
}
