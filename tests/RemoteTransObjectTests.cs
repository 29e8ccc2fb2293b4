/*
 * Tests the remoting classes across process boundaries by launching the RemotePeer executable.
 * ClsServer must pass on the messages a peer sends to its monitor channel. ClsClient must reach a
 * controller channel that the peer serves, and must return false when nothing serves it.
 * IniFileHandler must write and read back INI values, including the cropping settings the left
 * panel stores. Channels and peers are torn down in finally blocks, so a failed assertion leaves
 * no channel registered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.monitor.RemoteTransObject;
using Xunit;

namespace CALRIVEX.Tests
{
    public class RemoteTransObjectTests
    {
        // tests/RemotePeer, copied beside the tests, run by the runtime that runs the tests
        private static Process StartPeer(string mode, string portName)
        {
            // The helper executable is looked up next to the test assembly.
            string exe = Path.Combine(Path.GetDirectoryName(typeof(RemoteTransObjectTests).Assembly.Location), "RemotePeer.exe");
            // Under Mono the mono command is started with the quoted executable path as its first
            // argument; otherwise the executable is started directly.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + mode + " " + portName);
            // Redirected streams require UseShellExecute false. The facts read the peer's output
            // lines and close its input to end it.
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        [Fact]
        public void MessagesToAMonitorChannelReachClsServerWithTheirPayload()
        {
            var server = new ClsServer();
            var received = new List<EventObj>();
            // Two messages are expected, the division notice and the time request, and the handler
            // counts down once for each.
            var arrived = new CountdownEvent(2);
            // The event can fire on a remoting thread, so additions to the list are made under a
            // lock.
            server.SendReceiveMessage += e => { lock (received) received.Add(e); arrived.Signal(); };
            // The suffix 39041 gives the channel monitor_channel39041, which is the port name the
            // peer is handed.
            server.create_server_channel("39041");
            try
            {
                using (Process peer = StartPeer("send", "monitor_channel39041"))
                {
                    Assert.True(peer.WaitForExit(20000));
                    Assert.Equal(0, peer.ExitCode);
                }
                // Arrival is awaited on its own, for up to 5 s, after the peer's exit has been
                // checked.
                Assert.True(arrived.Wait(5000));
            }
            finally
            {
                server.Delete_server();
            }
            // Messages are picked out by function number, so their order of arrival does not
            // matter.
            EventObj division = received.Find(e => e.FunctionNo == EventObj.FNC_SCREEN_INFORMATION_DIVISION_REQUEST_RESPONSE);
            // Every message the server passes on is marked EVENT_RECV.
            Assert.Equal(EventObj.EVENT_RECV, division.EventNo);
            Assert.Equal(2, division.MonitorWindowNumber);
            Assert.Equal(9, division.MonDivNotice.MonitorDivID);
            Assert.Equal(3, division.MonDivNotice.MonitorDispPattern);
            EventObj time = received.Find(e => e.FunctionNo == EventObj.FNC_TIME_INFORMATION_REQUEST_NOTIFICATION);
            Assert.Equal(1, time.PlayTimeNotice.SyncMode);
            Assert.Equal(5, time.PlayTimeNotice.chNo);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), time.PlayTimeNotice.PlayDateTime);
        }

        [Fact]
        public void ClsClientSendsToTheControllerChannelAndReportsWhenNoControllerServes()
        {
            // Without make_client_channel, sendmessage returns false rather than throwing.
            Assert.False(new ClsClient().sendmessage(new EventObj()));
            var client = new ClsClient();
            client.make_client_channel();
            try
            {
                var start = new EventObj();
                start.MonitorWindowNumber = 3;
                start.IniFileDirPath = "ini-dir";
                // With the channel made but nothing serving controller_channel, the send still
                // returns false.
                Assert.False(client.sendmessage(start));

                using (Process peer = StartPeer("serve", "controller_channel"))
                {
                    // Waiting for ready means the peer has marshalled its object before anything
                    // is sent.
                    Assert.Equal("ready", peer.StandardOutput.ReadLine());
                    Assert.True(client.sendmessage(start));
                    // A new EventObj has function number 0; the peer's line confirms that window 3
                    // and the ini path arrived.
                    Assert.Equal("received 0 3 ini-dir", peer.StandardOutput.ReadLine());
                    // Closing the peer's input ends its wait before its 20 s limit.
                    peer.StandardInput.Close();
                    Assert.True(peer.WaitForExit(5000));
                }
            }
            finally
            {
                client.Delete_Client();
            }
        }

        [Fact]
        public void IniValueWrittenIsReadBackAndAMissingKeyGivesTheDefault()
        {
            string file = Path.Combine(Path.GetTempPath(), "rto-" + Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                var value = new StringBuilder(256);
                IniFileHandler.WritePrivateProfileString("Cropping", "WheelRate", "15", file);
                // The call returns the number of characters copied, which is 2 for "15".
                Assert.Equal(2u, IniFileHandler.GetPrivateProfileString("Cropping", "WheelRate", "", value, (uint)value.Capacity, file));
                Assert.Equal("15", value.ToString());
                // A missing key copies the default instead, so "64" also gives 2.
                Assert.Equal(2u, IniFileHandler.GetPrivateProfileString("Cropping", "MinWidth", "64", value, (uint)value.Capacity, file));
                Assert.Equal("64", value.ToString());
            }
            finally
            {
                File.Delete(file);
            }
        }

        // ClsCroppingSettings (004): a Unicode file, one section a camera, its areas as text
        [Fact]
        public void CroppingSettingsSurviveTheIniFileAsTheLeftPanelStoresThem()
        {
            string file = Path.Combine(Path.GetTempPath(), "rto-" + Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                // The file starts out empty with a little-endian UTF-16 byte-order mark, so the
                // Windows profile functions keep writing to it in Unicode.
                new StreamWriter(file, false, new UnicodeEncoding(false, true)).Close();
                var info = new ClsCroppingInfo();
                info.defaultWidth = 480;
                // With a 1920x1080 base and a default width of 480, each crop area must be 480
                // wide and lie entirely inside the frame.
                info.CroppingInfoInitialize(1920, 1080);
                foreach (ClsCroppingBaseInfo crop in new[] { info.Crop5A_ID1, info.Crop5B_ID3, info.Crop5D_ID5, info.Crop1_ID2 })
                {
                    Assert.Equal(480, crop.Width);
                    Assert.True(crop.X >= 0 && crop.Y >= 0 && crop.X + crop.Width <= 1920 && crop.Y + crop.Height <= 1080);
                }
                Assert.Equal(1280, info.Layout5A_ID0.Width);

                // An Other section is written first and CropMode is written twice, which tests
                // both section order and the replacement of a value.
                IniFileHandler.WritePrivateProfileString("Other", "CropMode", "1", file);
                IniFileHandler.WritePrivateProfileString("127.0.0.1 2", "CropMode", "1", file);
                IniFileHandler.WritePrivateProfileString("127.0.0.1 2", "Crop5A_ID1", info.Crop5A_ID1.GetString(), file);
                IniFileHandler.WritePrivateProfileString("127.0.0.1 2", "Layout5A_ID1", info.Layout5A_ID1.GetLayoutString(), file);
                IniFileHandler.WritePrivateProfileString("127.0.0.1 2", "CropMode", "4", file);
                // The first two bytes are still FF FE, so the file remained UTF-16 after the
                // writes.
                Assert.Equal(new byte[] { 0xFF, 0xFE }, new ArraySegment<byte>(File.ReadAllBytes(file), 0, 2));

                byte[] memory = new byte[2046];
                // Passing null for section and key returns the section names, separated by NULs;
                // trailing NULs are trimmed before the split.
                uint size = IniFileHandler.GetPrivateProfileStringByByteArray(null, null, null, memory, (uint)memory.Length, file);
                Assert.Equal(new[] { "Other", "127.0.0.1 2" }, Encoding.Default.GetString(memory, 0, (int)size).TrimEnd('\0').Split('\0'));

                var stb = new StringBuilder(256);
                // CropMode reads 4, the later of its two writes.
                IniFileHandler.GetPrivateProfileString("127.0.0.1 2", "CropMode", "0", stb, (uint)stb.Capacity, file);
                Assert.Equal("4", stb.ToString());
                var crop1 = new ClsCroppingBaseInfo();
                IniFileHandler.GetPrivateProfileString("127.0.0.1 2", "Crop5A_ID1", "", stb, (uint)stb.Capacity, file);
                crop1.SetString(stb.ToString());
                var layout1 = new ClsCroppingBaseInfo();
                IniFileHandler.GetPrivateProfileString("127.0.0.1 2", "Layout5A_ID1", "", stb, (uint)stb.Capacity, file);
                // The layout is parsed against the base size taken from the crop string, so the
                // crop has to be read first.
                layout1.SetLayoutString(stb.ToString(), crop1.BaseWidth, crop1.BaseHeight);
                // Round trip: re-encoding each parsed area must give the same string the original
                // area wrote.
                Assert.Equal(info.Crop5A_ID1.GetString(), crop1.GetString());
                Assert.Equal(info.Layout5A_ID1.GetString(), layout1.GetString());
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
