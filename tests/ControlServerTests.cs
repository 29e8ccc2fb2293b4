using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CALRIVEX.control;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.Common;
using Xunit;

namespace CALRIVEX.Tests
{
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
            using (var fs = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(logStart, SeekOrigin.Begin);
                return new StreamReader(fs).ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(l => l.Substring(l.IndexOf(' ', l.IndexOf('#')) + 1)).ToArray();
            }
        }

        /// <summary>Starts the keyboard driver and connects to it; it shows its start screen for 5 s.</summary>
        private void ConnectKeyboard()
        {
            bool started = false;
            var start = new Thread(() => started = control.StartKeyboard(1, false, 3, "1.0"));
            start.Start();
            start.Join();
            Assert.True(started);
            keyboard = new TcpClient { NoDelay = true };
            keyboard.Connect(IPAddress.Loopback, 7001);
            stream = keyboard.GetStream();
            stream.ReadTimeout = 3000;
            Thread.Sleep(5300);
        }

        private void Send(params string[] frames)
        {
            foreach (var frame in frames)
            {
                var data = Encoding.ASCII.GetBytes("\x02" + frame + "\x03");
                stream.Write(data, 0, data.Length);
                Thread.Sleep(50);
            }
        }

        private string ReadLine(char line)
        {
            var sb = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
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
            Assert.Equal(0, control.LogOn("1", "1234"));
            ConnectKeyboard();

            // camera 2, CAM key: the selection reaches the server, whose status shows on the keyboard
            Send("A2+", "A2-", "AB+", "AB-");
            string second;
            while (!(second = ReadLine('b')).TrimEnd().EndsWith("00002")) { }
            Assert.StartsWith("0001", second);
            Assert.Equal(2, control.Status.CameraID);

            Send("Bh1A056");
            Thread.Sleep(200);
            Assert.Equal(new[] { "LogOn(1, ****)", "CameraSelect(0, 0, 2)", "CameraControl(0, -5, -26, 1000, -2, 1000)" }, Commands().Take(3));
        }

        [Fact]
        public void AlarmsReachTheAlarmListAndTheKeyboardResetsThemAll()
        {
            var received = new BlockingCollection<int[]>();
            control.AlarmReceived += (request, list) => received.Add(list.AlmDataList.Select(a => a.nAlarmState * 100 + a.nAlarmID).ToArray());

            Assert.Equal(0, control.LogOn("1", "1234"));
            Assert.True(received.TryTake(out int[] alarms, 3000));
            Assert.Equal(new[] { (short)AlarmStatus.AlarmActive * 100 + 1, (short)AlarmStatus.AlarmArmed * 100 + 2, (short)AlarmStatus.AlarmArmed * 100 + 3 }, alarms);

            // shift + reset: every alarm reset, and the active one comes back armed
            ConnectKeyboard();
            Send("AM+", "Af+", "Af-", "AM-");
            Assert.True(received.TryTake(out alarms, 3000));
            Assert.Equal(new[] { (short)AlarmStatus.AlarmArmed * 100 + 1 }, alarms);
            Assert.Contains("SystemRequest(1)", Commands());
        }

        [Fact]
        public void TheAlarmListsActionsActOnTheirAlarm()
        {
            var received = new BlockingCollection<int[]>();
            Assert.Equal(0, control.LogOn("1", "1234"));
            control.AlarmReceived += (request, list) => received.Add(list.AlmDataList.Select(a => a.nAlarmState * 100 + a.nAlarmID).ToArray());

            control.AlarmAction("Ack", 1);
            Assert.True(received.TryTake(out int[] alarms, 3000));
            Assert.Equal(new[] { (short)AlarmStatus.AlarmAcknowledge * 100 + 1 }, alarms);
            control.AlarmAction("Suspend", 2);
            Assert.True(received.TryTake(out alarms, 3000));
            Assert.Equal(new[] { (short)AlarmStatus.AlarmDisarmed * 100 + 2 }, alarms);
            Assert.Equal(new[] { "AlarmSelect(0, 1)", "AlarmControl(1)", "AlarmSelect(0, 2)", "AlarmControl(3)" }, Commands().Skip(1));
        }

        [Fact]
        public void PlayingARecordingSelectsTheCameraSetsTheTimeAndPlays()
        {
            Assert.Equal(0, control.LogOn("operator", "1234"));
            control.PlayRecording(1, 2, new DateTime(2024, 3, 1, 9, 15, 30));
            Assert.Equal(new[] { "CameraSelect(0, 1, 2)", "DVRPlayTime(2024, 3, 1, 9, 15, 30)", "DVRPlayControl(2, 0)" }, Commands().Skip(1));
        }

        [Fact]
        public void ARefusedLogonIsTold()
        {
            var notices = new BlockingCollection<string>();
            control.onNotifyLogMessage += (s, e) => notices.Add(e.MyMes);

            Assert.NotEqual(0, control.LogOn("operator", "wrong"));
            Assert.True(notices.TryTake(out string notice, 1000));
            Assert.Contains("LogOnByName", notice);
            Assert.Null(control.Status);
        }
    }
}
