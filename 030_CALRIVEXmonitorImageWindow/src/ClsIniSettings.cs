/*
 * Keeps the print options and gives the other settings classes static helpers that read and write
 * one INI file through IniFileHandler. FilePath is recomputed on every call, so each ReadString,
 * ReadInt or Write targets the file under the per-user application data folder, with the product
 * version folder cut off. LoadSettings must run before ParamsPrint reflects the file. Until then
 * both print items hold 1.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using CALRIVEX.Lib.RemoteTransObject;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// INIファイルの設定（ユーザーのアプリケーションデータ フォルダ（バージョンを含まない）のcalrivex.ini）
    /// </summary>
    public class ClsIniSettings
    {
        /// <summary>
        /// 印刷項目（1：印刷する）
        /// </summary>
        public class PrintParams
        {
            public int TimeDateItem = 1;
            public int TitleItem = 1;
        }

        public PrintParams ParamsPrint = new PrintParams();

        /// <summary>
        /// 設定の読み込み（無い項目は既定値）
        /// </summary>
        public void LoadSettings()
        {
            // The fallback is the literal 1, not the current value. A missing key therefore resets
            // an item that was changed in memory back to 1.
            ParamsPrint.TimeDateItem = ReadInt("Print", "TimeDateItem", 1);
            ParamsPrint.TitleItem = ReadInt("Print", "TitleItem", 1);
        }

        /// <summary>
        /// 設定ファイルのパス
        /// </summary>
        internal static string FilePath
        {
            get
            {
                string dirPath = Application.UserAppDataPath;
                // IndexOf finds the first occurrence, so the path is cut where the version text
                // first appears. Everything after that point is dropped, including any folders
                // below the version folder.
                int index = dirPath.IndexOf(Application.ProductVersion);
                if (index >= 0)
                {
                    dirPath = dirPath.Remove(index);
                }
                return Path.Combine(dirPath, "calrivex.ini");
            }
        }

        internal static string ReadString(string section, string key, string defaultValue)
        {
            StringBuilder buf = new StringBuilder(256);
            // The builder's capacity of 256 is passed as the buffer size, which limits how many
            // characters of a value can be read.
            IniFileHandler.GetPrivateProfileString(section, key, defaultValue, buf, (uint)buf.Capacity, FilePath);
            return buf.ToString();
        }

        internal static int ReadInt(string section, string key, int defaultValue)
        {
            int value;
            // A missing key reads as empty and fails TryParse, and so does any non-numeric text.
            // For example, "abc" returns defaultValue while "12" returns 12.
            return int.TryParse(ReadString(section, key, string.Empty), out value) ? value : defaultValue;
        }

        internal static void Write(string section, string key, object value)
        {
            // value must not be null, because ToString is called on it. Enums cast to int are
            // written as digits, so ReadInt can read them back.
            IniFileHandler.WritePrivateProfileString(section, key, value.ToString(), FilePath);
        }
    }
}
