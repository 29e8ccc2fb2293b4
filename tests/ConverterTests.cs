using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using quadaFen;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// The converter (035) through its plain classes: the file list behind the grid, the ASM970
    /// install check and the overlay bitmap's checks.
    /// </summary>
    public class ConverterTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "conv_" + Guid.NewGuid().ToString("N"));

        public ConverterTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Recording(string name)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, name);
            return path;
        }

        [Fact]
        public void FileListRefusesWhatItCannotConvertAndGivesTheGridsOrder()
        {
            using (var list = new NorlalioListOperator())
            {
                var rejects = new List<string>();
                list.ErrorEvent += (s, e) => rejects.Add(e.ErrMes + " " + e.ErrMesNo);
                foreach (string name in new[] { "c.norlalio", "a.norlalio", "b.norlalio", "notes.txt" })
                    list.DragDrop(Recording(name));
                list.DragDrop(Path.Combine(dir, "a.norlalio"));
                Assert.Equal(new[] { "notes.txt 20", "a.norlalio 1" }, rejects);

                // as the window does: sorted by name after an add, the sort dropped after a move
                list.NorlalioFileOnDataGrid.DefaultView.Sort = "FileName ASC";
                list.Down(0);
                list.NorlalioFileOnDataGrid.DefaultView.Sort = null;
                list.Up(2);
                string[] order = { "b.norlalio", "c.norlalio", "a.norlalio" };
                Assert.Equal(string.Join(NorlalioListOperator.FILE_LIST_SEPARATOR, order.Select(n => Path.Combine(dir, n))), list.getFileList());
                Assert.Equal(Path.Combine(dir, "a.norlalio"), list.getFileList(2));
                Assert.Null(list.getFileList(3));
            }
        }

        [Fact]
        public void InstallCheckNeedsTheProductsUninstallEntry()
        {
            const string uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            string entry = uninstall + @"\" + Guid.NewGuid().ToString("N");
            // the first key of the entry's path that is missing is removed again at the end
            string created = entry;
            for (string p = entry; p.Contains(@"\"); p = p.Substring(0, p.LastIndexOf('\\')))
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(p))
                    if (k == null) created = p;
            }
            Assert.False(new ASC970Check().check());
            try
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(entry))
                    k.SetValue("DisplayName", "asm970 Viewer");
                Assert.False(new ASC970Check().check());
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(entry))
                    k.SetValue("DisplayName", "Lorvolin ASM970 Operation Software");
                Assert.True(new ASC970Check().check());
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(created);
            }
        }

        [Fact]
        public void OverlayBitmapNeedsALegalNameAndMustFitTheVideo()
        {
            Assert.True(Utils.CheckFileName("logo_1"));
            Assert.False(Utils.CheckFileName("logo:1"));
            Assert.False(Utils.CheckFileName(""));

            string bmp = Path.Combine(dir, "logo.bmp");
            using (var bitmap = new System.Drawing.Bitmap(100, 50))
                bitmap.Save(bmp, System.Drawing.Imaging.ImageFormat.Bmp);
            var video = new System.Windows.Rect(new System.Windows.Size(640, 480));
            Assert.Equal(0, Utils.FillContains(video, bmp));
            Assert.Equal(1, Utils.FillContains(new System.Windows.Rect(new System.Windows.Size(80, 480)), bmp));
            Assert.True(Utils.FillContains(video, Recording("broken.bmp")) < 0);
        }
    }
}
