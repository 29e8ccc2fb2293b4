// Stand-in for CALRIVEX.Lib.psapiwrapper.PsapiDLL, the wrapper of the native recorder search
// library, which is not here. It searches the recordings of the stand-in recorders listed in
// PsapiDLL.dat beside this assembly, with the calls and return values that 032 PSAPI_Service uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CALRIVEX.Lib.psapiwrapper
{
    public class PsapiDLL : IDisposable
    {
        // the bits of the search type mask that the other recorders' searches use
        private static int TypeBit(string type)
        {
            return type == "SCH" ? 0x4 : type == "VMD" ? 0x100 : 0;
        }

        private string _ipAddr;
        private int _httpPort;
        private string _userName;
        private string _password;
        private int _deviceType;
        private int _chMask;
        private bool _cancel;
        private string[] _recorder;   // R,ip,port,user,password,model,offset[,dstStart,dstEnd]

        public void SetIPAddr(string ipAddr) { _ipAddr = ipAddr; }
        public void SetDeviceType(int type) { _deviceType = type; }
        public void SetHttpPort(int port) { _httpPort = port; }
        public void SetUserName(string name) { _userName = name; }
        public void SetPassword(string password) { _password = password; }

        private static IEnumerable<string[]> Lines()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(PsapiDLL).Assembly.Location), "PsapiDLL.dat");
            return File.ReadAllLines(path).Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split(','));
        }

        private bool Mine(string[] f, int at)
        {
            return f[at] == _ipAddr && f[at + 1] == _httpPort.ToString();
        }

        // 0 when a recorder at the address and port takes the user and password, else -1
        public int open()
        {
            _recorder = Lines().FirstOrDefault(f => f[0] == "R" && Mine(f, 1) && f[3] == _userName && f[4] == _password);
            _cancel = false;
            return _recorder == null ? -1 : 0;
        }

        public void SetSearchMultiChMask(int channel, bool enable)
        {
            if (enable) _chMask |= 1 << (channel - 1);
            else _chMask &= ~(1 << (channel - 1));
        }

        // Lines "ch,start,end,type,audio,timezone offset,dst" of the recordings on the masked channels
        // (channel 0) or on the one channel, that overlap start..end and whose type's bit is in type.
        // 0 = done, 1 = cancelled with the lines found so far, -1 = not open.
        public int searchEx(int channel, string startTimeDate, string endTimeDate, int type, ref string result)
        {
            if (_recorder == null) return -1;
            DateTime start = DateTime.Parse(startTimeDate), end = DateTime.Parse(endTimeDate);
            int mask = channel == 0 ? _chMask : 1 << (channel - 1);
            result = string.Empty;
            foreach (string[] f in Lines().Where(f => f[0] != "R" && Mine(f, 0)))
            {
                if (_cancel) return 1;
                int ch = int.Parse(f[2]);
                if ((mask & (1 << (ch - 1))) == 0 || (type & TypeBit(f[5])) == 0
                    || DateTime.Parse(f[4]) < start || DateTime.Parse(f[3]) > end) continue;
                result += string.Join(",", f[2], f[3], f[4], f[5], f[6], _recorder[6], f[7]) + Environment.NewLine;
            }
            return 0;
        }

        public void GetDevModel(ref string model) { model = _recorder == null ? null : _recorder[5]; }

        public void GetDeviceType(ref int type) { type = _deviceType; }

        // "offset,0" and a line "start,end" for each summer-time period
        public int GetDevTimezone(ref string timezone)
        {
            if (_recorder == null) return -1;
            timezone = _recorder[6] + ",0";
            for (int i = 7; i + 1 < _recorder.Length; i += 2) timezone += "\r\n" + _recorder[i] + "," + _recorder[i + 1];
            return 0;
        }

        public void SearchCancel() { _cancel = true; }

        public void close() { _recorder = null; }

        public void releseObj() { _chMask = 0; }

        public void Dispose() { close(); }
    }
}
