#region USING

using System.Collections;
using System.Data;

#endregion USING

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Text;
using System.IO;

using Elvivex.LIB;
using System.Linq;

/// <summary>
/// An instance is tied to the host name, port and credentials given at construction. Both streaming
/// entry points stop any live or playback stream already running, so one instance carries at most
/// one stream at a time, while one-shot requests each use their own connection.
/// </summary>
public class VISvr
{
    #region Member variables

    public delegate void delegate_server_response(byte[] pkt, CancellationToken ct);
    /// <summary>
    /// Callback that ServerRequest runs on the connected socket after sending the request; the
    /// socket is closed as soon as it returns, so a streaming handler keeps its connection only by
    /// not returning.
    /// </summary>
    public delegate void delegate_server_socket(Socket s, CancellationToken ct);
    /// <summary>
    /// Raised after GetServerMetadata stores a Server object, posted to m_ts when a synchronization
    /// context was captured.
    /// </summary>
    public delegate void delegate_metadata_received();
    /// <summary>
    /// Raised with the place the loss was detected; see DisconnectSituation.
    /// </summary>
    public delegate void delegate_server_disconnect(DisconnectSituation ds);
    /// <param name="frameTime">フレームのタイムスタンプ。ローカルライブの場合は、UTC時刻で指定</param>
    public delegate void delegate_new_frame(IntPtr frame, int length, int width, int height, int cameraID, DateTime frameTime=new DateTime());

    /// <summary>
    /// Raised when the playback loop receives the end marker, posted to m_ts when available.
    /// </summary>
    public delegate void delegate_playback_reached_end();
    /// <summary>
    /// When above 0, the live receive loop collects gaps between received frames and traces them
    /// once every this many frames.
    /// </summary>
    public int DebuggingFrameRecvInterval = 0;
    private string strFrmRecv = "";
    private int cntFrmRecv = 0;
    Stopwatch swFrmRecv = new Stopwatch();
    /// <summary>
    /// Non-zero enables traces of key-to-key durations and frame counts in the live receive loop.
    /// </summary>
    public int DebuggingDurationKeyFrameToKeyFrame = 0;

    private string m_serverURL = null;
    public delegate_new_frame OnNewFrame;
    public delegate_metadata_received OnMetadata;
    public delegate_server_disconnect OnServerDisconnect;
    public delegate_playback_reached_end OnPlaybackReachedEnd;
    /// <summary>
    /// Per-camera preset lists for the cached RecallPreset; created only by StartLiveStream, so
    /// until a live stream starts that overload does nothing.
    /// </summary>
    private Dictionary<Int32, ArrayList> m_presets = null;
    /// <summary>
    /// Validated camera list of the last start; reused by restarts, frame stepping, the start
    /// request and SetOptimumKeyFrameOnly.
    /// </summary>
    private List<Int32> m_cameras = null;
    /// <summary>
    /// Server object from the HELLO reply; both stream starters refuse to run while it is null.
    /// </summary>
    private Server m_metadata = null;
    /// <summary>
    /// True when the constructor fetched metadata synchronously; Metadata then returns m_metadata
    /// without checking a task.
    /// </summary>
    private bool m_fsync = false;
    /// <summary>
    /// Speed last sent to the server; a start or restart sets it to 0 so the receive loop sends
    /// m_playspeed with the first frame.
    /// </summary>
    private float m_sentspeed = 1.0f;
    /// <summary>
    /// Remaining speed re-sends, reloaded with m_setplayspeedrepeattimes (10) on each start or
    /// restart and counted down by the playback receive loop.
    /// </summary>
    private int m_setplayspeedtimes = 0;
    private const int m_setplayspeedrepeattimes = 10;
    /// <summary>
    /// True after a successful Pause; DecodeFrame then keeps playback images out of OnNewFrame, and
    /// CallOnNewFrame suspends its stall watchdog.
    /// </summary>
    private bool m_paused = false;
    DateTime m_lastFrameTime = DateTime.Now;
    /// <summary>
    /// Requested playback speed: 1 is normal, above 1 fast-forward, negative reverse; it decides
    /// key-only requests, image sampling and how the frame cache is filled.
    /// </summary>
    float m_playspeed = 1.0f;
    /// <summary>
    /// Milliseconds used for synchronous request waits, the first read of each reply, the delivery
    /// stall watchdog and the playback lag check.
    /// </summary>
    private int m_waittimeout = 5000;
    ServerInformation m_svrinfo = null;
    VIDownload m_download = null;
    /// <summary>
    /// True while a clip download is running; m_IsDownloadDone is raised by completion or
    /// CancelDownload to end the DownloadCheck thread.
    /// </summary>
    private bool m_IsStartClipping = false;
    private bool m_IsDownloadDone = false;

    /// <summary>
    /// UTC receive time of the last live key frame, the anchor for interpolated timestamps.
    /// </summary>
    DateTime lastReceivedKeyTime = DateTime.MinValue;
    /// <summary>
    /// Playback key-only setting, read when building start, speed, pause and continue requests.
    /// </summary>
    private bool m_onlykeyframe = false;
    /// <summary>
    /// Random non-negative token passed with every request this instance builds.
    /// </summary>
    int m_connToken; // for server login

    // for Async request
    private CancellationTokenSource m_cancellationTokenSource;
    private CancellationToken m_cancellationToken;
    /// <summary>
    /// Pending host lookup; every ServerRequest variant blocks on it, and its result is the address
    /// each request connects to.
    /// </summary>
    private Task<IPAddress> m_taskGetServerIP;
    /// <summary>
    /// Each AsyncRequestObject pairs a task with its own cancellation token; the Stop methods
    /// cancel these fields and set them to null.
    /// </summary>
    AsyncRequestObject m_asrServerMetadata;
    AsyncRequestObject m_asrLiveStream;
    /// <summary>
    /// Playback uses two connections: the data one receives frames and the command one carries
    /// control requests; the command object's socket is what SetPlaybackSpeed, Pause, Continue and
    /// ReStartPlaybackStream send on.
    /// </summary>
    AsyncRequestObject m_asrPlaybackStreamData, m_asrPlaybackStreamCmd;
    /// <summary>
    /// Decode loop and delivery loop; live and playback share these fields, so stopping either
    /// stream kind cancels them.
    /// </summary>
    AsyncRequestObject m_asrSurveilReceivedFrame, m_asrCallOnNewFrame;

    private string m_user;
    private string m_pass;
    private Int16 m_port;
    private DateTime m_playbackStart = DateTime.MinValue;
    /// <summary>
    /// Scheduler of the constructing thread's synchronization context, or null; OnMetadata,
    /// OnServerDisconnect and OnPlaybackReachedEnd are posted to it, while OnNewFrame is not.
    /// </summary>
    private TaskScheduler m_ts = null;

    /// <summary>
    /// Live timing state: cntFrames counts frames in the current key-led group, and the last
    /// complete group's frame count and duration drive timestamp interpolation.
    /// </summary>
    int cntFrames = 0;
    int cntFramesKeyToKey = 0;
    TimeSpan durationKeyToKey = new TimeSpan();

    /// <summary>
    /// Number of decoded images dropped between two delivered ones, and the running count toward
    /// it; each stream start resets the count.
    /// </summary>
    private int m_ImageSamplingSkip = 0;
    private int m_ImageSamplingSkipCount = 0;

    /// <summary>
    /// Passed to every new VIDecodingSession.
    /// </summary>
    private bool m_UseHWCodec = false;
    /// <summary>
    /// Selects the buffered live handoff, which collects key-to-key groups so their timestamps can
    /// be corrected before decoding.
    /// </summary>
    private bool m_EnableRecvFrmBuffering = false;

    /// <summary>
    /// Forwarded in the live request header by StartLiveStream.
    /// </summary>
    private bool m_Use2ndStream = false;

    /// <summary>
    /// Live filter that drops non-key frames before they are queued, and turns off image sampling.
    /// </summary>
    private bool m_OnlyKeyFrameLive = false;

    /// <summary>
    /// Running frame-step task; while non-null, further PlaybackNextFrame and PlaybackPrevFrame
    /// calls are ignored.
    /// </summary>
    AsyncRequestObject m_asrPlaybackFrameTask = null;

    /// <summary>
    /// One-slot handoff to CallOnNewFrame, guarded by lockObjOnNewFrameInfo; a newer image
    /// overwrites one not yet taken.
    /// </summary>
    OnNewFrameInfo NextOnNewFrameInfo = null;
    /// <summary>
    /// Cache size limit; a cache extension pauses playback after more than half of this many images
    /// have been added.
    /// </summary>
    public int PlaybackFrameCacheMaxNum = 10;
    /// <summary>
    /// Which end of the time-sorted cache an insertion or trim works on.
    /// </summary>
    enum CacheEnd
    {
        Oldest,
        Newest
    }
    /// <summary>
    /// Decoded playback images sorted by ascending time; each entry owns unmanaged memory that is
    /// freed when it is removed, and all access holds lockObjPlaybackFrameCache.
    /// </summary>
    List<OnNewFrameInfo> PlaybackFrameCache = new List<OnNewFrameInfo>();
    /// <summary>
    /// Time of the last image delivered to OnNewFrame, or the time set by the stepping overloads;
    /// MinValue means stepping has no base yet.
    /// </summary>
    DateTime LastOnNewFrameTime = DateTime.MinValue;
    /// <summary>
    /// Time of the image most recently added to the cache; compared with LastOnNewFrameTime to tell
    /// whether the stream still sits at the shown frame.
    /// </summary>
    DateTime LastCachedFrameTime = DateTime.MinValue;
    object lockObjPlaybackFrameCache = new object();
    /// <summary>
    /// -1 when no cache extension runs; otherwise the number of images cached since the extension
    /// began.
    /// </summary>
    int CntPlaybackFrameExtending = -1;
    /// <summary>
    /// Signalled by DecodeFrame for each image cached during an extension, waking the waiting step
    /// task.
    /// </summary>
    AutoResetEvent arePlaybackFrameExtend= new AutoResetEvent(false);

    /// <summary>
    /// Guards receivedFrame between the receive thread and the decode loop.
    /// </summary>
    object lockObjReceivedFrame = new object();
    DoubleBuffer receivedFrame = new DoubleBuffer();

    /// <summary>
    /// areOnNewFrame wakes CallOnNewFrame; areOnNewFrameFinished tells the producer that the
    /// callback returned, which throttles decoding to the consumer.
    /// </summary>
    AutoResetEvent areOnNewFrame = new AutoResetEvent(false);
    AutoResetEvent areOnNewFrameFinished = new AutoResetEvent(false);
    object lockObjOnNewFrameInfo = new object();

    /// <summary>
    /// A received, still encoded frame: dfh is filled for live frames and vh for playback frames,
    /// and the decode loop reads whichever its flagLive selects.
    /// </summary>
    public class ReceivedFrameInfo
    {
        public DATA_FRAME_HEADER dfh;
        public VISPlayer.SPHeader_Video vh;
        public byte[] frame;
        public DateTime frameTime;
    }
    /// <summary>
    /// Two frame lists that swap roles: the receive thread appends to WriteSide, the decode loop
    /// consumes ReadSide, and callers take lockObjReceivedFrame around changes.
    /// </summary>
    private class DoubleBuffer
    {
        List<ReceivedFrameInfo>[] buffers = {
                new List<ReceivedFrameInfo>(),
                new List<ReceivedFrameInfo>()
            };
        int writable = 0;
        /// <summary>
        /// The other index: writable 0 gives 1, writable 1 gives 0.
        /// </summary>
        int readable { get { return ((writable + 1) & 1); } }
        public List<ReceivedFrameInfo> WriteSide 
        { 
            get { return buffers[writable]; } 
        }
        public List<ReceivedFrameInfo> ReadSide
        { 
            get { return buffers[readable] ; } 
        }

        AutoResetEvent arevent = new AutoResetEvent(false);

        /// <summary>
        /// The list that becomes writable is the old read side, so any frames the decoder had not
        /// taken are discarded and traced; the event then wakes the decode loop.
        /// </summary>
        public void SwitchBuffer()
        {
            writable = ((writable + 1) & 1);
            if(WriteSide.Count > 0)
            {
                WriteSide.Clear();
                Trace.WriteLine("[VISvr] lost any received frames.");
            }
            arevent.Set(); 
        }
        /// <summary>
        /// Waits up to timeout milliseconds for a switch and returns whether one was signalled.
        /// </summary>
        public bool WaitForSwitch(int timeout)
        {
            bool ret;
            ret = arevent.WaitOne(timeout);
            if (ret)
            {
                arevent.Reset();
            }
            return ret;
        }
    }

    /// <summary>
    /// A decoded image handed to OnNewFrame; frame points at the decoder's output for live and
    /// normal playback, or at an unmanaged copy for cached and stepped frames.
    /// </summary>
    private class OnNewFrameInfo
    {
        public IntPtr frame;
        public int length;
        public int width;
        public int height;
        public int cameraID;
        public DateTime frameTime;
    }

    /// <summary>
    /// Where a loss was detected: a failed read in the live or playback handler, or the delivery
    /// loop's stall watchdog timing out.
    /// </summary>
    public enum DisconnectSituation
    {
        GetServerLiveStream,
        GetServerPlaybackStreamCmd,
        TimeoutGetServerLiveStream,
        TimeoutGetServerPlaybackStremCmd
    }

