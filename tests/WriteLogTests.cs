/*
 * Drives the log writer through a per-test settings file, logstart.dat, whose single "Level:n"
 * line decides which levels reach the daily log file. Each test first writes that file with
 * SetLevel, then creates fresh writers and reads the result back through LogFile and Written.
 * Dispose removes the settings file after every test. Log names carry a new GUID so text from
 * earlier runs cannot satisfy an assertion.
 */
using System;
using System.IO;
using System.Threading;
using CALRIVEX.Lib.WriteLog;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>Logging through 009, and its wrappers 019 (monitor) and 008 (controller).</summary>
    public class WriteLogTests : IDisposable
    {
        /// <summary>
        /// A throwaway writer named "probe" only supplies the directory that holds both
        /// logstart.dat and the logs folder.
        /// </summary>
        private readonly string dir = new LogWriteClass("probe").getToolLogDir();

        private string LogFile(string name)
        {
            // The file name appends the two-digit day of the month, so name "lib_ab" on the 7th
            // gives logs\lib_ab07.log.
            return Path.Combine(dir, "logs", name + DateTime.Now.Day.ToString("00") + ".log");
        }

        private string Written(string name)
        {
            // Returning an empty string when nothing was written lets DoesNotContain pass for a
            // file the writer never created.
            return File.Exists(LogFile(name)) ? File.ReadAllText(LogFile(name)) : "";
        }

        private void SetLevel(string line)
        {
            // The directory may not exist yet on a clean machine, and WriteAllText would fail
            // without it.
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "logstart.dat"), line + Environment.NewLine);
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(dir, "logstart.dat"));
        }

        [Fact]
        public void LineReachesFileOnlyWhenLogstartAllowsItsLevel()
        {
            string name = "lib_" + Guid.NewGuid().ToString("N");
            SetLevel("Level:1");
            var log = new LogWriteClass(name);
            // Level 1 lets ERROR and NOTICE through and drops DEBUG and TRACE.
            log.OutputLog("error line", LogLevel.ERROR);
            log.OutputLog("notice line", LogLevel.NOTICE);
            log.OutputLog("debug line", LogLevel.DEBUG);
            log.OutputLog("trace line", LogLevel.TRACE);
            string text = Written(name);
            Assert.Contains("error line", text);
            Assert.Contains("notice line", text);
            Assert.DoesNotContain("debug line", text);
            Assert.DoesNotContain("trace line", text);

            SetLevel("Level:2");
            // After each level change the test builds new writers rather than reusing the first
            // one.
            new LogWriteClass(name).OutputLog("detail line", LogLevel.Debug);
            // Level 2 adds Debug but still drops LOG_ALL.
            new LogWriteClass(name).OutputLog("developer line", LogLevel.LOG_ALL);
            Assert.Contains("detail line", Written(name));
            Assert.DoesNotContain("developer line", Written(name));

            SetLevel("Level:0");
            // Level 0 silences even ERROR.
            new LogWriteClass(name).OutputLog("silent line", LogLevel.ERROR);
            Assert.DoesNotContain("silent line", Written(name));
        }

        [Fact]
        public void ALineLostOnALockedFileLeavesTheNextLineFromAnotherThreadWritten()
        {
            string name = "lib_" + Guid.NewGuid().ToString("N");
            SetLevel("Level:1");
            // This first write creates the file, which FileMode.Open below requires.
            new LogWriteClass(name).OutputLog("first line", LogLevel.ERROR);
            using (new FileStream(LogFile(name), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                // With FileShare.None held, this write cannot open the file; the test passes only
                // if the call returns without throwing.
                new LogWriteClass(name).OutputLog("locked line", LogLevel.ERROR);
            }
            var next = new Thread(() => new LogWriteClass(name).OutputLog("next line", LogLevel.ERROR));
            next.Start();
            next.Join();
            // The line written from another thread after the lock is released must still land in
            // the file.
            Assert.Contains("next line", Written(name));
        }

        [Fact]
        public void MonitorAndControllerLoggersWriteTheirOwnFiles()
        {
            SetLevel("Level:1");
            string mark = Guid.NewGuid().ToString("N");
            // The argument 3 pairs with the file-name constant ending in _3 checked below.
            new CALRIVEX.monitor.WriteLog.ClsOutputLog(3).OutputLog("monitor " + mark);
            new CALRIVEX.control.GUI.WriteLog.ClsOutputCtrLog().OutputLog("controller " + mark);
            Assert.Contains("monitor " + mark, Written(LogFileName.STR_MONITOR_LOG_FILE_NSME_3));
            Assert.Contains("controller " + mark, Written(LogFileName.STR_CONTROL_LOG_FILE_NAME));
        }
    }
}
