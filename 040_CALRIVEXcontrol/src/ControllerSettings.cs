/*
 * The controller's settings under HKCU SOFTWARE\Lorvolin\ASM970, read through 014 at the start:
 * the server addresses and the stored logon data (Server), the system settings (System, as 014's
 * ASM970SystemData, with the defaults and ranges of 016's system screen), the main window's place
 * (Controller\Disp, as ControllerDisp), the alarm settings (Alarm, as AlarmSettingData), the
 * external application (Application) and the first monitor's CGI port (Controller\CGIPort, a
 * setting of this start: the monitor of window i listens on it + i).
 */
using CALRIVEX.Lib.RegistryAccess;

namespace CALRIVEX.control
{
    public class ControllerSettings
    {
        public const string CGI_PORT = "CGIPort";
        public const int DEF_CGI_PORT = 50080;

        public string MainIPA;
        public string BackupIPA;
        public string LocalIPA;
        /// <summary>Auto Login: the stored logon data are used without asking</summary>
        public bool AutoLogin;
        /// <summary>the stored logon data (null where none is stored)</summary>
        public string UserID;
        public string UserPW;
        public ASM970SystemData System = new ASM970SystemData();
        public ControllerDisp Disp = new ControllerDisp();
        public bool Maximize;
        public AlarmSettingData Alarm = new AlarmSettingData();
        public bool AlarmPopup;
        public int CgiPort;
        public string ExtAppPath;
        public string ExtAppTitle;
        public string ExtAppIcon;

        public static ControllerSettings Read()
        {
            ClsRegAccess reg = new ClsRegAccess();
            string server = ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_SERVER;
            string sys = ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_SYSTEM;
            string disp = ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_CONTROLL + ClsRegAccess.STR_REG_DISP;
            string alarm = ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_ALARM;
            ControllerSettings s = new ControllerSettings();
            s.MainIPA = reg.getRegIpData(server, ClsRegAccess.STR_REG_MAINIPA);
            s.BackupIPA = reg.getRegIpData(server, ClsRegAccess.STR_REG_BACKUPIPA);
            s.LocalIPA = reg.getRegIpData(server, ClsRegAccess.STR_REG_LOCALIPA);
            s.AutoLogin = reg.getRegData(server, ClsRegAccess.GetStrAutoLogonInRegstry, (int)AutoLogon.OFF) == (int)AutoLogon.ON;
            s.UserID = reg.GetRegLogonData(server, ClsRegAccess.GetStrUserIdInRegistry);
            s.UserPW = reg.GetRegLogonData(server, ClsRegAccess.GetStrPasswordInRegistry);

            s.System.DayFormat = reg.getRegData(sys, ClsRegAccess.STR_REG_DAYFORMAT, 0, 0, 4);
            s.System.TimeFormat = reg.getRegData(sys, ClsRegAccess.STR_REG_TIMEFORMAT, 0, 0, 1);
            s.System.Language = reg.getRegData(sys, ClsRegAccess.STR_REG_LANGUAGE, 0, 0, 3);
            s.System.Monitor = reg.getRegData(sys, ClsRegAccess.STR_REG_MONITOR_CON, 1, 0, 4);
            s.System.Download = reg.getRegData(sys, ClsRegAccess.STR_REG_DOWNLOAD, 30, 5, 30);
            s.System.MonitorTree = reg.getRegData(sys, ClsRegAccess.STR_REG_MONITOR_TREE, 0, 0, 1);
            s.System.CameraTree = reg.getRegData(sys, ClsRegAccess.STR_REG_CAMERA_TREE, 0, 0, 2);
            s.System.FtpInterval = reg.getRegData(sys, ClsRegAccess.STR_REG_FTPINTERVAL, 60, 10, 720);

            s.Disp.Top = reg.getRegDataPos(disp, ClsRegAccess.STR_REG_TOP, 0);
            s.Disp.Left = reg.getRegDataPos(disp, ClsRegAccess.STR_REG_LEFT, 0);
            s.Disp.Width = reg.getRegDataPos(disp, ClsRegAccess.STR_REG_WIDTH, 1280);
            s.Disp.Height = reg.getRegDataPos(disp, ClsRegAccess.STR_REG_HEIGHT, 1024);
            s.Maximize = reg.getRegData(disp, ClsRegAccess.STR_REG_MAXIMIZE, 0, 0, 1) == 1;

            s.Alarm.BuzzerMode = reg.getRegData(alarm, ClsRegAccess.STR_REG_BUZZERMODE, (int)BuzzerMode.OFF, 0, 2);
            s.Alarm.BuzzerTime = reg.getRegData(alarm, ClsRegAccess.STR_REG_BUZZERTIME, 30);
            s.Alarm.Map = reg.getRegData(alarm, ClsRegAccess.STR_REG_MAP, (int)MapRelation.OFF, 0, 1);
            s.AlarmPopup = reg.getRegData(alarm, ClsRegAccess.STR_REG_POPUP, (int)PopupSetting.OFF, 0, 1) == (int)PopupSetting.ON;

            s.CgiPort = reg.getRegData(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_CONTROLL, CGI_PORT, DEF_CGI_PORT, 1, 65535);
            string app = ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_APPLICATION;
            s.ExtAppPath = reg.getRegIpData(app, ClsRegAccess.STR_REG_EXTAPP_FILEPATH);
            s.ExtAppTitle = reg.getRegIpData(app, ClsRegAccess.STR_REG_EXTAPP_TITLE) ?? "";
            s.ExtAppIcon = reg.getRegIpData(app, ClsRegAccess.STR_REG_EXTAPP_ICONFILEPATH) ?? "";
            return s;
        }
    }
}
