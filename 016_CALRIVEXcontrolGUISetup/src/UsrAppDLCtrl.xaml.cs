/*
 * Backs a setup panel with two jobs. The download part copies the checked viewer installers from
 * folders relative to the process's current directory into a local folder the operator picks.
 * getFolderInfo refuses network, write-denied and overlong folders, and btnDL_Click then copies
 * the files and reports counts. The external-application part loads the title, launch path and
 * icon path from one registry key whenever the control becomes visible and keeps each loaded value
 * as a baseline; the TextChanged handlers raise a per-field change flag whenever the text differs
 * from that baseline. opeRegData, also reached through AppSubmitClick, writes only flagged fields,
 * moves the baselines and raises MySetRegistMes once, while AppResetClick instead puts flagged
 * fields back to their baselines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using CALRIVEX.Lib.Common;
using CALRIVEX.Lib.RegistryAccess;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;

namespace CALRIVEX.control.GUI.Setup
{
    ///// <summary>
    ///// 拡張アプリケーションのダウンロードコントロール
    ///// </summary>
    public partial class UsrAppDLCtrl : UserControl
    {
        /// <summary>
        /// ダウンロードダイアログ表示状態フラグ
        /// </summary>
        private Boolean fdfIsVisible = false;

        /// <summary>
        /// ビューワファイルパス
        /// </summary>
        private const string ViewerPath = @".\Viewer\";
        /// <summary>
        /// ビューワファイル名（HD / derivation ビューワ）
        /// </summary>
        private const string HDViewer = @"Viewer.exe";
        /// <summary>
        /// ビューワファイルパス（NX / pirameters ビューワ）
        /// </summary>
        private const string ViewerPath_P = @".\Viewer\NXViewer\P\";
        /// <summary>
        /// ビューワファイルパス（NX / 諧調 ビューワ）
        /// </summary>
        private const string ViewerPath_CH = @".\Viewer\NXViewer\CH\";
        /// <summary>
        /// ビューワファイル名（NX / pirameters ビューワ）
        /// </summary>
        private const string NXViewer_P = @"n3vsetupnx.exe";
        /// <summary>
        /// ビューワファイル名（NX / 諧調 ビューワ）
        /// </summary>
        private const string NXViewer_CH = @"n3vsetupnxch.exe";
        /// <summary>
        /// NDコンバータファイルパス
        /// </summary>
        private const string NORLALIOConvPath = @".\NDImageConverter\";
        /// <summary>
        /// NDコンバータファイル名
        /// </summary>
        private const string QuadaFen = @"NDImageConverter.zip";

        /// <summary>
        /// アイコンファイル選択時の拡張子
        /// </summary>
        private const string IconFileExt = @"Images(*.jpg;*.png;*.bmp)|*.jpg;*.png;*.bmp";

        /// <summary>
        /// アプリケーションタイトル最大文字数
        /// </summary>
        private const Int32 ExtAppTitleMaxLength = 32;
        /// <summary>
        /// アプリケーションファイル名に使用できない文字列群
        /// </summary>
        private const string AppFileNameExcludeChars = @"*?""<>|";
        /// <summary>
        /// アプリケーションファイル名・コロン除く
        /// </summary>
        private const string AppFileNameExcludeChars_Colon = @":";
        /// <summary>
        /// アプリケーションファイルパス最大文字数
        /// </summary>
        private const Int32 AppFilePathMaxLength = 256;

        /// <summary>
        /// レジストリ書込データクラスのインスタンス
        /// </summary>
        private CALRIVEX.Lib.RegistryAccess.ClsRegAccess lRegAccess;
        /// <summary>
        /// 有効なデータ有バリュー送信（レジストリ書込）出力要求フラグ
        /// </summary>
        private bool MySetRegistMes_Reqired = false;
        
        #region イベント

        /// <summary>
        /// 出力要求イベント
        /// </summary>
        public event EventHandler<RecvArg> MySetRegistMes;
        #endregion

        #region ユーザーコントロールの表示状態
        /// <summary>
        /// ユーザーコントロールの表示状態
        /// </summary>
        public bool IsDialogVisible
        {
            // Set true in getFolderInfo just before the folder picker opens and set false only at
            // the end of btnDL_Click, so it stays true through the copy and the summary dialog;
            // the early return in btnDL_Click before the picker leaves it untouched.
            get { return this.fdfIsVisible; }
        }
        #endregion

        #region 親ウインドウ
        /// <summary>
        /// 親ウインドウ
        /// </summary>
        public Window owner { get; set; }
        #endregion

        #region 送信ボタン押下前での変更の画面クリア対応
        /// <summary>
        /// 拡張アプリケーションタイトル変更フラグ
        /// </summary>
        private bool _blnChgExtAppTitleFlg = false;
        /// <summary>
        /// アプリケーションファイルパス変更フラグ
        /// </summary>
        private bool _blnChgAppFilePathFlg = false;
        /// <summary>
        /// アイコンファイルパス変更フラグ
        /// </summary>
        private bool _blnChgIconFilePathFlg = false;

        /// <summary>
        /// 送信前：拡張アプリケーションタイトル
        /// </summary>
        private string ChgBeforeExtAppTitle = null;
        /// <summary>
        /// 送信前：アプリケーションファイルパス
        /// </summary>
        private string ChgBeforeAppFilePath = null;
        /// <summary>
        /// 送信前：アイコンファイルパス
        /// </summary>
        private string ChgBeforeIconFilePath = null;

        /// <summary>
        /// 拡張アプリケーションタイトル変更フラグ
        /// </summary>
        public bool blnChgExtAppTitleFlg
        {
            get { return this._blnChgExtAppTitleFlg; }
            set { this._blnChgExtAppTitleFlg = value; }
        }
        /// <summary>
        /// アプリケーションファイルパス変更フラグ
        /// </summary>
        public bool blnChgAppFilePathFlg
        {
            get { return this._blnChgAppFilePathFlg; }
            set { this._blnChgAppFilePathFlg = value; }
        }
        /// <summary>
        /// アイコンファイルパス変更フラグ
        /// </summary>
        public bool blnChgIconFilePathFlg
        {
            get { return this._blnChgIconFilePathFlg; }
            set { this._blnChgIconFilePathFlg = value; }
        }

        /// <summary>
        /// True when at least one of the three fields holds an edit not yet written. Assigning sets
        /// or clears all three flags together without touching the text boxes or baselines, so
        /// clearing it makes opeRegData write nothing and AppResetClick restore nothing.
        /// </summary>
        public bool AllChgFlg
        {
            get 
            {
                if (this._blnChgExtAppTitleFlg == true ||
                    this._blnChgAppFilePathFlg == true ||
                    this._blnChgIconFilePathFlg == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                this._blnChgExtAppTitleFlg = value;
                this._blnChgAppFilePathFlg = value;
                this._blnChgIconFilePathFlg = value;
            }
        }
        #endregion

        #region 生成処理
        /// <summary>
        /// 生成処理
        /// </summary>
        public UsrAppDLCtrl()
        {
            InitializeComponent();
            // One registry accessor serves every read in UserControl_IsVisibleChanged and every
            // write in the opeReg methods.
            this.lRegAccess = new ClsRegAccess();
        }
        #endregion

        #region ユーザコントロールの全チェックボックスを未選択状態にする
        /// <summary>
        /// ユーザコントロールの全チェックボックスを未選択状態にする
        /// </summary>
        public void ResetAllChkBox()
        {
            // Only the two viewer checkboxes are reset; the external-application text boxes are
            // left as they are.
            chkNXViewer.IsChecked = false;
            chkHDViewer.IsChecked = false;
        }
        #endregion

        #region フォルダ情報取得処理
        /// <summary>
        /// フォルダ情報取得処理
        /// </summary>
        /// <returns>フォルダ情報</returns>
        private string getFolderInfo()
        {
            // Returns the chosen folder with a trailing backslash so callers can append a file
            // name directly, or null when the picker is cancelled or a check below refuses the
            // folder after telling the operator why.
            string Ret = null;
            System.Windows.Forms.FolderBrowserDialog Dlg = new System.Windows.Forms.FolderBrowserDialog();
            Dlg.Description = Properties.Resources.msg3122;
            Dlg.ShowNewFolderButton = false;
            // Raised before the modal picker so IsDialogVisible reports true while it is open; no
            // path in this method lowers it again, btnDL_Click does that.
            this.fdfIsVisible = true;

            System.Windows.Forms.DialogResult DlgResult = Dlg.ShowDialog();
            if (DlgResult == System.Windows.Forms.DialogResult.OK)
            {
                string SelectPath = Dlg.SelectedPath;
                // FolderBrowserDialog returns a drive root such as C:\ with its backslash but
                // other folders without one, so C:\Tools becomes C:\Tools\ while C:\ is kept as it
                // is.
                if (SelectPath.EndsWith(@"\"))
                {
                    Ret = SelectPath;
                }
                else
                {
                    Ret = SelectPath + @"\";
                }

                #region ネットワークドライブ判定
                // ネットワークドライブであるか判定
                String strRootPath = System.IO.Path.GetPathRoot(Ret);
                // GetPathRoot of a UNC path such as \\server\share\dir\ returns \\server\share,
                // which starts with a backslash; drive-letter roots such as C:\ fall through to
                // the DriveInfo check.
                if (strRootPath.StartsWith(@"\"))
                {
                    // ネットワークドライブのためNG
                    msgDialog dialog = new msgDialog(iconSelect.Information, null, Properties.Resources.msg5141, null, Properties.Resources.msg5140);
                    dialog.Owner = this.owner;
                    dialog.ShowDialog();
                    Ret = null;

                    Dlg.Dispose();
                    Dlg = null;
                    return Ret;
                }
                // Catches mapped network drives, whose roots look like local drive letters and so
                // pass the UNC test above.
                DriveInfo dInfo = new DriveInfo(strRootPath);
                if (dInfo.DriveType == DriveType.Network)
                {
                    // ネットワークドライブのためNG
                    msgDialog dialog = new msgDialog(iconSelect.Information, null, Properties.Resources.msg5141, null, Properties.Resources.msg5140);
                    dialog.Owner = this.owner;
                    dialog.ShowDialog();
                    Ret = null;

                    Dlg.Dispose();
                    Dlg = null;
                    return Ret;
                }
                #endregion

                #region アクセス権所有者確認
                // The trailing backslash added above is dropped before the DirectoryInfo is built.
                DirectoryInfo dirInfo = new DirectoryInfo(Ret.Remove(Ret.Length - 1));
                System.Security.AccessControl.DirectorySecurity security = dirInfo.GetAccessControl();
                // The folder owner is read as an NTAccount so that it can be compared with the
                // identities of the access rules, which are read in the same form.
                System.Security.Principal.NTAccount nt = (System.Security.Principal.NTAccount)security.GetOwner(typeof(System.Security.Principal.NTAccount));

                // Both explicit and inherited rules are enumerated, but only the first rule whose
                // identity equals the owner is examined, because the loop breaks after it whether
                // or not it refuses the folder.
                foreach (System.Security.AccessControl.FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount)))
                {
                    if (nt.Equals(rule.IdentityReference))
                    {
                        // Refuses only a Deny rule that includes WriteData; an Allow rule for the
                        // owner, or no rule for the owner at all, lets the folder through.
                        if ((rule.AccessControlType == System.Security.AccessControl.AccessControlType.Deny) &&
                        (rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) != 0)
                        {
                            // アクセス権がないので書込できないためNG
                            msgDialog dialog = new msgDialog(iconSelect.Information, null, Properties.Resources.msg5047, null, Properties.Resources.msg5046);
                            dialog.Owner = this.owner;
                            dialog.ShowDialog();
                            Ret = null;

                            Dlg.Dispose();
                            Dlg = null;
                            return Ret;
                        }

                        break;
                    }
                }
                #endregion

                #region バスサイズ確認
                // フォルダパスが248文字以上の場合はコピーできない
                if (Ret.Length >= 248)
                {
                    // コピーできないためNG
                    msgDialog dialog = new msgDialog(iconSelect.Information, null, Properties.Resources.msg5047, null, Properties.Resources.msg5200);
                    // Reached when the folder path, including its trailing backslash, is 248
                    // characters or more; for example a 247-character folder plus the backslash
                    // makes 248 and is refused.
                    dialog.Owner = this.owner;
                    dialog.ShowDialog();
                    Ret = null;

                    Dlg.Dispose();
                    Dlg = null;
                    return Ret;
                }
                #endregion
            }
            else if (DlgResult == System.Windows.Forms.DialogResult.Cancel)
            {
                // Cancel, like any other result that is not OK, returns null.
                Ret = null;
            }

            // Every exit path disposes the Windows Forms dialog before returning.
            Dlg.Dispose();
            Dlg = null;
            return Ret;
        }
        #endregion

        #region 送信ボタン：クリック時
        /// <summary>
        /// 送信ボタン：クリック時
        /// </summary>
        public void AppSubmitClick()
        {
            // Submitting is the same as calling opeRegData: only fields whose change flags are set
            // are written.
            opeRegData();
        }
        #endregion

        #region クリアボタン：クリック時
        /// <summary>
        /// クリアボタン：クリック時
        /// </summary>
        public void AppResetClick()
        {
            // チェックボックス釦 非選択
            ResetAllChkBox();
            // テキストボックスのデータ未送信の場合、
            if (_blnChgExtAppTitleFlg == true)
            {
                // 送信前の文字列状態に戻す
                this.txtAppTitle.Text = ChgBeforeExtAppTitle;
                // テキストボックス編集フラグをリセットする。
                _blnChgExtAppTitleFlg = false;
            }
            // テキストボックスのデータ未送信の場合、
            if (_blnChgAppFilePathFlg == true)
            {
                // 送信前の文字列状態に戻す
                this.txtAppFilePath.Text = ChgBeforeAppFilePath;
                // テキストボックス編集フラグをリセットする。
                _blnChgAppFilePathFlg = false;
            }
            // テキストボックスのデータ未送信の場合、
            if (_blnChgIconFilePathFlg == true)
            {
                // 送信前の文字列状態に戻す
                this.txtIconFilePath.Text = ChgBeforeIconFilePath;
                // テキストボックス編集フラグをリセットする。
                _blnChgIconFilePathFlg = false;
            }
        }
        #endregion

        #region レジストリデータ設定
        /// <summary>
        /// レジストリパラメータにデータを一括送信
        /// </summary>
        public void opeRegData()
        {
            // The request flag is cleared first so that only writes made during this call can
            // raise the event below.
            MySetRegistMes_Reqired = false;     // 有効なデータ出力要求フラグリセット
            // Each call writes its field only when its change flag is set and sets the request
            // flag when it does, so the event below depends on whether any field was written, not
            // on the order of the three calls.
            opeRegExtAppTitle();
            opeRegAppFilePath();
            opeRegIconFilePath();

            // The event is raised once however many fields were written, always with the name
            // AppFilePath, also when only the title or icon changed; with no subscriber the
            // registry writes still happen but nothing is announced.
            if (MySetRegistMes_Reqired && MySetRegistMes != null)
            {
                // 有効なデータ出力要求フラグ状態により書込み要求出力
                MySetRegistMes(this, new RecvArg(new System.EventArgs(), "AppFilePath"));
            }

            // Cleared again so the request flag never stays set between calls.
            MySetRegistMes_Reqired = false;     // 有効なデータ出力要求フラグリセット
        }
        /// <summary>
        /// レジストリパラメータに拡張アプリケーションタイトルをデータ送信
        /// </summary>
        private void opeRegExtAppTitle()
        {
            // テキストボックスのデータ変更有りの場合、
            if (_blnChgExtAppTitleFlg == true)
            {
                string Value = this.txtAppTitle.Text;
                // The box content is written as it stands, already cut to 32 characters by its
                // TextChanged handler; afterwards the baseline takes this value, so a later
                // AppResetClick restores the saved text rather than the text loaded on the last
                // show.
                this.lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Application", "ExtAppTitle", Value);
                // 送信前の文字列インスタンスを更新する。
                ChgBeforeExtAppTitle = Value;
                // テキストボックス編集フラグをリセットする。
                _blnChgExtAppTitleFlg = false;
                // 有効なデータ出力要求フラグセット
                MySetRegistMes_Reqired = true;
            }
        }
        /// <summary>
        /// レジストリパラメータにアプリケーションファイルパスをデータ送信
        /// </summary>
        private void opeRegAppFilePath()
        {
            // テキストボックスのデータ変更有りの場合、
            if (_blnChgAppFilePathFlg == true)
            {
                string Value = this.txtAppFilePath.Text;
                // The stored value may hold a quoted path followed by options, such as "C:\My
                // App\a.exe" /s, exactly as txtAppFilePath_TextChanged left it.
                this.lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Application", "AppFilePath", Value);
                // 送信前の文字列インスタンスを更新する。
                ChgBeforeAppFilePath = Value;
                // テキストボックス編集フラグをリセットする。
                _blnChgAppFilePathFlg = false;
                // 有効なデータ出力要求フラグセット
                MySetRegistMes_Reqired = true;
            }
        }
        /// <summary>
        /// レジストリパラメータにアイコンファイルパスをデータ送信
        /// </summary>
        private void opeRegIconFilePath()
        {
            // テキストボックスのデータ変更有りの場合、
            if (_blnChgIconFilePathFlg == true)
            {
                string Value = this.txtIconFilePath.Text;
                // The icon path is stored without any cleaning, since its TextChanged handler only
                // keeps the change flag.
                this.lRegAccess.setRegData("SOFTWARE\\Lorvolin\\ASM970\\Application", "IconFilePath", Value);
                // 送信前の文字列インスタンスを更新する。
                ChgBeforeIconFilePath = Value;
                // テキストボックス編集フラグをリセットする。
                _blnChgIconFilePathFlg = false;
                // 有効なデータ出力要求フラグセット
                MySetRegistMes_Reqired = true;
            }
        }
        #endregion

        #region ユーザコントロールのVisivility.Collapsedから、Visivility.Visibleに変更する際に走る関数
        /// <summary>
        /// ユーザコントロールのVisivility.Collapsedから、Visivility.Visibleに変更する際に走る関数
        /// TabControlのVisivilityによる表示切替（Visivility.Collapsed、Visivility.Visible）では、
        /// Xamlファイルで定義しているイベント「IsVisibleChanged」で起動する関数で、
        /// チェックボックスを未選択状態に戻し、レジストリから設定値を読み出して表示する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on both show and hide, but only the change to visible reloads; hiding keeps
            // unsent edits in the boxes, and the next show overwrites them with the stored values.
            if (this.IsVisible == true)
            {
                #region チェックボックスの初期化
                ResetAllChkBox();
                #endregion

                #region レジストリデータ取得
                string ExtAppTitle = this.lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Application", "ExtAppTitle", string.Empty);
                // The baseline is set before the text so that the TextChanged raised by the
                // assignment compares the new text with the new baseline and leaves the change
                // flag cleared; swapping the two lines would mark every loaded value as edited.
                ChgBeforeExtAppTitle = ExtAppTitle;
                // A stored title longer than 32 characters is cut by txtAppTitle_TextChanged, so
                // the box then differs from the baseline and is flagged; for example a
                // 40-character stored title shows 32 characters and is written back shortened on
                // the next submit.
                this.txtAppTitle.Text = ExtAppTitle;

                string AppFilePath = this.lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Application", "AppFilePath", string.Empty);
                ChgBeforeAppFilePath = AppFilePath;
                // Likewise a stored path holding characters that txtAppFilePath_TextChanged
                // removes, or longer than 256 characters, is cleaned on display and flagged as
                // changed.
                this.txtAppFilePath.Text = AppFilePath;

                string IconFilePath = this.lRegAccess.getRegData("SOFTWARE\\Lorvolin\\ASM970\\Application", "IconFilePath", string.Empty);
                ChgBeforeIconFilePath = IconFilePath;
                this.txtIconFilePath.Text = IconFilePath;
                #endregion
            }
        }
        #endregion

        #region ダウンロード釦のリスナー
        /// <summary>
        /// ダウンロード釦のリスナー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDL_Click(object sender, RoutedEventArgs e)
        {
            // チェックボックスの全てが非選択（IsChecked=false）であればメッセージを表示して戻る。
            if ((bool)chkNXViewer.IsChecked == false && (bool)chkHDViewer.IsChecked == false)
            {
                // Shown when neither viewer is checked; the folder picker is not opened and
                // fdfIsVisible is not touched.
                msgDialog dialog = new msgDialog(iconSelect.Information, null, Properties.Resources.msg5047, null, Properties.Resources.msg5201);
                dialog.Owner = this.owner;
                dialog.ShowDialog();
                return ;
            }

            #region ダウンロードフォルダ名取得
            // getFolderInfo returns either a folder ending in a backslash or null; on null it has
            // already explained any refusal, so nothing is copied and no summary is shown.
            string targetdir = getFolderInfo();
            #endregion
	
            if (string.IsNullOrEmpty(targetdir) == false)
            {
                #region ファイルコピー
                string From;
                string To = null;

                // Each checked viewer adds exactly one to one of these counters, so their sum
                // equals the number of checked boxes; for example both checked with Viewer.exe
                // missing gives 1 success and 1 failure.
                Int32 CpCnt = 0;                    // ファイルコピー成功個数
                Int32 CpExCnt = 0;                  // ファイルコピー失敗個数

                if ((bool)chkNXViewer.IsChecked == true)
                {
                    try
                    {
                        // This local ViewerPath hides the class constant of the same name inside
                        // this try block only; the HD branch below uses the constant .\Viewer\.
                        string ViewerPath;
                        string NXViewer;
                        // The CH installer is chosen only when the P folder is absent and the CH
                        // folder exists; in every other case, including both folders absent, the P
                        // installer is tried and a missing file counts as a failure.
                        if ((Directory.Exists(ViewerPath_P) == false) &&
                            (Directory.Exists(ViewerPath_CH) == true))
                        {
                            NXViewer = NXViewer_CH;
                            ViewerPath = ViewerPath_CH;
                        }
                        else
                        {
                            NXViewer = NXViewer_P;
                            ViewerPath = ViewerPath_P;
                        }
                        if (File.Exists(ViewerPath + NXViewer) == true)
                        {
                            // Relative source paths resolve against the process's current
                            // directory, not against the folder of the executable.
                            From = System.IO.Path.GetFullPath(ViewerPath + NXViewer);
                            To = targetdir + NXViewer;
                            // A destination of 260 characters or more is counted as a failure
                            // without trying the copy; for example a 250-character folder plus
                            // n3vsetupnx.exe, 14 characters, makes 264 and is skipped.
                            if (To.Length < 260)
                            {
                                // Overwrites an existing file of the same name; any exception the
                                // copy throws is caught below and counted as one failure.
                                File.Copy(From, To, true);
                                CpCnt++;
                            }
                            else
                            {
                                CpExCnt++;
                            }
                        }
                        else
                        {
                            CpExCnt++;          // ファイルコピー失敗個数+1
                        }
                    }
                    catch (Exception)
                    {
                        // ファイルコピーに失敗
                        CpExCnt++;
                    }
                }

                // Runs independently of the NX copy, so a failure there does not stop this one.
                if ((bool)chkHDViewer.IsChecked == true)
                {
                    try
                    {
                        // The source is Viewer.exe directly under the constant .\Viewer\ folder,
                        // and the same 260-character limit applies to the destination.
                        if (File.Exists(ViewerPath + HDViewer) == true)
                        {
                            From = System.IO.Path.GetFullPath(ViewerPath + HDViewer);
                            To = targetdir + HDViewer;
                            if (To.Length < 260)
                            {
                                File.Copy(From, To, true);
                                CpCnt++;
                            }
                            else
                            {
                                CpExCnt++;
                            }
                        }
                        else
                        {
                            CpExCnt++;          // ファイルコピー失敗個数+1
                        }
                    }
                    catch (Exception)
                    {
                        // ファイルコピーに失敗
                        CpExCnt++;
                    }
                }
                #endregion

                #region 成功不成功メッセージ
                // The summary is shown with the success icon even when every copy failed; the two
                // counts carry the outcome.
                string msg = Properties.Resources.msg3124 + "(" + Properties.Resources.msg3125 + ": " + CpCnt.ToString() + "   " + Properties.Resources.msg3126 + ": " + CpExCnt.ToString() + ")";
                msgDialog dialog = new msgDialog(iconSelect.Success, null, Properties.Resources.msg5047, null, msg);
                dialog.Owner = this.owner;
                dialog.ShowDialog();
                #endregion
            }

            // Reached only after the checkbox test has passed, that is after the picker has been
            // shown.
            fdfIsVisible = false;
        }
        #endregion

        #region 拡張アプリケーションタイトルクリア釦：クリック時の処理
        /// <summary>
        /// 拡張アプリケーションタイトルクリア釦：クリック時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExtAppClear_Click(object sender, RoutedEventArgs e)
        {
            // 拡張アプリケーションのテキストボックスの文字列をクリアする。
            this.txtAppTitle.Clear();
            // Each Clear raises its box's TextChanged, which flags the field when its baseline is
            // not empty; nothing is written until the next submit, and AppResetClick can bring the
            // old values back.
            this.txtAppFilePath.Clear();
            this.txtIconFilePath.Clear();
        }
        #endregion

        /// *******************************************************************
        /// <summary>テキストボックス：テキスト変更イベント（拡張アプリケーションタイトル ）</summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e"></param>
        /// *******************************************************************
        private void txtAppTitle_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Any exception here is only traced, so the text and the flag stay as they were when
            // it was thrown.
            try
            {
                // テキストを取得
                TextBox tb = sender as TextBox;
                if (tb == null)
                {
                    return;
                }
                string Value = tb.Text;
                // 入力最大文字数以下チェック
                if (Value.Length > ExtAppTitleMaxLength)
                {
                    // Only the first 32 characters are kept, so characters past the limit are
                    // dropped from the end wherever they were typed; pasting 40 characters leaves
                    // the first 32.
                    Value = Value.Substring(0, ExtAppTitleMaxLength);
                }

                if (tb.Text != Value)
                {
                    if (tb.IsFocused == true)
                    {
                        // カーソル位置取得
                        int Position = tb.SelectionStart;
                        // 入力カーソル位置対応
                        Position -= tb.Text.Length - Value.Length;

                        // Assigning the cut text raises this handler again before the flag check
                        // below runs in this pass.
                        tb.Text = Value;

                        // カーソル位置設定
                        if (Position >= 0)
                        {
                            tb.SelectionStart = Position;
                        }
                    }
                    else
                    {
                        tb.Text = Value;
                    }
                }

                // テキストボックスのデータ変更有り(かつ未送信で変更手順しなかった場合も含む)
                if (_blnChgExtAppTitleFlg == false && ChgBeforeExtAppTitle != tb.Text)
                {
                    // The flag follows the text rather than the edit history: it is set on any
                    // difference from the baseline and cleared as soon as the text matches it
                    // again, so typing a letter and deleting it leaves nothing to write.
                    _blnChgExtAppTitleFlg = true;
                }
                // テキストボックスのデータ変更有りで送信前の文字列に戻った場合
                else if (_blnChgExtAppTitleFlg == true && ChgBeforeExtAppTitle == tb.Text)
                {
                    // テキストボックス編集フラグをリセットする。
                    _blnChgExtAppTitleFlg = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(
                    "ASM970.control.GUI.Setup.UsrAppDLCtrl.txtAppTitle_TextChanged [" + ex.ToString() + "]");
            }
        }

        /// *******************************************************************
        /// <summary>テキストボックス：テキスト変更イベント（アプリケーションファイルパス ）</summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e"></param>
        /// *******************************************************************
        private void txtAppFilePath_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Splits the entry into a path part and an options part, cleans only the path part,
            // then joins them again and limits the whole to 256 characters.
            try
            {
                // テキストを取得
                TextBox tb = sender as TextBox;
                if (tb == null)
                {
                    return;
                }
                string Value = tb.Text;

                // An empty box skips the cleaning and goes straight to the length and flag checks.
                if (Value.Length > 0)
                {
                    string strPath = string.Empty;
                    string strOpt = string.Empty;

                    // Quoted form: the path part runs through the closing quote and everything
                    // after it is options, so "C:\My App\a.exe" /s gives the quoted path and the
                    // options " /s" with their leading space.
                    if (Value.Substring(0, 1).Contains(@""""))
                    {
                        int p = Value.IndexOf(@"""", 1);
                        if (p >= 0)
                        {
                            strPath = Value.Substring(0, p + 1);
                            strOpt = Value.Substring(p + 1);
                        }
                        else
                        {
                            // With no closing quote yet, as while the path is still being typed,
                            // the whole text is treated as the path.
                            strPath = Value;
                            strOpt = string.Empty;
                        }
                    }
                    else
                    {
                        // Unquoted form: the path part ends with the first space and keeps it, so
                        // C:\Tools\a.exe -x gives C:\Tools\a.exe followed by the space as the path
                        // and -x as the options.
                        int p = Value.IndexOf(" ");
                        if (p >= 0)
                        {
                            strPath = Value.Substring(0, p + 1);
                            strOpt = Value.Substring(p + 1);
                        }
                        else
                        {
                            strPath = Value;
                            strOpt = string.Empty;
                        }
                    }

                    //==========================
                    bool fltQuote = false;
                    bool fltBackSlash = false;
                    // The leading and closing quotes are noted here because the character removal
                    // below strips every double quote, these included; fltBackSlash records the
                    // closing quote.
                    if (strPath.Length > 0 && strPath.Substring(0, 1).Contains(@""""))
                    {
                        fltQuote = true;
                    }
                    if ((fltQuote == true) &&
                        (strPath.Length > 1) && strPath.Substring(strPath.Length - 1, 1).Contains(@""""))
                    {
                        fltBackSlash = true;
                    }
                    //==========================

                    // 拭いとれる文字列の検索
                    string s = AppFileNameExcludeChars;
                    // Removes each of * ? " < > | from the path part only; the options are never
                    // filtered and may keep these characters.
                    for (int j = 0; j < s.Length; j++)
                    {
                        char c = s[j];
                        strPath = strPath.Replace(c.ToString(), string.Empty);
                    }

                    //==========================
                    // コロン対応
                    if (strPath.Length > 0)
                    {
                        string s1 = string.Empty;
                        string s2 = string.Empty;

                        try
                        {
                            // Colons are kept only in the root, so C:\Tools\a:b.exe keeps C:\ and
                            // becomes C:\Tools\ab.exe; if GetPathRoot throws, s1 stays empty and
                            // every colon in the path part is removed.
                            s1 = System.IO.Path.GetPathRoot(strPath);
                        }
                        catch { }

                        try
                        {
                            s2 = strPath.Remove(0, s1.Length);
                        }
                        catch { }

                        // A path part that is only a root, such as C:\, leaves s2 empty and is
                        // kept unchanged.
                        if (s2.Length > 0)
                        {
                            s2 = s2.Replace(":", string.Empty);
                            
                            strPath = string.Empty;
                            if (s1.Length > 0)
                            {
                                strPath += s1;
                            }
                            if (s2.Length > 0)
                            {
                                strPath += s2;
                            }
                        }
                    }
                    //==========================

                    //==========================
                    // [ " ]対応
                    if (fltQuote == true)
                    {
                        // Quotes are put back only where they were found, so an unquoted path
                        // never gains quotes here.
                        strPath = @"""" + strPath;
                    }
                    if (fltBackSlash == true)
                    {
                        strPath = strPath + @"""";
                    }
                    //==========================

                    Value = string.Empty;
                    // The unquoted path part still ends in its separating space, so joining needs
                    // no added space; C:\Tools\a.exe with its space plus -x joins back to
                    // C:\Tools\a.exe -x.
                    if (strPath.Length > 0)
                    {
                        Value += strPath;
                    }
                    if (strOpt.Length > 0)
                    {
                        Value += strOpt;
                    }
                }
                
                // 入力最大文字数以下チェック
                if (Value.Length > AppFilePathMaxLength)
                {
                    // The limit counts the whole entry, options included, and cuts from the end.
                    Value = Value.Substring(0, AppFilePathMaxLength);
                }

                if (tb.Text != Value)
                {
                    if (tb.IsFocused == true)
                    {
                        // カーソル位置取得
                        int Position = tb.SelectionStart;
                        // 入力カーソル位置対応
                        Position -= tb.Text.Length - Value.Length;
                        
                        // The caret moves back by the number of characters removed, so typing * at
                        // the end of C:\a puts the caret at 5, the text becomes C:\a and the caret
                        // goes to 4; assigning Text raises this handler again for the cleaned
                        // text.
                        tb.Text = Value;
                        
                        // カーソル位置設定
                        if (Position >= 0)
                        {
                            // When the computed position is negative the caret is not set by this
                            // code.
                            tb.SelectionStart = Position;
                        }
                    }
                    else
                    {
                        tb.Text = Value;
                    }
                }

                // テキストボックスのデータ変更有り(かつ未送信で変更手順しなかった場合も含む)
                if (_blnChgAppFilePathFlg == false && ChgBeforeAppFilePath != tb.Text)
                {
                    // Same baseline comparison as for the title, made on the cleaned text, so a
                    // change that cleaning fully removes leaves the flag unchanged.
                    _blnChgAppFilePathFlg = true;
                }
                // テキストボックスのデータ変更有りで送信前の文字列に戻った場合
                else if (_blnChgAppFilePathFlg == true && ChgBeforeAppFilePath == tb.Text)
                {
                    // テキストボックス編集フラグをリセットする。
                    _blnChgAppFilePathFlg = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(
                    "ASM970.control.GUI.Setup.UsrAppDLCtrl.txtAppFilePath_TextChanged [" + ex.ToString() + "]");
            }
        }

        /// *******************************************************************
        /// <summary>アプリケーションファイルパス釦：クリック時の処理</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// *******************************************************************
        private void btnAppFilePath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog cDlg = new OpenFileDialog();
                string strDir;
                int p, b;

                // An empty or blank box leaves InitialDirectory unset, so the dialog opens in its
                // own default folder.
                if (this.txtAppFilePath.Text.Trim().Length > 0)
                {
                    strDir = this.txtAppFilePath.Text;

                    strDir = strDir.Trim();
                    // The launch path is taken as the quoted part or the text before the first
                    // space, matching how txtAppFilePath_TextChanged splits it, and its quotes are
                    // trimmed so GetDirectoryName sees a plain path; "C:\My App\a.exe" /s opens in
                    // C:\My App.
                    if (strDir.Substring(0, 1).Contains(@""""))
                    {
                        p = strDir.IndexOf(@"""", 1);
                        if (p >= 0)
                        {
                            strDir = strDir.Substring(0, p + 1);
                        }
                    }
                    else
                    {
                        b = strDir.IndexOf(" ");
                        if (b >= 0)
                        {
                            strDir = strDir.Substring(0, b);
                        }
                    }

                    strDir = strDir.Trim(@"""".ToCharArray());
                    cDlg.InitialDirectory = System.IO.Path.GetDirectoryName(strDir);
                }

                bool? result = cDlg.ShowDialog();

                if (result == true)
                {
                    string Value = cDlg.FileName;
                    Value = Value.Trim();
                    // A chosen path holding spaces is wrapped in quotes, so the TextChanged
                    // handler treats it as one quoted path instead of splitting it at the first
                    // space into path and options.
                    if (Value.Contains(" "))
                    {
                        Value = @"""" + Value + @"""";
                    }
                    // This assignment replaces any options typed after the old path, and the
                    // TextChanged pass it raises cleans the path and compares it with the
                    // baseline.
                    this.txtAppFilePath.Text = Value;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(
                    "ASM970.control.GUI.Setup.UsrAppDLCtrl.btnAppFilePath_Click [" + ex.ToString() + "]");
            }
        }

        /// *******************************************************************
        /// <summary>テキストボックス：テキスト変更イベント（アイコンファイルパス ）</summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e"></param>
        /// *******************************************************************
        private void txtIconFilePath_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // テキストを取得
            TextBox tb = sender as TextBox;
            // Unlike the other two boxes, the icon path is neither shortened nor filtered; only
            // the change flag is kept against the baseline.
            if (tb == null)
            {
                return;
            }

            // テキストボックスのデータ変更有り(かつ未送信で変更手順しなかった場合も含む)
            if (_blnChgIconFilePathFlg == false && ChgBeforeIconFilePath != tb.Text)
            {
                _blnChgIconFilePathFlg = true;
            }
            // テキストボックスのデータ変更有りで送信前の文字列に戻った場合
            else if (_blnChgIconFilePathFlg == true && ChgBeforeIconFilePath == tb.Text)
            {
                // テキストボックス編集フラグをリセットする。
                _blnChgIconFilePathFlg = false;
            }
        }

        /// *******************************************************************
        /// <summary>アイコンファイルパス釦：クリック時の処理</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// *******************************************************************
        private void btnIconFilePath_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without an application path no icon can be picked; the button then does nothing
                // and shows no message.
                if (this.txtAppFilePath.Text.Length <= 0)
                {
                    // アプリケーションファイルパスが入力されていなければ処理しない
                    return;
                }

                OpenFileDialog cDlg = new OpenFileDialog();
                // The filter limits the picker to jpg, png and bmp files.
                cDlg.Filter = IconFileExt;

                string strDir;
                int p, b;

                if (this.txtIconFilePath.Text.Length > 0)
                {
                    // The starting folder comes from the application path, not from the icon path,
                    // split and unquoted the same way as in btnAppFilePath_Click, so the picker
                    // opens in the application's folder.
                    strDir = this.txtAppFilePath.Text;

                    strDir = strDir.Trim();
                    if (strDir.Substring(0, 1).Contains(@""""))
                    {
                        p = strDir.IndexOf(@"""", 1);
                        if (p >= 0)
                        {
                            strDir = strDir.Substring(0, p + 1);
                        }
                    }
                    else
                    {
                        b = strDir.IndexOf(" ");
                        if (b >= 0)
                        {
                            strDir = strDir.Substring(0, b);
                        }
                    }

                    strDir = strDir.Trim(@"""".ToCharArray());
                    cDlg.InitialDirectory = System.IO.Path.GetDirectoryName(strDir);
                }

                bool? result = cDlg.ShowDialog();

                if (result == true)
                {
                    string Value = cDlg.FileName;
                    Value = Value.Trim();
                    // Same quoting rule as for the application path, so an icon path with spaces
                    // is kept in quotes.
                    if (Value.Contains(" "))
                    {
                        Value = @"""" + Value + @"""";
                    }
                    // The TextChanged handler compares the new path with the baseline and flags it
                    // when it differs.
                    this.txtIconFilePath.Text = Value;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(
                    "ASM970.control.GUI.Setup.UsrAppDLCtrl.btnIconFilePath_Click [" + ex.ToString() + "]");
            }
        }
    }
}
