/*
 * Tests LibVIAPILight against a local video server loaded from viserver.xml, which all facts in
 * the class share through IClassFixture. Each fact opens its own connection. Search text comes
 * back as CRLF lines with camera, start, end, type and offset fields, and times passed with a U
 * suffix are given in UTC. WaitFor polls for presets and download statuses that arrive
 * asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CALRIVEX.Lib.VIApi;
using VIServerStandIn;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>The stand-in video server of stubs/VIServer on 127.0.0.1, one for the class.</summary>
    public class VIServerFixture : IDisposable
    {
        // VISvr keeps the port as Int16, so it stays below 32768
        public const ushort Port = 27011;
        /// <summary>
        /// The server reads its data from beside the assembly and listens on Port until Dispose.
        /// </summary>
        public readonly VIStandInServer Server = new VIStandInServer(Path.Combine(Path.GetDirectoryName(typeof(VIServerFixture).Assembly.Location), "viserver.xml"), Port);

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    public class VIApiTests : IClassFixture<VIServerFixture>
    {
        private static LibVIAPILight Connect(string password = "vipass")
        {
            // Open is not called here, so each fact decides whether and how to open.
            LibVIAPILight vi = new LibVIAPILight { IPAddr = "127.0.0.1", Port = VIServerFixture.Port, UserName = "viuser", Password = password, HttpTimeout = 5 };
            return vi;
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart, for about 10 s in all, then returns the last check,
        /// so a slow result fails the assert instead of hanging.
        /// </summary>
        private static bool WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                Thread.Sleep(100);
            return done();
        }

        [Fact]
        public void OpenCountsTheCamerasWithTheirNumbers()
        {
            LibVIAPILight vi = Connect();
            Assert.Equal(0, vi.Open());
            Assert.Equal(2, vi.GetNumCamera());
            // Index 1 is the second camera, whose channel number is 2; indexes count from zero and
            // differ from channel numbers.
            Assert.Equal(2u, vi.GetCameraInfo(1).Ch);
            Assert.Equal(5, vi.GetCameraInfo(0).Format);
            Assert.Equal("Tokyo Standard Time;540;0", vi.GetServerInfo().TimeZone);
            vi.Close();
        }

        [Fact]
        public void OpenWithAWrongPasswordFails()
        {
            LibVIAPILight vi = Connect("wrong");
            // A refused login returns OpenError and leaves the connection closed.
            Assert.Equal((int)LibVIAPILight.ErrorType.OpenError, vi.Open());
            Assert.False(vi.IsOpened());
        }

        [Fact]
        public void OpenWithMarkupInThePasswordGetsTheServerInformation()
        {
            string data = Path.GetTempFileName();
            string standard = Path.Combine(Path.GetDirectoryName(typeof(VIServerFixture).Assembly.Location), "viserver.xml");
            // The copied data stores the password with XML escapes while the client is given the
            // raw text with <, > and &. A successful Open therefore shows these characters make it
            // through the request intact.
            File.WriteAllText(data, File.ReadAllText(standard).Replace("Password=\"vipass\"", "Password=\"vi&lt;b&gt;&amp;pass\""));
            // The second server on Port + 1 keeps clear of the class fixture's server.
            using (new VIStandInServer(data, VIServerFixture.Port + 1))
            {
                LibVIAPILight vi = new LibVIAPILight { IPAddr = "127.0.0.1", Port = (ushort)(VIServerFixture.Port + 1), UserName = "viuser", Password = "vi<b>&pass", HttpTimeout = 5 };
                Assert.Equal(0, vi.Open());
                Assert.Equal("Tokyo Standard Time;540;0", vi.GetServerInfo().TimeZone);
                vi.Close();
            }
            File.Delete(data);
        }

        [Fact]
        public void SearchGivesTheRecordingsInUtcAsCsv()
        {
            LibVIAPILight vi = Connect();
            vi.Open();
            // MASK asks for every type, for cameras 11 and 12, over one UTC day.
            Assert.Equal(0, vi.Search(new uint[] { 11, 12 }, "2024/03/01 00:00:00U", "2024/03/01 23:59:59U", (uint)LibVIAPILight.SearchType.MASK, 0));
            // server time is UTC+9; motion alone counts inside a recording that has it, and the last end is cut by 60 s
            Assert.Equal("11,2024/03/01 00:00:00,2024/03/01 00:30:00,SCH,0,09:00,0\r\n" +
                         "12,2024/03/01 01:05:00,2024/03/01 01:06:00,VMD,0,09:00,0\r\n", vi.SearchResult);

            // Camera 12 gave only a VMD line above, so asking for SCH alone returns 0 with empty
            // text.
            Assert.Equal(0, vi.Search(new uint[] { 12 }, "2024/03/01 00:00:00U", "2024/03/01 23:59:59U", (uint)LibVIAPILight.SearchType.SCH, 0));
            Assert.Equal("", vi.SearchResult);
        }

        [Fact]
        public void SearchKeepsRecordingsWithoutMotionAsScheduleAndOnce()
        {
            LibVIAPILight vi = Connect();
            vi.Open();
            // server time: 10:00 has no motion, 11:00 and 12:00 have some, and one motion lies between them
            Assert.Equal(0, vi.Search(new uint[] { 12 }, "2024/03/03 00:00:00U", "2024/03/03 23:59:59U", (uint)LibVIAPILight.SearchType.MASK, 0));
            // The recording without motion stays a single SCH line ending at 01:09:59 UTC. The two
            // recordings with motion are reported only by their motion spans, with no separate
            // line for the motion that lies between them.
            Assert.Equal("12,2024/03/03 01:00:00,2024/03/03 01:09:59,SCH,0,09:00,0\r\n" +
                         "12,2024/03/03 02:05:00,2024/03/03 02:07:00,VMD,0,09:00,0\r\n" +
                         "12,2024/03/03 03:05:00,2024/03/03 03:06:00,VMD,0,09:00,0\r\n", vi.SearchResult);
        }

        [Fact]
        public void SearchPerMinuteMarksTheRecordedMinutesOfTheDay()
        {
            LibVIAPILight vi = Connect();
            vi.Open();
            // The day here is in server time. Minutes 540 to 569, that is 09:00 to 09:29, are the
            // only ones set for camera 11, matching its 00:00 to 00:30 UTC recording.
            bool[] minutes = vi.SearchPerMinute(11, "2024/03/01");
            Assert.Equal(1440, minutes.Length);
            Assert.Equal(Enumerable.Range(540, 30), Enumerable.Range(0, 1440).Where(m => minutes[m]));
            // A blank per-minute map reports no video, even for the last minute of the day, 1439.
            Assert.False(VISvr.VideoPerMinute.GetBlankVideoPerMinute().DoesVideoExistFast(1439));
        }

        [Fact]
        public void SearchAfterACancelledSearchStillWorks()
        {
            LibVIAPILight vi = Connect();
            vi.Open();
            // Turns on the status events; the handler cancels the search from the first one it
            // gets.
            vi.SearchStatusEnable = 1;
            EventHandler<SearchStatus> cancel = (s, e) => vi.CancelSearch();
            vi.evSearchStatus += cancel;
            vi.Search(new uint[] { 11 }, "2024/03/01 00:00:00U", "2024/03/01 23:59:59U", (uint)LibVIAPILight.SearchType.SCH, 0);
            // With the handler removed, the second search runs to its end and must still return 0
            // and the first recording.
            vi.evSearchStatus -= cancel;
            Assert.Equal(0, vi.Search(new uint[] { 11 }, "2024/03/01 00:00:00U", "2024/03/01 23:59:59U", (uint)LibVIAPILight.SearchType.SCH, 0));
            Assert.StartsWith("11,2024/03/01 00:00:00,", vi.SearchResult);
        }

        [Fact]
        public void PresetsAreRegisteredListedAndDeleted()
        {
            LibVIAPILight vi = Connect();
            vi.Open();
            // PresetGet returns a non-generic collection, hence the Cast; each preset is formatted
            // as id:name.
            Func<string[]> names = () => vi.PresetGet(11).Cast<PresetInfo>().Select(p => p.PresetID + ":" + p.PresetName).ToArray();
            Assert.Equal(new[] { "1:Door", "2:Gate" }, names());
            vi.PresetReg(11, 3, "Lobby");
            // Registration and deletion only show up after a delay, so the list is polled.
            Assert.True(WaitFor(() => names().Contains("3:Lobby")));
            vi.PresetDel(11, 3, "Lobby");
            Assert.True(WaitFor(() => !names().Contains("3:Lobby")));
            // A camera with no presets gives an empty collection.
            Assert.Empty(vi.PresetGet(12));
        }

        [Fact]
        public void DownloadWritesTheRecordedSecondsAsAnAvi()
        {
            string dir = Path.Combine(Path.GetTempPath(), "viapi_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            LibVIAPILight vi = Connect();
            vi.Open();
            // Download status events are turned on and collected under a lock, since they arrive
            // on another thread.
            vi.DownloadStatusEnable = 1;
            List<int> statuses = new List<int>();
            vi.evDownloadStatus += (s, e) => { lock (statuses) statuses.Add(e.Status); };

            // 09:25 to 09:35 server time: the recording ends at 09:30, so 300 frames of one second
            string clip = Path.Combine(dir, "clip.avi");
            // From 09:25 until the recording ends at 09:30 server time, one frame per second gives
            // 5 × 60 = 300 frames.
            Assert.Equal(0, vi.Download(11, "2024/03/01 00:25:00U", "2024/03/01 00:35:00U", (uint)LibVIAPILight.SearchType.SCH, clip));
            Assert.True(WaitFor(() => { lock (statuses) return statuses.Count == 2; }));
            // Exactly two status events arrive, 1 and then 0.
            Assert.Equal(new[] { 1, 0 }, statuses);
            byte[] avi = File.ReadAllBytes(clip);
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(avi, 0, 4));
            Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(avi, 8, 4));
            // Offset 48 is the total-frames field of the AVI main header: 12 bytes of RIFF header,
            // 12 of LIST header, 8 of the avih chunk header, then four 4-byte fields before it.
            Assert.Equal(300, BitConverter.ToInt32(avi, 48));

            // nothing recorded: an empty file is left
            string none = Path.Combine(dir, "none.avi");
            // Nothing is recorded at 05:00 UTC, yet Download still returns 0 and leaves a
            // zero-length file.
            Assert.Equal(0, vi.Download(11, "2024/03/01 05:00:00U", "2024/03/01 05:10:00U", (uint)LibVIAPILight.SearchType.SCH, none));
            Assert.Equal(0, new FileInfo(none).Length);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DownloadToAnotherExtensionWritesTheAviBesideThatFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "viapi_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string mine = Path.Combine(dir, "clip.mp4");
            File.WriteAllText(mine, "mine");
            LibVIAPILight vi = Connect();
            vi.Open();
            // With a non-AVI extension, the given file keeps its content and the video is written
            // under the same name with .avi.
            Assert.Equal(0, vi.Download(11, "2024/03/01 05:00:00U", "2024/03/01 05:10:00U", (uint)LibVIAPILight.SearchType.SCH, mine));
            Assert.Equal("mine", File.ReadAllText(mine));
            Assert.True(File.Exists(Path.Combine(dir, "clip.avi")));
            Directory.Delete(dir, true);
        }
    }
}
