/*
 * Exercises the left panel's ini-backed settings classes, each pointed at a private temporary
 * folder through Store. The cropping, cropping-common and monitor-control settings all share one
 * calrivex.ini there and are each expected to read back only their own sections. The static
 * cropping checks are called directly. The last test serves sample configuration from a local
 * InfoServer and waits, while pumping Windows messages, for the one-shot snapshot of a camera to
 * arrive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CALRIVEX.control.GUI.LPanel;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.XML;
using CALRIVEX.Stubs.InfoServer;
using Xunit;

namespace CALRIVEX.Tests
{
    // The plain classes of the controller's left panel (004): the cropping and monitor-control
    // settings in calrivex.ini, the cropping checks that the monitor (029) also calls, and the
    // one-shot snapshot of a camera dragged to a layout (an ASR500 recorder of stubs/EvApi, found
    // through stubs/InfoServer).
    public class LPanelTests : IDisposable
    {
        /// <summary>
        /// Every test instance gets its own folder, so the shared calrivex.ini never carries values
        /// from one test into another.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "lpanel_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The folder is created only by the settings classes or the snapshot test, so it may not
        /// exist when Dispose runs.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Redirects a settings object's ini file into the test folder and returns the same object,
        /// so a test can create it and redirect it in one expression.
        /// </summary>
        private T Store<T>(T settings) where T : ClsIniFileSettingBase
        {
            settings.SpecifiedDirPath = dir;
            return settings;
        }

        [Fact]
        public void CroppingSettingsOfACameraAreSavedAndLoadedBack()
        {
            var info = new ClsCroppingInfo { CropFlag = true, CropMode = (int)ClsCroppingInfo.CropModeType.Cropping5D, defaultWidth = 480 };
            // Initialising for a 1920x1080 image sets the crop and layout rectangles. Changing
            // Crop5D_ID3.X afterwards checks that a non-initial value survives the save.
            info.CroppingInfoInitialize(1920, 1080);
            info.Crop5D_ID3.X = 100;
            var saved = Store(new ClsCroppingSettings());
            // Keys are the camera address and channel separated by a space, which is also the
            // section name in the ini file.
            saved.Infos["192.168.0.10 2"] = info;
            saved.Infos["192.168.0.11 1"] = new ClsCroppingInfo();
            // only the camera named is written
            Assert.Equal(0, saved.Save("192.168.0.10", "2", ClsCroppingSettings.SaveTargetType.All));

            var loaded = Store(new ClsCroppingSettings());
            Assert.Equal(0, loaded.Load());
            ClsCroppingInfo back = Assert.Single(loaded.Infos).Value;
            Assert.Equal("192.168.0.10 2", loaded.Infos.Keys.Single());
            Assert.True(back.CropFlag);
            Assert.Equal(info.CropMode, back.CropMode);
            // The rectangles are compared through their GetString text, the form they take in the
            // file.
            Assert.Equal(info.Crop5D_ID3.GetString(), back.Crop5D_ID3.GetString());
            Assert.Equal(info.Layout5D_ID3.GetString(), back.Layout5D_ID3.GetString());
        }

        [Fact]
        public void CroppingCommonSettingsWriteTheirDefaultsAndKeepAChange()
        {
            var common = Store(new ClsCroppingCommonSettings());
            // Loading with no file present writes the default values into a new file, WheelRate=10
            // among them.
            Assert.Equal(0, common.Load());
            Assert.Contains("WheelRate=10", File.ReadAllLines(Path.Combine(dir, "calrivex.ini")));

            common.Info.WheelRate = 25;
            common.Info.SuportResolutionWidth = 1280;
            Assert.Equal(0, common.Save());
            var loaded = Store(new ClsCroppingCommonSettings());
            loaded.Load();
            Assert.Equal(25, loaded.Info.WheelRate);
            Assert.Equal(1280, loaded.Info.SuportResolutionWidth);
            // DefaultWidth was not changed, so it keeps its default of 480 after the round trip.
            Assert.Equal(480, loaded.Info.DefaultWidth);
        }

        [Fact]
        public void CroppingIsOfferedForSupportedModelsAndResolutionsOnly()
        {
            // The same model is accepted or refused depending on the second argument.
            Assert.True(ClsCroppingFunc.IsSupportCroppingCamModel("WV-SPV781L", 1));
            Assert.False(ClsCroppingFunc.IsSupportCroppingCamModel("WV-NP244", 1));
            Assert.True(ClsCroppingFunc.IsSupportCroppingCamModel("WV-NP244", 0));

            // A camera resolution equal to the reference is accepted. A width of 1280 or a height
            // of 720 below 1920x1080 is refused. A reference of 0x0 accepts any size.
            Assert.True(ClsCroppingFunc.IsSupportCroppingResolution(1920, 1080, 1920, 1080));
            Assert.False(ClsCroppingFunc.IsSupportCroppingResolution(1280, 1080, 1920, 1080));
            Assert.False(ClsCroppingFunc.IsSupportCroppingResolution(1920, 720, 1920, 1080));
            Assert.True(ClsCroppingFunc.IsSupportCroppingResolution(640, 480, 0, 0));
        }

        [Fact]
        public void MonitorControlSettingsStartFromTheirDefaultsAndKeepWhatIsSaved()
        {
            var settings = Store(new ClsMonitorControlSettings());
            // With no file, Load returns 0 and fills every field with its default. The area list
            // starts empty.
            Assert.Equal(0, settings.Load());
            Assert.Equal(4, settings.CommonInfo.MaxColumn);
            Assert.False(settings.CommonInfo.IsValidPos);
            Assert.Equal(new System.Windows.Size(640, 480), settings.CommonInfo.WindowSize);
            Assert.Empty(settings.AreaInfos);
            Assert.Equal(320, settings.CustomInfo.DragWndWid_Cam);
            Assert.Equal(160, settings.CustomInfo.DragWndWid_MonGrp);
            Assert.Equal(5, settings.CustomInfo.GetImgTimeoutInterval);
            Assert.Equal(30, settings.CustomInfo.InfoUpdateInterval);
            Assert.Equal("0xFFC000", settings.CustomInfo.SelBdrColor_Layout);
            Assert.Equal("", settings.CustomInfo.PSAPI_StreamFormat);

            // The fractional X coordinate checks that the position is written without rounding.
            settings.CommonInfo.WindowPos = new System.Windows.Point(100.5, 20);
            settings.CommonInfo.IsValidPos = true;
            // Area 3 gets two head monitor IDs. Area 4 has none and must still come back as an
            // entry with an empty list.
            settings.AreaInfos[3] = new ClsMointorControlAreaSetting { LayoutHeadMonitorID = { 5, 9 } };
            settings.AreaInfos[4] = new ClsMointorControlAreaSetting();
            settings.CustomInfo.LayoutMaxNum = 8;
            settings.CustomInfo.PSAPI_StreamFormat = "3";
            Assert.Equal(0, settings.Save());
            string file = Path.Combine(dir, "calrivex.ini");
            // Writes straight into the ini file after Save. A non-numeric interval makes Load fall
            // back to the default of 30, and a stray cropping section shares the file.
            IniFileHandler.WritePrivateProfileString("MonitorControlCustomize", "InfoUpdateInterval", "soon", file);
            IniFileHandler.WritePrivateProfileString("192.168.0.10 2", "CropMode", "1", file);

            var loaded = Store(new ClsMonitorControlSettings());
            loaded.Load();
            Assert.Equal(new System.Windows.Point(100.5, 20), loaded.CommonInfo.WindowPos);
            Assert.True(loaded.CommonInfo.IsValidPos);
            Assert.Equal(new[] { 5, 9 }, loaded.AreaInfos[3].LayoutHeadMonitorID);
            Assert.Empty(loaded.AreaInfos[4].LayoutHeadMonitorID);
            // The cropping section added to the file is not read back as an extra area, so the
            // count stays at the two saved areas.
            Assert.Equal(2, loaded.AreaInfos.Count);
            Assert.Equal(8, loaded.CustomInfo.LayoutMaxNum);
            Assert.Equal("3", loaded.CustomInfo.PSAPI_StreamFormat);
            Assert.Equal(30, loaded.CustomInfo.InfoUpdateInterval);

            // the cropping settings in the same file see their camera only
            var cropping = Store(new ClsCroppingSettings());
            cropping.Load();
            // Only the camera section written above is read; the monitor-control sections in the
            // same file are not taken as cameras.
            Assert.Equal(new[] { "192.168.0.10 2" }, cropping.Infos.Keys);
        }

        [Fact]
        public void ADraggedCameraGetsALiveSnapshotFromItsRecorder()
        {
            // the sample data with a camera recorded by the ASR500 of stubs/EvApi
            string data = Path.Combine(dir, "InfoServerData");
            Directory.CreateDirectory(data);
            // Copies the sample InfoServerData folder that sits beside the test assembly into the
            // test folder, so the files added next do not alter the shared copy.
            foreach (string f in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(LPanelTests).Assembly.Location), "InfoServerData")))
            {
                File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
            }
            // Camera list file with logical camera 3 on encoder channel 1. The next file ties that
            // camera to recorder 5 on channel 1.
            File.WriteAllText(Path.Combine(data, "00006_1.xml"), "<CameraList><Camera LogicalID=\"3\" Title=\"Yard\" IPA=\"127.0.0.1\" Port=\"80\" Username=\"admin\" Password=\"admin\" EncCh=\"1\" EncModel=\"WV-ASR500\" Model=\"WV-ASR500\" /></CameraList>");
            File.WriteAllText(Path.Combine(data, "00007_1.xml"), "<RecorderList><Recorder LogicalID=\"5\" Title=\"ASR\" IPA=\"127.0.0.1\" Port=\"80\" Username=\"admin\" Password=\"admin\" Model=\"WV-ASR500\" SWType=\"0\"><VideoChnl CameraLID=\"3\" Chnl=\"1\" /></Recorder></RecorderList>");
            var server = new InfoServer(data);
            // Starting on port 0 lets the system choose a free port, which Start returns for the
            // client to use.
            int port = server.Start(0);
            try
            {
                var shot = new ClsOneShotCameraImage { XML_INFO = new XMLServerInfo("127.0.0.1", (uint)port, 1, 1) };
                var got = new ManualResetEvent(false);
                System.Drawing.Size size = System.Drawing.Size.Empty;
                // The handler records the size only when an image came back and always signals. A
                // null image therefore fails the size assert instead of timing out.
                shot.OnGotImage += (s, e) => { if (shot.GotImage != null) size = shot.GotImage.Size; got.Set(); };
                // The second argument matches logical camera 3 in the generated camera list.
                Assert.Equal(0, shot.GetLiveImage(1, 3));
                // the recorder's timer reports on the thread that opened it, as on the controller's UI thread
                for (int i = 0; i < 200 && !got.WaitOne(50); i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                // WaitOne(0) checks the signal without waiting, so this fails if the loop ran out
                // of time.
                Assert.True(got.WaitOne(0));
                Assert.Equal(new System.Drawing.Size(320, 240), size);
                shot.Clear();
            }
            finally
            {
                // Stopping in finally keeps the server's port from staying open when an assert
                // fails.
                server.Stop();
            }
        }
    }
}
