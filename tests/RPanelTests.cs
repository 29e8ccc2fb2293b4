/*
 * Exercises the download-panel classes without a GUI. An InfoServer answers the recorder lookup of
 * UsePreparationOfPsAPI. A temporary folder serves as the recorder drive for the IMAPI2-style
 * burn. DriveInfo gives the reference value for the drive-space check. xUnit builds a new instance
 * for each fact, so every fact gets its own server, started in the constructor and stopped in
 * Dispose. The segment fact drives DownloadArgs through its paired start and end lists.
 */
using System;
using System.IO;
using System.Linq;
using CALRIVEX.control.GUI.RPanel;
using CALRIVEX.Lib.libimapi2;
using CALRIVEX.Lib.XML;
using CALRIVEX.Stubs.InfoServer;
using DiscUtils.Iso9660;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// The plain classes of 027's download panel: the recorder lookup of a camera against the
    /// information-service stand-in, the drive-space check, the download segment list and the burn
    /// of files on the IMAPI2 stand-in.
    /// </summary>
    public class RPanelTests : IDisposable
    {
        /// <summary>
        /// The data folder path is built from the test assembly's location, so the working
        /// directory of the runner does not matter.
        /// </summary>
        private readonly InfoServer server = new InfoServer(Path.Combine(Path.GetDirectoryName(typeof(RPanelTests).Assembly.Location), "InfoServerData"));
        private readonly int port;

        public RPanelTests()
        {
            // Port 0 lets the server pick a free port, and Start returns the port it bound; the
            // lookup fact passes that value to XMLServerInfo, so no fixed port is needed.
            port = server.Start(0);
        }

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void RecorderOfACameraComesFromTheUnitsRecorderList()
        {
            var prepare = new UsePreparationOfPsAPI(new XMLServerInfo("127.0.0.1", (uint)port, 1, 1));

            string error;
            // Unit 1, camera 2. On success the error stays null and every field of the record
            // comes back as a string, including the port and the video channel.
            RecXMLInfo rec = prepare.getRecXMLData(1, 2, out error);
            Assert.Null(error);
            Assert.Equal(new[] { "127.0.0.1", "8081", "admin", "WJ-ND400", "2" },
                         new[] { rec.IpAddress, rec.PortNumber, rec.UserName, rec.ModelName, rec.VideoChnl });

            // a camera that no recorder records, and a unit without a recorder list
            Assert.Null(prepare.getRecXMLData(1, 9, out error));
            // Both failing cases, a camera no recorder records and a unit without a recorder list,
            // give the same msg5019 text, so the message alone cannot tell them apart.
            Assert.Equal(CALRIVEX.control.GUI.RPanel.Properties.Resources.msg5019, error);
            Assert.Null(prepare.getRecXMLData(2, 1, out error));
            Assert.Equal(CALRIVEX.control.GUI.RPanel.Properties.Resources.msg5019, error);
        }

        [Fact]
        public void BurnPutsEachFileOnTheDisc()
        {
            // a drive of stubs/libimapi2 is a folder; the disc is its disc.iso
            string drive = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // The finally block deletes the whole folder, disc.iso included, even when an
            // assertion fails.
            try
            {
                File.WriteAllText(Path.Combine(drive, "cam1.n3r"), "first");
                File.WriteAllText(Path.Combine(drive, "cam2.avi"), "second");
                // The recorder is initialised on the folder path before the image takes its
                // defaults from it, so this order of calls matters.
                MsftDiscRecorder2 recorder = new MsftDiscRecorder2Class();
                recorder.InitializeDiscRecorder(drive);
                MsftFileSystemImage image = new MsftFileSystemImageClass();
                image.ChooseImageDefaults(recorder);
                Assert.True(new FileItem(Path.Combine(drive, "cam1.n3r")).AddToFileSystem(image.Root));
                Assert.True(new FileItem(Path.Combine(drive, "cam2.avi")).AddToFileSystem(image.Root));
                // A path with no file behind it returns false instead of throwing, and it adds
                // nothing to the image.
                Assert.False(new FileItem(Path.Combine(drive, "none.avi")).AddToFileSystem(image.Root));
                // The result image's stream is written through a format object bound to the same
                // recorder, which leaves disc.iso in the drive folder.
                new MsftDiscFormat2DataClass { Recorder = recorder }.Write(image.CreateResultImage().ImageStream);

                using (FileStream disc = File.OpenRead(Path.Combine(drive, "disc.iso")))
                {
                    // The second argument of CDReader selects Joliet names, so the lowercase file
                    // names are found as they were written.
                    CDReader reader = new CDReader(disc, true);
                    // Reading both files back with their own text shows that each one landed in
                    // the image root and that the refused path disturbed neither.
                    Assert.Equal(new[] { "first", "second" }, new[] { "cam1.n3r", "cam2.avi" }
                        .Select(f => new StreamReader(reader.OpenFile(f, FileMode.Open)).ReadToEnd()));
                }
            }
            finally
            {
                Directory.Delete(drive, true);
            }
        }

        [Fact]
        public void DriveSpaceIsJudgedByTheFreeSpaceOfTheDrive()
        {
            // the download folder's first character, as the panels pass it
            string drive = Path.GetTempPath().Substring(0, 1);
            // The expected status is worked out from the same free space: below
            // Minimize_Drive_Size gives OVER_ERROR, below Warning_Drive_Size gives OVER_CAUTION,
            // and anything else gives OK. For example, with thresholds of 1 and 5 units, 3 units
            // free gives OVER_CAUTION.
            long free = new DriveInfo(drive).AvailableFreeSpace;
            var expected = free < DownloadDefine.Minimize_Drive_Size ? DownloadDefine.DRIVE_STATUS.OVER_ERROR
                         : free < DownloadDefine.Warning_Drive_Size ? DownloadDefine.DRIVE_STATUS.OVER_CAUTION
                         : DownloadDefine.DRIVE_STATUS.OK;
            // CheckDriveSpace returns the status as an int, hence the cast of the enum.
            Assert.Equal((int)expected, DownloadDefine.CheckDriveSpace(drive));

            // a drive that can't be measured (a network share) doesn't stop the download
            Assert.Equal((int)DownloadDefine.DRIVE_STATUS.OK, DownloadDefine.CheckDriveSpace("no such drive"));
        }

        [Fact]
        public void SegmentsAreDownloadedInOrderAndDroppedInPairs()
        {
            // A fresh DownloadArgs has no segment, so StartDateTime reads as null.
            var da = new DownloadArgs();
            Assert.Null(da.StartDateTime);
            // Each setStartDateTime appends to the start list and each setEndDateTime to the end
            // list. setEndDateTime returns the number of segments, which is 2 after two pairs.
            da.setStartDateTime("2024/01/01 10:00:00");
            da.setEndDateTime("2024/01/01 10:10:00");
            da.setStartDateTime("2024/01/01 10:10:00");
            Assert.Equal(2, da.setEndDateTime("2024/01/01 10:15:00"));

            // The current segment is the first one added, so segments come out in the order they
            // were set.
            Assert.Equal("2024/01/01 10:00:00", da.StartDateTime);
            Assert.Equal("2024/01/01 10:10:00", da.EndDateTime);
            // DeleteOne removes the head start and end together and returns how many remain: 2
            // becomes 1, and the second segment becomes current.
            Assert.Equal(1, da.DeleteOne());
            Assert.Equal("2024/01/01 10:10:00", da.StartDateTime);
            Assert.Equal("2024/01/01 10:15:00", da.EndDateTime);
            // Removing the last pair returns 0; both lists are then empty and EndDateTime reads as
            // null.
            Assert.Equal(0, da.DeleteOne());
            Assert.Equal(0, da.StartTimeListNum);
            Assert.Null(da.EndDateTime);

            // a start without its end leaves the lists out of step
            da.setStartDateTime("2024/01/01 11:00:00");
            // The 11:00 start is still unmatched, so this call leaves two starts against the one
            // end that follows.
            da.setStartDateTime("2024/01/01 11:10:00");
            da.setEndDateTime("2024/01/01 11:10:00");
            // When the start and end lists differ in length, DeleteOne returns -1 instead of a
            // count.
            Assert.Equal(-1, da.DeleteOne());
        }
    }
}
