namespace AxDrareRix
{
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    
    
    public partial class AxipropsapiCtrl : AxHost
    {
        /// <summary>
        /// RTPポート番号の範囲
        /// </summary>
        [DispId(170)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int RtpPortRange
        {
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
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RcvAudioDec", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.RcvAudioDec = value;
            }
        }
    }
}
