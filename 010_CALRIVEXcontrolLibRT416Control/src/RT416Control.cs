using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;

namespace CALRIVEX.control.Lib.RT416Control
{
    /// <summary>
    /// Pack = 1 removes padding so the layout matches the native bytes: 2 + 1 + 1 = 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DATE_STRUCT
    {
        public ushort year;
        public sbyte month;
        public sbyte date;
    }

    /// <summary>
    /// Four single-byte fields, 4 bytes with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TIME_STRUCT
    {
        public sbyte hour;
        public sbyte minute;
        public sbyte second;
        public sbyte reserved;
    }

    /// <summary>
    /// cbSearch fills this from a native pointer with Marshal.PtrToStructure, so field order, types
    /// and sizes must match the native record exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RECORD_FILE_INFO
    {
        public uint FileID;
        public Int32 disk;	// record file disk index
        public sbyte channel;	// record file channel
        public sbyte has_audio;	// record contain audio or not, 0 - no audio, non-zero - have audio
        public ushort video_type;	// record file creation type
        public ushort video_quality;	// video quality
        public DATE_STRUCT start_date;	// start date
        public TIME_STRUCT start_time;	// start time
        public DATE_STRUCT end_date;	// end date
        public TIME_STRUCT end_time;	// end time
        public uint file_length;	// record file length
        public sbyte frame_rate;	// fps
        public sbyte video_format;	// video format
        public sbyte resolution;	// picture size
        /// <summary>
        /// Marshalled as an inline 7-byte array, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public sbyte[] macaddr;		// device Ethernet MAC address
    }

    public class RT416Control
    {
#region // Parameter declarations
        /// <summary>
        /// tcount is the record count returned by the list request; count is how many records
        /// cbSearch has received, and Search waits until count reaches tcount.
        /// </summary>
        int tcount;
        int count;
        /// <summary>
        /// errcount counts consecutive failed heartbeats; it is reset on every successful ping and
        /// at each login.
        /// </summary>
        int errcount;
        int loginhandle;
        Timer timer;
        /// <summary>
        /// searchid is incremented for each Search and passed as cbpara, so callbacks that carry an
        /// earlier id are ignored.
        /// </summary>
        int searchid;
        /// <summary>
        /// searchcb keeps the delegate given to native code in a field, so the garbage collector
        /// cannot free it while the SDK may still call it.
        /// </summary>
        FileListCallBack searchcb;
        /// <summary>
        /// 20 failures at 3000 ms apart is about 60 seconds of failed pings before logout.
        /// </summary>
        const int HEARBEETTIMER = 3000;
        const int HEARBEETRETRY = 20;
        private string _serverip;
        private ushort _serverport;
        private string _password;
        private string _sResult;
        const int SUCCESS = 0;
        const string DEFIP = "127.0.0.1";
        const int DEFPORT = 2000;
        const int SRHTIMER = 1000;
        const int SRHRETRY = 60;
#endregion

#region // Function declarations

        /// <summary>
        /// Must match the native callback signature; the SDK calls it once per record with a
        /// pointer to a RECORD_FILE_INFO and the cbpara given to the request.
        /// </summary>
        public delegate void FileListCallBack(string ip, Int32 channel, Int32 i, IntPtr record, IntPtr cbpara);

