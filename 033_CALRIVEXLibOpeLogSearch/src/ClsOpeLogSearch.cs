using System;
using System.Xml.Linq;
using System.Collections;

using System.Threading;


using CALRIVEX.Lib.ClsPostgreSQL;

namespace CALRIVEX.Lib.OpeLogSearch
{
	/// <summary>
	/// Runs one operation-log query at a time on a background thread and delivers the rows as an
	/// XML string through onOpelogSearchEnd; SetSearchParam must be called before StartSearch.
	/// </summary>
	public class ClsOpeLogSearch
	{
		private int _unit_id;	//0:All
		private string _mainipaddr;
		private string _subipaddr;
		/// <summary>
		/// Set by StartSearch and cleared at the end of opelogQueryRun, so a second search is
		/// refused while one is still running.
		/// </summary>
		private bool _isSearching;
		private ArrayList _opetypelist;
		private ArrayList _operatorlist;
		private ArrayList _clientlist;
		private DateTime _startTime;
		private DateTime _endTime;

        //--- DB share info ---
        const string DBNAME = "ASC970DB";
        const string USER = "TLProcess";
        const string PWD = "<DB_PASSWORD>";

        /// <summary>
        /// Count is the number of LogItem elements written, at most 1000; Result is "" when the
        /// connection fails and null when building the XML throws.
        /// </summary>
        public class SearchEndArg
		{
			public int Count;
			public string Result;	//검색 결과
		}
		

		public delegate void onOpelogSearchEnd_DLG(SearchEndArg arg);

		// SearchEnd event declaration
		public event onOpelogSearchEnd_DLG onOpelogSearchEnd;
		
		public ClsOpeLogSearch()
		{
			_isSearching = false;
		}

		/// <summary>
		/// ipaddrs needs at least two entries: index 0 is the main server and index 1 the fallback.
		/// The lists are copied, so later changes by the caller do not affect a running search;
		/// each list must hold only strings, or the ToArray(typeof(string)) casts in opelogQueryRun
		/// throw.
		/// </summary>
		public void SetSearchParam(string[] ipaddrs, int unit_id, ArrayList opetypelist, ArrayList operatorlist, ArrayList clientlist)
		{
            _mainipaddr = ipaddrs[0]; 
            _subipaddr = ipaddrs[1];

			_unit_id = unit_id;
			_opetypelist = new ArrayList();
			_opetypelist.AddRange(opetypelist);
			_operatorlist = new ArrayList();
			_operatorlist.AddRange(operatorlist);
			_clientlist = new ArrayList();
			_clientlist.AddRange(clientlist);
		}

		/// <summary>
		/// Returns 0 once the worker thread has started and -1 if a search is already in progress;
		/// results arrive later through the event, not through the return value.
		/// </summary>
		public int StartSearch(DateTime startTime, DateTime  endTime)
		{
			if(!_isSearching)
			{
				_isSearching = true;
				_startTime = startTime;
				_endTime = endTime;
				Thread t1 = new Thread (opelogQueryRun);
				t1.Start();
				return 0;
			}
			return -1;
		}

		private void opelogQueryRun()
		{
			ClsPostgreSQLAcc clsPostgreDB;
            string strSearchResult = null;
            int DBCursor = 0;
            string ipaddr;

            clsPostgreDB = new ClsPostgreSQLAcc();

            // Falls back to the sub address whenever the main server is not reported active,
            // without checking the sub server.
            if (clsPostgreDB.IsStatusActive(_mainipaddr))
                ipaddr = _mainipaddr;
            else
                ipaddr = _subipaddr;

            clsPostgreDB.DBName = DBNAME;
            clsPostgreDB.ServerIPAddr = ipaddr;
            clsPostgreDB.UserName = USER;
            clsPostgreDB.Password = PWD;
            // A negative return means the connection failed; subscribers still get the event so
            // they are not left waiting.
            if (clsPostgreDB.PostgreSQLConnect() < 0)
            {
                if (onOpelogSearchEnd != null)
                {
                    onOpelogSearchEnd(new SearchEndArg { Result = "" });
                }
                _isSearching = false;
                clsPostgreDB.Dispose();
                clsPostgreDB = null;
                return;
            }

            ArrayList operatorid = new ArrayList();
            operatorid.AddRange(_opetypelist);
            ArrayList Res;
            clsPostgreDB.GetOpeLogData(_startTime, _endTime, _unit_id,
                (string[])_opetypelist.ToArray(typeof(string)),
                (string[])_operatorlist.ToArray(typeof(string)),
                (string[])_clientlist.ToArray(typeof(string)),
                out Res);
            
            // The connection is closed before the XML is built, so it is held only for the query
            // itself.
            clsPostgreDB.PostgreSQLDisconnect();

            clsPostgreDB.Dispose();
            clsPostgreDB = null;

            try
            {
                XDocument xmlDocList = new XDocument(
                    new XDeclaration("1.0", "utf-8", "yes"),
                    new XElement("OperationLog")
                    );

                XElement rootElement = xmlDocList.Element("OperationLog");

                foreach (OpeLogResult row in Res)
                {
                    XElement element;

                    element = new XElement("LogItem",
                        new XAttribute("DateTime", row.dttm),
                        new XAttribute("Tzn", row.tzn),
                        new XAttribute("Dst", row.dst),
                        new XAttribute("Unit", row.unit),
                        new XAttribute("OpeType", row.opetype),
                        new XAttribute("OpeID", row.opeid),
                        new XAttribute("OpeName", row.opename),
                        new XAttribute("CtrlID", row.ctrlid),
                        new XAttribute("CtrlName", row.ctrlname),
                        new XAttribute("Monitor", row.monitor),
                        new XAttribute("Camera", row.camera),
                        new XAttribute("Recorder", row.recorder),
                        new XAttribute("Param", row.param),
                        new XAttribute("MsgID", row.msgid),
                        new XAttribute("MsgDesc", row.msgdesc));
                    rootElement.Add(element);

                    // Caps the output at 1000 rows: with 2500 matching rows, Count is 1000 and
                    // only the first 1000 rows appear as LogItem elements.
                    if (++DBCursor >= 1000) //Search cursor threhold
                        break;

                }

                // A plain StringWriter reports UTF-16, so Save would write encoding="utf-16" in
                // the declaration; this writer makes it match the utf-8 declared above.
                UTF8StringWriter SW = new UTF8StringWriter();
                xmlDocList.Save(SW);
                strSearchResult = SW.ToString();
                
                SW.Close();
                SW = null;
                xmlDocList = null;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("ClsOpelogSearch:opelogQueryRun:Exception:" + e.Message);
            }

            // The handler runs on the worker thread, so UI subscribers must marshal back to their
            // own thread.
            if (onOpelogSearchEnd != null)
            {
                onOpelogSearchEnd(new SearchEndArg { Count = DBCursor, Result = strSearchResult });
            }

            if (Res != null)
            {
                Res.Clear();
                Res = null;
            }

			
			// Cleared only after the event handlers return, so a StartSearch call made from inside
			// a handler still gets -1.
			_isSearching = false;
		}
	}

    public class UTF8StringWriter : System.IO.StringWriter
    {
        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.UTF8; }
        }
    }
}
