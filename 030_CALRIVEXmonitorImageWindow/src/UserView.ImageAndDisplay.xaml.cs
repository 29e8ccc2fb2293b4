/*
 * Routes image, overlay, timing, connection and privacy-mask requests from this view to one of
 * three hosted players. DeviceType picks the player: for DeviceType_ASR500 it is windowsFormsHost2
 * through userEvAPI, for DeviceType_VISVR it is windowsFormsHost3 through userViAPI, and for any
 * other value it is the UserPsapi control in windowsFormsHost1. Most int-returning calls report -1
 * when the chosen host has no child. setPSAPI loads connection settings that OpenAny then uses,
 * and savePSAPISettingData copies them back into ViewPSAPISet. opeSetPrivacyMask fills MaskData
 * and mAspectRate, and opeSetPrivacyMaskOnPlay later redraws from those same fields.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Linq;


using System.IO.IsolatedStorage;
using System.Globalization;
using CALRIVEX.Lib.WriteLog;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.monitor.InformationBar;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// UserView.xaml の相互作用ロジック
    /// </summary>
    public partial class UserView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Saves the current frame to fileName and returns the player's code, or -1 when the chosen
        /// host has no child or fileName is null or empty. Only the UserPsapi path calls a
        /// JPEG-specific method; the ASR500 and VISVR paths call the same SaveImage used by
        /// SaveBitmapImage.
        /// </summary>
        public int SaveJpegImage(string fileName)
        {
            // -1 stays the result whenever no branch below makes a call, for example with an empty
            // fileName.
            int rc = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null &&
                    !string.IsNullOrEmpty(fileName))
                {
                    // When getPlayIconState is 0 and a save handler is attached, the save may go
                    // through the shared multi-live monitor instead of this view's userEvAPI.
                    if (getPlayIconState == 0 && evSaveImage != null)
                    {
                        // The flag is cleared before the check event is raised, so it is true
                        // afterwards only if a handler set it during the call; with no handler
                        // attached it stays false and the local SaveImage runs.
                        ASR500MulitLiveMonitorInfoRegisterd = false;
                        if (evCheckMonitorInfoRegisterd != null)
                        {
                            evCheckMonitorInfoRegisterd(this, new EventArgs());
                        }
                        if (ASR500MulitLiveMonitorInfoRegisterd)
                        {
                            // The save is handed to the event handler, so 0 here only means the
                            // request was passed on; the handler's own outcome is not returned.
                            evSaveImage(this, new EventArgsString(fileName));
                            rc = 0;
                        }
                        else
                        {
                            rc = userEvAPI.SaveImage(fileName);
                        }
                    }
                    else
                    {
                        rc = userEvAPI.SaveImage(fileName);
                    }
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " SaveImage fileName:[" + fileName + "] ret:[" + rc.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);

                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null &&
                    !string.IsNullOrEmpty(fileName))
                {
                    rc = userViAPI.SaveImage(fileName);
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " SaveImage fileName:[" + fileName + "] ret:[" + rc.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);
                }
            }
            else
            {
                // Any DeviceType other than the two constants falls through to the UserPsapi
                // control, and the cast assumes windowsFormsHost1 holds one.
                if (windowsFormsHost1.Child != null &&
                    !string.IsNullOrEmpty(fileName))
                {
                    rc = ((UserPsapi)windowsFormsHost1.Child).SaveJpegImage(fileName);
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " SaveJpegImage fileName:[" + fileName + "] ret:[" + rc.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);
                }
            }
            return rc;
        }

        /// <summary>
        /// Follows the same dispatch as SaveJpegImage, including the multi-live handoff for ASR500.
        /// Only the UserPsapi branch differs, where it calls SaveBitmapImage instead of
        /// SaveJpegImage.
        /// </summary>
        public int SaveBitmapImage(string fileName)
        {
            int rc = -1;
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null &&
                    !string.IsNullOrEmpty(fileName))
                {
                    if (getPlayIconState == 0 && evSaveImage != null)
                    {
                        ASR500MulitLiveMonitorInfoRegisterd = false;
                        if (evCheckMonitorInfoRegisterd != null)
                        {
                            evCheckMonitorInfoRegisterd(this, new EventArgs());
                        }
                        if (ASR500MulitLiveMonitorInfoRegisterd)
                        {
                            evSaveImage(this, new EventArgsString(fileName));
                            rc = 0;
                        }
                        else
                        {
                            rc = userEvAPI.SaveImage(fileName);
                        }
                    }
                    else
                    {
                        rc = userEvAPI.SaveImage(fileName);
                    }
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " SaveImage fileName:[" + fileName + "] ret:[" + rc.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);

                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null &&
                    !string.IsNullOrEmpty(fileName))
                {
                    rc = userViAPI.SaveImage(fileName);
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " SaveImage fileName:[" + fileName + "] ret:[" + rc.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);
                }
            }
            else
            {
                if (windowsFormsHost1.Child != null &&
                    !string.IsNullOrEmpty(fileName))
                {
                    rc = ((UserPsapi)windowsFormsHost1.Child).SaveBitmapImage(fileName);
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " SaveBitmapImage fileName:[" + fileName + "] ret:[" + rc.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);
                }
            }
            return rc;
        }

        /// <summary>
        /// Limits the H.264 decode rate only on the UserPsapi player. ASR500 and VISVR return 0
        /// without a call, and the UserPsapi path returns -1 when windowsFormsHost1 has no child.
        /// </summary>
        public int SetH264DecMaxRate(int id, int resolution, int maxframe)
        {
            if (DeviceType == DeviceType_ASR500)
            {
                return 0;
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                return 0;
            }
            else
            {
                int rc = -1;
                if (windowsFormsHost1.Child != null)
                {
                    rc = ((UserPsapi)windowsFormsHost1.Child).SetH264DecMaxRate(id, resolution, maxframe);
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " SetH264DecMaxRate id:[" + id.ToString(CultureInfo.InvariantCulture) + "] resolution:[" + resolution.ToString(CultureInfo.InvariantCulture) + "] maxframe:[" + maxframe.ToString(CultureInfo.InvariantCulture) + "] ret:[" + rc.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);
                }
                return rc;
            }

        }

        /// <summary>
        /// Draws the OSD text str in slot Id on the UserPsapi player. Slot 1 uses the TextInfo
        /// timer and counter, slot 2 the ScreenID pair, and every other Id the CameraTitle pair. On
        /// a retryable failure it stores the text in the slot's timer and starts that timer.
        /// </summary>
        public void setOSDonView(int Id, string str)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " setOSDonView Id[" + Id.ToString() + "] str[" + str + "]", LogLevel.DEBUG);

            GetTitle(Id);

            // Any pending retry for this slot is stopped first, so an older queued text cannot
            // overwrite the one being set now.
            switch (Id)
            {
                case 1:
                    if (TextInfoOSDTimer.IsEnabled)
                        TextInfoOSDTimer.Stop();
                    break;
                case 2:
                    if (ScreenIDOSDTimer.IsEnabled)
                        ScreenIDOSDTimer.Stop();
                    break;
                default:
                    if (CameraTitleOSDTimer.IsEnabled)
                        CameraTitleOSDTimer.Stop();
                    break;
            }
            if (windowsFormsHost1.Child != null)
            {
                // Rows are stacked upward from the bottom edge, each 5 + osdFontSize pixels tall.
                // With height 480 and font 16, Id 1 gives 480 - 21*3 = 417, Id 2 gives 438 and Id
                // 3 gives 459. An Id of 0 sits four rows up.
                int yPos = (int)windowsFormsHost1.ActualHeight - ((5 + osdFontSize) * (4 - Id));
                // If the host is too short for the row, yPos is negative and nothing is drawn, no
                // retry is queued and the counters are left as they were.
                if (yPos >= 0)
                {
                    int ret = TitleOperation(Id, 1, str, 0, yPos, 0, "Arial", osdFontSize, 0xFFFFFF, 0, 0);
                    // A nonzero ret is folded as ret / 10000000 * 1000 + ret % 1000 with integer
                    // truncation. For example, -10000003 gives -1000 + -3 = -1003 and starts a
                    // retry. Any other nonzero code is dropped with no retry and no counter
                    // change.
                    if (ret != 0)
                    {
                        // video，audio未登録はリトライ
                        if (ret / 10000000 * 1000 + ret % 1000 == -1003)
                        {
                            // The y position and text are captured in the timer's Tag so the retry
                            // draws the same text at the same place, even if the host is resized
                            // meanwhile.
                            OSDInfo info = new OSDInfo();
                            info.yPos = yPos;
                            info.text = str;
                            switch (Id)
                            {
                                case 1:
                                    nTextInfoRetryCount = 1;
                                    TextInfoOSDTimer.Tag = info;
                                    TextInfoOSDTimer.Start();
                                    break;
                                case 2:
                                    nScreenIDRetryCount = 1;
                                    ScreenIDOSDTimer.Tag = info;
                                    ScreenIDOSDTimer.Start();
                                    break;
                                default:
                                    nCameraTitleRetryCount = 1;
                                    CameraTitleOSDTimer.Tag = info;
                                    CameraTitleOSDTimer.Start();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // On success the slot's retry counter goes back to 0.
                        switch (Id)
                        {
                            case 1:
                                nTextInfoRetryCount = 0;
                                break;
                            case 2:
                                nScreenIDRetryCount = 0;
                                break;
                            default:
                                nCameraTitleRetryCount = 0;
                                break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Sets the alarm border brush from a colour string. The string may be URL-encoded, so
        /// "%23FF0000" becomes "#FF0000", which ColorConverter reads as red.
        /// </summary>
        public void AlarmColorChange(string str)
        {
            try
            {
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " AlarmColorChange str[" + str + "]", LogLevel.DEBUG);

                // Every "%23" is replaced, not only a leading one.
                if (str.Contains("%23"))
                {
                    str = str.Replace("%23", "#");
                }

                System.Windows.Media.Color color = new System.Windows.Media.Color();
                System.Windows.Media.ColorConverter cc = new System.Windows.Media.ColorConverter();
                // ConvertFrom throws for text it cannot read as a colour. A null str already
                // throws at Contains. Both cases end in the catch below, which only logs, so the
                // border keeps its previous brush.
                color = (System.Windows.Media.Color)cc.ConvertFrom(str);

                System.Windows.Media.SolidColorBrush mySolidColorBrush = new System.Windows.Media.SolidColorBrush();
                mySolidColorBrush.Color = color;
                UsrView.AlarmBorder.BorderBrush = mySolidColorBrush;
                mySolidColorBrush = null;

            }
            catch (Exception e)
            {
                lOutLog.OutputLog("[ERROR][usrViewWpf]viewNum:" + viewNum.ToString() + " AlarmColorChange:" + e.Message, LogLevel.ERROR);
            }
        }

        public void InformationBarColorChange(string str)
        {
        }

        /// <summary>
        /// Uses the same decoding and conversion as AlarmColorChange, but applies the brush to the
        /// title bar colour (UCTitleColor) instead of the alarm border. Bad input is logged and
        /// leaves the title colour unchanged.
        /// </summary>
        public void InformationBarColorChangeByASC970(string str)
        {
            try
            {
                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " InformationBarColorChangeByASC970 str[" + str + "]", LogLevel.DEBUG);

                if (str.Contains("%23"))
                {
                    str = str.Replace("%23", "#");
                }

                System.Windows.Media.Color color = new System.Windows.Media.Color();
                System.Windows.Media.ColorConverter cc = new System.Windows.Media.ColorConverter();
                color = (System.Windows.Media.Color)cc.ConvertFrom(str);

                System.Windows.Media.SolidColorBrush mySolidColorBrush = new System.Windows.Media.SolidColorBrush();
                mySolidColorBrush.Color = color;
                UsrViewTitle.UCTitleColor = mySolidColorBrush; 

            }
            catch (Exception e)
            {
                lOutLog.OutputLog("[ERROR][usrViewWpf]viewNum:" + viewNum.ToString() + " InformationBarColorChangeByASC970:" + e.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// true selects black time/date text and false selects white.
        /// </summary>
        public void InformationFontColorChange(bool normal)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " InformationFontColorChange bool[" + normal.ToString() + "]", LogLevel.DEBUG);

            // The checks compare references to the shared Brushes instances, so any other brush
            // object is replaced, even one of the same colour.
            if (normal)
            {
                if (UsrViewTitle.TimeDateForeColor != System.Windows.Media.Brushes.Black)
                {
                    UsrViewTitle.TimeDateForeColor = System.Windows.Media.Brushes.Black;
                    
                }
            }
            else
            {
                if (UsrViewTitle.TimeDateForeColor != System.Windows.Media.Brushes.White)
                {
                    UsrViewTitle.TimeDateForeColor = System.Windows.Media.Brushes.White;
                  
                }
            }
        }

        /// <summary>
        /// 0 selects gray, 1 black and 2 white, and each of these also makes the border visible.
        /// Any other value changes nothing, and in particular does not hide the border.
        /// </summary>
        public void BorderColorChange(int nColor)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " BorderColorChange nColor[" + nColor.ToString() + "]", LogLevel.DEBUG);

            switch (nColor)
            {
                case 0:
                    viewBorder.Visibility = System.Windows.Visibility.Visible;
                    viewBorder.BorderBrush = System.Windows.Media.Brushes.Gray;
                    break;
                case 1:
                    viewBorder.Visibility = System.Windows.Visibility.Visible;
                    viewBorder.BorderBrush = System.Windows.Media.Brushes.Black;
                    break;
                case 2:
                    viewBorder.Visibility = System.Windows.Visibility.Visible;
                    viewBorder.BorderBrush = System.Windows.Media.Brushes.White;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 画像情報取得 
        /// </summary>
        public void GetRecorderTime()
        {
            // The whole method depends on windowsFormsHost1 having a child, even when the device
            // is ASR500 or VISVR. Without it, m_RecoderTime and TimeZonePSAPI keep their old
            // values.
            if (windowsFormsHost1.Child != null)
            {
                if (windowsFormsHost2.Child != null &&
                    DeviceType == DeviceType_ASR500)
                {
                    // ASR500 and VISVR get a zero time zone and a placeholder string in the same
                    // line format that the UserPsapi branch parses. Its first line "0,0" has 0 as
                    // the first field.
                    TimeZonePSAPI = 0;
                    m_RecoderTime = "0,0\r\n\r\n\r\n";
                }
                else if (windowsFormsHost3.Child != null &&
                    DeviceType == DeviceType_VISVR)
                {
                    TimeZonePSAPI = 0;
                    m_RecoderTime = "0,0\r\n\r\n\r\n";
                }
                else
                {
                    m_RecoderTime = ((UserPsapi)windowsFormsHost1.Child).GetDevTimeZone;
                    // 仲介のタイムゾーンから取得したTimeZoneを保持
                    string[] timelines = System.Text.RegularExpressions.Regex.Split(m_RecoderTime, "\r\n");
                    // The first comma field of the first CRLF-separated line becomes
                    // TimeZonePSAPI, so "540,1\r\n..." gives 540. If that field is not an integer,
                    // TryParse sets TimeZonePSAPI to 0.
                    int.TryParse(timelines[0].Split(',')[0], out TimeZonePSAPI);
                }
            }
        }

        /// <summary>
        /// Reads the current frame's time stamp from the active player and returns it as a display
        /// string, or an empty string when no usable time exists. isSummerTime is set when the
        /// stamp contains "DST".
        /// </summary>
        private string GetFrameTimeLocal(out bool isSummerTime)
        {
            isSummerTime = false;

            string frameTime = null;
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                {
                    if (getPlayIconState == 0)
                    {
                        // MonitorInfoUpdate runs before the comparison. The shared
                        // ASR500MonitorInfo time is used only when its WindowHandle matches this
                        // view's userEvAPI handle; otherwise this view's own API supplies the
                        // time.
                        MonitorInfoUpdate();
                        if (ASR500MonitorInfo.WindowHandle == userEvAPI.Handle)
                        {
                            frameTime = ASR500MonitorInfo.FrameTime;
                        }
                        else
                        {
                            frameTime = userEvAPI.FrameTime;
                        }
                    }
                    else
                    {
                        frameTime = userEvAPI.FrameTime;
                    }
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                {
                    if (getPlayIconState == 0)
                    {
                        // The VISVR path compares VISVRMonitorInfo without calling any update
                        // first.
                        if (VISVRMonitorInfo.WindowHandle == userViAPI.Handle)
                        {
                            frameTime = VISVRMonitorInfo.FrameTime;
                        }
                        else
                        {
                            frameTime = userViAPI.FrameTime;
                        }
                    }
                    else
                    {
                        frameTime = userViAPI.FrameTime;
                    }
                }
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    frameTime = ((UserPsapi)windowsFormsHost1.Child).GetFrameTime;
                }
            }

            if (!string.IsNullOrEmpty(frameTime))
            {
                // Stamps shorter than "yyyy/MM/dd HH:mm:ss" give an empty string. Longer ones have
                // only that prefix parsed, and DateTime.Parse throws if the prefix is not a date.
                if (frameTime.Length >= "yyyy/MM/dd HH:mm:ss".Length)
                {
                    DateTime dt = DateTime.Parse(frameTime.Substring(0, "yyyy/MM/dd HH:mm:ss".Length));

                    int offsetValue = 0;

                    // The third space-separated token is read as a signed hh:mm offset. "+09:00"
                    // gives 9*60 + 0 = 540 minutes and "-05:30" gives -330. A missing or
                    // unreadable token gives 0.
                    string[] splitTime = frameTime.Split(' ');
                    if (splitTime.Count() >= 3 && !string.IsNullOrEmpty(splitTime[2]))
                    {
                        if (splitTime[2].StartsWith("+"))
                        {
                            if (DateTime.TryParse(splitTime[2].Replace("+", ""), out DateTime tempTime))
                            {
                                offsetValue = (tempTime.Hour * 60) + tempTime.Minute;
                            }
                        }
                        else if (splitTime[2].StartsWith("-"))
                        {
                            if (DateTime.TryParse(splitTime[2].Replace("-", ""), out DateTime tempTime))
                            {
                                offsetValue = ((tempTime.Hour * 60) + tempTime.Minute) * -1;
                            }
                        }
                    }

                    // For a DST stamp an extra hour is removed on top of the offset. A 12:30 stamp
                    // with +09:00 and DST becomes 12:30 - 540 min - 60 min = 02:30.
                    if (frameTime.Contains("DST"))
                    {
                        isSummerTime = true;

                        dt -= TimeSpan.FromMinutes(offsetValue);
                        dt -= TimeSpan.FromHours(1);
                    }
                    else
                    {
                        dt -= TimeSpan.FromMinutes(offsetValue);
                    }

                    // When DeviceType is 0, the offset-corrected value is returned without
                    // conversion to the PC's local zone.
                    if (DeviceType == 0)
                    {
                        return dt.ToString();
                    }

                    // The parsed DateTime has Unspecified kind, which ToLocalTime treats as UTC.
                    // The value, already shifted by the offset, is therefore converted into this
                    // machine's local zone.
                    return dt.ToLocalTime().ToString();
                }
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the same player selection and offset/DST correction as GetFrameTimeLocal, but keeps
        /// milliseconds and returns a DateTime for syncing. The DST flag is not reported.
        /// </summary>
        public DateTime GetFrameTimeForSync(out bool isEnd)
        {
            isEnd = false;

            string frameTime = null;
            if (DeviceType == DeviceType_ASR500)
            {
                if (windowsFormsHost2.Child != null)
                {
                    if (getPlayIconState == 0)
                    {
                        MonitorInfoUpdate();
                        if (ASR500MonitorInfo.WindowHandle == userEvAPI.Handle)
                        {
                            frameTime = ASR500MonitorInfo.FrameTime;
                        }
                        else
                        {
                            frameTime = userEvAPI.FrameTime;
                        }
                    }
                    else
                    {
                        frameTime = userEvAPI.FrameTime;
                    }
                }
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                if (windowsFormsHost3.Child != null)
                {
                    if (getPlayIconState == 0)
                    {
                        if (VISVRMonitorInfo.WindowHandle == userViAPI.Handle)
                        {
                            frameTime = VISVRMonitorInfo.FrameTime;
                        }
                        else
                        {
                            frameTime = userViAPI.FrameTime;
                        }
                    }
                    else
                    {
                        frameTime = userViAPI.FrameTime;
                    }
                }
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    frameTime = ((UserPsapi)windowsFormsHost1.Child).GetFrameTime;
                }
            }

            if (!string.IsNullOrEmpty(frameTime))
            {
                if (frameTime.Length >= "yyyy/MM/dd HH:mm:ss:fff".Length)
                {
                    // ParseExact needs the "yyyy/MM/dd HH:mm:ss:fff" layout, with milliseconds
                    // after a colon. A prefix of the right length that does not match throws here
                    // and is not caught.
                    DateTime dt = DateTime.ParseExact(frameTime.Substring(0, "yyyy/MM/dd HH:mm:ss:fff".Length), "yyyy/MM/dd HH:mm:ss:fff", null);

                    int offsetValue = 0;

                    string[] splitTime = frameTime.Split(' ');
                    if (splitTime.Count() >= 3 && !string.IsNullOrEmpty(splitTime[2]))
                    {
                        if (splitTime[2].StartsWith("+"))
                        {
                            if (DateTime.TryParse(splitTime[2].Replace("+", ""), out DateTime tempTime))
                            {
                                offsetValue = (tempTime.Hour * 60) + tempTime.Minute;
                            }
                        }
                        else if (splitTime[2].StartsWith("-"))
                        {
                            if (DateTime.TryParse(splitTime[2].Replace("-", ""), out DateTime tempTime))
                            {
                                offsetValue = ((tempTime.Hour * 60) + tempTime.Minute) * -1;
                            }
                        }
                    }

                    if (frameTime.Contains("DST"))
                    {
                        dt -= TimeSpan.FromMinutes(offsetValue);
                        dt -= TimeSpan.FromHours(1);
                    }
                    else
                    {
                        dt -= TimeSpan.FromMinutes(offsetValue);
                    }

                    return dt.ToLocalTime();
                }
                else
                {
                    // When there is no stamp, or it is too short, isEnd is set and the current
                    // local time is returned, so callers must test isEnd rather than the value.
                    isEnd = true;
                    return DateTime.Now;
                }
            }
            else
            {
                isEnd = true;
                return DateTime.Now;
            }

        }

        /// <summary>
        /// OpenAny
        /// </summary>
        /// <returns>結果値</returns>
        public int OpenAny()
        {
            // Opens the connection for the current device. ASR500 and VISVR go through Open.
            // UserPsapi tries device types 1, 4 and 6 in turn and then 0, returning the first
            // non-negative code. Name-resolution failure or a nonzero HlsState return -99.
            if (DeviceType == DeviceType_ASR500)
            {
                lOutLog.OutputLog("[CALL][usrViewWpf]ASR500 OpenAny", LogLevel.DEBUG);

                return Open();
            }
            else if (DeviceType == DeviceType_VISVR)
            {
                lOutLog.OutputLog("[CALL][usrViewWpf]VISVR OpenAny", LogLevel.DEBUG);

                return Open();
            }
            else
            {
                if (windowsFormsHost1.Child != null)
                {
                    lOutLog.OutputLog("[CALL][usrViewWpf]OpenAny", LogLevel.DEBUG);

                    lOutLog.OutputLog("Uid:" + ((UserPsapi)windowsFormsHost1.Child).UID.ToString(), LogLevel.DEBUG);
                    // A UID of -1 is treated as not yet opened. Any other UID is returned as is,
                    // with no re-resolution and no new Open.
                    if (((UserPsapi)windowsFormsHost1.Child).UID == -1)
                    {
                        int rc = -1;

                        // 名前解決
                        string ipAddress = "";
                        if (!libResolveHost.ResolveHostName(IPAddr, 5000, ref ipAddress))
                        {
                            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " OpenAny ResolveHostName: Error ret[" + rc.ToString() + "]", LogLevel.DEBUG);
                            ((UserPsapi)windowsFormsHost1.Child).IPAddr = "0.0.0.0";
                            return -99;
                        }
                        ((UserPsapi)windowsFormsHost1.Child).IPAddr = ipAddress;
                        lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " OpenAny ResolveHostName: Set IPAddr = [" + ipAddress + "] (Host=" + this.IPAddr + ")", LogLevel.DEBUG);

                        // The health state is checked only after the resolved address has been
                        // written to the player, so that address stays set even when this returns
                        // -99.
                        if (HlsState != 0)
                        {
                            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " OpenAny ERROR: Health Check State NG ret[" + rc.ToString() + "]", LogLevel.DEBUG);
                            return -99;
                        }

                        //RecieveThreadErrorCallback無しで開始
                        ((UserPsapi)windowsFormsHost1.Child).OnErrorEnable = 0;

                        ((UserPsapi)windowsFormsHost1.Child).DeviceType = 1;
                        // Each attempt sets DeviceType and then calls Open. On success the error
                        // callback is switched back on before the code is returned.
                        rc = ((UserPsapi)windowsFormsHost1.Child).Open();
                        lOutLog.OutputLog("devtype:" + ((UserPsapi)windowsFormsHost1.Child).DeviceType.ToString() + "→" + rc.ToString(), LogLevel.DEBUG);
                        if (rc >= 0)
                        {
                            ((UserPsapi)windowsFormsHost1.Child).OnErrorEnable = 1;
                            return rc;
                        }

                        ((UserPsapi)windowsFormsHost1.Child).DeviceType = 4;
                        rc = ((UserPsapi)windowsFormsHost1.Child).Open();
                        lOutLog.OutputLog("devtype:" + ((UserPsapi)windowsFormsHost1.Child).DeviceType.ToString() + "→" + rc.ToString(), LogLevel.DEBUG);
                        if (rc >= 0)
                        {
                            ((UserPsapi)windowsFormsHost1.Child).OnErrorEnable = 1;
                            return rc;
                        }

                        ((UserPsapi)windowsFormsHost1.Child).DeviceType = 6;
                        rc = ((UserPsapi)windowsFormsHost1.Child).Open();
                        lOutLog.OutputLog("devtype:" + ((UserPsapi)windowsFormsHost1.Child).DeviceType.ToString() + "→" + rc.ToString(), LogLevel.DEBUG);
                        if (rc >= 0)
                        {
                            ((UserPsapi)windowsFormsHost1.Child).OnErrorEnable = 1;
                            return rc;
                        }

                        ((UserPsapi)windowsFormsHost1.Child).DeviceType = 0;
                        ((UserPsapi)windowsFormsHost1.Child).OnErrorEnable = 1;
                        // The last fallback turns the error callback on before Open and returns
                        // that result whatever it is, so a failure here leaves the callback
                        // enabled and DeviceType at 0.
                        rc = ((UserPsapi)windowsFormsHost1.Child).Open();
                        lOutLog.OutputLog("devtype:" + ((UserPsapi)windowsFormsHost1.Child).DeviceType.ToString() + "→" + rc.ToString(), LogLevel.DEBUG);

                        return rc;
                    }
                    else
                    {
                        return ((UserPsapi)windowsFormsHost1.Child).UID;
                    }
                }

            }
            // Reached only when the UserPsapi path has no child in windowsFormsHost1.
            return -1;
        }

        /// <summary>
        /// Forwards the info-bar button click to OnInforBarClick subscribers, passing this view as
        /// sender with the original routed args.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (OnInforBarClick != null)
            {
                OnInforBarClick(this, e);
            }
        }

        /// <summary>
        /// 設定値をViewPSAPISetへ保存します。
        /// </summary>
        public void savePSAPISettingData()
        {
            // Copies the view's current connection properties into ViewPSAPISet, field by field,
            // in the shape that setPSAPI reads back.
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString() + " savePSAPISettingData", LogLevel.DEBUG);
            ViewPSAPISet.IPAddress = IPAddr;
            ViewPSAPISet.DeviceType = DeviceType;
            ViewPSAPISet.PortNo = HttpPort;
            ViewPSAPISet.USRName = UserName;
            ViewPSAPISet.PassWD = Password;
            ViewPSAPISet.StreamFormat = StreamFormat;
            ViewPSAPISet.CHNo = DispCH;
            ViewPSAPISet.MODEL = Model;
            ViewPSAPISet.HlsState = HlsState;
            ViewPSAPISet.INetMode = INetMode;
        }

        /// <summary>
        /// PSAPI設定
        /// </summary>
        /// <param name="lPSAPISet">psapiの設定値</param>
        public void setPSAPI(ClsPSAPISetting lPSAPISet)
        {
            // Applies nothing when windowsFormsHost1 has no child or lPSAPISet is null, and then
            // no follow-up steps run either.
            if (windowsFormsHost1.Child != null && lPSAPISet != null)
            {
                IPAddr = lPSAPISet.IPAddress;
                // A value of -1 for DeviceType or StreamFormat means keep the current value. All
                // other fields are always overwritten.
                if (lPSAPISet.DeviceType != -1)
                {
                    DeviceType = lPSAPISet.DeviceType;
                }
                HttpPort = lPSAPISet.PortNo;
                UserName = lPSAPISet.USRName;
                Password = lPSAPISet.PassWD;
                if (lPSAPISet.StreamFormat != -1)
                {
                    StreamFormat = lPSAPISet.StreamFormat;
                }
                DispCH = lPSAPISet.CHNo;
                Model = lPSAPISet.MODEL;
                INetMode = lPSAPISet.INetMode;
                HlsState = lPSAPISet.HlsState;
                // After the fields are set, these calls run in this order: multicast/INet mode,
                // drag-zoom clear, image info for the new address and channel, maximum channel,
                // crop-zoom clear, and hiding the quad PTZ selection area.
                setMulticastAutoStartAndInetMode();
                opeClearDragzoom();
                opeSetImageInfo(IPAddr, DispCH);
                SetDevMaxChannel();
                FCropZoomClear();
                this.QuadPTZSelectAreaVisible = false;
            }
        }

        #region "プライバシーマスク"

        /// <summary>
        /// Loads the privacy masks for this address and channel and draws them. Masks already on
        /// screen are removed first, and MaskData is emptied even when no mask data is found.
        /// </summary>
        public void opeSetPrivacyMask(string strIPAddress, int Channel)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " opeSetPrivacyMask strIPAddress[" + strIPAddress +
                             "] chnnel[" + Channel.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);

            ClsPrivacyMask lClsPrivacyMask = getPrivacyMask(strIPAddress, Channel);

            // OpeClearPrivacyMask is called only when masks were stored, and MaskData is cleared
            // afterwards in every case.
            if (MaskData.Count > 0)
            {
                OpeClearPrivacyMask();
            }
            MaskData.Clear();

            // With no mask data found, mAspectRate keeps its previous value and nothing is drawn.
            if (lClsPrivacyMask != null)
            {
                mAspectRate = lClsPrivacyMask.AspectRate;
                // Before any mask is drawn, DigitalZoom is set to MIN_TIMER_INTERVAL if it holds
                // another value.
                if (DigitalZoom != MIN_TIMER_INTERVAL)
                {
                    DigitalZoom = MIN_TIMER_INTERVAL;
                }
                foreach (MaskingData Data in lClsPrivacyMask.MaskingDataList)
                {
                    MaskData.Add(Data);
                    opeViewMask(Data);
                }

            }
        }

        /// <summary>
        /// Draws one mask on the UserPsapi player. When the host has no child, the null result of
        /// the cast ends the method early.
        /// </summary>
        private void opeViewMask(MaskingData lData)
        {
            if (((UserPsapi)windowsFormsHost1.Child) == null)
            {
                return;
            }

            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " opeViewMask",
                            LogLevel.DEBUG);

            Position mMonitorArea = new Position();

            // In fit mode 0, drawing is handed to getImageSize with the raw mask corners and the
            // host size, and MaskVisible is not set here.
            if (((UserPsapi)windowsFormsHost1.Child).PictureFitMode == 0)
            {
                getImageSize(mAspectRate, lData.MaskTop, lData.MaskBottom, lData.MaskID, lData.Color, windowsFormsHost1.ActualWidth, windowsFormsHost1.ActualHeight);
                return;
            }

            mMonitorArea.PosX = (int)windowsFormsHost1.ActualWidth;
            mMonitorArea.PosY = (int)windowsFormsHost1.ActualHeight;

            // Each corner coordinate goes through getMaskPosition together with the matching
            // mAspectRate axis and the host's pixel size on that axis.
            int Top_PosX = getMaskPosition(lData.MaskTop.PosX, mAspectRate.PosX, mMonitorArea.PosX);
            int Top_PosY = getMaskPosition(lData.MaskTop.PosY, mAspectRate.PosY, mMonitorArea.PosY);
            int Bottom_PosX = getMaskPosition(lData.MaskBottom.PosX, mAspectRate.PosX, mMonitorArea.PosX);
            int Bottom_PosY = getMaskPosition(lData.MaskBottom.PosY, mAspectRate.PosY, mMonitorArea.PosY);

            // MaskVisible is set only when BoxOperation returns 0. On failure the entry keeps
            // whatever value it had.
            if (BoxOperation(lData.MaskID, 3, lData.Color, 1, Top_PosX, Top_PosY, Bottom_PosX, Bottom_PosY) == 0)
            {
                MaskVisible[lData.MaskID] = true;
            }
        }

        /// <summary>
        /// Redraws the masks already held in MaskData without fetching them again, using the
        /// mAspectRate from the last opeSetPrivacyMask call. With an empty list nothing happens.
        /// </summary>
        public void opeSetPrivacyMaskOnPlay()
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + viewNum.ToString(CultureInfo.InvariantCulture) + " opeSetPrivacyMaskOnPlay", LogLevel.DEBUG);

            if (MaskData.Count > 0)
            {
                foreach (MaskingData Data in MaskData)
                {
                    opeViewMask(Data);
                }
            }
        }
        #endregion
    }
}
