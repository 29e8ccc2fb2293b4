/*
 * Checks the text that the controller, monitor and converter operation-log classes write through
 * clsOperateLogWriter. Each test calls Init with the operator and controller identity, points the
 * log at a private folder and writes one operation. It then polls the folder for the
 * asynchronously written INSERT lines and matches the column values. Init's arguments land in the
 * operator_id, operator_name, controller_id, controller_name and asc970_unit columns. The last
 * tests cover writing nothing before a login, appending to a file until it is full, and the
 * message lookup of clsOpeLogRef.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CALRIVEX.Lib.OperationLog;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// The operation log of 038: a Write of the controller's, the monitor's or the converter's
    /// classes lands through clsOperateLogWriter as one topelog INSERT line in an ope_*.sql file
    /// of the folder set.
    /// </summary>
    public class OperationLogTests : IDisposable
    {
        /// <summary>
        /// A private folder per test, so the counts of files and lines see only this test's output.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "opelog_" + Guid.NewGuid().ToString("N"));

        public OperationLogTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // the writer appends on a thread of its own: wait until the folder holds that many lines and files
        private string[] Lines(string prefix, int count, int files = 1)
        {
            // Polls every 50 ms for up to 10 seconds until the files with this prefix hold at
            // least count lines and the folder holds at least files files. On timeout it returns
            // what it found, so the asserts fail rather than hang.
            var watch = Stopwatch.StartNew();
            string[] lines = new string[0];
            while ((lines.Length < count || Directory.GetFiles(dir).Length < files) && watch.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(50);
                lines = Directory.GetFiles(dir, prefix + "*.sql").SelectMany(File.ReadAllLines).ToArray();
            }
            return lines;
        }

        [Fact]
        public void ControllerOperationLandsAsTopelogLine()
        {
            // Operator ID 31, controller ID 41 and unit 7 reappear in the asserted values in the
            // same order as the columns.
            clsCtrlOpeLog.Init("31", "O'Neil", "41", "Desk", "7");
            clsCtrlOpeLog.SetOpeLogFolderPath(dir + @"\");
            clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_ZOOM, 123, false);

            string line = Assert.Single(Lines(clsOperateLogWriter.OPRLOG_FILENAME_CONTROL, 1));
            // The line is checked around the date, time zone and DST columns, which depend on when
            // the test runs.
            Assert.StartsWith("INSERT INTO topelog(dttm ,tzn ,dst ,asc970_unit ,opetype ,operator_id ,operator_name ,controller_id ,controller_name ,byprogram ,monitor ,camera ,recorder ,param ,msg_id ,msg_desc )VALUES ('", line);
            // The single quote in the operator name is doubled for the SQL literal. Write's 123
            // lands in the camera column, and its false argument gives byprogram 0.
            Assert.EndsWith(", 7, 1, 31, 'O''Neil', 41, 'Desk', 0, 0, 123, 0, '', 'msg1010102', '');", line);
        }

        [Fact]
        public void NegativeUtcOffsetIsWrittenWithOneSign()
        {
            // The old TZ value is kept so the finally block can restore it. ClearCachedData makes
            // TimeZoneInfo read the local zone again after each change.
            string tz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "America/Bogota");     // UTC-5, no summer time
            TimeZoneInfo.ClearCachedData();
            try
            {
                clsCtrlOpeLog.Init("34", "Ruiz", "44", "Desk", "7");
                clsCtrlOpeLog.SetOpeLogFolderPath(dir + @"\");
                clsCtrlOpeLog.CamCtl.CamCtlPanel.Write(clsCtrlOpeLog.CamCtl.CamCtlPanel.OpeType.OPE_CAMERACTL_ZOOM, 1, false);
                // An offset of minus 5 hours is written as '-0500' with a single minus, followed
                // by ' ' in the DST column.
                Assert.Contains("', '-0500', ' ', 7,", Assert.Single(Lines(clsOperateLogWriter.OPRLOG_FILENAME_CONTROL, 1)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void MonitorOperationCarriesItsParameter()
        {
            clsMonOpeLog.Init("32", "Kim", "42", "Wall", "8");
            clsMonOpeLog.SetOpeLogFolderPath(dir + @"\");
            // The true argument becomes byprogram 1 and "4" becomes the param column. Opetype 6
            // and unit 8 appear in the asserted ending.
            clsMonOpeLog.Mon.Menu.Write(clsMonOpeLog.Mon.Menu.OpeType.ズーム, true, "4");

            string line = Assert.Single(Lines(clsOperateLogWriter.OPRLOG_FILENAME_MONITOR, 1));
            Assert.EndsWith(", 8, 6, 32, 'Kim', 42, 'Wall', 1, 0, 0, 0, '4', 'msg2010109', '');", line);
        }

        [Fact]
        public void NothingIsWrittenBeforeLoginAndLinesGatherUntilTheFileIsFull()
        {
            // With an empty operator ID and name, the clickStart write that follows produces no
            // line.
            clsNDConvOpeLog.Init("", "", "43", "Conv", "9");
            clsNDConvOpeLog.SetOpeLogFolderPath(dir + @"\");
            clsNDConvOpeLog.Mp4Convert.Other.Write(clsNDConvOpeLog.Mp4Convert.Other.OpeType.clickStart, false);

            clsNDConvOpeLog.Init("33", "Lee", "43", "Conv", "9");
            clsNDConvOpeLog.Mp4Convert.Other.Write(clsNDConvOpeLog.Mp4Convert.Other.OpeType.clickStop, false);
            // After the second Init with an operator, only the clickStop write appears, and the
            // folder holds one line.
            Assert.Contains("'msg3010102'", Assert.Single(Lines(clsOperateLogWriter.OPRLOG_FILENAME_NDCONV, 1)));

            // a second line joins the newest file while it is under 1 MB
            clsNDConvOpeLog.Mp4Convert.Other.Write(clsNDConvOpeLog.Mp4Convert.Other.OpeType.clickStart, false);
            Assert.Equal(2, Lines(clsOperateLogWriter.OPRLOG_FILENAME_NDCONV, 2).Length);

            // a full file (here one of a minute ago) is left as it is and the next line opens a new one
            string full = Path.Combine(dir, clsOperateLogWriter.OPRLOG_FILENAME_NDCONV + DateTime.Now.AddMinutes(-1).ToString("yyyyMMddHHmmss") + ".sql");
            File.Move(Assert.Single(Directory.GetFiles(dir)), full);
            File.AppendAllText(full, new string('-', 1000000));
            clsNDConvOpeLog.Mp4Convert.Other.Write(clsNDConvOpeLog.Mp4Convert.Other.OpeType.clickStop, false);
            // The full file holds its 2 logged lines plus the padding line, 3 in total. The new
            // line goes into a second file, giving 4 lines over 2 files.
            Assert.Equal(4, Lines(clsOperateLogWriter.OPRLOG_FILENAME_NDCONV, 4, 2).Length);
            Assert.Equal(3, File.ReadAllLines(full).Length);
        }

        [Fact]
        public void GetMessageFillsTheMessageOfAKnownId()
        {
            // The ID in the message comes from the trimmed last argument when that argument is not
            // empty, turning " 15 " into 15. When it is empty, the third argument is used, giving
            // 7.
            Assert.Equal("Save the face image(ID=15)", clsOpeLogRef.GetMessage("msg4010102", 0, 0, 0, " 15 "));
            Assert.Equal("Save the face image(ID=7)", clsOpeLogRef.GetMessage("msg4010102", 3, 7, 0, ""));
            Assert.Equal("Face registration.", clsOpeLogRef.GetMessage("msg4010101", 0, 5, 0, "x"));
            // The ID msg4010101 gives its text without an ID, and an unknown ID gives the empty
            // string.
            Assert.Equal("", clsOpeLogRef.GetMessage("msg9999999", 0, 5, 0, "x"));
        }
    }
}
