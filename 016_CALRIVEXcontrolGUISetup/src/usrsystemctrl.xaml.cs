/*
 * Backs a settings page for nine system options: date format, time format, language, monitor
 * screen count, the download setting, download format, FTP interval, and monitor and camera tree
 * sort order. Each option is read from the registry and only the ones the user changed are written
 * back. When the control becomes visible, each value is read, fitted to what the controls can
 * show, kept as a baseline and pushed into a radio button or combo box. Change handlers then set
 * or clear a per-option dirty flag by comparing the current choice with that baseline.
 * SysSubmitClick saves the flagged options, raising MySetRegistMes after each write, while
 * SysResetClick puts flagged controls back to their baselines. A separate button fetches resource
 * DLLs over FTP and swaps them into the en-GB folder, keeping .bak copies.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Threading;
using CALRIVEX.Lib.RegistryAccess;
using CALRIVEX.Lib.OperationLog;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.Alarm;
using System.Net;

namespace CALRIVEX.control.GUI.Setup
{
    public partial class UsrSystemCtrl : UserControl
    {
        /// <summary>
        /// Registry helper used for every settings read and write here, and for the server address
        /// that the resource download uses.
        /// </summary>
        private ClsRegAccess lRegAccess;

        /// <summary>
        /// Each _blnChg…Flg field is true while the matching control differs from its ChgBefore…
        /// baseline. The save methods and SysResetClick clear it, and the public property beside it
        /// lets the hosting page read or force it.
        /// </summary>
        bool _blnChgDayFormatFlg;

        public bool blnChgDayFormatFlg
        {
            get { return _blnChgDayFormatFlg; }
            set { _blnChgDayFormatFlg = value; }
        }

        bool _blnChgTimeFormatFlg;

        public bool blnChgTimeFormatFlg
        {
            get { return _blnChgTimeFormatFlg; }
            set { _blnChgTimeFormatFlg = value; }
        }

        bool _blnChgLanguageFlg;

        public bool blnChgLanguageFlg
        {
            get { return _blnChgLanguageFlg; }
            set { _blnChgLanguageFlg = value; }
        }

        bool _blnChgMonitorFlg;

        public bool blnChgMonitorFlg
        {
            get { return _blnChgMonitorFlg; }
            set { _blnChgMonitorFlg = value; }
        }

        bool _blnChgDownloadFlg;

        public bool blnChgDownloadFlg
        {
            get { return _blnChgDownloadFlg; }
            set { _blnChgDownloadFlg = value; }
        }

        bool _blnChgFtpIntervalFlg;

        public bool blnChgFtpIntervalFlg
        {
            get { return _blnChgFtpIntervalFlg; }
            set { _blnChgFtpIntervalFlg = value; }
        }

        bool _blnChgDownloadFormatFlg;
        
        public bool blnChgDownloadFormatFlg
        {
            get { return _blnChgDownloadFormatFlg; }
            set { _blnChgDownloadFormatFlg = value; }
        }

        bool _blnChgMonitorTreeFlg;

        public bool blnChgMonitorTreeFlg
        {
            get { return _blnChgMonitorTreeFlg; }
            set { _blnChgMonitorTreeFlg = value; }
        }

        bool _blnChgCameraTreeFlg;

        public bool blnChgCameraTreeFlg
        {
            get { return _blnChgCameraTreeFlg; }
            set { _blnChgCameraTreeFlg = value; }
        }

        public bool blnAllChgFlg
        {
            get
            {
                // Reads as the OR of all nine dirty flags, so a single pending change in any
                // option makes it true.
                return (_blnChgDayFormatFlg
                    || _blnChgTimeFormatFlg
                    || _blnChgLanguageFlg
                    || _blnChgMonitorFlg
                    || _blnChgDownloadFlg
                    || _blnChgDownloadFormatFlg
                    || _blnChgMonitorTreeFlg
                    || _blnChgCameraTreeFlg
                    || _blnChgFtpIntervalFlg);
            }
            // Assigning sets all nine flags at once. Assigning false drops every pending change
            // without touching the controls or the registry, so the controls keep showing the
            // unsaved choices.
            set
            {
                _blnChgDayFormatFlg = value;
                _blnChgTimeFormatFlg = value;
                _blnChgLanguageFlg = value;
                _blnChgMonitorFlg = value;
                _blnChgDownloadFlg = value;
                _blnChgDownloadFormatFlg = value;
                _blnChgMonitorTreeFlg = value;
                _blnChgCameraTreeFlg = value;
                _blnChgFtpIntervalFlg = value;
            }
        }

        /// <summary>
        /// Baselines hold the value last read from or written to the registry for each option, in
        /// the form the change handlers compare against. ChgBeforeLanguge holds the combo index,
        /// not the stored language code. ChgBeforeFtpInterval holds a value matched against item
        /// Tags, not the displayed text.
        /// </summary>
        private int ChgBeforeDayFormat;
        private int ChgBeforeTimeFormat;
        private int ChgBeforeLanguge;
        private int ChgBeforeMonitor;
        private int ChgBeforeDownload;
        private int ChgBeforeMonitorTree;
        private int ChgBeforeCameraTree;
        private int ChgBeforeDownloadFormat;
        private int ChgBeforeFtpInterval;

        public int UserID { get; set; }

        /// <summary>
        /// The resource DLLs are addressed by paths relative to the process's current directory,
        /// under this folder. During a download each base name also gets .bak and .new variants.
        /// </summary>
        private const string RESPATH = "en-GB\\";

        private const string MAINRES = "ASM970Controller.resources.dll";
        private const string PBRES = "ASM970Ctrl_PBPanel.resources.dll";
        private const string RPRES = "ASM970Ctrl_RPanel.resources.dll";
        private const string SPRES = "ASM970Ctrl_SPanel.resources.dll";
        private const string SRRES = "ASM970Ctrl_SRPanel.resources.dll";
        private const string SETRES = "Ctrl_Setup.resources.dll";
        private const string MONRES = "ASM970.monitor.resources.dll";
        private const string ARRES = "ASM970Ctrl_ARPanel.resources.dll";
        private const string CPRES = "ASM970Ctrl_CPanel.resources.dll";
        private const string IPRES = "ASM970Ctrl_IPanel.resources.dll";
        private const string LPRES = "ASM970Ctrl_LPanel.resources.dll";
        private const string IMGRES = "ASM970.monitor.ImageWindow.resources.dll";
        private const string FIRERES = "ASM970Ctrl_FRPanel.resources.dll";
        private const string FACERES = "ASM970.control.GUI.FMPanel.FaceMatching.resources.dll";
        private const string FACEREGRES = "PersonRegist.resources.dll";
        private const string BAK = ".bak";
        private const string NEW = ".new";
        /// <summary>
        /// Each download URL is built from FTP, then the server address read from the registry,
        /// then FTPPATH, then one of the DLL names above.
        /// </summary>
        private const string FTP = "ftp://";
        private const string FTPPATH = "/updates/asm970_custom/";

        /// <summary>
        /// Raised after each registry write made by a save method, carrying the registry value name
        /// (for example "Day Format") in RecvArg. A submit that saves several options raises it
        /// once for each.
        /// </summary>
        public event EventHandler<RecvArg> MySetRegistMes;

        /// <summary>
        /// Baselines and control states are not set here. They are filled in by
        /// UserControl_IsVisibleChanged when the control is first shown.
        /// </summary>
        public UsrSystemCtrl()
        {
            InitializeComponent();

            lRegAccess = new ClsRegAccess();

            _blnChgDayFormatFlg = false;
            _blnChgTimeFormatFlg = false;
            _blnChgLanguageFlg = false;
            _blnChgMonitorFlg = false;
            _blnChgDownloadFlg = false;
            _blnChgDownloadFormatFlg = false;
            _blnChgMonitorTreeFlg = false;
            _blnChgCameraTreeFlg = false;
            _blnChgFtpIntervalFlg = false;
        }

        /// <summary>
        /// Saves every flagged option in a fixed order. The tree log entry is written here, not
        /// inside the two tree methods, because it has to test the tree flags before
        /// opeRegMonitorTree and opeRegCameraTree clear them. One entry covers a change to either
        /// tree or to both.
        /// </summary>
        public void opeRegData()
        {
            opeRegDayFormat();
            opeRegTimeFormat();
            opeRegLanguage();
            opeRegMonitor();
            opeRegDownload();
            opeRegDownloadFormat();
            // An exception from the FTP interval save or from the tree log write is swallowed
            // here, so the two tree saves below still run.
            try
            {
                opeRegFtpInterval();
                if (_blnChgMonitorTreeFlg || _blnChgCameraTreeFlg)
                {
                    clsCtrlOpeLog.Setup.System.Write(clsCtrlOpeLog.Setup.System.OpeType.ChangeTree, false);
                }
            }
            catch
            {
                // do nothing
            }
            // The tree saves come last and run whether or not the try block above completed.
            opeRegMonitorTree();
            opeRegCameraTree();
        }

        /// <summary>
        /// Turns the checked day-format radio button into a code from 0 to 4 and saves it. The
        /// first button has no branch, so it keeps the starting 0; the same 0 results if no button
        /// is checked.
        /// </summary>
        private void opeRegDayFormat()
        {
            int nResult = 0;

            if (_blnChgDayFormatFlg == true)
            {
                if (rdBtn_DayFormat_2.IsChecked == true)
                {
                    nResult = 1;
                }
                else if (rdBtn_DayFormat_3.IsChecked == true)
                {
                    nResult = 2;
                }
                else if (rdBtn_DayFormat_4.IsChecked == true)
                {
                    nResult = 3;
                }
                else if (rdBtn_DayFormat_5.IsChecked == true)
                {
                    nResult = 4;
                }

                // The write comes first. The baseline then moves to the saved value and the flag
                // is cleared, so later change checks and resets compare against what is now
                // stored.
                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Day Format", nResult);

                ChgBeforeDayFormat = nResult;

                _blnChgDayFormatFlg = false;

                // A failed log write is ignored so that it cannot block the notification below or
                // the remaining saves in opeRegData.
                try
                {
                    clsCtrlOpeLog.Setup.System.Write(clsCtrlOpeLog.Setup.System.OpeType.DayFormat, false);
                }
                catch
                {
                    // do nothing                            
                }

                // Subscribers learn which registry value changed from the name passed in RecvArg.
                // Nothing is raised when there are no subscribers.
                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "Day Format"));
                }
            }
        }

        /// <summary>
        /// Only the 12-hour button is tested. A checked 12h button saves 1 and any other state
        /// saves 0, the two cases that chgTimeFormat can restore.
        /// </summary>
        private void opeRegTimeFormat()
        {
            int nResult = 0;

            if (_blnChgTimeFormatFlg == true)
            {
                if (rdBtn_TimeFormat_12h.IsChecked == true)
                {
                    nResult = 1;
                }

                // The registry value, the baseline and the cleared flag follow the same order as
                // in opeRegDayFormat.
                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Time Format", nResult);

                ChgBeforeTimeFormat = nResult;

                _blnChgTimeFormatFlg = false;

                try
                {
                    clsCtrlOpeLog.Setup.System.Write(clsCtrlOpeLog.Setup.System.OpeType.TimeFormat, false);
                }
                catch
                {
                    // do nothing
                }

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "Time Format"));
                }
            }
        }

        /// <summary>
        /// Saves the language combo choice. Index 2 is stored as code 3, while indexes 0 and 1 are
        /// stored unchanged, so the stored codes are 0, 1 or 3. The baseline keeps the index (2,
        /// not 3) because cmbLanguage_SelectionChanged compares indexes.
        /// </summary>
        private void opeRegLanguage()
        {
            int nResult = 0;

            if (_blnChgLanguageFlg == true)
            {
                nResult = cmbLanguage.SelectedIndex;
                if (nResult == 2)
                {
                    nResult = 3;
                }

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Language", nResult);

                // Taken from the combo again rather than from nResult, so a saved code of 3 still
                // leaves a baseline of 2.
                ChgBeforeLanguge = cmbLanguage.SelectedIndex;

                _blnChgLanguageFlg = false;

                try
                {
                    clsCtrlOpeLog.Setup.System.Write(clsCtrlOpeLog.Setup.System.OpeType.Language, false);
                }
                catch
                {
                    // do nothing
                }

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "Language"));
                }
            }
        }

        /// <summary>
        /// Saves the screen count chosen in cmbLocalMonitorScreen. The value is parsed from the
        /// combo's Text, so each item's content has to be an integer string for the save to
        /// succeed.
        /// </summary>
        private void opeRegMonitor()
        {
            int nResult = 1;

            if (_blnChgMonitorFlg == true)
            {
                nResult = int.Parse(cmbLocalMonitorScreen.Text);

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Monitor Enabled", nResult);

                ChgBeforeMonitor = nResult;

                _blnChgMonitorFlg = false;

                try
                {
                    clsCtrlOpeLog.Setup.System.Write(clsCtrlOpeLog.Setup.System.OpeType.Monitor, false);
                }
                catch
                {
                    // do nothing
                }

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "Monitor Enabled"));
                }
            }
        }

        /// <summary>
        /// Saves the download combo the same way: its displayed text is parsed as an integer and
        /// stored under Download, and the baseline takes that same number.
        /// </summary>
        private void opeRegDownload()
        {
            int nResult = 0;

            if (_blnChgDownloadFlg == true)
            {
                nResult = int.Parse(cmbDownload.Text);

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Download", nResult);

                ChgBeforeDownload = nResult;

                _blnChgDownloadFlg = false;

                try
                {
                    clsCtrlOpeLog.Setup.System.Write(clsCtrlOpeLog.Setup.System.OpeType.Download, false);
                }
                catch
                {
                    // do nothing
                }

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "Download"));
                }
            }
        }

        /// <summary>
        /// A checked MP4 button stores 1. Any other state, including the alternative button being
        /// checked, stores 0. These are the two values chgDownloadFormat restores.
        /// </summary>
        private void opeRegDownloadFormat()
        {
            int nResult = 0;

            if (_blnChgDownloadFormatFlg == true)
            {
                if (rdDownloadFormatMP4.IsChecked == true)
                {
                    nResult = 1;
                }
                else
                {
                    nResult = 0;
                }
                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "DownloadFormat", nResult);

                ChgBeforeDownloadFormat = nResult;

                _blnChgDownloadFormatFlg = false;

                try
                {
                    clsCtrlOpeLog.Setup.System.Write(clsCtrlOpeLog.Setup.System.OpeType.DownloadFormat, false);
                }
                catch
                {
                    // do nothing
                }

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "DownloadFormat"));
                }
            }
        }

        /// <summary>
        /// The interval is read from the selected item's Tag, not its displayed content. The Tag
        /// values are what reach the registry, and they are also what the load, reset and
        /// change-check code compare. This method writes no operation log entry.
        /// </summary>
        private void opeRegFtpInterval()
        {
            int nResult = 0;

            if (_blnChgFtpIntervalFlg == true)
            {
                // The cast assumes cmbFtp's items are ComboBoxItem objects and that one of them is
                // selected.
                nResult = int.Parse(((ComboBoxItem)cmbFtp.SelectedItem).Tag.ToString());

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "FtpInterval", nResult);
                ChgBeforeFtpInterval = nResult;
                _blnChgFtpIntervalFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "FtpInterval"));
                }                
            }            
        }
       
        /// <summary>
        /// Only the ID-sort button is tested. ID sort saves 1, and device sort (or no button
        /// checked) saves 0. No log is written here, because opeRegData logs tree changes before
        /// calling this.
        /// </summary>
        private void opeRegMonitorTree()
        {
            int nResult = 0;

            if (_blnChgMonitorTreeFlg == true)
            {
                if (rdMonIDSort.IsChecked == true)
                {
                    nResult = 1;
                }

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "MonitorTree Style", nResult);

                ChgBeforeMonitorTree = nResult;

                _blnChgMonitorTreeFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "MonitorTree Style"));
                }
            }
        }

        /// <summary>
        /// ID sort saves 1, title sort saves 2 and any other state (group sort) saves 0, matching
        /// chgCameraTree's cases. The registry value name is spelled "CamereTree Style" here and in
        /// the load, and the two must stay identical for the saved value to be read back.
        /// </summary>
        private void opeRegCameraTree()
        {
            int nResult = 0;

            if (_blnChgCameraTreeFlg == true)
            {
                if (rdCamIDSort.IsChecked == true)
                {
                    nResult = 1;
                }
                else if (rdCamTitleSort.IsChecked == true)
                {
                    nResult = 2;
                }

                lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "CamereTree Style", nResult);

                ChgBeforeCameraTree = nResult;

                _blnChgCameraTreeFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new RecvArg(new EventArgs(), "CamereTree Style"));
                }
            }
        }

        /// <summary>
        /// Hides the notice that btnDownload_Click shows after a successful resource swap.
        /// </summary>
        public void hideLableDownload()
        {
            this.lblDownload.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Checks the radio button for a stored day format from 0 to 4. Checking a button fires
        /// rdBtn_DayFormat_Checked, so the baseline has to hold the target value already for the
        /// flag to stay clear. A value outside 0 to 4 leaves the buttons as they are.
        /// </summary>
        private void chgDayFormat(int Format)
        {
            switch (Format)
            {
                case 0:
                    rdBtn_DayFormat_1.IsChecked = true;
                    break;

                case 1:
                    rdBtn_DayFormat_2.IsChecked = true;
                    break;

                case 2:
                    rdBtn_DayFormat_3.IsChecked = true;
                    break;

                case 3:
                    rdBtn_DayFormat_4.IsChecked = true;
                    break;

                case 4:
                    rdBtn_DayFormat_5.IsChecked = true;
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// 0 checks the 24-hour button and 1 the 12-hour button. Any other value changes nothing,
        /// and the Checked handler fires only when a button actually becomes checked.
        /// </summary>
        private void chgTimeFormat(int Format)
        {
            switch (Format)
            {
                case 0:
                    rdBtn_TimeFormat_24h.IsChecked = true;
                    break;

                case 1:
                    rdBtn_TimeFormat_12h.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// 1 selects MP4. Every other value selects the alternative button, so even an unexpected
        /// stored value leaves one choice shown.
        /// </summary>
        private void chgDownloadFormat(int Format)
        {
            if (Format == 1)
            {
                rdDownloadFormatMP4.IsChecked = true;
            }
            else
            {
                rdDownloadFormatNORLALIO.IsChecked = true;
            }
        }

        /// <summary>
        /// 0 selects device sort and 1 selects ID sort; other values leave the buttons unchanged.
        /// </summary>
        private void chgMonitorTree(int Format)
        {
            switch (Format)
            {
                case 0:
                    rdMonDeviceSort.IsChecked = true;
                    break;

                case 1:
                    rdMonIDSort.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// 0 selects group sort, 1 ID sort and 2 title sort, the same codes that opeRegCameraTree
        /// writes.
        /// </summary>
        private void chgCameraTree(int Format)
        {
            switch (Format)
            {
                case 0:
                    rdCamGroupSort.IsChecked = true;
                    break;

                case 1:
                    rdCamIDSort.IsChecked = true;
                    break;

                case 2:
                    rdCamTitleSort.IsChecked = true;
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Fires on both show and hide but loads only when the control has just become visible, so
        /// each reopening re-reads the registry. For each option, the baseline is assigned before
        /// the control is set. The Checked or SelectionChanged handler fired by that assignment
        /// then sees no difference and leaves the dirty flag false.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // These starting values are overwritten by the registry reads before they are used;
            // only the reads inside the IsVisible branch matter.
            int nChkDayFormat = 0;
            int nChkTimeFormat = 0;
            int nChkLanguage = 0;
            int nChkMonitor = 1;
            int nChkDownload = 30;            
            int nChkDownloadFormat = 0;
            int nChkMonitorTree = 0;
            int nChkCameraTree = 0;
            int nChkFtpInterval = 0;

            if (this.IsVisible == true)
            {
                //Day Format
                nChkDayFormat = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "Day Format",
                        0,
                        0,
                        4
                    );
                // The trailing getRegData arguments for this read are 0, 0 and 4, which lines up
                // with the five codes chgDayFormat handles.
                ChgBeforeDayFormat = nChkDayFormat;
                chgDayFormat(nChkDayFormat);


                //Time Format
                nChkTimeFormat = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "Time Format",
                        0,
                        0,
                        1
                    );
                ChgBeforeTimeFormat = nChkTimeFormat;
                chgTimeFormat(nChkTimeFormat);


                //Language
                nChkLanguage = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "Language",
                        0,
                        0,
                        3
                    );
                // Stored code 3 maps back to combo index 2, the reverse of opeRegLanguage. The
                // resource download button is shown as well, as happens when index 2 is picked in
                // the combo.
                if (nChkLanguage == 3)
                {
                    nChkLanguage = 2;
                    btnDownload.Visibility = Visibility.Visible;
                }
                // Baseline first, then SelectedIndex, so the SelectionChanged handler this
                // triggers compares against the freshly read value.
                ChgBeforeLanguge = nChkLanguage;
                cmbLanguage.SelectedIndex = nChkLanguage;


                //Monitor
                nChkMonitor = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "Monitor Enabled",
                        1,
                        0,
                        4
                    );
                // A stored screen count that matches no item's content is replaced by 1, and 1 is
                // written back to the registry by opeChkCmbLocalMonitorScreenItem.
                nChkMonitor = opeChkCmbLocalMonitorScreenItem(nChkMonitor);
                ChgBeforeMonitor = nChkMonitor;
                // Finds the item whose displayed content equals the value, and falls back to index
                // 0 if none does. Example: a value of 2 with items showing 1, 2 and 4 selects
                // index 1.
                int nnchk = 0;
                for (int i = 0; i < cmbLocalMonitorScreen.Items.Count; i++)
                {
                    if (((ComboBoxItem)cmbLocalMonitorScreen.Items[i]).Content.ToString().Equals(nChkMonitor.ToString()))
                    {
                        nnchk = i;
                        break;
                    }
                }
                cmbLocalMonitorScreen.SelectedIndex = nnchk;


                //Download
                nChkDownload = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "Download",
                        30,
                        5,
                        30
                    );
                // A stored download value not found among the items becomes 30 and is written
                // back. Example: a stored 45 with no item showing "45" gives 30, and the loop
                // below then selects the item showing 30.
                nChkDownload = opeChkCmbDownloadItem(nChkDownload);
                ChgBeforeDownload = nChkDownload;
                nnchk = 0;
                for (int i = 0; i < cmbDownload.Items.Count; i++)
                {
                    if (((ComboBoxItem)cmbDownload.Items[i]).Content.ToString().Equals(nChkDownload.ToString()))
                    {
                        nnchk = i;
                        break;
                    }
                }
                cmbDownload.SelectedIndex = nnchk;


                //DownloadFormat
                nChkDownloadFormat = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "DownloadFormat",
                        0,
                        0,
                        1
                    );
                // Baseline before the radio button, for the same reason as the day format.
                ChgBeforeDownloadFormat = nChkDownloadFormat;
                chgDownloadFormat(nChkDownloadFormat);
                
                //FTP
                nChkFtpInterval = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "FtpInterval",
                        60,
                        10,
                        720
                    );
                // The FTP interval is matched against item Tags. An unmatched value becomes 60 and
                // is written back, and the loop below then selects the item tagged 60.
                nChkFtpInterval = opeChkCmbFtpIntervalItem(nChkFtpInterval);
                ChgBeforeFtpInterval = nChkFtpInterval;
                nnchk = 0;
                for (int i = 0; i < cmbFtp.Items.Count; i++)
                {
                    if (((ComboBoxItem)cmbFtp.Items[i]).Tag.ToString().Equals(nChkFtpInterval.ToString()))
                    {
                        nnchk = i;
                        break;
                    }
                }
                cmbFtp.SelectedIndex = nnchk;

                //Monitor Tree Check Item
                nChkMonitorTree = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "MonitorTree Style",
                        0,
                        0,
                        1
                    );
                // Baselines for both trees are set before the radio buttons, so
                // MonitorTree_Checked and CameraTree_Checked compute false.
                ChgBeforeMonitorTree = nChkMonitorTree;
                chgMonitorTree(nChkMonitorTree);


                //Camera Tree Check Item
                nChkCameraTree = lRegAccess.getRegData
                    (
                        "SOFTWARE\\Lorvolin\\ASM970\\System",
                        "CamereTree Style",
                        0,
                        0,
                        2
                    );
                ChgBeforeCameraTree = nChkCameraTree;
                chgCameraTree(nChkCameraTree);
            }
        }

        /// <summary>
        /// Public entry point for the page's submit action; it saves every flagged option through
        /// opeRegData.
        /// </summary>
        public void SysSubmitClick()
        {
            opeRegData();
        }

        /// <summary>
        /// Restores each flagged option's control to its baseline without writing to the registry.
        /// The radio-button branches and the FTP branch clear their flags directly. The monitor and
        /// download branches rely on their SelectionChanged handlers, which clear the flag once the
        /// restored selection equals the baseline.
        /// </summary>
        public void SysResetClick()
        {
            if (_blnChgDayFormatFlg == true)
            {
                chgDayFormat(ChgBeforeDayFormat);
                _blnChgDayFormatFlg = false;
            }

            if (_blnChgTimeFormatFlg == true)
            {
                chgTimeFormat(ChgBeforeTimeFormat);
                _blnChgTimeFormatFlg = false;
            }

            if (_blnChgLanguageFlg == true)
            {
                cmbLanguage.SelectedIndex = ChgBeforeLanguge;
                _blnChgLanguageFlg = false;
            }

            // Reselects by displayed content. If no item matches the baseline, index 0 is chosen;
            // its content then differs from the baseline, so the flag stays set.
            if (_blnChgMonitorFlg == true)
            {
                Int32 nnchk = 0;
                for (int i = 0; i < cmbLocalMonitorScreen.Items.Count; i++)
                {
                    if (((ComboBoxItem)cmbLocalMonitorScreen.Items[i]).Content.ToString().Equals(ChgBeforeMonitor.ToString()))
                    {
                        nnchk = i;
                        break;
                    }
                }
                cmbLocalMonitorScreen.SelectedIndex = nnchk;
            }

            // Same approach for the download combo; the flag is left to
            // cmbDownload_SelectionChanged.
            if (_blnChgDownloadFlg == true)
            {
                Int32 nnchk = 0;
                for (int i = 0; i < cmbDownload.Items.Count; i++)
                {
                    if (((ComboBoxItem)cmbDownload.Items[i]).Content.ToString().Equals(ChgBeforeDownload.ToString()))
                    {
                        nnchk = i;
                        break;
                    }
                }
                cmbDownload.SelectedIndex = nnchk;
            }

            if (_blnChgDownloadFormatFlg == true)
            {
                chgDownloadFormat(ChgBeforeDownloadFormat);
                _blnChgDownloadFormatFlg = false;
            }

            if (_blnChgMonitorTreeFlg == true)
            {
                chgMonitorTree(ChgBeforeMonitorTree);
                _blnChgMonitorTreeFlg = false;
            }

            if (_blnChgCameraTreeFlg == true)
            {
                chgCameraTree(ChgBeforeCameraTree);
                _blnChgCameraTreeFlg = false;
            }

            // FTP items are matched by Tag, as in the load and save paths. The flag is cleared
            // here even if no Tag matched and index 0 was chosen.
            if (_blnChgFtpIntervalFlg == true)
            {
                Int32 nnchk = 0;
                for (int i = 0; i < cmbFtp.Items.Count; i++)
                {
                    if (((ComboBoxItem)cmbFtp.Items[i]).Tag.ToString().Equals(ChgBeforeFtpInterval.ToString()))
                    {
                        nnchk = i;
                        break;
                    }
                }
                cmbFtp.SelectedIndex = nnchk;
                _blnChgFtpIntervalFlg = false;
            }
        }

        /// <summary>
        /// Maps the sender to a day-format code the same way opeRegDayFormat does, then compares it
        /// with the baseline. The flag is set when the choice moves away and cleared when it
        /// returns. Example: with a baseline of 2, checking button 4 (code 3) sets the flag, and
        /// checking button 3 (code 2) clears it again.
        /// </summary>
        private void rdBtn_DayFormat_Checked(object sender, RoutedEventArgs e)
        {
            int nNowDayFormat = 0;

            RadioButton MyRdBtn = sender as RadioButton;

            if (MyRdBtn.Equals(rdBtn_DayFormat_2))
            {
                nNowDayFormat = 1;
            }
            else if (MyRdBtn.Equals(rdBtn_DayFormat_3))
            {
                nNowDayFormat = 2;
            }
            else if (MyRdBtn.Equals(rdBtn_DayFormat_4))
            {
                nNowDayFormat = 3;
            }
            else if (MyRdBtn.Equals(rdBtn_DayFormat_5))
            {
                nNowDayFormat = 4;
            }

            if (_blnChgDayFormatFlg == false && ChgBeforeDayFormat != nNowDayFormat)
            {
                _blnChgDayFormatFlg = true;
            }
            else if (_blnChgDayFormatFlg == true && ChgBeforeDayFormat == nNowDayFormat)
            {
                _blnChgDayFormatFlg = false;
            }
        }

        /// <summary>
        /// Same scheme for the time format: the 12h sender is code 1 and any other sender is 0.
        /// </summary>
        private void rdBtn_TimeFormat_Checked(object sender, RoutedEventArgs e)
        {
            int nNowTimeFormat = 0;


            RadioButton MyRdBtn = sender as RadioButton;

            if (MyRdBtn.Equals(rdBtn_TimeFormat_12h))
            {
                nNowTimeFormat = 1;
            }

            if (_blnChgTimeFormatFlg == false && ChgBeforeTimeFormat != nNowTimeFormat)
            {
                _blnChgTimeFormatFlg = true;
            }
            else if (_blnChgTimeFormatFlg == true && ChgBeforeTimeFormat == nNowTimeFormat)
            {
                _blnChgTimeFormatFlg = false;
            }
        }

        /// <summary>
        /// Compares the combo index, not the stored code, with the baseline. The resource download
        /// button is then shown only while index 2 is selected.
        /// </summary>
        private void cmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nNowLang = 0;

            ComboBox myCmbBox = sender as ComboBox;
            if (myCmbBox == null)
            {
                return;
            }

            nNowLang = myCmbBox.SelectedIndex;

            if (_blnChgLanguageFlg == false && ChgBeforeLanguge != nNowLang)
            {
                _blnChgLanguageFlg = true;
            }
            else if (_blnChgLanguageFlg == true && ChgBeforeLanguge == nNowLang)
            {
                _blnChgLanguageFlg = false;
            }

            // The button visibility is updated on every selection change, including those caused
            // by loading and reset.
            if (nNowLang == 2)
            {
                btnDownload.Visibility = Visibility.Visible;
            }
            else
            {
                btnDownload.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Compares the selected item's content, parsed as an integer, with the baseline. This also
        /// runs when UserControl_IsVisibleChanged or SysResetClick sets SelectedIndex, which is how
        /// reset clears this flag.
        /// </summary>
        private void cmbLocalMonitorScreen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox myCmbBox = sender as ComboBox;
            if (myCmbBox == null)
            {
                return;
            }

            string strNowMonitor = ((ComboBoxItem)myCmbBox.SelectedItem).Content.ToString();

            if (_blnChgMonitorFlg == false && ChgBeforeMonitor != int.Parse(strNowMonitor))
            {
                _blnChgMonitorFlg = true;
            }
            else if (_blnChgMonitorFlg == true && ChgBeforeMonitor == int.Parse(strNowMonitor))
            {
                _blnChgMonitorFlg = false;
            }
        }

        /// <summary>
        /// Same comparison for the download combo, parsing the selected item's displayed content.
        /// </summary>
        private void cmbDownload_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox myCmbBox = sender as ComboBox;
            if (myCmbBox == null)
            {
                return;
            }

            string strNowDownload = ((ComboBoxItem)myCmbBox.SelectedItem).Content.ToString();

            if (_blnChgDownloadFlg == false && ChgBeforeDownload != int.Parse(strNowDownload))
            {
                _blnChgDownloadFlg = true;
            }
            else if (_blnChgDownloadFlg == true && ChgBeforeDownload == int.Parse(strNowDownload))
            {
                _blnChgDownloadFlg = false;
            }
        }

        /// <summary>
        /// Uses the selected item's Tag, matching how opeRegFtpInterval saves the interval.
        /// </summary>
        private void cmbFtp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox myCmbBox = sender as ComboBox;
            if (myCmbBox == null)
            {
                return;
            }

            string strNowFtp = ((ComboBoxItem)myCmbBox.SelectedItem).Tag.ToString();

            if (_blnChgFtpIntervalFlg == false && ChgBeforeFtpInterval != int.Parse(strNowFtp))
            {
                _blnChgFtpIntervalFlg = true;
            }
            else if (_blnChgFtpIntervalFlg == true && ChgBeforeFtpInterval == int.Parse(strNowFtp))
            {
                _blnChgFtpIntervalFlg = false;
            }
        }

        /// <summary>
        /// Sets the flag directly from whether the choice differs from the baseline, which gives
        /// the same outcome as the two-sided tests in the other handlers. Example: with a baseline
        /// of 0, checking MP4 sets the flag and checking the other button clears it.
        /// </summary>
        private void DownloadFormat_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton MyRdBtn = sender as RadioButton;
            if (MyRdBtn == null)
            {
                return;
            }

            int nNowFmt;

            if (MyRdBtn.Equals(rdDownloadFormatMP4))
            {
                nNowFmt = 1;
            }
            else
            {
                nNowFmt = 0;
            }

            if (ChgBeforeDownloadFormat != nNowFmt)
            {
                _blnChgDownloadFormatFlg = true;
            }
            else
            {
                _blnChgDownloadFormatFlg = false;
            }
        }

        /// <summary>
        /// The ID-sort sender is code 1 and any other sender is 0. The flag is true exactly when
        /// that code differs from the baseline.
        /// </summary>
        private void MonitorTree_Checked(object sender, RoutedEventArgs e)
        {
            int nNowFmt = 0;

            RadioButton MyRdBtn = sender as RadioButton;

            if (MyRdBtn.Equals(rdMonIDSort))
            {
                nNowFmt = 1;
            }
            
            if (ChgBeforeMonitorTree != nNowFmt)
            {
                _blnChgMonitorTreeFlg = true;
            }
            else
            {
                _blnChgMonitorTreeFlg = false;
            }
        }

        /// <summary>
        /// ID sort is 1, title sort is 2 and any other sender is 0, the codes opeRegCameraTree
        /// writes. The flag follows the comparison directly.
        /// </summary>
        private void CameraTree_Checked(object sender, RoutedEventArgs e)
        {
            int nNowFmt = 0;

            RadioButton MyRdBtn = sender as RadioButton;

            if (MyRdBtn.Equals(rdCamIDSort))
            {
                nNowFmt = 1;
            }
            else if (MyRdBtn.Equals(rdCamTitleSort))
            {
                nNowFmt = 2;
            }
            if (ChgBeforeCameraTree != nNowFmt)
            {
                _blnChgCameraTreeFlg = true;
            }
            else
            {
                _blnChgCameraTreeFlg = false;
            }
        }

        private void Startup_Checked(object sender, RoutedEventArgs e)
        {

        }

        #region オペチェックコンボボックス
        // *****************************************************
        //  オペチェックコンボボックス
        // *****************************************************
        private int opeChkCmbDownloadItem(int nDownload)
        {
            // Returns the download value unchanged when some item's displayed content equals it.
            // Otherwise it stores 30 under Download and returns 30, so the registry and the combo
            // agree from then on.
            for (int i = 0; i < cmbDownload.Items.Count; i++)
            {
                if (((ComboBoxItem)cmbDownload.Items[i]).Content.ToString().Equals(nDownload.ToString()))
                {
                    return nDownload;
                }
            }
            lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Download", 30);
            return 30;
        }

        // *****************************************************
        //  オペチェックコンボボックス
        // *****************************************************
        private int opeChkCmbFtpIntervalItem(int ftpInterval)
        {
            // Same check for the FTP interval against item Tags, with 60 as the fallback. Example:
            // a stored 15 with no item tagged 15 sets the registry to 60 and returns 60.
            for (int i = 0; i < cmbFtp.Items.Count; i++)
            {
                if (((ComboBoxItem)cmbFtp.Items[i]).Tag.ToString().Equals(ftpInterval.ToString()))
                {
                    return ftpInterval;
                }
            }
            lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "FtpInterval", 60);
            return 60;
        }

        // *****************************************************
        //  オペチェックコンボボックス
        // *****************************************************
        private int opeChkCmbLocalMonitorScreenItem(int nMonitor)
        {
            // Same check for the screen count against item content, with 1 under Monitor Enabled
            // as the fallback.
            for (int i = 0; i < cmbLocalMonitorScreen.Items.Count; i++)
            {
                if (((ComboBoxItem)cmbLocalMonitorScreen.Items[i]).Content.ToString().Equals(nMonitor.ToString()))
                {
                    return nMonitor;
                }
            }
            lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\System", "Monitor Enabled", 1);
            return 1;
        }
        #endregion

        //UI共有リソース DL ここから
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the resource DLLs in the en-GB folder with copies fetched over FTP from the
            // server whose address is stored in the registry. Every file is downloaded before any
            // rename, so a failed download leaves the installed DLLs in use. Any exception is
            // shown in a message box, and the success label is not shown.
            try
            {
                // This address becomes the host part of every download URL below.
                string strSvipa = lRegAccess.getRegIpData("SOFTWARE\\Lorvolin\\ASM970\\Server", "MainIPA");

                //リソースファイル名を定義
                string pLangMain = RESPATH + MAINRES;
                // Each resource has three paths: the live file, a .bak name for the previous copy
                // after the swap, and a .new name that holds the download.
                string pLangMainBak = RESPATH + MAINRES + BAK;
                string pLangMainNew = RESPATH + MAINRES + NEW;

                string pLangPB = RESPATH + PBRES;
                string pLangPBBak = RESPATH + PBRES + BAK;
                string pLangPBNew = RESPATH + PBRES + NEW;

                string pLangR = RESPATH + RPRES;
                string pLangRBak = RESPATH + RPRES + BAK;
                string pLangRNew = RESPATH + RPRES + NEW;

                string pLangS = RESPATH + SPRES;
                string pLangSBak = RESPATH + SPRES + BAK;
                string pLangSNew = RESPATH + SPRES + NEW;

                string pLangSR = RESPATH + SRRES;
                string pLangSRBak = RESPATH + SRRES + BAK;
                string pLangSRNew = RESPATH + SRRES + NEW;

                string pLangSET = RESPATH + SETRES;
                string pLangSETBak = RESPATH + SETRES + BAK;
                string pLangSETNew = RESPATH + SETRES + NEW;
                
                string pLangMON = RESPATH + MONRES;
                string pLangMONBak = RESPATH + MONRES + BAK;
                string pLangMONNew = RESPATH + MONRES + NEW;

                string pLangAR = RESPATH + ARRES;
                string pLangARBak = RESPATH + ARRES + BAK;
                string pLangARNew = RESPATH + ARRES + NEW;

                string pLangCP = RESPATH + CPRES;
                string pLangCPBak = RESPATH + CPRES + BAK;
                string pLangCPNew = RESPATH + CPRES + NEW;

                string pLangIP = RESPATH + IPRES;
                string pLangIPBak = RESPATH + IPRES + BAK;
                string pLangIPNew = RESPATH + IPRES + NEW;

                string pLangLP = RESPATH + LPRES;
                string pLangLPBak = RESPATH + LPRES + BAK;
                string pLangLPNew = RESPATH + LPRES + NEW;

                string pLangIMG = RESPATH + IMGRES;
                string pLangIMGBak = RESPATH + IMGRES + BAK;
                string pLangIMGNew = RESPATH + IMGRES + NEW;

                string pLangFIRE = RESPATH + FIRERES;
                string pLangFIREBak = RESPATH + FIRERES + BAK;
                string pLangFIRENew = RESPATH + FIRERES + NEW;

                string pLangFACE = RESPATH + FACERES;
                string pLangFACEBak = RESPATH + FACERES + BAK;
                string pLangFACENew = RESPATH + FACERES + NEW;

                string pLangFACEREG = RESPATH + FACEREGRES;
                string pLangFACEREGBak = RESPATH + FACEREGRES + BAK;
                string pLangFACEREGNew = RESPATH + FACEREGRES + NEW;

                //New/Bakリソースファイルがあれば削除
                if (File.Exists(pLangMainNew) == true)
                {
                    // Leftover .new and .bak files are removed first. File.Move throws when its
                    // destination already exists, so an old .bak would make the swap below fail.
                    File.Delete(pLangMainNew);
                }
                if (File.Exists(pLangMainBak) == true)
                {
                    File.Delete(pLangMainBak);
                }
                if (File.Exists(pLangPBNew) == true)
                {
                    File.Delete(pLangPBNew);
                }
                if (File.Exists(pLangPBBak) == true)
                {
                    File.Delete(pLangPBBak);
                }
                if (File.Exists(pLangRNew) == true)
                {
                    File.Delete(pLangRNew);
                }
                if (File.Exists(pLangRBak) == true)
                {
                    File.Delete(pLangRBak);
                }
                if (File.Exists(pLangSNew) == true)
                {
                    File.Delete(pLangSNew);
                }
                if (File.Exists(pLangSBak) == true)
                {
                    File.Delete(pLangSBak);
                }
                if (File.Exists(pLangSRNew) == true)
                {
                    File.Delete(pLangSRNew);
                }
                if (File.Exists(pLangSRBak) == true)
                {
                    File.Delete(pLangSRBak);
                }
                if (File.Exists(pLangSETNew) == true)
                {
                    File.Delete(pLangSETNew);
                }
                if (File.Exists(pLangSETBak) == true)
                {
                    File.Delete(pLangSETBak);
                }
                if (File.Exists(pLangMONNew) == true)
                {
                    File.Delete(pLangMONNew);
                }
                if (File.Exists(pLangMONBak) == true)
                {
                    File.Delete(pLangMONBak);
                }
                if (File.Exists(pLangARNew) == true)
                {
                    File.Delete(pLangARNew);
                }
                if (File.Exists(pLangARBak) == true)
                {
                    File.Delete(pLangARBak);
                }
                if (File.Exists(pLangCPNew) == true)
                {
                    File.Delete(pLangCPNew);
                }
                if (File.Exists(pLangCPBak) == true)
                {
                    File.Delete(pLangCPBak);
                }
                if (File.Exists(pLangIPNew) == true)
                {
                    File.Delete(pLangIPNew);
                }
                if (File.Exists(pLangIPBak) == true)
                {
                    File.Delete(pLangIPBak);
                }
                if (File.Exists(pLangLPNew) == true)
                {
                    File.Delete(pLangLPNew);
                }
                if (File.Exists(pLangLPBak) == true)
                {
                    File.Delete(pLangLPBak);
                }
                if (File.Exists(pLangIMGNew) == true)
                {
                    File.Delete(pLangIMGNew);
                }
                if (File.Exists(pLangIMGBak) == true)
                {
                    File.Delete(pLangIMGBak);
                }
                if (File.Exists(pLangFIRENew) == true)
                {
                    File.Delete(pLangFIRENew);
                }
                if (File.Exists(pLangFIREBak) == true)
                {
                    File.Delete(pLangFIREBak);
                }
                if (File.Exists(pLangFACENew) == true)
                {
                    File.Delete(pLangFACENew);
                }
                if (File.Exists(pLangFACEBak) == true)
                {
                    File.Delete(pLangFACEBak);
                }
                if (File.Exists(pLangFACEREGNew) == true)
                {
                    File.Delete(pLangFACEREGNew);
                }
                if (File.Exists(pLangFACEREGBak) == true)
                {
                    File.Delete(pLangFACEREGBak);
                }

                // One client is created, given credentials once, and reused for all fifteen
                // downloads.
                WebClient myWebClient = new WebClient();

                myWebClient.Credentials = new NetworkCredential("<FTP_USER>", "<FTP_PASSWORD>");

                //FTP からリソースファイルを New という拡張子で取得
                string url = FTP + strSvipa + FTPPATH + MAINRES;
                // Each file is saved under its .new name, leaving the live file untouched until
                // every download has finished.
                myWebClient.DownloadFile(url, pLangMainNew);
                url = FTP + strSvipa + FTPPATH + PBRES;
                myWebClient.DownloadFile(url, pLangPBNew);
                url = FTP + strSvipa + FTPPATH + RPRES;
                myWebClient.DownloadFile(url, pLangRNew);
                url = FTP + strSvipa + FTPPATH + SPRES;
                myWebClient.DownloadFile(url, pLangSNew);
                url = FTP + strSvipa + FTPPATH + SRRES;
                myWebClient.DownloadFile(url, pLangSRNew);
                url = FTP + strSvipa + FTPPATH + SETRES;
                myWebClient.DownloadFile(url, pLangSETNew);
                url = FTP + strSvipa + FTPPATH + MONRES;
                myWebClient.DownloadFile(url, pLangMONNew);
                url = FTP + strSvipa + FTPPATH + ARRES;
                myWebClient.DownloadFile(url, pLangARNew);
                url = FTP + strSvipa + FTPPATH + CPRES;
                myWebClient.DownloadFile(url, pLangCPNew);
                url = FTP + strSvipa + FTPPATH + IPRES;
                myWebClient.DownloadFile(url, pLangIPNew);
                url = FTP + strSvipa + FTPPATH + LPRES;
                myWebClient.DownloadFile(url, pLangLPNew);
                url = FTP + strSvipa + FTPPATH + IMGRES;
                myWebClient.DownloadFile(url, pLangIMGNew);
                url = FTP + strSvipa + FTPPATH + FIRERES;
                myWebClient.DownloadFile(url, pLangFIRENew);
                url = FTP + strSvipa + FTPPATH + FACERES;
                myWebClient.DownloadFile(url, pLangFACENew);
                url = FTP + strSvipa + FTPPATH + FACEREGRES;
                myWebClient.DownloadFile(url, pLangFACEREGNew);

                myWebClient.Dispose();

                //現在のリソースファイルをBak名に退避し、New名を元の名前に変更して有効化
                File.Move(pLangMain, pLangMainBak);
                // For each resource, the live file is renamed to .bak and then the .new file takes
                // its name. A missing live file makes the first Move of its pair throw. Pairs
                // already swapped before such a failure remain swapped.
                File.Move(pLangMainNew, pLangMain);
                File.Move(pLangPB, pLangPBBak);
                File.Move(pLangPBNew, pLangPB);
                File.Move(pLangR, pLangRBak);
                File.Move(pLangRNew, pLangR);
                File.Move(pLangS, pLangSBak);
                File.Move(pLangSNew, pLangS);
                File.Move(pLangSR, pLangSRBak);
                File.Move(pLangSRNew, pLangSR);
                File.Move(pLangSET, pLangSETBak);
                File.Move(pLangSETNew, pLangSET);
                File.Move(pLangMON, pLangMONBak);
                File.Move(pLangMONNew, pLangMON);
                File.Move(pLangAR, pLangARBak);
                File.Move(pLangARNew, pLangAR);
                File.Move(pLangCP, pLangCPBak);
                File.Move(pLangCPNew, pLangCP);
                File.Move(pLangIP, pLangIPBak);
                File.Move(pLangIPNew, pLangIP);
                File.Move(pLangLP, pLangLPBak);
                File.Move(pLangLPNew, pLangLP);
                File.Move(pLangIMG, pLangIMGBak);
                File.Move(pLangIMGNew, pLangIMG);
                File.Move(pLangFIRE, pLangFIREBak);
                File.Move(pLangFIRENew, pLangFIRE);
                File.Move(pLangFACE, pLangFACEBak);
                File.Move(pLangFACENew, pLangFACE);
                File.Move(pLangFACEREG, pLangFACEREGBak);
                File.Move(pLangFACEREGNew, pLangFACEREG);

                // Shown only after every rename succeeds; hideLableDownload hides it again.
                this.lblDownload.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                // Failures in the address lookup, deletions, downloads or renames all end here.
                // The exception text is shown with a caption taken from the project resources.
                MessageBox.Show(ex.Message, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        //UI共有リソース DL ここまで
    }
}
