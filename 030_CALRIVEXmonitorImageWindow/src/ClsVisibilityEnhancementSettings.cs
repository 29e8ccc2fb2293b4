/*
 * Holds the visibility enhancement state: the selected correction mode, a GPU flag, four
 * fixed-mode templates whose parameters are derived from one level, and four user presets with
 * full parameters. Everything is stored through the static helpers of ClsIniSettings. The main
 * section holds the mode, the GPU flag and the four template levels, while each user preset gets
 * its own section. Template parameters are never written, only their levels; loading a level
 * rebuilds the parameters through the Level setter. Loading keeps the in-memory value for any
 * missing key.
 */
using System.Drawing;

namespace CALRIVEX.monitor.ImageWindow
{
    /// <summary>
    /// 見やすさ向上（VE）の設定
    /// 補正モード、固定モード4種の強弱、ユーザー設定4種を、ClsIniSettingsと同じINIファイルに保存する。
    /// </summary>
    public class ClsVisibilityEnhancementSettings
    {
        /// <summary>
        /// User presets use this name followed by "User1" to "User4", e.g.
        /// "VisibilityEnhancementUser2" for ParamsUser2.
        /// </summary>
        private const string IniSection = "VisibilityEnhancement";

        /// <summary>雪かき（降雪雨天補正）の有効</summary>
        public static class Snow
        {
            /// <summary>
            /// OFF is 0, the default of an int field, so a freshly built VEParams has every feature
            /// at OFF.
            /// </summary>
            public const int OFF = 0;
        }

        /// <summary>DTCC（階調補正）の有効</summary>
        public static class Dtcc
        {
            public const int OFF = 0;
        }

        /// <summary>フレーム平滑化（多次元ノイズ除去）の有効</summary>
        public static class Frmsyn
        {
            public const int OFF = 0;
        }

        /// <summary>マスク領域の有効</summary>
        public static class Mskrgn
        {
            public const int OFF = 0;
        }

        /// <summary>
        /// カメラへ設定するVEの各パラメータ
        /// </summary>
        public class VEParams
        {
            public int SnowEnable;
            public int SnowMode;
            public int SnowLevel;
            public int DtccEnable;
            public int DtccMode;
            public int DtccLevel;
            public int DtccBrightness;
            public int DtccColorLevel;
            public int DtccCSize;
            public int FrmEnable;
            public int FrmType;
            public int FrmPrecision;
            public int FrmRange;
            public int FrmDetectMode;
            public int FrmDetectLevel;
            public int FrmNoiseLevel;
            public int MaskEnable;
            /// <summary>マスク領域（MaskAreaImageSizeの画像上の座標）</summary>
            public Rectangle MaskArea;
            /// <summary>
            /// Starts at 640x480. Load keeps this size when the MaskImageWidth and MaskImageHeight
            /// keys are missing, and a template's Level setter resets it to this value.
            /// </summary>
            public Size MaskAreaImageSize = new Size(640, 480);

            /// <summary>
            /// Copies every field. MaskArea and MaskAreaImageSize are structs and are copied by
            /// value. The subclasses add overloads that call this one and then copy their own
            /// fields.
            /// </summary>
            public void Copy(VEParams src)
            {
                this.SnowEnable = src.SnowEnable;
                this.SnowMode = src.SnowMode;
                this.SnowLevel = src.SnowLevel;
                this.DtccEnable = src.DtccEnable;
                this.DtccMode = src.DtccMode;
                this.DtccLevel = src.DtccLevel;
                this.DtccBrightness = src.DtccBrightness;
                this.DtccColorLevel = src.DtccColorLevel;
                this.DtccCSize = src.DtccCSize;
                this.FrmEnable = src.FrmEnable;
                this.FrmType = src.FrmType;
                this.FrmPrecision = src.FrmPrecision;
                this.FrmRange = src.FrmRange;
                this.FrmDetectMode = src.FrmDetectMode;
                this.FrmDetectLevel = src.FrmDetectLevel;
                this.FrmNoiseLevel = src.FrmNoiseLevel;
                this.MaskEnable = src.MaskEnable;
                this.MaskArea = src.MaskArea;
                this.MaskAreaImageSize = src.MaskAreaImageSize;
            }

