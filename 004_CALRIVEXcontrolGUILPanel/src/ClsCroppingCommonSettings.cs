/*
 * Reads and writes a fixed set of cropping display settings kept in the "Cropping" section of an
 * INI-style file, and turns ARGB hex text into a WPF Color. Load fills the public Info object key
 * by key. Any key that is absent or can't be parsed falls back to the value of a freshly
 * constructed ClsCroppingCommonSettingBase, and after such a fallback Load calls Save so the file
 * is rewritten with a complete set of keys. Save writes every field of Info back under the same
 * keys, creating the folder and file first if needed. Both use filePath and dirPath inherited from
 * ClsIniFileSettingBase.
 */
using System;
using System.Text;
using System.IO;
using CALRIVEX.control.GUI.LPanel;
using System.Windows.Media;
using System.Diagnostics;
using System.Windows.Threading;
using CALRIVEX.Lib.RemoteTransObject;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// クロッピング共通設定
    /// </summary>
    public class ClsCroppingCommonSettings : ClsIniFileSettingBase
    {
        /// <summary>
        /// Section and key names exactly as they appear in the file, shared by Load and Save.
        /// Renaming one makes an existing file's entry invisible to Load, so that setting resets to
        /// its default and is written under the new name on the next Load.
        /// </summary>
        private string IniSecCropping = "Cropping";
        private string IniKeyCropResizeStyle = "ResizeStyle";
        private string IniKeyCropResizeHandleSize = "ResizeHandleSize";
        private string IniKeyCropResizeHandleBackground = "ResizeHandleBackground";
        private string IniKeyCropResizeHandleBorderBrush = "ResizeHandleBorderBrush";
        private string IniKeyCropResizeHandleBorderThickness = "ResizeHandleBorderThickness";
        private string IniKeyCropBorderBrush = "CropBorderBrush";
        private string IniKeyCropBorderThickness = "CropBorderThickness";
        private string IniKeyCropWheelRate = "WheelRate";
        private string IniKeyCropDefaultWidth = "DefaultWidth";
        private string IniKeyCropMinWidth = "MinWidth";
        private string IniKeyCropMaxWidth = "MaxWidth";
        private string IniKeyCropImageDispWidth = "ImageDispWidth";
        private string IniKeyCropImageUpdateInterval = "ImageUpdateInterval";
        private string IniKeyCropIsCheckSupportModel = "IsCheckSupportModel";
        private string IniKeyCropSuportResolutionWidth = "SuportResolutionWidth";
        private string IniKeyCropSuportResolutionHeight = "SuportResolutionHeight";


        /// <summary>
        /// Current settings: Load fills it and Save reads it. A caller that changes a field must
        /// call Save for the change to reach the file. Until Load runs it holds the constructor
        /// values of ClsCroppingCommonSettingBase.
        /// </summary>
        public ClsCroppingCommonSettingBase Info = new ClsCroppingCommonSettingBase();

        /// <summary>
        /// Returns 0 once every key is handled, even if some fell back to defaults, and -1 if
        /// anything threw. The result of the nested Save call is not checked, so a failed rewrite
        /// still yields 0.
        /// </summary>
        public int Load()
        {
            try
            {
                int ret = 0;
                // One buffer is refilled by each read and converted to text before the next read,
                // so every key is parsed from its own read.
                StringBuilder strBuf = new StringBuilder(256);   // 汎用バッファ（読み込む時に使用
                // Fallback source, built fresh so its values are the constructor defaults and not
                // whatever Info held before this call.
                ClsCroppingCommonSettingBase defInfo = new ClsCroppingCommonSettingBase();  // デフォルト値格納用
                // Set by any key that falls back; decides whether the file is rewritten at the
                // end.
                bool IsDefault = false;     // デフォルト値かどうかのフラグ
                int valInt = 0;

                // Integer keys ignore the read's returned count and rely only on int.TryParse. An
                // absent key leaves the empty default text, which fails to parse. So does
                // non-numeric text or a number outside Int32 range, and each of these ends in the
                // default. Example: ResizeHandleSize=abc gives defInfo.ResizeHandleSize and sets
                // IsDefault.
                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropResizeStyle, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.ResizeStyle = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.ResizeStyle = defInfo.ResizeStyle;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropResizeHandleSize, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.ResizeHandleSize = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.ResizeHandleSize = defInfo.ResizeHandleSize;
                    IsDefault = true;
                }

                // String keys are accepted whenever the read returns a positive character count.
                // The text itself is not checked, so any non-empty value, even one that is not a
                // valid colour code, is stored as is.
                if (IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropResizeHandleBackground, string.Empty, strBuf, (uint)strBuf.Capacity, filePath) > 0)
                {
                    Info.ResizeHandleBackground = strBuf.ToString();
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.ResizeHandleBackground = defInfo.ResizeHandleBackground;
                    IsDefault = true;
                }

                if (IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropResizeHandleBorderBrush, string.Empty, strBuf, (uint)strBuf.Capacity, filePath) > 0)
                {
                    Info.ResizeHandleBorderBrush = strBuf.ToString();
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.ResizeHandleBorderBrush = defInfo.ResizeHandleBorderBrush;
                    IsDefault = true;
                }

                // Same integer pattern as above; only the key and the target field differ, here
                // and for the remaining numeric keys.
                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropResizeHandleBorderThickness, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.ResizeHandleBorderThickness = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.ResizeHandleBorderThickness = defInfo.ResizeHandleBorderThickness;
                    IsDefault = true;
                }

                // Second string key; an empty or absent entry falls back exactly as for the handle
                // colours.
                if (IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropBorderBrush, string.Empty, strBuf, (uint)strBuf.Capacity, filePath) > 0)
                {
                    Info.CropBorderBrush = strBuf.ToString();
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.CropBorderBrush = defInfo.CropBorderBrush;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropBorderThickness, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.CropBorderThickness = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.CropBorderThickness = defInfo.CropBorderThickness;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropWheelRate, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.WheelRate = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.WheelRate = defInfo.WheelRate;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropDefaultWidth, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.DefaultWidth = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.DefaultWidth = defInfo.DefaultWidth;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropMinWidth, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.MinWidth = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.MinWidth = defInfo.MinWidth;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropMaxWidth, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.MaxWidth = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.MaxWidth = defInfo.MaxWidth;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropImageDispWidth, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.ImageDispWidth = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.ImageDispWidth = defInfo.ImageDispWidth;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropImageUpdateInterval, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.ImageUpdateInterval = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.ImageUpdateInterval = defInfo.ImageUpdateInterval;
                    IsDefault = true;
                }

                // Read as an integer, not as true/false text. A value such as "true" fails to
                // parse and resets this setting to its default, which then overwrites it in the
                // file.
                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropIsCheckSupportModel, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.IsCheckSupportModel = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.IsCheckSupportModel = defInfo.IsCheckSupportModel;
                    IsDefault = true;
                }

                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropSuportResolutionWidth, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.SuportResolutionWidth = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.SuportResolutionWidth = defInfo.SuportResolutionWidth;
                    IsDefault = true;
                }

                // Last key read; the resolution width and height are parsed and defaulted
                // independently, so one can come from the file while the other falls back.
                IniFileHandler.GetPrivateProfileString(IniSecCropping, IniKeyCropSuportResolutionHeight, string.Empty, strBuf, (uint)strBuf.Capacity, filePath);
                if (int.TryParse(strBuf.ToString(), out valInt))
                {
                    Info.SuportResolutionHeight = valInt;
                }
                else
                {   // 設定を読み込めなかった場合はデフォルト値で初期化
                    Info.SuportResolutionHeight = defInfo.SuportResolutionHeight;
                    IsDefault = true;
                }

                // 読み込めなかった設定があるならば初期値設定ファイルを作成
                if (IsDefault) { Save(); }

                // Just above, Save runs only if some key fell back. It writes all sixteen keys, so
                // loaded values go back unchanged and the missing or bad ones are replaced by
                // their defaults. A later Load then finds every key present and parseable.
                return ret;
            }
            catch (Exception ex)
            {
                // An exception stops loading part way: fields handled before it keep their new
                // values, later fields keep what they held before this call, and no rewrite
                // happens.
                Trace.WriteLine(ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Returns 0 unless an exception escapes, then -1. The results of the individual writes are
        /// not inspected, so a write that does not take effect still gives 0.
        /// </summary>
        public int Save()
        {
            try
            {
                int ret = 0;

                //-----------
                // 保存先ディレクトリが無い場合は作る
                //-----------
                if (Directory.Exists(dirPath) == false)
                {
                    // A failure to create the folder is only traced and execution goes on. If the
                    // folder is still missing, the file creation below throws and Save returns -1.
                    try
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    catch (Exception e) { Trace.WriteLine(e.ToString()); }
                }

                //-----------
                // 設定ファイルが保存可能か確認
                //-----------
                if (File.Exists(filePath) == false)
                {
                    // ファイルを作成（Unicode）
                    System.Text.Encoding UnicodeEnc = new System.Text.UnicodeEncoding(false, true);
                    // UnicodeEncoding(false, true) means little-endian with a byte order mark. The
                    // new file therefore holds only that mark before any key is written, and the
                    // writes below go into a file already marked as UTF-16 text. An existing file
                    // is left as it is.
                    new System.IO.StreamWriter(filePath, false, UnicodeEnc).Close();
                }

                //-----------
                // 設定ファイルに書き込み
                //-----------
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropResizeStyle, Info.ResizeStyle.ToString(), filePath);
                // Every key is written unconditionally, in the same order Load reads them.
                // Integers are written via ToString, and strings as held in Info.
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropResizeHandleSize, Info.ResizeHandleSize.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropResizeHandleBackground, Info.ResizeHandleBackground, filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropResizeHandleBorderBrush, Info.ResizeHandleBorderBrush, filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropResizeHandleBorderThickness, Info.ResizeHandleBorderThickness.ToString(), filePath);
                // The crop border colour is written like the handle colours, straight from Info
                // without validation.
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropBorderBrush, Info.CropBorderBrush, filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropBorderThickness, Info.CropBorderThickness.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropWheelRate, Info.WheelRate.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropDefaultWidth, Info.DefaultWidth.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropMinWidth, Info.MinWidth.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropMaxWidth, Info.MaxWidth.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropImageDispWidth, Info.ImageDispWidth.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropImageUpdateInterval, Info.ImageUpdateInterval.ToString(), filePath);
                // Written as its integer text, the same form Load expects.
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropIsCheckSupportModel, Info.IsCheckSupportModel.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropSuportResolutionWidth, Info.SuportResolutionWidth.ToString(), filePath);
                IniFileHandler.WritePrivateProfileString(IniSecCropping, IniKeyCropSuportResolutionHeight, Info.SuportResolutionHeight.ToString(), filePath);

                // Reached only if no write threw; the value is always 0 here.
                return ret;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return -1;
            }
        }

        // 指定したカラーコードでColor型を取得
        public static Color StringToColor(string colorcode)
        {
            // Every channel starts at 255, so a code shorter than eight characters, such as
            // "FF0000", yields opaque white instead of an error.
            byte A = 255;
            byte R = 255;
            byte G = 255;
            byte B = 255;

            // A null code throws here, because Length is read outside any try. Only the first
            // eight characters are used, as four hex pairs in AARRGGBB order, and anything after
            // them is ignored. Example: "80FF0000" gives A=128, R=255, G=0, B=0.
            if (colorcode.Length >= 8)
            {
                try
                {
                    // Each pair has its own try, so one bad pair sets only that channel to 0.
                    // Example: "FFzz0000" gives A=255, R=0, G=0, B=0. A leading '#' shifts the
                    // pairs: "#FF00000" gives A=0 from "#F" and R=240 from "F0".
                    A = Convert.ToByte(colorcode.Substring(0, 2), 16);
                }
                catch (Exception e) { Trace.WriteLine(e.ToString()); A = 0; }
                try
                {
                    // Red comes from characters 2 and 3; a parse failure here leaves alpha as
                    // already read.
                    R = Convert.ToByte(colorcode.Substring(2, 2), 16);
                }
                catch (Exception e) { Trace.WriteLine(e.ToString()); R = 0; }
                try
                {
                    // Green comes from characters 4 and 5.
                    G = Convert.ToByte(colorcode.Substring(4, 2), 16);
                }
                catch (Exception e) { Trace.WriteLine(e.ToString()); G = 0; }
                try
                {
                    // Blue comes from characters 6 and 7, the last pair read.
                    B = Convert.ToByte(colorcode.Substring(6, 2), 16);
                }
                catch (Exception e) { Trace.WriteLine(e.ToString()); B = 0; }
            }
            // FromArgb takes alpha first, the same order in which the pairs are read from the
            // code.
            return Color.FromArgb(A, R, G, B);
        }
    }



}
