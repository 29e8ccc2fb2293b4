/*
 * Talks to a server over a fresh TCP connection per request. Each query builds a message from an
 * 8-character type header such as CL00011S, an 8-digit hex length and numbered parameter records,
 * sends it as UTF-8, checks that the reply header ends in R, and parses the reply's response-code
 * and data records. XML replies come back in a ResultData whose ErrorCode is a RETCODE value,
 * while the map query streams image bytes into a file. SetIpAddress and setPortNo must come before
 * any query. getServerInfomation stores the controller and user IDs that getStructureList and
 * getMapImage send later. The other public methods rewrite credential attributes in returned XML
 * with DES and Base64.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets; // TcpClient/TcpListener用
using System.IO; // Stream/Reader/Writer用

namespace CALRIVEX.control.Lib.ASC970ServerInfo
{
    /// <summary>
    /// ASC-970/ASR-500サーバ情報サービスクライアントライブラリクラス
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class ServerInfo
    {
        /// <summary>
        /// Host passed to every TcpClient. It stays null until SetIpAddress is called, and a null
        /// host makes the connect throw ArgumentNullException, which the queries report as
        /// othererr.
        /// </summary>
        private string _serverip;
        /// <summary>
        /// Cast to int at connect time. setPortNo accepts any value, and a value outside 0–65535
        /// makes the TcpClient constructor throw ArgumentOutOfRangeException, reported as othererr.
        /// </summary>
        private UInt32 _serverport;
        /// <summary>
        /// Only getServerInfomation writes these, and the constructor starts them at 0.
        /// getStructureList and getMapImage send these stored values instead of taking IDs as
        /// arguments.
        /// </summary>
        private int _controllerid;
        private int _userid;

        /// <summary>
        /// Each name's ordinal is the listname argument of getStructureList, which turns it into
        /// the query number sent on the wire.
        /// </summary>
        private enum INFOLIST {
            unit, area, map, monitor, camera, recorder, sequence, alarm, iprosupportfunc, devicehealth, operatorinfo, backuprecorder, latestrecorder, recorderhistory, firealarmunit, faceMatchingunit, clientlistinfo, mondevinfo
        };
        /// <summary>
        /// Only the highest ordinal is used, as the upper bound 2 for the sequence id that
        /// getStructureList accepts.
        /// </summary>
        private enum SEQUENCE {
            tourseq, groupseq, grouppreset
        };
        /// <summary>
        /// Returned to callers as plain ints: 0 is success, and the other names are the failure
        /// codes a caller can test against.
        /// </summary>
        private enum RETCODE {
            success = 0, failure = -1, paramerr = -2, ioerr = -3, networkerr = -11, servererr = -12, mismatcherr = -13, formaterr = -14, othererr = 15
        };

        /// <summary>
        /// Inclusive bounds for unit ids in getStructureList: 0 and 64 pass, 65 is rejected.
        /// </summary>
        private const int UNITID_MIN = 0;
        private const int UNITID_MAX = 64;
        /// <summary>
        /// Width of every fixed field in both directions: the type header (CL00011S), each length
        /// (8 hex digits such as 0000001A) and each parameter tag (P0000000).
        /// </summary>
        private const int TYPESIZE = 8;
        /// <summary>
        /// Chunk size of 8192 bytes for reading the map image off the socket.
        /// </summary>
        private const int RSIZE = (8 * 1024);
        /// <summary>
        /// Milliseconds for both send and receive. It is set after the constructor has already
        /// connected, so it does not limit the connection attempt.
        /// </summary>
        private const int TIMEOUT = 60000;	// 1分間待つ
        /// <summary>
        /// A request header is CL, the query number as 5 digits, then S. The reply repeats the
        /// first 7 characters followed by R, so CL00011S is answered by CL00011R.
        /// </summary>
        private const string CLMESSAGE = "CL";
        private const string CLTAILMESSAGE = "S";
        private const string RESTAILMESSAGE = "R";
        /// <summary>
        /// Tags that composeTLV emits for parameters 0 to 3. In replies, P0000000 carries the
        /// response code, P0000001 the XML text and P0000003 the map image bytes.
        /// </summary>
        private const string PARAM1 = "P0000000";
        private const string PARAM2 = "P0000001";
        private const string PARAM3 = "P0000002";
        private const string PARAM4 = "P0000003";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServerInfo()
        {
            // The IDs start at 0, so getStructureList or getMapImage called before
            // getServerInfomation sends zeros.
            _controllerid = _userid = 0;
        }

        /// <summary>
        /// サーバIPアドレス設定
        /// </summary>
        /// <remarks>
        /// 例：ASM-970サーバIPアドレス設定
        /// 
        ///		SetIpAddress("127.0.0.1");
        /// </remarks>
        /// <param name="ipaddr">ASC-970サーバのIPアドレス(xxx.xxx.xxx.xxx)</param>
        /// <returns>0　正常終了
        /// 　　　　その他　参考「サーバ情報・ソフトウェアリソース制御用DLL仕様書」
        /// 　　　　　　　　参照</returns>
        public int SetIpAddress(string ipaddr)
        {
            // Only null is rejected (-2, paramerr). The string is not checked as an address, so a
            // bad value fails only when a query tries to connect.
            if (ipaddr == null) {
                return -2;
            }
            _serverip = ipaddr;
            return 0;
        }

        /// <summary>
        /// ポート番号設定
        /// </summary>
        /// <param name="portno">ポート番号(1〜65535:推奨:18393(0x4800))</param>
        /// <returns>0     正常終了
        /// 　　　　その他 参考「サーバ情報・ソフトウェアリソース制御用DLL	仕様書」
        /// 　　　　　　　 参照</returns>
        public int setPortNo(UInt32 portno)
        {
            // Always returns 0; the value is not range-checked here.
            _serverport = portno;
            return 0;
        }

        /// <summary>
        /// ASC-970サーバ上のライセンス情報および検知・録画のパフォーマンス情報の
        /// 情報取得
        /// </summary>
        /// <returns>タグ毎の値など、詳細は「サーバ情報・ソフトウェアリソース
        /// 制御用DLL	仕様書」を参照</returns>
        public ResultData getServerInfomation(int controllerid, int userid, int unitid)
        {
            // INFOLIST.unit is 0, so the request header is CL00000S and the expected reply header
            // is CL00000R.
            string clsndMessage = CLMESSAGE + ((int)INFOLIST.unit).ToString("D5") + CLTAILMESSAGE;
            string clrvMessage = CLMESSAGE + ((int)INFOLIST.unit).ToString("D5") + RESTAILMESSAGE;
            // Only the controller and user IDs are sent, as parameters P0000000 and P0000001.
            string message = composeTLV(clsndMessage, controllerid, userid);

            // Stored before the request, so they are kept whether or not it succeeds. Later
            // getStructureList and getMapImage calls reuse them.
            _controllerid = controllerid;
            _userid = userid;

            ResultData res = new ResultData();
            string resStr = null;
            RETCODE ret = getRemoteFile(ref resStr, message, clsndMessage, clrvMessage);
            // XmlData is filled only on success. On any error it stays null and ErrorCode holds
            // the failing RETCODE value.
            if (ret == RETCODE.success) res.XmlData = resStr;
            res.ErrorCode = (int)ret;
            return res;
        }

        public ResultData getHealthCheckStatus(int controllerid, int userid, int unitid)
        {
            // Query 11 is also what getStructureList would derive for INFOLIST.devicehealth (9 +
            // 2). That method rejects devicehealth, so this method is the way to request it.
            int querytype = 11;
            string clsndMessage = CLMESSAGE + querytype.ToString("D5") + CLTAILMESSAGE;
            string clrvMessage = CLMESSAGE + querytype.ToString("D5") + RESTAILMESSAGE;
            // Sends the caller's controller, user and unit IDs as P0000000 to P0000002. Unlike
            // getStructureList, it uses its arguments rather than the stored IDs and does not
            // range-check unitid.
            string message = composeTLV(clsndMessage, controllerid, userid, unitid);

            ResultData res = new ResultData();
            string resStr = null;
            RETCODE ret = getRemoteFile(ref resStr, message, clsndMessage, clrvMessage);
            if (ret == RETCODE.success) res.XmlData = resStr;
            res.ErrorCode = (int)ret;
            return res;
        }

        public ResultData getLatestRecorderStatus(int controllerid, int userid, int unitid)
        {
            // Query 14 matches INFOLIST.latestrecorder (12 + 2), which getStructureList rejects.
            int querytype = 14;
            string clsndMessage = CLMESSAGE + querytype.ToString("D5") + CLTAILMESSAGE;
            string clrvMessage = CLMESSAGE + querytype.ToString("D5") + RESTAILMESSAGE;
            string message = composeTLV(clsndMessage, controllerid, userid, unitid);

            ResultData res = new ResultData();
            string resStr = null;
            RETCODE ret = getRemoteFile(ref resStr, message, clsndMessage, clrvMessage);
            if (ret == RETCODE.success) res.XmlData = resStr;
            res.ErrorCode = (int)ret;
            return res;
        }

        public ResultData getRecorderHistory(int controllerid, int userid, int unitid)
        {
            // Query 15 matches INFOLIST.recorderhistory (13 + 2), which getStructureList rejects.
            int querytype = 15;
            string clsndMessage = CLMESSAGE + querytype.ToString("D5") + CLTAILMESSAGE;
            string clrvMessage = CLMESSAGE + querytype.ToString("D5") + RESTAILMESSAGE;
            string message = composeTLV(clsndMessage, controllerid, userid, unitid);

            ResultData res = new ResultData();
            string resStr = null;
            RETCODE ret = getRemoteFile(ref resStr, message, clsndMessage, clrvMessage);
            if (ret == RETCODE.success) res.XmlData = resStr;
            res.ErrorCode = (int)ret;
            return res;
        }

        public ResultData getBackupRecorder(int controllerid, int userid, int unitid)
        {
            // Query 13 is the number getStructureList derives for backuprecorder (11 + 2). Here it
            // is sent with the caller's IDs and without the 0–64 unit check.
            int querytype = 13;
            string clsndMessage = CLMESSAGE + querytype.ToString("D5") + CLTAILMESSAGE;
            string clrvMessage = CLMESSAGE + querytype.ToString("D5") + RESTAILMESSAGE;
            string message = composeTLV(clsndMessage, controllerid, userid, unitid);

            ResultData res = new ResultData();
            string resStr = null;
            RETCODE ret = getRemoteFile(ref resStr, message, clsndMessage, clrvMessage);
            if (ret == RETCODE.success) res.XmlData = resStr;
            res.ErrorCode = (int)ret;
            return res;
        }

        public ResultData getASR500CameraIDStatus(int controllerid, int userid, int unitid)
        {
            // Query 7 is the number getStructureList derives for INFOLIST.recorder (5 + 2).
            int querytype = 7;
            string clsndMessage = CLMESSAGE + querytype.ToString("D5") + CLTAILMESSAGE;
            string clrvMessage = CLMESSAGE + querytype.ToString("D5") + RESTAILMESSAGE;
            string message = composeTLV(clsndMessage, controllerid, userid, unitid);

            ResultData res = new ResultData();
            string resStr = null;
            RETCODE ret = getRemoteFile(ref resStr, message, clsndMessage, clrvMessage);
            if (ret == RETCODE.success) res.XmlData = resStr;
            res.ErrorCode = (int)ret;
            return res;
        }

        public ResultData getVISVRCameraIDStatus(int controllerid, int userid, int unitid)
        {
            // Sends the same request as getASR500CameraIDStatus: query 7 with three IDs.
            int querytype = 7;
            string clsndMessage = CLMESSAGE + querytype.ToString("D5") + CLTAILMESSAGE;
            string clrvMessage = CLMESSAGE + querytype.ToString("D5") + RESTAILMESSAGE;
            string message = composeTLV(clsndMessage, controllerid, userid, unitid);

            ResultData res = new ResultData();
            string resStr = null;
            RETCODE ret = getRemoteFile(ref resStr, message, clsndMessage, clrvMessage);
            if (ret == RETCODE.success) res.XmlData = resStr;
            res.ErrorCode = (int)ret;
            return res;
        }

        /// <summary>
        /// Fetches one list chosen by an INFOLIST ordinal. It sends the controller and user IDs
        /// stored by getServerInfomation, plus sateliteid for lists that need a unit or sequence
        /// number. Invalid arguments return paramerr without opening a connection.
        /// </summary>
        public ResultData getStructureList(int listname, int sateliteid)
        {
            ResultData res = new ResultData();
            string clsndMessage = null;
            int query_type;
            // Query numbers skip 4, which getMapImage uses. Unit, area and map become 1–3; from
            // monitor on, the ordinal is shifted by 2, so monitor (3) sends 5, camera (4) sends 6
            // and mondevinfo (17) sends 19.
            if (listname < (int)INFOLIST.monitor) {
                query_type = listname + 1;
            }
            else {
                query_type = listname + 2;
            }
            clsndMessage = CLMESSAGE + query_type.ToString("D5") + CLTAILMESSAGE;
            string clrvMessage = CLMESSAGE + query_type.ToString("D5") + RESTAILMESSAGE;
            string message = null;

            // The list decides how many parameters go out: the two IDs alone for global lists, or
            // the two IDs plus sateliteid.
            switch( listname ) {
            case (int)INFOLIST.unit:
            case (int)INFOLIST.area:
            case (int)INFOLIST.monitor:
            case (int)INFOLIST.iprosupportfunc:
            case (int)INFOLIST.operatorinfo:
            case (int)INFOLIST.firealarmunit:
            case (int)INFOLIST.faceMatchingunit:
            case (int)INFOLIST.clientlistinfo:
                message = composeTLV(clsndMessage, this._controllerid, this._userid);
                break;
            case (int)INFOLIST.map:
            case (int)INFOLIST.camera:
            case (int)INFOLIST.recorder:
            case (int)INFOLIST.alarm:
            case (int)INFOLIST.backuprecorder:
                // Unit ids 0 through 64 inclusive are accepted. For example, sateliteid 65 leaves
                // message null and returns paramerr.
                if (sateliteid < UNITID_MIN || UNITID_MAX < sateliteid) {
                    res.ErrorCode = (int)RETCODE.paramerr;
                }
                else {
                    message = composeTLV(clsndMessage, this._controllerid, this._userid, sateliteid);
                }
                break;
            case (int)INFOLIST.sequence:
                // A sequence list takes a SEQUENCE ordinal, so only 0, 1 and 2 pass.
                if (sateliteid < UNITID_MIN || (int)SEQUENCE.grouppreset < sateliteid) {
                    res.ErrorCode = (int)RETCODE.paramerr;
                }
                else {
                    message = composeTLV(clsndMessage, this._controllerid, this._userid, sateliteid);
                }
                break;
            case (int)INFOLIST.mondevinfo:
                // mondevinfo sends sateliteid without a range check.
                message = composeTLV(clsndMessage, this._controllerid, this._userid, sateliteid);
                break;
            // Reached for negative or too-large listnames, and also for devicehealth,
            // latestrecorder and recorderhistory, which have their own methods.
            default:
                res.ErrorCode = (int)RETCODE.paramerr;
                break;
            }

            // message is null only where paramerr was just set, so this early return never touches
            // the network.
            if (message == null) {
                return res;
            }

            string resStr = null;
            RETCODE ret = getRemoteFile(ref resStr, message, clsndMessage, clrvMessage);
            if (ret == RETCODE.success) res.XmlData = resStr;
            res.ErrorCode = (int)ret;
            return res;
        }

        /// <summary>
        /// Downloads a unit's map image with query 4 and writes the raw bytes to filename. Returns
        /// a RETCODE value as an int, 0 on success, rather than a ResultData. It checks the header
        /// and response code like getRemoteFile does, but field by field on raw bytes.
        /// </summary>
        public int getMapImage(int unitid, string filename)
        {
            int querytype = 4;
            string clsndMessage = CLMESSAGE + querytype.ToString("D5") + CLTAILMESSAGE;
            string message = composeTLV(clsndMessage, this._controllerid, this._userid, unitid);

            TcpClient tcp = null;
            StreamWriter sw = null;
            int retcode = 0;
            //
            string recvmsg = clsndMessage.Substring(0, 7);
            recvmsg += "R";
            //
            try {
                tcp = new TcpClient(this._serverip, (int)this._serverport);
                NetworkStream ns = tcp.GetStream();
                // UTF-8 without a byte-order mark, so the first bytes on the wire are the CL
                // header itself.
                UTF8Encoding sjisEnc = new UTF8Encoding(false);
                sw = new StreamWriter(ns, sjisEnc);
                tcp.ReceiveTimeout = TIMEOUT;
                tcp.SendTimeout = TIMEOUT;
                //
                sw.Write(message);
                sw.Flush();
                //
                byte[] remsg = new byte[TYPESIZE];
                try {
                    ns.Read(remsg, 0, TYPESIZE);
                    string str = System.Text.Encoding.UTF8.GetString(remsg);
                    if (str.Equals(recvmsg)) {	// メッセージ名確認(CL~R)
                        ns.Read(remsg, 0, TYPESIZE);		// パケットサイズ
                        // Sizes are hexadecimal text; for example, 00000100 parses to 256.
                        int packsize = Convert.ToInt32(System.Text.Encoding.UTF8.GetString(remsg), 16);
                        ns.Read(remsg, 0, TYPESIZE);
                        // The first record must be the response code tagged P0000000, otherwise
                        // the reply is a formaterr.
                        if (!System.Text.Encoding.UTF8.GetString(remsg).Equals(PARAM1)) {
                            retcode = (int)RETCODE.formaterr;	// 応答フォーマットでエラー
                        }
                        else {
                            ns.Read(remsg, 0, TYPESIZE);		// ParamStrLen
                            // Number of characters in the response-code value; for example,
                            // 00000001 means one hex digit follows.
                            int strlen = Convert.ToInt32(System.Text.Encoding.UTF8.GetString(remsg), 16);
                            byte[] strRemsg = new byte[strlen];
                            ns.Read(strRemsg, 0, strlen);	// Param
                            int resval = Convert.ToInt32(System.Text.Encoding.UTF8.GetString(strRemsg), 16);
                            // A response code of 1 means the server failed. Any other value goes
                            // on to read the image.
                            if (resval == 1) {
                                retcode = (int)RETCODE.servererr;	// サーバ内部でエラー
                            }
                            else {
                                ns.Read(remsg, 0, TYPESIZE);
                                // Unlike the XML queries, the image record is tagged P0000003, not
                                // P0000001.
                                if (!System.Text.Encoding.UTF8.GetString(remsg).Equals(PARAM4)) {
                                    retcode = (int)RETCODE.formaterr;	// 応答フォーマットでエラー
                                }
                                else {
                                    ns.Read(remsg, 0, TYPESIZE);		// ParamStrLen
                                    // Image length in bytes. For example, 00002800 is 10240 bytes,
                                    // which arrives in reads of at most 8192 bytes, such as 8192
                                    // and then 2048.
                                    int datalen = Convert.ToInt32(System.Text.Encoding.UTF8.GetString(remsg), 16);
                                    int sum = 0;
                                    byte[] dataRemsg = new byte[RSIZE];
                                    // The file is created, or truncated if it exists, only after
                                    // every header check has passed. A missing directory throws
                                    // IOException, reported as ioerr, while an access denial
                                    // throws UnauthorizedAccessException, which the outer handler
                                    // reports as othererr.
                                    FileStream fsImg = new FileStream(filename, FileMode.Create, FileAccess.Write);
                                    try {
                                        // Ends when the byte count reaches datalen or at the first
                                        // error. After an error, the bytes already written stay in
                                        // the file.
                                        while (sum < datalen) {
                                            int count = ns.Read(dataRemsg, 0, RSIZE);
                                            // Read returning 0 means the peer closed the
                                            // connection before datalen bytes arrived.
                                            if (count == 0) {
                                                retcode = (int)RETCODE.networkerr;		// ネットワークでエラー
                                                break;
                                            }
                                            try {
                                                fsImg.Write(dataRemsg, 0, count);
                                            }
                                            catch (Exception) {
                                                // A local write failure stops the download with
                                                // ioerr.
                                                retcode = (int)RETCODE.ioerr;		// ローカルの書き込みに失敗
                                                break;
                                            }
                                            sum += count;
                                        }
                                    }
                                    finally {
                                        // Closing in finally releases the file handle on every
                                        // exit from the loop, including both break paths.
                                        if (fsImg != null) {
                                            ((IDisposable)fsImg).Dispose();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else {
                        // The reply header did not echo this request's query number.
                        retcode = (int)RETCODE.mismatcherr;		// メッセージ不一致エラー
                    }
                }
                catch (SocketException) {
                    retcode = (int)RETCODE.networkerr;		// ネットワークでエラー
                }
                catch (IOException e) {
                    // NetworkStream wraps socket failures and receive timeouts in an IOException
                    // whose inner exception is a SocketException; those become networkerr. Other
                    // IOExceptions, such as those from the file, become ioerr.
                    if (e.InnerException == null) {
                        retcode = (int)RETCODE.ioerr;	// ローカルの書き込みに失敗
                    }
                    else if (e.InnerException.GetType() == typeof(SocketException)) {
                        retcode = (int)RETCODE.networkerr;		// ネットワークでエラー
                    }
                    else {
                        retcode = (int)RETCODE.ioerr;	// ローカルの読み込みに失敗
                    }
                }
            }
            catch (SocketException) {	// ネットワークでエラー
                // Reached when the TcpClient constructor cannot resolve or connect to the server.
                // Any other exception outside the inner try becomes othererr.
                retcode = (int)RETCODE.networkerr;
            }
            catch (Exception) {
                // ソケット送信に失敗
                retcode = (int)RETCODE.othererr;
            }
            // Runs after every outcome because every exception is caught above. Closing the writer
            // also closes the network stream before the client itself is closed.
            if (sw != null) {
                sw.Close();
            }
            if (tcp != null) {
                tcp.Close();
                tcp = null;
            }
            return retcode;
        }

        /// <summary>
        /// ライブラリバージョン、ライブラリ生成日時文字列を取得
        /// </summary>
        /// <returns>ライブラリのバージョンと生成日時文字列</returns>
        public string getInfo
        {
            // Reports the product version and last-write time of the assembly file that contains
            // this class, as key=value pairs on CRLF-terminated lines.
            get
            {
                string info;
                try
                {
                    System.Diagnostics.FileVersionInfo verInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    // GetLastWriteTime returns local time, so the fields below are local.
                    System.DateTime filelastdate = System.IO.File.GetLastWriteTime(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    // Each field is zero-padded; for example, a month of 3 gives MM=03 and a
                    // minute of 7 gives mm=07.
                    info = "Version=" + verInfo.ProductVersion + "\r\n" +
                        "YYYY=" + string.Format("{0,0:D4}", filelastdate.Year) + "\r\n" +
                        "MM=" + string.Format("{0,0:D2}", filelastdate.Month) + "\r\n" +
                        "DD=" + string.Format("{0,0:D2}", filelastdate.Day) + "\r\n" +
                        "hh=" + string.Format("{0,0:D2}", filelastdate.Hour) + "\r\n" +
                        "mm=" + string.Format("{0,0:D2}", filelastdate.Minute) + "\r\n" +
                        "ss=" + string.Format("{0,0:D2}", filelastdate.Second) + "\r\n";
                }
                catch (Exception)
                {
                    // Any failure while reading the version or file time yields null instead of a
                    // partial string.
                    info = null;
                }
                return info;
            }
        }

        // ASM-970 / ASR-500 運用情報ユーザーID・パスワードの暗号化
        public void EncryptOpeInfo(ref ResultData pResultData)
        {
            // A null result, or a null XmlData below, leaves everything unchanged.
            if (pResultData == null) return;

            if (pResultData.XmlData != null) {
                // XmlData must be well-formed XML. Parse throws XmlException here, outside any
                // try, so a malformed reply reaches the caller as an exception.
                System.Xml.Linq.XElement xmlDoc = System.Xml.Linq.XElement.Parse(pResultData.XmlData);
                // Descendants does not include the root element, so a root named Operator is not
                // processed.
                var find_elements = from el in xmlDoc.Descendants("Operator")
                                    select el;

                foreach (System.Xml.Linq.XElement element in find_elements) {
                    // Errors are swallowed per element, so one bad Operator element does not stop
                    // the others.
                    try {
                        // A missing attribute reads as null. toDESStr leaves null as it is, and
                        // SetAttributeValue with null removes the attribute, so absent attributes
                        // stay absent.
                        string userbuff = (string)element.Attribute("OperatorID");
                        string passbuff = (string)element.Attribute("OperatorPswd");
                        string aumuserbuff = (string)element.Attribute("ASMUser");
                        string aumpassbuff = (string)element.Attribute("ASMPswd");
                        // These bytes serve as both DES key and IV, so the decrypt methods must
                        // use the same bytes. DES takes exactly 8 bytes, and any other length
                        // makes toDESStr blank the value.
                        byte[] keyData = System.Text.Encoding.UTF8.GetBytes("CHANGEME");
                        // An empty attribute is still encrypted, becoming a 12-character Base64
                        // string.
                        toDESStr(ref userbuff, keyData);
                        toDESStr(ref passbuff, keyData);
                        toDESStr(ref aumuserbuff, keyData);
                        toDESStr(ref aumpassbuff, keyData);
                        element.SetAttributeValue("OperatorID", userbuff);
                        element.SetAttributeValue("OperatorPswd", passbuff);
                        element.SetAttributeValue("ASMUser", aumuserbuff);
                        element.SetAttributeValue("ASMPswd", aumpassbuff);
                    }
                    catch {
                    }
                }

                // The edited tree replaces XmlData without indentation. Nothing marks values as
                // already encrypted, so a second call encrypts them again and then needs a second
                // decrypt.
                pResultData.XmlData = xmlDoc.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);

                xmlDoc = null;
            }
        }

        // ASM-970 / ASR-500 運用情報ユーザーID・パスワードの復号化
        public void DecryptOpeInfo(ref ResultData pResultData)
        {
            if (pResultData == null) return;

            if (pResultData.XmlData != null) {
                // Uses the same parsing, element selection and per-element error handling as
                // EncryptOpeInfo, in the reverse direction.
                System.Xml.Linq.XElement xmlDoc = System.Xml.Linq.XElement.Parse(pResultData.XmlData);
                var find_elements = from el in xmlDoc.Descendants("Operator")
                                    select el;

                foreach (System.Xml.Linq.XElement element in find_elements) {
                    try {
                        string userbuff = (string)element.Attribute("OperatorID");
                        string passbuff = (string)element.Attribute("OperatorPswd");
                        string aumuserbuff = (string)element.Attribute("ASMUser");
                        string aumpassbuff = (string)element.Attribute("ASMPswd");
                        byte[] keyData = System.Text.Encoding.UTF8.GetBytes("CHANGEME");
                        // A value that is not valid Base64, or does not decrypt with this key,
                        // becomes an empty string, so decrypting values that were never encrypted
                        // blanks them.
                        fromDESStr(ref userbuff, keyData);
                        fromDESStr(ref passbuff, keyData);
                        fromDESStr(ref aumuserbuff, keyData);
                        fromDESStr(ref aumpassbuff, keyData);
                        element.SetAttributeValue("OperatorID", userbuff);
                        element.SetAttributeValue("OperatorPswd", passbuff);
                        element.SetAttributeValue("ASMUser", aumuserbuff);
                        element.SetAttributeValue("ASMPswd", aumpassbuff);
                    }
                    catch {
                    }
                }

                // Written back without indentation, as in EncryptOpeInfo.
                pResultData.XmlData = xmlDoc.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);

                xmlDoc = null;
            }
        }

        // ASM-970 / ASR-500 運用情報ユーザーID・パスワードの暗号化
        public void EncryptUserAndPasswd(ref ResultData pResultData, string targetColumn)
        {
            if (pResultData == null) return;

            if (pResultData.XmlData != null) {
                System.Xml.Linq.XElement xmlDoc = System.Xml.Linq.XElement.Parse(pResultData.XmlData);
                // targetColumn names the elements to process. Unlike the Operator methods, only
                // their Username and Password attributes are changed.
                var find_elements = from el in xmlDoc.Descendants(targetColumn)
                                    select el;

                foreach (System.Xml.Linq.XElement element in find_elements) {
                    try {
                        string userbuff = (string)element.Attribute("Username");
                        string passbuff = (string)element.Attribute("Password");
                        // The key and IV bytes must match those used in DecryptUserAndPasswd.
                        byte[] keyData = System.Text.Encoding.UTF8.GetBytes("CHANGEME");
                        toDESStr(ref userbuff, keyData);
                        toDESStr(ref passbuff, keyData);
                        element.SetAttributeValue("Username", userbuff);
                        element.SetAttributeValue("Password", passbuff);
                    }
                    catch {
                    }
                }

                pResultData.XmlData = xmlDoc.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);

                xmlDoc = null;
            }
        }

        // ASM-970 / ASR-500 運用情報ユーザーID・パスワードの復号化
        public void DecryptUserAndPasswd(ref ResultData pResultData, string targetColumn)
        {
            if (pResultData == null) return;

            if (pResultData.XmlData != null) {
                System.Xml.Linq.XElement xmlDoc = System.Xml.Linq.XElement.Parse(pResultData.XmlData);
                // Reverses EncryptUserAndPasswd for the same targetColumn elements.
                var find_elements = from el in xmlDoc.Descendants(targetColumn)
                                    select el;

                foreach (System.Xml.Linq.XElement element in find_elements) {
                    try {
                        string userbuff = (string)element.Attribute("Username");
                        string passbuff = (string)element.Attribute("Password");
                        byte[] keyData = System.Text.Encoding.UTF8.GetBytes("CHANGEME");
                        // Values that cannot be decrypted become empty, as in DecryptOpeInfo.
                        fromDESStr(ref userbuff, keyData);
                        fromDESStr(ref passbuff, keyData);
                        element.SetAttributeValue("Username", userbuff);
                        element.SetAttributeValue("Password", passbuff);
                    }
                    catch {
                    }
                }

                pResultData.XmlData = xmlDoc.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);

                xmlDoc = null;
            }
        }

        // 文字列のBase64デコード
        public void fromBase64Str(ref string strOrigin)
        {
            // Null and empty strings are left untouched. Invalid Base64 is also left unchanged,
            // whereas fromDESStr blanks a value it cannot decode. Decoded bytes are read as ASCII,
            // so any byte above 127 becomes ?.
            if (!string.IsNullOrEmpty(strOrigin)) {
                try {
                    //array byte from base64String
                    byte[] base64ByteArray = Convert.FromBase64String(strOrigin);
                    //decode byte array to ascii
                    strOrigin = Encoding.ASCII.GetString(base64ByteArray);
                }
                catch {
                }
            }
        }

        // 文字列のBase64エンコード
        public void toBase64Str(ref string strOrigin)
        {
            // Encodes the ASCII bytes of the string, so any non-ASCII character is sent as ? and
            // cannot be restored by fromBase64Str.
            if (!string.IsNullOrEmpty(strOrigin)) {
                try {
                    //array byte from string
                    byte[] stringByteArray = Encoding.ASCII.GetBytes(strOrigin);
                    //encode byte array to base64string
                    strOrigin = Convert.ToBase64String(stringByteArray);
                }
                catch {
                }
            }
        }

        // 文字列の復号化(DES)
        public void fromDESStr(ref string strOrigin, byte[] Key)
        {
            // Null and empty input are returned unchanged.
            if (!string.IsNullOrEmpty(strOrigin)) {
                try {
                    // Base64文字列をByte型配列に変換
                    byte[] base64ByteArray = Convert.FromBase64String(strOrigin);

                    // DESオブジェクトを作成
                    System.Security.Cryptography.DESCryptoServiceProvider desCSP = new System.Security.Cryptography.DESCryptoServiceProvider();
                    // The key doubles as the IV, and the provider's defaults of CBC mode with
                    // PKCS7 padding apply. A key that is not 8 bytes throws on this setter and
                    // ends in the catch.
                    desCSP.Key = Key;
                    desCSP.IV = Key;

                    // 暗号化解除用オブジェクト
                    System.Security.Cryptography.ICryptoTransform decryptor = desCSP.CreateDecryptor();

                    // 復号化
                    byte[] decryptDesByteArray = decryptor.TransformFinalBlock(base64ByteArray, 0, base64ByteArray.Length);

                    // リソースを開放
                    decryptor.Dispose();

                    // UTF8文字列にして返す
                    strOrigin = Encoding.UTF8.GetString(decryptDesByteArray);
                }
                catch {
                    // Any failure, from bad Base64 to a wrong key or bad padding, replaces the
                    // value with an empty string.
                    strOrigin = string.Empty;
                }
            }
        }

        // 文字列の暗号化(DES)
        public void toDESStr(ref string strOrigin, byte[] Key)
        {
            // Only null is skipped; an empty string is still encrypted to one padded block.
            if (strOrigin != null) {
                try {
                    // DESオブジェクトを作成
                    System.Security.Cryptography.DESCryptoServiceProvider desCSP = new System.Security.Cryptography.DESCryptoServiceProvider();
                    // Because the IV equals the key, the same input always encrypts to the same
                    // text. PKCS7 rounds up to 8-byte blocks: 5 UTF-8 bytes give 8 cipher bytes
                    // and 12 Base64 characters, while exactly 8 bytes gain a whole padding block,
                    // giving 16 bytes and 24 characters.
                    desCSP.Key = Key;
                    desCSP.IV = Key;

                    // バイト配列に変換
                    byte[] byteMessage = Encoding.UTF8.GetBytes(strOrigin);

                    // 暗号化ツールを生成
                    System.Security.Cryptography.ICryptoTransform encryptor = desCSP.CreateEncryptor();

                    // 暗号化実施
                    byte[] encryptDesByteArray = encryptor.TransformFinalBlock(byteMessage, 0, byteMessage.Length);

                    // リソースを開放
                    encryptor.Dispose();

                    // Base64文字列にして返す
                    strOrigin = Convert.ToBase64String(encryptDesByteArray);
                }
                catch {
                    // Any failure, such as a key of the wrong length, blanks the value.
                    strOrigin = string.Empty;
                }
            }
        }



        // TLV構造を作る関数
        private string composeTLV(string type, params int[] data)
        {
            // Builds the type, then a total length, then records; each record is a P000000n tag,
            // an 8-digit hex length and the decimal value. For type CL00001S with data 3 and 12,
            // the records are P0000000000000013 (17 characters) and P00000010000000212 (18
            // characters). That is 35 characters in all, giving CL00001S00000023 followed by both
            // records.
            string retStr = type;
            // tmp starts null, and string concatenation treats null as empty, so the first += just
            // starts the text.
            string tmp = null;
            for (int i = 0; i < data.Length; i++) {
                // The index is appended as one character, so tags stay 8 characters wide only for
                // indexes 0–9; the callers here send at most 3 values.
                tmp += "P000000";
                tmp += i.ToString();
                string str = data[i].ToString();
                // An int's decimal text is never empty, so every record gets its length field.
                if (!String.IsNullOrEmpty(str)) {
                    tmp += string.Format("{0, 0:X8}", str.Length);
                }
                tmp += str;
            }
            // With no data, the message is the bare type header with no length field.
            if (!String.IsNullOrEmpty(tmp)) {
                retStr += String.Format("{0, 0:X8}", tmp.Length);
                retStr += tmp;
            }

            return retStr;
        }

        // TCP接続を立ててサーバ情報を受け取る
        private RETCODE getRemoteFile(ref string resStr, string message, string clmessage, string resmessage)
        {
            // Sends one request and reads one reply on a new connection, returning the XML text
            // through resStr and the outcome as a RETCODE. After the 8-character header the reply
            // has 8 hex digits of packet size, then a packet of P0000000, code length, code,
            // P0000001, data length and data.
            TcpClient tcp = null;
            StreamReader sr = null;
            StreamWriter sw = null;
            //
            string temp = clmessage.Substring(0, 7);
            temp += "R";
            //
            RETCODE ret = RETCODE.success;
            try {
                tcp = new TcpClient(this._serverip, (int)this._serverport);
                NetworkStream ns = tcp.GetStream();
                // Reader and writer share one NetworkStream. The writer uses UTF-8 without a
                // byte-order mark, so the first bytes sent are the CL header.
                sr = new StreamReader(ns, Encoding.UTF8);
                UTF8Encoding sjisEnc = new UTF8Encoding(false);
                sw = new StreamWriter(ns, sjisEnc);
                tcp.ReceiveTimeout = TIMEOUT;
                tcp.SendTimeout = TIMEOUT;
                //
                sw.Write(message);
                sw.Flush();
                //
                char[] remsg = new char[TYPESIZE];
                try {
                    // Fields are read through the StreamReader here, so sizes count decoded
                    // characters rather than bytes.
                    sr.Read(remsg, 0, TYPESIZE);
                    string str = new string(remsg);
                    if (str.Equals(temp)) { // メッセージ名確認(CL~R)
                        sr.Read(remsg, 0, TYPESIZE);		// パケットサイズ
                        int packsize = Convert.ToInt32(new String(remsg), 16);
                        // The buffer starts full of NUL characters. If the peer closes early, the
                        // unread tail stays NUL and is trimmed from the data later.
                        char[] strMessage = Enumerable.Repeat('\0', packsize).ToArray();
                        int len = 0;
                        int size = 0;
                        //
                        // パケットサイズ分読み込む
                        while (size < packsize) {
                            len = sr.Read(strMessage, 0 + size, packsize - size);
                            size += len;
                            if (len == 0) {
                                break;
                            }
                        }
                        var res = new string(strMessage);
                        //
                        int paramlen = 0;
                        // Worked layout: P0000000 00000001 0 P0000001 00000004 <a/> gives paramlen
                        // 1 and code 0. The data tag then sits at index 17, its length at 25–32,
                        // and the four data characters start at 33.
                        if (res.Substring(0, 8).Equals(PARAM1)) {				// レスポンスコード(PARAM1)
                            paramlen = Convert.ToInt32(res.Substring(8, 8), 16);
                            // Code 1 is a server-side error; any other code counts as success.
                            if (Convert.ToInt32(res.Substring(16, paramlen), 16) == 1) {
                                resStr = null;
                                ret = RETCODE.servererr;	// サーバ内部でエラー
                            }
                        }
                        else {
                            resStr = null;
                            ret = RETCODE.formaterr;	// 応答フォーマットでエラー
                        }
                        // The data record is parsed even after a servererr, so resStr may hold
                        // text while ret is not success; the callers ignore resStr in that case.
                        // If the PARAM1 check failed, paramlen stays 0 and the tag is looked for
                        // at offset 16.
                        if (res.Substring(16 + paramlen, 8).Equals(PARAM2)) {	// データサイズ(PARAM2)
                            int strlen = Convert.ToInt32(res.Substring(24 + paramlen, 8), 16);
                            // A length pointing past the packet throws
                            // ArgumentOutOfRangeException, and non-hex length text throws
                            // FormatException. The outer catch turns both into othererr.
                            resStr = res.Substring(32 + paramlen, strlen);
                            resStr = resStr.TrimEnd('\0');
                        }
                        else {
                            resStr = null;
                            ret = RETCODE.formaterr;	// 応答フォーマットでエラー
                        }
                        strMessage = null;
                    }
                    else {
                        resStr = null;
                        ret = RETCODE.mismatcherr;		// メッセージ不一致エラー
                    }
                    remsg = null;
                }
                catch (SocketException) {
                    // A SocketException or IOException while reading, including a receive timeout,
                    // is a networkerr.
                    resStr = null;
                    ret = RETCODE.networkerr;		// ネットワークでエラー
                }
                catch (IOException) {
                    resStr = null;
                    ret = RETCODE.networkerr;		// ネットワークでエラー
                }
            }
            catch (SocketException) {	// ネットワークでエラー
                // Connect failures from the TcpClient constructor end here.
                resStr = null;
                ret = RETCODE.networkerr;
            }
            catch (Exception) {
                // Anything else, including parse errors in the reply, becomes othererr with resStr
                // null.
                resStr = null;
                ret = RETCODE.othererr;
            }
            // Cleanup runs on every path because all exceptions are caught above. The reader is
            // closed first, which also closes the stream it shares with the writer.
            if (sr != null) {
                sr.Close();
                sr = null;
            }
            if (sw != null) {
                sw.Close();
                sw = null;
            }
            if (tcp != null) {
                tcp.Close();
                tcp = null;
            }
            return ret;
        }
    }
}