            /// <summary>
            /// Reflection over typeof(VEParams) visits only the int fields declared here, never
            /// subclass fields such as Name or TemplateLevel. The INI key is the field name, so
            /// renaming a field loses its stored value. The current value is the fallback, so a
            /// missing or non-numeric key leaves the field unchanged.
            /// </summary>
            internal void Load(string section)
            {
                foreach (var field in typeof(VEParams).GetFields())
                {
                    if (field.FieldType == typeof(int))
                    {
                        field.SetValue(this, ClsIniSettings.ReadInt(section, field.Name, (int)field.GetValue(this)));
                    }
                }
                // Rectangle and Size are not int fields, so the mask geometry is read from six
                // separate keys. Each key falls back to its current component.
                MaskArea = new Rectangle(ClsIniSettings.ReadInt(section, "MaskX", MaskArea.X), ClsIniSettings.ReadInt(section, "MaskY", MaskArea.Y),
                                         ClsIniSettings.ReadInt(section, "MaskWidth", MaskArea.Width), ClsIniSettings.ReadInt(section, "MaskHeight", MaskArea.Height));
                MaskAreaImageSize = new Size(ClsIniSettings.ReadInt(section, "MaskImageWidth", MaskAreaImageSize.Width),
                                             ClsIniSettings.ReadInt(section, "MaskImageHeight", MaskAreaImageSize.Height));
            }

            /// <summary>
            /// Writes the same 17 int fields by name, then the six mask keys, matching what Load
            /// reads back.
            /// </summary>
            internal void Save(string section)
            {
                foreach (var field in typeof(VEParams).GetFields())
                {
                    if (field.FieldType == typeof(int))
                    {
                        ClsIniSettings.Write(section, field.Name, field.GetValue(this));
                    }
                }
                ClsIniSettings.Write(section, "MaskX", MaskArea.X);
                ClsIniSettings.Write(section, "MaskY", MaskArea.Y);
                ClsIniSettings.Write(section, "MaskWidth", MaskArea.Width);
                ClsIniSettings.Write(section, "MaskHeight", MaskArea.Height);
                ClsIniSettings.Write(section, "MaskImageWidth", MaskAreaImageSize.Width);
                ClsIniSettings.Write(section, "MaskImageHeight", MaskAreaImageSize.Height);
            }
        }

        /// <summary>
        /// 固定モード（テンプレート）：補正モードと強弱からパラメータを決める
        /// 降雪雨天は雪かき、霧・逆光・暗部はDTCCの同名の補正モードを、強弱Levelで使う。
        /// </summary>
        public class VETemplateParams : VEParams
        {
            /// <summary>強弱の既定値</summary>
            private const int DefaultLevel = 5;

            private VisibilityEnhancementCorrectionModeType _Mode;
            private int _Level;

            /// <summary>
            /// _Mode must be set before Level, because the Level setter switches on it to fill in
            /// the parameters. The starting level is DefaultLevel, 5.
            /// </summary>
            public VETemplateParams(VisibilityEnhancementCorrectionModeType mode)
            {
                _Mode = mode;
                Level = DefaultLevel;
            }

            /// <summary>
            /// 補正の強弱（設定するとパラメータを決め直す）
            /// </summary>
            public int Level
            {
                get { return _Level; }
                set
                {
                    _Level = value;
                    // Resets every inherited parameter to a fresh VEParams: zeros, an empty mask
                    // and 640x480. This keeps values from an earlier level from surviving, and
                    // only the fields for this mode are then set.
                    Copy(new VEParams());
                    // Example: FogMist with value 7 ends with DtccEnable 1, DtccMode equal to
                    // (int)Contrast, DtccLevel 7, and everything else at defaults. A mode with no
                    // case here, such as None, keeps only the reset values and the stored level.
                    switch (_Mode)
                    {
                        case VisibilityEnhancementCorrectionModeType.SnowRain:
                            SnowEnable = 1;
                            SnowLevel = value;
                            break;
                        case VisibilityEnhancementCorrectionModeType.FogMist:
                            SetDtcc(VisibilityEnhancementDtccMode.Contrast, value);
                            break;
                        case VisibilityEnhancementCorrectionModeType.Backlight:
                            SetDtcc(VisibilityEnhancementDtccMode.Backlihgt, value);
                            break;
                        case VisibilityEnhancementCorrectionModeType.DarkArea:
                            SetDtcc(VisibilityEnhancementDtccMode.DarkArea, value);
                            break;
                    }
                }
            }

            private void SetDtcc(VisibilityEnhancementDtccMode mode, int level)
            {
                DtccEnable = 1;
                DtccMode = (int)mode;
                DtccLevel = level;
            }

            /// <summary>
            /// Copies _Mode and _Level directly instead of going through the Level setter. The
            /// parameters copied by base.Copy are therefore kept as they are, not rebuilt.
            /// </summary>
            public void Copy(VETemplateParams src)
            {
                base.Copy(src);
                _Mode = src._Mode;
                _Level = src._Level;
            }
        }

        /// <summary>
        /// ユーザー設定：名前、元にしたテンプレートとその強弱、各パラメータ
        /// </summary>
        public class VECustomizeParams : VEParams
        {
            public string Name = string.Empty;
            public VisibilityEnhancementCorrectionModeType Template = VisibilityEnhancementCorrectionModeType.SnowRain;
            /// <summary>
            /// Builds a throwaway template with mode None only to read its starting level, so
            /// TemplateLevel starts at DefaultLevel, 5.
            /// </summary>
            public int TemplateLevel = new VETemplateParams(VisibilityEnhancementCorrectionModeType.None).Level;

