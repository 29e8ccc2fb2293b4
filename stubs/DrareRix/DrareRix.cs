// Stand-in for the interop types of the camera SDK's ActiveX control "DrareRix.ipropsapiCtrl"
// (a COM/ActiveX SDK that is not here). It declares the control's dispatch interface and its event
// interface with the members that 018 AxDrareRix.AxipropsapiCtrl calls; the stand-in class of the control
// is ipropsapiCtrl.cs.
namespace DrareRix
{
    public interface _DipropsapiCtrl
    {
        int AudioRcvEnable { get; set; }
        int AudioRcvMute { get; set; }
        int AudioRcvVolume { get; set; }
        int AudioSendMute { get; set; }
        int AudioSendVolume { get; set; }
        int CropDrawMode { get; }
        int CropDrawRectLtX { get; }
        int CropDrawRectLtY { get; }
        int CropDrawRectRbX { get; }
        int CropDrawRectRbY { get; }
        int CropRectLtX { get; }
        int CropRectLtY { get; }
        int CropRectRbX { get; }
        int CropRectRbY { get; }
        int CroppingEnabled { get; set; }
        int DblClickEnable { get; set; }
        int DecResolutionMode { get; set; }
        int DeviceType { get; set; }
        int DigitalZoom { get; set; }
        int DigitalZoomMode { get; set; }
        int FtpPort { get; set; }
        int GetDevCurrentInfo { get; }
        string GetDevTimeZone { get; }
        string GetFrameTime { get; }
        int GetImageResolution { get; }
        int H264Port { get; set; }
        int H264Resolution { get; set; }
        int HttpPort { get; set; }
        int HttpTimeout { get; set; }
        string IPAddr { get; set; }
        int ImageResolutionHeight { get; }
        int ImageResolutionWidth { get; }
        int InternetMode { get; set; }
        int JPEGResolution { get; set; }
        int MPEG4Port { get; set; }
        int MPEG4Resolution { get; set; }
        int MouseDownEnable { get; set; }
        int MouseMoveEnable { get; set; }
        int MouseUpEnable { get; set; }
        int MouseWheelEnable { get; set; }
        string MultiScreenChannel { get; set; }
        string MulticastAddr { get; set; }
        int MulticastAutoConf { get; set; }
        int OnErrorEnable { get; set; }
        int OnFtpStatusCBEnable { get; set; }
        int OnImageRefreshEnable { get; set; }
        int OnPlayStatusEnable { get; set; }
        int OnRecordStatusEnable { get; set; }
        string Password { get; set; }
        int PictureFitMode { get; set; }
        int PicturePosBottomX { get; }
        int PicturePosBottomY { get; }
        int PicturePosTopX { get; }
        int PicturePosTopY { get; }
        int QueryFunctionRet { get; }
        int SkipRecordGap { get; set; }
        int SnapShotExMode { get; set; }
        int StreamFormat { get; set; }
        int StreamNumber { get; set; }
        int TransFrameRate { get; set; }
        int UID { get; }
        string UserName { get; set; }
        int VEDecMaxRate { get; set; }
        int VEDtccBrightness { get; }
        int VEDtccColor { get; }
        int VEDtccEnable { get; set; }
        int VEDtccLv { get; }
        int VEDtccMode { get; }
        int VEDtccSize { get; }
        int VEFrmDetectLv { get; }
        int VEFrmDetectMode { get; }
        int VEFrmNoiseLv { get; }
        int VEFrmPrecision { get; }
        int VEFrmRange { get; }
        int VEFrmType { get; }
        int VEFrmsynEnable { get; set; }
        int VEMaskHeight { get; }
        int VEMaskImageHeight { get; }
        int VEMaskImageWidth { get; }
        int VEMaskWidth { get; }
        int VEMaskXPos { get; }
        int VEMaskYPos { get; }
        int VEProcMode { get; set; }
        int VESnowEnable { get; set; }
        int VESnowLv { get; }
        int VESnowMode { get; }
        int refreshInterval { get; set; }
        int videoQuality { get; set; }
        int ProgressInterval { get; set; }
        int OnConvertFileEnable { get; set; }
        int OnSaveFileEnable { get; set; }
        int RtpPortRange { get; set; }
        int FastPlayMode { get; set; }
        int OnDetectAlterationEnable { get; set; }
        int SIDMode { get; set; }
        int SIDInfoMode { get; }
        int SIDInfoMax { get; }
        int SIDInfoUse { get; }
        int UIDInfoMax { get; }
        int UIDInfoUse { get; }
        int DevMaxChannel { get; set; }
        int FCropStyle { get; set; }
        int FCropSizeCropW { get; }
        int FCropSizeCropH { get; }
        int FCropSizeImageW { get; }
        int FCropSizeImageH { get; }
        int FCropPosX { get; }
        int FCropPosY { get; }
        int FCropPosImageW { get; }
        int FCropPosImageH { get; }
        int FCropZoomValue { get; }
        int FPanoramaAdjust { get; }
        int FPanoramaView { get; }
        int FPanoramaUpDown { get; }
        int FWPanoramaStart { get; }
        int FWPanoramaView { get; }
        int FWPanoramaCenter { get; }
        int TransIntervalMode { get; set; }
        int DecBufferNum { get; set; }
        int FCropForcedMode { get; set; }
        string FCropForcedParamInfo { get; }
        int PlayBufferInterval { get; set; }
        int H264DecType { get; set; }
        int DispMode { get; set; }
        int H264ColorRangeMode { get; set; }
        int ResourceReductionMode { get; set; }
        string ClipStartTimeDate { get; }
        string ClipEndTimeDate { get; }
        int HMRange { get; set; }
        int PCLineColor { get; }
        int PCFontColor { get; }
        string MicIpAddr { get; set; }
        int MicHttpPort { get; set; }
        string MicUserName { get; set; }
        string MicPassword { get; set; }
        string MicDeviceModel { get; }
        int MCDAPort { get; set; }
        string MicMulticastAddr { get; set; }
        int RcvAudioDec { get; set; }
        int BoxOperation(int id, int command, int color, int size, int xTopLeft, int yTopLeft, int xBottomRight, int yBottomRight);
        void ClearImage();
        void Close();
        int Connect(int uid);
        int DeleteVEMaskArea(int id);
        void DisConnect();
        int FtpCancel();
        int FtpGet(int channel, string startTimeDate, string endTimeDate, int dataType, int eventType, string FileName, int mode);
        int GetCroppingDrawEnabled(int id);
        int GetCroppingDrawRect(int id);
        int GetCroppingRect(int id);
        int GetFCropPos(int cropID);
        int GetFCropSize();
        int GetFCropZoom(int cropID);
        string GetInfoString(string info);
        int GetVEDtccParameter();
        int GetVEFrmsynParameter();
        int GetVEMaskArea(int id);
        int GetVESnowParameter();
        int GetVEStatus();
        int Open();
        int PlayControl(int CommandB, int speed, int mode);
        int PlayLive(int channel, int mode);
        int QueryFunction(int type);
        int RecCtrl(int channel, int Command, int mode);
        int SaveBitmapImage(string fileName);
        int SaveJpegImage(string fileName);
        int SetCroppingDrawEnabled(int id, int mode);
        int SetCroppingDrawRect(int id, int ltX, int ltY, int rbX, int rbY);
        int SetCroppingRect(int id, int ltX, int ltY, int rbX, int rbY);
        int SetFCropPos(int cropID, int xPos, int yPos, int imageWidth, int imageHeight);
        int SetFCropSize(int cropWidth, int cropHeight, int imageWidth, int imageHeight);
        int SetFCropZoom(int cropID, int zoom);
        int SetH264DecMaxRate(int id, int resolution, int maxframe);
        int SetVEDtccParameter(int mode, int level, int brightness, int colorLevel, int cSize);
        int SetVEFrmsynParameter(int type, int precision, int range, int detectMode, int detectLevel, int noiseLevel);
        int SetVEMaskArea(int id, int xPos, int yPos, int width, int height, int imageWidth, int imageHeight);
        int SetVESnowParameter(int mode, int level);
        int VEStart();
        int VEStop();
        object getBitmapImage();
        int ConvertFile(int command, string fileName, string fileList, int format, int width, int height, int audio);
        int BitmapOperationEx(int id, int command, string fileName, int xPosition, int yPosition, int maskColor, int transparency);
        int Play(int channel, string timedate, int mode);
        int PlayControlByTime(string TimeDate, int isDst, int mode);
        int AudioSend(int command);
        int DigitalZoomMove(int x, int y);
        int MultiSyncTime(string syncTime, int isDst);
        int MultiSyncPause();
        int SetIntelligentView(int type, int command);
        int SetMultiAutoStMode(int channel, int command, int streamType, int streamNo);
        int TitleOperation(int id, int command, string text, int xPosition, int yPosition, int align, string font, int fontSize, int foreColor, int borderColor, int style);
        string GetTitle(int id);
        int GetPicturePosition();
        int GetPlaySpeed { get; }
        int GetPlayStatus { get; }
    }

    public interface _DipropsapiCtrlEvents
    {
        void OnError(int errorCode, string description);
        void OnPlayStatus(int channel, int status);
        void OnRecordStatus(int recType, string timeDate, int isDst, string nextRecTime, int isDstNext);
        void OnImageRefresh();
        void OnFtpStatusCB(int status);
        void MouseDown(short button, short shift, int x, int y);
        void MouseUp(short button, short shift, int x, int y);
        void MouseMove(short button, short shift, int x, int y);
        void DblClick(short button, short shift, int x, int y);
        void MouseWheel(short button, short shift, short wheel, int x, int y);
        void OnConvertFile(int fileNo, int progress);
        void OnSaveFile(string fileName, int status);
    }
}
