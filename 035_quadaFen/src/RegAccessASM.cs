/*
 * Reads the companion product's settings from HKEY_CURRENT_USER. getRegist opens a subkey, reads
 * one value as an integer and reports success, yielding -1 on failure. The Language property uses
 * it and maps the stored number to the range this program uses, while OpenASMKey scans the current
 * user's uninstall entries for the product's display name. When regLogWriter is set, each call
 * logs message id 1 on entry and id 2 with its result on exit, and caught exceptions are traced
 * and logged at Error level. When it is null, only tracing happens.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.ComponentModel;

namespace quadaFen
{
    public class RegAccessASM
    {
        /// <summary>
        /// The Language value is read from this key joined with STR_REG_SYSTEM.
        /// </summary>
        const string STR_REG                                  = "SOFTWARE\\Lorvolin\\ASM970";
        const string STR_REG_SYSTEM                           = "\\System";
        const string STR_REG_LANGUAGE                         = "Language";
        /// <summary>
        /// Uninstall entries under HKEY_CURRENT_USER, scanned by OpenASMKey; entries registered
        /// only under HKEY_LOCAL_MACHINE are not seen.
        /// </summary>
        const string UNREG = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
        const string ASM970 = "ASM970";
        /// <summary>
        /// LogWriter
        /// </summary>
        internal LogWriter regLogWriter {get;set;}
        #region public関数
        public RegAccessASM()
        {

        }
        /// <summary>
        /// Returns true only when the key exists, the value exists and it converts to Int32;
        /// otherwise nVal stays -1. Through IConvertible, a DWORD or a numeric string both convert,
        /// so a REG_SZ of "2" yields 2, while a binary value is not IConvertible and leaves the
        /// result false.
        /// </summary>
        private bool getRegist(string myRegKey, string Value, out int nVal)
        {
            if (null != regLogWriter)
            {
                regLogWriter.output(1, "RegAccessASM getRegist myRegKey[" + myRegKey + "] Value[" + Value + "]");
            }

            // 取得値を-1に初期化
            nVal = -1;
            // 実行結果 初期は失敗
            bool result = false;

            try
            {
                RegistryKey RegAMI_SERVICE = Registry.CurrentUser;   // HKEY_CURRENT_USERにキーOpen
                // OpenSubKey opens the key read-only and returns null for a missing key, which
                // skips the read and leaves the result false.
                RegAMI_SERVICE = RegAMI_SERVICE.OpenSubKey(myRegKey);        // サブキー(myRegKey)をオープン
                if (null != RegAMI_SERVICE)
                {
                    try
                    {
                        // キーを取得
                        Object o = RegAMI_SERVICE.GetValue(Value);
                        if (null != o)
                        {
                            IConvertible convertible = o as IConvertible;
                            if (null != convertible)
                            {
                                // With a null format provider, a string value is parsed using the
                                // current culture.
                                nVal = convertible.ToInt32(null);
                                result = true;
                            }
                        }
                    }
                    catch (System.Security.SecurityException exc)
                    {
                        Trace.WriteLine(exc.Message);
                        if (null != regLogWriter)
                        {
                            regLogWriter.output(exc.Message, exc.StackTrace);
                        }
                    }
                    catch (ObjectDisposedException exc)
                    {
                        Trace.WriteLine(exc.Message);                        
                        if (null != regLogWriter)
                        {
                            regLogWriter.output(exc.Message, exc.StackTrace);
                        }
                    }
                    catch (UnauthorizedAccessException exc)
                    {
                        Trace.WriteLine(exc.Message);
                        if (null != regLogWriter)
                        {
                            regLogWriter.output(exc.Message, exc.StackTrace);
                        }
                    }
                    catch (System.IO.IOException exc)
                    {
                        Trace.WriteLine(exc.Message);
                        if (null != regLogWriter)
                        {
                            regLogWriter.output(exc.Message, exc.StackTrace);
                        }
                    }
                    catch (FormatException exc)
                    {
                        Trace.WriteLine(exc.Message);
                        if (null != regLogWriter)
                        {
                            regLogWriter.output(exc.Message, exc.StackTrace);
                        }
                    }
                    catch (OverflowException exc)
                    {
                        Trace.WriteLine(exc.Message);
                        if (null != regLogWriter)
                        {
                            regLogWriter.output(exc.Message, exc.StackTrace);
                        }
                    }
                    finally
                    {
                        // Closing in finally releases the handle whichever read path was taken.
                        if (null != RegAMI_SERVICE)
                        {
                            RegAMI_SERVICE.Close();      // サブキーをクローズ
                        }
                    }
                }
            }
            catch (ArgumentNullException exc)
            {
                Trace.WriteLine(exc.Message);
                if (null != regLogWriter)
                {
                    regLogWriter.output(exc.Message, exc.StackTrace);
                }
            }
            catch (ArgumentException exc)
            {
                Trace.WriteLine(exc.Message);
                if (null != regLogWriter)
                {
                    regLogWriter.output(exc.Message, exc.StackTrace);
                }
            }
            catch (ObjectDisposedException exc)
            {
                Trace.WriteLine(exc.Message);
                if (null != regLogWriter)
                {
                    regLogWriter.output(exc.Message, exc.StackTrace);
                }
            }
            catch (System.Security.SecurityException exc)
            {
                Trace.WriteLine(exc.Message);
                if (null != regLogWriter)
                {
                    regLogWriter.output(exc.Message, exc.StackTrace);
                }
            }
            if (null != regLogWriter)
            {
                regLogWriter.output(2, "RegAccessASM getRegist result[" + result +"] nVal["+nVal.ToString()+"]");
            }

            return result;
        }

        /// <summary>
        /// 　レジストリ取得処理　言語
        /// </summary>
        public int Language
        {
            get
            {
                if (null != regLogWriter)
                {
                    regLogWriter.output(1, "RegAccessASM Language");
                }

                // -1 is both the failure value of getRegist and the result for out-of-range input,
                // so callers cannot tell a missing value from an invalid one.
                int result = -1;
                // 言語を取得
                if (getRegist(STR_REG + STR_REG_SYSTEM, STR_REG_LANGUAGE, out result))
                {
                    // 値の範囲チェック
                    // 規定外の値ならデフォルト値を設定する
                    if ((result < 0) || (3 < result))
                    {
                        result = -1;
                    }
                    else // 数値を変換する
                    {
                        // Stored values map as 0 to 1, 1 to 2, and both 2 and 3 to 0; for example,
                        // a stored 1 makes the property return 2.
                        switch (result)
                        {
                            case 0:
                                result = 1;
                                break;
                            case 1:
                                result = 2;
                                break;
                            case 2:
                            case 3:
                                result = 0;
                                break;
                            default:
                                break;
                        }
                    }
                }
                if (null != regLogWriter)
                {
                    regLogWriter.output(2, "RegAccessASM Language result["+result.ToString()+"]");
                }

                return result;
            }
        }
        /// <summary>
        /// ASM970がインストールされているかを判断する
        /// </summary>
        public bool OpenASMKey
        {
            // Returns true at the first uninstall subkey whose DisplayName contains the text of
            // the ASM970 constant; subkeys without a string DisplayName are passed over.
            get
            {
                if (null != regLogWriter)
                {
                    regLogWriter.output(1, "RegAccessASM OpenASMKey");
                }

                bool result = false;
                try
                {
                    RegistryKey myKey = Registry.CurrentUser;
                    // If the Uninstall key is missing, myKey is null and the enumeration throws;
                    // the catch below turns that, like any other exception, into false.
                    myKey = myKey.OpenSubKey(UNREG, false);
                    // Contains is an ordinal, case-sensitive search, so a display name with
                    // different casing does not match.
                    foreach (string key in myKey.GetSubKeyNames())
                    {
                        RegistryKey myKeyTmp = myKey.OpenSubKey(key, false);
                        string dispName = myKeyTmp.GetValue("DisplayName") as string;
                        if (!string.IsNullOrEmpty(dispName) && dispName.Contains(ASM970))
                        {
                            //キーが見つかった場合は終了
                            result = true;
                            break;
                        }
                    }                    
                }
                catch (Exception exc)
                {
                    Trace.WriteLine(exc.Message);
                    if (null != regLogWriter)
                    {
                        regLogWriter.output(exc.Message, exc.StackTrace);
                    }

                    if (result)
                    {
                        result = false;
                    }
                }
                if (null != regLogWriter)
                {
                    regLogWriter.output(2, "RegAccessASM OpenASMKey result[" + result.ToString() + "]");
                }

                return result;
            }
        }
        #endregion

    }
}
