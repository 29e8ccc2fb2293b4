/*
 * Checks that the visibility-enhancement settings round-trip through the ini file. One settings
 * object is filled in and saved, and a fresh object loaded from the same file must give back every
 * value. A fixed correction mode stores only its level and recomputes its other parameters on
 * load. The ini file is deleted before and after each test, so every run starts from defaults.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CALRIVEX.monitor.ImageWindow;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// The monitor's visibility-enhancement settings (030): the monitor loads them at its start and
    /// saves what the selection window gives back, in calrivex.ini of the user's application data
    /// folder without the version.
    /// </summary>
    public class ImageWindowTests : IDisposable
    {
        /// <summary>
        /// Path of calrivex.ini in the user's application data folder, above the version-numbered
        /// subfolder.
        /// </summary>
        private readonly string iniFile;

        public ImageWindowTests()
        {
            string dir = Application.UserAppDataPath;
            // UserAppDataPath ends with the product version, so Remove cuts the path from the
            // version onward. For example, "<base>\<version>" becomes "<base>\", and the file name
            // is joined to that.
            iniFile = Path.Combine(dir.Remove(dir.IndexOf(Application.ProductVersion)), "calrivex.ini");
            // Each test starts without the ini file. File.Delete does not throw when the file is
            // missing.
            File.Delete(iniFile);
        }

        public void Dispose()
        {
            File.Delete(iniFile);
        }

        [Fact]
        public void SavedSettingsLoadBack()
        {
            var saved = new ClsVisibilityEnhancementSettings();
            // Loading before any change starts from the defaults, because the file was just
            // deleted.
            saved.LoadSettings();
            saved.CorrectionMode = VisibilityEnhancementCorrectionModeType.User2;
            saved.UseGPU = 1;
            saved.ParamsBacklight.Level = 8;
            saved.ParamsUser2.Name = "night gate";
            saved.ParamsUser2.Template = VisibilityEnhancementCorrectionModeType.FogMist;
            saved.ParamsUser2.TemplateLevel = 3;
            saved.ParamsUser2.FrmEnable = 1;
            saved.ParamsUser2.FrmNoiseLevel = 7;
            saved.ParamsUser2.MaskEnable = 1;
            saved.ParamsUser2.MaskArea = new Rectangle(10, 20, 30, 40);
            saved.ParamsUser2.MaskAreaImageSize = new Size(320, 240);
            // Only the User2 mode and its fields, the GPU flag and the backlight level were
            // changed from the loaded defaults.
            saved.SaveSettings();

            var loaded = new ClsVisibilityEnhancementSettings();
            loaded.LoadSettings();

            Assert.Equal(VisibilityEnhancementCorrectionModeType.User2, loaded.CorrectionMode);
            Assert.Equal(1, loaded.UseGPU);
            // a fixed mode keeps only its level; its parameters follow from the mode
            Assert.Equal(8, loaded.ParamsBacklight.Level);
            // Backlight level 8 alone is enough to rebuild DtccEnable 1, the backlight DTCC mode
            // and DtccLevel 8.
            Assert.Equal(1, loaded.ParamsBacklight.DtccEnable);
            Assert.Equal((int)VisibilityEnhancementDtccMode.Backlihgt, loaded.ParamsBacklight.DtccMode);
            Assert.Equal(8, loaded.ParamsBacklight.DtccLevel);
            var user = loaded.ParamsUser2;
            Assert.Equal("night gate", user.Name);
            Assert.Equal(VisibilityEnhancementCorrectionModeType.FogMist, user.Template);
            Assert.Equal(3, user.TemplateLevel);
            Assert.Equal(1, user.FrmEnable);
            Assert.Equal(7, user.FrmNoiseLevel);
            Assert.Equal(1, user.MaskEnable);
            Assert.Equal(new Rectangle(10, 20, 30, 40), user.MaskArea);
            Assert.Equal(new Size(320, 240), user.MaskAreaImageSize);
            // ParamsUser1 was never changed, so it still carries its default name.
            Assert.Equal("User1", loaded.ParamsUser1.Name);
        }
    }
}
