// Stand-in for CALRIVEX.Lib.libimapi2, the interop of Windows' disc-writing service IMAPI2 and its
// file-system image builder IMAPI2FS (COM components that are not here). It has the members that
// the burn code of 015 SearchResultCtrl and 027 DownloadPanel calls.
//
// The drives are the subfolders of a folder that stands for the machine's disc drives: the folder
// named by the environment variable LIBIMAPI2_DISCS, else "Discs" beside the program. A drive's id
// is its folder's full path; the disc in it is the image file disc.iso, and a drive without that
// file holds a blank disc. The file-system image is an ISO 9660 + Joliet image built by the
// DiscUtils.Iso9660 package; the recorder writes the image it is given into disc.iso sector by
// sector and raises Update with its progress after each block. Ejecting moves nothing.
//
// The callers release these objects with Marshal.ReleaseComObject, which accepts only COM objects,
// so every object they release derives from the COM class ComObjectStandIn, and the static
// constructor of each such class registers a creation callback that hands the runtime a COM
// wrapper of a plain object as the COM part: no COM server is looked for. Under Mono the runtime
// prints a warning the first time it constructs each such class (it finds no internal call for the
// COM class's constructor); the objects work all the same.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using DiscUtils.Iso9660;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

namespace CALRIVEX.Lib.libimapi2
{
    public enum FsiFileSystems
    {
        FsiFileSystemNone = 0,
        FsiFileSystemISO9660 = 1,
        FsiFileSystemJoliet = 2,
        FsiFileSystemUDF = 4,
        FsiFileSystemUnknown = 0x40000000
    }

    public enum IMAPI_BURN_VERIFICATION_LEVEL
    {
        IMAPI_BURN_VERIFICATION_NONE = 0,
        IMAPI_BURN_VERIFICATION_QUICK = 1,
        IMAPI_BURN_VERIFICATION_FULL = 2
    }

    public enum IMAPI_FORMAT2_DATA_WRITE_ACTION
    {
        IMAPI_FORMAT2_DATA_WRITE_ACTION_VALIDATING_MEDIA = 0,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_FORMATTING_MEDIA = 1,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_INITIALIZING_HARDWARE = 2,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_CALIBRATING_POWER = 3,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA = 4,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_FINALIZATION = 5,
        IMAPI_FORMAT2_DATA_WRITE_ACTION_COMPLETED = 6
    }

    /// <summary>The COM class the released objects derive from; see the top of the file.</summary>
    [ComImport, Guid("6E7B1C52-3F0A-4D8E-9B61-2C5A8F4D7E10")]
    public class ComObjectStandIn
    {
    }

    internal static class DiscDrives
    {
        internal const int SectorSize = 2048;
        internal const string ImageName = "disc.iso";

        internal static IntPtr CreateComPart(IntPtr aggregator)
        {
            return Marshal.GetIUnknownForObject(new object());
        }

        internal static string Folder
        {
            get
            {
                return Environment.GetEnvironmentVariable("LIBIMAPI2_DISCS")
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Discs");
            }
        }

        internal static string Image(IDiscRecorder2 recorder)
        {
            return Path.Combine(recorder.ActiveDiscRecorder, ImageName);
        }

        /// <summary>Copies a COM stream into a .NET stream, block by block.</summary>
        internal static void Copy(IStream source, Stream target, int blockSize, Func<bool> afterBlock)
        {
            byte[] buffer = new byte[blockSize];
            IntPtr read = Marshal.AllocHGlobal(sizeof(int));
            try
            {
                while (true)
                {
                    source.Read(buffer, buffer.Length, read);
                    int count = Marshal.ReadInt32(read);
                    if (count <= 0) break;
                    target.Write(buffer, 0, count);
                    if (!afterBlock()) break;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(read);
            }
        }
    }

    public interface MsftDiscMaster2 : IEnumerable
    {
        bool IsSupportedEnvironment { get; }
    }

    /// <summary>The drives: the subfolders of the drives folder, in name order.</summary>
    public class MsftDiscMaster2Class : ComObjectStandIn, MsftDiscMaster2
    {
        static MsftDiscMaster2Class()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(DiscDrives.CreateComPart);
        }

