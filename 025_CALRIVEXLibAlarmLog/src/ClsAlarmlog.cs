/*
 * Fetches alarm history rows from a PostgreSQL alarm database on a background thread. It joins
 * each row with the alarm definitions in an XML document and builds comma-separated text, one line
 * per matched alarm. A caller either calls StartSearch for one server pair, or queues server pairs
 * with SetSearchGlobal and then calls StartSearchGlobal. For the single search, SetAlarmInfoXml
 * must be called first, because its worker parses that XML. Each worker picks the main or fallback
 * address, connects, queries the time window and raises onAlarmlogSearchEnd with the line count
 * and text. Both modes share the isSearching flag, and output stops at 1000 lines.
 */
using CALRIVEX.Lib.ClsPostgreSQL;
using CALRIVEX.Lib.XML;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace CALRIVEX.Lib.AlarmLog
{
    public class ClsAlarmlog
    {
        #region Member Variables
        /// <summary>
        /// Connection settings used by both workers; they are copied onto every ClsPostgreSQLAcc
        /// before it connects.
        /// </summary>
        private string DBNAME = "ASC970DB";             // DB Name
        private string USER = "TLProcess";
        private string PWD = "<DB_PASSWORD>";
        /// <summary>
        /// Read only by the single search; the global search uses the XML stored in each queued
        /// entry instead.
        /// </summary>
        ResultDat data_alm;                                     // ALM.xml의 내용을 가지고 있다

        /// <summary>
        /// Two-digit unit prefix for the source ID in single-search lines; each StartSearch call
        /// overwrites it.
        /// </summary>
        int m_LocalUnitID = 1;
        /// <summary>
        /// Set by a Start call and cleared by the worker when it finishes; a Start call that finds
        /// it set returns -1 and starts no thread.
        /// </summary>
        bool isSearching = false;
        /// <summary>
        /// Index 0 is tried first and index 1 is used whenever index 0 is not reported active.
        /// </summary>
        string[] ipaddrs;
        ArrayList almid;
        /// <summary>
        /// Time window shared by both modes and passed unchanged to GetAlmData.
        /// </summary>
        DateTime startTime;
        DateTime endTime;
        /// <summary>
        /// Queue of globalClsAlarmLog entries, filled by SetSearchGlobal and emptied by the global
        /// worker after it reports.
        /// </summary>
        ArrayList globalalmid;
        #endregion

        #region Delegate & Event
        /// <summary>
        /// Handlers run on the worker thread, not on the thread that called a Start method.
        /// </summary>
        public delegate void onAlarmlogSearchEnd_DLG(SearchEndArg arg);
        public event onAlarmlogSearchEnd_DLG onAlarmlogSearchEnd;
        #endregion

        #region Constructor
        public ClsAlarmlog()
        {
            isSearching = false;
            globalalmid = new ArrayList();
        }
        #endregion

        /// <summary>
        /// Count is the number of lines in Result; Result stays null when no row matched an Alarm
        /// element.
        /// </summary>
        public class SearchEndArg
        {
            public int Count;
            public string Result;
        }

        public void SetAlarmInfoXml(ResultDat _data_alm)
        {
            data_alm = _data_alm;
        }

        /// <summary>
        /// Stores the arguments in fields the worker reads later (the array and list references
        /// themselves, not copies) and returns 0 once the thread is started.
        /// </summary>
        public int StartSearch(string[] _ipaddrs, ArrayList _almid, DateTime _startTime, DateTime _endTime, int unit_id)
        {
            if (isSearching == true)
            {
                return -1;
            }
            else
            {
                isSearching = true;
                ipaddrs = _ipaddrs;
                almid = _almid;
                startTime = _startTime;
                endTime = _endTime;
                m_LocalUnitID = unit_id;
                Thread LOG = new Thread(alarmlogQueryRun);
                LOG.Start();
            }

            return 0;
        }

        /// <summary>
        /// Reads _ipaddrs[0] and _ipaddrs[1], so the array needs two elements; ids are copied into
        /// a new list, so later edits to _almid do not change the queued entry. Each call adds one
        /// entry.
        /// </summary>
        public void SetSearchGlobal(string[] _ipaddrs, ArrayList _almid, int unit_id, ResultDat data_alm)
        {
            globalClsAlarmLog g = new globalClsAlarmLog();

            g.mainipaddr = _ipaddrs[0];
            g.subipaddr = _ipaddrs[1];
            g.almid = new ArrayList();
            g.almid.AddRange(_almid);
            g.unit_id = unit_id;
            g.data_alm = data_alm;
            globalalmid.Add(g);
        }

        /// <summary>
        /// Searches every entry queued so far with one shared time window; the entries carry their
        /// own addresses, ids, unit and XML.
        /// </summary>
        public int StartSearchGlobal(DateTime _startTime, DateTime _endTime)
        {
            if (isSearching == true)
            {
                return -1;
            }
            else
            {
                isSearching = true;
                startTime = _startTime;
                endTime = _endTime;
                Thread LOG = new Thread(alarmlogQueryRunGlobal);
                LOG.Start();
            }

            return 0;
        }

        #region alarmlogQueryRun
        /// <summary>
        /// Single-search worker: runs one query against the chosen server, formats matching rows,
        /// then reports and releases the flag.
        /// </summary>
        private void alarmlogQueryRun()
        {
            ClsPostgreSQLAcc pgsql = new ClsPostgreSQLAcc();
            string apstr = null;
            int count = 0;
            string TargetIPAddr;

            // Alm DB Server의 사용가능한 Server를 찾아준다.
            if (pgsql.IsStatusActive(ipaddrs[0]) == true)
            {
                TargetIPAddr = ipaddrs[0];
            }
            else
            {
                TargetIPAddr = ipaddrs[1];
            }

            pgsql.DBName = DBNAME;
            pgsql.ServerIPAddr = TargetIPAddr;
            pgsql.UserName = USER;
            pgsql.Password = PWD;

            // reconnect the server if it's needed
            if (pgsql.PostgreSQLConnect() < 0)
            {
                // On a failed connect the event reports Count 0 and an empty Result, and no query
                // is made.
                onAlarmlogSearchEnd.Invoke(new SearchEndArg() { Result = "" });
                isSearching = false;
                pgsql.Dispose();
                pgsql = null;
                return;
            }

            ArrayList search_alid = new ArrayList();
            search_alid.AddRange(almid);
            ArrayList data;

            //////////////////////////////////////////////////////////
            // get data from postgresql
            //////////////////////////////////////////////////////////
            pgsql.GetAlmData(search_alid.ToArray(typeof(string)) as string[],
                             startTime, endTime, out data);

            pgsql.PostgreSQLDisconnect();
            pgsql.Dispose();
            pgsql = null;

            //////////////////////////////////////////////////////////
            // make the log string from query
            //////////////////////////////////////////////////////////
            IEnumerable<XElement> root_alm = XElement.Parse(data_alm.XmlData).Descendants("Alarm").Select(n => n);
            // Each row is matched against the Alarm elements by LogicalID; the first match writes
            // one line and breaks, and rows with no match add nothing and are not counted.
            foreach (AlmResult item in data)
            {
                foreach (XElement element in root_alm)
                {
                    if (item.lalm.Equals((string)element.Attribute("LogicalID")))
                    {
                        // Line layout: date,SrcName,action,device type, optionally followed by
                        // ,unit+source ID.
                        apstr += item.date;
                        apstr += ",";
                        apstr += (string)element.Attribute("SrcName");
                        apstr += ",";
                        apstr += item.action;
                        apstr += ",";
                        // SrcType 1 always writes 99 as the device type, as does any other type
                        // that lacks a SrcDevType attribute.
                        if(int.Parse((string)element.Attribute("SrcType")) == 1)
                        {
                            apstr += "99";
                        }
                        else
                        {
                            if ((string)element.Attribute("SrcDevType") == null)
                            {
                                apstr += "99";
                            }
                            else
                            {
                                apstr += (string)element.Attribute("SrcDevType");
                            }
                        }
                        int num;
                        // Example: unit 3 and SrcLID "42" give ",0300042"; when SrcLID is not an
                        // integer, both the comma and the ID are left out.
                        if (int.TryParse((string)element.Attribute("SrcLID"), out num))
                        {
                            apstr += ",";
                            apstr += m_LocalUnitID.ToString("D2");
                            apstr += num.ToString("D5");
                        }
                        apstr += "\r\n";
                        count++;
                        break;
                    }
                }
                // Checked after a row is handled, so the text holds at most 1000 lines.
                if (count >= 1000)
                    break;
            }
            root_alm = null;

            // Raised while isSearching is still true, so a handler that calls StartSearch gets -1.
            onAlarmlogSearchEnd.Invoke(new SearchEndArg() { Count = count, Result = apstr });
            if (search_alid != null)
            {
                search_alid.Clear();
                search_alid = null;
            }
            if (data != null)
            {
                data.Clear();
                data = null;
            }
            isSearching = false;
        }
        #endregion

        #region alarmlogQueryRunGlobal
        /// <summary>
        /// Global worker: queries every queued entry in order and appends all their lines to one
        /// string; the 1000-line limit counts across all entries together.
        /// </summary>
        private void alarmlogQueryRunGlobal()
        {
            string apstr = null;
            int count = 0;
            foreach (globalClsAlarmLog n in globalalmid)
            {
                //////////////////////////////////////////////////////////
                // prepare postgresSql
                //////////////////////////////////////////////////////////
                ClsPostgreSQLAcc pgsql = new ClsPostgreSQLAcc();
                string TargetIPAddr;

                // Alm DB Server의 사용가능한 Server를 찾아준다.
                if (pgsql.IsStatusActive(n.mainipaddr) == true)
                {
                    TargetIPAddr = n.mainipaddr;
                }
                else
                {
                    TargetIPAddr = n.subipaddr;
                }

                pgsql.DBName = DBNAME;
                pgsql.ServerIPAddr = TargetIPAddr;
                pgsql.UserName = USER;
                pgsql.Password = PWD;

                // reconnect the server if it's needed
                if (pgsql.PostgreSQLConnect() >= 0)
                {
                    ArrayList search_alid = new ArrayList();
                    search_alid.AddRange(n.almid);
                    ArrayList data;

                    //////////////////////////////////////////////////////////
                    // get data from postgresql
                    //////////////////////////////////////////////////////////
                    pgsql.GetAlmData(search_alid.ToArray(typeof(string)) as string[],
                                     startTime, endTime, out data);

                    pgsql.PostgreSQLDisconnect();
                    pgsql.Dispose();
                    pgsql = null;

                    //////////////////////////////////////////////////////////
                    // make the log string from query
                    //////////////////////////////////////////////////////////
                    IEnumerable<XElement> root_alm = XElement.Parse(n.data_alm.XmlData).Descendants("Alarm").Select(k => k);
                    foreach (AlmResult item in data)
                    {
                        // Once the limit is reached, later entries still connect and query but add
                        // no lines.
                        if (count >= 1000)
                            break;
                        foreach (XElement element in root_alm)
                        {
                            if (item.lalm.Equals((string)element.Attribute("LogicalID")))
                            {
                                apstr += item.date;
                                apstr += ",";
                                int nType = int.Parse((string)element.Attribute("SrcType"));
                                // SrcType 1, 3, 4 and 6 prefix the name with the entry's unit id
                                // and an underscore, e.g. unit 3 gives "3_" before SrcName; other
                                // types get no prefix.
                                switch (nType)
                                {
                                    case 1:
                                        apstr += n.unit_id.ToString();
                                        apstr += "_";
                                        break;
                                    case 3:
                                        apstr += n.unit_id.ToString();
                                        apstr += "_";
                                        break;
                                    case 4:
                                        apstr += n.unit_id.ToString();
                                        apstr += "_";
                                        break;
                                    case 6:
                                        apstr += n.unit_id.ToString();
                                        apstr += "_";
                                        break;
                                }
                                apstr += (string)element.Attribute("SrcName");
                                apstr += ",";
                                apstr += item.action;
                                apstr += ",";
                                if (int.Parse((string)element.Attribute("SrcType")) == 1)
                                {
                                    apstr += "99";
                                }
                                else
                                {
                                    if ((string)element.Attribute("SrcDevType") == null)
                                    {
                                        apstr += "99";
                                    }
                                    else
                                    {
                                        apstr += (string)element.Attribute("SrcDevType");
                                    }
                                }
                                int num;
                                if (int.TryParse((string)element.Attribute("SrcLID"), out num))
                                {
                                    nType = int.Parse((string)element.Attribute("SrcType"));

                                    // The ID suffix depends on SrcType: with SrcLID 42, type 5
                                    // gives ",0000042", and type 100 with unit 3 gives ",0300042";
                                    // any other type writes no ID field.
                                    if ((nType == 0) ||
                                        (nType == 5) ||
                                        (nType == 7) ||
                                        (nType == 8) ||
                                        (nType == 9) ||
                                        (nType == 50) ||
                                        (nType == 51) ||
                                        (nType == 53) ||
                                        (nType == 54) ||
                                        (nType == 55) ||
                                        (nType == 70))
                                    {
                                        apstr += ",";
                                        apstr += num.ToString("D7");
                                    }
                                    else if ((nType == 100) ||
                                             (nType == 101) ||
                                             (nType == 102) ||
                                             (nType == 103) ||
                                             (nType == 104) ||
                                             (nType == 105))
                                    {
                                        apstr += ",";
                                        apstr += n.unit_id.ToString("D2");
                                        apstr += num.ToString("D5");
                                    }
                                }
                                apstr += "\r\n";
                                count++;
                                break;
                            }
                        }
                        if (count >= 1000)
                            break;
                    }
                    root_alm = null;

                    if (search_alid != null)
                    {
                        search_alid.Clear();
                        search_alid = null;
                    }
                    if (data != null)
                    {
                        data.Clear();
                        data = null;
                    }
                }
                else
                {
                    // Only disposal is needed here, because no connection was opened for this
                    // entry.
                    pgsql.Dispose();
                }
            }
            // Reported once, after all entries; the queue is then emptied, so each global search
            // needs fresh SetSearchGlobal calls.
            onAlarmlogSearchEnd.Invoke(new SearchEndArg() { Count = count, Result = apstr });
            isSearching = false;
            globalalmid.Clear();
        }
        #endregion
    }
}
