/*
 * The host of 016's setup screens: its tab strip (UsrSelectSeupCtrl) shows the pane named by the
 * button pressed (the Alarm and Map buttons have no screen) and marks that button (its
 * *BorderVisible; the strip takes a click only on an unmarked button), System at the start; OK
 * submits every screen and Cancel resets them; both close the window. The screens' registry
 * changes and forced logouts are handed on to the main window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.Common;

namespace CALRIVEX.control
{
    public partial class SetupWindow : Window
    {
        /// <summary>a screen changed registry values (MyMes, or MyMesList for several)</summary>
        public event EventHandler<RecvArg> RegistryChanged;
        public event EventHandler ForceLogout;

        public SetupWindow(int userID, ClsAlarm alarm)
        {
            InitializeComponent();
            SystemPane.UserID = MonitorPane.UserID = PerformancePane.UserID = FacePane.UserID = userID;
            ApplicationPane.owner = LicensePane.owner = this;
            SuspendPane.AddAlarmList(alarm);
            EventHandler<RecvArg> changed = (s, e) => { if (RegistryChanged != null) RegistryChanged(s, e); };
            SystemPane.MySetRegistMes += changed;
            MonitorPane.MySetRegistMes += changed;
            PerformancePane.MySetRegistMes += changed;
            ApplicationPane.MySetRegistMes += changed;
            FacePane.MySetRegistMes += changed;
            VisibilityEnhancementPane.MySetRegistMes += changed;
            EventHandler logout = (s, e) => { if (ForceLogout != null) ForceLogout(s, e); };
            LicensePane.onForceLogout += logout;
            FacePane.onForceLogout += logout;
            MarkTab("System");
        }

        private void SelectSetup_MyClick(object sender, RecvArg e)
        {
            foreach (UIElement pane in Panes.Children)
            {
                pane.Visibility = ((FrameworkElement)pane).Name == e.MyMes + "Pane" ? Visibility.Visible : Visibility.Collapsed;
            }
            MarkTab(e.MyMes);
        }

        /// <summary>marks the strip's button of that name, and no other</summary>
        private void MarkTab(string name)
        {
            Func<string, Visibility> mark = button => button == name ? Visibility.Visible : Visibility.Hidden;
            SelectSetup.SysBorderVisible = mark("System");
            SelectSetup.MonBorderVisible = mark("Monitor");
            SelectSetup.PerfBorderVisible = mark("Performance");
            SelectSetup.AlmBorderVisible = mark("Alarm");
            SelectSetup.SuspBorderVisible = mark("Suspend");
            SelectSetup.MapBorderVisible = mark("Map");
            SelectSetup.AppBorderVisible = mark("Application");
            SelectSetup.FaceBorderVisible = mark("Face");
            SelectSetup.VisibilityEnhancementBorderVisible = mark("VisibilityEnhancement");
            SelectSetup.LicenseBorderVisible = mark("License");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            SystemPane.SysSubmitClick();
            MonitorPane.MonSubmitClick();
            PerformancePane.PerfSubmitClick();
            SuspendPane.SuspSubmitClick();
            ApplicationPane.AppSubmitClick();
            FacePane.FaceSubmitClick();
            VisibilityEnhancementPane.SubmitClick();
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            SystemPane.SysResetClick();
            MonitorPane.MonResetClick();
            PerformancePane.PerfResetClick();
            SuspendPane.SuspResetClick();
            ApplicationPane.AppResetClick();
            FacePane.FaceResetClick();
            VisibilityEnhancementPane.ResetClick();
            Close();
        }
    }
}
