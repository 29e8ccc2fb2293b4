/*
 * Loads log message texts and levels, keyed by integer id, from an XML file and hands them to
 * LogWriter. setFile must succeed before lookups return anything. getLogMessageLevel then gives
 * the text and level for one id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Text;

namespace quadaFen
{
    class LogMessage
    {
        Dictionary<int, string> LogMsgDic = null;
        Dictionary<int, string> LogLevelDic = null;
        public LogMessage()
        {
            LogLevelDic = new Dictionary<int, string>();
            LogMsgDic = new Dictionary<int, string>();
        }
        /// <summary>
        /// Fills the ref arguments only for ids that are found, and the final test reads the ref
        /// arguments themselves, so values passed in by the caller count when an id is missing.
        /// LogWriter passes null for both, so it gets true only when the file supplied both.
        /// </summary>
        public bool getLogMessageLevel(int id, ref string LogMsg,ref string LogLevel)
        {
            bool result = false;
            if (LogLevelDic.ContainsKey(id))
            {
                LogLevel = LogLevelDic[id];
            }
            if (LogMsgDic.ContainsKey(id))
            {
                LogMsg = LogMsgDic[id];
            }
            if (!string.IsNullOrEmpty(LogLevel) &&
                !string.IsNullOrEmpty(LogMsg))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Returns true only when every message element yields a unique integer id with a non-empty
        /// level and text, because the key counts must equal the element count; ids 1, 2 and 2 give
        /// two keys against three elements, and so false.
        /// </summary>
        public bool setFile(string fileName)
        {
            bool result = false;
            try
            {
                if (File.Exists(fileName))
                {
                    using (StreamReader streamReader = new StreamReader(fileName, Encoding.GetEncoding("utf-8")))
                    {
                        string readText = streamReader.ReadToEnd();
                        streamReader.Close();
                        IEnumerable<XElement> messages = from n in XElement.Parse(readText).Descendants("message") select n;

                        if (0 < messages.Count())
                        {
                            foreach (XElement msg in messages)
                            {
                                int id = -1;
                                string strid = (string)msg.Attribute("id");
                                string strLevel = (string)msg.Attribute("level");
                                string strMsg = msg.Value;
                                if (!int.TryParse(strid,out id))
                                {
                                    // Stops at the first id that is not an integer; the key counts
                                    // then fall short and setFile returns false.
                                    break;
                                }
                                if (!string.IsNullOrEmpty(strLevel))
                                {
                                    LogLevelDic[id] = strLevel;
                                }
                                if (!string.IsNullOrEmpty(strMsg))
                                {
                                    LogMsgDic[id] = strMsg;
                                }
                            }

                            int cntMsg = messages.Count();
                            if (this.LogLevelDic.Keys.Count == cntMsg && this.LogMsgDic.Keys.Count == cntMsg)
                            {
                                result = true;
                            }
                        }
                    }
                }
                
            }
            catch (System.Xml.XmlException)
            {    
                if (result)
                {
                    result = false;
                }
            }
            catch
            {
                if (result)
                {
                    result = false;
                }
            }
            return result;
        }

    }
}
