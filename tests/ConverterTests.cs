/*
 * Exercises the converter's plain classes against real files in a fresh temporary folder and real
 * keys under the current user's registry hive. Each test gets its own folder from the constructor
 * and loses it in Dispose. Recording fills the folder with files whose text is their own name, so
 * a converted output can be checked by reading which inputs it holds and in what order. The
 * registry tests note the shallowest key they had to create and delete that subtree in finally, so
 * a failing assertion still leaves the hive as it was found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CALRIVEX.Lib.ipropsapi;
using Microsoft.Win32;
using quadaFen;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// The converter (035) through its plain classes: the file list behind the grid and its
    /// conversion through UserPsapi on the camera SDK's stand-in, the ASM970 install check and the
    /// overlay bitmap's checks.
    /// </summary>
    public class ConverterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder named with a
        /// fresh GUID and never sees another test's files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "conv_" + Guid.NewGuid().ToString("N"));

        public ConverterTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete removes the recordings, the out folder and any converted
            // output, and it runs after each test whether it passed or failed.
            Directory.Delete(dir, true);
        }

        private string Recording(string name)
        {
            string path = Path.Combine(dir, name);
            // The file's text is its own name, so the converted output can be read to tell which
            // inputs went into it.
            File.WriteAllText(path, name);
            return path;
        }

        [Fact]
        public void FileListRefusesWhatItCannotConvertAndGivesTheGridsOrder()
        {
            using (var list = new NorlalioListOperator())
            {
                var rejects = new List<string>();
                // Message and number are joined so that the assertion below checks both which file
                // was refused and the code it was refused with.
                list.ErrorEvent += (s, e) => rejects.Add(e.ErrMes + " " + e.ErrMesNo);
                foreach (string name in new[] { "c.norlalio", "a.norlalio", "b.norlalio", "notes.txt" })
                    list.DragDrop(Recording(name));
                // The same path as the earlier a.norlalio is dropped again, to check how a
                // repeated file is handled.
                list.DragDrop(Path.Combine(dir, "a.norlalio"));
                // notes.txt is refused with 20 and the repeated a.norlalio with 1, in the order
                // they were dropped; the three recordings raise no error.
                Assert.Equal(new[] { "notes.txt 20", "a.norlalio 1" }, rejects);

                // as the window does: sorted by name after an add, the sort dropped after a move
                list.NorlalioFileOnDataGrid.DefaultView.Sort = "FileName ASC";
                // With the view sorted a, b, c, Down(0) moves a below b, giving b, a, c; Up(2)
                // then moves c above a, giving b, c, a.
                list.Down(0);
                list.NorlalioFileOnDataGrid.DefaultView.Sort = null;
                list.Up(2);
                string[] order = { "b.norlalio", "c.norlalio", "a.norlalio" };
                // With no arguments the list gives every path in grid order, joined by the list's
                // own separator constant.
                Assert.Equal(string.Join(NorlalioListOperator.FILE_LIST_SEPARATOR, order.Select(n => Path.Combine(dir, n))), list.getFileList());
                Assert.Equal(Path.Combine(dir, "a.norlalio"), list.getFileList(2));
                // Index 3 is one past the three entries and yields null instead of throwing.
                Assert.Null(list.getFileList(3));
            }
        }

        [Fact]
        public void ListConvertsThroughUserPsapiWithoutTheNetworkMicrophone()
        {
            string output = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
            string mic = Path.Combine(dir, "b.n3a");
            var saved = new List<string>();
            using (var list = new NorlalioListOperator())
            {
                list.DragDrop(Recording("b.norlalio"));
                list.DragDrop(Recording("a.norlalio"));
                File.WriteAllText(mic, "microphone");
                using (var psapi = new UserPsapi())
                {
                    // as the window sets the control up and starts a conversion with audio off
                    psapi.OnSaveFile += (s, e) => saved.Add(e.fileName);
                    psapi.OnErrorEnable = 1;
                    psapi.ProgressInterval = 10;
                    psapi.OnConvertFileEnable = 1;
                    psapi.OnSaveFileEnable = 1;
                    // The call must return 0 and record exactly the microphone file as changed,
                    // and that file must no longer exist under its own name while the list holds
                    // it.
                    Assert.Equal(0, list.changeNetworkMicSoundFilesExt(0));
                    Assert.Equal(new[] { mic }, list.changeExtFiles.Cast<string>());
                    Assert.False(File.Exists(mic));
                    Assert.Equal(0, psapi.ConvertFile(1, output + @"", list.getFileList(), 1, 640, 480, 0));
                    // Pumping the message queue lets events raised on this thread run; the loop
                    // stops at the first saved file or after 20 s.
                    for (DateTime end = DateTime.Now.AddSeconds(20); saved.Count < 1 && DateTime.Now < end; Thread.Sleep(10))
                        System.Windows.Forms.Application.DoEvents();
                }
                // the window's rename (opeFileRename) of the one output after the grid's first file, in its folder
                string saveName = saved.Single();
                // The target keeps the saved file's folder and extension but takes the base name
                // of the first row in the grid's view, here a.norlalio, so the result is a.mp4.
                string toPath = Path.Combine(Path.GetDirectoryName(saveName), Path.GetFileNameWithoutExtension(list.NorlalioFileOnDataGrid.DefaultView[0]["FileName"] as string) + Path.GetExtension(saveName));
                Assert.False(File.Exists(toPath));
                File.Move(saveName, toPath);
                // The output holds the two recordings' texts back to back, a's first, even though
                // b was dropped first.
                Assert.Equal("a.norlaliob.norlalio", File.ReadAllText(Path.Combine(output, "a.mp4")));
            }
            // the list gives the microphone's file back when it is disposed
            Assert.Equal("microphone", File.ReadAllText(mic));
        }

        [Fact]
        public void InstallCheckNeedsTheProductsUninstallEntry()
        {
            const string uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            string entry = uninstall + @"\" + Guid.NewGuid().ToString("N");
            // the first key of the entry's path that is missing is removed again at the end
            string created = entry;
            // Walking from the full path up one key at a time leaves created at the shallowest
            // missing key, so deleting that subtree removes only what the test added; the
            // top-level key is never checked.
            for (string p = entry; p.Contains(@"\"); p = p.Substring(0, p.LastIndexOf('\\')))
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(p))
                    if (k == null) created = p;
            }
            // Before the entry exists, the check must be false.
            Assert.False(new ASC970Check().check());
            try
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(entry))
                    k.SetValue("DisplayName", "asm970 Viewer");
                // A display name that differs from the expected one still fails the check.
                Assert.False(new ASC970Check().check());
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(entry))
                    k.SetValue("DisplayName", "Lorvolin ASM970 Operation Software");
                Assert.True(new ASC970Check().check());
            }
            finally
            {
                // This deletes at least the new entry itself, because created starts as the entry
                // path.
                Registry.CurrentUser.DeleteSubKeyTree(created);
            }
        }

        [Fact]
        public void LanguageIsReadFromTheProductsSettingAndTextThereReadsAsUnset()
        {
            const string system = @"SOFTWARE\Lorvolin\ASM970\System";
            // the first key of the path that is missing is removed again at the end
            string created = null;
            for (string p = system; p.Contains(@"\"); p = p.Substring(0, p.LastIndexOf('\\')))
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(p))
                    if (k == null) created = p;
            }
            try
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(system))
                    k.SetValue("Language", "1");
                // The stored text "1" must come back as 2.
                Assert.Equal(2, new RegAccessASM().Language);
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(system))
                    k.SetValue("Language", "English");
                // Text that is not a number reads as -1, the unset value.
                Assert.Equal(-1, new RegAccessASM().Language);
            }
            finally
            {
                // If the whole path already existed, only the Language value is removed and the
                // product's other settings stay.
                if (created != null)
                    Registry.CurrentUser.DeleteSubKeyTree(created);
                else
                    using (RegistryKey k = Registry.CurrentUser.OpenSubKey(system, true))
                        k.DeleteValue("Language", false);
            }
        }

        [Fact]
        public void OverlayBitmapNeedsALegalNameAndMustFitTheVideo()
        {
            // Underscores are accepted, a colon is refused and an empty name is refused.
            Assert.True(Utils.CheckFileName("logo_1"));
            Assert.False(Utils.CheckFileName("logo:1"));
            Assert.False(Utils.CheckFileName(""));

            string bmp = Path.Combine(dir, "logo.bmp");
            using (var bitmap = new System.Drawing.Bitmap(100, 50))
                bitmap.Save(bmp, System.Drawing.Imaging.ImageFormat.Bmp);
            var video = new System.Windows.Rect(new System.Windows.Size(640, 480));
            // A 100×50 bitmap fits inside 640×480 and gives 0.
            Assert.Equal(0, Utils.FillContains(video, bmp));
            // An 80-pixel-wide area is narrower than the 100-pixel bitmap and gives 1.
            Assert.Equal(1, Utils.FillContains(new System.Windows.Rect(new System.Windows.Size(80, 480)), bmp));
            // A file that holds text instead of image data gives a negative result.
            Assert.True(Utils.FillContains(video, Recording("broken.bmp")) < 0);
        }

        [Fact]
        public void AMessageFileThatIsNotWellFormedIsRefusedAndKept()
        {
            string file = Path.Combine(dir, "logMessage.xml");
            File.WriteAllText(file, "<logmessages><message id=\"1\" level=\"Debug\">1</message>");
            // The root element is never closed, so loading fails and the method must return false
            // without deleting the file.
            Assert.False(new LogWriter().setLogMessage(file));
            Assert.True(File.Exists(file));
        }
    }
}