    /// <summary>
    /// Windows memory copy used to duplicate decoded images into and out of the frame cache.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("kernel32.dll",
        EntryPoint = "CopyMemory", SetLastError = false)]
    static extern void CopyMemory(
        IntPtr dst,
        IntPtr src,
        int size);
    #endregion Member variables


    #region Constructors & Destructor

    /// <summary>
    /// Stores the connection settings, creates the login token and starts the host lookup. It then
    /// requests metadata either in the background, with OnMetadata firing when it arrives, or with
    /// fsync by blocking up to timeout milliseconds. timeout also becomes WaitTimeout for later
    /// calls.
    /// </summary>
    public VISvr(string serverURL, Int16 port, string user, string pass, bool fsync = false, int timeout = 5000)
    {
        m_serverURL = serverURL; 
        m_connToken = CreateConnectionToken();
        m_cancellationTokenSource = new CancellationTokenSource();
        m_cancellationToken = m_cancellationTokenSource.Token;
        // The lookup task must exist before any request is built because every ServerRequest
        // variant waits on it; the port and credentials assigned next must also stay ahead of the
        // metadata request, which reads them.
        m_taskGetServerIP = GetServerIP(serverURL, m_cancellationToken);
        m_port = port; m_user = user; m_pass = pass;
        m_fsync = fsync;
        m_waittimeout = timeout;
        Trace.WriteLine("ViSVr: serverURL:"+serverURL +"Timeout:"+timeout);

        if (!m_fsync)
            m_asrServerMetadata = RetrieveServerMetadata();
        else
            m_metadata = RetrieveServerMetadataSync();
        // FromCurrentSynchronizationContext throws when the constructing thread has no
        // synchronization context; m_ts then stays null and events run directly on worker threads.
        try
        {
            m_ts = TaskScheduler.FromCurrentSynchronizationContext();
        }
        catch (Exception ex)
        {
            ex.ToString();
        }
    }

    /// <summary>
    /// Draws four random bytes and clears the sign bit so the token is never negative; bytes FF FF
    /// FF FF read as -1 and become 2147483647.
    /// </summary>
    private static int CreateConnectionToken()
    {
        byte[] tokenBytes = new byte[4];
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(tokenBytes);
        }
        return BitConverter.ToInt32(tokenBytes, 0) & int.MaxValue;
    }

    /// <summary>
    /// On collection, cancels the shared token and the metadata request and stops both stream kinds
    /// so background loops holding those tokens end.
    /// </summary>
    ~VISvr()
    {
        Trace.WriteLine("Called Destructor");
        if (m_cancellationTokenSource != null)
            m_cancellationTokenSource.Cancel();
        if(m_asrServerMetadata != null)
            m_asrServerMetadata.Cancel();
        StopLiveStream(); StopPlaybackStream();
    }

    #endregion Constructors & Destructor


    #region Asynchronous Request

    /// <summary>
    /// Starts the HELLO request with GetServerMetadata as its socket handler; the returned object
    /// lets HaveServerMetadata check the task.
    /// </summary>
    private AsyncRequestObject RetrieveServerMetadata()
    {
        AsyncRequestObject aro = new AsyncRequestObject();
        aro.task = ServerRequest(m_port, VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER,
                VITypes.CommandCodes.VI_CMD_HELLO, m_user, m_pass, m_connToken, "NOLOGIN"),
                                aro.cancellationToken, GetServerMetadata);
        return aro;
    }

    /// <summary>
    /// Writes a timestamped trace line; a null message writes nothing.
    /// </summary>
    private void LogMessage(object obj)
    {
        if (obj != null)
        {
            Trace.WriteLine("--> VISvr: " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " : " + obj.ToString());
        }
    }
    /// <summary>
    /// Returns null until the background metadata task has finished without fault; in fsync mode
    /// the field is returned directly. A finished task still leaves null when the reply was not a
    /// Server object.
    /// </summary>
    public Server Metadata
    {
        get
        {
            Server returnVal = null;
            if (HaveServerMetadata() || m_fsync)
            {
                returnVal = m_metadata;
            }
            return returnVal;
        }
    }
    /// <summary>
    /// True once the background metadata task has completed or been cancelled without faulting;
    /// always false in fsync mode, where no task exists.
    /// </summary>
    public bool HaveServerMetadata()
    {
        return (m_asrServerMetadata != null && m_asrServerMetadata.task != null &&
                            m_asrServerMetadata.task.IsCompleted && !m_asrServerMetadata.task.IsFaulted);
    }

    public ServerInformation ServerInfomation
    {
        get { return m_svrinfo; }
    }

    public int WaitTimeout
    {
        get { return m_waittimeout; }
        set { m_waittimeout = value; }
    }

    /// <summary>
    /// Also set by SetOptimumKeyFrameOnly; changing it affects only requests built afterwards.
    /// </summary>
    public bool OnlyKeyFrame
    {
        get { return m_onlykeyframe; }
        set { m_onlykeyframe = value; }
    }

    /// <summary>
    /// 0 delivers every image; see DecodeFrame for the counting.
    /// </summary>
    public int ImageSamplingSkip
    {
        get { return m_ImageSamplingSkip; }
        set { m_ImageSamplingSkip = value; }
    }

    public bool UseHWCodec
    {
        get { return m_UseHWCodec; }
        set { m_UseHWCodec = value; }
    }

    public bool EnableRecvFrmBuffering
    {
        get { return m_EnableRecvFrmBuffering; }
        set { m_EnableRecvFrmBuffering = value; }
    }

    public bool Use2ndStream
    {
        get { return m_Use2ndStream; }
        set { m_Use2ndStream = value; }
    }

    public bool OnlyKeyFrameLive
    {
        get { return m_OnlyKeyFrameLive; }
        set { m_OnlyKeyFrameLive = value; }
    }

    /// <summary>
    /// Resolves the host on a pool thread, racing the DNS lookup against cancellation; any failure,
    /// including cancellation inside the task, is traced and yields a null address. A token
    /// cancelled before the task starts leaves the task cancelled instead.
    /// </summary>
    private Task<IPAddress> GetServerIP(string serverURL, CancellationToken ct)
    {
        return Task.Factory.StartNew<IPAddress>(() =>
        {
            try
            {
                ct.ThrowIfCancellationRequested();

                IPAddress ip = null;
                IAsyncResult ar = Dns.BeginGetHostAddresses(serverURL, null, null);
                WaitHandle wh = ar.AsyncWaitHandle;
                try
                {
                    // Index 0 means the lookup finished; index 1 means the token fired, and the
                    // throw is caught below so the task still returns null.
                    switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
                    {
                        case 0:
                            ip = VI.GetFirstIPv4(Dns.EndGetHostAddresses(ar));
                            break;
                        case 1:
                            ct.ThrowIfCancellationRequested();
                            break;
                    }
                }
                finally { wh.Close(); }

                return ip;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return null;
            }
        }, ct);
    }
    /// <summary>
    /// Opens a TCP connection to ip and port, closing the socket if the token fires first; failures
    /// are traced and yield a null socket.
    /// </summary>
    private Task<Socket> ConnectToServer(IPAddress ip, Int16 port, CancellationToken ct)
    {
        return Task.Factory.StartNew<Socket>(() =>
        {
            try
            {
                ct.ThrowIfCancellationRequested();

                Socket s = null;
                IPEndPoint ep = new IPEndPoint(ip, port);
                s = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                IAsyncResult ar = s.BeginConnect(ep, null, null);
                WaitHandle wh = ar.AsyncWaitHandle;
                try
                {
                    switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
                    {
                        case 0:
                            s.EndConnect(ar);
                            break;
                        case 1:
                            s.Close();
                            ct.ThrowIfCancellationRequested();
                            break;
                    }
                }
                finally { wh.Close(); }

                return s;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return null;
            }
        }, ct);
    }
    /// <summary>
    /// Sends the packet in one asynchronous send and returns the count from EndSend, or 0 when the
    /// send fails or is cancelled, cancellation also closing the socket.
    /// </summary>
    private Task<int> SendToServer(Socket socket, byte[] pkt, CancellationToken ct)
    {
        return Task.Factory.StartNew<int>(() =>
        {
            try
            {
                ct.ThrowIfCancellationRequested();

                int bytes = 0;
                IAsyncResult ar = socket.BeginSend(pkt, 0, pkt.Length, SocketFlags.None, null, null);
                WaitHandle wh = ar.AsyncWaitHandle;
                try
                {
                    switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
                    {
                        case 0:
                            bytes = socket.EndSend(ar);
                            break;
                        case 1:
                            socket.Close();
                            ct.ThrowIfCancellationRequested();
                            break;
                    }
                }
                finally { wh.Close(); }

                return bytes;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return 0;
            }
        }, ct);
    }
    /// <summary>
    /// Receives into a growing buffer and returns exactly the bytes read. With expectedSize 0 it
    /// reads until the peer closes or a wait times out, a positive value stops once that many bytes
    /// arrived, and a negative one returns an empty array at once. The first wait uses WaitTimeout,
    /// or no limit with firstWaitInfinit; later waits use waitMS, whose default -1 means no limit.
    /// A timeout returns whatever arrived, so callers compare lengths; cancellation throws.
    /// </summary>
    private byte[] ReadPktFromServer(Socket socket, CancellationToken ct, 
        int waitMS = -1, int expectedSize = 0, bool firstWaitInfinit = false)
    {
        ct.ThrowIfCancellationRequested();

        if (expectedSize < 0)
        {
            return new byte[0];
        }

        int offset = 0;
        // Sizing the buffer to expectedSize keeps a receive from taking bytes of the next message
        // on the same socket; unbounded reads start at 8192 bytes.
        int buflen = expectedSize == 0 ? 8192 : expectedSize;

        byte[] buffer = new byte[buflen];

        int waittime = m_waittimeout;
        if(firstWaitInfinit)
            waittime = -1;

        IAsyncResult ar = socket.BeginReceive(buffer, offset, buffer.Length - offset,
                SocketFlags.None, null, null);
        WaitHandle wh = ar.AsyncWaitHandle;
        try
        {
            while (true)
            {
                int bytes = 0;
                switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle}, waittime))
                {
                    case 0:
                        bytes = socket.EndReceive(ar);
                        wh.Close();
                        if (bytes > 0)
                        {
                            offset += bytes;
                            if (expectedSize != 0 && offset == expectedSize)
                            {
                                // Zeroing bytes leaves through the common exit below, which trims
                                // the buffer to offset, here exactly expectedSize.
                                bytes = 0;
                                break;
                            }
                            // Only unbounded reads can fill the buffer, since bounded ones stop at
                            // expectedSize first; it grows by 8192, for example from 8192 to 16384
                            // after the first full chunk.
                            if (offset == buflen)
                            {
                                Array.Resize(ref buffer, buflen = buflen + 8192);
                            }
                            ar = socket.BeginReceive(buffer, offset, buffer.Length - offset,
                                                                SocketFlags.None, null, null);
                            wh = ar.AsyncWaitHandle;
                        }
                        break;
                    case 1:
                        ct.ThrowIfCancellationRequested();
                        break;
                    // A timeout is treated like end of data: the partial buffer is returned.
                    case WaitHandle.WaitTimeout:
                        bytes = 0;
                        break;
                }
                if (bytes <= 0)
                {
                    Array.Resize(ref buffer, offset);
                    break;
                }
                else
                {
                    // After the first chunk, all later waits use waitMS.
                    waittime = waitMS;
                }
            }
        }
        finally { wh.Close(); }

        return buffer;
    }
    /// <summary>
    /// Sends length bytes in one asynchronous send and throws if fewer went out; cancellation
    /// closes the socket and throws. The playback control calls pass CancellationToken.None so
    /// their sends can't be interrupted.
    /// </summary>
    private void Transmit(Socket socket, byte[] req, int length, CancellationToken ct)
    {
        int xferred = 0;
        IAsyncResult ar = socket.BeginSend(req, 0, length, SocketFlags.None, null, null);
        WaitHandle wh = ar.AsyncWaitHandle;
        try
        {
            switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
            {
                case 0:
                    xferred = socket.EndSend(ar);
                    break;
                case 1:
                    socket.Close();
                    ct.ThrowIfCancellationRequested();
                    break;
            }
        }
        finally { wh.Close(); }

        if (xferred != length)
            throw new Exception(string.Format("Failure sending data to server, bytes requested={0}, bytes sent={1}",
                                                                    req.Length, xferred));
    }
    /// <summary>
    /// Sends one request and hands the connected socket to dss, on a task created with tco; the
    /// stream starters pass LongRunning so their handlers get a dedicated thread. The caller blocks
    /// until the host lookup finishes, and a faulted lookup makes this return null. Exceptions
    /// inside the task are traced, and the socket is closed once dss returns.
    /// </summary>
    private Task ServerRequest(short port, byte[] req, CancellationToken ct, 
        delegate_server_socket dss = null, TaskCreationOptions tco = TaskCreationOptions.None)
    {
        Task task = null;
        try
        {
            // Blocks the calling thread on the lookup; a HostNotFound socket error is only logged,
            // any other error is rethrown to the caller.
            m_taskGetServerIP.Wait();
        }
        catch (AggregateException ae)
        {
            foreach (Exception e in ae.InnerExceptions)
            {
                if (e is SocketException)
                {
                    SocketException se = (SocketException)e;
                    SocketError err = se.SocketErrorCode;
                    if (err == SocketError.HostNotFound)
                    {
                        LogMessage(string.Format("DNS failed to resolve: {0}", m_serverURL));
                    }
                    else
                    {
                        throw se;
                    }
                }
                else
                {
                    throw e;
                }
            }
        }
        if (!m_taskGetServerIP.IsFaulted)
        {
            task = Task.Factory.StartNew(() =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();

                    Socket s = null;
                    // A null address from the lookup makes the IPEndPoint constructor throw, which
                    // ends the task through the trace-only catch.
                    IPEndPoint ep = new IPEndPoint(m_taskGetServerIP.Result, port);
                    s = new Socket(m_taskGetServerIP.Result.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult ar = s.BeginConnect(ep, null, null);
                    WaitHandle wh = ar.AsyncWaitHandle;
                    try
                    {
                        // A connect error is only logged here; the send that follows then throws
                        // on the unconnected socket and the outer catch traces it.
                        try
                        {
                            switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
                            {
                                case 0:
                                    s.EndConnect(ar);
                                    break;
                                case 1:
                                    s.Close();
                                    ct.ThrowIfCancellationRequested();
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            TaskScheduler ts = TaskScheduler.FromCurrentSynchronizationContext();
                            LogMessage(string.Format("" + e.Message + ": {0} ", m_serverURL));
                        }
                    }
                    finally { wh.Close(); }

                    // Order matters: the request goes out before dss runs, so a handler's first
                    // read already sees the server's answer.
                    Transmit(s, req, req.Length, ct);
                    if (dss != null)
                    {
                        dss(s, ct);
                    }
                    s.Close();
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                }
            }, ct, tco, TaskScheduler.Default);
        }
        return task;
    }

    /// <summary>
    /// Request and response form: connects, sends, reads the reply until the server closes or the
    /// first wait exceeds WaitTimeout, closes, and deserializes the bytes. The task's result is
    /// null for an empty reply or any error.
    /// </summary>
    private Task<object> ServerRequest(short port, byte[] req, CancellationToken ct)
    {
        Task<object> task = null;
        try
        {
            m_taskGetServerIP.Wait();
        }
        catch (AggregateException ae)
        {
            foreach (Exception e in ae.InnerExceptions)
            {
                if (e is SocketException)
                {
                    SocketException se = (SocketException)e;
                    SocketError err = se.SocketErrorCode;
                    if (err == SocketError.HostNotFound)
                    {
                        LogMessage(string.Format("DNS failed to resolve: {0}", m_serverURL));
                    }
                    else
                    {
                        throw se;
                    }
                }
                else
                {
                    throw e;
                }
            }
        }
        if (!m_taskGetServerIP.IsFaulted)
        {
            task = Task.Factory.StartNew<object>(() =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();

                    Socket s = null;
                    IPEndPoint ep = new IPEndPoint(m_taskGetServerIP.Result, port);
                    s = new Socket(m_taskGetServerIP.Result.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult ar = s.BeginConnect(ep, null, null);
                    WaitHandle wh = ar.AsyncWaitHandle;
                    try
                    {
                        switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
                        {
                            case 0:
                                s.EndConnect(ar);
                                break;
                            case 1:
                                s.Close();
                                ct.ThrowIfCancellationRequested();
                                break;
                        }
                    }
                    finally { wh.Close(); }

                    Transmit(s, req, req.Length, ct);

                    byte[] resp = ReadPktFromServer(s, ct);
                    s.Close();

                    object returnValue = null;
                    // An empty reply, from a timeout or an immediate close, gives a null result
                    // without deserializing.
                    if (resp.Length != 0)
                    {
                        returnValue = VISerialization.DeserializeObject(resp, 0, resp.Length);
                    }

                    return returnValue;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                    return null;
                }
            }, ct);
        }
        return task;
    }

    /// <summary>
    /// Same flow as the object-returning ServerRequest, but the raw reply bytes are returned; null
    /// on error, an empty array if nothing arrived.
    /// </summary>
    private Task<byte []> ServerRequestNoDeserialize(short port, byte[] req, CancellationToken ct)
    {
        Task<byte[]> task = null;
        try
        {
            m_taskGetServerIP.Wait();
        }
        catch (AggregateException ae)
        {
            foreach (Exception e in ae.InnerExceptions)
            {
                if (e is SocketException)
                {
                    SocketException se = (SocketException)e;
                    SocketError err = se.SocketErrorCode;
                    if (err == SocketError.HostNotFound)
                    {
                        LogMessage(string.Format("DNS failed to resolve: {0}", m_serverURL));
                    }
                    else
                    {
                        throw se;
                    }
                }
                else
                {
                    throw e;
                }
            }
        }
        if (!m_taskGetServerIP.IsFaulted)
        {
            task = Task.Factory.StartNew<byte []>(() =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();

                    Socket s = null;
                    IPEndPoint ep = new IPEndPoint(m_taskGetServerIP.Result, port);
                    s = new Socket(m_taskGetServerIP.Result.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult ar = s.BeginConnect(ep, null, null);
                    WaitHandle wh = ar.AsyncWaitHandle;
                    try
                    {
                        switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
                        {
                            case 0:
                                s.EndConnect(ar);
                                break;
                            case 1:
                                s.Close();
                                ct.ThrowIfCancellationRequested();
                                break;
                        }
                    }
                    finally { wh.Close(); }

                    Transmit(s, req, req.Length, ct);

                    byte[] resp = ReadPktFromServer(s, ct);
                    s.Close();

                    return resp;
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                    return null;
                }
            }, ct);
        }
        return task;
    }
    /// <summary>
    /// Blocking read of exactly size bytes, looping because Receive may return fewer than asked.
    /// Returns null for a negative size, when the peer closes (Receive returns 0) or on any
    /// exception; a size of 0 gives an empty array.
    /// </summary>
    public byte[] ReceivePacket(Socket s, int size)
    {
        int offset = 0, size_received = 0;
        byte[] ret_val = size < 0 ? null : new byte[size];

        if (ret_val != null)
        {
            try
            {
                while (size_received != size)
                {
                    int read = s.Receive(ret_val, offset, size - size_received, SocketFlags.None);
                    if (read == 0) { ret_val = null; break; }
                    size_received += read;
                    offset += read;
                }
            }
            catch
            {
                ret_val = null;
            }
        }

        return ret_val;
    }
    /// <summary>
    /// Live handler run by ServerRequest on the stream socket: starts the decode loop, then reads a
    /// DATA_FRAME_HEADER and body per frame, timestamps the frame and queues it in receivedFrame
    /// until the token fires or a read fails. Returning closes the socket, so this loop is the
    /// connection's lifetime.
    /// </summary>
    private void GetServerLiveStream(Socket s, CancellationToken ct)
    {
        // The decode task goes into m_asrSurveilReceivedFrame so StopLiveStream can cancel it;
        // this handler also cancels it when the loop ends.
        AsyncRequestObject aro = new AsyncRequestObject();
        aro.task = Task.Factory.StartNew(() =>
        {
            try
            {
                SurveilReceivedFrame(aro.cancellationToken,true);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        },
        aro.cancellationToken,
        TaskCreationOptions.LongRunning,
        TaskScheduler.Default);
        m_asrSurveilReceivedFrame = aro;

        bool blockstart = false;
        byte prevMode = 0;
        byte[] protocol_header = null;

        // The token is only checked between frames, so a Receive waiting for data notices
        // cancellation only after it returns.
        while (!ct.WaitHandle.WaitOne(0))
        {
            // The fixed-size header comes first; its TotalLength says how many body bytes follow.
            protocol_header = ReceivePacket(s, Marshal.SizeOf(typeof(DATA_FRAME_HEADER)));

            if (protocol_header == null) break;

            GCHandle pinHeader3 = GCHandle.Alloc(protocol_header, GCHandleType.Pinned);
            DATA_FRAME_HEADER dfh =
                (DATA_FRAME_HEADER)Marshal.PtrToStructure(
                    pinHeader3.AddrOfPinnedObject(), typeof(DATA_FRAME_HEADER));
            pinHeader3.Free();

            // Live frames are stamped with the UTC receive time, which non-key frames then replace
            // with an interpolated time.
            DateTime frameTime = DateTime.UtcNow;
            if (dfh.KeyFlag != 0)
            {
                // At a key frame, the time since the previous key and cntFrames, which counts that
                // key and the frames after it, describe the last complete group; cntFrames then
                // restarts at 1.
                if (lastReceivedKeyTime != DateTime.MinValue && frameTime > lastReceivedKeyTime
                    && cntFrames > 0)
                {
                    durationKeyToKey = frameTime - lastReceivedKeyTime;
                    cntFramesKeyToKey = cntFrames;
                }
                // Guards against a clock step making the duration negative; a zero duration turns
                // interpolation off until the next valid group.
                if (durationKeyToKey.Ticks < 0)
                {
                    durationKeyToKey = new TimeSpan();
                    cntFramesKeyToKey = 0;
                }
                if (DebuggingDurationKeyFrameToKeyFrame != 0)
                {
                    Trace.WriteLine("[DEBUG]KeyFrame to KeyFrame, Duration[" + durationKeyToKey.TotalMilliseconds + "], Frames[" + cntFramesKeyToKey + "]");
                }
                lastReceivedKeyTime = frameTime;
                cntFrames = 1;
            }
            else
            {
                if (durationKeyToKey.TotalMilliseconds > 0 && cntFramesKeyToKey > 0)
                {
                    // Spreads non-key frames evenly at the last group's rate: if that group took
                    // 1000 ms over 10 frames, the first frame after a key gets key time plus
                    // 1000*1/10 = 100 ms, the next plus 200 ms.
                    double interval = durationKeyToKey.TotalMilliseconds * cntFrames / cntFramesKeyToKey;
                    frameTime = lastReceivedKeyTime.AddMilliseconds(interval);
                }
                cntFrames++;
            }

            // Body length is TotalLength minus the header size; a negative length makes
            // ReceivePacket return null, which ends the loop below.
            protocol_header = ReceivePacket(s, dfh.TotalLength - Marshal.SizeOf(typeof(DATA_FRAME_HEADER)));

            // Debug aid: appends each receive gap in ms, marking key frames with *, and traces the
            // list every DebuggingFrameRecvInterval frames.
            if (DebuggingFrameRecvInterval > 0)
            {
                swFrmRecv.Stop();
                strFrmRecv += swFrmRecv.ElapsedMilliseconds;
                if (dfh.KeyFlag == 1)
                {
                    strFrmRecv += "*";
                }
                strFrmRecv += ", ";
                cntFrmRecv++;
                if (cntFrmRecv >= DebuggingFrameRecvInterval)
                {
                    Trace.WriteLine("Receive live frame interval [ms](*:key) : " + strFrmRecv);
                    strFrmRecv = string.Empty;
                    cntFrmRecv = 0;
                }
                swFrmRecv.Restart();
            }

            if (protocol_header == null) break;

            ReceivedFrameInfo rfi = new ReceivedFrameInfo();
            rfi.dfh = dfh;
            rfi.frame = protocol_header;
            rfi.frameTime = frameTime;

            // A StreamingMode change between consecutive frames is remembered for the key-only
            // filter and for the buffered handoff.
            bool changeMode = false;
            if (prevMode != dfh.StreamingMode)
            {
                changeMode = true;
            }
            prevMode = dfh.StreamingMode;//ストリーミングモードが変わるとき

            // Once a key frame has been seen, later non-key frames are dropped before queuing; a
            // mode change clears the flag, so non-key frames pass again until the next key
            // arrives.
            if (m_OnlyKeyFrameLive)
            {
                if (changeMode)
                {
                    blockstart = false;
                }
                if (dfh.KeyFlag == 0)
                {
                    if (blockstart)
                    {
                        continue;
                    }
                }
                else
                {
                    blockstart = true;
                }
            }


            lock (lockObjReceivedFrame)
            {
                // Unbuffered handoff favours latency: an idle decoder with an empty read side gets
                // the frame at once. Otherwise frames collect on the write side until a new key
                // frame pushes the collected group across, discarding frames the decoder had not
                // reached.
                if (m_EnableRecvFrmBuffering == false)
                {
                    if (receivedFrame.ReadSide.Count == 0)
                    {
                        receivedFrame.WriteSide.Add(rfi);
                        receivedFrame.SwitchBuffer();
                    }
                    else
                    {
                        if (receivedFrame.WriteSide.Count > 0 && rfi.dfh.KeyFlag != 0)
                        {
                            receivedFrame.SwitchBuffer();
                            receivedFrame.WriteSide.Add(rfi);
                        }
                        else
                        {
                            receivedFrame.WriteSide.Add(rfi);
                        }
                    }
                }
                else
                {
                    // Buffered handoff holds whole key-to-key groups so their timestamps can be
                    // corrected before decoding.
                    if (rfi.dfh.KeyFlag != 0)
                    {
                        // When the waiting group starts with a key older than this one, its frames
                        // are re-spaced evenly between the two keys: a 5-frame group spanning 500
                        // ms gets offsets 0, 100, 200, 300 and 400 ms. The group then goes to the
                        // decoder and this key starts a new one.
                        if (receivedFrame.WriteSide.Count > 0
                            && receivedFrame.WriteSide[0].dfh.KeyFlag != 0
                            && receivedFrame.WriteSide[0].frameTime < rfi.frameTime)
                        {
                            TimeSpan dt = rfi.frameTime - receivedFrame.WriteSide[0].frameTime;
                            if (DebuggingDurationKeyFrameToKeyFrame != 0)
                            {
                                Trace.WriteLine("KeyFrame received, FrameTime recalc. Duration[" + dt.TotalMilliseconds + "], Frames[" + receivedFrame.WriteSide.Count + "]");
                            }
                            for (int i = 0; i < receivedFrame.WriteSide.Count; i++)
                            {
                                double interval = dt.TotalMilliseconds * i / receivedFrame.WriteSide.Count;
                                receivedFrame.WriteSide[i].frameTime = receivedFrame.WriteSide[0].frameTime.AddMilliseconds(interval);
                            }
                        }

                        receivedFrame.SwitchBuffer();
                        receivedFrame.WriteSide.Add(rfi);
                    }
                    else
                    {
                        receivedFrame.WriteSide.Add(rfi);

                        // A group not led by a key can't be retimed; it keeps growing while the
                        // decoder holds 1 to 127 frames. It is forwarded once the decoder is empty
                        // or holds 128 or more, and in the latter case the switch discards those
                        // queued frames.
                        if (receivedFrame.WriteSide.Count > 0 &&
                            receivedFrame.WriteSide[0].dfh.KeyFlag == 0)
                        {
                            if (0 < receivedFrame.ReadSide.Count && receivedFrame.ReadSide.Count < 128)
                            {
                                continue;
                            }
                            else
                            {
                                receivedFrame.SwitchBuffer();
                            }
                        }
                        else if (changeMode)
                        {
                            // A key-led group is normally held until the next key, but a streaming
                            // mode change forwards it at once.
                            receivedFrame.SwitchBuffer();
                        }
                    }
                }
            }
        }

        // A null protocol_header means a read failed or the server closed; it is reported through
        // OnServerDisconnect unless the token was cancelled, in which case the stop was requested
        // and is only logged.
        if (protocol_header == null)
        {
            if (ct.IsCancellationRequested)
            {
                LogMessage("Live stream canceled");
            }
            else
            {
                if (OnServerDisconnect != null)
                {
                    // Posts the event to the captured context when there is one, otherwise calls
                    // it on this receive thread.
                    if (m_ts != null)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                OnServerDisconnect(DisconnectSituation.GetServerLiveStream);
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine(e.ToString());
                            }
                        },
                        CancellationToken.None,
                        TaskCreationOptions.None, m_ts);
                    }
                    else
                    {
                        OnServerDisconnect(DisconnectSituation.GetServerLiveStream);
                    }
                }
            }
        }
        // Ends the decode loop this handler started.
        if (aro != null)
        {
            aro.Cancel();
            aro = null;
        }
    }

    /// <summary>
    /// Decodes one live frame and, if the session produced an image, offers it to CallOnNewFrame
    /// subject to ImageSamplingSkip. pFrame is the session's output and is passed on without a
    /// copy. The call then waits up to 500 ms for the callback, so decoding can't run ahead of the
    /// consumer.
    /// </summary>
    private void DecodeFrame(VIDecodingSession decodingSession, DATA_FRAME_HEADER dfh, byte[] frame, DateTime frameTime)
    {
        IntPtr pFrame = IntPtr.Zero;
        int length = 0;
        if (0 < decodingSession.Decode(frame, dfh.FrameWidth, dfh.FrameHeight, dfh.KeyFlag, ref pFrame, ref length))
        {
            OnNewFrameInfo onfi = new OnNewFrameInfo();
            onfi.frame = pFrame;
            onfi.length = length;
            onfi.width = dfh.FrameWidth;
            onfi.height = dfh.FrameHeight;
            onfi.cameraID = dfh.CameraID;
            onfi.frameTime = frameTime;

            // Delivers one image out of every ImageSamplingSkip+1: with 2, images 1 and 2 are
            // dropped, image 3 is shown, then the count restarts.
            if (0 < m_ImageSamplingSkip && !m_OnlyKeyFrameLive)
            {
                if (m_ImageSamplingSkipCount < m_ImageSamplingSkip)
                {
                    m_ImageSamplingSkipCount++;
                    return;
                }
                else
                {
                    m_ImageSamplingSkipCount = 0;
                }
            }
            // The slot holds a single pending image; if CallOnNewFrame has not taken the previous
            // one, it is replaced and traced as lost.
            lock (lockObjOnNewFrameInfo)
            {
                if (NextOnNewFrameInfo != null)
                { Trace.WriteLine("lost one decoded frame."); }

                NextOnNewFrameInfo = onfi;
            }
            // Resetting the finished event before signalling makes the wait below see only the
            // completion of this image.
            areOnNewFrameFinished.Reset();
            areOnNewFrame.Set();
            areOnNewFrameFinished.WaitOne(500);
        }
    }
    /// <summary>
    /// Playback counterpart that also records each image in PlaybackFrameCache for frame stepping.
    /// During a cache extension the image is only cached. While paused it is cached and the pause
    /// request is sent again, so in neither case does it reach OnNewFrame.
    /// </summary>
    private void DecodeFrame(VIDecodingSession decodingSession, VISPlayer.SPHeader_Video vh, byte[] frame, DateTime frameTime)
    {
        IntPtr pFrame = IntPtr.Zero;
        int length = 0;
        byte isKey = (vh.IsKey) ? (byte)1 : (byte)0;
        if (0 < decodingSession.Decode(frame, vh.FrameWidth, vh.FrameHeight, isKey, ref pFrame, ref length))
        {
            OnNewFrameInfo onfi = new OnNewFrameInfo();
            onfi.frame = pFrame;
            onfi.length = length;
            onfi.width = vh.FrameWidth;
            onfi.height = vh.FrameHeight;
            onfi.cameraID = vh.CameraID;
            onfi.frameTime = frameTime;

            // Sampling counts through m_ImageSamplingSkipCount, the same counter the live path
            // uses; each stream start or restart resets it to 0.
            if (0 < m_ImageSamplingSkip && // no skip with keyframe only
                !m_onlykeyframe &&         // no skip at non-1.0 speed
                m_playspeed==1.0             )
            {
                if (m_ImageSamplingSkipCount < m_ImageSamplingSkip)
                {
                    m_ImageSamplingSkipCount++;
                    return;
                }
                else
                {
                    m_ImageSamplingSkipCount = 0;
                }
            }

            // Outside an extension, fast-forward and reverse empty the cache before each image, so
            // at those speeds it holds only the latest one; speeds from 0 to 1 keep building it.
            if(m_playspeed > 1.0 || m_playspeed < 0)
            {
                if(CntPlaybackFrameExtending < 0)
                {
                    ClearPlaybackFrameCache();
                }
            }
            // Forward play adds at the newest end and trims the oldest beyond
            // PlaybackFrameCacheMaxNum; reverse play does the opposite, so the cache keeps the
            // frames nearest the current position.
            if(m_playspeed > 0)
            {
                AddPlaybackFrameCache(onfi, CacheEnd.Newest);
                CheckPlaybackFrameCacheCount(CacheEnd.Oldest, PlaybackFrameCacheMaxNum);
            }
            else
            {
                AddPlaybackFrameCache(onfi, CacheEnd.Oldest);
                CheckPlaybackFrameCacheCount(CacheEnd.Newest, PlaybackFrameCacheMaxNum);
            }
            // Each image cached during an extension wakes the waiting step task. After more than
            // half the cache size has arrived (6 images with the default 10, since 10/2 = 5)
            // playback is paused and the extension ends.
            if (CntPlaybackFrameExtending >= 0)
            {
                arePlaybackFrameExtend.Set();
                CntPlaybackFrameExtending++;
                if( CntPlaybackFrameExtending > PlaybackFrameCacheMaxNum/2)
                {
                    Pause();
                    CntPlaybackFrameExtending = -1;
                }
                return;        
            }

            // Images arriving after Pause stay in the cache only, and each one sends the pause
            // request again.
            if (m_paused)
            {
                Pause();
                return;
            }

            lock (lockObjOnNewFrameInfo)
            {
                if (NextOnNewFrameInfo != null)
                { Trace.WriteLine("lost one decoded frame."); }

                NextOnNewFrameInfo = onfi;
            }
            areOnNewFrameFinished.Reset();
            areOnNewFrame.Set();
            areOnNewFrameFinished.WaitOne(500);
        }
    }
    /// <summary>
    /// Handler for the HELLO connection. A reply that deserializes to a Server is stored in
    /// m_metadata and OnMetadata is raised; any other object is logged as a login failure, and an
    /// empty reply as the server closing. The read uses the instance-wide token rather than ct.
    /// </summary>
    private void GetServerMetadata(Socket s, CancellationToken ct)
    {
        byte[] resp = ReadPktFromServer(s, m_cancellationToken);
        if (resp.Length != 0)
        {
            object returnObj = VISerialization.DeserializeObject(resp, 0, resp.Length);
            if (returnObj.GetType() == typeof(Server))
            {
                m_metadata = (Server)returnObj;
                LogMessage(string.Format("Server metadata retrieved for: {0}", m_serverURL));
                if (OnMetadata != null)
                {
                    if (m_ts != null)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                OnMetadata();
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine(e.ToString());
                            }
                        },
                        CancellationToken.None,
                        TaskCreationOptions.None, m_ts);
                    }
                    else
                    {
                        OnMetadata();
                    }
                }
            }
            else
            {
                LogMessage(string.Format("Login failure for: {0}", m_serverURL));
            }
        }
        else
        {
            LogMessage(string.Format("Server closed connection: {0}", m_serverURL));
        }
    }


    /// <summary>
    /// Stops any running stream, keeps only cameras the metadata knows, and starts the live
    /// connection. Returns 0 once the request is started, not when video arrives; -1 for a null
    /// list, -2 while metadata hasn't arrived, -3 when no requested camera is valid.
    /// </summary>
    public int StartLiveStream(int[] cameras)
    {
        StopLiveStream();
        StopPlaybackStream();

        Server m = m_metadata;
        if (cameras == null)
        {
            LogMessage("StartLiveStream: No cameras selected");
            return -1;
        }
        if (m == null)
        {
            LogMessage("StartLiveStream: No camera metadata");
            return -2;
        }

        // Invalid cameras are logged and skipped; requesting 1, 2 and 99 where only 1 and 2 exist
        // streams 1 and 2.
        var serverCameraList = new List<int>();
        foreach (int camera in cameras)
        {
            if (m.Cameras.GetCameraID(camera) != null)
                serverCameraList.Add(camera);
            else
                LogMessage(string.Format("StartLiveStream: {0} is not a valid camera", camera));
        }
        if (serverCameraList.Count < 1)
        {
            return -3;
        }
        m_ImageSamplingSkipCount = 0;
        m_cameras = serverCameraList;

        // A new dictionary drops presets cached for the previous stream and turns on the cached
        // RecallPreset path.
        m_presets = new Dictionary<Int32, ArrayList>();

        DataRequestHeader drh = new DataRequestHeader();
        drh.StreamingMode = (VITypes.StreamingMode)255;
        drh.CameraList = serverCameraList.ToArray();
        drh.Use2ndStream = m_Use2ndStream;
        Trace.WriteLine("VISvr.StartLiveStream : [Use2ndStream:" + m_Use2ndStream + "]");
        m_asrLiveStream = new AsyncRequestObject();
        // The live connection uses the port reported by the metadata, while the other requests use
        // the constructor's port.
        m_asrLiveStream.task = ServerRequest((short)(m_metadata.DefaultPort),
            VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_CONNECT_SVR, m_user, m_pass,
            m_connToken, drh),
            m_asrLiveStream.cancellationToken, GetServerLiveStream,
            TaskCreationOptions.LongRunning);

        return 0;
    }
    /// <summary>
    /// Cancels the live connection and the shared decode and delivery loops; because those loops
    /// are shared, this also stops a playback stream's decoding and delivery.
    /// </summary>
    public void StopLiveStream()
    {
        if (m_asrLiveStream != null)
        {
            m_asrLiveStream.Cancel();
            m_asrLiveStream = null;
        }
        if (m_asrSurveilReceivedFrame != null)
        {
            m_asrSurveilReceivedFrame.Cancel();
            m_asrSurveilReceivedFrame = null;
        }
        if (m_asrCallOnNewFrame != null)
        {
            m_asrCallOnNewFrame.Cancel();
            m_asrCallOnNewFrame = null;
        }
    }
    /// <summary>
    /// Binary-serializes an object into a byte array.
    /// </summary>
    private byte[] SerializeObject(object o)
    {
        MemoryStream memstr = new MemoryStream();
        BinaryFormatter bfmt = new BinaryFormatter();
        bfmt.Serialize(memstr, o);
        memstr.Seek(0, 0);
        return memstr.ToArray();
    }
    /// <summary>
    /// Sends a PTZAction setting for cameraID with the given command and speed; the returned task
    /// is not observed, so failures only reach the trace.
    /// </summary>
    public void StartPTZOperation(int cameraID, string cmd, int speed)
    {
        CommonCMDHeader cmdHeader = new CommonCMDHeader();
        cmdHeader.IntParameter1 = cameraID;
        cmdHeader.IntParameter2 = speed;
        cmdHeader.IntParameter3 = 0;
        cmdHeader.StrParameter1 = "PTZAction";
        cmdHeader.StrParameter2 = cmd;
        cmdHeader.StrParameter3 = "";

        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_SETTING,
                                                m_user, m_pass, m_connToken,
                                                cmdHeader);


        ServerRequest(m_port, req, m_cancellationToken, null, TaskCreationOptions.None);
    }
    /// <summary>
    /// Requests a camera's preset list and waits up to WaitTimeout; returns the ArrayList, or null
    /// on timeout, another reply type or any error, which the catch swallows.
    /// </summary>
    public ArrayList GetPTZPresets(int cameraID)
    {
        ArrayList presetList = null;

        CommonCMDHeader cmdHeader = new CommonCMDHeader();
        cmdHeader.IntParameter1 = cameraID;
        cmdHeader.IntParameter2 = 0;
        cmdHeader.IntParameter3 = 0;
        cmdHeader.StrParameter1 = "GetPresets";
        cmdHeader.StrParameter2 = "1";
        cmdHeader.StrParameter3 = "";

        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_SETTING,
                                                m_user, m_pass, m_connToken,
                                                cmdHeader);

        Task<object> rTask = ServerRequest(m_port, req, m_cancellationToken);
        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if (rTask.Result.GetType() == typeof(ArrayList))
                {
                    presetList = (ArrayList)rTask.Result;
                }
            }
        }
        catch (Exception ex)
        {
            ex.ToString();
        }

        return presetList;
    }
    private void GetPTZPresets(Socket s, CancellationToken ct)
    {
        byte[] resp = ReadPktFromServer(s, ct);
        object returnObj = VISerialization.DeserializeObject(resp, 0, resp.Length);
        bool isPresetList = returnObj.GetType() == typeof(ArrayList);
    }
    /// <summary>
    /// Sets OnlyKeyFrame from VI.SPKeyFrameOnly for the current camera count and the given speed;
    /// with no cameras selected yet, key-only is turned off.
    /// </summary>
    public void SetOptimumKeyFrameOnly(float speed)
    {
        if (m_cameras != null)
        {
            this.m_onlykeyframe = VI.SPKeyFrameOnly(m_cameras.Count, speed);
        }
        else
        {
            this.m_onlykeyframe = false;
        }
    }
    /// <summary>
    /// Sends a change-speed request on the playback command socket and records the speed as both
    /// requested and sent, which stops the receive loop from re-sending it. Does nothing before the
    /// command connection exists; send errors are traced. RequestObject is 1 when key-only is on or
    /// the speed isn't 1.
    /// </summary>
    public void SetPlaybackSpeed(float speed)
    {
        try
        {
            if(m_asrPlaybackStreamCmd == null)
            {
                return;
            }
            this.m_playspeed = speed;
            m_sentspeed = m_playspeed;

            VISPlayer.SPCommandRequest request = new VISPlayer.SPCommandRequest();
            request.CommandRequestCode = VISPlayer.SPCommandRequestCode.VI_REQUEST_START_CHANGE_SPEED;
            request.PlaySpeed = speed;
            if (this.m_onlykeyframe || this.m_playspeed != 1)
            {
                request.RequestObject = 1;
            }
            else
            {
                request.RequestObject = 0;
            }

            byte[] serializedRequest = VISerialization.SerializeToArray(request);
            byte[] pkt = null;
            int headerLength = 0, length = 0;
            new GeneralPacker().PackData(serializedRequest, 0, serializedRequest.Length,
                ref pkt, ref headerLength, ref length);
            // CancellationToken.None lets the request go out whole even while a stop is cancelling
            // tokens.
            Transmit(m_asrPlaybackStreamCmd.socket, pkt, length, CancellationToken.None);
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
        }
    }
    /// <summary>
    /// Sends a block-play request at the current speed, then marks the stream paused; the flag is
    /// set only after the send succeeded.
    /// </summary>
    public void Pause()
    {
        try
        {
            if (m_asrPlaybackStreamCmd == null)
            {
                return;
            }
            VISPlayer.SPCommandRequest request = new VISPlayer.SPCommandRequest();
            request.CommandRequestCode = VISPlayer.SPCommandRequestCode.VI_REQUEST_BLOCK_PLAY;
            request.PlaySpeed = m_playspeed;
            if (this.m_onlykeyframe || this.m_playspeed != 1)
            {
                request.RequestObject = 1;
            }
            else
            {
                request.RequestObject = 0;
            }
            byte[] serializedRequest = VISerialization.SerializeToArray(request);
            byte[] pkt = null;
            int headerLength = 0, length = 0;
            new GeneralPacker().PackData(serializedRequest, 0, serializedRequest.Length,
                ref pkt, ref headerLength, ref length);
            Transmit(m_asrPlaybackStreamCmd.socket, pkt, length, CancellationToken.None);

            m_paused = true;
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
        }
    }

    /// <summary>
    /// Repositions a running playback to startTime at the given speed over the existing command
    /// connection, using the instance's camera list. Sent speed 0 and a repeat count of 10 make the
    /// receive loop push the speed on the first frames after the jump.
    /// </summary>
    public void ReStartPlaybackStream(int[] cameras, DateTime startTime, float speed, bool ClearPausingFlag = true)
    {
        try
        {
            // A normal restart also ends any cache extension and empties the cache, since the new
            // position may not border the cached frames; the step functions pass false to keep
            // both and to keep m_paused.
            if (ClearPausingFlag && CntPlaybackFrameExtending >= 0)
            {
                Pause();
                CntPlaybackFrameExtending = -1;

                ClearPlaybackFrameCache();
                LastOnNewFrameTime = DateTime.MinValue;
                LastCachedFrameTime = DateTime.MinValue;
            }
            if (m_asrPlaybackStreamCmd == null)
            {
                return;
            }
            this.m_playspeed = speed;
            m_sentspeed = 0;
            m_setplayspeedtimes = m_setplayspeedrepeattimes;
            if (ClearPausingFlag)
            {
                m_paused = false;
            }

            m_ImageSamplingSkipCount = 0;

            // Key-only is requested when OnlyKeyFrame is set or the speed differs from 1; the
            // request itself always carries PlaySpeed 1, and the real speed follows through
            // SetPlaybackSpeed.
            bool keyOnly = true;
            if (!this.m_onlykeyframe && this.m_playspeed == 1)
            {
                keyOnly = false;
            }

            VISPlayer.SPCommandRequest request = new VISPlayer.SPCommandRequest();
            request.CommandRequestCode = VISPlayer.SPCommandRequestCode.VI_REQUEST_START_REVERSE;
            request.PlaySpeed = 1;
            VISPlayer.SPCommandRequest_ServerControl serverControl = new VISPlayer.SPCommandRequest_ServerControl();
            serverControl.StartTime = startTime;
            serverControl.KeyOnly = keyOnly;
            serverControl.CameraList = this.m_cameras;
            request.RequestObject = serverControl;
            byte[] serializedRequest = VISerialization.SerializeToArray(request);
            byte[] pkt = null;
            int headerLength = 0, length = 0;
            new GeneralPacker().PackData(serializedRequest, 0, serializedRequest.Length,
                ref pkt, ref headerLength, ref length);
            Transmit(m_asrPlaybackStreamCmd.socket, pkt, length, CancellationToken.None);
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
        }
    }
    /// <summary>
    /// Resumes playback at the current speed. With ClearPausingFlag false m_paused stays set, so
    /// frame stepping lets frames flow into the cache without them reaching OnNewFrame.
    /// </summary>
    public void Continue(bool ClearPausingFlag = true)
    {
        try
        {
            if (m_asrPlaybackStreamCmd == null)
            {
                return;
            }
            VISPlayer.SPCommandRequest request = new VISPlayer.SPCommandRequest();
            request.CommandRequestCode = VISPlayer.SPCommandRequestCode.VI_REQUEST_START_PLAY;
            request.PlaySpeed = m_playspeed;
            if(this.m_onlykeyframe || this.m_playspeed != 1)
            {
                request.RequestObject = 1;
            }
            else
            {
                request.RequestObject = 0;
            }
            byte[] serializedRequest = VISerialization.SerializeToArray(request);
            byte[] pkt = null;
            int headerLength = 0, length = 0;
            new GeneralPacker().PackData(serializedRequest, 0, serializedRequest.Length,
                ref pkt, ref headerLength, ref length);
            Transmit(m_asrPlaybackStreamCmd.socket, pkt, length, CancellationToken.None);
            if (ClearPausingFlag)
            {
                m_paused = false;
            }
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
        }
    }
    /// <summary>
    /// Command-connection handler for playback. It starts the decode loop, publishes this socket
    /// for the control calls, checks the server's answer and sends the start request. It then reads
    /// frames from the data connection opened by GetServerPlaybackStreamData and queues them,
    /// ending with OnPlaybackReachedEnd or OnServerDisconnect.
    /// </summary>
    private void GetServerPlaybackStreamCmd(Socket s, CancellationToken ct)
    {
        AsyncRequestObject aro = new AsyncRequestObject();
        aro.task = Task.Factory.StartNew(() =>
        {
            try
            {
                SurveilReceivedFrame(aro.cancellationToken,false);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        },
        aro.cancellationToken,
        TaskCreationOptions.LongRunning,
        TaskScheduler.Default);
        m_asrSurveilReceivedFrame = aro;

        Dictionary<int, VIDecodingSession> decodingSession = new Dictionary<int, VIDecodingSession>();

        DateTime prevvideotime = DateTime.MinValue;

        // The control calls send on this socket and do nothing until it is set.
        m_asrPlaybackStreamCmd.socket = s;
        // Reads exactly GeneralResponse.TOTAL_LENGTH bytes, waiting without limit for the first
        // chunk and up to 1 s for the rest.
        byte[] resp  = ReadPktFromServer(s, m_cancellationToken, 1000, GeneralResponse.TOTAL_LENGTH, true);
        object returnObj = VISerialization.DeserializeObject(resp, 0, resp.Length);
        if (returnObj.GetType() == typeof(GeneralResponse))
        {
            // 401 means no playback rights; nothing more is sent and the handler ends without
            // raising an event.
            if (((GeneralResponse)returnObj).ResponseCode == 401)
            {
                LogMessage(string.Format("User does not have playback rights"));
            }
            else
            {
                // Key-only or a speed other than 1 starts the server in key-only mode.
                bool sendPlayRequest = true;
                if (this.m_onlykeyframe || this.m_playspeed != 1)
                {
                    sendPlayRequest = false;
                }
                PacketInfoType lastError = PacketInfoType.VI_PACKETINFO_NONE;
                    
                VISPlayer.SPCommandRequest request = new VISPlayer.SPCommandRequest();
                request.CommandRequestCode = VISPlayer.SPCommandRequestCode.VI_REQUEST_START_REVERSE;
                request.PlaySpeed = 1;
                VISPlayer.SPCommandRequest_ServerControl serverControl = new VISPlayer.SPCommandRequest_ServerControl();
                // m_playbackStart is set by the starter before this handler runs.
                serverControl.StartTime = m_playbackStart;
                serverControl.KeyOnly = !sendPlayRequest;
                serverControl.CameraList = this.m_cameras;
                request.RequestObject = serverControl;

                byte[] serializedRequest = VISerialization.SerializeToArray(request);
                byte[] pkt = null;
                int headerLength = 0, length = 0;
                new GeneralPacker().PackData(serializedRequest, 0, serializedRequest.Length,
                    ref pkt, ref headerLength, ref length);
                Transmit(s, pkt, length, ct);

                // Wait for PLAYER_FRAME_HEADER with PacketInfoType.VI_PACKETINFO_PLAYBACK_BEFORE_START
                //   and follow with 4 lengths data
                bool breakLoop = false;
                // Each data message is a PLAYER_FRAME_HEADER, a 2-byte info type, infoLength-2
                // bytes of info (an SPHeader_Video for video) and then the frame bytes; every read
                // is bounded so message boundaries hold.
                while (!breakLoop)
                {
                    int expectedDataSize = Marshal.SizeOf(typeof(PLAYER_FRAME_HEADER));
                    // The first wait has no limit, so a paused or silent stream does not end the
                    // loop.
                    byte[] protocol_header = ReadPktFromServer(m_asrPlaybackStreamData.socket, ct,
                                                                                m_waittimeout, expectedDataSize, true);
                    if (protocol_header.Length == expectedDataSize)//received pfh
                    {
                        GCHandle pinHeader = GCHandle.Alloc(protocol_header, GCHandleType.Pinned);
                        PLAYER_FRAME_HEADER pfh =
                            (PLAYER_FRAME_HEADER)
                            Marshal.PtrToStructure(pinHeader.AddrOfPinnedObject(), typeof(PLAYER_FRAME_HEADER));
                        pinHeader.Free();

                        // A zero infoLength leaves no info type to read, so the loop ends.
                        if (pfh.infoLength != 0)
                        {


                            expectedDataSize = 2;
                            protocol_header = ReadPktFromServer(m_asrPlaybackStreamData.socket, ct,
                                                                                        m_waittimeout, expectedDataSize, true);
                            if (protocol_header.Length == expectedDataSize)//receive pket info
                            {
                                lastError = (PacketInfoType)BitConverter.ToInt16(protocol_header, 0);
                                switch (lastError)
                                {
                                    case PacketInfoType.VI_PACKETINFO_PLAYBACK_SVR_TRANSFER_DATA:
                                        {
                                            // The info block must be at least an SPHeader_Video
                                            // long to be mapped onto that struct.
                                            expectedDataSize = pfh.infoLength - 2;
                                            protocol_header = ReadPktFromServer(m_asrPlaybackStreamData.socket, ct,
                                                                                                        m_waittimeout, expectedDataSize, true);
                                            if (protocol_header.Length == expectedDataSize &&
                                                expectedDataSize >= Marshal.SizeOf(typeof(VISPlayer.SPHeader_Video)))//received spheader_video
                                            {
                                                GCHandle pinHeader2 = GCHandle.Alloc(protocol_header, GCHandleType.Pinned);
                                                VISPlayer.SPHeader_Video vh =
                                                (VISPlayer.SPHeader_Video)Marshal.PtrToStructure(
                                                    pinHeader2.AddrOfPinnedObject(), typeof(VISPlayer.SPHeader_Video));
                                                pinHeader2.Free();


                                                // Frame size is dataLength less 10 fixed bytes and
                                                // the info block: dataLength 5000 with infoLength 60
                                                // leaves 4930 bytes; a negative result ends the
                                                // loop.
                                                expectedDataSize = pfh.dataLength - 4
                                                    - 2
                                                    - 4 - pfh.infoLength;
                                                if (expectedDataSize < 0)
                                                {
                                                    Trace.WriteLine("###  GetServerPlaybackStreamCmd : invalid frame data length. Close socket.");
                                                    breakLoop = true;
                                                    // This break leaves only the switch; breakLoop ends
                                                    // the read loop.
                                                    break;
                                                }
                                                protocol_header = ReadPktFromServer(m_asrPlaybackStreamData.socket, ct,
                                                                                                            m_waittimeout, expectedDataSize, true);
                                                if (protocol_header.Length == expectedDataSize)
                                                {
                                                    ReceivedFrameInfo rfi = new ReceivedFrameInfo();
                                                    rfi.vh = vh;
                                                    rfi.frame = protocol_header;
                                                    rfi.frameTime = vh.FrameTime;

                                                    // Same unbuffered handoff as live: an idle decoder
                                                    // takes the frame at once, a key frame pushes the
                                                    // collected group across, others accumulate;
                                                    // EnableRecvFrmBuffering isn't read here.
                                                    lock (lockObjReceivedFrame)
                                                    {
                                                        if (receivedFrame.ReadSide.Count == 0)
                                                        {
                                                            receivedFrame.WriteSide.Add(rfi);
                                                            receivedFrame.SwitchBuffer();
                                                        }
                                                        else
                                                        {
                                                            if (receivedFrame.WriteSide.Count > 0 && rfi.vh.IsKey)
                                                            {
                                                                receivedFrame.SwitchBuffer();
                                                                receivedFrame.WriteSide.Add(rfi);
                                                            }
                                                            else
                                                            {
                                                                receivedFrame.WriteSide.Add(rfi);
                                                            }
                                                        }
                                                    }

                                                    // Keeps the server at m_playspeed. After a start or
                                                    // restart m_sentspeed is 0, so the first frame sends
                                                    // the speed; speed 1 is only marked as sent, since
                                                    // the stream starts at 1.
                                                    if (m_playspeed != m_sentspeed)
                                                    {
                                                        if (m_playspeed == 1)
                                                        {
                                                            m_sentspeed = m_playspeed;
                                                        }
                                                        else
                                                        {
                                                            float tempSpeed = m_playspeed;
                                                            SetPlaybackSpeed(tempSpeed);
                                                        }
                                                    }
                                                    else if (m_setplayspeedtimes > 0)
                                                    {
                                                        Trace.WriteLine("### Repeat call SetPlaybackSpeed(" + m_playspeed + ")");
                                                        m_setplayspeedtimes--;
                                                        // Later frames re-send the speed on background tasks
                                                        // until the repeat count, 10 after a start, runs
                                                        // out.
                                                        Task.Factory.StartNew(() =>
                                                        {
                                                            try
                                                            {
                                                                SetPlaybackSpeed(m_playspeed);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                Trace.WriteLine(e.ToString());
                                                            }
                                                        }, ct);
                                                    }
                                                    else if (prevvideotime != DateTime.MinValue)
                                                    {
                                                        // At speed 1, after the re-sends, this corrects lag.
                                                        // t1 is the frame's age, t2 the time since the
                                                        // previous frame's time. If frames come closer
                                                        // together than 1000/RawFrameRate ms, speed drops to
                                                        // their ratio: at 10 fps (100 ms) a 50 ms gap gives
                                                        // 0.5. When the frame is older than WaitTimeout and
                                                        // half its age exceeds the gap, playback restarts at
                                                        // this frame instead. Both change m_playspeed, so
                                                        // this check stays off until speed 1 is requested
                                                        // again.
                                                        if (m_playspeed == 1)
                                                        {
                                                            TimeSpan t1 = DateTime.UtcNow - vh.FrameTime;
                                                            TimeSpan t2 = DateTime.UtcNow - prevvideotime;
                                                            int threshould = (int)(t2.TotalMilliseconds * m_waittimeout / 1000);
                                                            if (t1.TotalMilliseconds < threshould)
                                                            {
                                                                t2 = vh.FrameTime - prevvideotime;
                                                                threshould = (int)(1000 / vh.RawFrameRate);
                                                                if (t2.TotalMilliseconds < threshould)
                                                                {
                                                                    float tempspeed = (float)(vh.RawFrameRate * t2.TotalMilliseconds / 1000);
                                                                    if (t1.TotalMilliseconds < m_waittimeout)
                                                                    {
                                                                        SetPlaybackSpeed(tempspeed);
                                                                    }
                                                                    else if (t1.TotalMilliseconds / 2 > t2.TotalMilliseconds)
                                                                    {
                                                                        LogMessage("restart PlaybackStream");
                                                                        ReStartPlaybackStream(null, vh.FrameTime, (float)tempspeed);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else if (m_playspeed > 1)
                                                        {
                                                            // Fast-forward: while frame times move forward, the
                                                            // speed request is sent again with every frame.
                                                            if (prevvideotime < vh.FrameTime)
                                                            {
                                                                LogMessage("retry SetPlaybackSpeed(" + m_playspeed + ")");
                                                                SetPlaybackSpeed(m_playspeed);
                                                            }
                                                        }
                                                        else if (m_playspeed < 0)
                                                        {
                                                            // Reverse: while frame times move backward, the
                                                            // speed request is sent again with every frame.
                                                            if (vh.FrameTime < prevvideotime)
                                                            {
                                                                LogMessage("retry SetPlaybackSpeed(" + m_playspeed + ")");
                                                                SetPlaybackSpeed(m_playspeed);
                                                            }
                                                        }
                                                    }

                                                    // Stored for the next frame's lag and direction
                                                    // checks.
                                                    prevvideotime = vh.FrameTime;

                                                    // No decode video here, least latency on client.
                                                }
                                                else ////not received expected size(Frame header)
                                                {
                                                    Trace.WriteLine("###  GetServerPlaybackStreamCmd : ReadPktFromServer Not received expected size(Frame data)");
                                                }
                                            }
                                            else ////not received expected size(SPHeader_Video)
                                            {
                                                Trace.WriteLine("###  GetServerPlaybackStreamCmd : ReadPktFromServer Not received expected size(SPHeader_Video)");
                                            }
                                        }
                                        break;
                                    case PacketInfoType.VI_PACKETINFO_DATA_CONNECTION_ERROR_MSG:
                                        {
                                            Trace.WriteLine("### PacketInfoType.DataConnectionError");
                                            breakLoop = true;
                                        }
                                        break;
                                    case PacketInfoType.VI_PACKETINFO_COMMAND_CONNECTION_ERROR_MSG:
                                        {
                                            Trace.WriteLine("###  PacketInfoType.CommandConnectionError");
                                            breakLoop = true;
                                        }
                                        break;
                                    case PacketInfoType.VI_PACKETINFO_ERROR_GENERAL_MSG:
                                        {
                                            // The payload of general-error and continue packets,
                                            // dataLength-8 bytes, is read and discarded to stay
                                            // aligned with the next header.
                                            expectedDataSize = pfh.dataLength - (2 + 4 + 2);
                                            protocol_header = ReadPktFromServer(m_asrPlaybackStreamData.socket, ct,
                                                                                                        m_waittimeout, expectedDataSize, true);
                                            if (protocol_header.Length == expectedDataSize)
                                            {
                                            }
                                        }
                                        break;
                                    case PacketInfoType.VI_PACKETINFO_END:
                                        {
                                            Trace.WriteLine("###  PacketInfoType.FINISHED");
                                            breakLoop = true;
                                        }
                                        break;
                                    case PacketInfoType.VI_PACKETINFO_CONTINUE:
                                        {
                                            expectedDataSize = pfh.dataLength - (2 + 4 + 2);
                                            protocol_header = ReadPktFromServer(m_asrPlaybackStreamData.socket, ct,
                                                                                                        m_waittimeout, expectedDataSize, true);
                                            if (protocol_header.Length == expectedDataSize)
                                            {
                                            }
                                        }
                                        break;
                                    case PacketInfoType.VI_PACKETINFO_FATAL_ERROR:
                                        {
                                            Trace.WriteLine("###  PacketInfoType.FatalError.");
                                            breakLoop = true;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else ////not received expected size(PacketInfoType)
                            {
                                Trace.WriteLine("###  GetServerPlaybackStreamCmd : ReadPktFromServer Not received expected size(PacketInfoType)");
                            }
                        }
                        else
                        {
                            Trace.WriteLine("### ERROR: pfh.infoLength is zero. Close socket.");
                            breakLoop = true;
                        } 
                    }
                    else
                    {
                        // A short header read is retried while the data socket is still connected;
                        // a closed socket ends the stream.
                        if( !m_asrPlaybackStreamData.socket.Connected )
                        {
                            Trace.WriteLine("Not received expected size packet and Socket is disconnected. Exit stream");
                            breakLoop = true;
                        }
                        else
                        {
                            Trace.WriteLine("###  GetServerPlaybackStreamCmd : ReadPktFromServer Not received expected size(PLAYER_FRAME_HEADER)");
                        }
                    }
                }


                if (lastError != PacketInfoType.VI_PACKETINFO_NONE)
                {
                    if (lastError == PacketInfoType.VI_PACKETINFO_END)
                    {
                        LogMessage(string.Format("Video has reached the end"));
                    }
                }

                // The end marker raises OnPlaybackReachedEnd; any other exit that wasn't a
                // cancellation is reported as a disconnect.
                if(lastError == PacketInfoType.VI_PACKETINFO_END )
                {
                    if (OnPlaybackReachedEnd != null)
                    {
                        if (m_ts != null)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                try
                                {
                                    OnPlaybackReachedEnd();
                                }
                                catch (Exception e)
                                {
                                    Trace.WriteLine(e.ToString());
                                }
                            },
                            CancellationToken.None,
                            TaskCreationOptions.None, m_ts);
                        }
                        else
                        {
                            OnPlaybackReachedEnd();
                        }
                    }                
                }
                else if (!ct.IsCancellationRequested)
                {
                    // Posted to the captured context when available, otherwise called on this
                    // thread.
                    if (OnServerDisconnect != null)
                    {
                        if (m_ts != null)
                        {
                            Task.Factory.StartNew(() =>
                            {
                                try
                                {
                                    OnServerDisconnect(DisconnectSituation.GetServerPlaybackStreamCmd);
                                }
                                catch (Exception e)
                                {
                                    Trace.WriteLine(e.ToString());
                                }
                            },
                            CancellationToken.None,
                            TaskCreationOptions.None, m_ts);
                        }
                        else
                        {
                            OnServerDisconnect(DisconnectSituation.GetServerPlaybackStreamCmd);
                        }
                    }
                }
            }
        }
        // Ends the decode loop this handler started.
        if (aro != null)
        {
            aro.Cancel();
            aro = null;
        }
    }
    /// <summary>
    /// Handler for the first playback connection, which carries frame data: stores its socket for
    /// the command handler's reads, opens the command connection, then blocks until its own token
    /// is cancelled.
    /// </summary>
    private void GetServerPlaybackStreamData(Socket s, CancellationToken ct)
    {
        m_asrPlaybackStreamData.socket = s;
        VISPlayer.SPCommandRequest request = new VISPlayer.SPCommandRequest();
        request.CommandRequestCode = VISPlayer.SPCommandRequestCode.VI_REQUEST_START_SOCK_DATA;
        request.RequestObject = this.m_cameras;
        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER,
            VITypes.CommandCodes.VI_CMD_PLAYBACK_START, m_user, m_pass,
            m_connToken, request);

        m_asrPlaybackStreamCmd = new AsyncRequestObject();
        m_asrPlaybackStreamCmd.task = ServerRequest(m_port, req, m_asrPlaybackStreamCmd.cancellationToken,
            GetServerPlaybackStreamCmd, TaskCreationOptions.LongRunning);
        // ServerRequest closes the socket as soon as this handler returns, so waiting on the token
        // keeps the data connection open.
        ct.WaitHandle.WaitOne();
    }
    /// <summary>
    /// Starts playback from startTime with the same validation and return codes as StartLiveStream.
    /// The data connection opens first and its handler opens the command connection; the server
    /// starts at speed 1 and the wanted speed is pushed from the receive loop.
    /// </summary>
    public int StartPlaybackStream(int[] cameras, DateTime startTime, float speed=1.0F)
    {
        StopLiveStream();
        StopPlaybackStream();

        m_playbackStart = startTime;

        Server m = m_metadata;
        if (cameras == null)
        {
            LogMessage("StartPlaybackStream: No cameras selected");
            return -1;
        }
        if (m == null)
        {
            LogMessage("StartPlaybackStream: No camera metadata");
            return -2;
        }

        var serverCameraList = new List<int>();
        foreach (int camera in cameras)
        {
            if (m.Cameras.GetCameraID(camera) != null)
                serverCameraList.Add(camera);
            else
                LogMessage(string.Format("StartPlaybackStream: {0} is not a valid camera", camera));
        }
        if (serverCameraList.Count < 1)
        {
            return -3;
        }
        m_cameras = serverCameraList;
        m_playspeed = speed;
        m_sentspeed = 0;
        // Sent speed 0 and 10 repeats make the receive loop push the chosen speed once frames
        // begin.
        m_setplayspeedtimes = m_setplayspeedrepeattimes;
        m_paused = false;
        m_ImageSamplingSkipCount = 0;

        VISPlayer.SPCommandRequest request = new VISPlayer.SPCommandRequest();
        request.CommandRequestCode = VISPlayer.SPCommandRequestCode.VI_REQUEST_SC_MODE;
        request.PlaySpeed = 1;
        request.RequestObject = serverCameraList;
        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER,
            VITypes.CommandCodes.VI_CMD_PLAYBACK_START, m_user, m_pass,
            m_connToken, request);

        m_asrPlaybackStreamData = new AsyncRequestObject();
        m_asrPlaybackStreamData.task = ServerRequest(m_port, req, m_asrPlaybackStreamData.cancellationToken,
            GetServerPlaybackStreamData, TaskCreationOptions.LongRunning);

        return 0;
    }

    /// <summary>
    /// Restarts playback for frame stepping. It uses StopPlaybackStreamSub rather than
    /// StopPlaybackStream, so the cache, pause flag and extension state survive, and it doesn't
    /// validate cameras. An empty list leaves playback stopped.
    /// </summary>
    private void StartPlaybackStream_forFrameOperation(List<int> cams, DateTime startTime, float speed = 1.0F)
    {
        StopLiveStream();
        StopPlaybackStreamSub();

        m_playbackStart = startTime;

        if (cams.Count > 0)
        {
            m_cameras = cams;
            m_playspeed = speed;
            m_sentspeed = 0;
            m_setplayspeedtimes = m_setplayspeedrepeattimes;
            m_ImageSamplingSkipCount = 0;

            VISPlayer.SPCommandRequest request = new VISPlayer.SPCommandRequest();
            request.CommandRequestCode = VISPlayer.SPCommandRequestCode.VI_REQUEST_SC_MODE;
            request.PlaySpeed = 1;
            request.RequestObject = cams;
            byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER,
                VITypes.CommandCodes.VI_CMD_PLAYBACK_START, m_user, m_pass,
                m_connToken, request);

            m_asrPlaybackStreamData = new AsyncRequestObject();
            m_asrPlaybackStreamData.task = ServerRequest(m_port, req, m_asrPlaybackStreamData.cancellationToken,
                GetServerPlaybackStreamData, TaskCreationOptions.LongRunning);
        }
    }

    /// <summary>
    /// Full stop: cancels the connections and loops and any step in progress, then discards the
    /// frame cache and the shown-frame time, so stepping needs a new base afterwards.
    /// </summary>
    public void StopPlaybackStream()
    {
        StopPlaybackStreamSub();

        if(m_asrPlaybackFrameTask != null)
        {
            m_asrPlaybackFrameTask.Cancel();
            m_asrPlaybackFrameTask = null;
        }

        m_paused = false;

        ClearPlaybackFrameCache();
        LastOnNewFrameTime = DateTime.MinValue;
        LastCachedFrameTime = DateTime.MinValue;
        CntPlaybackFrameExtending = -1;
    }
    /// <summary>
    /// Cancels both playback connections and the decode and delivery loops, leaving the cache and
    /// flags as they are.
    /// </summary>
    private void StopPlaybackStreamSub()
    {
        if (m_asrPlaybackStreamData != null)
        {
            m_asrPlaybackStreamData.Cancel();
            m_asrPlaybackStreamData = null;
        }
        if (m_asrPlaybackStreamCmd != null)
        {
            m_asrPlaybackStreamCmd.Cancel();
            m_asrPlaybackStreamCmd = null;
        }
        if (m_asrSurveilReceivedFrame != null)
        {
            m_asrSurveilReceivedFrame.Cancel();
            m_asrSurveilReceivedFrame = null;
        }
        if (m_asrCallOnNewFrame != null)
        {
            m_asrCallOnNewFrame.Cancel();
            m_asrCallOnNewFrame = null;
        }
    }
    /// <summary>
    /// Looks the preset up in the per-camera cache, fetching the camera's list synchronously on
    /// first use, and sends RecallPreset with its ID and name. Does nothing before a live stream
    /// has created the cache, or when presetID isn't listed; a failed fetch isn't cached, so the
    /// next call tries again.
    /// </summary>
    public void RecallPreset(int cameraID, int presetID)
    {
        if (m_presets != null)
        {
            ArrayList presets = null;
            if (!m_presets.ContainsKey(cameraID))
            {
                presets = GetPTZPresets(cameraID);
                if (presets != null)
                {
                    m_presets.Add(cameraID, presets);
                }
            }
            else
            {
                presets = m_presets[cameraID];
            }
            if (presets != null)
            {
                foreach (IPCPreset preset in presets)
                {
                    if (preset.PresetID == presetID)
                    {
                        CommonCMDHeader cmdHeader = new CommonCMDHeader();
                        cmdHeader.IntParameter1 = cameraID;
                        cmdHeader.IntParameter2 = 50;
                        cmdHeader.IntParameter3 = 0;
                        cmdHeader.StrParameter1 = "RecallPreset";
                        cmdHeader.StrParameter2 = preset.PresetID.ToString();
                        cmdHeader.StrParameter3 = preset.PresetName;

                        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_SETTING,
                            m_user, m_pass, m_connToken,
                            cmdHeader);

                        ServerRequest(m_port, req, m_cancellationToken, null, TaskCreationOptions.None);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends RecallPreset with the caller's ID and name without checking the server's preset list
    /// or the cache.
    /// </summary>
    public void RecallPreset(int cameraID, int presetID, string presetName)
    {
        CommonCMDHeader cmdHeader = new CommonCMDHeader();
        cmdHeader.IntParameter1 = cameraID;
        cmdHeader.IntParameter2 = 0;
        cmdHeader.IntParameter3 = 0;
        cmdHeader.StrParameter1 = "RecallPreset";
        cmdHeader.StrParameter2 = presetID.ToString();
        cmdHeader.StrParameter3 = presetName;

        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_SETTING,
            m_user, m_pass, m_connToken,
            cmdHeader);

        ServerRequest(m_port, req, m_cancellationToken, null, TaskCreationOptions.None);
    }
    /// <summary>
    /// DeletePreset
    /// </summary>
    /// <param name="cameraID"></param>
    /// <param name="presetID"></param>
    /// <param name="presetName"></param>
    public void DeletePreset(int cameraID, int presetID, string presetName)
    {
        // Sends a DeletePreset setting for the camera without waiting for a reply.
        CommonCMDHeader cmdHeader = new CommonCMDHeader();
        cmdHeader.IntParameter1 = cameraID;
        cmdHeader.IntParameter2 = 0;
        cmdHeader.IntParameter3 = 0;
        cmdHeader.StrParameter1 = "DeletePreset";
        cmdHeader.StrParameter2 = presetID.ToString();
        cmdHeader.StrParameter3 = presetName;

        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_SETTING,
            m_user, m_pass, m_connToken,
            cmdHeader);

        ServerRequest(m_port, req, m_cancellationToken, null, TaskCreationOptions.None);
    }

    public void SetPreset(int cameraID, int presetID, string presetName)
    {
        // Sends a SetPreset setting that stores presetID under presetName for the camera, without
        // waiting for a reply.
        CommonCMDHeader cmdHeader = new CommonCMDHeader();
        cmdHeader.IntParameter1 = cameraID;
        cmdHeader.IntParameter2 = 0;
        cmdHeader.IntParameter3 = 0;
        cmdHeader.StrParameter1 = "SetPreset";
        cmdHeader.StrParameter2 = presetID.ToString();
        cmdHeader.StrParameter3 = presetName;

        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_SETTING,
            m_user, m_pass, m_connToken,
            cmdHeader);

        ServerRequest(m_port, req, m_cancellationToken, null, TaskCreationOptions.None);
    }

    /// <summary>
    /// Two-step lookup: asks for the starting and ending file of the camera's recordings in the
    /// range, then fetches the rows between those files with GetVideoFiles. Returns null if either
    /// step times out, fails or returns nothing.
    /// </summary>
    public DataTable GetVideoFilesMetadata(int cameraID,
                                            int startYear, int startMonth, int startDay, int startHour, int startMinute, int startSecond,
                                            int endYear, int endMonth, int endDay, int endHour, int endMinute, int endSecond)
    {
        DataTable dt = null;
        CommandChannel.VideoSpan videoSpan = null;

        CommonCMDHeader request = new CommonCMDHeader();
        request.IntParameter1 = 0;                                  // Unused
        request.IntParameter2 = cameraID;                           // Camera Id
        request.IntParameter3 = 0;                                  // Unused
        // Invalid date parts make these constructors throw before anything is sent, and that
        // exception reaches the caller.
        DateTime startTime = new DateTime(startYear, startMonth, startDay, startHour, startMinute, startSecond);
        DateTime endTime = new DateTime(endYear, endMonth, endDay, endHour, endMinute, endSecond);
        // Times travel as DateTime.ToBinary values in decimal text, which also carry the
        // DateTime's Kind.
        request.StrParameter1 = startTime.ToBinary().ToString();    // Start time
        request.StrParameter2 = endTime.ToBinary().ToString();      // End time
        request.StrParameter3 = "";                                 // Unused

        var serializer = new XmlSerializer(typeof(CommandChannel.VideoSpan));
        Task<object> rTask = ServerRequestXML(m_port, VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER,
                                                                                      VITypes.CommandCodes.VI_CMD_LIVE_INPUT_FILENAME_LIST_BY_CAMID,
                                                                                      m_user, m_pass, m_connToken, request),
                                                                m_cancellationToken,
                                                                serializer);
        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if (rTask.Result.GetType() == typeof(CommandChannel.VideoSpan))
                {
                    videoSpan = (CommandChannel.VideoSpan)rTask.Result;
                }
            }
        }
        catch (Exception)
        {

        }

        if (videoSpan != null)
        {
            dt = GetVideoFiles(videoSpan.StartingFile, videoSpan.EndingFile);
        }
        return dt;
    }

    /// <summary>
    /// Queries, over the SOAP channel, every file of the starting file's camera whose FileID lies
    /// between the two named files, ordered by StartTime; returns the first table or null.
    /// </summary>
    private DataTable GetVideoFiles(string StartingFile, string EndingFile )
    {
        DataTable dt = null;
        DataSet ds = null;

        CommonCMDHeader request = new CommonCMDHeader();
        request.IntParameter1 = 0;                                  // Unused
        request.IntParameter2 = 0;                                  // Unused
        request.IntParameter3 = 0;                                  // Unused
        // The query is inserted into the SOAP body without escaping, so quotes and comparison
        // signs are written as XML entities that turn back into SQL syntax when the server parses
        // the XML; file names go through EscapeSqlLiteral.
        String strSQL = String.Format("SELECT * FROM dbo.videofiles " +
                                    "WHERE CameraID = " +
                                        "(SELECT CameraID " + 
                                        "FROM dbo.VideoFiles WHERE FileName = &apos;{0}&apos;) " + 
                                    "AND FileID &gt;= " +
                                        "(SELECT FileID FROM dbo.VideoFiles WHERE FileName = &apos;{1}&apos;) " + 
                                    "AND FileID &lt;= " +
                                        "(SELECT FileID FROM dbo.VideoFiles WHERE FileName = &apos;{2}&apos;) " + 
                                    "ORDER BY StartTime", EscapeSqlLiteral(StartingFile), EscapeSqlLiteral(StartingFile), EscapeSqlLiteral(EndingFile));  

        request.StrParameter1 = strSQL;
        request.StrParameter2 = "";                                 // Unused
        request.StrParameter3 = "";                                 // Unused

        var serializer = new XmlSerializer(typeof(DataSet));
        Task<object> rTask = ServerRequestSOAP(m_port, SetRequestHeaderObjSOAP(VITypes.ClientType.VI_DBXML,
                                                                                      VITypes.CommandCodes.VI_CMD_GET_SEARCH_FILE_ID,
                                                                                      m_user, m_pass, m_connToken, request),
                                                                m_cancellationToken,
                                                                serializer);
        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if (rTask.Result.GetType() == typeof(DataSet))
                {
                    ds = (DataSet)rTask.Result;
                }
            }
        }
        catch (Exception)
        {

        }
        if (ds != null && ds.Tables.Count > 0)
        {
            dt = ds.Tables[0];                    
        }
        return dt;
    }

    /// <summary>
    /// Doubles single quotes for the SQL literal, then XML-escapes for the SOAP body: cam'1&lt;a
    /// becomes cam&amp;apos;&amp;apos;1&amp;lt;a, which the XML parser restores to cam''1&lt;a.
    /// Null passes through.
    /// </summary>
    private static string EscapeSqlLiteral(string value)
    {
        if (value == null)
            return value;
        return SecurityElement.Escape(value.Replace("'", "''"));
    }

    /// <summary>
    ///  This function for send command to  server and the return value is an xml and object
    /// </summary>
    /// <param name="port"></param>
    /// <param name="req"></param>
    /// <param name="ct"></param>
    /// <param name="sl"></param>
    /// <returns></returns>
    private Task<object> ServerRequestXML(short port, byte[] req, CancellationToken ct, XmlSerializer sl)
    {
        // Same transport as the object-returning ServerRequest, but the reply is parsed with the
        // given XmlSerializer; an empty or malformed reply makes Deserialize throw, which yields a
        // null result.
        Task<object> task = null;
        try
        {
            m_taskGetServerIP.Wait();
        }
        catch (AggregateException ae)
        {
            foreach (Exception e in ae.InnerExceptions)
            {
                if (e is SocketException)
                {
                    SocketException se = (SocketException)e;
                    SocketError err = se.SocketErrorCode;
                    if (err == SocketError.HostNotFound)
                    {
                        LogMessage(string.Format("DNS failed to resolve: {0}", m_serverURL));
                    }
                    else
                    {
                        throw se;
                    }
                }
                else
                {
                    throw e;
                }
            }
        }
        if (!m_taskGetServerIP.IsFaulted)
        {
            task = Task.Factory.StartNew<object>(() =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();

                    Socket s = null;
                    IPEndPoint ep = new IPEndPoint(m_taskGetServerIP.Result, port);
                    s = new Socket(m_taskGetServerIP.Result.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult ar = s.BeginConnect(ep, null, null);
                    WaitHandle wh = ar.AsyncWaitHandle;
                    try
                    {
                        switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
                        {
                            case 0:
                                s.EndConnect(ar);
                                break;
                            case 1:
                                s.Close();
                                ct.ThrowIfCancellationRequested();
                                break;
                        }
                    }
                    finally { wh.Close(); }

                    Transmit(s, req, req.Length, ct);

                    byte[] resp = ReadPktFromServer(s, ct);
                    s.Close();

                    var reader = new MemoryStream(resp);
                    return sl.Deserialize(reader);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                    return null;
                }
            }, ct);
        }
        return task;
    }
    /// <summary>
    /// This function for send SOAP command to server and the return value is an xml and object
    /// </summary>
    /// <param name="port"></param>
    /// <param name="req"></param>
    /// <param name="ct"></param>
    /// <param name="sl"></param>
    /// <returns></returns>
    private Task<object> ServerRequestSOAP(short port, byte[] req, CancellationToken ct, XmlSerializer sl)
    {
        // Same transport as ServerRequestXML, used with packets built by SetRequestHeaderObjSOAP.
        Task<object> task = null;
        try
        {
            m_taskGetServerIP.Wait();
        }
        catch (AggregateException ae)
        {
            foreach (Exception e in ae.InnerExceptions)
            {
                if (e is SocketException)
                {
                    SocketException se = (SocketException)e;
                    SocketError err = se.SocketErrorCode;
                    if (err == SocketError.HostNotFound)
                    {
                        LogMessage(string.Format("DNS failed to resolve: {0}", m_serverURL));
                    }
                    else
                    {
                        throw se;
                    }
                }
                else
                {
                    throw e;
                }
            }
        }
        if (!m_taskGetServerIP.IsFaulted)
        {
            task = Task.Factory.StartNew<object>(() =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();

                    Socket s = null;
                    IPEndPoint ep = new IPEndPoint(m_taskGetServerIP.Result, port);
                    s = new Socket(m_taskGetServerIP.Result.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    IAsyncResult ar = s.BeginConnect(ep, null, null);
                    WaitHandle wh = ar.AsyncWaitHandle;
                    try
                    {
                        switch (WaitHandle.WaitAny(new WaitHandle[] { ar.AsyncWaitHandle, ct.WaitHandle }))
                        {
                            case 0:
                                s.EndConnect(ar);
                                break;
                            case 1:
                                s.Close();
                                ct.ThrowIfCancellationRequested();
                                break;
                        }
                    }
                    finally { wh.Close(); }

                    Transmit(s, req, req.Length, ct);

                    byte[] resp = ReadPktFromServer(s, ct);
                    s.Close();

                    var reader = new MemoryStream(resp);
                    return sl.Deserialize(reader);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.ToString());
                    return null;
                }
            }, ct);
        }
        return task;
    }
    /// <summary>
    /// Builds SOAP envelope text for a ClientRequestHeader that references a CommonCMDHeader,
    /// encodes it as ASCII and prefixes a 5-byte header.
    /// </summary>
    public byte[] SetRequestHeaderObjSOAP(VITypes.ClientType cltype, VITypes.CommandCodes cmdcode, string user, string pass,
                                                                            int connToken, CommonCMDHeader cmdHeader)
    {
        string s = "<SOAP-ENV:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\""+
                " xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" "+
                "xmlns:SOAP-ENC=\"http://schemas.xmlsoap.org/soap/encoding/\" "+
                "xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\" "+
                "xmlns:clr=\"http://schemas.microsoft.com/soap/encoding/clr/1.0\" "+
                "SOAP-ENV:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">\r\n";
        s += " <SOAP-ENV:Body>\r\n";
        s += " <a1:ClientRequestHeader id=\"ref-1\"" +
        " xmlns:a1=\"http://schemas.microsoft.com/clr/nsassem/Elvivex.LIB/Elvivex.LIB%2C%20Version%3D4.0.0.0%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull\">\r\n";
        s += " <CommandCode xsi:type=\"a2:CommandCodes\""+ 
        " xmlns:a2=\"http://schemas.microsoft.com/clr/nsassem/Elvivex.LIB.VITypes/Elvivex.LIB%2C%20Version%3D4.0.0.0%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull\">";
        s += cmdcode.ToString() + "</CommandCode><UID id=\"ref-3\">";
        // User name and password are XML-escaped; an empty one leaves the element empty.
        if (!string.IsNullOrEmpty(user))
            s += SecurityElement.Escape(user);
        s += "</UID><PWD>";
        if (!string.IsNullOrEmpty(pass))
            s += SecurityElement.Escape(pass);
        s += "</PWD>\r\n<CookieID>" + connToken.ToString();
        s += "</CookieID>\r\n";
        s += "<CTKs>0"; 
 
        s += "</CTKs>\r\n";
        s += "<m_obj href=\"#ref-4\" />\r\n";
        s += "</a1:ClientRequestHeader>\r\n";
        s += "<a1:CommonCMDHeader id=\"ref-4\"";
        s += " xmlns:a1=\"http://schemas.microsoft.com/clr/nsassem/Elvivex.LIB/Elvivex.LIB%2C%20Version%3D4.0.0.0%2C%20Culture%3Dneutral%2C%20PublicKeyToken%3Dnull\">\r\n";
        s += "<IntParameter1>";
        s += cmdHeader.IntParameter1.ToString();
        s += "</IntParameter1>\r\n";
        s += "<IntParameter2>";
        s += cmdHeader.IntParameter2.ToString();
        s += "</IntParameter2>\r\n";
        s += "<IntParameter3>";
        s += cmdHeader.IntParameter3.ToString();
        s += "</IntParameter3>\r\n";
        s += "<StrParameter1 id=\"ref-5\"";
        // String parameters are copied verbatim, so callers must pass text that is already valid
        // XML content; null or empty gives a self-closing element.
        if (string.IsNullOrEmpty(cmdHeader.StrParameter1))
            s += " />\r\n";
        else
            s += ">" + cmdHeader.StrParameter1 + "</StrParameter1>\r\n";

        s += "<StrParameter2 id=\"ref-6\"";
        if (string.IsNullOrEmpty(cmdHeader.StrParameter2))
            s += " />\r\n";
        else
            s += ">" + cmdHeader.StrParameter2 + "</StrParameter2>\r\n";

        s += "<StrParameter3 id=\"ref-7\"";
        if (string.IsNullOrEmpty(cmdHeader.StrParameter3))
            s += " />\r\n";
        else
            s += ">" + cmdHeader.StrParameter3 + "</StrParameter3>\r\n";

        s += "</a1:CommonCMDHeader>\r\n";
        s += "</SOAP-ENV:Body>\r\n";
        s += "</SOAP-ENV:Envelope>\r\n";

        // ASCIIEncoding replaces any non-ASCII character with '?'.
        ASCIIEncoding encoding=new System.Text.ASCIIEncoding();

        Byte [] bytes=encoding.GetBytes(s);
        // Byte 0 holds the client type and bytes 1 to 4 a little-endian length equal to the XML
        // size plus 4: 1000 bytes of XML give 1004, written EC 03 00 00, in a 1005-byte packet.
        byte[] dataToSend = new byte[bytes.Length + 5];
         dataToSend[0] = (byte)cltype;
        int iTotalLength = bytes.Length + 2 + 2;
        dataToSend[1] = (byte)(iTotalLength & 0x000000FF);
        dataToSend[2] = (byte)((iTotalLength & 0x0000FF00) >> 8);
        dataToSend[3] = (byte)((iTotalLength & 0x00FF0000) >> 16);
        dataToSend[4] = (byte)((iTotalLength & 0xFF000000) >> 24);
        Array.Copy(bytes,0,dataToSend, 5, bytes.Length);
        return dataToSend;
    }
    /// <summary>
    /// Cancels the instance-wide token, ending any pending metadata, PTZ, preset or query request
    /// that captured it, then installs a fresh token for later requests.
    /// </summary>
    public void CancelGetVideoFilesMetadata()
    {
        if (m_cancellationTokenSource != null)
            m_cancellationTokenSource.Cancel();
        m_cancellationTokenSource = new CancellationTokenSource();
        m_cancellationToken = m_cancellationTokenSource.Token;
    }

    /// <summary>
    /// Fetches ServerInformation over SOAP and waits up to WaitTimeout; a result is cached for
    /// ServerInfomation, while a failure returns null and keeps the previous value.
    /// </summary>
    public ServerInformation GetServerInformation()
    {
        ServerInformation svrinfo = null;

        CommonCMDHeader request = new CommonCMDHeader();
        request.IntParameter1 = 0;                                  // Unused
        request.IntParameter2 = 0;                                  // Unused
        request.IntParameter3 = 0;                                  // Unused
        request.StrParameter1 = "";
        request.StrParameter2 = "";                                 // Unused
        request.StrParameter3 = "";                                 // Unused
        var serializer = new XmlSerializer(typeof(ServerInformation));
        Task<object> rTask = ServerRequestSOAP(m_port, SetRequestHeaderObjSOAP(VITypes.ClientType.VI_DBXML,
                                                                                       VITypes.CommandCodes.VI_CMD_SYSTEM_INFORMATION,
                                                                                       m_user, m_pass, m_connToken, request),
                                                                m_cancellationToken,
                                                                serializer);


        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if (rTask.Result.GetType() == typeof(ServerInformation))
                {
                    svrinfo = (ServerInformation)rTask.Result;
                }
            }
        }
        catch (Exception) 
        {

        }
        if (svrinfo != null)
            m_svrinfo = svrinfo;
        return svrinfo;

    }
    /// <summary>
    /// Fetches all cameras' information over SOAP and merges it into CameraInfo by ID. Returns that
    /// same dictionary, so on failure the caller sees what earlier calls stored.
    /// </summary>
    public Dictionary<int, CameraInformation> GeCamerasMetadataEx()
    {
        CameraInformation[] CamInfoList = null;

        CommonCMDHeader request = new CommonCMDHeader();
        request.IntParameter1 = 0;                                  // Unused
        request.IntParameter2 = 0;                                  // Unused
        request.IntParameter3 = 0;                                  // Unused
        request.StrParameter1 = "";
        request.StrParameter2 = "";                                 // Unused
        request.StrParameter3 = "";                                 // Unused

        var serializer = new XmlSerializer(typeof(CameraInformation[]));

        Task<object> rTask = ServerRequestSOAP(m_port, SetRequestHeaderObjSOAP(VITypes.ClientType.VI_DBXML,
                                                                                       VITypes.CommandCodes.VI_CMD_GET_CAMERA_INFO,
                                                                                       m_user, m_pass, m_connToken, request),
                                                                m_cancellationToken,
                                                                serializer);

        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if (rTask.Result.GetType() == typeof(CameraInformation[]))
                {
                    CamInfoList = (CameraInformation[])rTask.Result;
                }
            }
        }
        catch (Exception)
        {

        }

        if (CamInfoList != null)
        {
            for (int i = 0; i < CamInfoList.Length; i++)
            {
                AddCamera(CamInfoList[i].ID, CamInfoList[i]);
            }
        }
        return _cameraInfo;

    }
    /// <summary>
    /// Get the camera numbers of the cameras of a server
    /// </summary>
    /// <returns></returns>
    public bool GetCamerasMetadataChnl(Int64 serverID)
    {
        // Fills cameraNumber for cameras already in CameraInfo, so GeCamerasMetadataEx must run
        // first; rows for unknown IDs are ignored. Returns false only when waiting throws, and
        // true even after a timeout or an empty result.
        DataTable dt = null;
        DataSet ds = null;

        CommonCMDHeader request = new CommonCMDHeader();
        request.IntParameter1 = 0;                                  // Unused
        request.IntParameter2 = 0;                                  // Unused
        request.IntParameter3 = 0;                                  // Unused
        String strSQL = String.Format("SELECT CameraID, CameraNumber FROM dbo.Cameras WHERE serverID={0}",serverID);
        request.StrParameter1 = strSQL;
        request.StrParameter2 = "";                                 // Unused
        request.StrParameter3 = "";                                 // Unused

        var serializer = new XmlSerializer(typeof(DataSet));
        Task<object> rTask = ServerRequestSOAP(m_port, SetRequestHeaderObjSOAP(VITypes.ClientType.VI_DBXML,
                                                                                      VITypes.CommandCodes.VI_CMD_GET_SEARCH_FILE_ID,
                                                                                      m_user, m_pass, m_connToken, request),
                                                                m_cancellationToken,
                                                                serializer);
        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if (rTask.Result.GetType() == typeof(DataSet))
                {
                    ds = (DataSet)rTask.Result;
                }
            }
        }
        catch (Exception)
        {
            return false;
        }
        if (ds != null && ds.Tables.Count > 0)
        {
            dt = ds.Tables[0];
            if(dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // A value that doesn't parse makes int.Parse throw to the caller, since this
                    // is outside the try.
                    int camid = int.Parse(row["CameraID"].ToString());
                    int camno = int.Parse(row["CameraNumber"].ToString());
                    if(_cameraInfo.ContainsKey(camid))
                    {
                        _cameraInfo[camid].cameraNumber = camno;
                    }
                }
            }
        }

        return true;

    }

    /// <summary>
    /// Starts a clip download of one camera's time range into DstFullFileName; empty credentials or
    /// address and a non-positive port fall back to this instance's values. Returns false for
    /// cameraID &lt;= 0, sTime &gt;= eTime, an empty file name, no recorded files in the range, or
    /// an error. A running download is stopped first, so one runs at a time.
    /// </summary>
    public bool StartDownload(int cameraID, string userName, string passWord,string ipAddress, int port, DateTime sTime, DateTime eTime, string DstFullFileName, Int64 UID = 0, bool bForceJPG = false, bool bTimeStampWaterMark = false)
    {
        try
        {
            string sUser = userName;
            string sPassWord = passWord;
            string sIpAddress = ipAddress;
            int iPort = port;
            
            if (cameraID <= 0)
                return false;
            if(string.IsNullOrEmpty(sUser))
            {
                sUser = m_user;
            }
            if (string.IsNullOrEmpty(sPassWord))
            {
                sPassWord = m_pass;
            }
            if (string.IsNullOrEmpty(sIpAddress))
            {
                sIpAddress = m_serverURL;
               
            }
            if (iPort <= 0)
            {
                iPort = m_port;
            }
            if (sTime >= eTime)
                return false;
            if (string.IsNullOrEmpty(DstFullFileName))
                return false;
            if (m_download != null)
            {
                StopDownload();
            }
            m_download = new VIDownload(cameraID, sUser, sPassWord, UID, sIpAddress, iPort, sTime, eTime, DstFullFileName, bForceJPG, bTimeStampWaterMark);

            m_download.StartClipping();
            m_IsStartClipping = true;
            m_IsDownloadDone = false;
            if (!m_download.IsFiles())
            {
                m_IsStartClipping = false;
                StopDownload();
                return false;
            }

            // A background thread polls progress and tears the download down when it completes or
            // CancelDownload is called.
            Thread thread = new Thread(DownloadCheck);
            thread.Start();
            return true;
        }
        catch (Exception ex)
        {
            Trace.WriteLine("StartDownload:Error:" + ex.Message);
            if (m_download != null)
            {
                StopDownload();
            }
            return false;
        }
    }

    /// <summary>
    /// Only raises the done flag; DownloadCheck notices within 100 ms and StopDownload then
    /// terminates the still-active clipping.
    /// </summary>
    public void CancelDownload()
    {
        m_IsDownloadDone = true;
    }
    /// <summary>
    /// Progress of the current download, or -1 when there is none.
    /// </summary>
    public int DownLoadProgress
    {
        get
        {
            int value = -1;
            if (m_download != null)
            {
                value = m_download.Progress;
            }
            return value;
        }
    }
    public bool IsDownloading
    {
        get { return m_IsStartClipping; }
    }
    /// <summary>
    /// Terminates clipping if it is still active, then closes the download and clears the state;
    /// errors are traced.
    /// </summary>
    private void StopDownload()
    {
        try
        {
            if (m_download != null)
            {
                if (m_IsStartClipping)
                {
                    m_download.TerminateClipping();
                    m_IsStartClipping = false;
                }
                m_download.Close();
                m_download = null;
                m_IsDownloadDone = false;
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine("StopDownload:Error:" + ex.Message);
        }
    }
    /// <summary>
    /// Polls every 100 ms until Progress reaches 100 or the done flag is set, then calls
    /// StopDownload. At 100 the clipping flag is cleared first, so StopDownload closes without
    /// terminating.
    /// </summary>
    private void DownloadCheck()
    {
        try
        {
            if (m_download != null && m_IsStartClipping)
            {
                while (!m_IsDownloadDone)
                {
                    if (m_download.Progress == 100)
                    {
                        m_IsStartClipping = false;
                        m_IsDownloadDone = true;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                StopDownload();
            }
        }
        catch (Exception)
        {

        }
    }
    #endregion

    /// <summary>
    /// Blocking metadata fetch for fsync mode: sends HELLO and waits up to WaitTimeout for a Server
    /// reply; anything else, including a timeout, returns null.
    /// </summary>
    private Server RetrieveServerMetadataSync()
    {
        Server returnObj = null;
        Task<object> rTask = ServerRequest(m_port, VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER,
                                              VITypes.CommandCodes.VI_CMD_HELLO, m_user, m_pass, m_connToken, "NOLOGIN"),
                                              m_cancellationToken);
        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if (rTask.Result.GetType() == typeof(Server))
                {
                    returnObj = (Server)rTask.Result;
                }
            }
        }
        catch (Exception)
        {

        }
        return returnObj;
    }

    public DateTime LastFrameTime
    {
        get { return  m_lastFrameTime; }
        set { m_lastFrameTime = value; }
    }

    /// <summary>
    /// Decode loop shared by live and playback, with flagLive choosing which header to read. It
    /// clears stale frames, starts CallOnNewFrame, then drains the buffer's read side through
    /// per-camera decoding sessions, pulling the write side over when appropriate. On cancellation
    /// it closes every decoder and cancels the delivery loop.
    /// </summary>
    private void SurveilReceivedFrame(CancellationToken ct, bool flagLive)
    {
        if (ct.IsCancellationRequested) { return; }

        #region Restart Decode
        lock (lockObjReceivedFrame)
        {
            receivedFrame.WriteSide.Clear();
            receivedFrame.ReadSide.Clear();
        }
        #endregion Restart Decode

        // Resetting both events drops handshakes left by a previous stream so the new delivery
        // loop starts clean.
        areOnNewFrameFinished.Reset();
        areOnNewFrame.Reset();
        AsyncRequestObject aro = new AsyncRequestObject();
        aro.task = Task.Factory.StartNew(() =>
        {
            try
            {
                CallOnNewFrame(aro.cancellationToken, flagLive);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        },
        aro.cancellationToken,
        TaskCreationOptions.LongRunning,
        TaskScheduler.Default);
        m_asrCallOnNewFrame = aro;

        Dictionary<int, VIDecodingSession> decodingSession = new Dictionary<int, VIDecodingSession>();
        while (!ct.IsCancellationRequested)
        {
            // Count is read without the lock and checked again inside before a frame is taken.
            while (receivedFrame.ReadSide.Count > 0)
            {
                ReceivedFrameInfo e = null;
                lock (lockObjReceivedFrame)
                {
                    if (receivedFrame.ReadSide.Count > 0)
                    {
                        e = receivedFrame.ReadSide[0];
                        receivedFrame.ReadSide.RemoveAt(0);
                    }
                }
                if (e == null)
                {
                    continue;
                }

                int cameraid;
                int width;
                int height;
                byte type;
                if (flagLive)
                {
                    cameraid = e.dfh.CameraID;
                    width = e.dfh.FrameWidth;
                    height = e.dfh.FrameHeight;
                    type = e.dfh.StreamingMode;
                }
                else
                {
                    cameraid = e.vh.CameraID;
                    width = e.vh.FrameWidth;
                    height = e.vh.FrameHeight;
                    type = e.vh.StreamingMode;
                }

                VIDecodingSession vds;
                // One session per camera, created on its first frame; if Init fails the session is
                // used for that frame but not stored, so the next frame creates a new one. A
                // stored session is reinitialized when size or stream type changes.
                if (!decodingSession.ContainsKey(cameraid))
                {
                    vds = new VIDecodingSession(cameraid, width, height, type, m_UseHWCodec);
                    if (vds.Init())
                    {
                        decodingSession.Add(cameraid, vds);
                    }
                }
                else
                {
                    vds = decodingSession[cameraid];
                    if (!vds.Check(width, height, type))
                    {
                        vds.Init(width, height, type);
                    }
                }
                if (flagLive)
                {
                    DecodeFrame(vds, e.dfh, e.frame, e.frameTime);
                }
                else
                {
                    DecodeFrame(vds, e.vh, e.frame, e.frameTime);
                }
            }
            // Once the read side is drained, waiting frames are pulled over: unbuffered mode and
            // playback take any non-empty write side. Buffered live takes only a group not led by
            // a key, since key-led groups wait for the next key to be retimed.
            lock (lockObjReceivedFrame)
            {
                if (!m_EnableRecvFrmBuffering)
                {
                    if (receivedFrame.WriteSide.Count > 0)
                    {
                        receivedFrame.SwitchBuffer();
                    }
                }
                else
                {
                    if (flagLive)
                    {
                        if (receivedFrame.WriteSide.Count > 0 &&
                            receivedFrame.WriteSide[0].dfh.KeyFlag == 0)
                        {
                            //switch buffer!
                            receivedFrame.SwitchBuffer();
                        }
                    }
                    else
                    {
                        if (receivedFrame.WriteSide.Count > 0)
                        {
                            //switch buffer!
                            receivedFrame.SwitchBuffer();
                        }
                    }
                }
            }
            // Sleeps until the receive thread switches buffers, or 1 s, before checking again.
            receivedFrame.WaitForSwitch(1000);
        }

        if (decodingSession != null)
        {
            foreach (VIDecodingSession vds in decodingSession.Values)
            {
                vds.CloseDecoder();
            }
            decodingSession.Clear();
        }
        if (aro != null)
        {
            aro.Cancel();
            aro = null;
        }
    }
    /// <summary>
    /// Delivery loop: waits for DecodeFrame or SendOnNewFrameInfo to fill the slot, calls
    /// OnNewFrame on this thread, then signals completion so the producer may continue; it also
    /// watches the stream for stalls.
    /// </summary>
    private void CallOnNewFrame(CancellationToken ct, bool flagLive)
    {
        Stopwatch swOnNewFrame = Stopwatch.StartNew();
        while (!ct.IsCancellationRequested)
        {
            if (areOnNewFrame.WaitOne(1000))
            {
                areOnNewFrame.Reset();
                OnNewFrameInfo onfi = null;
                lock (lockObjOnNewFrameInfo)
                {
                    onfi = NextOnNewFrameInfo;
                    NextOnNewFrameInfo = null;
                }
                if (!ct.IsCancellationRequested && onfi != null)
                {
                    if (OnNewFrame != null)
                    {
                        // The delivered time becomes the base for PlaybackNextFrame and
                        // PlaybackPrevFrame.
                        LastOnNewFrameTime = onfi.frameTime;
                        OnNewFrame(onfi.frame, onfi.length, onfi.width, onfi.height, onfi.cameraID, onfi.frameTime);
                    }
                    swOnNewFrame.Restart();
                }
                // Signalled even when the slot was empty, so the producer's wait ends promptly.
                areOnNewFrameFinished.Set();
            }
            else if(m_paused)
            {
                // While paused, silence is expected, so the stall timer is kept at zero.
                swOnNewFrame.Restart();
            }
            else if (swOnNewFrame.ElapsedMilliseconds > m_waittimeout)
            {
                // No image for more than WaitTimeout ms, checked once a second (so 5000 means
                // about 5 to 6 s), reports a timeout disconnect and stops the stream; without a
                // handler only the timer restarts.
                Trace.WriteLine("### > m_waittimeout: " + m_waittimeout);

                if (OnServerDisconnect != null)
                {
                    DisconnectSituation ds = DisconnectSituation.TimeoutGetServerLiveStream;
                    if(!flagLive)
                    {
                        ds = DisconnectSituation.TimeoutGetServerPlaybackStremCmd;
                    }
                    if (m_ts != null)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                OnServerDisconnect(ds);

                                if (flagLive)
                                {
                                    StopLiveStream();
                                }
                                else
                                {
                                    StopPlaybackStream();
                                }
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine(e.ToString());
                            }
                        },
                        CancellationToken.None,
                        TaskCreationOptions.None, m_ts);
                    }
                    else
                    {
                        OnServerDisconnect(ds);
                        if (flagLive)
                        {
                            StopLiveStream();
                        }
                        else
                        {
                            StopPlaybackStream();
                        }
                    }
                }
                swOnNewFrame.Restart();
            }
        }
    }

    #region Video Operations

    /// <summary>
    /// Per-minute recording flags for one camera and day, indexed by minute of the day; the blank
    /// form has 1440 false entries.
    /// </summary>
    [Serializable]
    public class VideoPerMinute
    {
        private bool[] m_bMinutes;
        private Int32 m_iCameraID;
        private string m_strDate;

        public Int32 CameraID
        {
            get { return m_iCameraID; }
            set { m_iCameraID = value; }
        }

        public string DayOfVideo
        {
            get { return m_strDate; }
            set { m_strDate = value; }
        }

        public VideoPerMinute(byte[] byArry)
        {
            if (byArry != null)
            {
                m_bMinutes = Elvivex.LIB.DayMinuteTicker.ParseDayMinuteTickerToBooleanAry(byArry);
            }
        }

        public VideoPerMinute(bool[] bMinutes)
        {
            m_bMinutes = bMinutes;
        }

        /// <summary>
        /// False for a null array or a minute past the end; a negative minute throws.
        /// </summary>
        public bool DoesVideoExist(int iMinute)
        {
            return (m_bMinutes != null) && (m_bMinutes.Length > iMinute) && m_bMinutes[iMinute];
        }

        /// <summary>
        /// No checks: a null array or an out-of-range minute throws.
        /// </summary>
        public bool DoesVideoExistFast(int iMinute)
        {
            return m_bMinutes[iMinute];
        }

        public static VideoPerMinute GetBlankVideoPerMinute()
        {
            return new VideoPerMinute(new bool[1440]);
        }
    }

    /// <summary>
    /// Requests a camera's per-minute recording map for strDay as raw bytes and wraps it in
    /// VideoPerMinute; returns null on timeout, error or a null reply.
    /// </summary>
    public VideoPerMinute GetDateTimeTracker(int CameraID, string strDay)
    {
        VideoPerMinute video = null;
        byte[] req = null;
        byte[] resp = null;

        CommonCMDHeader request = new CommonCMDHeader();
        request.IntParameter1 = CameraID;
        request.StrParameter1 = strDay;

        req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, (VITypes.CommandCodes)324,
                                        m_user, m_pass, m_connToken, request);
        Task<byte[]> rTask = ServerRequestNoDeserialize(m_port, req, m_cancellationToken);
        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                resp = rTask.Result;
                if (resp != null)
                {
                    Trace.WriteLine("GetDayMinuteTicker get return (num = " + resp.Length + ")");
                }
                if (rTask.Result == null)
                {
                    Trace.WriteLine("GetDayMinuteTicker return null, result of ServerRequestNoDeserialize was null.");
                    return null;
                }
            }
            else
            {
                Trace.WriteLine("GetDayMinuteTicker return null, timeout.");
                return null;
            }
        }
        catch (Exception ex)
        {
            ex.ToString();
            Trace.WriteLine("GetDayMinuteTicker return null, caught exception.");
            return null;
        }

        // A reply of exactly 192 bytes is parsed as is; any other length is cut or zero-padded to
        // 191 bytes before parsing, so a short or empty reply still yields an object.
        if (resp != null && resp.Length == 192)
        {
            video = new VideoPerMinute(resp);
            video.CameraID = CameraID;
            video.DayOfVideo = strDay;
        }
        if (video == null)
        {
            Array.Resize(ref resp, 191);
            video = new VideoPerMinute(resp);
            video.CameraID = CameraID;
            video.DayOfVideo = strDay;
        }
        try
        {
            Trace.WriteLine("GetDateTimeTracker return [" + video.CameraID.ToString() + "," + video.DayOfVideo + "," + resp.Length + "]");
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.ToString());
        }
        return video;
    }

    #endregion //Video Operations

    #region Compatibility

    /// <summary>
    /// CameraInfo returns this dictionary itself, so callers see later merges.
    /// </summary>
    private Dictionary<int, CameraInformation> _cameraInfo = new Dictionary<int, CameraInformation>();
    public Dictionary<int, CameraInformation> CameraInfo
    {
        get { return _cameraInfo; }
    }

    /// <summary>
    /// Inserts or replaces by camera ID.
    /// </summary>
    private void AddCamera(int id, CameraInformation info)
    {
        if (_cameraInfo.ContainsKey(id))
            _cameraInfo[id] = info;
        else
            _cameraInfo.Add(id, info);
    }



    /// <summary>
    /// Requests a camera's recording data between two time strings and waits up to WaitTimeout;
    /// returns the DataSet, or null on timeout, error, a null reply or another reply type.
    /// </summary>
    public System.Data.DataSet GetRecordingInfo(int CameraID, string strStartDttm, string strEndDttm)
    {
        System.Data.DataSet ds = null;
      
        CommonCMDHeader request = new CommonCMDHeader();
        request.IntParameter1 = CameraID;                                  
        request.IntParameter2 = 0;                                  
        request.IntParameter3 = 0;                                
        request.StrParameter1 = strStartDttm;
        request.StrParameter2 = strEndDttm;                                
        request.StrParameter3 = "";                                

        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_LIVE_MOTION_RECTANGLE_PER_DAY,
                                                m_user, m_pass, m_connToken, request);
        Task<object> rTask = ServerRequest(m_port, req, m_cancellationToken);
        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if (rTask.Result != null)
                {
                    if (rTask.Result.GetType() == typeof(System.Data.DataSet))
                    {
                        ds = (System.Data.DataSet)rTask.Result;
                    }
                }
                if (rTask.Result == null)
                {
                    Trace.WriteLine("GetRecordingInfo return null, result of ServerRequest was null.");
                    return null;
                }
            }
            else
            {
                Trace.WriteLine("GetRecordingInfo return null, timeout.");
                return null;
            }
        }
        catch (Exception ex)
        {
            ex.ToString();
            Trace.WriteLine("GetRecordingInfo return null, caught exception.");
            return null;
        }

        return ds;
    }

    /// <summary>
    /// Same request pattern as GetRecordingInfo, with the motion-detection command.
    /// </summary>
    public System.Data.DataSet GetMotionDetectInfo(int CameraID, string strStartDttm, string strEndDttm)
    {
        System.Data.DataSet ds = null;

        CommonCMDHeader request = new CommonCMDHeader();
        request.IntParameter1 = CameraID;
        request.IntParameter2 = 0;
        request.IntParameter3 = 0;
        request.StrParameter1 = strStartDttm;
        request.StrParameter2 = strEndDttm;
        request.StrParameter3 = "";

        byte[] req = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_LIVE_MOTION_DETECT_PER_DAY,
                                                m_user, m_pass, m_connToken, request);
        Task<object> rTask = ServerRequest(m_port, req, m_cancellationToken);
        try
        {
            if (rTask.Wait(m_waittimeout))
            {
                if(rTask.Result != null)
                {
                    if (rTask.Result.GetType() == typeof(System.Data.DataSet))
                    {
                        ds = (System.Data.DataSet)rTask.Result;
                    }
                }
                if (rTask.Result == null)
                {
                    Trace.WriteLine("GetMotionDetectInfo return null, result of ServerRequest was null.");
                    return null;
                }
            }
            else
            {
                Trace.WriteLine("GetMotionDetectInfo return null, timeout.");
                return null;
            }
        }
        catch(Exception ex)
        {
            ex.ToString();
            Trace.WriteLine("GetMotionDetectInfo return null, caught exception.");
            return null;
        }

        return ds;
    }

    /// <summary>
    /// True only while the command task is executing and its socket is connected; a stream still
    /// starting or already finished counts as not running.
    /// </summary>
    private bool IsRunningPlaybackStream()
    {
        if (m_asrPlaybackStreamCmd != null &&
            m_asrPlaybackStreamCmd.task != null &&
            m_asrPlaybackStreamCmd.task.Status == TaskStatus.Running &&
            m_asrPlaybackStreamCmd.socket != null &&
            m_asrPlaybackStreamCmd.socket.Connected == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the frame after the last delivered one while playback is paused or stopped. A cached
    /// frame is served directly; otherwise playback runs forward at speed 1 until DecodeFrame has
    /// cached more frames, then the cache is searched again. One step runs at a time: calls while a
    /// step task exists are ignored, and the task clears itself when done.
    /// </summary>
    public void PlaybackNextFrame()
    {
        if (m_asrPlaybackFrameTask == null)
        {
            m_asrPlaybackFrameTask = new AsyncRequestObject();
            m_asrPlaybackFrameTask.task = Task.Factory.StartNew(() =>
            {
                    // Ignored during normal playback and before any frame has been shown.
                    if( !this.m_paused && IsRunningPlaybackStream() )
                    {
                        return;
                    }
                    if (LastOnNewFrameTime == DateTime.MinValue)
                    {
                        return;
                    }
                    OnNewFrameInfo info = FindingFrameInCache(LastOnNewFrameTime, true);
                    if (info != null)
                    {
                        // A cache hit with no stream running still starts a paused stream at the
                        // shown time, so a later miss can extend from it.
                        if (!IsRunningPlaybackStream())
                        {
                            this.m_paused = true;
                            int speed = 1;
                            StartPlaybackStream_forFrameOperation(this.m_cameras, LastOnNewFrameTime, speed);
                        }

                        SendOnNewFrameInfo(ref info);
                        return;
                    }
                    // A running extension (counter not -1) blocks a second one.
                    if (CntPlaybackFrameExtending >= 0)
                    {
                        Trace.WriteLine("VISvr : Already cache extending now.");
                        return;
                    }
                    Trace.WriteLine("VISvr : Not found next frame in cache, start cache extending.");
                    CntPlaybackFrameExtending = 0;
                    arePlaybackFrameExtend.Reset();

                    int extspeed = 1;
                    // No stream: start one paused at the shown time. Stream moved elsewhere (last
                    // cached frame isn't the shown one): jump back to the shown time. Stream still
                    // at the shown frame: set speed 1 if needed and continue with m_paused kept,
                    // so frames only reach the cache.
                    if (!IsRunningPlaybackStream())
                    {
                        this.m_paused = true;
                        StartPlaybackStream_forFrameOperation(this.m_cameras, LastOnNewFrameTime, extspeed);
                    }
                    else
                    {
                        if(LastCachedFrameTime != LastOnNewFrameTime)
                        {
                            ReStartPlaybackStream(null, LastOnNewFrameTime, extspeed, false);
                        }
                        else
                        {
                            if (this.m_playspeed != extspeed)
                            {
                                SetPlaybackSpeed(extspeed);
                            }
                            Continue(false);
                        }
                    }

                    // At most five 1-second waits in total, counting wake-ups that found nothing;
                    // giving up sends no frame.
                    int timeoutCount = 0;
                    while (true)
                    {
                        timeoutCount++;
                        if (timeoutCount > 5)
                        {
                            Trace.WriteLine("VISvr : wait cache extend next frame, but timed out.");
                            return;
                        }
                        if (arePlaybackFrameExtend.WaitOne(1000) == true)
                        {
                            if (!m_asrPlaybackFrameTask.cancellationToken.IsCancellationRequested)
                            {
                                info = FindingFrameInCache(LastOnNewFrameTime, true);
                                if (info != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    SendOnNewFrameInfo(ref info);

            }).ContinueWith((t) =>
            {
                // Clears the guard once the step task finishes, whatever its outcome.
                m_asrPlaybackFrameTask = null;
            });
        }
    }
    /// <summary>
    /// Mirror of PlaybackNextFrame that searches backwards and extends the cache by playing at
    /// speed -1.
    /// </summary>
    public void PlaybackPrevFrame()
    {
        if (m_asrPlaybackFrameTask == null)
        {
            m_asrPlaybackFrameTask = new AsyncRequestObject();
            m_asrPlaybackFrameTask.task = Task.Factory.StartNew(() =>
            {
                if (!this.m_paused && IsRunningPlaybackStream())
                {
                    return;
                }
                if (LastOnNewFrameTime == DateTime.MinValue)
                {
                    return;
                }
                OnNewFrameInfo info = FindingFrameInCache(LastOnNewFrameTime, false);
                if (info != null)
                {
                    if (!IsRunningPlaybackStream())
                    {
                        this.m_paused = true;
                        int speed = -1;
                        StartPlaybackStream_forFrameOperation(this.m_cameras, LastOnNewFrameTime, speed);
                    }

                    SendOnNewFrameInfo(ref info);
                    return;
                }
                if (CntPlaybackFrameExtending >= 0)
                {
                    Trace.WriteLine("VISvr : Already cache extending now.");
                    return;
                }
                Trace.WriteLine("VISvr : Not found prev frame in cache, start cache extending.");
                CntPlaybackFrameExtending = 0;
                arePlaybackFrameExtend.Reset();

                int extspeed = -1;
                if (!IsRunningPlaybackStream())
                {
                    this.m_paused = true;
                    StartPlaybackStream_forFrameOperation(this.m_cameras, LastOnNewFrameTime, extspeed);
                }
                else
                {
                    if (LastCachedFrameTime != LastOnNewFrameTime)
                    {
                        ReStartPlaybackStream(null, LastOnNewFrameTime, extspeed, false);
                    }
                    else
                    {
                        if (this.m_playspeed != extspeed)
                        {
                            SetPlaybackSpeed(extspeed);
                        }
                        Continue(false);
                    }
                }

                int timeoutCount = 0;
                while (true)
                {
                    timeoutCount++;
                    if (timeoutCount > 5)
                    {
                        Trace.WriteLine("VISvr : wait cache extend prev frame, but timed out.");
                        return;
                    }
                    if (arePlaybackFrameExtend.WaitOne(1000) == true)
                    {
                        if (!m_asrPlaybackFrameTask.cancellationToken.IsCancellationRequested)
                        {
                            info = FindingFrameInCache(LastOnNewFrameTime, false);
                            if (info != null)
                            {
                                break;
                            }
                        }
                    }
                }
                SendOnNewFrameInfo(ref info);
            }).ContinueWith((t) =>
            {
                m_asrPlaybackFrameTask = null;
            });
        }
    }
    /// <summary>
    /// Sets the step base time and replaces the camera list when at least one given camera is
    /// valid, otherwise keeping the current list, then steps forward.
    /// </summary>
    public void PlaybackNextFrame(int[] cameras, DateTime dt)
    {
        LastOnNewFrameTime = dt;

        Server m = m_metadata;
        if (cameras == null)
        {
            LogMessage("PlaybackNextFrame: No cameras selected");
        }
        else if (m == null)
        {
            LogMessage("PlaybackNextFrame: No camera metadata");
        }
        else
        {
            var serverCameraList = new List<int>();
            foreach (int camera in cameras)
            {
                if (m.Cameras.GetCameraID(camera) != null)
                    serverCameraList.Add(camera);
                else
                    LogMessage(string.Format("PlaybackNextFrame: {0} is not a valid camera", camera));
            }
            if (serverCameraList.Count > 0)
            {
                m_cameras = serverCameraList;
            }
        }
        PlaybackNextFrame();
    }
    /// <summary>
    /// Backward counterpart of the overload above.
    /// </summary>
    public void PlaybackPrevFrame(int[] cameras, DateTime dt)
    {
        LastOnNewFrameTime = dt;

        Server m = m_metadata;
        if (cameras == null)
        {
            LogMessage("PlaybackPrevFrame: No cameras selected");
        }
        else if (m == null)
        {
            LogMessage("PlaybackPrevFrame: No camera metadata");
        }
        else
        {
            var serverCameraList = new List<int>();
            foreach (int camera in cameras)
            {
                if (m.Cameras.GetCameraID(camera) != null)
                    serverCameraList.Add(camera);
                else
                    LogMessage(string.Format("PlaybackPrevFrame: {0} is not a valid camera", camera));
            }
            if (serverCameraList.Count > 0)
            {
                m_cameras = serverCameraList;
            }
        }
        PlaybackPrevFrame();
    }

    /// <summary>
    /// Finds the cached frame just after (findNext) or just before baseDT and returns a copy in
    /// newly allocated unmanaged memory, or null. The caller must free the copy, as
    /// SendOnNewFrameInfo does. Copying inside the lock keeps the bytes valid even if DecodeFrame
    /// trims the cache afterwards.
    /// </summary>
    private OnNewFrameInfo FindingFrameInCache(DateTime baseDT, bool findNext)
    {
        OnNewFrameInfo retFrame = null;

        lock (lockObjPlaybackFrameCache)
        {
            Trace.WriteLine("FindingFrameInCache(" + baseDT.ToString("yyyy/MM/dd HH:mm:ss.fff") + "," + findNext.ToString() + ")");
            foreach (var info in PlaybackFrameCache)
            {
                Trace.WriteLine("FindingFrameInCache --- " + info.frameTime.ToString("yyyy/MM/dd HH:mm:ss.fff"));
            }

            OnNewFrameInfo target = null;
            // The cache is sorted by time, so forward search takes the first later entry and
            // backward search the last earlier one: with 1, 2 and 3 s and base 2 s, next gives 3 s
            // and previous 1 s; equal times never match.
            IEnumerable<OnNewFrameInfo> forfindingSource = PlaybackFrameCache;
            if (findNext)
            {
                foreach (OnNewFrameInfo info in forfindingSource)
                {
                    if (baseDT < info.frameTime)
                    {
                        target = info;
                        break;
                    }
                }
            }
            else
            {
                foreach (OnNewFrameInfo info in forfindingSource.Reverse())
                {
                    if (info.frameTime < baseDT)
                    {
                        target = info;
                        break;
                    }
                }
            }

            if (target != null)
            {
                retFrame = new OnNewFrameInfo();
                retFrame.frame = Marshal.AllocHGlobal(target.length);
                CopyMemory(retFrame.frame, target.frame, target.length);
                retFrame.length = target.length;
                retFrame.width = target.width;
                retFrame.height = target.height;
                retFrame.cameraID = target.cameraID;
                retFrame.frameTime = target.frameTime;
            }
        }
        if (retFrame == null)
        {
            Trace.WriteLine("FindingFrameInCache return : null");
        }
        else
        {
            Trace.WriteLine("FindingFrameInCache return : " + retFrame.frameTime.ToString("yyyy/MM/dd HH:mm:ss.fff"));
        }
        return retFrame;

    }
    /// <summary>
    /// Hands a copied frame to CallOnNewFrame and waits up to 10 s for the callback, then frees the
    /// copy and nulls the caller's reference.
    /// </summary>
    private void SendOnNewFrameInfo(ref OnNewFrameInfo target)
    {
        try
        {
            if (target != null)
            {
                lock (lockObjOnNewFrameInfo)
                {
                    if (NextOnNewFrameInfo != null)
                    { Trace.WriteLine("lost one decoded frame."); }

                    NextOnNewFrameInfo = target;
                }
                areOnNewFrameFinished.Reset();
                areOnNewFrame.Set();
                areOnNewFrameFinished.WaitOne(10000);
                Marshal.FreeHGlobal(target.frame); 
                target.frame = IntPtr.Zero;
                target.length = 0;
                target = null;
            }
        }
        catch(Exception e)
        {
            Trace.WriteLine(e.ToString());
        }
    }

    /// <summary>
    /// Copies the image into cache-owned unmanaged memory, inserts it in time order and updates
    /// LastCachedFrameTime; returns the new count.
    /// </summary>
    private int AddPlaybackFrameCache(OnNewFrameInfo onfi, CacheEnd PushFrom)
    {
        lock (lockObjPlaybackFrameCache)
        {
            try
            {
                OnNewFrameInfo info = new OnNewFrameInfo();
                info.frame = Marshal.AllocHGlobal(onfi.length);
                CopyMemory(info.frame, onfi.frame, onfi.length);
                info.length = onfi.length;
                info.width = onfi.width;
                info.height = onfi.height;
                info.cameraID = onfi.cameraID;
                info.frameTime = onfi.frameTime;
                LastCachedFrameTime = info.frameTime;

                // When the new time lies inside the cached range, entries ahead of it in the
                // direction of play go first: forward removes all at or after it, reverse all at
                // or before it. Cache 1, 2, 3, 4 s plus 2.5 s forward gives 1, 2, 2.5; in reverse
                // it gives 2.5, 3, 4.
                if (!(PlaybackFrameCache.Count > 0 && PlaybackFrameCache[0].frameTime > info.frameTime) &&
                    !(PlaybackFrameCache.Count > 0 && PlaybackFrameCache[PlaybackFrameCache.Count - 1].frameTime < info.frameTime))
                {
                    if (PushFrom == CacheEnd.Newest)
                        RemoveNewerOrOlderPlaybackFrameCache(info.frameTime, true);
                    else
                        RemoveNewerOrOlderPlaybackFrameCache(info.frameTime, false);
                }
                // Placed before all entries when oldest, after all when newest, otherwise before
                // the first later entry; an empty cache falls through to the final Add.
                if (PlaybackFrameCache.Count > 0 &&                //切り戻ってきた
                    PlaybackFrameCache[0].frameTime > info.frameTime
                    )
                {
                    PlaybackFrameCache.Insert(0, info);
                }
                else
                if (PlaybackFrameCache.Count > 0 &&                //通常ケース
                    PlaybackFrameCache[PlaybackFrameCache.Count - 1].frameTime < info.frameTime
                    )
                {
                    PlaybackFrameCache.Add(info);
                }
                else
                {
                    bool bInsert = false;
                    for (int i = 0; i < PlaybackFrameCache.Count; i++)//古い側から挿入
                    {
                        if (PlaybackFrameCache[i].frameTime > info.frameTime)
                        {
                            PlaybackFrameCache.Insert(i, info);
                            bInsert = true;
                            break;
                        }
                    }
                    if( !bInsert )
                    {
                        PlaybackFrameCache.Add(info);
                    }
                }
            }
            catch(Exception e)
            {
                e.ToString();
            }
            return PlaybackFrameCache.Count;
        }
    }
    /// <summary>
    /// Frees and removes entries from the chosen end until at most PlaybackFrameCacheMaxNum remain.
    /// </summary>
    private int CheckPlaybackFrameCacheCount(CacheEnd PopFrom, int maxCount)
    {
        lock (lockObjPlaybackFrameCache)
        {
            try
            {
                while (PlaybackFrameCache.Count > PlaybackFrameCacheMaxNum)
                {
                    int index = PlaybackFrameCache.Count - 1;
                    if (PopFrom == CacheEnd.Oldest)
                    {
                        index = 0;
                    }
                    OnNewFrameInfo info = PlaybackFrameCache[index];
                    PlaybackFrameCache.RemoveAt(index);

                    Marshal.FreeHGlobal(info.frame);
                }
            }
            catch(Exception e)
            {
                e.ToString();
            }
            return PlaybackFrameCache.Count();
        }
    }
    /// <summary>
    /// Frees each cached frame's memory and empties the list.
    /// </summary>
    private void ClearPlaybackFrameCache()
    {
        lock (lockObjPlaybackFrameCache)
        {
            while (PlaybackFrameCache.Count > 0)
            {
                OnNewFrameInfo info = PlaybackFrameCache[0];
                PlaybackFrameCache.RemoveAt(0);

                Marshal.FreeHGlobal(info.frame);
            }
        }
    }
    /// <summary>
    /// Removes and frees entries at or after frameTime when removeNewwer is true, otherwise at or
    /// before it; the index advances only past kept entries.
    /// </summary>
    private void RemoveNewerOrOlderPlaybackFrameCache(DateTime frameTime, bool removeNewwer)
    {
        lock (lockObjPlaybackFrameCache)
        {
            int i = 0;
            while (i < PlaybackFrameCache.Count)
            {
                OnNewFrameInfo info = PlaybackFrameCache[i];
                if (removeNewwer && info.frameTime >= frameTime
                    || !removeNewwer && info.frameTime <= frameTime)
                {
                    PlaybackFrameCache.RemoveAt(i);
                    Marshal.FreeHGlobal(info.frame);
                }
                else
                {
                    i++;
                }
            }
        }
    }
    #endregion
}