        [DllImport("DLSDK.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 DLDVR_ControlLogin(string m_strIP, ushort m_strPort, string m_strPwd, int level, int userid);
        
        [DllImport("DLSDK.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 DLDVR_OnlineHearBeat(string addr, ushort port);
        
        [DllImport("DLSDK.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 DLDVR_ControlLogout(int handle);

        /// <summary>
        /// Search treats a negative return as failure and any other value as the number of
        /// callbacks to wait for.
        /// </summary>
        [DllImport("DLSDK.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 DLDVR_GetRecordFileList(Int32 handle, Int32 channel, string begin, string end, int type, FileListCallBack SaveFileListProc, Int32 cbpara);
#endregion

#region // Functions

        public RT416Control()
        {
            // Defaults
            _serverip = DEFIP;
            _serverport = DEFPORT;
            _sResult = null;
            searchcb = new FileListCallBack(cbSearch);
        }

        public string IpAddress
        {
            set
            {
                _serverip = value;
            }
        }

        public ushort PortNo
        {
            set
            {
                _serverport = value;
            }
        }

        public string Password
        {
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// Null before the first Search, and emptied at the start of each Search.
        /// </summary>
        public string SearchResult
        {
            get
            {
                return (_sResult);
            }
        }

        /**
         * Get library version
         */
        public string Version
        {
            get
            {
                // Stays null if reading the assembly's file information throws.
                string rVersion = null;

                // Get product version from DLL
                try
                {
                    FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

                    // Get the build date from last write time
                    DateTime buildDate = System.IO.File.GetLastWriteTime(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    rVersion = "Version=" + fvi.ProductVersion
                        + "\r\nYYYY=" + string.Format("{0,0:D4}", buildDate.Year)
                        + "\r\nMM=" + string.Format("{0,0:D2}", buildDate.Month)
                        + "\r\nDD=" + string.Format("{0,0:D2}", buildDate.Day)
                        + "\r\nhh=" + string.Format("{0,0:D2}", buildDate.Hour)
                        + "\r\nmm=" + string.Format("{0,0:D2}", buildDate.Minute)
                        + "\r\nss=" + string.Format("{0,0:D2}", buildDate.Second)
                        + "\r\n"; ;
                }
                catch (Exception)
                {
                }
                return rVersion;
            }
        }

        /**
         * Get recording search result.
         * channel       - Recording channel number, 0 - all channel
         * startTimeDate - Recording search start time
         * endTimeDate   - Recording search end time
         * type          - Recording type
         * mode          - Not used
         *             
         * 0, operation success
         * -1, login failed
         * -2, record file list request failed or incomplete
         */
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Int32 Search(Int64 channel, string startTimeDate, string endTimeDate,
                            Int64 type, Int64 mode)
        {
            // Synchronized locks the instance, so only one Search runs per object at a time; the
            // result is cleared before login, so a failed login leaves it empty.
            _sResult = string.Empty;
            int m_acquire_chn;

            // Channel 0 selects all 16 channels with mask 0xffff; channel n sets bit n-1, e.g.
            // channel 3 gives 1 << 2 = 4.
            if (channel == 0)
            {
                m_acquire_chn = 0xffff;
            }
            else
            {
                m_acquire_chn = 1 << ((int)channel - 1);
            }

            // Keeps characters 0-3, 5-6 and 8 onward and joins them with '-', so "YYYY/MM/DD
            // hh:mm:ss" becomes "YYYY-MM-DD hh:mm:ss"; input shorter than 8 characters makes
            // Substring throw.
            string m_start_datetime;
            m_start_datetime = startTimeDate.Substring(0, 4) + "-";
            m_start_datetime = m_start_datetime + startTimeDate.Substring(5, 2);
            m_start_datetime = m_start_datetime + "-";
            m_start_datetime = m_start_datetime + startTimeDate.Substring(8);

            string m_end_datetime;
            m_end_datetime = endTimeDate.Substring(0, 4) + "-";
            m_end_datetime = m_end_datetime + endTimeDate.Substring(5, 2);
            m_end_datetime = m_end_datetime + "-";
            m_end_datetime = m_end_datetime + endTimeDate.Substring(8);

            // A new session is opened for each Search, and the heartbeat starts at once and
            // repeats every 3000 ms.
            loginhandle = DLDVR_ControlLogin(_serverip, _serverport, _password, 0, 0);
            if (loginhandle >= 0)
            {
                errcount = 0;
                timer = new System.Threading.Timer(hearbeat, null, 0, HEARBEETTIMER);
            }
            else
            {
                return (-1);
            }

            RT416Control.FileListCallBack MyCallBack = searchcb;
            // The new id is set before the request so that only this request's callbacks are
            // counted, and both counters restart at zero.
            searchid++;
            tcount = count = 0;

            // Request the record file list for the selected channels
            tcount = RT416Control.DLDVR_GetRecordFileList(loginhandle, m_acquire_chn,
                                    m_start_datetime, m_end_datetime, (int)type, MyCallBack, searchid);

            // On failure the session and timer are shut down before returning -2.
            if (tcount < 0)
            {
                logout();
                return (-2);
            }

            int t = 0;

            // Waits in one-second steps; t passes 60 after the 61st sleep, so the wait lasts about
            // 61 seconds at most.
            while (count < tcount)
            {
                // Sleep 1 second
                System.Threading.Thread.Sleep(1000);
                t++;
                if (t > 60)
                {
                    break;
                }
            }

            // Keeps the local delegate reachable until the wait has ended.
            GC.KeepAlive(MyCallBack);
            logout();
            // On timeout, _sResult keeps the lines already received even though -2 is returned.
            if (count < tcount)
            {
                return (-2);
            }
            return (SUCCESS);
        }

        /// <summary>
        /// Runs on the SDK's thread; a cbpara that differs from the current searchid means the
        /// record belongs to another request.
        /// </summary>
        private void cbSearch(string ip, Int32 channel, Int32 i, IntPtr record, IntPtr cbpara)
        {
            if (cbpara.ToInt64() != searchid)
            {
                return;
            }
            // Copies the native record into a managed struct, so the pointer is not used after
            // this line.
            RECORD_FILE_INFO recordfile =
                        (RECORD_FILE_INFO)Marshal.PtrToStructure(record, typeof(RECORD_FILE_INFO));

            // Each line is channel,start,end,type,has_audio, with dates as YYYY/MM/DD hh:mm:ss and
            // CRLF at the end.
            _sResult = _sResult + (int)recordfile.channel;
            _sResult += ",";
            _sResult += string.Format("{0,0:D4}", recordfile.start_date.year);
            _sResult += "/";
            _sResult += string.Format("{0,0:D2}", recordfile.start_date.month);
            _sResult += "/";
            _sResult += string.Format("{0,0:D2}", recordfile.start_date.date);
            _sResult += " ";
            _sResult += string.Format("{0,0:D2}", recordfile.start_time.hour);
            _sResult += ":";
            _sResult += string.Format("{0,0:D2}", recordfile.start_time.minute);
            _sResult += ":";
            _sResult += string.Format("{0,0:D2}", recordfile.start_time.second);
            _sResult += ",";
            _sResult += string.Format("{0,0:D4}", recordfile.end_date.year);
            _sResult += "/";
            _sResult += string.Format("{0,0:D2}", recordfile.end_date.month);
            _sResult += "/";
            _sResult += string.Format("{0,0:D2}", recordfile.end_date.date);
            _sResult += " ";
            _sResult += string.Format("{0,0:D2}", recordfile.end_time.hour);
            _sResult += ":";
            _sResult += string.Format("{0,0:D2}", recordfile.end_time.minute);
            _sResult += ":";
            _sResult += string.Format("{0,0:D2}", recordfile.end_time.second);
            _sResult += ",";

            // Types 1, 2, 4, 5 and 6 map to three-letter tags; 3 and every other value give
            // "UNKOWN".
            switch (recordfile.video_type)
            {
                case 1:
                    _sResult += "MAN";
                    break;
                case 2:
                    _sResult += "SCH";
                    break;
                case 4:
                    _sResult += "TRM";
                    break;
                case 5:
                    _sResult += "VMD";
                    break;
                case 6:
                    _sResult += "COM";
                    break;
                default:
                    _sResult += "UNKOWN";
                    break;
            }

            _sResult += ",";
            _sResult += recordfile.has_audio.ToString();

            _sResult += "\r\n";
            // Incremented only after the line is complete, so Search never stops waiting while a
            // record is still half-written.
            count++;
        }

        /// <summary>
        /// Timer callback on a thread-pool thread; only consecutive failures count, because any
        /// success resets errcount.
        /// </summary>
        private void hearbeat(object o)
        {
            if (RT416Control.DLDVR_OnlineHearBeat(_serverip, _serverport) == SUCCESS)
            {
                errcount = 0;
            }
            else
            {
                errcount++;
            }

            // Once 20 failures in a row are reached, the session is closed and the timer stopped.
            if (errcount >= HEARBEETRETRY)
            {
                logout();
            }
        }

        private void logout()
        {
            // Also called from the heartbeat, so the session can be closed while Search is still
            // waiting.
            DLDVR_ControlLogout(loginhandle);
            // Passing -1 for both due time and period disables the timer, so no further heartbeats
            // fire.
            timer.Change(-1, -1);
        } 
#endregion
    } // End of class RT416Control
} // End of namespace CALRIVEX.control.Lib.RT416Control