        public bool IsSupportedEnvironment
        {
            get { return Directory.Exists(DiscDrives.Folder); }
        }

        public IEnumerator GetEnumerator()
        {
            return Directory.GetDirectories(DiscDrives.Folder).OrderBy(d => d, StringComparer.Ordinal).GetEnumerator();
        }
    }

    public interface IDiscRecorder2
    {
        void InitializeDiscRecorder(string recorderUniqueId);
        string ActiveDiscRecorder { get; }
        void EjectMedia();
    }

    public interface MsftDiscRecorder2 : IDiscRecorder2
    {
    }

    public class MsftDiscRecorder2Class : ComObjectStandIn, MsftDiscRecorder2
    {
        static MsftDiscRecorder2Class()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(DiscDrives.CreateComPart);
        }

        private string drive;

        public void InitializeDiscRecorder(string recorderUniqueId)
        {
            if (!Directory.Exists(recorderUniqueId))
            {
                throw new COMException("No such recorder: " + recorderUniqueId, unchecked((int)0x80070057));
            }
            drive = Path.GetFullPath(recorderUniqueId);
        }

        public string ActiveDiscRecorder
        {
            get { return drive; }
        }

        /// <summary>A folder has no tray: the disc stays where it is.</summary>
        public void EjectMedia()
        {
        }
    }

    public interface IDiscFormat2Data
    {
        IDiscRecorder2 Recorder { get; set; }
        string ClientName { get; set; }
        bool ForceMediaToBeClosed { get; set; }
        bool MediaHeuristicallyBlank { get; }
        object[] MultisessionInterfaces { get; }
        bool IsCurrentMediaSupported(IDiscRecorder2 recorder);
        void Write(IStream data);
        void CancelWrite();
    }

    public interface IBurnVerification
    {
        IMAPI_BURN_VERIFICATION_LEVEL BurnVerificationLevel { get; set; }
    }

    public delegate void DiscFormat2Data_EventHandler(object sender, object progress);

    public interface MsftDiscFormat2Data : IDiscFormat2Data
    {
        event DiscFormat2Data_EventHandler Update;
    }

    public interface IDiscFormat2DataEventArgs
    {
        int ElapsedTime { get; }
        int RemainingTime { get; }
        int TotalTime { get; }
        IMAPI_FORMAT2_DATA_WRITE_ACTION CurrentAction { get; }
        int StartLba { get; }
        int SectorCount { get; }
        int LastReadLba { get; }
        int LastWrittenLba { get; }
        int TotalSystemBuffer { get; }
        int UsedSystemBuffer { get; }
        int FreeSystemBuffer { get; }
    }

    internal class DiscFormat2DataEventArgs : IDiscFormat2DataEventArgs
    {
        public int ElapsedTime { get; set; }
        public int RemainingTime { get; set; }
        public int TotalTime { get; set; }
        public IMAPI_FORMAT2_DATA_WRITE_ACTION CurrentAction { get; set; }
        public int StartLba { get; set; }
        public int SectorCount { get; set; }
        public int LastReadLba { get; set; }
        public int LastWrittenLba { get; set; }
        public int TotalSystemBuffer { get; set; }
        public int UsedSystemBuffer { get; set; }
        public int FreeSystemBuffer { get; set; }
    }

    /// <summary>Writes an image into the drive's disc.iso, 64 sectors a block.</summary>
    public class MsftDiscFormat2DataClass : ComObjectStandIn, MsftDiscFormat2Data, IBurnVerification
    {
        static MsftDiscFormat2DataClass()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(DiscDrives.CreateComPart);
        }

        private const int BlockSectors = 64;
        private volatile bool cancelled;

        public event DiscFormat2Data_EventHandler Update;
        public IDiscRecorder2 Recorder { get; set; }
        public string ClientName { get; set; }
        public bool ForceMediaToBeClosed { get; set; }
        public IMAPI_BURN_VERIFICATION_LEVEL BurnVerificationLevel { get; set; }

        public bool MediaHeuristicallyBlank
        {
            get { return !File.Exists(DiscDrives.Image(Recorder)); }
        }

        /// <summary>The sessions already on the disc: its image file.</summary>
        public object[] MultisessionInterfaces
        {
            get { return MediaHeuristicallyBlank ? new object[0] : new object[] { DiscDrives.Image(Recorder) }; }
        }

        public bool IsCurrentMediaSupported(IDiscRecorder2 recorder)
        {
            return recorder.ActiveDiscRecorder != null && Directory.Exists(recorder.ActiveDiscRecorder);
        }

        public void CancelWrite()
        {
            cancelled = true;
        }

        public void Write(IStream data)
        {
            cancelled = false;
            STATSTG stat;
            data.Stat(out stat, 1);
            int sectors = (int)((stat.cbSize + DiscDrives.SectorSize - 1) / DiscDrives.SectorSize);
            string image = DiscDrives.Image(Recorder);
            DateTime start = DateTime.Now;
            long written = 0;
            using (FileStream disc = new FileStream(image, FileMode.Create, FileAccess.Write))
            {
                DiscDrives.Copy(data, disc, BlockSectors * DiscDrives.SectorSize, () =>
                {
                    written = disc.Position;
                    int lba = (int)(written / DiscDrives.SectorSize);
                    int elapsed = (int)(DateTime.Now - start).TotalSeconds;
                    int total = lba > 0 ? (int)((long)elapsed * sectors / lba) : 0;
                    RaiseUpdate(IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_WRITING_DATA,
                        sectors, lba, elapsed, total);
                    return !cancelled;
                });
            }
            if (cancelled)
            {
                File.Delete(image);
                // E_IMAPI_REQUEST_CANCELLED
                throw new COMException("The write was cancelled.", unchecked((int)0xC0AA0002));
            }
            int seconds = (int)(DateTime.Now - start).TotalSeconds;
            RaiseUpdate(IMAPI_FORMAT2_DATA_WRITE_ACTION.IMAPI_FORMAT2_DATA_WRITE_ACTION_COMPLETED, sectors, sectors, seconds, seconds);
        }

        private void RaiseUpdate(IMAPI_FORMAT2_DATA_WRITE_ACTION action, int sectors, int lba, int elapsed, int total)
        {
            DiscFormat2Data_EventHandler handler = Update;
            if (handler == null) return;
            int buffer = BlockSectors * DiscDrives.SectorSize;
            handler(this, new DiscFormat2DataEventArgs
            {
                CurrentAction = action,
                StartLba = 0,
                SectorCount = sectors,
                LastReadLba = lba,
                LastWrittenLba = lba,
                ElapsedTime = elapsed,
                TotalTime = total,
                RemainingTime = Math.Max(0, total - elapsed),
                TotalSystemBuffer = buffer,
                UsedSystemBuffer = 0,
                FreeSystemBuffer = buffer
            });
        }
    }

    public interface IFsiDirectoryItem
    {
        void AddFile(string path, IStream fileData);
        void AddTree(string sourceDirectory, bool includeBaseDirectory);
    }

    public interface IFileSystemImageResult
    {
        IStream ImageStream { get; }
    }

    public interface MsftFileSystemImage
    {
        FsiFileSystems FileSystemsToCreate { get; set; }
        string VolumeName { get; set; }
        object[] MultisessionInterfaces { get; set; }
        int DirectoryCount { get; }
        int FileCount { get; }
        IFsiDirectoryItem Root { get; }
        void ChooseImageDefaults(IDiscRecorder2 discRecorder);
        FsiFileSystems ImportFileSystem();
        IFileSystemImageResult CreateResultImage();
    }

    /// <summary>
    /// Collects files and folders under its root and builds them into an ISO 9660 image, with
    /// Joliet names when FileSystemsToCreate asks for them.
    /// </summary>
    public class MsftFileSystemImageClass : ComObjectStandIn, MsftFileSystemImage, IFsiDirectoryItem, IFileSystemImageResult
    {
        static MsftFileSystemImageClass()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(DiscDrives.CreateComPart);
        }

        private readonly Dictionary<string, Stream> files = new Dictionary<string, Stream>();
        private readonly HashSet<string> directories = new HashSet<string>();
        private int importedDirectories;
        private int importedFiles;

        public FsiFileSystems FileSystemsToCreate { get; set; }
        public string VolumeName { get; set; }
        public object[] MultisessionInterfaces { get; set; }
        public IStream ImageStream { get; private set; }

        /// <summary>The root counts as one directory, as on a disc.</summary>
        public int DirectoryCount
        {
            get { return 1 + directories.Count + importedDirectories; }
        }

        public int FileCount
        {
            get { return files.Count + importedFiles; }
        }

        public IFsiDirectoryItem Root
        {
            get { return this; }
        }

        /// <summary>A writable CD or DVD takes ISO 9660 with Joliet names.</summary>
        public void ChooseImageDefaults(IDiscRecorder2 discRecorder)
        {
            FileSystemsToCreate = FsiFileSystems.FsiFileSystemISO9660 | FsiFileSystems.FsiFileSystemJoliet;
        }

        /// <summary>Counts the folders and files of the images handed in MultisessionInterfaces.</summary>
        public FsiFileSystems ImportFileSystem()
        {
            foreach (string image in (MultisessionInterfaces ?? new object[0]).OfType<string>())
            {
                using (FileStream stream = File.OpenRead(image))
                {
                    CDReader reader = new CDReader(stream, true);
                    importedDirectories += reader.GetDirectories("", "*", SearchOption.AllDirectories).Length;
                    importedFiles += reader.GetFiles("", "*.*", SearchOption.AllDirectories).Length;
                }
            }
            return FsiFileSystems.FsiFileSystemISO9660 | FsiFileSystems.FsiFileSystemJoliet;
        }

        public void AddFile(string path, IStream fileData)
        {
            MemoryStream content = new MemoryStream();
            DiscDrives.Copy(fileData, content, 64 * 1024, () => true);
            content.Position = 0;
            files[path] = content;
        }

        public void AddTree(string sourceDirectory, bool includeBaseDirectory)
        {
            string source = Path.GetFullPath(sourceDirectory).TrimEnd(Path.DirectorySeparatorChar);
            if (!Directory.Exists(source))
            {
                throw new DirectoryNotFoundException(source);
            }
            string top = includeBaseDirectory ? Path.GetFileName(source) : "";
            Func<string, string> name = p => Path.Combine(top, p.Substring(source.Length).TrimStart(Path.DirectorySeparatorChar)).Replace(Path.DirectorySeparatorChar, '\\');
            if (top.Length > 0) directories.Add(top);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
            {
                directories.Add(name(dir));
            }
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                files[name(file)] = new MemoryStream(File.ReadAllBytes(file));
            }
        }

        public IFileSystemImageResult CreateResultImage()
        {
            CDBuilder builder = new CDBuilder();
            builder.UseJoliet = (FileSystemsToCreate & FsiFileSystems.FsiFileSystemJoliet) != 0;
            builder.VolumeIdentifier = VolumeName ?? "";
            foreach (string dir in directories.OrderBy(d => d.Length))
            {
                builder.AddDirectory(dir);
            }
            foreach (KeyValuePair<string, Stream> file in files)
            {
                builder.AddFile(file.Key, file.Value);
            }
            ImageStream = new ResultImageStream(builder.Build());
            return this;
        }
    }

    /// <summary>The built image as a read-only COM stream.</summary>
    public class ResultImageStream : ComObjectStandIn, IStream
    {
        static ResultImageStream()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(DiscDrives.CreateComPart);
        }

        private readonly Stream image;

        public ResultImageStream(Stream image)
        {
            this.image = image;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int total = 0;
            int count;
            while (total < cb && (count = image.Read(pv, total, cb - total)) > 0)
            {
                total += count;
            }
            if (pcbRead != IntPtr.Zero) Marshal.WriteInt32(pcbRead, total);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = image.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero) Marshal.WriteInt64(plibNewPosition, position);
        }

        public void Stat(out STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new STATSTG { type = 2, cbSize = image.Length };
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void SetSize(long libNewSize) { throw new NotSupportedException(); }
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) { throw new NotSupportedException(); }
        public void Commit(int grfCommitFlags) { }
        public void Revert() { }
        public void LockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
        public void UnlockRegion(long libOffset, long cb, int dwLockType) { throw new NotSupportedException(); }
        public void Clone(out IStream ppstm) { throw new NotSupportedException(); }
    }
}
