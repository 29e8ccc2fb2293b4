/*
 * Drives the multi-recorder search service and the control wrapper against local test servers. In
 * the first class, Device builds one recorder's request, and Search gives several requests to one
 * service, waits for the end event and returns the merged result as sorted, distinct lines while
 * collecting the cameras reported in error. Expected times are UTC values shifted by each
 * recorder's offset and turned to local time, so they hold in any zone. In the second class, each
 * test sets the event switches, calls the wrapper and pumps messages until its condition holds,
 * then checks what the handlers recorded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CALRIVEX.Lib.ipropsapi;
using Xunit;

namespace CALRIVEX.Tests
{
    // PSAPI_Service searches several recorders at once, each through its own library and stand-in:
    // a PSAPI recorder through PsapiDLL (stubs/PsapiDLL), an RT416 through RT416Control (stubs/DLSDK),
    // an ASR500 through UserEvAPI (stubs/EvApi) and a VIS-VR through LibVIAPILight (stubs/VIServer).
    public class PsapiTests : IClassFixture<VIServerFixture>
    {
        /// <summary>
        /// Passed to every SearchDevice. The expected rows include both SCH and VMD types.
        /// </summary>
        private const int SCH_AND_VMD = 0x104;

        /// <summary>
        /// Numbers the channels 1 to n in the order of the camera ids and maps each id's text to
        /// its channel. For example, cameras 101 and 102 give channels [1, 2] and ids {"101":1,
        /// "102":2}. The span runs from day to one second before the next day.
        /// </summary>
        private static SearchDevice Device(string port, string user, string password, int deviceType, DateTime day,
                                           DataTable camIDs, params int[] cameras)
        {
            var channels = new List<int>();
            var ids = new Dictionary<string, int>();
            for (int i = 0; i < cameras.Length; i++)
            {
                channels.Add(i + 1);
                ids.Add(cameras[i].ToString(), i + 1);
            }
            return new SearchDevice("127.0.0.1", port, user, password, channels, ids, deviceType, SCH_AND_VMD,
                                    day, day.AddDays(1).AddSeconds(-1), 1, null, "", "127.0.0.1", camIDs, camIDs);
        }

        // the recorder's camera IDs: channel 1 is its camera recorderCamera, the logical camera lid
        private static DataTable CamIDs(int recorderCamera, int lid)
        {
            var table = new DataTable();
            table.Columns.Add("IPA");
            table.Columns.Add("Chnl");
            table.Columns.Add("CameraID");
            table.Columns.Add("CameraLID");
            table.Rows.Add("127.0.0.1", "1", recorderCamera.ToString(), lid.ToString());
            return table;
        }

        // the VIS-VR's main recorder from 2000 to 2099, with its login
        private static DataTable History()
        {
            var table = new DataTable();
            foreach (string name in new[] { "MainIPA", "BackupIPA", "MainUsername", "MainPassword", "BackupUsername", "BackupPassword" })
                table.Columns.Add(name);
            // Ports, times and record type have typed columns (short, long, short), and the values
            // added below are cast to match. The times are yyyyMMddHHmmss numbers.
            table.Columns.Add("MainPort", typeof(short));
            table.Columns.Add("BackupPort", typeof(short));
            table.Columns.Add("StartTime", typeof(long));
            table.Columns.Add("EndTime", typeof(long));
            table.Columns.Add("RecType", typeof(short));
            // Main and backup both use the fixture's port with the same login.
            table.Rows.Add("127.0.0.1", "127.0.0.2", "viuser", "vipass", "viuser", "vipass",
                           (short)VIServerFixture.Port, (short)VIServerFixture.Port, 20000101000000L, 20991231235959L, (short)0);
            return table;
        }

        // the local time of a day's start in UTC
        private static DateTime LocalDay(int year, int month, int day)
        {
            // Returns midnight UTC of the given day, expressed as local time. Each device's search
            // span starts here.
            return new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
        }

        // a recorder's time (offset hours ahead of UTC) in local time, as the search reports it
        private static string Local(int year, int month, int day, int hour, int minute, int offset = 0)
        {
            // Starts from midnight UTC plus the minutes, adds hour minus offset hours, and
            // converts to local time. For example, Local(y, m, d, 18, 0, 9) is 09:00 UTC that day.
            // Results below zero or past 24 hours roll the date.
            return new DateTime(year, month, day, 0, minute, 0, DateTimeKind.Utc).AddHours(hour - offset).ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
        }

        // Searches the devices and waits for the end; the lines of the merged result and the cameras in error
        private static string[] Search(out List<string> errors, params SearchDevice[] devices)
        {
            var service = new PSAPI_Service { GlobalCamNumbering = "0" };
            service.SetRecorderHistory(History());
            string result = null;
            // An out parameter cannot be captured by a lambda, so the handlers add to errorList,
            // which refers to the same list.
            var errorList = errors = new List<string>();
            var ended = new ManualResetEvent(false);
            // Adds are locked because the handlers may run on other threads.
            service.onErrorEvent += e => { lock (errorList) errorList.Add(e.Result); };
            // CompareExchange stores e.Result only while result is still null, so the first end
            // wins and ended is set once. Any later end is ignored.
            service.onSearchEnd += e => { if (Interlocked.CompareExchange(ref result, e.Result, null) == null) ended.Set(); };
            foreach (SearchDevice device in devices)
                Assert.Equal(0, service.AddSearchInfo(device));
            Assert.Equal(0, service.StartSearch());
            // The test fails if no end arrives within 60 seconds. The result is then split into
            // lines, with empty lines and duplicates dropped and the rest sorted, so the order in
            // which devices finish does not matter.
            Assert.True(ended.WaitOne(60000));
            // lines end in the platform's new line; under Mono the recorders' own "\r\n" leaves a '\r' inside
            return result.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Distinct().OrderBy(l => l).ToArray();
        }

        [Fact]
        public void SearchOfSeveralDevicesEndsWithTheMergedResultAndAnErrorPerCameraOfAFailedDevice()
        {
            List<string> errors;
            DateTime day = LocalDay(2026, 12, 1);
            // The device with the wrong password fails. Its cameras 301 and 302 come back as
            // errors and add no lines.
            string[] lines = Search(out errors,
                Device("8081", "admin", "psapi", 1, day, null, 101, 102),
                Device("2000", "", "rt416", 0, new DateTime(2026, 12, 1), null, 201),
                Device("8081", "admin", "wrong", 1, day, null, 301, 302),
                Device("80", "admin", "admin", 4, LocalDay(2024, 5, 1), CamIDs(101, 401), 401),
                Device(VIServerFixture.Port.ToString(), "", "", 5, LocalDay(2024, 3, 1), CamIDs(11, 501), 501));

            // The first recorder has a 9-hour offset, so its 18:00 is 09:00 UTC. The type-0
            // device's times are written as literal strings and are not passed through Local.
            var expected = new[]
            {
                "0000101," + Local(2026, 12, 1, 18, 0, 9) + "," + Local(2026, 12, 1, 18, 20, 9) + ",SCH,0,540,0,127.0.0.1,4,8081,admin,psapi,1",
                "0000102," + Local(2026, 12, 1, 19, 0, 9) + "," + Local(2026, 12, 1, 19, 5, 9) + ",VMD,1,540,0,127.0.0.1,4,8081,admin,psapi,2",
                "0000201,2026/12/01 09:00:00,2026/12/01 09:30:00,SCH,0",
                "0000401," + Local(2024, 5, 1, 10, 0) + "," + Local(2024, 5, 1, 10, 45) + ",SCH,0,00:00,0,127.0.0.1,500,80,admin,admin,1",
                "0000401," + Local(2024, 5, 1, 11, 0) + "," + Local(2024, 5, 1, 11, 5) + ",VMD,0,00:00,0,127.0.0.1,500,80,admin,admin,1",
                // the last end is cut by the registry's VISearchResultFilterEndTime, 60 s
                "0000501," + Local(2024, 3, 1, 0, 0) + "," + Local(2024, 3, 1, 0, 29) + ",SCH,0,09:00,0,127.0.0.1,600," + VIServerFixture.Port + ",,,1",
            };
            // Both sides are sorted the same way before comparing.
            Assert.Equal(expected.OrderBy(l => l), lines);
            // Errors are compared in arrival order, so 301 must be reported before 302.
            Assert.Equal(new[] { "0000301", "0000302" }, errors.ToArray());
        }

        [Fact]
        public void RecorderTimesInSummerTimeAndTheND400sOwnOffsetComeBackAsLocalTime()
        {
            List<string> errors;
            DateTime day = LocalDay(2026, 7, 10);
            // The two devices differ in type and port. 8082's row carries offset 10 and a
            // summer-time flag of 1, while 8083's row carries offset 9.
            string[] lines = Search(out errors,
                Device("8082", "admin", "psapi", 1, day, null, 601),
                Device("8083", "admin", "psapi", 3, day, null, 701));
            // 8082 is in summer time (UTC+10) on that day, and its recording says so
            Assert.Equal(new[]
            {
                "0000601," + Local(2026, 7, 10, 19, 0, 10) + "," + Local(2026, 7, 10, 19, 10, 10) + ",SCH,0,540,1,127.0.0.1,4,8082,admin,psapi,1",
                "0000701," + Local(2026, 7, 10, 18, 0, 9) + "," + Local(2026, 7, 10, 18, 10, 9) + ",SCH,0,540,0,127.0.0.1,0,8083,admin,psapi,1",
            }, lines);
            Assert.Empty(errors);
        }

        [Fact]
        public void SearchEndsWhenADevicesPortCannotBeRead()
        {
            List<string> errors;
            // A port that is not a number still lets the search end, with no lines. Search itself
            // asserts that AddSearchInfo and StartSearch return 0 and that the end event arrives.
            Assert.Empty(Search(out errors, Device("port", "", "rt416", 0, new DateTime(2026, 12, 1), null, 201)));
        }
    }

    // UserPsapi as the screens use it, on the stand-in of the camera SDK's ActiveX control (stubs/DrareRix);
    // its events come through the control's thread, so the test pumps that thread's messages (Xvfb).
    public class UserPsapiTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh directory under the temp path, which Dispose removes with
        /// everything in it.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "userpsapi_" + Guid.NewGuid().ToString("N"));

        public UserPsapiTests()
        {
            Directory.CreateDirectory(work);
        }

        public void Dispose()
        {
            Directory.Delete(work, true);
        }

        private static void Pump(Func<bool> done)
        {
            // Runs the message loop in 10 ms steps until done returns true or 20 seconds pass. It
            // does not fail on timeout, so the assertions that follow show what was missing.
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void CoupledConversionOfTwoFilesGivesOneOutputOfBothInOrderWithProgressOfEachThenOneSave()
        {
            string first = Path.Combine(work, "cam1.norlalio"), second = Path.Combine(work, "cam2.norlalio");
            File.WriteAllText(first, "first recording");
            File.WriteAllText(second, "second recording");
            string output = Path.Combine(work, "out");
            Directory.CreateDirectory(output);
            var events = new List<string>();
            var saved = new List<string>();
            using (var psapi = new UserPsapi())
            {
                // Each entry records the thread it ran on, so the final check shows that every
                // event came on the test's own thread.
                psapi.OnConvertFile += (s, e) => events.Add(Thread.CurrentThread.ManagedThreadId + " convert " + e.fileNo + " " + e.progress);
                psapi.OnSaveFile += (s, e) => { events.Add(Thread.CurrentThread.ManagedThreadId + " save " + Path.GetFileName(e.fileName) + " " + e.status); saved.Add(e.fileName); };
                psapi.OnErrorEnable = 1;
                psapi.ProgressInterval = 50;
                psapi.OnConvertFileEnable = 1;
                psapi.OnSaveFileEnable = 1;

                // The two sources are joined with '|' into one conversion into the output
                // directory, whose path ends in a backslash.
                Assert.Equal(0, psapi.ConvertFile(1, output + @"\", first + "|" + second, 1, 640, 480, 0));
                // Nothing has been raised before pumping, so the events are not delivered inside
                // ConvertFile.
                Assert.Empty(events);
                Pump(() => saved.Count == 1);
            }
            int thread = Thread.CurrentThread.ManagedThreadId;
            string name = Path.GetFileName(saved.Single());
            // Each file reports progress at 50 and then 100, file 1 before file 2, followed by one
            // save with status 0.
            Assert.Equal(new[] { "convert 1 50", "convert 1 100", "convert 2 50", "convert 2 100", "save " + name + " 0" }
                             .Select(e => thread + " " + e), events);
            // The single output holds both inputs concatenated in order.
            Assert.Equal("first recordingsecond recording", File.ReadAllText(saved[0]));
        }

        [Fact]
        public void DownloadWritesTheRecordingAskedForAndReportsDownloadingThenTheEnd()
        {
            string file = Path.Combine(work, "0000045_20240501100000_1000");
            var statuses = new List<int>();
            using (var psapi = new UserPsapi())
            {
                psapi.OnErrorEnable = 1;
                psapi.OnFtpStatusCB += (s, e) => statuses.Add(e.status);
                psapi.OnFtpStatusCBEnable = 1;
                psapi.HttpPort = 80;
                psapi.IPAddr = "127.0.0.1";
                // Open returns a non-negative value on success.
                Assert.True(psapi.Open() >= 0);

                Assert.Equal(0, psapi.FtpGet(1, "2024/05/01 10:00:00", "2024/05/01 10:10:00", 1, 0, file, 0));
                Pump(() => statuses.Contains(0));
            }
            // Status 1 arrives before the final 0, and nothing else is reported.
            Assert.Equal(new[] { 1, 0 }, statuses);
            // the panels keep a file of more than 2048 bytes as a recording; data type 1 brings its audio
            Assert.True(new FileInfo(file + ".norlalio").Length > 2048);
            Assert.True(File.Exists(file + ".n3a"));
        }

        [Fact]
        public void PropertiesSetBeforeTheControlIsSitedReachItAndTheSnapshotHasTheSizeAsked()
        {
            using (var psapi = new UserPsapi())
            {
                // Both properties are set before the control has a window handle. The snapshot
                // size and the value read after showing the form check that they took effect.
                psapi.StreamFormat = 0;
                psapi.JPEGResolution = 1280;
                Image snapshot = null;
                psapi.OnImageRefresh += (s, e) => snapshot = psapi.getBitmapImage();
                psapi.OnImageRefreshEnable = 1;
                Assert.True(psapi.Open() >= 0);
                psapi.PlayLive(1, 1);
                Pump(() => snapshot != null);
                // A JPEG resolution of 1280 gives a 1280 by 960 snapshot.
                Assert.Equal(new Size(1280, 960), snapshot.Size);

                using (var form = new Form())
                {
                    // Showing the form creates the control's handle, after which JPEGResolution
                    // must still read 1280.
                    form.Controls.Add(psapi);
                    form.Show();
                    Assert.True(psapi.IsHandleCreated);
                    Assert.Equal(1280, psapi.JPEGResolution);
                }
            }
        }
    }
}
