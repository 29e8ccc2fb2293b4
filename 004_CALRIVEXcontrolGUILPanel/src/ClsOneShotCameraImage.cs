/*
 * Fetches one still image for a camera given by unit ID and logical camera ID, and reports it
 * through the OnGotImage event. GetLiveImage runs LiveStart on the dispatcher captured at
 * construction. LiveStart reads the camera's address, credentials, model and channel from
 * XML_INFO, resolves the host and closes any earlier session. It then starts one of three clients,
 * psapi, evapi or viapi, chosen by the device type taken from the model string. psapi answers
 * through refresh or error callbacks; evapi and viapi are polled by a 300 ms timer until an image
 * appears or Timeout runs out. Finished requests end in createOnGotImage, which raises the event,
 * then disposes GotImage and clears IsProcessing.
 */
using System;
using System.Windows.Threading;
using System.Diagnostics;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Timers;
using System.Windows;
using System.Reflection;

using CALRIVEX.Lib.XML;
using CALRIVEX.Lib.VIApi;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.EvApi;
using CALRIVEX.Lib.ResolveHost;
using CALRIVEX.Lib.RemoteTransObject;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// GotImage, occuredEvent and _IsProcessing are shared by every request path, so one request is
    /// expected at a time; a new LiveStart closes whatever session the previous one left open.
    /// </summary>
    public class ClsOneShotCameraImage
    {
        #region Properties
        /// <summary>
        /// Dispatcher.CurrentDispatcher belongs to the constructing thread, so the instance should
        /// be created on the thread that is meant to run LiveStart and the psapi result handlers.
        /// </summary>
        public ClsOneShotCameraImage()
        {
            _MyDispatcher = Dispatcher.CurrentDispatcher;
        }
        public XMLServerInfo XML_INFO { get; set; }
        /// <summary>
        /// Seconds, 5 when no customize setting is set, otherwise the configured value clamped to
        /// 1..60 (0 gives 1, 90 gives 60). It is used as each client's HttpTimeout and, times 1000,
        /// as the polling budget in milliseconds for the evapi and viapi timers.
        /// </summary>
        public int Timeout
        {
            get
            {
                int second = 5;
                if (MonitorControlCustomizeSetting != null)
                {
                    second = MonitorControlCustomizeSetting.GetImgTimeoutInterval;
                    if (second < 1)
                    {
                        second = 1;
                    }
                    else if (60 < second)
                    {
                        second = 60;
                    }
                }
                return second;
            }
        }
        public ClsMonitorControlCustomizeSetting MonitorControlCustomizeSetting { get; set; }
        public DataTable GlobalCamTable { get; set; }
        /// <summary>
        /// Set true at the start of LiveStart and back to false only in createOnGotImage.
        /// </summary>
        public bool IsProcessing
        {
            get
            {
                return _IsProcessing;
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Raised by createOnGotImage with GotImage holding the result or null; the image is
        /// disposed as soon as the handlers return, so a handler that keeps it must make its own
        /// copy.
        /// </summary>
        public event EventHandler OnGotImage;
        #endregion

        #region define
        /// <summary>
        /// Codes returned by getDeviceType. CAM and ENC are special in LiveStart: the VideoChnl
        /// lookup is skipped, psapi is not opened explicitly, and psapi_ImageRefreshed and
        /// psapi_ErrorOccured leave the psapi session open for them.
        /// </summary>
        private const int DEVICE_TYPE_HD3 = 0;
        private const int DEVICE_TYPE_NWDR = 1;
        private const int DEVICE_TYPE_CAM = 2;
        private const int DEVICE_TYPE_ENC = 3;
        private const int DEVICE_TYPE_HD6 = 4;
        private const int DEVICE_TYPE_NX4 = 6;
        private const int DEVICE_TYPE_ASR500 = 500;
        private const int DEVICE_TYPE_VISVR = 600;
        /// <summary>
        /// Substrings searched in the model text by getDeviceType; because it checks these arrays
        /// in a fixed order, a model containing substrings from two arrays gets the type of the
        /// array checked first.
        /// </summary>
        private string[] EncoderType = new string[] {"GXE5","NT3"};
        private string[] RecorderType = new string[] {"HD6","HD7"};
        private string[] NDRType = new string[] { "ND", "NV" };
        private string[] HD3xxType = new string[] { "HD3" };
        private string[] ASRType = new string[] { "ASR500" };
        private string[] VISVRType = new string[] { "VideoInsight" };
        private string[] NXSeries = new string[] { "NX4" };
        /// <summary>
        /// Passed to ResolveHostName together with the host to resolve.
        /// </summary>
        private const int TIMER_RESOLVEHOST_VAL = 5000;
        /// <summary>
        /// Normalized error codes, as computed in targetPsapiErrorCode, for which a psapi error
        /// does not end the request; the session keeps waiting for an image.
        /// </summary>
        List<int> ErrorList = new List<int>()
        {
          -2239,-2201,-2306,-2310,-2281,-2283,-1003,
          -2238,-2289,-2240,-2307,-2255,-2735,-3644,-2715
          ,-2309,-2733,-2355
        };
        /// <summary>
        /// Normalized codes that are likewise ignored, checked only when the code is not in
        /// ErrorList.
        /// </summary>
        List<int> AudioStateErrorList = new List<int>()
        {
          -2315,-2316,-2317,-2318
        };

        #endregion

        #region memberVariable
        /// <summary>
        /// Holds the result only between the end of a request and the return of the OnGotImage
        /// handlers; createOnGotImage disposes it and sets it back to null.
        /// </summary>
        public System.Drawing.Image GotImage;
        bool _IsProcessing = false;
        protected DataTable backupHistory;   // ClsRecorderSelect より、recorder_history を引き継いで使用する。
        protected DataTable ASR500CamID;     // ClsRecorderSelecより
        /// <summary>
        /// Copy set by SetVISVRCamID and passed to XMLServerInfo.getVISVRCameraID to map a channel
        /// and address to a camera ID.
        /// </summary>
        protected DataTable VISVRCamID;
        Dispatcher _MyDispatcher;
        UserPsapi _psapi = null;
        UserEvAPI _evapi = null;
        UserVIAPI _viapi = null;
        /// <summary>
        /// Loaded from XML_INFO on first use by psapi_PrivacyMaskSetting and then reused.
        /// </summary>
        List<ClsPrivacyMask> privacyMaskList;
        /// <summary>
        /// Reset to false in LiveStart before the psapi session starts; the first psapi refresh or
        /// qualifying error sets it, and later callbacks of the same request return without doing
        /// anything.
        /// </summary>
        bool occuredEvent;
        Timer evapi_TimerImageCheck = null;        // ipropsapi の Live_GetImageBitmap より引用
        /// <summary>
        /// Milliseconds of polling done for the current evapi request, grown by the 300 ms interval
        /// on each tick and reset in LiveStart.
        /// </summary>
        double evapi_TotalElapsedInterval = 0;
        Timer viapi_TimerImageCheck = null;        // ipropsapi の Live_GetImageBitmap より引用
        double viapi_TotalElapsedInterval = 0;
        #endregion

        #region public funciton
        /// <summary>
        /// Always returns 0; the image arrives later through OnGotImage. Invoke is synchronous, so
        /// a caller on another thread is blocked only until LiveStart returns, not until the image
        /// is available.
        /// </summary>
        public int GetLiveImage(int unitid, int cameraid)
        {
            if (_MyDispatcher.CheckAccess() == true)
            {
                LiveStart(unitid, cameraid);
            }
            else
            {
                _MyDispatcher.Invoke
                (
                    DispatcherPriority.Normal,
                    new Action(
                            () =>
                            {
                                LiveStart(unitid, cameraid);
                            }
                        )
                );
            }
            return 0;
        }

        /// <summary>
        /// Stores a copy so later changes to the caller's table do not affect lookups; null clears
        /// the history, which makes RecRdd_GetVISVRCamID use the given address directly.
        /// </summary>
        public void SetRecorderHistory(DataTable dt)
        {
            if (dt == null)
            {
                backupHistory = null;
                return;
            }
            if (backupHistory != null)
            {
                backupHistory = null;
            }
            backupHistory = dt.Copy();
        }

        /// <summary>
        /// Same copy-or-clear rule as SetRecorderHistory; the table is consulted by
        /// ChannnelToASR500CameraID.
        /// </summary>
        public void SetASR500CamID(DataTable dt)
        {
            if (dt == null)
            {
                ASR500CamID = null;
                return;
            }
            if (ASR500CamID != null)
            {
                ASR500CamID = null;
            }
            ASR500CamID = dt.Copy();
        }

        /// <summary>
        /// Same copy-or-clear rule; the table is consulted by RecRdd_GetVISVRCamID.
        /// </summary>
        public void SetVISVRCamID(DataTable dt)
        {
            if (dt == null)
            {
                VISVRCamID = null;
                return;
            }
            if (VISVRCamID != null)
            {
                VISVRCamID = null;
            }
            VISVRCamID = dt.Copy();
        }

        /// <summary>
        /// Each field is nulled before its client is closed, so the lazy getters would build a
        /// fresh client instead of returning a closed one. psapi handlers are detached first so no
        /// callback runs during teardown. XML_INFO is cleared too, so it must be set again before
        /// the next GetLiveImage, since LiveStart reads it. Exceptions are only traced.
        /// </summary>
        public void Clear()
        {
            try
            {
                if (_psapi != null)
                {
                    UserPsapi psapi = _psapi;
                    _psapi = null;

                    psapi.OnImageRefresh -= psapi_OnImageRefresh;
                    psapi.OnError -= psapi_OnError;
                    psapi.Close();
                    psapi.Dispose();
                }
                if (_evapi != null)
                {
                    UserEvAPI evapi = _evapi;
                    _evapi = null;
                    if (evapi.IsOpened())
                    {
                        evapi.Close();
                    }
                    evapi.Dispose();
                    evapi = null;
                }
                if (_viapi != null)
                {
                    UserVIAPI viapi = _viapi;
                    _viapi = null;

                    if (viapi.IsOpened())
                    {
                        viapi.Close();
                    }

                    viapi.Dispose();
                    viapi = null;
                }
                if (GotImage != null)
                {
                    System.Drawing.Image img = GotImage;
                    GotImage = null;
                    img.Dispose();
                }
                XML_INFO = null;
                GlobalCamTable = null;
                MonitorControlCustomizeSetting = null;
            }
            catch(Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        }
        #endregion

        #region call back function
        /// <summary>
        /// Both callbacks are disabled before the occuredEvent check, so a second callback is not
        /// delivered in the same session. The real work is queued with BeginInvoke so it runs on
        /// the dispatcher thread after this handler returns.
        /// </summary>
        private void psapi_OnImageRefresh(Object sender, NONEArgs data)
        {
            try
            {
                Trace.WriteLine(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " ");
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            psapi.OnImageRefreshEnable = 0;
            psapi.OnErrorEnable = 0;

            if (occuredEvent)
            {
                return;
            }
            occuredEvent = true;

            _MyDispatcher.BeginInvoke
            (
                new Action(
                    () =>
                    {
                        psapi_ImageRefreshed();
                    }
                )
            );
        }
        /// <summary>
        /// Only errors accepted by targetPsapiErrorCode end the request, with a null image; any
        /// other error is just traced and the session keeps waiting for a refresh.
        /// </summary>
        private void psapi_OnError(Object sender, OnErrorArgs data)
        {
            try
            {
                String log = GetType().FullName + ".";
                log += MethodBase.GetCurrentMethod().Name + " ";
                log += "[" + data.errorCode + "," + data.description + "]";
                Trace.WriteLine(log);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            if(targetPsapiErrorCode(data))
            {
                psapi.OnErrorEnable = 0;
                psapi.OnImageRefreshEnable = 0;

                if (occuredEvent)
                {
                    return;
                }
                occuredEvent = true;

                _MyDispatcher.BeginInvoke
                (
                    new Action(
                            () =>
                            {
                                psapi_ErrorOccured(data);
                            }
                        )
                );
            }
        }
        #endregion
        
        #region inner function
        /// <summary>
        /// Creating the client also subscribes the refresh and error handlers, so every client
        /// reached through this getter is already wired.
        /// </summary>
        UserPsapi psapi
        {
            get
            {
                if (_psapi == null)
                {
                    InitialUserPsapi();
                }
                return _psapi;
            }
        }
        /// <summary>
        /// Lets LiveStart check for an earlier session without the getter creating a new client
        /// just to close it.
        /// </summary>
        bool isExist_psapi
        {
            get
            {
                if (_psapi == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        UserEvAPI evapi
        {
            get
            {
                if (_evapi == null)
                {
                    InitialUserEvapi();
                }
                return _evapi;
            }
        }
        bool isExist_evapi
        {
            get
            {
                if (_evapi == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        UserVIAPI viapi
        {
            get
            {
                if (_viapi == null)
                {
                    InitialUserViapi();
                }
                return _viapi;
            }
        }
        bool isExist_viapi
        {
            get
            {
                if (_viapi == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// The timer is created once and reused by later requests. Assigning evapi as
        /// SynchronizingObject requires UserEvAPI to implement ISynchronizeInvoke, and Elapsed is
        /// then marshalled through it.
        /// </summary>
        void evapi_TimerSetup()             // ipropsapi の Live_GetImageBitmap の e4RecImageCheck_TimerSetup より引用
        {
            if (evapi_TimerImageCheck == null)
            {
                evapi_TimerImageCheck = new Timer();
                evapi_TimerImageCheck.Elapsed += new ElapsedEventHandler(evapi_TimerEventImageCheck);
                evapi_TimerImageCheck.Interval = 300;
                // ui スレッド内で 「Open」を 実行したため、Timer ハンドラを ui スレッド上で実行する設定を追加
                evapi_TimerImageCheck.SynchronizingObject = evapi;
            }
        }
        /// <summary>
        /// The timer is stopped on entry and restarted only to try again, so ticks never overlap.
        /// The snapshot is copied into a new Bitmap and the original disposed. With Timeout 5 the
        /// budget is 5000 ms: after 16 empty ticks the total is 4800 and polling goes on, after the
        /// 17th it is 5100 and polling stops. PlayControl and Close then run and the event is
        /// raised, with or without an image.
        /// </summary>
        void evapi_TimerEventImageCheck(object obj, EventArgs ea)       // ipropsapi の Live_GetImageBitmap の e4RecImageCheck_TimerEventImageCheck より引用
        {
            evapi_TimerImageCheck.Stop();
            try
            {
                System.Drawing.Image getImg = evapi.SnapShot();
                if (getImg == null)
                {
                    GotImage = null;
                }
                else
                {
                    GotImage = new System.Drawing.Bitmap(getImg);
                    getImg.Dispose();
                    getImg = null;
                }

                evapi_TotalElapsedInterval += evapi_TimerImageCheck.Interval;
                if (GotImage == null && (evapi_TotalElapsedInterval < (Timeout * 1000)))
                {
                    evapi_TimerImageCheck.Start();
                    return;
                }
                evapi.PlayControl(1, 1);
                evapi.Close();
                createOnGotImage();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                createOnGotImage();
            }
        }
        /// <summary>
        /// Same single-creation rule as evapi_TimerSetup, with viapi as SynchronizingObject.
        /// </summary>
        void viapi_TimerSetup()                        // evapi_TimerSetup より
        {
            if (viapi_TimerImageCheck == null)
            {
                viapi_TimerImageCheck = new Timer();
                viapi_TimerImageCheck.Elapsed += new ElapsedEventHandler(viapi_TimerEventImageCheck);
                viapi_TimerImageCheck.Interval = 300;
                // ui スレッド内で 「Open」を 実行したため、Timer ハンドラを ui スレッド上で実行する設定を追加
                viapi_TimerImageCheck.SynchronizingObject = viapi;
            }
        }
        /// <summary>
        /// Same polling and timeout rule as evapi_TimerEventImageCheck. Here SnapShot is called
        /// only when IsExistSnapShotImage reports an image, and its result is stored directly,
        /// without the Bitmap copy.
        /// </summary>
        void viapi_TimerEventImageCheck(object obj, EventArgs ea)      // evapi_TimerEventImageCheck より
        {
            viapi_TimerImageCheck.Stop();
            try
            {
                if (viapi.IsExistSnapShotImage() == true)
                {
                    GotImage = viapi.SnapShot();
                }
                else
                {
                    GotImage = null;
                }

                viapi_TotalElapsedInterval += viapi_TimerImageCheck.Interval;
                if (GotImage == null && (viapi_TotalElapsedInterval < Timeout * 1000))
                {
                    viapi_TimerImageCheck.Start();
                    return;
                }
                viapi.PlayControl(1, 1);
                viapi.Close();
                createOnGotImage();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                createOnGotImage();
            }
        }

        /// <summary>
        /// _psapi is assigned before the handlers are added, so the psapi getter used here returns
        /// the new object instead of calling this method again.
        /// </summary>
        void InitialUserPsapi()
        {
            _psapi = new UserPsapi();
            psapi.OnImageRefresh += psapi_OnImageRefresh;
            psapi.OnError += psapi_OnError;
        }
        void InitialUserEvapi()
        {
            _evapi = new UserEvAPI();
        }
        void InitialUserViapi()
        {
            _viapi = new UserVIAPI();
        }

        /// <summary>
        /// Every failure before a session starts, such as HLS status, host resolution, Open or an
        /// exception, raises OnGotImage at once with a null image. Otherwise the result comes later
        /// from a psapi callback or a polling timer.
        /// </summary>
        void LiveStart(int unitID, int cameraID)
        {
            String log_str = string.Empty;
            #region InDetail Log
            try
            {
                log_str = GetType().FullName + ".";
                log_str += MethodBase.GetCurrentMethod().Name + " ";
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            Trace.WriteLine(log_str + "(" + unitID + "," + cameraID + ") start");
            #endregion InDetail Log

            try
            {
                _IsProcessing = true;
                // Any image left from an earlier request is disposed before the new request
                // starts.
                if (GotImage != null)
                {
                    try
                    {
                        System.Drawing.Image wkimg = GotImage;
                        GotImage = null;
                        wkimg.Dispose();
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }

                //-1 or 0 or 1が返ってくる GetHlsStsbyCamLID()==0 であればHLSのサムネイルが表示される様になる
                if (GetHlsStsbyCamLID((Int16)unitID, cameraID) != 0)
                {
                    // Any nonzero status ends the request here with a null image.
                    Trace.WriteLine(log_str + "[end](HlsSta fault)");
                    GotImage = null;
                    createOnGotImage();
                    return;
                }
                // Defaults used when the camera is not found in the XML: empty address, port 80,
                // channel 1 and an empty model, which getDeviceType maps to CAM.
                String ipa = string.Empty;
                int port = 80;
                String username = String.Empty;
                String password = String.Empty;
                String encModel = String.Empty;
                int encCh = 1;
                ResultDat dat = new ResultDat();
                {
                    // Takes the first Camera element whose LogicalID equals the camera ID as text.
                    // A missing Port attribute makes the Int32 cast throw, which lands in the
                    // outer catch and gives a null image.
                    dat = XML_INFO.getStructureList((int)CTRL_CAMERA_INFO_XML.CAMERA, 0, unitID);
                    if (dat.ErrorCode != -1)
                    {
                        IEnumerable<XElement> cameralist = from n in XElement.Parse(dat.XmlData).Descendants("Camera")
                                                           where (String)n.Attribute("LogicalID") == cameraID.ToString()
                                                           select n;
                        if (cameralist.Count() > 0)
                        {
                            XElement self = cameralist.First();

                            ipa = (String)self.Attribute("IPA");
                            port = (Int32)self.Attribute("Port");
                            username = (String)self.Attribute("Username");
                            password = (String)self.Attribute("Password");
                            encModel = (String)self.Attribute("EncModel");
                            // EncCh is converted only when present and non-empty; otherwise
                            // channel 1 is used.
                            if (!string.IsNullOrEmpty( (string)self.Attribute("EncCh") ))
                            {
                                encCh = (int)self.Attribute("EncCh");
                            }

                            self = null;
                        }
                        cameralist = null;
                        dat = null;
                    }

                }
                int DeviceType = getDeviceType(encModel);
                // For every type other than CAM and ENC, including -1 for an unknown model,
                // address, port and credentials are replaced from the parent of the first
                // VideoChnl whose CameraLID matches. Model and channel still come from the Camera
                // element.
                if (DeviceType != DEVICE_TYPE_CAM && DeviceType != DEVICE_TYPE_ENC)
                {
                    ResultDat dat2 = new ResultDat();
                    dat2 = XML_INFO.getStructureList((int)CTRL_CAMERA_INFO_XML.VIDEOCHNL, 0, unitID);

                    if (dat2.ErrorCode != -1)
                    {
                        IEnumerable<XElement> videochnllist = from n in XElement.Parse(dat2.XmlData).Descendants("VideoChnl")
                                                              where (String)n.Attribute("CameraLID") == cameraID.ToString()
                                                              select n;
                        if (videochnllist.Count() > 0)
                        {
                            XElement self = videochnllist.First();

                            ipa = (String)self.Parent.Attribute("IPA");
                            port = (Int32)self.Parent.Attribute("Port");
                            username = (String)self.Parent.Attribute("Username");
                            password = (String)self.Parent.Attribute("Password");
                        }
                        videochnllist = null;
                        dat2 = null;
                    }

                }

                String serverIpAddress = "";
                ClsResolveHostName resolvehost = new ClsResolveHostName();
                // A host that cannot be resolved ends the request with a null image; the resolved
                // address, not the configured one, is what the clients connect to.
                if (!resolvehost.ResolveHostName(ipa, TIMER_RESOLVEHOST_VAL, ref serverIpAddress))
                {
                    GotImage = null;
                    createOnGotImage();
                    return;
                }

                // Earlier sessions are shut down before occuredEvent is reset. psapi callbacks are
                // disabled before Close so a late event from the old session cannot be taken as
                // this request's result.
                if (isExist_psapi)
                {
                    psapi.OnImageRefreshEnable = 0;
                    psapi.OnErrorEnable = 0;
                    psapi.Close();
                }
                if (isExist_evapi)
                {
                    if (evapi_TimerImageCheck != null)
                    {
                        evapi_TimerImageCheck.Stop();
                    }
                    if (evapi.IsOpened())
                    {
                        evapi.Close();
                    }
                }
                if (isExist_viapi)
                {
                    if (viapi_TimerImageCheck != null)
                    {
                        viapi_TimerImageCheck.Stop();
                    }
                    if (viapi.IsOpened())
                    {
                        viapi.Close();
                    }
                }

                // Cleared only after the old sessions are closed, so the first callback of the new
                // psapi session is accepted.
                occuredEvent = false;
                Trace.WriteLine(GetType().FullName + "[IPA:" + ipa + ", Port:" + port + ", EncModel:" + encModel + ", EncCh:" + encCh + ", DeviceType:" + DeviceType + "]");
                if (DeviceType == DEVICE_TYPE_ASR500)
                {
                    evapi.IPAddr = serverIpAddress;
                    evapi.Port = (UInt16)port;
                    evapi.UserName = username;
                    evapi.Password = password;
                    evapi.HttpTimeout = Timeout;
                    if (evapi.Open() < 0)
                    {
                        GotImage = null;
                        createOnGotImage();
                        return;
                    };
                    // Converts the one-based channel to the ID passed to StartLive, using the
                    // ASR500 table when it has an entry.
                    UInt32 dwCameraID = ChannnelToASR500CameraID(evapi, encCh, serverIpAddress);
                    evapi.StartLive(dwCameraID);
                    evapi_TimerSetup();     // ipropsapi の Live_GetImageBitmap の Btn_Go_Click より引用
                    evapi_TimerImageCheck.Start();
                    evapi_TotalElapsedInterval = 0;
                }
                else if (DeviceType == DEVICE_TYPE_VISVR)
                {
                    viapi.IPAddr = serverIpAddress;
                    viapi.Port = (UInt16)port;
                    viapi.UserName = username;
                    viapi.Password = password;
                    viapi.HttpTimeout = Timeout;
                    // Looked up for the current UTC time, so the recorder history entry valid now
                    // decides which main address is used.
                    int visvrCameraID = RecRdd_GetVISVRCamID(serverIpAddress, port, encCh, System.DateTime.UtcNow);
                    if (MonitorControlCustomizeSetting != null)
                    {
                        int val = 0;
                        Boolean valB = false;
                        // Accepts "true" or "false" in any letter case, or an integer where 0
                        // means false and any other value true; "2" gives true. Text that parses
                        // as neither leaves Use2ndStream unchanged.
                        if (!string.IsNullOrEmpty(MonitorControlCustomizeSetting.VIAPI_Use2ndStream))
                        {
                            if (Boolean.TryParse(MonitorControlCustomizeSetting.VIAPI_Use2ndStream, out valB))
                            {
                                viapi.Use2ndStream = valB;
                            }
                            else if (int.TryParse(MonitorControlCustomizeSetting.VIAPI_Use2ndStream, out val))
                            {
                                if (val == 0)
                                {
                                    viapi.Use2ndStream = false;
                                }
                                else
                                {
                                    viapi.Use2ndStream = true;
                                }
                            }
                        }
                    }
                    if (viapi.Open() < 0)
                    {
                        GotImage = null;
                        createOnGotImage();
                        return;
                    };
                    viapi.StartLive((UInt32)visvrCameraID);
                    viapi_TimerSetup();     // ipropsapi の Live_GetImageBitmap の Btn_Go_Click より引用
                    viapi_TimerImageCheck.Start();
                    viapi_TotalElapsedInterval = 0;
                }
                else
                {
                    psapi.IPAddr = serverIpAddress;
                    psapi.HttpPort = port;
                    psapi.UserName = username;
                    psapi.Password = password;
                    psapi.DeviceType = DeviceType;
                    psapi.HttpTimeout = Timeout;
                    // Privacy-mask boxes are set from psapi.Width and Height before Open and
                    // PlayLive.
                    psapi_PrivacyMaskSetting(serverIpAddress, encCh);

                    // Each PSAPI_* setting is applied only when it is non-empty and parses as an
                    // integer; a value that fails leaves the client's current property as it is.
                    if (MonitorControlCustomizeSetting != null)
                    {
                        int val = 0;
                        if (!string.IsNullOrEmpty(MonitorControlCustomizeSetting.PSAPI_StreamFormat)
                         && int.TryParse(MonitorControlCustomizeSetting.PSAPI_StreamFormat, out val))
                        {
                            psapi.StreamFormat = val;
                        }
                        if (!string.IsNullOrEmpty(MonitorControlCustomizeSetting.PSAPI_StreamNumber)
                         && int.TryParse(MonitorControlCustomizeSetting.PSAPI_StreamNumber, out val))
                        {
                            psapi.StreamNumber = val;
                        }
                        if (!string.IsNullOrEmpty(MonitorControlCustomizeSetting.PSAPI_JPEGReso)
                         && int.TryParse(MonitorControlCustomizeSetting.PSAPI_JPEGReso, out val))
                        {
                            psapi.JPEGResolution = val;
                        }
                        if (!string.IsNullOrEmpty(MonitorControlCustomizeSetting.PSAPI_MPEG4Reso)
                         && int.TryParse(MonitorControlCustomizeSetting.PSAPI_MPEG4Reso, out val))
                        {
                            psapi.MPEG4Resolution = val;
                        }
                        if (!string.IsNullOrEmpty(MonitorControlCustomizeSetting.PSAPI_H264Reso)
                         && int.TryParse(MonitorControlCustomizeSetting.PSAPI_H264Reso, out val))
                        {
                            psapi.H264Resolution = val;
                        }
                        if (!string.IsNullOrEmpty(MonitorControlCustomizeSetting.PSAPI_MulticastAutoConf)
                         && int.TryParse(MonitorControlCustomizeSetting.PSAPI_MulticastAutoConf, out val))
                        {
                            psapi.MulticastAutoConf = val;
                        }
                        if (!string.IsNullOrEmpty(MonitorControlCustomizeSetting.PSAPI_DecResolutionMode)
                         && int.TryParse(MonitorControlCustomizeSetting.PSAPI_DecResolutionMode, out val))
                        {
                            // Reads StreamFormat after it may have been set just above; the
                            // decoder resolution mode is applied only for formats 3 and 6 and is
                            // forced to 0 for all others.
                            if (psapi.StreamFormat == 3 || psapi.StreamFormat == 6)
                            {
                                psapi.DecResolutionMode = val;
                            }
                            else
                            {
                                psapi.DecResolutionMode = 0;
                            }
                        }
                    }
                    // CAM and ENC devices are not opened here and go straight to PlayLive; for
                    // other types a negative Open result ends the request with a null image.
                    if (DeviceType != DEVICE_TYPE_CAM && DeviceType != DEVICE_TYPE_ENC)
                    {
                        if (psapi.Open() < 0)
                        {
                            GotImage = null;
                            createOnGotImage();
                            return;
                        }
                    }
                    // Callbacks are enabled before PlayLive so a refresh or error raised at once
                    // by the start of playback is not missed.
                    psapi.OnImageRefreshEnable = 1;
                    psapi.OnErrorEnable = 1;
                    psapi.PlayLive(encCh, 1);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                GotImage = null;
                createOnGotImage();
            }
            Trace.WriteLine(log_str + "[end]");
        }

        /// <summary>
        /// Runs on the dispatcher thread, queued by psapi_OnImageRefresh. For CAM and ENC the
        /// session is not closed here; LiveStart closes it at the start of the next request.
        /// </summary>
        void psapi_ImageRefreshed()
        {
            try
            {
                psapi.PlayControl(1, 1, 0);
                GotImage = psapi.getBitmapImage();
                if (psapi.DeviceType != DEVICE_TYPE_CAM && psapi.DeviceType != DEVICE_TYPE_ENC)
                {
                    psapi.Close();
                }

                createOnGotImage();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                createOnGotImage();
            }
        }
        /// <summary>
        /// Runs on the dispatcher thread, queued by psapi_OnError, and ends the request with a null
        /// image. The close rule is the same as in psapi_ImageRefreshed; an exception here is only
        /// traced.
        /// </summary>
        void psapi_ErrorOccured(OnErrorArgs data)
        {
            try
            {
                psapi.PlayControl(1, 1, 0);
                GotImage = null;
                if (psapi.DeviceType != DEVICE_TYPE_CAM && psapi.DeviceType != DEVICE_TYPE_ENC)
                {
                    psapi.Close();
                }

                createOnGotImage();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Uses the first mask entry whose address and channel both match. The area fitting the
        /// mask's aspect rate is centred in the client's frame. With a 640x480 frame and a 16:9
        /// rate the area is 640x360, offset 60 down. A mask X of 4 then maps to 4*640/16 = 160, and
        /// a Y of 3 to 3*360/9 + 60 = 180.
        /// </summary>
        void psapi_PrivacyMaskSetting(String ipaddr, int ch)
        {
            if (privacyMaskList == null)
            {
                privacyMaskList = XML_INFO.getPrivacyMask;
            }
            ClsPrivacyMask setting = null;
            foreach (ClsPrivacyMask mask in privacyMaskList)
            {
                if (ipaddr.Equals(mask.IPAddress) && ch == mask.Channel)
                {
                    setting = mask;
                    break;
                }
            }

            int imgWidth = psapi.Width;
            int imgHeight = psapi.Height;
            double calcWidth = imgWidth;
            double calcHeight = imgHeight;
            if (setting != null)
            {
                // The wider side of the aspect rate takes the full frame size and the other side
                // is scaled. A 4:3 rate on 640x480 gives exactly 640x480, which is the no-offset
                // case below.
                if (setting.AspectRate.PosX >= setting.AspectRate.PosY)
                {
                    calcWidth = imgWidth;
                    calcHeight = (calcWidth * setting.AspectRate.PosY / setting.AspectRate.PosX);
                }
                else
                {
                    calcHeight = imgHeight;
                    calcWidth = (calcHeight * setting.AspectRate.PosX / setting.AspectRate.PosY);
                }
            }
            double reviseX = 0;
            double reviseY = 0;
            #region reviseX/reviseY
            if (calcWidth == imgWidth && calcHeight == imgHeight)
            // 算出サイズが表示領域と同一のケース
            {
                reviseX = 0;
                reviseY = 0;
            }
            else if (calcHeight < imgHeight)
            // Y方向に表示領域が拡大しているケース
            {
                reviseX = 0;
                reviseY = (imgHeight - calcHeight) / 2;
            }
            else if (calcWidth < imgWidth)
            // X方向に表示領域が拡大しているケース
            {
                reviseX = (imgWidth - calcWidth) / 2;
                reviseY = 0;
            }
            #endregion

            // Boxes are numbered from 1, one per masking entry in list order; every slot from the
            // next number up to 8 is then cleared, so no box remains from an earlier setting.
            int maskNo = 1;
            if (setting != null)
            {
                foreach (MaskingData maskPos in setting.MaskingDataList)
                {
                    int mask_TopX = getPositionFromSizeRatio(maskPos.MaskTop.PosX, setting.AspectRate.PosX, (int)calcWidth);
                    int mask_TopY = getPositionFromSizeRatio(maskPos.MaskTop.PosY, setting.AspectRate.PosY, (int)calcHeight);
                    int mask_BottomX = getPositionFromSizeRatio(maskPos.MaskBottom.PosX, setting.AspectRate.PosX, (int)calcWidth);
                    int mask_BottomY = getPositionFromSizeRatio(maskPos.MaskBottom.PosY, setting.AspectRate.PosY, (int)calcHeight);

                    mask_TopX += (int)reviseX;
                    mask_BottomX += (int)reviseX;
                    mask_TopY += (int)reviseY;
                    mask_BottomY += (int)reviseY;

                    psapi.BoxOperation(maskNo, 3, maskPos.Color, 1, mask_TopX, mask_TopY, mask_BottomX, mask_BottomY);

                    maskNo++;
                }
            }

            for (int i = maskNo; i < 9; i++)
            {
                psapi.BoxOperation(i, 0, 0, 0, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Falls back to the zero-based channel, so channel 3 gives 2, when the client is null or
        /// the table has no entry. Otherwise the table value is converted to an index by the
        /// client's CameraID2Index.
        /// </summary>
        uint ChannnelToASR500CameraID(UserEvAPI asr500, int channel, string ServerAddress)
        {
            uint dwCameraID = (UInt32)channel - 1;

            // Check Arguments
            if (asr500 == null)
            {
                return dwCameraID;
            }
            String se_val = XMLServerInfo.getASR500CameraID((Int16)channel, ServerAddress, ASR500CamID);
            if (!string.IsNullOrEmpty(se_val))
            {
                dwCameraID = (UInt32)asr500.CameraID2Index(System.Convert.ToUInt32(se_val));
            }
            return dwCameraID;
        }
        /// <summary>
        /// With recorder history rows, the filter keeps rows whose main or backup address and port
        /// match and whose StartTime..EndTime covers the search time, formatted as a 14-digit
        /// yyyyMMddHHmmss integer. The first match's MainIPA replaces the address, so a backup
        /// address maps to its main one. Returns 0 when no ID is found or on any exception.
        /// </summary>
        int RecRdd_GetVISVRCamID(string strIPA, int iPort, int channel, DateTime searchDateTime)
        {
            int retCamID = 0;
            string strMainIPA = strIPA;

            // Without a recorder history the recorder's own address is looked up
            DataTable copyDt = backupHistory != null ? backupHistory.Copy() : new DataTable();

            try
            {
                if (copyDt.Rows.Count > 0)
                {
                    Int64 SearchTime = 0;

                    if (Int64.TryParse(searchDateTime.ToString("yyyyMMddHHmmss"), out SearchTime) == false)
                    {
                        searchDateTime = DateTime.UtcNow;
                        if (Int64.TryParse(searchDateTime.ToString("yyyyMMddHHmmss"), out SearchTime) == false)
                        {
                            return retCamID;
                        }
                    }

                    // Single quotes are doubled so the address stays one string literal inside the
                    // DataTable filter expression; the port is compared as quoted text.
                    string escapedIPA = (strIPA ?? string.Empty).Replace("'", "''");
                    string strSelect;

                    strSelect = "";
                    strSelect += "( ";
                    strSelect += "( ";
                    strSelect += "( (MainIPA = '";
                    strSelect += escapedIPA;
                    strSelect += "' ) AND ( MainPort = '";
                    strSelect += iPort.ToString();
                    strSelect += "' ) )";
                    strSelect += " OR ";
                    strSelect += "( (BackupIPA = '";
                    strSelect += escapedIPA;
                    strSelect += "' ) AND ( BackupPort = '";
                    strSelect += iPort.ToString();
                    strSelect += "' ) )";
                    strSelect += " )";
                    strSelect += " AND ";
                    strSelect += "( ";
                    strSelect += "(StartTime <= ";
                    strSelect += SearchTime.ToString();
                    strSelect += ") AND (EndTime >= ";
                    strSelect += SearchTime.ToString();
                    strSelect += ") ";
                    strSelect += " )";
                    strSelect += " )";

                    // Filters the private copy made above, so the shared backupHistory table is
                    // not touched by the Select.
                    DataRow[] resultRow = copyDt.Select(strSelect);

                    for (int i = 0; i < resultRow.Length; i++)
                    {
                        strMainIPA = (string)resultRow[i]["MainIPA"];
                        break;
                    }

                }

                string cameraID = XMLServerInfo.getVISVRCameraID((Int16)channel, strMainIPA, VISVRCamID);
                if (string.IsNullOrEmpty(cameraID) == false)
                {
                    retCamID = System.Convert.ToInt32(cameraID);
                }
            }

            catch (Exception ei)
            {
                Trace.WriteLine("RecRdd_GetVISVRCamID:Error" + ei.Message);
            }

            copyDt = null;

            return retCamID;
        }
        /// <summary>
        /// A null or empty model gives CAM; otherwise the first substring match wins, in the order
        /// ENC, HD6, NWDR, HD3, NX4, ASR500, VISVR, and no match gives -1. A -1 type skips the
        /// ASR500 and VISVR branches in LiveStart and is handled by psapi.
        /// </summary>
        int getDeviceType(String model)
        {
            if (!string.IsNullOrEmpty(model))
            {
                foreach (string st in EncoderType)
                {
                    if (model.Contains(st))
                    {
                        return DEVICE_TYPE_ENC;
                    }
                }
                foreach (string st in RecorderType)
                {
                    if (model.Contains(st))
                    {
                        return DEVICE_TYPE_HD6;
                    }
                }
                foreach (string st in NDRType)
                {
                    if (model.Contains(st))
                    {
                        return DEVICE_TYPE_NWDR;
                    }
                }
                foreach (string st in NDRType)
                {
                    if (model.Contains(st))
                    {
                        return DEVICE_TYPE_NWDR;
                    }
                }
                foreach (string st in HD3xxType)
                {
                    if (model.Contains(st))
                    {
                        return DEVICE_TYPE_HD3;
                    }
                }
                foreach (string st in NXSeries)
                {
                    if (model.Contains(st))
                    {
                        return DEVICE_TYPE_NX4;
                    }
                }
                foreach (string st in ASRType)
                {
                    if (model.Contains(st))
                    {
                        return DEVICE_TYPE_ASR500;
                    }
                }
                foreach (string st in VISVRType)
                {
                    if (model.Contains(st))
                    {
                        return DEVICE_TYPE_VISVR;
                    }
                }
            }
            else
            {
                return DEVICE_TYPE_CAM;
            }

            return -1;
        }

        /// <summary>
        /// Integer scaling that truncates: 5 in a source size of 16 on 640 pixels gives 5*640/16 =
        /// 200. A source size of 0 returns the position unchanged, avoiding division by zero.
        /// </summary>
        int getPositionFromSizeRatio(int SourcePos, int SourceSize, int ActualSize)
        {
            int calcPos;
            if (SourceSize == 0)
            {
                calcPos = SourcePos;
            }
            else
            {
                calcPos = (SourcePos * ActualSize) / SourceSize;
            }
            return calcPos;
        }

        /// <summary>
        /// Clears the list and refills it with every Unit element's UnitID that parses as an
        /// integer, skipping the rest. A null list or null XML_INFO leaves the list untouched, and
        /// exceptions are only traced.
        /// </summary>
        void makeUnitListFromXML(ref List<int> unitList)
        {
            try
            {
                if (unitList == null)
                {
                    return;
                }
                if (XML_INFO == null)
                {
                    return;
                }

                unitList.Clear();

                ResultDat dat;
                dat = XML_INFO.getStructureList((int)CTRL_CAMERA_INFO_XML.UNIT, 0, XML_INFO.UnitID);
                if (dat.ErrorCode != -1)
                {
                    IEnumerable<XElement> unitlist = from n in XElement.Parse(dat.XmlData).Descendants("Unit")
                                                     select n;
                    if (unitlist.Count() > 0)
                    {
                        foreach (XElement self in unitlist)
                        {
                            String str = (String)self.Attribute("UnitID");
                            int wkVal = 0;
                            if (Int32.TryParse(str, out wkVal))
                            {
                                unitList.Add(wkVal);
                            }

                        }
                    }

                    unitlist = null;

                }
                dat = null;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Handlers run synchronously on the raising thread, so the image is still valid while they
        /// run and is disposed right after. IsProcessing turns false only at the very end.
        /// </summary>
        void createOnGotImage()
        {
            if (OnGotImage != null)
            {
               OnGotImage(this, new EventArgs());
            }

            if (GotImage != null)
            {
                System.Drawing.Image img = GotImage;
                GotImage = null;
                img.Dispose();        // 引き渡し先へ引き渡したと言うことで、メモリはここで破棄する
            }

            _IsProcessing = false;
        }

        /// <summary>
        /// エラーコード絞込みメソッド.
        /// </summary>
        /// <param name="data">エラー情報.</param>
        /// <returns>true:対象、false:非対象.</returns>
        bool targetPsapiErrorCode(OnErrorArgs data)
        {
            // These two raw codes are checked before normalization and never end the request.
            if (data.errorCode == -32246706 || data.errorCode == -32246710) // ★ CAM 未サポートのためエラーが発生するものはNO Image表示に込み目隠し
            {
                return false;
            }
            // Keeps the quotient of division by 10,000,000, times 1000, plus the last three
            // digits; C# division truncates toward zero and the remainder keeps the sign. For
            // -123456789 this gives -12 * 1000 + (-789) = -12789. The request ends only when the
            // result is in neither ErrorList nor AudioStateErrorList.
            int errorCode = data.errorCode / 10000000 * 1000 + data.errorCode % 1000; // DEVTYPE(2桁)+IPPLATID(4桁)+RESULT(4桁)
            if (!ErrorList.Contains(errorCode))     // エラーコードリストに存在しなければ非対象
            {
                if (AudioStateErrorList.Contains(errorCode))
                {
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the HlsStatus of the first row matching unit and logical ID. It returns 0, which
        /// lets LiveStart go on, when the table is null, no row matches, the value does not parse
        /// (TryParse then yields 0) or the Select throws.
        /// </summary>
        int GetHlsStsbyCamLID(Int16 lUnitId, int camLID)
        {
            int hls_sts = 0;

            try
            {
                if (GlobalCamTable != null)
                {
                    DataRow[] dr = GlobalCamTable.Select("UnitID = " + lUnitId.ToString() + " AND LogicalID = " + camLID.ToString());
                    for (int i = 0; i < dr.Length; i++)
                    {
                        int.TryParse(dr[i]["HlsStatus"].ToString(), out hls_sts);
                        break;
                    }
                }
            }
            catch (Exception error)
            {
                Trace.WriteLine(error.ToString());
            }

            return hls_sts;
        }
        #endregion
    }
}
