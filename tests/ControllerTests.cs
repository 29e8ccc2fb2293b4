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
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.Common;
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
        /// <summary>
        /// The folder of the test assembly; InfoServerData and RemotePeer.exe are looked up here.
        /// </summary>
        private static readonly string Bin = Path.GetDirectoryName(typeof(ControllerTests).Assembly.Location);
        private readonly InfoServer server = new InfoServer(Path.Combine(Bin, "InfoServerData"));
        private readonly int port;
        /// <summary>
        /// The "N" format gives a bare run of hex digits, so each test instance gets its own
        /// folder, which Dispose deletes with all its contents.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "controller_" + Guid.NewGuid().ToString("N"));
        // the controller's registry tree as it was, put back after the test
        private readonly List<Tuple<string, string, object, RegistryValueKind>> saved = new List<Tuple<string, string, object, RegistryValueKind>>();

        /// <summary>
        /// xUnit builds a new instance for every test, so this setup and Dispose bracket each test
        /// on its own.
        /// </summary>
        public ControllerTests()
        {
            // The port that Start returns is the one every LogOn in these tests is pointed at.
            port = server.Start(0);
            Directory.CreateDirectory(dir);
            // The copy must be taken before any test writes into the tree, or Dispose would put
            // back the test's values.
            Save(ClsRegAccess.STR_REG);
        }

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
            // The false argument lets the delete pass quietly when the tree is absent; the saved
            // values are then written back one by one, recreating their keys.
            Registry.CurrentUser.DeleteSubKeyTree(ClsRegAccess.STR_REG, false);
            foreach (var v in saved)
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(v.Item1))
                {
                    k.SetValue(v.Item2, v.Item3, v.Item4);
                }
            }
        }

        /// <summary>
        /// Walks the tree depth first and records each value with its kind, so Dispose can restore
        /// it as the same registry type.
        /// </summary>
        private void Save(string path)
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(path))
            {
                // A machine with no tree leaves saved empty, and Dispose then only removes what
                // the tests wrote.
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
            // Auto-logon is stored as the int of AutoLogon.ON, the form that Read is checked
            // against by settings.AutoLogin.
            reg.setRegData(key, ClsRegAccess.GetStrAutoLogonInRegstry, (int)AutoLogon.ON);
            // User ID and password go through SetRegLogonData rather than setRegData, which is how
            // Read expects to find them.
            reg.SetRegLogonData(key, ClsRegAccess.GetStrUserIdInRegistry, "7");
            reg.SetRegLogonData(key, ClsRegAccess.GetStrPasswordInRegistry, "secret");
            // Port 50100 shows up again as the third field of the monitor's start line.
            reg.setRegData(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_CONTROLL, ControllerSettings.CGI_PORT, 50100);
            // Read picks up everything written above, so the returned settings reflect this test's
            // registry.
            return ControllerSettings.Read();
        }

        [Fact]
        public void TheStoredLogonDataLogOnAndTheServerTablesAreBuilt()
        {
            ControllerSettings settings = StoredSettings();
            Assert.True(settings.AutoLogin);
            Assert.Equal(1, settings.System.Monitor);
            string refusal;
            ClsLogon logon = ClsLogon.LogOn(settings, (uint)port, settings.UserID, settings.UserPW, out refusal);
            Assert.Equal(3, logon.ControllerID);
            Assert.Equal("7,7,3,Desk,1", logon.OperationLogParam);

            // Assert.Single also fails when the history table has zero rows or more than one.
            DataRow history = Assert.Single(ClsServerTables.RecorderHistory(logon).Rows.Cast<DataRow>());
            Assert.Equal((short)1, history["UnitID"]);
            Assert.Equal("0", history["LinkedLID"]);
            Assert.Equal(DateTime.MaxValue, history["EndTime"]);
            Assert.Equal("127.0.0.2", history["BackupIPA"]);
            DataTable asr500 = ClsServerTables.CameraIDs(logon, ClsServerTables.MODEL_ASR500);
            Assert.Equal(1, asr500.Rows.Count);
            Assert.Equal("5", XMLServerInfo.getASC970CameraLID("127.0.0.1", "12", asr500));
            Assert.Equal(0, ClsServerTables.CameraIDs(logon, ClsServerTables.MODEL_VISVR).Rows.Count);

            // a user that is no operator ID, a server that does not answer, and a controller that the
            // server's client list does not hold, log nobody on
            Assert.Null(ClsLogon.LogOn(settings, (uint)port, "operator", "secret", out refusal));
            // Binds a listener to an ephemeral port, reads the port, and stops it. A connect to
            // that port is then refused rather than left hanging.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closed = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.Null(ClsLogon.LogOn(settings, (uint)closed, "7", "secret", out refusal));
            settings.LocalIPA = "127.0.0.9";
            Assert.Null(ClsLogon.LogOn(settings, (uint)port, "7", "secret", out refusal));
            Assert.Contains("127.0.0.9", refusal);
        }

        [Fact]
        public void LicenceFlagsHoldOnlyForAStoredKeyThatValidates()
        {
            // Nothing is written before this call, so the flags show what the machine's existing
            // tree yields.
            ClsLicence none = ClsLicence.Check();
            Assert.False(none.Face || none.Fisheye || none.VisibilityEnhancement || none.Crop);

            // stored as the licence screen stores them, but with registration numbers that are no keys
            string mac = LicenceKeyManage.Instance.GetMyPCMACAddress("");
            var reg = new ClsRegAccess();
            foreach (var lic in new[] { Tuple.Create(ClsRegAccess.STR_REG_FACE_LICENCE, "904="), Tuple.Create(ClsRegAccess.STR_REG_CROPAND4MONITOR_LICENSE, "907=") })
            {
                // Lays out the stored text as numbered lines: 0 holds the MAC address, 1 the
                // region, and a licence-number line follows, with twelve zeros in place of a real
                // registration number.
                string stored = "0=" + mac + "\r\n1=" + UsrLicenseCtrl.REGKEY_REGION + "\r\n" + lic.Item2 + "000000000000";
                // toDESStr replaces stored through its ref parameter, keyed by the UTF-8 bytes of
                // ClsLicence.DES_KEY.
                new ServerInfo().toDESStr(ref stored, Encoding.UTF8.GetBytes(ClsLicence.DES_KEY));
                reg.setRegistString(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_FACE, lic.Item1, stored);
            }
            // Unlike the two above, the fisheye value is plain text and was never encrypted.
            reg.setRegistString(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_FACE, ClsRegAccess.STR_REG_FISHEYE_LICENSE, "not stored by the screen");
            ClsLicence refused = ClsLicence.Check();
            Assert.False(refused.Face || refused.Fisheye || refused.VisibilityEnhancement || refused.Crop);
        }

        // the peer as the start sets it up, serving; its monitors (tests/RemotePeer) write what they receive to log
        private ClsMonitorPeer Peer(BlockingCollection<EventObj> received, string log)
        {
            // Logs on exactly as the first test does, so the peer gets the same logon and tables.
            ControllerSettings settings = StoredSettings();
            string refusal;
            ClsLogon logon = ClsLogon.LogOn(settings, (uint)port, settings.UserID, settings.UserPW, out refusal);
            // Emptying the log means Line and Count see only what this test's monitors write.
            File.WriteAllText(log, "");
            // The variable must be set before Start, because the monitor process takes its log
            // path from the environment it inherits.
            Environment.SetEnvironmentVariable("REMOTEPEER_LOG", log);
            var peer = new ClsMonitorPeer(settings, Path.Combine(Bin, "RemotePeer.exe"))
            {
                Logon = logon,
                OpeLogFolderPath = dir,
                PrivacyMask = logon.Info.getPrivacyMask,
                ASR500CamID = ClsServerTables.CameraIDs(logon, ClsServerTables.MODEL_ASR500),
                VISVRCamID = ClsServerTables.CameraIDs(logon, ClsServerTables.MODEL_VISVR),
                Licence = ClsLicence.Check(),
            };
            // Subscribed before Start, so no message that arrives during start-up is missed.
            peer.MessageReceived += received.Add;
            peer.Start();
            return peer;
        }

        [Fact]
        public void AMonitorThePeerStartsGetsItsStartUpNoticeAndAnswersDivisionTimeAndFinish()
        {
            string log = Path.Combine(dir, "monitor.log");
            var received = new BlockingCollection<EventObj>();
            ClsMonitorPeer peer = Peer(received, log);
            try
            {
                // Starting one monitor makes it send its start-up notice, which carries window
                // number 1.
                peer.SetMonitorCount(1);
                Assert.Equal(1, Next(received, EventObj.FNC_MONITOR_NO_INFORMATION).MonitorWindowNumber);
                // The start line begins with the monitor number, the CGI port, both IP addresses,
                // the user and the operation-log text. The log folder follows, then fields the
                // test compares as they stand.
                Assert.Equal("1 start 50100 127.0.0.1 127.0.0.1 7 7,7,3,Desk,1 " + dir + " 1 4/0 False False False", Line(log, "1 start"));
                Assert.Equal("1 health 127.0.0.1:80=0 127.0.0.1:8080=1 127.0.0.1:1=-1", Line(log, "1 health"));

                // The division values asserted below are the monitor process's answer, stored by
                // the peer.
                peer.RequestDivision(1);
                Next(received, EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE);
                Assert.Equal(9, peer.Division.ViewDiv[0]);
                Assert.Equal(3, peer.Division.DispPatern[0]);

                peer.RequestTime(1, 1, 5);
                clsTimeNotification time = Next(received, EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION).PlayTimeNotice;
                Assert.Equal(5, time.chNo);
                Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), time.PlayDateTime);

                // After Finish the monitor writes its finish line, and the peer holds no windows.
                peer.Finish();
                Assert.Equal("1 finish", Line(log, "1 finish"));
                Assert.Empty(peer.Windows);
            }
            finally
            {
                // Clearing the variable keeps later tests from inheriting this log path.
                peer.Dispose();
                Environment.SetEnvironmentVariable("REMOTEPEER_LOG", null);
            }
        }

        [Fact]
        public void StartMessagesAtOnceEachGetTheirNoticeAndAnErrorNoticeGetsNone()
        {
            string log = Path.Combine(dir, "monitor.log");
            var received = new BlockingCollection<EventObj>();
            ClsMonitorPeer peer = Peer(received, log);
            try
            {
                // Two monitors each send one start-up notice; both are taken so later waits start
                // clean.
                peer.SetMonitorCount(2);
                Next(received, EventObj.FNC_MONITOR_NO_INFORMATION);
                Next(received, EventObj.FNC_MONITOR_NO_INFORMATION);
                // message 0 of both monitors at the same moment, five times over: every one gets its notice
                var controller = (CommonRemote)Activator.GetObject(typeof(CommonRemote), "ipc://" + ClsMonitorPeer.PORT_NAME + "/message1");
                // Ten concurrent calls; i % 2 + 1 alternates windows 1 and 2, so each window gets
                // five. With the first start line, that makes the six counted below.
                System.Threading.Tasks.Parallel.For(0, 10, i => controller.DataTrance(new EventObj { FunctionNo = EventObj.FNC_STARTUP_RESPONSE, MonitorWindowNumber = i % 2 + 1 }));
                // Polls for at most 200 × 100 ms = 20 s before asserting.
                for (int i = 0; i < 200 && (Count(log, "1 start") < 6 || Count(log, "2 start") < 6); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(6, Count(log, "1 start"));
                Assert.Equal(6, Count(log, "2 start"));

                // a tile's error notice (EventNo 1, FunctionNo 0) is handed on, with no start-up notice
                controller.DataTrance(new EventObj { EventNo = 1, MonitorWindowNumber = 1, ErrorNotice = new clsErrorNotification { ErrorMes = "no picture" } });
                EventObj error;
                // Drops other messages until one carries an error notice, waiting up to 20 s for
                // each.
                while (received.TryTake(out error, 20000) && error.ErrorNotice == null)
                {
                }
                Assert.Equal("no picture", error.ErrorNotice.ErrorMes);
                // The division round trip gives the peer time to act on the error notice before
                // the start count is checked again.
                peer.RequestDivision(1);
                Next(received, EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE);
                Assert.Equal(6, Count(log, "1 start"));
            }
            finally
            {
                // This test ends with Finish, not Dispose, and still clears the log variable.
                peer.Finish();
                Environment.SetEnvironmentVariable("REMOTEPEER_LOG", null);
            }
        }

        /// <summary>
        /// Rereads the whole log on each call, so it sees lines the monitor appended since the last
        /// call.
        /// </summary>
        private static int Count(string log, string prefix)
        {
            return File.ReadAllLines(log).Count(l => l.StartsWith(prefix));
        }

        /// <summary>
        /// Discards messages with other function numbers. It throws only when 20 s pass with no
        /// message at all, so a steady flow of other messages keeps it waiting.
        /// </summary>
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

        /// <summary>
        /// Polls for at most 20 s and returns null on timeout, so the calling Assert.Equal reports
        /// the missing line as null.
        /// </summary>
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

    /// <summary>
    /// The controller's channel to the system (040 ClsControlServer) on the SX850 server's stand-in
    /// (stubs/SX850, its sx850.xml and its command log sx850.log in the tests' folder), with the
    /// CU950 keyboard (022) played as a TCP client on 127.0.0.1:7001.
    /// </summary>
    public class ControlServerTests : IDisposable
    {
        private readonly string log = Path.Combine(Path.GetDirectoryName(typeof(ControlServerTests).Assembly.Location), "sx850.log");
        private readonly long logStart;
        private readonly ClsControlServer control = new ClsControlServer(new ClsAlarm());
        private TcpClient keyboard;
        private NetworkStream stream;

        public ControlServerTests()
        {
            // Commands reads from this offset, so it sees only what this test caused; with no file
            // yet it reads from 0.
            logStart = File.Exists(log) ? new FileInfo(log).Length : 0;
        }

        public void Dispose()
        {
            if (keyboard != null)
                keyboard.Close();
            Thread.Sleep(50);
            // the driver refuses Start and Stop on a thread it has named: a thread of its own
            var end = new Thread(control.Dispose);
            end.Start();
            end.Join();
        }

        /// <summary>The commands the server got since the test began, without time and request number.</summary>
        private string[] Commands()
        {
            // FileShare.ReadWrite lets the file be read while the server still has it open for
            // writing.
            using (var fs = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(logStart, SeekOrigin.Begin);
                // For a line of the form "time #n Cmd(...)", it takes the first space after the
                // '#' and keeps what follows, so only "Cmd(...)" remains.
                return new StreamReader(fs).ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(l => l.Substring(l.IndexOf(' ', l.IndexOf('#')) + 1)).ToArray();
            }
        }

        /// <summary>Starts the keyboard driver and connects to it; it shows its start screen for 5 s.</summary>
        private void ConnectKeyboard()
        {
            // Like Dispose, this runs the driver call on a thread of its own and joins it,
            // capturing the result in started.
            bool started = false;
            var start = new Thread(() => started = control.StartKeyboard(1, false, 3, "1.0"));
            start.Start();
            start.Join();
            Assert.True(started);
            // NoDelay sends each short frame at once rather than holding it back to join the next.
            keyboard = new TcpClient { NoDelay = true };
            keyboard.Connect(IPAddress.Loopback, 7001);
            stream = keyboard.GetStream();
            // A stalled read throws after 3 s instead of hanging the test.
            stream.ReadTimeout = 3000;
            // Waits out the 5 s start screen so the first keys are not lost to it.
            Thread.Sleep(5300);
        }

        /// <summary>
        /// Each frame is wrapped in STX (0x02) and ETX (0x03), with a 50 ms gap so the driver
        /// handles frames one at a time.
        /// </summary>
        private void Send(params string[] frames)
        {
            foreach (var frame in frames)
            {
                var data = Encoding.ASCII.GetBytes("\x02" + frame + "\x03");
                stream.Write(data, 0, data.Length);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// STX clears the buffer and ETX ends a frame. Only a frame longer than 20 characters that
        /// starts with the wanted line letter is returned, as the 20 characters after that letter;
        /// every other frame is skipped.
        /// </summary>
        private string ReadLine(char line)
        {
            var sb = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                // A -1 means the driver closed the connection, which fails the test instead of
                // looping forever.
                Assert.NotEqual(-1, b);
                if (b == 0x02)
                    sb.Clear();
                else if (b != 0x03)
                    sb.Append((char)b);
                else if (sb.Length > 20 && sb[0] == line)
                    return sb.ToString(1, 20);
            }
        }

        [Fact]
        public void KeyboardSelectsACameraAndMovesItAndTheStatusComesBackToItsDisplay()
        {
            // LogOn returns 0 on success.
            Assert.Equal(0, control.LogOn("1", "1234"));
            ConnectKeyboard();

            // camera 2, CAM key: the selection reaches the server, whose status shows on the keyboard
            Send("A2+", "A2-", "AB+", "AB-");
            string second;
            // Reads display line b until it shows camera 2 at its end, since earlier frames can
            // still show the previous state.
            while (!(second = ReadLine('b')).TrimEnd().EndsWith("00002")) { }
            Assert.StartsWith("0001", second);
            Assert.Equal(2, control.Status.CameraID);

            Send("Bh1A056");
            Thread.Sleep(200);
            // Take(3) checks only the first three commands, so any status polling the server logs
            // afterwards does not matter.
            Assert.Equal(new[] { "LogOn(1, ****)", "CameraSelect(0, 0, 2)", "CameraControl(0, -5, -26, 1000, -2, 1000)" }, Commands().Take(3));
        }

        [Fact]
        public void AlarmsReachTheAlarmListAndTheKeyboardResetsThemAll()
        {
            var received = new BlockingCollection<int[]>();
            // Packs each alarm as state × 100 + ID, so state 3 with ID 2 becomes 302 and one int
            // array describes the whole list in order.
            control.AlarmReceived += (request, list) => received.Add(list.AlmDataList.Select(a => a.nAlarmState * 100 + a.nAlarmID).ToArray());

            Assert.Equal(0, control.LogOn("1", "1234"));
            // The logon alone should deliver the first alarm list within 3 s.
            Assert.True(received.TryTake(out int[] alarms, 3000));
            Assert.Equal(new[] { (short)AlarmStatus.AlarmActive * 100 + 1, (short)AlarmStatus.AlarmArmed * 100 + 2, (short)AlarmStatus.AlarmArmed * 100 + 3 }, alarms);

            // shift + reset: every alarm reset, and the active one comes back armed
            ConnectKeyboard();
            // Shift (M) is pressed before RESET (f) and released after it, so the driver sees a
            // shifted reset.
            Send("AM+", "Af+", "Af-", "AM-");
            Assert.True(received.TryTake(out alarms, 3000));
            Assert.Equal(new[] { (short)AlarmStatus.AlarmArmed * 100 + 1, (short)AlarmStatus.AlarmArmed * 100 + 2, (short)AlarmStatus.AlarmArmed * 100 + 3 }, alarms);
            Assert.Contains("SystemRequest(1)", Commands());
        }

        [Fact]
        public void TheAlarmListsActionsActOnTheirAlarmAndTheListKeepsTheOthers()
        {
            var received = new BlockingCollection<int[]>();
            Assert.Equal(0, control.LogOn("1", "1234"));
            // The handler is attached only after LogOn, so the lists taken below come from the
            // actions.
            control.AlarmReceived += (request, list) => received.Add(list.AlmDataList.Select(a => a.nAlarmState * 100 + a.nAlarmID).ToArray());

            control.AlarmAction("Ack", 1);
            Assert.True(received.TryTake(out int[] alarms, 3000));
            Assert.Equal(new[] { (short)AlarmStatus.AlarmAcknowledge * 100 + 1, (short)AlarmStatus.AlarmArmed * 100 + 2, (short)AlarmStatus.AlarmArmed * 100 + 3 }, alarms);
            control.AlarmAction("Suspend", 2);
            Assert.True(received.TryTake(out alarms, 3000));
            Assert.Equal(new[] { (short)AlarmStatus.AlarmAcknowledge * 100 + 1, (short)AlarmStatus.AlarmDisarmed * 100 + 2, (short)AlarmStatus.AlarmArmed * 100 + 3 }, alarms);
            // Skip(1) drops the LogOn command that begins each test's log.
            Assert.Equal(new[] { "AlarmSelect(0, 1)", "AlarmControl(1)", "AlarmSelect(0, 2)", "AlarmControl(3)" }, Commands().Skip(1));
        }

        [Fact]
        public void AnAlarmSelectedFromTheKeyboardAndResetReachesTheServer()
        {
            Assert.Equal(0, control.LogOn("1", "1234"));
            ConnectKeyboard();
            // alarm 1 (active), ALARM key; then RESET once the keyboard has its state
            Send("A1+", "A1-", "Ad+", "Ad-");
            // Gives the keyboard time to receive the selected alarm's state before RESET is sent.
            Thread.Sleep(300);
            Send("Af+", "Af-");
            Thread.Sleep(200);
            Assert.Equal(new[] { "AlarmSelect(0, 1)", "AlarmControl(7)" }, Commands().Skip(1));
            // Entry 0 of the list is alarm 1, which the reset brought back to armed.
            Assert.Equal((short)AlarmStatus.AlarmArmed, control.AlarmList.AlmDataList[0].nAlarmState);
        }

        [Fact]
        public void AKeyboardSequenceKeyActsOnTheRunningGroupSequence()
        {
            Assert.Equal(0, control.LogOn("1", "1234"));
            ConnectKeyboard();
            // group sequence 2 (shift + SEQ), then STOP (pause) once the keyboard shows it running
            Send("A2+", "A2-", "AM+", "AY+", "AY-", "AM-");
            Thread.Sleep(300);
            Send("AX+", "AX-");
            Thread.Sleep(200);
            Assert.Equal(new[] { "SequenceSelect(1, 0, 0, 1, 1, 2)", "SequenceControl(1, 1)" }, Commands().Skip(1));
        }

        [Fact]
        public void PlayingARecordingSelectsTheCameraSetsTheTimeAndPlays()
        {
            // Logs on by name; the playback commands that follow are compared after that logon.
            Assert.Equal(0, control.LogOn("operator", "1234"));
            control.PlayRecording(1, 2, new DateTime(2024, 3, 1, 9, 15, 30));
            Assert.Equal(new[] { "CameraSelect(0, 1, 2)", "DVRPlayTime(2024, 3, 1, 9, 15, 30)", "DVRPlayControl(2, 0)" }, Commands().Skip(1));
        }

        [Fact]
        public void ARefusedLogonIsTold()
        {
            var notices = new BlockingCollection<string>();
            control.onNotifyLogMessage += (s, e) => notices.Add(e.MyMes);

            // A refusal returns non-zero, raises a log notice that names LogOnByName, and leaves
            // Status null.
            Assert.NotEqual(0, control.LogOn("operator", "wrong"));
            Assert.True(notices.TryTake(out string notice, 1000));
            Assert.Contains("LogOnByName", notice);
            Assert.Null(control.Status);
        }
    }
}
