/*
 * A dialog that takes a 16-character registration key in four 4-character boxes and checks it
 * through LicenceKeyManage. On success it stores the MAC address, model name and registration
 * number in its public fields, sets _chkRegistKey and closes. On failure it shows a message and
 * stays open. The caller sets MACAddress and _onlyFireAlarm before showing it and reads the fields
 * after it closes.
 */
using System;
using System.Windows;

namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// ライセンスキー入力画面（4桁×4の登録キーを LicenceKeyManage で検査する）
    /// </summary>
    public partial class MiddleItemReleaseKey : Window
    {
        /// <summary>MPR ID の元の MAC アドレス（キーが本PCの別NICのものならそのMAC）</summary>
        public string MACAddress { get; set; }

        /// <summary>true: ファイヤー(WV-ASE901)のキーのみ受け付ける</summary>
        public bool _onlyFireAlarm = false;

        /// <summary>true: 入力キーが検査に合格した</summary>
        public bool _chkRegistKey = false;

        /// <summary>キーの製品型式</summary>
        public string ModelName = string.Empty;

        /// <summary>キーの登録番号(16進12桁)</summary>
        public string _RegistrationNo = string.Empty;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="registKey">編集する登録キー(16桁)、新規は空</param>
        /// <param name="dateTime">表示時刻</param>
        public MiddleItemReleaseKey(string registKey, string dateTime)
        {
            InitializeComponent();

            // A null key or a key of any other length leaves all four boxes empty. For example, a
            // 12-character key shows nothing.
            if (registKey != null && registKey.Length == 16)
            {
                txtRegistrationKey1.Text = registKey.Substring(0, 4);
                txtRegistrationKey2.Text = registKey.Substring(4, 4);
                txtRegistrationKey3.Text = registKey.Substring(8, 4);
                txtRegistrationKey4.Text = registKey.Substring(12, 4);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The boxes are joined as typed. This method does not check their lengths.
            string registKey = txtRegistrationKey1.Text + txtRegistrationKey2.Text
                + txtRegistrationKey3.Text + txtRegistrationKey4.Text;

            string registrationNo = string.Empty;
            string modelCode = string.Empty;
            string seqCode = string.Empty;
            string keyMac = string.Empty;
            bool checkLicence = false;
            int category = 0;
            string modelName = string.Empty;
            bool isMACChanged = false;
            // This defaults to the caller's MAC, so a key whose MAC is unchanged keeps that value.
            string localMac = MACAddress;

            // && stops at the first failure. The integrity check runs only on a parsed key, and
            // the model-name test runs only after the integrity check has filled modelName.
            bool valid = LicenceKeyManage.Instance.GetCheckRegistKeyInfo(registKey, ref registrationNo, ref modelCode, ref seqCode, ref keyMac)
                && LicenceKeyManage.Instance.CheckRegistKeyIntegrity(modelCode, keyMac, ref checkLicence, ref category, ref modelName, ref isMACChanged)
                && (!_onlyFireAlarm || modelName.StartsWith("WV-ASE901"));

            if (valid && isMACChanged)
            {
                // キーのMACが本PCの別NICのものなら、そのNICでMPR IDを作り直す
                localMac = LicenceKeyManage.Instance.GetMyPCMACAddress(keyMac);
                // An empty MAC lookup rejects the key, even though the earlier checks passed.
                valid = !string.IsNullOrEmpty(localMac);
            }

            if (!valid)
            {
                MessageBox.Show(Properties.Resources.msg6204, Properties.Resources.msg6214, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // Returning without Close keeps the dialog open for another try, with the fields
                // unchanged.
                return;
            }

            // The fields are written only after every check passes, so a rejected key never
            // changes them.
            MACAddress = localMac;
            ModelName = modelName;
            _RegistrationNo = registrationNo;
            _chkRegistKey = true;
            Close();
        }
    }
}
