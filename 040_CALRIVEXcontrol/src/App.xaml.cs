/*
 * The controller's start: the operator's program whose panels are 002-007, 015-017, 027, 031 and
 * 036. It reads the settings (014), logs on with the stored logon data where Auto Login is on, else
 * asks for them (LogonWindow), sets up the alarm list (026) from the server's XML and logs on at the
 * system server (ClsControlServer) with them, asking again with the refusal where either server
 * refuses; then it starts the operation log (038) in the writer's folder for this controller, loads
 * the cropping settings (004), checks the licences (016's chain), builds the recorder-history and
 * camera-ID tables, serves the monitors (ClsMonitorPeer), starts the CU950 keyboard, shows the main
 * window and starts one monitor per System\Monitor Enabled.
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

            // the system server (020's SX850): the operator logs on there too; its commands, alarms and the CU950 keyboard follow
            ClsAlarm alarm = new ClsAlarm();
            ClsControlServer control = new ClsControlServer(alarm);
            ClsLogon logon = null;
            string message = "";
            if (settings.AutoLogin && settings.UserID != null && settings.UserPW != null)
            {
                logon = LogOn(settings, control, settings.UserID, settings.UserPW, out message);
            }
            while (logon == null)
            {
                LogonWindow dlg = new LogonWindow(message);
                if (dlg.ShowDialog() != true)
                {
                    Shutdown();
                    return;
                }
                logon = LogOn(settings, control, dlg.User, dlg.Password, out message);
            }

            clsCtrlOpeLog.Init(logon.UserID.ToString(), logon.UserName, logon.ControllerID.ToString(), logon.ControllerName, logon.Info.UnitID.ToString());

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
            window.JoinControlServer(control);
            control.StartKeyboard(logon.Info.UnitID, logon.Info.isGlobal, logon.ControllerID, typeof(App).Assembly.GetName().Version.ToString());
            window.Show();
            peer.SetMonitorCount(settings.System.Monitor);
        }

        /// <summary>
        /// The logon at the information service, then with the alarm list set up at the system
        /// server; null, with the refusal, where either refuses.
        /// </summary>
        private static ClsLogon LogOn(ControllerSettings settings, ClsControlServer control, string user, string password, out string refusal)
        {
            ClsLogon logon = ClsLogon.LogOn(settings, ClsLogon.INFO_PORT, user, password, out refusal);
            if (logon == null)
            {
                return null;
            }
            control.AlarmList.info = logon.Info;
            control.AlarmList.setXML();
            if (control.LogOn(logon.UserName, logon.Password) != 0)
            {
                refusal = "The system server refused operator " + user + " or the password.";
                return null;
            }
            return logon;
        }
    }
}
