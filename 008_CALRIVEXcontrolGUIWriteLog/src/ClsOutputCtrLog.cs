/*
 * Wraps LogWriteClass for the "controller_log" log, making a new instance for each write and
 * reading the tool log directory once at construction.
 */
using System;
using CALRIVEX.Lib.WriteLog;

namespace CALRIVEX.control.GUI.WriteLog
{
    public class ClsOutputCtrLog
    {
        private string tool_LogDir;

        public ClsOutputCtrLog() {
            LogWriteClass objLog = new LogWriteClass("controller_log");
            tool_LogDir = objLog.getToolLogDir();
            objLog = null;
        }

        /// <summary>
        /// Each call creates and disposes its own LogWriteClass, so no writer is kept between
        /// calls.
        /// </summary>
        public void OutputLog(String strLog, LogLevel logLevel) {
            LogWriteClass objLog = new LogWriteClass("controller_log");
            objLog.OutputLog(strLog, logLevel);
            objLog.Dispose();
        }

        public void OutputLog(String strLog) {
            // Uses LogLevel.NOMAL when no level is given.
            OutputLog(strLog, LogLevel.NOMAL);
        }

        public String getToolLogDir() {
            // Returns the directory read in the constructor; it is not looked up again.
            return tool_LogDir;
        }
    }
}
