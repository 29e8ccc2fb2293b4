/*
 * Queries a PostgreSQL server for timeline recordings, alarm records, fire-alarm logs, operation
 * logs and a unit status flag, turning each result row into a small record object whose fields are
 * the column values as strings. There are two ways of access. GetAlmData, GetFireLogData and
 * GetOpeLogData run synchronously on the instance connection that PostgreSQLConnect opens from the
 * properties, so that connect must come first. GetRecordData, GetAimDataAsync and IsStatusActive
 * instead open their own connection to a given address with a fixed account and database.
 * GetRecordData and GetAimDataAsync build the SQL and hand it with that connection to a worker
 * started through delegate BeginInvoke; the worker reads the rows, raises onRecordDataReturn or
 * onAlmDataReturn, then closes the connection. Stored times are shifted to UTC inside the SQL by
 * subtracting the row's tzn hours before they are compared with UTC search bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Globalization;


using Npgsql;


namespace CALRIVEX.Lib.ClsPostgreSQL
{
    /// <summary>
    /// Timeline SetTable Dataset
    /// </summary>
    public class SearchResult
    {
        /// <summary>
        /// Filled by ConcreteRecordData from one tl_set row, in the column order of TLSearchType or
        /// TLSearchTypeG; start and fin hold the database's text for the UTC-shifted times and are
        /// not reformatted.
        /// </summary>
        public string dvr        = null;
        public string CameraID   = null;
        public string start      = null;
        public string fin        = null;
        public string tzn        = null;
        public string dst        = null;
        public string eventtype  = null;
        public string format     = null;
    };

    /// <summary>
    /// Alarm record Dataset
    /// </summary>
    public class AlmResult
    {
        /// <summary>
        /// Filled by GetAlmData from the AlmSearchType columns; date is the stored, unshifted value
        /// in the sortable yyyy-MM-ddTHH:mm:ss pattern, or 0001-01-01T00:00:00 when the value does
        /// not parse.
        /// </summary>
        public string lalm       = null;
        public string unit       = null;
        public string date       = null;
        public string tzn        = null;
        public string trigger    = null;
        public string action     = null;
        public string ope        = null;
        public string dst        = null;
    };

    /// <summary>
    /// Alarm record Dataset
    /// </summary>
    public class AlmResultAsync
    {
        /// <summary>
        /// Filled by ConcreteAlmData; unlike AlmResult, utctime holds the date already shifted by
        /// tzn hours in SQL through AlmSearchTypeAsync, in the same sortable pattern.
        /// </summary>
        public string lalm = null;
        public string unit = null;
        public string utctime = null;
        public string tzn = null;
        public string trigger = null;
        public string action = null;
        public string ope = null;
        public string dst = null;
    };

    /// <summary>
    /// Fire log record Dataset
    /// </summary>
    public class FireLogResult
    {
        /// <summary>
        /// Filled by GetFireLogData; zone_area and addr_point receive zone/addr or area/point
        /// depending on the log kind, and source stays empty for the interlocking log, which has no
        /// eighth column.
        /// </summary>
        public string dttm       = null;
        public string tzn        = null;
        public string dst        = null;
        public string fire_unit  = null;
        public string zone_area  = null;
        public string addr_point = null;
        public string textmes    = null;
        public string source     = null;
    };

    /// <summary>
    /// Operational log record Dataset
    /// </summary>
    public class OpeLogResult
    {
        /// <summary>
        /// Filled by GetOpeLogData in the exact column order of OpeLogSearchType; unit comes from
        /// asc970_unit and dttm uses the sortable pattern.
        /// </summary>
        public string dttm       = null;
        public string tzn        = null;
        public string dst        = null;
        public string unit       = null;
        public string opetype    = null;
        public string opeid      = null;
        public string opename    = null;
        public string ctrlid     = null;
        public string ctrlname   = null;
        public string monitor    = null;
        public string camera     = null;
        public string recorder   = null;
        public string param      = null;
        public string msgid      = null;
        public string msgdesc    = null;
    };

    /// <summary>
    /// PostgreSQLの操作関数型定義
    /// </summary>
    /// <param name="SQLstring">Command string</param>
    /// <param name="obj">Handle of PostgreSQLAccessor</param>
    /// <param name="syncmode">Synchronous mode information</param>
    public delegate void CallRequestDelegate(string SQLstring, NpgsqlConnection obj , int syncmode);

    public delegate void RequestReturnDelegate(int result, ArrayList ret);
    /// <summary>
    /// Signature of onAlmDataReturn and onRecordDataReturn: a status code (E_SUCCESS or
    /// E_PARAMERR), the list of result objects, the mode value given to the request, and the host
    /// of the connection the query ran on, which lets a listener tell replies from several servers
    /// apart.
    /// </summary>
    public delegate void RequestReturnDelegateMode(int result, ArrayList ret , int mode, string ipa);

    /// <summary>
    /// Access to PostgreSQL for Timeline server
    /// </summary>
    public class ClsPostgreSQLAcc : IDisposable
    { 
        #region Table Define
        /// <summary>
        /// Timeline table; the two column lists below must keep eight columns in this order because
        /// ConcreteRecordData reads them by index 0 to 7.
        /// </summary>
        private const string TLSearchTableName = "tl_set";
        /// <summary>
        /// Global camera IDs: lcam zero-padded to seven digits, with ltrim removing the blank that
        /// to_char reserves for the sign, so lcam 42 gives "0000042". start and fin are moved to
        /// UTC by subtracting tzn hours: tzn '9' builds the text ' 9h', cast to a 9-hour interval;
        /// a negative tzn adds hours instead.
        /// </summary>
        private const string TLSearchTypeG = "dvr,ltrim(to_char(lcam , '0000000'))" +
                                           ",start  - (to_char( to_number(tzn , '99G'),'99')||'h')::interval" +
                                           ",fin - (to_char(to_number( tzn , '99G'),'99')||'h')::interval" +
                                           ",tzn,dst,event,format";
        /// <summary>
        /// Non-global camera IDs join a two-digit unit and a five-digit lcam: unit 3 and lcam 42
        /// give "03" + "00042" = "0300042". The IDs passed to GetRecordData must use the same form
        /// to match.
        /// </summary>
        private const string TLSearchType = "dvr" +
                                          ",ltrim(to_char(unit , '00')) || ltrim(to_char(lcam , '00000'))" +
                                          ",start  - (to_char( to_number(tzn , '99G'),'99')||'h')::interval" +
                                          ",fin - (to_char(to_number( tzn , '99G'),'99')||'h')::interval" +
                                          ",tzn,dst,event,format";
        private const string AlmSearchTableName = "alm_set";
        /// <summary>
        /// The date column here is unshifted; GetAlmData applies the tzn shift only in its WHERE
        /// clause, so AlmResult.date stays in the stored local time.
        /// </summary>
        private const string AlmSearchType = "lalm, unit, date, tzn, " +
                                           "trigger, action, operator, dst";
        /// <summary>
        /// Same columns as AlmSearchType, except that the third one is already shifted to UTC;
        /// ConcreteAlmData stores it as utctime.
        /// </summary>
        private const string AlmSearchTypeAsync = "lalm, unit, date  - (to_char( to_number(tzn , '99G'),'99')||'h')::interval, tzn, " +
                                           "trigger, action, operator, dst";
        /// <summary>
        /// General fire log; its eighth column, faultstate, ends up in FireLogResult.source.
        /// </summary>
        private const string FireLogGeneralSearchType = "dttm, tzn, dst, fire_unit, zone, addr, textmes, faultstate";
        /// <summary>
        /// Fire alarm log; eight columns, with source as the eighth.
        /// </summary>
        private const string FireLogFireAlarmSearchType = "dttm, tzn, dst, fire_unit, zone, addr, textmes, source";
        /// <summary>
        /// The interlocking log has seven columns, with area and point in place of zone and addr,
        /// so GetFireLogData must not read index 7 for it.
        /// </summary>
        private const string FireLogInterlockingSearchType = "dttm, tzn, dst, fire_unit, area, point, textmes";
        private const string FireLogGeneralTableName = "tfalmlog_general";
        private const string FireLogFireAlarmTableName = "tfalmlog_fire";
        private const string FireLogInterlockingTableName = "tfalmlog_interlock";
        private const string OpeLogSearchTableName = "topelog";
        /// <summary>
        /// Fifteen columns, read in exactly this order by GetOpeLogData through a running index.
        /// </summary>
        private const string OpeLogSearchType = "dttm, tzn, dst, asc970_unit, opetype, operator_id, operator_name, controller_id, controller_name, monitor, camera, recorder, param, msg_id, msg_desc";
        /// <summary>
        /// IsStatusActive reads every key/value row of this table and looks for the UnitStatus key.
        /// </summary>
        private const string SystemTableName = "sys_conf";
        private const string SystemConfig = "cfgkey, cfgval";
        private const string UnitStatus = "UNIT_STATUS";
        /// <summary>
        /// Compared with Equals, so case and any surrounding blanks in cfgval must match exactly.
        /// </summary>
        private const string Active = "ACTIVE";

    	/// <summary>
    	/// Passed through untouched as the mode argument of the events; this class never branches
    	/// on these values.
    	/// </summary>
    	public const int INSTANT_MODE = 0;
    	public const int SYNC_MODE = 1;
        #endregion

        #region "Cons"
        /// <summary>
        /// Return codes shared by the connect and query methods; query failures map to
        /// E_CONNECTIONERR in the synchronous methods and to E_PARAMERR in the worker events.
        /// </summary>
        public const int E_SUCCESS = 0;
        public const int E_PARAMERR = -1;
        public const int E_CONNECTIONERR = -2;

        // Account used for the timeline/alarm database
        private const string postgreaccID = "TLProcess";
        private const string postgreaccPass = "YOUR_DB_PASSWORD";
        /// <summary>
        /// Database name used by GetRecordData, GetAimDataAsync and IsStatusActive together with
        /// the fixed account above; the instance connection uses the DBName property instead.
        /// </summary>
        private const string postgreDBName = "ASC970DB";
        #endregion

        #region  Field

         // Server address
        private string m_ipa;

        // Database Name
        private string m_DBName;

        // Encoding
        private string m_EncodeMode;

        // protocol
        private string m_Protocol;

        // UserName
        private string m_UserName;

        // password
        private string m_Password;

        // memory of sql-object
        private NpgsqlConnection m_psql;

        #endregion

        #region "Property"
      
        /// <summary>
        /// Server IP address and port
        /// </summary>
        public string ServerIPAddr {
            set { m_ipa          = value; }
            get { return m_ipa; }
        }

        /// <summary>
        /// Database Name
        /// </summary>
        public string DBName{
            set { m_DBName = value; }
            get { return m_DBName; }
        }

        /// <summary>
        /// Encode
        /// </summary>
        public string EncodeMode
        {
            set { m_EncodeMode = value; }
            get { return m_EncodeMode; }
        }

        /// <summary>
        /// Protocol
        /// </summary>
        public string Protocol
        {
            set { m_Protocol = value; }
            get { return m_Protocol; }
        }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName
        {
            set { m_UserName = value; }
            get { return m_UserName; }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            // PostgreSQLConnect does not check this value for emptiness, unlike the other
            // settings.
            set { m_Password = value; }
            get { return m_Password; }
        }

        #endregion

        #region "Cons/Destruct"

        /// <summary>
        /// Initialize
        /// </summary>
        public ClsPostgreSQLAcc()
        {
            // With these defaults only ServerIPAddr, DBName and UserName need setting; because
            // UserName starts empty, PostgreSQLConnect returns E_CONNECTIONERR until it is
            // assigned.
            m_EncodeMode = "UTF8";
            m_Protocol = "2";
            m_UserName = "";
            m_Password= "";
        }

        #endregion

        #region "Method"
        
        /// <summary>
        /// Connect PostgreSQL
        /// </summary>
        /// <returns>Return error code</returns>
        public long PostgreSQLConnect()
        {
            // Any missing setting ends the call here with E_CONNECTIONERR before a connection
            // object is created, leaving m_psql as it was.
            if (string.IsNullOrEmpty(m_ipa)){
                return E_CONNECTIONERR;
            }

            if (string.IsNullOrEmpty(m_DBName)){
                return E_CONNECTIONERR;
            }

            if (string.IsNullOrEmpty(m_EncodeMode))
            {
                return E_CONNECTIONERR;
            }

            if (string.IsNullOrEmpty(m_Protocol))
            {
                return E_CONNECTIONERR;
            }

            if (string.IsNullOrEmpty(m_UserName))
            {
                return E_CONNECTIONERR;
            }

            // In Npgsql both timeouts are in seconds: five seconds to connect and five per
            // command, which bounds how long the synchronous query methods can block.
            string connectionString = "Server=" + m_ipa      + ";Database=" + m_DBName +
                                      ";Encoding=" + m_EncodeMode +
                                      ";User Id=" + m_UserName + ";Password=" + m_Password +
            "" +                          ";CommandTimeout=" + 5 + ";Timeout=" + 5;

            // Stored before Open so that m_psql holds the object even when Open fails, and Dispose
            // can release it later.
            m_psql = new NpgsqlConnection(connectionString);
            // The mask matches ";Password=" + value + ";", which works because CommandTimeout
            // follows the password: ";Password=abc;" becomes ";Password=****;" in the console
            // output.
            logging(connectionString.Replace(";Password=" + m_Password + ";", ";Password=****;") + "\n");

            try { 
                m_psql.Open();
   		        return E_SUCCESS;
            }
            catch(Exception)
            {
                // A failed Open is reported as E_PARAMERR here, while the private overload reports
                // it as E_CONNECTIONERR, so callers must treat any non-zero code as failure.
                return E_PARAMERR;
            }
	   }

        /// <summary>
        /// To Disconnect the PostgreSQL.
        /// </summary>
        public void PostgreSQLDisconnect()
        {
            // A second call after a disconnect does nothing because m_psql is already null.
            if (m_psql != null)
            {
                m_psql.Close();
            	m_psql = null;
            }
        }

        /// <summary>
        /// To connect the PostgreSQL
        /// </summary>
        /// <param name="l_psql">Accessing object</param>
        /// <param name="l_ipa">Server IP address and port address</param>
        /// <param name="l_DBName">Database name</param>
        /// <returns>Suceess:0</returns>
        private long PostgreSQLConnect(out NpgsqlConnection l_psql,
            string l_ipa, string l_DBName , string l_EncodeMode ,
            string l_Protocol ,string l_UserName , string l_Password)
        {
            // Same connection string as the public overload, but built from the arguments, so the
            // instance properties and m_psql are left untouched; it serves the per-request
            // connections.
            string connectionString = "Server=" + l_ipa + ";Database=" + l_DBName +
                          ";Encoding=" + l_EncodeMode +
                          ";User Id=" + l_UserName + ";Password=" + l_Password +
                         "" + ";CommandTimeout=" + 5 + ";Timeout=" + 5;

            // Assigned before Open so the caller receives the object even when Open throws, and
            // can dispose it.
            l_psql = new NpgsqlConnection(connectionString);
            logging(connectionString.Replace(";Password=" + l_Password + ";", ";Password=****;") + "\n");

	        try {
                l_psql.Open();
                return E_SUCCESS;
            }
            catch(Exception)
            {
                // The out connection is still set on failure, which is why callers dispose l_psql
                // after a non-zero return.
                return E_CONNECTIONERR;
            }
        }
        
        /// <summary>
        /// To disconnect the PostgreSQL
        /// </summary>
        /// <param name="sqlobj">Accessor</param>
        private void PostgreSQLDisconnect(NpgsqlConnection sqlobj)
        {
            // Used by IsStatusActive and both worker methods to close the connection they were
            // handed.
            if (sqlobj != null)
            {
                sqlobj.Close();
            	sqlobj = null;
            }
        }

        /// <summary>
        /// Get Timeline data 
        /// </summary>
        /// <param name="cameraID">CameraID specified by the array string</param>
        /// <param name="IPA">Search IP address and port number</param>
        /// <param name="StartTime">Searching start time</param>
        /// <param name="EndTime">Searching end time</param>
        /// <returns></returns>
        public int GetRecordData(string[] cameraID, string IPA, DateTime StartTime, DateTime EndTime, int mode, bool isGlobal)
        {
            // Connects first and validates afterwards. Each early exit disposes the new
            // connection; on success, ownership passes to ConcreteRecordData, which closes it
            // after raising onRecordDataReturn. The return value only reports whether the query
            // was started, and the results arrive through the event.
            string sqlstr = string.Empty;
            NpgsqlConnection l_psql;

           //Connect PostgreSQL
            if (PostgreSQLConnect(out l_psql, IPA, postgreDBName , "UTF8" , "2" , postgreaccID , postgreaccPass) != E_SUCCESS)
            {
                if(l_psql != null){
                    l_psql.Dispose();
                	l_psql = null;
                }
                return E_CONNECTIONERR;
            }

            // Equal start and end times are accepted; the BETWEEN tests include both bounds.
            if (EndTime < StartTime)
            {
                if(l_psql != null){
                    l_psql.Dispose();
                	l_psql = null;
                }
                return E_PARAMERR;
            }

            // cameraID must be non-null; an empty array gives E_PARAMERR because an IN list cannot
            // be empty.
            if (cameraID.Length < 1)
            {
                if(l_psql != null){
                    l_psql.Dispose();
                	l_psql = null;
                }
                return E_PARAMERR;
            }

            // The IDs become escaped E'' literals: {"0300042","0300043"} gives
            // (E'0300042',E'0300043').
            string strcondition = BuildInList(cameraID);
            // isGlobal chooses which ID expression is compared with the list, either lcam alone in
            // seven digits or unit plus lcam, matching the column that ConcreteRecordData returns
            // as CameraID.
            if (isGlobal){
                // A recording matches when its UTC-shifted start or its UTC-shifted fin lies
                // inside the window. The bounds come from ToUniversalTime, so a Local or
                // Unspecified DateTime is treated as local time.
                sqlstr = "SELECT " + TLSearchTypeG + " FROM " + TLSearchTableName +
                            " WHERE ltrim(to_char(lcam , '0000000')) IN " + strcondition + " AND " +
                            "(" +
                            "( start  - (to_char( to_number(tzn , '99G'),'99')||'h')::interval BETWEEN " + "'" + StartTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "' AND " + "'" + EndTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "' )" + " OR " +
                            "( fin - (to_char(to_number( tzn , '99G'),'99')||'h')::interval BETWEEN " + "'" + StartTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "' AND " + "'" + EndTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "' )" +
            " " +           ")";
                logging(sqlstr);
            }
            else
            {
                sqlstr = "SELECT " + TLSearchType + " FROM " + TLSearchTableName +
                            " WHERE ltrim(to_char(unit , '00')) || ltrim(to_char(lcam , '00000')) IN " + strcondition + " AND " +
                            "(" +
                            "( start  - (to_char(to_number(tzn , '99G'),'99')||'h')::interval BETWEEN " + "'" + StartTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "' AND " + "'" + EndTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "' )" + " OR " +
                            "( fin - (to_char(to_number( tzn , '99G'),'99')||'h')::interval BETWEEN " + "'" + StartTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "' AND " + "'" + EndTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "' )" +
            " " +           ")";
                logging(sqlstr);
            }
            // Invoke a function to be operated
            CallRequestDelegate ListReturnDelegate = new CallRequestDelegate(ConcreteRecordData);
            // AsyncUsedCallback receives the delegate itself through the state argument below, so
            // it can call EndInvoke on it.
            AsyncCallback appDelegate = new AsyncCallback(AsyncUsedCallback);

            // Runs ConcreteRecordData on another thread; mode is carried to the event unchanged.
            ListReturnDelegate.BeginInvoke(sqlstr, l_psql, mode, appDelegate, ListReturnDelegate);

            appDelegate = null;
            // Only drops the local reference; the worker keeps using the connection and closes it
            // later.
            l_psql = null;

            // E_SUCCESS here means the query was queued, not that any rows were found.
            return E_SUCCESS;
        }

        /// <summary>
        /// Get alarm data 
        /// </summary>
        /// <param name="AlarmID">Alarm ID specified by an array of strings</param>
        /// <param name="StartTime">Searching start time</param>
        /// <param name="EndTime">Searching end time</param>
        /// <param name="result">Response data with type of the list array </param>
        /// <returns></returns>
        public int GetAlmData(string[] AlarmID, DateTime StartTime, DateTime EndTime, out ArrayList result)
        {
            // Runs synchronously on m_psql, so PostgreSQLConnect must have succeeded first;
            // otherwise executing the command throws and the method returns E_CONNECTIONERR.
            // result is empty after a parameter error, and after a failure while reading it keeps
            // the rows read before the failure.
            int ret = E_PARAMERR;
            result = new ArrayList();
            string strcommand = string.Empty;
            
            //Return an error if the Start time is larger than End time
            if (EndTime < StartTime)
            {
                // AlarmID must be non-null; a null array throws NullReferenceException at the
                // Length check below.
                return ret;
            }

            //Return an error if no AlarmID is specified
            if (AlarmID.Length < 1)
            {
                return ret;
            }

            ret = E_PARAMERR;
            AlmResult item;
            string strcondition = BuildInList(AlarmID);

            // en-US keeps the '/' and ':' of the format literal; under a culture with another date
            // separator, "/" would be replaced by that separator.
            CultureInfo culture = new System.Globalization.CultureInfo("en-US");

            string dt_start = StartTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss", culture);
            string dt_end   = EndTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss", culture);

            // Alarm IDs are matched against lalm, and the stored date shifted by tzn hours must
            // fall within the UTC bounds, both included.
            strcommand = "SELECT " + AlmSearchType + " FROM " + AlmSearchTableName + " WHERE " + "lalm IN " + strcondition + " AND " +         
                "(" + 
                " date" + " - (to_char(to_number(tzn, '99G'),'99') || 'h')::interval BETWEEN " + "'" + dt_start + "'" + " AND " + "'" + dt_end +" '" +
                ")";

            logging(strcommand);

            result.Clear();
            try
            {
                if (!string.IsNullOrEmpty(strcommand))
                {

                    using (NpgsqlCommand comm = new NpgsqlCommand(strcommand , m_psql))
                    {
                        using (NpgsqlDataReader dr = comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                item = new AlmResult();
                                item.lalm = dr[0].ToString();
                                item.unit = dr[1].ToString();

                                DateTime _date;
                                // A value that does not parse leaves _date at DateTime.MinValue,
                                // which formats as "0001-01-01T00:00:00".
                                DateTime.TryParse(dr[2].ToString(), out _date);
                                item.date = _date.ToString("s");
                                item.tzn = dr[3].ToString();
                                item.trigger = dr[4].ToString();
                                item.action = dr[5].ToString();
                                item.ope = dr[6].ToString();
                                item.dst = dr[7].ToString();
                                result.Add(item);

                            }
                            dr.Close();
                        }
                        comm.Dispose();
                    }
                }
                    // Also reached when no rows match, so an empty list with E_SUCCESS means
                    // nothing lies in range.
                    ret = E_SUCCESS;
            }
            catch(Exception)
            {
                // Any exception, including a missing or closed m_psql or a rejected statement,
                // becomes E_CONNECTIONERR.
                ret = E_CONNECTIONERR;
            }

            return ret;
        }

        /// <summary>
        /// Get alarm data async
        /// </summary>
        /// <param name="AlarmID">Alarm ID specified by an array of strings</param>
        /// <param name="StartTime">Searching start time</param>
        /// <param name="EndTime">Searching end time</param>
        /// <returns></returns>
        public int GetAimDataAsync(string[] AlarmID, int UnitID , string IPA , DateTime StartTime, DateTime EndTime, int mode , bool isGlobal)
        {
            // Follows the pattern of GetRecordData: it opens its own connection to IPA with the
            // fixed account and validates after connecting. ConcreteAlmData then runs the query on
            // a worker, raises onAlmDataReturn with the host, and closes the connection.
            string strcommand = string.Empty;
            NpgsqlConnection l_psql;

           //Connect PostgreSQL
            if (PostgreSQLConnect(out l_psql, IPA, postgreDBName , "UTF8" , "2" , postgreaccID , postgreaccPass) != E_SUCCESS)
            {
                if(l_psql != null){
                    l_psql.Dispose();
                	l_psql = null;
                }
                return E_CONNECTIONERR;
            }

            if (EndTime < StartTime)
            {
                if(l_psql != null){
                    l_psql.Dispose();
                	l_psql = null;
                }
                return E_PARAMERR;
            }
            if (AlarmID.Length < 1)
            {
                if(l_psql != null){
                    l_psql.Dispose();
                	l_psql = null;
                }
                return E_PARAMERR;
            }

            string strcondition = BuildInList(AlarmID);
            // Unlike GetAlmData, only rows whose trimmed action is exactly ACTIVE are returned,
            // and the shifted date is selected so the listener receives UTC times.
            strcommand = "SELECT " + AlmSearchTypeAsync + " FROM " + AlmSearchTableName + " WHERE " +
                        "lalm IN " + strcondition + " AND trim(action) = 'ACTIVE' AND " +
                        "(" +
                        " date" + " - (to_char(to_number(tzn, '99G'),'99') || 'h')::interval BETWEEN " + "'" + StartTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + "'" + " AND " + "'" + EndTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss") + " '" +
                        ")";
            logging(strcommand);
            // Invoke a function to be operated
            CallRequestDelegate ListReturnDelegate = new CallRequestDelegate(ConcreteAlmData);
            AsyncCallback appDelegate = new AsyncCallback(AsyncUsedCallback);

            // From here on the worker owns l_psql; the return value only says that the query was
            // started.
            ListReturnDelegate.BeginInvoke(strcommand, l_psql, mode, appDelegate, ListReturnDelegate);

            appDelegate = null;
            return E_SUCCESS;
        }

        /// <summary>
        /// unitの使用状態
        /// </summary>
        /// <param name="IPA"></param>
        /// <returns></returns>
        public bool IsStatusActive(string IPA)
        {
            // Opens and closes its own connection on each call, and returns true only when the
            // sys_conf row with key UNIT_STATUS has the value ACTIVE. A failed connect, a query
            // error and a missing key all give false, so false cannot tell an inactive unit from
            // an unreachable one.
            string strcommand = string.Empty;
            NpgsqlConnection l_psql;

            bool bRet = false;

            //Connect PostgreSQL
            if (PostgreSQLConnect(out l_psql, IPA, postgreDBName, "UTF8", "2", postgreaccID, postgreaccPass) != E_SUCCESS)
            {
                return false;
            }

			strcommand = "SELECT " + SystemConfig + " FROM " + SystemTableName;


			//Execute the process
            try
            {
                if (!string.IsNullOrEmpty(strcommand))
                {
                    using (NpgsqlCommand comm = new NpgsqlCommand(strcommand, l_psql))
                    {
                        using (NpgsqlDataReader dr = comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Keys are compared case-sensitively without trimming; the first
                                // UNIT_STATUS row decides the result and the loop stops there.
                                if (dr[0].ToString().Equals(UnitStatus))
                                {
                                    if (dr[1].ToString().Equals(Active))
                                    {
                                        bRet = true;
                                    }
                                    else
                                    {
                                        bRet = false;
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }

                // The connection is closed on both the success path and the exception path.
                PostgreSQLDisconnect(l_psql);
                return bRet;
            }
            catch(Exception)
            {
                PostgreSQLDisconnect(l_psql);
                return false;
            }
        }


        /// <summary>
        /// ログデータ取得
        /// </summary>
        /// <param name="sKind">ログ種別</param>
        /// <param name="StartTime">検索開始時刻</param>
        /// <param name="EndTime">検索終了時刻</param>
        /// <param name="Zone">ゾーン</param>
        /// <param name="Addr">アドレス</param>
        /// <param name="result">ログデータ</param>
        /// <returns></returns>
        public int GetFireLogData(int sKind, DateTime StartTime, DateTime EndTime, string Zone, string Addr, out ArrayList result)
        {
            // Runs synchronously on m_psql, like GetAlmData. sKind chooses the table and column
            // list (6 general, 5 fire alarm, 7 interlocking), and Zone and Addr add optional
            // equality filters. It returns E_PARAMERR for reversed times or an unknown kind and
            // E_CONNECTIONERR for any failure while querying.
            int ret = E_PARAMERR;
            result = new ArrayList();
            string strcommand = string.Empty;
            
            //Return an error if the Start time is larger than End time
            if (EndTime < StartTime)
            {
                return ret;
            }

            ret = E_PARAMERR;
            FireLogResult item;
            CultureInfo culture = new System.Globalization.CultureInfo("en-US");

            // 開始・終了時刻の変換
            string dt_start = StartTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss", culture);
            string dt_end = EndTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss", culture);

            // SQLの検索対象変数
            string selectFrom = "";
            string tableName = "";

            // ゾーンとアドレスのint変換
            int iZone = 0;
            // Zone and Addr are parsed as integers; null, empty, non-numeric or non-positive text
            // leaves 0, which means no filter. Only the re-serialized number reaches the SQL, so "
            // 07" parses to 7 and becomes '7'.
            int iAddr = 0;
            int.TryParse(Zone, out iZone);
            int.TryParse(Addr, out iAddr);

            // ゾーンとアドレスのキーワード名変更フラグ
            bool isZoneAddr = true;

            // ログ種別に応じたSQL抽出対象設定
            switch (sKind)
            {
                case 6:     // 総合ログ
                    selectFrom = FireLogGeneralSearchType;
                    tableName = FireLogGeneralTableName;
                    break;
                case 5:     // 火災警報
                    selectFrom = FireLogFireAlarmSearchType;
                    tableName = FireLogFireAlarmTableName;
                    break;
                case 7:     // 連動制御
                    selectFrom = FireLogInterlockingSearchType;
                    tableName = FireLogInterlockingTableName;
                    // The interlocking table names the same filters area and point instead of zone
                    // and addr.
                    isZoneAddr = false;
                    break;
                default:
                    // result stays an empty list.
                    return ret;
            }

            // 検索抽出条件作成
            string conditions = "";
            // Set only when both filters are present, so that the pair is wrapped in one more
            // bracket.
            bool isAddConditions = false;
            if (iZone > 0)
            {
                conditions = " (";
                if (isZoneAddr)
                {
                    conditions += "zone = ";
                }
                else
                {
                    conditions += "area = ";
                }
                conditions += "'" + iZone.ToString() + "')";
            }
            if (iAddr > 0)
            {
                if (conditions != "")
                {
                    conditions += " AND";
                    isAddConditions = true;
                }
                conditions += " (";
                if (isZoneAddr)
                {
                    conditions += "addr = ";
                }
                else
                {
                    conditions += "point = ";
                }
                conditions += "'" + iAddr.ToString() + "')";
            }
            // With Zone "3" and Addr "12" on the general log, conditions is " (zone = '3') AND
            // (addr = '12')", wrapped below to "( (zone = '3') AND (addr = '12'))"; with only Addr
            // it stays " (addr = '12')".
            if (isAddConditions)
            {
                conditions = "(" + conditions + ")";
            }

            // 検索SQL作成
            strcommand = "SELECT "+ selectFrom +" FROM " + tableName + " WHERE "              +
            "((" +
                " dttm - (to_char(to_number(tzn, '99G'),'99') || 'h')::interval BETWEEN " + "'" + dt_start + "'" + " AND " + "'" + dt_end +" ')" ;
            // The opening "((" needs two closing brackets: one inside the string after the time
            // test and one added here. When filters are present they sit inside the outer bracket.
            if (conditions != "")
            {
                strcommand = strcommand + " AND " + conditions;
                strcommand += ")";
            }
            else
            {
                strcommand += ")";
            }
            logging(strcommand);

            result.Clear();
            try
            {
                if (!string.IsNullOrEmpty(strcommand))
                {
                    // 検索抽出処理実行
                    using (NpgsqlCommand comm = new NpgsqlCommand(strcommand, m_psql))
                    {
                        using (NpgsqlDataReader dr = comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                item = new FireLogResult();
                                DateTime _date;
                                DateTime.TryParse(dr[0].ToString(), out _date);
                                item.dttm = _date.ToString("s");
                                item.tzn        = dr[1].ToString();
                                item.dst        = dr[2].ToString();
                                item.fire_unit  = dr[3].ToString();
                                item.zone_area  = dr[4].ToString();
                                item.addr_point = dr[5].ToString();
                                item.textmes    = dr[6].ToString();
                                // Only the general and fire-alarm lists have an eighth column; for
                                // the general log it carries faultstate.
                                if (sKind == 5 || sKind == 6)
                                {
                                    item.source = dr[7].ToString();
                                }
                                else
                                {
                                    item.source = "";
                                }
                                result.Add(item);
                            }
                            dr.Close();
                        }
                        comm.Dispose();
                    }
                }
                ret = E_SUCCESS;
            }
            catch (Exception)
            {
                ret = E_CONNECTIONERR;
            }

            return ret;
        }

        /// <summary>
        /// 操作ログ取得
        /// </summary>
        /// <param name="StartTime">検索開始時刻</param>
        /// <param name="EndTime">検索終了時刻</param>
        /// <param name="operatorLilst">オペレータ</param>
        /// <param name="clientList">クライアント</param>
        /// <param name="result">操作ログ</param>
        /// <returns></returns>
        public int GetOpeLogData(DateTime StartTime, DateTime EndTime, int unit_id, string[] opeTypeList, string[] operatorLilst, string[] clientList, out ArrayList result)
        {
            // Runs synchronously on m_psql. Each non-empty list adds a bracketed OR group on
            // opetype, operator_id or controller_id, and the groups are joined with AND, so an
            // empty list drops its filter instead of matching nothing. All three arrays must be
            // non-null: Count() on null throws ArgumentNullException, which is not caught here.
            int ret = E_PARAMERR;
            result = new ArrayList();
            string strcommand = string.Empty;
            
            //Return an error if the Start time is larger than End time
            if (EndTime < StartTime)
            {
                return ret;
            }

            ret = E_PARAMERR;
            OpeLogResult item;
            CultureInfo culture = new System.Globalization.CultureInfo("en-US");

            // 開始・終了時刻の変換
            string dt_start = StartTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss", culture);
            string dt_end = EndTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss", culture);

            // SQLの検索対象変数
            string selectFrom = OpeLogSearchType;
            string tableName = OpeLogSearchTableName;

            // 検索抽出条件作成
            string conditions = "";
            bool isAddConditions = false;

            if( opeTypeList.Count() > 0 )
            {
                bool isOr = false;
                conditions += " (";
                foreach (string opeType in opeTypeList)
                {
                    if( isOr )
                    {
                        conditions += " OR ";
                    }
                    else
                    {
                        conditions += " ";
                    }
                    
                    conditions += "opetype = ";
                    conditions += "'";
                    // Quotes are doubled, so a value a'b becomes 'a''b'; a null entry compares
                    // with ''.
                    conditions += (opeType ?? string.Empty).Replace("'", "''");
                    conditions += "'";

                    isOr = true;
                }
                conditions += " )";
                isAddConditions = true;
            }

            if( operatorLilst.Count() > 0 )
            {
                if( isAddConditions )
                {
                    conditions += " AND ";
                }

                bool isOr = false;
                conditions += " (";
                foreach (string ope in operatorLilst)
                {
                    if (isOr)
                    {
                        conditions += " OR ";
                    }
                    else
                    {
                        conditions += " ";
                    }

                    conditions += "operator_id = ";
                    conditions += "'";
                    conditions += (ope ?? string.Empty).Replace("'", "''");
                    conditions += "'";

                    isOr = true;
                }
                conditions += " )";
                isAddConditions = true;
            }

            if( clientList.Count() > 0 )
            {
                if( isAddConditions )
                {
                    conditions += " AND ";
                }

                bool isOr = false;
                conditions += " (";
                foreach (string client in clientList)
                {
                    if (isOr)
                    {
                        conditions += " OR ";
                    }
                    else
                    {
                        conditions += " ";
                    }

                    conditions += "controller_id = ";
                    conditions += "'";
                    conditions += (client ?? string.Empty).Replace("'", "''");
                    conditions += "'";

                    isOr = true;
                }
                conditions += " )";
                isAddConditions = true;
            }

            // 0 is every unit
            if (unit_id != 0)
            {
                if (isAddConditions)
                {
                    conditions += " AND ";
                }
                // The unit is bound as a parameter rather than written into the text; see
                // AddWithValue below.
                conditions += " asc970_unit = @unit_id";
                isAddConditions = true;
            }

            // 検索SQL作成
            strcommand = "SELECT "+ selectFrom +" FROM " + tableName + " WHERE "              +
            "((" +
                " dttm - (to_char(to_number(tzn, '99G'),'99') || 'h')::interval BETWEEN " + "'" + dt_start + "'" + " AND " + "'" + dt_end +" ')" ;
            // opeTypeList {"A","B"}, an empty operator list, clientList {"C1"} and unit_id 2 give
            // " ( opetype = 'A' OR opetype = 'B' ) AND  ( controller_id = 'C1' ) AND  asc970_unit
            // = @unit_id" after the time test.
            if (conditions != "")
            {
                strcommand = strcommand + " AND " + conditions;
                strcommand += ")";
            }
            else
            {
                strcommand += ")";
            }
            logging(strcommand);

            result.Clear();
            try
            {
                if (!string.IsNullOrEmpty(strcommand))
                {
                    // 検索抽出処理実行
                    using (NpgsqlCommand comm = new NpgsqlCommand(strcommand, m_psql))
                    {
                        // Added even when unit_id is 0 and the text has no @unit_id; the name
                        // without '@' matches the placeholder.
                        comm.Parameters.AddWithValue("unit_id", unit_id);
                        using (NpgsqlDataReader dr = comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                item = new OpeLogResult();

                                // ii walks the columns in OpeLogSearchType order, so adding or
                                // reordering a column there must be mirrored here.
                                int ii = 0;
                                DateTime _date;
                                DateTime.TryParse(dr[ii++].ToString(), out _date);
                                item.dttm = _date.ToString("s");
                                item.tzn        = dr[ii++].ToString();
                                item.dst        = dr[ii++].ToString();
                                item.unit       = dr[ii++].ToString();
                                item.opetype    = dr[ii++].ToString();
                                item.opeid      = dr[ii++].ToString();
                                item.opename    = dr[ii++].ToString();
                                item.ctrlid     = dr[ii++].ToString();
                                item.ctrlname   = dr[ii++].ToString();
                                item.monitor    = dr[ii++].ToString();
                                item.camera     = dr[ii++].ToString();
                                item.recorder   = dr[ii++].ToString();
                                item.param      = dr[ii++].ToString();
                                item.msgid      = dr[ii++].ToString();
                                item.msgdesc    = dr[ii++].ToString();

                                result.Add(item);
                            }
                            dr.Close();
                        }
                        comm.Dispose();
                    }
                }
                ret = E_SUCCESS;
            }
            catch (Exception)
            {
                ret = E_CONNECTIONERR;
            }

            return ret;
        }
        #endregion

        #region "Event"

        /// <summary>
        /// PostgreSQL response event for receiver of alarm information
        /// </summary>
        public event RequestReturnDelegateMode onAlmDataReturn;


        /// <summary>
        /// PostgreSQL response event for receiver of timeline information
        /// </summary>
        public event RequestReturnDelegateMode onRecordDataReturn;

	    #endregion

        #region "Std Method"

        /// <summary>
        /// Writes every SQL statement and every masked connection string to the console; this is
        /// the class's only logging.
        /// </summary>
        private void logging(string str)
        {
            Console.WriteLine(str);
        }

        /// <summary>
        /// Build an IN list of string literals from the given IDs
        /// </summary>
        private static string BuildInList(string[] ids)
        {
            // Each ID is trimmed. If it is already wrapped in single quotes, one pair is removed
            // and the doubled quotes inside are undone, so quoted and bare input give the same
            // literal. Backslashes and quotes are then escaped for PostgreSQL E'' strings, where a
            // backslash is an escape character. Example: "'a''b'" becomes a'b and then E'a''b'; a
            // null entry becomes E''.
            StringBuilder sb = new StringBuilder("(");
            foreach (string id in ids)
            {
                string v = (id ?? string.Empty).Trim();
                if (v.Length >= 2 && v[0] == '\'' && v[v.Length - 1] == '\'')
                {
                    v = v.Substring(1, v.Length - 2).Replace("''", "'");
                }
                // Length is 1 only while the opening bracket alone is present, so a comma precedes
                // every literal but the first; an empty array returns "()", which callers avoid by
                // checking Length first.
                if (sb.Length > 1)
                {
                    sb.Append(",");
                }
                sb.Append("E'").Append(v.Replace("\\", "\\\\").Replace("'", "''")).Append("'");
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Call respense
        /// </summary>
        private void ConcreteAlmData(string SQLstring, NpgsqlConnection obj, int syncmode)
        {
            // Runs on the worker started by GetAimDataAsync and owns obj: it reads the rows,
            // raises onAlmDataReturn on this worker thread, then closes obj. The event fires even
            // when the query fails, carrying E_PARAMERR and whatever rows were read before the
            // failure; with no subscriber the results are discarded.
            ArrayList ret = new ArrayList();
            ret.Clear();
            AlmResultAsync item;
            int stat = E_SUCCESS;

            try
            {
                if (!string.IsNullOrEmpty(SQLstring))
                {
                    //Execute the process
                    using (NpgsqlCommand comm = new NpgsqlCommand(SQLstring, obj))
                    {
                        using (NpgsqlDataReader dr = comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                item = new AlmResultAsync();
                                item.lalm = dr[0].ToString();
                                item.unit = dr[1].ToString();

                                DateTime _date;
                                // Column 2 is already UTC through AlmSearchTypeAsync; a parse
                                // failure yields 0001-01-01T00:00:00.
                                DateTime.TryParse(dr[2].ToString(), out _date);
                                item.utctime = _date.ToString("s");
                                item.tzn = dr[3].ToString();
                                item.trigger = dr[4].ToString();
                                item.action = dr[5].ToString();
                                item.ope = dr[6].ToString();
                                item.dst = dr[7].ToString();
                                ret.Add(item);
                                item = null;
                            }

                            dr.Close();
                        }
                        comm.Dispose();
                    }
                }
            }
            catch
            {
                stat = E_PARAMERR;
            }

            // If there is a delegate, notify the process is complete.
            if (onAlmDataReturn != null)
            {
                // obj.Host gives the host part of the connection string, which lets the listener
                // match the reply to the IPA it queried.
                onAlmDataReturn(stat, ret, syncmode, obj.Host);
            }

            // Closed only after the handler returns, so a slow handler keeps the connection open
            // that long.
            PostgreSQLDisconnect(obj);
        }
        
        /// <summary>
        /// Call respense
        /// </summary>
        private void ConcreteRecordData(string SQLstring, NpgsqlConnection obj , int syncmode)
        {
            // Counterpart for GetRecordData: it reads SearchResult rows, raises onRecordDataReturn
            // with status, rows, mode and host on this worker thread, then closes obj.
            ArrayList ret = new ArrayList();
            int stat = E_SUCCESS;
            ret.Clear();

            try
            {
                if (!string.IsNullOrEmpty(SQLstring))
                {
                    SearchResult item;

                    //Execute the process
                    using (NpgsqlCommand comm = new NpgsqlCommand(SQLstring, obj))
                    {
                        using (NpgsqlDataReader dr = comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                item = new SearchResult();
                                item.dvr = dr[0].ToString();
                                item.CameraID = dr[1].ToString();
                                // start and fin are the database's text for the shifted timestamps
                                // and are not reformatted, unlike the alarm times.
                                item.start = dr[2].ToString();
                                item.fin = dr[3].ToString();
                                item.tzn = dr[4].ToString();
                                item.dst = dr[5].ToString();
                                item.eventtype = dr[6].ToString();
                                item.format = dr[7].ToString();
                                ret.Add(item);
                                item = null;
                            }

                            dr.Close();
                        }
                        comm.Dispose();
                    }
                }
            }
            catch
            {
                stat = E_PARAMERR;
            }

            // If there is a delegate, notify the process is complete.
            if (onRecordDataReturn != null)
            {
                onRecordDataReturn(stat, ret, syncmode, obj.Host);
            }

            PostgreSQLDisconnect(obj);
        }
        #endregion

        #region "Async Callback"

        /// <summary>
        /// Asynchronous callback
        /// </summary>
        /// <param name="ar"></param>
        private static void AsyncUsedCallback(IAsyncResult ar)
        {
            // Completes the BeginInvoke call by calling EndInvoke on the delegate passed as state.
            // An exception thrown by the worker outside its own try block, such as one from an
            // event handler or from closing, surfaces here and is discarded.
            try
            {
                //Get specified delegate
                CallRequestDelegate caller = (CallRequestDelegate)ar.AsyncState;

                // Pick up the return value of the delegate
                if (caller != null)
                {
                    caller.EndInvoke(ar);
                }
                caller = null;

            }
            catch
            {
                return;
            }
            finally
            {
                ar = null;
            }
        }
        #endregion

        #region "IDisposable Support"

        /// <summary>
        /// Resource free process
        /// </summary>
        /// <param name="disposing">Specify true when called from the Dispose method, false when called from the finalizer</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the instance connection is released here, since per-request connections belong
            // to the workers and to IsStatusActive; with disposing false nothing happens.
            if (disposing && m_psql != null)
            {
                m_psql.Dispose();
                m_psql = null;
            }
        }

        /// <summary>
        /// Resource free process
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
