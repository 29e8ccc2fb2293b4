/*
 * Writes log4net entries whose text prefix and level come from a LogMessage table loaded by
 * setLogMessage. Output by id stays silent until a table loads successfully. Exception output
 * always logs at Error.
 */
using System;
using log4net;
using System.Reflection;

[assembly: log4net.Config.XmlConfigurator]

namespace quadaFen
{
    class LogWriter
    {
        /// <summary>
        /// Shared by all instances and named after this class.
        /// </summary>
        static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        LogMessage clsMessage;
        public LogWriter()
        {
            this.clsMessage = null;
        }
        public bool setLogMessage(string fileName)
        {
            clsMessage = new LogMessage();
 	        // On failure the table is dropped, so a partly loaded file is never used for lookups.
 	        bool result = this.clsMessage.setFile(fileName);
            if (!result)
            {
                this.clsMessage = null;
            }
            return result;
        }
        public void deleteLogMessage()
        {
 	        if (this.clsMessage != null)
            {
                this.clsMessage = null;
            }
        }
        /// <summary>
        /// Appends message to the stored text for id, then logs at the level named in the file;
        /// level names match case-sensitively, so "debug" or an unknown name drops the entry.
        /// </summary>
        public void output(int id, string message)
        {
            if (null != clsMessage)
            {
                string msg = null;
                string level = null;
                if (clsMessage.getLogMessageLevel(id, ref msg, ref level))
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        msg += message;
                    }

                    if (null != logger)
                    {
                        switch (level)
                        {
                            case "Debug":
                                logger.Debug(msg);
                                break;
                            case "Info":
                                logger.Info(msg);
                                break;
                            case "Warn":
                                logger.Warn(msg);
                                break;
                            case "Error":
                                logger.Error(msg);
                                break;
                            case "Fatal":
                                logger.Fatal(msg);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Independent of the message table, so it logs even when setLogMessage was never called or
        /// failed.
        /// </summary>
        public void output(string exMes, string exStack)
        {
            logger.Error("Exception Message [ " + exMes + " ] ExcptionStackTrace [" + exStack +" ]");
        }
    }
}
