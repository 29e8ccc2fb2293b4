/*
 * Resolves a host name to one IPv4 address string, waiting no longer than a given timeout. Text
 * that already parses as an IP address is returned in normalized form without a DNS query.
 * Otherwise an asynchronous DNS lookup is started, and the caller waits on a ManualResetEvent held
 * in a ResolveState shared with the callback. Both sides lock that state and check fTimeout, so
 * whichever side finishes last closes the event. If the wait timed out, the late callback closes
 * it; otherwise the caller does.
 */
using System;
using System.Net;
using System.Threading;
using System.Diagnostics;

namespace CALRIVEX.Lib.ResolveHost
{
    /// <summary>
    /// ホスト名をIPAddressに解決するクラスを表します。
    /// </summary>
    public class ClsResolveHostName
    {
        /// <summary>
        /// Finishedシグナルを立てます。
        /// </summary>
        /// <param name="ar">非同期操作の状態を表す IAsyncResultを参照してください。</param>
        private void GetHostEntryCallback(IAsyncResult ar)
        {
            // The state object passed as the last argument to BeginGetHostEntry comes back here;
            // it is the same instance the caller waits on.
            ResolveState rs = (ResolveState)ar.AsyncState;

            // This lock pairs with the one in the timeout branch, so fTimeout cannot change
            // between the check below and the cleanup.
            lock (rs)
            try
            {
                // While the caller still waits, the result is stored and the caller is woken; once
                // it has given up, nobody reads the result, so the event is closed here instead.
                if (!rs.fTimeout)
                {
                    rs.IPs = Dns.EndGetHostEntry(ar);
                    rs.FinishedEvent.Set();
                }
                else
                {
                    rs.FinishedEvent.Close();
                    rs.DeleteEvent();
                    rs = null;
                }
            }
            catch (Exception)
            {
                // If EndGetHostEntry throws, IPs stays unset, but the waiting caller is still
                // woken, or after a timeout the event is still closed.
                try
                {
                    if (!rs.fTimeout)
                    {
                        rs.FinishedEvent.Set();
                    }
                    else
                    {
                        rs.FinishedEvent.Close();
                        rs.DeleteEvent();
                        rs = null;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 入力したホスト名をIPAddressに解決し、
        /// 出力パラメータにIPAddressの文字列を出力します。
        /// </summary>
        /// <param name="hostName">解決するホスト名を入力します。</param>
        /// <param name="timeoutMsec">Timeout時間を入力します。</param>
        /// <param name="strIPA">IPAddressの文字列が出力されます。</param>
        /// <returns>ホスト名が解決した場合にtrueを返します。</returns>
        public bool ResolveHostName(string hostName, int timeoutMsec, ref string strIPA)
        {
            // Null or empty input returns false at once and leaves strIPA as the caller passed it.
            if (string.IsNullOrEmpty(hostName))
            {
                return false;
            }
            strIPA = "";
            ResolveState rs;


            // hostNameがIPAddress形式なら、戻り値にIPAddressを設定して終了します。
            try
            {
                IPAddress tmpIPA = IPAddress.Parse(hostName);
                strIPA = tmpIPA.ToString();
                DbgPrint("hostname IP=" + strIPA);
                return true;
            }
            catch (Exception)
            {

            }

            // ここからホスト名のIPAddressへの解決を試みます。
            try
            {
                rs = new ResolveState(hostName);
                DbgPrint("nonsync reseting event");
                rs.FinishedEvent.Reset();
                DbgPrint("Dns BeginHostIP "+ DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff"));
                Dns.BeginGetHostEntry(rs.host, new AsyncCallback(this.GetHostEntryCallback), rs);
                DbgPrint("Async called & waiting response...");
                // Returns true only if the callback signals within timeoutMsec milliseconds.
                if (rs.FinishedEvent.WaitOne(timeoutMsec, false))
                {
                    DbgPrint("nonsync Catched Event!");
                    DbgPrint( "Dns BeginHostIP "+ DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff"));
                    rs.FinishedEvent.Close();
                    rs.DeleteEvent();
                    // Only the first InterNetwork (IPv4) address is returned, so a host that
                    // resolves only to IPv6 addresses ends with false.
                    foreach (IPAddress addr in rs.IPs.AddressList)
                    {
                        if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            strIPA = addr.ToString();
                            rs = null;
                            return true;
                        }
                    }
                    rs = null;
                }
                else
                {
                    DbgPrint("Timeout.");
                    // If the callback signaled in the gap after the wait expired, the event is
                    // already set and is closed here. Otherwise fTimeout tells the later callback
                    // to close it.
                    lock (rs)
                    {
                        if (rs.FinishedEvent.WaitOne(0, false))
                        {
                            rs.FinishedEvent.Close();
                            rs.DeleteEvent();
                        }
                        else
                        {
                            rs.fTimeout = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                rs = null;
            }
            // Reached after a timeout, when no IPv4 address is found, or after any exception in
            // the lookup path.
            return false;
        }


        /// <summary>
        /// デバッグプリントを行います。
        /// </summary>
        /// <param name="strMes">プリントメッセージ</param>
        [Conditional("DEBUG")]
        private void DbgPrint(string strMes)
        {
            // Because of the Conditional attribute, calls to this method and their argument
            // expressions are compiled out unless DEBUG is defined.
            string strPutDbg = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " " + strMes;
        }

    }



    /// <summary>
    /// 名前解決の状態を保持するクラスを表します。
    /// </summary>
    public class ResolveState
    {
        /// <summary>
        /// ホスト名を取得または設定します。
        /// </summary>
        public string host
        {
            get
            {
                return hostName;
            }
            set
            {
                hostName = value;
            }
        }

        /// <summary>
        /// 名前解決の完了状態を取得します。
        /// </summary>
        public ManualResetEvent FinishedEvent
        {
            get
            {
                return _FinishedEvent;
            }
        }

        /// <summary>
        /// 名前解決したIPAddressを取得または設定します。
        /// </summary>
        public IPHostEntry IPs
        {
            get
            {
                return resolvedIPs;
            }
            set
            {
                resolvedIPs = value;
            }
        }

        /// <summary>
        /// Timeout状態を取得または設定します。
        /// </summary>
        public bool fTimeout { get; set; }

        /// <summary>
        /// 名前解決の状態を初期化します。
        /// </summary>
        /// <param name="host">ホスト名を入力します。</param>
        public ResolveState(string host)
        {
            hostName = host;
            fTimeout = false;
            // The event starts unsignaled, so WaitOne blocks until the callback calls Set.
            _FinishedEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// WaithoneのEventを作って更に生成元でイベントを解放できないので
        /// それを担う最後の処理
        /// </summary>
        public void DeleteEvent()
        {
            // Called only after the event has been closed, so FinishedEvent returns null from then
            // on.
            _FinishedEvent = null;
        }

        private ManualResetEvent _FinishedEvent;
        private string hostName;
        private IPHostEntry resolvedIPs;
    }
}
