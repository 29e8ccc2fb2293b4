/*
 * Turns toolbar clicks and typed numbers into events for the host, and shows the monitor, camera
 * and recorder numbers and states that the host pushes back. Prev/Next buttons and the "#" entry
 * boxes raise onMoniSelect, onCameraSelect and onRecSelect, while the host answers through
 * AreaNumber, MonitorNumber, setCameraNumber and setRecNumber. Camera and recorder selection share
 * one unit-ID field, so whichever was set last decides what both getters report for the unit.
 * ServerStatus and DVRConnectState colour the number boxes, and the Invalid states start a
 * three-second timer that restores the status colour and tells the host to re-enable the operator.
 * Public Disp* methods can be called from any thread; they marshal onto the UI dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CALRIVEX.control;
using System.Timers;
using System.Windows.Threading;
using System.Diagnostics;

namespace CALRIVEX.control.GUI.IPanel
{
    /// <summary>
    /// UseCtrlInfoParts.xaml の相互作用ロジック
    /// </summary>
    public partial class UserCtrlInfoPart : UserControl, IDisposable
    {
        /// <summary>
        /// Matches the initial text of the monitor box in the XAML, so resetting shows the same
        /// placeholder the control starts with.
        /// </summary>
        public string DEFAULT_MON_NUM { get { return "----"; } }
        /// <summary>
        /// Used as the placeholder for both the camera box and the recorder box; both are seven
        /// characters wide.
        /// </summary>
        public string DEFAULT_CAM_NUM { get { return "-------"; } }

        /// <summary>
        /// When this equals "1", camera numbers are read and shown as a two-digit unit ID followed
        /// by a five-digit camera ID; any other value treats the whole seven digits as the camera
        /// number.
        /// </summary>
        public string GlobalCamNumbering { get; set; }

        /// <summary>
        /// -1 means no camera is selected; setRecNumber and setDefaultCameraNumber put it back to
        /// -1.
        /// </summary>
        int m_CameraNumber = -1;
        /// <summary>
        /// -1 means no recorder is selected; setCameraNumber and setDefaultRecNumber put it back to
        /// -1.
        /// </summary>
        int m_RecorderID = -1;
        /// <summary>
        /// -1 while the monitor box shows the placeholder; set only when MonitorNumber accepts a
        /// value.
        /// </summary>
        int monNum = -1;
        /// <summary>
        /// Written by both setCameraNumber and setRecNumber and never reset, so it keeps the unit
        /// of the last camera or recorder chosen.
        /// </summary>
        short m_CameraUnitID;

        /// <summary>
        /// Only changed by values that one of the ServerStatus cases accepts; any other value
        /// leaves it alone.
        /// </summary>
        int m_StatusMonitor;
        /// <summary>
        /// Starts at -1 so the first real state passed to DVRConnectState is never skipped by its
        /// equality check.
        /// </summary>
        short m_DVRConnectState = -1;

        /// <summary>
        /// Set and cleared by the Busy and Ready cases of ServerStatus, and also writable directly
        /// through CameraBusy.
        /// </summary>
        private bool _camerabusy;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why its handler
        /// checks dispatcher access before touching controls.
        /// </summary>
        private System.Timers.Timer InvalidTimer;

        public UserCtrlInfoPart()
        {
            InitializeComponent();
            // With no context menu the user cannot paste through right-click; Ctrl+V is blocked
            // separately in main_PreviewKeyDown.
            txtMEntry.ContextMenu = null;
            txtCEntry.ContextMenu = null;
            InvalidTimer = new System.Timers.Timer();
            // Interval is in milliseconds, so the orange warning lasts three seconds before the
            // handler turns it back to grey.
            InvalidTimer.Interval = 3000;
            InvalidTimer.Elapsed += new ElapsedEventHandler(InvalidTimer_Elapsed);
            // Matches the tooltip setWindowMaxMinIcon(true) gives, because the maximise image is
            // the one visible at start.
            B_c.ToolTip = Properties.Resources.msg1430;
        }

        public event RoutedEventHandler onCameraClick;
        public event RoutedEventHandler onPlaybackClick;
        public event RoutedEventHandler onSearchClick;
        public event RoutedEventHandler onSetupClick;
        public event RoutedEventHandler onLogoutClick;
        public event RoutedEventHandler onHelpClick;
        public event RoutedEventHandler onVersionClick;
        public event RoutedEventHandler onOperatorFullClick;

        public event MoniSelectHandler onMoniSelect;
        public event CameraSelectHandler onCameraSelect;
        public event OperatorEnableChangeHandler onOperatorEnableChange;
        public event CameraSelectHandler onRecSelect;

        public event RoutedEventHandler onNdImageConverterClick;

        public event RoutedEventHandler onFireAlarmButtonClick;

        public event RoutedEventHandler onFaceMatchingButtonClick;

        public event RoutedEventHandler onExternalAppButtonClick;


        /// <summary>
        /// The -1 number is not used for Prev/Next; the receiver steps from the current monitor.
        /// </summary>
        private void btnMPrev_Click(object sender, RoutedEventArgs e)
        {
            if (onMoniSelect != null)
                onMoniSelect(sender, ConstantManager.MoniSelectType.Prev, -1 );
        }

        private void btnMNext_Click(object sender, RoutedEventArgs e)
        {
            if (onMoniSelect != null)
                onMoniSelect(sender, ConstantManager.MoniSelectType.Next, -1 );
        }

        /// <summary>
        /// Unit 0 and camera -1 only fill the handler's arguments; with Prev/Next the receiver
        /// picks the camera itself.
        /// </summary>
        private void btnCPrev_Click(object sender, RoutedEventArgs e)
        {
            if (onCameraSelect != null)
                onCameraSelect(sender, ConstantManager.MoniSelectType.Prev, 0, -1 );
        }

        private void btnCNext_Click(object sender, RoutedEventArgs e)
        {
            if (onCameraSelect != null)
                onCameraSelect(sender, ConstantManager.MoniSelectType.Next, 0, -1 );
        }

        /// <summary>
        /// The three entry boxes sit over their display boxes in the same grid column, so only one
        /// is shown at a time and the others are hidden first. Calling Focus even when the box is
        /// already open lets a second click put the caret back in it.
        /// </summary>
        private void btnMEntry_Click(object sender, RoutedEventArgs e)
        {
            if (txtMEntry.Visibility == Visibility.Hidden)
            {
                if (txtCEntry.Visibility == Visibility.Visible)
                    txtCEntry.Visibility = Visibility.Hidden;
                if (txtREntry.Visibility == Visibility.Visible)
                    txtREntry.Visibility = Visibility.Hidden;
                txtMEntry.Visibility = Visibility.Visible;
            }
            txtMEntry.Focus();
        }

        private void btnCEntry_Click(object sender, RoutedEventArgs e)
        {
            if (txtCEntry.Visibility == Visibility.Hidden)
            {
                if (txtMEntry.Visibility == Visibility.Visible)
                    txtMEntry.Visibility = Visibility.Hidden;
                if (txtREntry.Visibility == Visibility.Visible)
                    txtREntry.Visibility = Visibility.Hidden;
                txtCEntry.Visibility = Visibility.Visible;
            }
            txtCEntry.Focus();
        }

        /// <summary>
        /// Only Return commits; every path clears and hides the box, so a bad or empty entry just
        /// closes it.
        /// </summary>
        private void txtMEntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                short old_mon = 0;
                short cur_mon = 0;

                // The display holds "----" when no monitor is set, which fails to parse and gives
                // 0, so any non-zero entry then counts as a change.
                if (!short.TryParse(textBox4.Text, out cur_mon))
                    cur_mon = 0;

                if (short.TryParse(this.txtMEntry.Text, out old_mon))
                {
                    // Zero or the monitor already shown is not sent, so the host never sees a
                    // no-op selection. TextChanged caps the text at four digits, so the parse into
                    // short cannot overflow.
                    if (old_mon == 0 || old_mon == cur_mon)
                    {
                        this.txtMEntry.Text = null;
                        this.txtMEntry.Visibility = Visibility.Hidden;
                        return;
                    }

                    if (onMoniSelect != null)
                        onMoniSelect(sender, ConstantManager.MoniSelectType.Number, old_mon );

                    this.txtMEntry.Text = null;
                    this.txtMEntry.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.txtMEntry.Text = null;
                    this.txtMEntry.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Like the monitor entry, but the seven-digit text may be split into unit and camera
        /// before onCameraSelect is raised.
        /// </summary>
        private void txtCEntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                short unit = 0;
                int cam = 0;

                int oldCam = 0;
                if (!int.TryParse(textBox5.Text, out oldCam))
                    oldCam = 0;

                if (int.TryParse(this.txtCEntry.Text, out cam))
                {
                    // oldCam is the whole seven-digit display value, so in global numbering the
                    // unit and camera are compared together. For example "0300042" parses to
                    // 300042.
                    if (cam == 0 || cam == oldCam)
                    {
                        this.txtCEntry.Text = null;
                        this.txtCEntry.Visibility = Visibility.Hidden;
                        return;
                    }

                    // The split uses the parsed number, so leading zeros are already gone.
                    // "1200034" has 7 digits and gives unit 12, camera 34; "0100034" parses to
                    // 100034, has 6 digits and gives unit 1, camera 34; "42" stays unit 0, camera
                    // 42.
                    if (GlobalCamNumbering.Equals("1"))
                    {
                        if (cam.ToString().Length >= 7) {
                            unit = short.Parse(cam.ToString().Substring(0, 2));
                            cam = int.Parse(cam.ToString().Substring(2));
                        } else if (cam.ToString().Length == 6) {
                            unit = short.Parse(cam.ToString().Substring(0, 1));
                            cam = int.Parse(cam.ToString().Substring(1));
                        } else {
                            cam = int.Parse(cam.ToString());
                        }
                        if (onCameraSelect != null)
                            onCameraSelect(sender, ConstantManager.MoniSelectType.Number, unit, cam );
                    }
                    else
                    {
                        // Outside global numbering the unit stays 0 and the whole number is the
                        // camera.
                        if (onCameraSelect != null)
                            onCameraSelect(sender, ConstantManager.MoniSelectType.Number, unit, cam );
                    }

                    this.txtCEntry.Text = null;
                    this.txtCEntry.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.txtCEntry.Text = null;
                    this.txtCEntry.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Rewriting Text here raises TextChanged again; the second pass finds nothing to change,
        /// so the loop stops after one round.
        /// </summary>
        private void txtMEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            string gOdd = StringCheck_Num(txtMEntry.Text.ToString(), 4);
            if (txtMEntry.Text.ToString() != gOdd)
            {
                txtMEntry.Text = gOdd;
            }
        }

        private void txtCEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            string gOdd = StringCheck_Num(txtCEntry.Text.ToString(), 7);
            if (txtCEntry.Text.ToString() != gOdd)
            {
                txtCEntry.Text = gOdd;
            }
        }

        /// <summary>
        /// Keeps only the characters 0 to 9 in their order and stops once iLength digits are
        /// collected, so "12a3456789" with length 7 gives "1234567". The regex matches ASCII digits
        /// only, so other Unicode digits are dropped. When there is no digit the result is null
        /// rather than an empty string.
        /// </summary>
        private string StringCheck_Num(string strInput, int iLength)
        {
            Regex regex = new Regex("^[0-9]+$");
            List<char> list = new List<char>();
            list.AddRange(strInput.ToCharArray().ToList<char>());
            string Retrunstr = null;

            foreach (char strFilter in list)
            {
                if (regex.IsMatch(strFilter.ToString()))
                {
                    if (string.IsNullOrEmpty(Retrunstr))
                    {
                        Retrunstr = strFilter.ToString();
                     }
                    else
                    {
                        Retrunstr += strFilter.ToString();
                    }
                    if (Retrunstr.Length >= iLength)
                    {
                        break;
                    }
                }
            }
            return Retrunstr;
        }

        /// <summary>
        /// Moving focus away cancels the entry without raising any event, so a typed number is lost
        /// unless Return was pressed first.
        /// </summary>
        private void txtMEntry_LostFocus(object sender, RoutedEventArgs e)
        {
            this.txtMEntry.Text = null;
            this.txtMEntry.Visibility = Visibility.Hidden;
        }

        private void txtCEntry_LostFocus(object sender, RoutedEventArgs e)
        {
            this.txtCEntry.Text = null;
            this.txtCEntry.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// This is a preview (tunnelling) handler on the whole control, so it sees Ctrl+V before
        /// any child text box and swallows it. The check needs Control to be the only modifier
        /// held.
        /// </summary>
        private void main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key == Key.V)
                {
                    e.Handled = true;
                }
            }
        }

        private void Camera_Click(object sender, RoutedEventArgs e)
        {
            if (onCameraClick != null)
                onCameraClick(sender, e);
        }

        private void Playback_Click(object sender, RoutedEventArgs e)
        {
            if (onPlaybackClick != null)
                onPlaybackClick(sender, e);
        }

        private void B_Search_Click(object sender, RoutedEventArgs e)
        {
            if (onSearchClick != null)
                onSearchClick(sender, e);
        }

        private void B_Setup_Click(object sender, RoutedEventArgs e)
        {
            if (onSetupClick != null)
                onSetupClick(sender, e);
        }

        private void B_LogOff_Click(object sender, RoutedEventArgs e)
        {
            if (onLogoutClick != null)
                onLogoutClick(sender, e);
        }

        private void B_Help_Click(object sender, RoutedEventArgs e)
        {
            if (this.onHelpClick != null)
                this.onHelpClick(sender, e);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (onVersionClick != null)
                onVersionClick(sender, e);
        }

        /// <summary>
        /// Unlike the other buttons, this one passes the control itself as sender, not the clicked
        /// button.
        /// </summary>
        private void B_c_Click(object sender, RoutedEventArgs e)
        {
            if (onOperatorFullClick != null)
                onOperatorFullClick(this, e);
        }

        private void B_m_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Recorder numbers are always split as two unit digits and five recorder digits, whatever
        /// GlobalCamNumbering says.
        /// </summary>
        private void txtREntry_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                short sUnitID = -1;
                int iDVRID = -1;

                int oldDvr = 0;
                // "-------" in the recorder display fails to parse, so with no recorder set any
                // non-zero entry is sent.
                if (!int.TryParse(textBox7.Text, out oldDvr))
                    oldDvr = 0;

                if (int.TryParse(this.txtREntry.Text, out iDVRID))
                {
                    if (iDVRID == 0 || iDVRID == oldDvr)
                    {
                        this.txtREntry.Text = null;
                        this.txtREntry.Visibility = Visibility.Hidden;
                        return;
                    }

                    // Padding to seven digits before splitting keeps short entries valid: "312345"
                    // becomes "0312345", giving unit 3 and recorder 12345, and "5" gives unit 0,
                    // recorder 5.
                    string strDvrID = iDVRID.ToString("D7");
                    sUnitID = short.Parse(strDvrID.Substring(0, 2));       // DVR 번호는 7자리임. 0~1 : Unit ID, 2~6 : DVR ID
                    iDVRID = int.Parse(strDvrID.Substring(2, 5));

                    if (onRecSelect != null)
                        onRecSelect(sender, ConstantManager.MoniSelectType.Number, sUnitID, iDVRID );

                    this.txtREntry.Text = null;
                    this.txtREntry.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.txtREntry.Text = null;
                    this.txtREntry.Visibility = Visibility.Hidden;
                }

            }
        }
        private void txtREntry_LostFocus(object sender, RoutedEventArgs e)
        {
                this.txtREntry.Text = null;
                this.txtREntry.Visibility = Visibility.Hidden;
        }

        private void txtREntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            string gOdd = StringCheck_Num(txtREntry.Text.ToString(), 7);
            if (txtREntry.Text.ToString() != gOdd)
            {
                txtREntry.Text = gOdd;
            }
        }

        private void btnREntry_Click(object sender, RoutedEventArgs e)
        {
            if (txtREntry.Visibility == Visibility.Hidden)
            {
                if (txtCEntry.Visibility == Visibility.Visible)
                    txtCEntry.Visibility = Visibility.Hidden;
                if (txtMEntry.Visibility == Visibility.Visible)
                    txtMEntry.Visibility = Visibility.Hidden;
                txtREntry.Visibility = Visibility.Visible;
            }
            txtREntry.Focus();
        }

        private void ExternalAppButton_Click(object sender, RoutedEventArgs e)
        {
            if (onExternalAppButtonClick != null)
                onExternalAppButtonClick(sender, e);
        }
        /// <summary>
        /// Dispatcher.Invoke is synchronous, so a caller on another thread waits until the button
        /// has been updated at Render priority.
        /// </summary>
        public void DispExternalAppButton(bool bShow, string ExtAppTitle = "", string ExtAppIconFilePath = "")
        {
            if (this.Dispatcher.CheckAccess() == true)
            {
                DispExternalAppButtonSub(bShow, ExtAppTitle, ExtAppIconFilePath);
            }
            else
            {
                Action asmhwupdate = () =>
                {
                    DispExternalAppButtonSub(bShow, ExtAppTitle, ExtAppIconFilePath);
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, asmhwupdate);
            }
        }
        /// <summary>
        /// An empty title clears the tooltip, and an empty icon path falls back to the bundled
        /// relative image.
        /// </summary>
        private void DispExternalAppButtonSub(bool bShow, string ExtAppTitle, string ExtAppIconFilePath)
        {
            if (bShow == true)
            {
                ExternalAppButton.Visibility = Visibility.Visible;
				if (ExtAppTitle.Length > 0)
                {
                    ExternalAppButton.ToolTip = ExtAppTitle;
                }
                else
                {
                    ExternalAppButton.ToolTip = null;
                }
                // Failures while creating the URI or image are only traced; the button stays
                // visible with whatever image it had before.
                try
                {
                    BitmapImage bmImage;
                    if (ExtAppIconFilePath.Length > 0)
                    {
                        bmImage = new BitmapImage(new Uri(ExtAppIconFilePath, UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        bmImage = new BitmapImage(new Uri("Images\\cont_menu_extapp.png", UriKind.Relative));
                    }
                    ExternalAppBtnImage.Source = bmImage;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("ASM970.control.GUI.IPnel.UserCtrlInfoPart.DispExternalAppButtonSub [" + ex.ToString() + "]");
                }
            }
            else
            {
                // Hidden, not Collapsed, so the button keeps its width in the right-hand stack and
                // the buttons after it do not shift.
                ExternalAppButton.Visibility = Visibility.Hidden;
                ExternalAppButton.ToolTip = null;
                ExternalAppBtnImage.Source = null;
            }
        }

        private void NDImageButton_Click(object sender, RoutedEventArgs e)
        {
            if (onNdImageConverterClick != null)
                onNdImageConverterClick(sender, e);
        }

        private void FireAlarmButton_Click(object sender, RoutedEventArgs e)
        {
            if (onFireAlarmButtonClick != null)
                onFireAlarmButtonClick(sender, e);
        }
        /// <summary>
        /// Same thread marshalling as DispExternalAppButton; the tooltip text comes from the
        /// resource strings.
        /// </summary>
        public void DispFireAlarmButton(bool bShow)
        {
            if (this.Dispatcher.CheckAccess() == true)
            {
                DispFireAlarmButtonSub(bShow);
            }
            else
            {
                Action asmhwupdate = () =>
                {
                    DispFireAlarmButtonSub(bShow);
                };

                this.Dispatcher.Invoke(DispatcherPriority.Render, asmhwupdate);
            }
        }
        /// <summary>
        /// Showing sets the tooltip and hiding clears it, so a hidden button never keeps a stale
        /// tooltip.
        /// </summary>
        private void DispFireAlarmButtonSub(bool bShow)
        {
            if (bShow == true)
            {
                FireAlarmButton.Visibility = Visibility.Visible;
                FireAlarmButton.ToolTip = Properties.Resources.msg1903;
            }
            else
            {
                FireAlarmButton.Visibility = Visibility.Hidden;
                FireAlarmButton.ToolTip = null;
            }
        }

        private void FaceMatchingButton_Click(object sender, RoutedEventArgs e)
        {
            if (onFaceMatchingButtonClick != null)
                onFaceMatchingButtonClick(sender, e);
        }
        /// <summary>
        /// Marshals onto the UI thread in the same way as the other Disp* methods before the Sub
        /// method changes visibility and tooltip.
        /// </summary>
        public void DispFaceMatchingButton(bool bShow)
        {
            if (this.Dispatcher.CheckAccess() == true)
            {
                DispFaceMatchingButtonSub(bShow);
            }
            else
            {
                Action asmhwupdate = () =>
                {
                    DispFaceMatchingButtonSub(bShow);
                };
                this.Dispatcher.Invoke(DispatcherPriority.Render, asmhwupdate);
            }
        }
        private void DispFaceMatchingButtonSub(bool bShow)
        {
            if (bShow == true)
            {
                FaceMatchingButton.Visibility = Visibility.Visible;
                FaceMatchingButton.ToolTip = Properties.Resources.msg1904;
            }
            else
            {
                FaceMatchingButton.Visibility = Visibility.Hidden;
                FaceMatchingButton.ToolTip = null;
            }
        }

        /// <summary>
        /// Reading falls back to 0 when the box text cannot be converted. A set outside 0 to 99 is
        /// ignored silently; a valid one is shown with two digits (5 becomes "05") and clears the
        /// monitor, camera and recorder selections, since they belong to the old area.
        /// </summary>
        public short AreaNumber
        {
            get
            {
                try
                {
                    return Convert.ToInt16(textBox3.Text);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                if (value <= 99 && value >= 0)
                {
                    textBox3.Text = value.ToString("00");

                    setDefaultMonitorNumber();
                    setDefaultCameraNumber();
                    setDefaultRecNumber();
                }
            }
        }

        /// <summary>
        /// Reflects only what MonitorNumber last accepted, or -1 after setDefaultMonitorNumber.
        /// </summary>
        public int MonNum
        {
            get
            {
                return monNum;
            }
        }

        /// <summary>
        /// The getter returns the display text, which may be "----". The setter parses the string
        /// and accepts 0 to 9999, showing four digits (12 becomes "0012"); values out of that range
        /// leave both the text and monNum unchanged.
        /// </summary>
        public string MonitorNumber
        {
            get
            {
                return this.textBox4.Text;
            }
            set
            {
                int mon = int.Parse(value);
                if (mon <= 9999 && mon >= 0)
                {
                    this.textBox4.Text = mon.ToString("0000");
                    monNum = mon;
                }
            }
        }

        public void setDefaultMonitorNumber()
        {
            textBox4.Text = DEFAULT_MON_NUM;
            monNum = -1;
        }

        /// <summary>
        /// Returns -1 and changes nothing when the range check fails, and 0 on success. In global
        /// numbering, unit 3 and camera 42 show as "0300042"; otherwise camera 42 shows as
        /// "0000042". A successful call also clears the recorder display and m_RecorderID, since a
        /// camera and a recorder are never selected together.
        /// </summary>
        public int setCameraNumber(short UnitID, int cameraNum)
        {
            if (GlobalCamNumbering.Equals("1") == true)
            {
                if (UnitID > 64 || UnitID < 0)
                    return -1;
                if (cameraNum > 99999 || cameraNum < 0)
                    return -1;

                textBox5.Text = UnitID.ToString("00") + cameraNum.ToString("00000"); // 7 digits. 0~1 : Unit ID, 2~6 : Cam ID
            }
            else
            {
                if (cameraNum > 9999999 || cameraNum < 0)
                    return -1;

                textBox5.Text = cameraNum.ToString("D7");
            }
            
            textBox7.Text = DEFAULT_CAM_NUM;

            m_CameraUnitID = UnitID;
            m_CameraNumber = cameraNum;
            m_RecorderID = -1;

            return 0;
        }
        
        /// <summary>
        /// Reports m_CameraUnitID, which setRecNumber also writes, so after a recorder selection
        /// the unit here is the recorder's unit.
        /// </summary>
        public void getCameraNumber(out short unitID, out int cameranum)
        {
            unitID = m_CameraUnitID;
            cameranum = m_CameraNumber;
        }
        public string getCameraNumberText
        {
            get
            {
                return textBox5.Text;
            }
        }

        /// <summary>
        /// m_CameraUnitID is left as it was; only the camera number and its display are reset.
        /// </summary>
        public void setDefaultCameraNumber()
        {
            m_CameraNumber = -1;
            this.textBox5.Text = DEFAULT_CAM_NUM;
        }

        /// <summary>
        /// True shows the maximise image and false shows the restore image; the two images are
        /// stacked in one grid cell, so exactly one is visible.
        /// </summary>
        public void setWindowMaxMinIcon(bool flag)
        {
            if (flag == true)
            {
                this.image_max.Visibility = Visibility.Visible;
                this.image_restore.Visibility = Visibility.Hidden;
                this.B_c.ToolTip = Properties.Resources.msg1430;
            }
            else
            {
                this.image_max.Visibility = Visibility.Hidden;
                this.image_restore.Visibility = Visibility.Visible;
                this.B_c.ToolTip = Properties.Resources.msg1431;
            }
        }

        /// <summary>
        /// Stop makes the timer one-shot, because AutoReset would otherwise fire it again every
        /// three seconds. Only the colour goes back to grey; the warning text stays in T_Status.
        /// </summary>
        private void InvalidTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            InvalidTimer.Stop();

            if (this.Dispatcher.CheckAccess() == true)
            {
                //이 쓰레드가 UI를 최기화할 권한을 가지고 있는지 확인한다.
                T_Status.Foreground = (Brush)this.FindResource("DarkGrayBrush");
            }
            else
            {
                //Action을 디스패처에게 대리자를 통해 전달한다.
                Action asmhwupdate = () =>
                {
                    System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fffff") + " ForegroundAction");
                    T_Status.Foreground = (Brush)this.FindResource("DarkGrayBrush");
                };
                //UI 스레드에게 처리를 요청한다.
                Dispatcher.Invoke(DispatcherPriority.Normal, asmhwupdate);
            }

            // This runs on the timer thread, not through the dispatcher, so handlers of
            // onOperatorEnableChange run on that thread here. It is paired with the true raised by
            // the Invalid cases.
            if (onOperatorEnableChange != null)
                onOperatorEnableChange(this, false);
        }

        /// <summary>
        /// Setting the value it already holds does nothing, so a second Invalid while still Invalid
        /// does not restart the three-second timer.
        /// </summary>
        public int ServerStatus
        {
            get
            {
                return m_StatusMonitor;
            }
            set
            {
                if (this.m_StatusMonitor == value)
                    return;

                switch (value)
                {
                    // Ready puts both the monitor and camera boxes back to the grey-on-black look
                    // of NumberDisplayStyle and clears the busy flag.
                    case ConstantManager.StatusMonitor.Ready:
                        this.textBox4.Background = Brushes.Black;
                        this.textBox5.Background = Brushes.Black;

                        Color mycolor = new Color();
                        ColorConverter cc = new ColorConverter();
                        mycolor = (Color)cc.ConvertFrom("#FFC7C7C7");
                        SolidColorBrush brush = new SolidColorBrush();
                        brush.Color = mycolor;
                        this.textBox4.Foreground = brush;
                        this.textBox5.Foreground = brush;

                        brush = null;
                        _camerabusy = false;
                        this.m_StatusMonitor = value;
                        break;
                    // Busy highlights only the camera box; a monitor highlight left by Monitoring
                    // stays until Ready.
                    case ConstantManager.StatusMonitor.Busy:
                        this.textBox5.Background = Brushes.Orange;
                        this.textBox5.Foreground = Brushes.Black;
                        this.m_StatusMonitor = value;
                        _camerabusy = true;
                        break;
                    case ConstantManager.StatusMonitor.Monitoring:
                        this.textBox4.Background = Brushes.Orange;
                        this.textBox4.Foreground = Brushes.Black;
                        this.m_StatusMonitor = value;
                        break;
                    // Invalid and InvalidFocus differ only in the message shown. Each turns the
                    // status orange, starts the timer and tells the host to set the operator
                    // enable state to true until the timer fires.
                    case ConstantManager.StatusMonitor.Invalid:
                        T_Status.Text = Properties.Resources.msg1106;
                        T_Status.Foreground = Brushes.Orange;
                        InvalidTimer.Start();

                        if (onOperatorEnableChange != null)
                            onOperatorEnableChange(this, true);

                        this.m_StatusMonitor = value;
                        break;

                    case ConstantManager.StatusMonitor.InvalidFocus:
                        T_Status.Text = Properties.Resources.msg1107;
                        T_Status.Foreground = Brushes.Orange;
                        InvalidTimer.Start();

                        if (onOperatorEnableChange != null)
                            onOperatorEnableChange(this, true);

                        this.m_StatusMonitor = value;
                        break;
                }
            }
        }
        
        public bool SetupEnable
        {
            get { return B_Setup.IsEnabled; }
            set { B_Setup.IsEnabled = value; }
        }

        /// <summary>
        /// The setter changes only the flag; the camera box colours are left as ServerStatus set
        /// them.
        /// </summary>
        public bool CameraBusy
        {
            get
            {
                return _camerabusy;
            }
            set
            {
                _camerabusy = value;
            }
        }

        /// <summary>
        /// Limits match the camera unit form: unit 0 to 64 and recorder 0 to 99999, shown as two
        /// plus five digits, so unit 2 and recorder 7 show as "0200007". Success clears the camera
        /// selection and display, and it returns -1 without changes when out of range.
        /// </summary>
        public int setRecNumber(short UnitID, int DVRID)
        {
            if (UnitID > 64 || UnitID < 0)
                return -1;
            if (DVRID > 99999 || DVRID < 0)
                return -1;

            textBox7.Text = UnitID.ToString("D2") + DVRID.ToString("D5");
            textBox5.Text = DEFAULT_CAM_NUM;

            m_CameraUnitID = UnitID;
            m_RecorderID = DVRID;
            m_CameraNumber = -1;

            return 0;
        }
        /// <summary>
        /// Shares m_CameraUnitID with getCameraNumber, so the unit is that of the last camera or
        /// recorder set.
        /// </summary>
        public void getRecNumber(out short UnitID, out int DVRID)
        {
            UnitID = m_CameraUnitID;
            DVRID = m_RecorderID;
        }
        /// <summary>
        /// Like setDefaultCameraNumber, this leaves m_CameraUnitID unchanged.
        /// </summary>
        public void setDefaultRecNumber()
        {
            textBox7.Text = DEFAULT_CAM_NUM;
            m_RecorderID = -1;
        }

        /// <summary>
        /// Only the Ready state gets the normal grey-on-black colours; every other state value
        /// shows the recorder box orange. A repeat of the current state returns early.
        /// </summary>
        public void DVRConnectState(short sysStateDVRConState)
        {
            if (m_DVRConnectState == sysStateDVRConState)
                return;

            if (sysStateDVRConState == ConstantManager.SysStateDVRCon.Ready)
            {
                this.textBox7.Background = Brushes.Black;
                Color mycolor = new Color();
                ColorConverter cc = new ColorConverter();
                mycolor = (Color)cc.ConvertFrom("#FFC7C7C7");
                SolidColorBrush brush = new SolidColorBrush();
                brush.Color = mycolor;
                this.textBox7.Foreground = brush;
                brush = null;
            }
            else
            {
                this.textBox7.Background = Brushes.Orange;
                this.textBox7.Foreground = Brushes.Black;
            }
            m_DVRConnectState = sysStateDVRConState;
        }
        public int RecID
        {
            get
            {
                return m_RecorderID;
            }
        }

        public bool AvailableFisheyeCropCameraControl { get; set; }

        #region IDisposable Members

        /// <summary>
        /// The null check makes a second Dispose a no-op. The handler is detached and the timer
        /// disabled before it is disposed, so no Elapsed fires into a half-torn-down control.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.InvalidTimer != null)
            {
                this.InvalidTimer.Enabled = false;
                this.InvalidTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.InvalidTimer_Elapsed);
                this.InvalidTimer.Dispose();
                this.InvalidTimer = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
