/*
 * The controller's start: the operator's program whose panels are 002-007, 015-017, 027, 031 and
 * 036. It reads the settings (014), logs on with the stored logon data where Auto Login is on, else
 * asks for them (LogonWindow), starts the operation log (038) in the writer's folder for this
 * controller, sets up the alarm list (026) from the server's XML, loads the cropping settings (004),
 * checks the licences (016's chain), builds the recorder-history and camera-ID tables, serves the
 * monitors (ClsMonitorPeer), logs on at the system server and starts the CU950 keyboard
 * (ClsControlServer), shows the main window and starts one monitor per System\Monitor Enabled.
 * The monitor program (ASM970.monitor.exe) is looked for beside the controller.
 */
using System.IO;
using System.Windows;
using CALRIVEX.control.GUI.LPanel;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.OperationLog;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.WriteLog;

namespace CALRIVEX.control
{
    public partial class App : Application
    {
        public const string MONITOR_EXE = "ASM970.monitor.exe";

        private void App_Startup(object sender, StartupEventArgs e)
        {
            ControllerSettings settings = ControllerSettings.Read();
            // the controller's log folder, recorded as the monitor records its own
            new ClsRegAccess().setRegistString(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_SYSTEM, ClsRegAccess.STR_REG_CTRLLOG_DIR,
                new LogWriteClass(LogFileName.STR_CONTROL_LOG_FILE_NAME).getToolLogDir());

            ClsLogon logon = null;
            if (settings.AutoLogin && settings.UserID != null && settings.UserPW != null)
            {
                logon = ClsLogon.LogOn(settings, ClsLogon.INFO_PORT, settings.UserID, settings.UserPW);
            }
            string message = "";
            while (logon == null)
            {
                LogonWindow dlg = new LogonWindow(message);
                if (dlg.ShowDialog() != true)
                {
                    Shutdown();
                    return;
                }
                logon = ClsLogon.LogOn(settings, ClsLogon.INFO_PORT, dlg.User, dlg.Password);
                message = "The server " + settings.MainIPA + " refused the logon.";
            }

            clsCtrlOpeLog.Init(logon.UserID.ToString(), logon.UserName, logon.ControllerID.ToString(), logon.ControllerName, logon.Info.UnitID.ToString());

            ClsAlarm alarm = new ClsAlarm();
            alarm.info = logon.Info;
            alarm.setXML();
            ClsCroppingSettings cropping = new ClsCroppingSettings();
            cropping.Load();
            ClsCroppingCommonSettings croppingCommon = new ClsCroppingCommonSettings();
            croppingCommon.Load();

            ClsMonitorPeer peer = new ClsMonitorPeer(settings, Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, MONITOR_EXE));
            peer.Logon = logon;
            peer.OpeLogFolderPath = clsOperateLogWriter.Instance.OpeLogFolderPath;
            peer.PrivacyMask = logon.Info.getPrivacyMask;
            peer.ASR500CamID = ClsServerTables.CameraIDs(logon, ClsServerTables.MODEL_ASR500);
            peer.VISVRCamID = ClsServerTables.CameraIDs(logon, ClsServerTables.MODEL_VISVR);
            peer.CroppingInfos = cropping.Infos;
            peer.CroppingCommonInfo = croppingCommon.Info;
            peer.Licence = ClsLicence.Check();
            peer.Start();

            ControllerWindow window = new ControllerWindow(settings, peer, alarm, cropping, croppingCommon, ClsServerTables.RecorderHistory(logon));
            MainWindow = window;
            window.Closed += (s, a) => Shutdown();
            // the system server (020's SX850): its logon, the panels' commands and the CU950 keyboard
            ClsControlServer control = new ClsControlServer(alarm);
            window.JoinControlServer(control);
            control.LogOn(logon.UserName, logon.Password);
            control.StartKeyboard(logon.Info.UnitID, logon.Info.isGlobal, logon.ControllerID, typeof(App).Assembly.GetName().Version.ToString());
            window.Show();
            peer.SetMonitorCount(settings.System.Monitor);
        }
    }
}
