/*
 * Manages add-on license keys on a WPF setup screen. On construction it reads encrypted license
 * strings from fixed registry values, decrypts and validates each one through LicenceKeyManage,
 * and lists the valid ones as activated rows in a DataTable bound to grid1. The user adds, edits
 * or deletes pending rows through the MiddleItemReleaseKey dialog. Register then builds one
 * license text from the MAC address, the destination code and the registration number of each
 * recognized row, splits it per model, encrypts each piece with DES and writes it back to the
 * registry. The shared macAddr and destCode fields feed the MPR ID shown in txtMPRID, and a
 * successful registration marks the pending rows activated and raises onForceLogout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.IO;
using System.Security.Cryptography;

using CALRIVEX.control;
using CALRIVEX.control.GUI.Setup.Properties;

using CALRIVEX.Lib.OperationLog;

namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// UsrLicenseCtrl.xaml の相互作用ロジック
    /// </summary>
    public partial class UsrLicenseCtrl : UserControl
    {
        // ASC970Ver >  1288 の場合のALL製品チェック用（010444以降用）
        private const int ALLCHECK_VERSION = 1288;

        // Region地域 - "06" ALL Region 
        public const string REGKEY_REGION = "06";

        /// <summary>
        /// Rows bound to grid1 through DataContext. ActFlag true marks a license read back from the
        /// registry or just registered, and false marks a pending entry typed by the user. Button
        /// enabling, deletion and registration all key on ActFlag. RegKey holds the key as four
        /// dash-joined groups, which btnModify_Click splits apart again.
        /// </summary>
        private DataTable licTable;
        /// <summary>
        /// Version number compared with ALLCHECK_VERSION. InitializeFromRegKeys sets it to 1289,
        /// which is above the threshold, so the all-product branches in InitializeFromRegKeys,
        /// btnAdd_Click and RegistLicense are taken. GetAscVersion shows how such a number is built
        /// from a settings file.
        /// </summary>
        private int _asc970ver;

        /// <summary>
        /// 自身の取得
        /// </summary>
        public System.Windows.Window owner { get; set; }

        /// <summary>
        /// Shared DES key for fromDESStr and toDESStr, also used as the IV. It must be exactly 8
        /// bytes, since DES rejects any other key length. Changing it makes every value already
        /// stored in the registry undecryptable, so LicenseCheck would then treat them all as
        /// unlicensed.
        /// </summary>
        public byte[] secretKey = Encoding.UTF8.GetBytes("CHANGEME");

        //MPRID
        private string macAddr = string.Empty;
        /// <summary>
        /// Destination code which, like macAddr above, feeds CreateMPRIDInfo and the "0=" and "1="
        /// header lines written by RegistLicense. LicenseCheck fills either field from a decrypted
        /// registry value while the field is still empty. InitializeFromRegKeys falls back to the
        /// local MAC and REGKEY_REGION when no license is valid, and btnAdd_Click and
        /// CheckRegistInfo may later replace macAddr.
        /// </summary>
        private string destCode = string.Empty;

        /// <summary>
        /// Ctor
        /// </summary>
        public UsrLicenseCtrl()
        {
            // Must run before LicenseInitialize, which touches grid1, the buttons and txtMPRID
            // created from the XAML.
            InitializeComponent();

            LicenseInitialize();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// Raised by btnRegist_Click with a null sender and null arguments, only after every
		/// registry write of a registration has succeeded; nothing is raised when no handler is
		/// attached.
		/// </summary>
		public event EventHandler onForceLogout;

        /// <summary>
        /// Initialize for Licence component and controls
        /// </summary>
		private void LicenseInitialize()
		{
            CloseLicense();

            // Cells are never edited in place; rows change only through the Add, Modify and Delete
            // handlers.
            grid1.IsReadOnly = true;

            // All actions start disabled. InitializeFromRegKeys turns Add on only once a usable
            // MAC address and destination code are found, and a click on a pending row turns
            // Modify and Delete on.
            btnModify.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnAdd.IsEnabled = false;
            btnRegister.IsEnabled = false;

            // These column names are used by every row access and by the "ActFlag = false" filter
            // expressions, so renaming one means changing all of those uses.
            licTable = new DataTable();
            licTable.Columns.Add("RegKey", typeof(string));
            licTable.Columns.Add("ModelName", typeof(string));
            licTable.Columns.Add("ActSts", typeof(string));
            licTable.Columns.Add("RegNum", typeof(string));
            licTable.Columns.Add("ActFlag", typeof(bool));

            // Binding through DataContext lets rows added to or removed from licTable appear in
            // grid1 without further code.
            grid1.DataContext = licTable;
            btnRegister.IsEnabled = false;

            // Must follow the table creation, because it clears and then fills licTable.
            InitializeFromRegKeys();
        }

        /// <summary>
        /// Get version from a settings file
        /// </summary>
        /// <param name="srcFilePath"></param>
        /// <returns></returns>
        private int GetAscVersion(string srcFilePath)
        {
            // Stays -1 when the file cannot be read or has no line that parses, so a negative
            // result means no usable version.
            int verInfo = -1;
            StreamReader reader = null;
            try
            {
                string tmpStr;
                string[] spVersion;
                int subVer;
                int mainVer;

                reader = new StreamReader(srcFilePath, Encoding.UTF8);

                // Reads until the end of the file, but stops at the first line containing
                // "Version" whether or not that line parses.
                while (reader.Peek() >= 0)
                {
                    tmpStr = reader.ReadLine();

                    if (tmpStr != null && tmpStr.Contains("Version"))
                    {
                        // CalVerCode
                        spVersion = tmpStr.Split('.');
                        // A line with fewer than five dot-separated parts is rejected; after this
                        // check only the first two parts are read.
                        if (spVersion.Count() < 5)
                        {
                            break;
                        }

                        mainVer = 0;
                        subVer = 0;

                        // The major number is the text after the first lowercase 'v' in the first
                        // part. A 'v' at position 0, or no 'v' at all, leaves mainVer at 0, which
                        // fails the check below.
                        var decimalPoint = spVersion[0].IndexOf('v');
                        if (decimalPoint > 0)
                        {
                            int.TryParse(spVersion[0].Substring(decimalPoint + 1), out mainVer);
                        }
                        int.TryParse(spVersion[1], out subVer);

                        if (mainVer <= 0 || subVer <= 0)
                        {
                            break;
                        }

                        // Packs the major number into the upper bits. For the line
                        // "Version=v5.9.0.0.0" the first part is "Version=v5", so mainVer is 5 and
                        // subVer is 9, and the result is (5 << 8) + 9 = 1289.
                        verInfo = ((mainVer << 8) + subVer);

                        break;
                    }
                }
                reader.Close();
            }
            catch
            {
                // Any open or read failure is swallowed: the reader is closed if it was created,
                // and the method returns whatever verInfo held at that point.
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return verInfo;
        }

        /// <summary>Cell Index Changed
        /// </summary>
        private void cellChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Grid Row Loading
        /// </summary>
        private void loadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        /// <summary>
        /// Control Grid Button Enable, Disable
        /// </summary>
        private void grid1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = (DataRowView)grid1.SelectedItem;
            // A click that selects nothing leaves SelectedItem null and the buttons unchanged.
            if (row == null)
            {
                return;
            }
            // Only pending rows can be edited or deleted; activated rows came from the registry or
            // a finished registration, so they disable both buttons.
            if ((bool)row["ActFlag"] == false)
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
        /// Recreate the grid from the registry
        /// </summary>
        private void InitializeFromRegKeys()
        {
            // Resets the screen before rebuilding. Every early return below leaves these buttons
            // disabled, so a failed check leaves Add and Register unusable.
            btnAdd.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnModify.IsEnabled = false;
            btnRegister.IsEnabled = false;
            txtMPRID.Text = "";

            if (licTable != null)
            {
                try
                {
                    // Select() returns a snapshot array, so rows can be removed one by one without
                    // altering the collection being iterated. Exceptions are ignored and may leave
                    // some rows in place.
                    System.Array.ForEach<DataRow>(licTable.Select(), row => licTable.Rows.Remove(row));
                }
                catch (System.Exception)
                {
                    //nop
                }
            }

            // Fixed value above ALLCHECK_VERSION, so the registry scan below always runs.
            _asc970ver = 1289;

            bool useValidLicense = false;

            // 登録キーの整合性チェックはMPR IDを要する：本PCのMACで先に作る
            LicenceKeyManage.Instance.CreateMPRIDInfo(LicenceKeyManage.Instance.GetMyPCMACAddress(""), REGKEY_REGION);

            // 01044以降はALL Check!
            if (_asc970ver > ALLCHECK_VERSION)
            {
                List<LicInfo> lics = new List<LicInfo>();
                // Each entry pairs a model name with the encrypted registry value for that model
                // and the line prefix that marks its registration number inside the decrypted
                // text. These prefixes match the ones RegistLicense writes and btnRegist_Click
                // extracts.
                LicInfo item = new LicInfo("WV-ASE231", GetRegFaceMatch(), "904=");
                lics.Add(item);
                item = new LicInfo("360-degree camera", GetRegFisheye(), "999=");
                lics.Add(item);
                item = new LicInfo("WV-ASE902", GetRegFourMonitor(), "905=");
                lics.Add(item);
                item = new LicInfo("WV-ASE903", GetRegVisibleEnhance(), "906=");
                lics.Add(item);
                item = new LicInfo("WV-ASE905", GetRegCropAnd4Monitor(), "907=");
                lics.Add(item);

                foreach (LicInfo l in lics)
                {
                    // On success LicenseCheck rewrites l.RegStr to the dash-formatted key and
                    // fills l.RegNum. As a side effect it can also set macAddr and destCode, and
                    // through CheckRegistInfo it can rebuild the MPR ID.
                    if (LicenseCheck(l))
                    {
                        useValidLicense = true;
                        DataRow row = licTable.NewRow();
                        row["RegKey"] = l.RegStr;
                        row["ModelName"] = l.ModelName;
                        row["ActSts"] = "Activated";
                        row["RegNum"] = l.RegNum;
                        row["ActFlag"] = true;
                        licTable.Rows.Add(row);
                    }
                }

                lics.Clear();
            }

            // With no valid license the MAC comes from this PC and the region from REGKEY_REGION;
            // otherwise the values decoded from the registry by LicenseCheck are kept.
            if (!useValidLicense)
            {
                string macAddress = LicenceKeyManage.Instance.GetMyPCMACAddress("");

                macAddr = macAddress;
                destCode = REGKEY_REGION;
            }

            if (string.IsNullOrEmpty(macAddr))
            {
                MessageBox.Show(
                  Properties.Resources.msg6201,
                  Properties.Resources.msg6214,
                  MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }
            else
            {
                // The MAC address must be exactly 12 characters; any other length stops setup with
                // the same warning as a missing address.
                if (macAddr.Length != 12)
                {
                    MessageBox.Show(
                      Properties.Resources.msg6201,
                      Properties.Resources.msg6214,
                      MessageBoxButton.OK, MessageBoxImage.Warning);

                    return;
                }
            }

            if (string.IsNullOrEmpty(destCode))
            {
                MessageBox.Show(
                  Properties.Resources.msg6202,
                  Properties.Resources.msg6214,
                  MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }
            else
            {
                // The destination code must be exactly two characters long, like REGKEY_REGION.
                if (destCode.Length != 2)
                {
                    MessageBox.Show(
                      Properties.Resources.msg6202,
                      Properties.Resources.msg6214,
                      MessageBoxButton.OK, MessageBoxImage.Warning);

                    return;
                }
            }

            // Rebuilt with the final macAddr and destCode, which may differ from the local-MAC
            // call above; if this fails, Add stays disabled.
            if (!LicenceKeyManage.Instance.CreateMPRIDInfo(macAddr, destCode))
            {
                MessageBox.Show(
                  Properties.Resources.msg6209,  // ライセンス登録情報の作成に失敗しました
                  Properties.Resources.msg6214,
                  MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }
            else
            {
                txtMPRID.Text = LicenceKeyManage.Instance.MPRIDInfo;
            }

            // Add becomes available only after all checks pass. Register depends on pending rows,
            // and right after a rebuild the table holds only activated rows.
            btnAdd.IsEnabled = true;
            SetupRegisterButton();

        }

        /// <summary>
        /// Working record for one product during LicenseCheck. RegStr changes meaning as the check
        /// proceeds: first the encrypted registry text, then the decrypted text, then the
        /// registration number after KeyStr, and finally the formatted key, or null when any step
        /// fails. MacAddr and DestCode hold the decoded "0=" and "1=" lines.
        /// </summary>
        class LicInfo
        {
            public string ModelName { get; set; }
            public string RegStr { get; set; }
            public string KeyStr { get; set; }
            public string MacAddr { get; set; }
            public string DestCode { get; set; }
            public string RegNum { get; set; }
            public bool IsLicensed { get; set; }

            //Constructor
            public LicInfo(string modelName, string regStr, string keyStr)
            {
                this.ModelName = modelName;
                this.RegStr = regStr;
                this.KeyStr = keyStr;
                // Starts unlicensed; only a fully successful LicenseCheck sets IsLicensed and
                // RegNum.
                this.IsLicensed = false;
                this.MacAddr = string.Empty;
                this.DestCode = string.Empty;
                this.RegNum = string.Empty;
            }


        }

        /// <summary>
        /// Returns true only when decryption, conversion of the number to a key, CheckRegistInfo
        /// and a final GetCheckRegistKeyInfo all succeed for licItem.ModelName.
        /// </summary>
        private bool LicenseCheck(LicInfo licItem)
        {
            bool result = false;

            // A missing registry value (null from the GetReg methods) or an empty one means not
            // licensed.
            if (string.IsNullOrEmpty(licItem.RegStr))
            {
                return result;
            }

            string regStr = licItem.RegStr;
            // fromDESStr turns undecodable input into an empty string, which skips the parsing and
            // the checks below, so the method returns false.
            fromDESStr(ref regStr, secretKey);
            licItem.RegStr = regStr;
            if (!string.IsNullOrEmpty(licItem.RegStr))
            {
                // The decrypted text is a series of CRLF-separated lines "0=mac", "1=dest" and
                // "9xx=number", the same layout RegistLicense builds. For example,
                // "0=M\r\n1=06\r\n904=N\r\n" with KeyStr "904=" leaves RegStr as "N".
                string[] ary = licItem.RegStr.Split(new string[] { "\r\n" }, StringSplitOptions.None);

                foreach (string st in ary)
                {
                    if (st != null)
                    {
                        if (st.StartsWith("0="))
                        {
                            licItem.MacAddr = st.Substring(2);
                            // Fills the shared macAddr only while it is still empty, so the first
                            // registry entry decoded sets it, and this happens before that entry
                            // is validated.
                            if (string.IsNullOrEmpty(macAddr))
                            {
                                macAddr = licItem.MacAddr;
                            }
                        }
                        else if (st.StartsWith("1="))
                        {
                            licItem.DestCode = st.Substring(2);
                            if (string.IsNullOrEmpty(destCode))
                            {
                                destCode = licItem.DestCode;
                            }
                        }
                        else if (st.StartsWith(licItem.KeyStr))
                        {
                            // Keeps only the text after the prefix. If no line starts with KeyStr,
                            // RegStr still holds the whole decrypted text and the conversion below
                            // decides the result.
                            licItem.RegStr = st.Substring(licItem.KeyStr.Length);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(licItem.RegStr))
            {
                string registKeyInfo = string.Empty;

                // Converts the registration number into a registration key; a false return marks
                // the entry as not licensed.
                if (!LicenceKeyManage.Instance.GetRegistKeyFromRegistrationNo(licItem.RegStr, ref registKeyInfo))
                {
                    licItem.RegStr = null;
                }
                else
                {
                    // Only a 16-character key is accepted, because the formatting below takes four
                    // groups of four characters.
                    if (registKeyInfo != null && registKeyInfo.Length == 16)
                    {
                        try
                        {
                            if (CheckRegistInfo(registKeyInfo, licItem.ModelName))
                            {
                                // A key "ABCD1234EFGH5678" becomes "ABCD-1234-EFGH-5678", the same
                                // form btnAdd_Click stores in the RegKey column.
                                licItem.RegStr = registKeyInfo.Substring(0, 4) + "-"
                                    + registKeyInfo.Substring(4, 4) + "-"
                                    + registKeyInfo.Substring(8, 4) + "-"
                                    + registKeyInfo.Substring(12, 4);
                            }
                            else
                            {
                                licItem.RegStr = null;
                            }
                        }
                        catch
                        {
                            // An exception from CheckRegistInfo or from the LicenceKeyManage calls
                            // it makes counts as not licensed.
                            licItem.RegStr = null;
                        }
                    }
                    else
                    {
                        licItem.RegStr = null;
                    }
                }

                if (!string.IsNullOrEmpty(licItem.RegStr))
                {
                    string registKeyData = "";
                    string modelNameData = "";
                    string regFeatData = "";
                    string macAddrData = "";

                    // Parses the key again to obtain registKeyData, which is stored as RegNum and
                    // later written into the license text by RegistLicense.
                    if (LicenceKeyManage.Instance.GetCheckRegistKeyInfo(registKeyInfo, ref registKeyData, ref modelNameData, ref regFeatData, ref macAddrData))
                    {
                        // 正常
                        result = true;

                        licItem.IsLicensed = true;
                        licItem.RegNum = registKeyData;

                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 登録ライセンス情報の追加
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            //ライセンスキー入力
            MiddleItemReleaseKey middleItemReleaKey = new MiddleItemReleaseKey(string.Empty, DateTime.Now.ToString());

            // Ties the dialog to the window that hosts this control while ShowDialog blocks.
            middleItemReleaKey.Owner = Window.GetWindow(this);

            // The dialog receives the current MAC and may hand back a different one, which is
            // handled below.
            middleItemReleaKey.MACAddress = macAddr;
            // Because the version is fixed above ALLCHECK_VERSION, the dialog is set to accept all
            // products rather than the restricted mode.
            if (_asc970ver > ALLCHECK_VERSION)
            {
                middleItemReleaKey._onlyFireAlarm = false; //ALL
            }
            else
            {
                middleItemReleaKey._onlyFireAlarm = true; //Fire
            }

            middleItemReleaKey.ShowDialog();

            // A cancelled or rejected dialog leaves the table unchanged.
            if (middleItemReleaKey._chkRegistKey == false)
            {
                return;
            }

            // A MAC changed in the dialog replaces the shared one and regenerates the MPR ID, so a
            // later registration writes the new MAC in its "0=" line.
            if (macAddr != middleItemReleaKey.MACAddress)
            {
                macAddr = middleItemReleaKey.MACAddress;
                LicenceKeyManage.Instance.CreateMPRIDInfo(macAddr, destCode);
                txtMPRID.Text = LicenceKeyManage.Instance.MPRIDInfo;
            }

            // All four key groups must be filled in; a partial key is dropped without a message.
            if (string.IsNullOrEmpty(middleItemReleaKey.txtRegistrationKey1.Text)
                || string.IsNullOrEmpty(middleItemReleaKey.txtRegistrationKey2.Text)
                || string.IsNullOrEmpty(middleItemReleaKey.txtRegistrationKey3.Text)
                || string.IsNullOrEmpty(middleItemReleaKey.txtRegistrationKey4.Text))
            {
                return;
            }

            // New rows are pending: ActFlag false lets them be edited, deleted and registered, and
            // lets SetupRegisterButton enable Register.
            DataRow row = licTable.NewRow();
            row["RegKey"] = middleItemReleaKey.txtRegistrationKey1.Text
                + "-" + middleItemReleaKey.txtRegistrationKey2.Text
                + "-" + middleItemReleaKey.txtRegistrationKey3.Text
                + "-" + middleItemReleaKey.txtRegistrationKey4.Text;
            row["ModelName"] = middleItemReleaKey.ModelName;
            row["ActSts"] = "";
            row["ActFlag"] = false;
            row["RegNum"] = middleItemReleaKey._RegistrationNo;
            licTable.Rows.Add(row);
            SetupRegisterButton();
        }

        /// <summary>
        /// 登録ライセンス情報の編集
        /// </summary>
        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            MiddleItemReleaseKey middleItemReleaKey = null;
            try
            {
                // Uses SelectedIndex as an index into licTable.Rows, which relies on the grid
                // showing rows in table order. With no selection the index is -1, and that
                // exception, like one from a key with fewer than four groups, is caught below.
                string[] registKeyData = ((string)licTable.Rows[grid1.SelectedIndex]["RegKey"]).Split('-');
                string registKey1 = registKeyData[0];
                string registKey2 = registKeyData[1];
                string registKey3 = registKeyData[2];
                string registKey4 = registKeyData[3];

                // The dialog opens with the existing key joined without dashes and its four groups
                // prefilled.
                middleItemReleaKey = new MiddleItemReleaseKey(registKey1 + registKey2 + registKey3 + registKey4, DateTime.Now.ToString());
                middleItemReleaKey.txtRegistrationKey1.Text = registKey1;
                middleItemReleaKey.txtRegistrationKey2.Text = registKey2;
                middleItemReleaKey.txtRegistrationKey3.Text = registKey3;
                middleItemReleaKey.txtRegistrationKey4.Text = registKey4;

                middleItemReleaKey.Owner = Window.GetWindow(this);

                middleItemReleaKey.ShowDialog();
            }
            catch
            {
                // Any failure reading the row or opening the dialog abandons the edit without a
                // message.
                return;
            }

            // Only a confirmed dialog overwrites the row. ActFlag and ActSts stay as they were, so
            // the Register button needs no refresh.
            if (middleItemReleaKey._chkRegistKey == false)
            {
                return;
            }

            try
            {
                DataRow row = licTable.Rows[grid1.SelectedIndex];
                row["RegKey"] = middleItemReleaKey.txtRegistrationKey1.Text
                + "-" + middleItemReleaKey.txtRegistrationKey2.Text
                + "-" + middleItemReleaKey.txtRegistrationKey3.Text
                + "-" + middleItemReleaKey.txtRegistrationKey4.Text;
                row["ModelName"] = middleItemReleaKey.ModelName;
                row["RegNum"] = middleItemReleaKey._RegistrationNo;
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// 登録ライセンス情報の削除
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DataRowView row = (DataRowView)grid1.SelectedItem;
            if (row == null)
            {
                return;
            }
            // Activated rows are never removed here; for them the click only refreshes Register.
            if ((bool)row["ActFlag"] == false)
            {
                // Removes by SelectedIndex into licTable.Rows, relying on the grid order matching
                // the table order.
                licTable.Rows.RemoveAt(grid1.SelectedIndex);
                btnModify.IsEnabled = false;
                btnDelete.IsEnabled = false;
            }

            row = null;
            SetupRegisterButton();
        }

        /// <summary>
        /// 登録ライセンス情報のチェック
        /// </summary>
        /// <param name="regKey">登録キー</param>
        /// <param name="modelname">登録対象モデル名</param>
        /// <returns>判定結果(ライセンスキー正常：true、異常：false)</returns>
        private bool CheckRegistInfo(string regKey, string modelname)
        {
            bool result = false;

            string registKeyInfo = regKey;
            bool destCodeJudge = false;
            int validDays = 0;

            string registKeyData = string.Empty;
            string modelNameData = string.Empty;
            string regFeatData = string.Empty;
            string macAddrData = string.Empty;

            // 登録ライセンスキーが正常かを判定
            if (LicenceKeyManage.Instance.GetCheckRegistKeyInfo(registKeyInfo, ref registKeyData, ref modelNameData, ref regFeatData, ref macAddrData))
            {
                // CheckRegistKeyIntegrity fills this with text that must begin with the expected
                // model name, and sets isUntilValidDate for keys that are limited to a validity
                // period.
                string destCodeData = string.Empty;
                bool isUntilValidDate = false;
                // Checks the decoded model and MAC data; a false return rejects the key.
                if (LicenceKeyManage.Instance.CheckRegistKeyIntegrity(modelNameData
                    , macAddrData, ref destCodeJudge, ref validDays, ref destCodeData, ref isUntilValidDate))
                {
                    // モデル名が対象のもの
                    if (destCodeData.StartsWith(modelname))
                    {
                        // A time-limited key needs GetMyPCMACAddress to return a non-empty address
                        // for the MAC carried in the key. That address then replaces the shared
                        // macAddr and the MPR ID is rebuilt, so this check also updates txtMPRID.
                        if (isUntilValidDate)
                        {
                            string localMac = LicenceKeyManage.Instance.GetMyPCMACAddress(macAddrData);
                            if (!string.IsNullOrEmpty(localMac))
                            {
                                macAddr = localMac;
                                LicenceKeyManage.Instance.CreateMPRIDInfo(macAddr, destCode);
                                txtMPRID.Text = LicenceKeyManage.Instance.MPRIDInfo;
                                result = true;
                            }
                        }
                        else
                        {
                            // A key without the validity-period flag passes on the model-name
                            // match alone.
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 登録ボタンのEnable/DisableをRowから行う
        /// </summary>
        private void SetupRegisterButton()
        {
            try
            {
                // Register is enabled exactly when at least one pending row exists. The filter
                // depends on the ActFlag column name, and any error leaves the button disabled.
                if (licTable.Select("ActFlag = false").Length != 0)
                {
                    btnRegister.IsEnabled = true;
                }
                else
                {
                    btnRegister.IsEnabled = false;
                }
            }
            catch
            {
                btnRegister.IsEnabled = false;
            }

        }

        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written unless the user confirms with OK, which is also the default
            // button.
            if (MessageBox.Show(Properties.Resources.msg6211 + System.Environment.NewLine
                    + Properties.Resources.msg6212 + System.Environment.NewLine
                    + Properties.Resources.msg6215 + System.Environment.NewLine
                    + Properties.Resources.msg6216,
                Properties.Resources.msg6210, MessageBoxButton.OKCancel,
                MessageBoxImage.Asterisk, MessageBoxResult.OK) != MessageBoxResult.OK)
            {
                return;
            }

            // Zero means the table passed validation; a duplicate for a model sets that model's
            // own negative code, which is mapped to a message below.
            int StartErrStatus = 0x00;
            string regCO1 = string.Empty;
            string regCO2 = string.Empty;
            string regCO3 = string.Empty;
            string regCO4 = string.Empty;
            string regCO5 = string.Empty;

            //validation
            if (StartErrStatus == 0x00)
            {
                // Counts both activated and pending rows, so a second key for a model that is
                // already registered is rejected. When several models are duplicated, the last one
                // found sets the code.
                foreach (DataRow row in licTable.Rows)
                {
                    string modelName = (string)row["ModelName"];

                    if (modelName != null && modelName.StartsWith("WV-ASE231"))
                    {
                        if (!string.IsNullOrEmpty(regCO1))
                        {
                            StartErrStatus = -5;
                        }
                        else
                            regCO1 = (string)row["RegKey"];
                    }

                    if (modelName != null && modelName.StartsWith("360-degree camera"))
                    {
                        if (!string.IsNullOrEmpty(regCO2))
                        {
                            StartErrStatus = -7;
                        }
                        else
                            regCO2 = (string)row["RegKey"];
                    }

                    if (modelName != null && modelName.StartsWith("WV-ASE902"))
                    {
                        if (!string.IsNullOrEmpty(regCO3))
                        {
                            StartErrStatus = -8;
                        }
                        else
                            regCO3 = (string)row["RegKey"];
                    }

                    if (modelName != null && modelName.StartsWith("WV-ASE903"))
                    {
                        if (!string.IsNullOrEmpty(regCO4))
                        {
                            StartErrStatus = -9;
                        }
                        else
                            regCO4 = (string)row["RegKey"];
                    }
                    if (modelName != null && modelName.StartsWith("WV-ASE905"))
                    {
                        if (!string.IsNullOrEmpty(regCO5))
                        {
                            StartErrStatus = -10;
                        }
                        else
                            regCO5 = (string)row["RegKey"];
                    }
                }//foreach
            }
            // Set only after every registry write succeeds, and gates the logout event below.
            bool useLicInfo = false;

            if (StartErrStatus == -1)
            {
                MessageBox.Show(Properties.Resources.msg6204, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -2)
            {
                MessageBox.Show(Properties.Resources.msg6205, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -3)
            {
                MessageBox.Show(Properties.Resources.msg6206, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -4)
            {
                MessageBox.Show(Properties.Resources.msg6207, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -5)
            {
                MessageBox.Show(Properties.Resources.msg6218, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -6)
            {
                MessageBox.Show(Properties.Resources.msg6219, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -7)
            {
                MessageBox.Show(Properties.Resources.msg6223, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -8)
            {
                MessageBox.Show(Properties.Resources.msg6224, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -9)
            {
                MessageBox.Show(Properties.Resources.msg6225, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (StartErrStatus == -10)
            {
                MessageBox.Show(Properties.Resources.msg6226, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                // On a duplicate, RegistLicense shows its own message and returns false, and the
                // generic failure message below is shown as well.
                string strLicInfo = "";
                if (RegistLicense(out strLicInfo))
                {
                    // A model with no row keeps a true result, so it does not block the combined
                    // outcome.
                    bool faceResult = true;
                    if (!string.IsNullOrEmpty(regCO1))
                    {
                        // Each model present in the table gets its own registry value, holding
                        // only the header lines plus its own line, encrypted.
                        // InitializeFromRegKeys later reads it back using the same prefix.
                        string faceMatchAuth = this.PickupLicenseCode(strLicInfo, "904=");

                        toDESStr(ref faceMatchAuth, secretKey);

                        // An empty result from toDESStr makes the set method return false without
                        // writing anything.
                        faceResult = SetRegFaceMatch(faceMatchAuth);
                    }
                    bool result360 = true;
                    if (!string.IsNullOrEmpty(regCO2))
                    {
                        string olrvEx = this.PickupLicenseCode(strLicInfo, "999=");

                        toDESStr(ref olrvEx, secretKey);

                        result360 = SetReg360DegreeCamera(olrvEx);
                    }
                    bool cfResult = true;
                    if (!string.IsNullOrEmpty(regCO3))
                    {
                        string cfMatchAuth = this.PickupLicenseCode(strLicInfo, "905=");
                        toDESStr(ref cfMatchAuth, secretKey);
                        cfResult = SetRegFourMonitor(cfMatchAuth);
                    }
                    bool vwResult = true;
                    if (!string.IsNullOrEmpty(regCO4))
                    {
                        string visibleProcAuth = this.PickupLicenseCode(strLicInfo, "906=");
                        toDESStr(ref visibleProcAuth, secretKey);
                        vwResult = SetRegVisibleEnhance(visibleProcAuth);
                    }
                    bool msmResult = true;
                    if (!string.IsNullOrEmpty(regCO5))
                    {
                        string msmxEx = this.PickupLicenseCode(strLicInfo, "907=");
                        toDESStr(ref msmxEx, secretKey);
                        msmResult = SetRegCropAnd4Monitor(msmxEx);
                    }

                    // Rows are marked activated only if every attempted write succeeded; writes
                    // that already succeeded are not undone when a later one fails.
                    if (faceResult && result360 && cfResult && vwResult && msmResult)
                    {
                        AllStsActivated();
                        useLicInfo = true;
                    }
                    else
                    {
                        MessageBox.Show(
                            Properties.Resources.msg6208,
                            Properties.Resources.msg6214,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show(
                            Properties.Resources.msg6208,
                            Properties.Resources.msg6214,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }

            // Whatever the outcome, the selection is cleared and Modify and Delete are disabled,
            // while Register reflects whether pending rows remain.
            btnModify.IsEnabled = false;
            btnDelete.IsEnabled = false;

            SetupRegisterButton();

            grid1.SelectedIndex = -1;


            // Logout is requested only after a successful registration.
            if (useLicInfo && onForceLogout != null)
            {
                onForceLogout(null, null);
            }

            return;
        }

        /// <summary>
        /// ヘッダ行と指定キーの行を抜き出す
        /// </summary>
        /// <param name="strLicInfo">ライセンス情報</param>
        /// <param name="keyStr">抜き出すキー</param>
        /// <returns>抜き出したライセンス情報</returns>
        private string PickupLicenseCode(string strLicInfo, string keyStr)
        {
            string strLicRead = strLicInfo;

            // Rebuilds the text from the "0=" and "1=" lines plus the lines starting with keyStr,
            // each followed by CRLF. For "0=M\r\n1=06\r\n904=A\r\n905=B\r\n" and "904=" the result
            // is "0=M\r\n1=06\r\n904=A\r\n"; the empty piece after the final CRLF matches nothing.
            string[] ary = strLicRead.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            // Split always returns at least one element, so the input is always replaced by the
            // rebuilt text.
            if (ary.Length > 0)
            {
                strLicRead = string.Empty;
            }

            foreach (string st in ary)
            {
                if (st != null)
                {
                    if (st.StartsWith("0="))
                    {
                        strLicRead += st;
                        strLicRead += "\r\n";
                    }
                    else if (st.StartsWith("1="))
                    {
                        strLicRead += st;
                        strLicRead += "\r\n";
                    }
                    else if (st.StartsWith(keyStr))
                    {
                        strLicRead += st;
                        strLicRead += "\r\n";
                    }
                }
            }
            return strLicRead;
        }

        private void AllStsActivated()
        {
            try
            {
                // Marks every pending row as activated; it is called only after all registry
                // writes have succeeded, and any error is swallowed.
                DataRow[] rows = licTable.Select("ActFlag = false");

                if (rows.Length != 0)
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

        private void DeleteFile(string fileFullPath)
        {
            // File.Delete does nothing for a missing file, but other failures, such as an invalid
            // path or a locked file, are passed on to the caller.
            File.Delete(fileFullPath);
        }

        /// <summary>
        /// ライセンスキーの登録処理
        /// </summary>
        /// <returns>判定結果(ライセンスキー正常：true、異常：false)</returns>
        private bool RegistLicense(out string strLicInfo)
        {
            // Stays empty when a duplicate stops the build, so callers use the text only after a
            // true return.
            strLicInfo = "";

            StringBuilder builder = new StringBuilder();

            // The header lines come first, "0=" with macAddr and "1=" with destCode, and these are
            // the lines LicenseCheck and PickupLicenseCode look for.
            builder.Append("0=");
            builder.Append(macAddr);
            builder.Append("\r\n");
            builder.Append("1=");
            builder.Append(destCode);
            builder.Append("\r\n");

            // One flag or counter per model prefix; a second row with the same prefix shows that
            // model's message and aborts the build.
            bool useLoginAuth = false;
            bool msmxOlrvEx = false;
            bool cfMatchAuth = false;
            int gc1 = 0;
            int gc2 = 0;
            int gc3 = 0;
            int gc4 = 0;
            int gc5 = 0;
            // 本ライセンスキー内に同一商品のキーが混在する場合は上記以降カウント＞1となる 判定に使用

            foreach (DataRow row in licTable.Rows)
            {
                string modelName = (string)row["ModelName"];
                string regNum = (string)row["RegNum"];
                // Rows are matched by ModelName prefix in this order, and a row that matches none
                // is left out of the text.
                if (modelName != null && modelName.StartsWith("WV-ASC970"))
                {
                    // These lines are written only when the version exceeds ALLCHECK_VERSION;
                    // otherwise rows with this prefix are skipped.
                    if (_asc970ver > ALLCHECK_VERSION)
                    {
                        if (useLoginAuth)
                        {
                            MessageBox.Show(Properties.Resources.msg6204, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return false;
                        }
                        builder.Append("901=");
                        builder.Append(regNum);
                        builder.Append("\r\n");
                        useLoginAuth = true;
                    }

                }
                else if (modelName != null && modelName.StartsWith("WV-ASM970"))
                {
                    if (_asc970ver > ALLCHECK_VERSION)
                    {
                        if (msmxOlrvEx)
                        {
                            MessageBox.Show(Properties.Resources.msg6205, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return false;
                        }
                        builder.Append("902=");
                        builder.Append(regNum);
                        builder.Append("\r\n");
                        msmxOlrvEx = true;
                    }
                }
                else if (modelName != null && modelName.StartsWith("WV-ASE901"))
                {

                    if (cfMatchAuth)
                    {
                        MessageBox.Show(Properties.Resources.msg6206, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                    builder.Append("903=");
                    builder.Append(regNum);
                    builder.Append("\r\n");
                    cfMatchAuth = true;
                }
                else if (modelName != null && modelName.StartsWith("WV-ASE231"))
                {
                    if (gc1 > 0)
                    {
                        MessageBox.Show(Properties.Resources.msg6218, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                    // Each line is the prefix plus the registration number, ending in CRLF, so a
                    // complete text might read "0=<mac>\r\n1=06\r\n904=<num>\r\n".
                    builder.Append("904=");
                    builder.Append(regNum);
                    builder.Append("\r\n");
                    gc1++;
                }
                else if (modelName != null && modelName.StartsWith("360-degree camera"))
                {
                    if (gc2 > 0)
                    {
                        MessageBox.Show(Properties.Resources.msg6223, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                    builder.Append("999=");
                    builder.Append(regNum);
                    builder.Append("\r\n");
                    gc2++;
                }
                else if (modelName != null && modelName.StartsWith("WV-ASE902"))
                {
                    if (gc3 > 0)
                    {
                        MessageBox.Show(Properties.Resources.msg6224, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                    builder.Append("905=");
                    builder.Append(regNum);
                    builder.Append("\r\n");
                    gc3++;
                }
                else if (modelName != null && modelName.StartsWith("WV-ASE903"))
                {
                    if (gc4 > 0)
                    {
                        MessageBox.Show(Properties.Resources.msg6225, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                    builder.Append("906=");
                    builder.Append(regNum);
                    builder.Append("\r\n");
                    gc4++;
                }
                else if (modelName != null && modelName.StartsWith("WV-ASE905"))
                {
                    if (gc5 > 0)
                    {
                        MessageBox.Show(Properties.Resources.msg6226, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                    builder.Append("907=");
                    builder.Append(regNum);
                    builder.Append("\r\n");
                    gc5++;
                }
            }//foreach


            // Only a fully built text is returned, together with a true result.
            strLicInfo = builder.ToString();

            return true;
        }

        private void CanHelpExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            // The help command is always available.
            e.CanExecute = true;
        }

        private string GetRegFaceMatch()
        {
            String regString = null;
            try
            {
                // Reads one value from a fixed registry key; each getter differs only in the value
                // name, which matches the name written by the corresponding setter.
                new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().getRegist("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE231", out regString);
            }
            catch (Exception er)
            {
                // Failures are traced and turned into null, which LicenseCheck treats as no
                // license.
                System.Diagnostics.Trace.WriteLine("GetRegFaceMatch Error:" + er.Message);
                regString = null;
            }
            return regString;
        }

        private string GetRegFisheye()
        {
            String regString = null;
            try
            {
                // The value name read here is the one SetReg360DegreeCamera writes.
                new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().getRegist("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE999", out regString);
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("GetRegFisheye Error:" + er.Message);
                regString = null;
            }
            return regString;
        }

        private string GetRegFourMonitor()
        {
            String regString = null;
            try
            {
                // The value name read here is the one SetRegFourMonitor writes.
                new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().getRegist("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE902", out regString);
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("GetRegFourMonitor Error:" + er.Message);
                regString = null;
            }
            return regString;
        }

        private string GetRegVisibleEnhance()
        {
            String regString = null;
            try
            {
                // The value name read here is the one SetRegVisibleEnhance writes.
                new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().getRegist("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE903", out regString);
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("GetRegVisibleEnhance Error:" + er.Message);
                regString = null;
            }
            return regString;
        }

        private string GetRegCropAnd4Monitor()
        {
            String regString = null;
            try
            {
                // The value name read here is the one SetRegCropAnd4Monitor writes.
                new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().getRegist("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE905", out regString);
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("GetRegCropAnd4Monitor Error:" + er.Message);
                regString = null;
            }
            return regString;
        }

        private bool SetRegFaceMatch(string regkey)
        {
            bool result = false;

            try
            {
                // Null or empty input, which includes a failed encryption, writes nothing and
                // returns false.
                if (!string.IsNullOrEmpty(regkey))
                {
                    new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE231", regkey);
                    result = true;
                }
            }
            catch (Exception er)
            {
                // A write error is traced and reported as false, which makes btnRegist_Click show
                // its failure message.
                System.Diagnostics.Trace.WriteLine("SetRegFaceMatch Error:" + er.Message + " / KeyStr:" + regkey);
                result = false;
            }

            return result;
        }

        /// <summary>サブ装置登録
        /// </summary>
        private bool SetRegFaceMatch(string regkey, string keyName)
        {
            // Same as the one-argument overload, but writes to a value name the caller chooses
            // under the same registry key.
            bool result = false;

            try
            {
                if (!string.IsNullOrEmpty(regkey))
                {
                    new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", keyName, regkey);
                    result = true;
                }
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("SetRegFaceMatch Error:" + er.Message + " / KeyStr:" + regkey);
                result = false;
            }

            return result;
        }

        private bool SetReg360DegreeCamera(string regkey)
        {
            bool result = false;

            try
            {
                if (!string.IsNullOrEmpty(regkey))
                {
                    // The value name written here is the one GetRegFisheye reads back.
                    new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE999", regkey);
                    result = true;
                }
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("SetRegFisheye Error:" + er.Message + " / KeyStr:" + regkey);
                result = false;
            }

            return result;
        }

        private bool SetRegFourMonitor(string regkey)
        {
            bool result = false;

            try
            {
                if (!string.IsNullOrEmpty(regkey))
                {
                    new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE902", regkey);
                    result = true;
                }
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("SetRegFourMonitor Error:" + er.Message + " / KeyStr:" + regkey);
                result = false;
            }

            return result;
        }

        private bool SetRegVisibleEnhance(string regkey)
        {
            bool result = false;

            try
            {
                if (!string.IsNullOrEmpty(regkey))
                {
                    new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE903", regkey);
                    result = true;
                }
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("SetRegVisibleEnhance Error:" + er.Message + " / KeyStr:" + regkey);
                result = false;
            }

            return result;
        }

        private bool SetRegCropAnd4Monitor(string regkey)
        {
            bool result = false;

            try
            {
                if (!string.IsNullOrEmpty(regkey))
                {
                    new CALRIVEX.Lib.RegistryAccess.ClsRegAccess().setRegData("SOFTWARE\\Lorvolin\\ASM970\\FaceMatching", "ASE905", regkey);
                    result = true;
                }
            }
            catch (Exception er)
            {
                System.Diagnostics.Trace.WriteLine("SetRegCropAnd4Monitor Error:" + er.Message + " / KeyStr:" + regkey);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reverses toDESStr: it Base64-decodes the text, decrypts it with DES using Key as both
        /// key and IV, and reads the bytes as UTF-8. Null or empty input is left unchanged, and bad
        /// Base64, a wrong key or bad padding yields an empty string.
        /// </summary>
        public void fromDESStr(ref string strOrigin, byte[] Key)
        {
            if (!string.IsNullOrEmpty(strOrigin))
            {

                try
                {
                    byte[] cryptData = Convert.FromBase64String(strOrigin);

                    // Default provider settings apply here and in toDESStr (CBC mode with PKCS7
                    // padding), so both sides match only as long as neither changes them.
                    ICryptoTransform transFormDecode = new DESCryptoServiceProvider
                    {
                        Key = Key,
                        IV = Key
                    }.CreateDecryptor();

                    byte[] result = transFormDecode.TransformFinalBlock(cryptData, 0, cryptData.Length);
                    transFormDecode.Dispose();

                    strOrigin = Encoding.UTF8.GetString(result);
                }
                catch
                {
                    strOrigin = string.Empty;
                }
            }
        }

        /// <summary>
        /// Encrypts the text as UTF-8 with DES, using Key as both key and IV, and stores the result
        /// as Base64. Null input stays null, while an empty string still produces one padded block.
        /// Any exception yields an empty string, which the SetReg methods refuse to write.
        /// </summary>
        public void toDESStr(ref string strOrigin, byte[] Key)
        {
            if (strOrigin != null)
            {

                try
                {
                    DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
                    desProvider.Key = Key;
                    desProvider.IV = Key;

                    byte[] encData = Encoding.UTF8.GetBytes(strOrigin);

                    ICryptoTransform transFormEncode = desProvider.CreateEncryptor();
                    byte[] cryptData = transFormEncode.TransformFinalBlock(encData, 0, encData.Length);
                    transFormEncode.Dispose();

                    strOrigin = Convert.ToBase64String(cryptData);

                }
                catch
                {
                    strOrigin = string.Empty;
                }
            }
        }

        public void CloseLicense()
        {
        }
    }
}
