/*
 * Draws overlays on the UserView control and keeps its title bar current. Privacy-mask corners
 * given in the camera's resolution are scaled into the letterboxed picture and drawn with
 * BoxOperation, and MaskVisible records which mask boxes are shown so that OpeClearPrivacyMask can
 * remove them later. A playback timer turns the frame time into a culture-formatted string for the
 * title, and title-bar changes made from other threads are marshalled onto the dispatcher thread.
 * Per-model capability tables decide the audio and multicast settings. A face-detection path draws
 * detected faces, redraws them, and follows one tracking ID on a timer until a time limit ends it;
 * FaceDetectInitialize creates the collections and timer that this path uses.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.monitor.WriteLog;
using CALRIVEX.Lib.WriteLog;
using System.Windows.Threading;
using System.Globalization;
using Lib_FaceTracking;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.XML;
using ipropsapi = CALRIVEX.Lib.ipropsapi;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// usrViewWpf.xaml の相互作用ロジック
    /// </summary>
    public partial class UserView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Fits the camera frame into the view while keeping its aspect ratio, converts the two
        /// mask corners from camera pixels to view pixels, and draws mask maskID. A zero camera
        /// width or height returns at once, with nothing drawn.
        /// </summary>
        private void getImageSize(Position OriginalResolution, Position MaskTop, Position MaskBottom, int maskID, int color, double Width, double Height)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString(CultureInfo.InvariantCulture) + " getImageSize", LogLevel.DEBUG);
            //画面の実画像のサイズを取得する
            Position ImageSize = new Position();
            // Width of one black band, either above and below or left and right depending on which
            // way the picture is padded. It is added only to the corner coordinates on the padded
            // axis.
            int space = 0;
            if (OriginalResolution.PosX == 0)
                return ;
            if (OriginalResolution.PosY == 0)
                return ;
            double NewWidth = Width;
            // Height the picture would take if it were stretched to the full width. Example: a
            // 1920x1080 camera in a 640-wide view gives 1080*640/1920 = 360. The branches compare
            // this with the host's ActualHeight, while the band size uses the Height argument.
            double NewHeight = (OriginalResolution.PosY * NewWidth) / OriginalResolution.PosX;
            int top_x, top_y, bottom_x, bottom_y;
            // Exact fit: the picture fills the view, so the corners are scaled with no offset.
            if (NewHeight == windowsFormsHost1.ActualHeight)
            {
                ImageSize.PosX = (int)Width;
                ImageSize.PosY = (int)Height;

                top_x = getMaskPosition(MaskTop.PosX, OriginalResolution.PosX, ImageSize.PosX);
                top_y = getMaskPosition(MaskTop.PosY, OriginalResolution.PosY, ImageSize.PosY);
                bottom_x = getMaskPosition(MaskBottom.PosX, OriginalResolution.PosX, ImageSize.PosX);
                bottom_y = getMaskPosition(MaskBottom.PosY, OriginalResolution.PosY, ImageSize.PosY);
            }
            else if (NewHeight < windowsFormsHost1.ActualHeight)
            {
                ImageSize.PosX = (int)Width;
                ImageSize.PosY = (int)NewHeight;
                space = ((int)Height - ImageSize.PosY) / 2;

                top_x = getMaskPosition(MaskTop.PosX, OriginalResolution.PosX, ImageSize.PosX);
                top_y = getMaskPosition(MaskTop.PosY, OriginalResolution.PosY, ImageSize.PosY) + space;
                // A negative result, which is possible when space itself is negative, is clamped
                // to 0. The bottom corner below is clamped the same way.
                if (top_y < 0)
                {
                    top_y = 0;
                }
                bottom_x = getMaskPosition(MaskBottom.PosX, OriginalResolution.PosX, ImageSize.PosX);
                bottom_y = getMaskPosition(MaskBottom.PosY, OriginalResolution.PosY, ImageSize.PosY) + space;
                if (bottom_y < 0)
                {
                    bottom_y = 0;
                }
            }
            else
            {
                // The picture is wider than the host allows, so it is scaled to full height with
                // bands at left and right. Example: 640x480 in an 800x360 view gives NewHeight 600
                // > 360, an image width of 640*(360/480) = 480, and space = (800-480)/2 = 160.
                ImageSize.PosY = (int)Height;
                ImageSize.PosX = (int)(OriginalResolution.PosX * (Height / OriginalResolution.PosY));
                //　左右に黒枠がある場合　左右対称か確認出来ないため上の内容は考慮しない。
                space = ((int)Width - ImageSize.PosX) / 2;

                // Here only the horizontal coordinates get the band offset. The vertical ones are
                // scaled alone, because the picture spans the full height.
                top_x = getMaskPosition(MaskTop.PosX, OriginalResolution.PosX, ImageSize.PosX) + space;
                if (top_x < 0)
                {
                    top_x = 0;
                }
                top_y = getMaskPosition(MaskTop.PosY, OriginalResolution.PosY, ImageSize.PosY);
                bottom_x = getMaskPosition(MaskBottom.PosX, OriginalResolution.PosX, ImageSize.PosX) + space;
                if (bottom_x < 0)
                {
                    bottom_x = 0;
                }
                bottom_y = getMaskPosition(MaskBottom.PosY, OriginalResolution.PosY, ImageSize.PosY);
            }
            // Success is a 0 return. Any other value leaves MaskVisible untouched, so
            // OpeClearPrivacyMask will not try to remove this box.
            if (this.BoxOperation(maskID, 3, color, 1, top_x, top_y, bottom_x, bottom_y) == 0)
            {
                MaskVisible[maskID] = true;
            }
        }
        /// <summary>
        /// Decides MulticastAutoConf and InternetMode for this view from the camera model and the
        /// stream number. Nothing changes when Model is null or empty. For any view except viewNum
        /// 0, MulticastAutoConf starts at 1 and becomes 2 or 3 only when both the global
        /// MultiCastAS mask and the model's IPROSUPPORT mask have the stream's bit set. For viewNum
        /// 0 the earlier MulticastAutoConf value is kept.
        /// </summary>
        public void setMulticastAutoStartAndInetMode()
        {
            if (!string.IsNullOrEmpty(this.Model))
            {
                if (this.viewNum != 0)
                {
                    MulticastAutoConf = 1;

                    if (m_MultiCastAutoStart.MultiCastAS > 0)
                    {
                        switch (this.StreamNumber)
                        {
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                                // Streams 1 to 4 map to bit values 1, 2, 4 and 8; for example,
                                // StreamNumber 3 tests bit value 4. Any other stream number skips
                                // the check and keeps the value 1.
                                if ((m_MultiCastAutoStart.MultiCastAS & (int)Math.Pow(2, StreamNumber - 1)) != 0)
                                {
                                    foreach (string key in m_MultiCastAutoStart.IPROSUPPORT.Keys)
                                    {
                                        // Matching is by substring: every key containing the model
                                        // name counts as a match, and keys are tried in the
                                        // dictionary's enumeration order.
                                        if (!string.IsNullOrEmpty(key) && key.Contains(this.Model))
                                        {
                                            if ((m_MultiCastAutoStart.IPROSUPPORT[key] & (int)Math.Pow(2, StreamNumber - 1)) != 0)
                                            {
                                                // A checkUniMultiMode result of 1 gives 2; any other
                                                // value gives 3.
                                                if (this.checkUniMultiMode() == 1)
                                                {
                                                    MulticastAutoConf = 2;
                                                }
                                                else
                                                {
                                                    MulticastAutoConf = 3;
                                                }
                                                lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString() + " MulticastAutoConf [" + this.MulticastAutoConf.ToString() + "]", LogLevel.DEBUG);
                                                // Leaves only the key loop, at the first matching
                                                // key whose mask has the stream bit. Matching keys
                                                // that lack the bit are passed over and the search
                                                // continues.
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }

                // Either multicast setting forces InternetMode to 0; otherwise InternetMode is
                // copied from INetMode.
                if (MulticastAutoConf == 3 || MulticastAutoConf == 2)
                {
                    InternetMode = 0;
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString() + " InternetMode [" + this.InternetMode.ToString() + "]", LogLevel.DEBUG);
                }
                else
                {
                    InternetMode = INetMode;
                    lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString() + " InternetMode [" + this.InternetMode.ToString() + "]", LogLevel.DEBUG);
                }
            }
        }
        /// <summary>
        /// Scales one coordinate from the source size to the displayed size using integer
        /// arithmetic, which truncates toward zero. For example, 100 in a 1920-wide source shown
        /// 640 wide gives 64000/1920 = 33. A source size of 0 returns the coordinate unscaled
        /// instead of dividing by zero.
        /// </summary>
        private int getMaskPosition(int MaskPos, int MaskImageSize, int ActualSize)
        {
            int result;
            if (MaskImageSize == 0)
            {
                result = MaskPos;
            }
            else
            {
                result = (MaskPos * ActualSize) / MaskImageSize;
            }
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString(CultureInfo.InvariantCulture) + " getMaskPosition MaskPos[" + MaskPos.ToString(CultureInfo.InvariantCulture) + "] MaskImageSize[ " + MaskImageSize.ToString(CultureInfo.InvariantCulture) + "] ActualSize [" + ActualSize.ToString(CultureInfo.InvariantCulture) + "] result[" + result.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);
            return result;
        }
        /// <summary>
        /// Returns the first PrivacyMaskInView entry whose IPAddress equals IPA, compared as a
        /// case-sensitive ordinal string, and whose Channel equals ch. It returns null when IPA is
        /// null or empty, when the list is null, or when nothing matches.
        /// </summary>
        private ClsPrivacyMask getPrivacyMask(string IPA, int ch)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString(CultureInfo.InvariantCulture) + " getPrivacyMask IPA[" + IPA + "] ch[" + ch.ToString(CultureInfo.InvariantCulture) + "]", LogLevel.DEBUG);
            ClsPrivacyMask maskset = null;
            if (!string.IsNullOrEmpty(IPA))
            {
                if (PrivacyMaskInView != null)
                {
                    foreach (ClsPrivacyMask mask in PrivacyMaskInView)
                    {
                        if (IPA.Equals(mask.IPAddress) && ch == mask.Channel)
                        {
                            maskset = mask;
                            break;
                        }
                    }
                }
            }
            return maskset;
        }

        private void playtimer_Tick(object sender, EventArgs e)
        {
            setPlayTime();
        }
        /// <summary>
        /// Reads the current frame time and the summer-time flag, formats them with chgDateTime,
        /// and writes the result to the title. It runs on every playtimer tick and once when the
        /// timer is enabled.
        /// </summary>
        private void setPlayTime()
        {
            //調整されたテキスト
            bool summertime;
            string strText = chgDateTime(GetFrameTimeLocal(out summertime), summertime);
            NowTime(strText);
        }

        /// <summary>
        /// テキストを調整する
        /// </summary>
        /// <param name="str">調整する文字列</param>
        /// <returns>調整された文字列</returns>
        private string chgDateTime(string str, bool summertime)
        {
            // Expects a date and a time separated by a space, written with the current culture's
            // separators. Any exception, including one from a string with no space or one that
            // DateTime.Parse rejects, yields a single space instead of an error.
            try
            {
                // Null or empty input is returned unchanged.
                if (string.IsNullOrEmpty(str))
                {
                    return str;
                }
                DateTime dateTime = new DateTime();
                string[] s = str.Split(' ');
                // システムの区切りが何か調べる
                System.Globalization.DateTimeFormatInfo formatInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;

                // システムで使用する区切り文字が現在のカルチャと異なる場合のみ変更する
                if (formatInfo.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
                {
                    // The date and time parts are rewritten with the invariant separators before
                    // parsing. Only the first two space-separated tokens are touched.
                    s[0] = s[0].Replace(formatInfo.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                }

                if (formatInfo.TimeSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                {
                    s[1] = s[1].Replace(formatInfo.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                }

                str = string.Join(" ", s);
                s = null;

                // 標準形式日時に変換
                dateTime = DateTime.Parse(str);

                // 日付文字列
                string dateStr = null;
                // m_DayFormat values 0 to 4 choose the date layout; any other value leaves dateStr
                // null, which joins as an empty string. In these custom formats, '/' is output as
                // the date separator of the culture named by m_CaltureName, and MMM gives that
                // culture's abbreviated month name.
                switch (m_DayFormat)
                {
                    case 0:
                        dateStr = dateTime.Date.ToString("dd/MM/yyyy", new CultureInfo(this.m_CaltureName));
                        break;
                    case 1:
                        dateStr = dateTime.Date.ToString("dd/MMM/yyyy", new CultureInfo(this.m_CaltureName));
                        break;
                    case 2:
                        dateStr = dateTime.Date.ToString("MM/dd/yyyy", new CultureInfo(this.m_CaltureName));
                        break;
                    case 3:
                        dateStr = dateTime.Date.ToString("MMM/dd/yyyy", new CultureInfo(this.m_CaltureName));
                        break;
                    case 4:
                        dateStr = dateTime.Date.ToString("yyyy/MM/dd", new CultureInfo(this.m_CaltureName));
                        break;
                }

                // 時間文字列
                string timeStr = null;
                // m_TimeFormat 0 gives 24-hour time, and 1 gives 12-hour time followed by the
                // culture's AM/PM designator, which adds a third space-separated token. Any other
                // value leaves timeStr null.
                switch (m_TimeFormat)
                {
                    case 0:
                        timeStr = dateTime.ToString("HH:mm:ss", new CultureInfo(this.m_CaltureName));
                        break;
                    case 1:
                        timeStr = dateTime.ToString("hh:mm:ss tt", new CultureInfo(this.m_CaltureName));
                        break;
                }

                // 日時をつなげて
                if (summertime == true)
                {
                    str = dateStr + " *" + timeStr;
                }
                else
                {
                    str = dateStr + " " + timeStr;
                }

                // The current system culture's separators are swapped again for the invariant ones
                // in the formatted text. Separators of the m_CaltureName culture that differ from
                // the current culture's are left as they were produced.
                s = str.Split(' ');

                if (formatInfo.TimeSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator)
                {
                    s[1] = s[1].Replace(formatInfo.TimeSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.TimeSeparator);
                }

                if (formatInfo.DateSeparator != System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator)
                {
                    s[0] = s[0].Replace(formatInfo.DateSeparator, System.Globalization.DateTimeFormatInfo.InvariantInfo.DateSeparator);
                }

                str = string.Join(" ", s);
                s = null;

                return str;
            }
            catch
            {
                return " ";
            }
        }

        /// <summary>
        /// Stores the text in the title control, which displays it; getNowTime reads the same value
        /// back.
        /// </summary>
        private void NowTime(string str)
        {
            this.UsrViewTitle.strTimeDate = str;

        }
        public string getNowTime { get { return this.UsrViewTitle.strTimeDate; } }
        /// <summary>
        /// Starts or stops the frame-time display. Enabling writes the time once before showing it
        /// and starting playtimer, so the title is filled without waiting for the first tick.
        /// Disabling hides the text but keeps its last value. Calls from other threads run the same
        /// steps synchronously on this control's dispatcher at Render priority.
        /// </summary>
        public void playTimerEnabled(Boolean Enabled)
        {
            if (this.Dispatcher.CheckAccess())
            {
                if (Enabled)
                {
                    setPlayTime();
                    this.UsrViewTitle.strTimeDate_Visible = System.Windows.Visibility.Visible;
                    playtimer.Start();
                }
                else
                {
                    this.UsrViewTitle.strTimeDate_Visible = System.Windows.Visibility.Hidden;
                    playtimer.Stop();
                }
            }
            else
            {
                Action dele = () =>
                {
                    if (Enabled)
                    {
                        setPlayTime();
                        this.UsrViewTitle.strTimeDate_Visible = System.Windows.Visibility.Visible;
                        playtimer.Start();
                    }
                    else
                    {
                        this.UsrViewTitle.strTimeDate_Visible = System.Windows.Visibility.Hidden;
                        playtimer.Stop();
                    }
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, dele);
            }
        }
        /// <summary>
        /// Sets the title's play icon. A state equal to the current PlayStatus is ignored, except
        /// states 4 and 5, which are always applied again. State 0 also hides the connecting mark.
        /// When called off the title's thread, the same steps run through a synchronous Invoke on
        /// the title's dispatcher.
        /// </summary>
        public void setPlayIconState(int state, int step)
        {
            if (this.UsrViewTitle.Dispatcher.CheckAccess())
            {

                if ((state != 4 && state != 5) && (state == this.UsrViewTitle.PlayStatus))
                    return;
                this.UsrViewTitle.setPlayState(state, step);
                if (state == 0)
                {
                    this.ConnectingMarkHide();
                }
            }
            else
            {
                Action dele = () =>
                {

                    if ((state != 4 && state != 5) && (state == this.UsrViewTitle.PlayStatus))
                        return;
                    this.UsrViewTitle.setPlayState(state, step);
                    if (state == 0)
                    {
                        this.ConnectingMarkHide();
                    }
                };
                this.UsrViewTitle.Dispatcher.Invoke(DispatcherPriority.Render, dele);
            }
        }
        /// <summary>
        /// Arms the delayed status check; the tick handler stops the timer before reporting, so
        /// each start produces one report.
        /// </summary>
        public void setPlayConfirmStart()
        {
            playConfirmTimer.Start();
        }
        /// <summary>
        /// After the timer's delay, reads GetPlayStatus and passes it to MyPlayStatusConfirm
        /// subscribers. Nothing is raised when there are no subscribers or when the sender is not a
        /// DispatcherTimer.
        /// </summary>
        private void playConfirmTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer playConfirmTimer = sender as DispatcherTimer;
            if (playConfirmTimer != null)
            {
                playConfirmTimer.Stop();
                int iCurrentPlayStatus = GetPlayStatus;
                if (MyPlayStatusConfirm != null)
                {
                    MyPlayStatusConfirm(this, iCurrentPlayStatus);
                }
            }
        }
        public System.Windows.Visibility getSyncMarkVisible { get { return this.UsrViewTitle.Sync_Mark_Visible; } }
        /// <summary>
        /// Logs the request, then sets the sync mark's visibility on the title's thread, invoking
        /// synchronously at Render priority when called from another thread.
        /// </summary>
        public void setSyncMarkVisible(System.Windows.Visibility Visible)
        {
            lOutLog.OutputLog("[CALL][usrViewWpf]viewNum:" + this.viewNum.ToString() + " setSyncMarkVisible Visible[" + Visible.ToString() + "]", LogLevel.DEBUG);
            if (this.UsrViewTitle.Dispatcher.CheckAccess())
            {
                this.UsrViewTitle.Sync_Mark_Visible = Visible;
            }
            else
            {
                Action dele = () =>
                {
                    this.UsrViewTitle.Sync_Mark_Visible = Visible;
                };
                this.UsrViewTitle.Dispatcher.Invoke(DispatcherPriority.Render, dele);
            }
        }

        /// <summary>
        /// Returns true when the first matching AudioRecep entry that has a character at position
        /// DispCH (counting from 1) holds '0' there. Example: the value "0110" with DispCH 2 reads
        /// '1' and returns false. Keys whose string is too short are skipped. A null or empty
        /// Model, a DispCH below 1, or no match returns false.
        /// </summary>
        public bool checkAudioRecep()
        {
            bool ret = false;
            if (!string.IsNullOrEmpty(this.Model))
            {
                foreach (string key in this.AudioRecep.Keys)
                {
                    if (!string.IsNullOrEmpty(key) && key.Contains(this.Model))
                    {
                        char[] ch = this.AudioRecep[key].ToCharArray();
                        if ((DispCH - 1 > -1) && ((DispCH - 1) < ch.Length))
                        {
                            if (ch[DispCH - 1].Equals('0'))
                            {
                                ret = true;
                            }
                            // The search stops at the first key that contains the model and covers
                            // DispCH, whether or not its character is '0'.
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Applies the same per-channel '0' test as checkAudioRecep, but against AudioTrans and
        /// only for DeviceType 2 or 3. Any other device type returns false.
        /// </summary>
        public bool checkAudioTrans()
        {
            bool ret = false;
            if (!string.IsNullOrEmpty(this.Model))
            {
                int devicetype = this.DeviceType;
                if ((devicetype == 2) || (devicetype == 3))
                {
                    foreach (string key in this.AudioTrans.Keys)
                    {
                        if (!string.IsNullOrEmpty(key) && key.Contains(this.Model))
                        {
                            char[] ch = this.AudioTrans[key].ToCharArray();
                            if ((DispCH - 1 > -1) && ((DispCH - 1) < ch.Length))
                            {
                                if (ch[DispCH - 1].Equals('0'))
                                {
                                    ret = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Clears the privacy masks, and also clears the image when MaskShow is set.
        /// </summary>
        public void OpeClearPrivacyMask(){
            OpeClearPrivacyMask(true);
        }
        /// <summary>
        /// Removes every mask box flagged in MaskVisible. When blnClearImage is false, the image is
        /// left as it is even if MaskShow is set.
        /// </summary>
        public void OpeClearPrivacyMask(Boolean blnClearImage)
        {
            int result = -1;
            if (blnClearImage && this.MaskShow)
                this.ClearImage();
            // Keys are walked by position. A removal that fails with any other code keeps its flag
            // true, so a later call tries that box again.
            for (int i = 0; i < MaskVisible.Keys.Count; i++)
            {
                int j = MaskVisible.Keys.ElementAt<int>(i);
                if (MaskVisible[j])
                {
                    result = BoxOperation(j, 0, 0, 0, 0, 00, 0, 0);
                    if (result == 0)
                    {
                        MaskVisible[j] = false;
                    }
                    else if ((result / 10000000 * 1000 + (result % 1000)) == -1003)
                    {
                        // The check combines the leading part of the code with its last three
                        // digits. For example, -10000003 gives -1*1000 + -3 = -1003, because C#
                        // division truncates. That code ends the loop and passes the work to
                        // MaskHiddenTimer with the retry count set to 1, so masks after this one
                        // are not attempted now.
                        nMaskHiddenRetryCount = 1;
                        MaskHiddenTimer.Start();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Removes drag-zoom box 1 when it is shown. Only a 0 return clears Box1IsVisible and the
        /// mouse-button-down flag, so a failed removal leaves both set for another try.
        /// </summary>
        public void opeClearDragzoom()
        {
            int result = -1;
            if (Box1IsVisible)
            {
                result = BoxOperation(1, 0, 0, 0, 0, 0, 0, 0);
                if (result == 0)
                {
                    Box1IsVisible = false;
                    blnMouseBottunDown = false;
                }
            }
        }

  
#region 顔トラッキング

        /// <summary>
        /// Sets the face-tracking parameters and creates fresh result collections, a stopped
        /// WinForms tracking timer and a reset stopwatch. Results held from earlier detections are
        /// dropped. The argument is stored in _isFaceReg, and _isFace is set to true.
        /// </summary>
        public void FaceDetectInitialize(bool isFaceReg)
        {
            //使用するパラメタの初期化
            _faceSelectFrameNumber = Convert.ToInt32(8);
            // Each parameter falls back to its default when it is outside its range: frame count 1
            // to MAX_SELECT_FRAME_NUMBER, interval 200 to 1000 ms, duration at least 1000 ms, and
            // threshold not below 0.
            if (_faceSelectFrameNumber < 1 || _faceSelectFrameNumber > MAX_SELECT_FRAME_NUMBER)
            {
                _faceSelectFrameNumber = 8;
            }

            _faceTrackInterval = Convert.ToInt32(200);
            if (_faceTrackInterval < 200 || _faceTrackInterval > 1000)
            {
                _faceTrackInterval = 200;
            }

            _faceTrackDuration = Convert.ToInt32(5000);
            if (_faceTrackDuration < 1000)
            {
                _faceTrackDuration = 5000;
            }

            _faceImageThreshold = 0;
            if (_faceImageThreshold < 0)
            {
                _faceImageThreshold = 0;
            }
            
            //トラッキング検出結果を初期化
            _colDetectResult = new System.Collections.ObjectModel.Collection<DetectResultAsm>();
            _colShapeNumber = new System.Collections.ObjectModel.Collection<int>();
            _colTrackResult = new System.Collections.ObjectModel.Collection<DetectResultAsm>();

            //トラッキング用タイマ初期化
            _timerFaceTrack = new System.Windows.Forms.Timer();
            // Every call creates a new timer with tmrFaceTrack_Tick attached. The timer is left
            // stopped and the stopwatch reset, so ticks need the timer to be started, and they
            // measure elapsed time from the stopwatch.
            _timerFaceTrack.Tick += new System.EventHandler(tmrFaceTrack_Tick);
            _timerFaceTrack.Stop();

            //トラッキング時間監視用ストップウォッチ初期化
            _stopWatch = new System.Diagnostics.Stopwatch();
            _stopWatch.Reset();
            _isFace = true;
            _isFaceReg = isFaceReg;
        }

#endregion

        public void FisheyeInitialize(bool isFisheye)
        {
            _isFisheye = isFisheye;
        }

        public void VisibilityEnhancementInitialize(bool isVELicense, bool isVEAutority)
        {
            _isVisibilityEnhancementLicense = isVELicense;
            _isVisibilityEnhancementAuthority = isVEAutority;
        }
        /// <summary>
        /// トラッキング用タイマ 周期実行
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベントパラメタ</param>
        private void tmrFaceTrack_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so that a slow detection cannot overlap the next tick. It
            // is restarted below only on the success path.
            _timerFaceTrack.Stop();
            // The time since the stopwatch was started decides whether tracking continues or ends
            // on this tick.
            long elapsedTime = _stopWatch.ElapsedMilliseconds;
            
            bool isError = false;

            System.Diagnostics.Stopwatch swPerformance = new System.Diagnostics.Stopwatch();
            swPerformance.Reset();
            swPerformance.Start();

            // Under the duration, faces are detected in the current host image, results whose
            // trackingID matches the first entry of _colTrackResult are kept, and the next tick is
            // scheduled.
            if (elapsedTime < _faceTrackDuration)
            {
                //検出格納用配列
                DetectResultAsm[] result = new DetectResultAsm[MCT_MAX_DETECT_NUM];
                for (int j = 0; j < MCT_MAX_DETECT_NUM; j++)
                {
                    result[j] = new DetectResultAsm();
                }

                int resolution_id = 1;

                //画像取り込み
                CMCTImageContainerAsm cont = new CMCTImageContainerAsm();
                int detectNumber = 0;
                //顔トラッキング開始
                if (_multiCameraTracking.ExecDetectWrap(((ipropsapi.UserPsapi)windowsFormsHost1.Child).getBitmapImage(), resolution_id, ref cont, ref result, ref detectNumber) == false)
                {
                    lOutLog.OutputLog(string.Format("[CALL][tmrFaceTrack_Tick]viewNum:{0} ExecDetectWrap ERROR", this.viewNum.ToString()), LogLevel.DEBUG);
                    isError = true;
                }

                //トラッキングしていたIDの結果を取る（当該IDでトラッキング枠を表示する）
                //ただし、取りこぼしが残るのでその場合はスルー
                int detectedSelectedIndex = -1;
                // Each result with the tracked ID is appended to _colTrackResult, which must
                // already hold the tracked face at index 0 whenever any face is detected. Results
                // with other IDs are only logged.
                for (int i = 0; i < detectNumber; i++)
                {
                    if (_colTrackResult[0].trackingID == result[i].trackingID)
                    {
                        detectedSelectedIndex = i;
                        _colTrackResult.Add(result[i]);
                    }
                    else
                    {
                        lOutLog.OutputLog(string.Format("[CALL][tmrFaceTrack_Tick]viewNum:{0} Not Same TracK ID OrgTrackingID=[{1}] trackingID=[{2}]", this.viewNum.ToString(), _colTrackResult[0].trackingID.ToString(), result[i].trackingID.ToString()), LogLevel.DEBUG);
                    }
                }
                
                //次処理準備
                if(_stopWatch.IsRunning && isError!=true)
                {
                    // Subtracts this tick's processing time from the target interval so that ticks
                    // stay about _faceTrackInterval apart. Example: a 200 ms target and 70 ms of
                    // work give a 130 ms wait. Work taking longer than the target minus
                    // MIN_TIMER_INTERVAL gives MIN_TIMER_INTERVAL.
                    if(swPerformance.ElapsedMilliseconds <= (_faceTrackInterval - MIN_TIMER_INTERVAL))
                    {
                        _timerFaceTrack.Interval = (int)(_faceTrackInterval - swPerformance.ElapsedMilliseconds);
                    }
                    else
                    {
                        _timerFaceTrack.Interval = MIN_TIMER_INTERVAL;
                    }
                    _timerFaceTrack.Start();
                }

                //トラッキングしたID以外の枠情報は削除する
                for (int j = 0; j < MCT_MAX_DETECT_NUM; j++)
                {
                    // Every preallocated slot except the one at detectedSelectedIndex is disposed,
                    // and the image container is disposed after them.
                    if (detectedSelectedIndex != j)
                    {                       
                        result[j].Dispose();
                    }
                }
                cont.Dispose();

            }
            // Ends tracking when the duration is reached or detection failed. It resets the
            // stopwatch, closes the detection window, shows the thumbnail list, and raises
            // FaceTrackingEndEvent with null arguments. On this path the timer stays stopped.
            if (elapsedTime >= _faceTrackDuration || isError == true)
            {
                _stopWatch.Reset();
                //表示用ウィンドウが生きていれば消す
                if (_faceDetectWindow != null)
                {
                    if (_faceDetectWindow.Dispatcher.CheckAccess())
                    {
                        // The Closed handler is detached before Close so that
                        // _faceDetectWindow_Closed does not run for this close.
                        _faceDetectWindow.Closed -= _faceDetectWindow_Closed;
                        _faceDetectWindow.Close();
                        _faceDetectWindow = null;
                    }
                    else
                    {
                        Action dele = () =>
                        {
                            _faceDetectWindow.Closed -= _faceDetectWindow_Closed;
                            _faceDetectWindow.Close();
                            _faceDetectWindow = null;
                        };
                        _faceDetectWindow.Dispatcher.Invoke(DispatcherPriority.Render, dele);
                    }
                }
               

                FaceThumbnailListShow();
                if (FaceTrackingEndEvent != null)
                {
                    FaceTrackingEndEvent(null, null);
                }
            }
            swPerformance.Stop();
        }

        /// <summary>
        /// 顔検出実行
        /// </summary>
        /// <returns>顔検出結果（true:正常、false:失敗）</returns>
        public bool FaceDetect()
        {
            //デジタルズームが設定されていない場合
            if (this.DigitalZoom == 10)
            {
                //NONEMARKなら処理は行わない
                if (this.ErrorMarkVisible != System.Windows.Visibility.Visible)
                {
                    //再生状態でないなら処理しない
                    if (this.getPlayIconState == 3)
                    {

                        //同じもので回すとゴミが溜まるので
                        if (_multiCameraTracking != null)
                        {
                            // Detection runs only when DigitalZoom is 10, the error mark is not
                            // visible and the play icon state is 3; otherwise the method returns
                            // true without drawing. Each detection disposes the previous tracker
                            // and forces a garbage collection before a new tracker is created.
                            _multiCameraTracking.Dispose();
                            GC.Collect();
                        }

                        //フレーム顔検出初期化
                        _multiCameraTracking = new CMultiCameraTrackingAsm();

                        // A failed Init returns false with nothing drawn, and the new tracker
                        // stays assigned.
                        if (_multiCameraTracking.Init() == false)
                        {
                            return false;
                        }
                        //検出格納用配列
                        DetectResultAsm[] result = new DetectResultAsm[MCT_MAX_DETECT_NUM];
                        // MCT_MAX_DETECT_NUM result slots are allocated up front. ExecDetectWrap
                        // fills them and sets detectNumber to how many are used.
                        for (int j = 0; j < MCT_MAX_DETECT_NUM; j++)
                        {
                            result[j] = new DetectResultAsm();
                        }

                        int resolution_id = 1;
                        
                        //画像取り込み
                        CMCTImageContainerAsm cont = new CMCTImageContainerAsm();
                        int detectNumber = 0;
                        //顔検出開始
                        if (_multiCameraTracking.ExecDetectWrap(((ipropsapi.UserPsapi)windowsFormsHost1.Child).getBitmapImage(), resolution_id, ref cont, ref result, ref detectNumber) == false)
                        {
                            // When detection fails, every slot and the container are disposed
                            // before false is returned.
                            for (int j = 0; j < MCT_MAX_DETECT_NUM; j++)
                            {
                                result[j].Dispose();
                            }
                            cont.Dispose();
                            return false;
                        }

                        //検出結果を描画する
                        for (int n = 0; n < detectNumber && n < _faceSelectFrameNumber; n++)
                        {
                            //取り込み画像のサイズ取得
                            int width = cont.GetWidth();
                            // The container's size is that of the image the rectangles refer to,
                            // and RectCompensation receives it to adjust each box.
                            int height = cont.GetHeight();

                            lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} FaceDetect rect1[{1}] rect2[{2}] rect3[{3}] rect4[{4}]", this.viewNum.ToString(), result[n].dispRect[0].ToString(), result[n].dispRect[1].ToString(), result[n].dispRect[2].ToString(), result[n].dispRect[3].ToString()), LogLevel.DEBUG);
                            // dispRect holds left, top, width and height, so adding width and
                            // height gives the right and bottom edges. Example: 100, 50, 40, 60
                            // becomes a box from 100,50 to 140,110.
                            int[] adjuestRect = RectCompensation(result[n].dispRect[0], result[n].dispRect[1], (result[n].dispRect[0] + result[n].dispRect[2]), (result[n].dispRect[1] + result[n].dispRect[3]), width, height);
                            // Box numbers start at 1, so face n goes in box n+1, while
                            // _colShapeNumber records n+2. At most _faceSelectFrameNumber faces
                            // are drawn; for example, 12 detections with the default of 8 fill
                            // boxes 1 to 8.
                            BoxOperation(n + 1, 1, FACE_DETECT_BORDER, 3, adjuestRect[0], adjuestRect[1], adjuestRect[2], adjuestRect[3]);

                            _colShapeNumber.Add(n + 2);
                            // Drawn results are kept, undisposed, in _colDetectResult for
                            // FaceDetect_ReWrite. This method appends to these collections and
                            // never clears them.
                            _colDetectResult.Add(result[n]);
                        }
                        //rect以外は解放
                        for (int n = Math.Min(detectNumber, _faceSelectFrameNumber); n < MCT_MAX_DETECT_NUM; n++)
                        {
                            // Slots from min(detectNumber, _faceSelectFrameNumber) upward are
                            // disposed; for example, 3 detections free slots 3 to
                            // MCT_MAX_DETECT_NUM-1.
                            result[n].Dispose();
                        }
                        cont.Dispose();

                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 顔検出枠を描き直す
        /// </summary>
        public void FaceDetect_ReWrite()
        {
            // Redraws each kept face box using the live image resolution from the host control,
            // not the capture size that FaceDetect used. Box numbers 1, 2 and onward follow the
            // order of _colDetectResult, matching the numbers FaceDetect gave them.
            int shapeNumber = 0;

            lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} FaceDetect_ReWrite Count[{1}]", this.viewNum.ToString(), _colDetectResult.Count), LogLevel.DEBUG);
            foreach (DetectResultAsm result in _colDetectResult)
            {
                //リアルタイム画像のサイズ取得
                int width = ((ipropsapi.UserPsapi)windowsFormsHost1.Child).ImageResolutionWidth;
                int height = ((ipropsapi.UserPsapi)windowsFormsHost1.Child).ImageResolutionHeight;

               
                lOutLog.OutputLog(string.Format("[CALL][usrViewWpf]viewNum:{0} FaceDetect_ReWrite rect1[{1}] rect2[{2}] rect3[{3}] rect4[{4}]", this.viewNum.ToString(), result.dispRect[0].ToString(), result.dispRect[1].ToString(), result.dispRect[2].ToString(), result.dispRect[3].ToString()), LogLevel.DEBUG);
                int[] adjuestRect = RectCompensation(result.dispRect[0], result.dispRect[1], (result.dispRect[0] + result.dispRect[2]), (result.dispRect[1] + result.dispRect[3]), width, height);

                // Each box is removed and then drawn again under the same number. The cast through
                // uint leaves a non-negative number unchanged.
                BoxOperation((int)(uint)(shapeNumber + 1), 0, 0, 0, 0, 0, 0, 0);
                BoxOperation((int)(uint)(shapeNumber + 1), 1, FACE_DETECT_BORDER, 3, adjuestRect[0], adjuestRect[1], adjuestRect[2], adjuestRect[3]);
                shapeNumber++;
            }
        }
    }
}
