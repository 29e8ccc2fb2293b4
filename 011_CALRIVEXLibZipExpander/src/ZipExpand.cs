/*
 * Unpacks a ZIP archive into a folder and returns a status code instead of throwing. ZipfileExpand
 * checks every entry's resolved path with IsInsideFolder and extracts, overwriting existing files,
 * only if all pass.
 */
using System;
using System.IO;
//引用Ionic.Zip名前空間
using Ionic.Zip;
namespace CALRIVEX.Lib.ZipExpander
{
    public class ZipExpand
    {
 #region Exception    
 public int ZipfileExpand(string zipfileName, string mapFolderName)
        {
            try
            {
                //ZipFile型のオブジェクトを作成
                using (ZipFile zip = ZipFile.Read(zipfileName)) {
                    string commentString = zip.Comment;
                    //すでにファイルが存在するときの動作を指定
                    zip.ExtractExistingFile = Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;
                    //展開先フォルダの外に出るエントリがないか確認
                    string baseFull = Path.GetFullPath(string.IsNullOrEmpty(mapFolderName) ? "." : mapFolderName);
                    foreach (ZipEntry entry in zip)
                    {
                        // One escaping entry aborts before anything is extracted; the IOException
                        // falls into the general catch and yields -1.
                        if (!IsInsideFolder(baseFull, entry.FileName))
                        {
                            throw new IOException("Entry is outside the target folder: " + entry.FileName);
                        }
                    }
                    //すべて展開
                    zip.ExtractAll(mapFolderName);
                    zip.Dispose();
                }
                return 0;
            }
            catch (UnauthorizedAccessException ex)
            {
                // Permission failures are kept apart: 0 means success, -2 access denied, -1 any
                // other error.
                return -2;
            }
            catch (Exception ex)
            {
                return -1;
            }
        }

        private static bool IsInsideFolder(string baseFull, string entryName)
        {
            // The trailing separator stops a sibling like C:\out2 from passing as inside C:\out.
            string basePrefix = baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFull : baseFull + Path.DirectorySeparatorChar;
            // Example: base C:\out with entry ../x.txt resolves to C:\x.txt, failing both tests.
            string target = Path.GetFullPath(Path.Combine(baseFull, entryName.Replace('/', Path.DirectorySeparatorChar)));
            // The equality branch admits an entry resolving to the folder itself; case is ignored.
            return target.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)
                || string.Equals(target.TrimEnd(Path.DirectorySeparatorChar), baseFull.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }
#endregion
    }
}
