/*
 * Decodes CGI-style request strings that ClsCGIReception delivers for one monitor window, and
 * hands the results to subscribers as typed settings through events. A received string goes from
 * myCGIRecp_MyRecved to opeStringMain, which takes a lock shared by every instance. divString then
 * cuts out the '/cgi-bin/' part, and the text goes to opeLive, opePlay, opeAVMD or opeSyncPlay
 * according to the command name it contains. Each of these splits the query with deciphermentCGI
 * and drops the whole request through chkCGI unless every key contains a name from that command's
 * parameter list. It then collects values per monitor, using the digits in each key, into
 * dictionaries keyed by zero-based monitor index, and raises the events once the loop ends. The
 * reception object is created in the constructor, started by CGIServerStart and released by
 * CGIServerStop, after which the members that forward to it cannot be used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using CALRIVEX.monitor.ImageWindow;

using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.Lib.RemoteTransObject;

namespace CALRIVEX.monitor
{
    /// <summary>
    /// Each instance owns one ClsCGIReception and one log writer, both built for the monitor window
    /// number passed to the constructor. Subscribers get dictionaries keyed by monitor index, where
    /// key digit 1 maps to index 0.
    /// </summary>
    public class ClsCGIDecode
    {
        #region Const
        /// <summary>
        /// The position of each name is what opeLive switches on, so inserting or reordering
        /// entries changes which case handles a key. Keys are matched with Contains, and the first
        /// entry found inside the key wins. deciphermentCGI also reads entries 8 and 9 as the
        /// Base64-encoded fields.
        /// </summary>
        private static string[] LiveParam = {"SCREEN", "PATTERN", "POS", "PORT", "VCODEC", "RESOLUTION", "FRATE", "CATEGORY", "USR", "PASSWD", "TITLE", "SRN_ID", "DISPINFO", "ALARM", "AUDIO", "MODEL", "HEALTH", "INETMODE", "STREAM", "PAGE", "TOUR", "SELCOLOR"};
        /// <summary>
        /// Matched the same way as LiveParam, first substring hit wins. This is why "TIMEF" must
        /// stay ahead of "TIME": a key TIMEF1 stops at index 3, which opePlay ignores, instead of
        /// falling through to the TIME case at index 4.
        /// </summary>
        private static string[] PlayParam = { "PB_POS", "PORT", "PLAYCMD", "TIMEF", "TIME", "BASECH", "RATE", "STEP", "SDBACKUP", "SRN_ID", "TITLE", "DISPINFO", "USR", "PASSWD", "ALARM", "AUDIO", "MODEL", "PAGE", "TOUR"};
        /// <summary>
        /// Index 0 gives the channel, indexes 1 to 5 fill det[0] to det[4], and PAGE is accepted by
        /// chkCGI but has no case in opeAVMD.
        /// </summary>
        private static string[] AVMDParam = { "ch", "det1", "det2", "det3", "det4", "det5", "PAGE" };
        /// <summary>
        /// Only the first two names carry data in opeSyncPlay. PAGE just lets a request that
        /// includes it pass chkCGI.
        /// </summary>
        private static string[] SyncParam = { "targetmon", "SYNCPLAY", "PAGE" };

        /// <summary>
        /// The VCODEC value is compared with these in a C# switch, which is an exact,
        /// case-sensitive match. Any other text leaves StreamFormat at whatever a new
        /// ClsPSAPISetting holds.
        /// </summary>
        private const string STR_JPEG = "JPEG";
        private const string STR_MPEG4 = "MPEG-4";
        private const string STR_H264 = "H264";
        private const string STR_H265 = "H265";
        #endregion

        #region Event

        /// <summary>
        /// All events except CGIErrorEvent are raised from inside the syncObject lock. A handler
        /// that blocks therefore delays decoding for every ClsCGIDecode instance, not just this
        /// one.
        /// </summary>
        public event MyErrorHandler CGIErrorEvent;
        public event MyPSAPISetHandler PSAPISettingEvent;
        public event MyMonitorSetHandler MonDivEvent;
        public event MyMonitorInfoHandler MonInfoEvent;
        public event MySyncPlayInfoHandler SyncPlayInfoEvent;
        public event MyAVMDInfoHandler AVMDInfoEvent;
        public event MyMonitorOffHandler MonitorOffEvent;
        public event MyAudioHandler AudioEvent;
        public event MyTourStatusHandler TourStatusEvent;
        public event MyMonSelDispHandler MonSelDispEvent;
        #endregion

        #region field
        /// <summary>
        /// Every writeLog call goes through this writer, which is created with the same window
        /// number as the reception object.
        /// </summary>
        private ClsOutputLog OutputLog;
        /// <summary>
        /// Holds the socket side. CGIServerStop sets it to null, so every property and method that
        /// forwards to it throws NullReferenceException afterward.
        /// </summary>
        private ClsCGIReception myCGIRecp;
        #endregion
        /// <summary>
        /// Static, so one lock serialises decoding across all instances, each of which has its own
        /// reception object.
        /// </summary>
        private static object syncObject = new object();
        public const string Asr500Name = "ASR500";
        /// <summary>
        /// getDeviceType returns this in place of a deviceType member when the model contains
        /// Asr500Name. opePlay's filter lists it explicitly so that it is accepted.
        /// </summary>
        private const int DEVICE_TYPE_ASR500 = 500;
        public const string VISvrName = "VideoInsight";
        /// <summary>
        /// Returned by getDeviceType when the model contains VISvrName, and accepted by opePlay's
        /// filter the same way as DEVICE_TYPE_ASR500.
        /// </summary>
        private const int DEVICE_TYPE_VISVR = 600;

        /// <summary>
        /// divString searches for this prefix. A received string without it is rejected before any
        /// command matching.
        /// </summary>
        private string CGISTART
        {
            get { return "/cgi-bin/"; }
        }

        /// <summary>
        /// This and the next two properties forward straight to myCGIRecp, so they are only valid
        /// between construction and CGIServerStop.
        /// </summary>
        public int CGIServerPortNum
        {
            get { return myCGIRecp.PortNum; }
            set { myCGIRecp.PortNum = value; }
        }

        public string CGIServerIPAddress
        {
            get { return myCGIRecp.IPAddr; }
            set { myCGIRecp.IPAddr = value; }
        }

        public string CGIServerLocalIPA
        {
            get { return myCGIRecp.localAddr; }
            set { myCGIRecp.localAddr = value; }
        }

        /// <summary>
        /// setPlayState stores any string it is given; it does not check the value against this
        /// list.
        /// </summary>
        public string[] CGIPLAYStatus = { "LIVE", "PLAYBACK", "REVERSE", "PAUSE", "FF", "REW", "STOP" };

        /// <summary>
        /// getDeviceType tests these arrays in a fixed order: Encorder, Recorder, NDR, HD3xxNW,
        /// NXSeries, EXACQs, VISVR. It uses Contains, so a model text holding tokens from two
        /// groups gets the type of the earlier group.
        /// </summary>
        private string[] Encorder = { "GXE5", "NT3"};
        private string[] Recorder = { "HD6", "HD7"};
        private string[] NDR = {"ND", "NV"};
        private string[] HD3xxNW = { "HD3" };
        private string[] EXACQs = { Asr500Name };
        private string[] VISVR = { VISvrName };
        private string[] NXSeries = { "NX4" };

        /// <summary>
        /// Construct
        /// </summary>
        public ClsCGIDecode(int monitorWindowNumber = 0)
        {
            // Both helpers get the same window number, so log output and reception belong to the
            // same monitor window.
            OutputLog = new ClsOutputLog(monitorWindowNumber);
            myCGIRecp = new ClsCGIReception(monitorWindowNumber);

            // The handlers are attached here, before Start can be called, so no string received
            // after start is missed.
            myCGIRecp.MyRecved += new MyRecvHandler(myCGIRecp_MyRecved);
            myCGIRecp.OnError += new MyErrorHandler(myCGIRecp_OnError);
        }

        /// <summary>
        /// Passes reception errors on unchanged, keeping the original sender. Nothing happens if no
        /// one subscribes.
        /// </summary>
        private void myCGIRecp_OnError(object sender, EventObj sendMes)
        {
            if (CGIErrorEvent != null)
                CGIErrorEvent(sender, sendMes);
        }

        /// <summary>
        /// CGI Receive
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="RecvCGI"></param>
        private void myCGIRecp_MyRecved(object sender, string RecvCGI)
        {
            writeLog("[CALL-CGIDecode]myCGIRecp_MyRecved", LogLevel.DEBUG);
            // Runs on whatever thread ClsCGIReception raises MyRecved from. The lock inside
            // opeStringMain is what keeps concurrent strings from interleaving.
            opeStringMain(RecvCGI);
        }

        /// <summary>
        /// サーバーの起動
        /// </summary>
        /// <returns></returns>
        public void CGIServerStart()
        {
            writeLog("[CALL-CGIDecode]CGIServerStart", LogLevel.DEBUG);
            // Only valid while myCGIRecp exists. After CGIServerStop it is null, so an instance
            // cannot be started again.
            myCGIRecp.Start();
        }

        /// <summary>
        /// サーバー停止
        /// </summary>
        public void CGIServerStop()
        {
            writeLog("[CALL-CGIDecode]CGIServerStop", LogLevel.DEBUG);
            // The handlers are detached before stop(), so data that arrives while the server shuts
            // down is no longer decoded or forwarded as errors.
            myCGIRecp.MyRecved -= new MyRecvHandler(myCGIRecp_MyRecved);
            myCGIRecp.OnError -= new MyErrorHandler(myCGIRecp_OnError);
            myCGIRecp.stop();
            // From here on, every member that touches myCGIRecp throws NullReferenceException.
            myCGIRecp = null;

        }

        public void setPlayState(int viewNum, string State)
        {
            // viewNum indexes MonStatus on the reception object directly, and no range check is
            // done here.
            myCGIRecp.MonStatus[viewNum] = State;
        }

        public string getPlayState(int viewNum)
        {
            return myCGIRecp.MonStatus[viewNum];
        }
        /// <summary>
        /// Reads and writes the division info kept on the reception object. Like the port and
        /// address properties, it fails after CGIServerStop.
        /// </summary>
        public clsCGIParts MonDivInfo
        {
            get { return myCGIRecp.MonDivInfo; }
            set { myCGIRecp.MonDivInfo = value; }
        }

        /// <summary>
        /// CGIからコマンドの切り出し？
        /// </summary>
        /// <param name="strCGI"></param>
        private void opeStringMain(string strCGI)
        {
            writeLog("[CALL-CGIDecode]opeStringMain", LogLevel.DEBUG);

            // Holding the static lock for the whole parse means one string is fully decoded, and
            // its events are raised, before the next one starts.
            lock (syncObject)
            {
                opeStringMainProc(strCGI);
            }
        }

        /// <summary>
        /// CGI文字列の解析→切り分け
        /// </summary>
        /// <param name="strCGI"></param>
        private void opeStringMainProc(string strCGI)
        {
            writeLog("[CALL-CGIDecode]opeStringMainProc", LogLevel.DEBUG);

            string strCGIAfter = String.Empty;
            //コマンド切り出し
            int ret = divString(strCGI, out strCGIAfter);
            // divString returns -1 only when '/cgi-bin/' is missing. Such a string is logged and
            // dropped.
            if (ret == -1)
            {
                writeLog("[Error-CGIDecode]Wrong CGI...", LogLevel.DEBUG);
            }
            //切り出し後の文字列が"?"から始まる場合，コマンドの判別
            else if (strCGIAfter.Contains(myCGIRecp.LIVEMES))
            {
                //ライブ
                strCGIAfter = strCGIAfter.Replace(myCGIRecp.LIVEMES + "?", "");
                // Commands are tested in the order live, play, AVMD, asmctrl, and the first name
                // found anywhere in the text wins. Replace removes each occurrence of that name
                // followed by '?' before the rest goes to the handler.
                opeLive(strCGIAfter);
            }
            else if (strCGIAfter.Contains(myCGIRecp.PLAYMES))
            {
                //再生
                strCGIAfter = strCGIAfter.Replace(myCGIRecp.PLAYMES + "?", "");
                opePlay(strCGIAfter);
            }
            else if (strCGIAfter.Contains(myCGIRecp.AVMDMES))
            {
                //AVMD
                strCGIAfter = strCGIAfter.Replace(myCGIRecp.AVMDMES + "?", "");
                opeAVMD(strCGIAfter);
            }
            else if (strCGIAfter.Contains(myCGIRecp.ASMCTRLMES))
            {
                //asmctrl
                strCGIAfter = strCGIAfter.Replace(myCGIRecp.ASMCTRLMES + "?", "");
                opeSyncPlay(strCGIAfter);
            }
            else
            {
                writeLog("[Error-CGIDecode]Wrong CGI...", LogLevel.DEBUG);
            }
            // Every path, including both rejection branches, reaches this exit log.
            writeLog("[EXIT-CGIDecode]opeStringMainProc", LogLevel.DEBUG);
        }

        /// <summary>
        /// Accepts the split query only if every pair's key contains at least one name from the
        /// list chosen by state. The first key with no known name makes it return false at once, so
        /// one unknown key rejects the whole request.
        /// </summary>
        private bool chkCGI(string[][] strCGI, State state)
        {
            bool retFlag = false;
            writeLog("[CALL]chkCGI", LogLevel.DEBUG);
            for(int i = 0; i < strCGI.Length; i++)
            {
                // Only the key is inspected here. Values are never checked, so any text after '='
                // passes.
                string strWK = strCGI[i][0];
                retFlag = false;
                // A pair with no '=' has one element. retFlag was just reset to false, so breaking
                // here makes the method return false.
                if(strCGI[i].Length == 1)
                {
                    break;
                }
                switch(state)
                {
                    case State.Live:
                        {
                            int wi = 0;
                            for(wi = 0; wi < LiveParam.Length; wi++)
                            {
                                // Substring test, so key "USR1" matches "USR" and key "PORT2"
                                // matches "PORT".
                                if(strWK.Contains(LiveParam[wi]) == true)
                                {
                                    retFlag = true;
                                    break;
                                }
                            }
                            // wi reaches the array length only when the inner loop ran to the end
                            // without a match.
                            if(wi == LiveParam.Length)
                            {
                                return false;
                            }
                        }
                        break;
                    case State.Play:
                        {
                            int wi = 0;
                            for (wi = 0; wi < PlayParam.Length; wi++)
                            {
                                if (strWK.Contains(PlayParam[wi]) == true)
                                {
                                    retFlag = true;
                                    break;
                                }
                            }
                            if(wi == PlayParam.Length)
                            {
                                return false;
                            }
                        }
                        break;
                    case State.AVMD:
                        {
                            int wi = 0;
                            for (wi = 0; wi < AVMDParam.Length; wi++)
                            {
                                if (strWK.Contains(AVMDParam[wi]) == true)
                                {
                                    retFlag = true;
                                    break;
                                }
                            }
                            if (wi == AVMDParam.Length)
                            {
                                return false;
                            }
                        }
                        break;
                    case State.Sync:
                        {
                            int wi = 0;
                            for (wi = 0; wi < SyncParam.Length; wi++)
                            {
                                if (strWK.Contains(SyncParam[wi]) == true)
                                {
                                    retFlag = true;
                                    break;
                                }
                            }
                            if (wi == SyncParam.Length)
                            {
                                return false;
                            }
                        }
                        break;
                    // A state value other than the four handled here always rejects.
                    default:
                        {
                            return false;
                        }
                }
            }

            // An empty pair array skips the loop, so retFlag keeps its initial false. Otherwise
            // this is true only when every pair matched.
            return retFlag;
        }

        /// <summary>
        /// Live
        /// </summary>
        /// <param name="strCGI"></param>
        private void opeLive(string strCGI)
        {
            // opeLive turns a live query into per-monitor settings. SCREEN and PATTERN go to one
            // clsCGIParts; connection fields go to psapis; title, display info and alarm go to
            // monDisp; POS keys without "IP4" go to monOff; AUDIO, TOUR and SELCOLOR each have
            // their own holder. Each holder is raised as one event after the loop.
            int chnoWk = 0;
            int j = 0;
            bool retFlag = false;
            int monitorNo = 0;
            // Set only when the POS key contains "IP4". The POS case reads it and resets it, so it
            // tells that case which way to interpret the value.
            bool dualModeFlag = false;

            writeLog("[CALL-CGIDecode]opeLive Start", LogLevel.DEBUG);
            // Each element is a key/value pair split on '='. USR and PASSWD values arrive already
            // Base64-decoded.
            string[][] strOutCGI = deciphermentCGI(strCGI);
            retFlag = chkCGI(strOutCGI, State.Live);
            if(retFlag == true)
            {
                string serialNum;
                int slashIndex;
                int iSerialNum;
                // Keyed by zero-based monitor index. The first key for a monitor adds a
                // ClsPSAPISetting, and later keys copy only their own field onto that entry, so
                // the order of keys in the query does not matter for most fields.
                Dictionary<int, ClsPSAPISetting> psapis = new Dictionary<int, ClsPSAPISetting>();
                clsCGIParts monParts = new clsCGIParts();
                Dictionary<int, clsMonDisp> monDisp = new Dictionary<int, clsMonDisp>();
                // Monitors whose POS key lacked "IP4". They are reported together through
                // MonitorOffEvent.
                List<int> monOff = new List<int>();
                // Its constructor sets chnl to -1, which marks that no AUDIO key was seen.
                clsAudio improveAudio = new clsAudio();
                Dictionary<int, string> tourList = new Dictionary<int, string>();
                Dictionary<int, string> selDispList = new Dictionary<int, string>();
                //リストのモノに対して色々する機能。
                for (chnoWk = 0; chnoWk < strOutCGI.Length; chnoWk++)
                {
                    string strWk = strOutCGI[chnoWk][0];
                    // Stops at the first LiveParam entry found inside the key. That index selects
                    // the case below, and any remaining names are not tried.
                    for (j = 0; j < LiveParam.Length; j++)
                    {
                        if (strWk.Contains(LiveParam[j]) == true)
                        {
                            // Fresh scratch objects for each pair. They only end up in a
                            // dictionary when that monitor has no entry yet; otherwise only one
                            // field is copied from them.
                            ClsPSAPISetting psapi = new ClsPSAPISetting();
                            clsMonDisp monWork = new clsMonDisp();
                            //strWk:コマンド名もどき
                            //strOutCGI[chnoWk][1]:コマンドもどきの1つ下

                            if(j < 2) //0からカウントなため、配列要素の0,1だけの意味だと思われる
                            {
                                // SCREEN and PATTERN are screen-wide, so they skip the
                                // monitor-number parsing below and go straight into monParts. A
                                // later key overwrites an earlier one.
                                switch (j)
                                {
                                    case 0:
                                        monParts.SCREEN = strOutCGI[chnoWk][1];
                                        break;
                                    case 1:
                                        monParts.PATTERN = strOutCGI[chnoWk][1];
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (j < LiveParam.Length)
                            {
                                // "IP4" is replaced so that its digit is not read as part of the
                                // monitor number. For a key like IP4POS3, getNumInString would
                                // otherwise return 43, giving index 42, which is out of range;
                                // with "IP" in its place it returns 3, giving index 2.
                                if (j == 2 && strWk.Contains("IP4"))
                                {
                                    dualModeFlag = true;
                                    strWk = strWk.Replace("IP4", "IP");
                                }


                                // All digits in the key are joined and 1 is subtracted, so
                                // "TITLE1" becomes index 0. A key with no digits gives -1.
                                monitorNo = getNumInString(strWk) - 1;
                                // This break is outside the switch, so it leaves the j loop and
                                // silently skips any key whose index falls outside 0 to 15
                                // (monitors 1 to 16).
                                if(monitorNo < 0 || 15 < monitorNo) break; 
                                switch(j)
                                {
                                    case 2:
                                        {
                                            if (dualModeFlag == true)
                                            {
                                                dualModeFlag = false;
                                                // A value of the form "host/ch3" is split at the
                                                // first slash. The host part becomes IPAddress, and
                                                // the digits after the slash give CHNo, 3 in this
                                                // case.
                                                if (strOutCGI[chnoWk][1].Contains("/"))
                                                {
                                                    slashIndex = strOutCGI[chnoWk][1].IndexOf("/");
                                                    serialNum = strOutCGI[chnoWk][1].Substring(0, slashIndex);
                                                    string chnoStr = strOutCGI[chnoWk][1].Substring(slashIndex + 1);
                                                    strOutCGI[chnoWk][1] = serialNum;
                                                    iSerialNum = getNumInString(chnoStr);
                                                    psapi.CHNo = iSerialNum;
                                                }
                                                else
                                                {
                                                    // With no slash, the whole value is the address, the
                                                    // channel defaults to 1 and the type to AEs. The
                                                    // slash branch does not set DeviceType, so there the
                                                    // value a new ClsPSAPISetting starts with is what
                                                    // gets copied.
                                                    psapi.CHNo = 1;
                                                    psapi.DeviceType = (int)deviceType.AEs;
                                                }

                                                psapi.IPAddress = strOutCGI[chnoWk][1];
                                                // On an existing entry, CHNo, DeviceType and
                                                // IPAddress are overwritten together. A later MODEL
                                                // key can still replace DeviceType.
                                                if (psapis.ContainsKey(monitorNo))
                                                {
                                                    psapis[monitorNo].CHNo = psapi.CHNo ;
                                                    psapis[monitorNo].DeviceType = psapi.DeviceType;
                                                    psapis[monitorNo].IPAddress = psapi.IPAddress;
                                                }
                                                else
                                                    psapis.Add(monitorNo, psapi);
                                            }
                                            else
                                            {
                                                // A POS key without "IP4" does not carry an address
                                                // for that monitor. It only marks the monitor as
                                                // off.
                                                monOff.Add(monitorNo);
                                            }
                                        }
                                        break;
                                    case 3:
                                        int iWk = 0;
                                        // A non-numeric port is ignored entirely. No entry is
                                        // created for it, and an existing PortNo stays.
                                        if (int.TryParse(strOutCGI[chnoWk][1], out iWk) == true)
                                        {
                                            psapi.PortNo = iWk;
                                            if (psapis.ContainsKey(monitorNo))
                                            {
                                                psapis[monitorNo].PortNo = psapi.PortNo;
                                            }
                                            else
                                                psapis.Add(monitorNo, psapi);
                                        }
                                        break;
                                    // Index 4 in LiveParam is "VCODEC". Its value is mapped to a
                                    // StreamEnum, and an unmatched value still creates or updates
                                    // the entry with the new object's StreamFormat.
                                    case 4:
                                        //STREAM
                                        switch (strOutCGI[chnoWk][1])
                                        {
                                            case STR_JPEG:
                                                psapi.StreamFormat = (int)StreamEnum.JPEG;
                                                break;
                                            case STR_MPEG4:
                                                psapi.StreamFormat = (int)StreamEnum.MPEG4;
                                                break;
                                            case STR_H264:
                                                psapi.StreamFormat = (int)StreamEnum.H264;
                                                break;
                                            case STR_H265:
                                                psapi.StreamFormat = (int)StreamEnum.H265;
                                                break;
                                            default:
                                                break;
                                        }
                                        if (psapis.ContainsKey(monitorNo))
                                        {
                                            psapis[monitorNo].StreamFormat = psapi.StreamFormat;
                                        }
                                        else
                                            psapis.Add(monitorNo, psapi);
                                        break;
                                    // The value was already Base64-decoded in deciphermentCGI, or
                                    // left raw if decoding failed, and is stored without further
                                    // change.
                                    case 8:
                                        psapi.USRName = strOutCGI[chnoWk][1];

                                        if (psapis.ContainsKey(monitorNo))
                                        {
                                            psapis[monitorNo].USRName = psapi.USRName;
                                        }
                                        else
                                            psapis.Add(monitorNo, psapi);
                                        break;
                                    case 9:
                                        psapi.PassWD = strOutCGI[chnoWk][1];

                                        if (psapis.ContainsKey(monitorNo))
                                        {
                                            psapis[monitorNo].PassWD = psapi.PassWD;
                                        }
                                        else
                                            psapis.Add(monitorNo, psapi);
                                        break;
                                    case 10:
                                        // The title is URL-decoded, so "%20" and '+' become
                                        // spaces, and then trimmed. "Cam+1%20" is stored as "Cam
                                        // 1".
                                        string title = HttpUtility.UrlDecode(strOutCGI[chnoWk][1]);
                                        monWork.TITLE = title.Trim();
                                        if (monDisp.ContainsKey(monitorNo))
                                        {
                                            monDisp[monitorNo].TITLE = monWork.TITLE;
                                        }
                                        else
                                            monDisp.Add(monitorNo, monWork);
                                        break;
                                    case 12:
                                        // opeDispInfo fills ScreenID and CameraTitle on monWork.
                                        // An existing entry receives both fields, and its TITLE
                                        // and ALARM are left as they were.
                                        opeDispInfo(strOutCGI[chnoWk][1], ref monWork);
                                        if (monDisp.ContainsKey(monitorNo))
                                        {
                                            monDisp[monitorNo].ScreenID = monWork.ScreenID;
                                            monDisp[monitorNo].CameraTitle = monWork.CameraTitle;
                                        }
                                        else
                                            monDisp.Add(monitorNo, monWork);
                                        break;
                                    // The raw value is stored on the existing entry, or on the new
                                    // monWork when this is the first display field for the
                                    // monitor.
                                    case 13:
                                        if (monDisp.ContainsKey(monitorNo))
                                        {
                                            monDisp[monitorNo].ALARM = strOutCGI[chnoWk][1];
                                        }
                                        else
                                        {
                                            monWork.ALARM = strOutCGI[chnoWk][1];
                                            monDisp.Add(monitorNo, monWork);
                                        }
                                        break;
                                    // One clsAudio holds a single monitor, so when several AUDIO
                                    // keys appear only the last one is reported.
                                    case 14:
                                        improveAudio.chnl = monitorNo;
                                        improveAudio.AudioOnOff = strOutCGI[chnoWk][1];
                                        break;
                                    case 15:
                                        //model
                                        //model include Encorder, then encorder driver.
                                        //else include HD3200 series or ND series then server driver.
                                        string modelWk = HttpUtility.UrlDecode(strOutCGI[chnoWk][1]);
                                        // existed is recorded before the Add because the fallback
                                        // below depends on whether an earlier key had already
                                        // created this entry.
                                        bool existed = psapis.ContainsKey(monitorNo);
                                        if (!existed)
                                        {
                                            psapis.Add(monitorNo, psapi);
                                        }
                                        psapis[monitorNo].MODEL = modelWk;
                                        // getDeviceType returns -1 when no token matches the
                                        // URL-decoded model.
                                        int type = getDeviceType(modelWk);
                                        // A recognised model always sets the type. With no match,
                                        // a brand-new entry falls back to AEs, while an existing
                                        // entry is only changed if its DeviceType is still -1, so
                                        // a type set earlier by POS survives.
                                        if (type != -1)
                                        {
                                            psapis[monitorNo].DeviceType = type;
                                        }
                                        else if (existed)
                                        {
                                            //見つからず、既に作成されていた場合は、訂正をしない。
                                            if (psapis[monitorNo].DeviceType == -1)
                                            {
                                                psapis[monitorNo].DeviceType = (int)deviceType.AEs;
                                            }
                                        }
                                        else
                                        {
                                            psapis[monitorNo].DeviceType = (int)deviceType.AEs;
                                        }
                                        break;
                                    case 16:
                                        // Exactly "OK" selects HlsEnum.Hls. Any other text, empty
                                        // included, selects HlsEnum.Nomal.
                                        psapi.HlsState = 0;
                                        if(strOutCGI[chnoWk][1] == "OK")
                                        {
                                            psapi.HlsState = (int)HlsEnum.Hls;
                                        }
                                        else
                                        {
                                            psapi.HlsState = (int)HlsEnum.Nomal;
                                        }
                                        if (psapis.ContainsKey(monitorNo))
                                        {
                                            psapis[monitorNo].HlsState = psapi.HlsState;
                                        }
                                        else
                                            psapis.Add(monitorNo, psapi);
                                        break;
                                    case 17:
                                        // Only lowercase "on" turns INetMode ON. "ON" or anything
                                        // else is treated as OFF.
                                        psapi.INetMode = 0;
                                        if (strOutCGI[chnoWk][1] == "on")
                                        {
                                            psapi.INetMode = (int)INETEnum.ON;
                                        }
                                        else
                                        {
                                            psapi.INetMode = (int)INETEnum.OFF;
                                        }
                                        if (psapis.ContainsKey(monitorNo))
                                        {
                                            psapis[monitorNo].INetMode = psapi.INetMode;
                                        }
                                        else
                                            psapis.Add(monitorNo, psapi);
                                        break;
                                    // The raw value is stored per monitor, and a repeated TOUR key
                                    // for the same monitor replaces the earlier one.
                                    case 20:
                                        if(tourList.ContainsKey(monitorNo))
                                        {
                                            tourList[monitorNo] = strOutCGI[chnoWk][1];
                                        }
                                        else
                                        {
                                            tourList.Add(monitorNo, strOutCGI[chnoWk][1]);
                                        }
                                        break;
                                    // Works like TOUR, and the results are reported through
                                    // MonSelDispEvent.
                                    case 21:
                                        if (selDispList.ContainsKey(monitorNo))
                                        {
                                            selDispList[monitorNo] = strOutCGI[chnoWk][1];
                                        }
                                        else
                                        {
                                            selDispList.Add(monitorNo, strOutCGI[chnoWk][1]);
                                        }
                                        break;
                                }
                                // The scratch objects are dropped, and the break that follows
                                // leaves the j loop, so each pair is handled by one case at most.
                                monWork = null;
                                psapi = null;
                                break;
                            }
                            break;
                        }
                    }
                }
                // Events fire in a fixed order: selection display, tour, monitor off, audio,
                // division, monitor info, then connection settings. Each fires only if its holder
                // has content.
                if (selDispList.Count > 0)
                {
                    if (MonSelDispEvent != null)
                        MonSelDispEvent(null, selDispList);
                    // The dictionary is cleared right after the handler returns. A handler that
                    // keeps the reference instead of copying its contents will find it empty.
                    selDispList.Clear();
                }
                selDispList = null;

                if(tourList.Count > 0)
                {
                    if (TourStatusEvent != null)
                        TourStatusEvent(null, tourList);
                    tourList.Clear();
                }
                tourList = null;

                if(monOff.Count > 0)
                {
                    if (MonitorOffEvent != null)
                        MonitorOffEvent(null, monOff);
                    monOff.Clear();
                }
                monOff = null;

                // chnl stays -1 unless an in-range AUDIO key was seen.
                if(improveAudio.chnl != -1)
                {
                    if (AudioEvent != null)
                        AudioEvent(null, improveAudio);
                }
                improveAudio = null;

                // A request with PATTERN but no SCREEN raises no division event.
                if(!string.IsNullOrEmpty(monParts.SCREEN))
                {
                    if (MonDivEvent != null)
                        MonDivEvent(null, monParts);
                }
                monParts = null;

                if (monDisp.Count > 0)
                {
                    if (MonInfoEvent != null)
                        MonInfoEvent(null, monDisp);
                    monDisp.Clear();
                }
                monDisp = null;

                // Connection settings come last, so subscribers to the earlier events see display
                // and state changes before the connection data for the same request.
                if (psapis.Count > 0)
                {
                    if (PSAPISettingEvent != null)
                        PSAPISettingEvent(null, psapis);
                    psapis.Clear();
                }
                psapis = null;
            }
            writeLog("[CALL-CGIDecode]opeLive End", LogLevel.DEBUG);
            strOutCGI = null;
        }

        /// <summary>
        /// Splits a DISPINFO value at the URL-encoded line break "%0D%0A", which is still encoded
        /// at this point, into a screen id and a camera title. If the marker is missing, lMonDisp
        /// is left unchanged.
        /// </summary>
        private void opeDispInfo(string strDispInfo, ref clsMonDisp lMonDisp)
        {
            int lineId = strDispInfo.IndexOf("%0D%0A");
            if (lineId != -1)
            {
                string drId = strDispInfo.Substring(0, lineId);
                // 6 is the length of "%0D%0A". For "A%20B%0D%0ACam1" the marker is at 5, so drId
                // is "A%20B" and drName is "Cam1".
                string drName = strDispInfo.Substring(lineId + 6, strDispInfo.Length - (lineId + 6));
                drId = HttpUtility.UrlDecode(drId);
                drName = HttpUtility.UrlDecode(drName);
                // Both halves are URL-decoded before trimming, so "A%20B" becomes "A B".
                lMonDisp.ScreenID = drId.Trim();
                lMonDisp.CameraTitle = drName.Trim();
            }
        }


        /// <summary>
        /// モデル、またアドレスからEncoder、Server、NDのいずれかに定義し、戻り値で返す。
        /// </summary>
        /// <param name="model">ビューアから返却されたモデル名</param>
        /// <returns>デバイスのタイプ（オート５時は定義が変わるため、共通で使用されている定数を利用していない。）</returns>
        private int getDeviceType(string model)
        {
            // -1 means no token matched. It is also returned for a null or empty model.
            int type = -1;
            if (string.IsNullOrEmpty(model) == false)
            {
                // Each group returns on its first token found inside the model, and later groups
                // are not checked.
                for (int i = 0; i < Encorder.Length; i++)
                {
                    if (model.Contains(Encorder[i]))
                    {
                        type = (int)deviceType.AEsEncorder;
                        return type;
                    }
                }
                for (int i = 0; i < Recorder.Length; i++)
                {
                    if (model.Contains(Recorder[i]))
                    {
                        type = (int)deviceType.AEsRecorder;
                        return type;
                    }
                }
                for (int i = 0; i < NDR.Length; i++)
                {
                    if (model.Contains(NDR[i]))
                    {
                        type = (int)deviceType.NDRecorder;
                        return type;
                    }
                }
                for (int i = 0; i < HD3xxNW.Length; i++)
                {
                    if (model.Contains(HD3xxNW[i]))
                    {
                        type = (int)deviceType.multiWeb;
                        return type;
                    }
                }
                for(int i = 0; i < NXSeries.Length; i++)
                {
                    if(model.Contains(NXSeries[i]))
                    {
                        type = (int)deviceType.nxWeb;
                        return type;
                    }
                }

                // The last two groups return this class's own constants, 500 and 600, rather than
                // deviceType members.
                for (int i = 0; i < EXACQs.Length; i++)
                {
                    if (model.Contains(EXACQs[i]) == true)
                    {
                        type = DEVICE_TYPE_ASR500;
                        return type;
                    }
                }

                for (int i = 0; i < VISVR.Length; i++)
                    {
                        if (model.Contains(VISVR[i]) == true)
                        {
                            type = DEVICE_TYPE_VISVR;
                            return type;
                        }
                    }
            }
            return type;
        }



        private void opePlay(string strCGI)
        {
            // opePlay turns a playback query into per-monitor settings. PB_POS and PORT create or
            // update entries. PLAYCMD, TIME and STEP are copied onto every entry that already
            // exists. Display, credential, alarm, audio, model and tour keys each carry their own
            // monitor number.
            int chnoWk = 0;
            int j = 0;
            bool retFlag = false;
            int monitorNo = 0;

            writeLog("[CALL-CGIDecode]opePlay Start", LogLevel.DEBUG);
            // Same split and check as opeLive, but against PlayParam.
            string[][] strOutCGI = deciphermentCGI(strCGI);
            retFlag = chkCGI(strOutCGI, State.Play);
            if(retFlag == true)
            {
                string serialNum;
                int slashIndex;
                int iSerialNum;
                Dictionary<int, ClsPSAPISetting> psapis = new Dictionary<int, ClsPSAPISetting>();
                Dictionary<int, clsMonDisp> monDisp = new Dictionary<int, clsMonDisp>();
                clsAudio improveAudio = new clsAudio();
                Dictionary<int, string> tourList = new Dictionary<int, string>();

                for (chnoWk = 0; chnoWk < strOutCGI.Length; chnoWk++)
                {
                    string strWk = strOutCGI[chnoWk][0];
                    for (j = 0; j < PlayParam.Length; j++)
                    {
                        if (strWk.Contains(PlayParam[j]) == true)
                        {
                            ClsPSAPISetting psapi = new ClsPSAPISetting();
                            clsMonDisp monWork = new clsMonDisp();
                            // Only PB_POS and PORT parse the monitor number up front. The other
                            // cases parse it themselves where they need it.
                            if (j < 2)
                            {
                                // The replacement stops the digit in "IP4" from merging into the
                                // monitor number. No dual-mode flag is kept here.
                                if (strWk.Contains("IP4"))
                                {
                                    strWk = strWk.Replace("IP4", "IP");
                                }
                                monitorNo = getNumInString(strWk) - 1;
                                // This break leaves the j loop, so an out-of-range PB_POS or PORT
                                // key is skipped.
                                if(monitorNo < 0 || 15 < monitorNo) break; 
                                switch (j)
                                {
                                    case 0:
                                        // Same split as in opeLive: "host/ch2" gives IPAddress
                                        // "host" and CHNo 2. Without a slash, CHNo is 1 and
                                        // DeviceType is not touched.
                                        if(strOutCGI[chnoWk][1].Contains("/"))
                                        {
                                            slashIndex = strOutCGI[chnoWk][1].IndexOf("/");
                                            serialNum = strOutCGI[chnoWk][1].Substring(0,slashIndex);
                                            string chnoStr = strOutCGI[chnoWk][1].Substring(slashIndex+1);
                                            iSerialNum = getNumInString(chnoStr);
                                            psapi.IPAddress = serialNum;
                                            psapi.CHNo = iSerialNum;
                                        }
                                        else
                                        {
                                            psapi.IPAddress = strOutCGI[chnoWk][1];
                                            psapi.CHNo = 1;
                                        }
                                        if (psapis.ContainsKey(monitorNo))
                                        {
                                            psapis[monitorNo].IPAddress = psapi.IPAddress;
                                            psapis[monitorNo].CHNo = psapi.CHNo ;
                                        }
                                        else
                                            psapis.Add(monitorNo, psapi);
                                        break;
                                    case 1:
                                        int iWk = 0;
                                        // A non-numeric port is ignored, just as in opeLive.
                                        if (int.TryParse(strOutCGI[chnoWk][1], out iWk) == true)
                                        {
                                            psapi.PortNo = iWk;
                                            if (psapis.ContainsKey(monitorNo))
                                            {
                                                psapis[monitorNo].PortNo = psapi.PortNo;
                                            }
                                            else
                                                psapis.Add(monitorNo, psapi);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                switch (j)
                                {
                                    case 2:
                                        // Only monitors whose entries were created by earlier keys
                                        // receive the command. Any PB_POS that comes after PLAYCMD
                                        // in the query does not get it.
                                        psapi.PLAYCMD = strOutCGI[chnoWk][1];
                                        if (psapis.Count > 0)
                                        {
                                            foreach (int key in psapis.Keys)
                                            {
                                                psapis[key].PLAYCMD = psapi.PLAYCMD ;
                                            }
                                        }
                                        break;
                                    case 4:
                                        // Applied to all existing entries, with the same order
                                        // dependence as PLAYCMD. A "TIMEF" key never reaches here
                                        // because index 3 matches first.
                                        psapi.TIME = strOutCGI[chnoWk][1];
                                        if (psapis.Count > 0)
                                        {
                                            foreach (int key in psapis.Keys)
                                            {
                                                psapis[key].TIME = psapi.TIME;
                                            }
                                        }
                                        break;
                                    case 7:
                                        int iWk = 0;
                                        // A non-numeric STEP is ignored. Otherwise it is applied
                                        // to all existing entries.
                                        if (int.TryParse(strOutCGI[chnoWk][1],out iWk) == true)
                                        {
                                            psapi.STEP = iWk;
                                            if (psapis.Count > 0)
                                            {
                                                foreach (int key in psapis.Keys)
                                                {
                                                    psapis[key].STEP = psapi.STEP;
                                                }
                                            }
                                        }
                                        break;
                                    case 10:
                                        // From here on, each case reads the monitor number from
                                        // its own key. A break inside the switch only leaves the
                                        // switch, and the break after it still leaves the j loop.
                                        monitorNo = getNumInString(strWk) - 1;
                                        if (monitorNo < 0 || 15 < monitorNo) break;
                                        var title = HttpUtility.UrlDecode(strOutCGI[chnoWk][1]);
                                        monWork.TITLE = title.Trim();
                                        if (monDisp.ContainsKey(monitorNo))
                                        {
                                            monDisp[monitorNo].TITLE = monWork.TITLE;
                                        }
                                        else
                                            monDisp.Add(monitorNo, monWork);
                                        break;
                                    case 11:
                                        monitorNo = getNumInString(strWk) - 1;
                                        if (monitorNo < 0 || 15 < monitorNo) break;
                                        // Same display-info split as in opeLive. An existing entry
                                        // receives only ScreenID and CameraTitle.
                                        opeDispInfo(strOutCGI[chnoWk][1], ref monWork);
                                        if (monDisp.ContainsKey(monitorNo))
                                        {
                                            monDisp[monitorNo].ScreenID = monWork.ScreenID;
                                            monDisp[monitorNo].CameraTitle = monWork.CameraTitle;
                                        }
                                        else
                                            monDisp.Add(monitorNo, monWork);
                                        break;
                                    case 12:
                                        monitorNo = getNumInString(strWk) - 1;
                                        if (monitorNo < 0 || 15 < monitorNo) break;
                                        // Credentials are stored per monitor and create the entry
                                        // if none exists.
                                        psapi.USRName = strOutCGI[chnoWk][1];
                                        if (psapis.ContainsKey(monitorNo))
                                        {
                                            psapis[monitorNo].USRName = psapi.USRName;
                                        }
                                        else
                                            psapis.Add(monitorNo, psapi);
                                        break;
                                    case 13:
                                        monitorNo = getNumInString(strWk) - 1;
                                        if (monitorNo < 0 || 15 < monitorNo) break;
                                        psapi.PassWD = strOutCGI[chnoWk][1];
                                        if (psapis.ContainsKey(monitorNo))
                                        {
                                            psapis[monitorNo].PassWD = psapi.PassWD;
                                        }
                                        else
                                            psapis.Add(monitorNo, psapi);
                                        break;
                                    case 14:
                                        // Stored on the existing display entry, or on the new
                                        // monWork when this is the first display field for the
                                        // monitor.
                                        monitorNo = getNumInString(strWk) - 1;
                                        if (monitorNo < 0 || 15 < monitorNo) break;
                                        if (monDisp.ContainsKey(monitorNo))
                                        {
                                            monDisp[monitorNo].ALARM = strOutCGI[chnoWk][1];
                                        }
                                        else
                                        {
                                            monWork.ALARM = strOutCGI[chnoWk][1];
                                            monDisp.Add(monitorNo, monWork);
                                        }
                                        break;
                                    case 15:
                                        monitorNo = getNumInString(strWk) - 1;
                                        if (monitorNo < 0 || 15 < monitorNo) break;
                                        // Only the last in-range AUDIO key is kept, as in opeLive.
                                        improveAudio.chnl = monitorNo;
                                        improveAudio.AudioOnOff = strOutCGI[chnoWk][1];
                                        break;
                                    case 16:
                                        //モデル名取得
                                        monitorNo = getNumInString(strWk) - 1;
                                        if (monitorNo < 0 || 15 < monitorNo) break;

                                        // The entry is created before the type test, so MODEL is
                                        // stored even when the type is not accepted.
                                        string modelWk = HttpUtility.UrlDecode(strOutCGI[chnoWk][1]);
                                        if (!psapis.ContainsKey(monitorNo))
                                        {
                                            psapis.Add(monitorNo, psapi);
                                        }
                                        psapis[monitorNo].MODEL = modelWk;
                                        int type = getDeviceType(modelWk);
                                        // Only these return values are written. Any other result,
                                        // -1 for no match included, leaves DeviceType as it was,
                                        // and unlike opeLive there is no fallback to AEs.
                                        if (type == 4 || type == 1 || type == 0 || type == 6 || type == DEVICE_TYPE_ASR500 || type == DEVICE_TYPE_VISVR)
                                        {
                                            psapis[monitorNo].DeviceType = type;
                                        }
                                        break;
                                    case 18:
                                        // The indexer adds the monitor or replaces its value.
                                        monitorNo = getNumInString(strWk) - 1;
                                        tourList[monitorNo] = strOutCGI[chnoWk][1];
                                        break;
                                    default:
                                        break;
                                }
                                psapi = null;
                                monWork = null;
                                break;
                            }
                            break;
                        }
                    }
                }

                // Play events fire in the order tour, audio, monitor info, connection settings,
                // each only when it has content.
                if(tourList.Count > 0)
                {
                    if (TourStatusEvent != null)
                        TourStatusEvent(null, tourList);
                    tourList.Clear();
                }
                tourList = null;

                if (improveAudio.chnl != -1)
                {
                    if (AudioEvent != null)
                        AudioEvent(null, improveAudio);
                }
                improveAudio = null;

                // Unlike opeLive, monDisp and psapis are handed to subscribers without being
                // cleared afterward.
                if (monDisp.Count > 0)
                {
                    if (MonInfoEvent != null)
                        MonInfoEvent(null, monDisp);
                }

                if (psapis.Count > 0)
                {
                    if (PSAPISettingEvent != null)
                        PSAPISettingEvent(null, psapis);
                }
            }
            writeLog("[CALL-CGIDecode]opePlay End", LogLevel.DEBUG);
            strOutCGI = null;
        }

        /// <summary>
        /// AVMD
        /// </summary>
        /// <param name="strCGI"></param>
        private void opeAVMD(string strCGI)
        {
            // opeAVMD collects one clsAVMDInfo from a query made of a channel and up to five
            // detection values, and raises AVMDInfoEvent with this instance as sender.
            writeLog("[CALL-CGIDecode]opeAVMD Start", LogLevel.DEBUG);

            string[][] strOutCGI = deciphermentCGI(strCGI);
            bool retFlag = chkCGI(strOutCGI, State.AVMD);
            if (retFlag == true)
            {
                int cnoWk = 0;
                int j = 0;
                clsAVMDInfo avmdInfo = new clsAVMDInfo();
                // Each key takes the first AVMDParam name it contains. Keys that are not present
                // leave their det slot null.
                for (cnoWk = 0; cnoWk < strOutCGI.Length; cnoWk++)
                {
                    string strWk = strOutCGI[cnoWk][0];
                    for (j = 0; j < AVMDParam.Length; j++)
                    {
                        if (strWk.Contains(AVMDParam[j]) == true)
                        {
                            switch (j)
                            {
                                case 0:
                                    int wki;
                                    // The return value is not checked. A non-numeric channel
                                    // parses as 0, so chnl becomes -1, and "ch=3" gives chnl 2.
                                    int.TryParse(strOutCGI[cnoWk][1], out wki);
                                    avmdInfo.chnl = wki - 1;
                                    break;
                                case 1:
                                    // det1 to det5 map to det[0] to det[4]. The raw strings are
                                    // stored without decoding.
                                    avmdInfo.det[0] = strOutCGI[cnoWk][1];
                                    break;
                                case 2:
                                    avmdInfo.det[1] = strOutCGI[cnoWk][1];
                                    break;
                                case 3:
                                    avmdInfo.det[2] = strOutCGI[cnoWk][1];
                                    break;
                                case 4:
                                    avmdInfo.det[3] = strOutCGI[cnoWk][1];
                                    break;
                                case 5:
                                    avmdInfo.det[4] = strOutCGI[cnoWk][1];
                                    break;
                                default:
                                    break;
                            }
                            break;
                        }
                    }
                }
                
                // Raised whenever chkCGI accepts the query, even if no "ch" key was present and
                // chnl is still at its default.
                if (AVMDInfoEvent != null)
                    AVMDInfoEvent(this, avmdInfo);
            }
            writeLog("[CALL-CGIDecode]opeAVMD End", LogLevel.DEBUG);
            strOutCGI = null;
        }

        /// <summary>
        /// SyncPlay
        /// </summary>
        /// <param name="strCGI"></param>
        private void opeSyncPlay(string strCGI)
        {
            // opeSyncPlay reads the target monitor and sync-play values from an asmctrl query and
            // raises SyncPlayInfoEvent.
            writeLog("[CALL-CGIDecode]opeSyncPlay Start", LogLevel.DEBUG);

            string[][] strOutCGI = deciphermentCGI(strCGI);
            bool retFlag = chkCGI(strOutCGI, State.Sync);
            if (retFlag == true)
            {
                clsSyncPlayInfo syncPlayInfo = new clsSyncPlayInfo();
                for (int i = 0; i < strOutCGI.Length; i++)
                {
                    string strWk = strOutCGI[i][0];
                    // There is no break after a match, so every name contained in the key is
                    // tried. For a repeated key, the last value wins.
                    for (int j = 0; j < SyncParam.Length; j++)
                    {
                        if (strWk.Contains(SyncParam[j]) == true)
                        {
                            switch (j)
                            {
                                case 0:
                                    syncPlayInfo.targetMon = strOutCGI[i][1];
                                    break;
                                case 1:
                                    syncPlayInfo.SYNCPLAY = strOutCGI[i][1];
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                // The event needs a non-empty SYNCPLAY value. A query with only targetmon is
                // decoded and then dropped.
                if (!string.IsNullOrEmpty(syncPlayInfo.SYNCPLAY))
                {
                    if (SyncPlayInfoEvent != null)
                        SyncPlayInfoEvent(this, syncPlayInfo);
                }
            }
            writeLog("[CALL-CGIDecode]opeSyncPlay End", LogLevel.DEBUG);
            strOutCGI = null;
        }

        /// <summary>
        /// 受信した文字列からコマンド部を切り出す
        /// </summary>
        /// <param name="strCGI">受信した文字列</param>
        /// <returns>コマンド文字列(CGI-BINの後ろから。)</returns>
        private int divString(string strCGI, out string strCGIAfter)
        {
            // Returns -1 and the unchanged input when '/cgi-bin/' is absent. Otherwise it returns
            // 0 with strCGIAfter starting at that prefix.
            int lIndex = -1;
            int spaceIndex = -1;
            //CGI-BIN発見、ない場合はエラー。
            lIndex = strCGI.IndexOf(CGISTART);
            if (lIndex == -1)
            {
                strCGIAfter = strCGI;
                return -1;
            }
            // The first space after the prefix ends the command, which trims the protocol part of
            // a request line.
            spaceIndex = strCGI.IndexOf(" ", lIndex) ;
            if(spaceIndex == -1)
            {
                // With no space, the text runs from the prefix to the end. When the input already
                // starts with the prefix, that is the whole string.
                if (!strCGI.StartsWith("/cgi-bin/"))
                {
                    strCGIAfter = strCGI.Substring(lIndex, strCGI.Length - lIndex);
                }else
                {
                    strCGIAfter = strCGI;
                }
            }
            else
            {
                // For "GET /cgi-bin/x?A=1 HTTP/1.1", lIndex is 4 and the space is at 18, which
                // yields "/cgi-bin/x?A=1".
                strCGIAfter = strCGI.Substring(lIndex, spaceIndex - lIndex);

            }
            return 0;
        }

        /// <summary>
        /// CGI文字列のデフラグ（?以降を切り捨たもの）を解析し、CGIのもととなるデータに変換する。
        /// </summary>
        /// <param name="strCGI"></param>
        /// <returns></returns>
        private string[][] deciphermentCGI(string strCGI)
        {
            // Returns one string array per '&'-separated field. An array has one element when the
            // field has no '=', and may have more when the value contains '=' outside the Base64
            // path.
            string[] strLine, strWk;
            string[][] strOutCGI;
            int i = 0;
            int index = -1;
            //&で区切り
            strLine = strCGI.Split('&');
            //エラー
            if ((strLine != null) && (strLine.Length == 0))
            {
                return null;
            }
            // string.Split always returns at least one element, so for any input the arrays line
            // up one-to-one with the fields, empty fields included.
            strOutCGI = new string[strLine.Length][];
            //&で区切ったのをイコールで区切り、ｉにいれこみ。
            foreach (string strWk2 in strLine)
            {
                // Fields whose key starts with "USR" or "PASSWD" carry Base64 values, so they are
                // decoded here before any command handler sees them.
                if( strWk2.StartsWith(LiveParam[8]) || strWk2.StartsWith(LiveParam[9])   )
                {
                    index = strWk2.IndexOf("=");
                    // A field ending in '=' or without '=' skips decoding and is split as it
                    // stands.
                    if (index != -1 && index + 1 < strWk2.Length)
                    {
                        string decStrWk = strWk2.Substring(index + 1, strWk2.Length - (index +1 ));
                        string decStrAfter = null;
                        try
                        {
                            // Input that is not valid Base64 throws FormatException. That is
                            // caught, and the raw field is used unchanged.
                            decStrAfter = fromBase64(decStrWk);
                        }
                        catch (FormatException)
                        {
                            decStrAfter = null;
                        }
                        if (decStrAfter != null)
                        {
                            // The decoded text replaces the encoded value, and the split is
                            // limited to two parts so that an '=' inside the decoded password
                            // stays in the value. "USR1=YWJj" becomes ["USR1", "abc"].
                            string encStrWk = strWk2.Replace(decStrWk, decStrAfter);
                            strOutCGI[i] = encStrWk.Split(new[] { '=' }, 2);
                        }
                        else
                            strOutCGI[i] = strWk2.Split('=');
                    }
                    else
                        strOutCGI[i] = strWk2.Split('=');
                }
                else
                 strOutCGI[i] = strWk2.Split('=');
                i++;
            }
            //使い終わったstrLineを破壊
            strLine = null;
            //切り分ける
            return strOutCGI;
        }

        /// <summary>
        /// Decodes as ASCII, so any byte above 127 comes out as '?' rather than as its character.
        /// </summary>
        private string fromBase64(String strOrigin)
        {
            byte[] b = Convert.FromBase64String(strOrigin);
            return Encoding.ASCII.GetString(b);
        }

        /// <summary>
        /// Joins every digit in the string in order and parses the result. "CH1_2" gives 12.
        /// </summary>
        private int getNumInString(string str)
        {
            var num = 0;
            var regex = new System.Text.RegularExpressions.Regex("[0-9]", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var m = regex.Matches(str);
            if (m.Count != 0)
            {
                var work = String.Empty;
                for (int i = 0; i < m.Count; i++)
                {
                    work += m[i].Value;
                }
                // If there are no digits, or the joined digits overflow int, num ends up 0, so
                // callers compute index -1 and their range checks reject the key.
                int.TryParse(work, out num);
            }
            return num;
        }
        /// <summary>
        /// ログの出力
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="loglevel"></param>
        private void writeLog(string mes, LogLevel loglevel)
        {
            // Every decode step logs at DEBUG through the window-specific writer.
            OutputLog.OutputLog(mes, loglevel);
        }
    }

    #region Struct
    /// <summary>
    /// CGI分解後のパース
    /// </summary>
    public class clsCGIParts : System.EventArgs
    {
        /// <summary>
        /// SCREEN and PATTERN hold the raw query values. opeLive raises MonDivEvent only when
        /// SCREEN is non-empty.
        /// </summary>
        public string SCREEN { get; set; }
        public string PATTERN { get; set; }
    }

    public class clsMonDisp
    {
        /// <summary>
        /// ScreenID and CameraTitle come from DISPINFO, TITLE is URL-decoded and trimmed, and ALARM
        /// is the raw value.
        /// </summary>
        public string ScreenID { get; set; }
        public string CameraTitle { get; set; }
        public string TITLE { get; set; }
        public string ALARM { get; set; }
    }

    public class clsMonDispData : System.EventArgs
    {
        /// <summary>
        /// Wraps a per-monitor display dictionary keyed by zero-based monitor index, matching the
        /// layout that opeLive and opePlay build.
        /// </summary>
        public Dictionary<int, clsMonDisp> MonDispData = new Dictionary<int, clsMonDisp>();
    }

    public class clsSyncPlayInfo : System.EventArgs
    {
        /// <summary>
        /// Both values are stored raw. The decoder raises an event for this only when SYNCPLAY is
        /// non-empty.
        /// </summary>
        public string targetMon { get; set; }
        public string SYNCPLAY { get; set; }
    }

    public class clsAVMDInfo : System.EventArgs
    {
        /// <summary>
        /// Zero-based channel. It is -1 when the "ch" value is missing or not a number.
        /// </summary>
        public int chnl { get; set; }
        /// <summary>
        /// Five slots, one for each of det1 to det5 in AVMDParam order.
        /// </summary>
        public string[] det = new string[5];
    }

    public class clsAudio : System.EventArgs
    {
        public int chnl { get; set; }
        public string AudioOnOff { get; set; }
        public clsAudio()
        {
            // -1 marks that no AUDIO key was seen. The decoders check for it before raising
            // AudioEvent.
            chnl = -1;
        }
    }

    public class clsMonOff : System.EventArgs
    {
        /// <summary>
        /// A list of zero-based monitor indexes, the same form opeLive passes to MonitorOffEvent.
        /// </summary>
        public List<int> MonOff = new List<int>();
    }
    #endregion

}
