/*
 * Writes log messages to a log file chosen by monitor window number, creating a new LogWriteClass
 * for each message and disposing it afterward. The constructor stores the window number, which
 * picks the file name for every later write, and builds one writer just to read and cache the tool
 * log directory.
 */
using CALRIVEX.Lib.WriteLog;

namespace CALRIVEX.monitor.WriteLog
{
    /// <summary>
    /// ログ出力コント
    /// </summary>
    public class ClsOutputLog
    {
        #region 変数定義
        /// <summary>
        /// Set once in the constructor, so getToolLogDir returns it without creating a writer.
        /// </summary>
        private string tool_LogDir;             //ログ出力先
        private int MonitorWindowNumber;        //moniotor起動番号
        #endregion 変数定義

        #region 処理
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ClsOutputLog(int monitorWindowNumber = 0)
        {
            this.MonitorWindowNumber = monitorWindowNumber;

            var log = new LogWriteClass(GetLogFileName(this.MonitorWindowNumber));
            tool_LogDir = log.getToolLogDir();
            log = null;
        }

        /// <summary>
        /// ログファイルに出力
        /// </summary>
        /// <param name="strLog">ログ</param>
        /// <param name="logLevel">レベル</param>
        public void OutputLog(string strLog, LogLevel logLevel)
        {
            // A new writer per call, disposed in finally even when OutputLog throws, so no writer
            // stays open between messages.
            var log = new LogWriteClass(GetLogFileName(this.MonitorWindowNumber));
            try
            {
                log.OutputLog(strLog, logLevel);
            }
            finally
            {
                log.Dispose();
            }

        }

        /// <summary>
        /// ログファイルに通常ログとして出力
        /// </summary>
        /// <param name="strLog">ログ</param>
        public void OutputLog(string strLog)
        {
            OutputLog(strLog, LogLevel.NOMAL);
        }

        /// <summary>
        /// Log出力先を返す
        /// </summary>
        /// <returns>ログ出力先</returns>
        public string getToolLogDir()
        {
            return tool_LogDir;
        }

        /// <summary>
        /// ウィンドウ番号別のログファイル名を返す
        /// </summary>
        /// <returns>ウィンドウ番号別のログファイル名</returns>
        private string GetLogFileName(int monitorWindowNumber)
        {
            string fileName = "";
            // Only 2, 3 and 4 get their own names; any other value, such as the default 0 or 5,
            // maps to monitor1_log.
            switch (monitorWindowNumber)
            {
                case 2:
                    fileName = "monitor2_log";
                    break;

                case 3:
                    fileName = "monitor3_log";
                    break;

                case 4:
                    fileName = "monitor4_log";
                    break;

                default:
                    fileName = "monitor1_log";
                    break;
            }

            return fileName;
        }
        #endregion 処理
    }
}
