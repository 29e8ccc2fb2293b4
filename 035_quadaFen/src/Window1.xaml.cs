/*
 * Main window of a desktop converter: the user builds a list of source files, picks an output
 * folder, frame size, audio and coupling options, and drives a hosted WinForms conversion control.
 * The constructor reads the conf folder's config and language files, falls back to a registry
 * language value, then wires up the list operator, timers and process priority. Start issues one
 * ConvertFile call. The control's OnConvertFile, OnError and OnSaveFile callbacks advance a
 * "done/total" label, and opeNextFile parses that label to rename outputs and start the next file
 * when coupling is off. opeChgEnable locks the controls during a run, and a disabled Start button
 * serves as the "running" flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using Microsoft.Win32;
using CALRIVEX.Lib.ipropsapi;
using CALRIVEX.Lib.Common;
using System.Diagnostics;

namespace quadaFen
{
    /// <summary>
    /// NDImageConverter Main Screen
    /// </summary>
    public partial class Window1 : Window, IDisposable
    {
        #region Fields
        /// <summary>
        /// Relative folder, so every config, language and log-message path below resolves against
        /// the process's current directory. The constructor refuses to start when this folder is
        /// missing.
        /// </summary>
        private const string N3RCONFDIR = @"conf/";
        /// <summary>
        /// XML config read by opeReadConfig and partly rewritten by opeWriteConfig; it holds "size"
        /// entries for the size combo and named "param" elements.
        /// </summary>
        private const string N3RCONFFILE = @"ndimageconverter.conf";
        /// <summary>
        /// Message definitions handed to the log writer in opecheckLog; if the file is absent or
        /// rejected, only an information dialog appears and startup continues.
        /// </summary>
        private const string LOGMESSAGE = @"logMessage.xml";
        private const string N3RLOGDIR = @"log";
        private const string N3RLOGFILEPRE = @"NDImageConverterLog_";
        private const string N3RLOGEXT = @".log";
        /// <summary>
        /// Compared with Equals, so only the exact text "Off" turns audio or coupling off; any
        /// other non-empty value, including "off" or "OFF", selects On.
        /// </summary>
        private const string strOff = @"Off";
        /// <summary>
        /// Serves as both the default and the upper bound for the refresh interval: a configured
        /// value from 200 to 10000 is kept, and anything outside that range, such as 150 or 20000,
        /// falls back to 10000.
        /// </summary>
        private const int DEFAULT_REFRESHINTERVAL = 10000;
        private const int MIN_REFRESHINTERVAL = 200;
        /// <summary>
        /// A configured video quality must lie within MIN_VIDEOQUALITY..MAX_VIDEOQUALITY inclusive;
        /// for example 11 or -1 becomes this default of 5, while 0 and 10 are kept.
        /// </summary>
        private const int DEFAULT_VIDEOQUALITY = 5;
        private const int MAX_VIDEOQUALITY = 10;
        private const int MIN_VIDEOQUALITY = 0;
        /// <summary>
        /// The three language files correspond to lngValue 0, 1 and 2 in the constructor, which
        /// also checks the matching menu item.
        /// </summary>
        private const string LANG_CUSTOM = @"guiwords_custom.xml";
        private const string LANG_EN = @"guiwords_en.xml";
        private const string LANG_CH = @"guiwords_cn.xml";
        /// <summary>
        /// Upper bound on the output folder path accepted by getFolderInfo: a 233-character path
        /// passes, a 234-character one is refused.
        /// </summary>
        private const int MAX_PATH_LENGTH = 233;
        private const int MAX_FILENAME_LENGTH = 255;
        /// <summary>
        /// opeAddMes drops the oldest entry once the list holds more than this many, so the message
        /// list stays at 256 lines at most.
        /// </summary>
        private const int MAX_LIST_ITEM_COUNT = 255;
        /// <summary>
        /// Milliseconds between an OnSaveFile notification and the nextTimer tick that handles it
        /// when coupling is off.
        /// </summary>
        private const double TIMER_SPAN = 100.0;
        /// <summary>
        /// Seconds retryTimer waits before opeNextFile re-issues a conversion after a retryable
        /// error code.
        /// </summary>
        private const double RETRY_TIME_SPAN = 1.0;
        /// <summary>
        /// Help file opened by Help_Excuted; the second name is used only when lngValue is 2.
        /// </summary>
        private const string strEngHelpFileName = @"NDImageConverter.chm";
        private const string strCHHelpFileName = @"NDImageConverterch.chm";
        /// <summary>
        /// Filter for the save dialog in opeRename, which limits the offered names to .mp4.
        /// </summary>
        private const string SAVE_FILE_FILTER = @"movie|*.mp4";

        /// <summary>
        /// Shared log writer, also handed to the list operator and the registry reader. Every log
        /// call checks it for null because opecheckLog runs only when the conf folder exists.
        /// </summary>
        private LogWriter norlalioMainLogWriter = null;
        /// <summary>
        /// Owner of the file table bound to dataGrid1. It is created only when the conf folder
        /// exists, so it stays null after a failed start.
        /// </summary>
        private NorlalioListOperator listOp = null;

        /// <summary>
        /// Language index: -1 until known, then 0 custom, 1 English, 2 Chinese. It is applied only
        /// in the constructor, so a change made from the menu takes effect on the next start.
        /// </summary>
        private int lngValue = -1;
        /// <summary>
        /// Process priority code from the config, 1 to 6, mapped in the constructor from RealTime
        /// (1) down to Idle (6). The default 5 means BelowNormal.
        /// </summary>
        private int Priority = 5;
        /// <summary>
        /// Full path from the config's "dir" param; the constructor loads its files into the list
        /// after attaching the error handler.
        /// </summary>
        private string confDir = null;

        // 基本パラメータ
        private int imageHeight = 0;
        /// <summary>
        /// The frame size is parsed from the size combo at Start and reused by Stop and by
        /// opeNextFile for every later file of the same run.
        /// </summary>
        private int imageWidth = 0;
        /// <summary>
        /// 1 when audio is on for the current run, otherwise 0. It is passed to each ConvertFile
        /// call and to changeNetworkMicSoundFilesExt.
        /// </summary>
        private int setAudio = 0;
        /// <summary>
        /// Suffix counter for split outputs. It is reset to 0 at Start; status 1 always increments
        /// it, and statuses 0 and 2 increment it only when it is already above zero. opeFileRename
        /// appends "_n" whenever it is above zero.
        /// </summary>
        private int separateCounter = 0;
        /// <summary>
        /// Set by OnError for non-retry errors. It decides whether a final status-2 output is
        /// renamed and kept or deleted. Start clears it, and opeNextFile clears it when ConvertFile
        /// returns 0.
        /// </summary>
        private bool errFlg = false;
        /// <summary>
        /// Message texts keyed by id from the language file. The field is null until a language
        /// file with message elements loads, and a successful start guarantees it is set.
        /// </summary>
        private Dictionary<int, string> messageDictionary = null;
        /// <summary>
        /// Caption texts keyed by word id; opeReadLangugeFile applies them to the controls, and
        /// they are handed on to the overlay window.
        /// </summary>
        private Dictionary<int, string> DispDic = null;
        /// <summary>
        /// Started by OnSaveFile when coupling is off. Its Tag carries the OnSaveFileEventArgs that
        /// nextTimer_Tick handles 100 ms later.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer nextTimer = null;
        /// <summary>
        /// Started by OnError for retryable codes; its tick stops the timer and calls opeNextFile
        /// once.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer retryTimer = null;

        /// <summary>
        /// The counter must exceed 4 before the label moves past a file, so a file is retried
        /// through five retryable errors and skipped at the sixth.
        /// </summary>
        private const int MAX_RETRY_COUNT = 4;
        private int m_RetryCount = 0;

        //サブウインドウ
        private BitmapOpe m_bitmapOpe = null;
        /// <summary>
        /// Overlay settings edited in the OverlaySetup window; at each Start the bitmap settings
        /// are sent through BitmapOperationEx before conversion.
        /// </summary>
        private TitleOpe m_titleOpe = null;

        //quadaFen_NDVC対応 フルパスの配列
        System.Collections.ArrayList changeExtFiles = null;
        #endregion

        #region destructor
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Window1()
        {
            // The finalizer only drops the overlay references; Dispose suppresses it after an
            // explicit cleanup.
            m_titleOpe = null;
            m_bitmapOpe = null;
        }
        #endregion

        #region constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Window1()
        {
            string strErrMes = null;
            // Must run first, because every named control used below, including the hosted
            // conversion control, is created here.
            this.InitializeComponent();

            System.Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this.txtVer.Content = "V" + ver.Major + "." + ver.Minor + "." + ver.Build;
            // Becomes true when a config exists but gives no valid language, so the registry value
            // is written back into the config at the end.
            bool isRegUpd = false;

            ((UserPsapi)this.windowsFormsHost1.Child).refreshInterval = DEFAULT_REFRESHINTERVAL;
            ((UserPsapi)this.windowsFormsHost1.Child).videoQuality = DEFAULT_VIDEOQUALITY;

            #region check directory
            // Every later step depends on this folder. Without it, the log writer, list operator
            // and language are skipped, and startup ends with the error dialog.
            if (Directory.Exists(N3RCONFDIR)) 
            {
                // Logging is set up before the list operator so that the writer can be handed to
                // it.
                opecheckLog();
                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(1, "quadaFen Window1");

                this.listOp = new NorlalioListOperator();
                // The grid binds to the table's DefaultView, so the sort set in opeSortAsc and the
                // reordering done by Up and Down appear directly in the grid.
                this.listOp.norlalioLogWriterInListOp = this.norlalioMainLogWriter;
                // バインディング 
                this.dataGrid1.DataContext = this.listOp.NorlalioFileOnDataGrid.DefaultView;

                #region check config & language & register
                // With a config, the language comes from its lang param; a missing or out-of-range
                // value leaves lngValue at -1, so the registry is used and its value saved.
                // Without a config, only the registry is consulted and nothing is written.
                if (File.Exists(N3RCONFDIR + N3RCONFFILE))
                {
                    opeReadConfig();
                    if (this.lngValue == -1)
                    {
                        this.opeChkASMLangReg();
                        isRegUpd = true;
                    }
                }
                else
                {
                    this.opeChkASMLangReg();
                }
                // Each language branch needs its file to exist and to load fully. Any failure sets
                // strErrMes, which leads to the shutdown path below.
                if (this.lngValue == 0)
                {
                    if (File.Exists(N3RCONFDIR + LANG_CUSTOM))
                    {
                        if (!this.opeReadLangugeFile(N3RCONFDIR + LANG_CUSTOM))
                            strErrMes = "There is no file necessary to start quadaFen. Please download quadaFen again."; // OK
                        else
                            lang_Custom.IsChecked = true;
                    }
                    else
                    {
                        strErrMes = "There is no file necessary to start quadaFen. Please download quadaFen again.";  // OK
                    }
                }
                else if (this.lngValue == 1)
                {
                    if (File.Exists(N3RCONFDIR + LANG_EN))
                    {
                        if (!this.opeReadLangugeFile(N3RCONFDIR + LANG_EN))
                            strErrMes = "There is no file necessary to start quadaFen. Please download quadaFen again."; // OK
                        else
                            lang_En.IsChecked = true;
                    }
                    else
                    {
                        strErrMes = "There is no file necessary to start quadaFen. Please download quadaFen again.";  // OK
                    }
                }
                else if (this.lngValue == 2)
                {
                    if (File.Exists(N3RCONFDIR + LANG_CH))
                    {
                        if (!this.opeReadLangugeFile(N3RCONFDIR + LANG_CH))
                            strErrMes = "There is no file necessary to start quadaFen. Please download quadaFen again."; // OK
                        else
                            lang_Ch.IsChecked = true;
                    }
                    else
                    {
                        strErrMes = "There is no file necessary to start quadaFen. Please download quadaFen again.";  // OK
                    }
                }
                else
                {
                    // Reached for -1 and for any registry value outside 0..2.
                    strErrMes = "The Setting of language is wrong."; // OK
                }
                #endregion
            }
            else
            {
                strErrMes = "There is no folder necessary to start quadaFen.Please download quadaFen again."; // OK
            }
            #endregion

            #region disp MessageBox & shutdown
            // On error a modal dialog is shown and shutdown is requested. The rest of the
            // constructor still runs, but isRegUpd is cleared so the config is not rewritten, and
            // the timers stay null.
            if (!string.IsNullOrEmpty(strErrMes))
            {
                if (isRegUpd)
                    isRegUpd = false;

                msgDialog dlg = new msgDialog(iconSelect.iconError, null, "OK", null, strErrMes); // OK
                dlg.ShowDialog();
                if (this.norlalioMainLogWriter != null)
                    this.norlalioMainLogWriter.output(2, "quadaFen Window1");
                Application.Current.Shutdown();
            }
            else
            {
                // Only a successful start attaches the list error handler, loads the configured
                // folder, enables the control's events, sets the priority and creates the timers.
                this.listOp.ErrorEvent += new EventHandler<clsMyEventArgs>(this.listOp_ErrorEvent);
                if (!string.IsNullOrEmpty(this.confDir))
                    this.listOp.setFileList(this.confDir);
                ((UserPsapi)this.windowsFormsHost1.Child).OnErrorEnable = 1;
                ((UserPsapi)this.windowsFormsHost1.Child).ProgressInterval = 10;
                ((UserPsapi)this.windowsFormsHost1.Child).OnConvertFileEnable = 1;
                ((UserPsapi)this.windowsFormsHost1.Child).OnSaveFileEnable = 1;
                // Priority holds 1 to 6 here, because opeReadConfig accepts nothing else and the
                // default is 5. The switch has no default branch.
                Process myProcess = Process.GetCurrentProcess();
                switch (this.Priority)
                {
                    case 4:
                        myProcess.PriorityClass = ProcessPriorityClass.Normal;
                        break;
                    case 1:
                        myProcess.PriorityClass = ProcessPriorityClass.RealTime;
                        break;
                    case 2:
                        myProcess.PriorityClass = ProcessPriorityClass.High;
                        break;
                    case 3:
                        myProcess.PriorityClass = ProcessPriorityClass.AboveNormal;
                        break;
                    case 5:
                        myProcess.PriorityClass = ProcessPriorityClass.BelowNormal;
                        break;
                    case 6:
                        myProcess.PriorityClass = ProcessPriorityClass.Idle;
                        break;
                }
                // Closing and disposing release only this Process object; the priority class
                // already set on the running process stays.
                myProcess.Close();
                myProcess.Dispose();
                // Both timers start stopped. OnSaveFile starts nextTimer and OnError starts
                // retryTimer, and each tick handler stops its timer first so it acts once per
                // start.
                this.nextTimer = new System.Windows.Threading.DispatcherTimer();
                this.nextTimer.Interval = TimeSpan.FromMilliseconds(TIMER_SPAN);
                this.nextTimer.Tick += new EventHandler(this.nextTimer_Tick);
                this.retryTimer = new System.Windows.Threading.DispatcherTimer();
                this.retryTimer.Interval = TimeSpan.FromSeconds(RETRY_TIME_SPAN);
                this.retryTimer.Tick += new EventHandler(retryTimer_Tick);

            }
            #endregion

            // Saves the registry-derived language so that the next start finds it in the config.
            if (isRegUpd)
                this.opeWriteConfig();

            // Overlay settings start empty each run; btnOverlaySetup_Click copies them into the
            // overlay window and back.
            this.m_titleOpe = new TitleOpe();
            this.m_bitmapOpe = new BitmapOpe();

            //quadaFen_NDVC対応 フルパスの配列作成
            this.changeExtFiles = new System.Collections.ArrayList();
            // The window and the list operator share one list instance, so the paths the operator
            // records are read back in btnStart_Click.
            if (this.listOp != null)
                this.listOp.changeExtFiles = this.changeExtFiles;

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen Window1");
        }
        #endregion

        #region private method

        #region opeChkASMLangReg
        /// <summary>
        /// ASM Language Check from Register
        /// </summary>
        private void opeChkASMLangReg()
        {
            // Reads the language index through RegAccessASM. The value is taken as is, and the
            // constructor rejects anything outside 0..2.
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen opeChkASMLangReg");

            RegAccessASM regAccess = new RegAccessASM();
            if (this.norlalioMainLogWriter != null)
                regAccess.regLogWriter = this.norlalioMainLogWriter;
            this.lngValue = regAccess.Language;

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen opeChkASMLangReg");

        }
        #endregion
        #region opeReadConfig
        /// <summary>
        /// read Config File
        /// </summary>
        private void opeReadConfig()
        {
            // Any read or parse failure is logged and ends the method, keeping whatever was set
            // before it: defaults, lngValue -1 and Priority 5 if it fails early.
            try
            {
                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(1, "quadaFen opeReadConfig");

                // read config file
#pragma warning disable 612
                using (StreamReader sr = new StreamReader(N3RCONFDIR + N3RCONFFILE, System.Text.Encoding.GetEncoding("utf-8")))
                {
                    string recvStr = sr.ReadToEnd();
                    sr.Close();

                    // The whole file is parsed as one element, so malformed XML throws at once and
                    // nothing in the UI changes.
                    System.Xml.Linq.XElement rootNode = System.Xml.Linq.XElement.Parse(recvStr);

                    // imagesize
                    IEnumerable<System.Xml.Linq.XElement> sizeNodes =
                        from n in rootNode.Descendants("size")
                        select n;
                    // The combo keeps its designed items unless the config lists at least one
                    // size.
                    if (sizeNodes.Count() > 0)
                    {
                        // add Imagesize
                        this.CmbImageSize.Items.Clear();
                    }
                    ComboBoxItem cbItem = null;
                    string id = null;
                    string sDefault = null;
                    int defaultValue = 0;
                    foreach (System.Xml.Linq.XElement value in sizeNodes)
                    {
                        cbItem = new ComboBoxItem();
                        cbItem.Style = (Style)this.FindResource("SimpleComboBoxItem");
                        cbItem.Content = value.Value;
                        this.CmbImageSize.Items.Add(cbItem);
                        cbItem = null;
                        // The default attribute must be exactly "true". The id is 1-based, so
                        // default="true" id="3" selects index 2. If several entries are marked,
                        // the last wins, and an unparsable id resets the value to 0, which selects
                        // the first item.
                        sDefault = (string)value.Attribute("default");
                        if (!string.IsNullOrEmpty(sDefault) && sDefault.Equals(@"true"))
                        {
                            id = (string)value.Attribute("id");
                            if (!string.IsNullOrEmpty(id))
                                int.TryParse(id, out defaultValue);
                        }
                    }
                    if (defaultValue > 0)
                        this.CmbImageSize.SelectedIndex = defaultValue - 1;
                    else
                        this.CmbImageSize.SelectedIndex = 0;

                    // parameter
                    string paramDir = null;
                    string paramAudio = null;
                    string paramCoupling = null;
                    string paramRefInt = null;
                    string paramQuality = null;
                    string paramLanguage = null;
                    string paramPriority = null;

                    IEnumerable<System.Xml.Linq.XElement> paramNodes =
                        from n in rootNode.Descendants("param")
                        select n;

                    // Params are matched by their name attribute. Unknown names are ignored, and a
                    // repeated name keeps its last value.
                    foreach (System.Xml.Linq.XElement value in paramNodes)
                    {
                        string name = (string)value.Attribute("name");
                        if (!string.IsNullOrEmpty(name))
                        {
                            switch (name)
                            {
                                case @"dir":
                                    // GetFullPath resolves a relative dir against the current
                                    // directory and throws on an invalid path, which skips all
                                    // remaining settings through the catch.
                                    paramDir = Path.GetFullPath(value.Value);
                                    break;
                                case @"audio":
                                    paramAudio = value.Value;
                                    break;
                                case @"coupling":
                                    paramCoupling = value.Value;
                                    break;
                                case @"refreshInterval":
                                    paramRefInt = value.Value;
                                    break;
                                case @"videoQuality":
                                    paramQuality = value.Value;
                                    break;
                                case @"lang":
                                    paramLanguage = value.Value;
                                    break;
                                case @"priority":
                                    paramPriority = value.Value;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    rootNode = null;

                    // param dir: listed once ErrorEvent is handled
                    this.confDir = paramDir;

                    // param audio
                    if (!string.IsNullOrEmpty(paramAudio))
                    {
                        // A missing audio param defaults to On, and only the exact strOff text
                        // selects Off; coupling below follows the same rule.
                        if (paramAudio.Equals(strOff))
                            this.AudioOff.IsChecked = true;
                        else
                            this.AudioOn.IsChecked = true;
                    }
                    else
                    {
                        this.AudioOn.IsChecked = true;
                    }

                    // param coupling
                    if (!string.IsNullOrEmpty(paramCoupling))
                    {
                        if (paramCoupling.Equals(strOff))
                            this.CouplingOff.IsChecked = true;
                        else
                            this.CouplingOn.IsChecked = true;
                    }
                    else
                    {
                        this.CouplingOn.IsChecked = true;
                    }

                    // param refreshInterval
                    if (!string.IsNullOrEmpty(paramRefInt))
                    {
                        // "5000" is used as is, while "100", "20000" or "abc" all fall back to
                        // 10000.
                        int refInt = 0;
                        if (int.TryParse(paramRefInt, out refInt))
                        {
                            if (MIN_REFRESHINTERVAL <= refInt && refInt <= DEFAULT_REFRESHINTERVAL)
                                ((UserPsapi)this.windowsFormsHost1.Child).refreshInterval = refInt;
                            else
                                ((UserPsapi)this.windowsFormsHost1.Child).refreshInterval = DEFAULT_REFRESHINTERVAL;
                        }
                        else
                        {
                            ((UserPsapi)this.windowsFormsHost1.Child).refreshInterval = DEFAULT_REFRESHINTERVAL;
                        }
                    }
                    else
                    {
                        ((UserPsapi)this.windowsFormsHost1.Child).refreshInterval = DEFAULT_REFRESHINTERVAL;
                    }

                    // param videoQuality
                    if (!string.IsNullOrEmpty(paramQuality))
                    {
                        int quality = 0;
                        // Quality accepts 0 to 10; for example "7" is kept and "12" or "x" become
                        // 5.
                        if (int.TryParse(paramQuality, out quality))
                        {
                            if (MIN_VIDEOQUALITY <= quality && quality <= MAX_VIDEOQUALITY)
                                ((UserPsapi)this.windowsFormsHost1.Child).videoQuality = quality;
                            else
                                ((UserPsapi)this.windowsFormsHost1.Child).videoQuality = DEFAULT_VIDEOQUALITY;
                        }
                        else
                        {
                            ((UserPsapi)this.windowsFormsHost1.Child).videoQuality = DEFAULT_VIDEOQUALITY;
                        }
                    }
                    else
                    {
                        ((UserPsapi)this.windowsFormsHost1.Child).videoQuality = DEFAULT_VIDEOQUALITY;
                    }

                    // param language
                    if (!string.IsNullOrEmpty(paramLanguage))
                    {
                        // The config language must parse to 0, 1 or 2; otherwise lngValue stays -1
                        // and the constructor turns to the registry.
                        int lang = -1;
                        if (int.TryParse(paramLanguage, out lang) && 0 <= lang && lang <= 2)
                            this.lngValue = lang;
                    }

                    // param priority
                    if (!string.IsNullOrEmpty(paramPriority))
                    {
                        // Priority values outside 1..6 are ignored, leaving the default 5.
                        int rPriority = -1;
                        if (int.TryParse(paramPriority, out rPriority) && 1 <= rPriority && rPriority <= 6)
                            this.Priority = rPriority;
                    }
                }
#pragma warning restore 612
            }
            catch (Exception ex)
            {
                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(ex.Message, ex.StackTrace);
            }
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen opeReadConfig");
        }
        #endregion
        #region opecheckLog
        /// <summary>
        /// ログの取得機能に関する事前処理
        /// </summary>
        private void opecheckLog()
        {
            // The writer is created before any check, so later log calls find it non-null even
            // when the message file is missing or invalid; those cases only show an information
            // dialog.
            string strErrMes = null;
            try
            {
                this.norlalioMainLogWriter = new LogWriter();
                if (!System.IO.File.Exists(N3RCONFDIR + LOGMESSAGE))
                {
                    // メッセージ定義ファイルの初期化に失敗しました。
                    strErrMes = "There is no file necessary to output the log.Please download quadaFen again."; // OK
                    msgDialog dlg = new msgDialog(iconSelect.iconInfomation, null, "OK", null, strErrMes); // OK
                    dlg.ShowDialog();
                }
                else
                {
                    if (this.norlalioMainLogWriter != null)
                    {
                        if (this.norlalioMainLogWriter.setLogMessage(N3RCONFDIR + LOGMESSAGE) == false)
                        {
                            // メッセージ定義ファイルの初期化に失敗しました。
                            strErrMes = "A file necessary to output the log is wrong.Please download quadaFen again."; // OK
                            msgDialog dlg = new msgDialog(iconSelect.iconInfomation, null, "OK", null, strErrMes); // OK
                            dlg.ShowDialog();
                        }
                    }
                }

                // The log folder comes from the N3RLOGDIR environment variable, not from the
                // constant of the same name. If the variable is unset, CreateDirectory throws, and
                // the catch skips the hidden-attribute step.
                string strLogDir = System.Environment.GetEnvironmentVariable("N3RLOGDIR");
                if (!System.IO.Directory.Exists(strLogDir))
                {
                    System.IO.Directory.CreateDirectory(strLogDir);
                }
                else
                {
                    // Despite its name, this holds the paths of every .log file in the folder and
                    // its subfolders.
                    string[] directoryNames = System.IO.Directory.GetFiles(strLogDir, "*" + N3RLOGEXT, System.IO.SearchOption.AllDirectories);
                    // Files whose names end with today's two-digit day plus ".log" are deleted,
                    // unless they end with today's full yyyyMMdd plus ".log". Names ending in a
                    // date from an earlier month with the same day are removed, and today's file
                    // stays.
                    string backupLogHeaderToDelete = DateTime.Now.Date.ToString("dd", System.Globalization.CultureInfo.InvariantCulture) + N3RLOGEXT;
                    string backupLogHeaderNoDelete = DateTime.Now.Date.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + N3RLOGEXT;
                    for (int i = 0; i < directoryNames.Length; i++)
                    {
                        string logFileFullName = directoryNames[i];
                        if (logFileFullName.EndsWith(backupLogHeaderToDelete) && (false == logFileFullName.EndsWith(backupLogHeaderNoDelete)))
                        {
                            System.IO.File.Delete(logFileFullName);
                        }
                    }
                }
                // The folder is hidden only when its attributes are exactly Directory; a folder
                // that also has any other flag, such as ReadOnly, is left unchanged.
                System.IO.FileAttributes attriLog = System.IO.File.GetAttributes(strLogDir);
                if ((attriLog == System.IO.FileAttributes.Directory) && ((attriLog & System.IO.FileAttributes.Hidden) != System.IO.FileAttributes.Hidden))
                {
                    System.IO.File.SetAttributes(strLogDir, attriLog | System.IO.FileAttributes.Hidden);
                }
            }
            catch (Exception ex)
            {
                // Failures here go only to the trace output with a timestamp, not to the log
                // writer.
                System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + " [Error]ExceptionMessage" + ex.Message);
            }
        }
        #endregion

        #region opeReadLangugeFile

        /// <summary>
        /// 言語ファイルの情報を設定する
        /// </summary>
        /// <param name="fileName">言語読み込みファイル</param>
        /// <returns>true:成功 false:失敗</returns>
        private bool opeReadLangugeFile(string fileName)
        {
            // Returns true only when all word ids are numeric and lie in 1..count, and when at
            // least one message exists with distinct numeric ids. Any exception returns false.
            bool rtn = false;
            try
            {
                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(1, @"quadaFen opeReadLangugeFile FileName[" + fileName + @"]");


                //読込みデータChk

                using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding("utf-8")))
                {
                    string recvStr = sr.ReadToEnd();
                    sr.Close();

                    System.Xml.Linq.XElement rootNode = System.Xml.Linq.XElement.Parse(recvStr);

                    //attribute
                    string lang = rootNode.FirstAttribute.Value;
                    if (!string.IsNullOrEmpty(lang))
                    {
                        // CreateSpecificCulture throws on an unknown name, which also rejects the
                        // file. The UI culture is then copied from the calling thread's culture.
                        System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
                        System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    }

                    //word
                    IEnumerable<System.Xml.Linq.XElement> rootCnt =
                        from n in rootNode.Descendants("word")
                        select n;

                    // DispDic is replaced, not merged, and a repeated id keeps its last text.
                    this.DispDic = new Dictionary<int, string>();
                    int cnt = 0;
                    foreach (System.Xml.Linq.XElement value in rootCnt)
                    {
                        int keyId = 0;
                        string id = (string)value.Attribute("id");
                        string word = value.Value;
                        // A non-numeric id stops reading, so cnt falls short of the element count,
                        // and neither captions nor messages are applied.
                        if (!int.TryParse(id, out keyId))
                        {
                            break;
                        }
                        DispDic[keyId] = word;
                        cnt = cnt + 1;
                    }
                    if (cnt == rootCnt.Count())
                    {
                        int[] cntWord = new int[cnt];
                        for (int i = 0; i < cnt; i++)
                        {
                            cntWord[i] = 0;
                        }
                        // 設定
                        foreach (int value in this.DispDic.Keys)
                        {
                            // Ids must lie in 1..cnt. With 32 words, an id of 33 indexes past
                            // cntWord and throws, and the catch returns false, although captions
                            // handled earlier in the loop are already set.
                            cntWord[value - 1] = cntWord[value - 1] + 1;
                            switch (value)
                            {
                                case 1:             // title
                                    {
                                        this.Title = this.DispDic[value];
                                        break;
                                    }
                                case 2:             // menu_file
                                    {
                                        this.FileMenu.Header = this.DispDic[value];
                                        break;
                                    }
                                case 4:             // menu_lang
                                    {
                                        this.LangMenu.Header = this.DispDic[value];
                                        break;
                                    }
                                case 5:             // menu_lang_eng
                                    {
                                        this.lang_En.Header = this.DispDic[value];
                                        break;
                                    }
                                case 6:             // menu_lang_ch
                                    {
                                        this.lang_Ch.Header = this.DispDic[value];
                                        break;
                                    }
                                case 7:             // menu_lang_cus
                                    {
                                        this.lang_Custom.Header = this.DispDic[value];
                                        break;
                                    }
                                case 8:             // menu_end
                                    {
                                        this.ExitMenu.Header = this.DispDic[value];
                                        break;
                                    }
                                case 9:             // menu_help
                                    {
                                        this.HelpMenu.Header = this.DispDic[value];
                                        break;
                                    }
                                case 10:            // note_title
                                    {
                                        this.lbl1.Content = this.DispDic[value];
                                        break;
                                    }
                                case 11:            // column_fileName
                                    {
                                        this.columnFile.Header = this.DispDic[value];
                                        break;
                                    }
                                case 12:            // column_location
                                    {
                                        this.columnLoc.Header = this.DispDic[value];
                                        break;
                                    }
                                case 13:            // outpath_title
                                    {
                                        this.lblOutput.Content = this.DispDic[value];
                                        break;
                                    }
                                case 14:            // format_label
                                    {
                                        this.lblFormat.Content = this.DispDic[value];
                                        break;
                                    }
                                case 15:            // imageSizeTitle
                                    {
                                        this.lblImageSize.Content = this.DispDic[value];
                                        break;
                                    }
                                case 16:            // audio
                                    {
                                        this.lblAudio.Content = this.DispDic[value];
                                        break;
                                    }

                                case 17:            // audio_on
                                    {
                                        this.AudioOn.Content = this.DispDic[value];
                                        break;
                                    }
                                case 18:            // audio_off
                                    {
                                        this.AudioOff.Content = this.DispDic[value];
                                        break;
                                    }
                                case 19:            // fileCoupling
                                    {
                                        this.lblFileCoupling.Content = this.DispDic[value];
                                        break;
                                    }
                                case 20:            // on
                                    {
                                        this.CouplingOn.Content = this.DispDic[value];
                                        break;
                                    }
                                case 21:            // off
                                    {
                                        this.CouplingOff.Content = this.DispDic[value];
                                        break;
                                    }
                                case 22:            // progress_label
                                    {
                                        this.lblProgress.Content = this.DispDic[value];
                                        break;
                                    }
                                case 23:            // button_add
                                    {
                                        this.btnAdd.Content = this.DispDic[value];
                                        break;
                                    }
                                case 24:            // button_delete
                                    {
                                        this.btnDelete.Content = this.DispDic[value];
                                        break;
                                    }
                                case 25:            // button_up
                                    {
                                        this.btnUp.Content = this.DispDic[value];
                                        break;
                                    }
                                case 26:            // button_down
                                    {
                                        this.btnDown.Content = this.DispDic[value];
                                        break;
                                    }
                                case 27:            // button_select
                                    {
                                        this.btnSelect.Content = this.DispDic[value];
                                        break;
                                    }
                                case 28:            // button_start
                                    {
                                        this.btnStart.Content = this.DispDic[value];
                                        break;
                                    }
                                case 29:            // button_stop
                                    {
                                        this.btnStop.Content = this.DispDic[value];
                                        break;
                                    }
                                case 30:            // completed
                                    {
                                        this.lblCompleted.Content = this.DispDic[value];
                                        break;
                                    }
                                case 31:            // overlay_title
                                    {
                                        lblOverlaySetup.Content = DispDic[value];
                                        break;
                                    }

                                case 32:            // overlay_button
                                    {
                                        btnOverlaySetup.Content = DispDic[value];
                                        break;
                                    }

                                // Ids with no control here, such as 3, stay in DispDic but change
                                // nothing on screen.
                                default:
                                    {
                                        break;
                                    }
                            }
                        }

                        // message
                        IEnumerable<System.Xml.Linq.XElement> rootMes =
                            from n in rootNode.Descendants("message")
                            select n;

                        // With no message elements, messageDictionary keeps its previous value,
                        // null on first load, and the method returns false.
                        if (rootMes.Count() > 0)
                        {
                            this.messageDictionary = new Dictionary<int, string>();
                            foreach (System.Xml.Linq.XElement value in rootMes)
                            {
                                int keyId = 0;
                                string id = (string)value.Attribute("id");
                                string word = value.Value;
                                if (!int.TryParse(id, out keyId))
                                {
                                    break;
                                }
                                this.messageDictionary[keyId] = word;
                            }
                            // Duplicate message ids collapse in the dictionary, so the key count
                            // falls below the element count and the file is rejected.
                            if (messageDictionary.Keys.Count == rootMes.Count())
                                rtn = true;
                        }
                    }
                    rootCnt = null;
                    rootNode = null;
                }
            }
            catch (Exception ex)
            {
                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(ex.Message, ex.StackTrace);
                rtn = false;
            }
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, @"quadaFen opeReadLangugeFile retuen[" + rtn.ToString() + @"]");
            return rtn;
        }

        #endregion
        #region opeWriteConfig
        /// <summary>
        /// Write Config File
        /// </summary>
        private void opeWriteConfig()
        {
            // Rewrites only the lang entry inside the root's "parameter" child, keeps the rest of
            // the file, and saves it back in place.
            try
            {
                bool flg = false;
                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(1, "quadaFen opeWriteConfig");

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With no resolver, external resources referenced by the file are not fetched
                // while loading.
                doc.XmlResolver = null;
#pragma warning disable 612
                doc.Load(N3RCONFDIR + N3RCONFFILE);
#pragma warning restore 612
                // If the root has no "parameter" element, nothing is written.
                System.Xml.XmlNode rootNode = doc.DocumentElement.SelectSingleNode(@"parameter");
                if (rootNode == null)
                {
                    if (this.norlalioMainLogWriter != null)
                      this.norlalioMainLogWriter.output(2, "quadaFen opeWriteConfig");
                    return;
                }
                System.Collections.IEnumerator enumerator = rootNode.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    System.Xml.XmlNode xn = (System.Xml.XmlNode)enumerator.Current;
                    // Each child's first attribute is compared, so the name attribute must come
                    // first. A child without attributes throws, and the whole write is abandoned
                    // through the catch.
                    if (xn.Attributes[0].Value.Equals(@"lang"))
                    {
                        flg = true;
                        xn.InnerText = this.lngValue.ToString();
                        break;
                    }
                }
                // A missing lang entry is appended as a param element named "lang" with the index
                // as its text.
                if (!flg)
                {
                    System.Xml.XmlElement element = doc.CreateElement("param");
                    element.SetAttribute("name", "lang");
                    element.AppendChild(doc.CreateTextNode(this.lngValue.ToString()));
                    rootNode.AppendChild(element);
                }

                doc.Save(N3RCONFDIR + N3RCONFFILE);

            }
            catch (Exception ex)
            {
                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(ex.Message, ex.StackTrace);
            }
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen opeWriteConfig");
        }
        #endregion
        #region Dispose
        /// <summary>
        /// dispose the allocated resources
        /// </summary>
        public void Dispose()
        {
            // The hosted control is disposed and detached first, then the list operator. The log
            // writer is dropped last, so later log calls, such as the one at the end of
            // Window_Closed, are skipped.
            this.windowsFormsHost1.Child.Dispose();
            this.windowsFormsHost1.Child = null;
            if (this.listOp != null)
                this.listOp.Dispose();

            if (this.norlalioMainLogWriter != null)
            {
                this.norlalioMainLogWriter.deleteLogMessage();
                this.norlalioMainLogWriter = null;
            }
            // Prevents the finalizer from running after this explicit cleanup.
            GC.SuppressFinalize(this);
        }
        #endregion
        #region opeAddMes
        /// <summary>
        /// Add ErrorMessage
        /// </summary>
        /// <param name="message">メッセージ</param>
        private void opeAddMes(string message)
        {
            // Callers may run on any thread. Off the UI thread, the method re-enters itself
            // through a synchronous Dispatcher.Invoke.
            if (this.Dispatcher.CheckAccess())
            {
                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(1, @"quadaFen opeAddMes message[" + message + @"]");

                if (!string.IsNullOrEmpty(message))
                {
                    // The newest line goes to the top. When more than 255 items exist, the one at
                    // index 255 is removed first, so a full list goes from 256 to 255 items and
                    // back to 256 after the insert.
                    if (this.msgList.Items.Count > MAX_LIST_ITEM_COUNT)
                    {
                        // 255以上は削除
                        this.msgList.Items.RemoveAt(MAX_LIST_ITEM_COUNT);
                    }
                    TextBox txtBox = new TextBox();
                    // Each line is prefixed with the local time as HH:mm:ss.
                    string disp = DateTime.Now.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    txtBox.Text = disp + @" " + message;
                    txtBox.IsReadOnly = true;
                    txtBox.IsTabStop = false;
                    txtBox.Background = System.Windows.Media.Brushes.Black;
                    txtBox.Foreground = System.Windows.Media.Brushes.White;
                    txtBox.BorderBrush = System.Windows.Media.Brushes.Black;
                    this.msgList.Items.Insert(0, txtBox);
                    disp = null;
                    txtBox = null;
                }

                if (this.norlalioMainLogWriter != null)
                  this.norlalioMainLogWriter.output(2, @"quadaFen opeAddMes message");
            }
            else
            {
                //デリゲートの作成
                this.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        this.opeAddMes(message);
                    }
                    ));
            }
        }
        #endregion

        #region btnAdd_Click

        /// <summary>
        /// btnAdd_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen btnAdd_Click");

            // Add receives the hosted WinForms control. The list is then re-sorted by file name,
            // and Add is disabled once the table reaches NorlalioFileMaxCount rows.
            this.listOp.Add(this.windowsFormsHost1.Child);
            this.opeSortAsc();
            if (this.listOp.NorlalioFileOnDataGrid.Rows.Count == NorlalioListOperator.NorlalioFileMaxCount)
            {
                this.btnAdd.IsEnabled = false;
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen btnAdd_Click");
        }

        #endregion
        #region btnDelete_Click
        /// <summary>
        /// btnDelete_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen btnDelete_Click");

            // The loop always takes the first selected item and relies on Delete removing that row
            // from the selection. An item that is not a DataRowView ends the loop.
            while (this.dataGrid1.SelectedItems.Count > 0)
            {
                System.Data.DataRowView dr = this.dataGrid1.SelectedItems[0] as System.Data.DataRowView;
                if (dr != null)
                    this.listOp.Delete(dr.Row);
                else
                    break;
            }
            this.opeSortAsc();
            // Deleting below the maximum re-enables Add if a full list had disabled it.
            if (this.listOp.NorlalioFileOnDataGrid.Rows.Count < NorlalioListOperator.NorlalioFileMaxCount && !this.btnAdd.IsEnabled)
            {
                this.btnAdd.IsEnabled = true;
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen btnDelete_Click");
        }
        #endregion

        #region opeSortAsc
        /// <summary>
        /// ソートを行う
        /// </summary>
        private void opeSortAsc()
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen opeSortAsc");

            // Ascending FileName order. Up and Down clear this sort again so the table's manual
            // order shows.
            this.listOp.NorlalioFileOnDataGrid.DefaultView.Sort = "FileName ASC";

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen opeSortAsc");
        }

        #endregion
        #region btnUp_Click

        /// <summary>
        /// btnUp_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen btnUp_Click");

            // Up needs exactly one selected row that is not the first. After the move, the view's
            // sort and the column's sort arrow are cleared so the table order shows, and the
            // selection follows the row one place up.
            if (this.dataGrid1.SelectedItems.Count == 1 && this.dataGrid1.SelectedIndex > 0)
            {
                this.listOp.Up(this.dataGrid1.SelectedIndex);
                this.listOp.NorlalioFileOnDataGrid.DefaultView.Sort = null;
                this.columnFile.SortDirection = null;

                --this.dataGrid1.SelectedIndex;
            }
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen btnUp_Click");
        }
        #endregion

        #region btnDown_Click

        /// <summary>
        /// btnDown_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen btnDown_Click");

            // Down needs exactly one selected row that is not the last, and otherwise mirrors Up,
            // moving the selection one place down.
            if (this.dataGrid1.SelectedItems.Count == 1
                && this.dataGrid1.SelectedIndex < this.listOp.NorlalioFileOnDataGrid.Rows.Count - 1)
            {
                this.listOp.Down(this.dataGrid1.SelectedIndex);
                this.listOp.NorlalioFileOnDataGrid.DefaultView.Sort = null;
                this.columnFile.SortDirection = null;

                ++this.dataGrid1.SelectedIndex;
            }
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen btnDown_Click");
        }
        #endregion

        #region btnSelect_Click

        /// <summary>
        /// btnSelect_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen btnSelect_Click");

            // getFolderInfo returns null after a cancel or a refused folder, so the previous
            // output path stays.
            string folderPath = this.getFolderInfo();
            if (!string.IsNullOrEmpty(folderPath))
            {
                this.txtOutput.Text = folderPath;
            }
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen btnSelect_Click");
        }
        #endregion
        #region getFolderInfo
        /// <summary>
        /// フォルダ選択ダイアログボックスをオープンし、選択したフォルダ名を設定する
        /// </summary>
        /// <returns>選択したフォルダ名を返す。None：取得できず</returns>
        private string getFolderInfo()
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen getFolderInfo");

            string strTmp = null;
            string strErrMes = null;
            string strBtnMes = null;
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            // Message 14 becomes the dialog's description when it exists.
            if (this.messageDictionary.ContainsKey(14))
            {
                dlg.Description = this.messageDictionary[14];
            }
            dlg.ShowNewFolderButton = false;

            if (dlg.ShowDialog(this.windowsFormsHost1.Child) == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // A trailing backslash is trimmed, so "D:\Out\" becomes "D:\Out" before the
                    // root check.
                    if (dlg.SelectedPath.EndsWith(@"\"))
                    {
                        strTmp = dlg.SelectedPath.Remove(dlg.SelectedPath.Length - 1);
                    }
                    else
                    {
                        strTmp = dlg.SelectedPath;
                    }
                    string pathName = System.IO.Path.GetPathRoot(strTmp);
                    // A root starting with a backslash, as a UNC share path has, is refused with
                    // message 3 and a button text from message 11. The dialog appears only when
                    // both texts exist, and null is returned either way.
                    if (pathName.StartsWith("\\"))
                    {
                        if (this.messageDictionary.ContainsKey(3))
                        {
                            strErrMes = this.messageDictionary[3];// NG
                        }
                        if (this.messageDictionary.ContainsKey(11))
                        {
                            strBtnMes = this.messageDictionary[11];
                        }
                        if (!string.IsNullOrEmpty(strErrMes) && !string.IsNullOrEmpty(strBtnMes))
                        {
                            msgDialog dialog = new msgDialog(iconSelect.iconError, null, strBtnMes, null, strErrMes);
                            dialog.Owner = this;
                            dialog.ShowDialog();
                        }
                        strTmp = null;
                        if (this.norlalioMainLogWriter != null)
                            this.norlalioMainLogWriter.output(2, "quadaFen getFolderInfo result[" + strTmp + "]");

                        dlg.Dispose();
                        dlg = null;
                        return strTmp;
                    }

                    System.IO.DriveInfo drv = new System.IO.DriveInfo(pathName);
                    // Mapped network drives are refused in the same way as UNC paths.
                    if (drv.DriveType == System.IO.DriveType.Network)
                    {
                        if (this.messageDictionary.ContainsKey(3))
                        {
                            strErrMes = this.messageDictionary[3];// NG
                        }
                        if (this.messageDictionary.ContainsKey(11))
                        {
                            strBtnMes = this.messageDictionary[11];
                        }
                        if (!string.IsNullOrEmpty(strErrMes) && !string.IsNullOrEmpty(strBtnMes))
                        {
                            msgDialog dialog = new msgDialog(iconSelect.iconError, null, strBtnMes, null, strErrMes);
                            dialog.Owner = this;
                            dialog.ShowDialog();
                        }
                        strTmp = null;

                        if (this.norlalioMainLogWriter != null)
                            this.norlalioMainLogWriter.output(2, "quadaFen getFolderInfo result[" + strTmp + "]");

                        dlg.Dispose();
                        dlg = null;
                        return strTmp;
                    }

                    System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(strTmp);

                    // For an existing folder, the first access rule naming the owner decides: a
                    // Deny rule covering WriteData refuses the folder, and any other rule accepts
                    // it.
                    if (info.Exists)
                    {
                        System.Security.AccessControl.DirectorySecurity secu = info.GetAccessControl();

                        // The owner and the rules, including inherited ones, are resolved as
                        // NTAccount names so they can be compared directly.
                        System.Security.Principal.NTAccount owner = (System.Security.Principal.NTAccount)secu.GetOwner(typeof(System.Security.Principal.NTAccount));
                        System.Security.AccessControl.AuthorizationRuleCollection ares = secu.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));
                        foreach (System.Security.AccessControl.FileSystemAccessRule acs in ares)
                        {
                            if (owner.Equals(acs.IdentityReference))
                            {
                                if (acs.AccessControlType == System.Security.AccessControl.AccessControlType.Deny
                                    && (acs.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData)
                                       == System.Security.AccessControl.FileSystemRights.WriteData)
                                {
                                    if (this.messageDictionary.ContainsKey(3))
                                    {
                                        strErrMes = this.messageDictionary[3];// NG
                                    }
                                    if (this.messageDictionary.ContainsKey(11))
                                    {
                                        strBtnMes = this.messageDictionary[11];
                                    }
                                    if (!string.IsNullOrEmpty(strErrMes) && !string.IsNullOrEmpty(strBtnMes))
                                    {
                                        msgDialog dialog = new msgDialog(iconSelect.iconError, null, strBtnMes, null, strErrMes);
                                        dialog.Owner = this;
                                        dialog.ShowDialog();
                                    }
                                    strTmp = null;

                                    if (this.norlalioMainLogWriter != null)
                                        this.norlalioMainLogWriter.output(2, "quadaFen getFolderInfo result[" + strTmp + "]");

                                    dlg.Dispose();
                                    dlg = null;
                                    return strTmp;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A folder that no longer exists is refused with the same messages.
                        if (this.messageDictionary.ContainsKey(3))
                        {
                            strErrMes = this.messageDictionary[3];// NG
                        }
                        if (this.messageDictionary.ContainsKey(11))
                        {
                            strBtnMes = this.messageDictionary[11];
                        }
                        if (!string.IsNullOrEmpty(strErrMes) && !string.IsNullOrEmpty(strBtnMes))
                        {
                            msgDialog dialog = new msgDialog(iconSelect.iconError, null, strBtnMes, null, strErrMes);
                            dialog.Owner = this;
                            dialog.ShowDialog();
                        }
                        strTmp = null;

                        if (this.norlalioMainLogWriter != null)
                            this.norlalioMainLogWriter.output(2, "quadaFen getFolderInfo result[" + strTmp + "]");
                        dlg.Dispose();
                        dlg = null;
                        return strTmp;
                    }

                    // Length is checked last and only for folders that passed the earlier tests.
                    if (strTmp.Length > MAX_PATH_LENGTH)
                    {
                        // NG
                        if (this.messageDictionary.ContainsKey(3))
                        {
                            strErrMes = this.messageDictionary[3];
                        }
                        if (this.messageDictionary.ContainsKey(11))
                        {
                            strBtnMes = this.messageDictionary[11];
                        }
                        if (!string.IsNullOrEmpty(strErrMes) && !string.IsNullOrEmpty(strBtnMes))
                        {
                            msgDialog dialog = new msgDialog(iconSelect.iconError, null, strBtnMes, null, strErrMes);
                            dialog.Owner = this;
                            dialog.ShowDialog();
                        }
                        strTmp = null;
                        if (this.norlalioMainLogWriter != null)
                            this.norlalioMainLogWriter.output(2, "quadaFen getFolderInfo result[" + strTmp + "]");

                        dlg.Dispose();
                        dlg = null;
                        return strTmp;
                    }
                }
                catch (Exception ex)
                {
                    // An exception during the checks, for example while reading access rules,
                    // yields null and a log entry but no dialog.
                    if (!string.IsNullOrEmpty(strTmp))
                        strTmp = null;

                    if (this.norlalioMainLogWriter != null)
                        this.norlalioMainLogWriter.output(ex.Message, ex.StackTrace);
                }
            }
            dlg.Dispose();

            if (this.norlalioMainLogWriter != null)
                this.norlalioMainLogWriter.output(2, "quadaFen getFolderInfo result[" + strTmp + "]");
            dlg.Dispose();
            dlg = null;

            return strTmp;
        }

        #endregion
        #region btnStart_Click

        /// <summary>
        /// btnStart_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen btnStart_Click");

            try
            {
                // Operation log entry for the start click. Failures are swallowed so they never
                // block a start.
                CALRIVEX.Lib.OperationLog.clsNDConvOpeLog.Mp4Convert.Other.Write(CALRIVEX.Lib.OperationLog.clsNDConvOpeLog.Mp4Convert.Other.OpeType.clickStart, false);
            }
            catch
            {
            }

            string urlName;
            int width = 0;
            int height = 0;
            // サイズを画面下部のものに
            int CombID = this.CmbImageSize.SelectedIndex;
            // The size text must be "width*height", for example "1280*720", which gives 1280 and
            // 720. Any other format silently does nothing.
            ComboBoxItem item = this.CmbImageSize.Items[CombID] as ComboBoxItem;
            if (item != null)
            {

                string[] strItem = item.Content.ToString().Split('*');
                if (strItem.Length == 2)
                {
                    if (int.TryParse(strItem[0], out width))
                    {
                        imageWidth = width;
                        if (int.TryParse(strItem[1], out height))
                        {
                            imageHeight = height;
                            // An empty list shows message 16, and a missing output folder shows
                            // message 15.
                            if (this.listOp.NorlalioFileOnDataGrid.Rows.Count > 0)
                            {
                                if (!string.IsNullOrEmpty(this.txtOutput.Text))
                                {
                                    // The output folder plus "\" plus the first file name in the
                                    // sorted view must not exceed 255 characters; a longer
                                    // combination returns without any message.
                                    if ((this.txtOutput.Text + @"\" + this.listOp.NorlalioFileOnDataGrid.DefaultView[0]["FileName"].ToString()).Length <= 255)
                                    {
                                        // With coupling on, the whole list goes into one
                                        // ConvertFile call. With coupling off, only the first file
                                        // is passed, and opeNextFile feeds the rest one at a time.
                                        if (this.CouplingOn.IsChecked == true)
                                        {
                                            urlName = this.listOp.getFileList();
                                        }
                                        else
                                        {
                                            urlName = this.listOp.getFileList(0);
                                        }

                                        // formatId is the 1-based position in the format combo, so
                                        // the first entry sends 1.
                                        int formatId = this.CmbFormat.SelectedIndex + 1;
                                        this.setAudio = 0;
                                        if (this.AudioOn.IsChecked == true)
                                        {
                                            this.setAudio = 1;
                                        }

                                        // changeNetworkMicSoundFilesExt returns 0 on success or
                                        // the 1-based row number of the file that failed. On
                                        // success, each path recorded in changeExtFiles is shown
                                        // as message 25 followed by its file name.
                                        if (!string.IsNullOrEmpty(urlName))
                                        {
                                            //quadaFen_NDVC対応 フルパスの配列作成
                                            int checkRet = this.listOp.changeNetworkMicSoundFilesExt(this.setAudio);
                                            if (checkRet == 0)
                                            {
                                                //quadaFen_NDVC対応 リネームログを出す
                                                foreach(string changedFile in this.changeExtFiles){
                                                    string strfilelist = null;
                                                    if (this.messageDictionary.ContainsKey(25))
                                                    {// OK
                                                        strfilelist = this.messageDictionary[25];
                                                    }
                                                    string fileName = Path.GetFileName(changedFile);
                                                    if (!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(strfilelist))
                                                    {
                                                        strfilelist += fileName;
                                                        this.opeAddMes(strfilelist);
                                                    }
                                                }

                                                // load Opereation
                                                if (((UserPsapi)this.windowsFormsHost1.Child).BitmapOperationEx(this.m_bitmapOpe.id, this.m_bitmapOpe.command, 
                                                        this.m_bitmapOpe.fileName, this.m_bitmapOpe.xPosition, this.m_bitmapOpe.yPosition,
                                                        this.m_bitmapOpe.maskColor, this.m_bitmapOpe.transparency) != 0)
                                                {
                                                    // The overlay bitmap settings are applied before
                                                    // conversion. A nonzero return only adds message 22,
                                                    // and the conversion still goes ahead.
                                                    this.opeAddMes(this.messageDictionary[22]);
                                                }

                                                // Command 1 starts the conversion here, and
                                                // btnStop_Click sends 0. The folder is passed with a
                                                // trailing backslash.
                                                int iRet = ((UserPsapi)this.windowsFormsHost1.Child).ConvertFile(1, this.txtOutput.Text + @"\", urlName, formatId, this.imageWidth, this.imageHeight, this.setAudio);
                                                if (this.norlalioMainLogWriter != null)
                                                    this.norlalioMainLogWriter.output(3, "ConvertFile Command[1] fileName[" + this.txtOutput.Text + @"\] fileList[" + urlName + "] format[" + formatId.ToString() + "] lwidth[" + width.ToString() + "] lheight[" + height.ToString() + "] Audio[" + this.setAudio.ToString() + "] splitInterval[0] refreshInterval[" + ((UserPsapi)this.windowsFormsHost1.Child).refreshInterval.ToString() + "] videoQuality[" + ((UserPsapi)this.windowsFormsHost1.Child).videoQuality.ToString() + "] result[" + iRet.ToString() + "]");

                                                // The label is reset to "0/N", for example "0/3",
                                                // before the result is checked. OnConvertFile,
                                                // OnError and opeNextFile parse and advance it as
                                                // the run's progress counter.
                                                this.lblFileComp.Content = @"0/" + this.listOp.NorlalioFileOnDataGrid.Rows.Count.ToString();
                                                // Only a zero return resets progress, the counters
                                                // and the error flag, and locks the controls for the
                                                // run; on failure they stay enabled.
                                                if (iRet == 0)
                                                {
                                                    this.pgbFile.Value = 0;
                                                    this.separateCounter = 0;
                                                    this.errFlg = false;
                                                    this.lblFileComp.Visibility = Visibility.Visible;
                                                    this.opeChgEnable(false);
                                                }
                                            }
                                            else
                                            {
                                                // If the extension change fails, it is rolled back,
                                                // and message 5 plus the failing file's name is
                                                // shown. A checkRet of 2 reads Rows[1], the table's
                                                // second row.
                                                this.listOp.restoreNetworkMicSoundFilesExt();

                                                string errdata = null;
                                                if (this.messageDictionary.ContainsKey(5))
                                                {// OK
                                                    errdata = this.messageDictionary[5];
                                                }
                                                string filePri = this.listOp.NorlalioFileOnDataGrid.Rows[checkRet - 1]["FileName"] as string;
                                                if (!string.IsNullOrEmpty(filePri) && !string.IsNullOrEmpty(errdata))
                                                {
                                                    errdata += filePri;
                                                    this.opeAddMes(errdata);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //出力先が未指定です。
                                    string strErrMes = null;
                                    string strBtnMes = null;
                                    // Message 15 and button text 11 are shown only when both
                                    // exist.
                                    if (this.messageDictionary.ContainsKey(15))
                                    {
                                        // OK
                                        strErrMes = this.messageDictionary[15];
                                    }
                                    if (this.messageDictionary.ContainsKey(11))
                                    {
                                        strBtnMes = this.messageDictionary[11];
                                    }
                                    if (!string.IsNullOrEmpty(strErrMes) && !string.IsNullOrEmpty(strBtnMes))
                                    {
                                        msgDialog dialog = new msgDialog(iconSelect.iconInfomation, null, strBtnMes, null, strErrMes);
                                        dialog.Owner = this;
                                        dialog.ShowDialog();
                                    }
                                }
                            }
                            else
                            {
                                //ファイル一覧が空です。
                                string strErrMes = null;
                                string strBtnMes = null;
                                // Message 16 reports an empty list, again only when both texts
                                // exist.
                                if (this.messageDictionary.ContainsKey(16))
                                {
                                    // OK
                                    strErrMes = this.messageDictionary[16];
                                }
                                if (this.messageDictionary.ContainsKey(11))
                                {
                                    strBtnMes = this.messageDictionary[11];
                                }
                                if (!string.IsNullOrEmpty(strErrMes) && !string.IsNullOrEmpty(strBtnMes))
                                {
                                    msgDialog dialog = new msgDialog(iconSelect.iconInfomation, null, strBtnMes, null, strErrMes);
                                    dialog.Owner = this;
                                    dialog.ShowDialog();
                                }
                            }
                        }
                    }
                }
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen btnStart_Click");
        }
        #endregion

        #region btnStop_Click

        /// <summary>
        /// btnStop_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen btnStop_Click");

            try
            {
                CALRIVEX.Lib.OperationLog.clsNDConvOpeLog.Mp4Convert.Other.Write(CALRIVEX.Lib.OperationLog.clsNDConvOpeLog.Mp4Convert.Other.OpeType.clickStop, false);
            }
            catch
            {
            }

            // Stop sends command 0 with the run's folder, format, size and audio but no file list.
            // Only a zero return unlocks the controls.
            int formatId = this.CmbFormat.SelectedIndex + 1;
            int iRet = ((UserPsapi)this.windowsFormsHost1.Child).ConvertFile(0, this.txtOutput.Text + @"\", null, formatId, this.imageWidth, this.imageHeight, this.setAudio);
            if (this.norlalioMainLogWriter != null)
                this.norlalioMainLogWriter.output(3, "ConvertFile Command[0] fileName[" + this.txtOutput.Text + @"\] fileList[null] format[" + formatId.ToString() + "] width[" + this.imageWidth.ToString() + "] height[" + this.imageHeight.ToString() + "] Audio[" + this.setAudio.ToString() + "] splitInterval[0] refreshInterval[" + ((UserPsapi)this.windowsFormsHost1.Child).refreshInterval.ToString() + "] videoQuality[" + ((UserPsapi)this.windowsFormsHost1.Child).videoQuality.ToString() + "] result[" + iRet.ToString() + "]");

            if (iRet == 0)
            {
                this.opeChgEnable(true);
            }
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen btnStop_Click");
        }
        #endregion

        #region opeChgEnable
        /// <summary>
        /// コントロールの使用可不可を設定する
        /// </summary>
        /// <param name="isEnable">true：ボタン使用可 false：ボタン使用不可</param>
        private void opeChgEnable(bool isEnable)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen opeChgEnable isEnable[" + isEnable.ToString() + @"]");
            // Called with false at Start and with true when a run ends or is stopped; the Stop
            // button always takes the opposite state of Start.
            this.dataGrid1.IsEnabled = isEnable;
            // While the list is full, Add is left untouched and stays disabled.
            if (this.listOp.NorlalioFileOnDataGrid.Rows.Count != NorlalioListOperator.NorlalioFileMaxCount)
            {
                this.btnAdd.IsEnabled = isEnable;
            }
            // Delete, Up and Down change only when a row is selected; with no selection they keep
            // their previous state.
            if (this.dataGrid1.SelectedIndex != -1)
            {
                this.btnDelete.IsEnabled = isEnable;
                this.btnUp.IsEnabled = isEnable;
                this.btnDown.IsEnabled = isEnable;
            }
            this.btnSelect.IsEnabled = isEnable;
            this.btnStart.IsEnabled = isEnable;
            this.btnStop.IsEnabled = !isEnable;

            this.CmbFormat.IsEnabled = isEnable;
            this.CmbImageSize.IsEnabled = isEnable;
            this.AudioOn.IsEnabled = isEnable;
            this.AudioOff.IsEnabled = isEnable;
            this.CouplingOn.IsEnabled = isEnable;
            this.CouplingOff.IsEnabled = isEnable;
            this.LangMenu.IsEnabled = isEnable;

            this.btnOverlaySetup.IsEnabled = isEnable;

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen opeChgEnable isEnable[" + isEnable.ToString() + @"]");
        }
        #endregion

        #region dataGrid1_Drop

        /// <summary>
        /// dataGrid1_Drop
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void dataGrid1_Drop(object sender, DragEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen dataGrid1_Drop");

            // Only file-drop data is handled. Each dropped path goes to the list operator, then
            // the list is re-sorted and Add is disabled when full.
            string[] strPath = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (strPath != null)
            {
                foreach (string value in strPath)
                {
                    this.listOp.DragDrop(value);
                }
                this.opeSortAsc();
                if (this.listOp.NorlalioFileOnDataGrid.Rows.Count == NorlalioListOperator.NorlalioFileMaxCount)
                {
                    this.btnAdd.IsEnabled = false;
                }
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen dataGrid1_Drop");
        }

        #endregion

        #region listOp_ErrorEvent

        /// <summary>
        /// listOp_ErrorEvent  
        /// </summary>
        /// <param name="sender">コントロールのイベントオブジェクト</param>
        /// <param name="e">コントロールのイベント引数</param>
        private void listOp_ErrorEvent(object sender, clsMyEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen listOp_ErrorEvent");

            string errorMes = null;
            // The event's own text is prefixed to the dictionary message for ErrMesNo. An unknown
            // number shows nothing.
            if (this.messageDictionary.ContainsKey(e.ErrMesNo))
            {
                errorMes = e.ErrMes + this.messageDictionary[e.ErrMesNo];
            }
            if (!string.IsNullOrEmpty(errorMes))
            {
                if (this.Dispatcher.CheckAccess())
                {
                    this.opeAddMes(errorMes);
                }
                else
                {
                    //デリゲートの作成
                    this.Dispatcher.Invoke(new Action(
                        () =>
                        {
                            this.opeAddMes(errorMes);
                        }
                        ));
                }
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen listOp_ErrorEvent");
        }

        #endregion

        #region lang_Menu_Click

        /// <summary>
        /// lang_Menu_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void lang_Menu_Click(object sender, RoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, @"quadaFen lang_Menu_Click");

            MenuItem item = sender as MenuItem;
            // The menu item's Tag holds the language index. Clicking the current language just
            // keeps it checked.
            if (item != null && item.Tag is IConvertible)
            {
                var selected = ((IConvertible)item.Tag).ToInt32(null);
                if (this.lngValue == selected)
                {
                    item.IsChecked = true;
                }
                else
                {
                    string yesValue = null;
                    string noValue = null;
                    string strMes = null;
                    if (messageDictionary.Keys.Contains(8))
                    {
                        strMes = messageDictionary[8];
                    }
                    if (messageDictionary.Keys.Contains(9))
                    {
                        yesValue = messageDictionary[9];
                    }
                    if (messageDictionary.Keys.Contains(10))
                    {
                        noValue = messageDictionary[10];
                    }
                    if (!string.IsNullOrEmpty(strMes) && !string.IsNullOrEmpty(yesValue) && !string.IsNullOrEmpty(noValue))
                    {
                        //言語変更確認
                        msgDialog dlg = new msgDialog(iconSelect.iconInfomation, yesValue, null, noValue, strMes);
                        dlg.Owner = this;
                        dlg.ShowDialog();

                        // Confirming saves the index through opeWriteConfig and shuts down; the
                        // constructor applies the new language on the next start. Declining
                        // unchecks the clicked item.
                        if (dlg.isPushButton == yesValue)
                        {
                            //多国語情報の保存
                            this.lngValue = selected;
                            this.opeWriteConfig();
                            if (this.norlalioMainLogWriter != null)
                                this.norlalioMainLogWriter.output(2, @"quadaFen lang_Menu_Click");
                            Application.Current.Shutdown();

                        }
                        else
                        {
                            item.IsChecked = false;
                        }
                    }
                    else
                    {
                        // Missing confirmation texts mean the language file is incomplete, so a
                        // fixed English error is shown and the application shuts down.
                        strMes = @"The file necessary for quadaFen is wrong. Please download quadaFen again.";
                        noValue = @"OK";
                        msgDialog dlg = new msgDialog(iconSelect.iconError, null, noValue, null, strMes);
                        dlg.Owner = this;
                        dlg.ShowDialog();
                        if (this.norlalioMainLogWriter != null)
                            this.norlalioMainLogWriter.output(2, @"quadaFen lang_Menu_Click");
                        Application.Current.Shutdown();
                    }
                }
            }// item != null
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, @"quadaFen lang_Menu_Click");

        }

        #endregion

        #region Help_Excuted

        /// <summary>
        /// Help_Excuted
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void Help_Excuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen Help_Excuted");

            string strErrMes = string.Empty;
            string strBtnMes = string.Empty;
            // The help file is chosen by lngValue: 2 selects the Chinese file, anything else the
            // English one. It is looked up relative to the current directory, and a missing file
            // shows message 17 with button text 18.
            string fileName = strEngHelpFileName;
            if (this.lngValue == 2)
            {
                fileName = strCHHelpFileName;
            }
            if (File.Exists(fileName))
            {
                System.Windows.Forms.Help.ShowHelp(this.windowsFormsHost1.Child, fileName);
            }
            else
            {
                if (this.messageDictionary.ContainsKey(17))
                {
                    strErrMes = this.messageDictionary[17];
                }
                if (this.messageDictionary.ContainsKey(18))
                {
                    strBtnMes = this.messageDictionary[18];
                }
                if (!string.IsNullOrEmpty(strErrMes) && !string.IsNullOrEmpty(strBtnMes))
                {
                    msgDialog dlg = new msgDialog(iconSelect.iconInfomation, null, strBtnMes, null, strErrMes);
                    dlg.Owner = this;
                    dlg.ShowDialog();
                }
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen Help_Excuted");
        }

        #endregion

        #region Close_Excuted
        /// <summary>
        /// Close_Excuted
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void Close_Excuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen Close_Excuted");

            // Close raises Window_Closing, which cancels the close while a conversion is running.
            this.Close();

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen Close_Excuted");
        }

        #endregion

        #region UserPsapi_OnConvertFile
        /// <summary>
        /// UserPsapi_OnConvertFile
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void UserPsapi_OnConvertFile(object sender, OnConvertFileEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen UserPsapi_OnConvertFile");

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(3, @"OnConvertFile  FileNo[" + e.fileNo.ToString() + @"] progress[" + e.progress.ToString() + @"%]");

            // Both branches do the same work; the second marshals it onto the UI thread.
            if (this.Dispatcher.CheckAccess())
            {
                //動画ファイル処理状態（進捗率）を表示
                this.pgbFile.Value = e.progress;
                // At 100% with coupling off, the done count before "/" grows by one, so "1/3"
                // becomes "2/3". An unparsable count hides the label and unlocks the controls.
                // With coupling on, the label shows the control's fileNo over the row count.
                if (e.progress == 100)
                {
                    if (this.CouplingOff.IsChecked == true)
                    {
                        string[] cnt = this.lblFileComp.Content.ToString().Split('/');
                        if (cnt.Length == 2)
                        {
                            int intCnt = -1;
                            //正常判定
                            if (int.TryParse(cnt[0], out intCnt))
                                this.lblFileComp.Content = (intCnt + 1).ToString() + "/" + cnt[1];
                            else
                            {
                                this.lblFileComp.Visibility = Visibility.Hidden;
                                if (!this.btnStart.IsEnabled)
                                    this.opeChgEnable(true);
                            }
                        }
                    }
                    else  //既存処理
                    {
                        this.lblFileComp.Content = e.fileNo.ToString() + "/" + this.listOp.NorlalioFileOnDataGrid.Rows.Count.ToString();
                    }
                }
            }
            else
            {
                //デリゲートの作成
                this.Dispatcher.Invoke(new Action(
                    () =>
                    {
                        //動画ファイル処理状態（進捗率）を表示
                        this.pgbFile.Value = e.progress;
                        if (e.progress == 100)
                        {
                            if (this.CouplingOff.IsChecked == true)
                            {
                                string[] cnt = this.lblFileComp.Content.ToString().Split('/');
                                if (cnt.Length == 2)
                                {
                                    int intCnt = -1;
                                    //正常判定
                                    if (int.TryParse(cnt[0], out intCnt))
                                        this.lblFileComp.Content = (intCnt + 1).ToString() + "/" + cnt[1];
                                    else
                                    {
                                        this.lblFileComp.Visibility = Visibility.Hidden;
                                        if (!this.btnStart.IsEnabled)
                                            this.opeChgEnable(true);
                                    }
                                }
                            }
                            else  //既存処理
                            {
                                this.lblFileComp.Content = e.fileNo.ToString() + "/" + this.listOp.NorlalioFileOnDataGrid.Rows.Count.ToString();
                            }
                        }
                    }
                    ));
            }
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen UserPsapi_OnConvertFile");
        }
        #endregion

        #region UserPsapi_OnError
        /// <summary>
        /// UserPsapi_OnError
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void UserPsapi_OnError(object sender, OnErrorArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen UserPsapi_OnError");

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(3, @"OnError errorCode[" + e.errorCode.ToString() + @"] errorDiscription[" + e.description + @"]");

            // Keeps the leading digit group and the last three digits. For -20000603: -20000603 /
            // 10000000 is -2, times 1000 is -2000; -20000603 % 1000 is -603; the sum is -2603.
            // Integer division truncates toward zero, so negative codes keep their sign.
            int errCd = (e.errorCode / 10000000 * 1000) + (e.errorCode % 1000);

            // The done count doubles as the zero-based index of the file in progress, so "1/3"
            // points at DefaultView[1], the second file.
            string[] cnt = this.lblFileComp.Content.ToString().Split('/');
            string fileName = null;
            string strFileErr = null;
            string strErrorCd = null;

            // For -2603 the file is flagged as failed, its name is taken for the message, and the
            // count advances. With coupling off, opeNextFile(null) starts the next file, or
            // returns true at the end of the list so the controls unlock.
            if (errCd == -2603)           // RTP FormatError
            {
                this.errFlg = true;

                if (cnt.Length == 2)
                {
                    int intCnt = -1;
                    if (int.TryParse(cnt[0], out intCnt))
                    {
                        fileName = this.listOp.NorlalioFileOnDataGrid.DefaultView[intCnt]["FileName"] as string;
                        //現フォルダのファイルNo情報
                        intCnt = intCnt + 1;
                        this.lblFileComp.Content = intCnt.ToString() + @"/" + cnt[1];
                    }
                }

                if ((this.CouplingOff.IsChecked == true)
                    && this.opeNextFile(null))
                {
                    if (!this.btnStart.IsEnabled)
                    {
                        this.opeChgEnable(true);
                    }
                }
            }
            else if (errCd != -2339 && errCd != -2350 && errCd != -2298)
            {
                // -2332 and -2334 are retried when coupling is off. Over five errors the counter
                // grows from 1 to 5 while retryTimer re-runs the same file, since the label still
                // points at it. The sixth error advances the label and resets the counter, and the
                // retry then starts the next file.
                if (errCd == -2332 || errCd == -2334)
                {
                    if (cnt.Length == 2)
                    {
                        int intCnt = -1;
                        if (this.m_RetryCount > MAX_RETRY_COUNT && int.TryParse(cnt[0], out intCnt))
                        {
                            // リトライ回数が５回目
                            //現フォルダのファイルNo情報
                            intCnt = intCnt + 1;
                            this.lblFileComp.Content = intCnt.ToString() + @"/" + cnt[1];
                        }
                    }

                    if (this.CouplingOff.IsChecked == true)
                    {
                        if (this.m_RetryCount > MAX_RETRY_COUNT)
                        {
                            this.m_RetryCount = 0;
                        }
                        else
                        {
                            this.m_RetryCount++;
                        }
                        this.retryTimer.Start();
                    }
                }
                else
                {
                    // Any other code ends the run: the failed file is named, the count advances
                    // and the controls unlock. A count already equal to the row count wraps to
                    // index 0.
                    this.errFlg = true;

                    if (cnt.Length == 2)
                    {
                        int intCnt = -1;
                        if (int.TryParse(cnt[0], out intCnt))
                        {
                            // 最後のファイルの処理を修了した時はインデックスを始めに戻す
                            if (intCnt >= this.listOp.NorlalioFileOnDataGrid.Rows.Count)
                            {
                                // No.0に修正
                                intCnt = 0;
                            }

                            // 現ファイル名情報
                            fileName = this.listOp.NorlalioFileOnDataGrid.DefaultView[intCnt]["FileName"] as string;
                            // 現フォルダのファイルNo情報
                            intCnt = intCnt + 1;
                            this.lblFileComp.Content = intCnt.ToString() + @"/" + cnt[1];
                        }
                    }
                    if (!this.btnStart.IsEnabled)
                    {
                        this.opeChgEnable(true);
                    }
                }
            }

            if (this.messageDictionary.ContainsKey(5))
            {
                // OK
                strFileErr = this.messageDictionary[5];
            }
            if (this.messageDictionary.ContainsKey(6))
            {
                // OK
                strErrorCd = this.messageDictionary[6];
            }
            // A message is built only when a file name was found: message 5, the name, then
            // message 6 "=" the raw code. -2338 and -2603 append messages 23 and 24.
            if (!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(strFileErr) && !string.IsNullOrEmpty(strErrorCd))
            {
                string strErrorMes = strFileErr + fileName + @" (" + strErrorCd + @"=" + e.errorCode + @").";// OK

                if (errCd == -2338) // TCPIP connetc err
                {
                    strErrorMes = strErrorMes + @" "
                                  + this.messageDictionary[23];
                }
                else if (errCd == -2603) // format Err
                {
                    strErrorMes = strErrorMes + @" "
                                  + this.messageDictionary[24];
                }
                this.opeAddMes(strErrorMes);
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen UserPsapi_OnError");
        }
        #endregion

        #region retryTimer_Tick
        /// <summary>
        /// retryTimer tick
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void retryTimer_Tick(object sender, EventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen retryTimer_Tick");

            // Stopped first, so one retry runs per start. opeNextFile(null) converts the file the
            // label points at without renaming anything, and true means the list is finished.
            this.retryTimer.Stop();

            if (this.opeNextFile(null))
            {
                if (!this.btnStart.IsEnabled)
                {
                    this.opeChgEnable(true);
                }
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen retryTimer_Tick");
        }
        #endregion

        #region UserPsapi_OnSaveFile

        /// <summary>
        /// UserPsapi_OnSaveFile  
        /// </summary>
        /// <param name="sender">コントロールのイベントオブジェクト</param>
        /// <param name="e">コントロールのイベント引数</param>
        private void UserPsapi_OnSaveFile(object sender, OnSaveFileEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen UserPsapi_OnSaveFile");

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(3, "OnSaveFile FileName[" + e.fileName + "] status[" + e.status + "]");

            bool isExists = false;
            try
            {
                // Notifications for a missing or empty file are ignored, including the retry reset
                // and any rename; an error while checking the file counts as missing.
                if (File.Exists(e.fileName))
                {
                    FileInfo info = new FileInfo(e.fileName);
                    if (info.Length > 0)
                        isExists = true;
                }
            }
            catch (Exception)
            {
            }
            if (!isExists)
            {
                return;
            }

            // A real output resets the retry counter for the next file.
            this.m_RetryCount = 0;

            bool isFinished = false;
            // With coupling on, statuses 0 and 1 rename the output after the first list row, and
            // statuses 0 and 2 also unlock the controls. Status 1 leaves the run locked.
            if (this.CouplingOn.IsChecked == true)
            {
                switch (e.status)
                {
                    case 0: // 分割処理による一時ファイル
                        // Status 0 bumps the suffix only once it is already above zero, while
                        // status 1 below always bumps it, for example from 0 to 1.
                        if (this.separateCounter > 0)
                        {
                            ++(this.separateCounter);
                        }
                        this.opeFileRename(0, e.fileName);
                        // 進捗率100％表示１秒後に、次のファイルを処理
                        isFinished = true;
                        break;
                    case 1: // 分割処理による最後のファイル
                        ++(this.separateCounter);
                        this.opeFileRename(0, e.fileName);
                        // あえて、下記のcase 2処理を行わない。
                        break;
                    case 2: // 最後のファイル or エラー終了
                        if (this.errFlg)
                        {
                            if (this.separateCounter > 0)
                            {
                                ++(this.separateCounter);
                            }
                            this.opeFileRename(0, e.fileName);
                        }
                        else
                        {
                            // Status 2 without the error flag deletes the output, clears the
                            // progress bar and shows message 19.
                            File.Delete(e.fileName);
                            this.pgbFile.Value = 0;
                            string strFileErr = null;
                            if (this.messageDictionary.ContainsKey(19))
                            {
                                strFileErr = this.messageDictionary[19];
                            }
                            if (!string.IsNullOrEmpty(strFileErr))
                            {
                                this.opeAddMes(strFileErr);
                            }
                        }
                        // 進捗率100％表示１秒後に、ボタンを使用可能にする
                        isFinished = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                //次のファイルを取得して変換する 
                this.nextTimer.Tag = e;
                this.nextTimer.Start();
            }

            if (isFinished)
            {
                // Unlocking runs on the UI thread and only if the controls are still locked.
                if (this.Dispatcher.CheckAccess())
                {
                    if (!this.btnStart.IsEnabled)
                    {
                        this.opeChgEnable(true);
                    }
                }
                else
                {
                    //デリゲートの作成
                    this.Dispatcher.Invoke(new Action(
                        () =>
                        {
                            if (!this.btnStart.IsEnabled)
                            {
                                this.opeChgEnable(true);
                            }
                        }
                        ));
                }
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen UserPsapi_OnSaveFile");
        }
        #endregion

        #region nextTimer_Tick
        /// <summary>
        /// nextTimer tick
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void nextTimer_Tick(object sender, EventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen nextTimer_Tick");

            bool isFinished = false;
            System.Windows.Threading.DispatcherTimer timer = sender as System.Windows.Threading.DispatcherTimer;
            if (timer != null)
            {
                // Stopping first means each start of the timer handles exactly one event.
                timer.Stop();
                OnSaveFileEventArgs eData = timer.Tag as OnSaveFileEventArgs;
                if (eData != null)
                {
                    switch (eData.status)
                    {
                        case 0: // 分割処理による一時ファイル
                            // Status 0 renames the finished file after its list row and starts the
                            // next one. True comes only after the last file.
                            if (this.opeNextFile(eData.fileName))
                            {
                                isFinished = true;
                            }
                            break;
                        // Status 2 is handled as in coupling-on mode and renames after row 0.
                        case 2: // 最後のファイル or エラー終了
                            if (this.errFlg)
                            {
                                if (this.separateCounter > 0)
                                {
                                    ++(this.separateCounter);
                                }
                                this.opeFileRename(0, eData.fileName);
                            }
                            else
                            {
                                File.Delete(eData.fileName);
                                this.pgbFile.Value = 0;
                                string strFileErr = null;
                                if (this.messageDictionary.ContainsKey(19))
                                {
                                    strFileErr = this.messageDictionary[19];
                                }
                                if (!string.IsNullOrEmpty(strFileErr))
                                {
                                    this.opeAddMes(strFileErr);
                                }
                            }
                            isFinished = true;
                            break;
                        // Other statuses, such as 1, do nothing here.
                        default:
                            break;
                    }

                    if (isFinished)
                    {
                        if (this.Dispatcher.CheckAccess())
                        {
                            if (!this.btnStart.IsEnabled)
                            {
                                this.opeChgEnable(true);
                            }
                        }
                        else
                        {
                            //デリゲートの作成
                            this.Dispatcher.Invoke(new Action(
                                () =>
                                {
                                    if (!this.btnStart.IsEnabled)
                                    {
                                        this.opeChgEnable(true);
                                    }
                                }
                                ));
                        }
                    }
                }
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen nextTimer_Tick");
        }

        #endregion
        #region opeFileRename

        /// <summary>
        /// ファイル名を変更する
        /// </summary>
        /// <param name="num">現在のファイルのIndex</param>
        /// <param name="fileName">変更元のファイル名</param>
        private void opeFileRename(int num, string fileName)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen opeFileRename num[" + num.ToString() + @"] fileName[" + fileName + @"]");

            try
            {
                // The new name is the name of list row num without its extension, plus "_n" when
                // separateCounter is above zero, plus the saved file's own extension, placed in
                // the saved file's folder. Row "clip.abc", counter 2 and saved "C:\Out\tmp.mp4"
                // give "C:\Out\clip_2.mp4".
                string strFileReName = this.listOp.NorlalioFileOnDataGrid.DefaultView[num]["FileName"] as string;
                if (!string.IsNullOrEmpty(strFileReName))
                {
                    if (this.separateCounter > 0)
                    {
                        strFileReName = Path.GetFileNameWithoutExtension(strFileReName) + (@"_" + this.separateCounter.ToString());
                    }
                    else
                    {
                        strFileReName = Path.GetFileNameWithoutExtension(strFileReName);
                    }
                    string toPath = Path.Combine(Path.GetDirectoryName(fileName), strFileReName + Path.GetExtension(fileName));
                    // A target longer than 255 characters is skipped, and the saved file keeps its
                    // generated name.
                    if (toPath.Length <= 255)
                    {
                        // When the target exists, the user chooses: button text 11 overwrites, and
                        // button text 12 opens opeRename. If any text is missing, both files stay
                        // untouched.
                        if (File.Exists(toPath))
                        {
                            string chkName = Path.GetFileName(toPath);
                            string btnMes1 = null;
                            string btnMes2 = null;
                            string mes = null;
                            if (this.messageDictionary.Keys.Contains(11))
                            {
                                btnMes1 = this.messageDictionary[11];
                            }
                            if (this.messageDictionary.Keys.Contains(12))
                            {
                                btnMes2 = this.messageDictionary[12];
                            }
                            if (this.messageDictionary.Keys.Contains(4))
                            {
                                mes = chkName + this.messageDictionary[4];
                            }
                            if (!string.IsNullOrEmpty(btnMes1) && !string.IsNullOrEmpty(btnMes2) && !string.IsNullOrEmpty(mes))
                            {
                                msgDialog dlg = new msgDialog(iconSelect.iconWarning, btnMes1, null, btnMes2, mes);
                                dlg.Owner = this;
                                dlg.ShowDialog();

                                if (dlg.isPushButton.Equals(btnMes1))
                                {
                                    File.Delete(toPath);
                                    File.Move(fileName, toPath);
                                }
                                else
                                {
                                    this.opeRename(fileName, toPath);
                                }
                            }
                        }
                        else
                        {
                            File.Move(fileName, toPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any IO error, for example a locked target, is only logged.
                if (this.norlalioMainLogWriter != null)
                    this.norlalioMainLogWriter.output(ex.Message, ex.StackTrace);
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen opeFileRename");
        }

        #endregion
        #region opeRename
        /// <summary>
        /// 名前を変更して保存するダイアログ表示
        /// </summary>
        /// <param name="fileName">変更元のファイル名</param>
        /// <param name="strFileReName">変換したファイル名</param>
        private void opeRename(string fileName, string strFileReName)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, @"quadaFen opeRename fileName[" + fileName + @"] strFileReName[" + strFileReName + @"]");

            // A save dialog opens in the output folder with the planned name. A chosen name
            // replaces any existing file there, and cancelling deletes the converted file.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.InitialDirectory = Path.GetDirectoryName(fileName);
            dlg.FileName = Path.GetFileName(strFileReName);
            dlg.DefaultExt = Path.GetExtension(fileName);
            dlg.Filter = SAVE_FILE_FILTER;
            if (dlg.ShowDialog() == true)
            {
                string semakName = dlg.FileName;
                if (File.Exists(semakName))
                    File.Delete(semakName);

                File.Move(fileName, semakName);
            }
            else
            {
                File.Delete(fileName);
            }

            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(2, "quadaFen opeRename");
            dlg = null;
        }
        #endregion

        /// <summary>
        /// 次のファイルを変換する
        /// </summary>
        /// <param name="fileName">変更するファイル名</param>
        /// <returns><c>true</c> if [has attained end end file list] [the specified file name]; otherwise, <c>false</c>.</returns>
        #region opeNextFile
        private bool opeNextFile(string fileName)
        {
            if (this.norlalioMainLogWriter != null)
              this.norlalioMainLogWriter.output(1, "quadaFen opeNextFile fileName[" + fileName + @"]");

            bool rtn = false;
            // The label "k/N" drives the sequence: k counts finished files and is also the
            // zero-based index of the next one.
            string[] cnt = this.lblFileComp.Content.ToString().Split('/');
            if (cnt.Length == 2)
            {
                int intCnt = -1;
                if (int.TryParse(cnt[0], out intCnt))
                {
                    // With a file name, the finished output is renamed after row k-1, so "2/5"
                    // renames after the second row.
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // 現ファイル名情報（1要素）
                        this.opeFileRename(intCnt - 1, fileName);
                    }
                    // A text comparison: "5/5" ends the list and returns true without starting a
                    // conversion.
                    if (cnt[0].Equals(cnt[1]))
                    {
                        rtn = true;
                    }
                    else
                    {
                        //次のファイルを取得して変換する
                        string urlName = this.listOp.getFileList(intCnt);

                        // Otherwise row k is converted with the run's format, size and audio, so
                        // "2/5" starts the third file.
                        int formatId = this.CmbFormat.SelectedIndex + 1;
                        if (!string.IsNullOrEmpty(urlName))
                        {
                            int iRet = ((UserPsapi)this.windowsFormsHost1.Child).ConvertFile(1, this.txtOutput.Text + @"\", urlName, formatId, this.imageWidth, this.imageHeight, this.setAudio);
                            if (this.norlalioMainLogWriter != null)
                                this.norlalioMainLogWriter.output(3, "ConvertFile Command[1] fileName[" + this.txtOutput.Text + @"\] fileList[" + urlName + "] format[" + formatId.ToString() + "] width[" + this.imageWidth.ToString() + "] height[" + this.imageHeight.ToString() + "] Audio[" + this.setAudio.ToString() + "] splitInterval[0] refreshInterval[" + ((UserPsapi)this.windowsFormsHost1.Child).refreshInterval.ToString() + "] videoQuality[" + ((UserPsapi)this.windowsFormsHost1.Child).videoQuality.ToString() + "] result[" + iRet.ToString() + "]");
                            // Only a zero return clears the error flag and the progress bar. On
                            // failure the run stays locked, and the result is false.
                            if (iRet == 0)
                            {
                                //成功した場合エラーフラグをクリア
                                this.errFlg = false;
                                this.pgbFile.Value = 0;
                            }
                        }
                    }
                }
            }
            if (this.norlalioMainLogWriter != null)
                this.norlalioMainLogWriter.output(1, "quadaFen opeNextFile result[" + rtn.ToString() + "]");

            return rtn;
        }
        #endregion

        /// <summary>
        /// Window_Closing
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
                this.norlalioMainLogWriter.output(1, "quadaFen Window_Closing");

            // A disabled Start button means a conversion is running. Closing is then cancelled and
            // message 7 shown, and the cancel happens even when the dialog texts are missing.
            if (!this.btnStart.IsEnabled)
            {
                string strErrMsg = null;
                string strBtnMes = null;
                if (this.messageDictionary.ContainsKey(7))
                {
                    // NG
                    strErrMsg = this.messageDictionary[7];
                }
                if (this.messageDictionary.ContainsKey(11))
                {// NG
                    strBtnMes = this.messageDictionary[11];
                }
                if (!string.IsNullOrEmpty(strErrMsg) && !string.IsNullOrEmpty(strBtnMes))
                {
                    msgDialog dlg = new msgDialog(iconSelect.iconInfomation, null, strBtnMes, null, strErrMsg);
                    dlg.Owner = this;
                    dlg.ShowDialog();
                }
                e.Cancel = true;
            }

            if (this.norlalioMainLogWriter != null)
                this.norlalioMainLogWriter.output(2, "quadaFen Window_Closing");
        }

        /// <summary>
        /// Window_Closed
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (this.norlalioMainLogWriter != null)
                this.norlalioMainLogWriter.output(1, "quadaFen Window_Closed");
            // The hosted control and the list operator are released here, when the window closes.
            this.Dispose();

            if (this.norlalioMainLogWriter != null)
                this.norlalioMainLogWriter.output(2, "quadaFen Window_Closed");
        }

        #region btnOverlaySetup_Click
        /// <summary>
        /// btnOverlaySetup_Click
        /// </summary>
        /// <param name="sender">コントロールのオブジェクト</param>
        /// <param name="e">イベントのオブジェクト</param>
        private void btnOverlaySetup_Click(object sender, RoutedEventArgs e)
        {
            int CombID = this.CmbImageSize.SelectedIndex;
            // The chosen size text, for example "1280*720", configures the overlay window.
            // SetMember copies the current settings in before the modal dialog, and GetMember
            // copies them back afterwards however the dialog closed.
            ComboBoxItem item = this.CmbImageSize.Items[CombID] as ComboBoxItem;
            if (item == null)
            {
                return;
            }
            OverlaySetup subWindow = new OverlaySetup(item.Content.ToString());
            subWindow.SetDictionary(this.DispDic, this.messageDictionary);


            // インプットデータコピー
            subWindow.m_titleOpe.SetMember(m_titleOpe);
            subWindow.m_bitmapOpe.SetMember(m_bitmapOpe);

            subWindow.ShowDialog();

            // 出力データ取込み
            subWindow.m_titleOpe.GetMember(ref m_titleOpe);
            subWindow.m_bitmapOpe.GetMember(ref m_bitmapOpe);

            // Writes the title text to the console output only.
            Console.WriteLine("OverlaySet btn: {0}", m_titleOpe.textString);
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
