/*
 * Implements a settings panel with two independent parts. The first loads six display and alarm
 * preferences from the registry when the control becomes visible. For each one it keeps a baseline
 * value and a changed flag while the user edits checkboxes and a combo box, and it writes back
 * only the changed values, raising MySetRegistMes for each value written. The second part manages
 * license keys: it decrypts stored license text from the registry, parses its numbered KEY=value
 * lines into fields, and rebuilds a table of registered keys bound to grid1. It lets the user add,
 * modify or delete unregistered keys, and on registration it rebuilds, encrypts and stores the
 * text, then raises onForceLogout. The macAddr and destCode fields are shared by parsing, MPRID
 * creation and text rebuilding, so several methods read and replace them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CALRIVEX.Lib.RegistryAccess;
using System.IO;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Management;
using System.Diagnostics;
using System.Security.Principal;

namespace CALRIVEX.control.GUI.Setup
{
    public partial class UsrFaceCtrl : UserControl
    {
        public int UserID { get; set; }

        /// <summary>
        /// Shared registry accessor used only for the six preference values; the license getters
        /// and setters further down create their own accessor each time instead.
        /// </summary>
        private ClsRegAccess m_clsRegAccess;		// レジストリアクセスクラスのインスタンスを保持する
        /// <summary>
        /// Each setting uses one pair of fields. The flag is true while the control differs from
        /// the baseline, and the baseline is the value last read from or written to the registry.
        /// FaceResetClick restores the controls from the baselines, and the OpeReg methods write
        /// only while the flag is set.
        /// </summary>
        private bool m_blnChgAutoDispFlg;			// 自動表示設定変更チェックフラグ
        private int m_intChgBeforeAutoDisp;			// 変更前自動表示設定
        private bool m_blnChgSimFlg;				// 照合結果表示設定変更チェックフラグ
        private int m_intChgBeforeSimDisp;			// 変更前照合結果表示設定
        private bool m_blnChgReportFlg;				// 顔画像表示設定変更チェックフラグ
        private int m_intChgBeforeReportDisp;		// 変更前顔画像表示設定
        private bool m_blnChgStartMonitorFlg;		// 起動監視設定変更チェックフラグ
        private int m_intChgBeforeStartMonitor;		// 変更前起動監視設定
        private bool m_blnChgGetLatestAlarmFlg;			// 接続時アラーム取得設定変更チェックフラグ
        private int m_intChgBeforeGetLatestAlarm;		// 変更前接続時アラーム取得設定
        private bool m_blnChgConfirmAlmDelFlg;			// アラーム削除確認設定変更チェックフラグ
        private int m_intChgBeforeConfirmAlmDel;		// 変更前アラーム削除確認設定
        /// <summary>
        /// The UTF-8 bytes of this text are both the DES key and the IV in fromDESStr and toDESStr.
        /// DES accepts only an eight-byte key, and any other length makes both methods fail inside
        /// their try blocks and return the empty string. Changing these bytes also means text
        /// stored under the old bytes no longer decrypts, and InitializeFromRegKeys then stops at
        /// the MAC address warning.
        /// </summary>
        public byte[] secretKey = System.Text.Encoding.UTF8.GetBytes("CHANGEME");

        ///////////////////ライセンス登録関係
        const string LIC_REMOTE_FILE_PATH = "/opt/cctv/load/";
        /// <summary>
        /// Prefixed to REBOOT_FILE_NAME by MakeRebootFile, so the file is written in the process's
        /// current working directory rather than next to the executable.
        /// </summary>
        const string LIC_LOCAL_FILE_PATH = "./";
        const string LIC_REMOTE_FILE_NAME = "iproasc";
        const string LIC_LOCAL_FILE_NAME = "asclic.txt";

        const string VER_REMOTE_FILE_PATH = "/opt/cctv/";
        const string VER_LOCAL_FILE_PATH = "./";
        const string VER_FILE_NAME = "version";

        const string REBOOT_REMOTE_FILE_PATH = "/opt/cctv/";
        const string REBOOT_LOCAL_FILE_PATH = "./";
        const string REBOOT_FILE_NAME = "mpurboot";

        /// <summary>
        /// Compared against _asc970ver. Only a value above this one enables revalidating stored
        /// option keys, writing main-product rows in RegistLicense, and letting the add dialog
        /// accept every key type.
        /// </summary>
        const int ALLCHECK_VERSION = 1288;

        const string ASC_VERUP_LICENSE = "1111111111111111";
        const string ASC_VERUP_LICENSE_SEPARATE = "1111-1111-1111-1111";

        const string ASM_VERUP_LICENSE = "2222222222222222";
        const string ASM_VERUP_LICENSE_SEPARATE = "2222-2222-2222-2222";

        const string strEngHelpFileName = "ASC970LicenseManager.chm";
        const string strCHHelpFileName = "ASC970LicenseManagerCH.chm";
        public const string REGKEY_REGION = "06";

        /// <summary>
        /// Backing table bound to grid1 through DataContext. ActFlag true marks a key that is
        /// already registered: such a row cannot be modified or deleted, and it does not count
        /// toward enabling Register.
        /// </summary>
        private System.Data.DataTable licTable;

        /// <summary>
        /// Set to a fixed value greater than ALLCHECK_VERSION at the start of
        /// InitializeFromRegKeys, which runs from the constructor, so every branch gated on this
        /// field takes the newer path.
        /// </summary>
        private int _asc970ver = 0;

        private string asc970RegKey = string.Empty;
        private string asm970RegKey = string.Empty;
        private string fireOptionRegKey = string.Empty;
        private string fmOptionRegKey = string.Empty;
        private string fisheyeOptionRegKey = string.Empty;      //ASE999
        private string fourMonitorOptionRegKey = string.Empty;
        private string macAddr = string.Empty;
        private string destCode = string.Empty;
        /// <summary>
        /// Raised once for each preference actually written, with the registry value name as the
        /// argument text, so a listener can tell which setting changed. Settings that were not
        /// edited raise nothing.
        /// </summary>
        public event EventHandler<CALRIVEX.Lib.Common.RecvArg> MySetRegistMes = null;
        /// <summary>
        /// 監視画面に強制ログアウトを通知する
        /// </summary>
        public event System.EventHandler onForceLogout;

        /// <summary>
        /// 自動表示設定変更チェックフラグ
        /// </summary>
        public bool ChgAutoDispFlg
        {
            get { return m_blnChgAutoDispFlg; }
            set { m_blnChgAutoDispFlg = value; }
        }

        /// <summary>
        /// 照合結果表示設定変更チェックフラグ
        /// </summary>
        public bool ChgSimilarityFlg
        {
            get { return m_blnChgSimFlg; }
            set { m_blnChgSimFlg = value; }
        }

        /// <summary>
        /// 顔画像表示設定変更チェックフラグ
        /// </summary>
        public bool ChgReportFlg
        {
            get { return m_blnChgReportFlg; }
            set { m_blnChgReportFlg = value; }
        }

        /// <summary>
        /// 起動監視設定変更チェックフラグ
        /// </summary>
        public bool ChgStartMonitorFlg
        {
            get { return m_blnChgStartMonitorFlg; }
            set { m_blnChgStartMonitorFlg = value; }
        }

        /// <summary>
        /// 接続時アラーム取得設定変更チェックフラグ
        /// </summary>
        public bool ChgGetLatestAlarmFlg
        {
            get { return m_blnChgGetLatestAlarmFlg; }
            set { m_blnChgGetLatestAlarmFlg = value; }
        }

        /// <summary>
        /// アラーム削除確認設定変更チェックフラグ
        /// </summary>
        public bool ChgConfirmAlmDelFlg
        {
            get { return m_blnChgConfirmAlmDelFlg; }
            set { m_blnChgConfirmAlmDelFlg = value; }
        }

        /// <summary>
        /// 全設定の変更チェックフラグ
        /// </summary>
        public bool AllChgFlg
        {
            get
            {
                // True if any single setting differs from its baseline. Assigning sets all six
                // flags to the same value, so assigning false drops change tracking without
                // touching the controls or the baselines.
                return m_blnChgSimFlg || m_blnChgAutoDispFlg || m_blnChgReportFlg ||
                       m_blnChgStartMonitorFlg || m_blnChgGetLatestAlarmFlg || m_blnChgConfirmAlmDelFlg;
            }
            set
            {
                m_blnChgSimFlg = value;
                m_blnChgAutoDispFlg = value;
                m_blnChgReportFlg = value;
                m_blnChgStartMonitorFlg = value;
                m_blnChgGetLatestAlarmFlg = value;
                m_blnChgConfirmAlmDelFlg = value;
            }
        }

        public UsrFaceCtrl()
        {
            // InitializeComponent must run first because LicenseInitialize touches grid1, the
            // buttons and txtMPRID. LicenseInitialize can also show warning message boxes during
            // construction when the stored license text is missing or malformed.
            InitializeComponent();
            m_clsRegAccess = new ClsRegAccess();
            LicenseInitialize();
            m_blnChgStartMonitorFlg = false;
        }

        /// <summary>
        /// 全設定登録処理
        /// </summary>     
        public void FaceSubmitClick()
        {
            // Each OpeReg call checks its own flag, so only edited settings are written and an
            // event fires for each one; the call order only decides the order of the events.
            OpeRegAutoDisp();
            OpeRegSimilarityDisp();
            OpeRegReportDisp();
            OpeRegStartMonitor();
            OpeRegGetLatestAlarm();
            OpeRegConfirmAlmDel();
        }
        /// <summary>
        /// レジストリ設定登録
        /// </summary>
        public void OpeRegData()
        {
            // Runs the same six conditional writes as FaceSubmitClick, with the same flag checks
            // and events.
            OpeRegAutoDisp();
            OpeRegSimilarityDisp();
            OpeRegReportDisp();
            OpeRegStartMonitor();
            OpeRegGetLatestAlarm();
            OpeRegConfirmAlmDel();
        }

        /// <summary>
        /// 全設定キャンセル処理
        /// </summary> 
        public void FaceResetClick()
        {
            // Restores each control from its baseline and then clears its flag. Assigning
            // IsChecked in code does not raise Click, so the checkbox handlers do not run during
            // this reset.
            ChgAutoDisp(m_intChgBeforeAutoDisp);
            m_blnChgAutoDispFlg = false;

            ChgSimilarity(m_intChgBeforeSimDisp);
            m_blnChgSimFlg = false;

            ChgReportDisp(m_intChgBeforeReportDisp);
            m_blnChgReportFlg = false;

            // Setting SelectedIndex here raises cmb_Starttab_SelectionChanged, which compares the
            // index against the unchanged baseline. The explicit false on the next line then
            // settles the flag whatever the handler did.
            ChgStartMonitor(m_intChgBeforeStartMonitor);
            m_blnChgStartMonitorFlg = false;

            ChgGetLatestAlarm(m_intChgBeforeGetLatestAlarm);
            m_blnChgGetLatestAlarmFlg = false;

            ChgConfirmAlmDel(m_intChgBeforeConfirmAlmDel);
            m_blnChgConfirmAlmDelFlg = false;
        }

        /// <summary>
        /// UserControlの表示プロパティ変更イベント
        /// 設定画面の項目を描画する
        /// </summary> 
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            int intAutoDisp = 0;
            int intSimilarity = 0;
            int intReport = 0;
            int intStartupMon = 0;
            int intGetLatestAlarm = 0;
            int intConfirmAlmDel = 0;

            // 画面表示時のみ処理する
            if (this.IsVisible)
            {
                //設定画面表示項目取得
                intAutoDisp = m_clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "AutoDisp", 0, 0, 1);
                // The registry value becomes the baseline before the control is set. Edits are
                // therefore judged against what the registry held when the panel was shown, not
                // against what was on screen before.
                m_intChgBeforeAutoDisp = intAutoDisp;
                ChgAutoDisp(intAutoDisp);

                intSimilarity = m_clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "SimilarityDisp", 0, 0, 1);
                m_intChgBeforeSimDisp = intSimilarity;
                ChgSimilarity(intSimilarity);

                intReport = m_clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ReportDisp", 0, 0, 1);
                m_intChgBeforeReportDisp = intReport;
                ChgReportDisp(intReport);

                // Unlike the checkbox settings, this value is an index into cmb_Starttab rather
                // than 0 or 1, and it is read with different trailing arguments.
                intStartupMon = m_clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "StartMonitor", 2, 0, 4);
                // The baseline must be stored before ChgStartMonitor runs. Setting SelectedIndex
                // raises cmb_Starttab_SelectionChanged, which compares the new index with
                // m_intChgBeforeStartMonitor; in the opposite order the handler could mark an
                // unedited value as changed.
                m_intChgBeforeStartMonitor = intStartupMon;
                ChgStartMonitor(intStartupMon);

                intGetLatestAlarm = m_clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "GetLatestAlarm", 1, 0, 1);
                m_intChgBeforeGetLatestAlarm = intGetLatestAlarm;
                ChgGetLatestAlarm(intGetLatestAlarm);

                intConfirmAlmDel = m_clsRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ConfirmAlmDel", 1, 0, 1);
                m_intChgBeforeConfirmAlmDel = intConfirmAlmDel;
                ChgConfirmAlmDel(intConfirmAlmDel);
            }
        }

        /// <summary>
        /// 項目「自動表示認証顔」の変更処理
        /// </summary>
        private void chkAutoDisp_Click(object sender, RoutedEventArgs e)
        {
            // Turns the checkbox into 0 or 1, where unchecked and null both count as 0, and
            // compares it with the baseline. Example: with baseline 1, unchecking gives 0, which
            // differs while the flag is off, so the flag turns on. Checking again gives 1, equal
            // while the flag is on, so it turns off. The flag thus ends true exactly when the box
            // differs from the baseline.
            int intAutoDispChk = 0;

            //変更項目の取得
            if (this.chkAutoDisp.IsChecked == true)
            {
                intAutoDispChk = 1;
            }

            // 変更フラグOFF and 現在値と変更前値が異なる場合に変更済みと判定する
            if (!m_blnChgAutoDispFlg && m_intChgBeforeAutoDisp != intAutoDispChk)
            {
                m_blnChgAutoDispFlg = true;
            }
            else if (m_blnChgAutoDispFlg && m_intChgBeforeAutoDisp == intAutoDispChk)
            {
                m_blnChgAutoDispFlg = false;
            }

        }

        /// <summary>
        /// 項目「照合結果表示」の変更処理
        /// </summary>
        private void chkSimilarity_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle rule as chkAutoDisp_Click, applied against m_intChgBeforeSimDisp and
            // m_blnChgSimFlg.
            int intSimilarityChk = 0;

            //変更項目の取得
            if (this.chkSimilarity.IsChecked == true)
            {
                intSimilarityChk = 1;
            }

            // 変更フラグOFF and 現在値と変更前値が異なる場合に変更済みと判定する
            if (!m_blnChgSimFlg && m_intChgBeforeSimDisp != intSimilarityChk)
            {
                m_blnChgSimFlg = true;
            }
            else if (m_blnChgSimFlg && m_intChgBeforeSimDisp == intSimilarityChk)
            {
                m_blnChgSimFlg = false;
            }

        }

        /// <summary>
        /// 項目「顔画像表示」の変更処理
        /// </summary>
        private void chkReportDisp_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle rule as chkAutoDisp_Click, applied against m_intChgBeforeReportDisp and
            // m_blnChgReportFlg.
            int intReportChk = 0;

            //変更項目の取得
            if (this.chkReportDisp.IsChecked == true)
            {
                intReportChk = 1;
            }

            // 変更フラグOFF and 現在値と変更前値が異なる場合に変更済みと判定する
            if (!m_blnChgReportFlg && m_intChgBeforeReportDisp != intReportChk)
            {
                m_blnChgReportFlg = true;
            }
            else if (m_blnChgReportFlg && m_intChgBeforeReportDisp == intReportChk)
            {
                m_blnChgReportFlg = false;
            }

        }

        /// <summary>
        /// 項目「起動監視」の変更処理
        /// </summary>
        private void cmb_Starttab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is compared directly with the stored number, so the item order in
            // cmb_Starttab must match the stored values. An index of -1, meaning no selection,
            // counts as a change unless the baseline is also -1.
            var combo = sender as ComboBox;
            if (combo == null)
            {
                return;
            }

            if(!m_blnChgStartMonitorFlg && m_intChgBeforeStartMonitor != combo.SelectedIndex)
            {
                m_blnChgStartMonitorFlg = true;
            }
            else if (m_blnChgStartMonitorFlg && m_intChgBeforeStartMonitor == combo.SelectedIndex)
            {
                m_blnChgStartMonitorFlg = false;
            }
        }

        /// <summary>
        /// 項目「接続時にアラームを取得する」の変更処理
        /// </summary>
        private void chkGetLatestAlarm_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle rule as chkAutoDisp_Click, applied against m_intChgBeforeGetLatestAlarm
            // and its flag.
            int intGetLatestAlarmChk = 0;

            //変更項目の取得
            if (this.chkGetLatestAlarm.IsChecked == true)
            {
                intGetLatestAlarmChk = 1;
            }

            // 変更フラグOFF and 現在値と変更前値が異なる場合に変更済みと判定する
            if (!m_blnChgGetLatestAlarmFlg && m_intChgBeforeGetLatestAlarm != intGetLatestAlarmChk)
            {
                m_blnChgGetLatestAlarmFlg = true;
            }
            else if (m_blnChgGetLatestAlarmFlg && m_intChgBeforeGetLatestAlarm == intGetLatestAlarmChk)
            {
                m_blnChgGetLatestAlarmFlg = false;
            }

        }

        /// <summary>
        /// 項目「アラーム削除時に削除確認ダイアログを表示する」の変更処理
        /// </summary>
        private void chkConfirmAlmDel_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle rule as chkAutoDisp_Click, applied against m_intChgBeforeConfirmAlmDel
            // and its flag.
            int intConfirmAlmDelChk = 0;

            //変更項目の取得
            if (this.chkConfirmAlmDel.IsChecked == true)
            {
                intConfirmAlmDelChk = 1;
            }

            // アラーム削除確認設定
            if (!m_blnChgConfirmAlmDelFlg && m_intChgBeforeConfirmAlmDel != intConfirmAlmDelChk)
            {
                m_blnChgConfirmAlmDelFlg = true;
            }
            else if (m_blnChgConfirmAlmDelFlg && m_intChgBeforeConfirmAlmDel == intConfirmAlmDelChk)
            {
                m_blnChgConfirmAlmDelFlg = false;
            }
        }

        /// <summary>
        /// 項目「自動表示認証顔」の登録処理
        /// </summary>
        private void OpeRegAutoDisp()
        {
            // Writes only when flagged. The written value then becomes the new baseline and the
            // flag is cleared, so a later FaceResetClick returns to the saved value instead of the
            // one loaded when the panel opened, and a second submit writes nothing.
            int intAutoDisp = 0;

            //変更あり時のみ処理を行う
            if (m_blnChgAutoDispFlg)
            {
                //設定画面表示項目取得
                if (this.chkAutoDisp.IsChecked == true)
                {
                    intAutoDisp = 1;
                }

                //画面選択項目をレジストリに書き込む
                m_clsRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "AutoDisp", intAutoDisp);
                m_intChgBeforeAutoDisp = intAutoDisp;
                m_blnChgAutoDispFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new CALRIVEX.Lib.Common.RecvArg(new EventArgs(), "AutoDisp"));
                }
            }
        }

        /// <summary>
        /// 項目「照合結果表示」の登録処理
        /// </summary>
        private void OpeRegSimilarityDisp()
        {
            // Same write, new-baseline and notify sequence as OpeRegAutoDisp, using the
            // SimilarityDisp value and chkSimilarity.
            int intSimilarity = 0;

            //変更あり時のみ処理を行う
            if (m_blnChgSimFlg)
            {
                //設定画面表示項目取得
                if (this.chkSimilarity.IsChecked == true)
                {
                    intSimilarity = 1;
                }

                //画面選択項目をレジストリに書き込む
                m_clsRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "SimilarityDisp", intSimilarity);
                m_intChgBeforeSimDisp = intSimilarity;
                m_blnChgSimFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new CALRIVEX.Lib.Common.RecvArg(new EventArgs(), "SimilarityDisp"));
                }
            }
         }

        /// <summary>
        /// 項目「顔画像表示」の登録処理
        /// </summary>
        private void OpeRegReportDisp()
        {
            // Same write, new-baseline and notify sequence as OpeRegAutoDisp, using the ReportDisp
            // value and chkReportDisp.
            int intReport = 0;

            //変更あり時のみ処理を行う
            if (m_blnChgReportFlg)
            {
                //設定画面表示項目取得
                if (this.chkReportDisp.IsChecked == true)
                {
                    intReport = 1;
                }

                //画面選択項目をレジストリに書き込む
                m_clsRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ReportDisp", intReport);
                m_intChgBeforeReportDisp = intReport;
                m_blnChgReportFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new CALRIVEX.Lib.Common.RecvArg(new EventArgs(), "ReportDisp"));
                }
            }
        }

        /// <summary>
        /// 項目「起動監視」の登録処理
        /// </summary>
        private void OpeRegStartMonitor()
        {
            // Stores the combo box's raw SelectedIndex, which is -1 when nothing is selected, so
            // the value written is not limited to 0 or 1.
            int intStartupMon = 0;

            //変更あり時のみ処理を行う
            if (m_blnChgStartMonitorFlg)
            {
                //設定画面表示項目取得
                intStartupMon = cmb_Starttab.SelectedIndex;

                //画面選択項目をレジストリに書き込む
                m_clsRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "StartMonitor", intStartupMon);
                m_intChgBeforeStartMonitor = intStartupMon;
                m_blnChgStartMonitorFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new CALRIVEX.Lib.Common.RecvArg(new EventArgs(), "StartMonitor"));
                }
            }
        }

        /// <summary>
        /// 項目「接続時にアラームを取得する」の登録処理
        /// </summary>
        private void OpeRegGetLatestAlarm()
        {
            // Same write, new-baseline and notify sequence as OpeRegAutoDisp, using the
            // GetLatestAlarm value.
            int intGetLatestAlarm = 0;

            //変更あり時のみ処理を行う
            if (m_blnChgGetLatestAlarmFlg)
            {
                //設定画面表示項目取得
                if (this.chkGetLatestAlarm.IsChecked == true)
                {
                    intGetLatestAlarm = 1;
                }

                //画面選択項目をレジストリに書き込む
                m_clsRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "GetLatestAlarm", intGetLatestAlarm);
                m_intChgBeforeGetLatestAlarm = intGetLatestAlarm;
                m_blnChgGetLatestAlarmFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new CALRIVEX.Lib.Common.RecvArg(new EventArgs(), "GetLatestAlarm"));
                }
            }
        }

        /// <summary>
        /// 項目「アラーム削除時に削除確認ダイアログを表示する」の登録処理
        /// </summary>
        private void OpeRegConfirmAlmDel()
        {
            // Same write, new-baseline and notify sequence as OpeRegAutoDisp, using the
            // ConfirmAlmDel value.
            int intConfirmAlmDel = 0;

            //変更あり時のみ処理を行う
            if (m_blnChgConfirmAlmDelFlg)
            {
                //設定画面表示項目取得
                if (this.chkConfirmAlmDel.IsChecked == true)
                {
                    intConfirmAlmDel = 1;
                }

                //画面選択項目をレジストリに書き込む
                m_clsRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ConfirmAlmDel", intConfirmAlmDel);
                m_intChgBeforeConfirmAlmDel = intConfirmAlmDel;
                m_blnChgConfirmAlmDelFlg = false;

                if (MySetRegistMes != null)
                {
                    MySetRegistMes(this, new CALRIVEX.Lib.Common.RecvArg(new EventArgs(), "ConfirmAlmDel"));
                }
            }
        }

        /// <summary>
        /// Only exactly 1 checks the box; 0 and every other stored number leave it unchecked, while
        /// the baseline keeps the raw number.
        /// </summary>
        private void ChgAutoDisp(int num)
        {
            if (num == 1)
            {
                chkAutoDisp.IsChecked = true;
            }
            else
            {
                chkAutoDisp.IsChecked = false;
            }

        }

        private void ChgSimilarity(int num)
        {
            if (num == 1)
            {
                chkSimilarity.IsChecked = true;
            }
            else
            {
                chkSimilarity.IsChecked = false;
            }

        }

        private void ChgReportDisp(int num)
        {
            if (num == 1)
            {
                chkReportDisp.IsChecked = true;
            }
            else
            {
                chkReportDisp.IsChecked = false;
            }

        }

        /// <summary>
        /// Any exception from setting SelectedIndex is swallowed and leaves the previous selection.
        /// A successful change raises cmb_Starttab_SelectionChanged.
        /// </summary>
        private void ChgStartMonitor(int num)
        {
            // 監視画面の起動状態を表す値を設定する
            try
            {
                cmb_Starttab.SelectedIndex = num;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same rule as ChgAutoDisp: only 1 checks the box.
        /// </summary>
        private void ChgGetLatestAlarm(int num)
        {
            if (num == 1)
            {
                chkGetLatestAlarm.IsChecked = true;
            }
            else
            {
                chkGetLatestAlarm.IsChecked = false;
            }

        }

        /// <summary>
        /// Same rule as ChgAutoDisp: only 1 checks the box.
        /// </summary>
        private void ChgConfirmAlmDel(int num)
        {
            if (num == 1)
            {
                chkConfirmAlmDel.IsChecked = true;
            }
            else
            {
                chkConfirmAlmDel.IsChecked = false;
            }

        }

        /// <summary>
        /// Licenseクラス初期化ルーチン
        /// </summary>
        private void LicenseInitialize()
        {
            // Collapses the license panel and resets its caption first, so the caption comparison
            // in btnLicense_Click starts from the closed state.
            CloseLicense();

            // Everything starts disabled. InitializeFromRegKeys enables Add only when the stored
            // license text passes its checks, and SetupRegisterButton decides whether Register is
            // enabled.
            grid1.IsReadOnly = true;
            btnModify.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnAdd.IsEnabled = false;
            btnRegister.IsEnabled = false;

            // The column names are used as string keys by every row read and write and by the
            // ActFlag filter expressions in SetupRegisterButton and AllStsActivated, so renaming a
            // column means changing all of them.
            licTable = new System.Data.DataTable();
            licTable.Columns.Add("RegKey", typeof(string));
            licTable.Columns.Add("ModelName", typeof(string));
            licTable.Columns.Add("ActSts", typeof(string));
            licTable.Columns.Add("RegNum", typeof(string));
            licTable.Columns.Add("ActFlag", typeof(bool));

            grid1.DataContext = licTable;
            btnRegister.IsEnabled = false;

            InitializeFromRegKeys();

        }

        /// <summary>
        /// 指定ファイルからASC970のバージョンを取得する
        /// </summary>
        private int GetAscVersion(string srcFilePath)
        {
            // Scans lines until the first one containing Version, splits it on dots and requires
            // at least five parts. The major number is the text after the first lowercase v in the
            // first part, and a v at index 0 is rejected; the minor number is the second part.
            // Both must parse above zero. Example: Version v3.2.0.1.7 yields 3 and 2, so the
            // result is (3 << 8) + 2 = 770. Returns -1 when the file is missing or unreadable, or
            // when no such line is found.
            int result = -1;
            StreamReader fileReader = null;

            try
            {
                fileReader = new StreamReader(srcFilePath, Encoding.UTF8);

                string ReadLine;
                while (fileReader.Peek() >= 0)
                {
                    ReadLine = fileReader.ReadLine();
                    if (ReadLine != null && ReadLine.Contains("Version"))
                    {
                        string[] ReadParam = ReadLine.Split('.');
                        if (ReadParam.Count() < 5)
                        {
                            break;
                        }

                        int num1 = 0;
                        int num2 = 0;
                        int id = ReadParam[0].IndexOf('v');
                        if (id > 0)
                            int.TryParse(ReadParam[0].Substring(id + 1), out num1);
                        int.TryParse(ReadParam[1], out num2);
                        if (num1 <= 0 || num2 <= 0)
                        {
                            break;
                        }

                        result = (num1 << 8) + num2;
                        break;
                    }
                }
                // Closes the reader on the normal path; the catch closes it when an exception
                // happened after it was opened.
                fileReader.Close();
            }
            catch
            {
                if (fileReader != null)
                    fileReader.Close();
            }

            return result;
        }

        /// <summary>
        /// Parses text made of KEY=value lines. The prefix picks the field and the rest of the line
        /// after the prefix becomes its value, so 1=06 sets destCode to 06. Unknown lines are
        /// ignored, and a prefix that appears twice keeps its last value.
        /// </summary>
        private void GetInformationFromLicInfo(string srcLicInfo)
        {
            try
            {
                asc970RegKey = string.Empty;
                asm970RegKey = string.Empty;
                fireOptionRegKey = string.Empty;
                fmOptionRegKey = string.Empty;
                macAddr = string.Empty;
                destCode = string.Empty;

                // Splits on the exact Environment.NewLine sequence. Text joined with a bare line
                // feed stays one line, so for example 0=<mac> followed by a line feed and 1=06
                // puts the whole remainder into macAddr, whose length then fails the 12-character
                // check.
                string[] licparams = srcLicInfo.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

                foreach (string tmpline in licparams)
                {
                    if (tmpline != null)
                    {
                        // No prefix tested here is a prefix of another, so the branch order does
                        // not change which field a line sets.
                        if (tmpline.StartsWith("0="))
                        {
                            macAddr = tmpline.Substring(2);

                        }
                        else if (tmpline.StartsWith("1="))
                        {
                            destCode = tmpline.Substring(2);
                        }
                        else if (tmpline.StartsWith("901="))
                        {
                            asc970RegKey = tmpline.Substring(4);

                        }
                        else if (tmpline.StartsWith("902="))
                        {
                            asm970RegKey = tmpline.Substring(4);
                        }
                        else if (tmpline.StartsWith("903="))
                        {
                            fireOptionRegKey = tmpline.Substring(4);
                        }
                        else if (tmpline.StartsWith("904="))
                        {
                            fmOptionRegKey = tmpline.Substring(4);
                        }
                        else if (tmpline.StartsWith("999="))
                        {
                            fisheyeOptionRegKey = tmpline.Substring(4);
                        }
                        else if (tmpline.StartsWith("905="))
                        {
                            fourMonitorOptionRegKey = tmpline.Substring(4);
                        }
                    }
                }
            }
            catch
            {
                // On any exception all eight fields are cleared, which makes InitializeFromRegKeys
                // report a missing MAC address.
                asc970RegKey = string.Empty;
                asm970RegKey = string.Empty;
                fireOptionRegKey = string.Empty;
                fmOptionRegKey = string.Empty;
                fisheyeOptionRegKey = string.Empty;
                fourMonitorOptionRegKey = string.Empty;
                macAddr = string.Empty;
                destCode = string.Empty;
            }
        }
        /// <summary>
        /// Toggles the license panel, using the button caption as its state: the msg6220 caption
        /// means closed. btnRegist_Click passes null for sender and args, which works because
        /// neither is read.
        /// </summary>
        private void btnLicense_Click(object sender, RoutedEventArgs e)
        {
            if ((string)btnLicense.Content == Properties.Resources.msg6220)
            {
                btnLicense.Content = Properties.Resources.msg6221;
                sp_License.Visibility = Visibility.Visible;
            }
            else
            {
                btnLicense.Content = Properties.Resources.msg6220;
                sp_License.Visibility = Visibility.Collapsed;
            }
        }

        private void cellChanged(object sender, EventArgs e)
        {

        }

        private void loadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        /// <summary>
        /// Allows modify and delete only for rows whose ActFlag is false, that is keys not yet
        /// registered. A click with no selected row leaves both buttons as they were.
        /// </summary>
        private void grid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = (DataRowView)grid1.SelectedItem;

            if (row == null)
            {
                return;
            }

            if (!(bool)row.Row["ActFlag"])
            {
                btnModify.IsEnabled = true;
                btnDelete.IsEnabled = true;
            }
            else
            {
                btnModify.IsEnabled = false;
                btnDelete.IsEnabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the grid from the stored license text. It clears the rows, reads the first
        /// non-empty of three registry values and decrypts it, or falls back to a generated text
        /// with this PC's MAC address when nothing is stored. It then parses the text, checks the
        /// MAC address and destination code, creates the MPRID shown in txtMPRID, and revalidates
        /// each stored option key before adding it as a registered row. Any failed check shows a
        /// warning and returns early with Add still disabled.
        /// </summary>
        private void InitializeFromRegKeys()
        {
            btnAdd.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnModify.IsEnabled = false;
            btnRegister.IsEnabled = false;

            txtMPRID.Text = "";
            if (licTable != null)
            {
                try
                {
                    // Select returns the rows as an array first, so removing them does not disturb
                    // the enumeration. Any error is ignored, and rows that were not removed stay
                    // in the table.
                    Array.ForEach(licTable.Select(), row => licTable.Rows.Remove(row));
                }
                catch (Exception)
                {
                    //エラーは無視する
                }
            }

            //ASC970のバージョン取得
            _asc970ver = 1289;

            string strLicInfo = "";
            // The three option values are tried in order and the first non-empty one wins.
            // btnRegist_Click writes the same full encrypted text to the value of every option
            // present, so any one of them holds the whole license set.
            string regfmkey = GetRegFaceMatch();
            if (string.IsNullOrEmpty(regfmkey))
            {
                regfmkey = GetRegFisheye();
            }

            if (string.IsNullOrEmpty(regfmkey))
            {
                regfmkey = GetRegFourMonitor();
            }
            // A null value stays null and takes the fallback branch. An empty value, or one that
            // fails Base64 decoding or decryption, becomes the empty string; that skips the
            // fallback and fails the MAC address check below with msg6201.
            fromDESStr(ref regfmkey, secretKey);
            

            if (regfmkey == null)
            {
                //レジストリ情報が取得できない場合
                //ライセンス情報を初期化する
                //0=と1=の項目のみ直に取得する
                string wireMacAddr = LicenceKeyManage.Instance.GetMyPCMACAddress("");
                // The fallback text holds only the 0= and 1= lines, so no registered rows are
                // added and the user starts from an empty table.
                strLicInfo += "0=" + wireMacAddr;
                strLicInfo += Environment.NewLine;
                strLicInfo += "1=06";
                strLicInfo += Environment.NewLine;
            }
            else
            {
                //レジストリ情報が取得できた場合
                strLicInfo = regfmkey;
            }

            //値を取得する
            GetInformationFromLicInfo(strLicInfo);

            {
                // The MAC address must be exactly 12 characters and the destination code exactly
                // 2. Either failure shows a warning and returns before the MPRID is created,
                // leaving Add disabled.
                if (string.IsNullOrEmpty(macAddr))
                {
                    MessageBox.Show(Properties.Resources.msg6201, Properties.Resources.msg6214,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                else if(macAddr.Length != 12)
                {
                    MessageBox.Show(Properties.Resources.msg6201, Properties.Resources.msg6214,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                if (string.IsNullOrEmpty(destCode))
                {
                    MessageBox.Show(Properties.Resources.msg6202, Properties.Resources.msg6214,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                else if (destCode.Length != 2)
                {
                    MessageBox.Show(Properties.Resources.msg6202, Properties.Resources.msg6214,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // CreateMPRIDInfo fills LicenceKeyManage.Instance.MPRIDInfo, a value on the shared
                // instance that is read right after the call.
                if (LicenceKeyManage.Instance.CreateMPRIDInfo(macAddr, destCode))
                {
                    txtMPRID.Text = LicenceKeyManage.Instance.MPRIDInfo;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.msg6209, Properties.Resources.msg6214,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }//if

                string registration_number = string.Empty;
                // Always true at this point because _asc970ver was set above ALLCHECK_VERSION
                // earlier in this method.
                if (_asc970ver > ALLCHECK_VERSION)
                {
                    if (!string.IsNullOrEmpty(fmOptionRegKey))
                    {
                        registration_number = string.Empty;
                        // Every option goes through the same chain: convert the stored key to a
                        // registration number, require 16 characters, validate it with
                        // CheckRegistInfo against the model name, then reformat it in four dashed
                        // groups. Example: ABCD1234EFGH5678 becomes ABCD-1234-EFGH-5678. Any
                        // failure sets the field to null, so no row is added.
                        if (LicenceKeyManage.Instance.GetRegistKeyFromRegistrationNo(fmOptionRegKey, ref registration_number))
                        {
                            if (registration_number != null && registration_number.Length == 16)
                            {
                                //妥当性チェック
                                try
                                {
                                    // CheckRegistInfo may replace macAddr and regenerate txtMPRID
                                    // as a side effect when the integrity check asks for a MAC
                                    // address check.
                                    if (CheckRegistInfo(registration_number, "WV-ASE231"))
                                    {
                                        fmOptionRegKey = registration_number.Substring(0, 4) + "-" +
                                                         registration_number.Substring(4, 4) + "-" +
                                                         registration_number.Substring(8, 4) + "-" +
                                                         registration_number.Substring(12, 4);
                                    }
                                    else
                                    {
                                        //登録No.からライセンスキーを生成する際に不正な登録番号を
                                        //受け取るとnullが返ってくるので、かえってnullを代入する
                                        fmOptionRegKey = null;
                                    }
                                }
                                catch
                                {
                                    fmOptionRegKey = null;
                                }
                            }
                            else
                            {
                                fmOptionRegKey = null;
                            }//if
                        }
                        else
                        {
                            fmOptionRegKey = null;
                        }//if

                        if (!string.IsNullOrEmpty(fmOptionRegKey))
                        {

                            string modelname = string.Empty;
                            string registnum = string.Empty;
                            string act_registnum = string.Empty;
                            string destcod = string.Empty;
                            // The row is added only when the key information can be read back.
                            // RegNum comes from this call, and ActFlag true keeps the row locked
                            // against modify and delete.
                            if (LicenceKeyManage.Instance.GetCheckRegistKeyInfo(registration_number, ref registnum, ref modelname, ref act_registnum, ref destcod))
                            {
                                DataRow row = licTable.NewRow();
                                row["RegKey"] = fmOptionRegKey;
                                row["ModelName"] = "WV-ASE231";
                                row["ActSts"] = "Activated";
                                row["RegNum"] = registnum;
                                row["ActFlag"] = true;
                                licTable.Rows.Add(row);
                            }//if
                        }//if
                    }//if

                    //[PRJ車] 360度什器連携このライセンス存在した場合、アクティベーション「済」
                    if (!string.IsNullOrEmpty(fisheyeOptionRegKey))
                    {
                        // Same chain as the face-matching option above, validated against the
                        // 360-degree camera model name.
                        registration_number = string.Empty;
                        if (LicenceKeyManage.Instance.GetRegistKeyFromRegistrationNo(fisheyeOptionRegKey, ref registration_number))
                        {
                            if (registration_number != null && registration_number.Length == 16)
                            {
                                //妥当性チェック
                                try
                                {
                                    if (CheckRegistInfo(registration_number, "360-degree camera"))
                                    {
                                        fisheyeOptionRegKey = registration_number.Substring(0, 4) + "-" +
                                                         registration_number.Substring(4, 4) + "-" +
                                                         registration_number.Substring(8, 4) + "-" +
                                                         registration_number.Substring(12, 4);
                                    }
                                    else
                                    {
                                        //登録No.からライセンスキーを生成する際に不正な登録番号を
                                        //受け取るとnullが返ってくるので、かえってnullを代入する
                                        fisheyeOptionRegKey = null;
                                    }
                                }
                                catch
                                {
                                    fisheyeOptionRegKey = null;
                                }
                            }
                            else
                            {
                                fisheyeOptionRegKey = null;
                            }//if
                        }
                        else
                        {
                            fisheyeOptionRegKey = null;
                        }//if

                        if (!string.IsNullOrEmpty(fisheyeOptionRegKey))
                        {

                            string modelname = string.Empty;
                            string registnum = string.Empty;
                            string act_registnum = string.Empty;
                            string destcod = string.Empty;
                            if (LicenceKeyManage.Instance.GetCheckRegistKeyInfo(registration_number, ref registnum, ref modelname, ref act_registnum, ref destcod))
                            {
                                DataRow row = licTable.NewRow();
                                row["RegKey"] = fisheyeOptionRegKey;
                                row["ModelName"] = "360-degree camera";
                                row["ActSts"] = "Activated";
                                row["RegNum"] = registnum;
                                row["ActFlag"] = true;
                                licTable.Rows.Add(row);
                            }//if
                        }//if
                    }//if

                    // 4分割監視オプション
                    if (!string.IsNullOrEmpty(fourMonitorOptionRegKey))
                    {
                        // Same chain again, for the four-monitor option.
                        registration_number = string.Empty;
                        if (LicenceKeyManage.Instance.GetRegistKeyFromRegistrationNo(fourMonitorOptionRegKey, ref registration_number))
                        {
                            if (registration_number != null && registration_number.Length == 16)
                            {
                                //妥当性チェック
                                try
                                {
                                    if (CheckRegistInfo(registration_number, "WV-ASE902"))
                                    {
                                        fourMonitorOptionRegKey = registration_number.Substring(0, 4) + "-" +
                                                         registration_number.Substring(4, 4) + "-" +
                                                         registration_number.Substring(8, 4) + "-" +
                                                         registration_number.Substring(12, 4);
                                    }
                                    else
                                    {
                                        //登録No.からライセンスキーを生成する際に不正な登録番号を
                                        //受け取るとnullが返ってくるので、かえってnullを代入する
                                        fourMonitorOptionRegKey = null;
                                    }
                                }
                                catch
                                {
                                    fourMonitorOptionRegKey = null;
                                }
                            }
                            else
                            {
                                fourMonitorOptionRegKey = null;
                            }//if
                        }
                        else
                        {
                            fourMonitorOptionRegKey = null;
                        }//if

                        if (!string.IsNullOrEmpty(fourMonitorOptionRegKey))
                        {

                            string modelname = string.Empty;
                            string registnum = string.Empty;
                            string act_registnum = string.Empty;
                            string destcod = string.Empty;
                            if (LicenceKeyManage.Instance.GetCheckRegistKeyInfo(registration_number, ref registnum, ref modelname, ref act_registnum, ref destcod))
                            {
                                DataRow row = licTable.NewRow();
                                row["RegKey"] = fourMonitorOptionRegKey;
                                row["ModelName"] = "WV-ASE902";
                                row["ActSts"] = "Activated";
                                row["RegNum"] = registnum;
                                row["ActFlag"] = true;
                                licTable.Rows.Add(row);
                            }//if
                        }//if
                    }//if
                }//if
            }

            // Reached only when the MAC address, destination code and MPRID checks have all
            // passed.
            btnAdd.IsEnabled = true;
            SetupRegisterButton();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the key-entry dialog modally with an empty key and the current time as text;
            // its fields are read only after ShowDialog returns.
            MiddleItemReleaseKey keyWnd = new MiddleItemReleaseKey(string.Empty, DateTime.Now.ToString());
            keyWnd.Owner = Window.GetWindow(this);
            keyWnd.MACAddress = macAddr;

            if (_asc970ver > ALLCHECK_VERSION)
            {
                //新しいバージョンではファイヤーだけでなく全キーを登録可能とする
                keyWnd._onlyFireAlarm = false;
            }
            else
            {
                //古いバージョンではファイヤーキーのみの登録を可能とする
                keyWnd._onlyFireAlarm = true;
            }

            keyWnd.ShowDialog();

            // _chkRegistKey marks an accepted entry. If the dialog returns a different MAC
            // address, it replaces macAddr and the MPRID is regenerated with the existing
            // destCode.
            if (keyWnd._chkRegistKey)
            {
                if (macAddr != keyWnd.MACAddress)
                {
                    macAddr = keyWnd.MACAddress;
                    LicenceKeyManage.Instance.CreateMPRIDInfo(macAddr, destCode);
                    txtMPRID.Text = LicenceKeyManage.Instance.MPRIDInfo;
                }//if

                // All four key parts must be non-empty, otherwise nothing is added; a MAC address
                // change made above has already been applied by then.
                if (string.IsNullOrEmpty(keyWnd.txtRegistrationKey1.Text) ||
                    string.IsNullOrEmpty(keyWnd.txtRegistrationKey2.Text) ||
                    string.IsNullOrEmpty(keyWnd.txtRegistrationKey3.Text) ||
                    string.IsNullOrEmpty(keyWnd.txtRegistrationKey4.Text))
                {
                    return;
                }//if

                // New rows are not registered (ActFlag false, empty status), which enables
                // Register and allows modify and delete.
                DataRow row = licTable.NewRow();
                row["RegKey"] = keyWnd.txtRegistrationKey1.Text + "-" +
                                keyWnd.txtRegistrationKey2.Text + "-" +
                                keyWnd.txtRegistrationKey3.Text + "-" +
                                keyWnd.txtRegistrationKey4.Text;
                row["ModelName"] = keyWnd.ModelName;
                row["ActSts"] = "";
                row["ActFlag"] = false;
                row["RegNum"] = keyWnd._RegistrationNo;
                licTable.Rows.Add(row);

                SetupRegisterButton();
            }//if
        }

        /// <summary>
        /// Takes the row at grid1.SelectedIndex in licTable.Rows, so grid order must match table
        /// order. The key must split into at least four dashed parts; a key with fewer parts, or no
        /// selection (index -1), throws, and the method returns without opening the dialog.
        /// </summary>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            MiddleItemReleaseKey keyWnd = null;
            try
            {
                string regkey = (string)licTable.Rows[grid1.SelectedIndex]["RegKey"];
                string[] RegKeyParam = regkey.Split('-');
                string regkey1 = RegKeyParam[0];
                string regkey2 = RegKeyParam[1];
                string regkey3 = RegKeyParam[2];
                string regkey4 = RegKeyParam[3];

                // The dialog receives the key joined without dashes and also has its four parts
                // prefilled.
                keyWnd = new MiddleItemReleaseKey(regkey1 + regkey2 + regkey3 + regkey4, DateTime.Now.ToString());
                keyWnd.txtRegistrationKey1.Text = regkey1;
                keyWnd.txtRegistrationKey2.Text = regkey2;
                keyWnd.txtRegistrationKey3.Text = regkey3;
                keyWnd.txtRegistrationKey4.Text = regkey4;
                keyWnd.Owner = Window.GetWindow(this);

                keyWnd.ShowDialog();
            }
            catch
            {
                return;
            }//try

            // Writes the edited key back in dashed form along with the model and registration
            // number; ActFlag and ActSts keep their values, so an edited unregistered row stays
            // unregistered.
            if (keyWnd._chkRegistKey)
            {
                try
                {
                    DataRow row = licTable.Rows[grid1.SelectedIndex];
                    row["RegKey"] = keyWnd.txtRegistrationKey1.Text + "-" +
                                    keyWnd.txtRegistrationKey2.Text + "-" +
                                    keyWnd.txtRegistrationKey3.Text + "-" +
                                    keyWnd.txtRegistrationKey4.Text;
                    row["ModelName"] = keyWnd.ModelName;
                    row["RegNum"] = keyWnd._RegistrationNo;
                }
                catch
                {
                }
            }//if
        }

        /// <summary>
        /// Only rows with ActFlag false are removed; for a registered row the click does nothing
        /// beyond refreshing Register.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DataRowView row = (DataRowView)grid1.SelectedItem;
            
            if (row == null)
            {
                return;
            }
            
            if (!(bool)row.Row["ActFlag"])
            {
                licTable.Rows.RemoveAt(grid1.SelectedIndex);
                btnModify.IsEnabled = false;
                btnDelete.IsEnabled = false;
            }

            row = null;
            SetupRegisterButton();
        }
        
        /// <summary>
        /// Validates a 16-character registration number in steps: read its key information, run the
        /// integrity check, and require the text returned in strError to begin with the expected
        /// model name. When the integrity check asks for a MAC address check, the PC's MAC address
        /// for the destination code must be found; it then replaces macAddr and the MPRID is
        /// regenerated. Returns false if any step fails.
        /// </summary>
        private bool CheckRegistInfo(string regKey, string modelname)
        {
            bool result = false;
            string key = regKey;

            bool isTerm = false;
            int UseDays = 0;
            string modelName = string.Empty;
            string regnumber = string.Empty;
            string licensekey = string.Empty;
            string destcode = string.Empty;
            if (LicenceKeyManage.Instance.GetCheckRegistKeyInfo(key, ref modelName, ref regnumber, ref licensekey, ref destcode))
            {

                String strError = string.Empty;
                bool blnCheckMacAddr = false;
                if (LicenceKeyManage.Instance.CheckRegistKeyIntegrity(regnumber, destcode, ref isTerm, ref UseDays, ref strError, ref blnCheckMacAddr))
                {
                    if (strError.StartsWith(modelname))
                    {
                        if (blnCheckMacAddr)
                        {
                            string updateMACAddr = LicenceKeyManage.Instance.GetMyPCMACAddress(destcode);

                            if (!string.IsNullOrEmpty(updateMACAddr))
                            {
                                macAddr = updateMACAddr;

                                LicenceKeyManage.Instance.CreateMPRIDInfo(macAddr, destCode);
                                txtMPRID.Text = LicenceKeyManage.Instance.MPRIDInfo;

                                result = true;
                            }//if
                        }
                        else
                        {
                            result = true;
                        }//if
                    }//if
                }//if
            }//if

            return result;
        }

        /// <summary>
        /// Register is enabled exactly when at least one row has ActFlag false; any error from the
        /// filter disables it.
        /// </summary>
        private void SetupRegisterButton()
        {
            try
            {
                if (licTable.Select("ActFlag = false").Length != 0)
                {
                    btnRegister.IsEnabled = true;
                }
                else
                {
                    btnRegister.IsEnabled = false;
                }//if
            }
            catch
            {
                btnRegister.IsEnabled = false;
            }
        }

        /// <summary>
        /// Asks the user to confirm and checks that each single-instance option appears at most
        /// once. It then builds the license text with RegistLicense, encrypts it and writes it to
        /// the registry value of each option present. On success it marks every row registered,
        /// closes the panel and raises onForceLogout.
        /// </summary>
        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            //確認ウィンドウの表示
            string confirm_material = Properties.Resources.msg6211 + Environment.NewLine +
                                        Properties.Resources.msg6212 + Environment.NewLine +
                                        Properties.Resources.msg6215 + Environment.NewLine +
                                        Properties.Resources.msg6216;

            MessageBoxResult boxResult = MessageBox.Show(confirm_material, Properties.Resources.msg6210,
                MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
            //キャンセルの場合は戻る
            if (boxResult != MessageBoxResult.OK)
                return;

            int result_code = 0;
            string fm_keystr = string.Empty;
            string fr_keystr = string.Empty;
            string tmp_keystr = string.Empty;

            // Always true here because result_code starts at 0. The loop keeps going after a
            // duplicate, so the last duplicate found decides which warning appears.
            if (result_code == 0)
            {
                //--ライセンスキー解釈--start
                foreach (DataRow row in licTable.Rows)
                {
                    string modelname = (string)row["ModelName"];

                    // StartsWith matches by prefix, so any model name that begins with the listed
                    // text counts as that option.
                    if (modelname != null &&  modelname.StartsWith("WV-ASE231"))
                    {
                        if (!string.IsNullOrEmpty(fm_keystr))
                        {
                            result_code = -5;
                        }
                        else
                        {
                            fm_keystr = (string)row["RegKey"];
                        }//if
                    }

                    if (modelname != null &&  modelname.StartsWith("360-degree camera"))
                    {
                        if (!string.IsNullOrEmpty(fr_keystr))
                        {
                            result_code = -7;
                        }
                        else
                        {
                            fr_keystr = (string)row["RegKey"];
                        }//if
                    }

                    if (modelname != null &&  modelname.StartsWith("WV-ASE902"))
                    {
                        if (!string.IsNullOrEmpty(tmp_keystr))
                        {
                            result_code = -8;
                        }
                        else
                        {
                            tmp_keystr = (string)row["RegKey"];
                        }//if
                    }//if
                    //--ライセンスキー解釈--end
                }
            }//if

            bool cancelFlag = false;
            // Any warning branch skips registration, but the button reset after this chain still
            // runs.
            if (result_code == -1)
            {
                MessageBox.Show(Properties.Resources.msg6204, Properties.Resources.msg6214,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (result_code == -2)
            {
                MessageBox.Show(Properties.Resources.msg6205, Properties.Resources.msg6214,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (result_code == -3)
            {
                MessageBox.Show(Properties.Resources.msg6206, Properties.Resources.msg6214,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (result_code == -4)
            {
                MessageBox.Show(Properties.Resources.msg6207, Properties.Resources.msg6214,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (result_code == -5)
            {
                MessageBox.Show(Properties.Resources.msg6218, Properties.Resources.msg6214,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (result_code == -6)
            {
                MessageBox.Show(Properties.Resources.msg6219, Properties.Resources.msg6214,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (result_code == -7)
            {
                MessageBox.Show(Properties.Resources.msg6223, Properties.Resources.msg6214,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else if (result_code == -8)
            {
                MessageBox.Show(Properties.Resources.msg6224, Properties.Resources.msg6214,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                string registkey = "";
                // RegistLicense shows its own warning on a duplicate before returning false, and
                // the msg6208 warning in the else branch then follows it.
                if (RegistLicense(out registkey))
                {
                    // A failed encryption turns registkey into the empty string, which makes each
                    // setter return false without writing anything.
                    toDESStr(ref registkey, secretKey);
                    {
                        bool fmResultFlag = true;
                        // Each option key present in the table gets the same full encrypted text
                        // in its own registry value; an absent option leaves its result flag true.
                        if (!string.IsNullOrEmpty(fm_keystr))
                        {
                            fmResultFlag = SetRegFaceMatch(registkey);
                        }

                        bool frResultFlag = true;
                        if (!string.IsNullOrEmpty(fr_keystr))
                        {
                            frResultFlag = SetReg360DegreeCamera(registkey);
                        }

                        if (!string.IsNullOrEmpty(tmp_keystr))
                        {
                            SetRegFourMonitor(registkey);
                        }
         
                        // Success requires the face-matching and 360-degree writes, each counted
                        // as true when that option is absent.
                        if (fmResultFlag && frResultFlag)
                        {
                            //全ライセンスキーを「済」に変更
                            AllStsActivated();
                            cancelFlag = true;
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.msg6208, Properties.Resources.msg6214,
                                                MessageBoxButton.OK, MessageBoxImage.Warning);
                        }//if
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.msg6208, Properties.Resources.msg6214,
                                                MessageBoxButton.OK, MessageBoxImage.Warning);
                }//if
            }//if

            // Runs on every outcome after confirmation, clearing the selection and recomputing
            // Register.
            btnModify.IsEnabled = false;
            btnDelete.IsEnabled = false;
            SetupRegisterButton();
            grid1.SelectedIndex = -1;

            // btnLicense_Click toggles by caption, so it closes the panel only if the panel was
            // open.
            if (cancelFlag)
            {
                btnLicense_Click(null, null);
                
                if(onForceLogout != null)
                {
                    //ライセンス更新による画面の再規定を通知する
                    onForceLogout(null, null);
                }
            }
        }

        /// <summary>
        /// Marks every unregistered row as registered, so those rows lock and Register turns off;
        /// errors are ignored.
        /// </summary>
        private void AllStsActivated()
        {
            //変更済みを探して「済」に変更する
            try
            {
                DataRow[] rows = licTable.Select("ActFlag = false");
                if (rows.Length > 0)
                {
                    foreach (DataRow row in rows)
                    {
                        row["ActSts"] = "Activated";
                        row["ActFlag"] = true;
                    }
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Writes the three-byte array to REBOOT_FILE_NAME in the current directory, replacing any
        /// existing file; returns false on any write error.
        /// </summary>
        private bool MakeRebootFile()
        {
            // ESC
            byte[] writebyte = new byte[3] { 0x1b, 0x0d, 0x0a };

            try
            {
                File.WriteAllBytes(LIC_LOCAL_FILE_PATH + REBOOT_FILE_NAME, writebyte);
            }
            catch
            {
                return false;
            }//try

            return true;
        }


        /// <summary>
        /// Exceptions from File.Delete reach the caller.
        /// </summary>
        private void DeleteFile(string fileFullPath)
        {
            File.Delete(fileFullPath);
        }

        private bool RegistLicense(out string strLicInfo)
        {
            string registKey = "";
            strLicInfo = "";
            StringBuilder tmpbuf = new StringBuilder();
            tmpbuf.Append("0=");
            tmpbuf.Append(macAddr);
            tmpbuf.Append(Environment.NewLine);
            tmpbuf.Append("1=");
            tmpbuf.Append(destCode);
            tmpbuf.Append(Environment.NewLine);

            bool asc_regflag = false;
            bool asm_regflag = false;
            bool fire_regflag = false;
            bool fm_regflag = false;
            bool fr_regflag = false;
            bool four_monitor_regflag = false;
            foreach (DataRow row in licTable.Rows)
            {
                registKey = (string)row["RegKey"];
                string modelname = (string)row["ModelName"];
                string registNum = (string)row["RegNum"];

                // Main-product rows contribute a line only above ALLCHECK_VERSION and are dropped
                // without a message otherwise.
                if (modelname != null &&  modelname.StartsWith("WV-ASC970"))
                {
                    if (_asc970ver > ALLCHECK_VERSION)
                    {
                        if (asc_regflag)
                        {
                            MessageBox.Show(Properties.Resources.msg6204, Properties.Resources.msg6214,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                            return false;
                        }
                        tmpbuf.Append("901=");
                        tmpbuf.Append(registNum);
                        tmpbuf.Append(Environment.NewLine);
                        asc_regflag = true;
                    }
                }
                else if (modelname != null &&  modelname.StartsWith("WV-ASM970"))
                {
                    if (_asc970ver > ALLCHECK_VERSION)
                    {
                        if (asm_regflag)
                        {
                            MessageBox.Show(Properties.Resources.msg6205, Properties.Resources.msg6214,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                            return false;
                        }
                        tmpbuf.Append("902=");
                        tmpbuf.Append(registNum);
                        tmpbuf.Append(Environment.NewLine);
                        asm_regflag = true;
                    }
                }
                else if (modelname != null &&  modelname.StartsWith("WV-ASE901"))
                {
                    // A second row of the same type shows that type's warning and returns false,
                    // leaving strLicInfo empty.
                    if (fire_regflag)
                    {
                        MessageBox.Show(Properties.Resources.msg6206, Properties.Resources.msg6214,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                    tmpbuf.Append("903=");
                    tmpbuf.Append(registNum);
                    tmpbuf.Append(Environment.NewLine);
                    fire_regflag = true;
                }
                else if (modelname != null &&  modelname.StartsWith("WV-ASE231"))
                {
                    if (fm_regflag)
                    {
                        MessageBox.Show(Properties.Resources.msg6218, Properties.Resources.msg6214,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                    tmpbuf.Append("904=");
                    tmpbuf.Append(registNum);
                    tmpbuf.Append(Environment.NewLine);
                    fm_regflag = true;
                }
                else if (modelname != null &&  modelname.StartsWith("360-degree camera"))
                {
                    if (fr_regflag)
                    {
                        MessageBox.Show(Properties.Resources.msg6223, Properties.Resources.msg6214,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                    tmpbuf.Append("999=");
                    tmpbuf.Append(registNum);
                    tmpbuf.Append(Environment.NewLine);
                    fr_regflag = true;
                }
                else if (modelname != null &&  modelname.StartsWith("WV-ASE902"))
                {
                    if (four_monitor_regflag)
                    {
                        MessageBox.Show(Properties.Resources.msg6224, Properties.Resources.msg6214,
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                    tmpbuf.Append("905=");
                    tmpbuf.Append(registNum);
                    tmpbuf.Append(Environment.NewLine);
                    four_monitor_regflag = true;
                }//if
            }//foreach
            
            // Each line ends with Environment.NewLine, matching the separator that
            // GetInformationFromLicInfo splits on.
            strLicInfo = tmpbuf.ToString();
            return true;
        }

        private void btnHelp_click(object sender, RoutedEventArgs e)
        {
            DispHelp();
        }

        /// <summary>
        /// Uses only the English help file name, resolved against the current working directory; a
        /// missing file shows msg6217.
        /// </summary>
        private void DispHelp()
        {
                string filePath = strEngHelpFileName;

                if (File.Exists(filePath))
                {
                    System.Windows.Forms.Help.ShowHelp(null, filePath);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.msg6217, Properties.Resources.msg6214,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }//if
        }

        private void HelpExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            DispHelp();
            return;
        }

        private void CanHelpExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // The help command is always enabled, whatever the control's state.
            e.CanExecute = true;
        }

        private string GetRegFaceMatch()
        {
            // Uses a new registry accessor for each call and returns null after tracing the
            // message on any exception; what it returns when the value does not exist depends on
            // getRegist.
            string strKeyValue = null;
            try
            {
                ClsRegAccess raccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
                raccess.getRegist("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE231", out strKeyValue);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("GetRegFaceMatch Error:" + e.Message);
                strKeyValue = null;
            }

            return strKeyValue;
        }
        //[PRJ車] ここから
        private string GetRegFisheye()
        {
            // Same pattern as GetRegFaceMatch, for the 360-degree option value.
            string strKeyValue = null;
            try
            {
                ClsRegAccess raccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
                raccess.getRegist("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE999", out strKeyValue);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("GetRegFisheye Error:" + e.Message);
                strKeyValue = null;
            }

            return strKeyValue;
        }

        private string GetRegFourMonitor()
        {
            // Same pattern as GetRegFaceMatch, for the four-monitor option value.
            string strKeyValue = null;
            try
            {
                ClsRegAccess raccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
                raccess.getRegist("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE902", out strKeyValue);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("GetRegFourMonitor Error:" + e.Message);
                strKeyValue = null;
            }

            return strKeyValue;
        }
        //[PRJ車] ここまで

        private bool SetRegFaceMatch(string regkey)
        {
            // Returns true only when a non-empty key reached setRegData without throwing; an empty
            // key writes nothing and returns false.
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(regkey))
                {
                    ClsRegAccess raccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
                    raccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE231", regkey);
                    // 処理に失敗しても途中で例外終了せずにfalseを返すようなつもり
                    result = true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("SetRegFaceMatch Error:" + e.Message);
                result = false;
            }
            return result;
        }

        //[PRJ車] ここから

        private bool SetReg360DegreeCamera(string regkey)
        {
            // Same pattern as SetRegFaceMatch, for the 360-degree option value.
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(regkey))
                {
                    ClsRegAccess raccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
                    raccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE999", regkey);

                    result = true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("SetRegFisheye Error:" + e.Message);
                result = false;
            }
            return result;
        }

        private bool SetRegFourMonitor(string regkey)
        {
            // Same pattern as SetRegFaceMatch, for the four-monitor option value.
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(regkey))
                {
                    ClsRegAccess raccess = new CALRIVEX.Lib.RegistryAccess.ClsRegAccess();
                    raccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE902", regkey);

                    result = true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("SetRegFourMonitor Error:" + e.Message);
                result = false;
            }
            return result;
        }

        //[PRJ車] ここまで


        #region "DES Conversion"
        /// <summary>
        /// DES暗号化されたライセンス情報(Base64)を復号する
        /// </summary>
        /// <param name="strOrigin"></param>
        /// <param name="Key"></param>
        public void fromDESStr(ref string strOrigin, byte[] Key)
        {
            // Null or empty input is left unchanged. Otherwise the text is Base64-decoded,
            // DES-decrypted with Key as both key and IV under the provider's default CBC mode and
            // PKCS7 padding, and decoded as UTF-8. Invalid Base64, a wrong key length or a padding
            // error all yield the empty string.
            if (!String.IsNullOrEmpty(strOrigin))
            {
                try
                {
                    byte[] before = Convert.FromBase64String(strOrigin);
                    DESCryptoServiceProvider kagi = new DESCryptoServiceProvider();
                    kagi.Key = Key;//8バイトの文字じゃないとだめよ
                    kagi.IV = Key;
                    ICryptoTransform decrypted = kagi.CreateDecryptor();
                    byte[] after =
                        decrypted.TransformFinalBlock(before, 0, before.Length);
                    decrypted.Dispose();
                    strOrigin = Encoding.UTF8.GetString(after);
                }
                catch
                {
                    strOrigin = String.Empty;
                }
            }
        }
        /// <summary>
        /// ライセンス情報をDES暗号化し、Base64文字列にする
        /// </summary>
        /// <param name="strOrigin"></param>
        /// <param name="Key"></param>
        public void toDESStr(ref string strOrigin, byte[] Key)
        {
            // Inverse of fromDESStr. Only null is skipped, so an empty string still encrypts to
            // one padded block of Base64 text; any failure yields the empty string, which the
            // registry setters treat as a failed write.
            if (!(strOrigin == null))
            {
                try
                {
                    DESCryptoServiceProvider kagi = new DESCryptoServiceProvider();
                    kagi.Key = Key;//8バイトの文字じゃないとだめよ
                    kagi.IV = Key;
                    byte[] before = Encoding.UTF8.GetBytes(strOrigin);
                    ICryptoTransform encrypted =
                        kagi.CreateEncryptor();
                    byte[] after =
                        encrypted.TransformFinalBlock(before, 0, before.Length);
                    encrypted.Dispose();
                    strOrigin = Convert.ToBase64String(after);
                }
                catch
                {
                    strOrigin = String.Empty;
                }
            }
        }
        #endregion

        public void CloseLicense()
        {
            // Puts the panel into its closed state; btnLicense_Click relies on this caption to
            // know the panel is closed.
            btnLicense.Content = Properties.Resources.msg6220;
            sp_License.Visibility = Visibility.Collapsed;
        }
    }
}
