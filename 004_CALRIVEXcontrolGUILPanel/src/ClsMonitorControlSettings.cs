/*
 * Settings of the Simple Operation window's monitor control, kept in calrivex.ini beside the
 * cropping settings and loaded when constructed: the common settings in [MonitorControl] (column
 * count, window position and size), per area the head monitors of its layouts in
 * [MonitorControlArea_<area>] (LayoutHeadMonitorID, a comma list), and the customize settings in
 * [MonitorControlCustomize] under the names of their members. A missing or unreadable value
 * takes its default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using CALRIVEX.Lib.RemoteTransObject;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// Reads and writes the monitor control settings as one INI file whose path comes from the base
    /// class's filePath. Load replaces CommonInfo and CustomInfo with freshly built objects but
    /// clears and refills AreaInfos in place; Save writes all three back from the current fields.
    /// Reading goes through ReadString, with ReadInt and ReadDouble parsing its text and falling
    /// back to the caller's default. Every value is written as invariant-culture text by Write, so
    /// a saved file reads back the same on any locale.
    /// </summary>
    public class ClsMonitorControlSettings : ClsIniFileSettingBase
    {
        private const string IniSecCommon = "MonitorControl";
        /// <summary>
        /// Area sections are this prefix followed by the area number, e.g. MonitorControlArea_3 for
        /// area 3; Load finds them by listing every section name of the file rather than by a known
        /// area list.
        /// </summary>
        private const string IniSecAreaHead = "MonitorControlArea_";
        private const string IniSecCustomize = "MonitorControlCustomize";
        private const string IniKeyLayoutHeadMonitorID = "LayoutHeadMonitorID";

        public ClsMointorControlCommonSetting CommonInfo = new ClsMointorControlCommonSetting();
        public Dictionary<int, ClsMointorControlAreaSetting> AreaInfos = new Dictionary<int, ClsMointorControlAreaSetting>();
        public ClsMonitorControlCustomizeSetting CustomInfo = new ClsMonitorControlCustomizeSetting();

        public ClsMonitorControlSettings()
        {
            Load();
        }

        public int Load()
        {
            try
            {
                ClsMointorControlCommonSetting common = new ClsMointorControlCommonSetting();
                // Each read passes the value of a new object as its default, so a missing key or a
                // value that does not parse keeps that default, e.g. MaxColumn=abc leaves 4.
                common.MaxColumn = ReadInt(IniSecCommon, "MaxColumn", common.MaxColumn);
                common.WindowPos = new Point(ReadDouble(IniSecCommon, "WindowLeft", common.WindowPos.X), ReadDouble(IniSecCommon, "WindowTop", common.WindowPos.Y));
                common.WindowSize = new Size(ReadDouble(IniSecCommon, "WindowWidth", common.WindowSize.Width), ReadDouble(IniSecCommon, "WindowHeight", common.WindowSize.Height));
                // A stored 1 is true and any other number is false; text that is not a number
                // keeps the default instead, so IsValidSize=yes stays true.
                common.IsValidPos = ReadInt(IniSecCommon, "IsValidPos", common.IsValidPos ? 1 : 0) == 1;
                common.IsValidSize = ReadInt(IniSecCommon, "IsValidSize", common.IsValidSize ? 1 : 0) == 1;
                // The finished object replaces CommonInfo only after every read above succeeded,
                // so an exception leaves the previous common settings in place.
                CommonInfo = common;

                AreaInfos.Clear();
                // The section names are read into this 8192-byte buffer; size is the count filled,
                // and splitting on the null character gives one name per entry plus empty strings,
                // which the prefix test skips.
                byte[] memory = new byte[8192];
                uint size = IniFileHandler.GetPrivateProfileStringByByteArray(null, null, null, memory, (uint)memory.Length, filePath);
                foreach (string name in Encoding.Default.GetString(memory, 0, (int)size).Split('\0'))
                {
                    int area;
                    // A section whose suffix is not an integer is ignored; suffixes that parse to
                    // the same number, such as _03 and _3, both land on key 3 and the one listed
                    // later wins.
                    if (name.StartsWith(IniSecAreaHead) && int.TryParse(name.Substring(IniSecAreaHead.Length), out area))
                    {
                        ClsMointorControlAreaSetting info = new ClsMointorControlAreaSetting();
                        // The key holds a comma list; entries that do not parse are dropped, so
                        // "12, 15,,x" gives 12 and 15, since int.TryParse allows surrounding
                        // spaces.
                        foreach (string id in ReadString(name, IniKeyLayoutHeadMonitorID, string.Empty).Split(','))
                        {
                            int mon;
                            if (int.TryParse(id, out mon))
                            {
                                info.LayoutHeadMonitorID.Add(mon);
                            }
                        }
                        AreaInfos[area] = info;
                    }
                }

                ClsMonitorControlCustomizeSetting custom = new ClsMonitorControlCustomizeSetting();
                // Every public field of the customize class is a key named after the field: int
                // fields go through ReadInt and any other field is read as a string, so renaming a
                // field stops the value saved under the old name from being read.
                foreach (var field in typeof(ClsMonitorControlCustomizeSetting).GetFields())
                {
                    if (field.FieldType == typeof(int))
                    {
                        field.SetValue(custom, ReadInt(IniSecCustomize, field.Name, (int)field.GetValue(custom)));
                    }
                    else
                    {
                        field.SetValue(custom, ReadString(IniSecCustomize, field.Name, (string)field.GetValue(custom)));
                    }
                }
                // An exception in this block leaves CustomInfo as it was, while CommonInfo is
                // already replaced and AreaInfos may be partly refilled.
                CustomInfo = custom;
                return 0;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return -1;
            }
        }

        public int Save()
        {
            try
            {
                if (Directory.Exists(dirPath) == false)
                {
                    Directory.CreateDirectory(dirPath);
                }
                // The Win32 profile functions write UTF-16 text only to a file that already starts
                // with a byte-order mark, so an empty little-endian file with that mark is created
                // before the first Write.
                if (File.Exists(filePath) == false)
                {
                    // ファイルを作成（Unicode）
                    new StreamWriter(filePath, false, new UnicodeEncoding(false, true)).Close();
                }

                Write(IniSecCommon, "MaxColumn", CommonInfo.MaxColumn);
                Write(IniSecCommon, "WindowLeft", CommonInfo.WindowPos.X);
                Write(IniSecCommon, "WindowTop", CommonInfo.WindowPos.Y);
                Write(IniSecCommon, "WindowWidth", CommonInfo.WindowSize.Width);
                Write(IniSecCommon, "WindowHeight", CommonInfo.WindowSize.Height);
                Write(IniSecCommon, "IsValidPos", CommonInfo.IsValidPos ? 1 : 0);
                Write(IniSecCommon, "IsValidSize", CommonInfo.IsValidSize ? 1 : 0);

                // Only areas present in AreaInfos are written; a section of an area removed from
                // the dictionary stays in the file and comes back on the next Load. An empty list
                // writes an empty value.
                foreach (int area in AreaInfos.Keys)
                {
                    Write(IniSecAreaHead + area, IniKeyLayoutHeadMonitorID, string.Join(",", AreaInfos[area].LayoutHeadMonitorID));
                }

                foreach (var field in typeof(ClsMonitorControlCustomizeSetting).GetFields())
                {
                    Write(IniSecCustomize, field.Name, field.GetValue(CustomInfo));
                }
                return 0;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return -1;
            }
        }

        private string ReadString(string section, string key, string def)
        {
            // The buffer holds 1024 characters, which bounds how long a value can be read.
            StringBuilder strBuf = new StringBuilder(1024);
            IniFileHandler.GetPrivateProfileString(section, key, def, strBuf, (uint)strBuf.Capacity, filePath);
            return strBuf.ToString();
        }

        private int ReadInt(string section, string key, int def)
        {
            int val;
            // The raw text is read with an empty default and parsed here, so both a missing key
            // and unparsable text yield def.
            return int.TryParse(ReadString(section, key, string.Empty), out val) ? val : def;
        }

        private double ReadDouble(string section, string key, double def)
        {
            double val;
            // Invariant culture matches Write, so 640.5 saved on any machine reads back as 640.5
            // regardless of the local decimal separator.
            return double.TryParse(ReadString(section, key, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out val) ? val : def;
        }

        private void Write(string section, string key, object value)
        {
            // Convert.ToString with the invariant culture gives 640.5 for a double and an empty
            // string for a null value.
            IniFileHandler.WritePrivateProfileString(section, key, Convert.ToString(value, CultureInfo.InvariantCulture), filePath);
        }
    }

    /// <summary>
    /// Common settings; a new one holds the values the window starts from: 4 columns, 640x480 beside
    /// the open button.
    /// </summary>
    public class ClsMointorControlCommonSetting
    {
        public int MaxColumn = 4;
        public Point WindowPos = new Point(0, 0);
        public Size WindowSize = new Size(640, 480);
        public bool IsValidPos = false;
        public bool IsValidSize = true;
    }

    /// <summary>Per area: the head monitor of each layout, in order.</summary>
    public class ClsMointorControlAreaSetting
    {
        public List<int> LayoutHeadMonitorID = new List<int>();
    }

    /// <summary>
    /// Customize settings. Intervals are in seconds, opacity in percent, widths in pixels, the colour
    /// "0xRRGGBB"; an empty VIAPI_/PSAPI_ value leaves the SDK's own setting.
    /// </summary>
    public class ClsMonitorControlCustomizeSetting
    {
        public int LayoutMaxNum = 64;
        public int DragWndOpacity = 70;
        public int DragWndWid_Cam = 320;
        public int DragWndWid_MonGrp = 160;
        public int GetImgTimeoutInterval = 5;
        public int InfoUpdateInterval = 30;
        public int SelBdrThickness_Layout = 2;
        public string SelBdrColor_Layout = "0xFFC000";
        public string VIAPI_Use2ndStream = string.Empty;
        public string PSAPI_StreamFormat = string.Empty;
        public string PSAPI_StreamNumber = string.Empty;
        public string PSAPI_JPEGReso = string.Empty;
        public string PSAPI_MPEG4Reso = string.Empty;
        public string PSAPI_H264Reso = string.Empty;
        public string PSAPI_MulticastAutoConf = string.Empty;
        public string PSAPI_DecResolutionMode = string.Empty;
    }
}
