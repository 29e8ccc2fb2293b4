/*
 * Types for burning files and folders to CD/DVD through IMAPI2: BurnData carries a drive ID and
 * progress values from a burn worker, and IMediaItem has file and folder implementations that add
 * themselves to the image's root directory. FileComStream adapts a .NET stream to the COM IStream
 * that IMAPI2 reads file content from. Each AddToFileSystem reports failure by returning false
 * instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using CALRIVEX.Lib.libimapi2;
using IStream = System.Runtime.InteropServices.ComTypes.IStream;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace CALRIVEX.control.GUI.RPanel
{
    /// <summary>
    /// CD/DVD書込の段階 (027 と 015 で別の名前を使う)
    /// </summary>
    public enum BURN_MEDIA_TASK
    {
        PREPARING,
        BURNING,
        /// <summary>
        /// The aliases share values 0 and 1 with PREPARING and BURNING, so BURNING ==
        /// BURN_MEDIA_TASK_WRITING holds.
        /// </summary>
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
        public FileItem(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        public bool AddToFileSystem(IFsiDirectoryItem rootItem)
        {
            FileStream file = null;
            try
            {
                // IMAPI2 はイメージを作る時にストリームを読むので、ファイルは IMAPI2 が手放すまで開いておく
                file = new FileStream(this.Path, FileMode.Open, FileAccess.Read, FileShare.Read);
                // Only the file name is used, so the file lands at the root whatever folder it
                // came from; any exception from opening or adding ends up in the catch.
                rootItem.AddFile(System.IO.Path.GetFileName(this.Path), new FileComStream(file));
                return true;
            }
            catch (Exception)
            {
                // On failure the stream is closed here because IMAPI2 did not take it.
                if (file != null)
                {
                    file.Dispose();
                }
                return false;
            }
        }
    }

    /// <summary>
    /// 読取専用のファイルを IMAPI2 に COM の IStream として渡す
    /// </summary>
    public class FileComStream : IStream
    {
        private readonly Stream stream;

        public FileComStream(Stream stream)
        {
            this.stream = stream;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int total = 0;
            int count;
            // Loops because Stream.Read may return fewer bytes than asked; it stops at cb or at
            // end of stream, so a cb of 4096 with 1000 bytes left reports 1000.
            while (total < cb && (count = stream.Read(pv, total, cb - total)) > 0)
            {
                total += count;
            }
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, total);
            }
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // The COM seek origins start, current and end share their values with SeekOrigin
            // Begin, Current and End, so the cast maps them directly.
            long position = stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            // STGTY_STREAM
            pstatstg = new STATSTG { type = 2, cbSize = stream.Length };
        }

        /// <summary>
        /// The stream is read-only, so writing, resizing, locking and cloning throw, while Commit
        /// and Revert do nothing because nothing is ever written.
        /// </summary>
        public void Write(byte[] pv, int cb, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void SetSize(long libNewSize) { throw new NotSupportedException(); }
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void Commit(int grfCommitFlags) { }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
        public void Clone(out IStream ppstm) { throw new NotSupportedException(); }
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
                // With true, the folder itself is added under the root along with its contents;
                // any exception gives false.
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
