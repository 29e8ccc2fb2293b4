/*
 * The licences of the controller's options, checked as 016's licence screen (UsrLicenseCtrl) checks
 * the stored ones: the ASExxx value under FaceMatching, DES-decrypted with that screen's key (DES_KEY,
 * as its UsrLicenseCtrl.secretKey, which only an instance of that WPF control holds), holds
 * the registration number after its key prefix; LicenceKeyManage turns it into the licence key, which
 * must validate, name the option's model and, where the key's MAC differs, match a card of this PC.
 * A flag is true only for a key that validates; nothing here makes or passes a key.
 */
using System;
using System.Linq;
using System.Text;
using CALRIVEX.control.GUI.Setup;
using CALRIVEX.control.Lib.ASC970ServerInfo;
using CALRIVEX.Lib.RegistryAccess;

namespace CALRIVEX.control
{
    public class ClsLicence
    {
        public const string DES_KEY = "CHANGEME";

        public bool Face { get; private set; }
        public bool Fisheye { get; private set; }
        public bool VisibilityEnhancement { get; private set; }
        public bool Crop { get; private set; }

        public static ClsLicence Check()
        {
            LicenceKeyManage lic = LicenceKeyManage.Instance;
            lic.CreateMPRIDInfo(lic.GetMyPCMACAddress(""), UsrLicenseCtrl.REGKEY_REGION);
            return new ClsLicence
            {
                Face = Valid(ClsRegAccess.STR_REG_FACE_LICENCE, "904=", "WV-ASE231"),
                Fisheye = Valid(ClsRegAccess.STR_REG_FISHEYE_LICENSE, "999=", "360-degree camera"),
                VisibilityEnhancement = Valid(ClsRegAccess.STR_REG_VISIBILITYENHANCEMENT_LICENSE, "906=", "WV-ASE903"),
                Crop = Valid(ClsRegAccess.STR_REG_CROPAND4MONITOR_LICENSE, "907=", "WV-ASE905"),
            };
        }

        private static bool Valid(string value, string keyStr, string modelName)
        {
            LicenceKeyManage lic = LicenceKeyManage.Instance;
            string stored;
            new ClsRegAccess().getRegist(ClsRegAccess.STR_REG + ClsRegAccess.STR_REG_FACE, value, out stored);
            new ServerInfo().fromDESStr(ref stored, Encoding.UTF8.GetBytes(DES_KEY));
            string regNo = (stored ?? "").Split(new[] { "\r\n" }, StringSplitOptions.None)
                .Where(l => l.StartsWith(keyStr)).Select(l => l.Substring(keyStr.Length)).FirstOrDefault();
            string key = "", regNoData = "", modelCode = "", seq = "", mac = "", name = "";
            bool main = false, macChanged = false;
            int category = 0;
            if (regNo == null || !lic.GetRegistKeyFromRegistrationNo(regNo, ref key) || key == null || key.Length != 16
                || !lic.GetCheckRegistKeyInfo(key, ref regNoData, ref modelCode, ref seq, ref mac)
                || !lic.CheckRegistKeyIntegrity(modelCode, mac, ref main, ref category, ref name, ref macChanged)
                || !name.StartsWith(modelName))
            {
                return false;
            }
            return !macChanged || !string.IsNullOrEmpty(lic.GetMyPCMACAddress(mac));
        }
    }
}
