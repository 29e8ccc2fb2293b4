/*
 * Turns clicks in a monitor control panel into public events. Each click handler checks whether
 * its event has subscribers and, if so, raises it with this panel as sender. Plain button clicks
 * wrap the routed event args in MyClickArgs. The two submit handlers read groups of checkboxes
 * into onSubmitArgs or onSubmit2Args, and the audio handlers send a ControlCode. The panel keeps
 * no state of its own, and checkbox states are read only when a submit button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.RPanel
{
    /// <summary>
    /// MonitorCtrlPanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MonitorCtrlPanel : UserControl
    {
        /// <summary>
        /// Each event starts with no subscribers, so a click whose event has none is dropped
        /// without any effect.
        /// </summary>
        public event EventHandler<MyClickArgs> MyClick = null;
        public event EventHandler<MyClickArgs> onLockBtnClick = null;
        public event EventHandler<MyClickArgs> onUnLockBtnClick = null;
        public event EventHandler<onSubmitArgs> onSubmitBtnClick = null;
        public event EventHandler<MyClickArgs> onMultiScreenClick = null;
        public event EventHandler<onSubmit2Args> onSubmit2BtnClick = null;
        public event EventHandler<ControlCode> onAudioBtnClick = null;
        public MonitorCtrlPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The original routed args are passed into MyClickArgs rather than discarded, so
        /// subscribers get the click data from the args.
        /// </summary>
        private void MonitorControl_Click(object sender, RoutedEventArgs e)
        {
            if (null != MyClick)
            {
                this.MyClick(this, new MyClickArgs(e));
            }
        }

        private void Lock_Click(object sender, RoutedEventArgs e)
        {
            if (null != onLockBtnClick)
            {
                onLockBtnClick(this, new MyClickArgs(e));
            }
        }

        private void UnLock_Click(object sender, RoutedEventArgs e)
        {
            if (null != onUnLockBtnClick)
            {
                onUnLockBtnClick(this, new MyClickArgs(e));
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing it with true counts both unchecked and
            // indeterminate boxes as false.
            bool textInfo = false, screenID = false, cameraTitle = false, timeDate = false;
            if (this.checkTextInfo.IsChecked == true)
                textInfo = true;
            if (this.checkScreenID.IsChecked == true)
                screenID = true;
            if (this.checkCamera.IsChecked == true)
                cameraTitle = true;
            if (this.checkTimeDate.IsChecked == true)
                timeDate = true;
            
            // Subscribers get the flags in the order text info, screen ID, camera title,
            // time/date, which must match the onSubmitArgs constructor's parameter order.
            if (null != onSubmitBtnClick)
            {
                onSubmitBtnClick(this, new onSubmitArgs(textInfo, screenID, cameraTitle, timeDate));
            }
        }

        private void multi_screen_button_Click(object sender, RoutedEventArgs e)
        {
            if (null != onMultiScreenClick)
            {
                onMultiScreenClick(this, new MyClickArgs(e));
            }
        }

        private void Submit2_Click(object sender, RoutedEventArgs e)
        {
            // This follows the same pattern as Submit_Click for the second checkbox group, so a
            // null (indeterminate) IsChecked also reads as false here.
            bool beforeDetermined = false, intruder = false, intruderTrack = false, objectAbandonment = false, faceDetect = false;
            if (this.checkBeforeDetermined.IsChecked == true)
                beforeDetermined = true;
            if (this.checkIntruder.IsChecked == true)
                intruder = true;
            if (this.checkIntruderTrack.IsChecked == true)
                intruderTrack = true;
            if (this.checkObjectAbandonment.IsChecked == true)
                objectAbandonment = true;
            if (this.checkFaceDetect.IsChecked == true)
                faceDetect = true;

            if (null != onSubmit2BtnClick)
            {
                // The argument order must match onSubmit2Args: before-determined, intruder,
                // intruder track, object abandonment, face detect.
                onSubmit2BtnClick(this, new onSubmit2Args(beforeDetermined, intruder, intruderTrack, objectAbandonment, faceDetect));
            }
        }

        /// <summary>
        /// Both audio buttons share onAudioBtnClick and differ only in the code they send: this
        /// handler sends 0, while Btn_Audio_On_Click sends 1.
        /// </summary>
        private void Btn_Audio_off_Click(object sender, RoutedEventArgs e)
        {
            if (null != onAudioBtnClick)
            {
                onAudioBtnClick(this, new ControlCode() { code = 0});
            }
        }

        private void Btn_Audio_On_Click(object sender, RoutedEventArgs e)
        {
            if (null != onAudioBtnClick)
            {
                onAudioBtnClick(this, new ControlCode() { code = 1 });
            }
        }

        

    }
    /// <summary>
    /// Carries no data of its own beyond the EventArgs base.
    /// </summary>
    public class onLockAndUnLockClickArgs : EventArgs
    {
        public onLockAndUnLockClickArgs() { }
    }

    /// <summary>
    /// Holds the four display checkbox values read at submit time. The setters are public, so any
    /// subscriber can change the values that later subscribers of the same event see.
    /// </summary>
    public class onSubmitArgs : EventArgs
    {
        private bool textInfo;
        private bool screenID;
        private bool cameraTitle;
        private bool timeDate;

        public bool TextInfo
        {
            get { return textInfo; }
            set { textInfo = value; }
        }
        public bool ScreenID
        {
            get { return screenID; }
            set { screenID = value; }
        }
        public bool CameraTitle
        {
            get { return cameraTitle; }
            set { cameraTitle = value; }
        }
        public bool TimeDate
        {
            get { return timeDate; }
            set { timeDate = value; }
        }
        /// <summary>
        /// Parameters map by position: ti to TextInfo, si to ScreenID, ct to CameraTitle, td to
        /// TimeDate.
        /// </summary>
        public onSubmitArgs(bool ti, bool si, bool ct, bool td)
        {
            this.TextInfo = ti;
            this.ScreenID = si;
            this.CameraTitle = ct;
            this.TimeDate = td;
        }
    }

    /// <summary>
    /// Holds the five detection checkbox values read in Submit2_Click, and it is mutable in the
    /// same way as onSubmitArgs.
    /// </summary>
    public class onSubmit2Args : EventArgs
    {
        private bool beforeDetermined;
        private bool intruder ;
        private bool intruderTrack;
        private bool objectAbandonment ;
        private bool faceDetect ;

        public bool BeforeDetermined
        {
            get { return beforeDetermined; }
            set { beforeDetermined = value; }
        }
        public bool Intruder
        {
            get { return intruder; }
            set { intruder = value; }
        }
        public bool IntruderTrack
        {
            get { return intruderTrack; }
            set { intruderTrack = value; }
        }
        public bool ObjectAbandonment
        {
            get { return objectAbandonment; }
            set { objectAbandonment = value; }
        }
        public bool FaceDetect
        {
            get { return faceDetect; }
            set { faceDetect = value; }
        }
        /// <summary>
        /// Parameter id maps to Intruder rather than to any identifier, while the other parameters
        /// map to the properties whose initials they share.
        /// </summary>
        public onSubmit2Args(bool bd, bool id, bool it, bool oa, bool fd)
        {
            this.BeforeDetermined = bd;
            this.Intruder = id;
            this.IntruderTrack = it;
            this.ObjectAbandonment = oa;
            this.FaceDetect = fd;
        }
    }
}
