/*
 * Hosts the DrareRix control inside a Windows Forms AxHost and exposes its properties and methods
 * as .NET members, each of which forwards to the single reference held in ocx. That reference is
 * filled in one of two ways. If the registry has no class key for the GUID, the constructor builds
 * a managed DrareRix.ipropsapiCtrl directly. Otherwise AxHost creates the COM object when the
 * handle is created, and AttachInterfaces casts it. Until ocx is set, every forwarding member
 * throws InvalidActiveXStateException. Events flow the other way: CreateSink hands an
 * AxipropsapiCtrlEventMulticaster to the control, whose callbacks build argument objects and call
 * this wrapper's Raise methods, which fire the public events.
 */
namespace AxDrareRix
{
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    
    
    [AxHost.Clsid("{6e5b1a5c-3f0e-4b8a-9d62-0c1a7e9f2d41}")]
    [DesignTimeVisible(true)]
    [DefaultEvent("OnError")]
    public partial class AxipropsapiCtrl : AxHost
    {
        /// <summary>
        /// The one reference that every property and method forwards to. It is null until the
        /// constructor or AttachInterfaces sets it, and while it is null each member throws
        /// InvalidActiveXStateException instead of forwarding. Its runtime type, either the managed
        /// DrareRix.ipropsapiCtrl or a COM object, decides which branch CreateHandle and CreateSink
        /// take.
        /// </summary>
        private DrareRix._DipropsapiCtrl ocx;

        /// <summary>
        /// Created afresh on each CreateSink call and handed to the control as its event target. It
        /// keeps a back reference to this wrapper, so every callback from the control ends in one
        /// of the Raise methods near the end of the class.
        /// </summary>
        private AxipropsapiCtrlEventMulticaster eventMulticaster;

        /// <summary>
        /// Set only on the COM branch of CreateSink. When the managed control is advised directly
        /// it stays null, and DetachSink's Disconnect call then throws; the empty catch there
        /// absorbs that exception.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;

