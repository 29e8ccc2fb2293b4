/*
 * Shows a panel of section buttons (System, Monitor, Performance, Alarm, Suspend, Map,
 * Application, Face, License, VisibilityEnhancement), each paired with a Border whose visibility
 * the owner sets through the *BorderVisible properties. A button click reaches SelectChange, and
 * from there MyClick, only while that button's Border is Hidden. The Suspend button also raises
 * SuspendVisibleChg before MyClick. Enabling is driven from outside, either per button through the
 * btn*IsEnabled properties or for all ten at once with SetAllBtnIsEnable.
 */
using System;
using CALRIVEX.Lib.Common;
using System.Windows;
using System.Windows.Controls;

namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// UsrSelectSeupCtrl.xaml の相互作用ロジック
    /// </summary>
    public partial class UsrSelectSeupCtrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Raised by SelectChange with the clicked Button as sender and the button's Content text
        /// as the message, so handlers tell sections apart by that text.
        /// </summary>
        public event System.EventHandler<RecvArg> MyClick;
        /// <summary>
        /// Raised only from the Suspend button, with this control as sender and the fixed message
        /// "SuspendVisible", always just before the matching MyClick.
        /// </summary>
        public event System.EventHandler<RecvArg> SuspendVisibleChg;

        /// <summary>
        /// InitializeComponent creates the buttons and borders from the XAML, and every property
        /// below dereferences them, so none may be used before the constructor returns.
        /// </summary>
        public UsrSelectSeupCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared tail of every button handler that turns the sender into a MyClick notification; a
        /// sender that is not a Button, or no subscriber, makes it a no-op.
        /// </summary>
        private void SelectChange(object sender)
        {
            Button SelectItem = sender as Button;
            if (SelectItem != null)
            {
                if (MyClick != null)
                {
                    // Content is turned into the message with ToString, so the message is the
                    // button's displayed text, and changing a label in XAML changes what listeners
                    // receive.
                    MyClick(sender, new RecvArg(new System.EventArgs(), SelectItem.Content.ToString()));
                }
            }
        }

        /// <summary>
        /// STB権限の場合、項目ボタンの制御にも使用する
        /// </summary>
        /// <param name="value"></param>
        public void SetAllBtnIsEnable(bool value)
        {
            // Sets all ten section buttons in one call; the per-button btn*IsEnabled properties
            // below can then change single buttons afterwards.
            this.btnSystem.IsEnabled = value;
            this.btnMonitor.IsEnabled = value;
            this.btnPerform.IsEnabled = value;
            this.btnAlarm.IsEnabled = value;
            this.btnSuspend.IsEnabled = value;
            this.btnMap.IsEnabled = value;
            this.btnApp.IsEnabled = value;
            this.btnFace.IsEnabled = value;
            this.btnLicense.IsEnabled = value;
            this.btnVisibilityEnhancement.IsEnabled = value;
        }

        //System
        private void btnSystem_Click(object sender, RoutedEventArgs e)
        {
            // Only a Hidden border lets the click through; while the owner keeps SystemBorder
            // Visible or Collapsed, clicks on this button raise nothing.
            if (this.SystemBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }

        //Monitor
        private void btnMonitor_Click(object sender, RoutedEventArgs e)
        {
            // Same gate as System: MonitorBorder must be Hidden for the click to reach
            // SelectChange.
            if (this.MonitorBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }

        //Performance
        private void btnPerform_Click(object sender, RoutedEventArgs e)
        {
            // Gate on PerformBorder; any other visibility swallows the click.
            if (this.PerformBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }

        //Alarm
        private void btnAlarm_Click(object sender, RoutedEventArgs e)
        {
            // Gate on AlarmBorder, same rule as the other sections.
            if (this.AlarmBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }

        //Suspend
        private void btnSuspend_Click(object sender, RoutedEventArgs e)
        {
            // Suspend is the only section with an extra notification, and that one is also gated
            // on its border being Hidden.
            if (this.SuspendBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                if (SuspendVisibleChg != null)
                {
                    // Sender here is this control, not the button; it is raised before
                    // SelectChange, so listeners always receive it ahead of MyClick.
                    SuspendVisibleChg(this, new RecvArg(new System.EventArgs(), "SuspendVisible"));
                }
                SelectChange(sender);
            }
        }

        //Map
        private void btnMap_Click(object sender, RoutedEventArgs e)
        {
            // Gate on MapBorder.
            if (this.MapBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }

        //Application
        private void btnApp_Click(object sender, RoutedEventArgs e)
        {
            // Gate on AppBorder.
            if (this.AppBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }

        //License
        private void btnLicense_Click(object sender, RoutedEventArgs e)
        {
            // Gate on LicenseBorder.
            if (this.LicenseBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }

        /*_IDOM_651_Start*/
        // Face
        private void btnFace_Click(object sender, RoutedEventArgs e)
        {
            // Gate on FaceBorder.
            if (this.FaceBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }
        /*_IDOM_651_End*/

        /*20200604 _IAIR_688 start*/
        // VisibilityEnhancement
        private void btnVisibilityEnhancement_Click(object sender, RoutedEventArgs e)
        {
            // Gate on VisibilityEnhancementBorder.
            if (VisibilityEnhancementBorder.Visibility == System.Windows.Visibility.Hidden)
            {
                SelectChange(sender);
            }
        }
        /*20200604 _IAIR_688 end*/

        //System
        public System.Windows.Visibility SysBorderVisible
        {
            // Reads and writes the Border directly with no event or check; setting Hidden lets
            // btnSystem_Click pass clicks on, while Visible or Collapsed makes it ignore them.
            get { return this.SystemBorder.Visibility; }

            set
            {
                this.SystemBorder.Visibility = value;
            }
        }

        //Monitor
        public System.Windows.Visibility MonBorderVisible
        {
            // Same pass-through for MonitorBorder; its value is what btnMonitor_Click tests.
            get { return this.MonitorBorder.Visibility; }

            set
            {
                this.MonitorBorder.Visibility = value;
            }
        }

        //Performance
        public System.Windows.Visibility PerfBorderVisible
        {
            // Pass-through for PerformBorder, tested by btnPerform_Click.
            get { return this.PerformBorder.Visibility; }

            set
            {
                this.PerformBorder.Visibility = value;
            }
        }

        //Alarm
        public System.Windows.Visibility AlmBorderVisible
        {
            // Pass-through for AlarmBorder, tested by btnAlarm_Click.
            get { return this.AlarmBorder.Visibility; }


            set
            {
                this.AlarmBorder.Visibility = value;
            }
        }

        //Suspend
        public System.Windows.Visibility SuspBorderVisible
        {
            // Setting this to Hidden is also what allows the Suspend button to raise
            // SuspendVisibleChg again.
            get { return this.SuspendBorder.Visibility; }

            set
            {
                this.SuspendBorder.Visibility = value;
            }
        }

        //Map
        public System.Windows.Visibility MapBorderVisible
        {
            // Pass-through for MapBorder, tested by btnMap_Click.
            get { return this.MapBorder.Visibility; }

            set
            {
                this.MapBorder.Visibility = value;
            }
        }

        //Application
        public System.Windows.Visibility AppBorderVisible
        {
            // Pass-through for AppBorder, tested by btnApp_Click.
            get { return this.AppBorder.Visibility; }

            set
            {
                this.AppBorder.Visibility = value;
            }
        }

        /*_IDOM_651_Start*/
        //Face
        public System.Windows.Visibility FaceBorderVisible
        {
            // Pass-through for FaceBorder, tested by btnFace_Click.
            get { return this.FaceBorder.Visibility; }

            set
            {
                this.FaceBorder.Visibility = value;
            }
        }

        /*_IDOM_651_End*/
        /*20200319 _IAIR_688 start*/

        //License
        public System.Windows.Visibility LicenseBorderVisible
        {
            // Pass-through for LicenseBorder, tested by btnLicense_Click.
            get { return this.LicenseBorder.Visibility; }

            set
            {
                this.LicenseBorder.Visibility = value;
            }
        }

        //Visibility 操作概要の拡大表示
        public System.Windows.Visibility VisibilityEnhancementBorderVisible
        {
            // Backs the gate in btnVisibilityEnhancement_Click.
            get { return this.VisibilityEnhancementBorder.Visibility; }

            set
            {
                this.VisibilityEnhancementBorder.Visibility = value;
            }
        }

        /*20200319 _IAIR_688 end*/

        //System
        public bool btnSystemIsEnabled
        {
            get
            {
                // Pass-through to the button's own IsEnabled with nothing cached, so a value set
                // by SetAllBtnIsEnable is what this returns.
                return this.btnSystem.IsEnabled;
            }
            set
            {
                this.btnSystem.IsEnabled = value;
            }
        }

        //Monitor
        public bool btnMonitorIsEnabled
        {
            get
            {
                // Same pass-through for btnMonitor.
                return this.btnMonitor.IsEnabled;
            }
            set
            {
                this.btnMonitor.IsEnabled = value;
            }
        }

        //Performance
        public bool btnPerformIsEnabled
        {
            get
            {
                return this.btnPerform.IsEnabled;
            }
            set
            {
                this.btnPerform.IsEnabled = value;
            }
        }

        //Alarm
        public bool btnAlarmIsEnabled
        {
            get
            {
                return this.btnAlarm.IsEnabled;
            }
            set
            {
                this.btnAlarm.IsEnabled = value;
            }
        }

        //Suspend
        public bool btnSuspendIsEnabled
        {
            get
            {
                // A disabled Suspend button also prevents SuspendVisibleChg from being raised.
                return this.btnSuspend.IsEnabled;
            }

            set
            {
                this.btnSuspend.IsEnabled = value;
            }
        }

        //Map
        public bool btnMapIsEnabled
        {
            get
            {
                return this.btnMap.IsEnabled;
            }

            set
            {
                this.btnMap.IsEnabled = value;
            }
        }

        //Application
        public bool btnAppIsEnabled
        {
            get
            {
                return this.btnApp.IsEnabled;
            }

            set
            {
                this.btnApp.IsEnabled = value;
            }
        }

        /*_IDOM_651_Start*/
        //Face
        public bool btnFaceIsEnabled
        {
            get
            {
                return this.btnFace.IsEnabled;
            }

            set
            {
                this.btnFace.IsEnabled = value;
            }
        }
        /*_IDOM_651_End*/
        /*20200319 _IAIR_688 start*/
        //License
        public bool btnLicenseIsEnabled
        {
            get
            {
                return this.btnLicense.IsEnabled;
            }

            set
            {
                this.btnLicense.IsEnabled = value;
            }
        }

        /// <summary>
        /// Wraps btnVisibilityEnhancement, the tenth button that SetAllBtnIsEnable also covers.
        /// </summary>
        public bool btnVisibilityEnhacementIsEnabled
        {
            get
            {
                return this.btnVisibilityEnhancement.IsEnabled;
            }
            set
            {
                this.btnVisibilityEnhancement.IsEnabled = value;
            }
        }
        /*20200319 _IAIR_688 end*/

    }
}
