/*
 * Tests UserEvAPI against a recorder on the loopback address by opening it, searching,
 * downloading, running live and playback, and handling multi-monitor calls. The asserts check both
 * the integer return codes and the events the client raises. Each test builds its own unopened
 * client with Recorder and disposes it through using. Open has to succeed before the other calls,
 * and a refused login shows this when Search then returns NotOpenedYet. Event tests set the
 * matching Enable property to 1 and attach a handler that collects the event arguments into a list
 * for the asserts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CALRIVEX.Lib.EvApi;
using Xunit;

namespace CALRIVEX.Tests
{
    // UserEvAPI against the EvAPI stand-in of stubs/EvApi and its evapi-recorder.txt
    // (cameras 101, 102, 103; the audio input 201 of camera 101).
    public class EvApiTests
    {
        /// <summary>
        /// xUnit creates a new instance for every Fact, so each test gets its own temporary folder
        /// name, and nothing here removes the folder afterwards.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "evapi_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Builds a client that is not yet opened, aimed at port 80 on the loopback address. The
        /// password parameter lets a test force a refused login.
        /// </summary>
        private static UserEvAPI Recorder(string password = "admin")
        {
            UserEvAPI evApi = new UserEvAPI();
            evApi.IPAddr = "127.0.0.1";
            evApi.Port = 80;
            evApi.UserName = "admin";
            evApi.Password = password;
            evApi.HttpTimeout = 3;
            return evApi;
        }

        [Fact]
        public void OpenConnectsAndAWrongLoginIsRefused()
        {
            using (UserEvAPI evApi = Recorder())
            {
                // Both Open and Close return 0 on success, and IsOpened follows each call.
                Assert.Equal(0, evApi.Open());
                Assert.True(evApi.IsOpened());
                // Camera indexes are zero-based in the recorder's camera order, so ID 102, the
                // second camera, maps to index 1.
                Assert.Equal(1, evApi.CameraID2Index(102));
                Assert.Equal(0, evApi.Close());
                Assert.False(evApi.IsOpened());
            }
            using (UserEvAPI evApi = Recorder("wrong"))
            {
                List<ErrorArgs> errors = new List<ErrorArgs>();
                evApi.ErrorEnable = 1;
                evApi.evError += (s, e) => errors.Add(e);
                // Open returns the OpenError code as an int rather than throwing. Because
                // ErrorEnable is 1, it also raises one evError.
                Assert.Equal((int)UserEvAPI.ErrorType.OpenError, evApi.Open());
                Assert.False(evApi.IsOpened());
                // The failed Open leaves the client closed, so Search is refused with NotOpenedYet
                // and raises the second of the two errors counted next.
                Assert.Equal((int)UserEvAPI.ErrorType.NotOpenedYet, evApi.Search(new uint[] { 0 }, "2024/05/01U10:00:00", "2024/05/01U11:00:00", 0x104, 0));
                Assert.Equal(2, errors.Count);
                Assert.Empty(errors[1].Detail.CameraID);    // every camera of the recorder
            }
        }

        [Fact]
        public void SearchJoinsRecordingsAndLeavesEventsOut()
        {
            using (UserEvAPI evApi = Recorder())
            {
                evApi.Open();
                // Each recording that overlaps the range is listed with its own start and end, not
                // clipped to the range. The SCH recording from 10:00 to 10:45 is reported whole
                // although the range starts at 10:10. The lines are sorted by camera index and end
                // with CRLF.
                Assert.Equal(0, evApi.Search(new uint[] { 0, 1 }, "2024/05/01U10:10:00", "2024/05/01U11:10:00", 0x104, 0));
                Assert.Equal("0,2024/05/01 10:00:00,2024/05/01 10:45:00,SCH,0,00:00,0\r\n"
                           + "0,2024/05/01 11:00:00,2024/05/01 11:05:00,VMD,0,00:00,0\r\n"
                           + "1,2024/05/01 09:00:00,2024/05/01 12:00:00,SCH,0,00:00,0\r\n", evApi.SearchResult);

                // only schedule recordings, and a range without any
                evApi.Search(new uint[] { 0 }, "2024/05/01U10:50:00", "2024/05/01U11:10:00", 0x4, 0);
                // With this flag value, the VMD recording at 11:00 inside the range is not
                // reported. With no match, SearchResult is the empty string rather than null.
                Assert.Equal("", evApi.SearchResult);
                // Index 3 is past the three cameras, which have indexes 0 to 2, so it is rejected
                // before any request is made.
                Assert.Equal((int)UserEvAPI.ErrorType.ParameterError, evApi.Search(new uint[] { 3 }, "2024/05/01U10:00:00", "2024/05/01U11:00:00", 0x104, 0));
            }
        }

        [Fact]
        public void DownloadWritesTheClipWithItsAudioOrAnEmptyFile()
        {
            Directory.CreateDirectory(work);
            string file = Path.Combine(work, "clip");
            string none = Path.Combine(work, "none");
            using (UserEvAPI evApi = Recorder())
            {
                List<DownloadStatus> status = new List<DownloadStatus>();
                evApi.DownloadStatusEnable = 1;
                evApi.evDownloadStatus += (s, e) => status.Add(e);
                evApi.Open();
                // The last argument and the upper bits of the flag value are passed as the first
                // call passes them. The call returns 0 once the file is written.
                Assert.Equal(0, evApi.Download(0, "2024/05/01U10:19:00", "2024/05/01U10:21:00", 0x80000104, file, 1));

                string[] lines = File.ReadAllLines(file);
                // The 10:19 to 10:21 range is 120 seconds, which gives 1 + 120 + 60 = 181 lines in
                // the written file.
                Assert.Equal(1 + 120 + 60, lines.Length);               // 2 minutes of video, 1 of audio
                Assert.Contains(lines, l => l.EndsWith(" audio 201"));
                // A successful download raises two status events, with Status 1 followed by Status
                // 0.
                Assert.Equal(new[] { 1, 0 }, status.ConvertAll(s => s.Status).ToArray());
                Assert.Equal(1, status[1].Audio);

                // no recording in the range
                Assert.Equal(0, evApi.Download(0, "2024/05/01U10:46:00", "2024/05/01U10:59:00", 0x80000104, none, 1));
                // Even with no recording in the range, the call returns 0 and leaves a zero-length
                // file at the path.
                Assert.Equal(0, new FileInfo(none).Length);
                // The empty download adds only one status event, with Status 0.
                Assert.Equal(new[] { 1, 0, 0 }, status.ConvertAll(s => s.Status).ToArray());
                // A missing parent folder is not created; the call returns DirectoryNotExist
                // instead.
                Assert.Equal((int)UserEvAPI.ErrorType.DirectoryNotExist, evApi.Download(0, "2024/05/01U10:19:00", "2024/05/01U10:21:00", 0, Path.Combine(work, "no", "clip"), 0));
            }
        }

        [Fact]
        public void DownloadVideoAudioNeedsAudioOverTheWholeVideo()
        {
            using (UserEvAPI evApi = Recorder())
            {
                evApi.Open();
                // Between them, these two ranges show the result is 1 only when the audio covers
                // the whole requested video range. The 10:15 to 10:25 range is only partly covered
                // and gives 0.
                Assert.Equal(1, evApi.IsDownloadVideoAudio(0, "2024/05/01U10:05:00", "2024/05/01U10:15:00", 0x80000104));
                Assert.Equal(0, evApi.IsDownloadVideoAudio(0, "2024/05/01U10:15:00", "2024/05/01U10:25:00", 0x80000104));
            }
        }

        [Fact]
        public void LiveGivesASnapShotAndImagesUntilStopped()
        {
            Directory.CreateDirectory(work);
            using (UserEvAPI evApi = Recorder())
            {
                List<PSAPIPlayStatusArgs> status = new List<PSAPIPlayStatusArgs>();
                evApi.PSAPIPlayStatusEnable = 1;
                evApi.evPSAPIPlayStatus += (s, e) => status.Add(e);
                evApi.Open();
                // The argument is a camera index, and the first play-status event echoes it back
                // as CameraIndex 2.
                Assert.Equal(0, evApi.StartLive(2));
                Assert.Equal((int)PSAPIPlayStatusArgs.StatusValue.Live, evApi.PSAPIPlayStatus);
                Assert.Equal(2u, status[0].CameraIndex);
                // SnapShot returns a new Image of the live frame, which the caller disposes.
                using (Image image = evApi.SnapShot())
                {
                    Assert.Equal(new Size(640, 480), image.Size);
                }
                // The same live frame is saved once to a .bmp path and once to a .jpg path. Both
                // files are then read back as 640x480 images.
                Assert.Equal(0, evApi.SaveImage(Path.Combine(work, "live.bmp")));
                Assert.Equal(0, evApi.SaveImage(Path.Combine(work, "live.jpg")));
                using (Image bmp = Image.FromFile(Path.Combine(work, "live.bmp")))
                using (Image jpg = Image.FromFile(Path.Combine(work, "live.jpg")))
                {
                    Assert.Equal(new Size(640, 480), bmp.Size);
                    Assert.Equal(new Size(640, 480), jpg.Size);
                }

                // After this call returns 0, the live has ended: SnapShot gives null and the play
                // status goes back to Invalid.
                Assert.Equal(0, evApi.PlayControl(1, 1));
                Assert.Null(evApi.SnapShot());
                Assert.Equal((int)PSAPIPlayStatusArgs.StatusValue.Invalid, evApi.PSAPIPlayStatus);
            }
        }

        /// <summary>
        /// An existing file at a .png path keeps its text after SaveImage. This differs from the
        /// .bmp and .jpg paths above, which are written.
        /// </summary>
        [Fact]
        public void SaveImageInAnotherFormatLeavesAnExistingFileAlone()
        {
            Directory.CreateDirectory(work);
            string mine = Path.Combine(work, "live.png");
            File.WriteAllText(mine, "mine");
            using (UserEvAPI evApi = Recorder())
            {
                evApi.Open();
                evApi.StartLive(0);
                evApi.SaveImage(mine);
                Assert.Equal("mine", File.ReadAllText(mine));
            }
        }

        [Fact]
        public void PlayStopsTheLiveAndSearchesFromItsStart()
        {
            using (UserEvAPI evApi = Recorder())
            {
                evApi.Open();
                evApi.StartLive(0);
                // Starting playback at a time ends the running live in the same way PlayControl
                // does. A null start time is refused with ParameterError.
                Assert.Equal(0, evApi.Play(0, "2024/05/01U10:10:00"));
                Assert.Null(evApi.SnapShot());
                Assert.Equal((int)PSAPIPlayStatusArgs.StatusValue.Invalid, evApi.PSAPIPlayStatus);
                Assert.Equal((int)UserEvAPI.ErrorType.ParameterError, evApi.Play(0, null));
            }
        }

        [Fact]
        public void MultiLiveKeepsAMonitorPerWindow()
        {
            using (UserEvAPI evApi = Recorder())
            using (System.Windows.Forms.Control window = new System.Windows.Forms.Control())
            {
                evApi.Open();
                // The window handle is registered with 1. A second registration of the same
                // handle, this time with 0, is refused.
                Assert.Equal(0, evApi.AddMonitorInfo(window.Handle, 1));
                Assert.Equal((int)UserEvAPI.ErrorType.ParameterError, evApi.AddMonitorInfo(window.Handle, 0));
                evApi.SetCurrentMonitor(window.Handle);
                Assert.Equal(0, evApi.StartMultiLive());

                // The first monitor holds camera index 1, which is camera 102 by the mapping
                // checked in the first test. It is flagged Current because SetCurrentMonitor chose
                // its handle.
                UserEvAPI.MonitorInfo info = evApi.GetMonitorInfo(0);
                Assert.Equal(102u, info.CameraID);
                Assert.Equal(1u, info.CameraIndex);
                Assert.True(info.Current);
                Assert.Equal((int)PSAPIPlayStatusArgs.StatusValue.Live, evApi.PSAPIPlayStatus);

                // Deleting the only registered handle leaves no monitor entries.
                Assert.Equal(0, evApi.DelMonitorInfo(window.Handle));
                Assert.Equal(0, evApi.GetMonitorInfoNum());
            }
        }
    }
}
