/*
 * Stand-in for the camera SDK's ActiveX control itself (the COM class behind DrareRix._DipropsapiCtrl),
 * which can't be had. 018 AxDrareRix.AxipropsapiCtrl creates it where no COM class of the control is
 * registered and hands it its event sink (Advise). It talks to no camera or recorder:
 *  - property values are kept and read back; a Set... call keeps its values and the matching Get...
 *    call puts them into the read-only properties; calls answer 0 (success);
 *  - the image is a blank bitmap as wide as the resolution of the stream format asked (JPEG, MPEG-4,
 *    else H.264; 0 = auto is 640) at 4:3, and fills the picture; PlayLive and Play set the play status
 *    1 and raise OnPlayStatus(channel, 1) and one OnImageRefresh; the frame time is now when live,
 *    else the position given to Play or PlayControlByTime; PlayControl keeps its speed; TitleOperation
 *    keeps the titles (command 1 sets, 0 takes away) that GetTitle reads, BitmapOperationEx the
 *    overlay bitmaps (command 1 sets, refused with -1 where the file does not exist; 0 takes away);
 *  - a snapshot that can't be saved answers -1 and raises OnError -1;
 *  - FtpGet writes FileName + ".norlalio" (with dataType 1 also ".n3a"), a line per second of the
 *    span, and reports OnFtpStatusCB 1 (downloading) then 0 (finished); after FtpCancel it writes
 *    nothing but still reports the end;
 *  - ConvertFile(1, folder, fileList, ...) joins the files of the list ('|' or line breaks between
 *    names), in order, into one output of its own name in the folder (convert_<time>.mp4, which
 *    the converter renames), each file followed by its .n3a with audio 1, and the overlay bitmaps
 *    at the end; it raises OnConvertFile(fileNo, progress) in steps of ProgressInterval up to 100
 *    for each file, then one OnSaveFile(path, 0) after the last; a missing input raises OnError
 *    -2603 (format error, as the converter decodes it) and is skipped; ConvertFile(0, ...) stops.
 * Events are raised only while their ...Enable property is 1, after the call has returned, on the
 * thread that created the control (through a window of that thread's message loop).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DrareRix
{
    public class ipropsapiCtrl : _DipropsapiCtrl
    {
        private const int FormatError = -20000603;
        private const int SaveError = -1;

        [ThreadStatic]
        private static Control threadWindow;

        private readonly Control window;
        private readonly Dictionary<string, int[]> kept = new Dictionary<string, int[]>();
        private _DipropsapiCtrlEvents sink;
        private object conversion;
        private object download;
        private bool downloadCancelled;
        private int veStatus;
        private DateTime? position;
        private readonly Dictionary<int, string> titles = new Dictionary<int, string>();
        private readonly Dictionary<int, string> bitmaps = new Dictionary<int, string>();

        public ipropsapiCtrl()
        {
            if (threadWindow == null)
            {
                threadWindow = new Control();
                threadWindow.CreateControl();
            }
            this.window = threadWindow;
        }

        /// <summary>The event sink, as a connection point of the control would take it.</summary>
        public void Advise(_DipropsapiCtrlEvents sink)
        {
            this.sink = sink;
        }

        private void Post(Action step)
        {
            this.window.BeginInvoke(step);
        }

        private bool Enabled(int eventEnable)
        {
            return eventEnable == 1 && this.sink != null;
        }

        private int Keep(string key, params int[] values)
        {
            this.kept[key] = values;
            return 0;
        }

        private int[] Kept(string key, int count)
        {
            int[] values;
            return this.kept.TryGetValue(key, out values) ? values : new int[count];
        }

        #region properties kept and read back

        public int AudioRcvEnable { get; set; }
        public int AudioRcvMute { get; set; }
        public int AudioRcvVolume { get; set; }
        public int AudioSendMute { get; set; }
        public int AudioSendVolume { get; set; }
        public int CroppingEnabled { get; set; }
        public int DblClickEnable { get; set; }
        public int DecResolutionMode { get; set; }
        public int DeviceType { get; set; }
        public int DigitalZoom { get; set; }
        public int DigitalZoomMode { get; set; }
        public int FtpPort { get; set; }
        public int H264Port { get; set; }
        public int H264Resolution { get; set; }
        public int HttpPort { get; set; }
        public int HttpTimeout { get; set; }
        public string IPAddr { get; set; } = "";
        public int InternetMode { get; set; }
        public int JPEGResolution { get; set; }
        public int MPEG4Port { get; set; }
        public int MPEG4Resolution { get; set; }
        public int MouseDownEnable { get; set; }
        public int MouseMoveEnable { get; set; }
        public int MouseUpEnable { get; set; }
        public int MouseWheelEnable { get; set; }
        public string MultiScreenChannel { get; set; } = "";
        public string MulticastAddr { get; set; } = "";
        public int MulticastAutoConf { get; set; }
        public int OnErrorEnable { get; set; }
        public int OnFtpStatusCBEnable { get; set; }
        public int OnImageRefreshEnable { get; set; }
        public int OnPlayStatusEnable { get; set; }
        public int OnRecordStatusEnable { get; set; }
        public string Password { get; set; } = "";
        public int PictureFitMode { get; set; }
        public int SkipRecordGap { get; set; }
        public int SnapShotExMode { get; set; }
        public int StreamFormat { get; set; }
        public int StreamNumber { get; set; }
        public int TransFrameRate { get; set; }
        public string UserName { get; set; } = "";
        public int VEDecMaxRate { get; set; }
        public int VEDtccEnable { get; set; }
        public int VEFrmsynEnable { get; set; }
        public int VEProcMode { get; set; }
        public int VESnowEnable { get; set; }
        public int refreshInterval { get; set; }
        public int videoQuality { get; set; }
        public int ProgressInterval { get; set; }
        public int OnConvertFileEnable { get; set; }
        public int OnSaveFileEnable { get; set; }
        public int RtpPortRange { get; set; }
        public int FastPlayMode { get; set; }
        public int OnDetectAlterationEnable { get; set; }
        public int SIDMode { get; set; }
        public int DevMaxChannel { get; set; }
        public int FCropStyle { get; set; }
        public int TransIntervalMode { get; set; }
        public int DecBufferNum { get; set; }
        public int FCropForcedMode { get; set; }
        public int PlayBufferInterval { get; set; }
        public int H264DecType { get; set; }
        public int DispMode { get; set; }
        public int H264ColorRangeMode { get; set; }
        public int ResourceReductionMode { get; set; }
        public int HMRange { get; set; }
        public string MicIpAddr { get; set; } = "";
        public int MicHttpPort { get; set; }
        public string MicUserName { get; set; } = "";
        public string MicPassword { get; set; } = "";
        public int MCDAPort { get; set; }
        public string MicMulticastAddr { get; set; } = "";
        public int RcvAudioDec { get; set; }

        #endregion

        #region read-only properties, filled by the calls

        public int CropDrawMode { get; private set; }
        public int CropDrawRectLtX { get; private set; }
        public int CropDrawRectLtY { get; private set; }
        public int CropDrawRectRbX { get; private set; }
        public int CropDrawRectRbY { get; private set; }
        public int CropRectLtX { get; private set; }
        public int CropRectLtY { get; private set; }
        public int CropRectRbX { get; private set; }
        public int CropRectRbY { get; private set; }
        public int PicturePosBottomX { get; private set; }
        public int PicturePosBottomY { get; private set; }
        public int PicturePosTopX { get; private set; }
        public int PicturePosTopY { get; private set; }
        public int QueryFunctionRet { get; private set; }
        public int UID { get; private set; }
        public int VEDtccBrightness { get; private set; }
        public int VEDtccColor { get; private set; }
        public int VEDtccLv { get; private set; }
        public int VEDtccMode { get; private set; }
        public int VEDtccSize { get; private set; }
        public int VEFrmDetectLv { get; private set; }
        public int VEFrmDetectMode { get; private set; }
        public int VEFrmNoiseLv { get; private set; }
        public int VEFrmPrecision { get; private set; }
        public int VEFrmRange { get; private set; }
        public int VEFrmType { get; private set; }
        public int VEMaskHeight { get; private set; }
        public int VEMaskImageHeight { get; private set; }
        public int VEMaskImageWidth { get; private set; }
        public int VEMaskWidth { get; private set; }
        public int VEMaskXPos { get; private set; }
        public int VEMaskYPos { get; private set; }
        public int VESnowLv { get; private set; }
        public int VESnowMode { get; private set; }
        public int SIDInfoMode { get; private set; }
        public int SIDInfoMax { get; private set; }
        public int SIDInfoUse { get; private set; }
        public int UIDInfoMax { get; private set; }
        public int UIDInfoUse { get; private set; }
        public int FCropSizeCropW { get; private set; }
        public int FCropSizeCropH { get; private set; }
        public int FCropSizeImageW { get; private set; }
        public int FCropSizeImageH { get; private set; }
        public int FCropPosX { get; private set; }
        public int FCropPosY { get; private set; }
        public int FCropPosImageW { get; private set; }
        public int FCropPosImageH { get; private set; }
        public int FCropZoomValue { get; private set; }
        public int FPanoramaAdjust { get; private set; }
        public int FPanoramaView { get; private set; }
        public int FPanoramaUpDown { get; private set; }
        public int FWPanoramaStart { get; private set; }
        public int FWPanoramaView { get; private set; }
        public int FWPanoramaCenter { get; private set; }
        public string FCropForcedParamInfo { get; private set; } = "";
        public string ClipStartTimeDate { get; private set; } = "";
        public string ClipEndTimeDate { get; private set; } = "";
        public int PCLineColor { get; private set; }
        public int PCFontColor { get; private set; }
        public string MicDeviceModel { get; private set; } = "";
        public int GetPlayStatus { get; private set; }
        public int GetPlaySpeed { get; private set; } = 1;

        public int GetDevCurrentInfo
        {
            get { return 0; }
        }

        /// <summary>The recorder's offset from UTC in minutes: the one of this machine.</summary>
        public string GetDevTimeZone
        {
            get { return ((int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes).ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>The time of the current frame, "yyyy/MM/dd HH:mm:ss:fff +HH:mm": now when live, else the playback's position.</summary>
        public string GetFrameTime
        {
            get
            {
                TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
                return (this.position ?? DateTime.Now).ToString("yyyy/MM/dd HH:mm:ss:fff", CultureInfo.InvariantCulture)
                    + (offset < TimeSpan.Zero ? " -" : " +") + offset.ToString(@"hh\:mm");
            }
        }

        public int GetImageResolution
        {
            get { return 0; }
        }

        public int ImageResolutionWidth
        {
            get
            {
                int resolution = this.StreamFormat == 0 ? this.JPEGResolution : this.StreamFormat == 1 ? this.MPEG4Resolution : this.H264Resolution;
                return resolution > 0 ? resolution : 640;
            }
        }

        public int ImageResolutionHeight
        {
            get { return this.ImageResolutionWidth * 3 / 4; }
        }

        #endregion

        #region calls

        public int BoxOperation(int id, int command, int color, int size, int xTopLeft, int yTopLeft, int xBottomRight, int yBottomRight)
        {
            return 0;
        }

        public void ClearImage()
        {
        }

        public void Close()
        {
            this.GetPlayStatus = 0;
        }

        public int Connect(int uid)
        {
            this.UID = uid;
            return 0;
        }

        public void DisConnect()
        {
        }

        public int Open()
        {
            return 0;
        }

        public string GetInfoString(string info)
        {
            // the recorder keeps no summer time
            return info == "S_TIME" ? "0" : "";
        }

        public int QueryFunction(int type)
        {
            this.QueryFunctionRet = 0;
            return 0;
        }

        public int RecCtrl(int channel, int Command, int mode)
        {
            return 0;
        }

        public int PlayControl(int CommandB, int speed, int mode)
        {
            this.GetPlaySpeed = speed;
            return 0;
        }

        public int PlayLive(int channel, int mode)
        {
            this.position = null;
            return Start(channel);
        }

        public int Play(int channel, string timedate, int mode)
        {
            PlayControlByTime(timedate, 0, mode);
            return Start(channel);
        }

        public int PlayControlByTime(string TimeDate, int isDst, int mode)
        {
            DateTime time;
            this.position = DateTime.TryParse(TimeDate, out time) ? time : DateTime.Now;
            return 0;
        }

        // the stream starts: its status, then its first image
        private int Start(int channel)
        {
            this.GetPlayStatus = 1;
            Post(() =>
            {
                if (Enabled(this.OnPlayStatusEnable)) this.sink.OnPlayStatus(channel, 1);
                if (Enabled(this.OnImageRefreshEnable)) this.sink.OnImageRefresh();
            });
            return 0;
        }

        public int MultiSyncTime(string syncTime, int isDst)
        {
            return 0;
        }

        public int MultiSyncPause()
        {
            return 0;
        }

        public int AudioSend(int command)
        {
            return 0;
        }

        public int DigitalZoomMove(int x, int y)
        {
            return 0;
        }

        public int SetIntelligentView(int type, int command)
        {
            return 0;
        }

        public int SetMultiAutoStMode(int channel, int command, int streamType, int streamNo)
        {
            return 0;
        }

        /// <summary>Command 1 shows the title text id, 0 takes it away.</summary>
        public int TitleOperation(int id, int command, string text, int xPosition, int yPosition, int align, string font, int fontSize, int foreColor, int borderColor, int style)
        {
            if (command == 1) this.titles[id] = text; else this.titles.Remove(id);
            return 0;
        }

        public string GetTitle(int id)
        {
            string text;
            return this.titles.TryGetValue(id, out text) ? text : "";
        }

        /// <summary>The picture fills the image: its corners go into PicturePos...</summary>
        public int GetPicturePosition()
        {
            this.PicturePosTopX = 0;
            this.PicturePosTopY = 0;
            this.PicturePosBottomX = this.ImageResolutionWidth;
            this.PicturePosBottomY = this.ImageResolutionHeight;
            return 0;
        }

        public object getBitmapImage()
        {
            Bitmap image = new Bitmap(this.ImageResolutionWidth, this.ImageResolutionHeight);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Black);
            }
            return image;
        }

        public int SaveBitmapImage(string fileName)
        {
            return SaveImage(fileName, ImageFormat.Bmp);
        }

        public int SaveJpegImage(string fileName)
        {
            return SaveImage(fileName, ImageFormat.Jpeg);
        }

        private int SaveImage(string fileName, ImageFormat format)
        {
            try
            {
                using (Image image = (Image)getBitmapImage())
                {
                    image.Save(fileName, format);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Post(() => { if (Enabled(this.OnErrorEnable)) this.sink.OnError(SaveError, "snapshot not saved: " + ex.Message); });
                return SaveError;
            }
        }

        public int SetCroppingDrawEnabled(int id, int mode)
        {
            return Keep("CropDrawMode" + id, mode);
        }

        public int GetCroppingDrawEnabled(int id)
        {
            this.CropDrawMode = Kept("CropDrawMode" + id, 1)[0];
            return 0;
        }

        public int SetCroppingDrawRect(int id, int ltX, int ltY, int rbX, int rbY)
        {
            return Keep("CropDrawRect" + id, ltX, ltY, rbX, rbY);
        }

        public int GetCroppingDrawRect(int id)
        {
            int[] v = Kept("CropDrawRect" + id, 4);
            this.CropDrawRectLtX = v[0]; this.CropDrawRectLtY = v[1]; this.CropDrawRectRbX = v[2]; this.CropDrawRectRbY = v[3];
            return 0;
        }

        public int SetCroppingRect(int id, int ltX, int ltY, int rbX, int rbY)
        {
            return Keep("CropRect" + id, ltX, ltY, rbX, rbY);
        }

        public int GetCroppingRect(int id)
        {
            int[] v = Kept("CropRect" + id, 4);
            this.CropRectLtX = v[0]; this.CropRectLtY = v[1]; this.CropRectRbX = v[2]; this.CropRectRbY = v[3];
            return 0;
        }

        public int SetFCropPos(int cropID, int xPos, int yPos, int imageWidth, int imageHeight)
        {
            return Keep("FCropPos" + cropID, xPos, yPos, imageWidth, imageHeight);
        }

        public int GetFCropPos(int cropID)
        {
            int[] v = Kept("FCropPos" + cropID, 4);
            this.FCropPosX = v[0]; this.FCropPosY = v[1]; this.FCropPosImageW = v[2]; this.FCropPosImageH = v[3];
            return 0;
        }

        public int SetFCropSize(int cropWidth, int cropHeight, int imageWidth, int imageHeight)
        {
            return Keep("FCropSize", cropWidth, cropHeight, imageWidth, imageHeight);
        }

        public int GetFCropSize()
        {
            int[] v = Kept("FCropSize", 4);
            this.FCropSizeCropW = v[0]; this.FCropSizeCropH = v[1]; this.FCropSizeImageW = v[2]; this.FCropSizeImageH = v[3];
            return 0;
        }

        public int SetFCropZoom(int cropID, int zoom)
        {
            return Keep("FCropZoom" + cropID, zoom);
        }

        public int GetFCropZoom(int cropID)
        {
            this.FCropZoomValue = Kept("FCropZoom" + cropID, 1)[0];
            return 0;
        }

        public int SetH264DecMaxRate(int id, int resolution, int maxframe)
        {
            return 0;
        }

        public int SetVEDtccParameter(int mode, int level, int brightness, int colorLevel, int cSize)
        {
            return Keep("VEDtcc", mode, level, brightness, colorLevel, cSize);
        }

        public int GetVEDtccParameter()
        {
            int[] v = Kept("VEDtcc", 5);
            this.VEDtccMode = v[0]; this.VEDtccLv = v[1]; this.VEDtccBrightness = v[2]; this.VEDtccColor = v[3]; this.VEDtccSize = v[4];
            return 0;
        }

        public int SetVEFrmsynParameter(int type, int precision, int range, int detectMode, int detectLevel, int noiseLevel)
        {
            return Keep("VEFrmsyn", type, precision, range, detectMode, detectLevel, noiseLevel);
        }

        public int GetVEFrmsynParameter()
        {
            int[] v = Kept("VEFrmsyn", 6);
            this.VEFrmType = v[0]; this.VEFrmPrecision = v[1]; this.VEFrmRange = v[2]; this.VEFrmDetectMode = v[3]; this.VEFrmDetectLv = v[4]; this.VEFrmNoiseLv = v[5];
            return 0;
        }

        public int SetVESnowParameter(int mode, int level)
        {
            return Keep("VESnow", mode, level);
        }

        public int GetVESnowParameter()
        {
            int[] v = Kept("VESnow", 2);
            this.VESnowMode = v[0]; this.VESnowLv = v[1];
            return 0;
        }

        public int SetVEMaskArea(int id, int xPos, int yPos, int width, int height, int imageWidth, int imageHeight)
        {
            return Keep("VEMask" + id, xPos, yPos, width, height, imageWidth, imageHeight);
        }

        public int GetVEMaskArea(int id)
        {
            int[] v = Kept("VEMask" + id, 6);
            this.VEMaskXPos = v[0]; this.VEMaskYPos = v[1]; this.VEMaskWidth = v[2]; this.VEMaskHeight = v[3]; this.VEMaskImageWidth = v[4]; this.VEMaskImageHeight = v[5];
            return 0;
        }

        public int DeleteVEMaskArea(int id)
        {
            this.kept.Remove("VEMask" + id);
            return 0;
        }

        public int VEStart()
        {
            this.veStatus = 1;
            return 0;
        }

        public int VEStop()
        {
            this.veStatus = 0;
            return 0;
        }

        public int GetVEStatus()
        {
            return this.veStatus;
        }

        /// <summary>Command 1 lays the bitmap file over the conversion's output, 0 takes it away.</summary>
        public int BitmapOperationEx(int id, int command, string fileName, int xPosition, int yPosition, int maskColor, int transparency)
        {
            if (command != 1)
            {
                this.bitmaps.Remove(id);
                return 0;
            }
            if (!File.Exists(fileName))
            {
                return -1;
            }
            this.bitmaps[id] = "bitmap " + id + " " + fileName + " at " + xPosition + "," + yPosition + " mask " + maskColor + " transparency " + transparency;
            return 0;
        }

        #endregion

        #region download

        public int FtpGet(int channel, string startTimeDate, string endTimeDate, int dataType, int eventType, string FileName, int mode)
        {
            DateTime start, end;
            if (!DateTime.TryParse(startTimeDate, out start) || !DateTime.TryParse(endTimeDate, out end) || end < start)
            {
                return -1;
            }
            object job = new object();
            this.download = job;
            this.downloadCancelled = false;
            Post(() =>
            {
                if (Enabled(this.OnFtpStatusCBEnable)) this.sink.OnFtpStatusCB(1);
                Post(() =>
                {
                    if (job != this.download) return;
                    this.download = null;
                    if (!this.downloadCancelled)
                    {
                        StringBuilder recording = new StringBuilder();
                        for (DateTime second = start; second <= end; second = second.AddSeconds(1))
                        {
                            recording.AppendLine("channel " + channel + " " + second.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + " event " + eventType);
                        }
                        File.WriteAllText(FileName + ".norlalio", recording.ToString());
                        if (dataType == 1) File.WriteAllText(FileName + ".n3a", recording.ToString());
                    }
                    if (Enabled(this.OnFtpStatusCBEnable)) this.sink.OnFtpStatusCB(0);
                });
            });
            return 0;
        }

        public int FtpCancel()
        {
            this.downloadCancelled = true;
            return 0;
        }

        #endregion

        #region conversion

        public int ConvertFile(int command, string fileName, string fileList, int format, int width, int height, int audio)
        {
            if (command == 0)
            {
                this.conversion = null;
                return 0;
            }
            string[] files = (fileList ?? "").Split(new[] { '|', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (files.Length == 0 || !Directory.Exists(fileName))
            {
                return -1;
            }
            object job = new object();
            this.conversion = job;
            string output = Path.Combine(fileName, "convert_" + DateTime.Now.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + ".mp4");
            Post(() => Convert(job, files, output, audio == 1, 0, 0));
            return 0;
        }

        // one step of a conversion: the next progress of file index, which joins the output at 100; the output is saved after the last file
        private void Convert(object job, string[] files, string output, bool audio, int index, int progress)
        {
            if (job != this.conversion)
            {
                return;
            }
            if (index == files.Length)
            {
                if (!File.Exists(output)) return;
                File.AppendAllLines(output, this.bitmaps.Values);
                if (Enabled(this.OnSaveFileEnable)) this.sink.OnSaveFile(output, 0);
                return;
            }
            if (progress == 0 && !File.Exists(files[index]))
            {
                if (Enabled(this.OnErrorEnable)) this.sink.OnError(FormatError, "format error: " + files[index]);
                Post(() => Convert(job, files, output, audio, index + 1, 0));
                return;
            }
            progress = Math.Min(100, progress + (this.ProgressInterval > 0 ? this.ProgressInterval : 100));
            if (Enabled(this.OnConvertFileEnable)) this.sink.OnConvertFile(index + 1, progress);
            if (progress < 100)
            {
                Post(() => Convert(job, files, output, audio, index, progress));
                return;
            }
            // the recorder's format and an encoder are not here: the output joins copies of the inputs
            string sound = Path.ChangeExtension(files[index], ".n3a");
            using (FileStream stream = new FileStream(output, FileMode.Append))
            {
                foreach (string part in audio && File.Exists(sound) ? new[] { files[index], sound } : new[] { files[index] })
                {
                    byte[] data = File.ReadAllBytes(part);
                    stream.Write(data, 0, data.Length);
                }
            }
            Post(() => Convert(job, files, output, audio, index + 1, 0));
        }

        #endregion
    }
}
