/*
 * Decodes and validates 16-digit licence keys, builds a machine-bound MPRID string from a network
 * adapter's MAC address, and checks a decoded key against that string and the known product code
 * tables. GetCheckRegistKeyInfo turns a key into a 12-character registration number, then slices
 * out its model, sequence and MAC fragments. GetRegistKeyFromRegistrationNo runs the same
 * transform backwards. CheckRegistKeyIntegrity reads the MPRID string left by CreateMPRIDInfo on
 * the shared singleton, so CreateMPRIDInfo has to run first; its MAC can come from
 * GetMyPCMACAddress. DES text helpers and FTP download and upload helpers sit alongside and share
 * no state with the key logic.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.IO;
using System.Net;

namespace CALRIVEX.control.GUI.Setup
{
    /// <summary>
    /// One instance, reached through Instance, holds the installation info, start date, MPRID
    /// string and the lists of registered main and option keys. Every caller reads and writes that
    /// same state. The bool-returning key methods catch their own exceptions and report failure as
    /// false instead of throwing.
    /// </summary>
    public class LicenceKeyManage
    {
        //■ライセンスキー管理クラス
        #region 列挙型
        public enum RegistSetting
        {
            /// <summary>
            /// Positions of the stored registration settings start at 0 and each later member takes
            /// the next value, so inserting a member in the middle shifts the number of every
            /// member after it.
            /// </summary>
            MainRetail = 0,    //0:マスター製品（製品版）
            MainDemo,         //1:マスター製品（体験版）
            OptionRetail,     //2:オプション製品（製品版）
            OptionDemo,       //3:オプション製品（体験版）
            OptionNum,        //4:オプション製品（数量）
            StartDate,        //5:起動日
            SetupKey          //6:PW
        }

        /// <summary>「マスター製品」機種コード
        /// </summary>
        public enum RetailModelCodeJapan
        {
            /// <summary>
            /// Values are product codes that a decoded key carries as four hex digits. The lookup
            /// switches below name members of the America, China, Particular and Global enums only;
            /// DG_FISHEYE shares 0x0404 with WV_FisheyeCam and so still resolves as the fisheye
            /// option.
            /// </summary>
            DG_ASM200 = 0x0201,     //ASM-200
            DG_ASM20 = 0x0211,     //ASM-20
            DG_ASE201 = 0x0301,     //ASE-201
            DG_ASE202 = 0x0311,     //ASE-202E
            DG_ASE203 = 0x0321,     //ASE-203E
            DG_ASE204 = 0x0331,     //ASE-204
            DG_FISHEYE = 0x0404,    //FISHEYE CAM
            DG_ZENTELIX = 0x0411,     //N20
            DG_ASE250 = 0x0412,     //ASE-250
        }

        public enum RetailModelCodeAmerica
        {
            /// <summary>
            /// GetMainInfoFromModelCode maps this code to product name WV-ASM970 with the America
            /// destination, the same name the Global WV_ASM970 reports, so only the destination
            /// tells the two apart.
            /// </summary>
            WV_ASM970P = 0x0202     //ASM_970P
        }

        public enum RetailModelCodeEurope
        {
            WV_ASM970E = 0x0203,     //ASM-970E
            WV_ASE902E = 0x0303      //ASE-902E
        }

        public enum RetailModelCodeChina
        {
            /// <summary>
            /// Both codes resolve in GetMainInfoFromModelCode as retail master products with the
            /// China destination; 0x0702 gives the Asc970 soft category and 0x0712 the Asm970 one.
            /// </summary>
            WV_ASC970CH = 0x0702,   //ASC-970CH
            WV_ASM970CH = 0x0712    //ASM-970CH
        }

        public enum RetailModelCodeParticular
        {
            /// <summary>
            /// Both codes resolve as retail master products with the Particular destination; 0x0703
            /// gives Asc970 and 0x0713 gives Asm970.
            /// </summary>
            WV_ASC970R = 0x0703,   //ASC-970R
            WV_ASM970R = 0x0713    //ASM-970R
        }

        /// <summary>
        /// GUI_Setting,SPC_Setting共通コード
        /// </summary>
        public enum RetailModelCodeGlobal
        {
            /// <summary>
            /// 0x0701 and 0x0711 are master products in GetMainInfoFromModelCode. The remaining
            /// members are option products resolved by GetOptionInfoFromModelCode, which
            /// CheckRegistKeyIntegrity consults only after the master lookup has failed.
            /// </summary>
            WV_ASC970 = 0x0701,           //ASC-970
            WV_ASM970 = 0x0711,           //ASM-970
            WV_ASE901 = 0x0721,           //ASE-901
            WV_ASE231 = 0x0421,           //ASE-231                <History No.009> 型式追加
            WV_ASE231W = 0x0422,          //ASE-231W               <History No.009> 型式追加
            /// <summary>
            /// The lookups compare plain integers, so this value and DG_FISHEYE denote the same key
            /// code, 0404.
            /// </summary>
            WV_FisheyeCam = 0x0404,       //Fisheye Cam
            WV_ASE902 = 0x0731,           //ASE-902                <History No.009> 型式追加
            WV_ASE902W = 0x0732,          //ASE-902W               <History No.009> 型式追加
            WV_ASE903 = 0x0733,           //ASE-903                <History No.009> 型式追加
            WV_ASE903W = 0x0734,          //ASE-903W               <History No.009> 型式追加
            WV_ASE905 = 0x0737,           //ASE-905                <History No.009> 型式追加
            WV_ASE905W = 0x0738,          //ASE-905W               <History No.009> 型式追加
        }
        
        /// <summary>「マスター製品」ソフトウェア機能区分
        /// </summary>
        public enum SoftCategory
        {
            /// <summary>
            /// Reported through the intSoftCategory output of GetMainInfoFromModelCode, which only
            /// ever produces Asm970 or Asc970.
            /// </summary>
            None = 0,
            Asm970 = 1,
            Asc970 = 2,
        }

        /// <summary>「オプション製品」機能区分
        /// </summary>
        public enum OptionFunction
        {
            /// <summary>
            /// GetOptionInfoFromModelCode assigns these: ASE-901 gives FireAlarm, ASE-231/231W give
            /// FaceMatching, 0x0404 gives FisheyeCam, ASE-902/902W give FourMonitor, ASE-903/903W
            /// give VisibleEnhance and ASE-905/905W give CropAnd4Monitor.
            /// </summary>
            None = 0,
            FireAlarm = 1,
            FaceMatching = 2,
            FisheyeCam = 3,
            FourMonitor = 4,
            VisibleEnhance = 5,
            CropAnd4Monitor = 6,
        }

        /// <summary>「マスター製品」「オプション製品」販売区
        /// </summary>
        public enum Category
        {
            /// <summary>
            /// Both model-code lookups report Retail for every code they recognise; the key
            /// decoding in this class never yields Demo.
            /// </summary>
            None = 0,
            Retail = 1,
            Demo = 2,
        }

        /// <summary>仕向け
        /// </summary>
        public enum Destinations
        {
            /// <summary>
            /// None (-1) marks a model code with no destination. The others are region codes
            /// counting up from 0x00, returned as plain ints through the intDestinations outputs of
            /// the lookups.
            /// </summary>
            None = -1,      //-1:該当なし(機種コード)
            Japan = 0x00,   //0x00
            America = 0x01, //0x01 
            Europe = 0x02,  //0x02
            China = 0x03,   //0x03
            Lack = 0x04,    //0x04
            Particular = 0x05,  //0x05
            Global = 0x06,  //0x06                                   <History No.009> 規格コード追加
        }

        public enum ReloadMethod
        {
            Add,
            Reload,
        }

        public enum RegistrationExistence
        {
            /// <summary>
            /// RegistKeyInfoMainRegisted compares RegistKeyInfoMain.RegistrationExistence against
            /// Registed cast to int, which is 1.
            /// </summary>
            None = 0,
            Registed,
        }
        #endregion

        #region 定数       
        private const string SOFTWARE_PASS_32BIT = "SOFTWARE";       //RegistryKey参照パス(32bit)        
        private const string SOFTWARE_PASS_64BIT = @"SOFTWARE\Wow6432Node";   //RegistryKey参照パス(64bit)   
        private const string START_DATE_USE_PASS = @"\fssk\diskmng\.4";       //起算日レジストリ参照パス
        private const string SETUP_KEY_USE_PASS = @"\fssk\diskmng\.4";        //初期ID、PWレジストリ参照パス
        private const string START_DATE_USE_NAME = "num";                     //起算日レジストリアイテム名                        
        private const string SETUP_KEY_USE_NAME = "num1";                      //初期ID、PWレジストリアイテム名
        private const string START_DATE_DECODE_KEY = "4";                    //起算日デコードキー                     
        private const string SETUP_KEY_DECODE_KEY = "44";                      //初期ID、PWデコードキー                  
        private const string INSTALL_INFO_KEY = "ASM200_Constant";            //インストール情報レジストリキー       
        private const string INSTALL_INFO_MODELCODE = "ProductCode";          //インストール情報より機種コードキー    
        private const string INSTALL_INFO_DESTINATIONSCODE = "RegionType";    //インストール情報より仕向けコード        
        private const string INSTALL_INFO_ENCRYPTEDVERSION_KEY_NAME = "EncryptedVersion";   //暗号化バージョン
        private const string INSTALL_INFO_PRODUCTCATEGORY_KEY_NAME = "ProductCategory"; //製品カテゴリ
        private const string MPRD_INFO_USE_PASS = @"\Lorvolin\ASM200";   //MPRD情報参照パス
        private const string MPRD_INFO_USE_NAME = "CREATEID";              //MPRD情報アイテム名称            
        private const string PRODUCT_TYPE_PASS_NO = @"\Dradelin";           //データ保持方法が変わった為
        private const string PRODUCT_TYPE_PASS_DAY = @"\Lorvolin\ClientsInfo";           //データ保持方法が変わった為
        private const string MAIN_TYPE_NAME = "MAIN";            //製品種別(マスター)参照アイテム名称    
        private const string OPTION_TYPE_NAME = "OPTION";                      //製品種別(オプション)参照アイテム名称
        private const string OPTION_NUM_NAME = "NUM";                        //製品種別(オプション数量)参照アイテム名称
        private const string PRODUCT_VALUE = "product";            //製品カテゴリ(製品)参照値
        private const string DEMO_VALUE = "demo";                      //製品カテゴリ(体験)参照値
        private const string SETUP_PASS = "Identities";            //起動時ID、PW初期値記録フォルダ
        private const string SETUP_NAME = "Default User ID";                      //起動時ID、PW初期値記録レコード
        private const string SETUP_DEFAULT_KEY = "as65";                      //起動時ID、PW初期値
        private const string LICENCE_KEY = "LicenceUserID";                     //ライセンスキー設定画面に遷移するためのID、PW

        private string _SoftwarePass = string.Empty;
        private const int SAMPLE_DAYS = 90;                                  //期限日数

        private const string DEMO_REGISTKEY_ASM970 = "0000001000000001";
        private const string DEMO_REGISTKEY_ASE901 = "0000003000000001";
        private const string DEMO_REGISTRATIONNO_ASM970 = "001000001000";
        private const string DEMO_REGISTRATIONNO_ASE902 = "001000003000";

        #endregion

        #region シングルトン
        /// <summary>
        /// Backing field for the lazily created singleton; it stays null until Instance is first
        /// read.
        /// </summary>
        private static LicenceKeyManage instance = null;
        public static LicenceKeyManage Instance
        {
            get
            {
                // The first reader creates the instance and every later read returns that same
                // object, so all fields below are state shared by every caller.
                if (instance == null)
                {
                    instance = new LicenceKeyManage();
                }
                return instance;
            }
        }
        #endregion

        #region 変数
        private InstallationInfo _instrallationInfo;
        private DateTime _startDate;
        /// <summary>
        /// Holds the 16-character MPRID string written by CreateMPRIDInfo or through MPRIDInfo.
        /// CheckRegistKeyIntegrity rejects every key while this is null, empty or any other length.
        /// </summary>
        private string _strMPRIDInfo;
        /// <summary>
        /// Both lists start empty rather than null, so the properties can be enumerated before
        /// anything is loaded; the public setters can still replace them with any list, including
        /// null.
        /// </summary>
        List<RegistKeyInfoMain> _lRegistKeyInfoMain = new List<RegistKeyInfoMain>();
        List<RegistKeyInfoOption> _lRegistKeyInfoOption = new List<RegistKeyInfoOption>();
        /// <summary>
        /// Exposed read-only through RegistryAccessReady and initialised to false.
        /// </summary>
        private bool _registryAccessReady = false;
        #endregion

        #region プロパティ
        public InstallationInfo InstallationInfo
        {
            get { return _instrallationInfo; }
            set { _instrallationInfo = value; }
        }
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        public string MPRIDInfo
        {
            get { return _strMPRIDInfo; }
            set { _strMPRIDInfo = value; }
        }
        public List<RegistKeyInfoMain> RegistKeyInfoMain
        {
            get { return _lRegistKeyInfoMain; }
            set { _lRegistKeyInfoMain = value; }
        }
        public RegistKeyInfoMain RegistKeyInfoMainRegisted
        {
            get
            {
                // Returns the first main key whose RegistrationExistence equals Registed (1).
                foreach (RegistKeyInfoMain target in _lRegistKeyInfoMain)
                {
                    if (target.RegistrationExistence == (int)RegistrationExistence.Registed)
                    {
                        return target;
                    }
                }
                // With no registered entry, a freshly constructed RegistKeyInfoMain comes back
                // instead of null, so callers must inspect its fields rather than test the result
                // for null.
                return new RegistKeyInfoMain();
            }
        }
        public List<RegistKeyInfoOption> RegistKeyInfoOption
        {
            get { return _lRegistKeyInfoOption; }
            set { _lRegistKeyInfoOption = value; }
        }
        public bool RegistryAccessReady
        {
            get { return _registryAccessReady; }
        }

        #endregion

        #region 起動時パスワードログイン処理
        #region ライセンスキー情報暗号化
        /// <summary>
        /// 文字列を暗号化
        /// </summary>
        /// <param name="str">暗号化する文字列</param>
        /// <param name="Key">キー文字列から生成されたバイト配列</param>
        /// <returns>暗号化された文字列</returns>
        public string EncryptText(string str, byte[] Key)
        {
            //DESCryptoServiceProviderオブジェクトの作成
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            
            //共有キーと初期化ベクタを設定
            des.Key = Key;
            // DES takes an 8-byte key, and the same bytes also serve as the initialization vector,
            // so DecryptText needs the identical array to reverse the output. With the default CBC
            // mode and PKCS7 padding, the cipher length is the UTF-8 byte count rounded up to the
            // next multiple of 8, always adding at least one byte: 5 bytes become 8 and 8 bytes
            // become 16.
            des.IV = Key;

            //文字列をバイト配列に変換
            byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(str);

            //対称暗号化オブジェクトの作成
            ICryptoTransform encryptor = des.CreateEncryptor();

            //バイト配列を暗号化する
            byte[] encBytes =
                encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);

            // The encryptor is released once TransformFinalBlock has produced the whole cipher,
            // since this method uses it for one block call only; the bytes are then returned as
            // Base64 text.
            encryptor.Dispose();

            //暗号化されたバイト配列を文字列に変換して返す
            return Convert.ToBase64String(encBytes);
        }
        #endregion
        #region パスワード復号
        /// <summary>
        /// 暗号化された文字列を復号化する
        /// </summary>
        /// <param name="bcrypt">復号化する暗号文バイト配列</param>
        /// <param name="Key">秘密鍵であるキー文字列</param>
        /// <returns>復号化された文字列</returns>
        public string DecryptText(byte[] bcrypt, byte[] Key)
        {
            //DESCryptoServiceProviderオブジェクトの作成
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            //共有キーと初期化ベクタを設定
            des.Key = Key;
            // Key and IV must be the same 8 bytes EncryptText used. The input is raw cipher bytes,
            // so a Base64 string from EncryptText has to pass through Convert.FromBase64String
            // first. A wrong key or damaged data normally makes TransformFinalBlock throw
            // CryptographicException at the padding check, and this method does not catch it.
            des.IV = Key;

            //対称暗号化オブジェクトの作成
            ICryptoTransform decryptor = des.CreateDecryptor();

            //バイト配列を復号化する
            byte[] strBytes =
                decryptor.TransformFinalBlock(bcrypt, 0, bcrypt.Length);

            // The decrypted bytes are read back as UTF-8, matching the encoding EncryptText
            // applied before encryption.
            decryptor.Dispose();

            //復号化されたバイト配列を文字列に変換して返す
            return System.Text.Encoding.UTF8.GetString(strBytes);
        }
        #endregion
        #endregion
        #region ライセンスキー管理処理
        #region 登録キーチェック
        /// <summary>ライセンスキーから登録番号/機種コード/シーケンスコード/Mac-Addressを取得する
        /// </summary>
        /// <param name="strRegistKey">ライセンスキー</param>
        /// <returns>True:成功、False:失敗</returns>
        public bool GetCheckRegistKeyInfo(string strRegistKey,
                                            ref string RegistrationNo,
                                            ref string strModelCode,
                                            ref string strSeqCode,
                                            ref string strMacAddress)
        {
            // The ref outputs are written only on success. RegistrationNo is set once the key
            // passes every range check, and the three fragment outputs are filled from it. On any
            // false return the caller's ref arguments keep the values they came in with.
            try
            {
                // A null key throws here and the catch turns that into false; only exactly 16
                // characters go further.
                if (strRegistKey.Length != 16)
                {
                    return (false);
                }

                //チェック用の各桁(_ _ _ _ _ _ _ _ _ _ * * * * * *)
                string strCheck0 = strRegistKey.Substring(10, 1);
                // Positions 10 to 15 are six check digits, parsed one character at a time.
                string strCheck1 = strRegistKey.Substring(11, 1);
                string strCheck2 = strRegistKey.Substring(12, 1);
                string strCheck3 = strRegistKey.Substring(13, 1);
                string strCheck4 = strRegistKey.Substring(14, 1);
                string strCheck5 = strRegistKey.Substring(15, 1);

                int intCheck0, intCheck1, intCheck2, intCheck3, intCheck4;
                int intCheck5 = 0;
                int sum = 0;
                // If any of the six fails to parse, the && chain stops and sum stays 0, so the key
                // is not rejected at this step. Convert.ToInt32 on the lower half below then
                // throws on the non-digit, and the catch returns false.
                if (int.TryParse(strCheck0, out intCheck0) &&
                    int.TryParse(strCheck1, out intCheck1) &&
                    int.TryParse(strCheck2, out intCheck2) &&
                    int.TryParse(strCheck3, out intCheck3) &&
                    int.TryParse(strCheck4, out intCheck4) &&
                    int.TryParse(strCheck5, out intCheck5))
                {
                    sum = intCheck0 + intCheck1 + intCheck2 + intCheck3 + intCheck4 + intCheck5;
                }

                // Six decimal digits sum to between 0 and 6 × 9 = 54, the range accepted here.
                if (sum < 0 || sum > 54)
                {
                    return (false);
                }

                //チェックサム部(_ _ _ _ _ _ _ _ * * _ _ _ _ _ _)
                string strCheckSum = strRegistKey.Substring(8, 2);
                // Positions 8 and 9 hold the stored checksum, which is the original two digits
                // plus the check-digit sum; subtracting the sum restores the original. Example:
                // check digits 123456 sum to 21, so a stored 50 gives back 29, while a stored 15
                // gives -6 and the key is rejected. If the two characters are not a number,
                // intOrgCheckSum stays 0 and passes.
                int intCheckSum = 0;
                int intOrgCheckSum = 0;
                if (int.TryParse(strCheckSum, out intCheckSum))
                {
                    intOrgCheckSum = intCheckSum - sum;
                }

                if (intOrgCheckSum < 0 || intOrgCheckSum > 99)
                {
                    return (false);
                }

                //チェックサム部を戻したキー
                string strOrgKey = strRegistKey.Substring(0, 8) + intOrgCheckSum.ToString("00", null) + strRegistKey.Substring(10, 6);
                // The restored key is split into two 8-digit decimal halves. The lower half is the
                // restored checksum followed by the six check digits.
                string strUpper = strOrgKey.Substring(0, 8);
                string strLower = strOrgKey.Substring(8, 8);
                // Base-10 Convert.ToInt32 throws on a non-digit, and the catch turns that into
                // false.
                int intUpper = Convert.ToInt32(strUpper, 10);
                int intLower = Convert.ToInt32(strLower, 10);
                if (intUpper < 0 || intUpper > 99999999 || intLower < 0 || intLower > 99999999)
                {
                    return (false);
                }

                //10進数→2進数(24桁)
                string strBinUpper = Convert.ToString(intUpper, 2).PadLeft(24, '0');
                // Each half is written in binary, left-padded with zeros to 24 digits, so the
                // loops below can read it as three 8-bit groups.
                string strBinLower = Convert.ToString(intLower, 2).PadLeft(24, '0');

                //8bit毎に1bit左ローテートして16進数に変換
                string strRegistrationNo = string.Empty;
                // Each loop pass takes one 8-bit group, rotates it left by one bit so the first
                // bit moves to the end, and writes its two nibbles as one hex digit each. Every
                // group therefore yields two characters, and the whole registration number is 12.
                // Example: group 10000001 becomes 00000011, whose nibbles 0000 and 0011 give "03".
                int pos = 0;
                for (int ct = 0; ct < 3; ct++)
                {
                    string tmp1 = strBinUpper.Substring(pos, 8);
                    // GetRegistKeyFromRegistrationNo undoes this rotation by moving the last bit
                    // back to the front.
                    string tmp2 = tmp1.Substring(1, 7) + tmp1.Substring(0, 1);
                    string tmp3 = tmp2.Substring(0, 4);
                    string tmp4 = tmp2.Substring(4, 4);
                    // Base-16 Convert.ToString writes lowercase digits with no padding. A nibble
                    // is 0 to 15, so it is always exactly one character; the collected string is
                    // uppercased at the end.
                    string tmp5 = Convert.ToString(Convert.ToInt32(tmp3, 2), 16);
                    string tmp6 = Convert.ToString(Convert.ToInt32(tmp4, 2), 16);
                    strRegistrationNo = strRegistrationNo + tmp5 + tmp6;
                    pos += 8;
                }

                // The same transform runs on the lower half, and its six hex characters are
                // appended after the upper half's six.
                pos = 0;
                for (int ct = 0; ct < 3; ct++)
                {
                    string tmp1 = strBinLower.Substring(pos, 8);
                    string tmp2 = tmp1.Substring(1, 7) + tmp1.Substring(0, 1);
                    string tmp3 = tmp2.Substring(0, 4);
                    string tmp4 = tmp2.Substring(4, 4);
                    string tmp5 = Convert.ToString(Convert.ToInt32(tmp3, 2), 16);
                    string tmp6 = Convert.ToString(Convert.ToInt32(tmp4, 2), 16);
                    strRegistrationNo = strRegistrationNo + tmp5 + tmp6;
                    pos += 8;
                }

                // RegistrationNo always has 12 characters at this point, so the three fragment
                // helpers below cannot fail their length checks.
                RegistrationNo = strRegistrationNo.ToUpper();

                string tmpModelCode = string.Empty;
                string tmpSeqCode = string.Empty;
                string tmpMacAddress = string.Empty;
                // The model, sequence and MAC fragments come from scattered positions of the
                // registration number; each helper below documents its own character order.
                if (GetModelCodeFromRegistrationNo(RegistrationNo, ref tmpModelCode) == true)
                {
                    strModelCode = tmpModelCode;
                }
                if (GetSeqCodeFromRegistrationNo(RegistrationNo, ref tmpSeqCode) == true)
                {
                    strSeqCode = tmpSeqCode;
                }
                if (GetMacAddressFromRegistrationNo(RegistrationNo, ref tmpMacAddress) == true)
                {
                    strMacAddress = tmpMacAddress;
                }
                // True only means the key decoded. Whether its model code belongs to a known
                // product is decided later by CheckRegistKeyIntegrity.
                return (true);
            }
            catch
            {
                return (false);
            }
        }
        #endregion
        #region 登録情報の整合性チェックを行う
        /// <summary>機種コードとMACアドレスから登録情報の整合性をチェックする
        /// </summary>
        /// <param name="strModelCode">機種コード</param>
        /// <param name="strMacAddress">MACアドレス(4桁)</param>
        /// <param name="CheckLicence"></param>
        /// <param name="category">カテゴリ</param>
        /// <returns>製品型式 True:正常、False:異常</returns>
        public bool CheckRegistKeyIntegrity(string strModelCode,
                                            string strMacAddress,
                                            ref bool CheckLicence,
                                            ref int category,
                                            ref string strModelName,
                                            ref bool IsMACChanged)
        {
            // Reset first, so a false return never carries over a true left by an earlier call.
            IsMACChanged = false;
            try
            {
                //MACアドレスのチェック
                if (string.IsNullOrEmpty(_strMPRIDInfo) == false)
                {
                    if (_strMPRIDInfo.Length == 16)
                    {
                        // The last four MPRID characters are the last four hex digits of the MAC
                        // it was built from. For MAC 001122AABBCC they are BBCC, which must equal
                        // the four characters GetMacAddressFromRegistrationNo decodes from the
                        // key.
                        string strTempMACAddess = _strMPRIDInfo.Substring(12, 4);
                        if (strMacAddress != strTempMACAddess)
                        {
                            // A MAC mismatch only raises the flag. Checking carries on and can
                            // still return true, leaving the caller to decide what a different
                            // adapter means.
                            IsMACChanged = true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                //機種コードのチェック(MainRetail)
                string strTempModelCode1 = string.Empty;
                int intTempCategory1 = 0;
                int intTempSoftCategory1 = 0;
                int intTempDest1 = 0;
                // Master codes are tried first; a hit sets CheckLicence to true and returns the
                // product name and category, discarding the lookup's soft category and
                // destination. Each lookup catches its own hex parse failure and returns false, so
                // a malformed code ends at the final false.
                if (GetMainInfoFromModelCode(strModelCode,
                                    ref strTempModelCode1,
                                    ref intTempCategory1,
                                    ref intTempSoftCategory1,
                                    ref intTempDest1) == true)
                {   //マスター製品（MainRetail）の場合
                    CheckLicence = true;
                    category = intTempCategory1;
                    strModelName = strTempModelCode1;
                    return (true);
                }

                //機種コードのチェック(OptionRetail)
                string strTempModelCode2 = string.Empty;
                int intTempCategory2 = 0;
                int intTempSoftCategory2 = 0;
                int intTempDest2 = 0;
                // Option codes are tried only when the code is not a master product. A hit sets
                // CheckLicence to false, which is how a caller tells an option key from a master
                // key.
                if (GetOptionInfoFromModelCode(strModelCode,
                                    ref strTempModelCode2,
                                    ref intTempCategory2,
                                    ref intTempSoftCategory2,
                                    ref intTempDest2) == true)
                {   //オプション製品（OptionRetail）の場合
                    CheckLicence = false;
                    category = intTempCategory2;
                    strModelName = strTempModelCode2;
                    return (true);
                }
                // Unknown code: false is returned, and CheckLicence, category and strModelName
                // keep the values that were passed in.
                return (false);
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region MPRD情報の生成
        /// <summary>
        /// MPRD情報の生成(ハードウェア情報からMPRID情報を生成する)
        /// </summary>
        /// <param name="strASCMacAddress">ハードウェア情報(Mac Address)</param>
        /// <returns></returns>
        public bool CreateMPRIDInfo(string strASCMacAddress, string destCode)
        {
            // Builds a 16-character hex string in _strMPRIDInfo: two checksum digits, 00, 00, the
            // destination code, then the last eight characters of a 12-character MAC.
            string strMACAddresslastFourCharacter = string.Empty;
            string strCHECKSUM = string.Empty;
            string strZ = string.Empty;
            string strA = string.Empty;
            string strDest = string.Empty;
            try
            {
                // Substring(4, 8) takes the eight characters from index 4, which for a
                // 12-character MAC are its last eight. A shorter string throws, and the method
                // returns false.
                strMACAddresslastFourCharacter = strASCMacAddress.Substring(4, 8); //MACアドレスの後ろ8文字
                strZ = "00";       //常に00 
                strA = "00";       //常に00  
                // destCode is inserted as given. The checksum below reads seven two-character hex
                // pairs, so destCode must be exactly two hex digits for the pairs to line up and
                // for the result to be 16 characters.
                strDest = destCode;//仕向けコード

                // The 14-character body is read as seven hex bytes and summed. Example: MAC
                // 001122AABBCC with destCode 06 gives 00000622AABBCC, whose bytes sum to
                // 0+0+6+34+170+187+204 = 601 = 0x259. A non-hex character makes Convert.ToInt32
                // throw, so false comes back with _strMPRIDInfo unchanged.
                string strTmp1 =
                strZ +
                strA +
                strDest +
                strMACAddresslastFourCharacter;  //upper data

                //2桁毎の合計
                string strTemp =
                    Convert.ToString(Convert.ToInt32(strTmp1.Substring(0, 2), 16) +
                    Convert.ToInt32(strTmp1.Substring(2, 2), 16) +
                    Convert.ToInt32(strTmp1.Substring(4, 2), 16) +
                    Convert.ToInt32(strTmp1.Substring(6, 2), 16) +
                    Convert.ToInt32(strTmp1.Substring(8, 2), 16) +
                    Convert.ToInt32(strTmp1.Substring(10, 2), 16) +
                    Convert.ToInt32(strTmp1.Substring(12, 2), 16), 16);

                // Only the last two hex digits of the sum are kept, uppercased. Continuing the
                // example, 0x259 gives 59 and the stored MPRID is 5900000622AABBCC.
                strCHECKSUM = strTemp.Substring(strTemp.Length - 2, 2).ToUpper(); //合計値の下位2桁  //lower data
                string strMPRDCode =
                    strCHECKSUM +  //CHECKSUM
                    strZ +//常に00 
                    strA +  //常に00  
                    strDest +  //仕向けコード
                    strMACAddresslastFourCharacter;  //MACアドレスの後ろ8文字

                //MPRID情報を保持
                _strMPRIDInfo = strMPRDCode;

                return (true);
            }
            catch
            {
                return (false);
            }
        }
        #endregion

        #region Mac-Address読込処理
        /// <summary>Mac-Addressを取得する
        /// </summary>
        /// <returns>Mac-Address 失敗:null</returns>
        public string GetMyPCMACAddress(string checkMAC = "")
        {
            // Starts as null, which is also the result when the machine reports no network
            // interfaces. Once at least one interface has been examined without a match, the
            // result is "" instead.
            string MyMACAddress = null;
            try
            {
                //CheckMacの値は下4桁を使用
                if (checkMAC.Length > 4)
                {
                    checkMAC = checkMAC.Substring(checkMAC.Length - 4, 4);
                }
                //Mac-Address取得
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // PhysicalAddress.ToString gives uppercase hex with no separators, so a
                    // six-byte adapter address gives 12 characters. Interfaces with empty or
                    // other-length addresses are skipped.
                    MyMACAddress = ni.GetPhysicalAddress().ToString();
                    if (MyMACAddress.Length == 12)
                    {
                        // Without checkMAC, the first 12-character address in enumeration order is
                        // returned. With it, the result is the first adapter whose last four
                        // characters match, the same four characters CheckRegistKeyIntegrity
                        // compares.
                        if (checkMAC != "")
                        {
                            if (MyMACAddress.Substring(8, 4) == checkMAC)
                            {
                                return (MyMACAddress);
                            }
                        }
                        else
                        {
                            return (MyMACAddress);
                        }
                    }
                    // Clearing here makes the method return "" when nothing matched, rather than
                    // the last adapter it looked at.
                    MyMACAddress = "";
                }
                return (MyMACAddress);
            }
            catch (Exception ex)
            {
                // Any exception from the interface enumeration is written to the trace output and
                // reported to the caller as a null result.
                Trace.WriteLine("GetMyPCMACAddress Error:" + ex.Message);
                MyMACAddress = null;
            }
            return (MyMACAddress);
        }
        #endregion
        #endregion
        #region 共通処理
        #region 登録キーより登録番号より機種コードを取得する(GetModelCodeFromRegistrationNo)
        /// <summary>
        /// Builds the four-character model code from characters 8, 3, 9 and 2 of the registration
        /// number, in that order. For 0123456789AB it yields 8392. The lookup methods read such a
        /// code as hex, so 0701 selects WV_ASC970.
        /// </summary>
        private bool GetModelCodeFromRegistrationNo(string strRegistrationNo, ref string strModelCode)
        {
            bool result = false;
            string strModelCodeTemp1 = string.Empty;
            string strModelCodeTemp2 = string.Empty;
            string strModelCodeTemp3 = string.Empty;
            string strModelCodeTemp4 = string.Empty;
            try
            {
                // Anything other than 12 characters returns false; a null argument throws and the
                // catch also returns false.
                if (strRegistrationNo.Length != 12)
                {
                    return (false);
                }
                strModelCodeTemp1 = strRegistrationNo.Substring(8, 1);                         //機種コード後部位
                strModelCodeTemp2 = strRegistrationNo.Substring(3, 1);                         //機種コード後部位
                strModelCodeTemp3 = strRegistrationNo.Substring(9, 1);                         //機種コード前部位
                strModelCodeTemp4 = strRegistrationNo.Substring(2, 1);                         //機種コード前部位
                strModelCode = strModelCodeTemp1 + strModelCodeTemp2 + strModelCodeTemp3 + strModelCodeTemp4;    //機種コード形成

                result = true;
            }
            catch
            {
                result = false;
            }
            return (result);
        }
        #endregion

        #region 登録キーより登録番号よりシーケンスコードを取得する(GetSeqCodeFromRegistrationNo)
        /// <summary>
        /// The sequence code is characters 11, 10, 1 and 6 of the registration number, in that
        /// order; for 0123456789AB it is BA16.
        /// </summary>
        private bool GetSeqCodeFromRegistrationNo(string strRegistrationNo, ref string strSeqCode)
        {
            bool result = false;
            string strSeqCodeTemp1 = string.Empty;
            string strSeqCodeTemp2 = string.Empty;
            string strSeqCodeTemp3 = string.Empty;
            string strSeqCodeTemp4 = string.Empty;

            try
            {
                if (strRegistrationNo.Length != 12)
                {
                    return (false);
                }

                strSeqCodeTemp1 = strRegistrationNo.Substring(11, 1);  //シーケンスコード後部位
                strSeqCodeTemp2 = strRegistrationNo.Substring(10, 1);  //シーケンスコード後部位
                strSeqCodeTemp3 = strRegistrationNo.Substring(1, 1);   //シーケンスコード前部位
                strSeqCodeTemp4 = strRegistrationNo.Substring(6, 1);   //シーケンスコード前部位
                strSeqCode = strSeqCodeTemp1 + strSeqCodeTemp2 + strSeqCodeTemp3 + strSeqCodeTemp4;    //シーケンスコード形成

                result = true;
            }
            catch
            {
                result = false;
            }
            return (result);
        }
        #endregion

        #region 登録キーより登録番号よりMacAddressキーを取得する(GetMacAddressFromRegistrationNo)
        /// <summary>
        /// The MAC fragment is characters 5, 4, 7 and 0 of the registration number, in that order;
        /// for 0123456789AB it is 5470. CheckRegistKeyIntegrity compares it with the last four
        /// MPRID characters.
        /// </summary>
        private bool GetMacAddressFromRegistrationNo(string strRegistrationNo, ref string strMacAddress)
        {
            bool result = false;
            string strMacAddressTemp1 = string.Empty;
            string strMacAddressTemp2 = string.Empty;
            string strMacAddressTemp3 = string.Empty;
            string strMacAddressTemp4 = string.Empty;

            try
            {
                if (strRegistrationNo.Length != 12)
                {
                    return (false);
                }

                strMacAddressTemp1 = strRegistrationNo.Substring(5, 1);    //Mac-Address後部位
                strMacAddressTemp2 = strRegistrationNo.Substring(4, 1);    //Mac-Address後部位       
                strMacAddressTemp3 = strRegistrationNo.Substring(7, 1);    //Mac-Address前部位
                strMacAddressTemp4 = strRegistrationNo.Substring(0, 1);    //Mac-Address前部位

                strMacAddress = strMacAddressTemp1 + strMacAddressTemp2 + strMacAddressTemp3 + strMacAddressTemp4; //Mac-Address形成

                result = true;
            }
            catch
            {
                result = false;
            }
            return (result);
        }
        #endregion

        # region 登録キーより登録番号より機種情報を取得する(機種コード)
        /// <summary>
        /// Maps a hex model code to the master product name, category, soft category and
        /// destination. Only the seven codes in the switch succeed. Any other value, or a parse
        /// failure, returns false and leaves the ref outputs as they were.
        /// </summary>
        private bool GetMainInfoFromModelCode(string strModelCode,
                                            ref string strProductNo,
                                            ref int intCategory,
                                            ref int intSoftCategory,
                                            ref int intDestinations)
        {
            bool result = false;

            try
            {
                result = false;

                // Parsing as hex means "0711" and "711" both select WV_ASM970; a non-hex or null
                // string throws, and the catch returns false.
                switch (Convert.ToInt32(strModelCode, 16))
                {
                    case (int)RetailModelCodeAmerica.WV_ASM970P:    //ASM-970P
                        {   //America
                            // The America code reports the same product name as Global WV_ASM970,
                            // so intDestinations is the only output that distinguishes them.
                            strProductNo = "WV-ASM970";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intSoftCategory = (int)LicenceKeyManage.SoftCategory.Asm970;
                            intDestinations = (int)LicenceKeyManage.Destinations.America;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASM970:      //ASM-970
                        {   //Global
                            strProductNo = "WV-ASM970";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intSoftCategory = (int)LicenceKeyManage.SoftCategory.Asm970;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASC970:      //ASC-970
                        {   //Global
                            strProductNo = "WV-ASC970";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intSoftCategory = (int)LicenceKeyManage.SoftCategory.Asc970;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeChina.WV_ASM970CH:    //ASM-970CH
                        {   //China
                            strProductNo = "WV-ASM970/CH";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intSoftCategory = (int)LicenceKeyManage.SoftCategory.Asm970;
                            intDestinations = (int)LicenceKeyManage.Destinations.China;
                            return (true);
                        }
                    case (int)RetailModelCodeChina.WV_ASC970CH:    //ASC-970CH
                        {   //China
                            strProductNo = "WV-ASC970/CH";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intSoftCategory = (int)LicenceKeyManage.SoftCategory.Asc970;
                            intDestinations = (int)LicenceKeyManage.Destinations.China;
                            return (true);
                        }
                    case (int)RetailModelCodeParticular.WV_ASM970R:    //ASM-970R
                        {   //Particular
                            strProductNo = "WV-ASM970R";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intSoftCategory = (int)LicenceKeyManage.SoftCategory.Asm970;
                            intDestinations = (int)LicenceKeyManage.Destinations.Particular;
                            return (true);
                        }
                    case (int)RetailModelCodeParticular.WV_ASC970R:    //ASC-970R
                        {   //Particular
                            strProductNo = "WV-ASC970R";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intSoftCategory = (int)LicenceKeyManage.SoftCategory.Asc970;
                            intDestinations = (int)LicenceKeyManage.Destinations.Particular;
                            return (true);
                        }
                    // Unmatched codes fall through to the final return with result still false.
                    default:
                        break;
                }
            }
            catch
            {
                result = false;
            }
            return (result);
        }
        #endregion
        #region 登録キーより登録番号よりオプション情報を取得する
        /// <summary>
        /// Maps a hex model code to an option product. All ten recognised codes report Retail and
        /// the Global destination, and intFunction is set from OptionFunction. Unknown codes and
        /// parse failures return false and leave the outputs untouched.
        /// </summary>
        private bool GetOptionInfoFromModelCode(string strModelCode,
                                                ref string strProductNo,
                                                ref int intCategory,
                                                ref int intFunction,
                                                ref int intDestinations)
        {
            bool result = false;

            try
            {
                // Integer comparison means 0404 matches the fisheye case here whichever enum named
                // it.
                switch (Convert.ToInt32(strModelCode, 16))
                {
                    case (int)RetailModelCodeGlobal.WV_ASE901:      //ASE-901
                        {   //公用型式
                            strProductNo = "WV-ASE901";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.FireAlarm;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASE231:      //ASE-231
                        {   //公用型式                          <History No.009> イベント検知連携追加
                            strProductNo = "WV-ASE231";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.FaceMatching;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASE231W:      //ASE-231W
                        {   //公用型式                          <History No.009> イベント検知連携追加
                            strProductNo = "WV-ASE231W";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.FaceMatching;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_FisheyeCam:      //Fisheye Cam
                        {   //公用型式                          <History No.009> FisheyeCam対応追加
                            // The fisheye entry reports a descriptive name instead of a WV- model
                            // number, so callers displaying strModelName get that text.
                            strProductNo = "360-degree camera";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.FisheyeCam;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASE902:      //ASE-902                      <History No.009> WV-ASE902対応追加
                        {   //公用型式
                            strProductNo = "WV-ASE902";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.FourMonitor;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASE902W:      //ASE-902W                      <History No.009> WV-ASE902W対応追加
                        {   //公用型式
                            strProductNo = "WV-ASE902W";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.FourMonitor;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASE903:      //ASE-903                      <History No.009> WV-ASE903対応追加
                        {   //公用型式
                            strProductNo = "WV-ASE903";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.VisibleEnhance;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASE903W:      //ASE-903W                      <History No.009> WV-ASE903W対応追加
                        {   //公用型式
                            strProductNo = "WV-ASE903W";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.VisibleEnhance;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASE905:      //ASE-905                      <History No.009> WV-ASE905対応追加
                        {   //公用型式
                            strProductNo = "WV-ASE905";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.CropAnd4Monitor;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    case (int)RetailModelCodeGlobal.WV_ASE905W:      //ASE-905W                      <History No.009> WV-ASE905対応追加
                        {   //公用型式
                            strProductNo = "WV-ASE905W";
                            intCategory = (int)LicenceKeyManage.Category.Retail;
                            intFunction = (int)LicenceKeyManage.OptionFunction.CropAnd4Monitor;
                            intDestinations = (int)LicenceKeyManage.Destinations.Global;
                            return (true);
                        }
                    default:
                        break;
                }
            }
            catch
            {
                result = false;
            }
            return (result);
        }
        #endregion

        #region 登録番号よりライセンスキーを取得(GetRegistKeyFromRegistrationNo)
        /// <summary>
        /// 登録番号よりライセンスキーを取得
        /// </summary>
        /// <param name="strRegistrationNo"></param>
        /// <param name="strRegistKey"></param>
        /// <returns></returns>
        public bool GetRegistKeyFromRegistrationNo(string strRegistrationNo, ref string strRegistKey)
        {
            // Reverses the decoding in GetCheckRegistKeyInfo, turning a 12-character registration
            // number back into the 16-digit key. When each 8-digit half of the original key is at
            // most 16777215, so that it fits the 24 bits the decoder reads, re-encoding here
            // reproduces that key exactly.
            bool ret = false;                   //データ読込結果

            try
            {
                if (strRegistrationNo.Length != 12)
                {
                    return (false);
                }

                //upper data
                int read24 = Convert.ToInt32(strRegistrationNo.Substring(0, 6), 16);
                // Each six-hex-digit half is 24 bits. Padding keeps leading zero bits, so the
                // three 8-bit groups line up with those the decoder produced.
                int read24_3 = Convert.ToInt32(strRegistrationNo.Substring(6, 6), 16);
                string strRecovery24 = Convert.ToString(read24, 2).PadLeft(24, '0');
                string strRecovery24_3 = Convert.ToString(read24_3, 2).PadLeft(24, '0');
                string strRecovery16 = string.Empty;
                string strRecovery16_3 = string.Empty;

                int recOver = 0;
                // Each group is rotated right by one bit, moving the last bit to the front, which
                // undoes the decoder's left rotation. Example: 00000011 becomes 10000001.
                for (int ctCheck = 0; ctCheck < 3; ctCheck++)
                {
                    string tmp1 = strRecovery24.Substring(recOver, 8);
                    string tmp2 = tmp1.Substring(7, 1) + tmp1.Substring(0, 7);
                    string tmp3 = tmp2.Substring(0, 4);
                    string tmp4 = tmp2.Substring(4, 4);
                    string tmp5 = Convert.ToString(Convert.ToInt32(tmp3, 2), 16);
                    string tmp6 = Convert.ToString(Convert.ToInt32(tmp4, 2), 16);
                    strRecovery16 = strRecovery16 + tmp5 + tmp6;
                    recOver += 8;
                }

                int recOver3 = 0;
                for (int ctCheck = 0; ctCheck < 3; ctCheck++)
                {
                    string tmp1 = strRecovery24_3.Substring(recOver3, 8);
                    string tmp2 = tmp1.Substring(7, 1) + tmp1.Substring(0, 7);
                    string tmp3 = tmp2.Substring(0, 4);
                    string tmp4 = tmp2.Substring(4, 4);
                    string tmp5 = Convert.ToString(Convert.ToInt32(tmp3, 2), 16);
                    string tmp6 = Convert.ToString(Convert.ToInt32(tmp4, 2), 16);
                    strRecovery16_3 = strRecovery16_3 + tmp5 + tmp6;
                    recOver3 += 8;
                }
                // The recovered hex is read back as a number and written as 8 decimal digits with
                // leading zeros. strTemp is the upper half of the key; strTemp2 is the lower half,
                // holding the unadjusted checksum and the six check digits.
                int recovery1 = Convert.ToInt32(strRecovery16, 16);
                int recovery2 = Convert.ToInt32(strRecovery16_3, 16);
                string strTemp = Convert.ToString(recovery1, 10).PadLeft(8, '0');
                string strTemp2 = Convert.ToString(recovery2, 10).PadLeft(8, '0');


                // Digits 2 to 7 of the lower half are the six check digits, which end the rebuilt
                // key unchanged.
                string strRecovery0 = strTemp2.Substring(2, 1);
                string strRecovery1 = strTemp2.Substring(3, 1);
                string strRecovery2 = strTemp2.Substring(4, 1);
                string strRecovery3 = strTemp2.Substring(5, 1);
                string strRecovery4 = strTemp2.Substring(6, 1);
                string strRecovery5 = strTemp2.Substring(7, 1);


                //見直し履歴No:010
                int sum = 0;
                int intRecovery0 = 0;
                int intRecovery1 = 0;
                int intRecovery2 = 0;
                int intRecovery3 = 0;
                int intRecovery4 = 0;
                int intRecovery5 = 0;

                if (int.TryParse(strRecovery0, out intRecovery0) &&
                    int.TryParse(strRecovery1, out intRecovery1) &&
                    int.TryParse(strRecovery2, out intRecovery2) &&
                    int.TryParse(strRecovery3, out intRecovery3) &&
                    int.TryParse(strRecovery4, out intRecovery4) &&
                    int.TryParse(strRecovery5, out intRecovery5))
                {
                    sum = intRecovery0 + intRecovery1 + intRecovery2 + intRecovery3 + intRecovery4 + intRecovery5;
                }

                // Six digits sum to at most 54, matching the range the decoder accepts.
                if (sum < 0 || sum > 54)
                {
                    return (false);
                }

                // Adding the check-digit sum back to the stored two digits reverses the decoder's
                // subtraction. Example: restored 29 plus a sum of 21 gives 50. Totals above 99
                // cannot be written in two digits and are rejected.
                string CheckSum3 = strTemp2.Substring(0, 2);      //チェックデータ
                int xorCheckSum3 = 0;
                int xorSum3 = 0;
                if (int.TryParse(CheckSum3, out xorCheckSum3) == true)
                {
                    xorSum3 = xorCheckSum3 + sum;
                }
                if (xorSum3 < 0 || xorSum3 > 99)
                {
                    return (false);
                }

                // The key is the upper 8 digits, then the adjusted two-digit checksum, then the
                // six check digits.
                string gRegistKeyTmp = strTemp + xorSum3.ToString("00", null) + strTemp2.Substring(2, 6);

                if (gRegistKeyTmp.Length == 16)
                {
                    strRegistKey = gRegistKeyTmp.ToUpper();
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
                ret = false;
            }
            return (ret);
        }
        #endregion

        #region ftp
        #region getFileByFtp
        public bool getFileByFtp(string ipaddr, string userName, string password, string srcFilePath, string dstFilePath)
        {
            // Request creation sits before the try, so an address that cannot form a valid URI
            // throws to the caller instead of returning false. Failures once the transfer has
            // started return false.
            bool ret = true;

            //FtpWebRequestオブジェクトの作成
            //ファイル名までURIで指定しなければならない
            FtpWebRequest ftpReq = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + ipaddr + "/" + srcFilePath));
            ftpReq.Credentials = new NetworkCredential(userName, password);
            ftpReq.Method = WebRequestMethods.Ftp.DownloadFile;
            // KeepAlive false closes the control connection after this one request. UseBinary
            // false requests ASCII mode, in which line endings may be converted, so a binary file
            // can arrive altered. UsePassive false selects active mode, where the server opens the
            // data connection back to this machine.
            ftpReq.KeepAlive = false;
            ftpReq.UseBinary = false;
            ftpReq.UsePassive = false;
            FtpWebResponse ftpRes = null;
            Stream stm = null;
            FileStream fileStm = null;
            byte[] cpyBuff = new byte[1024];
            try
            {
                //FtpWebResponseを取得
                ftpRes = (FtpWebResponse)ftpReq.GetResponse();

                //ダウンロードするファイルのストリームを取得
                stm = ftpRes.GetResponseStream();
                // FileMode.Create overwrites any existing destination. If the download fails
                // partway, the partly written file stays on disk.
                fileStm = new FileStream(dstFilePath, FileMode.Create, FileAccess.Write);

                while (true)
                {
                    // Read returns 0 only at the end of the stream, which ends the copy; each
                    // chunk is at most 1024 bytes.
                    int readSize = stm.Read(cpyBuff, 0, cpyBuff.Length);
                    if (readSize == 0)
                        break;
                    fileStm.Write(cpyBuff, 0, readSize);
                }
            }
            catch
            {
                ret = false;
            }
            finally
            {
                // Streams are closed in reverse order of opening. Errors during cleanup are
                // swallowed so they cannot override ret.
                try
                {
                    if (fileStm != null) fileStm.Close();
                    if (stm != null) stm.Close();
                    if (ftpRes != null) ftpRes.Close();
                }
                catch { }
            }
            return ret;
        }
        #endregion

        #region putFileByFtp
        /// <summary>
        /// Uploads a local file to dstFilePath on the server with the same ASCII, active-mode,
        /// single-connection settings as getFileByFtp. Every failure here, including a malformed
        /// URI or a missing source file, returns false.
        /// </summary>
        public bool putFileByFtp(string ipaddr, string userName, string password, string srcFilePath, string dstFilePath)
        {
            try
            {
                string uploadFile = srcFilePath;

                FtpWebRequest ftpReqUp = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + ipaddr + "/" + dstFilePath));
                ftpReqUp.Credentials = new NetworkCredential(userName, password);
                ftpReqUp.Method = WebRequestMethods.Ftp.UploadFile;
                ftpReqUp.KeepAlive = false;
                ftpReqUp.UseBinary = false;
                ftpReqUp.UsePassive = false;
                // The request stream is fully written and closed before GetResponse is called.
                // GetResponse then waits for the server's reply, so a rejected upload surfaces
                // there as an exception and a false result.
                using (Stream stmUp = ftpReqUp.GetRequestStream())
                using (FileStream inStm = new FileStream(uploadFile, FileMode.Open, FileAccess.Read))
                {
                    byte[] cpyBuff = new byte[1024];
                    while (true)
                    {
                        int readSize = inStm.Read(cpyBuff, 0, cpyBuff.Length);
                        if (readSize == 0)
                            break;
                        stmUp.Write(cpyBuff, 0, readSize);
                    }
                    inStm.Close();
                    stmUp.Close();
                }
                using (FtpWebResponse ftpResUp = (FtpWebResponse)ftpReqUp.GetResponse())
                {
                    ftpResUp.Close();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion
        #endregion
        #endregion
    }
}