        // the control's class id is not known: this one is the stand-in's (stubs/DrareRix), which registers no COM class
        public AxipropsapiCtrl() :
                base("6e5b1a5c-3f0e-4b8a-9d62-0c1a7e9f2d41")
        {
            // where no COM class of the control is registered, the stand-in control of stubs/DrareRix takes its place
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"CLSID\{6e5b1a5c-3f0e-4b8a-9d62-0c1a7e9f2d41}"))
            {
                // OpenSubKey returns null when HKEY_CLASSES_ROOT holds no CLSID entry for this
                // GUID, and that is the only case in which the control is built here. The using
                // block disposes the key whichever branch runs. When the key does exist, ocx stays
                // null at the end of the constructor and is filled later by AttachInterfaces, once
                // AxHost has created the COM object.
                if (key == null)
                {
                    // The assignment must come before CreateSink, so that the type test inside
                    // CreateSink sees the managed class and calls its Advise method rather than
                    // building a COM connection point. For example, on a machine without the key,
                    // ocx becomes this instance and every property below forwards to it as soon as
                    // the constructor returns, with no handle needed.
                    this.ocx = new DrareRix.ipropsapiCtrl();
                    // Called explicitly because CreateHandle skips the base implementation for
                    // this instance, so AxHost never runs its own creation sequence, which is
                    // where it would otherwise call CreateSink. Without this call, none of the
                    // wrapper's events would fire on this branch.
                    this.CreateSink();
                }
            }
        }

        // the stand-in has no window of its own
        protected override void CreateHandle()
        {
            // The type test separates the two ways of obtaining ocx. With the managed class in
            // ocx, the base call is skipped, so AxHost never tries to instantiate the COM class
            // for the GUID and no Win32 handle is made. With ocx still null, the base call runs,
            // AxHost creates the COM object, and AttachInterfaces then fills ocx.
            if (!(this.ocx is DrareRix.ipropsapiCtrl))
            {
                base.CreateHandle();
            }
        }

        /// <summary>
        /// Like every property in this class, the getter and setter go straight to ocx with no
        /// cache, check or conversion, so a read returns whatever the control reports.
        /// DesignerSerializationVisibility.Hidden stops the designer from writing the property into
        /// generated code, so it has to be set in code once ocx exists.
        /// </summary>
        [DispId(1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int AudioRcvEnable
        {
            get
            {
                // Checked on every access. Before the constructor or AttachInterfaces has set ocx,
                // a read throws InvalidActiveXStateException naming this property and PropertyGet,
                // not a NullReferenceException. Every getter below repeats this guard with its own
                // name.
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioRcvEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AudioRcvEnable;
            }
            set
            {
                // The setter has the same guard but reports PropertySet. A value assigned before
                // ocx exists is not stored for later; the assignment throws.
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioRcvEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AudioRcvEnable = value;
            }
        }

        /// <summary>
        /// The value is an int, not a bool, so the wrapper accepts any number, such as 2 or -1, and
        /// forwards it unchanged. Which values the control accepts is decided there.
        /// </summary>
        [DispId(2)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int AudioRcvMute
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioRcvMute", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AudioRcvMute;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioRcvMute", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AudioRcvMute = value;
            }
        }

        /// <summary>
        /// No clamping happens here. Setting 1000 or -5 reaches the control as 1000 or -5, and the
        /// getter returns the control's own value rather than the last value set through this
        /// wrapper.
        /// </summary>
        [DispId(3)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int AudioRcvVolume
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioRcvVolume", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AudioRcvVolume;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioRcvVolume", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AudioRcvVolume = value;
            }
        }

        /// <summary>
        /// Forwards to a different control property than AudioRcvMute, and nothing in this class
        /// links the two.
        /// </summary>
        [DispId(4)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int AudioSendMute
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioSendMute", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AudioSendMute;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioSendMute", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AudioSendMute = value;
            }
        }

        /// <summary>
        /// Forwarded the same way as AudioRcvVolume. With no local field behind it, each wrapper
        /// instance reads and writes only its own ocx.
        /// </summary>
        [DispId(5)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int AudioSendVolume
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioSendVolume", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AudioSendVolume;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AudioSendVolume", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AudioSendVolume = value;
            }
        }

        /// <summary>
        /// Get-only in this wrapper. Assigning it is a compile-time error, because no setter
        /// forwards the value to ocx.
        /// </summary>
        [DispId(6)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropDrawMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropDrawMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropDrawMode;
            }
        }

        /// <summary>
        /// One of four get-only coordinates, each read by a separate call into the control. Nothing
        /// here reads them together, so the four values are not one snapshot.
        /// </summary>
        [DispId(7)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropDrawRectLtX
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropDrawRectLtX", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropDrawRectLtX;
            }
        }

        /// <summary>
        /// SetCroppingDrawRect takes parameters named ltX, ltY, rbX and rbY. It is the only member
        /// of this class that sends values with those names to the control.
        /// </summary>
        [DispId(8)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropDrawRectLtY
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropDrawRectLtY", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropDrawRectLtY;
            }
        }

        /// <summary>
        /// No order between LtX and RbX is enforced here. The getter returns the control's number
        /// as it is, even if it is smaller than the left coordinate.
        /// </summary>
        [DispId(9)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropDrawRectRbX
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropDrawRectRbX", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropDrawRectRbX;
            }
        }

        /// <summary>
        /// The last of the four get-only draw-rectangle coordinates. It is forwarded like the other
        /// three.
        /// </summary>
        [DispId(10)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropDrawRectRbY
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropDrawRectRbY", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropDrawRectRbY;
            }
        }

        /// <summary>
        /// A second set of four get-only coordinates, separate from the CropDrawRect ones.
        /// SetCroppingRect is the member whose parameter names match them.
        /// </summary>
        [DispId(11)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropRectLtX
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropRectLtX", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropRectLtX;
            }
        }

        /// <summary>
        /// Forwarded on its own call. Reading it does not refresh or touch the other three
        /// coordinates.
        /// </summary>
        [DispId(12)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropRectLtY
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropRectLtY", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropRectLtY;
            }
        }

        /// <summary>
        /// Get-only. Its value reaches the wrapper only from the control, never from a setter here.
        /// </summary>
        [DispId(13)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropRectRbX
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropRectRbX", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropRectRbX;
            }
        }

        /// <summary>
        /// Closes the group of four. It has the same null guard and passes through unchanged like
        /// the rest.
        /// </summary>
        [DispId(14)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CropRectRbY
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CropRectRbY", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CropRectRbY;
            }
        }

        /// <summary>
        /// Read-write, unlike the rectangle coordinates before it. This class does not tie it to
        /// SetCroppingDrawEnabled, which takes an id and a mode as separate arguments.
        /// </summary>
        [DispId(15)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CroppingEnabled
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CroppingEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.CroppingEnabled;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CroppingEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.CroppingEnabled = value;
            }
        }

        /// <summary>
        /// Only forwarded. RaiseOnDblClick checks for a subscriber and not this value, so any
        /// gating of the DblClick callback happens inside the control.
        /// </summary>
        [DispId(16)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int DblClickEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DblClickEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DblClickEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DblClickEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DblClickEnable = value;
            }
        }

        /// <summary>
        /// An int mode passed through unchanged in both directions. The wrapper defines no named
        /// constants, so callers supply raw numbers.
        /// </summary>
        [DispId(17)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int DecResolutionMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DecResolutionMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DecResolutionMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DecResolutionMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DecResolutionMode = value;
            }
        }

        /// <summary>
        /// Read-write and unvalidated. An assignment reaches the control even while it is
        /// connected, because the wrapper does not track connection state.
        /// </summary>
        [DispId(18)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int DeviceType
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DeviceType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DeviceType;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DeviceType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DeviceType = value;
            }
        }

        /// <summary>
        /// Stored only in the control. DigitalZoomMove(x, y) further down is a separate call that
        /// does not read or write this property in the wrapper.
        /// </summary>
        [DispId(19)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int DigitalZoom
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DigitalZoom", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DigitalZoom;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DigitalZoom", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DigitalZoom = value;
            }
        }

        /// <summary>
        /// Forwarded unchanged. Nothing in the wrapper ties it to DigitalZoom.
        /// </summary>
        [DispId(20)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int DigitalZoomMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DigitalZoomMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DigitalZoomMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DigitalZoomMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DigitalZoomMode = value;
            }
        }

        /// <summary>
        /// Port numbers are not range-checked here. For example, 70000 or 0 reaches the control as
        /// 70000 or 0.
        /// </summary>
        [DispId(21)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FtpPort
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FtpPort", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FtpPort;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FtpPort", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FtpPort = value;
            }
        }

        /// <summary>
        /// Despite a method-like name, this is a get-only property, so each read is a fresh call
        /// into the control rather than a cached result.
        /// </summary>
        [DispId(22)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int GetDevCurrentInfo
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GetDevCurrentInfo", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GetDevCurrentInfo;
            }
        }

        /// <summary>
        /// A get-only string that is passed through without any null check or parsing.
        /// </summary>
        [DispId(23)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string GetDevTimeZone
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GetDevTimeZone", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GetDevTimeZone;
            }
        }

        /// <summary>
        /// The string comes straight from the control on each read. The wrapper neither converts it
        /// to DateTime nor checks its format.
        /// </summary>
        [DispId(24)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string GetFrameTime
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GetFrameTime", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GetFrameTime;
            }
        }

        /// <summary>
        /// A single int read from the control. The separate ImageResolutionHeight and
        /// ImageResolutionWidth properties are read by their own calls and are not derived from
        /// this one.
        /// </summary>
        [DispId(25)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int GetImageResolution
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GetImageResolution", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GetImageResolution;
            }
        }

        /// <summary>
        /// An unvalidated int port. It is forwarded the same way as HttpPort and MPEG4Port, with no
        /// check against the other port properties.
        /// </summary>
        [DispId(26)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int H264Port
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("H264Port", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.H264Port;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("H264Port", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.H264Port = value;
            }
        }

        /// <summary>
        /// An int code passed through unchanged. The wrapper does not tie it to StreamFormat.
        /// </summary>
        [DispId(27)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int H264Resolution
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("H264Resolution", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.H264Resolution;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("H264Resolution", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.H264Resolution = value;
            }
        }

        /// <summary>
        /// Passed through unchanged. No range or conflict check against FtpPort, H264Port or
        /// MPEG4Port is made here.
        /// </summary>
        [DispId(28)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int HttpPort
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("HttpPort", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HttpPort;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("HttpPort", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HttpPort = value;
            }
        }

        /// <summary>
        /// The int is forwarded without conversion. Whatever unit the control uses, the wrapper
        /// adds none.
        /// </summary>
        [DispId(29)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int HttpTimeout
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("HttpTimeout", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HttpTimeout;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("HttpTimeout", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HttpTimeout = value;
            }
        }

        /// <summary>
        /// The address string is not parsed or validated here. Text in any form, including null, is
        /// handed to the control as given.
        /// </summary>
        [DispId(30)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string IPAddr
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("IPAddr", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.IPAddr;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("IPAddr", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.IPAddr = value;
            }
        }

        /// <summary>
        /// Get-only and read by its own call. It is not computed from GetImageResolution.
        /// </summary>
        [DispId(31)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ImageResolutionHeight
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ImageResolutionHeight", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ImageResolutionHeight;
            }
        }

        /// <summary>
        /// The width counterpart, also get-only. Reading it together with ImageResolutionHeight
        /// takes two separate calls.
        /// </summary>
        [DispId(32)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ImageResolutionWidth
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ImageResolutionWidth", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ImageResolutionWidth;
            }
        }

        /// <summary>
        /// An int mode forwarded unchanged with the usual null guard on both accessors.
        /// </summary>
        [DispId(33)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int InternetMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InternetMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.InternetMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InternetMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.InternetMode = value;
            }
        }

        /// <summary>
        /// Stored only by the control. The wrapper has no link between it and H264Resolution or
        /// MPEG4Resolution.
        /// </summary>
        [DispId(34)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int JPEGResolution
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("JPEGResolution", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.JPEGResolution;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("JPEGResolution", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.JPEGResolution = value;
            }
        }

        /// <summary>
        /// A port forwarded without checks, like the other port properties.
        /// </summary>
        [DispId(35)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MPEG4Port
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MPEG4Port", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MPEG4Port;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MPEG4Port", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MPEG4Port = value;
            }
        }

        /// <summary>
        /// An int value passed through in both directions with no validation.
        /// </summary>
        [DispId(36)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MPEG4Resolution
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MPEG4Resolution", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MPEG4Resolution;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MPEG4Resolution", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MPEG4Resolution = value;
            }
        }

        /// <summary>
        /// The wrapper fires MouseDownEvent whenever the multicaster receives MouseDown; it does
        /// not consult this value itself.
        /// </summary>
        [DispId(37)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MouseDownEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MouseDownEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MouseDownEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MouseDownEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MouseDownEnable = value;
            }
        }

        /// <summary>
        /// As with MouseDownEnable, RaiseOnMouseMoveEvent looks only for a subscriber, so this
        /// value takes effect, if at all, inside the control.
        /// </summary>
        [DispId(38)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MouseMoveEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MouseMoveEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MouseMoveEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MouseMoveEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MouseMoveEnable = value;
            }
        }

        /// <summary>
        /// Forwarded only. The wrapper's mouse-up path checks for a handler and ignores this
        /// property.
        /// </summary>
        [DispId(39)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MouseUpEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MouseUpEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MouseUpEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MouseUpEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MouseUpEnable = value;
            }
        }

        /// <summary>
        /// Forwarded only. RaiseOnMouseWheelEvent does not read it.
        /// </summary>
        [DispId(40)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MouseWheelEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MouseWheelEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MouseWheelEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MouseWheelEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MouseWheelEnable = value;
            }
        }

        /// <summary>
        /// Held as a string, not a number. The wrapper does no conversion, so the text format is
        /// set entirely by the control.
        /// </summary>
        [DispId(41)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MultiScreenChannel
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MultiScreenChannel", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MultiScreenChannel;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MultiScreenChannel", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MultiScreenChannel = value;
            }
        }

        /// <summary>
        /// The address string is forwarded unchanged in both directions. It is independent of
        /// IPAddr in this class.
        /// </summary>
        [DispId(42)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MulticastAddr
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MulticastAddr", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MulticastAddr;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MulticastAddr", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MulticastAddr = value;
            }
        }

        /// <summary>
        /// An int value forwarded with the standard guard. Setting it does not change MulticastAddr
        /// here.
        /// </summary>
        [DispId(43)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MulticastAutoConf
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MulticastAutoConf", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MulticastAutoConf;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MulticastAutoConf", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MulticastAutoConf = value;
            }
        }

        /// <summary>
        /// RaiseOnOnError checks only whether OnError has subscribers, so the wrapper raises
        /// OnError for every callback it gets, whatever this holds.
        /// </summary>
        [DispId(44)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int OnErrorEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnErrorEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.OnErrorEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnErrorEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.OnErrorEnable = value;
            }
        }

        /// <summary>
        /// Forwarded only. The OnFtpStatusCB event path in this class does not read it.
        /// </summary>
        [DispId(45)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int OnFtpStatusCBEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnFtpStatusCBEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.OnFtpStatusCBEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnFtpStatusCBEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.OnFtpStatusCBEnable = value;
            }
        }

        /// <summary>
        /// Forwarded only. RaiseOnOnImageRefresh looks at the subscriber list and nothing else.
        /// </summary>
        [DispId(46)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int OnImageRefreshEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnImageRefreshEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.OnImageRefreshEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnImageRefreshEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.OnImageRefreshEnable = value;
            }
        }

        /// <summary>
        /// Forwarded only. OnPlayStatus callbacks reach subscribers no matter what this returns.
        /// </summary>
        [DispId(47)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int OnPlayStatusEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnPlayStatusEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.OnPlayStatusEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnPlayStatusEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.OnPlayStatusEnable = value;
            }
        }

        /// <summary>
        /// Forwarded only. The OnRecordStatus path here does not read it.
        /// </summary>
        [DispId(48)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int OnRecordStatusEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnRecordStatusEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.OnRecordStatusEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnRecordStatusEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.OnRecordStatusEnable = value;
            }
        }

        /// <summary>
        /// A plain string passed in both directions. The getter asks the control for the value, and
        /// the wrapper keeps no copy of its own.
        /// </summary>
        [DispId(49)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string Password
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Password", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.Password;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Password", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.Password = value;
            }
        }

        /// <summary>
        /// An int mode passed through unchanged. The wrapper does not recompute layout when it
        /// changes.
        /// </summary>
        [DispId(50)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PictureFitMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PictureFitMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.PictureFitMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PictureFitMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.PictureFitMode = value;
            }
        }

        /// <summary>
        /// One of four get-only coordinates. GetPicturePosition() is a separate method returning an
        /// int, and nothing here links its result to these properties.
        /// </summary>
        [DispId(51)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PicturePosBottomX
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PicturePosBottomX", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.PicturePosBottomX;
            }
        }

        /// <summary>
        /// Get-only. Each read is a separate call, so the four position values are not one
        /// snapshot.
        /// </summary>
        [DispId(52)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PicturePosBottomY
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PicturePosBottomY", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.PicturePosBottomY;
            }
        }

        /// <summary>
        /// Forwarded as read from the control, with no check that it is less than
        /// PicturePosBottomX.
        /// </summary>
        [DispId(53)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PicturePosTopX
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PicturePosTopX", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.PicturePosTopX;
            }
        }

        /// <summary>
        /// The last of the position group. It has the same guard and passes through unchanged.
        /// </summary>
        [DispId(54)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PicturePosTopY
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PicturePosTopY", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.PicturePosTopY;
            }
        }

        /// <summary>
        /// Get-only. QueryFunction(type) further down returns its own int directly, and this
        /// property is read by a separate call.
        /// </summary>
        [DispId(55)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int QueryFunctionRet
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("QueryFunctionRet", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.QueryFunctionRet;
            }
        }

        /// <summary>
        /// A read-write int forwarded unchanged.
        /// </summary>
        [DispId(56)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SkipRecordGap
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SkipRecordGap", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SkipRecordGap;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SkipRecordGap", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.SkipRecordGap = value;
            }
        }

        /// <summary>
        /// A mode value forwarded in both directions without named constants.
        /// </summary>
        [DispId(57)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SnapShotExMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SnapShotExMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SnapShotExMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SnapShotExMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.SnapShotExMode = value;
            }
        }

        /// <summary>
        /// Stored only in the control. The wrapper keeps no record of it for StreamNumber or the
        /// resolution properties.
        /// </summary>
        [DispId(58)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int StreamFormat
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("StreamFormat", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.StreamFormat;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("StreamFormat", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.StreamFormat = value;
            }
        }

        /// <summary>
        /// A read-write int, forwarded unchanged and independent of StreamFormat here.
        /// </summary>
        [DispId(59)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int StreamNumber
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("StreamNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.StreamNumber;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("StreamNumber", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.StreamNumber = value;
            }
        }

        /// <summary>
        /// No range check happens here. A rate of 0 or a negative value is passed on as is.
        /// </summary>
        [DispId(60)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TransFrameRate
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("TransFrameRate", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TransFrameRate;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("TransFrameRate", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TransFrameRate = value;
            }
        }

        /// <summary>
        /// Get-only in the wrapper. Connect(uid) is the only member here that takes a uid, and it
        /// does not update this property locally.
        /// </summary>
        [DispId(61)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int UID
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UID", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.UID;
            }
        }

        /// <summary>
        /// The string is forwarded without trimming or a null check.
        /// </summary>
        [DispId(62)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string UserName
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UserName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.UserName;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UserName", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.UserName = value;
            }
        }

        /// <summary>
        /// A read-write int. SetH264DecMaxRate further down is a separate call taking id,
        /// resolution and maxframe.
        /// </summary>
        [DispId(63)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEDecMaxRate
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDecMaxRate", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEDecMaxRate;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDecMaxRate", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VEDecMaxRate = value;
            }
        }

        /// <summary>
        /// Get-only. SetVEDtccParameter takes mode, level, brightness, colorLevel and cSize, and it
        /// is the only member here that sends values with those names.
        /// </summary>
        [DispId(64)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEDtccBrightness
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDtccBrightness", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEDtccBrightness;
            }
        }

        /// <summary>
        /// Get-only. Reading it and VEDtccBrightness takes two calls, which are not taken together.
        /// </summary>
        [DispId(65)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEDtccColor
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDtccColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEDtccColor;
            }
        }

        /// <summary>
        /// The only read-write member of the VEDtcc group. The others can be read but not assigned
        /// through this wrapper.
        /// </summary>
        [DispId(66)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEDtccEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDtccEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEDtccEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDtccEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VEDtccEnable = value;
            }
        }

        /// <summary>
        /// Get-only and forwarded unchanged.
        /// </summary>
        [DispId(67)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEDtccLv
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDtccLv", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEDtccLv;
            }
        }

        /// <summary>
        /// Get-only. The mode argument of SetVEDtccParameter is the matching input.
        /// </summary>
        [DispId(68)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEDtccMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDtccMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEDtccMode;
            }
        }

        /// <summary>
        /// Get-only. It matches the cSize parameter of SetVEDtccParameter by position, not by name.
        /// </summary>
        [DispId(69)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEDtccSize
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEDtccSize", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEDtccSize;
            }
        }

        /// <summary>
        /// Get-only. SetVEFrmsynParameter carries detectLevel among its six arguments.
        /// </summary>
        [DispId(70)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEFrmDetectLv
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEFrmDetectLv", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEFrmDetectLv;
            }
        }

        /// <summary>
        /// Get-only and forwarded as the control reports it.
        /// </summary>
        [DispId(71)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEFrmDetectMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEFrmDetectMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEFrmDetectMode;
            }
        }

        /// <summary>
        /// Get-only. noiseLevel is the last argument of SetVEFrmsynParameter.
        /// </summary>
        [DispId(72)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEFrmNoiseLv
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEFrmNoiseLv", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEFrmNoiseLv;
            }
        }

        /// <summary>
        /// Get-only. The precision argument of SetVEFrmsynParameter is the matching input.
        /// </summary>
        [DispId(73)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEFrmPrecision
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEFrmPrecision", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEFrmPrecision;
            }
        }

        /// <summary>
        /// Get-only and forwarded unchanged.
        /// </summary>
        [DispId(74)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEFrmRange
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEFrmRange", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEFrmRange;
            }
        }

        /// <summary>
        /// Get-only. It matches the first argument, type, of SetVEFrmsynParameter.
        /// </summary>
        [DispId(75)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEFrmType
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEFrmType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEFrmType;
            }
        }

        /// <summary>
        /// The only read-write member of the VEFrm group. It is set directly rather than through
        /// SetVEFrmsynParameter.
        /// </summary>
        [DispId(76)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEFrmsynEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEFrmsynEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEFrmsynEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEFrmsynEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VEFrmsynEnable = value;
            }
        }

        /// <summary>
        /// Get-only and takes no id, unlike GetVEMaskArea(id) and SetVEMaskArea(id, ...). The
        /// wrapper adds no indexing.
        /// </summary>
        [DispId(77)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEMaskHeight
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEMaskHeight", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEMaskHeight;
            }
        }

        /// <summary>
        /// Get-only. It matches the imageHeight argument of SetVEMaskArea by name.
        /// </summary>
        [DispId(78)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEMaskImageHeight
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEMaskImageHeight", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEMaskImageHeight;
            }
        }

        /// <summary>
        /// Get-only. It matches the imageWidth argument of SetVEMaskArea.
        /// </summary>
        [DispId(79)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEMaskImageWidth
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEMaskImageWidth", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEMaskImageWidth;
            }
        }

        /// <summary>
        /// Get-only and forwarded unchanged.
        /// </summary>
        [DispId(80)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEMaskWidth
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEMaskWidth", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEMaskWidth;
            }
        }

        /// <summary>
        /// Get-only. It matches the xPos argument of SetVEMaskArea.
        /// </summary>
        [DispId(81)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEMaskXPos
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEMaskXPos", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEMaskXPos;
            }
        }

        /// <summary>
        /// Get-only. It matches the yPos argument of SetVEMaskArea.
        /// </summary>
        [DispId(82)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEMaskYPos
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEMaskYPos", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEMaskYPos;
            }
        }

        /// <summary>
        /// A read-write int. VEStart and VEStop are separate calls that do not read it here.
        /// </summary>
        [DispId(83)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VEProcMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEProcMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VEProcMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VEProcMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VEProcMode = value;
            }
        }

        /// <summary>
        /// The only read-write member of the VESnow group.
        /// </summary>
        [DispId(84)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VESnowEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VESnowEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VESnowEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VESnowEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.VESnowEnable = value;
            }
        }

        /// <summary>
        /// Get-only. SetVESnowParameter(mode, level) is the only member here that sends a level for
        /// this group.
        /// </summary>
        [DispId(85)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VESnowLv
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VESnowLv", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VESnowLv;
            }
        }

        /// <summary>
        /// Get-only. The mode argument of SetVESnowParameter is the matching input.
        /// </summary>
        [DispId(86)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int VESnowMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("VESnowMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.VESnowMode;
            }
        }

        /// <summary>
        /// The lower-case name is used as it stands, both by ocx and by callers. The int is
        /// forwarded without conversion.
        /// </summary>
        [DispId(87)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int refreshInterval
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("refreshInterval", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.refreshInterval;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("refreshInterval", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.refreshInterval = value;
            }
        }

        /// <summary>
        /// Another lower-case name, forwarded as a plain int in both directions.
        /// </summary>
        [DispId(88)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int videoQuality
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("videoQuality", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.videoQuality;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("videoQuality", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.videoQuality = value;
            }
        }

        /// <summary>
        /// A read-write int forwarded unchanged. The wrapper does not use it to throttle
        /// OnConvertFile or any other event.
        /// </summary>
        [DispId(89)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ProgressInterval
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ProgressInterval", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ProgressInterval;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ProgressInterval", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ProgressInterval = value;
            }
        }

        /// <summary>
        /// Forwarded only. RaiseOnOnConvertFile checks just for a subscriber.
        /// </summary>
        [DispId(90)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int OnConvertFileEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnConvertFileEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.OnConvertFileEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnConvertFileEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.OnConvertFileEnable = value;
            }
        }

        /// <summary>
        /// Forwarded only. The OnSaveFile path in this class does not read it.
        /// </summary>
        [DispId(91)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int OnSaveFileEnable
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnSaveFileEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.OnSaveFileEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnSaveFileEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.OnSaveFileEnable = value;
            }
        }

        /// <summary>
        /// Like every method below, it checks ocx, makes one call and hands back the control's int
        /// unchanged. It does not interpret the result or turn a failure code into an exception.
        /// </summary>
        public virtual int BoxOperation(int id, int command, int color, int size, int xTopLeft, int yTopLeft, int xBottomRight, int yBottomRight)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("BoxOperation", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // All eight arguments are ints, so swapping two of them, for example xTopLeft and
            // yTopLeft, still compiles and silently sends different corners. The order must match
            // ocx.BoxOperation exactly.
            int returnValue = this.ocx.BoxOperation(id, command, color, size, xTopLeft, yTopLeft, xBottomRight, yBottomRight);
            return returnValue;
        }

        /// <summary>
        /// Takes no arguments and returns nothing. The guard and any exception from the control's
        /// own call are the only outcomes visible to the caller.
        /// </summary>
        public virtual void ClearImage()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ClearImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.ClearImage();
        }

        /// <summary>
        /// Hides Control's inherited member in name only and forwards to the control's Close. It
        /// does not dispose the wrapper or detach the sink.
        /// </summary>
        public virtual void Close()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Close", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Close();
        }

        /// <summary>
        /// The uid is passed as given. The returned int is the control's result, and the get-only
        /// UID property is not updated by the wrapper.
        /// </summary>
        public virtual int Connect(int uid)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Connect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.Connect(uid);
            return returnValue;
        }

        /// <summary>
        /// Forwards the id unchanged and returns the control's status.
        /// </summary>
        public virtual int DeleteVEMaskArea(int id)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("DeleteVEMaskArea", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.DeleteVEMaskArea(id);
            return returnValue;
        }

        /// <summary>
        /// Has no return value, so success and failure look the same to the caller unless the
        /// control call throws. It does not clear ocx, so properties still forward afterwards.
        /// </summary>
        public virtual void DisConnect()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("DisConnect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.DisConnect();
        }

        /// <summary>
        /// Takes no arguments. It returns the control's int, which the wrapper does not check.
        /// </summary>
        public virtual int FtpCancel()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("FtpCancel", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.FtpCancel();
            return returnValue;
        }

        /// <summary>
        /// Both time strings go through unparsed, with no check that startTimeDate comes before
        /// endTimeDate. A FileName of null is also forwarded as given.
        /// </summary>
        public virtual int FtpGet(int channel, string startTimeDate, string endTimeDate, int dataType, int eventType, string FileName, int mode)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("FtpGet", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.FtpGet(channel, startTimeDate, endTimeDate, dataType, eventType, FileName, mode);
            return returnValue;
        }

        /// <summary>
        /// The id is passed as given. The control's int comes back unchanged.
        /// </summary>
        public virtual int GetCroppingDrawEnabled(int id)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetCroppingDrawEnabled", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetCroppingDrawEnabled(id);
            return returnValue;
        }

        /// <summary>
        /// Returns a single int, not a rectangle. The CropDrawRect properties are read by separate
        /// calls.
        /// </summary>
        public virtual int GetCroppingDrawRect(int id)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetCroppingDrawRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetCroppingDrawRect(id);
            return returnValue;
        }

        /// <summary>
        /// Returns the control's int for the given id. CropRect values are read through their own
        /// properties.
        /// </summary>
        public virtual int GetCroppingRect(int id)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetCroppingRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetCroppingRect(id);
            return returnValue;
        }

        /// <summary>
        /// Takes cropID and returns one int from the control.
        /// </summary>
        public virtual int GetFCropPos(int cropID)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetFCropPos", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetFCropPos(cropID);
            return returnValue;
        }

        /// <summary>
        /// Takes no crop id, unlike GetFCropPos and GetFCropZoom. It returns the control's int as
        /// is.
        /// </summary>
        public virtual int GetFCropSize()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetFCropSize", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetFCropSize();
            return returnValue;
        }

        /// <summary>
        /// Forwards cropID and returns the control's value unchanged. It is not cached in
        /// FCropZoomValue.
        /// </summary>
        public virtual int GetFCropZoom(int cropID)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetFCropZoom", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetFCropZoom(cropID);
            return returnValue;
        }

        /// <summary>
        /// Both the info key and the returned string pass through unchanged. The wrapper does not
        /// validate which keys exist.
        /// </summary>
        public virtual string GetInfoString(string info)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetInfoString", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.GetInfoString(info);
            return returnValue;
        }

        /// <summary>
        /// Takes no arguments. The VEDtcc properties are read separately and are not filled by the
        /// wrapper from this result.
        /// </summary>
        public virtual int GetVEDtccParameter()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetVEDtccParameter", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetVEDtccParameter();
            return returnValue;
        }

        /// <summary>
        /// Returns one int. The six values passed to SetVEFrmsynParameter come back only through
        /// the separate VEFrm properties.
        /// </summary>
        public virtual int GetVEFrmsynParameter()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetVEFrmsynParameter", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetVEFrmsynParameter();
            return returnValue;
        }

        /// <summary>
        /// Takes an id, while the VEMask properties take none. Each call is independent.
        /// </summary>
        public virtual int GetVEMaskArea(int id)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetVEMaskArea", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetVEMaskArea(id);
            return returnValue;
        }

        /// <summary>
        /// Returns the control's int, which the wrapper does not interpret.
        /// </summary>
        public virtual int GetVESnowParameter()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetVESnowParameter", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetVESnowParameter();
            return returnValue;
        }

        /// <summary>
        /// Takes no arguments and returns a status int that is forwarded as is.
        /// </summary>
        public virtual int GetVEStatus()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetVEStatus", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetVEStatus();
            return returnValue;
        }

        /// <summary>
        /// Hides nothing in AxHost; it forwards to the control's Open and returns its int. The
        /// wrapper does not track whether Open has been called before Connect or any other method.
        /// </summary>
        public virtual int Open()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Open", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.Open();
            return returnValue;
        }

        /// <summary>
        /// The three ints go through in the order CommandB, speed, mode. No speed limits are
        /// applied here.
        /// </summary>
        public virtual int PlayControl(int CommandB, int speed, int mode)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("PlayControl", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.PlayControl(CommandB, speed, mode);
            return returnValue;
        }

        /// <summary>
        /// Forwards channel and mode and returns the control's int. The result is not turned into
        /// an exception.
        /// </summary>
        public virtual int PlayLive(int channel, int mode)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("PlayLive", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.PlayLive(channel, mode);
            return returnValue;
        }

        /// <summary>
        /// The type is passed as given. This result comes back directly, while QueryFunctionRet is
        /// read by its own call.
        /// </summary>
        public virtual int QueryFunction(int type)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("QueryFunction", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.QueryFunction(type);
            return returnValue;
        }

        /// <summary>
        /// The parameter is named Command here but is passed positionally, so only its order
        /// matters to ocx.RecCtrl.
        /// </summary>
        public virtual int RecCtrl(int channel, int Command, int mode)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("RecCtrl", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.RecCtrl(channel, Command, mode);
            return returnValue;
        }

        /// <summary>
        /// The file name is not checked for null, existence or extension. The control's int result
        /// is the only report of how the save went.
        /// </summary>
        public virtual int SaveBitmapImage(string fileName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SaveBitmapImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SaveBitmapImage(fileName);
            return returnValue;
        }

        /// <summary>
        /// Forwarded exactly like SaveBitmapImage. The path string is passed without any change.
        /// </summary>
        public virtual int SaveJpegImage(string fileName)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SaveJpegImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SaveJpegImage(fileName);
            return returnValue;
        }

        /// <summary>
        /// Forwards id and mode. CroppingEnabled is a separate property and is not updated here.
        /// </summary>
        public virtual int SetCroppingDrawEnabled(int id, int mode)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetCroppingDrawEnabled", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetCroppingDrawEnabled(id, mode);
            return returnValue;
        }

        /// <summary>
        /// The five ints pass unchanged, without sorting or validating the corners. For example,
        /// (1, 100, 50, 20, 10) reaches the control with ltX 100 and rbX 20 just as given.
        /// </summary>
        public virtual int SetCroppingDrawRect(int id, int ltX, int ltY, int rbX, int rbY)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetCroppingDrawRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetCroppingDrawRect(id, ltX, ltY, rbX, rbY);
            return returnValue;
        }

        /// <summary>
        /// Forwarded like SetCroppingDrawRect, with the same argument order. The CropRect
        /// properties are then read from the control, not from these arguments.
        /// </summary>
        public virtual int SetCroppingRect(int id, int ltX, int ltY, int rbX, int rbY)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetCroppingRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetCroppingRect(id, ltX, ltY, rbX, rbY);
            return returnValue;
        }

        /// <summary>
        /// The image size travels with each call. SetFCropPos(1, 40, 30, 640, 480) reaches the
        /// control as those five ints with no scaling done here.
        /// </summary>
        public virtual int SetFCropPos(int cropID, int xPos, int yPos, int imageWidth, int imageHeight)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetFCropPos", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetFCropPos(cropID, xPos, yPos, imageWidth, imageHeight);
            return returnValue;
        }

        /// <summary>
        /// Takes crop and image sizes in that order. For example, 320, 240, 640, 480 is passed as
        /// is, without the wrapper computing the ratio.
        /// </summary>
        public virtual int SetFCropSize(int cropWidth, int cropHeight, int imageWidth, int imageHeight)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetFCropSize", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetFCropSize(cropWidth, cropHeight, imageWidth, imageHeight);
            return returnValue;
        }

        /// <summary>
        /// Forwards the zoom value unchanged for the given crop id.
        /// </summary>
        public virtual int SetFCropZoom(int cropID, int zoom)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetFCropZoom", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetFCropZoom(cropID, zoom);
            return returnValue;
        }

        /// <summary>
        /// All three arguments are ints passed positionally. VEDecMaxRate is a separate property
        /// and is not updated here.
        /// </summary>
        public virtual int SetH264DecMaxRate(int id, int resolution, int maxframe)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetH264DecMaxRate", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetH264DecMaxRate(id, resolution, maxframe);
            return returnValue;
        }

        /// <summary>
        /// The five values arrive at the control in this order: mode, level, brightness,
        /// colorLevel, cSize. Swapping two of them still compiles.
        /// </summary>
        public virtual int SetVEDtccParameter(int mode, int level, int brightness, int colorLevel, int cSize)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetVEDtccParameter", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetVEDtccParameter(mode, level, brightness, colorLevel, cSize);
            return returnValue;
        }

        /// <summary>
        /// Six int arguments with no check. Their order must match ocx.SetVEFrmsynParameter, since
        /// any permutation compiles.
        /// </summary>
        public virtual int SetVEFrmsynParameter(int type, int precision, int range, int detectMode, int detectLevel, int noiseLevel)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetVEFrmsynParameter", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetVEFrmsynParameter(type, precision, range, detectMode, detectLevel, noiseLevel);
            return returnValue;
        }

        /// <summary>
        /// For example, SetVEMaskArea(1, 10, 20, 100, 50, 640, 480) reaches the control as those
        /// seven ints in that order. The wrapper does no scaling and no bounds check against the
        /// image size.
        /// </summary>
        public virtual int SetVEMaskArea(int id, int xPos, int yPos, int width, int height, int imageWidth, int imageHeight)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetVEMaskArea", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetVEMaskArea(id, xPos, yPos, width, height, imageWidth, imageHeight);
            return returnValue;
        }

        /// <summary>
        /// Forwards mode and level unchanged and returns the control's int.
        /// </summary>
        public virtual int SetVESnowParameter(int mode, int level)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetVESnowParameter", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetVESnowParameter(mode, level);
            return returnValue;
        }

        /// <summary>
        /// Returns the control's status. The wrapper keeps no flag to stop VEStart being called
        /// twice.
        /// </summary>
        public virtual int VEStart()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("VEStart", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.VEStart();
            return returnValue;
        }

        /// <summary>
        /// The counterpart of VEStart, with the same guard and pass-through result.
        /// </summary>
        public virtual int VEStop()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("VEStop", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.VEStop();
            return returnValue;
        }

        public virtual System.Drawing.Image getBitmapImage()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("getBitmapImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The control's result arrives as object, and the next line accepts either of two
            // kinds.
            object picture = this.ocx.getBitmapImage();
            // A System.Drawing.Image is used directly. Anything else, including null, goes through
            // AxHost.GetPictureFromIPicture to convert an OLE picture. For example, a Bitmap from
            // the managed control comes back as that same object, while a COM picture is
            // converted.
            System.Drawing.Image returnValue = picture as System.Drawing.Image ?? GetPictureFromIPicture(picture);
            return returnValue;
        }

        /// <summary>
        /// The file list is one string, and the wrapper does not split it. Width, height and audio
        /// pass as plain ints.
        /// </summary>
        public virtual int ConvertFile(int command, string fileName, string fileList, int format, int width, int height, int audio)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ConvertFile", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.ConvertFile(command, fileName, fileList, format, width, height, audio);
            return returnValue;
        }

        /// <summary>
        /// The file name and all six ints are forwarded unchanged. maskColor and transparency are
        /// not checked against any range.
        /// </summary>
        public virtual int BitmapOperationEx(int id, int command, string fileName, int xPosition, int yPosition, int maskColor, int transparency)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("BitmapOperationEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.BitmapOperationEx(id, command, fileName, xPosition, yPosition, maskColor, transparency);
            return returnValue;
        }

        /// <summary>
        /// The time text is not parsed or formatted here. The caller must supply it in whatever
        /// form the control accepts.
        /// </summary>
        public virtual int Play(int channel, string timedate, int mode)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Play", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.Play(channel, timedate, mode);
            return returnValue;
        }

        /// <summary>
        /// Passes the string and the isDst flag as given. The wrapper does no time-zone or
        /// daylight-saving conversion.
        /// </summary>
        public virtual int PlayControlByTime(string TimeDate, int isDst, int mode)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("PlayControlByTime", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.PlayControlByTime(TimeDate, isDst, mode);
            return returnValue;
        }

        /// <summary>
        /// Forwards the command int and returns the control's result.
        /// </summary>
        public virtual int AudioSend(int command)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("AudioSend", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.AudioSend(command);
            return returnValue;
        }

        /// <summary>
        /// Forwards x and y without clamping. DigitalZoom is not read or written here.
        /// </summary>
        public virtual int DigitalZoomMove(int x, int y)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("DigitalZoomMove", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.DigitalZoomMove(x, y);
            return returnValue;
        }

        /// <summary>
        /// The sync time string and isDst flag go through untouched, like PlayControlByTime.
        /// </summary>
        public virtual int MultiSyncTime(string syncTime, int isDst)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("MultiSyncTime", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.MultiSyncTime(syncTime, isDst);
            return returnValue;
        }

        /// <summary>
        /// Takes no arguments and returns the control's int.
        /// </summary>
        public virtual int MultiSyncPause()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("MultiSyncPause", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.MultiSyncPause();
            return returnValue;
        }

        /// <summary>
        /// Forwards type and command unchanged.
        /// </summary>
        public virtual int SetIntelligentView(int type, int command)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetIntelligentView", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetIntelligentView(type, command);
            return returnValue;
        }

        /// <summary>
        /// Four ints passed in order: channel, command, streamType, streamNo. StreamNumber is a
        /// separate property.
        /// </summary>
        public virtual int SetMultiAutoStMode(int channel, int command, int streamType, int streamNo)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetMultiAutoStMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.SetMultiAutoStMode(channel, command, streamType, streamNo);
            return returnValue;
        }

        /// <summary>
        /// Eleven arguments, eight of them ints, so an order mistake among those ints still
        /// compiles. The call passes them exactly in the order of ocx.TitleOperation, with no
        /// default font or color applied.
        /// </summary>
        public virtual int TitleOperation(int id, int command, string text, int xPosition, int yPosition, int align, string font, int fontSize, int foreColor, int borderColor, int style)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("TitleOperation", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The text and font strings are forwarded even when null or empty. The wrapper applies
            // no defaults.
            int returnValue = this.ocx.TitleOperation(id, command, text, xPosition, yPosition, align, font, fontSize, foreColor, borderColor, style);
            return returnValue;
        }

        /// <summary>
        /// The returned string comes straight from the control for the given id.
        /// </summary>
        public virtual string GetTitle(int id)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetTitle", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.GetTitle(id);
            return returnValue;
        }

        /// <summary>
        /// Returns a single int. The PicturePos properties are separate calls.
        /// </summary>
        public virtual int GetPicturePosition()
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetPicturePosition", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.GetPicturePosition();
            return returnValue;
        }

        /// <summary>
        /// The dispatch ids jump here from 91 to 265 and later come back to 170 and beyond. They
        /// are taken as given from the attributes, and nothing in this class depends on their
        /// order.
        /// </summary>
        [DispId(265)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int GetPlaySpeed
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GetPlaySpeed", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GetPlaySpeed;
            }
        }

        /// <summary>
        /// Get-only, and read fresh on each access. It is not updated by the OnPlayStatus event in
        /// this wrapper.
        /// </summary>
        [DispId(266)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int GetPlayStatus
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GetPlayStatus", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.GetPlayStatus;
            }
        }
        /// <summary>
        /// RTPポート番号の範囲
        /// </summary>
        [DispId(170)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int RtpPortRange
        {
            // A read-write int passed through unchanged. The wrapper does not check it against any
            // of the port properties.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RtpPortRange", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.RtpPortRange;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RtpPortRange", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.RtpPortRange = value;
            }
        }
        
        /// <summary>
        /// Fast再生フラグ
        /// </summary>
        [DispId(171)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FastPlayMode
        {
            // Forwarded in both directions without checks. PlayControl's speed argument is
            // separate.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FastPlayMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FastPlayMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FastPlayMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FastPlayMode = value;
            }
        }
        
        /// <summary>
        /// 差し替え映像検出イベント発生許可増減値
        /// </summary>
        [DispId(172)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int OnDetectAlterationEnable
        {
            // Forwarded only. No event in this class is gated on it, and none of the twelve events
            // corresponds to its name.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnDetectAlterationEnable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.OnDetectAlterationEnable;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OnDetectAlterationEnable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.OnDetectAlterationEnable = value;
            }
        }
        
        /// <summary>
        /// SIDモード
        /// </summary>
        [DispId(179)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SIDMode
        {
            // A read-write int with the usual guard. Changing it does not refresh the get-only SID
            // counts in the wrapper.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SIDMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SIDMode;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SIDMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.SIDMode = value;
            }
        }
        
        /// <summary>
        /// SID情報に使用するモード
        /// </summary>
        [DispId(180)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SIDInfoMode
        {
            // Get-only. There is no local copy, so each read asks the control again.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SIDInfoMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SIDInfoMode;
            }
        }
        
        /// <summary>
        /// 最大SID個数
        /// </summary>
        [DispId(181)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SIDInfoMax
        {
            // Get-only and not compared with SIDInfoUse here.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SIDInfoMax", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SIDInfoMax;
            }
        }
        
        /// <summary>
        /// 利用可能なSID数
        /// </summary>
        [DispId(182)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SIDInfoUse
        {
            // Get-only. The wrapper does not check it against SIDInfoMax.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SIDInfoUse", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SIDInfoUse;
            }
        }
        
        /// <summary>
        /// 最大UID個数
        /// </summary>
        [DispId(183)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int UIDInfoMax
        {
            // Get-only, forwarded as reported.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UIDInfoMax", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.UIDInfoMax;
            }
        }
        
        /// <summary>
        /// 利用可能なUID数
        /// </summary>
        [DispId(184)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int UIDInfoUse
        {
            // Get-only. No relation to UIDInfoMax is enforced in this class.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UIDInfoUse", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.UIDInfoUse;
            }
        }
        
        /// <summary>
        /// 接続可能な装置内部の最大チャネル数
        /// </summary>
        [DispId(198)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int DevMaxChannel
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DevMaxChannel", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DevMaxChannel;
            }
            // The setter passes any int. A channel argument to PlayLive or RecCtrl is not checked
            // against it here.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DevMaxChannel", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DevMaxChannel = value;
            }
        }
        
        /// <summary>
        ///  トリミング方法
        /// </summary>
        [DispId(199)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropStyle
        {
            // A read-write int. The FCropSize and FCropPos values that follow are read-only and
            // not derived here from this style.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropStyle", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropStyle;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropStyle", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FCropStyle = value;
            }
        }
        
        /// <summary>
        /// トリミング矩形の大きさ（幅）
        /// </summary>
        [DispId(200)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropSizeCropW
        {
            // Get-only. SetFCropSize's cropWidth is the matching input in this class.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropSizeCropW", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropSizeCropW;
            }
        }
        
        /// <summary>
        /// トリミング矩形の大きさ（高さ）
        /// </summary>
        [DispId(201)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropSizeCropH
        {
            // Get-only. The cropHeight argument of SetFCropSize is the matching input.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropSizeCropH", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropSizeCropH;
            }
        }
        
        /// <summary>
        /// 画像矩形の大きさ（幅）
        /// </summary>
        [DispId(202)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropSizeImageW
        {
            // Get-only. It matches the imageWidth argument of SetFCropSize by name.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropSizeImageW", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropSizeImageW;
            }
        }
        
        /// <summary>
        /// 画像矩形の大きさ（高さ）
        /// </summary>
        [DispId(203)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropSizeImageH
        {
            // Get-only. It matches the imageHeight argument of SetFCropSize.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropSizeImageH", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropSizeImageH;
            }
        }
        
        /// <summary>
        /// トリミング矩形のスクリーン上での位置座標（左）
        /// </summary>
        [DispId(204)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropPosX
        {
            // Get-only and takes no crop id, unlike GetFCropPos(cropID).
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropPosX", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropPosX;
            }
        }
        
        /// <summary>
        /// トリミング矩形のスクリーン上での位置座標（上）
        /// </summary>
        [DispId(205)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropPosY
        {
            // Get-only, read on its own call, so it is not a snapshot together with FCropPosX.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropPosY", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropPosY;
            }
        }
        
        /// <summary>
        /// 画像矩形のスクリーン上での位置座標（左）
        /// </summary>
        [DispId(206)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropPosImageW
        {
            // Get-only and forwarded exactly as the control reports it.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropPosImageW", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropPosImageW;
            }
        }
        
        /// <summary>
        /// 画像矩形のスクリーン上での位置座標（上）
        /// </summary>
        [DispId(207)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropPosImageH
        {
            // Get-only. It has the same guard and pass-through as FCropPosImageW.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropPosImageH", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropPosImageH;
            }
        }
        
        /// <summary>
        /// 拡大表示率
        /// </summary>
        [DispId(208)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropZoomValue
        {
            // Get-only. SetFCropZoom takes a crop id that this property does not.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropZoomValue", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropZoomValue;
            }
        }
        
        /// <summary>
        /// 360度映像補正モード
        /// </summary>
        [DispId(209)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FPanoramaAdjust
        {
            // Get-only. The wrapper offers no setter or method with a matching name.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FPanoramaAdjust", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FPanoramaAdjust;
            }
        }
        
        /// <summary>
        /// 360度映像表示状態
        /// </summary>
        [DispId(210)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FPanoramaView
        {
            // Get-only and forwarded unchanged.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FPanoramaView", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FPanoramaView;
            }
        }
        
        /// <summary>
        /// 天吊り天置き表示状態　
        /// </summary>
        [DispId(211)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FPanoramaUpDown
        {
            // Get-only and forwarded unchanged.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FPanoramaUpDown", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FPanoramaUpDown;
            }
        }
        
        /// <summary>
        /// ワイド・360度表示位置
        /// </summary>
        [DispId(212)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FWPanoramaStart
        {
            // Get-only and forwarded unchanged.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FWPanoramaStart", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FWPanoramaStart;
            }
        }
        
        /// <summary>
        /// ワイド・360度表示指定フラグ
        /// </summary>
        [DispId(213)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FWPanoramaView
        {
            // Get-only and forwarded unchanged.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FWPanoramaView", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FWPanoramaView;
            }
        }
        
        /// <summary>
        /// ワイドパノラマ映像中心
        /// </summary>
        [DispId(214)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FWPanoramaCenter
        {
            // Get-only and forwarded unchanged.
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FWPanoramaCenter", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FWPanoramaCenter;
            }
        }
        
        /// <summary>
        /// コンテンツ送出間隔取得方式
        /// </summary>
        [DispId(215)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TransIntervalMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("TransIntervalMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.TransIntervalMode;
            }
            // The setter forwards any int. It does not change TransFrameRate in the wrapper.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("TransIntervalMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.TransIntervalMode = value;
            }
        }
        
        /// <summary>
        /// デコードバッファ数
        /// </summary>
        [DispId(216)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int DecBufferNum
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DecBufferNum", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DecBufferNum;
            }
            // Forwarded without bounds, so 0 or a negative count reaches the control as given.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DecBufferNum", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DecBufferNum = value;
            }
        }
        
        /// <summary>
        /// アスペクト比固定モード
        /// </summary>
        [DispId(217)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int FCropForcedMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropForcedMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.FCropForcedMode;
            }
            // A read-write int. FCropForcedParamInfo is read-only and not produced by the wrapper
            // from this value.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropForcedMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.FCropForcedMode = value;
            }
        }
        
        /// <summary>
        /// トリミングパラメータ情報
        /// </summary>
        [DispId(220)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string FCropForcedParamInfo
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FCropForcedParamInfo", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // A get-only string, passed through without parsing.
                return this.ocx.FCropForcedParamInfo;
            }
        }
        
        /// <summary>
        /// コンテンツ再生バッファ配信期間
        /// </summary>
        [DispId(222)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PlayBufferInterval
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PlayBufferInterval", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.PlayBufferInterval;
            }
            // The int is forwarded without a unit conversion.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PlayBufferInterval", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.PlayBufferInterval = value;
            }
        }
        
        /// <summary>
        /// H264デコードのタイプ
        /// </summary>
        [DispId(228)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int H264DecType
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("H264DecType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.H264DecType;
            }
            // A read-write int, independent of H264Resolution and H264ColorRangeMode in this
            // class.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("H264DecType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.H264DecType = value;
            }
        }
        
        /// <summary>
        /// ビデオ出力方法
        /// </summary>
        [DispId(229)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int DispMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DispMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.DispMode;
            }
            // Forwarded unchanged. Because CreateHandle is skipped for the managed control, no
            // window-level display setting is made by the wrapper.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DispMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.DispMode = value;
            }
        }
        
        /// <summary>
        /// H.264デコードモード
        /// </summary>
        [DispId(230)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int H264ColorRangeMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("H264ColorRangeMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.H264ColorRangeMode;
            }
            // A read-write int passed through with the usual guard.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("H264ColorRangeMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.H264ColorRangeMode = value;
            }
        }
        
        /// <summary>
        /// リソース削減モード
        /// </summary>
        [DispId(231)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ResourceReductionMode
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ResourceReductionMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ResourceReductionMode;
            }
            // Forwarded unchanged. The wrapper does nothing differently based on its value.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ResourceReductionMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ResourceReductionMode = value;
            }
        }
        
        /// <summary>
        /// クリップ開始日時
        /// </summary>
        [DispId(236)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ClipStartTimeDate
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ClipStartTimeDate", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // A get-only string, not parsed into a date here.
                return this.ocx.ClipStartTimeDate;
            }
        }
        
        /// <summary>
        /// クリップ終了日時
        /// </summary>
        [DispId(237)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ClipEndTimeDate
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ClipEndTimeDate", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // The counterpart of ClipStartTimeDate, also an unparsed string.
                return this.ocx.ClipEndTimeDate;
            }
        }
        
        /// <summary>
        /// ハイレゾ絵判定レンジ
        /// </summary>
        [DispId(247)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int HMRange
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("HMRange", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HMRange;
            }
            // A read-write int with no range check.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("HMRange", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HMRange = value;
            }
        }
        
        /// <summary>
        /// 音声パケット喪失線の色
        /// </summary>
        [DispId(248)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PCLineColor
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PCLineColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // Get-only, forwarded as an int rather than converted to System.Drawing.Color.
                return this.ocx.PCLineColor;
            }
        }
        
        /// <summary>
        /// 音声パケット喪失線表示文字色
        /// </summary>
        [DispId(249)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PCFontColor
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PCFontColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // Get-only and kept as a raw int, like PCLineColor.
                return this.ocx.PCFontColor;
            }
        }
        
        /// <summary>
        /// マイク装置IPアドレス
        /// </summary>
        [DispId(257)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MicIpAddr
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicIpAddr", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MicIpAddr;
            }
            // The address string is forwarded unchanged and is separate from IPAddr.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicIpAddr", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MicIpAddr = value;
            }
        }
        
        /// <summary>
        /// マイク装置HTTPポート番号
        /// </summary>
        [DispId(258)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MicHttpPort
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicHttpPort", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MicHttpPort;
            }
            // No range check is applied here. It is independent of HttpPort.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicHttpPort", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MicHttpPort = value;
            }
        }
        
        /// <summary>
        /// ユーザー名
        /// </summary>
        [DispId(259)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MicUserName
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicUserName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MicUserName;
            }
            // Forwarded unchanged and separate from UserName.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicUserName", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MicUserName = value;
            }
        }
        
        /// <summary>
        /// パスワード
        /// </summary>
        [DispId(260)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MicPassword
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicPassword", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MicPassword;
            }
            // Passed as a plain string. The getter returns it from the control, and the wrapper
            // keeps no copy.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicPassword", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MicPassword = value;
            }
        }
        
        /// <summary>
        /// マイク装置機種名
        /// </summary>
        [DispId(261)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MicDeviceModel
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicDeviceModel", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // Get-only, with the string taken as the control reports it.
                return this.ocx.MicDeviceModel;
            }
        }
        
        /// <summary>
        /// マイク装置MCDAポート番号
        /// </summary>
        [DispId(262)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MCDAPort
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MCDAPort", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MCDAPort;
            }
            // An unvalidated int port, separate from the other port properties.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MCDAPort", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MCDAPort = value;
            }
        }
        
        /// <summary>
        /// マルチキャストアドレス
        /// </summary>
        [DispId(263)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string MicMulticastAddr
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicMulticastAddr", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.MicMulticastAddr;
            }
            // A string passed through in both directions, independent of MulticastAddr.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MicMulticastAddr", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.MicMulticastAddr = value;
            }
        }
        
        /// <summary>
        /// MSがRTP/HTTPで受信した音声デコードオンオフフラグ
        /// </summary>
        [DispId(264)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int RcvAudioDec
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RcvAudioDec", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.RcvAudioDec;
            }
            // A read-write int. AudioRcvEnable is a separate property and is not linked here.
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RcvAudioDec", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.RcvAudioDec = value;
            }
        }

        /// <summary>
        /// The event that DefaultEventAttribute names, so a designer double-click wires this one.
        /// It fires only through RaiseOnOnError, and with no handler attached that call does
        /// nothing.
        /// </summary>
        public event _DipropsapiCtrlEvents_OnErrorEventHandler OnError;

        /// <summary>
        /// Fired from RaiseOnOnPlayStatus when the multicaster's OnPlayStatus runs.
        /// </summary>
        public event _DipropsapiCtrlEvents_OnPlayStatusEventHandler OnPlayStatus;

        /// <summary>
        /// Fired from RaiseOnOnRecordStatus. Its argument object carries five fields copied from
        /// the callback.
        /// </summary>
        public event _DipropsapiCtrlEvents_OnRecordStatusEventHandler OnRecordStatus;

        /// <summary>
        /// Uses the plain EventHandler type, with a new EventArgs made for each callback.
        /// </summary>
        public event System.EventHandler OnImageRefresh;

        /// <summary>
        /// Fired from RaiseOnOnFtpStatusCB with a single status value.
        /// </summary>
        public event _DipropsapiCtrlEvents_OnFtpStatusCBEventHandler OnFtpStatusCB;

        /// <summary>
        /// Named MouseDownEvent, not MouseDown, so it stays separate from Control.MouseDown.
        /// Subscribing to Control.MouseDown does not receive the control's callback.
        /// </summary>
        public event _DipropsapiCtrlEvents_MouseDownEventHandler MouseDownEvent;

        /// <summary>
        /// Separate from Control.MouseUp for the same reason as MouseDownEvent.
        /// </summary>
        public event _DipropsapiCtrlEvents_MouseUpEventHandler MouseUpEvent;

        /// <summary>
        /// Separate from Control.MouseMove. Only the control's callback through the multicaster
        /// raises it.
        /// </summary>
        public event _DipropsapiCtrlEvents_MouseMoveEventHandler MouseMoveEvent;

        /// <summary>
        /// Hides the inherited Control.DoubleClick in name only by using a different delegate. It
        /// is raised by the multicaster's DblClick.
        /// </summary>
        public event _DipropsapiCtrlEvents_DblClickEventHandler DblClick;

        /// <summary>
        /// Separate from Control.MouseWheel. It carries a short wheel value along with the
        /// position.
        /// </summary>
        public event _DipropsapiCtrlEvents_MouseWheelEventHandler MouseWheelEvent;

        /// <summary>
        /// Fired from RaiseOnOnConvertFile with a file number and progress for each callback.
        /// </summary>
        public event _DipropsapiCtrlEvents_OnConvertFileEventHandler OnConvertFile;

        /// <summary>
        /// Fired from RaiseOnOnSaveFile with the file name and a status int.
        /// </summary>
        public event _DipropsapiCtrlEvents_OnSaveFileEventHandler OnSaveFile;

        protected override void CreateSink()
        {
            // Any exception from building the multicaster, from Advise or from the connection
            // point is caught by the empty catch below. A failed wiring then shows only as events
            // that never fire, while ocx and every forwarding member keep working.
            try
            {
                // A new multicaster is built on each call, so a second CreateSink advises a fresh
                // object and the field's earlier one is dropped.
                this.eventMulticaster = new AxipropsapiCtrlEventMulticaster(this);
                // The managed control is advised through its own Advise method, which this class
                // calls directly rather than through COM connection points.
                if (this.ocx is DrareRix.ipropsapiCtrl)
                {
                    ((DrareRix.ipropsapiCtrl)this.ocx).Advise(this.eventMulticaster);
                    // Returning here leaves cookie null, so a later DetachSink meets a null
                    // reference and its catch absorbs it.
                    return;
                }
                // ConnectionPointCookie connects the multicaster to the COM object's
                // _DipropsapiCtrlEvents connection point. The cookie is what DetachSink later uses
                // to disconnect.
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(DrareRix._DipropsapiCtrlEvents));
            }
            catch (System.Exception)
            {
            }
        }

        protected override void DetachSink()
        {
            try
            {
                // On the COM branch this disconnects the multicaster. Where cookie was never set,
                // the null reference throws and the empty catch makes detaching a no-op; no
                // unadvise call is made to the managed control.
                this.cookie.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the COM object AxHost created. If it does not support
                // _DipropsapiCtrl, the cast throws, the empty catch leaves ocx as it was (null on
                // this branch), and every member then throws InvalidActiveXStateException.
                this.ocx = ((DrareRix._DipropsapiCtrl)(this.GetOcx()));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Called only by the multicaster. It tests the event for subscribers and then invokes it
        /// synchronously inside the control's callback, so a handler that throws propagates back
        /// into that callback.
        /// </summary>
        internal void RaiseOnOnError(object sender, _DipropsapiCtrlEvents_OnErrorEvent e)
        {
            if ((this.OnError != null))
            {
                this.OnError(sender, e);
            }
        }

        /// <summary>
        /// Same pattern as RaiseOnOnError. The sender passed in is always this wrapper, because the
        /// multicaster passes its parent.
        /// </summary>
        internal void RaiseOnOnPlayStatus(object sender, _DipropsapiCtrlEvents_OnPlayStatusEvent e)
        {
            if ((this.OnPlayStatus != null))
            {
                this.OnPlayStatus(sender, e);
            }
        }

        /// <summary>
        /// Invokes OnRecordStatus only when subscribers exist. Otherwise the argument object built
        /// by the multicaster is simply dropped.
        /// </summary>
        internal void RaiseOnOnRecordStatus(object sender, _DipropsapiCtrlEvents_OnRecordStatusEvent e)
        {
            if ((this.OnRecordStatus != null))
            {
                this.OnRecordStatus(sender, e);
            }
        }

        /// <summary>
        /// Raises OnImageRefresh with the fresh EventArgs the multicaster created.
        /// </summary>
        internal void RaiseOnOnImageRefresh(object sender, System.EventArgs e)
        {
            if ((this.OnImageRefresh != null))
            {
                this.OnImageRefresh(sender, e);
            }
        }

        /// <summary>
        /// Tests for subscribers and invokes, with the same synchronous behavior as the other Raise
        /// methods.
        /// </summary>
        internal void RaiseOnOnFtpStatusCB(object sender, _DipropsapiCtrlEvents_OnFtpStatusCBEvent e)
        {
            if ((this.OnFtpStatusCB != null))
            {
                this.OnFtpStatusCB(sender, e);
            }
        }

        /// <summary>
        /// Forwards to MouseDownEvent subscribers. Control.MouseDown is not raised here.
        /// </summary>
        internal void RaiseOnMouseDownEvent(object sender, _DipropsapiCtrlEvents_MouseDownEvent e)
        {
            if ((this.MouseDownEvent != null))
            {
                this.MouseDownEvent(sender, e);
            }
        }

        /// <summary>
        /// Forwards to MouseUpEvent subscribers only.
        /// </summary>
        internal void RaiseOnMouseUpEvent(object sender, _DipropsapiCtrlEvents_MouseUpEvent e)
        {
            if ((this.MouseUpEvent != null))
            {
                this.MouseUpEvent(sender, e);
            }
        }

        /// <summary>
        /// Forwards to MouseMoveEvent subscribers only. It runs on every move callback the control
        /// sends.
        /// </summary>
        internal void RaiseOnMouseMoveEvent(object sender, _DipropsapiCtrlEvents_MouseMoveEvent e)
        {
            if ((this.MouseMoveEvent != null))
            {
                this.MouseMoveEvent(sender, e);
            }
        }

        /// <summary>
        /// Raises the DblClick event declared in this class, with the button, shift and coordinates
        /// from the callback.
        /// </summary>
        internal void RaiseOnDblClick(object sender, _DipropsapiCtrlEvents_DblClickEvent e)
        {
            if ((this.DblClick != null))
            {
                this.DblClick(sender, e);
            }
        }

        /// <summary>
        /// Raises MouseWheelEvent with the argument object that carries the wheel value.
        /// </summary>
        internal void RaiseOnMouseWheelEvent(object sender, _DipropsapiCtrlEvents_MouseWheelEvent e)
        {
            if ((this.MouseWheelEvent != null))
            {
                this.MouseWheelEvent(sender, e);
            }
        }

        /// <summary>
        /// Invokes OnConvertFile subscribers once per callback. The wrapper does no coalescing of
        /// progress updates.
        /// </summary>
        internal void RaiseOnOnConvertFile(object sender, _DipropsapiCtrlEvents_OnConvertFileEvent e)
        {
            if ((this.OnConvertFile != null))
            {
                this.OnConvertFile(sender, e);
            }
        }

        /// <summary>
        /// Invokes OnSaveFile subscribers with the file name and status from the callback.
        /// </summary>
        internal void RaiseOnOnSaveFile(object sender, _DipropsapiCtrlEvents_OnSaveFileEvent e)
        {
            if ((this.OnSaveFile != null))
            {
                this.OnSaveFile(sender, e);
            }
        }
    }

    /// <summary>
    /// Signature for OnError subscribers: the wrapper as sender and the argument object built by
    /// the multicaster.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_OnErrorEventHandler(object sender, _DipropsapiCtrlEvents_OnErrorEvent e);

    /// <summary>
    /// A plain holder whose public fields are copied from the constructor arguments. Handlers read
    /// e.errorCode and e.description directly, and nothing reads them back after the event.
    /// </summary>
    public class _DipropsapiCtrlEvents_OnErrorEvent
    {
        public int errorCode;
        public string description;

        public _DipropsapiCtrlEvents_OnErrorEvent(int errorCode, string description)
        {
            this.errorCode = errorCode;
            this.description = description;
        }
    }

    /// <summary>
    /// Signature for OnPlayStatus subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_OnPlayStatusEventHandler(object sender, _DipropsapiCtrlEvents_OnPlayStatusEvent e);

    /// <summary>
    /// Holds the channel and status ints from one OnPlayStatus callback. A new instance is built
    /// for each callback.
    /// </summary>
    public class _DipropsapiCtrlEvents_OnPlayStatusEvent
    {
        public int channel;
        public int status;

        public _DipropsapiCtrlEvents_OnPlayStatusEvent(int channel, int status)
        {
            this.channel = channel;
            this.status = status;
        }
    }

    /// <summary>
    /// Signature for OnRecordStatus subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_OnRecordStatusEventHandler(object sender, _DipropsapiCtrlEvents_OnRecordStatusEvent e);

    /// <summary>
    /// Holds five values from one callback. The two time strings are kept as strings, each paired
    /// with its own isDst int.
    /// </summary>
    public class _DipropsapiCtrlEvents_OnRecordStatusEvent
    {
        public int recType;
        public string timeDate;
        public int isDst;
        public string nextRecTime;
        public int isDstNext;

        public _DipropsapiCtrlEvents_OnRecordStatusEvent(int recType, string timeDate, int isDst, string nextRecTime, int isDstNext)
        {
            this.recType = recType;
            this.timeDate = timeDate;
            this.isDst = isDst;
            this.nextRecTime = nextRecTime;
            this.isDstNext = isDstNext;
        }
    }

    /// <summary>
    /// Signature for OnFtpStatusCB subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_OnFtpStatusCBEventHandler(object sender, _DipropsapiCtrlEvents_OnFtpStatusCBEvent e);

    /// <summary>
    /// Carries only the status int from the FTP status callback.
    /// </summary>
    public class _DipropsapiCtrlEvents_OnFtpStatusCBEvent
    {
        public int status;

        public _DipropsapiCtrlEvents_OnFtpStatusCBEvent(int status)
        {
            this.status = status;
        }
    }

    /// <summary>
    /// Signature for MouseDownEvent subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_MouseDownEventHandler(object sender, _DipropsapiCtrlEvents_MouseDownEvent e);

    /// <summary>
    /// Button and shift are shorts and x and y are ints, copied as the control sent them. The
    /// wrapper does not map them to MouseButtons or Keys.
    /// </summary>
    public class _DipropsapiCtrlEvents_MouseDownEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DipropsapiCtrlEvents_MouseDownEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Signature for MouseUpEvent subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_MouseUpEventHandler(object sender, _DipropsapiCtrlEvents_MouseUpEvent e);

    /// <summary>
    /// Same four fields as the mouse-down arguments, filled from the MouseUp callback.
    /// </summary>
    public class _DipropsapiCtrlEvents_MouseUpEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DipropsapiCtrlEvents_MouseUpEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Signature for MouseMoveEvent subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_MouseMoveEventHandler(object sender, _DipropsapiCtrlEvents_MouseMoveEvent e);

    /// <summary>
    /// Same four fields, built fresh for each move callback.
    /// </summary>
    public class _DipropsapiCtrlEvents_MouseMoveEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DipropsapiCtrlEvents_MouseMoveEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Signature for DblClick subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_DblClickEventHandler(object sender, _DipropsapiCtrlEvents_DblClickEvent e);

    /// <summary>
    /// Same four fields, filled from the DblClick callback.
    /// </summary>
    public class _DipropsapiCtrlEvents_DblClickEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DipropsapiCtrlEvents_DblClickEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Signature for MouseWheelEvent subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_MouseWheelEventHandler(object sender, _DipropsapiCtrlEvents_MouseWheelEvent e);

    /// <summary>
    /// Adds a short wheel field to the four mouse fields. The constructor takes wheel third,
    /// between shift and x.
    /// </summary>
    public class _DipropsapiCtrlEvents_MouseWheelEvent
    {
        public short button;
        public short shift;
        public short wheel;
        public int x;
        public int y;

        public _DipropsapiCtrlEvents_MouseWheelEvent(short button, short shift, short wheel, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.wheel = wheel;
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Signature for OnConvertFile subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_OnConvertFileEventHandler(object sender, _DipropsapiCtrlEvents_OnConvertFileEvent e);

    /// <summary>
    /// Holds the fileNo and progress ints from one conversion callback.
    /// </summary>
    public class _DipropsapiCtrlEvents_OnConvertFileEvent
    {
        public int fileNo;
        public int progress;

        public _DipropsapiCtrlEvents_OnConvertFileEvent(int fileNo, int progress)
        {
            this.fileNo = fileNo;
            this.progress = progress;
        }
    }

    /// <summary>
    /// Signature for OnSaveFile subscribers.
    /// </summary>
    public delegate void _DipropsapiCtrlEvents_OnSaveFileEventHandler(object sender, _DipropsapiCtrlEvents_OnSaveFileEvent e);

    /// <summary>
    /// Holds the file name string and the status int from one save callback.
    /// </summary>
    public class _DipropsapiCtrlEvents_OnSaveFileEvent
    {
        public string fileName;
        public int status;

        public _DipropsapiCtrlEvents_OnSaveFileEvent(string fileName, int status)
        {
            this.fileName = fileName;
            this.status = status;
        }
    }

    /// <summary>
    /// Implements the control's event interface, so the control can call these methods directly
    /// after CreateSink advises it. Each method turns positional callback arguments into one
    /// argument object and passes it on to the wrapper.
    /// </summary>
    public class AxipropsapiCtrlEventMulticaster : DrareRix._DipropsapiCtrlEvents
    {
        private AxipropsapiCtrl parent;

        public AxipropsapiCtrlEventMulticaster(AxipropsapiCtrl parent)
        {
            // CreateSink always passes the wrapper itself here, so parent is set for every
            // instance that class creates.
            this.parent = parent;
        }

        public virtual void OnError(int errorCode, string description)
        {
            // A new argument object is built for each callback, so a handler that keeps e never
            // sees it overwritten by a later error.
            _DipropsapiCtrlEvents_OnErrorEvent onErrorEvent = new _DipropsapiCtrlEvents_OnErrorEvent(errorCode, description);
            this.parent.RaiseOnOnError(this.parent, onErrorEvent);
        }

        public virtual void OnPlayStatus(int channel, int status)
        {
            // Packs channel and status and passes the wrapper as sender, so handlers never receive
            // the control object.
            _DipropsapiCtrlEvents_OnPlayStatusEvent onPlayStatusEvent = new _DipropsapiCtrlEvents_OnPlayStatusEvent(channel, status);
            this.parent.RaiseOnOnPlayStatus(this.parent, onPlayStatusEvent);
        }

        public virtual void OnRecordStatus(int recType, string timeDate, int isDst, string nextRecTime, int isDstNext)
        {
            // The arguments keep their order: recType, timeDate, isDst, nextRecTime, isDstNext.
            // Swapping the two strings here would still compile.
            _DipropsapiCtrlEvents_OnRecordStatusEvent onRecordStatusEvent = new _DipropsapiCtrlEvents_OnRecordStatusEvent(recType, timeDate, isDst, nextRecTime, isDstNext);
            this.parent.RaiseOnOnRecordStatus(this.parent, onRecordStatusEvent);
        }

        public virtual void OnImageRefresh()
        {
            // The callback has no arguments, so a plain EventArgs is made.
            System.EventArgs onImageRefreshEvent = new System.EventArgs();
            this.parent.RaiseOnOnImageRefresh(this.parent, onImageRefreshEvent);
        }

        public virtual void OnFtpStatusCB(int status)
        {
            // Wraps the single status value and hands it to the wrapper.
            _DipropsapiCtrlEvents_OnFtpStatusCBEvent onFtpStatusCBEvent = new _DipropsapiCtrlEvents_OnFtpStatusCBEvent(status);
            this.parent.RaiseOnOnFtpStatusCB(this.parent, onFtpStatusCBEvent);
        }

        public virtual void MouseDown(short button, short shift, int x, int y)
        {
            // Fills the argument object in the order button, shift, x, y and raises MouseDownEvent
            // on the wrapper.
            _DipropsapiCtrlEvents_MouseDownEvent mouseDownEvent = new _DipropsapiCtrlEvents_MouseDownEvent(button, shift, x, y);
            this.parent.RaiseOnMouseDownEvent(this.parent, mouseDownEvent);
        }

        public virtual void MouseUp(short button, short shift, int x, int y)
        {
            // Same mapping as MouseDown, routed to MouseUpEvent.
            _DipropsapiCtrlEvents_MouseUpEvent mouseUpEvent = new _DipropsapiCtrlEvents_MouseUpEvent(button, shift, x, y);
            this.parent.RaiseOnMouseUpEvent(this.parent, mouseUpEvent);
        }

        public virtual void MouseMove(short button, short shift, int x, int y)
        {
            // Same mapping, routed to MouseMoveEvent. It runs once per move callback.
            _DipropsapiCtrlEvents_MouseMoveEvent mouseMoveEvent = new _DipropsapiCtrlEvents_MouseMoveEvent(button, shift, x, y);
            this.parent.RaiseOnMouseMoveEvent(this.parent, mouseMoveEvent);
        }

        public virtual void DblClick(short button, short shift, int x, int y)
        {
            // Same mapping, routed to the wrapper's DblClick event.
            _DipropsapiCtrlEvents_DblClickEvent dblClickEvent = new _DipropsapiCtrlEvents_DblClickEvent(button, shift, x, y);
            this.parent.RaiseOnDblClick(this.parent, dblClickEvent);
        }

        public virtual void MouseWheel(short button, short shift, short wheel, int x, int y)
        {
            // Passes wheel third, matching the argument class constructor, and then the
            // coordinates.
            _DipropsapiCtrlEvents_MouseWheelEvent mouseWheelEvent = new _DipropsapiCtrlEvents_MouseWheelEvent(button, shift, wheel, x, y);
            this.parent.RaiseOnMouseWheelEvent(this.parent, mouseWheelEvent);
        }

        public virtual void OnConvertFile(int fileNo, int progress)
        {
            // Wraps fileNo and progress and raises OnConvertFile on the wrapper.
            _DipropsapiCtrlEvents_OnConvertFileEvent onConvertFileEvent = new _DipropsapiCtrlEvents_OnConvertFileEvent(fileNo, progress);
            this.parent.RaiseOnOnConvertFile(this.parent, onConvertFileEvent);
        }

        public virtual void OnSaveFile(string fileName, int status)
        {
            // Wraps the file name and status and raises OnSaveFile on the wrapper.
            _DipropsapiCtrlEvents_OnSaveFileEvent onSaveFileEvent = new _DipropsapiCtrlEvents_OnSaveFileEvent(fileName, status);
            this.parent.RaiseOnOnSaveFile(this.parent, onSaveFileEvent);
        }
    }
}