            /// <summary>
            /// VEParams.Load and Save skip Name, Template and TemplateLevel. LoadSettings and
            /// SaveSettings therefore handle these three keys themselves, and this overload copies
            /// them.
            /// </summary>
            public void Copy(VECustomizeParams src)
            {
                base.Copy(src);
                Name = src.Name;
                Template = src.Template;
                TemplateLevel = src.TemplateLevel;
            }
        }

        /// <summary>選択中の補正モード</summary>
        public VisibilityEnhancementCorrectionModeType CorrectionMode;

        /// <summary>GPU演算を使う(1)</summary>
        public int UseGPU;

        public VETemplateParams ParamsSnowRain = new VETemplateParams(VisibilityEnhancementCorrectionModeType.SnowRain);
        public VETemplateParams ParamsFogMist = new VETemplateParams(VisibilityEnhancementCorrectionModeType.FogMist);
        public VETemplateParams ParamsBacklight = new VETemplateParams(VisibilityEnhancementCorrectionModeType.Backlight);
        public VETemplateParams ParamsDarkArea = new VETemplateParams(VisibilityEnhancementCorrectionModeType.DarkArea);
        public VECustomizeParams ParamsUser1 = new VECustomizeParams();
        public VECustomizeParams ParamsUser2 = new VECustomizeParams();
        public VECustomizeParams ParamsUser3 = new VECustomizeParams();
        public VECustomizeParams ParamsUser4 = new VECustomizeParams();

        /// <summary>
        /// A new array is built on each access, but it holds the same four objects, so writes
        /// through it reach the fields. The order fixes the key names: index 0 is Level1 for
        /// SnowRain, and so on.
        /// </summary>
        private VETemplateParams[] Templates
        {
            get { return new[] { ParamsSnowRain, ParamsFogMist, ParamsBacklight, ParamsDarkArea }; }
        }

        private VECustomizeParams[] Users
        {
            get { return new[] { ParamsUser1, ParamsUser2, ParamsUser3, ParamsUser4 }; }
        }

        /// <summary>
        /// 設定の読み込み（無い項目は既定値、ユーザー設定の名前はUser1～User4）
        /// </summary>
        public void LoadSettings()
        {
            // Each value falls back to what is in memory, so missing keys leave the current
            // settings alone. The mode is read as an int and cast to the enum without a range
            // check.
            CorrectionMode = (VisibilityEnhancementCorrectionModeType)ClsIniSettings.ReadInt(IniSection, "CorrectionMode", (int)CorrectionMode);
            UseGPU = ClsIniSettings.ReadInt(IniSection, "UseGPU", UseGPU);
            for (int i = 0; i < Templates.Length; i++)
            {
                // Setting Level rebuilds that template's whole parameter set, which is why only
                // the level is kept in the file for templates.
                Templates[i].Level = ClsIniSettings.ReadInt(IniSection, "Level" + (i + 1), Templates[i].Level);
            }
            for (int i = 0; i < Users.Length; i++)
            {
                string section = IniSection + "User" + (i + 1);
                // Load covers the reflected fields and mask keys first. The three extra keys are
                // read separately afterward. Name falls back to "User1" to "User4", not to the
                // current name.
                Users[i].Load(section);
                Users[i].Name = ClsIniSettings.ReadString(section, "Name", "User" + (i + 1));
                Users[i].Template = (VisibilityEnhancementCorrectionModeType)ClsIniSettings.ReadInt(section, "Template", (int)Users[i].Template);
                Users[i].TemplateLevel = ClsIniSettings.ReadInt(section, "TemplateLevel", Users[i].TemplateLevel);
            }
        }

        /// <summary>
        /// 設定の保存
        /// </summary>
        public void SaveSettings()
        {
            // Mirrors LoadSettings key for key, so a key added here must also be read there.
            ClsIniSettings.Write(IniSection, "CorrectionMode", (int)CorrectionMode);
            ClsIniSettings.Write(IniSection, "UseGPU", UseGPU);
            for (int i = 0; i < Templates.Length; i++)
            {
                ClsIniSettings.Write(IniSection, "Level" + (i + 1), Templates[i].Level);
            }
            for (int i = 0; i < Users.Length; i++)
            {
                string section = IniSection + "User" + (i + 1);
                Users[i].Save(section);
                ClsIniSettings.Write(section, "Name", Users[i].Name);
                ClsIniSettings.Write(section, "Template", (int)Users[i].Template);
                ClsIniSettings.Write(section, "TemplateLevel", Users[i].TemplateLevel);
            }
        }
    }
}
