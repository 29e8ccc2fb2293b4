/*
 * Wraps the camera ActiveX control in a WinForms UserControl, so the rest of the program talks to
 * UserPsapi rather than to AxipropsapiCtrl directly. InitializeComponent creates the inner
 * control, docks it to fill the wrapper and subscribes to its events. Each of those events is
 * raised again as a UserPsapi event, with this as sender and a newly built argument object. Every
 * property accessor and method follows one pattern: when InvokeRequired is true, Control.Invoke
 * sends the call to the thread that owns the handle. There the same member runs again, takes the
 * direct branch and touches axipropsapiCtrl1. The inner control is the only state; the wrapper
 * caches no values of its own.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AxDrareRix;

namespace CALRIVEX.Lib.ipropsapi
{
    /// <summary>
    /// カメラSDKのActiveXコントロール(AxipropsapiCtrl)を載せたコントロール。
    /// 他のスレッドからの呼び出しはInvokeでコントロールのスレッドに移して実行する。
    /// </summary>
    public class UserPsapi : UserControl
    {
        /// <summary>
        /// The single inner ActiveX instance, created once in InitializeComponent and never
        /// replaced. Every property and method below reads or writes it directly, but only on the
        /// branch where InvokeRequired is false, so its members are not called from other threads
        /// once the handle exists.
        /// </summary>
        private AxipropsapiCtrl axipropsapiCtrl1;

        /// <summary>
        /// These events re-raise the inner control's events. Subscribers receive this wrapper as
        /// sender, never axipropsapiCtrl1, plus a new argument object filled from the inner event's
        /// fields, so changes a handler makes to its arguments stay on the wrapper side. The
        /// wrapper adds no marshalling for events: handlers run on whatever thread the inner
        /// control raises its event on.
        /// </summary>
        public event EventHandler<OnErrorArgs> OnError;
        public event EventHandler<OnStatusArgs> OnPlayStatus;
        public event EventHandler<OnRecordStatusArg> OnRecordStatus;
        /// <summary>
        /// The inner event's argument is ignored here. Subscribers get a NONEArgs built with no
        /// values taken from it, so they learn only that a refresh was reported, not any detail of
        /// it.
        /// </summary>
        public event EventHandler<NONEArgs> OnImageRefresh;
        public event EventHandler<OnStatus3Args> OnFtpStatusCB;
        /// <summary>
        /// The new keyword hides Control.MouseDown, MouseUp, MouseMove and, below, MouseWheel
        /// rather than overriding them. Code that subscribes through a UserPsapi reference gets
        /// these OnMouseArgs events, fed by the inner control. Code that subscribes through a
        /// Control or UserControl reference attaches to the base events instead, which the
        /// forwarding lambdas in InitializeComponent never raise.
        /// </summary>
        public new event EventHandler<OnMouseArgs> MouseDown;
        public new event EventHandler<OnMouseArgs> MouseUp;
        public new event EventHandler<OnMouseArgs> MouseMove;
        /// <summary>
        /// This event has no new modifier because Control declares DoubleClick, not DblClick, so
        /// nothing is hidden. It is fed by the inner control's DblClick event, with button, shift,
        /// x and y copied in that order.
        /// </summary>
        public event EventHandler<OnMouseArgs> DblClick;
        /// <summary>
        /// The wheel variant carries one extra value: OnMouseWArgs is built from button, shift,
        /// wheel, x and y, so wheel sits between the modifier state and the coordinates, unlike the
        /// plain mouse events.
        /// </summary>
        public new event EventHandler<OnMouseWArgs> MouseWheel;
        /// <summary>
        /// OnConvertFile and OnSaveFile copy fileNo with progress, and fileName with status, from
        /// the inner event into new argument objects. The wrapper keeps none of these values, so a
        /// subscriber that needs earlier progress or status values must store them itself.
        /// </summary>
        public event EventHandler<OnConvertFileEventArgs> OnConvertFile;
        public event EventHandler<OnSaveFileEventArgs> OnSaveFile;

        /// <summary>
        /// All setup happens in InitializeComponent. The inner control exists and its events are
        /// wired before the constructor returns, so a caller can subscribe to the wrapper's events
        /// right after construction and miss nothing the inner control raises later.
        /// </summary>
        public UserPsapi()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order follows the designer pattern. BeginInit comes before any configuration, and
        /// EndInit only after the host has been added to Controls, so ISupportInitialize lets the
        /// host defer its own initialization until Dock, Name and the event hookups are in place.
        /// SuspendLayout keeps the wrapper from laying out after each change; ResumeLayout(false)
        /// turns layout back on without forcing an immediate pass, so the docked child is sized at
        /// the next layout. Each lambda checks the wrapper's event for null, so an inner event with
        /// no wrapper subscriber is simply dropped.
        /// </summary>
        private void InitializeComponent()
        {
            this.axipropsapiCtrl1 = new AxipropsapiCtrl();
            ((ISupportInitialize)(this.axipropsapiCtrl1)).BeginInit();
            this.SuspendLayout();
            this.axipropsapiCtrl1.Dock = DockStyle.Fill;
            this.axipropsapiCtrl1.Name = "axipropsapiCtrl1";
            this.axipropsapiCtrl1.OnError += (sender, e) => OnError?.Invoke(this, new OnErrorArgs(e.errorCode, e.description));
            this.axipropsapiCtrl1.OnPlayStatus += (sender, e) => OnPlayStatus?.Invoke(this, new OnStatusArgs { channel = e.channel, status = e.status });
            this.axipropsapiCtrl1.OnRecordStatus += (sender, e) => OnRecordStatus?.Invoke(this, new OnRecordStatusArg(e.recType, e.timeDate, e.isDst, e.nextRecTime, e.isDstNext));
            this.axipropsapiCtrl1.OnImageRefresh += (sender, e) => OnImageRefresh?.Invoke(this, new NONEArgs());
            this.axipropsapiCtrl1.OnFtpStatusCB += (sender, e) => OnFtpStatusCB?.Invoke(this, new OnStatus3Args(e.status));
            this.axipropsapiCtrl1.MouseDownEvent += (sender, e) => MouseDown?.Invoke(this, new OnMouseArgs(e.button, e.shift, e.x, e.y));
            this.axipropsapiCtrl1.MouseUpEvent += (sender, e) => MouseUp?.Invoke(this, new OnMouseArgs(e.button, e.shift, e.x, e.y));
            this.axipropsapiCtrl1.MouseMoveEvent += (sender, e) => MouseMove?.Invoke(this, new OnMouseArgs(e.button, e.shift, e.x, e.y));
            this.axipropsapiCtrl1.DblClick += (sender, e) => DblClick?.Invoke(this, new OnMouseArgs(e.button, e.shift, e.x, e.y));
            this.axipropsapiCtrl1.MouseWheelEvent += (sender, e) => MouseWheel?.Invoke(this, new OnMouseWArgs(e.button, e.shift, e.wheel, e.x, e.y));
            this.axipropsapiCtrl1.OnConvertFile += (sender, e) => OnConvertFile?.Invoke(this, new OnConvertFileEventArgs(e.fileNo, e.progress));
            this.axipropsapiCtrl1.OnSaveFile += (sender, e) => OnSaveFile?.Invoke(this, new OnSaveFileEventArgs(e.fileName, e.status));
            this.Controls.Add(this.axipropsapiCtrl1);
            this.Name = "UserPsapi";
            ((ISupportInitialize)(this.axipropsapiCtrl1)).EndInit();
            this.ResumeLayout(false);
        }

        #region プロパティ

        /// <summary>
        /// Getter pattern shared by every property below. Off the owning thread, Invoke runs a
        /// delegate that reads this same property. On the owning thread InvokeRequired is false, so
        /// the nested read takes the direct branch and returns the ActiveX value. Invoke blocks the
        /// caller until that read finishes and hands the result back as object, which the (int)
        /// cast unboxes. An exception thrown by the inner control during the read comes back out of
        /// Invoke on the calling thread.
        /// </summary>
        public int AudioRcvEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getAudioRcvEnableDelegate(() => AudioRcvEnable)) : axipropsapiCtrl1.AudioRcvEnable; }
            // Setter pattern shared throughout. The lambda captures value and runs this setter
            // again on the owning thread, where the assignment reaches the inner control. The
            // MethodInvoker cast is needed because a lambda has no delegate type of its own and
            // Invoke accepts any Delegate. Invoke is synchronous, so the assignment has been made
            // by the time the setter returns to a worker thread.
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => AudioRcvEnable = value)); else axipropsapiCtrl1.AudioRcvEnable = value; }
        }

        /// <summary>
        /// InvokeRequired is false not only on the owning thread but also while neither this
        /// control nor any parent has a window handle. In that state a call from another thread
        /// takes the direct branch and uses axipropsapiCtrl1 on the calling thread, so worker
        /// threads should call into the wrapper only after its handle exists.
        /// </summary>
        public int AudioRcvMute
        {
            // Invoke waits for the owning thread to process the queued delegate. If that thread is
            // itself blocked waiting for the worker, for example by joining it, neither side can
            // continue. Reads and writes like this one must therefore not be issued from a thread
            // the UI thread is waiting on.
            get { return InvokeRequired ? (int)Invoke(new getAudioRcvMuteDelegate(() => AudioRcvMute)) : axipropsapiCtrl1.AudioRcvMute; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => AudioRcvMute = value)); else axipropsapiCtrl1.AudioRcvMute = value; }
        }

        /// <summary>
        /// The value is forwarded unchanged in both directions: the wrapper does no clamping or
        /// scaling. Any limits on the volume are those the inner control applies, and a value
        /// outside them still reaches it.
        /// </summary>
        public int AudioRcvVolume
        {
            get { return InvokeRequired ? (int)Invoke(new getAudioRcvVolumeDelegate(() => AudioRcvVolume)) : axipropsapiCtrl1.AudioRcvVolume; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => AudioRcvVolume = value)); else axipropsapiCtrl1.AudioRcvVolume = value; }
        }

        public int AudioSendMute
        {
            get { return InvokeRequired ? (int)Invoke(new getAudioSendMuteDelegate(() => AudioSendMute)) : axipropsapiCtrl1.AudioSendMute; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => AudioSendMute = value)); else axipropsapiCtrl1.AudioSendMute = value; }
        }

        public int AudioSendVolume
        {
            get { return InvokeRequired ? (int)Invoke(new getAudioSendVolumeDelegate(() => AudioSendVolume)) : axipropsapiCtrl1.AudioSendVolume; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => AudioSendVolume = value)); else axipropsapiCtrl1.AudioSendVolume = value; }
        }

        /// <summary>
        /// This property has only a getter, so callers can observe the value through the wrapper
        /// but cannot assign it; the same holds for the CropDrawRect and CropRect corners that
        /// follow.
        /// </summary>
        public int CropDrawMode
        {
            get { return InvokeRequired ? (int)Invoke(new getCropDrawModeDelegate(() => CropDrawMode)) : axipropsapiCtrl1.CropDrawMode; }
        }

        /// <summary>
        /// Each corner coordinate is a separate property, so reading a whole rectangle from another
        /// thread takes four Invoke round trips. Other UI messages can run between them, and the
        /// inner values may change in that time, so the four results are not guaranteed to form a
        /// single snapshot.
        /// </summary>
        public int CropDrawRectLtX
        {
            get { return InvokeRequired ? (int)Invoke(new getCropDrawRectLtXDelegate(() => CropDrawRectLtX)) : axipropsapiCtrl1.CropDrawRectLtX; }
        }

        public int CropDrawRectLtY
        {
            get { return InvokeRequired ? (int)Invoke(new getCropDrawRectLtYDelegate(() => CropDrawRectLtY)) : axipropsapiCtrl1.CropDrawRectLtY; }
        }

        public int CropDrawRectRbX
        {
            get { return InvokeRequired ? (int)Invoke(new getCropDrawRectRbXDelegate(() => CropDrawRectRbX)) : axipropsapiCtrl1.CropDrawRectRbX; }
        }

        public int CropDrawRectRbY
        {
            get { return InvokeRequired ? (int)Invoke(new getCropDrawRectRbYDelegate(() => CropDrawRectRbY)) : axipropsapiCtrl1.CropDrawRectRbY; }
        }

        /// <summary>
        /// These four CropRect getters are separate from the CropDrawRect ones above and read
        /// different inner members. SetCroppingRect and SetCroppingDrawRect further down take
        /// corner coordinates as arguments in the order ltX, ltY, rbX, rbY, matching the order of
        /// these getters.
        /// </summary>
        public int CropRectLtX
        {
            get { return InvokeRequired ? (int)Invoke(new getCropRectLtXDelegate(() => CropRectLtX)) : axipropsapiCtrl1.CropRectLtX; }
        }

        public int CropRectLtY
        {
            get { return InvokeRequired ? (int)Invoke(new getCropRectLtYDelegate(() => CropRectLtY)) : axipropsapiCtrl1.CropRectLtY; }
        }

        public int CropRectRbX
        {
            get { return InvokeRequired ? (int)Invoke(new getCropRectRbXDelegate(() => CropRectRbX)) : axipropsapiCtrl1.CropRectRbX; }
        }

        public int CropRectRbY
        {
            get { return InvokeRequired ? (int)Invoke(new getCropRectRbYDelegate(() => CropRectRbY)) : axipropsapiCtrl1.CropRectRbY; }
        }

        /// <summary>
        /// Typed int rather than bool, like every Enable value in this class, because the inner
        /// control exposes int. The wrapper checks no range, so any integer, not only 0 or 1, is
        /// passed to the ActiveX control.
        /// </summary>
        public int CroppingEnabled
        {
            get { return InvokeRequired ? (int)Invoke(new getCroppingEnabledDelegate(() => CroppingEnabled)) : axipropsapiCtrl1.CroppingEnabled; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => CroppingEnabled = value)); else axipropsapiCtrl1.CroppingEnabled = value; }
        }

        public int DblClickEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getDblClickEnableDelegate(() => DblClickEnable)) : axipropsapiCtrl1.DblClickEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => DblClickEnable = value)); else axipropsapiCtrl1.DblClickEnable = value; }
        }

        public int DecBufferNum
        {
            get { return InvokeRequired ? (int)Invoke(new getDecBufferNumDelegate(() => DecBufferNum)) : axipropsapiCtrl1.DecBufferNum; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => DecBufferNum = value)); else axipropsapiCtrl1.DecBufferNum = value; }
        }

        /// <summary>
        /// The getter's delegate type is named differently from its neighbours, but Invoke only
        /// needs a delegate that takes no parameters and returns the value. The boxed result is
        /// cast back to int exactly as elsewhere.
        /// </summary>
        public int DecResolutionMode
        {
            get { return InvokeRequired ? (int)Invoke(new getDecResolutionMode(() => DecResolutionMode)) : axipropsapiCtrl1.DecResolutionMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => DecResolutionMode = value)); else axipropsapiCtrl1.DecResolutionMode = value; }
        }

        public int DevMaxChannel
        {
            get { return InvokeRequired ? (int)Invoke(new getDevMaxChannelDelegate(() => DevMaxChannel)) : axipropsapiCtrl1.DevMaxChannel; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => DevMaxChannel = value)); else axipropsapiCtrl1.DevMaxChannel = value; }
        }

        public int DeviceType
        {
            get { return InvokeRequired ? (int)Invoke(new getDeviceTypeDelegate(() => DeviceType)) : axipropsapiCtrl1.DeviceType; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => DeviceType = value)); else axipropsapiCtrl1.DeviceType = value; }
        }

        public int DigitalZoom
        {
            get { return InvokeRequired ? (int)Invoke(new DigitalZoomDelegate(() => DigitalZoom)) : axipropsapiCtrl1.DigitalZoom; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => DigitalZoom = value)); else axipropsapiCtrl1.DigitalZoom = value; }
        }

        /// <summary>
        /// This getter uses Func&lt;int&gt; instead of a dedicated delegate type. The result
        /// through Invoke is the same: the lambda runs on the owning thread and its boxed int is
        /// cast back.
        /// </summary>
        public int DigitalZoomMode
        {
            get { return InvokeRequired ? (int)Invoke(new Func<int>(() => DigitalZoomMode)) : axipropsapiCtrl1.DigitalZoomMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => DigitalZoomMode = value)); else axipropsapiCtrl1.DigitalZoomMode = value; }
        }

        public int DispMode
        {
            get { return InvokeRequired ? (int)Invoke(new getDispModeDelegate(() => DispMode)) : axipropsapiCtrl1.DispMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => DispMode = value)); else axipropsapiCtrl1.DispMode = value; }
        }

        /// <summary>
        /// The FCropPos getters (ImageH, ImageW, X, Y) and the FCropSize getters below are
        /// read-only here. Values with these names appear only as arguments of SetFCropPos and
        /// SetFCropSize, where the image width and height travel in the same call as the position
        /// or size.
        /// </summary>
        public int FCropPosImageH
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropPosImageHDelegate(() => FCropPosImageH)) : axipropsapiCtrl1.FCropPosImageH; }
        }

        public int FCropPosImageW
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropPosImageWDelegate(() => FCropPosImageW)) : axipropsapiCtrl1.FCropPosImageW; }
        }

        public int FCropPosX
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropPosXDelegate(() => FCropPosX)) : axipropsapiCtrl1.FCropPosX; }
        }

        public int FCropPosY
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropPosYDelegate(() => FCropPosY)) : axipropsapiCtrl1.FCropPosY; }
        }

        public int FCropSizeCropH
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropSizeCropHDelegate(() => FCropSizeCropH)) : axipropsapiCtrl1.FCropSizeCropH; }
        }

        public int FCropSizeCropW
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropSizeCropWDelegate(() => FCropSizeCropW)) : axipropsapiCtrl1.FCropSizeCropW; }
        }

        public int FCropSizeImageH
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropSizeImageHDelegate(() => FCropSizeImageH)) : axipropsapiCtrl1.FCropSizeImageH; }
        }

        public int FCropSizeImageW
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropSizeImageWDelegate(() => FCropSizeImageW)) : axipropsapiCtrl1.FCropSizeImageW; }
        }

        /// <summary>
        /// FCropStyle is the only FCrop value with a setter. For position, size and zoom, the
        /// wrapper offers writes only as arguments to SetFCropPos, SetFCropSize and SetFCropZoom.
        /// </summary>
        public int FCropStyle
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropStyleDelegate(() => FCropStyle)) : axipropsapiCtrl1.FCropStyle; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => FCropStyle = value)); else axipropsapiCtrl1.FCropStyle = value; }
        }

        public int FCropZoomValue
        {
            get { return InvokeRequired ? (int)Invoke(new getFCropZoomValueDelegate(() => FCropZoomValue)) : axipropsapiCtrl1.FCropZoomValue; }
        }

        public int FastPlayMode
        {
            get { return InvokeRequired ? (int)Invoke(new getFastPlayModeDelegate(() => FastPlayMode)) : axipropsapiCtrl1.FastPlayMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => FastPlayMode = value)); else axipropsapiCtrl1.FastPlayMode = value; }
        }

        public int FtpPort
        {
            get { return InvokeRequired ? (int)Invoke(new getFtpPortDelegate(() => FtpPort)) : axipropsapiCtrl1.FtpPort; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => FtpPort = value)); else axipropsapiCtrl1.FtpPort = value; }
        }

        /// <summary>
        /// Although its name starts with Get, this is a property. Each read goes to the inner
        /// control along the marshalled path and nothing is cached, so repeated reads from a worker
        /// thread each cost one Invoke round trip.
        /// </summary>
        public int GetDevCurrentInfo
        {
            get { return InvokeRequired ? (int)Invoke(new GetDevCurrentInfoDelegate(() => GetDevCurrentInfo)) : axipropsapiCtrl1.GetDevCurrentInfo; }
        }

        /// <summary>
        /// The (string) cast on the Invoke result is a reference conversion, so a null returned by
        /// the inner control passes through as null. The (int) casts elsewhere unbox instead and
        /// would throw on a null object.
        /// </summary>
        public string GetDevTimeZone
        {
            get { return InvokeRequired ? (string)Invoke(new GetDevTZDelegate(() => GetDevTimeZone)) : axipropsapiCtrl1.GetDevTimeZone; }
        }

        public string GetFrameTime
        {
            get { return InvokeRequired ? (string)Invoke(new GetFRTimeDelegate(() => GetFrameTime)) : axipropsapiCtrl1.GetFrameTime; }
        }

        public int GetImageResolution
        {
            get { return InvokeRequired ? (int)Invoke(new getImageResolutionDelegate(() => GetImageResolution)) : axipropsapiCtrl1.GetImageResolution; }
        }

        public int H264ColorRangeMode
        {
            get { return InvokeRequired ? (int)Invoke(new getH264ColorRangeModeDelegate(() => H264ColorRangeMode)) : axipropsapiCtrl1.H264ColorRangeMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => H264ColorRangeMode = value)); else axipropsapiCtrl1.H264ColorRangeMode = value; }
        }

        public int H264DecType
        {
            get { return InvokeRequired ? (int)Invoke(new getH264DecTypeDelegate(() => H264DecType)) : axipropsapiCtrl1.H264DecType; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => H264DecType = value)); else axipropsapiCtrl1.H264DecType = value; }
        }

        public int H264Port
        {
            get { return InvokeRequired ? (int)Invoke(new getH264PortDelegate(() => H264Port)) : axipropsapiCtrl1.H264Port; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => H264Port = value)); else axipropsapiCtrl1.H264Port = value; }
        }

        public int H264Resolution
        {
            get { return InvokeRequired ? (int)Invoke(new getH264ResolutionDelegate(() => H264Resolution)) : axipropsapiCtrl1.H264Resolution; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => H264Resolution = value)); else axipropsapiCtrl1.H264Resolution = value; }
        }

        public int HttpPort
        {
            get { return InvokeRequired ? (int)Invoke(new getHttpPortDelegate(() => HttpPort)) : axipropsapiCtrl1.HttpPort; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => HttpPort = value)); else axipropsapiCtrl1.HttpPort = value; }
        }

        /// <summary>
        /// The timeout is passed through as a plain int with no unit conversion. Whatever unit and
        /// range it uses are those of the inner control.
        /// </summary>
        public int HttpTimeout
        {
            get { return InvokeRequired ? (int)Invoke(new getHttpTimeoutDelegate(() => HttpTimeout)) : axipropsapiCtrl1.HttpTimeout; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => HttpTimeout = value)); else axipropsapiCtrl1.HttpTimeout = value; }
        }

        /// <summary>
        /// The address string is handed on as given. The wrapper does no trimming, parsing or
        /// validation, so an empty or null value reaches the inner control unchanged, and any
        /// rejection happens there.
        /// </summary>
        public string IPAddr
        {
            get { return InvokeRequired ? (string)Invoke(new getIPAddrDelegate(() => IPAddr)) : axipropsapiCtrl1.IPAddr; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => IPAddr = value)); else axipropsapiCtrl1.IPAddr = value; }
        }

        /// <summary>
        /// ImageResolutionHeight and ImageResolutionWidth are read with two separate marshalled
        /// calls, like the corner values, so a resolution change between them could pair a height
        /// and a width from different frames.
        /// </summary>
        public int ImageResolutionHeight
        {
            get { return InvokeRequired ? (int)Invoke(new Func<int>(() => ImageResolutionHeight)) : axipropsapiCtrl1.ImageResolutionHeight; }
        }

        public int ImageResolutionWidth
        {
            get { return InvokeRequired ? (int)Invoke(new Func<int>(() => ImageResolutionWidth)) : axipropsapiCtrl1.ImageResolutionWidth; }
        }

        public int InternetMode
        {
            get { return InvokeRequired ? (int)Invoke(new getInternetModeDelegate(() => InternetMode)) : axipropsapiCtrl1.InternetMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => InternetMode = value)); else axipropsapiCtrl1.InternetMode = value; }
        }

        public int JPEGResolution
        {
            get { return InvokeRequired ? (int)Invoke(new getJPEGResolutionDelegate(() => JPEGResolution)) : axipropsapiCtrl1.JPEGResolution; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => JPEGResolution = value)); else axipropsapiCtrl1.JPEGResolution = value; }
        }

        public int MPEG4Port
        {
            get { return InvokeRequired ? (int)Invoke(new getMPEG4PortDelegate(() => MPEG4Port)) : axipropsapiCtrl1.MPEG4Port; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MPEG4Port = value)); else axipropsapiCtrl1.MPEG4Port = value; }
        }

        public int MPEG4Resolution
        {
            get { return InvokeRequired ? (int)Invoke(new getMPEG4ResolutionDelegate(() => MPEG4Resolution)) : axipropsapiCtrl1.MPEG4Resolution; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MPEG4Resolution = value)); else axipropsapiCtrl1.MPEG4Resolution = value; }
        }

        /// <summary>
        /// The wrapper itself links none of the Enable values to the events declared above.
        /// Whatever the inner control raises is forwarded, and setting one of these only changes
        /// the inner control's value.
        /// </summary>
        public int MouseDownEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getMouseDownEnableDelegate(() => MouseDownEnable)) : axipropsapiCtrl1.MouseDownEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MouseDownEnable = value)); else axipropsapiCtrl1.MouseDownEnable = value; }
        }

        public int MouseMoveEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getMouseMoveEnableDelegate(() => MouseMoveEnable)) : axipropsapiCtrl1.MouseMoveEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MouseMoveEnable = value)); else axipropsapiCtrl1.MouseMoveEnable = value; }
        }

        public int MouseUpEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getMouseUpEnableDelegate(() => MouseUpEnable)) : axipropsapiCtrl1.MouseUpEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MouseUpEnable = value)); else axipropsapiCtrl1.MouseUpEnable = value; }
        }

        public int MouseWheelEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getMouseWheelEnableDelegate(() => MouseWheelEnable)) : axipropsapiCtrl1.MouseWheelEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MouseWheelEnable = value)); else axipropsapiCtrl1.MouseWheelEnable = value; }
        }

        /// <summary>
        /// This is a string-typed value that is both read and written. The same rules as IPAddr
        /// apply: no parsing in the wrapper, and null passes through in both directions.
        /// </summary>
        public string MultiScreenChannel
        {
            get { return InvokeRequired ? (string)Invoke(new MultiScreenChannelDelegate(() => MultiScreenChannel)) : axipropsapiCtrl1.MultiScreenChannel; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MultiScreenChannel = value)); else axipropsapiCtrl1.MultiScreenChannel = value; }
        }

        public string MulticastAddr
        {
            get { return InvokeRequired ? (string)Invoke(new getMulticastAddrDelegate(() => MulticastAddr)) : axipropsapiCtrl1.MulticastAddr; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MulticastAddr = value)); else axipropsapiCtrl1.MulticastAddr = value; }
        }

        public int MulticastAutoConf
        {
            get { return InvokeRequired ? (int)Invoke(new getMulticastAutoConfDelegate(() => MulticastAutoConf)) : axipropsapiCtrl1.MulticastAutoConf; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => MulticastAutoConf = value)); else axipropsapiCtrl1.MulticastAutoConf = value; }
        }

        public int OnErrorEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getOnErrorEnableDelegate(() => OnErrorEnable)) : axipropsapiCtrl1.OnErrorEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => OnErrorEnable = value)); else axipropsapiCtrl1.OnErrorEnable = value; }
        }

        public int OnFtpStatusCBEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getOnFtpStatusCBEnableDelegate(() => OnFtpStatusCBEnable)) : axipropsapiCtrl1.OnFtpStatusCBEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => OnFtpStatusCBEnable = value)); else axipropsapiCtrl1.OnFtpStatusCBEnable = value; }
        }

        public int OnImageRefreshEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getOnImageRefreshEnableDelegate(() => OnImageRefreshEnable)) : axipropsapiCtrl1.OnImageRefreshEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => OnImageRefreshEnable = value)); else axipropsapiCtrl1.OnImageRefreshEnable = value; }
        }

        public int OnPlayStatusEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getOnPlayStatusEnableDelegate(() => OnPlayStatusEnable)) : axipropsapiCtrl1.OnPlayStatusEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => OnPlayStatusEnable = value)); else axipropsapiCtrl1.OnPlayStatusEnable = value; }
        }

        public int OnRecordStatusEnable
        {
            get { return InvokeRequired ? (int)Invoke(new OnRecordStatusEnableDelegate(() => OnRecordStatusEnable)) : axipropsapiCtrl1.OnRecordStatusEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => OnRecordStatusEnable = value)); else axipropsapiCtrl1.OnRecordStatusEnable = value; }
        }

        /// <summary>
        /// The credential lives only in the inner control; the wrapper keeps no copy of its own. A
        /// read returns whatever the inner control hands back, through the same blocking Invoke
        /// path when called off the owning thread.
        /// </summary>
        public string Password
        {
            get { return InvokeRequired ? (string)Invoke(new getPasswordDelegate(() => Password)) : axipropsapiCtrl1.Password; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => Password = value)); else axipropsapiCtrl1.Password = value; }
        }

        public int PictureFitMode
        {
            get { return InvokeRequired ? (int)Invoke(new getPictureFixModeDelegate(() => PictureFitMode)) : axipropsapiCtrl1.PictureFitMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => PictureFitMode = value)); else axipropsapiCtrl1.PictureFitMode = value; }
        }

        /// <summary>
        /// All four PicturePos getters share one delegate type, because each getter is a
        /// parameterless lambda that returns an int. Like the crop corners, they are read-only and
        /// are fetched one at a time.
        /// </summary>
        public int PicturePosBottomX
        {
            get { return InvokeRequired ? (int)Invoke(new getPicturePos(() => PicturePosBottomX)) : axipropsapiCtrl1.PicturePosBottomX; }
        }

        public int PicturePosBottomY
        {
            get { return InvokeRequired ? (int)Invoke(new getPicturePos(() => PicturePosBottomY)) : axipropsapiCtrl1.PicturePosBottomY; }
        }

        public int PicturePosTopX
        {
            get { return InvokeRequired ? (int)Invoke(new getPicturePos(() => PicturePosTopX)) : axipropsapiCtrl1.PicturePosTopX; }
        }

        public int PicturePosTopY
        {
            get { return InvokeRequired ? (int)Invoke(new getPicturePos(() => PicturePosTopY)) : axipropsapiCtrl1.PicturePosTopY; }
        }

        /// <summary>
        /// Read-only. It is read separately from the int that the QueryFunction method below
        /// returns directly, and the wrapper does not connect the two.
        /// </summary>
        public int QueryFunctionRet
        {
            get { return InvokeRequired ? (int)Invoke(new QueryFunctionRetDelegate(() => QueryFunctionRet)) : axipropsapiCtrl1.QueryFunctionRet; }
        }

        public int ResourceReductionMode
        {
            get { return InvokeRequired ? (int)Invoke(new getResourceReductionModeDelegate(() => ResourceReductionMode)) : axipropsapiCtrl1.ResourceReductionMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => ResourceReductionMode = value)); else axipropsapiCtrl1.ResourceReductionMode = value; }
        }

        public int SkipRecordGap
        {
            get { return InvokeRequired ? (int)Invoke(new SkipRecordGapDelegate(() => SkipRecordGap)) : axipropsapiCtrl1.SkipRecordGap; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => SkipRecordGap = value)); else axipropsapiCtrl1.SkipRecordGap = value; }
        }

        public int SnapShotExMode
        {
            get { return InvokeRequired ? (int)Invoke(new getSnapShotExModeDelegate(() => SnapShotExMode)) : axipropsapiCtrl1.SnapShotExMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => SnapShotExMode = value)); else axipropsapiCtrl1.SnapShotExMode = value; }
        }

        public int StreamFormat
        {
            get { return InvokeRequired ? (int)Invoke(new getStreamFormatDelegate(() => StreamFormat)) : axipropsapiCtrl1.StreamFormat; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => StreamFormat = value)); else axipropsapiCtrl1.StreamFormat = value; }
        }

        public int StreamNumber
        {
            get { return InvokeRequired ? (int)Invoke(new getStreamNumberDelegate(() => StreamNumber)) : axipropsapiCtrl1.StreamNumber; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => StreamNumber = value)); else axipropsapiCtrl1.StreamNumber = value; }
        }

        public int TransFrameRate
        {
            get { return InvokeRequired ? (int)Invoke(new getTransFrameRateDelegate(() => TransFrameRate)) : axipropsapiCtrl1.TransFrameRate; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => TransFrameRate = value)); else axipropsapiCtrl1.TransFrameRate = value; }
        }

        public int TransIntervalMode
        {
            get { return InvokeRequired ? (int)Invoke(new getTransIntervalModeDelegate(() => TransIntervalMode)) : axipropsapiCtrl1.TransIntervalMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => TransIntervalMode = value)); else axipropsapiCtrl1.TransIntervalMode = value; }
        }

        /// <summary>
        /// Read-only here. Connect further down takes its uid as an argument instead of reading
        /// this property.
        /// </summary>
        public int UID
        {
            get { return InvokeRequired ? (int)Invoke(new getUIDDelegate(() => UID)) : axipropsapiCtrl1.UID; }
        }

        public string UserName
        {
            get { return InvokeRequired ? (string)Invoke(new getUserNameDelegate(() => UserName)) : axipropsapiCtrl1.UserName; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => UserName = value)); else axipropsapiCtrl1.UserName = value; }
        }

        public int VEDecMaxRate
        {
            get { return InvokeRequired ? (int)Invoke(new getVEDecMaxRateDelegate(() => VEDecMaxRate)) : axipropsapiCtrl1.VEDecMaxRate; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => VEDecMaxRate = value)); else axipropsapiCtrl1.VEDecMaxRate = value; }
        }

        public int VEDtccBrightness
        {
            get { return InvokeRequired ? (int)Invoke(new getVEDtccBrightnessDelegate(() => VEDtccBrightness)) : axipropsapiCtrl1.VEDtccBrightness; }
        }

        public int VEDtccColor
        {
            get { return InvokeRequired ? (int)Invoke(new getVEDtccColorDelegate(() => VEDtccColor)) : axipropsapiCtrl1.VEDtccColor; }
        }

        public int VEDtccEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getVEDtccEnableDelegate(() => VEDtccEnable)) : axipropsapiCtrl1.VEDtccEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => VEDtccEnable = value)); else axipropsapiCtrl1.VEDtccEnable = value; }
        }

        public int VEDtccLv
        {
            get { return InvokeRequired ? (int)Invoke(new getVEDtccLvDelegate(() => VEDtccLv)) : axipropsapiCtrl1.VEDtccLv; }
        }

        public int VEDtccMode
        {
            get { return InvokeRequired ? (int)Invoke(new getVEDtccModeDelegate(() => VEDtccMode)) : axipropsapiCtrl1.VEDtccMode; }
        }

        public int VEDtccSize
        {
            get { return InvokeRequired ? (int)Invoke(new getVEDtccSizeDelegate(() => VEDtccSize)) : axipropsapiCtrl1.VEDtccSize; }
        }

        public int VEFrmDetectLv
        {
            get { return InvokeRequired ? (int)Invoke(new getVEFrmDetectLvDelegate(() => VEFrmDetectLv)) : axipropsapiCtrl1.VEFrmDetectLv; }
        }

        public int VEFrmDetectMode
        {
            get { return InvokeRequired ? (int)Invoke(new getVEFrmDetectModeDelegate(() => VEFrmDetectMode)) : axipropsapiCtrl1.VEFrmDetectMode; }
        }

        public int VEFrmNoiseLv
        {
            get { return InvokeRequired ? (int)Invoke(new getVEFrmNoiseLvDelegate(() => VEFrmNoiseLv)) : axipropsapiCtrl1.VEFrmNoiseLv; }
        }

        public int VEFrmPrecision
        {
            get { return InvokeRequired ? (int)Invoke(new getVEFrmPrecisionDelegate(() => VEFrmPrecision)) : axipropsapiCtrl1.VEFrmPrecision; }
        }

        public int VEFrmRange
        {
            get { return InvokeRequired ? (int)Invoke(new getVEFrmRangeDelegate(() => VEFrmRange)) : axipropsapiCtrl1.VEFrmRange; }
        }

        public int VEFrmType
        {
            get { return InvokeRequired ? (int)Invoke(new getVEFrmTypeDelegate(() => VEFrmType)) : axipropsapiCtrl1.VEFrmType; }
        }

        public int VEFrmsynEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getVEFrmsynEnableDelegate(() => VEFrmsynEnable)) : axipropsapiCtrl1.VEFrmsynEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => VEFrmsynEnable = value)); else axipropsapiCtrl1.VEFrmsynEnable = value; }
        }

        public int VEMaskHeight
        {
            get { return InvokeRequired ? (int)Invoke(new getVEMaskHeightDelegate(() => VEMaskHeight)) : axipropsapiCtrl1.VEMaskHeight; }
        }

        public int VEMaskImageHeight
        {
            get { return InvokeRequired ? (int)Invoke(new getVEMaskImageHeightDelegate(() => VEMaskImageHeight)) : axipropsapiCtrl1.VEMaskImageHeight; }
        }

        public int VEMaskImageWidth
        {
            get { return InvokeRequired ? (int)Invoke(new getVEMaskImageWidthDelegate(() => VEMaskImageWidth)) : axipropsapiCtrl1.VEMaskImageWidth; }
        }

        public int VEMaskWidth
        {
            get { return InvokeRequired ? (int)Invoke(new getVEMaskWidthDelegate(() => VEMaskWidth)) : axipropsapiCtrl1.VEMaskWidth; }
        }

        public int VEMaskXPos
        {
            get { return InvokeRequired ? (int)Invoke(new getVEMaskXPosDelegate(() => VEMaskXPos)) : axipropsapiCtrl1.VEMaskXPos; }
        }

        public int VEMaskYPos
        {
            get { return InvokeRequired ? (int)Invoke(new getVEMaskYPosDelegate(() => VEMaskYPos)) : axipropsapiCtrl1.VEMaskYPos; }
        }

        public int VEProcMode
        {
            get { return InvokeRequired ? (int)Invoke(new getVEProcModeDelegate(() => VEProcMode)) : axipropsapiCtrl1.VEProcMode; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => VEProcMode = value)); else axipropsapiCtrl1.VEProcMode = value; }
        }

        public int VESnowEnable
        {
            get { return InvokeRequired ? (int)Invoke(new getVESnowEnableDelegate(() => VESnowEnable)) : axipropsapiCtrl1.VESnowEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => VESnowEnable = value)); else axipropsapiCtrl1.VESnowEnable = value; }
        }

        public int VESnowLv
        {
            get { return InvokeRequired ? (int)Invoke(new getVESnowLvDelegate(() => VESnowLv)) : axipropsapiCtrl1.VESnowLv; }
        }

        public int VESnowMode
        {
            get { return InvokeRequired ? (int)Invoke(new getVESnowModeDelegate(() => VESnowMode)) : axipropsapiCtrl1.VESnowMode; }
        }

        /// <summary>
        /// The lower-case name is the same as the inner control's member. It uses Func&lt;int&gt;
        /// for its marshalled read, as videoQuality and the three values after it do.
        /// </summary>
        public int refreshInterval
        {
            get { return InvokeRequired ? (int)Invoke(new Func<int>(() => refreshInterval)) : axipropsapiCtrl1.refreshInterval; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => refreshInterval = value)); else axipropsapiCtrl1.refreshInterval = value; }
        }

        public int videoQuality
        {
            get { return InvokeRequired ? (int)Invoke(new Func<int>(() => videoQuality)) : axipropsapiCtrl1.videoQuality; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => videoQuality = value)); else axipropsapiCtrl1.videoQuality = value; }
        }

        public int ProgressInterval
        {
            get { return InvokeRequired ? (int)Invoke(new Func<int>(() => ProgressInterval)) : axipropsapiCtrl1.ProgressInterval; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => ProgressInterval = value)); else axipropsapiCtrl1.ProgressInterval = value; }
        }

        public int OnConvertFileEnable
        {
            get { return InvokeRequired ? (int)Invoke(new Func<int>(() => OnConvertFileEnable)) : axipropsapiCtrl1.OnConvertFileEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => OnConvertFileEnable = value)); else axipropsapiCtrl1.OnConvertFileEnable = value; }
        }

        public int OnSaveFileEnable
        {
            get { return InvokeRequired ? (int)Invoke(new Func<int>(() => OnSaveFileEnable)) : axipropsapiCtrl1.OnSaveFileEnable; }
            set { if (InvokeRequired) Invoke((MethodInvoker)(() => OnSaveFileEnable = value)); else axipropsapiCtrl1.OnSaveFileEnable = value; }
        }

        /// <summary>
        /// GetPlaySpeed and GetPlayStatus are read-only properties despite their names. Each read
        /// queries the inner control again; nothing is stored between reads.
        /// </summary>
        public int GetPlaySpeed
        {
            get { return InvokeRequired ? (int)Invoke(new GetPlaySpDelegate(() => GetPlaySpeed)) : axipropsapiCtrl1.GetPlaySpeed; }
        }

        public int GetPlayStatus
        {
            get { return InvokeRequired ? (int)Invoke(new GetPlayStDelegate(() => GetPlayStatus)) : axipropsapiCtrl1.GetPlayStatus; }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Method pattern shared by every wrapper below. Invoke receives a delegate bound to this
        /// same method and the arguments as a params object array, so the ints are boxed on the
        /// caller's thread and unboxed on the owning thread. There the call runs again and takes
        /// the direct branch. If the argument count or types passed to Invoke do not match the
        /// delegate, the error appears at run time, not at compile time.
        /// </summary>
        public int BoxOperation(int id, int command, int color, int size, int xTopLeft, int yTopLeft, int xBottomRight, int yBottomRight)
        {
            if (InvokeRequired) return (int)Invoke(new BoxOperationDelegate(BoxOperation), id, command, color, size, xTopLeft, yTopLeft, xBottomRight, yBottomRight);
            return axipropsapiCtrl1.BoxOperation(id, command, color, size, xTopLeft, yTopLeft, xBottomRight, yBottomRight);
        }

        /// <summary>
        /// Void wrappers return right after Invoke instead of falling through. The inner call
        /// therefore runs once, on the owning thread; without the return, the worker thread would
        /// call the ActiveX method a second time itself.
        /// </summary>
        public void ClearImage()
        {
            if (InvokeRequired) { Invoke(new ClearImageDelegate(ClearImage)); return; }
            axipropsapiCtrl1.ClearImage();
        }

        /// <summary>
        /// Only the inner control's Close is forwarded. The ActiveX host stays in Controls and
        /// nothing is disposed here, so the wrapper and its properties remain reachable afterwards.
        /// </summary>
        public void Close()
        {
            if (InvokeRequired) { Invoke(new CloseDelegate(Close)); return; }
            axipropsapiCtrl1.Close();
        }

        /// <summary>
        /// The inner return code is passed back untouched. The wrapper neither interprets it nor
        /// raises OnError for a failure, so callers have to check the number themselves.
        /// </summary>
        public int Connect(int uid)
        {
            if (InvokeRequired) return (int)Invoke(new ConnectDelegate(Connect), uid);
            return axipropsapiCtrl1.Connect(uid);
        }

        public int DeleteVEMaskArea(int id)
        {
            if (InvokeRequired) return (int)Invoke(new DeleteVEMaskAreaDelegate(DeleteVEMaskArea), id);
            return axipropsapiCtrl1.DeleteVEMaskArea(id);
        }

        public void DisConnect()
        {
            if (InvokeRequired) { Invoke(new DisConnectDelegate(DisConnect)); return; }
            axipropsapiCtrl1.DisConnect();
        }

        public int FtpCancel()
        {
            if (InvokeRequired) return (int)Invoke(new FtpCancelDelegate(FtpCancel));
            return axipropsapiCtrl1.FtpCancel();
        }

        /// <summary>
        /// The start and end date-time strings and FileName are passed through as given. Any format
        /// they must follow is enforced by the inner control, not here. Seven arguments cross
        /// Invoke in declaration order.
        /// </summary>
        public int FtpGet(int channel, string startTimeDate, string endTimeDate, int dataType, int eventType, string FileName, int mode)
        {
            if (InvokeRequired) return (int)Invoke(new FtpGetDelegate(FtpGet), channel, startTimeDate, endTimeDate, dataType, eventType, FileName, mode);
            return axipropsapiCtrl1.FtpGet(channel, startTimeDate, endTimeDate, dataType, eventType, FileName, mode);
        }

        public int GetCroppingDrawEnabled(int id)
        {
            if (InvokeRequired) return (int)Invoke(new GetCroppingDrawEnabledDelegate(GetCroppingDrawEnabled), id);
            return axipropsapiCtrl1.GetCroppingDrawEnabled(id);
        }

        public int GetCroppingDrawRect(int id)
        {
            if (InvokeRequired) return (int)Invoke(new GetCroppingDrawRectDelegate(GetCroppingDrawRect), id);
            return axipropsapiCtrl1.GetCroppingDrawRect(id);
        }

        public int GetCroppingRect(int id)
        {
            if (InvokeRequired) return (int)Invoke(new GetCroppingRectDelegate(GetCroppingRect), id);
            return axipropsapiCtrl1.GetCroppingRect(id);
        }

        public int GetFCropPos(int cropID)
        {
            if (InvokeRequired) return (int)Invoke(new GetFCropPosDelegate(GetFCropPos), cropID);
            return axipropsapiCtrl1.GetFCropPos(cropID);
        }

        public int GetFCropSize()
        {
            if (InvokeRequired) return (int)Invoke(new GetFCropSizeDelegate(GetFCropSize));
            return axipropsapiCtrl1.GetFCropSize();
        }

        public int GetFCropZoom(int cropID)
        {
            if (InvokeRequired) return (int)Invoke(new GetFCropZoomDelegate(GetFCropZoom), cropID);
            return axipropsapiCtrl1.GetFCropZoom(cropID);
        }

        /// <summary>
        /// String in and string out: the argument and the result cross Invoke as references, and
        /// the result is cast with (string), so a null result passes through.
        /// </summary>
        public string GetInfoString(string info)
        {
            if (InvokeRequired) return (string)Invoke(new GetInfoStringDelegate(GetInfoString), info);
            return axipropsapiCtrl1.GetInfoString(info);
        }

        public int GetVEDtccParameter()
        {
            if (InvokeRequired) return (int)Invoke(new GetVEDtccParameterDelegate(GetVEDtccParameter));
            return axipropsapiCtrl1.GetVEDtccParameter();
        }

        public int GetVEFrmsynParameter()
        {
            if (InvokeRequired) return (int)Invoke(new GetVEFrmsynParameterDelegate(GetVEFrmsynParameter));
            return axipropsapiCtrl1.GetVEFrmsynParameter();
        }

        public int GetVEMaskArea(int id)
        {
            if (InvokeRequired) return (int)Invoke(new GetVEMaskAreaDelegate(GetVEMaskArea), id);
            return axipropsapiCtrl1.GetVEMaskArea(id);
        }

        public int GetVESnowParameter()
        {
            if (InvokeRequired) return (int)Invoke(new GetVESnowParameterDelegate(GetVESnowParameter));
            return axipropsapiCtrl1.GetVESnowParameter();
        }

        public int GetVEStatus()
        {
            if (InvokeRequired) return (int)Invoke(new GetVEStatusDelegate(GetVEStatus));
            return axipropsapiCtrl1.GetVEStatus();
        }

        public int Open()
        {
            if (InvokeRequired) return (int)Invoke(new OpenDelegate(Open));
            return axipropsapiCtrl1.Open();
        }

        /// <summary>
        /// The three ints are forwarded in declaration order, and the int result comes straight
        /// from the inner PlayControl.
        /// </summary>
        public int PlayControl(int CommandB, int speed, int mode)
        {
            if (InvokeRequired) return (int)Invoke(new PlayCtrlDelegate(PlayControl), CommandB, speed, mode);
            return axipropsapiCtrl1.PlayControl(CommandB, speed, mode);
        }

        public int PlayLive(int channel, int mode)
        {
            if (InvokeRequired) return (int)Invoke(new PlayLiveDelegate(PlayLive), channel, mode);
            return axipropsapiCtrl1.PlayLive(channel, mode);
        }

        public int QueryFunction(int type)
        {
            if (InvokeRequired) return (int)Invoke(new QueryFunctionDelegate(QueryFunction), type);
            return axipropsapiCtrl1.QueryFunction(type);
        }

        public int RecCtrl(int channel, int Command, int mode)
        {
            if (InvokeRequired) return (int)Invoke(new RecCtrlDelegate(RecCtrl), channel, Command, mode);
            return axipropsapiCtrl1.RecCtrl(channel, Command, mode);
        }

        /// <summary>
        /// The file name is handed on unchanged for SaveBitmapImage and SaveJpegImage alike.
        /// Success or failure is visible only in the returned int, because the wrapper catches
        /// nothing here.
        /// </summary>
        public int SaveBitmapImage(string fileName)
        {
            if (InvokeRequired) return (int)Invoke(new SaveBitmapImageDelegate(SaveBitmapImage), fileName);
            return axipropsapiCtrl1.SaveBitmapImage(fileName);
        }

        public int SaveJpegImage(string fileName)
        {
            if (InvokeRequired) return (int)Invoke(new SaveJpegImageDelegate(SaveJpegImage), fileName);
            return axipropsapiCtrl1.SaveJpegImage(fileName);
        }

        public int SetCroppingDrawEnabled(int id, int mode)
        {
            if (InvokeRequired) return (int)Invoke(new SetCroppingDrawEnabledDelegate(SetCroppingDrawEnabled), id, mode);
            return axipropsapiCtrl1.SetCroppingDrawEnabled(id, mode);
        }

        /// <summary>
        /// The corner order is left-top x, left-top y, right-bottom x, right-bottom y. The wrapper
        /// does not check that left-top lies above and left of right-bottom, so swapped corners
        /// reach the inner control unchanged.
        /// </summary>
        public int SetCroppingDrawRect(int id, int ltX, int ltY, int rbX, int rbY)
        {
            if (InvokeRequired) return (int)Invoke(new SetCroppingDrawRectDelegate(SetCroppingDrawRect), id, ltX, ltY, rbX, rbY);
            return axipropsapiCtrl1.SetCroppingDrawRect(id, ltX, ltY, rbX, rbY);
        }

        public int SetCroppingRect(int id, int ltX, int ltY, int rbX, int rbY)
        {
            if (InvokeRequired) return (int)Invoke(new SetCroppingRectDelegate(SetCroppingRect), id, ltX, ltY, rbX, rbY);
            return axipropsapiCtrl1.SetCroppingRect(id, ltX, ltY, rbX, rbY);
        }

        /// <summary>
        /// Five boxed ints cross Invoke here. cropID comes first and selects the region, followed
        /// by the position and then the image size.
        /// </summary>
        public int SetFCropPos(int cropID, int xPos, int yPos, int imageWidth, int imageHeight)
        {
            if (InvokeRequired) return (int)Invoke(new SetFCropPosDelegate(SetFCropPos), cropID, xPos, yPos, imageWidth, imageHeight);
            return axipropsapiCtrl1.SetFCropPos(cropID, xPos, yPos, imageWidth, imageHeight);
        }

        public int SetFCropSize(int cropWidth, int cropHeight, int imageWidth, int imageHeight)
        {
            if (InvokeRequired) return (int)Invoke(new SetFCropSizeDelegate(SetFCropSize), cropWidth, cropHeight, imageWidth, imageHeight);
            return axipropsapiCtrl1.SetFCropSize(cropWidth, cropHeight, imageWidth, imageHeight);
        }

        public int SetFCropZoom(int cropID, int zoom)
        {
            if (InvokeRequired) return (int)Invoke(new SetFCropZoomDelegate(SetFCropZoom), cropID, zoom);
            return axipropsapiCtrl1.SetFCropZoom(cropID, zoom);
        }

        public int SetH264DecMaxRate(int id, int resolution, int maxframe)
        {
            if (InvokeRequired) return (int)Invoke(new SetH264DecMaxRateDelegate(SetH264DecMaxRate), id, resolution, maxframe);
            return axipropsapiCtrl1.SetH264DecMaxRate(id, resolution, maxframe);
        }

        public int SetVEDtccParameter(int mode, int level, int brightness, int colorLevel, int cSize)
        {
            if (InvokeRequired) return (int)Invoke(new SetVEDtccParameterDelegate(SetVEDtccParameter), mode, level, brightness, colorLevel, cSize);
            return axipropsapiCtrl1.SetVEDtccParameter(mode, level, brightness, colorLevel, cSize);
        }

        public int SetVEFrmsynParameter(int type, int precision, int range, int detectMode, int detectLevel, int noiseLevel)
        {
            if (InvokeRequired) return (int)Invoke(new SetVEFrmsynParameterDelegate(SetVEFrmsynParameter), type, precision, range, detectMode, detectLevel, noiseLevel);
            return axipropsapiCtrl1.SetVEFrmsynParameter(type, precision, range, detectMode, detectLevel, noiseLevel);
        }

        /// <summary>
        /// Seven ints are forwarded: id, the area's position and size, then the image size. Their
        /// names parallel the read-only VEMask values above, which this wrapper cannot set any
        /// other way.
        /// </summary>
        public int SetVEMaskArea(int id, int xPos, int yPos, int width, int height, int imageWidth, int imageHeight)
        {
            if (InvokeRequired) return (int)Invoke(new SetVEMaskAreaDelegate(SetVEMaskArea), id, xPos, yPos, width, height, imageWidth, imageHeight);
            return axipropsapiCtrl1.SetVEMaskArea(id, xPos, yPos, width, height, imageWidth, imageHeight);
        }

        public int SetVESnowParameter(int mode, int level)
        {
            if (InvokeRequired) return (int)Invoke(new SetVESnowParameterDelegate(SetVESnowParameter), mode, level);
            return axipropsapiCtrl1.SetVESnowParameter(mode, level);
        }

        /// <summary>
        /// VEStart and VEStop each forward a single parameterless call and return the inner int
        /// result; the wrapper keeps no started or stopped state between them.
        /// </summary>
        public int VEStart()
        {
            if (InvokeRequired) return (int)Invoke(new VEStartDelegate(VEStart));
            return axipropsapiCtrl1.VEStart();
        }

        public int VEStop()
        {
            if (InvokeRequired) return (int)Invoke(new VEStopDelegate(VEStop));
            return axipropsapiCtrl1.VEStop();
        }

        /// <summary>
        /// The Image is cast from the Invoke result and returned as the same reference the inner
        /// call produced. The wrapper neither copies nor disposes it, so disposing it is left to
        /// whoever receives it.
        /// </summary>
        public System.Drawing.Image getBitmapImage()
        {
            if (InvokeRequired) return (System.Drawing.Image)Invoke(new getBitmapImageDelegate(getBitmapImage));
            return axipropsapiCtrl1.getBitmapImage();
        }

        /// <summary>
        /// The Func type lists the seven parameter types in order, then the int return. If the
        /// signature of ConvertFile changes, this type list must change with it, or the method
        /// group will no longer convert and the code fails to compile.
        /// </summary>
        public int ConvertFile(int command, string fileName, string fileList, int format, int width, int height, int audio)
        {
            if (InvokeRequired) return (int)Invoke(new Func<int, string, string, int, int, int, int, int>(ConvertFile), command, fileName, fileList, format, width, height, audio);
            return axipropsapiCtrl1.ConvertFile(command, fileName, fileList, format, width, height, audio);
        }

        public int BitmapOperationEx(int id, int command, string fileName, int xPosition, int yPosition, int maskColor, int transparency)
        {
            if (InvokeRequired) return (int)Invoke(new Func<int, int, string, int, int, int, int, int>(BitmapOperationEx), id, command, fileName, xPosition, yPosition, maskColor, transparency);
            return axipropsapiCtrl1.BitmapOperationEx(id, command, fileName, xPosition, yPosition, maskColor, transparency);
        }

        public int Play(int channel, string timedate, int mode)
        {
            if (InvokeRequired) return (int)Invoke(new PlayDelegate(Play), channel, timedate, mode);
            return axipropsapiCtrl1.Play(channel, timedate, mode);
        }

        public int PlayControlByTime(string TimeDate, int isDst, int mode)
        {
            if (InvokeRequired) return (int)Invoke(new PlayControlByTimeDelegate(PlayControlByTime), TimeDate, isDst, mode);
            return axipropsapiCtrl1.PlayControlByTime(TimeDate, isDst, mode);
        }

        public int AudioSend(int command)
        {
            if (InvokeRequired) return (int)Invoke(new AudioSendDelegate(AudioSend), command);
            return axipropsapiCtrl1.AudioSend(command);
        }

        public int DigitalZoomMove(int x, int y)
        {
            if (InvokeRequired) return (int)Invoke(new DigitalZoomMoveDelegate(DigitalZoomMove), x, y);
            return axipropsapiCtrl1.DigitalZoomMove(x, y);
        }

        public int MultiSyncTime(string syncTime, int isDst)
        {
            if (InvokeRequired) return (int)Invoke(new MultiSyncTimeDelegate(MultiSyncTime), syncTime, isDst);
            return axipropsapiCtrl1.MultiSyncTime(syncTime, isDst);
        }

        public int MultiSyncPause()
        {
            if (InvokeRequired) return (int)Invoke(new MultiSyncPauseDelegate(MultiSyncPause));
            return axipropsapiCtrl1.MultiSyncPause();
        }

        public int SetIntelligentView(int type, int command)
        {
            if (InvokeRequired) return (int)Invoke(new SetIntelligentViewDelegate(SetIntelligentView), type, command);
            return axipropsapiCtrl1.SetIntelligentView(type, command);
        }

        public int SetMultiAutoStMode(int channel, int command, int streamType, int streamNo)
        {
            if (InvokeRequired) return (int)Invoke(new SetMultiAutoStModeDelegate(SetMultiAutoStMode), channel, command, streamType, streamNo);
            return axipropsapiCtrl1.SetMultiAutoStMode(channel, command, streamType, streamNo);
        }

        /// <summary>
        /// Eleven arguments travel through Invoke's object array in declaration order. text and
        /// font pass as string references and the nine ints are boxed, so this is the widest call
        /// in the class to keep in step with its delegate type.
        /// </summary>
        public int TitleOperation(int id, int command, string text, int xPosition, int yPosition, int align, string font, int fontSize, int foreColor, int borderColor, int style)
        {
            if (InvokeRequired) return (int)Invoke(new TitleOperationDelegate(TitleOperation), id, command, text, xPosition, yPosition, align, font, fontSize, foreColor, borderColor, style);
            return axipropsapiCtrl1.TitleOperation(id, command, text, xPosition, yPosition, align, font, fontSize, foreColor, borderColor, style);
        }

        public string GetTitle(int id)
        {
            if (InvokeRequired) return (string)Invoke(new GetTitleDelegate(GetTitle), id);
            return axipropsapiCtrl1.GetTitle(id);
        }

        /// <summary>
        /// In the new expression, the first GetPicturePosition names a delegate type and the
        /// argument names this method. C# resolves a name used as a type only among types, so the
        /// method with the same name does not conflict.
        /// </summary>
        public int GetPicturePosition()
        {
            if (InvokeRequired) return (int)Invoke(new GetPicturePosition(GetPicturePosition));
            return axipropsapiCtrl1.GetPicturePosition();
        }
        #endregion
    }
}
