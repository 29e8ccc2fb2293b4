using System;
using System.IO;
using System.Runtime.InteropServices;
using CALRIVEX.Lib.libimapi2;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace CALRIVEX.control.GUI.RPanel
{
    /// <summary>
    /// CD/DVD書込の段階 (027 と 015 で別の名前を使う)
    /// </summary>
    public enum BURN_MEDIA_TASK
    {
        PREPARING,
        BURNING,
        BURN_MEDIA_TASK_PREPARING = PREPARING,
        BURN_MEDIA_TASK_WRITING = BURNING
    }

    /// <summary>
    /// 書込ワーカーとその進捗の受け渡しデータ: 書込むドライブと IMAPI2 の進捗値
    /// </summary>
    public class BurnData
    {
        public string uniqueRecorderId;
        public string statusMessage;
        public BURN_MEDIA_TASK task;
        public IMAPI_FORMAT2_DATA_WRITE_ACTION currentAction;
        public int elapsedTime;
        public int remainingTime;
        public int totalTime;
        public long startLba;
        public long sectorCount;
        public long lastReadLba;
        public long lastWrittenLba;
        public long totalSystemBuffer;
        public long usedSystemBuffer;
        public long freeSystemBuffer;
    }

    /// <summary>
    /// ディスクのルートに置く項目
    /// </summary>
    public interface IMediaItem
    {
        /// <summary>元のファイルまたはフォルダのパス</summary>
        string Path { get; }

        /// <summary>イメージのルートに追加する。失敗したら false</summary>
        bool AddToFileSystem(IFsiDirectoryItem rootItem);
    }

    /// <summary>
    /// ファイル1つ: ルートに同じ名前で置く
    /// </summary>
    public class FileItem : IMediaItem
    {
        private const uint STGM_READ = 0x00000000;
        private const uint STGM_SHARE_DENY_WRITE = 0x00000020;

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void SHCreateStreamOnFile(string pszFile, uint grfMode, out IStream ppstm);

        public FileItem(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        public bool AddToFileSystem(IFsiDirectoryItem rootItem)
        {
            IStream stream = null;
            try
            {
                SHCreateStreamOnFile(this.Path, STGM_READ | STGM_SHARE_DENY_WRITE, out stream);
                rootItem.AddFile(System.IO.Path.GetFileName(this.Path), stream);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    Marshal.FinalReleaseComObject(stream);
                }
            }
        }
    }

    /// <summary>
    /// フォルダ1つ: その名前のフォルダごと中身をルートに置く
    /// </summary>
    public class DirectoryItem : IMediaItem
    {
        public DirectoryItem(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        public bool AddToFileSystem(IFsiDirectoryItem rootItem)
        {
            try
            {
                rootItem.AddTree(this.Path, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
