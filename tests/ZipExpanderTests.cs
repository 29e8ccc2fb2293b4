/*
 * Checks that ZipExpand unpacks a zip made with Ionic.Zip into a target folder, creating
 * subfolders from entry paths. It also checks that a zip whose entry points above the target, or a
 * path to no zip at all, returns -1 and writes nothing outside the target. Each test instance
 * works under its own GUID-named temp folder.
 */
using System;
using System.IO;
using CALRIVEX.Lib.ZipExpander;
using Ionic.Zip;
using Xunit;

namespace CALRIVEX.Tests
{
    public class ZipExpanderTests
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "zipexp_" + Guid.NewGuid().ToString("N"));

        private string MakeZip(string entryName)
        {
            Directory.CreateDirectory(work);
            // A new GUID name per archive keeps several zips in one work folder from overwriting
            // each other.
            string path = Path.Combine(work, Guid.NewGuid().ToString("N") + ".zip");
            using (var zip = new ZipFile())
            {
                // Every archive has one entry containing the text "map data", under the name the
                // test gives.
                zip.AddEntry(entryName, "map data");
                zip.Save(path);
            }
            return path;
        }

        [Fact]
        public void ZipExpandsIntoTheFolder()
        {
            string target = Path.Combine(work, "out");
            Assert.Equal(0, new ZipExpand().ZipfileExpand(MakeZip("maps/floor1.txt"), target));
            // The entry path "maps/floor1.txt" becomes a maps subfolder under the target.
            Assert.Equal("map data", File.ReadAllText(Path.Combine(target, "maps", "floor1.txt")));
        }

        [Fact]
        public void EntryOutsideTheFolderOrMissingZipFails()
        {
            string target = Path.Combine(work, "out");
            // "../escape.txt" relative to work\out points at work itself, which is why the next
            // line checks work for the file.
            Assert.Equal(-1, new ZipExpand().ZipfileExpand(MakeZip("../escape.txt"), target));
            Assert.False(File.Exists(Path.Combine(work, "escape.txt")));
            // The zip path here was never created, so this covers a missing archive.
            Assert.Equal(-1, new ZipExpand().ZipfileExpand(Path.Combine(work, "none.zip"), target));
        }
    }
}
